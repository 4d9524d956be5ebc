namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// Represents fan fan control level type.
    /// </summary>
    public enum SmartFanLevels
    {
        /// <summary>
        /// Represents a common value of fan control level.
        /// </summary>
        Unknow                                          = 0,
        /// <summary>
        /// Represents fan silent type value of fan control level.
        /// </summary>
        Silent                                          = 1,
        /// <summary>
        /// Represents fan standard type value of fan control level.
        /// </summary>
        Standard                                        = 2,
        /// <summary>
        /// Represents fan performance type value of fan control level.
        /// </summary>
        Performance                                     = 3,
        /// <summary>
        /// Represents fan extreme type value of fan control level.
        /// </summary>
        Extreme                                         = 4,
    }
}
