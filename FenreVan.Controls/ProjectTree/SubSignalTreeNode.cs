/*
 * Shows one sub-signal as a tree node whose text follows the sub-signal's display name through its
 * PropertyChanged event. Its context menu has a command that takes the sub-signal out of every
 * place it is registered and then drops the node. GetProperties hands out the wrapped sub-signal
 * as the object whose properties are shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.RecorderChart;
using FenreVan.MessageLog;
namespace FenreVan.Controls.ProjectTree
{
    public class SubSignalTreeNode : BaseTreeNode
    {
        #region Fields (2)

        private MenuItem removeCommand;
        private TreeSubSignal signal;

        #endregion Fields

        #region Constructors (1)

        public SubSignalTreeNode(TreeSubSignal signal)
        {
            ImageIndex = 5;
            SelectedImageIndex = 5;
            this.signal = signal;

            // The text is set once here, and later renames reach the node only through the handler
            // subscribed next.
            Text = signal.DisplayName;
          
            // Keeps the node text in step with the sub-signal's display name.
            signal.PropertyChanged += new PropertyChangedEventHandler(signal_PropertyChanged);
            removeCommand = new MenuItem();
            // The remove item is appended to the inherited contextMenu.
            contextMenu.MenuItems.AddRange(new MenuItem[] { removeCommand });           
            
            removeCommand.Text = "Remove subsignal";
            removeCommand.Click += new System.EventHandler(removeCommand_Click);
        } 

        #endregion Constructors

        #region Properties (1)

        public TreeSubSignal Signal
        {
            get { return signal; }
            set
            {
                // Unsubscribes from the old sub-signal so it no longer updates this node.
                signal.PropertyChanged -= new PropertyChangedEventHandler(signal_PropertyChanged);
                signal = value;
                signal.PropertyChanged += new PropertyChangedEventHandler(signal_PropertyChanged);
                // The text is refreshed at once because swapping the object raises no
                // PropertyChanged on it.
                Text = signal.DisplayName;
            }
        } 

        #endregion Properties

        #region Methods

        /// <summary>
        /// Detaches the sub-signal from chart nodes, file recorder nodes, the chart and the file
        /// recorder before removing this node; failures are logged instead of thrown.
        /// </summary>
        private void removeCommand_Click(object sender, System.EventArgs e)
        {
            try
            {
                ProjectTreeFactory.RemoveChartSubSignalNode(signal);
                ProjectTreeFactory.RemoveFileRecorderSubSignalNode(signal);

                RecorderChartFactory.MainChart.RemoveSignal(signal);
                FileRecorderFactory.MainFileRecorder.RemoveSignal(signal);

                // The node leaves the tree last, so if any earlier step throws, the node stays in
                // the tree and the steps already done are not undone.
                Remove();
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        private void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event's property name is not checked, so any change on the sub-signal rewrites
            // the text.
            Text = signal.DisplayName;  
        }

        public override Object GetProperties()
        {
            return signal;
        }
        #endregion Methods
    }
}
