/*
 * Shows a sub-signal placed on the main recorder chart as a tree node. Its text follows the
 * sub-signal's display name through PropertyChanged. Its one context command removes the
 * sub-signal from the chart, then from the tree, and then detaches the handler, posting any
 * exception to the message log.
 */
using System;
using System.ComponentModel;

using FenreVan.Controls.RecorderChart;
using FenreVan.MessageLog;
using System.Windows.Forms;

namespace FenreVan.Controls.ProjectTree
{
    public class ChartSubSignalTreeNode : BaseTreeNode
    {
        TreeSubSignal signal;

        MenuItem removeCommand;
		
		public ChartSubSignalTreeNode( TreeSubSignal signal )
		{
			this.ImageIndex = 5;
            this.SelectedImageIndex = 5;
			
            this.signal = signal;
			this.Text = signal.DisplayName;
			// The handler keeps this node subscribed to the signal until the remove command removes
			// the node.
			this.signal.PropertyChanged +=  new PropertyChangedEventHandler(signal_PropertyChanged);
			
            
            //menu items
            this.removeCommand = new MenuItem();

			//inserts menu items to context menu
			this.contextMenu.MenuItems.AddRange(new MenuItem[] { removeCommand });

            
            //removeCommand
			removeCommand.Text = "Remove subsignal from Chart";
			removeCommand.Click += new System.EventHandler(this.removeCommand_Click);

        }
        
		public TreeSubSignal Signal {
        	get { return signal; }
        }
        
        
		
		private void removeCommand_Click(object sender, EventArgs e)
		{
            try
            {
				RecorderChartFactory.MainChart.RemoveSignal( signal );
				// Removes every chart node whose signal has the same device SNR, signal ID and sub
				// index, not only this node, and calls the tree's CallOnDelete for each one.
				ProjectTreeFactory.RemoveChartSubSignalNode( signal );
				// A newly created delegate with the same target and method compares equal, so this
				// detaches the handler added in the constructor.
				this.signal.PropertyChanged -= new PropertyChangedEventHandler(signal_PropertyChanged);
			}
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
			}
		}
		
        private void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            //update node TreeSubSignal.DisplayName
            this.Text = signal.DisplayName;
        }		
        
        public override object GetProperties()
		{
			return signal;
        }
	}
}
