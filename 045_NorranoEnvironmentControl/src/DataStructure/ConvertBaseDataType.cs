/*
 * Parses numbers written in en-US format, optionally followed by a unit after a space. Failure
 * never throws; it yields zero instead. The first overload returns only the number, and the second
 * also hands back the unit text. StringToken.Split separates the number part from the unit part.
 */
using Norrano.Utilities;
using System;
using System.Globalization;

namespace Norrano.EnvironmentControl.DataStructure
{
    static class ConvertBaseDataType
    {
        public static float ToSingle(string numberValue, bool bWithUnitText)
        {
            float fResult = 0.0F;
            string strDigit = string.Empty;
            string strValueUnit = string.Empty;
            float fValue = 0.0F;
            // NumberStyles.Number with en-US allows a dot decimal point and comma thousands
            // separators. So "1,234.5" parses as 1234.5 whatever the machine's culture, but
            // "1234,5" fails and yields 0.
            System.Globalization.NumberStyles eNumberStyle = NumberStyles.Number;
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            if (string.IsNullOrEmpty(numberValue))
            {
                return fResult;
            }

            if (bWithUnitText)
            {
                // Only the number part is parsed in this overload; the unit part is dropped.
                StringToken.Split(numberValue, " ", ref strDigit, ref strValueUnit);

                if (!float.TryParse(strDigit, eNumberStyle, cultureInfo, out fValue))
                {
                    return fResult;
                }
            }
            else
            {
                if (!float.TryParse(numberValue, eNumberStyle, cultureInfo, out fValue))
                {
                    return fResult;
                }
            }

            fResult = fValue;

            return fResult;
        }

        public static void ToSingle(string numberWithUnitText, out float resultValue, out string resultUnit)
        {
            string strDigit = string.Empty;
            string strValueUnit = string.Empty;
            float fValue = 0.0F;
            System.Globalization.NumberStyles eNumberStyle = NumberStyles.Number;
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            resultValue = 0.0F;
            resultUnit = string.Empty;

            if (string.IsNullOrEmpty(numberWithUnitText))
            {
                return;
            }

            StringToken.Split(numberWithUnitText, " ", ref strDigit, ref strValueUnit);

            // The unit is set before the number is parsed. A caller can therefore receive a unit
            // together with a value of 0 when the number part fails to parse.
            if (strValueUnit.Length != 0)
            {
                resultUnit = strValueUnit;
            }

            if (!float.TryParse(strDigit, eNumberStyle, cultureInfo, out fValue))
            {
                return;
            }

            resultValue = fValue;
        }


    }
}
