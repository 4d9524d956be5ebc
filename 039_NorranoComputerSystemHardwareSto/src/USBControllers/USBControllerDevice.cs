/*
 * Holds USB bridge option enums. USBProductRules is a bit set, while the power-down and LED modes
 * are plain single choices.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    /// <summary>
    /// Rules combine bitwise, for example EnclosureDisplayName | SSDDisplayName = 0x05, and None
    /// means no rule.
    /// </summary>
    [Flags]
    public enum USBProductRules
    {
        None                        = 0x00,
        EnclosureDisplayName        = 0x01,
        EnclosureDeviceInstancePath = 0x02,
        SSDDisplayName              = 0x04
    }

    public enum USBBridgePowerDownModes
    {
        PowerDownNVMeDevice                     = 0,
        PowerDownNVMeDeviceWithShutDownProcessing   = 1,
    }

    public enum USBBridgeLedModes
    {
        Off                 = 0,
        On                  = 1,
        Blinking            = 2,
    }
}
