/*
 * Base class for project tree nodes. Each node starts with default text and image, an empty
 * context menu that subclasses fill, and a table of docking panel names keyed by GUID.
 * GetProperties returns null here, and subclasses override it to expose the node's underlying
 * object.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace FenreVan.Controls.ProjectTree
{
    public class BaseTreeNode : TreeNode
    {
        #region Fields (2)

        protected ContextMenu contextMenu;

        private Dictionary<Guid, string> associatedDockingPanels;

        #endregion Fields

        #region Constructors (1)

        public BaseTreeNode()
        {
            Text = "Base";
            ImageIndex = 0;
            // Each node gets its own dictionary, preloaded with the same two entries, so adding to
            // one node's table leaves other nodes unchanged.
            associatedDockingPanels = new Dictionary<Guid, string>();
            AssociatedDockingPanels.Add(new Guid("{820EAF38-B811-45b5-9E39-3F75A1600D67}"), "welcomePanel");
            AssociatedDockingPanels.Add(new Guid("{16E327DD-6F82-4d56-977F-5186DB953A3C}"), "chart1Panel");
            contextMenu = new ContextMenu();           
        }

        #endregion Constructors

        #region Properties (2)

        public virtual ContextMenu NodeContextMenu
        {
            get { return contextMenu; }
        }

        public Dictionary<Guid, string> AssociatedDockingPanels
        {
            get { return associatedDockingPanels; }
        } 

        #endregion Properties

        #region Methods

        public virtual Object GetProperties()
        {
            return null;
        }

        #endregion Methods
    }
}
