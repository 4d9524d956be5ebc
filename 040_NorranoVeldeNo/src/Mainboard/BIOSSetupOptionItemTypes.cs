namespace Norrano.VeldeNo.Mainboard
{
    /// <summary>
    /// BIOS Setup Option properties Types.
    /// </summary>
    internal enum BIOSSetupOptionItemTypes
    {
        /// <summary>
        /// Zero means no option type is selected.
        /// </summary>
        None = 0,
        CPU_Ratio51 = 1,
    }
}
