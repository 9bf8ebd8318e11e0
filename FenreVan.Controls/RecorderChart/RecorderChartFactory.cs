namespace FenreVan.Controls.RecorderChart
{
    /// <summary>
    /// Holds the main chart that MainForm sets; the tree nodes, the chart properties and the file
    /// recorder's settings reach the chart through it.
    /// </summary>
    public static class RecorderChartFactory
    {
        #region Properties (1)

        public static IChart MainChart { get; set; }

        #endregion Properties
    }
}
