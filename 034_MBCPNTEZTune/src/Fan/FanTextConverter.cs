/*
 * Recognizes the "CPU" label in fan text. IsCPU needs the whole text to equal it, ignoring case,
 * while IsCPUByIndexOf accepts any text that starts with it.
 */
using System;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Fan (CPU/System) Text Converter
    /// </summary>
    internal static class FanTextConverter
    {
        public const string TXT_CPU = "CPU";

        public static bool IsCPU(string targetText)
        {
            // Case insensitive comparison
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
            return (String.Compare(targetText, TXT_CPU, culture, System.Globalization.CompareOptions.IgnoreCase) == 0);
        }

        public static bool IsCPUByIndexOf(string targetText)
        {
            // A later match such as "SysCPU" (index 3), or no match (-1), gives false.
            return (IndexOfCPU(targetText) == 0);
        }

        public static int IndexOfCPU(string targetText)
        {
            return targetText.IndexOf(TXT_CPU, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
