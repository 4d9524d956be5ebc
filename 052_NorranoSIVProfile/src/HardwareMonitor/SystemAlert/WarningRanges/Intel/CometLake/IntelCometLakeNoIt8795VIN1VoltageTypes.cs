/*
 * Ten public voltage names numbered 0 to 9, with DDR12V at 6 and no DDRVTT entry.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    public enum IntelCometLakeNoIt8795VIN1VoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCSA,
        DDR12V,
        PCHCore,
        CPU_VCCIO,
        DDRVPP,
    }
}
