/*
 * Memory type codes with fixed values that differ from MemoryDeviceTypes: DDR is 0x12 here but 7
 * there.
 */
using System;

namespace Norrano.ComputerSystemHardware.Memory
{
    #region SMBIOSMemoryTypes

    public enum SMBIOSMemoryTypes : int
    {
        Other = 0x01,
        Unknown = 0x02,

        DDR = 0x12,

        DDR2 = 0x13,

        DDR4 = 0x1A,

        LPDDR4 = 0x1E,

        DDR5 = 0x22,

        LPDDR5 = 0x23,
    }

    #endregion
}
