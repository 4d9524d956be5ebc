namespace Norrano.VeldeNo.Common.Profiles
{
    /// <summary>
    /// profile save type.
    /// </summary>
    public enum ProfileSaveTypes
    {
        /// <summary>
        /// The values are explicit, so a stored or serialized 0 always means registry storage.
        /// </summary>
        WindowsRegistry = 0,
        File,
    }
}
