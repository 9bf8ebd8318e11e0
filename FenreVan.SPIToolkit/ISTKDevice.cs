/*
 * Contract through which UI code reaches one device. It covers open and close with a state and a
 * change event, raw commands, stream counters, signal lookup by ID, and per-channel analog-output
 * settings addressed by an integer channel. DeviceTreeNode in this document calls Open and then
 * RefreshProperties when it connects.
 */
using System;
using System.Collections.Generic;

namespace FenreVan.SPIToolkit
{
    #region interfaces
    /// <summary>
    /// One SPI Toolkit: connection, signals, statistics and the settings of the working copy.
    /// </summary>
    public interface ISTKDevice
    {
        Dictionary<string, ISTKSignal> Signals { get; }
        void Open();
        void Close();
        bool IsOpen { get; }
        /// <summary>
        /// waitForResponse is passed by the caller. The result comes back as an IRequestResponse.
        /// </summary>
        IRequestResponse Command(string cmd, bool waitForResponse);
        uint StreamErrorCount { get; }
        double ByteRate_Hz { get; }
        double SamplingPeriod_s { get; }
        IEnumerable<string> SignalIDs { get; }
        int SignalNumber { get; }
        ISTKSignal GetSignal(string signalID);
        DeviceState DeviceState { get; }
        event DeviceStateChangeEvent DeviceStateChanged;
        ulong SampleCount { get; }
        string DeviceSNR { get; }
        string DeviceType { get; }
        String SWVersion { get; }
        RecorderMainInputs RecorderMainInput { get; set; }
        RecorderModes RecorderMode { get; set; }
        SPIFrameProtocolModes SPIFrameProtocolMode { get; set; }
        /// <summary>
        /// Sources are named by strings of the form TSPI0 to TSPI15, the same names
        /// NumericAOutSourceConverter offers.
        /// </summary>
        void SetAoutSourceChannel(int aoutChannel, string tspiChannel);
        string GetAoutSourceChannel(int aoutChannel);
        string SPITransferChannel { get; set; }
        void SetAoutScale(int aoutCh, AoutScales scale);
        AoutScales GetAoutScale(int channel);
        /// <summary>
        /// The offset is a whole number in the unit named by the _cV suffix.
        /// </summary>
        void SetAoutOffset(int aoutCh, int newOffset_cV);
        int GetAoutOffset(int channel);
        void SetAoutType(int aoutCh, AoutTypes type);
        AoutTypes GetAoutType(int channel);
        void SendChangedProperties();
        void RefreshProperties();
    }
    #endregion
}
