/*
 * Gives a string property a fixed drop-down list in a property grid. GetStandardValues appends
 * each index from 0 to SPI_CHANNELS - 1 to "TSPI", so 16 gives TSPI0 through TSPI15. Being
 * exclusive, no typed value outside that list is offered.
 */
using System.ComponentModel;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Offers the SPI channels TSPI0 to TSPI15 as the choices of a source channel.
    /// </summary>
    public class NumericAOutSourceConverter : StringConverter
    {
        public const int SPI_CHANNELS = 16;

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Rebuilt on every call. Changing SPI_CHANNELS to 8 would list TSPI0 to TSPI7.
            string[] list = new string[SPI_CHANNELS];
            for (int i = 0; i < SPI_CHANNELS; i++)
            {
                list[i] = "TSPI" + i;
            }
            return new StandardValuesCollection(list);
        }
    }
}
