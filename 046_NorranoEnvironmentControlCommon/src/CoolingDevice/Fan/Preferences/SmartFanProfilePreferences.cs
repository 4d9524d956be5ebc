/*
 * Decides whether a motherboard group number qualifies for the 70/90 °C workload fan profile, and
 * gives the fan-control title to show for it. Both public methods reject a zero group number, read
 * the running processor's vendor from ProcessorInterpretor, and pass the vendor and group number
 * to CheckWorkload70At90DegreesCelsius, which hands off to the Intel or AMD check. The title
 * method looks up a vendor-specific title only after that check passes, so an unsupported board
 * always gets an empty title. The class is static and keeps no state between calls.
 */
using Norrano.Processor;
using Norrano;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Preferences
{
    /// <summary>
    /// Specifies vendoer-specific SmartFan profile preferences
    /// </summary>
    public static class SmartFanProfilePreferences
    {
        /// <summary>
        /// Determines whether workload profile with 70℃(Silent profile), 90℃(Performance profile) exists
        /// </summary>
        /// <param name="sourceGroupNumber">Group number of motherboard</param>
        /// <returns>true if platform with 70.90 support, otherwise is false</returns>
        public static bool IsWorkload70At90DegreesCelsius(ulong sourceGroupNumber)
        {
            //Should be true while motherboard support 70.90
            bool bIsWorkload70At90DegreesCelsius = false;
            // Placeholder only: GetManuature's out parameter replaces it before it is read.
            ProcessorVendors eProcessorVendors = ProcessorVendors.Intel;
            uint unExtensionModel = 0;

            // A zero group number returns false without querying the processor.
            if (sourceGroupNumber == 0)
                return bIsWorkload70At90DegreesCelsius;

            // The vendor comes from the host processor, not from the group number, so the number
            // is read against that vendor's group enum.
            ProcessorInterpretor.GetManuature(
                out eProcessorVendors,
                out unExtensionModel);
            bIsWorkload70At90DegreesCelsius = CheckWorkload70At90DegreesCelsius(
                eProcessorVendors,
                sourceGroupNumber);
            
            return bIsWorkload70At90DegreesCelsius;
        }

        /// <summary>
        /// Gets specific Fan Control Title for Workload 70
        /// </summary>
        /// <param name="sourceGroupNumber">Group number of motherboard</param>
        /// <param name="pTargetFanControlTitle">Title of Fan Control</param> 
        public static void GetFanControlTitle4Workload70At90DegreesCelsius(
            ulong sourceGroupNumber, 
            out string pTargetFanControlTitle)
        {
            //The return value
            //must be correct value while motherboard support 70.90
            //empty value returned if not support 70.90
            ProcessorVendors eProcessorVendors = ProcessorVendors.Intel;
            uint unExtensionModel = 0;

            // Set to empty first so every early return, and every unmatched case below, leaves the
            // caller with an empty title.
            pTargetFanControlTitle = string.Empty;

            if (sourceGroupNumber == 0)
                return;

            ProcessorInterpretor.GetManuature(
                out eProcessorVendors,
                out unExtensionModel);
            /*
             * Updated fixing improper setting of chassis fan controlling
             * Return value should be an empty value while Support is FALSE
             */
            if (!CheckWorkload70At90DegreesCelsius(eProcessorVendors, sourceGroupNumber))
                return;

            // The support check has already passed, so only the groups accepted by the vendor
            // check get this far; any other vendor leaves the title empty.
            switch (eProcessorVendors)
            {
                case ProcessorVendors.Intel:
                    RetrieveFanControlTitle4IntelPlatform(
                        sourceGroupNumber,
                        out pTargetFanControlTitle);
                    break;
                case ProcessorVendors.AMD:
                    RetrieveFanControlTitle4AmdPlatform(
                        sourceGroupNumber,
                        out pTargetFanControlTitle);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Shared by both public methods so that support and title always come from the same rule;
        /// a vendor other than Intel or AMD is reported as unsupported.
        /// </summary>
        private static bool CheckWorkload70At90DegreesCelsius(
            ProcessorVendors processorVendor,
            ulong sourceGroupNumber)
        {
            //Should be true while motherboard support 70.90
            bool bIsWorkload70At90DegreesCelsius = false;

            if (sourceGroupNumber == 0)
                return bIsWorkload70At90DegreesCelsius;

            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    bIsWorkload70At90DegreesCelsius = CheckWorkload70At90DegreesCelsius4IntelPlatform(
                        sourceGroupNumber);
                    break;
                case ProcessorVendors.AMD:
                    bIsWorkload70At90DegreesCelsius = CheckWorkload70At90DegreesCelsius4AmdPlatform(
                        sourceGroupNumber);
                    break;
                default:
                    bIsWorkload70At90DegreesCelsius = false;
                    break;
            }

            return bIsWorkload70At90DegreesCelsius;
        }

        #region "Intel"

        private static bool CheckWorkload70At90DegreesCelsius4IntelPlatform(ulong sourceGroupNumber)
        {
            //Should be true while motherboard support 70.90
            bool bIsWorkload70At90DegreesCelsius = false;
            // Starts as MGID_Unknown and is only replaced once the parser accepts the number.
            MotherboardGroupIdentification eCurrentMGID = MotherboardGroupIdentification.MGID_Unknown;

            if (sourceGroupNumber == 0)
                return bIsWorkload70At90DegreesCelsius;
            // A number the Intel parser rejects returns false before the cast, so only accepted
            // values are treated as enum members.
            if (!MotherboardGroupParser.IsSupported(sourceGroupNumber))
                return bIsWorkload70At90DegreesCelsius;

            eCurrentMGID = (MotherboardGroupIdentification)sourceGroupNumber;

            // Only these two Intel groups report support; any other accepted group falls to false.
            if (eCurrentMGID == MotherboardGroupIdentification.MGID_2108090B ||
                eCurrentMGID == MotherboardGroupIdentification.MGID_3108090B)
            {
                bIsWorkload70At90DegreesCelsius = true;
            }
            else
            {
                bIsWorkload70At90DegreesCelsius = false;
            }

            return bIsWorkload70At90DegreesCelsius;
        }

        #endregion

        #region "AMD"

        private static bool CheckWorkload70At90DegreesCelsius4AmdPlatform(ulong sourceGroupNumber)
        {
            //Should be true while motherboard support 70.90
            bool bIsWorkload70At90DegreesCelsius = false;
            // Starts as MGID_Unknown and is only replaced once the AMD parser accepts the number.
            AmdMotherboardGroupIdentification eCurrentAMDMGID = AmdMotherboardGroupIdentification.MGID_Unknown;

            if (sourceGroupNumber == 0)
                return bIsWorkload70At90DegreesCelsius;
            // Same gate as the Intel path, but it uses the AMD parser and the AMD group enum.
            if (!AmdMotherboardGroupParser.IsSupported(sourceGroupNumber))
                return bIsWorkload70At90DegreesCelsius;

            eCurrentAMDMGID = (AmdMotherboardGroupIdentification)sourceGroupNumber;

            // Only these two AMD groups report support; any other accepted group falls to false.
            if (eCurrentAMDMGID == AmdMotherboardGroupIdentification.MGID_2108090D ||
                eCurrentAMDMGID == AmdMotherboardGroupIdentification.MGID_2208090D)
            {
                bIsWorkload70At90DegreesCelsius = true;
            }
            else
            {
                bIsWorkload70At90DegreesCelsius = false;
            }

            return bIsWorkload70At90DegreesCelsius;
        }

        #endregion
        
        /// <summary>
        /// Re-checks the parser on its own, so it returns an empty title even if called without the
        /// support check.
        /// </summary>
        private static void RetrieveFanControlTitle4IntelPlatform(
            ulong sourceGroupNumber,
            out string pTargetFanControlTitle)
        {
            MotherboardGroupIdentification eCurrentMGID = MotherboardGroupIdentification.MGID_Unknown;

            pTargetFanControlTitle = string.Empty;

            if (!MotherboardGroupParser.IsSupported(sourceGroupNumber))
                return;
            
            eCurrentMGID = (MotherboardGroupIdentification)sourceGroupNumber;

            // Both supported Intel groups share one title; for example, MGID_3108090B yields
            // "System 2/VRM".
            if (eCurrentMGID == MotherboardGroupIdentification.MGID_2108090B ||
                eCurrentMGID == MotherboardGroupIdentification.MGID_3108090B)
            {
                pTargetFanControlTitle = "System 2/VRM";
            }
            
        }

        /// <summary>
        /// AMD titles differ per group, unlike the Intel case, so a switch picks the label.
        /// </summary>
        private static void RetrieveFanControlTitle4AmdPlatform(
            ulong sourceGroupNumber,
            out string pTargetFanControlTitle)
        {
            AmdMotherboardGroupIdentification eCurrentAMDMGID = AmdMotherboardGroupIdentification.MGID_Unknown;

            pTargetFanControlTitle = string.Empty;

            if (!AmdMotherboardGroupParser.IsSupported(sourceGroupNumber))
                return;

            eCurrentAMDMGID = (AmdMotherboardGroupIdentification)sourceGroupNumber;

            // For example, MGID_2108090D gives "System 1/VRM" and MGID_2208090D gives "System
            // 2/VRM"; any other accepted group keeps the empty title.
            switch (eCurrentAMDMGID)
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
