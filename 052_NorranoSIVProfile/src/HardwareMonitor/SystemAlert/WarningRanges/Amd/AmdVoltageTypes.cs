/*
 * Five names, with DRAM at 1 and Positive3 last at 4.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
    internal enum AmdVoltageTypes
    {
        CpuVCore = 0,
        DRAM,
        Positive12,
        Positive5,
        Positive3,
    }
}
