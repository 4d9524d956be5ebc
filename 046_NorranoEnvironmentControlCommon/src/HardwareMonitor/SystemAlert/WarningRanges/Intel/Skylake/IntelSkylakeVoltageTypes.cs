/*
 * Names eleven voltage readings, implicitly numbered 0 to 10 in declaration order, so inserting a
 * member shifts all later values.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake
{
    internal enum IntelSkylakeVoltageTypes
    {
        CPU_VCore,
        VCC3,
        Positive12,
        VCC,
        CPU_VCCGT,
        CPU_VCCSA,
        VDDQ,
        DDRVTT,
        VCC1_05_WBG,
        CPU_VCCIO,
        VPP_25V_A,
    }
}
