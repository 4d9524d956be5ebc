/*
 * Eight voltage names numbered 0 to 7, with DRAMChannelAB at 4.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    internal enum IntelKabylakeXVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelAB,
        CPU_VCCSA,
        PCHCore,
        CPU_VCCIO,
    }
}
