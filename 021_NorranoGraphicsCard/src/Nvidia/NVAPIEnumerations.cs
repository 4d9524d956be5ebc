namespace Norrano.GraphicsCard.Nvidia
{
    /// <summary>
    /// Enumerations for nVidia graphics card's hardware monitor
    /// </summary>
    public enum NvidiaHardwareMonitorTypes
    {
        /// <summary>
        /// Values 6 to 9 are activity counters and Voltage is 10, so these numbers must not be
        /// exchanged with the AMD monitor enum.
        /// </summary>
        Unknown = 0,
        FanSpeed4Rpm = 1,
        FanSpeed4Percent = 2,
        Temperature = 3,
        EngineClock = 4,
        MemoryClock = 5,
        EngineActivityPercent = 6,
        FrameBufferActivityPercent = 7,
        VideoEngineActivityPercent = 8,
        BusInterfaceActivityPercent = 9,
        Voltage = 10
    }

    /// <summary>
    /// Enumerations for nvidia graphics card tunning Features
    /// </summary>
    public enum NvidiaTunningFeatures
    {
        /// <summary>
        /// Unknown is 0 and makes FindData.IndexOf return -1. PowerTarget is 6 here but 4 in
        /// AmdRadeonTunningFeatures.
        /// </summary>
        Unknown = 0,
        EngineClock = 1,
        MemoryClock = 2,
        FanSpeed = 3,
        MinimumCoreVoltage = 4,
        MaximumCoreVoltage = 5,
        PowerTarget = 6,
        ThermalTarget = 7
    }
}
