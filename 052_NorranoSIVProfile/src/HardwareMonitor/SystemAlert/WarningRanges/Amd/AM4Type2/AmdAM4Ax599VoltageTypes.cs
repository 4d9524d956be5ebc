/*
 * Eleven voltage names numbered 0 to 10; DRAM_CH_CD takes slot 4, pushing CPU_VCore_SOC to 5.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    internal enum AmdAM4Ax599VoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        DRAM_CH_CD,
        CPU_VCore_SOC,
        DRAM_CH_AB,
        DDRVPP_CH_AB,
        Chipset_Core,
        CPU_VDD18,
        DDRVPP_CH_CD,
    }
}
