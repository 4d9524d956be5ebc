/*
 * Decides from a motherboard group number and the detected processor vendor whether a board is one
 * of a short list, and which fan control title belongs to it. The vendor comes from
 * ProcessorInterpretor.GetManuature, and the group number is cast to that vendor's group enum only
 * after the vendor's parser accepts it. Exactly two group identifiers per vendor qualify; a zero
 * group number, an unsupported number or a vendor other than Intel or AMD gives false or an empty
 * title.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Preferences
{
    public static class SmartFanProfilePreferences
    {
        /// <summary>
        /// A zero group number returns false before the processor is queried.
        /// </summary>
        public static bool IsWorkload70At90DegreesCelsius(ulong sourceGroupNumber)
        {
            bool lReturnResult = false;

            ProcessorVendors lProcessorVendor = ProcessorVendors.Intel;
            uint lExtendedFamily = 0;

            if (sourceGroupNumber == 0) return lReturnResult;

            // Only the vendor is used; the extended family is read and ignored.
            ProcessorInterpretor.GetManuature(out lProcessorVendor, out lExtendedFamily);
            lReturnResult = CheckWorkload70At90DegreesCelsius(lProcessorVendor, sourceGroupNumber);

            return lReturnResult;
        }

        /// <summary>
        /// The title is empty unless the board passes the same check as
        /// IsWorkload70At90DegreesCelsius; for example Intel MGID_2108090B gives "System 2/VRM".
        /// </summary>
        public static void GetFanControlTitle4Workload70At90DegreesCelsius(ulong sourceGroupNumber, out string pTargetFanControlTitle)
        {
            ProcessorVendors lProcessorVendor = ProcessorVendors.Intel;
            uint lExtendedFamily = 0;

            pTargetFanControlTitle = string.Empty;

            if (sourceGroupNumber == 0) return;

            ProcessorInterpretor.GetManuature(out lProcessorVendor, out lExtendedFamily);
            // Repeating the check keeps the title empty for boards the check rejects, even if a
            // title lookup could map them.
            if (!CheckWorkload70At90DegreesCelsius(lProcessorVendor, sourceGroupNumber)) return;

            switch (lProcessorVendor)
            {
                case ProcessorVendors.Intel:
                    RetrieveFanControlTitle4IntelPlatform(sourceGroupNumber, out pTargetFanControlTitle);
                    break;

                case ProcessorVendors.Amd:
                    RetrieveFanControlTitle4AmdPlatform(sourceGroupNumber, out pTargetFanControlTitle);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Unknown vendors yield false rather than falling back to either platform's list.
        /// </summary>
        private static bool CheckWorkload70At90DegreesCelsius(ProcessorVendors processorVendor, ulong sourceGroupNumber)
        {
            bool lReturnResult = false;

            if (sourceGroupNumber == 0) return lReturnResult;

            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    lReturnResult = CheckWorkload70At90DegreesCelsius4IntelPlatform(sourceGroupNumber);
                    break;

                case ProcessorVendors.Amd:
                    lReturnResult = CheckWorkload70At90DegreesCelsius4AmdPlatform(sourceGroupNumber);
                    break;

                default:
                    lReturnResult = false;
                    break;
            }

            return lReturnResult;
        }

        private static bool CheckWorkload70At90DegreesCelsius4IntelPlatform(ulong sourceGroupNumber)
        {
            bool lReturnResult = false;
            MotherboardGroupIdentification lCurrentMotherboardGroupIdentification = MotherboardGroupIdentification.MGID_Unknown;

            if (sourceGroupNumber == 0) return lReturnResult;
			// Numbers the Intel parser rejects return false before the cast, so only supported
			// values reach the switch.
			if (!MotherboardGroupParser.IsSupported(sourceGroupNumber)) return lReturnResult;
            lCurrentMotherboardGroupIdentification = (MotherboardGroupIdentification)sourceGroupNumber;

            // Exactly two Intel group identifiers qualify; every other supported value yields
            // false.
            switch (lCurrentMotherboardGroupIdentification)
            {
                case MotherboardGroupIdentification.MGID_2108090B:
                case MotherboardGroupIdentification.MGID_3108090B:
                    lReturnResult = true;
                    break;

                default:
                    lReturnResult = false;
                    break;
            }

            return lReturnResult;
        }

        private static bool CheckWorkload70At90DegreesCelsius4AmdPlatform(ulong sourceGroupNumber)
        {
            bool lReturnResult = false;
            AmdMotherboardGroupIdentification lReturnMotherboardGroup;

            if (sourceGroupNumber == 0) return lReturnResult;
			// Numbers the AMD parser rejects return false before the cast into the AMD enum.
			if (!AmdMotherboardGroupParser.IsSupported(sourceGroupNumber)) return lReturnResult;
            lReturnMotherboardGroup = (AmdMotherboardGroupIdentification)sourceGroupNumber;

            switch (lReturnMotherboardGroup)
            {
                case AmdMotherboardGroupIdentification.MGID_2108090D:
                case AmdMotherboardGroupIdentification.MGID_2208090D:
                    lReturnResult = true;
                    break;

                default:
                    lReturnResult = false;
                    break;
            }

            return lReturnResult;
        }

        /// <summary>
        /// Both qualifying Intel groups share the same fan control title.
        /// </summary>
        private static void RetrieveFanControlTitle4IntelPlatform(ulong sourceGroupNumber, out string pTargetFanControlTitle)
        {
            MotherboardGroupIdentification lCurrentMotherboardGroupIdentification = MotherboardGroupIdentification.MGID_Unknown;

            pTargetFanControlTitle = string.Empty;

            if (!MotherboardGroupParser.IsSupported(sourceGroupNumber)) return;
            lCurrentMotherboardGroupIdentification = (MotherboardGroupIdentification)sourceGroupNumber;

            switch (lCurrentMotherboardGroupIdentification)
            {
                case MotherboardGroupIdentification.MGID_2108090B:
                case MotherboardGroupIdentification.MGID_3108090B:
                    pTargetFanControlTitle = "System 2/VRM";
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The two qualifying AMD groups map to different titles: MGID_2108090D gives "System
        /// 1/VRM" and MGID_2208090D gives "System 2/VRM".
        /// </summary>
        private static void RetrieveFanControlTitle4AmdPlatform(ulong sourceGroupNumber, out string pTargetFanControlTitle)
        {
            AmdMotherboardGroupIdentification lReturnMotherboardGroup;

            pTargetFanControlTitle = string.Empty;

            if (!AmdMotherboardGroupParser.IsSupported(sourceGroupNumber)) return;
            lReturnMotherboardGroup = (AmdMotherboardGroupIdentification)sourceGroupNumber;

            switch (lReturnMotherboardGroup)
            {
                case AmdMotherboardGroupIdentification.MGID_2108090D:
                    pTargetFanControlTitle = "System 1/VRM";
                    break;
                case AmdMotherboardGroupIdentification.MGID_2208090D:
                    pTargetFanControlTitle = "System 2/VRM";
                    break;

                default:
                    break;
            }
        }
    }
}
