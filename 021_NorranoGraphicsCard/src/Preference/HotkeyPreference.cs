using System;
using System.Management;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.GraphicsCard.Preference
{
    /*
     * Norrano.GraphicsCard.Preference
     *  指定圖形引擎顯示卡相關的使用者偏好功能
     */

    #region PUBLIC: BASE delegate & EventArgs

    /// <summary>
    /// Class:  GraphicsCardPreference.HotKeyPreference
    /// </summary>
    public delegate void HotKeySettingChangedEventHandler(object sender, RegistryKeyChangeEventArgs e);

    #endregion

    #region PUBLIC: HotkeyPreference Class

    /// <summary>
    /// Class:  GraphicsCardPreference.HotKeyPreference
    /// </summary>
    public class HotkeyPreference : IDisposable
    {
        #region VARIABLES: Member Variable

        private const string REG_DEFAULT_PROJECT_NAME   = "V-TUNER";
        private const string REG_SUBKEY_FOLDER          = "HotkeySetting";  //此為Hotkey機制啟用後，所存放的路徑名稱
        private const string REG_NAME_ENABLE            = "Enable";         //當此值為0或REG_DWORD不存在時，表示Hotkey機制未啟用 (default)
        private const string REG_NAME_CONFIG_NOW        = "ConfigNow";      //當此值為1時，表示要馬上啟用Hotkey變更按鍵機制
        private const int VAL_MAX_HOTKEY_COUNT          = 4;

        private RegistryKeyHandle m_registryKeyMgr;
        private RegistryWatcher m_regWatcher;

        #endregion

        #region EVENTS DECLARATION

        /// <summary>
        /// The event occurs if "the value of the registry is modified" and "the path of the registry is modified".
        /// </summary>
        public event HotKeySettingChangedEventHandler Changed;

        #endregion

        #region METHODS

        /// <summary>
        /// Constructor of HotkeyPreference
        /// </summary>
        public HotkeyPreference()
        {
            // InitObjects must run first, because BeginNotification reads Subkey and returns
            // without watching while it is empty. InitObjects rethrows, so the constructor throws
            // when the subkeys are missing and cannot be created under LocalMachine.
            InitObjects(REG_DEFAULT_PROJECT_NAME);
            IsDisposed = false;

            BeginNotification();
        }

        /// <summary>
        /// Destructor of HotkeyPreference
        /// </summary>
        ~HotkeyPreference()
        {
            // Dispose(false) only marks the instance disposed. The registry watcher is stopped
            // only by an explicit Dispose().
            this.Dispose(false);
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Product name.
        /// </summary>
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// [ Root key][Read Only]
        /// </summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// [必要]
        /// [可讀寫]
        /// [機器與使用者，皆須完整路徑名稱]此Subkey路徑下，預期僅有一個DWORD Value名稱為Enable
        /// </summary>
        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary>
        /// [必要][唯讀]
        /// [可讀寫]
        /// [機器與使用者，皆須完整路徑名稱]此Subkey路徑下，可存放最多四組Hotkey定義的值，為 REG_SZ型態
        /// </summary>
        public int MaxCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get;
            protected set;
        }
        #endregion

        #region PUBLIC: Operation Function


        /// <summary>
        /// [確定最終狀態後]
        /// 檢查所有Hotkey機制是否已開啟或關閉
        /// </summary>
        /// <returns></returns>
        public bool IsEnable()
        {
            return this.CheckEnableHotkey();
        }

        /// <summary>
        /// 開啟/關閉 Hotkey啟用機制，若未被開啟，vTuner不進行相關鍵盤訊息檢查
        /// </summary>
        /// <param name="bEnable">True = 開啟, False = 關閉</param>
        public void Enable(bool bEnable)
        {
            // The value is stored as DWORD 1 for on and 0 for off, and readers treat only 1 as on.
            // Nothing is written when no registry handle exists.
            uint setting = (uint)0;

            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            try
            {
                if (bEnable == true)
                {
                    setting = (uint)1U;
                }

                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_ENABLE, setting);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 設定指定Profile編號所使用的Hotkey排列方式(使用者確認，非指向Regedit此時即改變按鍵設定)
        /// </summary>
        /// <param name="profileIndex">指定Profile編號</param>
        /// <param name="combinationText">組合鍵名稱 (e.g."Ctrl+Shift+F9")</param>
        public void Write(int profileIndex, string combinationText)
        {
            try
            {
                this.UpdateHotkeyConfig(profileIndex, combinationText);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets a text string of the combination keys on the specific profile index.
        /// 取得指定Profile編號所正在使用的Hotkey排列方式
        /// </summary>
        /// <param name="profileIndex">Profile index with 1 based.</param>
        /// <param name="combinationText">Text of combination keys (e.g."Ctrl+Shift+F9")</param>
        public void Read(int profileIndex, ref string combinationText)
        {
            try
            {
                this.RetrieveHotkeyConfig(profileIndex, ref combinationText);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// [一般手動執行後，提示使用者]
        /// 將所有Hotkey機制機制還原成預設值
        /// </summary>
        public void ToDefault()
        {
            // Passing false keeps the ConfigNow value. Enable is reset to 0, and profiles 1 to 4
            // get their default combinations.
            this.CreateSetting(false);
        }

        /// <summary>
        /// [當有勾選，套用即時指定的快速鍵後，僅在「V-Tuner確定執行時」，會呼叫下列方法] --> 需實作於Setting Application
        /// Check if the setting 「Now enable and Save」 is enabled?
        /// </summary>
        /// <returns>True = Yes. False = No</returns>
        public bool IsEnableConfigNow()
        {
            // As with IsEnable, a missing Subkey is rebuilt with defaults and reported as false.
            // Any exception also yields false.
            bool retVal = false;
            uint setting = (uint)0;

            if (this.m_registryKeyMgr == null)
            {
                return retVal;
            }
            try
            {
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.CreateSetting(true);
                    return retVal;
                }

                this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_CONFIG_NOW, out setting);
                if (setting == (uint)1)
                {
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Turn on/off "Now enable and Save" button
        /// </summary>
        /// <param name="bEnable">True = 開啟, False = 關閉</param>
        public void EnableConfigNow(bool bEnable)
        {
            uint setting = (uint)0;

            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            try
            {
                if (bEnable == true)
                {
                    setting = (uint)1U;
                }

                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_CONFIG_NOW, setting);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region PUBLIC: IDisposable interface member function

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region PROTECTED: IDisposable interface member function

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True  = release both managed and unmanaged resources; 
        ///                         False = release only unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes repeated calls no-ops. The watcher is touched only when disposing
            // is true, since a finalizer must not use other managed objects.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    TerminateNotification();
                }

                this.IsDisposed = true;
            }
        }

        #endregion

        #region EVENT HANDLER

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="RegistryKeyChangeEventArgs"/> instance containing the event data.</param>
        protected virtual void OnChanged(object sender, RegistryKeyChangeEventArgs e)
        {
            // The sender passed on is the one from the watcher callback, not this instance.
            if (this.Changed != null)
            {
                this.Changed(sender, e);
            }
        }

        #endregion

        #region PRIVATE: Internal Function

        /// <summary>
        /// To Init Objects 
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                if (this.m_registryKeyMgr == null)
                {
                    this.m_registryKeyMgr = new RegistryKeyHandle();
                }

                // Profile indexes 1 to MaxCount are valid, and CreateSetting writes one value per
                // index.
                this.MaxCount = 4;
                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;

                string REG_LM_SUBKEY, REG_HKCU_SUBKEY, REG_UC_SUBKEY;
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out REG_LM_SUBKEY, out REG_HKCU_SUBKEY, out REG_UC_SUBKEY);

                // Only REG_UC_SUBKEY becomes Subkey. The other two paths are created only when
                // Subkey is missing.
                this.Subkey = REG_UC_SUBKEY;
                // Defaults are written only when Subkey itself is absent. An existing subkey keeps
                // whatever values it has, missing ones included.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, Subkey))
                { 
                    // 不存在則建之
                    
                    // 先確定需要的架構存在否
                    if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_LM_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_LM_SUBKEY);
                    }

                    if(!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_HKCU_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_HKCU_SUBKEY);
                    }

                    if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_UC_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_UC_SUBKEY);
                    }

                    // 再產生相關訊息
                    this.CreateSetting(true);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 在指定的Base Key下，產生指定的SUBKEY Pate，此Path下產生DWORD:Enable信息，以及多個REG_SZ的組合訊息
        /// </summary>
        /// <param name="bCreateAll">True: Create subkey and value  False: Create value only</param>
        private void CreateSetting(bool bCreateAll)
        {
            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            try
            {
                // The subkey must exist before any value below can be written.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, this.Subkey);
                }

                this.Enable(false);

                // Only full creation resets ConfigNow. ToDefault passes false and leaves it as it
                // is.
                if (bCreateAll == true)
                {
                    this.EnableConfigNow(false);
                }

                // Value names are the index as text. Example: i = 3 writes value "3" = "Control +
                // Shift + F3".
                for (int i = 1; i <= this.MaxCount; i++)
                {
                    string val = string.Format("Control + Shift + F{0}", i);
                    this.UpdateHotkeyConfig(i, val);
                }
            }
            catch 
            { 
                throw; 
            }
        }

        /// <summary>
        /// 檢查Hotkey (全功能) 是否已開啟或關閉
        /// </summary>
        /// <returns>True = Yes. False = No</returns>
        private bool CheckEnableHotkey()
        {
            bool retVal = false;
            uint enableFlag = (uint)0;

            if (this.m_registryKeyMgr == null)
            {
                return retVal;
            }
            try
            {
                // A missing Subkey is recreated with defaults, including Enable = 0. This check
                // then returns false, so a read can write to the registry.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.CreateSetting(true);
                    return retVal;
                }

                this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey,REG_NAME_ENABLE, out enableFlag);
                // Only exactly 1 counts as on; 0 or any other number is off. An exception during
                // the read also gives false.
                if (enableFlag == (uint)1)
                {
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 取得指定Profile編號所使用的Hotkey排列方式
        /// </summary>
        /// <param name="profileIndex">指定Profile編號</param>
        /// <param name="pCombinationText">組合鍵名稱 (e.g."Ctrl+Shift+F9")</param>
        private void RetrieveHotkeyConfig(int profileIndex, ref string pCombinationText)
        {
            // The result is cleared first, so the caller gets an empty string, never null, on
            // every early return or empty stored value.
            pCombinationText = string.Empty;

            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            // Indexes are 1-based. An index of 0 or above MaxCount returns empty without touching
            // the registry.
            if (profileIndex == 0)
            {
                return;
            }
            if (profileIndex > this.MaxCount)
            {
                return;
            }
            try
            {
                string value = string.Empty;
                this.m_registryKeyMgr.ReadStringValue(this.BaseKey, this.Subkey, profileIndex.ToString(), out value);
                if (string.IsNullOrEmpty(value) == false)
                {
                    pCombinationText = value;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 變更指定Profile編號所使用的Hotkey排列方式
        /// </summary>
        /// <param name="profileIndex">指定Profile編號</param>
        /// <param name="combinationText">組合鍵名稱 (e.g."Ctrl+Shift+F9")</param>
        private void UpdateHotkeyConfig(int profileIndex, string combinationText)
        {
            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            // The same range rule applies as for reads: 0 or above MaxCount is ignored without an
            // error.
            if (profileIndex == 0)
            {
                return;
            }
            if (profileIndex > this.MaxCount)
            {
                return;
            }
            try
            {
                // The combination text is stored as given, with no check of its format.
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, profileIndex.ToString(), combinationText);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region PRIVATE: Internal Event Handler

        /// <summary>
        /// watcher the registry Key has modified.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void watcher_RegistryKeyChangeEvent(object sender, RegistryKeyChangeEventArgs e)
        {
            // The event time is converted to local time only for the console line. The event args
            // are passed on unchanged.
            string strMessage = string.Format("{0} The key {1}\\{2} changed", e.TIME_CREATED.ToLocalTime(), e.Hive, e.KeyPath);
            System.Console.WriteLine(strMessage);

            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Begin monitor if the registry key modified.
        /// </summary>
        private void BeginNotification()
        {
            try
            {
                // Without a subkey there is nothing to watch, so Changed never fires.
                if (string.IsNullOrEmpty(this.Subkey))
                {
                    return;
                }

                string SubkeyPath = this.Subkey;

                // Register watcher event for registry changed
                this.m_regWatcher = new RegistryWatcher(RegistryWatcher.SupportedHives[0], SubkeyPath);
                this.m_regWatcher.RegistryKeyChangeEvent += new System.EventHandler<RegistryKeyChangeEventArgs>(watcher_RegistryKeyChangeEvent);

                // Any failure here, access denial included, is swallowed. Construction still
                // succeeds, but Changed stays silent.
                this.m_regWatcher.Start();
            }
            catch
            {
                // do nothing 
                // we also catch UnauthorizedAccessException 
            }
        }

        /// <summary>
        /// Terminates the notification.
        /// </summary>
        private void TerminateNotification()
        {
            if (this.m_regWatcher == null)
            {
                return;
            }

            try
            {
                // A failing Stop is ignored, and the finally block still disposes the watcher.
                this.m_regWatcher.Stop();
            }
            catch
            {
                // do nothing
            }
            finally
            {
                this.m_regWatcher.Dispose();
            }
        }

        #endregion
    }
    #endregion
}
