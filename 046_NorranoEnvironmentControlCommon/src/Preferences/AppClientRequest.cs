/*
 * Stores two client-requested fan settings as DWORD values under a registry subkey in
 * HKEY_LOCAL_MACHINE. The constructor resolves the subkey path through RegistryNorranoKeyPath.Get
 * and creates each level that does not exist yet, so the later calls can expect it to be present.
 * Every reader and writer runs the same guards in order: a non-blank Subkey, a non-null handle,
 * then an existing subkey. When a guard fails or the registry call throws, the method returns a
 * default value instead of an exception. Readers also check that the value name exists, so an
 * unwritten setting reads as false or 2 without a read being attempted.
 */
using System;
using Microsoft.Win32;

namespace Norrano.EnvironmentControl.Common.Preferences
{
    using Norrano.WinRegistry;

    public class AppClientRequest
    {
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        private const string REG_SUBKEY_FOLDER = "ClientRequest";

        private const string REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED = "CPUOPTFanAlwaysFullSpeed";
        private const string REG_SMARTFAN_CUSTOM_LEVEL = "SmartFanCustomLevel";

        /// <summary>
        /// Flags stored for the full-speed setting; the reader compares against the enable value
        /// exactly, so any other stored number reads as disabled.
        /// </summary>
        private const UInt32 VAL_DISABLE_FLAG = 0;
        private const UInt32 VAL_ENABLE_FLAG = 1;

        /// <summary>
        /// Single handle created in InitObjects and shared by every reader and writer in this
        /// class.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }

        #region CTor

        public AppClientRequest()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
        }

        #endregion

        #region Methods

        public bool Enable4CPUOPTFanAlwaysFullSpeed(bool bEnableFlag)
        {
            bool result = false;
            UInt32 u32EnableFlag = VAL_DISABLE_FLAG;
            string szValueName = REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED;

            // IsNullOrWhiteSpace already covers the empty case; any blank path makes the method
            // return false without touching the registry.
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return result;

            if (m_registryKeyManager == null) return result;

            // The write is refused, not retried, if the subkey is gone; this method never
            // recreates it, only construction does.
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, this.Subkey)) return result;

            try
            {
                u32EnableFlag = (bEnableFlag == true) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
                m_registryKeyManager.WriteDwordValue(BaseKey, this.Subkey, szValueName, u32EnableFlag);
                result = true;
            }
            catch
            {
                // Any exception from the write is reduced to false, so callers learn only success
                // or failure.
                result = false;
            }

            return result;
        }

        public bool IsEnable4CPUOPTFanAlwaysFullSpeed()
        {
            bool result = false;
            UInt32 u32EnableFlag = VAL_DISABLE_FLAG;
            string szValueName = REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return result;

            if (m_registryKeyManager == null) return result;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, this.Subkey)) return result;

            // A value that was never written means false here, which avoids a read that would
            // throw.
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, this.Subkey, szValueName)) return result;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, this.Subkey, szValueName, out u32EnableFlag);
                // Only an exact 1 counts as enabled; a stored 2, for example, reads as false.
                result = (u32EnableFlag == VAL_ENABLE_FLAG) ? true : false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public bool WriteSmartFanCustomLevel(UInt32 newSmartFanCustomLevel)
        {
            bool result = false;
            string szValueName = REG_SMARTFAN_CUSTOM_LEVEL;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return result;

            if (m_registryKeyManager == null) return result;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, this.Subkey)) return result;
            try
            {
                // The level is written exactly as given, with no range check.
                m_registryKeyManager.WriteDwordValue(BaseKey, this.Subkey, szValueName, newSmartFanCustomLevel);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public void ReadSmartFanCustomLevel(out UInt32 pCurrentSmartFanCustomLevel)
        {
            UInt32 u32CurrentSmartFanCustomLevel = 0;
            string szValueName = REG_SMARTFAN_CUSTOM_LEVEL;

            // The out parameter is set to 2 before any guard, so every early return leaves 2. A
            // successful read overwrites it; for example, a stored 5 yields 5.
            pCurrentSmartFanCustomLevel = 2;
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return;

            if (m_registryKeyManager == null) return;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, this.Subkey)) return;
            
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, this.Subkey, szValueName)) return;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, this.Subkey, szValueName, out u32CurrentSmartFanCustomLevel);
                pCurrentSmartFanCustomLevel = u32CurrentSmartFanCustomLevel;
            }
            catch
            {
                // Keeps the failure result the same as the guard fallback, so callers cannot tell
                // a failed read from a missing value.
                pCurrentSmartFanCustomLevel = 2;
            }
            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets ProductName and a fixed hive, then gets three paths back from
        /// RegistryNorranoKeyPath.Get. Each path is checked and created in order from the first to
        /// the last, and only the last path is kept as Subkey for the public methods.
        /// </summary>
        private void InitObjects(string productName, string subFolderName)
        {
            ProductName = productName;
            BaseKey = RegistryHive.LocalMachine;

            string szFullPathOfNorranoSubkeyAtOurBaseKey = string.Empty;
            string szFullPathOfProductSubkeyAtOurBaseKey = string.Empty;
            string szFullPathOfSubFolderSubkeyAtOurBaseKey = string.Empty;

            RegistryNorranoKeyPath.Get(productName, subFolderName, true,
                                out szFullPathOfNorranoSubkeyAtOurBaseKey, out szFullPathOfProductSubkeyAtOurBaseKey, out szFullPathOfSubFolderSubkeyAtOurBaseKey);
            Subkey = szFullPathOfSubFolderSubkeyAtOurBaseKey;
            // Only creates the handle when none exists, so the handle is not replaced if this runs
            // with one already set.
            if (m_registryKeyManager == null)
            {
                m_registryKeyManager = new RegistryKeyHandle();
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, szFullPathOfNorranoSubkeyAtOurBaseKey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, szFullPathOfNorranoSubkeyAtOurBaseKey);
            }
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, szFullPathOfProductSubkeyAtOurBaseKey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, szFullPathOfProductSubkeyAtOurBaseKey);
            }
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, szFullPathOfSubFolderSubkeyAtOurBaseKey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, szFullPathOfSubFolderSubkeyAtOurBaseKey);
            }
        }

        #endregion
    }
}
