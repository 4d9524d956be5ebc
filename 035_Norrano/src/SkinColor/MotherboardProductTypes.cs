namespace Norrano.SkinColor
{
    /// <summary>
    /// None is 0 and the default; the first four lines take 1 to 4.
    /// </summary>
    public enum MotherboardProductTypes
    {
        None,
        Standard,
        Gaming,
        Overclock,
        Aorus,
        /// <summary>
        /// Set to 0x1000 (4096), well apart from the implicit values 0 to 4.
        /// </summary>
        Standard4TurboX = 0x1000,
        /// <summary>
        /// The board with the second (sub-zero) temperature controller, as 045's
        /// SubzeroTemperatureDetect asks for it.
        /// </summary>
        SubZero = 0x1001,
    }
}
