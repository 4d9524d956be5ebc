/*
 * Eleven voltage names numbered 0 to 10, with DDRVTT at 7 between VDDQ and PCHCore.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    internal enum IntelCoffeeLakeVoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VCCGT,
        CPU_VCCSA,
        VDDQ,
        DDRVTT,
        PCHCore,
        CPU_VCCIO,
        DDRVPP
    }
}
