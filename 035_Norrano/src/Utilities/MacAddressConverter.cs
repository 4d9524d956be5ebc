/*
 * Converts colon-separated hex text to a number and back.
 */
using System;
using System.Text.RegularExpressions;

namespace Norrano.Utilities
{
    public static class MacAddressConverter
    {
        public static UInt64 ToNumber(string macAddress)
        {
            UInt64 ret = 0;
            var result = string.Empty;

            if (string.IsNullOrEmpty(macAddress))
            {
                // Null or empty text gives 0 rather than throwing.
                return ret;
            }

            // After the colons are removed the rest is parsed as base 16, so any other non-hex
            // character makes Convert throw.
            ret = Convert.ToUInt64(macAddress.Replace(":", ""), 16);
            return ret;
        }

        public static string ToStringFormat(UInt64 macAddress)
        {
            var result = string.Empty;

            // X12 pads to twelve uppercase hex digits, so 255 becomes "00:00:00:00:00:FF" after
            // the regex puts a colon between each pair.
            var retVal = macAddress.ToString("X12");

            string patternSG = @"(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})";
            string replacementSG = "$1:$2:$3:$4:$5:$6";

            return Regex.Replace(retVal, patternSG, replacementSG);
        }
    }
}
