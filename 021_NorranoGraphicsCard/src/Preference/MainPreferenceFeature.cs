namespace Norrano.GraphicsCard.Preference
{
    /// <summary>
    /// Enumerations of vTuner's preference feature
    /// </summary>
    public enum MainPreferenceFeature
    {
        /// <summary>
        /// The members are numbered from 0 with no gaps, so the value can serve as a position in an
        /// ordered list of preferences.
        /// </summary>
        vTunerAutoStart = 0,
        vTunerMinimize = 1,
        vTunerSyncAll = 2,
        vTunerTemperatureUnit = 3,
        hwMonitorAutoStart = 4,
        hwMonitorMinimize = 5,
    }
}
