/*
 * Names eight voltage readings, implicitly numbered 0 to 7 in declaration order; reordering
 * changes their values.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell
{
    internal enum IntelHaswellVoltageTypes
    {
        CpuVCore,
        Positive3,
        Positive12,
        Positive5,
        CpuVAXG,
        CpuVRIN,
        DRAM,
        CpuVCCIO,
    }
}
