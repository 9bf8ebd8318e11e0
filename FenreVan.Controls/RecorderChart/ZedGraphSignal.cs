using System;
using FenreVan.TraceChart;
using ZedGraph;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.FileRecorder;

namespace FenreVan.Controls.RecorderChart
{
    /// <summary>
    /// Associates signals in data window with ZedGraph data points
    /// </summary>
    public class ZedGraphSignal : ZedGraph.IPointList, System.ICloneable
    {
        private ITreeSignal signal;
        private PointPair dataPoint;

        public ZedGraphSignal(ITreeSignal signal)
        {
            this.signal = signal;
            this.dataPoint = new PointPair();
        } 

        /// <summary>
        /// Returns signal sample
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual PointPair this[int index]
        {
            // Returns the same PointPair instance on every call. Callers must copy X and Y before
            // indexing again.
            get 
            {
                // time scaling
                if (RecorderChartFactory.MainChart.XAxisUnit == XAxisUnits.Toolkit_time)
                {
                    dataPoint.X = signal.GetTimeFromWindow(index) + signal.Phase;
                }
                else
                {
                    // Custom scale with Phase as an offset. For example, index 10, CustomScale 0.5
                    // and Phase 2 give X = 7.
                    dataPoint.X = index * RecorderChartFactory.MainChart.CustomScale + signal.Phase;
                }
                dataPoint.Y = signal.GetYFromWindow(index);               

                return dataPoint; 
            }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy wraps the same signal but has its own PointPair, so the two do not
            // overwrite each other's points.
            return new ZedGraphSignal(this.signal);
        }

        /// <summary>
        /// Returns sample count of signal in actual window
        /// </summary>
        public int Count
        {
            get 
            {
                 int count = this.signal.ReadWindow.Size;
                 // The count is capped at the samples actually present. For example, window size
                 // 1000 with only 250 samples gives 250.
                 if (this.signal.ReadWindow.SampleCount < (UInt64)count)
                 {
                     count = (int) this.signal.ReadWindow.SampleCount;
                 }
 
                return count;
            }
        }
    }
}
