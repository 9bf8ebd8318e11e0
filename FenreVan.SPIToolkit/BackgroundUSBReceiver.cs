using System.Diagnostics;
using System.Threading;
using FenreVan.FTDIUSBDriver;

namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// A thread that feeds the bytes received by the FTDI handle to the parser, and measures the
    /// byte rate over periods of about a second.
    /// </summary>
    internal class BackgroundUSBReceiver
    {
        private const int POLL_PERIOD_MS = 2;
        private const long RATE_PERIOD_MS = 1000;
        private IByteStream byteStream;
        private volatile IStreamParser inputParser;
        private Thread thread;
        private volatile bool running;
        private volatile float byteRate_Hz;

        public BackgroundUSBReceiver(IFTDI ftdiDevice)
        {
            byteStream = new FTDIStream(ftdiDevice);
        }

        public IStreamParser InputParser
        {
            get { return inputParser; }
            set { inputParser = value; }
        }

        public double ByteRate_Hz
        {
            get { return byteRate_Hz; }
        }

        public void StartBackgroundReceiver()
        {
            running = true;
            thread = new Thread(Receive);
            thread.IsBackground = true;
            thread.Name = "BackgroundUSBReceiver";
            thread.Start();
        }

        /// <summary>
        /// Returns when the thread has ended; does nothing if it was not started.
        /// </summary>
        public void StopBackgroundReceiver()
        {
            running = false;
            if (thread != null)
            {
                thread.Join();
                thread = null;
            }
            byteRate_Hz = 0;
        }

        /// <summary>
        /// Parses what has arrived, then sleeps a little so the thread does not spin.
        /// </summary>
        private void Receive()
        {
            Stopwatch rateWatch = Stopwatch.StartNew();
            long byteCount = 0;
            while (running)
            {
                while (byteStream.BytesAvailable != 0)
                {
                    uint bytesRead = inputParser.ParseByteStream(byteStream);
                    if (bytesRead == 0)
                        break;
                    byteCount += bytesRead;
                }
                if (rateWatch.ElapsedMilliseconds >= RATE_PERIOD_MS)
                {
                    byteRate_Hz = (float)(byteCount * 1000.0 / rateWatch.ElapsedMilliseconds);
                    byteCount = 0;
                    rateWatch.Reset();
                    rateWatch.Start();
                }
                Thread.Sleep(POLL_PERIOD_MS);
            }
        }
    }
}
