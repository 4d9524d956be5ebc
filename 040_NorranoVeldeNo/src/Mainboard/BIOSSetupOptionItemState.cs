namespace Norrano.VeldeNo.Mainboard
{
    /// <summary>
    /// BIOS Setup Option Item State.
    /// </summary>
    internal enum BIOSSetupOptionItemState
    {
        /// <summary>
        /// Zero means the state is not known, which keeps it apart from an explicit Disable.
        /// </summary>
        Unknown = 0,
        Disable = 1,
        Enable = 2,
    }
}
