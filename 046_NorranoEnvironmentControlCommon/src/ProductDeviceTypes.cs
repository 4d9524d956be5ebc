using System;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// Flags enum, so values can be combined. For example, Motherboard | FanHub is 0x05.
    /// </summary>
    [Flags]
    public enum ProductDeviceTypes
    {
        None = 0x00,                // Unknown.
        Motherboard = 0x01,     // Motherboard.
        GraphicsCards = 0x02,       // GPU.
        FanHub = 0x04,       // Fan hub.
        Memory = 0x08,        // Supported by certain motherboards.

        // Device kinds the environment-control library (045) tells apart, one flag each.
        EC = 0x10,
        ExternalDevice = 0x20,
        FMax_EC = 0x40,
        H2Ram = 0x80,
        HardwareMonitorDevice = 0x100,
        VideoOutputControlDevicePrimary = 0x200,
        VideoOutputControlDeviceSecondary = 0x400
    }
}
