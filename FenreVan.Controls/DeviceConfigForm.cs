/*
 * Modal dialog that collects one serial number. The OK button is enabled only while the text box
 * holds at least one character, and the caller reads DeviceSNR and Result once ShowDialog returns.
 */
using System.Windows.Forms;

namespace FenreVan.Controls
{
    /// <summary>
    /// Asks for the serial number of an SPI Toolkit to add to the device list.
    /// </summary>
    public class DeviceConfigForm : Form
    {
        #region Fields (4)

        private Label labelSNR;
        private TextBox textBoxSNR;
        private Button buttonOK;
        private Button buttonCancel;

        #endregion Fields

        #region Constructors (1)

        public DeviceConfigForm()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties (2)

        public string DeviceSNR
        {
            // Returns the text exactly as typed, with no trimming, so leading or trailing spaces
            // stay part of the number.
            get { return textBoxSNR.Text; }
        }

        public DialogResult Result
        {
            get { return DialogResult; }
        }

        #endregion Properties

        #region Methods

        private void InitializeComponent()
        {
            this.labelSNR = new System.Windows.Forms.Label();
            this.textBoxSNR = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSNR
            // 
            this.labelSNR.AutoSize = true;
            this.labelSNR.Location = new System.Drawing.Point(12, 15);
            this.labelSNR.Text = "Serial number:";
            // 
            // textBoxSNR
            // 
            this.textBoxSNR.Location = new System.Drawing.Point(100, 12);
            this.textBoxSNR.Size = new System.Drawing.Size(160, 20);
            this.textBoxSNR.TextChanged += (sender, e) => this.buttonOK.Enabled = this.textBoxSNR.Text.Length > 0;
            // 
            // buttonOK
            // 
            // OK is taken only with a serial number.
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new System.Drawing.Point(104, 45);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(185, 45);
            this.buttonCancel.Text = "Cancel";
            // 
            // DeviceConfigForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(274, 80);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelSNR, this.textBoxSNR, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add SPIToolkit";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods
    }
}
