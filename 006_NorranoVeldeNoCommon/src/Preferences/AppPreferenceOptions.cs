namespace Norrano.VeldeNo.Common.Preferences
{
    /// <summary>
    /// The preference an AppPreferences call reads or writes: the overclock config that runs after
    /// reboot, or the apply button that applies with the preferences.
    /// </summary>
    public enum AppPreferenceOptions
    {
        Overclock = 0,
        ApplyButtonWithPreference,
    }
}
