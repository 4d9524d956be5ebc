/*
 * Names ten voltage readings, implicitly numbered 0 to 9 in declaration order.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    internal enum IntelSkylakeXVoltageTypes
    {
        CPU_VCore,
        Positive3,
        Positive12,
        Positive5,
        DRAMChannelCD,
        CPU_VCCSA,
        DRAMChannelAB,
        /// <summary>
        /// C# names are case-sensitive, so this is a separate member from CPU_VCore, with value 7
        /// rather than 0.
        /// </summary>
        CPU_Vcore,
        CPU_VCCIO,
        CPU_MESH,
    }
}
