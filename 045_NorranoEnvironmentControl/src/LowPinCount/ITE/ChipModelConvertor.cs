using System;
using System.Linq;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Defines ite chip model convert methods.
    /// </summary>
    internal class ChipModelConvertor
    {
        /// <summary>
        /// Prevents a default instance of the ChipModelConvertor class from being created.
        /// </summary>
        private ChipModelConvertor()
        {
        }

        /// <summary>
        /// Convert ite chip to string.
        /// </summary>
        /// <param name="chip">Descript an ITE chip type.</param>
        /// <returns>Chip type.</returns>
        public static string Get(ChipModels chip)
        {
            // Returned as-is for any chip without a case below, including Unknown and IT8628E.
            string sChipName = "Unkown";

            switch (chip)
            {
                case ChipModels.IT8620E:
                    sChipName = "ITE IT8620E";
                    break;

                case ChipModels.IT8728F:
                    sChipName = "ITE IT8728F";
                    break;

                case ChipModels.IT8790F:
                    sChipName = "ITE IT8790F";
                    break;

                case ChipModels.IT8791E:
                    sChipName = "ITE IT8791E";
                    break;

                case ChipModels.IT8686E:
                    sChipName = "ITE IT8686E/AX";
                    break;

                default:
                    break;
            }

            return sChipName;
        }

        /// <summary>
        /// Convert mainboard chip id to ite chip enum.
        /// </summary>
        /// <param name="targetChipID">Targeted chip id.</param>
        /// <returns>Ite chip type enumeration.</returns>
        public static ChipModels Get(UInt16 targetChipID)
        {
            // Stays Unknown when no enum member matches the id, so callers must handle Unknown
            // rather than expect a throw.
            ChipModels chipModel = ChipModels.Unknown;
            uint chipID = 0;

            // An id of zero never maps to a chip, even if some enum member has the value zero.
            if (0 == targetChipID)
            {
                return chipModel;
            }

            foreach (ChipModels chip in Enum.GetValues(typeof(ChipModels)))
            {
                // Each enum member's numeric value is its chip id, so matching is a plain numeric
                // compare.
                chipID = (ushort)chip;
                if (chipID == targetChipID)
                {
                    chipModel = chip;
                    break;
                }
            }

            return chipModel;
        }
    }
}
