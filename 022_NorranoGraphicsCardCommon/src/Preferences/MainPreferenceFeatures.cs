namespace Norrano.GraphicsCard.Common.Preferences
{
    /// <summary>
    /// Describes the main preference options.
    /// </summary>
    public enum MainPreferenceFeatures : int
    {
        /// <summary>
        /// Member names are written as registry value names, so renaming one loses its stored
        /// setting.
        /// </summary>
        vTunerAutoStart = 0,

        vTunerMinimize = 1,

        vTunerSyncAll = 2,

        vTunerTemperatureUnit = 3,

        hwMonitorAutoStart = 4,

        hwMonitorMinimize = 5
    }
}
