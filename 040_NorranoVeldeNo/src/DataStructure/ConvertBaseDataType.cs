/*
 * Parses numeric text, optionally followed by a unit after a space, into a float. Both overloads
 * parse with NumberStyles.Number and the en-US culture, so the decimal point is '.' and group
 * commas are accepted whatever the machine culture is. Both log each step through VeldeNo.Logger.
 */
using System;
using System.Globalization;
using Norrano.Utilities;

namespace Norrano.VeldeNo.DataStructure
{
    public static class ConvertBaseDataType
    {
        /// <summary>
        /// Returns 0 for null, empty or unparsable text, which callers cannot tell apart from a
        /// real 0.
        /// </summary>
        public static float ToSingle(string numberValue, bool bWithUnitText) 
        {
            const string METHOD = "ToSingle";

            float fResult = 0.0f;
            string conversionText = string.Empty;
            string unitText = string.Empty;


            float fValue = 0.0f;
            NumberStyles flags = NumberStyles.Number;
            // A new en-US culture is created on every call; for example "1,234.5" yields 1234.5
            // here regardless of the user's locale.
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
       
            if(string.IsNullOrEmpty(numberValue))
            {
                VeldeNo.Logger.Log("[{0}] Number is null or empty.", METHOD);
                return fResult;
            }

            if (bWithUnitText)
            {
                VeldeNo.Logger.Log("[{0}] Split is {1}.", METHOD, numberValue);
                // Only the text StringToken.Split writes into conversionText is parsed; unitText
                // is just logged.
                StringToken.Split(numberValue, " ", ref conversionText, ref unitText);
                VeldeNo.Logger.Log("[{0}] conversionText is {1}, unitText is {2}.", METHOD, conversionText, unitText);

                if (!float.TryParse(conversionText, flags, culture, out fValue))
                {
                    VeldeNo.Logger.Log("[{0}] Can't parse value.", METHOD, conversionText, unitText);
                    return fResult;
                }

            }
            else
            {
                // Without the flag the whole string must be a number, so "800 MHz" fails and
                // returns 0.
                if (!float.TryParse(numberValue, flags, culture, out fValue))
                {
                    VeldeNo.Logger.Log("[{0}] Can't parse value.", METHOD, conversionText, unitText);
                    return fResult;
                }
            }

            fResult = fValue;
            VeldeNo.Logger.Log("[{0}] Success, numberValue is {1}, Result is {2}.", METHOD, numberValue, fResult);
            return fResult;
        }

        /// <summary>
        /// Separate the parameter string by space(kind of number added with unit text).
        /// </summary>
        /// <param name="numberWithUnitText">The number added with unit text, ex. 800 MHz.</param>
        /// <param name="resultValue">The number separated with unit text, like 800.</param>
        /// <param name="resultUnit">The text of number unit, like MHz.</param>
        public static void ToSingle(string numberWithUnitText, out float resultValue,out string resultUnit) 
        {
            const string METHOD = "ToSingle";

            string conversionText = string.Empty;
            string unitText = string.Empty;
            float fValue = 0.0f;

            NumberStyles flags = NumberStyles.Number;
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // Outputs are reset first, so every early return leaves 0 and an empty unit.
            resultValue = 0.0f;
            resultUnit = string.Empty;
       
            if(string.IsNullOrEmpty(numberWithUnitText))
            {
                VeldeNo.Logger.Log("[{0}] Number is null or empty.", METHOD);
                return;
            }

            VeldeNo.Logger.Log("[{0}] Split is {1}.", METHOD, numberWithUnitText);
            StringToken.Split(numberWithUnitText, " ", ref conversionText, ref unitText);
            VeldeNo.Logger.Log("[{0}] conversionText is {1}, unitText is {2}.", METHOD, conversionText, unitText);
            // The unit is set before parsing, so a string whose number fails to parse still
            // reports its unit, with a value of 0.
            if (unitText.Length > 0)
            {
                resultUnit = unitText;
            }

            if (!float.TryParse(conversionText, flags, culture, out fValue))
            {
                VeldeNo.Logger.Log("[{0}] Can't parse value.", METHOD, conversionText, unitText);
                return;
            }

            resultValue = fValue;
            VeldeNo.Logger.Log("[{0}] Success, numberWithUnitText is {1}, resultValue is {2}, resultUnit is {3}.", METHOD, numberWithUnitText, resultValue, resultUnit);
            return;
        }


    }
}
