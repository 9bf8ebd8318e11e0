/*
 * Lets consumers read one channel of a shared sample buffer. Signal holds a vector index into the
 * buffer. It forwards time lookups to the common time base and value lookups to its own vector, so
 * all signals of one buffer share the write index, start index and capacity. SignalDummy has the
 * same shape but answers every query with constants or fresh default values.
 */
namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// One vector of a device's sample buffer, with its own read window.
    /// </summary>
    internal class Signal : ISTKSignal
    {
        private int vectorIndex;
        private SampleBuffer sampleBuffer;
        private IReadWindow readWindow;
        /// <summary>
        /// Both IDs start as empty strings until the owner assigns them.
        /// </summary>
        private string signalID = "";
        private string deviceSNR = "";

        public Signal(int vectorIndex, SampleBuffer sampleBuffer)
        {
            this.vectorIndex = vectorIndex;
            this.sampleBuffer = sampleBuffer;
            // Built once over the same vector and buffer, so the window's state belongs to this
            // signal alone.
            readWindow = new ReadWindow(vectorIndex, sampleBuffer);
        }

        #region ISTKSignal Members
        public string SignalID
        {
            get { return signalID; }
            set { signalID = value; }
        }

        public string DeviceSNR
        {
            get { return deviceSNR; }
            set { deviceSNR = value; }
        }

        public IReadWindow ReadWindow
        {
            get { return readWindow; }
        }

        public STKValueTime GetTime(int bufferIndex)
        {
            // The time base is shared by every vector, so a given bufferIndex yields the same time
            // for every signal of the buffer.
            return sampleBuffer.TimeBase[bufferIndex];
        }

        public ISTKValue GetY(int bufferIndex)
        {
            // The index is passed straight to the vector. Nothing here checks it against the
            // capacity.
            return sampleBuffer.Vector(vectorIndex)[bufferIndex];
        }

        public int WriteIndex
        {
            get { return sampleBuffer.WriteIndex; }
        }

        public int BufferStartIndex
        {
            get { return sampleBuffer.BufferStartIndex; }
        }

        /// <summary>
        /// Reports the buffer's capacity itself, so a capacity of 1000 returns 1000.
        /// </summary>
        public int RingBufferMaxIndex
        {
            get { return sampleBuffer.SampleCapacity; }
        }
        #endregion
    }

    /// <summary>
    /// The answer for an unknown signal ID: no samples, every value missing.
    /// </summary>
    internal class SignalDummy : ISTKSignal
    {
        /// <summary>
        /// One dummy window per instance, returned on every read of ReadWindow.
        /// </summary>
        private IReadWindow readWindow = new ReadWindowDummy();

        #region ISTKSignal Members
        public string SignalID
        {
            get { return ""; }
        }

        public string DeviceSNR
        {
            get { return ""; }
        }

        public IReadWindow ReadWindow
        {
            get { return readWindow; }
        }

        public STKValueTime GetTime(int bufferIndex)
        {
            // A new default value on each call, so a returned value is never shared with a later
            // call.
            return new STKValueTime();
        }

        public ISTKValue GetY(int bufferIndex)
        {
            return new STKValue();
        }

        public int WriteIndex
        {
            get { return 0; }
        }

        public int BufferStartIndex
        {
            get { return 0; }
        }

        public int RingBufferMaxIndex
        {
            // Returns 1 while WriteIndex and BufferStartIndex stay 0, so the dummy always
            // describes an empty buffer of size one.
            get { return 1; }
        }
        #endregion
    }
}
