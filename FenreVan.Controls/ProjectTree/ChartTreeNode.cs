/*
 * The "Chart" node under which chart signals are listed. It owns a RecorderChartProperties object
 * that GetProperties returns, and its context command empties both the tree's chart list and the
 * main chart, logging any exception.
 */
using System;

using FenreVan.Controls.RecorderChart;
using FenreVan.MessageLog;
using System.Windows.Forms;

namespace FenreVan.Controls.ProjectTree
{
    public class ChartTreeNode : BaseTreeNode
    {
        RecorderChartProperties chartProperties;

        MenuItem removeCommand;
		
		public ChartTreeNode() : base()
		{
			this.Text = "Chart";
			this.ImageIndex = 4;
            this.SelectedImageIndex = 4;
            this.chartProperties = new RecorderChartProperties();
            //menu items
            this.removeCommand = new MenuItem();

			//inserts menu items to context menu
			this.contextMenu.MenuItems.AddRange(new MenuItem[] { removeCommand });
			
            //removeCommand
			removeCommand.Text = "Remove all signals from Chart";
			removeCommand.Click += new System.EventHandler(this.removeCommand_Click);

        }


		private void removeCommand_Click(object sender, EventArgs e)
		{
            try
            {
                // Clear drops all child nodes at once without calling CallOnDelete, which the
                // per-signal removals in ProjectTreeFactory call for each node; the tree is
                // emptied before the chart.
                ProjectTreeFactory.RemoveAllChartNodes();
				RecorderChartFactory.MainChart.RemoveAllSignals();
			}
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
			}
		}
		
		public override object GetProperties()
		{
            return this.chartProperties;
        }		

	}
}
