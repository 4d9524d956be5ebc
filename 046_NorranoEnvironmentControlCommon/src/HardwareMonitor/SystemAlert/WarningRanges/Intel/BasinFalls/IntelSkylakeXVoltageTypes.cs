namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Defines voltage types with Intel Skylake-X architecture motherboard
    /// </summary>
    internal enum IntelSkylakeXVoltageTypes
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
        /// DRAM Channel CD
        /// </summary>
        DRAMChannelCD = 4,

        /// <summary>
        /// CPU_VCCSA
        /// </summary>
        CPU_VCCSA = 5,

        /// <summary>
        /// DRAM Channel AB
        /// </summary>
        DRAMChannelAB = 6,

        /// <summary>
        /// Internal CPU Vcore
        /// </summary>
        InternalCPUVcore = 7,

        /// <summary>
        /// PCH Core
        /// </summary>
        PCHCore = 8,

        /// <summary>
        /// CPU_VCCIO
        /// </summary>
        CPU_VCCIO = 9,

        /// <summary>
        /// CPU_MESH
        /// </summary>
        CPU_MESH = 10,

    }
}
