namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Defines voltage types with Intel Kaby Lake-X architecture motherboard
    /// </summary>
    internal enum IntelKabylakeXVoltageTypes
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
        /// DRAM Channel AB
        /// </summary>
        DRAMChannelAB = 4,

        /// <summary>
        /// CPU_VCCSA
        /// </summary>
        CPU_VCCSA = 5,

        /// <summary>
        /// PCH Core
        /// </summary>
        PCHCore = 6,

        /// <summary>
        /// CPU_VCCIO
        /// </summary>
        CPU_VCCIO = 7,
    }
}
