/*
 * Exposes one SPIToolkit device's state, statistics, recorder configuration and four analog output
 * channels as properties. The Category, Description, Browsable and TypeConverter attributes are
 * what a property grid uses to group, label, hide and convert them. The constructor resolves the
 * device once by serial number through STKDeviceFactory. Every property except DeviceState and
 * DeviceSNR then reads or writes that device handle directly. Analog output channel N maps to
 * device index N-1, and offsets are shown as volt strings but stored on the device as integer
 * hundredths of a volt.
 */
using System;

using System.ComponentModel;

using FenreVan.MessageLog;

using FenreVan.SPIToolkit;

namespace FenreVan.Controls.ProjectTree {
public class DeviceTreeNodeProperties
{
	// the device to work with
	private string deviceSNR;
	/// <summary>
	/// Device handle fetched once in the constructor and reused by every forwarding property, so
	/// each get or set reaches the device at that moment.
	/// </summary>
	private ISTKDevice dev;

	public DeviceTreeNodeProperties(string deviceSNR)
	{
		this.deviceSNR = deviceSNR;
		// The serial number is kept as well because DeviceState is looked up through the factory
		// by serial number rather than through this handle.
		dev = STKDeviceFactory.GetDevice(deviceSNR);
	}

	[Category("SPIToolkit")]
	public DeviceState DeviceState {
		// Queried from the factory on every read, so the shown state follows the device as it
		// changes.
		get { return STKDeviceFactory.GetDeviceState(deviceSNR); }
	}

	[Category("SPIToolkit")]
	public string DeviceType {
		get { return dev.DeviceType; }
	}

	[Category("SPIToolkit")]
	public string DeviceSNR {
		get { return deviceSNR; }
	}

	[Category("SPIToolkit")]
	public string SWVersion {
		get { return dev.SWVersion; }
	}

	[Category("Statistic")]
	public uint StreamErrorCount {
		get { return dev.StreamErrorCount; }
	}
	[Category("Statistic")]
	public ulong SampleCount {
		get { return dev.SampleCount; }
	}
	[Category("Statistic")]
	[Description("Received Bytes per Second.")]
	public double ByteRate_Hz {
		get { return dev.ByteRate_Hz; }
	}
	[Category("Statistic")]
	[Description("Sampling Period in s.")]
	public double SamplingPeriod_s {
		get { return dev.SamplingPeriod_s; }
	}

	[Category("Configuration")]
	[Description("Select one connector as recorder main input.\nUDSI: Record data over the 8Pin RJ-45 connector.\nMLXI: Record data over the 14Pin MLXI connecotr \n")]
	public RecorderMainInputs RecorderMainInput {
		get { return dev.RecorderMainInput; }
		// Only this setter catches exceptions: a rejected value is posted to MsgLog, and the
		// device keeps whatever value it holds. Every other setter here lets exceptions reach the
		// caller.
		set { try { dev.RecorderMainInput = value; }
			  catch (Exception e) { MsgLog.PostException(e.Message, e, ""); } }
	}

	[Category("Configuration")]
	[Description("Select the physical signal type that is received on the main input.\nSPI: Unidirectional SPI signal; 3 input pins are used.\nUART: Unidirectional SPI signal; 1 input pin is used. \nHall: Unidirectional hall signals; 3 input pins are used. \n")]
	[Browsable(false)]
	public RecorderModes RecorderMode {
		get { return dev.RecorderMode; }
		set { dev.RecorderMode = value; }
	}

	[Category("Configuration")]
	[Description("Select the protocol used in the SPI frames.\nSPI_BLOCK_FRAME: One bit is used as toggle bit to define block start or end.Supports old formats: SingleData or MultiVariableBlockData.\nSampleformat: (15 data bits, 1 toggle bit)\nSPI_SINGLE_FRAME:This mode is used to transmit arrays with one type of data or a single variable.\nSampleFormat: (16 data bits) \nSPI_BLOCKBEMF: backward compatible to SREC protocol 2.3. One frame contains:\nbemf data (10bit) -> TSPI0\nmotorstate (3bit) -> TSPI1\nsample valid flag (1bit) -> TSPI2\nSampleFormat: (15 data bits, 1 toggle bit) and header frame. \n")]
	public SPIFrameProtocolModes SPIFrameProtocolMode {
		get { return dev.SPIFrameProtocolMode; }
		set { dev.SPIFrameProtocolMode = value; }
	}

	/// <summary>
	/// The grid converts this string through NumericAOutSourceConverter, the same converter the
	/// AoutN_Source properties use.
	/// </summary>
	[TypeConverter(typeof(NumericAOutSourceConverter))]
	[Category("Configuration")]
	[Description("SPI Channel which starts the transfer of SPI Values to the DACs. Only used in mode SPI_BLOCK_FRAME.")]
	public string SPITransferChannel {
		get { return dev.SPITransferChannel; }
		set { dev.SPITransferChannel = value; }
	}

