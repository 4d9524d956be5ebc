namespace Norrano.GraphicsCard
{
    /// <summary>
    /// Supported detecting types of GraphicsCard.
    /// </summary>
    public enum GraphicsCardDetectingTypes
    {
        /// <summary>
        /// Auto-scan Amd and Nvidia to find existing one.
        /// </summary>
        Scan = 0,
        /// <summary>
        /// Graphics card not exist, used for test/debug.
        /// </summary>
        NotExist = 1,
        /// <summary>
        /// Default GraphicsCard driver, used for sample in Windows OS.
        /// </summary>
        Exist = 2,
    }
}
