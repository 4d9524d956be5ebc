/*
 * Eleven names numbered 0 to 10: the NoIt8795VIN1 list with DDR and DDRVTT inserted at 6 and 7.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    internal enum IntelAlderLakeWithDdr4VoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCIN_AUX,
        DDR,
        DDRVTT,
        PCH_0d82V,
        CPU_1d05V,
        PCH_1d8V,
    }
}
