using System;

namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    /// <summary>
    /// Convert voltage string to VoltageSwitchModes
    /// </summary>
    public static class VoltageSwitchModeConverter
    {
        #region Constants

        /// <summary>
        /// Voltage value unit
        /// </summary>
        public const string TXT_VOLTAGE_UNIT = "V";

        /// <summary>
        /// Voltage mode STATIC
        /// </summary>
        public const string TXT_VOLTAGE_MODE_STATIC = "Static";

        /// <summary>
        /// Voltage mode DYNAMIC
        /// </summary>
        public const string TXT_VOLTAGE_MODE_DYNAMIC = "Auto";

        /// <summary>
        /// Voltage mode DYNAMIC OFFSET
        /// </summary>
        public const string TXT_VOLTAGE_MODE_DYNAMIC_OFFSET = "Dynamic Offset";

        #endregion

        /// <summary>
        /// Get swtich mode by string
        /// </summary>
        /// <param name="sourceText">Switch mode raw text</param>
        /// <param name="destinationMode">Destination VoltageSwitchModes</param>
        public static void GetSwitchMode(string sourceText, out VoltageSwitchModes destinationMode)
        {
            // Unknown is returned only for null, empty or whitespace text.
            destinationMode = VoltageSwitchModes.Unknown;

            if (string.IsNullOrEmpty(sourceText) || string.IsNullOrWhiteSpace(sourceText))
            {
                return;
            }

            // Comparisons ignore case and use the invariant culture, so "auto" and "AUTO" both
            // match.
            if (string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageSwitchModes.Auto;
                return;
            }

            if (string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC_OFFSET, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageSwitchModes.DynamicOffset;
                return;
            }

            if (string.Compare(sourceText, TXT_VOLTAGE_MODE_STATIC, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageSwitchModes.Static;
                return;
            }

            // Default
            destinationMode = VoltageSwitchModes.Static;
        }
    }
}
