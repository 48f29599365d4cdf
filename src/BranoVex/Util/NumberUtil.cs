/*
 * Formats chip counts: below 1000 as plain digits, below 100000 grouped in threes with the current
 * culture's separator, and from 100000 up grouped first by three and then by twos with commas, so
 * 1234567 becomes "12,34,567".
 */
using UnityEngine;

namespace BranoVex.Util
{
    public class NumberUtil
    {
        public NumberUtil() { }

        public static string FormatChips(long chips)
        {
            if (chips < 1000)
            {
                return chips.ToString();
            }

            if (chips < 100000)
            {
                return chips.ToString("#,0");
            }

			System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
			format.NumberGroupSizes = new int[]{3,2};
			format.NumberGroupSeparator = ",";
			format.NumberDecimalDigits = 0;
			return chips.ToString("N",format);
        }
    }
}
