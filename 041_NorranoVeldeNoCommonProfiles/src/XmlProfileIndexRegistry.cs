/*
 * Keeps track of the current overclock profile in the registry: a profile index, the name of its
 * XML file, and the path of the last exported profile, all as values under one subkey of the local
 * machine hive. The constructor resolves and creates that subkey, then writes default values when
 * either the index or the file name value is missing. The public setters raise any index below 1
 * to 1 and hand off to private writers; the getters go through private readers that start from the
 * defaults (index 1, "ocProfile1.xml", or an empty export path) and replace them only with values
 * actually found. Every read and write goes through the single registry handle and the
 * BaseKey/Subkey pair set during construction.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Norrano.VeldeNo.Common.Profiles
{
    internal class XmlProfileIndexRegistry
    {
        /// <summary>
        /// Product name passed to InitObjects; the actual subkey path comes from
        /// RegistryNorranoKeyPath.Get.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// Registry value names; the same index value is read both for the profile and for the
        /// export lookup.
        /// </summary>
        private const string STR_KEYNAME_OVERCLOCK_PROFILE_INDEX = "ocProfieIndex";
        private const string STR_KEYNAME_OVERCLOCK_PROFILE_NAME = "ocProfieName";
        private const string STR_KEYNAME_OVERCLOCK_EXPORT_PROFILE_NAME = "ocExportProfieName";

        /// <summary>
        /// Lowest valid profile index; setters clamp to it and readers return it when the stored
        /// value is 0 or absent.
        /// </summary>
        private const int VAL_OC_IDX_START = 1; //To start from 1 onwards.

        /// <summary>
        /// Prefix and extension of default profile file names, giving names such as
        /// "ocProfile3.xml" for index 3.
        /// </summary>
        private const string STR_OC_PROFILE_PREFIX_NAME = "ocProfile";
        private const string STR_PROFILE_EXTENSION = "xml";

        #region "members declaration"

        /// <summary>
        /// Single registry helper shared by all methods; each private method returns early without
        /// touching the registry if it is null.
        /// </summary>
        Norrano.WinRegistry.RegistryKeyHandle m_registryKeyManager;

        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }

        #endregion //"members declaration"

        /// <summary>
        /// Construction touches the registry and can throw, because InitObjects and CreateIndexKey
        /// rethrow their exceptions.
        /// </summary>
        public XmlProfileIndexRegistry()
        {
            //Initialize objects with proper values.
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);

            // Both values must exist; if only the file name is missing, CreateIndexKey also resets
            // an existing index back to 1.
            if (false == this.IsKeyExist())
            {
                this.CreateIndexKey();
            }
        }

        //Public methods.
        #region "funcs_public"

        /// <summary>
        /// Retrieve the latest Profile Index For Overclock.
        /// </summary>
        /// <param name="pProfileIndex">Returned profile index</param>
        /// <param name="pProfileFileName">Returned profile file name</param>
        public void GetProfileIndexForOverclock(out int pProfileIndex, out string pProfileFileName)
        {
            // The try/catch passes exceptions through unchanged. Most read failures are absorbed
            // inside RetrieveIndexKeyForOverclock, so callers usually get the defaults.
            try
            {
                this.RetrieveIndexKeyForOverclock(out pProfileIndex, out pProfileFileName);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set new Profile Index For Overclock.
        /// </summary>
        /// <param name="newProfileIndex">New Profile Index</param>
        public void SetProfileIndexForOverclock(int newProfileIndex, string newProfileFileName)
        {
            // Values of 0 or below become 1; for example, -5 is stored as index 1, with the
            // caller's file name kept.
            if (newProfileIndex < VAL_OC_IDX_START)
            {
                newProfileIndex = VAL_OC_IDX_START;
            }

            try
            {
                this.UpdateIndexKeyForOverclock(newProfileIndex, newProfileFileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set new Profile Index For Overclock.
        /// </summary>
        /// <param name="newProfileIndex">New Profile Index</param>
        public void SetProfileIndexForOverclock(int newProfileIndex)
        {
            if (newProfileIndex < VAL_OC_IDX_START)
            {
                newProfileIndex = VAL_OC_IDX_START;
            }

            try
            {
                // The file name is built from the clamped index, so SetProfileIndexForOverclock(0)
                // writes index 1 and "ocProfile1.xml".
                string strNewProfileFileName = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, newProfileIndex, STR_PROFILE_EXTENSION);
                this.UpdateIndexKeyForOverclock(newProfileIndex, strNewProfileFileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// reset profile script to the first profile.
        /// </summary>
        public void ResetProfileIndexForOverclock()
        {
            // Passing false means a full reset to index 1 and "ocProfile1.xml".
            this.ResetProfileIndexForOverclock(false);
        }

        /// <summary>
        /// reset profile script to the first profile.
        /// </summary>
        /// <param name="bNoFile">remove profile file portion only.</param>
        public void ResetProfileIndexForOverclock(bool bNoFile)
        {
            try
            {
                // Writes index 0 and an empty name rather than deleting the values.
                // RetrieveIndexKeyForOverclock then rejects both, because 0 < 1 and the name is
                // empty, so a later Get still reports 1 and "ocProfile1.xml".
                if (bNoFile == true)
                {
                    m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, 0);
                    m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, string.Empty);
                }
                else
                {
                    // Goes through the public setter, so the file name is derived as
                    // "ocProfile1.xml". Any exception from either branch is swallowed by the empty
                    // catch below.
                    this.SetProfileIndexForOverclock(VAL_OC_IDX_START);
                }
            }
            catch
            {
            }
        }

        #region "export files"

        /// <summary>
        /// Set new Profile Index For Overclock.
        /// </summary>
        /// <param name="newProfileIndex">New Profile Index</param>
        /// <param name="newXmlFilePath">New Export profile file path</param>
        public void SetExportProfileIndexForOverclock(int newProfileIndex, string newXmlFilePath)
        {
            // The index is clamped, but UpdateExportIndexKeyForOverclock writes only the path; the
            // index value is left unchanged.
            if (newProfileIndex < VAL_OC_IDX_START)
            {
                newProfileIndex = VAL_OC_IDX_START;
            }

            try
            {
                this.UpdateExportIndexKeyForOverclock(newProfileIndex, newXmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve the latest export profile path.
        /// </summary>
        /// <param name="pCurrentXmlFilePath">Returned file path.</param>
        public void GetExportProfileIndexForOverclock(out string pCurrentXmlFilePath)
        {
            // The index read alongside the path is discarded here; only the path is returned.
            int nIndex = 0;
            pCurrentXmlFilePath = string.Empty;

            try
            {
                this.RetrieveExportIndexKeyForOverclock(out nIndex, out pCurrentXmlFilePath);
            }
            catch
            {
                // Any failure, including one from a registry read, yields an empty path instead of
                // an exception.
                pCurrentXmlFilePath = string.Empty;
            }
        }

        #endregion //"export files"

        #endregion //"funcs_public"

        //Private methods.
        #region "funcs_private"

        //Core registry method.

        /// <summary>
        /// Initialize objects by getting specific productName.
        /// </summary>
        /// <param name="productName"> The productName string</param>
        private void InitObjects(string productName)
        {
            try
            {
                // Creates the handle only once, so repeated calls reuse it.
                if (null == m_registryKeyManager)
                {
                    m_registryKeyManager = new Norrano.WinRegistry.RegistryKeyHandle();
                }

                this.ProductName = productName;
                // All values live under HKEY_LOCAL_MACHINE.
                this.BaseKey = RegistryHive.LocalMachine;

                string strCurrentProductName = string.Empty;
                string strSubkey = string.Empty;

                // Resolves both the product key and the full subkey from the product name; both
                // are created below if absent, product key first.
                Norrano.WinRegistry.RegistryNorranoKeyPath.Get(productName, true, out strCurrentProductName, out strSubkey);
                this.Subkey = strSubkey;

                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, strCurrentProductName))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, strCurrentProductName);
                }

                // Subkey is assigned before this check, so every later method works on the path
                // created here.
                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Create the strKeyIndex key in Registry Read when start first.
        /// </summary>
        private void CreateIndexKey()
        {
            // When first Initial VeldeNo Reg.
            string strKeyName = string.Empty;
            string strProfileName = string.Empty;
            UInt32 uIndex = 0;

            // A missing handle or subkey makes this a silent no-op, and the constructor then
            // continues with no defaults written.
            if (null == m_registryKeyManager)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            try
            {
                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
                }

                // OC profile index
                strKeyName = STR_KEYNAME_OVERCLOCK_PROFILE_INDEX;
                // Seeds the index with 1 rather than 0, so readers never see the rejected value 0
                // on first use.
                uIndex = VAL_OC_IDX_START;          //Drop the zero problem.
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, strKeyName, uIndex);

                // OC profile name
                strKeyName = STR_KEYNAME_OVERCLOCK_PROFILE_NAME;
                // The default name matches the index written just above: "ocProfile1.xml".
                strProfileName = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, VAL_OC_IDX_START, STR_PROFILE_EXTENSION);
                m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, strKeyName, strProfileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// update the strKeyIndex key in Registry Function by slider point.
        /// </summary>
        /// <param name="profileIndex">The profile index with specific key.</param>
        /// <param name="profileFileName">Profile File name.</param>
        private void UpdateIndexKeyForOverclock(int profileIndex, string profileFileName)
        {
            // Null guards return silently instead of throwing, so a caller's write may simply not
            // happen.
            UInt32 uIndex = 0;

            if (null == m_registryKeyManager)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            // An empty file name cancels the whole update, so neither the index nor the name is
            // written.
            if (string.IsNullOrEmpty(profileFileName))
            {
                return;
            }

            try
            {
                // Recreates the subkey if it was removed after construction, so the writes below
                // have a target.
                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
                }

                //Update profile index.
                uIndex = Convert.ToUInt32(profileIndex);
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, uIndex);

                //Update file name index.
                m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, profileFileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve strKeyIndex in Registry and return it's index.
        /// </summary>
        /// <param name="pProfileIndex">return profile index</param>
        /// <param name="pProfileFileName">Return profile file name</param>
        private void RetrieveIndexKeyForOverclock(out int pProfileIndex, out string pProfileFileName)
        {
            UInt32 uIndex = 0;
            string strProfileFileName = string.Empty;

            // Defaults are set first so that every early return below still gives the caller a
            // usable index 1 and "ocProfile1.xml".
            pProfileIndex = VAL_OC_IDX_START;       //Drop the zero problem.
            pProfileFileName = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, pProfileIndex, STR_PROFILE_EXTENSION);

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (null == m_registryKeyManager)
            {
                return;
            }

            // If the subkey or either value is missing, the defaults are returned unchanged.
            if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX))
            {
                return;
            }

            if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME))
            {
                return;
            }

            try
            {
                // Exceptions from these two reads are swallowed by the empty catch, leaving any
                // defaults not yet replaced.
                m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, out uIndex);
                m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, out strProfileFileName);

                // A stored index of 0, as written by ResetProfileIndexForOverclock(true), fails
                // this test and the default 1 is kept.
                if (uIndex >= VAL_OC_IDX_START)
                {
                    pProfileIndex = Convert.ToInt32(uIndex);
                }

                // Index and name are validated separately, so a valid stored index can be paired
                // with the default name, and the reverse.
                if (false == string.IsNullOrEmpty(strProfileFileName))
                {
                    pProfileFileName = strProfileFileName;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// To check for both keys existance status.
        /// </summary>
        /// <returns> true if found, false when either one of the keys not found. </returns>
        private bool IsKeyExist()
        {
            // Short-circuits: the name value is checked only when the index value exists.
            bool bKeyFound = false;

            bKeyFound = this.IsKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_INDEX);
            if (false == bKeyFound)
            {
                return bKeyFound;
            }

            bKeyFound = this.IsKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_NAME);
            return bKeyFound;
        }

        /// <summary>
        /// Check for key's existance status.
        /// </summary>
        /// <param name="keyName">Key name</param>
        /// <returns>true if found, false when target key not found.</returns>
        private bool IsKeyExist(string keyName)
        {
            bool bKeyFound = false;
            // An empty name returns false before any registry access.
            if (keyName.Length == 0)
            {
                return bKeyFound;
            }

            if (null == m_registryKeyManager)
            {
                return bKeyFound;
            }

            try
            {
                // A missing subkey counts as "not found" rather than an error.
                if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return bKeyFound;
                }

                if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, keyName))
                {
                    return bKeyFound;
                }

                bKeyFound = true;
            }
            catch
            {
                throw;
            }

            return bKeyFound;
        }

        /// <summary>
        /// update the export filepath key in Registry 
        /// </summary>
        /// <param name="profileIndex">The profile index with specific key</param>
        /// <param name="newXmlFilePath">The new export profile path.</param>
        private void UpdateExportIndexKeyForOverclock(int profileIndex, string newXmlFilePath)
        {
            if (null == m_registryKeyManager)
            {
                return;
            }

            // IsNullOrWhiteSpace also covers null and empty, so a blank subkey or path stops the
            // write silently.
            if ((string.IsNullOrEmpty(this.Subkey)) || (string.IsNullOrWhiteSpace(this.Subkey)))
            {
                return;
            }

            if ((string.IsNullOrEmpty(newXmlFilePath)) || (string.IsNullOrWhiteSpace(newXmlFilePath)))
            {
                return;
            }

            // Unlike the other private methods, this one has no try/catch; registry exceptions
            // reach SetExportProfileIndexForOverclock, which rethrows them.
            if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
            }

            // profileIndex is not stored; only the export path value is written.
            m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_EXPORT_PROFILE_NAME, newXmlFilePath);
        }

        /// <summary>
        /// retrieve the export filepath key in Registry 
        /// </summary>
        /// <param name="pProfileIndex">The profile index with specific key</param>
        /// <param name="pCurrentXmlFilePath">The current xml file path from registry</param>
        private void RetrieveExportIndexKeyForOverclock(out int pProfileIndex, out string pCurrentXmlFilePath)
        {
            UInt32 uIndex = 0;
            string strCurrentXmlFilePath = string.Empty;

            uIndex = 0;
            strCurrentXmlFilePath = string.Empty;
            // The export path defaults to empty rather than a generated file name, unlike the
            // profile name.
            pProfileIndex = VAL_OC_IDX_START;       //Drop the zero problem.
            pCurrentXmlFilePath = string.Empty;

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (null == m_registryKeyManager)
            {
                return;
            }

            if (false == m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            // The profile index value must also exist, so the export path is reported as empty
            // when the index value is missing, even if a path was stored.
            if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX))
            {
                return;
            }

            if (false == m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_EXPORT_PROFILE_NAME))
            {
                return;
            }

            // Not wrapped in a try; exceptions here go to GetExportProfileIndexForOverclock, which
            // turns them into an empty path.
            m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, out uIndex);
            m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_EXPORT_PROFILE_NAME, out strCurrentXmlFilePath);

            if (uIndex >= VAL_OC_IDX_START)
            {
                pProfileIndex = Convert.ToInt32(uIndex);
            }

            // A path made only of spaces is treated as absent, and the empty default is kept.
            if ((false == string.IsNullOrEmpty(strCurrentXmlFilePath)) && (false == string.IsNullOrWhiteSpace(strCurrentXmlFilePath)))
            {
                pCurrentXmlFilePath = strCurrentXmlFilePath;
            }
        }

        #endregion //"funcs_private"

    }
}
