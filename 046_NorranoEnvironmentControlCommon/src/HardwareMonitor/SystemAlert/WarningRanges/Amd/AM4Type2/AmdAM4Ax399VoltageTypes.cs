namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    /// <summary>
    /// Defines voltage types with AMD AM4 platform using A399M driver
    /// </summary>
    internal enum AmdAM4Ax399VoltageTypes
    {
        /// <summary>
        /// CPU_VCore(0A)
        /// </summary>
        CPU_VCore = 0,
        /// <summary>
        /// Positive 3(0B)
        /// </summary>
        Positive3 = 1,
        /// <summary>
        /// Positive 12(0C)
        /// </summary>
        Positive12 = 2,
        /// <summary>
        /// Positive 5(0D)
        /// </summary>
        Positive5 = 3,
        /// <summary>
        /// VDDQ_SIO_CD(4D)
        /// </summary>
        VDDQ_SIO_CD = 4,
        /// <summary>
        /// CPU_VCore_SOC(00)
        /// </summary>
        CPU_VCore_SOC = 5,
        /// <summary>
        /// VDDQ_SIO_AB(20)
        /// </summary>
        VDDQ_SIO_AB = 6,
        /// <summary>
        /// CPU_VCore_SIO(00)
        /// </summary>
        CPU_VCore_SIO = 7,
        /// <summary>
        /// DDRVPP_CH_AB(50)
        /// </summary>
        DDRVPP_CH_AB = 8,
        /// <summary>
        /// PM_1V05(51)
        /// </summary>
        PM_1V05 = 9,
        /// <summary>
        /// 5VSB("0E")
        /// </summary>
        FiveVSB = 10,
        /// <summary>
        /// CPU_VDD18("XX")
        /// </summary>
        CPU_VDD18 = 11,
        /// <summary>
        /// DDRVPP_CH_CD("XX")
        /// </summary>
        DDRVPP_CH_CD = 12,
    }
}
