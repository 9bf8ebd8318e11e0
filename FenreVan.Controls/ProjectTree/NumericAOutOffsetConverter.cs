/*
 * Offers a non-exclusive drop-down of 1001 offset strings, from "5V" down to "-5V" in 0.01 V
 * steps, so the editor also takes typed text.
 */
using System.ComponentModel;

namespace FenreVan.Controls.ProjectTree
{
    public class NumericAOutOffsetConverter : StringConverter
    {
        public const int MIN_CENTIVOLT = -500;
        public const int MAX_CENTIVOLT = 500;

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
		
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
            string[] list = new string[MAX_CENTIVOLT * 2 + 1];
			for ( int x = MIN_CENTIVOLT, y = MAX_CENTIVOLT; x <= MAX_CENTIVOLT; x++, y-- )
			{
                // y counts down as the index rises: x = -500 gives index 0 and "5V", x = -499
                // gives index 1 and "4.99V", and x = 500 gives index 1000 and "-5V".
                list[x - MIN_CENTIVOLT] = (y/100.0).ToString() + "V";
            }
            return new StandardValuesCollection( list );
		}
	}
}
