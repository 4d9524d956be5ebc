/*
 * Six voltage names numbered 0 to 5, with CpuVAXG at 4 and DRAM last.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    internal enum AmdAM4VoltageTypes
    {
        CpuVCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CpuVAXG,
        DRAM
    }
}
