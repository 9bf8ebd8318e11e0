using System;

namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// Result codes of the device's response frame.
    /// </summary>
    public enum CMDResultCodes : byte
    {
        OK = 0,
        UNKNOWN_COMMAND = 1,
        INVALID_PARAMETER = 2
    }

    public interface IRequestResponse
    {
        bool Valid { get; }
        CMDResultCodes ResultCode { get; }
        ushort Value { get; }
    }

    /// <summary>
    /// The answer to a command: one 4-byte response frame, byte 0 the frame ID 0xF0, byte 1 the
    /// result code, bytes 2 and 3 a 16-bit value, little-endian.
    /// </summary>
    internal class RequestResponse : IRequestResponse
    {
        private const int RESULT_CODE_OFFSET = 1;
        private const int VALUE_OFFSET = 2;
        private volatile bool valid;
        private CMDResultCodes resultCode;
        private ushort value;

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public CMDResultCodes ResultCode
        {
            get { return resultCode; }
        }

        public ushort Value
        {
            get { return value; }
        }

        /// <summary>
        /// Takes the response frame that starts at offset in the package.
        /// </summary>
        public void AddData(byte[] frameData, uint offset)
        {
            resultCode = (CMDResultCodes)frameData[offset + RESULT_CODE_OFFSET];
            value = BitConverter.ToUInt16(frameData, (int)offset + VALUE_OFFSET);
            valid = true;
        }
    }
}
