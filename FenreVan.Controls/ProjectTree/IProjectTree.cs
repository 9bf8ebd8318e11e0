using System.Windows.Forms;
using FenreVan.SPIToolkit;
using FenreVan.Controls.ProjectTree;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// A device tree interface
    /// </summary>
    public interface IProjectTree
    {
        /// <summary>
        /// The tree item that is selected at the moment. It may be null.
        /// </summary>
        BaseTreeNode Selected { get; }

        /// <summary>
        /// Called if someone wants to delete the current selection
        /// </summary>
        event ProjectTreeEventHandler OnDelete;

        /// <summary>
        /// Called if something was selected
        /// </summary>
        event ProjectTreeEventHandler OnSelectionChanged;

        /// <summary>
        /// Called BEFORE the selection has been changed
        /// </summary>
        event ProjectTreeEventHandler OnBeforeSelectionChanged;
    }

    /// <summary>
    /// Tree event handler
    /// </summary>
    public delegate void ProjectTreeEventHandler(BaseTreeNode treeNode);
}
