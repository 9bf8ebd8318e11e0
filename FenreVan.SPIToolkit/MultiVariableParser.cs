/*
 * Turns the raw byte stream from the device into samples and command responses. When out of sync,
 * ParseByteStream slides a byte window until a 22-byte package passes its CRC. Once in sync, it
 * reads whole packages, and any CRC failure drops it back to searching. Each package holds five
 * 4-byte frames, dispatched by the high nibble of their first byte: command responses fill the
 * shared RequestResponse and clear the wait flag, timestamp frames set the upper timestamp bits,
 * and TSPI frames become samples in the connected SampleBuffer. TSPI frames are dropped until a
 * timestamp frame has been seen since the last ResetParseState.
 */
using FenreVan.MessageLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace FenreVan.SPIToolkit
{
    internal class MultiVariableParser : IStreamParser
    {
        private SPIFrameProtocolModes spiFrameProtocol;
        /// <summary>
        /// Set by the first timestamp frame and cleared by ResetParseState; until it is set, TSPI
        /// frames are discarded because their time cannot be built.
        /// </summary>
        private bool longTimeStampValid = false;
        private uint longTimeStamp = 0;
        /// <summary>
        /// Number of values already written into the block sample in progress; zero means no block
        /// is open, so the next toggle has nothing to flush.
        /// </summary>
        private int countBlockSamples;
        private SampleBuffer sampleBuffer;
        /// <summary>
        /// Previous TSPI sample word, kept only so ToggleBitChanged can compare bit 15; it starts
        /// at zero, so a first frame with the toggle bit set counts as a change.
        /// </summary>
        private ushort tspiHistory;
        /// <summary>
        /// Tick rate of the combined timestamp; a tick count divided by this gives seconds.
        /// </summary>
        public const double TIMESTEP_FREQUENCY_Hz = 468750;
        private bool waitForResponse;
        private RequestResponse requestResponse;
        /// <summary>
        /// Combined tick count of the previous TSPI frame, used only for the jump check in
        /// CalculateTimeStamp.
        /// </summary>
        private uint timeStampOld = 0;
        private double timeCorrection = 0;
        private Sample sample;

        #region sample_vector_bit_mask_definitions
        //        TSPI vector value 16 bit
        //******************************************
        //* MSB                             LSB MSB              LSB
        //*   _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _   _ _ _ _ _ _ _ _ _*
        //*  T_v D1 D2 D3 D4 D5 D6 D7 D8 D9 DA   DB DC DD DE DF C1*
        //*                                                       *
        //* T:  toggle bit                                        *
        //* v:  valid bit                                         *
        //*                                                       *
        //* D1...DF: 13-bit TSPI sample Value                     *
        //*                                                       *
        //* C1: 1 bit even parity                                 *
        //* ___________________________________________________ */
        #endregion
        private enum BlockParseStates
        {
            Init,
            HeaderFrame,
            SampleFrame
        }
        public enum USBFrameID : byte
        {
            UFID_CMD_RESPONSE = 0xF0,
            UFID_TIMESTAMP = 0x10,
            UFID_TSPI = 0x20
        }

        private const byte USB_FRAME_ID_MASK = 0xF0;
        private const ushort TSPI_TOGGLE_BIT = 0x8000;
        
        /// <summary>
        /// One full wrap of the 12-bit short timestamp, 4096 ticks.
        /// </summary>
        private const uint LONG_TIMESTAMP_STEP = 0x1000;
        public const uint USB_PAKAGE_SIZE = 20;//!!! 32bit Frames only -> don't change!
        private const uint CRC_SIZE = 2;
        public enum EnumReceiveState { Synchronized, Outofsync }
        EnumReceiveState receiveState = EnumReceiveState.Outofsync;
        uint streamErrorCount = 0;
        private const int SAMPLE_HISTORY_LENGTH = 2;

        /// <summary>
        /// Reused receive buffer for one package plus its CRC (22 bytes); CRC16Check reads the
        /// checksum at offset 20.
        /// </summary>
        byte[] readData = new byte[USB_PAKAGE_SIZE + CRC_SIZE];
        /// <summary>
        /// Sliding window of the last 22 bytes while searching for package boundaries.
        /// </summary>
        Queue<byte> syncBuffer = new Queue<byte>((int)(USB_PAKAGE_SIZE + CRC_SIZE + 1));
        StringBuilder parseErrorMessage = new StringBuilder();
        /// <summary>
        /// Short timestamp of the previous TSPI frame; a smaller new value means the 12-bit counter
        /// wrapped.
        /// </summary>
        private uint lastShortTimeStamp = 0;
        /// <summary>
        /// Creates its own SampleBuffer and a one-value sample, and starts out of sync in
        /// block-frame mode.
        /// </summary>
        public MultiVariableParser()
            : base()
        {
            requestResponse = new RequestResponse();
            ConnectToSampleBuffer(new SampleBuffer());
            ResetParseState();
            sample = new Sample();
            sample.AddValues(new STKValue(), 1);
            spiFrameProtocol = SPIFrameProtocolModes.SPI_BLOCK_FRAME;
        }
        /// <summary>
        /// Runs the default constructor first, then replaces its buffer with the given one, which
        /// then receives all samples.
        /// </summary>
        public MultiVariableParser(SampleBuffer stkBuffer)
            : this()
        {
            ConnectToSampleBuffer(stkBuffer);
        }
        public SPIFrameProtocolModes SPIFrameProtocol
        {
            get { return spiFrameProtocol; }
            set { spiFrameProtocol = value; }
        }
        /// <summary>
        /// Call before sending a command: the flag stays set and the response invalid until
        /// ParsePakageData meets a command-response frame.
        /// </summary>
        public void StartWaitForResponse()
        {
            waitForResponse = true;
            requestResponse.Valid = false;
        }

        public bool IsWaitingForResponse()
        {
            return waitForResponse;
        }

        public void AbortWaitForResponse()
        {
            waitForResponse = false;
        }
        public RequestResponse RequestResponse
        {
            get { return requestResponse; }
        }
        /// <summary>
        /// Forces a fresh search for package boundaries and drops the timestamp base, so TSPI
        /// frames are ignored until the next timestamp frame.
        /// </summary>
        public void ResetParseState()
        {

            longTimeStampValid = false;
            receiveState = EnumReceiveState.Outofsync;
        }
        public uint StreamErrorCount
        {
            get { return streamErrorCount; }
        }

        /// <summary>
        /// Returns the bytes consumed in this call; a call that achieves synchronization parses
        /// only that one package and leaves the rest for the next call.
        /// </summary>
        public uint ParseByteStream(IByteStream stream)
        {
            if ((receiveState == EnumReceiveState.Outofsync))
                return SynchronizeStream(stream);
            else
            {
                return ParseCompletePakages(stream);

            }
        }


        /// <summary>
        /// Reads one byte at a time and checks the last 22 bytes as a candidate package after each
        /// byte. On the first CRC match it parses that package and stops, so the following bytes
        /// start on a package boundary. If the stream runs dry first, the window is kept for the
        /// next call.
        /// </summary>
        private uint SynchronizeStream(IByteStream stream)
        {
            uint bytesRead = 0;
            while (stream.BytesAvailable != 0)
            {
                stream.ReadArray(readData, 1);
                bytesRead++;
                syncBuffer.Enqueue(readData[0]);
                // Keeps the window at 22 bytes; a 23rd byte pushes out the oldest, so the
                // candidate package start moves forward one byte at a time.
                while (syncBuffer.Count > (USB_PAKAGE_SIZE + CRC_SIZE))
                {
                    syncBuffer.Dequeue();
                }
                if (syncBuffer.Count == (USB_PAKAGE_SIZE + CRC_SIZE))
                {
                    if (CRC16Check(syncBuffer.ToArray()))
                    {
                        receiveState = EnumReceiveState.Synchronized;
                        ParsePakageData(syncBuffer.ToArray(), MultiVariableParser.USB_PAKAGE_SIZE);
                        syncBuffer.Clear();
                        break;
                    }
                    else
                    {
                        receiveState = EnumReceiveState.Outofsync;
                    }
                }
            }
            return bytesRead;
        }

        /// <summary>
        /// Reads whole 22-byte packages only while at least that many bytes are waiting; a shorter
        /// tail waits for the next call.
        /// </summary>
        private uint ParseCompletePakages(IByteStream stream)
        {
            uint bytesRead = 0;
            uint bytesRequest = MultiVariableParser.USB_PAKAGE_SIZE + CRC_SIZE;
            while (stream.BytesAvailable >= (MultiVariableParser.USB_PAKAGE_SIZE + CRC_SIZE))
            {
                bytesRead += stream.ReadArray(readData, bytesRequest);
                if (CRC16Check(readData) == false)
                {
                    streamErrorCount++;
                    // Seeds the search window with the failed package, so the next
                    // SynchronizeStream checks the candidate starting one byte later as soon as it
                    // reads a byte.
                    syncBuffer = new Queue<byte>(readData);

                    receiveState = EnumReceiveState.Outofsync;
                    return bytesRead;
                }
                ParsePakageData(readData, MultiVariableParser.USB_PAKAGE_SIZE);
            }
            return bytesRead;
        }



        /// <summary>
        /// Steps through len bytes in 4-byte frames (len is 20, so five frames); frames whose ID
        /// nibble matches none of the three IDs are skipped.
        /// </summary>
        private void ParsePakageData(byte[] pakageData, uint len)
        {
            for (uint i = 0; i < len; i += 4)
            {
                switch (pakageData[i] & USB_FRAME_ID_MASK)
                {
                    case (byte)USBFrameID.UFID_CMD_RESPONSE:
                        requestResponse.AddData(pakageData, i);
                        STKMsgLog.PostInResponseCommand(pakageData, i, requestResponse);
                        if (waitForResponse == true)
                        {
                            waitForResponse = false;
                        }
                        break;
                    case (byte)USBFrameID.UFID_TIMESTAMP:
                        // Keeps only the upper 20 bits as the timestamp base; on a little-endian
                        // machine the cleared low 12 bits include the frame ID nibble in byte i.
                        uint ts = BitConverter.ToUInt32(pakageData, (int)i) & 0xFFFFF000;
                        longTimeStampValid = true;
                        longTimeStamp = ts;
                        // Capped so the counter cannot overflow.
                        if (countLongTimeStamps < int.MaxValue)
                            countLongTimeStamps++;
                        break;
                    case (byte)USBFrameID.UFID_TSPI:
                        if (longTimeStampValid == true)
                        {
                            // The sample word is the frame's last two bytes, read in machine byte
                            // order.
                            ushort sampleValue = BitConverter.ToUInt16(pakageData, (int)i + 2);
                            double timeStampInSec = CalculateTimeStamp(pakageData, i);
                            ParseTSPIFrame(timeStampInSec, sampleValue);
                        }
                        break;
                }
            }

        }
        /// <summary>
        /// Timestamp frames seen since the short timestamp last wrapped; CalculateTimeStamp uses it
        /// to tell whether a wrap was already covered by a new timestamp frame.
        /// </summary>
        int countLongTimeStamps;
        uint diff;
        /// <summary>
        /// Builds a tick count from the stored base plus the frame's 12-bit short stamp (low nibble
        /// of byte i as the high bits, byte i+1 as the low bits), then converts it to seconds.
        /// Example: a base of 0x3000 (12288) and a short stamp of 100 give 12388 / 468750, about
        /// 0.02643 s.
        /// </summary>
        private double CalculateTimeStamp(byte[] pakageData, uint i)
        {
            double time_s = 0;
            uint tmpTimeValue = 0;
            uint tmpTimeStamp = 0;
            tmpTimeValue = pakageData[i + 1];
            tmpTimeValue |= (uint)((pakageData[i] & 0x0F) << 8);
            // A wrap, for example from 4090 to 5, advances the base by 4096 only if no timestamp
            // frame arrived since the last wrap; otherwise the new frame already carries the base,
            // and the counter is reset instead.
            if (lastShortTimeStamp > tmpTimeValue)
            {
                if (countLongTimeStamps == 0)
                {
                    longTimeStamp += LONG_TIMESTAMP_STEP;
                }
                else
                    countLongTimeStamps = 0;
            }
            lastShortTimeStamp = tmpTimeValue;
            tmpTimeStamp = longTimeStamp + tmpTimeValue;
            // Records the size of any jump of 8192 ticks or more over the previous frame's tick
            // count.
            if (tmpTimeStamp > timeStampOld + 2 * LONG_TIMESTAMP_STEP - 1)
                diff = tmpTimeStamp - timeStampOld;
            time_s = tmpTimeStamp / TIMESTEP_FREQUENCY_Hz;
            timeStampOld = tmpTimeStamp;
            return time_s;
        }

        /// <summary>
        /// Abandons the block in progress: it will not be flushed, and its remaining frames are
        /// ignored until the next toggle.
        /// </summary>
        public void EmptyBlockSampleBuffer()
        {
            countBlockSamples = 0;
        }

        /// <summary>
        /// In single-frame mode each TSPI frame becomes a sample with one value. In block mode,
        /// frames are grouped into one sample per run of equal toggle bits, timed by the run's
        /// first frame. Other modes store nothing.
        /// </summary>
        private void ParseTSPIFrame(double time_s, ushort sampleValue)
        {
            switch (spiFrameProtocol)
            {
                case SPIFrameProtocolModes.SPI_SINGLE_FRAME:
                    sample.SetAllValuesMissing();
                    (sample.values[0] as STKValue).Value_DU = sampleValue;
                    sample.timeStamp.Time_s = time_s;
                    sampleBuffer.AddSample(sample);
                    countBlockSamples = 0;
                    break;
                case SPIFrameProtocolModes.SPI_BLOCK_FRAME:
                    // Example with three value slots: toggle 1 frames v0, v1, v2 and a fourth
                    // frame (ignored) are followed by a toggle 0 frame, which adds [v0, v1, v2] to
                    // the buffer and starts a new block. A block is only added when the next one
                    // begins.
                    if (ToggleBitChanged(sampleValue))
                    {
                        // Skips the flush when no block was open, such as at the first frame or
                        // after EmptyBlockSampleBuffer.
                        if (countBlockSamples > 0)
                            sampleBuffer.AddSample(sample);
                   
                        sample.SetAllValuesMissing();
                        sample.timeStamp.Time_s = time_s;
                        (sample.values[0] as STKValue).Value_DU = sampleValue;
                        countBlockSamples = 1;
                    }
                    else
                    {
                        // Frames beyond the sample's value capacity, and those of a block begun
                        // before EmptyBlockSampleBuffer, are ignored until the next toggle.
                        if (countBlockSamples > 0 && countBlockSamples < (NumberOfSPIVectors))
                        {
                            (sample.values[countBlockSamples] as STKValue).Value_DU = sampleValue;
                            countBlockSamples++;
                        }
                    }
                    break;
                default:
                    countBlockSamples = 0;
                    break;
            }
        }

        /// <summary>
        /// Compares bit 15 with the previous frame's word and always stores the new word, so each
        /// call consumes one frame's history.
        /// </summary>
        private bool ToggleBitChanged(ushort sampleValue)
        {
            bool toggleBitChanged = false;
            if ((tspiHistory & TSPI_TOGGLE_BIT) != (sampleValue & TSPI_TOGGLE_BIT))
            {
                toggleBitChanged = true;
            }
            tspiHistory = sampleValue;            
            return toggleBitChanged;            
        }


        /// <summary>
        /// Computes the CRC over all but the last two bytes and compares it with the two bytes at
        /// offset 20, in machine byte order; callers pass exactly 22 bytes.
        /// </summary>
        private bool CRC16Check(byte[] pakageData)
        {
            ushort crc = crc16Calc(pakageData, (ushort)(pakageData.Length - CRC_SIZE), 0x00);
            return (crc == BitConverter.ToUInt16(pakageData, (int)USB_PAKAGE_SIZE));
        }

        /// <summary>
        /// Bitwise CRC-16 with polynomial 0x1021, processed most significant bit first, with no
        /// reflection and no final XOR; callers start it at zero. Each byte is XORed into the high
        /// half, then shifted out over eight steps.
        /// </summary>
        private ushort crc16Calc(byte[] buf, ushort lng, ushort crc)
        {
            bool flag;
            byte i;
            ushort tmp;
            int bufIndex = 0;
            while (lng > 0)
            {
                tmp = (ushort)((buf[bufIndex] & 0xFF) << 8);
                bufIndex++;

                crc ^= tmp;
                for (i = 0; i < 8; i++)
                {
                    flag = (crc & 0x8000) != 0;
                    crc <<= 1;
                    if (flag)
                        crc ^= 0x1021;
                }
                lng--;
            }
            return crc;
        }

        /// <summary>
        /// Upper limit on values per block, taken from the capacity of the sample's value list
        /// rather than its count.
        /// </summary>
        private int NumberOfSPIVectors
        {
            get
            {
                return sample.values.Capacity;
            }
        }

        /// <summary>
        /// Replacing the sample changes the block limit through NumberOfSPIVectors; both modes
        /// write an STKValue at index 0, so the new sample needs one there.
        /// </summary>
        public Sample Sample
        {
            get { return sample; }
            set { sample = value; }
        }

        public void ConnectToSampleBuffer(SampleBuffer sampleBuffer)
        {
            this.sampleBuffer = sampleBuffer;
        }
    }
}
