/*
 * Adapts an FTDI driver device to the IByteStream interface that parsers read from, by passing the
 * byte count and reads straight to the device's unchecked calls.
 */
using FenreVan.FTDIUSBDriver;

namespace FenreVan.SPIToolkit
{
    internal class FTDIStream : IByteStream
    {
        private IFTDI ftdiDevice;
        public FTDIStream(IFTDI ftdiDevice)
	    {
            this.ftdiDevice = ftdiDevice;
	    }

        public uint BytesAvailable 
        {
            get { return ftdiDevice.GetRxBytesAvailable_unchecked(); }
        }

        public uint ReadArray(byte[] dataBuffer, uint numBytesToRead) 
        {
            return ftdiDevice.Read_unchecked(dataBuffer, numBytesToRead);
        }
    }
}
