/*
 * Eight voltage names numbered 0 to 7, with CpuVRIN at 5 and DRAM at 6.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell
{
    internal enum IntelHaswellVoltageTypes
    {
        CpuVCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CpuVAXG,
        CpuVRIN,
        DRAM,
        CpuVCCIO,
    }
}
