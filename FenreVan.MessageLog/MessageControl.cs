/*
 * Shows log entries in a details list view, one row per entry, and keeps the column layout and
 * per-type filters in application settings. Entries arrive through IMessageService.Add, usually by
 * way of the static MsgLog. MsgLog forwards to whichever service was assigned to it last, and each
 * MessageControl constructor makes that assignment. Add drops filtered types, builds a five-column
 * row and hands it to AddListViewItem, which moves the insertion onto the UI thread. Column widths
 * and visibility flags pass between the list view and Settings.Default through UpdateColumnWidth,
 * and its direction flag decides which side wins. The context menu is refreshed from those
 * settings just before it opens, and its handlers write back to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FenreVan.MessageLog.Properties;

namespace FenreVan.MessageLog
{
    /// <summary>
    /// Contract for anything that can receive log entries. MessageControl accepts calls from any
    /// thread and moves them onto its UI thread.
    /// </summary>
    public interface IMessageService
    {
        /// <summary>
        /// Implementations receive the entry type, the main text, a version string and free-form
        /// extra text. MsgLog passes an empty string for the last one when it has nothing to add.
        /// </summary>
        void Add(EnumMessageType enumMessageType, string message, string versionInfo, string additionalInfo);
    }
	/// <summary>
	/// The layout and filter state lives in Settings.Default rather than in fields, so every
	/// instance of this control reads and writes the same values.
	/// </summary>
	public class MessageControl : System.Windows.Forms.UserControl, IMessageService
	{


		#region Public Members

        /// <summary>
        /// Holds the header back colour saved on Enter, so that Leave can put it back.
        /// </summary>
        System.Drawing.Color inactiveColor;
        /// <summary>
        /// Cached heading texts. Each property setter below updates its field and the matching
        /// column heading together.
        /// </summary>
        string iconText;
        string timeText;
        string messageText;
        string versionInfoText;
        string additionalInfoText;
        /// <summary>
        /// Every column index used in this class assumes the designer order: icon, time, message,
        /// version info, additional info.
        /// </summary>
        private System.Windows.Forms.ListView listView;

		public MessageControl()
		{
			// Must run first, because the heading captures and UpdateColumnWidth below index
			// listView.Columns, which exists only after this call.
			InitializeComponent();

            // Heading texts come from the designer. They are captured here so the properties below
            // can override them.
            iconText = listView.Columns[0].Text;
            timeText = listView.Columns[1].Text;
            messageText = listView.Columns[2].Text;
            versionInfoText = listView.Columns[3].Text;
            additionalInfoText = listView.Columns[4].Text;

            // Applies the stored settings. The message column gets whatever width the control has
            // at this point, less the other columns.
            UpdateColumnWidth(true);
            // Subscribed only now: autoscaling may resize the list inside InitializeComponent, and
            // reading the designer's widths back then would overwrite the saved ones.
            this.listView.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
            // Sets the filter and time check marks from the stored settings before the menu is
            // first opened.
            UpdateContextMenu();

            // The most recently constructed control becomes the target of MsgLog. Entries posted
            // before any control exists are dropped.
            MsgLog.MessageService = this;
		}

        /// <summary>
        /// Call before shutdown so the current column widths are persisted together with the
        /// filters.
        /// </summary>
        public void SyncAndSave()
        {
            // Reads the live widths into the settings first. Without this, Save would persist
            // whatever the settings held at the last sync.
            UpdateColumnWidth(false);
            Settings.Default.Save();
        }
		/// <summary>
		/// Localizable lets the designer store a heading per culture. The setter changes the cached
		/// text and column 0 together.
		/// </summary>
		[Category("Messages"), DisplayName("IconText"), Description(""), Browsable(true), ReadOnly(false), Localizable(true)]
        public string IconText
        {
            get{ return iconText; }
            set 
            { 
                iconText = value;
                listView.Columns[0].Text = iconText;
            }
        }

		/// <summary>
		/// Besides column 1, this text labels the time entry in the context menu. That label is
		/// refreshed only by UpdateContextMenu, so a new value appears there on the next
		/// right-click.
		/// </summary>
		[Category("Messages"), DisplayName("TimeText"), Description(""), Browsable(true), ReadOnly(false), Localizable(true)]
        public string TimeText
        {
            get { return timeText; }
            set 
            {
                timeText = value;
                listView.Columns[1].Text = timeText;
            }
        }

		[Category("Messages"), DisplayName("MessageText"), Description(""), Browsable(true), ReadOnly(false), Localizable(true)]
        public string MessageText
        {
            get { return messageText; }
            set {
                messageText = value;
                listView.Columns[2].Text = messageText;
            }
        }

		[Category("Messages"), DisplayName("VersionInfoText"), Description(""), Browsable(true), ReadOnly(false), Localizable(true)]
        public string VersionInfoText
        {
            get { return versionInfoText; }
            set {
                versionInfoText = value;
                listView.Columns[3].Text = versionInfoText;
            }
        }

		[Category("Messages"), DisplayName("AdditionalInfoText"), Description(""), Browsable(true), ReadOnly(false), Localizable(true)]
        public string AdditionalInfoText
        {
            get { return additionalInfoText; }
            set {
                additionalInfoText = value;
                listView.Columns[4].Text = additionalInfoText;
            }
        }

        /// <summary>
        /// Builds the row on the caller's thread, and only the insertion is moved to the UI thread.
        /// The sub-item order must match the column order: empty icon text, time, message, version
        /// info, additional info.
        /// </summary>
        public void Add(EnumMessageType enumMessageType, string message, string versionInfo, string additionalInfo)
        {
            // Filtering happens only at insertion. Turning a type back on later does not bring
            // back entries dropped while it was off, and turning it off does not hide entries
            // already listed.
            if (EnableTypeDebug == false && enumMessageType == EnumMessageType.Debug) return;
            if (EnableTypeError == false && enumMessageType == EnumMessageType.Error) return;
            if (EnableTypeWarning == false && enumMessageType == EnumMessageType.Warning) return;
            if (EnableTypeMessage == false && enumMessageType == EnumMessageType.Message) return;

            // The text is empty because column 0 shows only the icon picked by ImageIndex.
            System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem("");
            // The icon is chosen by enum value, so the enum and imageList key order must stay in
            // step.
            listViewItem.ImageIndex = (int)enumMessageType;
            // Local time in the current culture's short formats, so two entries in the same minute
            // show the same stamp.
            listViewItem.SubItems.Add(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
            listViewItem.SubItems.Add(message );
            listViewItem.SubItems.Add(versionInfo);            
            listViewItem.SubItems.Add(additionalInfo);

            AddListViewItem(listViewItem);
        }

        /// <summary>
        /// Removes the currently selected rows, as the Delete menu entry does.
        /// </summary>
        public void Delete(int startRow, int endRow)
        {
            foreach (System.Windows.Forms.ListViewItem listViewItem in listView.SelectedItems) listView.Items.Remove(listViewItem);
        }

        /// <summary>
        /// Drops every row. The filters and the column layout are left as they are.
        /// </summary>
        public void Clear()
        {
            listView.Items.Clear();
        }

        /// <summary>
        /// Unlike copyCommand_Click, this leaves out the type and the additional info and gives one
        /// line per selected row.
        /// </summary>
        public void Copy(int startRow, int endRow)
        {
            string strCopy = "";

            foreach (System.Windows.Forms.ListViewItem listViewItem in listView.SelectedItems) 
            {
                // Tab-separated time, message and version info, each row ending in "\n".
                strCopy += (listViewItem.SubItems[1].Text + "\t" +
                            listViewItem.SubItems[2].Text + "\t" +
                            listViewItem.SubItems[3].Text + "\n"
                            );
            }
            
            Clipboard.SetText(strCopy, TextDataFormat.Text);
        }
        #endregion


        #region Private Members
        /// <summary>
        /// Its signature matches AddListViewItem, so that method can queue itself through
        /// BeginInvoke.
        /// </summary>
        private delegate void AddListViewItemCallback(System.Windows.Forms.ListViewItem listViewItem);
        private System.Windows.Forms.ColumnHeader typeHeader;
        private System.Windows.Forms.ColumnHeader timeHeader;
        private System.Windows.Forms.ColumnHeader messageHeader;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem copyCommand;
        private System.Windows.Forms.ToolStripMenuItem deleteCommand;
        private System.Windows.Forms.ToolStripMenuItem deleteAllCommand;
        private System.Windows.Forms.ToolStripMenuItem viewColumnsCommand;
        private System.Windows.Forms.ToolStripMenuItem viewTimeCommand;
        private System.Windows.Forms.ToolStripMenuItem viewRestoreCommand;
        /// <summary>
        /// These items sit under the Message Filter entry. Their check marks mirror the EnableType
        /// settings.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem enableMessageTypeCommand;
        private System.Windows.Forms.ToolStripMenuItem enableTypeMessageCommand;
        private System.Windows.Forms.ToolStripMenuItem enableTypeWarningCommand;
        private System.Windows.Forms.ToolStripMenuItem enableTypeErrorCommand;
        private System.Windows.Forms.ToolStripMenuItem enableTypeDebugCommand;
        /// <summary>
        /// Row icons come from indexes 0 to 3, chosen by casting EnumMessageType in Add.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem copyTableCommand;
        /// <summary>
        /// Caption strip above the list. Its colours switch on Enter and Leave.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStripHeader;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;

        /// <summary>
        /// Column indexes are fixed: 0 icon, 1 time, 2 message, 3 version info, 4 additional info.
        /// A width of 0 means the column is hidden. With toControl true the settings are applied to
        /// the list view. With false the widths the user dragged are read back into the settings.
        /// </summary>
        private void UpdateColumnWidth(bool toControl)
        {
            if (toControl == true)
            { 
                // The icon column has no visibility flag. It takes the stored width as it is, with
                // no fallback for 0.
                listView.Columns[0].Width = IconWidth;
                
                // A stored width of 0 falls back to 100 so a shown column never appears collapsed.
                if (ViewTimeColumn == true) listView.Columns[1].Width = TimeWidth == 0 ? 100 : TimeWidth;
                else listView.Columns[1].Width = 0;

                if (ViewVersionInfoColumn == true) listView.Columns[3].Width = VersionInfoWidth == 0 ? 100 : VersionInfoWidth;
                else listView.Columns[3].Width = 0;

                if (ViewAdditionalInformationColumn == true) listView.Columns[4].Width = AdditionalInfoWidth == 0 ? 100 : AdditionalInfoWidth;
                else listView.Columns[4].Width = 0;

                // Sums the widths just applied, so a hidden column counts as 0.
                int iminWidth = listView.Columns[0].Width;
                iminWidth += listView.Columns[1].Width;
                iminWidth += listView.Columns[3].Width;
                iminWidth += listView.Columns[4].Width;

                // Message takes the space left over, less a 10 px margin, and never drops below
                // 10. Example: width 610, icon 45, time 100, others hidden gives 610 - 145 - 10 =
                // 455.
                if (this.Size.Width - iminWidth - 10 < 10) listView.Columns[2].Width = 10;
                else listView.Columns[2].Width = this.Size.Width - iminWidth - 10;
            }
            else
            {
                // The icon width is read back whatever its value, including 0.
                IconWidth = listView.Columns[0].Width;
                
                // A hidden column keeps its last stored width, so showing it again restores the
                // size it had.
                if (listView.Columns[1].Width > 0)
                {
                    TimeWidth = listView.Columns[1].Width;
                    ViewTimeColumn = true;
                }
                else ViewTimeColumn = false;

                if (listView.Columns[3].Width > 0)
                {
                    VersionInfoWidth = listView.Columns[3].Width;
                    ViewVersionInfoColumn = true;
                }
                else ViewVersionInfoColumn = false;

                if (listView.Columns[4].Width > 0)
                {
                    AdditionalInfoWidth = listView.Columns[4].Width;
                    ViewAdditionalInformationColumn = true;
                }
                else ViewAdditionalInformationColumn = false;
            }
        }

        /// <summary>
        /// Only pushes settings into the menu and never reads the menu back. Calling it therefore
        /// replaces any check state that differs from the settings.
        /// </summary>
        private void UpdateContextMenu()
        {
            enableTypeMessageCommand.Checked = EnableTypeMessage;
            enableTypeWarningCommand.Checked = EnableTypeWarning;
            enableTypeErrorCommand.Checked = EnableTypeError;
            enableTypeDebugCommand.Checked = EnableTypeDebug;

            // The menu entry uses the same text as the time column heading.
            viewTimeCommand.Text = TimeText;
            viewTimeCommand.Checked = ViewTimeColumn;
        }

        /// <summary>
        /// Defaults hide the optional columns and filter out Debug. The settings are saved before
        /// the widths are applied.
        /// </summary>
        private void RestoreDefaultLayout()
        {
            ViewTimeColumn = false;
            ViewVersionInfoColumn = false;
            ViewAdditionalInformationColumn = false;

            // Example: in a 610 px control with only the icon column shown, the message column
            // becomes 610 - 45 - 10 = 555 once UpdateColumnWidth applies these values.
            IconWidth = 45;
            TimeWidth = 100;
            VersionInfoWidth = 100;
            AdditionalInfoWidth = 100;

            EnableTypeMessage = true;
            EnableTypeWarning = true;
            EnableTypeError = true;
            EnableTypeDebug = false;

            Settings.Default.Save();
            // The menu checks are not changed here. They catch up on the next right-click through
            // listView_MouseUp.
            UpdateColumnWidth(true);
        }

        /// <summary>
        /// These properties write straight into Settings.Default. Changes stay in memory until
        /// SyncAndSave or RestoreDefaultLayout calls Save.
        /// </summary>
        int IconWidth { get { return Settings.Default.mcIconWidth; } set { Settings.Default.mcIconWidth = value; } }
        /// <summary>
        /// The stored widths are kept while a column is hidden and are used again when it is shown.
        /// </summary>
        int TimeWidth { get { return Settings.Default.mcTimeWidth; } set { Settings.Default.mcTimeWidth = value; } }
        int VersionInfoWidth { get { return Settings.Default.mcVersionInfoWidth; } set { Settings.Default.mcVersionInfoWidth = value; } }
        int AdditionalInfoWidth { get { return Settings.Default.mcAdditionalInfoWidth; } set { Settings.Default.mcAdditionalInfoWidth = value; } }

        /// <summary>
        /// Flipped by viewTimeCommand_Click, and read back from the live column width whenever
        /// UpdateColumnWidth(false) runs.
        /// </summary>
        bool ViewTimeColumn { get { return Settings.Default.mcViewTime; } set { Settings.Default.mcViewTime = value; } }
        bool ViewVersionInfoColumn { 
            
            get { return false;
            } set 
        { Settings.Default.mcViewVersionInfo = value; } }
        bool ViewAdditionalInformationColumn { 
            
            get 
            {
                return false;
            } 
            set { Settings.Default.mcViewAdditionalInfo = value; } }

        /// <summary>
        /// Filter flags that Add reads on every call and the menu handlers flip.
        /// </summary>
        bool EnableTypeDebug { get { return Settings.Default.mcEnableTypeDebug; } set { Settings.Default.mcEnableTypeDebug = value; } }
        bool EnableTypeError { get { return Settings.Default.mcEnableTypeError; } set { Settings.Default.mcEnableTypeError = value; } }
        bool EnableTypeWarning { get { return Settings.Default.mcEnableTypeWarning; } set { Settings.Default.mcEnableTypeWarning = value; } }
        bool EnableTypeMessage { get { return Settings.Default.mcEnableTypeMessage; } set { Settings.Default.mcEnableTypeMessage = value; } }

        #region UI Event Handler
        /// <summary>
        /// Reads back first so widths the user dragged are not overwritten by stale settings when
        /// the message column is resized.
        /// </summary>
        private void listView_SizeChanged(object sender, EventArgs e)
        {
            UpdateColumnWidth(false);
            // The read-back above has just made the settings match the columns, so this pass only
            // refits the message column to the new size.
            UpdateColumnWidth(true);
        }

        private void deleteAllCommand_Click(object sender, EventArgs e)
        {
            listView.Items.Clear();
        }

        private void deleteCommand_Click(object sender, EventArgs e)
        {
            foreach(System.Windows.Forms.ListViewItem listViewItem in listView.SelectedItems) listView.Items.Remove(listViewItem);
        }

        /// <summary>
        /// Builds one block per selected row: a line of asterisks, the type name recovered from
        /// ImageIndex, then time, message, version info and additional info, each ending in CRLF.
        /// </summary>
        private void copyCommand_Click(object sender, EventArgs e)
        {
            string strCopy = "";

            foreach (System.Windows.Forms.ListViewItem listViewItem in listView.SelectedItems)
            {
                strCopy += "********************************\r\n";
                // This works only because Add set ImageIndex from the enum value.
                EnumMessageType enumMessageType = (EnumMessageType)(listViewItem.ImageIndex);
                strCopy += enumMessageType.ToString() + "\r\n";
                strCopy += listViewItem.SubItems[1].Text + "\r\n";
                strCopy += listViewItem.SubItems[2].Text + "\r\n";
                strCopy += listViewItem.SubItems[3].Text + "\r\n";
                strCopy += listViewItem.SubItems[4].Text + "\r\n";
            }

            // Nothing is put on the clipboard when no row is selected.
            if (strCopy.Length > 0)
            {
                Clipboard.SetText(strCopy, TextDataFormat.Text);
            }
        }

        private void listView_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu opens only for the right button, at the click point relative to listView.
            if (e.Button == MouseButtons.Right)
            {
                // Syncs first so a column the user dragged to zero shows as unchecked in the menu.
                UpdateColumnWidth(false);
                UpdateContextMenu();
                contextMenu.Show(listView, e.Location);
            }
        }

        private void AddListViewItem(System.Windows.Forms.ListViewItem listViewItem)
        {
            // Calls from a worker thread are queued with BeginInvoke and return before the item is
            // shown. Items posted from one thread still appear in posting order.
            if(listView.InvokeRequired == true)
            {
                // The queued callback re-enters this method on the UI thread. There InvokeRequired
                // is false, so it takes the else branch.
                AddListViewItemCallback listViewCallback = new AddListViewItemCallback(AddListViewItem);
                listView.BeginInvoke(listViewCallback, new object[] { listViewItem});
            }
            else
            {
                listView.Items.Add(listViewItem);
                // Scrolls to the newest entry only once there are more than two items.
                if (listView.Items.Count > 2) listView.EnsureVisible(listView.Items.Count - 1);
                // Repaints the control at once after each insert instead of waiting for the
                // message loop.
                this.Refresh();
            }
        }
        /// <summary>
        /// The menu items have CheckOnClick, so the check mark toggles itself while these handlers
        /// flip the setting. The two only stay aligned because UpdateContextMenu resets the checks
        /// before each menu show.
        /// </summary>
        private void enableTypeDebugCommand_Click(object sender, EventArgs e)
        {
            EnableTypeDebug = !EnableTypeDebug;
        }

        private void enableTypeErrorCommand_Click(object sender, EventArgs e)
        {
            EnableTypeError = !EnableTypeError;
        }

        private void enableTypeMessageCommand_Click(object sender, EventArgs e)
        {
            EnableTypeMessage = !EnableTypeMessage;
        }

        private void enableTypeWarningCommand_Click(object sender, EventArgs e)
        {
            EnableTypeWarning = !EnableTypeWarning;

        }
        private void viewAdditionalInformationCommand_Click(object sender, EventArgs e)
        {
            if (ViewAdditionalInformationColumn == true) ViewAdditionalInformationColumn = false;
            else ViewAdditionalInformationColumn = true;

            UpdateColumnWidth(true);
        }

        /// <summary>
        /// Flips the stored flag and re-applies the widths at once. Showing the column again uses
        /// the stored TimeWidth, or 100 if that is 0.
        /// </summary>
        private void viewTimeCommand_Click(object sender, EventArgs e)
        {
            if (ViewTimeColumn == true) ViewTimeColumn = false;
            else ViewTimeColumn = true;

            UpdateColumnWidth(true);
        }

        private void viewVersionInfoCommand_Click(object sender, EventArgs e)
        {
            if (ViewVersionInfoColumn == true) ViewVersionInfoColumn = false;
            else ViewVersionInfoColumn = true;

            UpdateColumnWidth(true);
        }

        private void viewRestoreCommand_Click(object sender, EventArgs e)
        {
            // Resets the layout and filters but leaves the listed rows in place.
            RestoreDefaultLayout();
        }

        /// <summary>
        /// Copies every listed entry, not just the selection, but only Message entries (ImageIndex
        /// 1). The output has one time-tab-message line per entry so it pastes into a spreadsheet
        /// as two columns.
        /// </summary>
        private void copyTableCommand_Click(object sender, EventArgs e)
        {
            StringBuilder strCopy = new StringBuilder();

            foreach (System.Windows.Forms.ListViewItem listViewItem in listView.Items)
            {
                // Rows of every other type are skipped, even when they are the only ones listed.
                if (listViewItem.ImageIndex == (int)EnumMessageType.Message)
                    strCopy.AppendLine(listViewItem.SubItems[1].Text + "\t" + listViewItem.SubItems[2].Text);
            }

            // With no Message rows, the clipboard keeps its previous content. AppendLine ends each
            // line with Environment.NewLine, which is CRLF on Windows.
            if (strCopy.Length > 0)
            {
                Clipboard.SetText(strCopy.ToString(), TextDataFormat.Text);
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }


        private void MessageControl_Enter(object sender, EventArgs e)
        {
            // Saves the header colour on Enter so Leave can restore it.
            inactiveColor = toolStripHeader.BackColor;
            toolStripHeader.BackColor = SystemColors.ActiveCaption;
            toolStripLabel1.ForeColor = SystemColors.ActiveCaptionText;
        }

        /// <summary>
        /// Only the back colour comes from the saved value. The label colour is always set back to
        /// the inactive caption text.
        /// </summary>
        private void MessageControl_Leave(object sender, EventArgs e)
        {
            toolStripHeader.BackColor = inactiveColor;
            toolStripLabel1.ForeColor = SystemColors.InactiveCaptionText;
        }

        #endregion


        #endregion

		#region Designer 
        /// <summary>
        /// Columns 3 and 4. The designer starts them at width 0, and UpdateColumnWidth then
        /// overrides that from the settings.
        /// </summary>
        private System.Windows.Forms.ColumnHeader versionHeader;
        private System.Windows.Forms.ColumnHeader additionalInfoHeader;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the image list and the context menu, because InitializeComponent
				// creates both with it. Disposing it releases them.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
    	#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageControl));
            this.listView = new System.Windows.Forms.ListView();
            this.typeHeader = new System.Windows.Forms.ColumnHeader();
            this.timeHeader = new System.Windows.Forms.ColumnHeader();
            this.messageHeader = new System.Windows.Forms.ColumnHeader();
            this.versionHeader = new System.Windows.Forms.ColumnHeader();
            this.additionalInfoHeader = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.copyTableCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteAllCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.viewColumnsCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.viewTimeCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.viewRestoreCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.enableMessageTypeCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.enableTypeMessageCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.enableTypeWarningCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.enableTypeErrorCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.enableTypeDebugCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripHeader = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.contextMenu.SuspendLayout();
            this.toolStripHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.typeHeader,
            this.timeHeader,
            this.messageHeader,
            this.versionHeader,
            this.additionalInfoHeader});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.LargeImageList = this.imageList;
            this.listView.Location = new System.Drawing.Point(0, 25);
            this.listView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(610, 178);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
            // 
            // typeHeader
            // 
            this.typeHeader.Text = "Type";
            this.typeHeader.Width = 66;
            // 
            // timeHeader
            // 
            this.timeHeader.Text = "Time";
            this.timeHeader.Width = 63;
            // 
            // messageHeader
            // 
            this.messageHeader.Text = "Message";
            this.messageHeader.Width = 644;
            // 
            // versionHeader
            // 
            this.versionHeader.Text = "Version Info";
            this.versionHeader.Width = 0;
            // 
            // additionalInfoHeader
            // 
            this.additionalInfoHeader.Text = "Addiditional information";
            this.additionalInfoHeader.Width = 0;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "UserMessage_ErrorsIcon.bmp");
            this.imageList.Images.SetKeyName(1, "UserMessage_InfosIcon.bmp");
            this.imageList.Images.SetKeyName(2, "UserMessage_WarningsIcon.bmp");
            this.imageList.Images.SetKeyName(3, "UserMessage_DebuggerIcon.bmp");
            this.imageList.Images.SetKeyName(4, "Edit_CopyIcon.bmp");
            this.imageList.Images.SetKeyName(5, "Edit_DeleteIcon.bmp");
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyCommand,
            this.copyTableCommand,
            this.deleteCommand,
            this.toolStripSeparator1,
            this.deleteAllCommand,
            this.viewColumnsCommand,
            this.enableMessageTypeCommand});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(174, 154);
            // 
            // copyCommand
            // 
            this.copyCommand.Image = ((System.Drawing.Image)(resources.GetObject("copyCommand.Image")));
            this.copyCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyCommand.Name = "copyCommand";
            this.copyCommand.Size = new System.Drawing.Size(173, 24);
            this.copyCommand.Text = "Copy";
            this.copyCommand.Click += new System.EventHandler(this.copyCommand_Click);
            // 
            // copyTableCommand
            // 
            this.copyTableCommand.Name = "copyTableCommand";
            this.copyTableCommand.Size = new System.Drawing.Size(173, 24);
            this.copyTableCommand.Text = "Copy as Table";
            this.copyTableCommand.ToolTipText = "Copy all messages as table for pasting in Excel.";
            this.copyTableCommand.Click += new System.EventHandler(this.copyTableCommand_Click);
            // 
            // deleteCommand
            // 
            this.deleteCommand.Image = ((System.Drawing.Image)(resources.GetObject("deleteCommand.Image")));
            this.deleteCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteCommand.Name = "deleteCommand";
            this.deleteCommand.Size = new System.Drawing.Size(173, 24);
            this.deleteCommand.Text = "Delete";
            this.deleteCommand.Click += new System.EventHandler(this.deleteCommand_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(170, 6);
            // 
            // deleteAllCommand
            // 
            this.deleteAllCommand.Name = "deleteAllCommand";
            this.deleteAllCommand.Size = new System.Drawing.Size(173, 24);
            this.deleteAllCommand.Text = "Delete All";
            this.deleteAllCommand.Click += new System.EventHandler(this.deleteAllCommand_Click);
            // 
            // viewColumnsCommand
            // 
            this.viewColumnsCommand.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewTimeCommand,
            this.viewRestoreCommand});
            this.viewColumnsCommand.Name = "viewColumnsCommand";
            this.viewColumnsCommand.Size = new System.Drawing.Size(173, 24);
            this.viewColumnsCommand.Text = "View Column";
            // 
            // viewTimeCommand
            // 
            this.viewTimeCommand.CheckOnClick = true;
            this.viewTimeCommand.Name = "viewTimeCommand";
            this.viewTimeCommand.Size = new System.Drawing.Size(113, 22);
            this.viewTimeCommand.Text = "Time";
            this.viewTimeCommand.Click += new System.EventHandler(this.viewTimeCommand_Click);
            // 
            // viewRestoreCommand
            // 
            this.viewRestoreCommand.Name = "viewRestoreCommand";
            this.viewRestoreCommand.Size = new System.Drawing.Size(113, 22);
            this.viewRestoreCommand.Text = "Restore";
            this.viewRestoreCommand.Click += new System.EventHandler(this.viewRestoreCommand_Click);
            // 
            // enableMessageTypeCommand
            // 
            this.enableMessageTypeCommand.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableTypeMessageCommand,
            this.enableTypeWarningCommand,
            this.enableTypeErrorCommand,
            this.enableTypeDebugCommand});
            this.enableMessageTypeCommand.Name = "enableMessageTypeCommand";
            this.enableMessageTypeCommand.Size = new System.Drawing.Size(173, 24);
            this.enableMessageTypeCommand.Text = "Message Filter";
            // 
            // enableTypeMessageCommand
            // 
            this.enableTypeMessageCommand.CheckOnClick = true;
            this.enableTypeMessageCommand.Name = "enableTypeMessageCommand";
            this.enableTypeMessageCommand.Size = new System.Drawing.Size(120, 22);
            this.enableTypeMessageCommand.Text = "Message";
            this.enableTypeMessageCommand.Click += new System.EventHandler(this.enableTypeMessageCommand_Click);
            // 
            // enableTypeWarningCommand
            // 
            this.enableTypeWarningCommand.CheckOnClick = true;
            this.enableTypeWarningCommand.Name = "enableTypeWarningCommand";
            this.enableTypeWarningCommand.Size = new System.Drawing.Size(120, 22);
            this.enableTypeWarningCommand.Text = "Warning";
            this.enableTypeWarningCommand.Click += new System.EventHandler(this.enableTypeWarningCommand_Click);
            // 
            // enableTypeErrorCommand
            // 
            this.enableTypeErrorCommand.CheckOnClick = true;
            this.enableTypeErrorCommand.Name = "enableTypeErrorCommand";
            this.enableTypeErrorCommand.Size = new System.Drawing.Size(120, 22);
            this.enableTypeErrorCommand.Text = "Error";
            this.enableTypeErrorCommand.Click += new System.EventHandler(this.enableTypeErrorCommand_Click);
            // 
            // enableTypeDebugCommand
            // 
            this.enableTypeDebugCommand.CheckOnClick = true;
            this.enableTypeDebugCommand.Name = "enableTypeDebugCommand";
            this.enableTypeDebugCommand.Size = new System.Drawing.Size(120, 22);
            this.enableTypeDebugCommand.Text = "Debug";
            this.enableTypeDebugCommand.Click += new System.EventHandler(this.enableTypeDebugCommand_Click);
            // 
            // toolStripHeader
            // 
            this.toolStripHeader.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.toolStripHeader.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            this.toolStripHeader.Location = new System.Drawing.Point(0, 0);
            this.toolStripHeader.Name = "toolStripHeader";
            this.toolStripHeader.Size = new System.Drawing.Size(610, 25);
            this.toolStripHeader.TabIndex = 2;
            this.toolStripHeader.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(58, 22);
            this.toolStripLabel1.Text = "Messages";
            // 
            // MessageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolStripHeader);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "MessageControl";
            this.Size = new System.Drawing.Size(610, 203);
            this.Enter += new System.EventHandler(this.MessageControl_Enter);
            this.Leave += new System.EventHandler(this.MessageControl_Leave);
            this.contextMenu.ResumeLayout(false);
            this.toolStripHeader.ResumeLayout(false);
            this.toolStripHeader.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion


    }
    #region UI Interface Class
    /// <summary>
    /// Member order is relied on: (int) of a value is the imageList index of its icon (0 Error, 1
    /// Message, 2 Warning, 3 Debug), and copyCommand_Click casts ImageIndex back. Reordering or
    /// inserting members breaks icons, copy output and the Message-only filter in
    /// copyTableCommand_Click.
    /// </summary>
    public enum EnumMessageType { Error, Message, Warning, Debug };
    /// <summary>
    /// Static entry point that lets code without a reference to the control post entries. It holds
    /// one service at a time, and each new MessageControl replaces it.
    /// </summary>
    public static class MsgLog
    {
        private static IMessageService messageService = null;

        #region Properties
        /// <summary>
        /// Setting this to null turns every later post into a no-op.
        /// </summary>
        public static IMessageService MessageService { get { return messageService; } set { messageService = value; } }
        #endregion
        public static void PostMessage(EnumMessageType messageType, string message, string versionID)
        {
            // Posting without a registered service is a silent no-op.
            if (messageService == null) return;
            // The additional info is always empty for posts made this way. PostException is the
            // path that fills it.
            messageService.Add(messageType, message, versionID, "");
        }
        /// <summary>
        /// Always posts as Error, whatever the exception.
        /// </summary>
        public static void PostException(string message, Exception ex, string versionID)
        {
            // A four-character versionID containing "Id" is posted as empty.
            if (versionID.Length == 4 && versionID.Contains("Id")) { versionID = ""; };

            // Example: "$Id$" has four characters and contains "Id", so it was blanked just above.
            // "$12$" has four characters but no "Id", so it reaches this point, and the Trim below
            // turns it into "12".
            if (messageService != null) 
            { 
                // ex.ToString() puts the exception type, message and stack trace into the
                // additional-info column. Leading and trailing '$' are stripped from the version
                // text.
                if(ex != null) messageService.Add(EnumMessageType.Error,  message,  versionID.Trim("$".ToCharArray()),  ex.ToString());
                else messageService.Add(EnumMessageType.Error, message, versionID.Trim("$".ToCharArray()), "");
            }
        }
    }
    #endregion
}
