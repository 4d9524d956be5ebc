/*
 * Stores the current overclock profile as a pair of registry values under a product subkey in
 * HKLM: a DWORD index and a string file name. The constructor resolves and creates the subkey
 * path, writes index 1 with "gpucfg1.xml" when either value is missing, and can then start a
 * watcher on the index value that raises Changed. Get reads the pair with fallbacks and never
 * throws, Set writes the pair, and Reset either restores index 1 or clears both values. Dispose
 * only stops the watcher.
 */
using System;
using Norrano.WinRegistry;

namespace Norrano.GraphicsCard.Common.Profiles
{
    public class ProfileIndex : IDisposable
    {
        #region Variables
        /// <summary>
        /// Passed to InitObjects as the product name, so it selects the subkey this instance reads
        /// and writes.
        /// </summary>
        const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "V-TUNER";

        /// <summary>
        /// These two value names are written together: a DWORD holding the profile index and a
        /// string holding its file name.
        /// </summary>
        const string STR_KEYNAME_OVERCLOCK_PROFILE_INDEX = "ocProfieIndex";
        const string STR_KEYNAME_OVERCLOCK_PROFILE_NAME  = "ocProfieName";
        /// <summary>
        /// Lowest index that is stored or reported; Set raises smaller numbers to it, and reads
        /// below it fall back to it.
        /// </summary>
        const int    VAL_OC_IDX_START = 1;
        /// <summary>
        /// Prefix, index and extension join as prefix + n + "." + extension, so index 3 gives
        /// "gpucfg3.xml", the same leaf name SaveConfigFile builds for that index.
        /// </summary>
        const string STR_OC_PROFILE_PREFIX_NAME = "gpucfg";
        const string STR_PROFILE_EXTENSION = "xml";

        /// <summary>
        /// Registry accessor created in InitObjects; every read and write goes through it, and most
        /// methods return quietly when it is null.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        /// <summary>
        /// Watcher on the index value, created once by BeginEventNotification and kept after
        /// Dispose stops it.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr;
        #endregion

        #region Constructor / DeConstructor
        public ProfileIndex() : this(true) { /*Empty*/ }
        public ProfileIndex(bool bEnableEventNotification)
        {
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
            // Existing values are never overwritten here, but if only one of the two values
            // exists, both are reset to index 1.
            if (!this.CheckKeyExist())
            {
                this.CreateIndexKey();
            }

            if (bEnableEventNotification)
            {
                // The result is ignored, so if the values are missing or creating the watcher
                // throws, the instance still works but never raises Changed.
                this.BeginEventNotification();
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised through OnChanged for each change the watcher reports on the index value; a write
        /// that changes only the name value is not watched.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Properties
        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName { get; protected set; }

        public Microsoft.Win32.RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }

        /// <summary>
        /// Class Dispose Check
        /// </summary>
        public bool IsDisposed { get; protected set; }
        #endregion

        #region Methods
        /// <summary>
        /// The out values start as 1 and "gpucfg1.xml", and any failure leaves those defaults,
        /// because RetrieveIndexKeyForOverclock assigns them before reading.
        /// </summary>
        public void Get(out int pProfileIndex, out string pProfileFileName)
        {
            pProfileIndex = VAL_OC_IDX_START;
            pProfileFileName = string.Format("{0}{1}.{2}",
                STR_OC_PROFILE_PREFIX_NAME,
                pProfileIndex.ToString(),
                STR_PROFILE_EXTENSION);

            try
            {
                this.RetrieveIndexKeyForOverclock(out pProfileIndex, out pProfileFileName);
            }
            catch
            { /*Empty*/ }
        }

        /// <summary>
        /// The name is stored as given, not derived from the index; an empty or whitespace name
        /// makes this a silent no-op, while registry errors propagate.
        /// </summary>
        public void Set(int newProfileIndex, string newProfileFileName)
        {
            if (newProfileIndex < VAL_OC_IDX_START)
                newProfileIndex = VAL_OC_IDX_START;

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
        /// Derives the file name from the index: Set(4) stores 4 and "gpucfg4.xml", and Set(0) or a
        /// negative value stores 1.
        /// </summary>
        public void Set(int newProfileIndex)
        {
            string oldSpeedNewProfileFileName = string.Empty;
            int    oldProfileIndex = 0;
            string oldProfileFileName = string.Empty;

            if (newProfileIndex < VAL_OC_IDX_START)
                newProfileIndex = VAL_OC_IDX_START;

            try
            {
                // Get swallows read failures, so the comparison is then made against the default
                // index 1.
                this.Get(out oldProfileIndex, out oldProfileFileName);
                // Skipping the write here also keeps any custom name stored by the two-argument
                // Set.
                if (newProfileIndex == oldProfileIndex)
                    return;

                oldSpeedNewProfileFileName = string.Format("{0}{1}.{2}",
                    STR_OC_PROFILE_PREFIX_NAME,
                    newProfileIndex.ToString(),
                    STR_PROFILE_EXTENSION);
                this.UpdateIndexKeyForOverclock(newProfileIndex, oldSpeedNewProfileFileName);
            }
            catch
            {
                throw;
            }
        }

        public void Reset()
        {
            this.Reset(false);
        }

        public void Reset(bool bNoFile)
        {
            if (null == m_registryKeyManager) return;

            try
            {
                if (bNoFile)
                {
                    // Writes 0 and an empty name without Set's clamp; Get still reports 1 and
                    // "gpucfg1.xml", because it ignores values below 1 and empty names.
                    m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, 0);
                    m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, string.Empty);
                }
                else
                {
                    // Goes through Set, so nothing is written when the stored index is already 1.
                    this.Set(VAL_OC_IDX_START);
                }
            }
            catch
            { /*Empty*/ }
        }
        #endregion

