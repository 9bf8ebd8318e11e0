namespace FenreVan.PropertyGrid
{
    /// <summary>
    /// The property grid of the main window: it shows the object selected in the tree or the
    /// chart, and Refresh re-reads that object's values.
    /// </summary>
    public class PropertyGridControl : System.Windows.Forms.PropertyGrid
    {
    }

    /// <summary>
    /// Hands objects to the main window's property grid, which MainForm sets as the service.
    /// </summary>
    public static class DXPropertyGrid
    {
        #region Properties (1)

        public static PropertyGridControl PropertyGridService { get; set; }

        #endregion Properties

        #region Methods

        public static void SelectObject(object selected)
        {
            PropertyGridService.SelectedObject = selected;
        }

        #endregion Methods
    }
}
