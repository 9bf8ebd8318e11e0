/*
 * Stores one measurement in DU as an unsigned 16-bit count, with a separate flag that marks it
 * missing, and implements the ISTKValue operations of copying, marking missing, cloning and
 * building arrays. A missing value reads through Value as Double.MaxValue, and any write to
 * Value_DU clears the flag.
 */
using System;

namespace FenreVan.SPIToolkit
{
    public class STKValue : ISTKValue, ICloneable
    {
        private ushort value_DU;                // Measurement value [DU]
        private bool missing;                   // true when measurement missing

        // Constructors

        public STKValue()
        { value_DU = 0; missing = true; }

        public STKValue(STKValue val)
        { value_DU = val.value_DU; missing = val.missing; }

        // Class properties

        public double Value
        { get { if (Missing) { return System.Double.MaxValue; } else return (double)value_DU; } }
        public ushort Value_DU
        { get { return value_DU; } set { value_DU = value; missing = false; } }
        /// <summary>
        /// The argument must be an STKValue; for any other ISTKValue the as-cast yields null and
        /// the field access then fails.
        /// </summary>
        public void Copy(ISTKValue val)
        { value_DU = (val as STKValue).value_DU; missing = (val as STKValue).missing; }
        public bool Missing
        { get { return missing; } }

        public void SetMissing()
        { missing = true; }

        public static ISTKValue[] MakeVectorFromType(int capacity) 
        { 
            STKValue[] value_vect = new STKValue[capacity];
            for (int i = 0; i < capacity; i++)
            {
                // Each slot gets its own missing instance, so the returned array holds no null
                // entries.
                value_vect[i] = new STKValue();
            }

            return value_vect;
        }

        public ISTKValue[] MakeVector(int capacity) { return MakeVectorFromType(capacity); }

        public ISTKValue MakeMissingValue() { return new STKValue(); }


        // ICloneable operations
        
        virtual public object Clone()
        {
            return new STKValue(this);
        }
    }
}
