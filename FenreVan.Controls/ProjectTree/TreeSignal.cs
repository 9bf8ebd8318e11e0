/*
 * Represents one device signal as a tree item. It holds display settings (colour, width, symbol,
 * visibility), scaling settings (data type, scale, offset, phase, unit) and the signal ID and
 * device serial used to look up its live ISTKSignal through STKDeviceFactory. Sample reads pass
 * through that linked signal, either through its read window or its ring buffer, and window values
 * are decoded by data type and then scaled. Settings persist two ways: binary serialization
 * through ISerializable, and an XML fragment built by GetObjectData() and read back by
 * SetObjectData. Neither format stores the signal link; it is looked up again after
 * deserialization, in the SignalID and DeviceSNR setters, and in UpdateSTKSignalLink.
 */
using System;
using FenreVan.SPIToolkit;
using FenreVan.MessageLog;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Xml;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Serializable together with ISerializable means binary serialization uses GetObjectData and
    /// the protected constructor below, so the two must list the same keys.
    /// </summary>
    [Serializable]
    public class TreeSignal : ITreeSignal, INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// These fields are public and also wrapped by properties. Assigning a field directly skips
        /// the property logic: the DisplayName character replacement, the change events, and the
        /// new lookup of the signal link.
        /// </summary>
        public Color lineColor = Color.Red;
        public float width = 2;
        public bool lineVisible = true;
        public bool zeroLineVisible = false;
        public EnumSymbolType symbolType = EnumSymbolType.None;

        //Scaling
        public SignalDataTypes dataType = SignalDataTypes.UINT15;
        public double scale = 1;
        public double offset = 0;
        public double phase = 0;
        public string unit = "";
        public bool isInChart = false;
        public bool isInFileRecorder = false;

        /// <summary>
        /// The cached link used by every sample read and buffer property below; those members
        /// dereference it, so it must be set before they are called.
        /// </summary>
        public ISTKSignal stkSignal;
        public string signalID;
        public string deviceSNR;
        public string displayName;
        /// <summary>
        /// Both constructors set this to "Signal". GetObjectData() writes it as the type attribute
        /// of the XML element.
        /// </summary>
        string signalType;

        /// <summary>
        /// Uses placeholder IDs and looks up the link for them through the factory.
        /// </summary>
        public TreeSignal()
        {
            this.signalID = "DummySignal";
            this.deviceSNR = "DummyDevice";
            this.displayName = signalID;
            stkSignal = STKSignal;
            signalType = "Signal";
        }

        /// <summary>
        /// Keeps the given reference as the link and copies its IDs, so no factory lookup happens
        /// here.
        /// </summary>
        public TreeSignal(ISTKSignal stkSignal)
        {
            this.stkSignal = stkSignal;
            signalID = stkSignal.SignalID;
            deviceSNR = stkSignal.DeviceSNR;
            displayName = stkSignal.SignalID;
            signalType = "Signal";
        }

        /// <summary>
        /// ReadOnly only blocks editing in a property grid, not assignment from code. The setter
        /// looks up the link with the current deviceSNR, so when both ID and device change, the
        /// link matches only after the second of the two is set.
        /// </summary>
        [ReadOnly(true)]
         public string SignalID
        {
            set
            {
                signalID = value;
                stkSignal = STKSignal;
            }
            get
            {
                return signalID;
            }
        }

        [ReadOnly(true)]
        public virtual string SignalType
        {
           get
            {
            return signalType;
            }

           set
            {
                 signalType = value;
            }
        }

        [ReadOnly(true)]
        public string DeviceSNR
        {
            set
            {
                deviceSNR = value;
                stkSignal = STKSignal;
            }
            get
            {
                return deviceSNR;
            }
        }

        /// <summary>
        /// Looks up the link again for callers that need it refreshed without changing either ID.
        /// </summary>
        public void UpdateSTKSignalLink()
        {
            stkSignal = STKSignal;
        }


        //not serialized
        [Browsable(false)]
        public ISTKSignal STKSignal
        {
            get
            {
                // Each read queries the factory anew, so the result reflects whatever device and
                // signal are registered at that moment; the value is cached only when assigned to
                // stkSignal.
                return STKDeviceFactory.GetDevice(deviceSNR).GetSignal(signalID);
            }
        }

        [Category("Appearance")]
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                // Angle brackets and double quotes become spaces, so "a<b>" is stored as "a b ".
                displayName = displayName.Replace('<', ' ');
                displayName = displayName.Replace('>', ' ');
                displayName = displayName.Replace('\"', ' ');
                // Raised on every set, even when the sanitised name is unchanged.
                OnPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
            }
        }

        private void OnPropertyChanged(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, propertyChangedEventArgs);
        }

        [Category("Appearance")]
        [Description("Sets the line color.")]
        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                // no event 
                lineColor = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public bool IsInChart
        {
            get { return isInChart; }
            set { isInChart = value; }
        }


        [Browsable(false), ReadOnly(true)]
        public bool IsInFileRecorder
        {
            get { return isInFileRecorder; }
            set {
                    isInFileRecorder = value;
                }
        }


        [Description("Symbol used to mark measurement points.")]
        [Category("Appearance")]
        public EnumSymbolType SymbolType
        {
            set
            {
                EnumSymbolType oldSymbolType = symbolType;
                symbolType = value;
                // Unlike DisplayName, the event fires only when the value actually changes.
                if(oldSymbolType != value)
                     if(PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("SymbolType"));
            }
            get
            {
                return symbolType;
            }
        }

        [Description("The line can be hidden. Symbols stay visible. ")]
        [Category("Appearance")]
        public bool LineVisible
        {
            set
            {
                lineVisible = value;
            }
            get
            {
                return lineVisible;
            }
        }

        [Category("Appearance")]
        [Description("Defines the visibility of the zero line. ")]
        public bool ZeroLineVisible
        {
            set
            {
                zeroLineVisible = value;
            }
            get
            {
                return zeroLineVisible;
            }
        }

        // needed by/ for serialization
        [Category("Appearance")]
        [Description("Sets the width of the line.")]
        public string LineWidth
        {
            get
            {
                // Keeps at most two decimals, so a width of 2.345 reads as "2.35" and 2 reads as
                // "2". Because the XML writer uses this property, a saved width of 2.345 reloads
                // as 2.35.
                return String.Format("{0:0.##}",width);
            }
            set
            {
                // Parsed with the current culture, matching the culture String.Format uses in the
                // getter.
                width = System.Convert.ToSingle(value);
            }
        }

        [Browsable(false)]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        [Category("Data type")]
        [Description("Sets the data type for this signal.")]
        public SignalDataTypes DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }

        [Category("Scaling")]
        [Description(" Scale factor for transformation from input unit (digital unit) into physical units.")]
        public double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        [Category("Scaling")]
        [Description("Offset in physical units. Used for transformation from input unit into physical unit.")]
        public double Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        [Category("Scaling")]
        [Description("Shifts the signal in physical units along the time axis.")]
        public double Phase
        {
            get
            {
                return phase;
            }
            set
            {
                phase = value;
            }
        }

        [Category("Physical")]
        [Description("Defines the physical unit of this signal.")]
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }

 
        /// <summary>
        /// Both times come from the linked signal's read window, so the result is relative to the
        /// window start: a sample at 12.5 in a window starting at 10 gives 2.5.
        /// </summary>
        public double GetTimeFromWindow(int windowIndex)
        {
            return stkSignal.ReadWindow.GetTime(windowIndex).Value - ReadWindow.WindowStartTime().Value;
        }

        public virtual double GetYFromWindow(int windowIndex)
        {
            double value;
            STKValue stkValue = stkSignal.ReadWindow.GetY(windowIndex) as STKValue;

            // Double.MaxValue serves as the marker for a missing sample; callers must test for it
            // before plotting.
            if (stkValue.Missing) 
                return Double.MaxValue;

            uint data = stkValue.Value_DU;

            // Data types without a case below keep this raw, unmasked value.
            value = stkValue.Value_DU;

            switch (dataType)
            {
                case SignalDataTypes.UINT16:
                    {
                        value = data & 0xFFFF;
                    }
                    break;

                // currently used datatype
                case SignalDataTypes.UINT15:
                    {
                        // Keeps bits 14 to 0, so 0x8005 gives 5.
                        value = data & 0x7FFF;
                    }
                    break;

                case SignalDataTypes.INT16:
                    {
                        // The cast to short reinterprets the low 16 bits as two's complement:
                        // 0xFFFE gives -2.
                        value = (short)data;
                    }
                    break;

                case SignalDataTypes.INT15:
                    {
                        // Moving bit 14 into bit 15 and then doing an arithmetic shift right
                        // sign-extends a 15-bit value. For example, 0x7FFE becomes 0xFFFC, which
                        // as a short is -4, and shifting gives -2. Bit 15 of the input is shifted
                        // out, so 0x8001 gives 1.
                        data = data << 1;
                        int signedValue = (short)data;
                        signedValue = signedValue >> 1;
                        value = signedValue;
                    }
                    break;
            }

            // Maps digital units to physical units. With scale 0.01 and offset -5, a raw value of
            // 1234 gives 12.34 - 5 = 7.34. Phase is not applied here.
            value = value * scale + offset;
                
            return value;
        }

        public double GetTimeFromBuffer(int bufferIndex)
        {
                return  stkSignal.GetTime(bufferIndex).Value;
        }

        /// <summary>
        /// Returns the raw 15-bit value regardless of DataType, with no scale or offset applied. A
        /// missing sample gives Double.MaxValue, the same marker as GetYFromWindow.
        /// </summary>
        public double GetYFromBuffer(int bufferIndex)
        {
            STKValue stkValue = stkSignal.GetY(bufferIndex) as STKValue;

            if (stkValue.Missing)
                return Double.MaxValue;

            uint data = stkValue.Value_DU;
            
            // only interested in real value (bit 14 - 0)
            data = (data & 0x7FFF);
                
            return data;
        }

        [Browsable(false)]
        public int WriteIndex
        {
            // This and the next three properties pass straight through to the linked signal.
            get { return stkSignal.WriteIndex; }            
        }

        [Browsable(false)]
        public int BufferStartIndex
        {
            get { return stkSignal.BufferStartIndex; }
        }

        [Browsable(false)]
        public IReadWindow ReadWindow
        {
            get { return stkSignal.ReadWindow; }
        }

        /// <returns>Display name of the signal</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> holding the data. </param>
        /// <param name="context">The source of this serialization.</param>
        protected TreeSignal(SerializationInfo info, StreamingContext context)
        {
            // Keys and types here must match those written in GetObjectData; a missing key makes
            // GetValue throw.
            signalID = info.GetValue("signalID", typeof(string)) as string;
            deviceSNR = info.GetValue("deviceSNR", typeof(string)) as string;
            displayName = info.GetValue("displayName", typeof(string)) as string;
            
            lineColor = System.Drawing.Color.FromArgb((int) info.GetValue("lineColor",typeof(int)));
            // The "lineWidth" key holds the float width, not the formatted LineWidth string.
            width = (float)info.GetValue("lineWidth", typeof(float));
            lineVisible  = (bool)info.GetValue("lineVisible", typeof(bool));
            zeroLineVisible = (bool)info.GetValue("zeroLineVisible", typeof(bool));
            // symbolType and dataType are requested as int and then cast to their enums.
            symbolType = (EnumSymbolType)info.GetValue("symbolType", typeof(int));

            dataType = (SignalDataTypes)info.GetValue("dataType", typeof(int));
            scale = (double)info.GetValue("scale", typeof(double));
            offset = (double)info.GetValue("offset", typeof(double));
            phase = (double)info.GetValue("phase", typeof(double));
            unit =  (string)info.GetValue("unit",typeof(string));
            isInChart = (bool)info.GetValue("isInChart", typeof(bool));
            isInFileRecorder = (bool)info.GetValue("isInFileRecorder", typeof(bool));

            // The IDs are read first because the lookup depends on both of them.
            stkSignal = STKSignal;
        }


        /// <summary>
        /// Writes the same keys the protected constructor reads. The link to the live signal is
        /// left out.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The deserialization constructor does not read this value.
            info.AddValue("version", 1); 
            info.AddValue("signalID", signalID);
            info.AddValue("deviceSNR", deviceSNR);
            info.AddValue("displayName", displayName);
            info.AddValue("lineColor", lineColor.ToArgb());
            info.AddValue("lineWidth", width);
            info.AddValue("lineVisible", lineVisible);
            info.AddValue("zeroLineVisible", zeroLineVisible);
            info.AddValue("symbolType", symbolType);
            info.AddValue("dataType", dataType);
            info.AddValue("scale", scale);
            info.AddValue("offset", offset);
            info.AddValue("phase", phase);
            info.AddValue("unit",unit);
            info.AddValue("isInChart", isInChart);
            info.AddValue("isInFileRecorder", isInFileRecorder);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised only by the DisplayName and SymbolType setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        /// <summary>
        /// Walks the child nodes of a DeviceSignalTreeNode element and assigns each value through
        /// its property setter, so DisplayName is sanitised and events fire. Ids without a case,
        /// including SignalID and DeviceSNR, are ignored, so the link and IDs are left as they
        /// were. Numbers are parsed with the current culture.
        /// </summary>
        public virtual void SetObjectData(XmlNode signalNode)
        {
            foreach (XmlNode node in signalNode)
            {
                // Each child must carry an id attribute; otherwise indexing the attributes yields
                // null and the lookup throws.
                switch (node.Attributes["id"].InnerText.ToString())
                {
                    case "DisplayName":
                        DisplayName = node.InnerText.ToString();
                        break;
                    case "LineColor":
                        // AppendAllProperties writes Color.Name: a known colour's name, or the
                        // ARGB hex of any other colour, for example "ff0ac81e".
                        Color savedColor = System.Drawing.Color.FromName(node.InnerText.ToString());
                        LineColor = savedColor.IsKnownColor ? savedColor : System.Drawing.Color.FromArgb(System.Convert.ToInt32(node.InnerText, 16));
                        break;
                    case "LineVisible":
                        // Convert.ToBoolean accepts the "True" and "False" strings that
                        // bool.ToString writes.
                        LineVisible = System.Convert.ToBoolean(node.InnerText.ToString());
                        break;
                    case "IsInChart":
                        IsInChart = System.Convert.ToBoolean(node.InnerText.ToString());
                        break;
                    case "IsInFileRecorder":
                    IsInFileRecorder = System.Convert.ToBoolean(node.InnerText.ToString());
                    break;
                    case "ZeroLineVisible":
                        ZeroLineVisible = System.Convert.ToBoolean(node.InnerText.ToString());
                        break;
                    case "LineWidth":
                        LineWidth = node.InnerText.ToString();
                        break;
                    case "SymbolType":
                        // Enums are stored as their integer values, as written by
                        // AppendAllProperties, and are parsed back as Int16 before the cast.
                        this.SymbolType = (EnumSymbolType)System.Convert.ToInt16(node.InnerText);
                        break;
                    case "DataType":
                        this.DataType = (SignalDataTypes)System.Convert.ToInt16(node.InnerText);
                        break;
                    case "Scale":
                        Scale = System.Convert.ToDouble(node.InnerText);
                        break;
                    case "Offset":
                        Offset = System.Convert.ToDouble(node.InnerText);
                        break;
                    case "Phase":
                        Phase = System.Convert.ToDouble(node.InnerText);
                        break;
                    case "Unit":
                        Unit = System.Convert.ToString(node.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one DeviceSignalTreeNode element with the signal ID and type as attributes and
        /// one property child per setting. SetObjectData reads this same layout.
        /// </summary>
        public virtual string GetObjectData()
        {
            StringBuilder strb = new StringBuilder();

            strb.AppendLine(@"<DeviceSignalTreeNode id=""" + this.SignalID + "\" type=\"" + SignalType + "\">");
            AppendAllProperties(strb);
            strb.AppendLine("</DeviceSignalTreeNode>");

            return strb.ToString();
        }

        /// <summary>
        /// Public so a caller can place these property elements inside an element of its own. Each
        /// id written here has a matching case in SetObjectData, apart from SignalID and DeviceSNR.
        /// </summary>
        public void AppendAllProperties(StringBuilder strb)
        {
            AppendProperty(strb, "SignalID", this.SignalID);
            AppendProperty(strb, "DeviceSNR", this.DeviceSNR);
            AppendProperty(strb, "DisplayName", this.DisplayName);
            // Color.Name gives a known colour's name or, for any other colour, its ARGB hex; the
            // LineColor case in SetObjectData handles both forms.
            AppendProperty(strb, "LineColor", this.LineColor.Name.ToString());
            AppendProperty(strb, "LineVisible", this.LineVisible.ToString());
            AppendProperty(strb, "ZeroLineVisible", this.ZeroLineVisible.ToString());
            AppendProperty(strb, "LineWidth", this.LineWidth.ToString());
            AppendProperty(strb, "SymbolType", ((int)this.SymbolType).ToString());
            AppendProperty(strb, "DataType", ((int)this.DataType).ToString());
            // Doubles are formatted with the current culture, so a file reloads correctly under
            // the culture that wrote it.
            AppendProperty(strb, "Scale", this.Scale.ToString());
            AppendProperty(strb, "Offset", this.Offset.ToString());
            AppendProperty(strb, "Phase", this.Phase.ToString());
            AppendProperty(strb, "Unit", this.Unit.ToString());
            AppendProperty(strb, "IsInChart", this.IsInChart.ToString());
            AppendProperty(strb, "IsInFileRecorder", this.IsInFileRecorder.ToString());
        }

        /// <summary>
        /// Escaping keeps markup characters from breaking the fragment. For example, a unit of
        /// "A&amp;B" is written as "A&amp;amp;B", and InnerText turns it back into "A&amp;B" when
        /// the file is read.
        /// </summary>
        private void AppendProperty(StringBuilder strb, string propID, string value)
        {
            // The value is written as element text, XML escaped.
            strb.AppendLine("<property id=\"" + propID + "\">" + System.Security.SecurityElement.Escape(value) + "</property>");
        }

        /// <summary>
        /// Passes the linked signal's ring buffer limit through, for callers that walk buffer
        /// indices.
        /// </summary>
        [Browsable(false)]
        public int RingBufferMaxIndex
        {
            get { return stkSignal.RingBufferMaxIndex; }
        }
    }
}
