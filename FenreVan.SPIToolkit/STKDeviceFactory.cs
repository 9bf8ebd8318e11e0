using System.Collections.Generic;
using System;
using FenreVan.FTDIUSBDriver;

namespace FenreVan.SPIToolkit {
    /// <summary>
    /// Creates and manages the STK devices attached via USB.
    /// </summary>
    public static class STKDeviceFactory {
        #region Members and interfaces
        /// <summary>
        /// STKDevice dictionary of available devices.
        /// </summary>
        private static Dictionary<string, ISTKDevice> deviceList = new Dictionary<string, ISTKDevice>();

        /// <summary>
        /// STKDevice Names dictionary of available devices. The SNR is the key.
        /// </summary>
        private static Dictionary<string, string> deviceListSnrType = new Dictionary<string, string>();

        /// <summary>
        /// Device info list
        /// </summary>
        private static FT_DEVICE_INFO_NODE[] ftdiDeviceList = null;

        /// <summary>
        /// Reference to FTDI class for library function calls
        /// </summary>
        private static IFTDI ftdiDeviceScanner = null;

        /// <summary>
        /// Number of SPI vectors (SPI channels) as known from STK.NetLibrary.dll
        /// </summary>
        private static int numberOfSPIVectors = 16;
        /// <summary>
        /// Number of SPI sample data array entries
        /// </summary>
        private static int sampleCapacity = 1200001;

        private static bool recordSampleData = false;
        private static ushort testDataCounter = 0;
        private static uint testDataTime = 0;

        /// <summary>
        /// Event raised when new STK device is detected
        /// </summary>
        public static event NewDeviceEvent NewDeviceDetected;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the STKDevice serial numbers of all available devices.
        /// </summary>
        /// <value>
        /// STKDevice serial numbers of all available devices.
        /// </value>
        public static IEnumerable<string> DeviceSNRs {
            get { return deviceList.Keys; }
        }

        /// <summary>
        /// Gets the number of devices.
        /// </summary>
        /// <value>
        /// The number of devices.
        /// </value>
        public static int DeviceNumber {
            get { return deviceList.Keys.Count; }
        }

