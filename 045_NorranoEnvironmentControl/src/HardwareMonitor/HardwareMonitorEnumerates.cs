namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Order sets the numeric values, None = 0 through Power = 6, so new members go at the end.
    /// </summary>
    public enum SensorTypes
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        None,

        /// <summary>
        /// Indicate voltage sensor.
        /// </summary>
        Voltage,

        /// <summary>
        /// Indicate mhz sensor.
        /// </summary>
        Frequency,
        /// <summary>
        /// Indicate temperature sensor.
        /// </summary>
        Temperature,

        /// <summary>
        /// Indicate fan sensor.
        /// </summary>
        Fan,

        /// <summary>
        /// Indicate control sensor.
        /// </summary>
        Control,

        /// <summary>
        /// Indicate power consumption sensor.
        /// </summary>
        Power
    }

    public enum HardwareMonitorSourceTypes
    {
        /// <summary>
        /// None is 0 and is the value a new field holds before it is set.
        /// </summary>
        None,
        HwRegister,
        SMI
    }
}
