/*
 * Holds the byte values of one special fan control mode register set, and maps chip model enum
 * values to display names, with a fixed fallback string for unlisted models.
 */
using Norrano.EnvironmentControl.Common;

namespace Norrano.EnvironmentControl.LowPinCount
{
    class SpecialFanControlModeExtraVectorRegister
    {
        public byte TemperatureLimitValueOfFanStart { get; set; }

        public byte Control { get; set; }

        public byte DeltaTemperature { get; set; }
    }

    class ChipName
    {
        /// <summary>
        /// Private constructor prevents instances, so GetName is only called statically.
        /// </summary>
        private ChipName() {}

        public static string GetName(ChipModels chip)
        {
            // This default is returned for ChipModels.Unknown and for any enum value without a
            // case.
            string chipName = "Unkown";

            switch (chip)
            {
                case ChipModels.IT8620E:
                    chipName = "ITE IT8620E";
                    break;
                case ChipModels.IT8728F:
                    chipName = "ITE IT8728F";
                    break;
                case ChipModels.IT8790F:
                    chipName = "ITE IT8790F";
                    break;
                case ChipModels.IT8791E:
                    chipName = "ITE IT8791E";
                    break;
                case ChipModels.IT8686E:
                    // One enum value covers both the E and AX variants in the display name.
                    chipName = "ITE IT8686E/AX";
                    break;
                case ChipModels.Unknown:
                default:
                    break;
            }
            return chipName;
        }
    }
}
