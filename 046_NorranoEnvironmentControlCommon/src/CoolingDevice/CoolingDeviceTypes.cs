namespace Norrano.EnvironmentControl.Common.CoolingDevice
{
    /// <summary>
    /// Cooling device types
    /// </summary>
    public enum CoolingDeviceTypes
    {
        /// <summary>
        /// Values are explicit, so stored or transmitted numbers stay stable.
        /// </summary>
        Fan = 0,
        FlowIndicator = 1,
        HeatPipe = 2,
        // A tachometer input that reads a graphics card's fan.
        GPU_FAN = 3
    }
}
