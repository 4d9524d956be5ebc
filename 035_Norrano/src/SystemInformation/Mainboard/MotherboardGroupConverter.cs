using System;
using Norrano.Processor;

namespace Norrano.SystemInformation.Mainboard
{
    /// <summary>
    /// Reads the platform of a board from its group number (hexadecimal digits PSFFTTVV, P the
    /// platform digit), e.g. 0x40050607 is platform 4.
    /// </summary>
    public static class MotherboardGroupConverter
    {
        private const int AMD_PLATFORM_BASE = 0x10000;

        /// <summary>
        /// The platform digit; 0 for group number 0.
        /// </summary>
        public static void To(UInt64 groupNumber, out int pPlatformNumber)
        {
            pPlatformNumber = (int)((groupNumber >> 28) & 0x0F);
        }

        /// <summary>
        /// The platform digit as an Intel or AMD platform: the processor's vendor tells which
        /// table the number belongs to. Group number 0 gives Unknown.
        /// </summary>
        public static void To(UInt64 groupNumber, out MotherboardPlatformIDs pPlatformID)
        {
            int platformNumber = 0;
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            uint signature = 0;

            pPlatformID = MotherboardPlatformIDs.Unknown;
            To(groupNumber, out platformNumber);
            if (platformNumber == 0)
            {
                return;
            }

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
            pPlatformID = (MotherboardPlatformIDs)(vendor == ProcessorVendors.AMD ? AMD_PLATFORM_BASE + platformNumber : platformNumber);
        }
    }
}