	[Category("Analog output")]
	[Description("Scaling factor for analog output channel.")]
	public AoutScales Aout1_Scale {
		// Index 0 is analog output 1; channels 2 to 4 use indices 1 to 3.
		get { return dev.GetAoutScale(0); }
		set { dev.SetAoutScale(0, value); }
	}
	[Category("Analog output")]
	[Description("Offset for analog output channel.")]
	[TypeConverter(typeof(NumericAOutOffsetConverter))]
	public string Aout1_Offset {
		// The device holds the offset in hundredths of a volt, so 250 becomes 2.5 and is shown as
		// "2.5V". Formatting uses the current culture.
		get { int AoutOffset = dev.GetAoutOffset(0);
			  return ((double)AoutOffset / 100).ToString()+"V"; }
		// Trailing 'V' characters are stripped and the rest is parsed as a decimal in the current
		// culture, so "1.25V" gives 1.25 and then 125. Text without a number throws
		// FormatException.
		set { decimal val = Convert.ToDecimal(value.TrimEnd("V".ToCharArray()));
			  // Convert.ToInt32 rounds to the nearest integer, with ties going to the even value.
			  // A result outside the int range throws OverflowException.
			  int AoutOffset = Convert.ToInt32(100 * val);
			  dev.SetAoutOffset(0, AoutOffset); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutSourceConverter))]
	[Description("Source channel for analog output channel.")]
	public string Aout1_Source {
		get { return dev.GetAoutSourceChannel(0); }
		set { dev.SetAoutSourceChannel(0, value); }
	}
	[Category("Analog output")]
	[Description("Data type of the SPI sample that is output on the analog channel.")]
	public AoutTypes Aout1_Type {
		get { return dev.GetAoutType(0); }
		set { dev.SetAoutType(0, value); }
	}

	[Category("Analog output")]
	[Description("Scaling factor for analog output channel.")]
	public AoutScales Aout2_Scale {
		get { return dev.GetAoutScale(1); }
		set { dev.SetAoutScale(1, value); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutOffsetConverter))]
	[Description("Offset for analog output channel.")]
	public string Aout2_Offset {
		get { int AoutOffset = dev.GetAoutOffset(1);
			  return ((double)AoutOffset / 100).ToString()+"V"; }
		// This channel parses as double, so 100*val can be inexact: "0.29V" gives
		// 28.999999999999996, which Convert.ToInt32 rounds to 29.
		set { double val = Convert.ToDouble(value.TrimEnd("V".ToCharArray()));
			  dev.SetAoutOffset(1, Convert.ToInt32(100*val)); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutSourceConverter))]
	[Description("Source channel for analog output signal channel.")]
	public string Aout2_Source {
		get { return dev.GetAoutSourceChannel(1); }
		set { dev.SetAoutSourceChannel(1, value); }
	}
	[Category("Analog output")]
	[Description("Data type of the SPI sample that is output on the analog channel.")]
	public AoutTypes Aout2_Type {
		get { return dev.GetAoutType(1); }
		set { dev.SetAoutType(1, value); }
	}

	[Category("Analog output")]
	[Description("Scaling factor for analog output signal channel.")]
	public AoutScales Aout3_Scale {
		// Same pattern as channel 1 with device index 2.
		get { return dev.GetAoutScale(2); }
		set { dev.SetAoutScale(2, value); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutOffsetConverter))]
	[Description("Offset for analog output signal channel.")]
	public string Aout3_Offset {
		get { int AoutOffset = dev.GetAoutOffset(2);
			  return ((double)AoutOffset / 100).ToString()+"V"; }
		// The same double parse and rounding as channel 2 applies; a missing or unparsable number
		// throws.
		set { double val = Convert.ToDouble(value.TrimEnd("V".ToCharArray()));
			  dev.SetAoutOffset(2, Convert.ToInt32(100*val)); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutSourceConverter))]
	[Description("Source channel for analog output signal channel.")]
	public string Aout3_Source {
		get { return dev.GetAoutSourceChannel(2); }
		set { dev.SetAoutSourceChannel(2, value); }
	}
	[Category("Analog output")]
	[Description("Data type of the SPI sample that is output on the analog channel.")]
	public AoutTypes Aout3_Type {
		get { return dev.GetAoutType(2); }
		set { dev.SetAoutType(2, value); }
	}

	[Category("Analog output")]
	[Description("Scaling factor for analog output signal channel.")]
	public AoutScales Aout4_Scale {
		get { return dev.GetAoutScale(3); }
		set { dev.SetAoutScale(3, value); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutOffsetConverter))]
	[Description("Offset for analog output signal channel.")]
	public string Aout4_Offset {
		get { int AoutOffset = dev.GetAoutOffset(3);
			  return ((double)AoutOffset / 100).ToString()+"V"; }
		// Channel 4 offset, index 3: "-1.5V" is stored as -150.
		set { double val = Convert.ToDouble(value.TrimEnd("V".ToCharArray()));
			  dev.SetAoutOffset(3, Convert.ToInt32(100*val)); }
	}
	[Category("Analog output")]
	[TypeConverter(typeof(NumericAOutSourceConverter))]
	[Description("Source channel for analog output signal channel.")]
	public string Aout4_Source {
		get { return dev.GetAoutSourceChannel(3); }
		set { dev.SetAoutSourceChannel(3, value); }
	}
	[Category("Analog output")]
	[Description("Data type of the SPI sample that is output on the analog channel.")]
	public AoutTypes Aout4_Type {
		// Index 3 is the last analog output handled here.
		get { return dev.GetAoutType(3); }
		set { dev.SetAoutType(3, value); }
	}
}
}
