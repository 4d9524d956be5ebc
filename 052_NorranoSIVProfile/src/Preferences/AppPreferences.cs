/*
 * Stores application preferences as values under the product's subkey in HKEY_LOCAL_MACHINE and
 * reports changes to the debug-mode switch. The constructor resolves and creates the subkey,
 * writes default values only for entries that are missing, and starts a RegistryValueChange
 * watcher limited to EnableDebugMode. The Enable methods write 1 or 0 as DWORDs and the Is methods
 * read them back; the public accessors return quietly, or return false, when Subkey is blank, the
 * registry handle is null, or the registry call throws. Debug mode needs both the DWORD set to 1
 * and a matching keyword string, while the watcher tracks only the DWORD.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.SIV.Profile.Preferences
{
    public class AppPreferences : IDisposable
    {
        private const String REG_ENABLE_FAN_CONFIG_NAME = "EnableFanConfigAlwaysRunAfterReboot";
        private const String REG_ENABLE_DEBUG_MODE = "EnableDebugMode";
        private const String REG_DEBUG_KEYWORD = "DebugKeyword";
        /// <summary>
        /// IsDebugMode compares the DebugKeyword value with this case-sensitively; nothing in this
        /// class writes that value.
        /// </summary>
        private const String STR_DEBUG_KEYWORD = "kestrelmode";
        private const UInt32 VAL_DISABLE_FLAG = 0;
        private const UInt32 VAL_ENABLE_FLAG = 1;

        /// <summary>
        /// InitObjects creates this handle and every accessor uses it; each accessor checks it for
        /// null first.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        private RegistryValueChange m_registryValueChange = null;

        public AppPreferences()
        {
            IsDisposed = false;

            // InitObjects must run first because it sets BaseKey and Subkey, which
            // InitConfigVariables and InitWatcher read; exceptions from either of the first two
            // escape the constructor.
            InitObjects(SIVProfileText.Instance.RootFolder);
            InitConfigVariables();

            // The returned success flag is discarded, so a failed watcher setup leaves the object
            // usable but without DebugModeChanged events.
            InitWatcher();
        }

        ~AppPreferences()
        {
            // Goes through the public Dispose, so disposing is true and StopNotification also runs
            // here when the object was never disposed explicitly.
            Dispose();
        }

        public event EventHandler DebugModeChanged;

        public String ProductName { get; protected set; }

        public Microsoft.Win32.RegistryHive BaseKey { get; protected set; }

        public String Subkey { get; protected set; }

        public Boolean IsDisposed { get; protected set; }

        public void EnableFanConfigAlwaysRunAfterReboot(Boolean bEnableFlag)
        {
            UInt32 uiTemp = VAL_ENABLE_FLAG;

            // IsNullOrWhiteSpace already covers null and empty, so any blank Subkey makes this a
            // no-op.
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrWhiteSpace(Subkey))
                return;
            if (m_registryKeyManager == null)
                return;

            try
            {
                // true stores 1 and false stores 0; a write exception is swallowed and the caller
                // gets no signal.
                uiTemp = (bEnableFlag == true) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;

                m_registryKeyManager.WriteDwordValue(BaseKey,
                                                                                 Subkey,
                                                                                 REG_ENABLE_FAN_CONFIG_NAME,
                                                                                 uiTemp);
            }
            catch
            {

            }            
        }

        public Boolean IsFanConfigAlwaysRunAfterReboot()
        {
            // eRet stays false unless the read succeeds and returns exactly 1, so any failure
            // reads as disabled.
            UInt32 uiTemp = VAL_ENABLE_FLAG;
            Boolean eRet = false;

            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrWhiteSpace(Subkey))
                return eRet;
            if (m_registryKeyManager == null)
                return eRet;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey,
                                                                                Subkey,
                                                                                REG_ENABLE_FAN_CONFIG_NAME,
                                                                                out uiTemp);
                eRet = (uiTemp == VAL_ENABLE_FLAG);
            }
            catch
            {
                eRet = false;
            }

            
            return eRet;
        }

        public void EnableDebugMode(Boolean bEnableFlag)
        {
            UInt32 uiTemp = VAL_ENABLE_FLAG;

            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrWhiteSpace(Subkey))
                return;
            if (m_registryKeyManager == null)
                return;

            try
            {
                uiTemp = (bEnableFlag == true) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;

                m_registryKeyManager.WriteDwordValue(BaseKey,
                                                                                 Subkey,
                                                                                 REG_ENABLE_DEBUG_MODE,
                                                                                 uiTemp);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Checks in order for a non-blank Subkey, a handle, an existing subkey, both value names,
        /// a DWORD of 1, and a non-blank keyword equal to the expected one; failing any of them
        /// returns false.
        /// </summary>
        public Boolean IsDebugMode()
        {
            UInt32 uiTemp = VAL_DISABLE_FLAG;
            Boolean eRet = false;
            String strValue = String.Empty;

            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrWhiteSpace(Subkey))
                return eRet;
            if (m_registryKeyManager == null)
                return eRet;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                return eRet;
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_ENABLE_DEBUG_MODE))
                return eRet;
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_DEBUG_KEYWORD))
                return eRet;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey,
                                                                                Subkey,
                                                                                REG_ENABLE_DEBUG_MODE,
                                                                                out uiTemp);
                eRet = (uiTemp == VAL_ENABLE_FLAG);
                // Returns before the keyword is read when the switch is off, so a DWORD of 0 gives
                // false whatever DebugKeyword holds.
                if (!eRet)
                    return eRet;

                m_registryKeyManager.ReadStringValue(BaseKey,
                                                                                  Subkey,
                                                                                  REG_DEBUG_KEYWORD,
                                                                                  out strValue);
                if (String.IsNullOrEmpty(strValue) || String.IsNullOrWhiteSpace(strValue))
                {
                    eRet = false;
                    return eRet;
                }

                // ignoreCase is false under the invariant culture, so a keyword that differs only
                // in letter case does not enable debug mode.
                eRet = (String.Compare(strValue, STR_DEBUG_KEYWORD, false, CultureInfo.InvariantCulture) == 0);                
            }
            catch
            {
                eRet = false;
            }


            return eRet;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes repeated calls harmless, so the watcher is stopped at most once.
            if (IsDisposed == false)
            {
                if (disposing == true)
                {
                    StopNotification();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Forwards the watcher's own event arguments unchanged as the EventArgs of
        /// DebugModeChanged, with the sender the caller passes.
        /// </summary>
        protected void OnDebugModeChangeEvent(Object sender, RegistryValueChangedEventArgs e)
        {
            if (DebugModeChanged == null)
                return;

            DebugModeChanged(sender, e);
        }

        private void InitObjects(String productName)
        {
            String subkeyNorrano = String.Empty;
            String subkeyRoot = String.Empty;

            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                BaseKey = RegistryHive.LocalMachine;
                ProductName = productName;
                // Both out paths are created below, the first before the second, and only the
                // second is kept as Subkey for every later read and write.
                RegistryNorranoKeyPath.Get(productName, true, out subkeyNorrano, out subkeyRoot);

                Subkey = subkeyRoot;

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subkeyNorrano))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, subkeyNorrano);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subkeyRoot))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, subkeyRoot);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes defaults only where a value is missing, so existing settings survive each start:
        /// fan config defaults to 1, debug mode to 0, and the keyword is left unset.
        /// </summary>
        private void InitConfigVariables()
        {
            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, Subkey);
                }

                if (!m_registryKeyManager.IsValueNameExist(BaseKey,
                                                                                   Subkey,
                                                                                   REG_ENABLE_FAN_CONFIG_NAME))
                {
                    m_registryKeyManager.WriteDwordValue(BaseKey,
                                                                                 Subkey,
                                                                                 REG_ENABLE_FAN_CONFIG_NAME,
                                                                                 VAL_ENABLE_FLAG);
                }

                if (!m_registryKeyManager.IsValueNameExist(BaseKey,
                                                                                   Subkey,
                                                                                   REG_ENABLE_DEBUG_MODE))
                {
                    m_registryKeyManager.WriteDwordValue(BaseKey,
                                                                                 Subkey,
                                                                                 REG_ENABLE_DEBUG_MODE,
                                                                                 VAL_DISABLE_FLAG);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when a watcher already exists or was just started, and false when BaseKey
        /// is not HKEY_LOCAL_MACHINE or setup throws.
        /// </summary>
        private Boolean InitWatcher()
        {
            Boolean eRet = false;
            List<String> watchValues = null;
            RegistryKey hKey = Registry.LocalMachine;
            Boolean bExecute = false;
            String rootPath = String.Empty;

            if (m_registryValueChange != null)
            {
                eRet = true;
                return eRet;
            }

            if (BaseKey == RegistryHive.LocalMachine)
            {
                hKey = Registry.LocalMachine;
                bExecute = true;
            }
            else
            {
                bExecute = false;
            }

            if (!bExecute)
                return eRet;

            try
            {
                watchValues = new List<String>();
                // Only EnableDebugMode is watched, so changes to the keyword or to the fan config
                // raise nothing.
                watchValues.Add(REG_ENABLE_DEBUG_MODE);

                // Backslashes are doubled before the path goes to RegistryValueChange, as in
                // AppCloseInfo.
                rootPath = Subkey.Replace("\\", "\\\\");

                m_registryValueChange = new RegistryValueChange(hKey, rootPath, watchValues);
                m_registryValueChange.RegistryValueChanged += RegistryValueChange_RegistryValueChanged;
                m_registryValueChange.Start();
                eRet = true;
            }
            catch
            {
                eRet = false;
            }

            return eRet;
        }

        private void RegistryValueChange_RegistryValueChanged(Object sender, RegistryValueChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.RegistryValueChangeData.ValueName) ||
               String.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName))
                return;

            // The name is compared ignoring case; the event carries no new state, which
            // IsDebugMode supplies along with the keyword check.
            if (String.Compare(e.RegistryValueChangeData.ValueName, REG_ENABLE_DEBUG_MODE, true, CultureInfo.InvariantCulture) == 0)
            {
                OnDebugModeChangeEvent(this, e);
            }
        }

        /// <summary>
        /// Restarts an existing watcher; returns false when none was created or when Start throws.
        /// </summary>
        private Boolean StartNotification()
        {
            Boolean eRet = false;
            if (m_registryValueChange == null)
                return eRet;

            try
            {
                m_registryValueChange.Start();
                eRet = true;
            }
            catch
            {
                eRet = false;
            }

            return eRet;
        }

        private void StopNotification()
        {
            // When no watcher exists, for example because BaseKey is not HKEY_LOCAL_MACHINE,
            // stopping does nothing.
            if (m_registryValueChange != null)
            {
                m_registryValueChange.Stop();
            }
        }

    }
}
