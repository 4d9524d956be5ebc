namespace Norrano.GraphicsCard.AMD
{
    /// <summary>
    /// Enumerations for ATI Radeon graphics card's hardware monitor.
    /// </summary>
    public enum AmdRadeonHardwareMonitorTypes
    {
        /// <summary>
        /// The numbering matches NvidiaHardwareMonitorTypes only up to 5. Vddc (6) and
        /// ActivityPercent (7) have different meanings under the NVIDIA enum.
        /// </summary>
        Unknown = 0,
        FanSpeed4Rpm = 1,
        FanSpeed4Percent = 2,
        Temperature = 3,
        EngineClock = 4,
        MemoryClock = 5,
        Vddc = 6,
        ActivityPercent = 7,
        Voltage = 8,
    }

    /// <summary>
    /// Enumerations for ATI Radeon graphics card tunning features.
    /// </summary>
    public enum AmdRadeonTunningFeatures
    {
        /// <summary>
        /// Unknown is 0 and is treated by FindData.IndexOf as "no feature", so it always yields -1.
        /// </summary>
        Unknown = 0,
        EngineClock = 1,
        MemoryClock = 2,
        FanSpeed = 3,
        PowerTarget = 4
    }
}
