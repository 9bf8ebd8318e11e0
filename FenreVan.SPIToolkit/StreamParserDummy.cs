/*
 * Stream parser that produces no samples and no responses: it discards every available byte,
 * reports no errors, and ignores mode settings.
 */
namespace FenreVan.SPIToolkit
{
    internal class StreamParserDummy : IStreamParser
    {
        /// <summary>
        /// Only AbortWaitForResponse clears the flag, because no response frame is ever parsed; a
        /// caller waiting for a response runs into its timeout.
        /// </summary>
        public void StartWaitForResponse()
        {
            waitForResponse = true;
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
            get { return new RequestResponse(); }
        }

        public void ResetParseState()
        {
        }

        /// <summary>
        /// Reads and discards exactly the bytes available when called and reports that count as
        /// consumed.
        /// </summary>
        public uint ParseByteStream(IByteStream stream)
        {
            uint bytesAvail = stream.BytesAvailable;
            stream.ReadArray(new byte[bytesAvail], bytesAvail);
            return bytesAvail;
        }

        public uint StreamErrorCount
        {
            get { return 0; }
        }

        public void EmptyBlockSampleBuffer()
        {
        }

        public SPIFrameProtocolModes SPIFrameProtocol
        {
            get { return SPIFrameProtocolModes.SPI_BLOCK_FRAME; }
            set {}
        }

        private bool waitForResponse = false;
    }
}
