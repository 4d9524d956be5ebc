namespace Norrano.GraphicsCard.Profile
{
    /// <summary>
    /// Enumerations for GVCONFIG's fanctrl mode
    /// </summary>
    internal enum GVCONFIG_FANCTRL_MODE
    {
        /// <summary>
        /// Automatic is 0, so a zeroed mode value means automatic fan control.
        /// </summary>
        GVCONFIG_FANCTRL_MODE_AUTO = 0,
        GVCONFIG_FANCTRL_MODE_MANUAL = 1,
    }

    /// <summary>
    /// Enumerations of vTuner's profile save types
    /// </summary>
    public enum ProfileSaveTypes
    {
        /// <summary>
        /// WindowsRegistry is 0, so a zeroed save type selects the registry.
        /// </summary>
        WindowsRegistry = 0,
        File = 1,
    }
}
