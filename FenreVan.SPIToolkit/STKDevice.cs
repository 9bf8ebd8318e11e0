/*
 * Represents one toolkit device, identified by serial number and type. The constructor builds a
 * driver device, a background receiver and a MultiVariableParser around one SampleBuffer, and
 * hands the receiver both the driver and the parser. Command writes text commands byte by byte
 * and, when asked, waits on the parser's response flag. Configuration setters change only a
 * working copy; SendChangedProperties pushes differences to the device, and RefreshProperties
 * reads the device back into both copies.
 */
using FenreVan.FTDIUSBDriver;
using FenreVan.MessageLog;
using FenreVan.SPIToolkit.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace FenreVan.SPIToolkit
{
    [global::System.ComponentModel.TypeConverterAttribute(typeof(STKDeviceTypeConverter))]
    public class STKDevice : ISTKDevice
    {
        /// <summary>
        /// Returned by both GetSignal versions for IDs not in the dictionary, so an unknown ID does
        /// not throw.
        /// </summary>
        SignalDummy dummySignal = new SignalDummy();
        public const string spiToolkitDeviceType = "DX-ST2104 SPI Toolkit";
        public const string spiProbeDeviceType = "SPIProbe USB B";
        public const string Manufacturer = "telreRo";
        public const int TOOLKIT_DEFAULT_BAUDRATE = 1200000;
        /// <summary>
        /// Own open flag, volatile so other threads read its latest value; IsOpen also requires the
        /// driver to report open.
        /// </summary>
        private volatile bool isOpen;
        /// <summary>
        /// Minimum spacing between command bytes.
        /// </summary>
        private const int CMD_TIME_GAP_MS = 10;
        private const long CommandTimeout_ms = 2000;//Timeout for command response
        const char CMD_TERMINATOR = '\n';
        private IFTDI ftdiDevice;
        private IStreamParser inputParser;

        /// <summary>
        /// The same buffer is given to the parser, so SampleCount and SamplingPeriod_s report what
        /// the parser stored.
        /// </summary>
        private SampleBuffer stkBuffer;
        private Dictionary<string, ISTKSignal> signals;
        private BackgroundUSBReceiver usbReceiver;
        private Stopwatch timeGapCounter;
        private string deviceSNR;
        private string deviceType;

        private DeviceState deviceState;
        /// <summary>
        /// Configuration as last read from or sent to the device; stkConfigWorkingCopy holds
        /// pending edits and is what the property getters report.
        /// </summary>
        private STKDeviceConfig stkConfigOrg;
        private STKDeviceConfig stkConfigWorkingCopy;

        public STKDevice(string deviceSNR, string deviceType)
            :base()
        {
            this.deviceSNR = deviceSNR;
            this.deviceType = deviceType;
            stkBuffer = new SampleBuffer();
            ftdiDevice = FTDIFactory.MakeFTDIDevice(); 
            signals = new Dictionary<string, ISTKSignal>();           
            usbReceiver = new BackgroundUSBReceiver(ftdiDevice);
            // Must follow the receiver's creation, because the InputParser setter passes the
            // parser on to the receiver.
            InputParser = new MultiVariableParser(stkBuffer);
            timeGapCounter = new Stopwatch();
            isOpen = false;
            deviceState = DeviceState.Unknown;
            stkConfigOrg = new STKDeviceConfig();
            stkConfigWorkingCopy = new STKDeviceConfig();
        }


        #region ISTKDevice Members

        public Dictionary<string, ISTKSignal> Signals
        {
            get { return signals; }
        }
        private ISTKSignal GetSignal(string signalID)
        {
            if (signals.ContainsKey(signalID))
            {
                return signals[signalID];
            }
            else
            {
                return dummySignal;
            }
        }
        /// <summary>
        /// Does nothing if already open. If setup fails after the driver has opened, it closes
        /// everything and rethrows; a failure in OpenBySerialNumber itself propagates without
        /// Close.
        /// </summary>
        public void Open()
        {
            if (isOpen)
                return;

            ftdiDevice.OpenBySerialNumber(deviceSNR);
            try
            {
                ftdiDevice.SetBaudRate(TOOLKIT_DEFAULT_BAUDRATE);
				// Resets the parser before the receiver starts, so parsing begins with a fresh
				// search for package boundaries.
				inputParser.ResetParseState();
                usbReceiver.StartBackgroundReceiver();
                isOpen = true;
            }
            catch (Exception ex)
            {
                Close();
                throw ex;
            }
        }

        /// <summary>
        /// Stops the receiver before closing the driver, and runs even when not open.
        /// </summary>
        public void Close()
        {
            usbReceiver.StopBackgroundReceiver();
            ftdiDevice.Close();
            isOpen = false;
        }

        public bool IsOpen
        {
            get 
            { 
                if(isOpen && ftdiDevice.IsOpen)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Sends cmd with a newline and returns the parser's RequestResponse. With waitForResponse
        /// false it returns at once, and the response may still be invalid. With true it returns
        /// after a response frame arrives, or throws STKException after 2000 ms.
        /// </summary>
        public IRequestResponse Command(string cmd, bool waitForResponse)
        {
            uint bytesWritten = 0;
            byte[] cmdBytes = Encoding.UTF8.GetBytes(cmd + CMD_TERMINATOR);
            // Set before the first byte is written, so a response parsed during the slow write
            // still clears the flag.
            inputParser.StartWaitForResponse();
            STKMsgLog.PostOutCommand(cmd);
            timeGapCounter.Reset();
            timeGapCounter.Start();
            byte[] singleByte = new byte[1] ;            
            // After writing byte i, it busy-waits until i*10 ms have passed since the start; for
            // "ab" plus the newline, writes happen at about 0, 0 and 10 ms, and the loop ends
            // after 20 ms.
            for (int i = 0; i < cmdBytes.Length; i++)
            {
                singleByte[0] = cmdBytes[i];
                bytesWritten = ftdiDevice.Write(singleByte, 1);
                while (timeGapCounter.ElapsedMilliseconds < i*CMD_TIME_GAP_MS );
            }

            // The parser is still marked as waiting, and a later response frame clears the flag.
            if (waitForResponse == false)           
                return inputParser.RequestResponse;
            
            timeGapCounter.Reset();
            timeGapCounter.Start();
            
            // Busy-polls the flag that ParsePakageData clears; the stopwatch was restarted, so the
            // 2000 ms count starts after the last byte.
            while (inputParser.IsWaitingForResponse()) 
            {
                if (timeGapCounter.ElapsedMilliseconds > CommandTimeout_ms)
                {
                    inputParser.AbortWaitForResponse();
                    throw new STKException("Command " + cmd + " failed. Response timeout.");
                }                
            }
            return inputParser.RequestResponse;
        }

        /// <summary>
        /// Setting a parser also installs it in the receiver, so both always use the same one.
        /// </summary>
        internal IStreamParser InputParser
        {
            set 
            {
                inputParser = value;
                usbReceiver.InputParser = inputParser;
            }
            get
            {
                return inputParser;
            }
        }

        public uint StreamErrorCount
        {
            get { return inputParser.StreamErrorCount; }
        }

        public double ByteRate_Hz
        {
            get { return usbReceiver.ByteRate_Hz; }
        }

        public double SamplingPeriod_s
        {
            get { return stkBuffer.SamplePeriodEstimation.SamplePeriod_s; }
        }

        internal SampleBuffer STKBuffer
        {
            get { return stkBuffer; }
        }
        #endregion
        #region ISTKDevice Members

        public IEnumerable<string> SignalIDs
        {
            get { return signals.Keys; }
        }

        public int SignalNumber
        {
            get { return signals.Count; }
        }

        #endregion

        #region ISTKDevice Members


        /// <summary>
        /// Same lookup as the private GetSignal, exposed through the interface.
        /// </summary>
        ISTKSignal ISTKDevice.GetSignal(string signalID)
        {
            if (signals.ContainsKey(signalID))
            {
                return signals[signalID];
            }
            else
                return dummySignal;
        }

        #endregion

        #region ISTKDevice Members

		public DeviceState DeviceState
		{
            get { return deviceState; }
            // Raises DeviceStateChanged with old and new state only when the value actually
            // changes.
            set 
            {
                if (!deviceState.Equals(value))
                {
                    DeviceState oldState = deviceState;
                    deviceState = value;
                    OnDeviceStateChanged(oldState);
                }
            }
		}
        public event DeviceStateChangeEvent DeviceStateChanged;

        private void OnDeviceStateChanged(DeviceState oldState)
        {
            if (DeviceStateChanged != null)
            {
                DeviceStateChanged(oldState, this.deviceState);
            }
        }

        public ulong SampleCount
        {
            get { return stkBuffer.SampleCount; }
        }

        public string DeviceSNR
        {
            get { return deviceSNR; }
        }

        public string DeviceType
        {
            get { return deviceType; }
        }
        public String SWVersion
        {
            get { return stkConfigWorkingCopy.SWVersion; }            
        }

        public RecorderMainInputs RecorderMainInput
        {
            get { return stkConfigWorkingCopy.recorderMainInput; }
            set { stkConfigWorkingCopy.recorderMainInput = value; }
        }
        public RecorderModes RecorderMode
        {
            get { return stkConfigWorkingCopy.recorderMode; }
            set { stkConfigWorkingCopy.recorderMode = value; }
        }
        
        /// <summary>
        /// Reading also pushes the working copy's mode into the parser, so parsing follows the
        /// configured mode even if it was changed without this setter.
        /// </summary>
        public SPIFrameProtocolModes SPIFrameProtocolMode
        {
            get
            {
                inputParser.SPIFrameProtocol = stkConfigWorkingCopy.spiFrameProtocolMode;
                return stkConfigWorkingCopy.spiFrameProtocolMode;
            }
            set
            {
                stkConfigWorkingCopy.spiFrameProtocolMode = value;
                inputParser.SPIFrameProtocol = value;
            }
        }

        /// <summary>
        /// Ignores channels 4 and above; the TSPI name is parsed from its fifth character on, so
        /// "TSPI3" maps to 3. Text shorter than four characters or not numeric after them throws.
        /// </summary>
        public void SetAoutSourceChannel(int aoutChannel, string tspiChannel)
        {
            if (aoutChannel >= 4)
                return;
            int tspiCh = Convert.ToInt32(tspiChannel.Substring(4));
            stkConfigWorkingCopy.tspiChMap[aoutChannel] = tspiCh;
        }
        /// <summary>
        /// Channels 4 and above report "TSPI0".
        /// </summary>
        public string GetAoutSourceChannel(int aoutChannel)
        {
            if (aoutChannel >= 4)
                return "TSPI0";
            return "TSPI" + stkConfigWorkingCopy.tspiChMap[aoutChannel];
        }
        /// <summary>
        /// Uses the same "TSPI&lt;n&gt;" text form as the analog-output source channel, with the
        /// same parsing on set.
        /// </summary>
        public string SPITransferChannel
        {
            get { return "TSPI"+stkConfigWorkingCopy.spiTransferChannel; }
            set
            {
                int tspiCh = Convert.ToInt32(value.Substring(4));
                stkConfigWorkingCopy.spiTransferChannel = tspiCh;
            }
        }
        public void SetAoutScale(int aoutCh, AoutScales scale)
        {
            stkConfigWorkingCopy.aoutScale[aoutCh] = scale;
        }
        public AoutScales GetAoutScale(int channel)
        {
            return stkConfigWorkingCopy.aoutScale[channel];
        }

        /// <summary>
        /// Clamps the offset to -500..500 before storing it; for example 720 is stored as 500.
        /// </summary>
        public void SetAoutOffset(int aoutCh, int newOffset_cV)
        {
            if (newOffset_cV > 500)
                newOffset_cV = 500;
            else if (newOffset_cV < -500)
                newOffset_cV = -500;
            stkConfigWorkingCopy.aoutOffset_cV[aoutCh] = newOffset_cV;
        }
        public int GetAoutOffset(int channel)
        {
            return stkConfigWorkingCopy.aoutOffset_cV[channel];
        }
        public void SetAoutType(int aoutCh, AoutTypes type)
        {
            stkConfigWorkingCopy.aoutType[aoutCh] = type;
        }
        public AoutTypes GetAoutType(int channel)
        {
            return stkConfigWorkingCopy.aoutType[channel];
        }

        /// <summary>
        /// Sends only when open; if stkConfigOrg reports failure, the device configuration is read
        /// back so both copies match the device again.
        /// </summary>
        public void SendChangedProperties()
        {
            if (!IsOpen)
                return;

            bool isOK = stkConfigOrg.SendChangedProperties(stkConfigWorkingCopy, this);
            if (isOK == false)                
            {
                RefreshProperties();                               
            }
            
        }

        /// <summary>
        /// Reads the device into stkConfigOrg, then copies it into the working copy, discarding
        /// unsent edits. On an exception the copy still happens before rethrowing.
        /// </summary>
        public void RefreshProperties()
        {
            if (!IsOpen)
                return;
			try
            {
                stkConfigOrg.RefreshProperties(this);
            }
            catch (Exception ex)
            {
                stkConfigWorkingCopy.CopyFrom(stkConfigOrg);
                throw ex;
            }
            stkConfigWorkingCopy.CopyFrom(stkConfigOrg);             
        }

        #endregion

        /// <summary>
        /// Re-reads the configuration afterwards even if the reset failed, so the working copy
        /// shows what the device now holds.
        /// </summary>
        public void ResetToDefaults()
        {
            if (!IsOpen)
                return;
            IRequestResponse resp = this.Command("wapp.defaults", true);
            if (resp.ResultCode == CMDResultCodes.OK)
                MsgLog.PostMessage(EnumMessageType.Message, "SPIToolkit was reset to default configuration.", "");
            else
                MsgLog.PostMessage(EnumMessageType.Error, "Loading default configuration failed. Response:" 
                    + resp.ResultCode.ToString(), "");
            RefreshProperties();
        }

        /// <summary>
        /// Only sends the command and logs the result; it does not refresh the properties.
        /// </summary>
        public void FlashProperties()
        {
            if (!IsOpen)
                return;

            IRequestResponse resp = this.Command("wapp.flash", true);
            if (resp.ResultCode == CMDResultCodes.OK)
                MsgLog.PostMessage(EnumMessageType.Message, "Flashing successfull.", "");
            else
                MsgLog.PostMessage(EnumMessageType.Error, "Flashing failed. Response:"
                    + resp.ResultCode.ToString(), ""); 
        }
    }
}
