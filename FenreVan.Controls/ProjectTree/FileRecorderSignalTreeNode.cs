/*
 * Shows a signal added to the main file recorder as a tree node whose text tracks the signal's
 * display name through PropertyChanged. Its one context command removes the signal from the file
 * recorder, then its node from the tree, then unsubscribes, and exceptions are posted to the
 * message log. Signal and GetProperties expose the same TreeSignal instance.
 */
using System;
using System.ComponentModel;

using FenreVan.Controls.FileRecorder;
using FenreVan.MessageLog;
using System.Windows.Forms;

namespace FenreVan.Controls.ProjectTree
{
    public class FileRecorderSignalTreeNode : BaseTreeNode
    {
        TreeSignal signal;

        MenuItem removeCommand;
		
		public FileRecorderSignalTreeNode( TreeSignal signal ) : base()
		{
            this.ImageIndex = 1;
            this.SelectedImageIndex = 1;
            
            this.signal = signal;
			this.Text = signal.DisplayName;
            // The remove command ends the subscription, so the signal keeps no reference to a node
            // it removed.
            signal.PropertyChanged +=  new PropertyChangedEventHandler(signal_PropertyChanged);
			
            //menu items
            this.removeCommand = new MenuItem();

			//inserts menu items to context menu
			this.contextMenu.MenuItems.AddRange(new MenuItem[] { removeCommand });

			//removeCommand
			removeCommand.Text = "Remove from FileRecorder";
			removeCommand.Click += new System.EventHandler(this.removeCommand_Click);

        }


        public TreeSignal Signal {
        	get { return signal; }
        }
		
		private void removeCommand_Click(object sender, EventArgs e)
		{
            try
            {
				FileRecorderFactory.MainFileRecorder.RemoveSignal( signal );
				// Matches on device SNR and signal ID only, so every file recorder signal node for
				// that signal is removed, while sub-signal nodes, being a different type, stay.
				ProjectTreeFactory.RemoveFileRecorderSignalNode( signal );
				signal.PropertyChanged -= new PropertyChangedEventHandler(signal_PropertyChanged);
			}
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
			}
		}
        
        /// <summary>
        /// Any property change rewrites the text, since the property name in e is not checked.
        /// </summary>
        private void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            //update node TreeSignal.DisplayName
            this.Text = signal.DisplayName;
        }        
        public override object GetProperties()
		{
            return signal;
        }		
	}
}
