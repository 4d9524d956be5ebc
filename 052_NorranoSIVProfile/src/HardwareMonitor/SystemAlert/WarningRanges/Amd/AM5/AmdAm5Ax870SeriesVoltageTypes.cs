/*
 * Ten voltage names numbered 0 to 9: the Ax670 list plus CPU_VDDIO_MEM at 6, which shifts PM_VCC18
 * and later up one.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM5
{
    internal enum AmdAm5Ax870SeriesVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCore_SOC,
        CPU_VCore_Misc,
        CPU_VDDIO_MEM,
        PM_VCC18,
        CPU_VDD18,
        PM_VDD1V
    }
}
