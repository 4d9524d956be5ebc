/*
 * Gives custom CPU and memory readings integer codes inside the Frequency (0x100) and Power
 * (0x500) ranges of HardwareMonitorDeviceUuid4BeginDefinitions.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor
{
    internal enum HardwareMonitorCustomDeviceUUID : int
    {
        CpuFrequecny = 0x100,
        CpuBclk = 0x101,
        CpuMultipilier = 0x102,
        MemFrequecny = 0x103,

        CpuEnergyPackage = 0x500,
        CpuEnergyDram = 0x501,
        CpuEnergyCores = 0x502,
        CpuEnergyGraphics = 0x503,
    }
}
