/*
 * Eleven voltage names numbered 0 to 10; slot 1 is DDRVppChannelAB and there is no Positive3
 * member.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE
{
    internal enum IntelHaswellEVoltageTypes
    {
        CpuVCore = 0,
        DDRVppChannelAB,
        Positive12,
        Positive5,
        PCHCore,
        CpuVCCIO,
        DDRVppChannelCD,
        CpuVRIN,
        PCHIO,
        DRAMChannelAB,
        DRAMChannelCD,
    }
}
