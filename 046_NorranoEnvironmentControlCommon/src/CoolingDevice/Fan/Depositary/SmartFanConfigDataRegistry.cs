/*
 * Stores one SmartFanConfig per profile as an XML string value under an HKEY_LOCAL_MACHINE subkey
 * and watches that subkey for changes. Construction creates the three key levels returned by
 * RegistryNorranoKeyPath and starts a RegistryKeyChange watcher; the watcher's notifications are
 * re-raised as the base ProfilesChanged event, and Dispose releases the watcher. Read, Write and
 * Delete act on the value named ProfileName and return quietly when the manager, Subkey or
 * ProfileName is empty. The static GetCount and DeleteAll cover every profile under the same path.
 * Unlike the fan speed store, whitespace-only names pass the checks here, and serialization
 * failures propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

using Norrano.WinRegistry;
using System.Management;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary> 用來存取或監控在註冊編錄資料庫中之智慧風扇設定資訊之處理 </summary>
    internal class SmartFanConfigDataRegistry : SmartFanConfigAccessBase
    {
        #region [ Constructor & Destructor ]

        /// <summary> 建構 </summary>
        public SmartFanConfigDataRegistry()
            : this(string.Empty)
        {
        }

        /// <summary> 建構 </summary>
        /// <param name="targetProfileName">指定要存取的設定檔名稱</param>
        public SmartFanConfigDataRegistry(string targetProfileName)
        {
            // Exceptions from key creation or from starting the watcher propagate out of the
            // constructor.
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, targetProfileName);
        }
        #endregion

        #region [ Field & Property ]

        /// <summary>
        /// Product folder segment shared by the constructor, GetCount and DeleteAll.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        /// <summary>
        /// The folder below the product key that holds one value per profile.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = @"FanControlProfile";

        /// <summary> 設定檔登錄變動觀察者 </summary>
        private RegistryKeyChange m_profileRegistryWatcher;

        /// <summary> 註冊編錄管理者 </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary> 是否存在 </summary>
        public override bool Exists
        {
            get
            {
                return CheckProfileExist();
            }
        }

        /// <summary> 產品名稱 </summary>
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary> 路徑基底 - 全域 or 製造商 or 系統本機 or 使用者 or 環境變數 or 登錄檔</summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary> 子鍵 </summary>
        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary> 設定檔名稱</summary>
        public string ProfileName
        {
            // ProfileName can be changed after construction; the watcher observes Subkey, which
            // holds every profile, so changing the name does not touch the watcher.
            get;
            set;
        }
        #endregion

        #region [ Methods ]

        /// <summary> 讀取資料 </summary>
        /// <param name="pFanConfig">(To be used in process)智慧風扇設定資訊</param>
        public override void Read(ref SmartFanConfig pFanConfig)
        {
            // Returns without touching pFanConfig when the key or the named value is missing, so
            // any defaults set by the caller survive.
            if (!CheckProfileExist())
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            // Only IsNullOrEmpty is checked, so a whitespace-only Subkey or ProfileName passes.
            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ProfileName))
            {
                return;
            }

            try
            {
                string profileString;

                // Read as a single string value, not the multi-string form that
                // FanSpeedDataRegistry uses.
                m_registryKeyManager.ReadStringValue(this.BaseKey, Subkey, ProfileName, out profileString);
                if (string.IsNullOrEmpty(profileString))
                {
                    return;
                }

                // The caller's reference is replaced by the deserialized object; deserialization
                // errors are rethrown.
                pFanConfig = XmlGenerater.XmlDeserializeFromString<SmartFanConfig>(profileString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> 寫入資料 </summary>
        /// <param name="pFanConfig">智慧風扇設定資訊</param>
        public override void Write(ref SmartFanConfig pFanConfig)
        {
            // No Exists check precedes writing, so Write is the path used to create a new profile
            // as well as to update one.
            if (m_registryKeyManager == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ProfileName))
            {
                return;
            }

            try
            {
                string profileString = XmlGenerater.XmlSerializeToString(pFanConfig);
                if (string.IsNullOrEmpty(profileString))
                {
                    return;
                }

                // ProfilesChanged is not raised here directly; notification comes only from the
                // watcher on Subkey.
                m_registryKeyManager.WriteStringValue(BaseKey, this.Subkey, ProfileName, profileString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> 刪除資料 </summary>
        public override void Delete()
        {
            // Checks the names, then the key and the value, before deleting; errors from the
            // delete itself are swallowed.
            if (string.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ProfileName))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, this.ProfileName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.DeleteValue(BaseKey, this.Subkey, this.ProfileName);
            }
            catch
            {
            }
        }

        /// <summary> 取得設定檔數量 </summary>
        public static int GetCount()
        {
            // Counts the value names under the resolved LocalMachine path, with each value counted
            // as one profile; any exception gives 0.
            int result = 0;

            try
            {
                #region [ Read configure files from registry ]

                #region [ Build Settings ]

                #region [ Build Cooliris SmartFan root folder structure ]

                string productName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;

                string norranoKeyNativePath = null;
                string productKeyNativePath = null;
                string fullSubKeyNativePath = null;
                // Only the full subkey path is used; the two other out values are discarded.
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out norranoKeyNativePath, out productKeyNativePath, out fullSubKeyNativePath);
                #endregion
                #endregion

                RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();

                List<string> valueNames = new List<string>();
                registryKeyManager.GetValueNames(RegistryHive.LocalMachine, fullSubKeyNativePath, ref valueNames);

                result = valueNames.Count<string>();

                #endregion
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        /// <summary> 刪除所有設定檔 </summary>
        public static void DeleteAll()
        {
            string productName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;

            string norranoKeyNativePath = null;
            string productKeyNativePath = null;
            string fullSubKeyNativePath = null;
            // Removes the whole FanControlProfile subkey together with all profiles in it; there
            // is no try block, so registry errors reach the caller.
            RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out norranoKeyNativePath, out productKeyNativePath, out fullSubKeyNativePath);

            if (string.IsNullOrEmpty(fullSubKeyNativePath) || string.IsNullOrWhiteSpace(fullSubKeyNativePath))
            {
                return;
            }

            RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();

            if (registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, fullSubKeyNativePath))
            {
                registryKeyManager.DeleteSubKey(RegistryHive.LocalMachine, fullSubKeyNativePath);
            }
        }

        /// <summary> 釋放資源 </summary>
        /// <param name="disposing">執行解構</param>
        protected override void Dispose(bool disposing)
        {
            // The watcher is disposed only on the disposing path. The field is not cleared, and
            // IsDisposed stops a second call from disposing it again.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (m_profileRegistryWatcher != null)
                    {
                        m_profileRegistryWatcher.Dispose();
                    }
                }

                IsDisposed = true;
            }
        }

        /// <summary> 初始化物件 </summary>
        /// <param name="productName">產品名稱</param>
        /// <param name="folderName">資料夾名稱</param>
        /// <param name="targetProfileName">目標設定檔名稱</param>
        private void InitObjects(string productName, string folderName, string targetProfileName)
        {
            // Sets the profile, product and hive, resolves the three key paths, and creates each
            // missing key parent-first (the Norrano key, then the product key, then the full
            // subkey) so that every CreateSubKey call has an existing parent.
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                this.ProfileName = targetProfileName;
                this.ProductName = productName;

                this.BaseKey = RegistryHive.LocalMachine;

                string norranoKeyNativePath;
                string productKeyNativePath;
                string fullSubKeyNativePath;
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out norranoKeyNativePath, out productKeyNativePath, out fullSubKeyNativePath);
                this.Subkey = fullSubKeyNativePath;

                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, norranoKeyNativePath))
                {
                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, norranoKeyNativePath);
                }

                if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, productKeyNativePath))
                {
                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, productKeyNativePath);
                }

                if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, fullSubKeyNativePath))
                {
                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, fullSubKeyNativePath);
                }

                // The watcher is started last, once the watched subkey has been created.
                InitProfileWatcher(Registry.LocalMachine, Subkey);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> 初始化設定檔監控者 </summary>
        /// <param name="hive">登錄檔鍵值</param>
        /// <param name="keyPath">指定路徑</param>
        private void InitProfileWatcher(RegistryKey hive, string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
            {
                return;
            }

            // Only the first call creates a watcher; any later call keeps the existing one.
            if (m_profileRegistryWatcher != null)
            {
                return;
            }

            // A path of "A\B" becomes "A\\B"; the watcher receives this doubled form, while Subkey
            // keeps its single backslashes for the registry calls.
            string watchkeyPath = keyPath.Replace(@"\", @"\\");
            m_profileRegistryWatcher = new RegistryKeyChange(hive, watchkeyPath);
            m_profileRegistryWatcher.RegistryKeyChanged += new EventHandler<RegistryKeyChangedEventArgs>(ProfileRegistryWatcher_RegistryKeyChanged);
            m_profileRegistryWatcher.Start();
        }

        /// <summary> 設定檔登錄值變動事件 </summary>
        private void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // Forwards the change with this instance as the sender and the watcher's event args as
            // e.
            OnProfilesChanged(this, e);
        }

        /// <summary> 檢查設定檔是否存在 </summary>
        private bool CheckProfileExist()
        {
            // True only when the manager exists, Subkey and ProfileName are non-empty, the subkey
            // exists, and a value named ProfileName exists in it; Exists and Read both depend on
            // this check.
            bool result = false;

            string profileName = string.Empty;

            if (m_registryKeyManager == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.ProfileName))
            {
                return result;
            }

            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            profileName = this.ProfileName;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, profileName))
            {
                return result;
            }

            result = true;

            return result;
        }
        #endregion
    }
}
