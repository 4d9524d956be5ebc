namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
    /// <summary>
    /// Definition for different motherboard platform series.
    /// </summary>
    public enum AmdMotherboardPlatformSeries
    {
        /// <summary>
        /// Unknow motherboard platform series.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Motherboard platform series of X300.
        /// </summary>
        X300,
        /// <summary>
        /// Motherboard platform series of X399.
        /// </summary>
        X399,
        /// <summary>
        /// Motherboard platform series of X400.
        /// </summary>
        X400,
        /// <summary>
        /// Motherboard platform series of X500.
        /// </summary>
        X500,
        /// <summary>
        /// Motherboard platform series of X599.
        /// </summary>
        X599,
        /// <summary>
        /// Motherboard platform series of B550.
        /// </summary>
        B550,
        /// <summary>
        /// Values are implicit. Unknown is 0 and X300 through B550 are 1 to 6, so A520 is 7, X500s
        /// is 8, X600 is 9 and X800 is 10. Reordering or inserting above these shifts them.
        /// </summary>
        A520,
        X500s,
        X600,
        X800,
        /// <summary>
        /// The platforms whose boards carry the OC panel buttons (007 OcButtonService). No
        /// platform digit given here names them, so AmdMotherboardGroupParser.To never gives them.
        /// </summary>
        PlatformA,
        PlatformM,
        PlatformY
    }//End of enum MotherboardPlatformSeries
}
