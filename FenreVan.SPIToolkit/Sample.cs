using System.Collections.Generic;

namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// One sample as the parser builds it: a time stamp and one value per SPI vector.
    /// </summary>
    internal class Sample
    {
        public STKValueTime timeStamp = new STKValueTime();
        public List<ISTKValue> values = new List<ISTKValue>();

        /// <summary>
        /// Adds number copies of value. The list capacity is set to the exact count, because
        /// the parser reads the capacity as the number of SPI vectors.
        /// </summary>
        public void AddValues(ISTKValue value, int number)
        {
            values.Capacity = values.Count + number;
            for (int i = 0; i < number; i++)
            {
                values.Add(value.Clone() as ISTKValue);
            }
        }

        public void SetAllValuesMissing()
        {
            foreach (ISTKValue value in values)
            {
                value.SetMissing();
            }
        }
    }
}
