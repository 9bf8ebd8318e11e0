/*
 * Declares a window over stored samples, with no behavior of its own: a size, start index and
 * position, sample count and capacity, and per-index access to points, values and times.
 */
namespace FenreVan.SPIToolkit
{
    #region interfaces
    public interface IReadWindow
    {
        int Size { get; set; }
        void ScrollToBufferEnd();
        int StartIndex { get; }
        ulong StartPosition { get; set; }
        ulong SampleCount { get; }
        int WriteIndex { get; }
        void ResetWindowAndBuffer();
        int SampleCapacity { get; }
        void LimitSampleCountToCapacity();
        STKValueTime WindowStartTime();
        ISTKPoint this[int windowIndex] { get; }
        ISTKValue GetY(int windowIndex);
        STKValueTime GetTime(int windowIndex);
        
    }

    #endregion
}
