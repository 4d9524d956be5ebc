/*
 * Eleven voltage names numbered 0 to 10, starting with CPU_VRIN and ending with the two DDRVPP
 * channel groups.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    internal enum IntelA1XVoltageTypes
    {
        CPU_VRIN = 0,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelDEF,
        CPU_VCCSA,
        DRAMChannelABC,
        PCHCore,
        CPU_VCCIO,
        DDRVPPChannelABC,
        DDRVPPChannelDEF,
    }
}
