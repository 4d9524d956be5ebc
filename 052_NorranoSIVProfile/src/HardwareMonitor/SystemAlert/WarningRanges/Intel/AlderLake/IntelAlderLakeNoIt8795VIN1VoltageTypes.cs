/*
 * Nine voltage names numbered 0 to 8, ending with PCH_0d82V, CPU_1d05V and PCH_1d8V.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    internal enum IntelAlderLakeNoIt8795VIN1VoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCIN_AUX,
        PCH_0d82V,
        CPU_1d05V,
        PCH_1d8V,
    }
}
