/*
 * Eleven voltage names numbered 0 to 10; InternalCPUVcore at 7 is separate from CPU_VCore at 0.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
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
        InternalCPUVcore,
        PCHCore,
        CPU_VCCIO,
        CPU_MESH,
    }
}
