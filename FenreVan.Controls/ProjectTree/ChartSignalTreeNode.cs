/*
 * Shows a chart signal as a project tree node labelled with the signal's DisplayName. Its one
 * context menu command takes the signal off the main chart and drops its node from the tree. The
 * node listens to the signal's PropertyChanged until that command completes, then detaches.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.RecorderChart;
using FenreVan.MessageLog;


namespace FenreVan.Controls.ProjectTree
{
    public class ChartSignalTreeNode : BaseTreeNode
    {
        TreeSignal signal;
        System.Windows.Forms.MenuItem removeCommand;
        
        public ChartSignalTreeNode(TreeSignal signal)
            : base()
        {
            // Image index 1 is used for both the normal and the selected state.
            ImageIndex = 1;
            SelectedImageIndex = 1;
            this.signal = signal;
            Text = signal.DisplayName;
            // Keeps the node text in step with DisplayName after renames. The signal keeps a
            // reference to this node through the handler until the remove command removes it.
            signal.PropertyChanged += new PropertyChangedEventHandler(signal_PropertyChanged);
           
            // context menu
            removeCommand = new System.Windows.Forms.MenuItem();
            // contextMenu comes from BaseTreeNode; the remove command is the only item this class
            // adds to it.
            this.contextMenu.MenuItems.AddRange(
                        new System.Windows.Forms.MenuItem[] { this.removeCommand });
           
            // 
            // removeCommand
            // 
            this.removeCommand.Text = "Remove signal from Chart";
            this.removeCommand.Click += 
                new System.EventHandler(this.removeCommand_Click);
        }

        public TreeSignal Signal
        {
            get
            {
                return signal;
            }
        }

        void removeCommand_Click(object sender, EventArgs e)
        {
            try
            {
                // Order matters here. If removing the signal from the chart throws, the tree node
                // and the event subscription stay as they were, and the error goes to the message
                // log.
                RecorderChartFactory.MainChart.RemoveSignal(signal);
                ProjectTreeFactory.RemoveChartSignalNode(signal);
                // A freshly created delegate still unsubscribes the earlier one, because delegates
                // compare equal by target and method.
                signal.PropertyChanged -= new PropertyChangedEventHandler(signal_PropertyChanged);
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Text = signal.DisplayName;
        }

        /// <summary>
        /// Returns the signal itself rather than the node, so callers work with the signal's
        /// properties.
        /// </summary>
        public override object GetProperties()
        {
            return signal;
        }

    }
}
