namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    /// <summary>
    /// Defines voltage types with Amd AM4 platform of processor family 17h
    /// </summary>
    internal enum AmdAM4Family17hVoltageTypes
    {
        /// <summary>
        /// CPU_VCore
        /// </summary>
        CPU_VCore = 0,

        /// <summary>
        /// Positive 3
        /// </summary>
        Positive3 = 1,

        /// <summary>
        /// Positive 12
        /// </summary>
        Positive12 = 2,

        /// <summary>
        /// Positive 5
        /// </summary>
        Positive5 = 3,

        /// <summary>
        /// CPU_VCore_SOC
        /// </summary>
        CPU_VCore_SOC = 4,

        /// <summary>
        /// CPU_VDDP
        /// </summary>
        CPU_VDDP = 5,

        /// <summary>
        /// DRAM_CH_AB
        /// </summary>
        DRAM_CH_AB = 6,

        /// <summary>
        /// DDRVTT_CH_AB
        /// </summary>
        DDRVTT_CH_AB = 7,

        /// <summary>
        /// Chipset_Core
        /// </summary>
        Chipset_Core = 8,

        /// <summary>
        /// CPU_VDD18
        /// </summary>
        CPU_VDD18 = 9,

        /// <summary>
        /// DDRVPP_CH_AB
        /// </summary>
        DDRVPP_CH_AB = 10,
    }
}
