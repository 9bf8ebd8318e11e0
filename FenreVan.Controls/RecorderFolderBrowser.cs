/*
 * Folder-name editor for property grids whose folder dialog shows a prompt to choose where
 * recorded data goes, then runs the base setup.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenreVan.Controls
{
    public class RecorderFolderBrowser : FolderNameEditor
    {
        protected override void InitializeDialog(FolderBrowser folderBrowser)
        {
            folderBrowser.Description = "Select a folder for the recorded data.";
            base.InitializeDialog(folderBrowser);

        }
    }
}
