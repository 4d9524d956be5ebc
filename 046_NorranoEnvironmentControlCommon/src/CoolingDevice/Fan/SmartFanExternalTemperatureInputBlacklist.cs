/*
 * Tests whether a motherboard id is on a per-vendor list. The ulong overload gets the vendor from
 * ProcessorInterpretor.GetProcessorManufacturerByPreparation, a different call from the
 * GetManuature used elsewhere in this namespace. It then casts the id to the Intel or AMD enum.
 * The AMD list holds two ids. The Intel overload and unrecognised vendors always return false.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class SmartFanExternalTemperatureInputBlacklist
    {
        public static bool IsExist(ulong healthID)
        {
            bool bRest = false;
            ProcessorVendors nativeCpuVedorName = ProcessorVendors.Unknown;
            uint nativePorcessorServer = 0;

            // The second out value is not used; only the vendor picks the overload.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out nativeCpuVedorName,
                                                                       out nativePorcessorServer);

            switch (nativeCpuVedorName)
            {
                case ProcessorVendors.INTEL:
                    bRest = IsExist((MotherboardGroupIdentification)healthID);
                    break;

                case ProcessorVendors.AMD:
                    bRest = IsExist((AmdMotherboardGroupIdentification)healthID);
                    break;

                default:
                    bRest = false;
                    break;
            }

            return bRest;
        }

        public static bool IsExist(AmdMotherboardGroupIdentification healthID)
        {
            bool bRest = false;

            // Only these two AMD ids are on the list.
            if ((healthID == AmdMotherboardGroupIdentification.MGID_4008090B)
                || (healthID == AmdMotherboardGroupIdentification.MGID_4108090B))
            {
                bRest = true;
            }

            return bRest;
        }

        /// <summary>
        /// Returns false for every Intel id.
        /// </summary>
        public static bool IsExist(MotherboardGroupIdentification healthID)
        {
            bool bRest = false;

            return bRest;
        }
    }
}
