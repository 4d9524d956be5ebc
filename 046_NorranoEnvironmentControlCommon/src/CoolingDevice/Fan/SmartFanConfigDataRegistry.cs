/*
 * Stores each fan-control profile as one XML string value in the local machine registry, where the
 * value name is ProfileName and the key is a profile folder built from a root folder plus
 * FanControlProfile. Construction resolves that key path, creates the root, business-area and
 * profile keys if they are absent, and starts a watcher whose change notifications are passed on
 * through OnProfilesChanged. Callers set ProfileName before each Read, Write, Delete or Exists
 * check, because each of these looks up that value name under Subkey. The static GetCount and
 * DeleteAll work on the same folder without an instance: one counts its value names and the other
 * removes the whole key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

using Norrano.Xml;
using Norrano.WinRegistry;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// 提供與 Fan 管理控制有關的組態設定資料介面, 
    /// 實體結果將儲存於 Windows 登錄檔中
    /// </summary>
    internal class SmartFanConfigDataRegistry : SmartFanConfigAccessBase
    {
        #region Const Member Variables

        /// <summary>
        /// Root folder name handed to RegistryNorranoKeyPath.Get by GetCount and DeleteAll, and
        /// used as the product name by the default constructor.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER       = "ThermalConsole";
        /// <summary>
        /// Folder name combined with the product name to build Subkey. Each stored profile is a
        /// value inside this key, not a subkey of it.
        /// </summary>
        private const string REG_SUBKEY_FOLDER                    = "FanControlProfile";

        #endregion  // Const Member Variables

        #region Member Variables
        
        /// <summary>
        /// Watches Subkey for changes. InitProfileWatcher creates it at most once, and Dispose
        /// releases it.
        /// </summary>
        private RegistryKeyChange               m_profileRegistryWatcher  = null;
        /// <summary>
        /// Registry helper used by every instance operation. Read, Write, Delete and
        /// CheckProfileExist all return early when it is null.
        /// </summary>
        private RegistryKeyHandle               m_registryKeyMgr          = null;

        #endregion  // Member Variables

        #region Construction Destruction

        /// <summary>
        /// Starts with an empty profile name, so Read, Write and Delete do nothing and Exists is
        /// false until ProfileName is assigned.
        /// </summary>
        public SmartFanConfigDataRegistry() : this(string.Empty)
        {
        }

        public SmartFanConfigDataRegistry(string targetProfileName)
        {
            // May throw, because InitObjects creates registry keys and rethrows any exception.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, targetProfileName);
        }

        #endregion  // Construction Destruction

        #region Public Properties

        /// <summary>
        /// Queried from the registry on every get, so the result follows the current ProfileName.
        /// </summary>
        public override bool Exists
        {
            get
            {
                return CheckProfileExist();
            }
        }

        public string ProductName { 
            get; 
            protected set; 
        }

        /// <summary>
        /// Always set to LocalMachine by InitObjects, and every instance read, write and delete
        /// goes through this hive.
        /// </summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Full path of the profile folder, taken from the last out value of the key-path helper in
        /// InitObjects.
        /// </summary>
        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Name of the registry value that holds one serialized profile. The manager reassigns it
        /// for each fan index before calling Read, Write, Delete or Exists.
        /// </summary>
        public string ProfileName
        {
            get; 
            set;
        }

        #endregion  // Public Properties

        #region Public Virtual Methods

        /// <summary>
        /// Leaves pFanConfig untouched when the value is missing, when the helper, Subkey or
        /// ProfileName is unset, or when the stored string is empty. Otherwise it replaces
        /// pFanConfig with a newly deserialized object.
        /// </summary>
        public override void Read(ref SmartFanConfig pFanConfig)
        {
            if (!CheckProfileExist())
                return;

            if (null == m_registryKeyMgr)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            try
            {
                string xmlSerializedString = string.Empty;

                m_registryKeyMgr.ReadStringValue(
                                     BaseKey,
                                     Subkey,
                                     ProfileName,
                                     out xmlSerializedString);

                if (string.IsNullOrEmpty(xmlSerializedString))
                    return;

                // Deserialization errors and registry read errors propagate to the caller.
                pFanConfig = XmlGenerater.XmlDeserializeFromString<SmartFanConfig>(xmlSerializedString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Skips the write without error when the helper, Subkey or ProfileName is missing, or when
        /// serialization produces an empty string.
        /// </summary>
        public override void Write(ref SmartFanConfig pFanConfig)
        {
            if (null == m_registryKeyMgr)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            try
            {
                string xmlSerializedString = XmlGenerater.XmlSerializeToString(pFanConfig);
                if (string.IsNullOrEmpty(xmlSerializedString))
                    return;

                // The value name is ProfileName, so writing the same profile again overwrites its
                // previous XML.
                m_registryKeyMgr.WriteStringValue(
                                     BaseKey,
                                     Subkey,
                                     ProfileName,
                                     xmlSerializedString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Checks for both the key and the value before deleting, and swallows any error from the
        /// delete itself. A missing or undeletable profile therefore never raises here.
        /// </summary>
        public override void Delete()
        {
            if (string.IsNullOrEmpty(Subkey))
                  return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            if (null == m_registryKeyMgr)
                return;

            if (!m_registryKeyMgr.IsSubkeyExist(BaseKey, Subkey))
                return;

            if (!m_registryKeyMgr.IsValueNameExist(BaseKey, Subkey, ProfileName))
                return;

            try
            {
                m_registryKeyMgr.DeleteValue(BaseKey, Subkey, ProfileName);
            }
            catch
            {
            }
        }

        #endregion  // Public Virtual Methods

        #region Public Static Methods

        /// <summary>
        /// Counts every value name under the profile folder in LocalMachine, whatever its name.
        /// Returns 0 if any step throws.
        /// </summary>
        public static int GetCount()
        {
            int nCount = 0;

            try
            {
                string tmpSubkey = string.Empty;

                // Uses the overload that returns the folder path directly, built from the default
                // root folder and not from an instance's ProductName.
                tmpSubkey = RegistryNorranoKeyPath.Get(
                                      REG_SUBKEY_DEFAULT_ROOT_FOLDER,
                                      true,
                                      REG_SUBKEY_FOLDER);

                RegistryKeyHandle regHandle = new RegistryKeyHandle();
                List<string> subkeyList = new List<string>();

                regHandle.GetValueNames(Microsoft.Win32.RegistryHive.LocalMachine, tmpSubkey, ref subkeyList);
                nCount = subkeyList.Count();
            }
            catch
            {
                nCount = 0;
            }

            return nCount;
        }

        /// <summary>
        /// Removes the whole profile key, which deletes every stored profile at once. Exceptions
        /// from the registry helper are not caught here.
        /// </summary>
        public static void DeleteAll()
        {
            string rootFolder = string.Empty;
            string businessAreaFolder = string.Empty;
            string tmpSubkey = string.Empty;
            RegistryNorranoKeyPath.Get(
                                  REG_SUBKEY_DEFAULT_ROOT_FOLDER,
                                  REG_SUBKEY_FOLDER,
                                  true,
                                  out rootFolder,
                                  out businessAreaFolder,
                                  out tmpSubkey);

            // Returns without touching the registry when the helper gives no usable path.
            if (string.IsNullOrEmpty(tmpSubkey) || string.IsNullOrWhiteSpace(tmpSubkey))
                return;

            RegistryKeyHandle regHandle = new RegistryKeyHandle();
            if (regHandle.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine, tmpSubkey))
            {
                regHandle.DeleteSubKey(Microsoft.Win32.RegistryHive.LocalMachine, tmpSubkey);
            }
        }

        #endregion  // Public Static Methods

        #region Protected Methods

        /// <summary>
        /// The body runs only once, guarded by IsDisposed. The watcher is disposed only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Release managed Devices.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (null != m_profileRegistryWatcher)
                    {
                        m_profileRegistryWatcher.Dispose();
                    }
                }

                IsDisposed = true;
            }
        }

        #endregion  // Protected Methods

        #region Private Methods

        /// <summary>
        /// Subkey must be resolved before the keys are created and before the watcher starts. The
        /// keys are checked and created from the top down: root, then business area, then the
        /// profile folder.
        /// </summary>
        private void InitObjects(
                string productName,
                string folderName,
                string targetProfileName)
        {
            try
            {
                //
                // Write default Windows Registry Key value into the current machine, if required.
                //
                if (null == m_registryKeyMgr)
                {
                    m_registryKeyMgr = new RegistryKeyHandle();
                }

                ProfileName = targetProfileName;

                ProductName = productName;

                BaseKey = Microsoft.Win32.RegistryHive.LocalMachine;

                string rootFolder             = string.Empty;
                string businessAreaFolder     = string.Empty;
                string regSubkey              = string.Empty;

                // Produces three paths, which are then checked and created in order: root folder,
                // business-area folder, and the profile folder stored in Subkey.
                RegistryNorranoKeyPath.Get(
                                            productName,
                                            REG_SUBKEY_FOLDER,
                                            true,
                                            out rootFolder,
                                            out businessAreaFolder,
                                            out regSubkey);

                Subkey = regSubkey;

                //
                // Check Windows Registry is help for us to get required config value.
                //
                if (null == m_registryKeyMgr)
                {
                    m_registryKeyMgr = new RegistryKeyHandle();
                }

                //
                // Check SUBKEY_NORRANO folder has been had or not. by default, 
                // If the subkey does not exist, create it.
                // 
                if (!m_registryKeyMgr.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine,
                                                      rootFolder))
                {
                    m_registryKeyMgr.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine,
                                                  rootFolder);
                }

                //
                // Check SUBKEY_SIV folder has been had or not. by default, 
                // If the subkey does not exist, create it.
                // 
                if (!m_registryKeyMgr.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine,
                                                      businessAreaFolder))
                {
                    m_registryKeyMgr.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine,
                                                  businessAreaFolder);
                }

                //
                // Check Fan Control folder has been had or not. by default, 
                // If the subkey does not exist, create it.
                // 
                if (!m_registryKeyMgr.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine,
                                                      Subkey))
                {
                    m_registryKeyMgr.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine,
                                                  Subkey);
                }

                // Started last, after the profile key is known to exist.
                InitProfileWatcher(Registry.LocalMachine, Subkey);
            }
            catch
            {
                throw;
            }
        }

        private void InitProfileWatcher(RegistryKey hive, string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
                return;

            // Only one watcher is created per instance; any later call returns here.
            if (null != m_profileRegistryWatcher)
                return;

            // The watcher receives the key path with every backslash doubled, so SOFTWARE\A
            // becomes SOFTWARE\\A.
            string convertedKeyName = keyPath.Replace("\\", "\\\\");
            m_profileRegistryWatcher = new RegistryKeyChange(hive, convertedKeyName);
            m_profileRegistryWatcher.RegistryKeyChanged += new EventHandler<RegistryKeyChangedEventArgs>(ProfileRegistryWatcher_RegistryKeyChanged);
            m_profileRegistryWatcher.Start();
        }

        /// <summary>
        /// Relays watcher notifications through OnProfilesChanged, with this instance as sender.
        /// </summary>
        private void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            OnProfilesChanged(this, e);
        }

        /// <summary>
        /// True only when the helper, Subkey and ProfileName are all set and both the key and the
        /// value named ProfileName exist. Any exception from the helper propagates to Exists and
        /// Read.
        /// </summary>
        private bool CheckProfileExist()
        {
            bool existed = false;
            string targetValueName = string.Empty;

            if (null == m_registryKeyMgr)
                return existed;

            if (string.IsNullOrEmpty(Subkey))
                return existed;

            if (string.IsNullOrEmpty(ProfileName))
                return existed;


            if (!m_registryKeyMgr.IsSubkeyExist(BaseKey, Subkey))
                return existed;

            targetValueName = ProfileName;
            if (!m_registryKeyMgr.IsValueNameExist(BaseKey, Subkey, targetValueName))
                return existed;
            
            existed = true;

            return existed;
        }
        #endregion  // Private Methods
    }
}
