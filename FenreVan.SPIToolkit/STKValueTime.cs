/*
 * Stores one time in seconds and implements the same ISTKValue operations as the DU value, but
 * with no flag: Double.MaxValue itself marks the value missing.
 */
using System;

namespace FenreVan.SPIToolkit
{
    public class STKValueTime : ISTKValue, ICloneable
    { private double time_s;

        /// <summary>
        /// New instances therefore start missing.
        /// </summary>
        public STKValueTime() { time_s = System.Double.MaxValue; }

        public STKValueTime(STKValueTime val)
        {
            time_s = val.time_s;
        }

        /// <summary>
        /// Each write sets whether the value is missing: storing Double.MaxValue makes it missing,
        /// and any other number makes it present.
        /// </summary>
        public double Time_s
        { get { return time_s; } set { time_s = value; } }
        public double Value { get { return time_s; } }
        public bool Missing { get { return (time_s == System.Double.MaxValue); } }

        public void SetMissing() { time_s = System.Double.MaxValue; }

        /// <summary>
        /// Only STKValueTime arguments work here; the as-cast returns null for other types.
        /// </summary>
        public void Copy(ISTKValue val)
        { time_s = (val as STKValueTime).time_s; }

        public static ISTKValue[] MakeVectorFromType(int capacity)
        {
            STKValueTime[] value_vect = new STKValueTime[capacity];
            for (int i = 0; i < capacity; i++)
            {
                value_vect[i] = new STKValueTime();
            }

            return value_vect;
        }

        public ISTKValue[] MakeVector(int capacity) { return MakeVectorFromType(capacity); }

        public ISTKValue MakeMissingValue() { return new STKValueTime(); }

        public object Clone()
        {
            return new STKValueTime(this);
        }
    }
}
