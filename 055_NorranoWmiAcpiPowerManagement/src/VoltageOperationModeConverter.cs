/*
 * Maps mode text to item types and operation modes, comparing case-insensitively in the invariant
 * culture and without trimming. GetItemType returns Auto for "Auto", Setting for "Static" or
 * "Dynamic Offset", and Unknown for anything else. GetOperationMode returns Unknown only for null
 * or blank text: "Auto" and "Dynamic Offset" get their own modes, and every other text, including
 * "Static", yields Static.
 */
namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    internal static class VoltageOperationModeConverter
    {
        /// <summary>
        /// 
        /// </summary>
        public const string TXT_VOLTAGE_UNIT = "V";

        /// <summary>
        /// 
        /// </summary>
        public const string TXT_VOLTAGE_MODE_STATIC = "Static";

        /// <summary>
        /// 
        /// </summary>
        public const string TXT_VOLTAGE_MODE_DYNAMIC = "Auto";

        /// <summary>
        /// 
        /// </summary>
        public const string TXT_VOLTAGE_MODE_DYNAMIC_OFFSET = "Dynamic Offset";

        /// <summary>
        /// 
        /// </summary>
        public static void GetItemType(string sourceText, out VoltageDeviceItemTypes destinationType)
        {
            destinationType = VoltageDeviceItemTypes.Unknown;

            if (string.IsNullOrEmpty(sourceText) || string.IsNullOrWhiteSpace(sourceText))
            {
                return;
            }

            // Unrecognized text, such as "Manual" or " Auto" with a leading space, leaves the type
            // Unknown.
            if (string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationType = VoltageDeviceItemTypes.Auto;
            }
            else if (string.Compare(sourceText, TXT_VOLTAGE_MODE_STATIC, true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
                string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC_OFFSET, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationType = VoltageDeviceItemTypes.Setting;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public static void GetOperationMode(string sourceText, out VoltageOperationModes destinationMode)
        {
            destinationMode = VoltageOperationModes.Unknown;

            if (string.IsNullOrEmpty(sourceText) || string.IsNullOrWhiteSpace(sourceText))
            {
                return;
            }

            if (string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageOperationModes.Auto;
            }
            else if (string.Compare(sourceText, TXT_VOLTAGE_MODE_DYNAMIC_OFFSET, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageOperationModes.DynamicOffset;
            }
            else if (string.Compare(sourceText, TXT_VOLTAGE_MODE_STATIC, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                destinationMode = VoltageOperationModes.Static;
            }
            else
            {
                // Unlike GetItemType, this method does not reject unknown text: "Manual" or "
                // Auto" both give Static, so the result alone does not show whether the text was
                // recognized.
                destinationMode = VoltageOperationModes.Static;
            }
        }
    }
}
