/*
 * Ten public voltage names numbered 0 to 9; CPU_VDD2 at 6 takes the place of the Ddr4 list's DDR
 * pair.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    public enum IntelAlderLakeWithDdr5VoltageTypes
    { 
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCIN_AUX,
        CPU_VDD2,
        PCH_0d82V,
        CPU_1d05V,
        PCH_1d8V
    }
}
