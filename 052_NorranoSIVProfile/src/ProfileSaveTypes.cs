namespace Norrano.SIV.Profile
{
    /// <summary>
    /// The storage type of profile.
    /// </summary>
    public enum ProfileSaveTypes
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Windows Registry
        /// </summary>
        WindowsRegistry = 1,
        /// <summary>
        /// File
        /// </summary>
        File,
    }
}
