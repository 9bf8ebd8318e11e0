/*
 * Derives a sub-signal from a parent signal's raw value. The user ticks any of bits 0 to 14, each
 * tick rebuilds bitMask, and GetYFromWindow packs the ticked bits of each raw sample into a small
 * integer before applying the inherited scale and offset. The bools in bits are the source of
 * truth and bitMask follows them through BuildBitMask, except during binary deserialization, where
 * the bools are rebuilt from the stored mask. Settings persist in two ways: as XML text written by
 * GetObjectData() and read back by SetObjectData, and through SerializationInfo for binary
 * formatting.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using FenreVan.SPIToolkit;
using FenreVan.Controls.RecorderChart;
using FenreVan.TraceChart;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Tree item for a sub-signal. Its value is built from the parent signal's raw value, using
    /// only the bits chosen in Bit00 to Bit14, then scaled. Serializable like TreeSignal, whose
    /// attribute it does not inherit.
    /// </summary>
    [Serializable]
    public class TreeSubSignal : TreeSignal
    {
        /// <summary>
        /// Carried through the XML subindex attribute and through binary serialization; nothing in
        /// this class uses it in a calculation.
        /// </summary>
        private int subIndex;
        /// <summary>
        /// Both constructors set this to "SubSignal", and SignalType exposes it.
        /// </summary>
        private string signalType;
        /// <summary>
        /// Index i selects bit i of the parent's raw value, so valid positions run from 0 to 14 and
        /// bit 15 and above are never used.
        /// </summary>
        bool[] bits = new bool[15];
        /// <summary>
        /// Bit i is set exactly when bits[i] is true, so the value stays within 0 to 0x7FFF.
        /// </summary>
        uint bitMask = 0;
       
        /// <summary>
        /// Sets fixed identifiers for a sub-signal created without a parent STK signal, with the
        /// display name equal to the signal id.
        /// </summary>
        public TreeSubSignal()
        {
            signalID = "DummySubSignal";
            deviceSNR = "DummyDevice";
            displayName = signalID;
            this.stkSignal = STKSignal;
            signalType = "SubSignal";
        }

        /// <summary>
        /// Copies the id and device serial from the given signal and shows the signal id as the
        /// display name.
        /// </summary>
        public TreeSubSignal(ISTKSignal stkSignal)
            : base(stkSignal)
        {
            this.stkSignal = stkSignal;
            signalID = stkSignal.SignalID;
            deviceSNR = stkSignal.DeviceSNR;
            displayName = stkSignal.SignalID;
            signalType = "SubSignal";
        }

        /// <summary>
        /// Each BitNN setter stores its flag and rebuilds bitMask at once, so the mask matches the
        /// flags after any single change. The attributes group all fifteen flags under one property
        /// grid category.
        /// </summary>
        [Category("SubSignal construction"), Browsable(true),
        Description("Defines the bit0 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit00
        {
            get
            {
                return bits[0];
            }
            set
            {
                bits[0] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit1 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit01
        {
            get
            {
                return bits[1];
            }
            set
            {
                bits[1] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit2 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit02
        {
            get
            {
                return bits[2];
            }
            set
            {
                bits[2] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit3 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit03
        {
            get
            {
                return bits[3];
            }
            set
            {
                bits[3] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit4 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit04
        {
            get
            {
                return bits[4];
            }
            set
            {
                bits[4] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit5 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit05
        {
            get
            {
                return bits[5];
            }
            set
            {
                bits[5] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit6 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit06
        {
            get
            {
                return bits[6];
            }
            set
            {
                bits[6] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit7 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit07
        {
            get
            {
                return bits[7];
            }
            set
            {
                bits[7] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
        Description("Defines the bit8 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit08
        {
            get
            {
                return bits[8];
            }
            set
            {
                bits[8] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit9 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit09
        {
            get
            {
                return bits[9];
            }
            set
            {
                bits[9] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit10 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit10
        {
            get
            {
                return bits[10];
            }
            set
            {
                bits[10] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit11 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit11
        {
            get
            {
                return bits[11];
            }
            set
            {
                bits[11] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit12 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit12
        {
            get
            {
                return bits[12];
            }
            set
            {
                bits[12] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit13 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit13
        {
            get
            {
                return bits[13];
            }
            set
            {
                bits[13] = value;
                BuildBitMask();
            }
        }

        [Category("SubSignal construction"), Browsable(true),
       Description("Defines the bit14 of the bitmask to generate a subsignal from the parent signal.")]
        public bool Bit14
        {
            get
            {
                return bits[14];
            }
            set
            {
                bits[14] = value;
                BuildBitMask();
            }
        }


        /// <summary>
        /// Walks from bit 14 down to bit 0, ORing in each set flag and shifting left after every
        /// step but the last, so bits[i] ends at position i. Example: with bits[0] and bits[2] set,
        /// i=2 gives 1, shifted to 2; i=1 shifts it to 4; i=0 ORs in 1 for 0b101 = 5.
        /// </summary>
        private void BuildBitMask()
        {
            bitMask = 0;
            for (int i = 14; i > -1; i--)
            {
                if (bits[i])
                {
                    bitMask |= 1;
                }
                // Skipping the shift at i == 0 keeps bit 0 in place; a shift there would move
                // every flag one position too high.
                if (i != 0)
                {
                    bitMask <<= 1;
                }
            }
        }
   

        /// <summary>
        /// Reads child elements whose id attribute is Bit0 to Bit14, written without leading zeros
        /// to match what AppendBitMask produces. Other ids fall through the switch, and the whole
        /// element is then handed to the base class. Each child must carry an id attribute.
        /// Convert.ToBoolean accepts the True and False text that bool.ToString writes.
        /// </summary>
        public override void SetObjectData(XmlNode signalNode)
        {
            foreach (XmlNode node in signalNode)
            {
                switch (node.Attributes["id"].InnerText.ToString())
                {
                    case "Bit0":
                        // Setting the flag through the property rather than through bits[]
                        // rebuilds bitMask as each flag arrives.
                        Bit00 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit1":
                        Bit01 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit2":
                        Bit02 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit3":
                        Bit03 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit4":
                        Bit04 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit5":
                        Bit05 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit6":
                        Bit06 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit7":
                        Bit07 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit8":
                        Bit08 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit9":
                        Bit09 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit10":
                        Bit10 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit11":
                        Bit11 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit12":
                        Bit12 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit13":
                        Bit13 = Convert.ToBoolean(node.InnerText); 
                        break;
                    case "Bit14":
                        Bit14 = Convert.ToBoolean(node.InnerText); 
                        break;
                }
            }
            // The base class reads the same element after all the bit flags have been applied.
            base.SetObjectData(signalNode);
        }

        /// <summary>
        /// Builds one SubSignalTreeNode element with id, type and subindex attributes, followed by
        /// the inherited property elements and the 15 bit flags.
        /// </summary>
        public override string GetObjectData()
        {
            StringBuilder strb = new StringBuilder();

            strb.AppendLine("<SubSignalTreeNode" + " id=\"" + SignalID + "\" type=\"" + 
                SignalType + "\" subindex=\"" + SubIndex.ToString() + "\">");

            AppendAllProperties(strb);
            // The flags come last and are written as True or False, the form SetObjectData
            // converts back.
            AppendBitMask(strb);

            strb.AppendLine("</SubSignalTreeNode>");

            return strb.ToString();
        }

        private void AppendBitMask(StringBuilder strb)
        {
            for (int i = 0; i < 15; i++)
            {
                strb.AppendLine("<property id=\"Bit" + i.ToString() + "\">" + bits[i].ToString() + "</property>");
            }
        }

        /// <summary>
        /// Settable from code only; the attributes keep it out of the property grid.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public int SubIndex
        {
            get
            {
                return this.subIndex;
            }
            set
            {
                this.subIndex = value;
            }
        }

        /// <summary>
        /// Reads the parent's sample at windowIndex, which must be an STKValue, and packs the
        /// selected bits of its raw value into the low end of the result. The selected bits keep
        /// their order, with the highest one on top. Example: bits 5 and 2 selected with raw 0x20
        /// gives 1 at bit 5, shifted to 2 at bit 2 (which is clear), so the result is 2 * scale +
        /// offset. With no bits selected the result is offset.
        /// </summary>
        public override double GetYFromWindow(int windowIndex)
        {
            // manipulate bits
            uint value = 0;
            // Starts at bit 14 and moves down one position per loop pass in step with i, so each
            // test checks the bit that bits[i] selects.
            uint bitPattern = 0x4000;
            bool firstValue = true;
            int i;

            STKValue stkValue = stkSignal.ReadWindow.GetY(windowIndex) as STKValue;
            uint rawValueU = stkValue.Value_DU;
            // Clears every unselected bit, including anything above bit 14.
            rawValueU &= this.bitMask;
            for (i = 14; i > -1; i--)
            {
                if (bits[i] == true)
                {
                    // Shifting before each selected bit after the first makes room for the new
                    // bit; the first selected bit lands at position 0 and moves up as later ones
                    // arrive.
                    if (firstValue == false)
                    {
                        value <<= 1;
                    }
                    firstValue = false;
                    if ((rawValueU & bitPattern) == bitPattern)
                        value |= 1;
                    
                }
                bitPattern >>= 1;
            }
            // scale and offset are inherited, and the packed integer becomes a double before
            // scaling.
            return value * scale + offset;

        }

        /// <summary>
        /// Shown read-only in the property grid, though code can still set it.
        /// </summary>
        [ReadOnly(true)]
        public override string SignalType
        {
            get
            {
                return signalType;
            }
            set
            {
                this.signalType = value;
            }
        }

        /// <summary>
        /// Binary deserialization restores bitMask and subIndex here, and the bits from the mask.
        /// The field names must match those written in GetObjectData(SerializationInfo,
        /// StreamingContext).
        /// </summary>
        protected TreeSubSignal(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The mask is written as a uint but fits in 15 bits, so it converts to the ushort read
            // here.
            bitMask = (ushort)info.GetValue("bitMask", typeof(ushort));
            subIndex = (int)info.GetValue("subIndex", typeof(int));
            // Bit i of the mask is bits[i], see BuildBitMask.
            for (int i = 0; i < bits.Length; i++)
                bits[i] = (bitMask & (1u << i)) != 0;
        }

        /// <summary>
        /// Only bitMask and subIndex are added after the base data. The flag array is not stored,
        /// since the protected constructor rebuilds it from the mask.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("bitMask", bitMask);
            info.AddValue("subIndex", subIndex);
        }

    }
}
