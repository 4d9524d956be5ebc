namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    /// <summary>
    /// Defines voltage types with AMD AM4 platform using A399M driver
    /// </summary>
    internal enum AmdAM4Ax599VoltageTypes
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
        /// DRAM_CH_CD(4D)
        /// </summary>
        DRAM_CH_CD = 4,
        /// <summary>
        /// CPU_VCore_SOC(0E)
        /// </summary>
        CPU_VCore_SOC = 5,
        /// <summary>
        /// DRAM_CH_AB(20)
        /// </summary>
        DRAM_CH_AB = 6,
        /// <summary>
        /// DDRVPP_CH_AB(50)
        /// </summary>
        DDRVPP_CH_AB = 7,
        /// <summary>
        /// Chipset_Core(00)
        /// </summary>
        Chipset_Core = 8,
        /// <summary>
        /// CPU_VDD18("XX")
        /// </summary>
        CPU_VDD18 = 9,
        /// <summary>
        /// DDRVPP_CH_CD("XX")
        /// </summary>
        DDRVPP_CH_CD = 10,
    }
}
