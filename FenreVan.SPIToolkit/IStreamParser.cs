/*
 * Internal contracts between the device transport and its parser. IByteStream reports how many
 * bytes are waiting and reads up to a requested count into a caller's array. IStreamParser
 * consumes such a stream, tracks one pending response and counts errors.
 */
namespace FenreVan.SPIToolkit
{
    #region interfaces
    /// <summary>
    /// Turns the device byte stream into samples and command responses.
    /// </summary>
    internal interface IStreamParser
    {
        /// <summary>
        /// Starts, polls and aborts a single pending response, whose result RequestResponse
        /// exposes.
        /// </summary>
        void StartWaitForResponse();
        bool IsWaitingForResponse();
        void AbortWaitForResponse();
        RequestResponse RequestResponse { get; }
        void ResetParseState();
        uint ParseByteStream(IByteStream stream);
        uint StreamErrorCount { get; }
        void EmptyBlockSampleBuffer();
        SPIFrameProtocolModes SPIFrameProtocol { get; set; }
    }

    internal interface IByteStream
    {
        uint BytesAvailable { get; }
        uint ReadArray(byte[] dataBuffer, uint numBytesToRead);
    }
    #endregion
}
