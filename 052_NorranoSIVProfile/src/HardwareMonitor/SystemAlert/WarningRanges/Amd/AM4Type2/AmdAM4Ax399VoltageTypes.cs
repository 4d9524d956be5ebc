/*
 * Thirteen voltage names numbered 0 to 12; like the Ax599 list it opens with CPU_VCore, Positive3,
 * Positive12 and Positive5.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    internal enum AmdAM4Ax399VoltageTypes
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        VDDQ_SIO_CD,
        CPU_VCore_SOC,
        VDDQ_SIO_AB,
        CPU_VCore_SIO,
        DDRVPP_CH_AB,
        PM_1V05,
        FiveVSB,
        CPU_VDD18,
        DDRVPP_CH_CD,
    }
}
