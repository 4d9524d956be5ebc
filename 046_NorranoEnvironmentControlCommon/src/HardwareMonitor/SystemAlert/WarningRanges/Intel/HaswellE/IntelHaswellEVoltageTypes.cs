/*
 * Names eleven voltage readings, implicitly numbered 0 to 10; the channel AB and CD rails are
 * separate members.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE
{
    internal enum IntelHaswellEVoltageTypes
    {
        CpuVCore,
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
