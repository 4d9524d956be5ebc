/*
 * Bit flags stored as a registry DWORD by RegMotherboardManagement; the combined member ORs both
 * single bits, so it equals 3.
 */
using System;

namespace Norrano.HardwareMonitor.Hardware
{
    [Flags]
    public enum HardwareMonitorUseFlags
    {
        None = 0,
        SmartFanUserInterface = 1 << 0,
        SmartFanProfile = 1 << 1,
        SmartFanUserInterfaceAndProfile = SmartFanUserInterface | SmartFanProfile
    }
}
