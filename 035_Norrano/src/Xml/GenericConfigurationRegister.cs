/*
 * Stores one value of type T as an XML string in a registry value under HKEY_LOCAL_MACHINE,
 * addressed by Subkey and TargetName. The constructor checks its three names, and InitObjects
 * builds the subkey path through RegistryNorranoKeyPath, creates missing keys with
 * RegistryKeyHandle, and can start a RegistryKeyChange watcher on the subkey. Read deserializes
 * the value with XmlGenerater, Write serializes and stores it, and Delete removes it. All three do
 * nothing useful when construction left the instance unconfigured. Changed is raised only through
 * the watcher, never directly by Write.
 */
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供一個泛型之登錄檔配置類別。
    /// </summary>
    public class GenericConfigurationRegister<T> : GenericConfigurationAccessBase<T>
    {
        /// <summary>
        /// Created and started at most once per instance by InitProfileWatcher and disposed in
        /// Dispose(true). It stays null when watching was not requested.
        /// </summary>
        private RegistryKeyChange m_profileRegistryWatcher;
        /// <summary>
        /// Null until InitObjects runs. Each instance method treats a null handle as not configured
        /// and returns false or does nothing.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// 初始化 Configuration 類別的新執行個體。
        /// </summary>
        public GenericConfigurationRegister()
            : this(string.Empty, string.Empty, string.Empty, false)
        {
        }

        /// <summary>
        /// 初始化 Configuration 類別的新執行個體，並傳入參數給予內部。
        /// </summary>
        /// <param name="targetRootFolder">預計設定的旗艦名稱。</param>
        /// <param name="targetSubkeyFolder">目標的登入檔 Subkey 存放名稱。</param>
        /// <param name="targetName">目標名稱，必須以物件類別 Name 為主。</param>
        public GenericConfigurationRegister(string targetRootFolder, string targetSubkeyFolder, string targetName)
            : this(targetRootFolder, targetSubkeyFolder, targetName, true)
        {
        }

        /// <summary>
        /// 初始化 Configuration 類別的新執行個體，並傳入參數給予內部。
        /// </summary>
        /// <param name="targetRootFolder">預計設定的旗艦名稱。</param>
        /// <param name="targetSubkeyFolder">目標的登入檔 Subkey 存放名稱。</param>
        /// <param name="targetName">目標名稱，必須以物件類別 Name 為主。</param>
        /// <param name="bSubkeyEventWatch">是否監聽該 Subkey 的物件異動資訊。</param>
        public GenericConfigurationRegister(string targetRootFolder, string targetSubkeyFolder, string targetName, bool bSubkeyEventWatch)
        {
            // Any null, empty or whitespace name returns before InitObjects, leaving the handle
            // and Subkey null. The parameterless constructor always takes this path. Exists, Read,
            // Write and Delete then report failure or do nothing.
            if (string.IsNullOrEmpty(targetRootFolder) || string.IsNullOrWhiteSpace(targetRootFolder))
            {
                return;
            }

            if (string.IsNullOrEmpty(targetSubkeyFolder) || string.IsNullOrWhiteSpace(targetSubkeyFolder))
            {
                return;
            }

            if (string.IsNullOrEmpty(targetName) || string.IsNullOrWhiteSpace(targetName))
            {
                return;
            }

            // The bool result of InitObjects is discarded, so a failed setup only shows later as
            // Exists false or a false Read or Write.
            InitObjects(targetRootFolder, targetSubkeyFolder, targetName, bSubkeyEventWatch);
        }

        /// <summary>
        /// 取得設定檔是否已存在。
        /// </summary>
        public override bool Exists
        {
            get
            {
                // Looks for the value named TargetName, not just for the subkey.
                return (CheckProfileExist());
            }
        }

        /// <summary>
        /// 取得當前登入檔存放旗艦名稱。
        /// </summary>
        public string ProductName
        {
            get; protected set;
        }

        /// <summary>
        /// 取得當前登入檔 HiveKey 內容。
        /// </summary>
        public RegistryHive BaseKey
        {
            get; protected set;
        }

        /// <summary>
        /// 取得當前登入檔 Subkey 內容。
        /// </summary>
        public string Subkey
        {
            get; protected set;
        }

        /// <summary>
        /// 取得當前登入檔目標名稱內容。
        /// </summary>
        public string TargetName
        {
            // Publicly settable, unlike the other location properties, so callers can point later
            // reads and writes at another value name under the same Subkey. The watcher stays on
            // the subkey.
            get; set;
        }

        /// <summary>
        /// 讀取登入檔設定內容值
        /// </summary>
        /// <param name="pCurrentValue">A T object to saving current value.</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public override bool Read(ref T pCurrentValue)
        {
            bool succeeded = false;
            string retrieveData = string.Empty;

            // A missing value returns false and leaves pCurrentValue as passed in.
            if (!CheckProfileExist())
            {
                return (succeeded);
            }

            if (m_registryKeyManager == null)
            {
                return (succeeded);
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return (succeeded);
            }

            if (string.IsNullOrEmpty(this.TargetName) || string.IsNullOrWhiteSpace(this.TargetName))
            {
                return (succeeded);
            }

            try
            {
                // Retrieve real data
                m_registryKeyManager.ReadMultipleStringValue(this.BaseKey, this.Subkey, this.TargetName, out retrieveData);

                // An empty stored string counts as failure, not as a default T. Deserialization
                // errors are caught, and pCurrentValue is assigned only on success.
                if (string.IsNullOrEmpty(retrieveData) || string.IsNullOrWhiteSpace(retrieveData))
                {
                    return (succeeded);
                }

                // De-serialize data
                pCurrentValue = XmlGenerater.XmlDeserializeFromString<T>(retrieveData);

                succeeded = true;
            }
            catch
            {
                succeeded = false;
            }

            return (succeeded);
        }

        /// <summary>
        /// 寫入設定檔登入檔設定內容值。
        /// </summary>
        /// <param name="newValue">新內容。</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public override bool Write(T newValue)
        {
            bool succeeded = false;
            string serializeData = string.Empty;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return (succeeded);
            }

            if (string.IsNullOrEmpty(this.TargetName) || string.IsNullOrWhiteSpace(this.TargetName))
            {
                return (succeeded);
            }

            if (m_registryKeyManager == null)
            {
                return (succeeded);
            }

            try
            {
                // Serialize Data
                serializeData = newValue.XmlSerializeToString();

                // XmlSerializeToString serializes by the runtime type of newValue. A null newValue
                // therefore throws inside the try, and Write returns false.
                if (string.IsNullOrEmpty(serializeData) || string.IsNullOrWhiteSpace(serializeData))
                {
                    return (succeeded);
                }

                m_registryKeyManager.WriteMultipleStringValue(this.BaseKey, this.Subkey, this.TargetName, serializeData);
                // No Changed event is raised here; subscribers learn of the write only if the
                // subkey watcher was started.
                succeeded = true;
            }
            catch
            {
                succeeded = false;
            }

            return (succeeded);
        }

        /// <summary>
        /// 刪除登入檔內容。
        /// </summary>
        public override void Delete()
        {
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.TargetName) || string.IsNullOrWhiteSpace(this.TargetName))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            // Both existence checks run outside the try; only exceptions from DeleteValue itself
            // are discarded.
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, this.TargetName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.DeleteValue(this.BaseKey, this.Subkey, this.TargetName);
            }
            catch
            {
                // Nothing to do ...
            }
        }

        /// <summary>
        /// 取得設定檔中目標目錄下的總數。
        /// 註: 該實作方法僅取得該目錄下的一階第一列各項目，次層以下並不包含在內。
        /// </summary>
        /// <param name="targetRootFolder">預計取得的旗艦名稱。</param>
        /// <param name="targetSubkeyFolder">目標的登入檔 Subkey 存放名稱。</param>
        /// <returns>回傳該目錄下的總數。</returns>
        public static int GetCount(string targetRootFolder, string targetSubkeyFolder)
        {
            int count = 0;
            string productRootRegPath = string.Empty;
            string productRootValueRegPath = string.Empty;
            string productSubRegPath = string.Empty;
            string targetFolderName = string.Empty;
            List<string> childSettingList = null;

            try
            {
                // Uses a six-argument Get overload, different from the one InitObjects uses, and
                // only its productSubRegPath output. The count is of value names directly in that
                // key under HKEY_LOCAL_MACHINE.
                string inputProductRootName = targetRootFolder;
                targetFolderName = targetSubkeyFolder;

                // PROGRAM_VENDOR_SETTING
                RegistryNorranoKeyPath.Get(inputProductRootName, targetFolderName, true, out productRootRegPath, out productRootValueRegPath, out productSubRegPath);
                RegistryKeyHandle keyHnd = new RegistryKeyHandle();
                childSettingList = new List<string>();
                keyHnd.GetValueNames(RegistryHive.LocalMachine, productSubRegPath, ref childSettingList);

                // Any exception gives 0.
                count = childSettingList.Count();
            }
            catch
            {
                count = 0;
            }

            return (count);
        }

        /// <summary>
        /// 刪除設定檔中目標目錄下的總數。
        /// 註: 該實作方法僅取得該目錄下的一階第一列各項目，次層以下並不包含在內。
        /// </summary>
        /// <param name="targetRootFolder">預計取得的旗艦名稱。</param>
        /// <param name="targetSubkeyFolder">目標的登入檔 Subkey 存放名稱。</param>
        public static void DeleteAll(string targetRootFolder, string targetSubkeyFolder)
        {
            string productRootRegPath = string.Empty;
            string productRootValueRegPath = string.Empty;
            string productSubRegPath = string.Empty;
            string targetFolderName = string.Empty;
            RegistryKeyHandle keyHnd = null;

            string inputProductRootName = targetRootFolder;
            targetFolderName = targetSubkeyFolder;

            // PROGRAM_VENDOR_SETTING
            RegistryNorranoKeyPath.Get(inputProductRootName, targetFolderName, true, out productRootRegPath, out productRootValueRegPath, out productSubRegPath);
            // A blank resulting path returns before any registry access.
            if (string.IsNullOrEmpty(productSubRegPath) || string.IsNullOrWhiteSpace(productSubRegPath))
            {
                return;
            }

            keyHnd = new RegistryKeyHandle();
            // Removes the whole key at productSubRegPath rather than single values. Unlike
            // GetCount there is no try, so failures reach the caller.
            if (keyHnd.IsSubkeyExist(RegistryHive.LocalMachine, productSubRegPath))
            {
                keyHnd.DeleteSubKey(RegistryHive.LocalMachine, productSubRegPath);
            }
        }

        /// <summary>
        /// 釋放該物件所使用的系統資源及受控項目。
        /// </summary>
        /// <param name="disposing">確認是否釋放受控項目。true 表示釋放受控和非受控資源；false 只表示釋放非受控資源。</param>
        protected override void Dispose(bool disposing)
        {
            // The watcher is disposed only on the disposing path. base.Dispose(bool) is not
            // called; IsDisposed is set here directly.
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

        /// <summary>
        /// 檢查登入檔物件和數值是否存在。
        /// </summary>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        protected bool CheckProfileExist()
        {
            bool succeeded = false;
            string targetProfileName = string.Empty;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return (succeeded);
            }

            if (string.IsNullOrEmpty(this.TargetName) || string.IsNullOrWhiteSpace(this.TargetName))
            {
                return (succeeded);
            }

            if (m_registryKeyManager == null)
            {
                return (succeeded);
            }

            targetProfileName = this.TargetName;
            // True only when Subkey and TargetName are set, the handle exists, and the named value
            // is present under BaseKey and Subkey. A present subkey without that value gives
            // false.
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, targetProfileName))
            {
                return (succeeded);
            }

            succeeded = true;
            return (succeeded);
        }

        /// <summary>
        /// 初始化所有內部的物件狀態及數值。
        /// </summary>
        /// <param name="productName">目標旗艦名稱。</param>
        /// <param name="subfolderName">目標子目錄名稱。</param>
        /// <param name="targetProfileName">目標數值名稱。</param>
        /// <param name="bSubkeyEventWatch">是否監聽該 Subkey 的物件異動資訊。</param>
        /// <remarks>
        /// 請注意該類別實作時，採用實體化的方式進行實作。不使用靜態(static)類別。
        /// 因考慮到目標判讀以及內部變數複雜度，故採用實體化較為安全。
        /// </remarks>
        private bool InitObjects(string productName, string subfolderName, string targetProfileName, bool bSubkeyEventWatch)
        {
            bool succeeded = false;
            string targetSubkeyDir = string.Empty;
            List<string> combineRegPathList = null;

            try
            {
                // Created only when absent, so a later initialization reuses the same handle.
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                // Always LocalMachine. The key-creation loop, the watcher and the static helpers
                // also use HKEY_LOCAL_MACHINE directly, so they agree with BaseKey.
                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;

                // PROGRAM_VENDOR_SETTING
                targetSubkeyDir = RegistryNorranoKeyPath.Get(productName, true, subfolderName);
                this.Subkey = targetSubkeyDir;

                if (!string.IsNullOrEmpty(targetProfileName) && !string.IsNullOrWhiteSpace(targetProfileName))
                {
                    this.TargetName = targetProfileName;
                }
                else
                {
                    this.TargetName = string.Empty;
                }

                // 該操作會進行目錄層檢查以及物件補足，僅用於檢查或自動建立缺少的目錄物件。
                combineRegPathList = new List<string>();
                RegistryNorranoKeyPath.ToPathList(targetSubkeyDir, ref combineRegPathList);
                foreach (string combineRegPath in combineRegPathList)
                {
                    if (!string.IsNullOrEmpty(combineRegPath) && !string.IsNullOrWhiteSpace(combineRegPath))
                    {
                        // Entries without a backslash are skipped. Each other entry that does not
                        // exist yet is created under HKEY_LOCAL_MACHINE, in the order ToPathList
                        // returned them.
                        if (combineRegPath.IndexOf("\\") != -1)
                        {
                            if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, combineRegPath))
                            {
                                m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, combineRegPath);
                            }
                        }
                    }
                }

                // The watcher is started only after the key-creation loop has run over the subkey
                // path.
                if (bSubkeyEventWatch)
                {
                    InitProfileWatcher(Registry.LocalMachine, this.Subkey);
                }

                // The result reflects whether the final subkey exists. An exception anywhere
                // returns false but leaves the properties already set in place.
                succeeded = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, targetSubkeyDir);
            }
            catch
            {
                succeeded = false;
            }
            finally
            {
                if (combineRegPathList != null)
                {
                    if (combineRegPathList.Count > 0)
                    {
                        combineRegPathList.Clear();
                    }
                }
            }

            return (succeeded);
        }

        /// <summary>
        /// 初始化該物件的登入檔的監聽器。
        /// </summary>
        /// <param name="hive">目標 Hive 物件。</param>
        /// <param name="keyPath">目標登入檔 Subkye 存放位置。</param>
        private void InitProfileWatcher(Microsoft.Win32.RegistryKey hive, string keyPath)
        {
            string processRegPath = string.Empty;

            if (string.IsNullOrEmpty(keyPath) || string.IsNullOrWhiteSpace(keyPath))
            {
                return;
            }

            // Only one watcher per instance; a second call keeps the first one.
            if (m_profileRegistryWatcher != null)
            {
                return;
            }

            // Each backslash is doubled before the path is handed to RegistryKeyChange. For
            // example, SOFTWARE\A\B becomes SOFTWARE\\A\\B, while Subkey keeps the
            // single-backslash form.
            processRegPath = keyPath.Replace(@"\", @"\\");
            m_profileRegistryWatcher = new RegistryKeyChange(hive, processRegPath);
            // The handler is attached before Start, so it is in place from the moment watching
            // begins.
            m_profileRegistryWatcher.RegistryKeyChanged += new EventHandler<RegistryKeyChangedEventArgs>(ProfileRegistryWatcher_RegistryKeyChanged);
            m_profileRegistryWatcher.Start();
        }

        /// <summary>
        /// 登入檔物件異動後將送出目前值的回饋給使用者端。
        /// </summary>
        /// <param name="sender">觸發者。</param>
        /// <param name="e">監聽異動狀態內容。</param>
        private void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // The sender is replaced by this instance. e keeps its RegistryKeyChangedEventArgs
            // type, so a Changed subscriber can cast it to read RegistryKeyChangeData.
            OnChanged(this, e);
        }
    }
}
