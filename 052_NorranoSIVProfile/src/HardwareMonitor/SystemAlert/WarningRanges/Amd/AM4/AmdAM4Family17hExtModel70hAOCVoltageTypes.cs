/*
 * Ten voltage names numbered 0 to 9, like AmdAM4Family17hExtModel70hVoltageTypes without
 * DDRVTT_CH_AB, so Chipset_Core and later sit one lower.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    internal enum AmdAM4Family17hExtModel70hAOCVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCore_SOC,
        CPU_VDDP,
        DRAM_CH_AB,
        Chipset_Core,
        CPU_VDD18,
        Chipset_CLDO
    }
}
