/*
 * Names seven voltage readings, implicitly numbered 0 to 6 in declaration order; reordering
 * changes their values.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    internal enum IntelKabylakeXVoltageTypes
    {
        CPU_VCore,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelAB,
        CPU_VCCSA,
        CPU_VCCIO,
    }
}
