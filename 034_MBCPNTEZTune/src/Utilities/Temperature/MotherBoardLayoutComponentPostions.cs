/*
 * Defines two position enums: board component locations numbered 1 to 20, grouped by nearby part
 * (CPU, PCIe slots, PCH, memory, front panel) with None as 0, and temperature input positions
 * running 0 to 9 then jumping to 32 for the graphics card.
 */
using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Utilities.Temperature
{
    public enum MotherboardLayoutComponentPositions
    {
        None = 0,

        CPU = 1,
        FrontOfCPU = 2,
        RightSideOfCPU = 3,
        RightSideOfATXPowerConnector24pin = 4,
        LeftSideOfATXPowerConnector24pin = 5,
        LeftSideOfATXPowerConnector24pin2 = 6,

        PCIEX16 = 7,
        PCIEX16Slot = 8,
        PCIEX16_2 = 9,
        PCIEX4 = 10,
        BackOfLastPCIeSlot = 11,
        FrontOfLastPCIeSlot = 12,

        PCH = 13,
        LeftSideOfPCH = 14,
        BottomLeftCornerOfPCH = 15,
        BottomLeftCornerOfPCH2 = 16,

        RightSideOfDDR1 = 17,
        RightSideOfDDR2 = 18,

        RightSideOfF_PANEL1 = 19,
        RightSideOfF_PANEL2 = 20,
    }

    /// <summary>
    /// Every value is explicit, so reordering members keeps each number unchanged.
    /// </summary>
    public enum TemperatureInputPositions
    {
        System_1                = 0,
        PCH                     = 1,
        Processor               = 2,
        PCIEX16_1               = 3,
        VRM                     = 4,
        EC_1                    = 5,
        PCIEX16_2               = 6,
        EC_2                    = 7,
        System_2                = 8,
        VSOC                    = 9,
        GraphicsCard            = 32,
    }
}
