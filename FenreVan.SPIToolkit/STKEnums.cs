namespace FenreVan.SPIToolkit
{
    #region enums
    public enum DeviceState { Unknown, Unplugged, InUse, Open, Closed }

    public enum STKErrors { UNSPECIFIED_ERROR, UNKNOWN_DEVICE_SNR }

    /// <summary>
    /// UDSI: the 8-pin RJ-45 connector; MLXI: the 14-pin MLXI connector.
    /// </summary>
    public enum RecorderMainInputs { UDSI, MLXI }

    public enum RecorderModes { SPI, UART, Hall }

    public enum SPIFrameProtocolModes { SPI_BLOCK_FRAME, SPI_SINGLE_FRAME, SPI_BLOCKBEMF }

    /// <summary>
    /// Scaling factor of an analog output channel.
    /// </summary>
    public enum AoutScales { X1, X2, X4, X8, X16 }

    /// <summary>
    /// Data type of the SPI sample that an analog output channel puts out.
    /// </summary>
    public enum AoutTypes { UINT15, INT15, UINT16, INT16 }
    #endregion

    #region delegates
    public delegate void DeviceStateChangeEvent(DeviceState oldState, DeviceState newState);

    public delegate void NewDeviceEvent(ISTKDevice device);

    public delegate void SRecLoader_OnFlashProgressEvent(SRecLoader sender, int progressPercent, string message);

    public delegate void SRecLoader_OnFlashFinishedEvent(SRecLoader sender);
    #endregion

    /// <summary>
    /// One toolkit found by a device scan; Opened when the driver reports it held by a handle.
    /// </summary>
    internal struct DeviceInfo
    {
        public string SerialNumber;
        public bool Opened;

        public DeviceInfo(string serialNumber, bool opened)
        {
            SerialNumber = serialNumber;
            Opened = opened;
        }
    }
}
