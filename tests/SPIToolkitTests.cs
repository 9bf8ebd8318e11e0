/*
 * Drives the SPI toolkit library against the device with serial STK00001: streaming the sample
 * file into the 16 signals, parsing a captured byte stream with one corrupted package, short
 * timestamp wrapping, ring-buffer windows, property transfer and S-record flashing. Expected
 * values come from samples.txt in the test output folder, whose rows give the 16 TSPI values of
 * successive samples. Every device test opens and closes the toolkit itself in try/finally, and
 * the shared collection keeps the tests from holding it at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenreVan.FTDIUSBDriver;
using FenreVan.SPIToolkit;
using Xunit;

namespace FenreVan.Tests
{
    /// <summary>
    /// The toolkit library with the stand-in from stubs/ as the device (serial number and sample
    /// file at their defaults). Tests that use the device share this collection, so they never
    /// hold it at the same time.
    /// </summary>
    [Collection("STK device")]
    public class SPIToolkitTests
    {
        const string Snr = "STK00001";
        /// <summary>
        /// 22 / 5 × 1 / 120000 s is about 36.7 µs, so a 16-frame sample takes about 587 µs; the
        /// range 15.9 to 17.1 frames allows for occasional timestamp frames.
        /// </summary>
        const double FrameTime_s = 22.0 / 5 / 120000; // one 4-byte frame of a 22-byte package at 1.2 Mbaud

        static List<ushort[]> SampleRows()
        {
            // Blank lines and lines starting with '#' are skipped; each remaining row is split on
            // single spaces into ushort values.
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples.txt"))
                .Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split(' ').Select(ushort.Parse).ToArray()).ToList();
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms and fails after 20 seconds.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                Thread.Sleep(10);
            }
        }

        static ISTKDevice FoundDevice()
        {
            // The serial number must appear in a fresh device scan before the device object is
            // fetched.
            STKDeviceFactory.UpdateDeviceList();
            Assert.Contains(Snr, STKDeviceFactory.DeviceSNRs);
            return STKDeviceFactory.GetDevice(Snr);
        }

        static ushort Raw(ISTKValue value)
        {
            // Masking with 0x7FFF drops bit 15, so the comparison uses only the 15-bit value from
            // the file.
            return (ushort)(((STKValue)value).Value_DU & 0x7FFF);
        }

        /// <summary>
        /// Asserts that the samples follow the file's rows in order (cyclic), from the row whose
        /// TSPI0 value the first sample holds.
        /// </summary>
        static void AssertRowsInOrder(List<ushort[]> rows, int count, Func<int, int, ISTKValue> value)
        {
            // The starting row is found by the TSPI0 value of the first sample; after the last row
            // the comparison continues at row 0.
            int row = rows.FindIndex(r => r[0] == Raw(value(0, 0)));
            for (int k = 0; k < count; k++, row = (row + 1) % rows.Count)
                for (int v = 0; v < 16; v++)
                    Assert.Equal(rows[row][v], Raw(value(k, v)));
        }

        [Fact]
        public void OpenedDeviceStreamsTheSampleFileIntoItsSignals()
        {
            ISTKDevice device = FoundDevice();
            device.Open();
            try
            {
                // A serial number that no scan has seen is a toolkit that is not plugged in.
                ISTKDevice unseen = STKDeviceFactory.GetDevice("XYZ99");
                STKDeviceFactory.UpdateDeviceList();
                Assert.Equal(DeviceState.Open, device.DeviceState);
                Assert.Equal(DeviceState.Unplugged, unseen.DeviceState);
                Assert.Equal(STKDevice.spiToolkitDeviceType, unseen.DeviceType);
                STKDeviceFactory.ResetSignalBuffers();
                STKDeviceFactory.StartRecording();
                // Waits for both 300 samples and a measured byte rate, so the rate assertions
                // below have a value.
                WaitFor(() => device.SampleCount >= 300 && device.ByteRate_Hz > 0);
                STKDeviceFactory.StopRecording();

                IReadWindow[] windows = device.SignalIDs.Select(id => device.GetSignal(id).ReadWindow).ToArray();
                Assert.Equal(16, windows.Length);
                foreach (IReadWindow window in windows)
                {
                    // Every window is sized to the 300 samples and started at the oldest, so
                    // sample k is the same row for all 16 signals.
                    window.Size = 300;
                    window.StartPosition = 0;
                }
                AssertRowsInOrder(SampleRows(), 300, (k, v) => windows[v].GetY(k));
                // Each sample is one row of 16 TSPI frames, plus a timestamp frame now and then.
                for (int k = 1; k < 300; k++)
                    Assert.InRange(windows[0].GetTime(k).Value - windows[0].GetTime(k - 1).Value, 15.9 * FrameTime_s, 17.1 * FrameTime_s);
                Assert.InRange(device.SamplingPeriod_s, 15.9 * FrameTime_s, 17.1 * FrameTime_s);
                Assert.InRange(device.ByteRate_Hz, 60000, 125000); // the line rate is 120,000 bytes/s
            }
            finally
            {
                device.Close();
            }
        }

        /// <summary>
        /// Serves a fixed byte array to the parser as if it were the device's receive buffer,
        /// advancing Position by each read.
        /// </summary>
        class ByteArrayStream : IByteStream
        {
            public byte[] Data;
            public int Position;
            public uint BytesAvailable { get { return (uint)(Data.Length - Position); } }

            public uint ReadArray(byte[] dataBuffer, uint numBytesToRead)
            {
                Array.Copy(Data, Position, dataBuffer, 0, numBytesToRead);
                Position += (int)numBytesToRead;
                return numBytesToRead;
            }
        }

        [Fact]
        public void CorruptedPackageCountsAStreamErrorAndTheParserResynchronises()
        {
            // Reads raw bytes straight from the FTDI device at the toolkit's default baud rate,
            // without the toolkit library's own parsing.
            IFTDI ftdi = FTDIFactory.MakeFTDIDevice();
            ftdi.OpenBySerialNumber(Snr);
            List<byte> received = new List<byte>();
            try
            {
                ftdi.SetBaudRate(STKDevice.TOOLKIT_DEFAULT_BAUDRATE);
                byte[] chunk = new byte[4096];
                WaitFor(() =>
                {
                    // Reads in chunks of at most 4096 bytes until 300 packages of 22 bytes have
                    // arrived.
                    received.AddRange(chunk.Take((int)ftdi.Read_unchecked(chunk, Math.Min(4096, ftdi.GetRxBytesAvailable_unchecked()))));
                    return received.Count >= 22 * 300;
                });
            }
            finally
            {
                ftdi.Close();
            }
            ByteArrayStream stream = new ByteArrayStream { Data = received.Take(22 * 300).ToArray() };
            // Flipping bits in byte 6 of package 100 corrupts exactly one package of the captured
            // stream.
            stream.Data[22 * 100 + 6] ^= 0x5A;
            SampleBuffer buffer = new SampleBuffer { SampleCapacity = 1000, VectorNumber = 16 };
            buffer.ResetBuffer();
            buffer.RecordSampleData = true;
            MultiVariableParser parser = new MultiVariableParser(buffer);
            // The parser needs a Sample holding 16 values, one per TSPI channel, before it can
            // fill the buffer.
            parser.Sample = new Sample();
            parser.Sample.AddValues(new STKValue(), 16);

            // The first 100 packages are parsed alone so the sample count before the corrupted
            // package is known.
            while (stream.Position < 22 * 100)
                parser.ParseByteStream(stream);
            ulong beforeError = buffer.SampleCount;
            while (stream.BytesAvailable > 0)
                parser.ParseByteStream(stream);

            Assert.Equal(1u, parser.StreamErrorCount);
            // 200 packages hold about 62 rows; at most the two blocks around the bad package are lost.
            ulong afterError = buffer.SampleCount - beforeError;
            Assert.InRange(afterError, 58ul, 63ul);
            Signal[] signals = Enumerable.Range(0, 16).Select(v => new Signal(v, buffer)).ToArray();
            // The first two samples after the corrupted package are skipped; the rest must follow
            // the file rows in order, showing the parser resynchronised.
            AssertRowsInOrder(SampleRows(), (int)afterError - 2, (k, v) => signals[v].GetY(buffer.WriteIndex - (int)afterError + 2 + k));
        }

        [Fact]
        public void ShortTimestampWrapWithoutALongTimestampAdvancesOneStep()
        {
            // Parses timestamps in single-frame mode: the expected times are long timestamp 0x4000
            // plus 0xFF0, 0x5000 plus 0x010, then, with no new long timestamp, 0x5FF0 and 0x6010,
            // a step of 0x1000 on the short wrap.
            SampleBuffer buffer = new SampleBuffer { SampleCapacity = 10, VectorNumber = 1 };
            buffer.ResetBuffer();
            buffer.RecordSampleData = true;
            MultiVariableParser parser = new MultiVariableParser(buffer);
            parser.SPIFrameProtocol = SPIFrameProtocolModes.SPI_SINGLE_FRAME;
            Func<uint, byte[]> longTime = ticks => BitConverter.GetBytes(ticks | 0x10);
            Func<uint, byte[]> tspi = ticks => new byte[] { (byte)(0x20 | (ticks >> 8)), (byte)ticks, 1, 0 };
            // The second wrap of the 12-bit short timestamp comes without a long timestamp frame.
            byte[] frames = new[] { longTime(0x4000), tspi(0xFF0), longTime(0x5000), tspi(0x010), tspi(0xFF0), tspi(0x010) }.SelectMany(f => f).ToArray();
            // ParsePakageData is private, so the prepared frames are passed to it directly by
            // reflection, bypassing the stream reader.
            typeof(MultiVariableParser).GetMethod("ParsePakageData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(parser, new object[] { frames, (uint)frames.Length });

            Signal signal = new Signal(0, buffer);
            // Times are converted back to ticks by multiplying by TIMESTEP_FREQUENCY_Hz and
            // rounding.
            Assert.Equal(new uint[] { 0x4FF0, 0x5010, 0x5FF0, 0x6010 }, Enumerable.Range(0, 4).Select(k => (uint)Math.Round(signal.GetTime(k).Value * MultiVariableParser.TIMESTEP_FREQUENCY_Hz)));
        }

        [Fact]
        public void RingBufferWrapsAndWindowsScroll()
        {
            // With capacity 10, 25 samples overwrite the first 15, leaving values 15 to 24, and
            // both the start index and the write index land on 25 mod 10 = 5.
            SampleBuffer buffer = new SampleBuffer { SampleCapacity = 10, VectorNumber = 1 };
            buffer.ResetBuffer();
            buffer.RecordSampleData = true;
            Sample sample = new Sample();
            sample.AddValues(new STKValue(), 1);
            for (ushort i = 0; i < 25; i++)
            {
                ((STKValue)sample.values[0]).Value_DU = i;
                sample.timeStamp.Time_s = i / 10.0;
                buffer.AddSample(sample);
            }
            Assert.Equal(10ul, buffer.SampleCount);
            Assert.Equal(5, buffer.BufferStartIndex);
            Assert.Equal(5, buffer.WriteIndex);

            IReadWindow window = new Signal(0, buffer).ReadWindow;
            window.Size = 4;
            Assert.Equal(15, window.GetY(0).Value); // a new window starts at the oldest sample
            // Scrolling to the end places the 4-sample window on the newest samples, 21 to 24.
            window.ScrollToBufferEnd();
            Assert.Equal(new double[] { 21, 22, 23, 24 }, Enumerable.Range(0, 4).Select(k => window.GetY(k).Value));
            window.StartPosition = 0;
            Assert.Equal(new double[] { 15, 16, 17, 18 }, Enumerable.Range(0, 4).Select(k => window[k].Y.Value));
            // Sample 15 was stored with time 15 / 10 = 1.5 s.
            Assert.Equal(1.5, window.WindowStartTime().Value);
            window.StartPosition = 8; // past the end: reading the position moves the window back
            // Start 8 with size 4 would pass the 10 stored samples, so it is pulled back to 10 − 4
            // = 6.
            Assert.Equal(6ul, window.StartPosition);
            // Index 4 lies outside a window of size 4, so it reads as missing.
            Assert.True(window.GetY(4).Missing);

            buffer.FreeBufferMemory();
            // After the memory is freed, reads return missing instead of values.
            Assert.True(window.GetY(0).Missing);
            buffer.ResetBuffer();
            // ResetBuffer reallocates the time base to the full capacity of 10.
            Assert.Equal(10, buffer.TimeBase.Length);
        }

        [Fact]
        public void ChangedSettingIsSentAndRefusedOneReloaded()
        {
            ISTKDevice device = FoundDevice();
            device.Open();
            try
            {
                device.RefreshProperties();
                Assert.Equal("2.3", device.SWVersion);
                device.SetAoutOffset(1, -150);
                // The channel TSPI20 is refused and, after SendChangedProperties reloads, reads
                // back as TSPI0, while the accepted offset −150 is kept.
                device.SPITransferChannel = "TSPI20";
                device.SendChangedProperties();
                Assert.Equal("TSPI0", device.SPITransferChannel);
                Assert.Equal(-150, device.GetAoutOffset(1));
                ((STKDevice)device).ResetToDefaults();
                Assert.Equal(0, device.GetAoutOffset(1));
            }
            finally
            {
                device.Close();
            }
        }

        /// <summary>
        /// Writes the records with CRLF line ends to a temp file, flashes it and waits up to 20
        /// seconds for OnFlashFinished; returns null on success, otherwise the failure message.
        /// </summary>
        static string Flash(params string[] records)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, string.Join("\r\n", records) + "\r\n");
            SRecLoader loader = new SRecLoader();
            ManualResetEventSlim finished = new ManualResetEventSlim();
            loader.OnFlashFinished += sender => finished.Set();
            // Started off the test thread, so the loader's worker reports without a UI context.
            Task.Run(() => loader.StartFlash(Snr, path)).Wait();
            Assert.True(finished.Wait(20000));
            File.Delete(path);
            return loader.WasFlashingSuccessful() ? null : loader.FlashResultException.Message;
        }

        [Fact]
        public void SRecordFileFlashesAndBadChecksumFailsWithTheBootLoaderError()
        {
            FoundDevice();
            string header = "S00F000068656C6C6F202020202000003C", end = "S9030000FC";
            string data = "S11F00007C0802A6900100049421FFF07C6C1B787C8C23783C6000003863000026";
            Assert.Null(Flash(header, data, "S111003848656C6C6F20776F726C642E0A0042", "S5030003F9", end));
            // Changing one data byte without updating the record's checksum makes the flash fail
            // with ERROR_CHECKSUM.
            string error = Flash(header, data.Replace("7C08", "7C09"), end);
            Assert.Contains("ERROR_CHECKSUM", error);

            // A file that can't be read leaves the toolkit free.
            Assert.Throws<FileNotFoundException>(() => new SRecLoader().StartFlash(Snr, Path.Combine(Path.GetTempPath(), "missing.s19")));
            ISTKDevice device = STKDeviceFactory.GetDevice(Snr);
            // Opening and closing afterwards shows the failed start left the toolkit free.
            device.Open();
            device.Close();
        }
    }
}
