/*
 * Decides whether a hardware function is available on a motherboard identified by its group
 * identifier. One IsSupport overload takes MotherboardGroupIdentification and one takes the
 * aliased AmdMotherboardGroupIdentification, and the argument's type picks the overload.
 * DecibelMeter is the only function with a table, so any other HardwareFunctions value returns
 * false. Each IsSupport forwards to a private CheckDecibelMeterSupport overload whose switch lists
 * the supported identifiers, and any identifier not listed falls to default and returns false.
 * Enabling a board means adding a case to the switch for the matching enum, and enabling another
 * function needs a new branch in both IsSupport methods.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using AmdMotherboardGroupIdentification = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Group id support function check。
	/// This class is exclusive to specific function。
    /// </summary>
    public static class GroupNumberFunctionCheck
    {
        /// <summary>
        /// 檢查特定硬體功能是否支援。
        /// </summary>
        public static bool IsSupport(HardwareFunctions targetHardwareFunction, MotherboardGroupIdentification targetGroupID)
        {
            // Starts false so that only the DecibelMeter branch can report support.
            bool isSupported = false;

            // DecibelMeter is routed to its allowlist and returns at once; nothing else is
            // checked.
            if (targetHardwareFunction == HardwareFunctions.DecibelMeter)
            {
                isSupported = CheckDecibelMeterSupport(targetGroupID);
                return isSupported;
            }

            // Every other function reaches this fall-through, so it is reported unsupported for
            // every group identifier.
            isSupported = false;
            return isSupported;
        }

        /// <summary>
        /// 檢查噪音量測功能是否支援。
        /// </summary>
        static bool CheckDecibelMeterSupport(MotherboardGroupIdentification targetGroupID)
        {
            bool isSupported = false;
            // A board is supported only if its identifier appears in this switch; the 36 cases
            // share one body, and their order has no effect.
            switch (targetGroupID)
            {
                // Cases match whole enum members of this type only: a name such as MGID_5108090A
                // that also exists in the AMD enum is a different value, checked in the other
                // overload.
                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                case MotherboardGroupIdentification.MGID_6108090A:
                case MotherboardGroupIdentification.MGID_7106090B:
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                case MotherboardGroupIdentification.MGID_730B090B:
                case MotherboardGroupIdentification.MGID_730C090B:
                case MotherboardGroupIdentification.MGID_800A0909:
                case MotherboardGroupIdentification.MGID_800A090A:
                case MotherboardGroupIdentification.MGID_8108090A:
                case MotherboardGroupIdentification.MGID_810A090A:
                case MotherboardGroupIdentification.MGID_9008090A:
                case MotherboardGroupIdentification.MGID_9008090B:
                case MotherboardGroupIdentification.MGID_900A0909:
                case MotherboardGroupIdentification.MGID_900A090A:
                case MotherboardGroupIdentification.MGID_9108090A:
                case MotherboardGroupIdentification.MGID_910A090A:
                case MotherboardGroupIdentification.MGID_A008090B:
                case MotherboardGroupIdentification.MGID_A009090B:
                case MotherboardGroupIdentification.MGID_A00A080B:
                case MotherboardGroupIdentification.MGID_A00A090B:
                case MotherboardGroupIdentification.MGID_A00B090B:
                case MotherboardGroupIdentification.MGID_A108090B:
                case MotherboardGroupIdentification.MGID_A10A090B:
                case MotherboardGroupIdentification.MGID_B008090B:
                case MotherboardGroupIdentification.MGID_B00A090B:
                case MotherboardGroupIdentification.MGID_B00B090B:
                case MotherboardGroupIdentification.MGID_B108090B:
                case MotherboardGroupIdentification.MGID_6208090B:
                case MotherboardGroupIdentification.MGID_6508090B:
                    isSupported = true;
                    break;
                // Any identifier not named in the switch lands here and is treated as lacking the
                // decibel meter.
                default:
                    isSupported = false;
                    break;
            }
            return isSupported;
        }

        /// <summary>
        /// 檢查特定硬體功能是否支援。
        /// </summary>
        public static bool IsSupport(HardwareFunctions targetHardwareFunction, AmdMotherboardGroupIdentification targetGroupID)
        {
            bool isSupported = false;

            // Mirrors the overload above for the AMD identifier type; the two tables are separate,
            // so a value listed in one enum says nothing about the other.
            if (targetHardwareFunction == HardwareFunctions.DecibelMeter)
            {
                isSupported = CheckDecibelMeterSupport(targetGroupID);
                return isSupported;
            }

            // Any function other than DecibelMeter is unsupported for AMD boards as well.
            isSupported = false;
            return isSupported;
        }

        /// <summary>
        /// 檢查噪音量測功能是否支援。
        /// </summary>
        static bool CheckDecibelMeterSupport(AmdMotherboardGroupIdentification targetGroupID)
        {
            bool isSupported = false;
            // Allowlist of the 16 AMD identifiers that report decibel meter support; any other
            // value falls to default.
            switch (targetGroupID)
            {
                case AmdMotherboardGroupIdentification.MGID_4008090A:
                case AmdMotherboardGroupIdentification.MGID_4108090B:
                case AmdMotherboardGroupIdentification.MGID_4208090B:
                case AmdMotherboardGroupIdentification.MGID_4308090B:
                case AmdMotherboardGroupIdentification.MGID_5108090B:
                case AmdMotherboardGroupIdentification.MGID_5108090A:
                case AmdMotherboardGroupIdentification.MGID_6108090B:
                case AmdMotherboardGroupIdentification.MGID_5208090B:
                case AmdMotherboardGroupIdentification.MGID_800A090A:
                case AmdMotherboardGroupIdentification.MGID_8108090A:
                case AmdMotherboardGroupIdentification.MGID_90080909:
                case AmdMotherboardGroupIdentification.MGID_90090909:
                case AmdMotherboardGroupIdentification.MGID_900A0909:
                case AmdMotherboardGroupIdentification.MGID_910A0909:
                case AmdMotherboardGroupIdentification.MGID_9A0A0908:
                case AmdMotherboardGroupIdentification.MGID_9A0B0908:
                    isSupported = true;
                    break;
                // Unlisted AMD identifiers end here and return false, as on the other platform.
                default:
                    isSupported = false;
                    break;
            }
            return isSupported;
        }
    }
}
