/*
 * Enumerates voltage readings, each valued by its declaration position counting from zero.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.NovaLake
{
    public enum IntelNovaLakeVoltageTypes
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
        /// <summary>
        /// Last member, so its value is 10.
        /// </summary>
        PCH_1d8V
    }
}
