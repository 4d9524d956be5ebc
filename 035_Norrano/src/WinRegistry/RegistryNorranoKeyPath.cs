using System.Collections.Generic;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// Builds the registry paths of the company's products: [SOFTWARE\Norrano]\product\folder...
    /// relative to the hive the caller opens.
    /// </summary>
    public static class RegistryNorranoKeyPath
    {
        #region [ Definitions ]
        private const string REG_SUBKEY_ROOT = @"SOFTWARE";
        private const string REG_SUBKEY_ROOT_COMPANY = @"SOFTWARE\Norrano";
        #endregion

        /// <summary>
        /// The company key path.
        /// </summary>
        public static void Get(out string pCompanyKeyPath)
        {
            pCompanyKeyPath = REG_SUBKEY_ROOT_COMPANY;
        }

        /// <summary>
        /// The company key path (or SOFTWARE alone when not personalized) and the product key under it.
        /// </summary>
        public static void Get(string subkeySpecificFolderName, bool isPersonality, out string outT1Subkey, out string outT2Subkey)
        {
            outT1Subkey = isPersonality ? REG_SUBKEY_ROOT_COMPANY : REG_SUBKEY_ROOT;
            outT2Subkey = Combine(outT1Subkey, subkeySpecificFolderName);
        }

        /// <summary>
        /// The company key, the product key and the product's sub folder key.
        /// </summary>
        public static void Get(string subkeySpecificFolderName, string subFolderName, bool isPersonality,
            out string outT1Subkey, out string outT2Subkey, out string outT3Subkey)
        {
            Get(subkeySpecificFolderName, isPersonality, out outT1Subkey, out outT2Subkey);
            outT3Subkey = Combine(outT2Subkey, subFolderName);
        }

        /// <summary>
        /// The full path of the product's sub folders, in order.
        /// </summary>
        public static string Get(string subkeySpecificFolderName, bool isPersonality, params string[] subFolderNames)
        {
            string companyKey;
            string path;
            Get(subkeySpecificFolderName, isPersonality, out companyKey, out path);
            foreach (string subFolderName in subFolderNames)
            {
                path = Combine(path, subFolderName);
            }

            return path;
        }

        /// <summary>
        /// Splits a key path into the paths of each of its levels, from the top down to the key
        /// itself: A\B\C gives A, A\B and A\B\C.
        /// </summary>
        public static void ToPathList(string keyPath, ref List<string> pathList)
        {
            if (pathList == null)
            {
                pathList = new List<string>();
            }

            if (string.IsNullOrWhiteSpace(keyPath))
            {
                return;
            }

            string path = string.Empty;
            foreach (string name in keyPath.Split(new[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                path = Combine(path, name);
                pathList.Add(path);
            }
        }

        private static string Combine(string path, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return path;
            }

            return string.IsNullOrEmpty(path) ? name : path + @"\" + name;
        }
    }
}
