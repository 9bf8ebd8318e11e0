using System;

namespace FenreVan.SPIToolkit  {
    /// <summary>
    /// Interface to signal buffer time window
    /// </summary>
    internal class ReadWindow : IReadWindow {
        #region Members
        //sample buffer with channel information
        private ISampleBuffer sampleBuffer;
        private UInt64 startPosition;
        private int size;

        // Buffer index correction for window offset
        private int windowStartIndex; 
        /// <summary>
        /// Returned when no time base exists, so callers never get null for a time.
        /// </summary>
        private STKValueTime defaultTimeValue;
        private int vectorIndex;
        private STKValue missingValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vectorIndex">Index of the SPI channel column vector of the readWindow.</param>
        /// <param name="sampleBuffer">SignalBuffer Input Object.</param>
        public ReadWindow(int vectorIndex, ISampleBuffer sampleBuffer) {
            this.vectorIndex = vectorIndex;
            this.sampleBuffer = sampleBuffer;
            // A new window shows 1000 samples from the oldest sample until Size or StartPosition
            // is set.
            size = 1000;
            startPosition = 0;
            windowStartIndex = sampleBuffer.BufferStartIndex;
            defaultTimeValue = new STKValueTime();
            missingValue = new STKValue();
        }
        #endregion

        #region Access to SampleBuffer
        /// <summary>
        /// Holds the signal sample vector of one channel.
        /// </summary>
        /// <value>Channel sample data vector.</value>
        private STKValueTime[] TimeArray { get { return sampleBuffer.TimeBase; } }

        /// <summary>
        /// Holds the signal sample vector.
        /// </summary>
        /// <value>Channel sample data vector.</value>
        private ISTKValue[] SignalArray { get { return sampleBuffer.Vector(vectorIndex); } }
        #endregion

        #region IReadWindow interface implemenation
        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public int Size {
            get { return size; }
            set {
                // Size is kept at least 1, so a window is never empty and ScrollToBufferEnd never
                // computes past SampleCount.
                if (value < 1) {
                    size = 1;
                } else {
                    size = value;
                }
            }
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public int StartIndex { get { return windowStartIndex; } }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public UInt64 StartPosition {
            get {
                // Reading the position also corrects it: if the window would run past the recorded
                // samples, it is moved to the end of the buffer, which changes StartIndex too.
                if (startPosition + (ulong)Size > SampleCount) {
                    ScrollToBufferEnd();
                }
                return startPosition;
            }
            set {
                startPosition = value;
                // Maps the logical position into the ring buffer. Example: capacity 10,
                // BufferStartIndex 7, position 5 gives 12, wrapped to 2. The int cast assumes the
                // position fits in int.
                windowStartIndex = sampleBuffer.BufferStartIndex + (int)startPosition;
                while (windowStartIndex >= SampleCapacity) { //wrap around if >= capacity
                    windowStartIndex -= SampleCapacity;
                }
            }
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public void ScrollToBufferEnd() {
            // With fewer samples than Size the window starts at the oldest sample and is only
            // partly filled.
            if (SampleCount > (ulong)Size) {
                StartPosition = SampleCount - (ulong)Size;
            } else {
                StartPosition = 0;
            }
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public UInt64 SampleCount { get { return sampleBuffer.SampleCount; } }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public int WriteIndex { get { return sampleBuffer.WriteIndex; } }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public int SampleCapacity { get { return sampleBuffer.SampleCapacity; } }

        /// <summary>
        /// <see cref="IReadWindow"/>. The sample buffer already holds its sample count to its
        /// capacity, so there is nothing left to limit.
        /// </summary>
        public void LimitSampleCountToCapacity() {
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public STKValueTime WindowStartTime() {
            if (TimeArray == null) { return defaultTimeValue; }
            // Reads StartIndex directly, without the StartPosition getter, so the window is not
            // first moved to the buffer end.
            return TimeArray[StartIndex];
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public ISTKValue GetY(int windowIndex) {
            if (SignalArray == null) { return missingValue; }
            // Calling StartPosition here may scroll the window before the check; indices beyond
            // the recorded samples give the missing value instead of stale buffer data.
            if (StartPosition + (ulong)windowIndex >= SampleCount) { return missingValue; } // no sample data in buffer
            return SignalArray[ConvertToBufferIndex(windowIndex)];
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public STKValueTime GetTime(int windowIndex) {
            if (TimeArray == null) { return defaultTimeValue; }
            if (StartPosition + (ulong)windowIndex >= SampleCount) { return defaultTimeValue; } // no sample data in buffer
            return TimeArray[ConvertToBufferIndex(windowIndex)];
        }

        /// <summary>
        /// Converts a window index into an index of the sample buffer.
        /// </summary>
        private int ConvertToBufferIndex(int windowIndex) {
            // The modulo wraps the window across the end of the ring buffer. Example: capacity 10,
            // StartIndex 8, window index 3 gives 1.
            return (StartIndex + windowIndex) % sampleBuffer.SampleCapacity;
        }

        /// <summary>
        /// <see cref="IReadWindow"/>
        /// </summary>
        public ISTKPoint this[int windowIndex] {
            get {
                return new STKPoint(GetTime(windowIndex), GetY(windowIndex));
            }
        }

        /// <summary>
        /// Resets the sample buffer and the window position.
        /// </summary>
        public void ResetWindowAndBuffer() {
            sampleBuffer.ResetBuffer();
            // After a reset the window starts at the buffer's write position, where the next
            // sample will be stored.
            windowStartIndex = WriteIndex;
            startPosition = 0;
        }
        #endregion //end IReadWindow interface implemenation
    }//end public class ReadWindow : IReadWindow
}
