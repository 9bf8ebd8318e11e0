using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZedGraph;

namespace FenreVan.TraceChart
{
    /// <summary>
    /// ZedGraph's control with CSV export settings: its context menu saves the shown curves as
    /// CSV, and a saved image takes the printable colours when csvConfig asks for them.
    /// </summary>
    public class ZedGraphControl : ZedGraph.ZedGraphControl
    {
        #region Fields (1)

        /// <summary>
        /// Separators, decimal symbol, split and styles used by "Save data as CSV..." and
        /// "Save Image As...".
        /// </summary>
        public ZedGraphControlSaveDataAsCSV csvConfig = new ZedGraphControlSaveDataAsCSV();

        #endregion Fields

        #region Constructors (1)

        public ZedGraphControl()
        {
            ContextMenuBuilder += new ContextMenuBuilderEventHandler(BuildContextMenu);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Puts the CSV item after ZedGraph's "Save Image As..." and hands that item to SaveImage.
        /// </summary>
        private void BuildContextMenu(ZedGraph.ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ContextMenuObjectState objState)
        {
            ToolStripItem saveImage = menuStrip.Items["save_as"];
            saveImage.Click -= MenuClick_SaveAs;
            saveImage.Click += new EventHandler(SaveImage);

            ToolStripMenuItem saveData = new ToolStripMenuItem("Save data as CSV...");
            saveData.Name = "save_data_csv";
            saveData.Click += new EventHandler(SaveData);
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(saveImage) + 1, saveData);
        }

        private void SaveData(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV files (*.csv)|*.csv";
            dialog.Title = "Save data as CSV...";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                csvConfig.SaveData(GraphPane.CurveList, dialog.FileName);
            }
        }

        /// <summary>
        /// The image is drawn from a copy of the pane, so the printable colours never reach the
        /// screen.
        /// </summary>
        private void SaveImage(object sender, EventArgs e)
        {
            SaveFileDialog.Filter = "PNG Format (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG Format (*.jpg)|*.jpg";
            if (SaveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            GraphPane pane = GraphPane.Clone();
            if (csvConfig.SaveStyle == ZedGraphControlSaveDataAsCSV.SaveStyles.SaveAsPrintable
                && csvConfig.ChartStyle == ZedGraphControlSaveDataAsCSV.ChartStyles.Oscilloscope)
            {
                MakePrintable(pane);
            }
            ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Jpeg };
            using (Image image = pane.GetImage())
            {
                image.Save(SaveFileDialog.FileName, formats[SaveFileDialog.FilterIndex - 1]);
            }
        }

        /// <summary>
        /// The colours of RecorderChartControl's printable chart style.
        /// </summary>
        private static void MakePrintable(GraphPane pane)
        {
            pane.Fill = new Fill(Color.White);
            pane.Chart.Fill = new Fill(Color.White);
            pane.Legend.Fill = new Fill(Color.White);
            pane.Chart.Border.Color = Color.Black;
            pane.Legend.FontSpec.FontColor = Color.Black;
            pane.Title.FontSpec.FontColor = Color.Black;
            foreach (Axis axis in new Axis[] { pane.XAxis, pane.YAxis })
            {
                axis.Color = Color.Black;
                axis.MajorGrid.Color = Color.Black;
                axis.Title.FontSpec.FontColor = Color.Black;
                axis.Scale.FontSpec.FontColor = Color.Black;
            }
        }

        #endregion Methods
    }
}
