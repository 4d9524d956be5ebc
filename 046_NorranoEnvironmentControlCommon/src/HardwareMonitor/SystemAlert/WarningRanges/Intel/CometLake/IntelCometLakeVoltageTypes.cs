/*
 * Names eleven voltage readings; members take implicit values 0 to 10 in declaration order, so
 * order matters.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    internal enum IntelCometLakeVoltageTypes
    {
        CPU_VCore,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCSA,
        DDR,
        DDRVTT,
        PCHCore,
        CPU_VCCIO,
        DDRVPP
    }
}
