/*
 * Seven voltage names numbered 0 to 6; this list has no PCHCore entry.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    internal enum IntelKabylakeXVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelAB,
        CPU_VCCSA,
        CPU_VCCIO,
    }
}
