/*
 * Hosts a TreeView with three fixed root nodes and turns its raw events into this control's own
 * events and actions. Selection changes reach subscribers as BaseTreeNode values. A right click
 * selects a node and then opens that node's menu. A drag moves a signal object from a device node
 * onto the file recorder root, where the factory builds the matching recorder node and the main
 * file recorder receives the signal.
 */
using System.Windows.Forms;
using FenreVan.Controls.FileRecorder;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// The project tree: devices with their signals and sub-signals, the chart's signals and the
    /// file recorder's signals, each under its root node.
    /// </summary>
    public class ProjectTreeControl : UserControl, IProjectTree
    {
        #region Fields (4)

        private TreeView treeView;
        /// <summary>
        /// The roots are created in the constructor and never replaced, so DragOver can compare the
        /// drop target with fileRecorder by reference.
        /// </summary>
        private DevicesRootTreeNode devicesRoot;
        private ChartTreeNode chart;
        private FileRecorderTreeNode fileRecorder;

        #endregion Fields

        #region Constructors (1)

        public ProjectTreeControl()
        {
            InitializeComponent();
            devicesRoot = new DevicesRootTreeNode();
            chart = new ChartTreeNode();
            fileRecorder = new FileRecorderTreeNode();
            // Added in this order, so the devices root comes first and the file recorder root
            // last.
            treeView.Nodes.AddRange(new TreeNode[] { devicesRoot, chart, fileRecorder });
        }

        #endregion Constructors

        #region Events (3)

        /// <summary>
        /// Raised only through CallOnDelete. No TreeView event raises it.
        /// </summary>
        public event ProjectTreeEventHandler OnDelete;

        public event ProjectTreeEventHandler OnSelectionChanged;

        public event ProjectTreeEventHandler OnBeforeSelectionChanged;

        #endregion Events

        #region Properties (6)

        /// <summary>
        /// Null when nothing is selected or when the selected node is not a BaseTreeNode.
        /// </summary>
        public BaseTreeNode Selected
        {
            get { return treeView.SelectedNode as BaseTreeNode; }
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        /// <summary>
        /// The node images; the nodes' image indexes are those of MainForm's treeViewImageList.
        /// </summary>
        public ImageList ImageList
        {
            get { return treeView.ImageList; }
            set { treeView.ImageList = value; }
        }

        public DevicesRootTreeNode DevicesRoot
        {
            get { return devicesRoot; }
        }

        public ChartTreeNode Chart
        {
            get { return chart; }
        }

        public FileRecorderTreeNode FileRecorder
        {
            get { return fileRecorder; }
        }

        #endregion Properties

        #region Methods

        public void CallOnDelete(BaseTreeNode node)
        {
            // Without subscribers the call does nothing, and the node stays in the tree.
            if (OnDelete != null)
                OnDelete(node);
        }

        public void Remove(TreeNode node)
        {
            // Detaches the node from whichever parent holds it. No event of this control is
            // raised.
            node.Remove();
        }

        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // During BeforeSelect the old node is still selected, so handlers receive the node
            // being left, which is null on the first selection. e.Cancel is never set, so a
            // selection always goes ahead.
            if (OnBeforeSelectionChanged != null)
                OnBeforeSelectionChanged(Selected);
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Mono's TreeView raises AfterSelect also when no node is left selected.
            if (OnSelectionChanged != null && Selected != null)
                OnSelectionChanged(Selected);
        }

        /// <summary>
        /// A right click selects the node and shows its context menu.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Nodes that are not BaseTreeNode have no NodeContextMenu, so right clicks on them are
            // ignored.
            BaseTreeNode node = e.Node as BaseTreeNode;
            if (e.Button == MouseButtons.Right && node != null)
            {
                // Setting SelectedNode first raises the selection events, so subscribers see the
                // new node before its menu opens.
                treeView.SelectedNode = node;
                node.NodeContextMenu.Show(treeView, e.Location);
            }
        }

        /// <summary>
        /// A device signal or sub-signal node drags its signal, which the chart and the file
        /// recorder node take.
        /// </summary>
        private void treeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only these two node types start a drag. Each passes its signal object as the data,
            // not the node.
            if (e.Item is DeviceSignalTreeNode)
                DoDragDrop((e.Item as DeviceSignalTreeNode).Signal, DragDropEffects.Move);
            else if (e.Item is SubSignalTreeNode)
                DoDragDrop((e.Item as SubSignalTreeNode).Signal, DragDropEffects.Move);
        }

        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            // e.X and e.Y are screen coordinates, hence PointToClient. Only the file recorder root
            // itself accepts a drop. Its child nodes and all other nodes refuse.
            TreeNode target = treeView.GetNodeAt(treeView.PointToClient(new System.Drawing.Point(e.X, e.Y)));
            if (target == fileRecorder && (e.Data.GetDataPresent(typeof(TreeSignal)) || e.Data.GetDataPresent(typeof(TreeSubSignal))))
                e.Effect = DragDropEffects.Move;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Adds the dropped signal to the file recorder, as opening a configuration does; a signal
        /// already recorded is not added twice.
        /// </summary>
        private void treeView_DragDrop(object sender, DragEventArgs e)
        {
            // Both formats are read and a sub-signal is handled first, so its recorder node keeps
            // the sub-index. The signal that is then checked and recorded is the one held by the
            // node the factory returns, not the dragged object.
            TreeSubSignal subSignal = e.Data.GetData(typeof(TreeSubSignal)) as TreeSubSignal;
            TreeSignal signal = e.Data.GetData(typeof(TreeSignal)) as TreeSignal;
            if (subSignal != null)
                signal = ProjectTreeFactory.AddFileRecorderSubSignalNode(subSignal.DeviceSNR, subSignal.SignalID, subSignal.SubIndex).Signal;
            else if (signal != null)
                signal = ProjectTreeFactory.AddFileRecorderSignalNode(signal.DeviceSNR, signal.SignalID).Signal;
            if (signal != null && !signal.IsInFileRecorder)
                FileRecorderFactory.MainFileRecorder.AddSignal(signal);
            // Expanded even when nothing was added, so the existing entry becomes visible.
            fileRecorder.Expand();
        }

        private void InitializeComponent()
        {
            this.treeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.AllowDrop = true;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.Name = "treeView";
            this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
            this.treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            // 
            // ProjectTreeControl
            // 
            this.Controls.Add(this.treeView);
            this.Name = "ProjectTreeControl";
            this.ResumeLayout(false);
        }

        #endregion Methods
    }
}
