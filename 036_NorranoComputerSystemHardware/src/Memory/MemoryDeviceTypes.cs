/*
 * Memory type codes with explicit values, so reordering members keeps their numbers.
 */
namespace Norrano.ComputerSystemHardware.Memory
{
    using System;

    #region MemoryDeviceTypes

    public enum MemoryDeviceTypes : int
    {
        Reverved = 0,

        DDR = 7,

        DDR2 = 8,

        DDR3 = 11,

        DDR4 = 12,

        DDR5 = 18,
    }

    #endregion
}
