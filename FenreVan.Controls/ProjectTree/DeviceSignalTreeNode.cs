/*
 * Tree node for one device signal that keeps its label equal to the signal's DisplayName. Its
 * context menu adds or removes sub-signal children. Adding asks ProjectTreeFactory for a node with
 * the next free sub-index, and removing detaches each sub-signal from the chart, the file recorder
 * and the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.RecorderChart;
namespace FenreVan.Controls.ProjectTree
{
    public class DeviceSignalTreeNode : BaseTreeNode
    {
        #region Fields (4)

        private MenuItem addSubSignalCommand;
        private MenuItem removeSubSignalsCommand;
        private TreeSignal signal;

        /// <summary>
        /// Sub-index used when there are no children; it starts at 1 and is reset to 1 after all
        /// sub-signals are removed.
        /// </summary>
        private int subSignalCounter;

        #endregion Fields

        #region Constructors (1)

        public DeviceSignalTreeNode(TreeSignal signal)
        {
            ImageIndex = 1;
            SelectedImageIndex = 1;
            // The field is set before the property so that the setter's unsubscribe line
            // dereferences a signal, and a null argument throws there.
            this.signal = signal;
            Signal = signal;
            subSignalCounter = 1;

            addSubSignalCommand = new MenuItem();
            removeSubSignalsCommand = new MenuItem();
            contextMenu.MenuItems.AddRange(new MenuItem[] { addSubSignalCommand, removeSubSignalsCommand });

            addSubSignalCommand.Text = "Add subsignal";
            addSubSignalCommand.Click += new System.EventHandler(addSubSignalCommand_Click);
            removeSubSignalsCommand.Text = "Remove all subsignals";
            removeSubSignalsCommand.Click += new System.EventHandler(removeSubSignalsCommand_Click);
        }

        #endregion Constructors

        #region Properties (1)

        public TreeSignal Signal
        {
            get { return signal; }
            set
            {
                // Unhooking the old signal first stops a replaced signal from still rewriting this
                // node's text.
                signal.PropertyChanged -= new PropertyChangedEventHandler(signal_PropertyChanged);
                signal = value;
                signal.PropertyChanged += new PropertyChangedEventHandler(signal_PropertyChanged);
                Text = signal.DisplayName;
            }
        } 

        #endregion Properties

        #region Methods

        private void removeSubSignalsCommand_Click(object sender, System.EventArgs e)
        {
            List<TreeSubSignal> subSignals = new List<TreeSubSignal>(); //list for subsignals that are marked for removal

            subSignals = ProjectTreeFactory.GetSubSignalsFromSignal(signal.DeviceSNR, signal.SignalID);
            //find subsignals, remove all subsignals form chart and filerecorder, remove subsignalnodes
            for (int counter = subSignals.Count - 1; counter > -1; counter--)
            {
                ProjectTreeFactory.RemoveChartSubSignalNode(subSignals[counter]);
                ProjectTreeFactory.RemoveFileRecorderSubSignalNode(subSignals[counter]);

                RecorderChartFactory.MainChart.RemoveSignal(subSignals[counter]);
                FileRecorderFactory.MainFileRecorder.RemoveSignal(subSignals[counter]);
                // Going from the last index down keeps Nodes[counter] valid as children are
                // removed, so the factory list must follow the same order as the child nodes.
                Nodes[counter].Remove();
            }
            subSignalCounter = 1;
        }

        private void addSubSignalCommand_Click(object sender, System.EventArgs e)
        {            
            SubSignalTreeNode node;

            if (Nodes.Count != 0)
            {
                // Recomputed from the children so the new node gets an index above every current
                // one.
                subSignalCounter = GetMaximumSubIndex();
            }

            //create new subsignalnode and add it
            node = ProjectTreeFactory.CreateSubSignalNode(signal.DeviceSNR, signal.SignalID, subSignalCounter++);

            Nodes.Add(node);

        }

        private int GetMaximumSubIndex()
        {
            // Starts at 1, so children at indexes 1 and 3 give 4, which is passed above while the
            // counter moves on to 5. Each child must be a SubSignalTreeNode or the foreach cast
            // throws.
            int maxIndex = 1;
            foreach (SubSignalTreeNode child in Nodes)
            {
                if (child.Signal.SubIndex > maxIndex)
                {
                    maxIndex = child.Signal.SubIndex;
                }
            }
            return maxIndex + 1;
        }
        private void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Text = signal.DisplayName;          
        }

        public override Object GetProperties()
        {
            return signal;
        } 

        #endregion Methods
    }
}