        #region IDisposable Methods
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first are no-ops.
            if (this.IsDisposed) return;

            if (disposing)
            {
                // Stops the watcher but keeps the handler subscribed and the accessor alive, so
                // later Get and Set calls still reach the registry.
                this.TerminateNotification();
            }

            this.IsDisposed = true;
        }
        #endregion

        #region Methods - EventHandler
        protected void OnChanged()
        {
            if (null == this.Changed) return;

            this.Changed(this, EventArgs.Empty);
        }
        #endregion

        #region Methods - Helper
        /// <summary>
        /// ***** Description *****
        /// 
        /// 1. Initialize m_registryKeyManager & ProductName & BaseKey & Subkey
        /// 2. Create the root sub key if missing
        /// 3. Create the product sub key if missing
        /// </summary>
        /// <param name="productName">Product folder name under the root key</param>
        private void InitObjects(string productName)
        {
            try
            {
                if (null == m_registryKeyManager)
                    m_registryKeyManager = new RegistryKeyHandle();

                this.ProductName = productName;
                // Always HKLM; creating keys there normally needs administrative rights, and
                // failures here propagate out of the constructor.
                this.BaseKey = Microsoft.Win32.RegistryHive.LocalMachine;

                string pDefinitionRootPath;
                string pSubkey;
                // The second argument's meaning is defined by RegistryNorranoKeyPath; the root
                // path is created before the product subkey beneath it.
                RegistryNorranoKeyPath.Get(productName, true, out pDefinitionRootPath, out pSubkey);
                this.Subkey = pSubkey;

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, pDefinitionRootPath))
                    m_registryKeyManager.CreateSubKey(this.BaseKey, pDefinitionRootPath);

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, pSubkey))
                    m_registryKeyManager.CreateSubKey(this.BaseKey, pSubkey);
            }
            catch
            { throw; }
        }

        private void CreateIndexKey()
        {
            string stringKeyName = string.Empty;
            string newStringKeyValue = string.Empty;
            uint newDwordKeyValue = 0;

            if (null == m_registryKeyManager) return;
            // Returns without writing when no subkey was resolved, so CheckKeyExist later fails
            // and notification never starts.
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return;

            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);


                /* Overclock */
                stringKeyName = STR_KEYNAME_OVERCLOCK_PROFILE_INDEX;
                newDwordKeyValue = VAL_OC_IDX_START;
                // The index is written before the name; if the name write throws, the index stands
                // alone, and the next construction rewrites both.
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, stringKeyName, newDwordKeyValue);

                stringKeyName = STR_KEYNAME_OVERCLOCK_PROFILE_NAME;
                newStringKeyValue = string.Format("{0}{1}.{2}",
                    STR_OC_PROFILE_PREFIX_NAME,
                    VAL_OC_IDX_START,
                    STR_PROFILE_EXTENSION);
                m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, stringKeyName, newStringKeyValue);
            }
            catch
            { throw; }
        }

        private void UpdateIndexKeyForOverclock(int profileIndex, string profileFileName)
        {
            uint newDwordKeyValue = 0;

            if (null == m_registryKeyManager) return;
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return;
            // An empty name skips both writes, so an index is never stored here without a name.
            if (string.IsNullOrEmpty(profileFileName) || string.IsNullOrWhiteSpace(profileFileName)) return;

            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);

                // Both callers clamp the index to at least 1, so this conversion cannot overflow.
                newDwordKeyValue = Convert.ToUInt32(profileIndex);
                // Because the index is written first, the watched value changes while the old name
                // is still stored.
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, newDwordKeyValue);
                m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, profileFileName);
            }
            catch
            { throw; }
        }

        private void RetrieveIndexKeyForOverclock(out int pProfileIndex, out string pProfileFileName)
        {
            uint dwordKeyValue = 0;
            string stringKeyValue = string.Empty;

            pProfileIndex = VAL_OC_IDX_START;
            pProfileFileName = string.Format("{0}{1}.{2}",
                STR_OC_PROFILE_PREFIX_NAME,
                pProfileIndex.ToString(),
                STR_PROFILE_EXTENSION);

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return;
            if (null == m_registryKeyManager) return;

            // A missing subkey or value returns the defaults instead of throwing.
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX)) return;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME)) return;

            try
            {
                m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX, out dwordKeyValue);
                m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, STR_KEYNAME_OVERCLOCK_PROFILE_NAME, out stringKeyValue);

                // A stored 0, as written by Reset(true), keeps the default 1; a value above
                // int.MaxValue makes Convert.ToInt32 throw, and Get swallows that.
                if (dwordKeyValue >= VAL_OC_IDX_START)
                    pProfileIndex = Convert.ToInt32(dwordKeyValue);

                if (!string.IsNullOrEmpty(stringKeyValue))
                    pProfileFileName = stringKeyValue;
            }
            catch
            { throw; }
        }

        /// <summary>
        /// ***** Description *****
        /// 
        /// 1. Check exist Key
        /// </summary>
        private bool CheckKeyExist()
        {
            bool bResult = false;
            // True only when both values exist, checked index first.
            bResult = this.CheckKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_INDEX);
            if (!bResult)
                return bResult;

            bResult = this.CheckKeyExist(STR_KEYNAME_OVERCLOCK_PROFILE_NAME);
            if (!bResult)
                return bResult;

            return bResult;
        }

        /// <summary>
        /// ***** Description *****
        /// 1. Confirm the subkey exists
        /// 2. Confirm the value name exists
        /// 
        /// Return Parameters
        /// True:   The query field is found.
        /// False:  Query field not retrieved.
        /// </summary>
        /// <param name="keyName">Specify the name of the query field</param>
        private bool CheckKeyExist(string keyName)
        {
            bool bResult = false;

            // An empty name counts as not found.
            if (0 == keyName.Length)
                return bResult;

            if (null == m_registryKeyManager)
                return bResult;

            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    return bResult;

                if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, keyName))
                    return bResult;

                bResult = true;
            }
            catch
            {
                // A registry error counts as not found, which makes the constructor rewrite the
                // defaults.
                bResult = false;
            }

            return bResult;
        }

        private bool BeginEventNotification()
        {
            bool bResult = false;
            string subKey = string.Empty;

            // A later call restarts the existing watcher without checking the values again.
            if (null != m_registryValueChangeMgr)
            {
                m_registryValueChangeMgr.Start();
                bResult = true;
                return bResult;
            }

            try
            {
                if (!this.CheckKeyExist()) return bResult;

                // Each backslash in the subkey path is doubled before the path is passed to
                // RegistryValueChange.
                subKey = this.Subkey.Replace("\\", "\\\\");
                // Uses Registry.LocalMachine to match BaseKey, and is given only the index value
                // name.
                m_registryValueChangeMgr = new RegistryValueChange(Microsoft.Win32.Registry.LocalMachine,
                    subKey, STR_KEYNAME_OVERCLOCK_PROFILE_INDEX);
                m_registryValueChangeMgr.RegistryValueChanged += RegistryValueChange_ProfileIndex;
                m_registryValueChangeMgr.Start();
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Forwards each watcher notification as Changed and drops the registry event arguments.
        /// </summary>
        private void RegistryValueChange_ProfileIndex(object sender, RegistryValueChangedEventArgs e)
        {
            this.OnChanged();
        }

        private void TerminateNotification()
        {
            // Does nothing when notification was never started.
            if (null != m_registryValueChangeMgr)
                m_registryValueChangeMgr.Stop();
        }
        #endregion
    }
}
