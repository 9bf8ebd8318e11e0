using System.Globalization;
using System.IO;
using ZedGraph;

namespace FenreVan.TraceChart
{
    /// <summary>
    /// CSV export settings of the chart, and the export itself: each curve takes two columns,
    /// time and value, under a header row of the curve labels.
    /// </summary>
    public class ZedGraphControlSaveDataAsCSV
    {
        #region Enums

        public enum DecimalSeperator
        {
            Comma,
            Point
        }

        public enum SaveStyles
        {
            SaveAsPrintable,
            None
        }

        public enum ChartStyles
        {
            Printable,
            Oscilloscope
        }

        #endregion

        #region Properties (7)

        public DecimalSeperator DecimalSymbol { get; set; } = DecimalSeperator.Comma;

        public string EntrySeparator { get; set; } = ";";

        public string TextSeparator { get; set; } = "\"";

        public bool SplitFile { get; set; } = false;

        /// <summary>
        /// Rows per file when SplitFile is on.
        /// </summary>
        public uint SplitMaxSampleCount { get; set; } = 1000000;

        public SaveStyles SaveStyle { get; set; } = SaveStyles.SaveAsPrintable;

        public ChartStyles ChartStyle { get; set; } = ChartStyles.Oscilloscope;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Writes the points of the curves to filePath. With SplitFile on, every
        /// SplitMaxSampleCount rows start a new file named with a three-digit index, e.g.
        /// "data_001.csv" after "data_000.csv".
        /// </summary>
        public void SaveData(CurveList curves, string filePath)
        {
            NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
            nfi.NumberDecimalSeparator = DecimalSymbol == DecimalSeperator.Comma ? "," : ".";
            int rows = 0;
            foreach (CurveItem curve in curves)
            {
                if (curve.Points.Count > rows)
                    rows = curve.Points.Count;
            }

            StreamWriter file = OpenFile(curves, filePath, 0);
            for (int row = 0; row < rows; row++)
            {
                if (SplitFile && row > 0 && row % SplitMaxSampleCount == 0)
                {
                    file.Close();
                    file = OpenFile(curves, filePath, (int)(row / SplitMaxSampleCount));
                }
                foreach (CurveItem curve in curves)
                {
                    // Shorter curves leave their columns empty; the point is read at once, as
                    // ZedGraphSignal hands out the same PointPair for every index.
                    if (row < curve.Points.Count)
                    {
                        PointPair point = curve.Points[row];
                        file.Write(point.X.ToString("", nfi) + EntrySeparator + point.Y.ToString("", nfi) + EntrySeparator);
                    }
                    else
                    {
                        file.Write(EntrySeparator + EntrySeparator);
                    }
                }
                file.Write("\n");
            }
            file.Close();
        }

        /// <summary>
        /// Creates the file of the given split index and writes the header row; labels are put
        /// between text separators, and a text separator inside a label becomes '_'.
        /// </summary>
        private StreamWriter OpenFile(CurveList curves, string filePath, int splitIndex)
        {
            string path = filePath;
            if (SplitFile)
            {
                path = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath)
                    + "_" + splitIndex.ToString("D3") + Path.GetExtension(filePath));
            }
            StreamWriter file = new StreamWriter(path, false);
            foreach (CurveItem curve in curves)
            {
                string name = curve.Label.Text.Replace(TextSeparator, "_");
                file.Write(TextSeparator + "Time " + name + TextSeparator + EntrySeparator);
                file.Write(TextSeparator + name + TextSeparator + EntrySeparator);
            }
            file.Write("\n");
            return file;
        }

        #endregion Methods
    }
}
