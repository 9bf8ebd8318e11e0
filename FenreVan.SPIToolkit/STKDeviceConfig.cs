using System.Collections.Generic;

namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// The device's settings. Each one is read with the command "name" and written with
    /// "name=value"; the response carries its value (the offset as a signed 16-bit value). "ver"
    /// reads the firmware version, high byte major, low byte minor.
    /// </summary>
    internal class STKDeviceConfig
    {
        #region Members
        private const int AOUT_NUMBER = 4;
        /// <summary>
        /// The commands of the settings, in the order of ToValues.
        /// </summary>
        private static readonly string[] settingCommands = MakeSettingCommands();

        public string SWVersion = "";
        public RecorderMainInputs recorderMainInput;
        public RecorderModes recorderMode;
        public SPIFrameProtocolModes spiFrameProtocolMode;
        public int spiTransferChannel;
        public int[] tspiChMap = new int[AOUT_NUMBER];
        public AoutScales[] aoutScale = new AoutScales[AOUT_NUMBER];
        public int[] aoutOffset_cV = new int[AOUT_NUMBER];
        public AoutTypes[] aoutType = new AoutTypes[AOUT_NUMBER];
        #endregion

        private static string[] MakeSettingCommands()
        {
            List<string> commands = new List<string> { "in", "mode", "prot", "tch" };
            for (int ch = 0; ch < AOUT_NUMBER; ch++)
            {
                commands.AddRange(new string[] { "a" + ch + "src", "a" + ch + "scl", "a" + ch + "ofs", "a" + ch + "typ" });
            }
            return commands.ToArray();
        }

        private int[] ToValues()
        {
            List<int> values = new List<int> { (int)recorderMainInput, (int)recorderMode, (int)spiFrameProtocolMode, spiTransferChannel };
            for (int ch = 0; ch < AOUT_NUMBER; ch++)
            {
                values.AddRange(new int[] { tspiChMap[ch], (int)aoutScale[ch], aoutOffset_cV[ch], (int)aoutType[ch] });
            }
            return values.ToArray();
        }

        private void FromValues(int[] values)
        {
            recorderMainInput = (RecorderMainInputs)values[0];
            recorderMode = (RecorderModes)values[1];
            spiFrameProtocolMode = (SPIFrameProtocolModes)values[2];
            spiTransferChannel = values[3];
            for (int ch = 0; ch < AOUT_NUMBER; ch++)
            {
                tspiChMap[ch] = values[4 + 4 * ch];
                aoutScale[ch] = (AoutScales)values[5 + 4 * ch];
                aoutOffset_cV[ch] = values[6 + 4 * ch];
                aoutType[ch] = (AoutTypes)values[7 + 4 * ch];
            }
        }

        public void CopyFrom(STKDeviceConfig config)
        {
            SWVersion = config.SWVersion;
            FromValues(config.ToValues());
        }

        /// <summary>
        /// Reads every setting from the device; throws STKException when the device refuses one.
        /// </summary>
        public void RefreshProperties(STKDevice device)
        {
            ushort version = Read(device, "ver");
            int[] values = new int[settingCommands.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (short)Read(device, settingCommands[i]);
            }
            SWVersion = (version >> 8) + "." + (version & 0xFF);
            FromValues(values);
        }

        private static ushort Read(STKDevice device, string cmd)
        {
            IRequestResponse resp = device.Command(cmd, true);
            if (resp.ResultCode != CMDResultCodes.OK)
                throw new STKException("Reading " + cmd + " failed. Response:" + resp.ResultCode.ToString());
            return resp.Value;
        }

        /// <summary>
        /// Sends the settings in which workingCopy differs from this copy and takes each one the
        /// device answered OK. Returns false if the device refused one.
        /// </summary>
        public bool SendChangedProperties(STKDeviceConfig workingCopy, STKDevice device)
        {
            bool isOK = true;
            int[] values = ToValues();
            int[] changed = workingCopy.ToValues();
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == changed[i])
                    continue;
                if (device.Command(settingCommands[i] + "=" + changed[i], true).ResultCode == CMDResultCodes.OK)
                    values[i] = changed[i];
                else
                    isOK = false;
            }
            FromValues(values);
            return isOK;
        }
    }
}
