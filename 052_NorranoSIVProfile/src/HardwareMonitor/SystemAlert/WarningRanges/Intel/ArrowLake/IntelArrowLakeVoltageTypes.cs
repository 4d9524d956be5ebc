/*
 * Public list of eleven voltage names numbered 0 to 10, with CPU_VDD2 at 7 and PCH_1d8V last.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake
{
    public enum IntelArrowLakeVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VNNAON,
        CPU_VNCCSA,
        CPU_VDD2,
        PCH_0d82V,
        CPU_VCCIO,
        PCH_1d8V,
    }
}
