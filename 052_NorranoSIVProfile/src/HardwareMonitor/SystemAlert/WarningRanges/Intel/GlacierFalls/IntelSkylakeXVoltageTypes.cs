/*
 * Ten voltage names numbered 0 to 9; CPU_Vcore at 7 is a distinct member from CPU_VCore at 0.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    internal enum IntelSkylakeXVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelCD,
        CPU_VCCSA,
        DRAMChannelAB,
        CPU_Vcore,
        CPU_VCCIO,
        CPU_MESH,
    }
}
