namespace Norrano.WinRegistry
{
    /// <summary>
    /// Builds the registry path of another company's software: SOFTWARE\company\folder.
    /// </summary>
    public static class RegistrySoftwareKeyPath
    {
        private const string REG_SUBKEY_ROOT = @"SOFTWARE";

        /// <summary>
        /// The company's key with its sub folders; not personalized, the sub folders stand under SOFTWARE alone.
        /// </summary>
        public static string Get(string companyName, bool isPersonality, string subFolderName)
        {
            string path = isPersonality && !string.IsNullOrEmpty(companyName)
                ? string.Format(@"{0}\{1}", REG_SUBKEY_ROOT, companyName)
                : REG_SUBKEY_ROOT;

            return string.IsNullOrEmpty(subFolderName) ? path : string.Format(@"{0}\{1}", path, subFolderName);
        }
    }
}
