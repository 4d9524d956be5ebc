namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
    /// <summary>
    /// Definition for different motherboard platform series.
    /// </summary>
    public enum MotherboardPlatformSeries
    {
        /// <summary>
        /// Unknow motherboard platform series.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Motherboard platform series of Z200.
        /// </summary>
        Z200,
        /// <summary>
        /// Motherboard platform series of X299.
        /// </summary>
        X299,
        /// <summary>
        /// Motherboard platform series of Z300.
        /// </summary>
        Z300,
        /// <summary>
        /// Motherboard platform series of Z390.
        /// </summary>
        Z390,
        /// <summary>
        /// Values are implicit. Unknown is 0 and Z200 through Z390 are 1 to 4, so X299G is 5 and
        /// Z490 is 6. Inserting a member above these shifts every later value.
        /// </summary>
        X299G,
        Z490
    }//End of enum MotherboardPlatformSeries
}
