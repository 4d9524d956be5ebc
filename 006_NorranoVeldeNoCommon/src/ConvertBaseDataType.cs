/*
 * Parses numbers written in en-US form, optionally followed by a space and a unit, into floats.
 * Both methods use StringToken.Split to cut the number from the unit. Any null, empty or
 * unparsable number comes back as 0 instead of throwing. NumberStyles.Number allows a sign, a
 * decimal point and thousands separators, so "1,234.5" parses as 1234.5.
 */
using System;
using System.Globalization;

namespace Norrano.VeldeNo.Common
{
    public static class ConvertBaseDataType
    {
        /// <summary>
        /// With bWithUnitText only the text before the separating space is parsed, so "1.5 V" gives
        /// 1.5. Without it, a trailing unit makes the parse fail and 0 is returned.
        /// </summary>
        public static float ToSingle(string numberValue, bool bWithUnitText)
        {
            float value = 0;
            string strValue = string.Empty;
            string strUnit = string.Empty;
            float normalV = 0;
            System.Globalization.NumberStyles _style;
            _style = NumberStyles.Number;
            System.Globalization.CultureInfo _culture;
            _culture = CultureInfo.CreateSpecificCulture("en-US");
            if (string.IsNullOrEmpty(numberValue))
                return value;

            if (bWithUnitText)
            {
                StringToken.Split(numberValue, " ", ref strValue, ref strUnit);
                if (!float.TryParse(strValue, _style, _culture, out normalV))
                    return value;
            }
            else
            {
                if (!float.TryParse(numberValue, _style, _culture, out normalV))
                    return value;
            }

            value = normalV;
            return value;
        }
        /// <summary>
        /// Both outputs are reset first, so early returns leave 0 and an empty unit.
        /// </summary>
        public static void ToSingle(string numberWithUnitText, out float resultValue, out string resultUnit)
        {
            string strValue = string.Empty;
            string strUnit = string.Empty;

            float normalV = 0;
            System.Globalization.NumberStyles _style;
            _style = NumberStyles.Number;
            System.Globalization.CultureInfo _culture;
            _culture = CultureInfo.CreateSpecificCulture("en-US");

            resultValue = 0;
            resultUnit = string.Empty;

            if (string.IsNullOrEmpty(numberWithUnitText))
                return;

            StringToken.Split(numberWithUnitText, " ", ref strValue, ref strUnit);
            // The unit is kept even when the number then fails to parse, so "abc V" gives 0 and
            // "V". A text with more than one space yields no unit, because Split keeps a second
            // part only when there are exactly two.
            if (strUnit.Length != 0)
                resultUnit = strUnit;

            if (!float.TryParse(strValue, _style, _culture, out normalV))
                return;

            resultValue = normalV;
        }
    }
}