        /// <summary>
        /// Gets or sets the FTDI device scanner.
        /// </summary>
        public static IFTDI FTDIDeviceScanner {
            get { return ftdiDeviceScanner; }
            set { ftdiDeviceScanner = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the ISTKDevice object representing the physical device specified by the serialnumber.
        /// If the serial number has not been queried before an devide object will be created.
        /// </summary>
        /// <param name="deviceSNR">The device serial number.</param>
        /// <returns>
        /// <see cref="ISTKDevice"/>
        /// </returns>
        public static ISTKDevice GetDevice(string deviceSNR) {
            // Unknown serial numbers are created on demand, so this never returns null; one that
            // no device scan has seen is made as an SPI Toolkit that is not plugged in.
            if (!deviceList.ContainsKey(deviceSNR)) {
                AddNewDevice(deviceSNR);
            }
            return deviceList[deviceSNR];
        }

        /// <summary>
        /// Gets the state of the device.
        /// </summary>
        /// <param name="deviceSNR">The device SNR.</param>
        /// <returns></returns>
        public static DeviceState GetDeviceState(string deviceSNR) {
            if (!deviceList.ContainsKey(deviceSNR)) {
                AddNewDevice(deviceSNR);
            }
            return deviceList[deviceSNR].DeviceState;
        }

        private static void AddNewDevice(string deviceSNR) {
            ISTKDevice newDev = MakeSTKDevice(deviceSNR);
            deviceList.Add(deviceSNR, newDev);
            (deviceList[deviceSNR] as STKDevice).DeviceState = DeviceState.Unplugged;
            if (NewDeviceDetected != null) NewDeviceDetected(deviceList[deviceSNR]);
        }

        /// <summary>
        /// Updates the list of all available devices.
        /// </summary>
        public static void UpdateDeviceList() {
            List<DeviceInfo> deviceInfoList;
            deviceInfoList = GetDeviceInfoList();
            foreach (DeviceInfo info in deviceInfoList) {
                // Devices already open by another process are marked InUse on first sight.
                if (!deviceList.ContainsKey(info.SerialNumber)) {
                    AddNewDevice(info.SerialNumber);
                    if (info.Opened) {
                        (deviceList[info.SerialNumber] as STKDevice).DeviceState = DeviceState.InUse;
                    }
                }
            }
            // Check if disappeared devices
            foreach (ISTKDevice device in deviceList.Values) {
                bool plugged = false;
                DeviceInfo info = new DeviceInfo();
                // If the serial number appears more than once in the scan, the last matching entry
                // decides the state.
                foreach (DeviceInfo i in deviceInfoList) {
                    if (i.SerialNumber == device.DeviceSNR) {
                        plugged = true;
                        info = i;
                    }
                }
                if (!plugged) {
                    (device as STKDevice).DeviceState = DeviceState.Unplugged;
                    if (device.IsOpen) {
                        device.Close();
                    }
                } else {
                    if (device.IsOpen) {
                        (device as STKDevice).DeviceState = DeviceState.Open;
                    } else {
                        // Not open by this process but reported open by the driver, so another
                        // process holds it.
                        if (info.Opened) {
                            (device as STKDevice).DeviceState = DeviceState.InUse;
                        } else {
                            (device as STKDevice).DeviceState = DeviceState.Closed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes all devices. 
        /// </summary>
        public static void CloseAll() {
            foreach (ISTKDevice device in deviceList.Values) {
                if (device.IsOpen) {
                    device.Close();
                }
            }
        }

        /// <summary>
        /// Frees the buffer memory.
        /// </summary>
        public static void FreeBufferMemory() {
            foreach (ISTKDevice device in deviceList.Values) {
                (device as STKDevice).STKBuffer.FreeBufferMemory();
            }
        }

        private static ISTKDevice MakeSTKDevice(string deviceSNR) {
            // A serial number never seen in a device scan is taken as an SPI Toolkit.
            string deviceType;
            if (!deviceListSnrType.TryGetValue(deviceSNR, out deviceType)) {
                deviceType = STKDevice.spiToolkitDeviceType;
            }
            STKDevice newDevice = new STKDevice(deviceSNR, deviceType);
            MultiVariableParser mvp = new MultiVariableParser(newDevice.STKBuffer);
            // The buffer is sized and its vectors set before the signals are built, because one
            // signal is made per buffer vector.
            ConfigureSampleBuffer(newDevice.STKBuffer);
            // The parser sample holds one value per SPI vector, matching the buffer's vector
            // count.
            mvp.Sample = MakeSample();

            newDevice.InputParser = mvp;
            ConfigureSignalsDictionary(newDevice);
            return newDevice;
        }

        private static void ConfigureSampleBuffer(SampleBuffer sampleBuffer) {
            sampleBuffer.ClearVectorList();
            sampleBuffer.SampleCapacity = sampleCapacity;
            sampleBuffer.VectorNumber = numberOfSPIVectors;
        }

        private static void ConfigureSignalsDictionary(STKDevice dev) {
            Dictionary<string, ISTKSignal> signals = dev.Signals;
            signals.Clear();
            for (int vecIdx = 0; vecIdx < dev.STKBuffer.VectorNumber; vecIdx++) {
                Signal newSignal = new Signal(vecIdx, dev.STKBuffer);
                // Signal IDs are "TSPI0" to "TSPI15" for the 16 vectors and are the keys callers
                // use to look them up.
                newSignal.SignalID = "TSPI" + vecIdx;
                newSignal.DeviceSNR = dev.DeviceSNR;
                signals.Add(newSignal.SignalID, newSignal);
            }
        }

        private static List<DeviceInfo> GetDeviceInfoList() {
            List<DeviceInfo> deviceInfoList = new List<DeviceInfo>();
            UInt32 devices = 0;
            if (ftdiDeviceScanner == null) {
                ftdiDeviceScanner = FTDIFactory.MakeFTDIDevice();
            }
            if (ftdiDeviceList == null) {
                // A fixed table of 256 nodes is allocated once and reused on every scan; the
                // driver fills only the first entries it reports.
                ftdiDeviceList = new FT_DEVICE_INFO_NODE[256];
                for (int i = 0; i < 256; i++) {
                    ftdiDeviceList[i] = new FT_DEVICE_INFO_NODE();
                }
            }
            devices = ftdiDeviceScanner.GetDeviceList(ftdiDeviceList);
            for (int i = 0; i < devices; i++) {
                FT_DEVICE_INFO_NODE info = ftdiDeviceList[i];
                // Every FTDI device seen is recorded with its description, but only the two
                // descriptions below are reported as devices of this toolkit.
                if (!deviceListSnrType.ContainsKey(info.SerialNumber)) {
                    deviceListSnrType.Add(info.SerialNumber, info.Description);
                }

                if ((info.Description == "DX-ST2104 SPI Toolkit")
                    || (info.Description == "SPIProbe USB B")) {
                    deviceInfoList.Add(
                        new DeviceInfo(info.SerialNumber, (info.Flags & 1u) == 1u));
                }
            }
            return deviceInfoList;
        }

        ///This method is used to inject data.
        ///Only for tests.
        public static void AddTestData() {
            Sample newSample = MakeSample();
            for (int i = 0; i < 100; i++) {
                // Every sample in the batch gets the same time stamp, one second past the test
                // counter before the loop.
                newSample.timeStamp.Time_s = testDataTime + 1000;

                foreach (STKValue value in newSample.values) {
                    // testDataCounter / 3 is integer division, so the value changes only every
                    // third sample; the result stays within 100 to 500 and fits a ushort.
                    value.Value_DU = Convert.ToUInt16(300 + 200 * Math.Sin(testDataCounter / 3));
                }
                foreach (STKDevice device in deviceList.Values) {
                    // The same Sample object is passed to every device and every iteration, so
                    // AddSample must copy its values.
                    device.STKBuffer.AddSample(newSample);
                }
                testDataCounter++;
                testDataTime++;
            }
        }

        private static Sample MakeSample() {
            Sample newSample = new Sample();
            newSample.AddValues(new STKValue(), numberOfSPIVectors);
            return newSample;
        }

        /// <summary>
        /// Starts the signal recording.
        /// </summary>
        public static void StartRecording() {
            foreach (STKDevice device in deviceList.Values) {
                // Pending parser data is discarded before recording starts, so the recording
                // begins with fresh samples.
                device.InputParser.EmptyBlockSampleBuffer();
                device.STKBuffer.RecordSampleData = true;
            }
            recordSampleData = true;
        }

        /// <summary>
        /// Stops the signal recording.
        /// </summary>
        public static void StopRecording() {
            foreach (STKDevice device in deviceList.Values) {
                device.STKBuffer.RecordSampleData = false;
            }
            recordSampleData = false;
        }

        /// <summary>
        /// Determines whether this instance recording.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance recording; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsRecording() { return recordSampleData; }

        /// <summary>
        /// Resets the signal buffers.
        /// </summary>
        public static void ResetSignalBuffers() {
            foreach (STKDevice device in deviceList.Values) {
                foreach (ISTKSignal signal in device.Signals.Values) {
                    signal.ReadWindow.ResetWindowAndBuffer();
                }
                // Resets the device buffer after its windows, which have already reset it once
                // through ResetWindowAndBuffer.
                device.STKBuffer.ResetBuffer();
            }
        }

        /// <summary>
        /// Makes the Dummy read window for axis if no signal is available.
        /// </summary>
        /// <returns></returns>
        public static IReadWindow MakeReadWindowDummy() {
            return new ReadWindowDummy();
        }
        #endregion
    }
}
