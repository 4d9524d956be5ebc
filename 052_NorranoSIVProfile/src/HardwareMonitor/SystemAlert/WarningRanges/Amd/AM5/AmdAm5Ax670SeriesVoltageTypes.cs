/*
 * Nine voltage names numbered 0 to 8; PM_VCC18 sits at 6, where the Ax870 list has CPU_VDDIO_MEM.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM5
{
    internal enum AmdAm5Ax670SeriesVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCore_SOC,
        CPU_VCore_Misc,
        PM_VCC18,
        CPU_VDD18,
        PM_VDD1V
    }
}
