/*
 * Eleven public voltage names numbered 0 to 10; the first, CPU_VCCIN, gets 0 by default rather
 * than explicitly.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake
{
    public enum IntelXeonVoltageTypes
    {
        CPU_VCCIN,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCCVNN,
        PCH_0d82V,
        PCH_1d8V,
        VCCDHV,
        VCCINFAON,
        VCCFAEHV,
        VCCFAFIVRA
    }
}
