using System.Collections.Generic;

namespace FenreVan.SPIToolkit
{
    #region interfaces
    /// <summary>
    /// What a read window reads from a ring sample buffer.
    /// </summary>
    internal interface ISampleBuffer
    {
        STKValueTime[] TimeBase { get; }
        ISTKValue[] Vector(int vectorIndex);
        ulong SampleCount { get; }
        int BufferStartIndex { get; }
        int WriteIndex { get; }
        int SampleCapacity { get; }
        void ResetBuffer();
    }
    #endregion

    /// <summary>
    /// Ring buffer of samples: one time base and VectorNumber value vectors of SampleCapacity
    /// entries. The arrays are allocated by ResetBuffer, so memory is taken when recording starts,
    /// and released by FreeBufferMemory; while released, TimeBase and the vectors are null.
    /// </summary>
    internal class SampleBuffer : ISampleBuffer
    {
        #region Members
        private int sampleCapacity;
        private STKValueTime[] timeBase;
        private List<ISTKValue[]> vectorList = new List<ISTKValue[]>();
        private volatile int writeIndex;
        private volatile int bufferStartIndex;
        private ulong sampleCount;
        private volatile bool recordSampleData;
        private SamplePeriodEstimation samplePeriodEstimation = new SamplePeriodEstimation();
        #endregion

        #region Properties
        /// <summary>
        /// Takes effect at the next ResetBuffer.
        /// </summary>
        public int SampleCapacity
        {
            get { return sampleCapacity; }
            set { sampleCapacity = value; }
        }

        /// <summary>
        /// Setting it adds vectors (allocated at the next ResetBuffer) up to the given number.
        /// </summary>
        public int VectorNumber
        {
            get { return vectorList.Count; }
            set
            {
                while (vectorList.Count < value)
                {
                    vectorList.Add(null);
                }
            }
        }

        public STKValueTime[] TimeBase
        {
            get { return timeBase; }
        }

        /// <summary>
        /// Index where the next sample is stored.
        /// </summary>
        public int WriteIndex
        {
            get { return writeIndex; }
        }

        /// <summary>
        /// Index of the oldest sample.
        /// </summary>
        public int BufferStartIndex
        {
            get { return bufferStartIndex; }
        }

        /// <summary>
        /// Number of samples held; never more than SampleCapacity.
        /// </summary>
        public ulong SampleCount
        {
            get { return sampleCount; }
        }

        public bool RecordSampleData
        {
            get { return recordSampleData; }
            set { recordSampleData = value; }
        }

        public SamplePeriodEstimation SamplePeriodEstimation
        {
            get { return samplePeriodEstimation; }
        }
        #endregion

        #region Methods
        public void ClearVectorList()
        {
            vectorList.Clear();
        }

        public ISTKValue[] Vector(int vectorIndex)
        {
            return vectorList[vectorIndex];
        }

        /// <summary>
        /// Empties the buffer; allocates the arrays if they are missing or of another capacity.
        /// </summary>
        public void ResetBuffer()
        {
            sampleCount = 0;
            writeIndex = 0;
            bufferStartIndex = 0;
            if (timeBase == null || timeBase.Length != sampleCapacity)
            {
                timeBase = STKValueTime.MakeVectorFromType(sampleCapacity) as STKValueTime[];
                for (int i = 0; i < vectorList.Count; i++)
                {
                    vectorList[i] = STKValue.MakeVectorFromType(sampleCapacity);
                }
            }
        }

        /// <summary>
        /// Releases the arrays and empties the buffer; the next ResetBuffer allocates again.
        /// </summary>
        public void FreeBufferMemory()
        {
            sampleCount = 0;
            writeIndex = 0;
            bufferStartIndex = 0;
            timeBase = null;
            for (int i = 0; i < vectorList.Count; i++)
            {
                vectorList[i] = null;
            }
        }

        /// <summary>
        /// Every sample feeds the period estimation; a copy is stored only while RecordSampleData.
        /// When the buffer is full the oldest sample is overwritten.
        /// </summary>
        public void AddSample(Sample sample)
        {
            samplePeriodEstimation.AddTimeStamp(sample.timeStamp.Time_s);
            STKValueTime[] times = timeBase;
            if (!recordSampleData || times == null)
                return;
            times[writeIndex].Copy(sample.timeStamp);
            for (int i = 0; i < vectorList.Count; i++)
            {
                vectorList[i][writeIndex].Copy(sample.values[i]);
            }
            int next = (writeIndex + 1) % sampleCapacity;
            if (sampleCount < (ulong)sampleCapacity)
                sampleCount++;
            else
                bufferStartIndex = next;
            writeIndex = next;
        }
        #endregion
    }

    /// <summary>
    /// Estimates the sample period from the time stamps, over blocks of BLOCK_SIZE samples.
    /// </summary>
    internal class SamplePeriodEstimation
    {
        private const int BLOCK_SIZE = 100;
        private double blockStartTime_s;
        private int count;
        private double samplePeriod_s;

        public double SamplePeriod_s
        {
            get { return samplePeriod_s; }
        }

        public void AddTimeStamp(double time_s)
        {
            if (count == BLOCK_SIZE)
            {
                samplePeriod_s = (time_s - blockStartTime_s) / BLOCK_SIZE;
                count = 0;
            }
            if (count == 0)
                blockStartTime_s = time_s;
            count++;
        }
    }
}
