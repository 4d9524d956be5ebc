/*
 * Eleven voltage names numbered 0 to 10, with DDR, DDRVTT and DDRVPP at 6, 7 and 10.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    internal enum IntelCometLakeVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCSA,
        DDR,
        DDRVTT,
        PCHCore,
        CPU_VCCIO,
        DDRVPP,
    }
}
