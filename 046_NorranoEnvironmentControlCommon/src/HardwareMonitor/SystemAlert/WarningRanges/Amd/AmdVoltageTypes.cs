namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
    /// <summary>
    /// Defines voltage types with AMD architecture motherboard
    /// </summary>
    internal enum AmdVoltageTypes
    {
        /// <summary>
        /// CPU_VCore voltage type
        /// </summary>
        CpuVCore = 0,

        /// <summary>
        /// DRAM voltage type
        /// </summary>
        DRAM = 1,
        
        /// <summary>
        /// Positive 12 voltage type
        /// </summary>
        Positive12 = 2,
        
        /// <summary>
        /// Positive 5 voltage type
        /// </summary>
        Positive5 = 3,
        
        /// <summary>
        /// Positive 3 voltage type
        /// </summary>
        Positive3 = 4,
    }
}
