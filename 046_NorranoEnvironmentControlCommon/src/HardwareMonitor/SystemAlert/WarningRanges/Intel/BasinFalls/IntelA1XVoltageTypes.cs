namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Defines voltage types with Intel BasinFalls architecture motherboard
    /// </summary>
    internal enum IntelA1XVoltageTypes
    {
        /// <summary>
        /// CPU_VRIN voltage type
        /// </summary>
        CPU_VRIN = 0,

        /// <summary>
        /// Positive 3 voltage type
        /// </summary>
        Positive3 = 1,

        /// <summary>
        /// Positive 12 voltage type
        /// </summary>
        Positive12 = 2,

        /// <summary>
        /// Positive 5 voltage type
        /// </summary>
        Positive5 = 3,

        /// <summary>
        /// DRAMChannelDEF voltage type
        /// </summary>
        DRAMChannelDEF = 4,
        
        /// <summary>
        /// CPU_VCCSA voltage type
        /// </summary>
        CPU_VCCSA = 5,

        /// <summary>
        /// DRAMChannelABC voltage type
        /// </summary>
        DRAMChannelABC = 6,

        /// <summary>
        /// PCHCore voltage type
        /// </summary>
        PCHCore = 7,

        /// <summary>
        /// CPU_VCCIO voltage type
        /// </summary>
        CPU_VCCIO = 8,

        /// <summary>
        /// DDRVPPChannelABC voltage type
        /// </summary>
        DDRVPPChannelABC = 9,

        /// <summary>
        /// DDRVPPChannelDEF voltage type
        /// </summary>
        DDRVPPChannelDEF = 10,
    }
}
