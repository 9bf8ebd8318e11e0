namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Root node of the signals the file recorder writes; dropping a device signal on it adds the
    /// signal to the recorder.
    /// </summary>
    public class FileRecorderTreeNode : BaseTreeNode
    {
        FileRecorderProperties fileRecorderProperties;

        public FileRecorderTreeNode() : base()
        {
            this.Text = "FileRecorder";
            this.ImageIndex = 2;
            this.SelectedImageIndex = 2;
            this.fileRecorderProperties = new FileRecorderProperties();
        }

        public override object GetProperties()
        {
            return this.fileRecorderProperties;
        }
    }
}
