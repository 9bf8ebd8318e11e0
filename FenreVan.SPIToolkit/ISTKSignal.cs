namespace FenreVan.SPIToolkit
{
    #region interfaces
    /// <summary>
    /// One sample vector of a device: read through its window, or by ring buffer index.
    /// </summary>
    public interface ISTKSignal
    {
        string SignalID { get; }
        string DeviceSNR { get; }
        IReadWindow ReadWindow { get; }
        STKValueTime GetTime(int bufferIndex);
        ISTKValue GetY(int bufferIndex);
        int WriteIndex { get; }
        int BufferStartIndex { get; }
        /// <summary>
        /// Buffer indexes run below this value; the next index after the last one is 0.
        /// </summary>
        int RingBufferMaxIndex { get; }
    }
    #endregion
}
