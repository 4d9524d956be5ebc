/*
 * Nine voltage names numbered 0 to 8, with DRAMChannelAB and DDRVppChannelAB at 5 and 6.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    internal enum IntelKabylakeXUniqueVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCCSA,
        DRAMChannelAB,
        DDRVppChannelAB,
        PCHCore,
        CPU_VCCIO,
    }
}
