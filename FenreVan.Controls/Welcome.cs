/*
 * A start page that shows a greeting and re-raises clicks on its link as OpenConfigurationClick. A
 * host acts on that event and finds the page through the ITabPage ID.
 */
using System;
using System.Windows.Forms;

namespace FenreVan.Controls
{
    /// <summary>
    /// The first tab page: a greeting and a link that opens a saved configuration.
    /// </summary>
    public class Welcome : UserControl, ITabPage
    {
        #region Fields (3)

        private Guid id;
        private Label labelWelcome;
        private LinkLabel linkOpenConfiguration;

        #endregion Fields

        #region Constructors (1)

        public Welcome()
        {
            InitializeComponent();
            // Every instance starts with this same constant ID. The public setter lets a host
            // replace it.
            id = new Guid("{820EAF38-B811-45b5-9E39-3F75A1600D67}");
        }

        #endregion Constructors

        #region Events (1)

        /// <summary>
        /// Raised when the user clicks the "Open configuration..." link.
        /// </summary>
        public event EventHandler OpenConfigurationClick;

        #endregion Events

        #region ITabPage Members

        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        #region Methods

        private void linkOpenConfiguration_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Without subscribers a click does nothing. The sender is this control, not the link
            // label.
            if (OpenConfigurationClick != null)
                OpenConfigurationClick(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.labelWelcome = new System.Windows.Forms.Label();
            this.linkOpenConfiguration = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.AutoSize = true;
            this.labelWelcome.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.labelWelcome.Location = new System.Drawing.Point(20, 20);
            this.labelWelcome.Text = "Welcome to FenreVan";
            // 
            // linkOpenConfiguration
            // 
            this.linkOpenConfiguration.AutoSize = true;
            this.linkOpenConfiguration.Location = new System.Drawing.Point(22, 60);
            this.linkOpenConfiguration.Text = "Open configuration...";
            this.linkOpenConfiguration.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenConfiguration_LinkClicked);
            // 
            // Welcome
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelWelcome, this.linkOpenConfiguration });
            this.Name = "Welcome";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods
    }
}
