// Stand-in for the FTDI D2XX driver and the SPI Toolkit device: the driver surface that
// FenreVan.SPIToolkit calls. Each handle talks to one simulated toolkit (SimulatedToolkit).
using System;

namespace FenreVan.FTDIUSBDriver
{
    /// <summary>
    /// One driver handle. Failing calls throw instead of returning a status.
    /// </summary>
    public interface IFTDI
    {
        uint GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist);
        void OpenBySerialNumber(string serialNumber);
        void Close();
        bool IsOpen { get; }
        void SetBaudRate(uint baudRate);
        void SetFlowControl(ushort flowControl, byte xon, byte xoff);
        void SetTimeouts(uint readTimeout, uint writeTimeout);
        uint Write(byte[] dataBuffer, uint numBytesToWrite);
        uint GetRxBytesAvailable_unchecked();
        uint Read_unchecked(byte[] dataBuffer, uint numBytesToRead);
        uint GetTxBytesWaiting();
    }

    /// <summary>
    /// One entry of the device list; Flags bit 0 is set while some handle holds the device open.
    /// </summary>
    public class FT_DEVICE_INFO_NODE
    {
        public uint Flags;
        public string SerialNumber;
        public string Description;
    }

    public enum FlowControl : ushort
    {
        XON_XOFF = 0x0400
    }

    public static class FTDIFactory
    {
        public static IFTDI MakeFTDIDevice()
        {
            return new SimulatedToolkit();
        }
    }
}
