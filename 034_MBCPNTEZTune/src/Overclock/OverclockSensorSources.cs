using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// DeviceUUIDs of the voltage readings the overclock preview looks up: voltage input 00 is the
    /// CPU Vcore in the boards' voltage input placements.
    /// </summary>
    internal enum VoltageSource
    {
        CPUVcore = 0x0000,
    }

    /// <summary>
    /// DeviceUUIDs of the clock readings the overclock preview looks up (the hardware monitor's
    /// custom frequency readings).
    /// </summary>
    internal enum ClockSource
    {
        CPU_CORE = HardwareMonitorCustomDeviceUUID.CpuFrequecny,
        DDR = HardwareMonitorCustomDeviceUUID.MemFrequecny,
    }
}
