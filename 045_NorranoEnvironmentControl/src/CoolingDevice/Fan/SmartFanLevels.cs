namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Define for Q-Fan Control's Predefined value name.
    /// </summary>
    /// <remarks>
    /// This enum is one to one mapping to Manual or Custom defined.
    /// This is for <seealso cref="IFanProfile" />
    /// </remarks>
    public enum SmartFanLevels
    {
        /// <summary>
        /// Accept predefined value to identity fan speed level.
        /// </summary>
        Unknow = 0,

        /// <summary>
        /// Accept predefined value to identity fan speed level.
        /// </summary>
        Silent,
            
        /// <summary>
        /// Accept predefined value to identity fan speed level.
        /// </summary>
        Standard,

        /// <summary>
        /// Accept predefined value to identity fan speed level.
        /// </summary>
        Performance,

        /// <summary>
        /// Accept predefined value to identity fan speed level.
        /// </summary>
        Extreme
    }
}
