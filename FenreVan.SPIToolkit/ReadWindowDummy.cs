/*
 * Implements IReadWindow with fixed values and no state: every getter returns 0, 1 or a newly
 * created default object, and every setter and method does nothing.
 */
namespace FenreVan.SPIToolkit
{
    class ReadWindowDummy:IReadWindow
    {
        #region IReadWindow Members

        public int Size
        {
            get
            {
                return 1;
            }
            // Assignments are discarded, so Size always reads back as 1, whatever was set.
            set
            {
            }
        }

        public void ScrollToBufferEnd()
        {
        }

        public int StartIndex
        {
            get { return 0; }
        }

        public ulong StartPosition
        {
            get
            {
                return 0;
            }
            // The value is discarded, so StartPosition stays 0.
            set
            {
            }
        }

        public ulong SampleCount
        {
            get { return 0; }
        }

        public int WriteIndex
        {
            get { return 0; }
        }

        public void ResetWindowAndBuffer()
        {
        }

        public int SampleCapacity
        {
            get { return 1; }
        }

        public void LimitSampleCountToCapacity()
        {
        }

        public STKValueTime WindowStartTime()
        {
            return new STKValueTime();
        }

        public ISTKValue GetY(int windowIndex)
        {
            return new STKValue();
        }

        public STKValueTime GetTime(int windowIndex)
        {
            return new STKValueTime();
        }

        /// <summary>
        /// Each access builds a new point from GetTime and GetY, so windowIndex is ignored and no
        /// range check happens.
        /// </summary>
        public ISTKPoint this[int windowIndex]
        {
            get { return new STKPoint(GetTime(windowIndex), GetY(windowIndex)); }
        }

        #endregion
    }
}
