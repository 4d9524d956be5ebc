namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.RocketLake
{
    /// <summary>
    /// Base on different superION version
    /// </summary>
    internal enum IntelRocketLakeNoIt8795VIN1VoltageTypes   // SuperIO does NOT have IT8795, so the VIN1 are not the same as IT8795
    {
        /// <summary>
        /// Shares values with IntelRocketLakeVoltageTypes only up to CPU_VCCSA; from index six the
        /// two lists name different sensors.
        /// </summary>
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCSA,
        DDR12V,
        PCHCore,
        CPU_VCCIO,
        DDRVPP
    }

    /// <summary>
    /// Used when the SuperIO is IT8795; adds DDRVTT, so entries from DDRVTT onward sit one value
    /// higher than the non-IT8795 list.
    /// </summary>
    internal enum IntelRocketLakeVoltageTypes       // SuperIO is IT8795
    {
        CPU_VCore = 0,
        Positive3,
        Positive12,
        Positive5,
        CPU_VAXG,
        CPU_VCCSA,
        DDR,
        DDRVTT,
        PCHCore,
        CPU_VCCIO,
        DDRVPP
    }
}
