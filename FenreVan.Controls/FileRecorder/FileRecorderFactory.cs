/*
 * Holds one FileRecorder shared by every caller of MainFileRecorder and creates it on the first
 * read. The setter may replace it, and assigning null makes the next read build a fresh one.
 */
namespace FenreVan.Controls.FileRecorder
{
    public static class FileRecorderFactory
    {
        #region Fields (1)

        private static FileRecorder fileRecorder;

        #endregion Fields


        #region Properties (1)

        public static FileRecorder MainFileRecorder
        {
            get
            {
                if (fileRecorder == null)
                {
                    fileRecorder = new FileRecorder();
                }
                return fileRecorder;
            }
            set
            {
                fileRecorder = value;
            }
        }

        #endregion Properties
    }
}
