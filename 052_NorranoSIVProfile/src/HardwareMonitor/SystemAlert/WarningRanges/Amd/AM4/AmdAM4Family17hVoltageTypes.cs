/*
 * Eleven voltage names numbered 0 to 10, matching the ExtModel70h list up to CPU_VDD18 but ending
 * with DDRVPP_CH_AB.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    internal enum AmdAM4Family17hVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCore_SOC,
        CPU_VDDP,
        DRAM_CH_AB,
        DDRVTT_CH_AB,
        Chipset_Core,
        CPU_VDD18,
        DDRVPP_CH_AB,
    }
}
