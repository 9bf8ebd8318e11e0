using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace FenreVan.Controls
{
    /// <summary>
    /// Lets the user choose, for each device stored in a configuration file, the connected device
    /// that takes its settings.
    /// </summary>
    public class ConfigurationsMapperForm : Form
    {
        #region Fields (4)

        private TableLayoutPanel tableMapping;
        private Button buttonOK;
        private Button buttonCancel;
        /// <summary>
        /// One choice of connected device per device of the file, keyed by the file's serial.
        /// </summary>
        private Dictionary<string, ComboBox> choices = new Dictionary<string, ComboBox>();

        #endregion Fields

        #region Constructors (1)

        public ConfigurationsMapperForm()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds a row for each "device" element of the file, preselecting the connected device of
        /// the same serial, else the first one. Returns false when the file holds no device or no
        /// device is connected.
        /// </summary>
        public bool FillConfigurationsLists(List<string> connectedDevices, XmlElement root)
        {
            foreach (XmlNode node in root)
            {
                if (node.Name != "device" || connectedDevices.Count == 0)
                    continue;
                string fileSNR = node.Attributes["id"].InnerText;
                ComboBox choice = new ComboBox();
                choice.DropDownStyle = ComboBoxStyle.DropDownList;
                choice.Items.AddRange(connectedDevices.ToArray());
                choice.SelectedIndex = System.Math.Max(0, connectedDevices.IndexOf(fileSNR));
                choice.Width = 160;
                choice.Anchor = AnchorStyles.Left;
                tableMapping.Controls.Add(new Label { Text = fileSNR, AutoSize = true, Anchor = AnchorStyles.Left });
                tableMapping.Controls.Add(choice);
                choices[fileSNR] = choice;
            }
            return choices.Count > 0;
        }

        /// <summary>
        /// Connected serial -> serial in the file; when two file devices are given the same
        /// connected device, the later one counts.
        /// </summary>
        public Dictionary<string, string> GetDeviceIDMapping()
        {
            Dictionary<string, string> mapping = new Dictionary<string, string>();
            foreach (KeyValuePair<string, ComboBox> pair in choices)
            {
                mapping[(string)pair.Value.SelectedItem] = pair.Key;
            }
            return mapping;
        }

        private void InitializeComponent()
        {
            this.tableMapping = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            FlowLayoutPanel buttons = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // tableMapping
            // 
            this.tableMapping.AutoScroll = true;
            this.tableMapping.ColumnCount = 2;
            this.tableMapping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableMapping.Padding = new System.Windows.Forms.Padding(8);
            // 
            // buttons
            // 
            buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            buttons.Height = 35;
            buttons.Controls.AddRange(new System.Windows.Forms.Control[] { this.buttonCancel, this.buttonOK });
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Text = "Cancel";
            // 
            // ConfigurationsMapperForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(360, 220);
            this.Controls.Add(this.tableMapping);
            this.Controls.Add(buttons);
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Map device configurations (file -> connected device)";
            this.ResumeLayout(false);
        }

        #endregion Methods
    }
}
