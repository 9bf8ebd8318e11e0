namespace FenreVan.TraceChart
{
    /// <summary>
    /// Base of the chart's measure controls; the chart only keeps a list of them.
    /// </summary>
    public abstract class MeasureItemBase
    {
    }
}
