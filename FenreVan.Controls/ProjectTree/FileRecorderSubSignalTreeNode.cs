using System.Collections.Generic;
using System.Windows.Forms;
using FenreVan.Controls.FileRecorder;
using FenreVan.SPIToolkit;
using FenreVan.MessageLog;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// A project tree node for subsignals in filerecorder
    /// (child elements of FileRecorderSignalElement)
    /// </summary>
    public class FileRecorderSubSignalTreeNode: BaseTreeNode
    {
        // A TreeSubSignal as the model for the tree
        TreeSubSignal signal;

        // The contextmenu of the tree must be extended,
        // here is the menu item for removing
        MenuItem removeCommand;

        /// <summary>
        /// Each node subscribes to the model's PropertyChanged and unsubscribes when its remove
        /// command has removed it.
        /// </summary>
        public FileRecorderSubSignalTreeNode(TreeSubSignal signal)
        {
            // Icons ...
            ImageIndex = 5;
            // Index 5 must exist in the tree's image list; both indices are set so the icon does
            // not change when the node is selected.
            SelectedImageIndex = 5;

            this.signal = signal;
            Text = signal.DisplayName;

            // It's a good idea to subscribe to model change messages
            // from TreeSignal
            signal.PropertyChanged += signal_PropertyChanged;

            // Extend the context menu with the remove command
            removeCommand = new MenuItem();
            // The item is appended to the context menu inherited from BaseTreeNode, so any entries
            // the base class adds stay ahead of it.
            contextMenu.MenuItems.AddRange(new MenuItem[] {removeCommand});
            removeCommand.Text = "Remove subsignal from FileRecorder";
            removeCommand.Click += removeCommand_Click;
        }

        // exposure of the subsignal for those who are interested
        public TreeSubSignal Signal
        {
            get { return signal; }
        }

        // remove command handling
        void removeCommand_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The recorder is updated before the node is removed; if RemoveSignal throws, the
                // node stays in the tree, so the tree and the recorder remain in step.
                FileRecorderFactory.MainFileRecorder.RemoveSignal(signal);
                // ... and remove the node
                ProjectTreeFactory.RemoveFileRecorderSubSignalNode(signal);
                signal.PropertyChanged -= signal_PropertyChanged;
            }
            catch (System.Exception ex)
            {
                // Failures are posted to the message log instead of propagating out of the menu
                // click handler.
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        /// <summary>
        /// React to model change messages
        /// </summary>
        void signal_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the display name is mirrored, so any property change on the model refreshes the
            // node text.
            Text = signal.DisplayName;
        }

        /// <summary>
        /// Provide wizards and properties
        /// </summary>
        /// <returns></returns>
        public override object GetProperties()
        {
            // The model itself is what the property display edits, so edits there go straight to
            // the subsignal.
            return signal;
        }
    }
}
