namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    /// <summary>
    /// Defines voltage types with AMD AM4 platform
    /// </summary>
    internal enum AmdAM4VoltageTypes
    {
        /// <summary>
        /// CPU_VCore
        /// </summary>
        CpuVCore = 0,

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
        CpuVAXG = 4,

        /// <summary>
        /// DRAM
        /// </summary>
        DRAM = 5,
    }
}
