namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    /// <summary>
    /// Defines voltage types with Amd AM4 platform using AMDTI1AH driver
    /// </summary>
    internal enum AmdAM4Family17hExtModel70hVoltageTypes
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
        /// CPU_VCore_SOC(0E)
        /// </summary>
        CPU_VCore_SOC = 4,
        
        /// <summary>
        /// CPU_VDDP(XX)
        /// </summary>
        CPU_VDDP = 5,

        /// <summary>
        /// DRAM_CH_AB(XX)
        /// </summary>
        DRAM_CH_AB = 6,

        /// <summary>
        /// DDRVTT_CH_AB(12)
        /// </summary>
        DDRVTT_CH_AB = 7,

        /// <summary>
        /// Chipset_Core(XX)
        /// </summary>
        Chipset_Core = 8,
        
        /// <summary>
        /// CPU_VDD18(XX)
        /// </summary>
        CPU_VDD18 = 9,
		/// <summary>
        /// Chipset CLDO VDDL3 0F no voltage "IT8686"
        /// </summary>
        Chipset_CLDO = 10,

    }


}
