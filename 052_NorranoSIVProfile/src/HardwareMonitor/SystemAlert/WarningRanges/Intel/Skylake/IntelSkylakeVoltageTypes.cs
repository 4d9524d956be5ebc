/*
 * Enumerates Skylake voltage readings; values run from 0 through 10 in declaration order.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake
{
    internal enum IntelSkylakeVoltageTypes
    {
        CPU_VCore = 0,
        VCC3,
        Positive12,
        VCC,
        CPU_VCCGT,
        CPU_VCCSA,
        VDDQ,
        DDRVTT,
        VCC1_05_WBG,
        CPU_VCCIO,
        VPP_25V_A
    }

}
