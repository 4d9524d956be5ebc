using System;
using System.Management;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.GraphicsCard.Preference
{
    /*
     * Norrano.GraphicsCard.Preference
     *  指定vTuner相關的使用者偏好功能
     */

    #region PUBLIC: ENUM

    /// <summary>
    ///  vTuner主程式偏好設定項目
    /// </summary>
    public enum MainPreferenceFeatures
    {
        /// <summary>
        /// Members are stored under their names, not their numbers, so renaming one leaves the old
        /// stored value unread.
        /// </summary>
        vTunerAutoStart = 0,        //vTuner啟動時，是否要同步啟動(0:否, 1:是)
        vTunerMinimize,             //啟用vTunerAutoStart時，vTuner啟動時，是否要只呈現在系統 TRAY區域(0:否, 1:是)
        vTunerSyncAll,              //啟用vTunerAutoStart時，vTuner啟動時，是否要同步啟動SyncAll功能(0:否, 1:是)
        /// <summary>
        /// A stored 1 means ℃ and 0 means ℉, as read by OnTemperatureUnitChanged. CreateSetting
        /// writes 1 as the default.
        /// </summary>
        vTunerTemperatureUnit,      //vTuner溫度單位指定
        hwMonitorAutoStart,         //vTuner啟動時，是否要同步啟動 HWMonitor(0:否, 1:是)
        hwMonitorMinimize           //啟用hwMonitorAutoStart時，HWMonitor啟動時，是否要只呈現在系統 TRAY區域(0:否, 1:是)
    }
    #endregion

    #region PUBLIC: BASE delegate & EventArgs

    /// <summary>
    /// Delegate for the TemperatureUnitChanged Event
    /// </summary>
    public delegate void TemperatureUnitChangedEventHandler(object sender, TemperatureUnitChangedEventArgs e);

    /// <summary>
    /// Data to pass with the TemperatureUnitChanged Event
    /// </summary>
    public class TemperatureUnitChangedEventArgs : EventArgs
    {
        public string TemperatureUnit { get; set; }
    }
    #endregion

    #region PUBLIC: MainPreference Class
    /// <summary>
    /// Class:  GraphicsCardPreference.MainPreference
    /// </summary>
    public class MainPreference : IDisposable
    {
        #region VARIABLES: Member Variable

        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "V-TUNER";
        private const string REG_SUBKEY_FOLDER              = "Setting";
        /// <summary>
        /// The full hive name is used in the Hive clause of the WQL registry event query.
        /// </summary>
        private const string REG_WQL_HIV                    = "HKEY_LOCAL_MACHINE";
        /// <summary>
        /// Verbatim strings keep the doubled backslashes, which a WQL string literal needs for each
        /// path separator.
        /// </summary>
        private const string REG_WQL_ROOT_KEY               = @"SOFTWARE\\NORRANO\\";
        private const string REG_WQL_ROOT_KEY_WOW64         = @"SOFTWARE\\Wow6432Node\\NORRANO\\";


        private const int DISABLE_FLAG      = 0x00000000;
        private const int ENABLE_FLAG       = 0x00000001;

        private RegistryKeyHandle m_registryKeyMgr;
        private ManagementEventWatcher m_temperatureUnitWatcher;
        #endregion

        #region EVENTS DECLARATION

        /// <summary>
        /// Occurs when the temperature unit setting changes.
        /// </summary>
        public event TemperatureUnitChangedEventHandler TemperatureUnitChanged;
        #endregion

        #region METHODS

        /// <summary>
        /// Constructor of MainPreference
        /// </summary>
        public MainPreference()
        {
            // InitObjects sets Subkey and writes the defaults, including vTunerTemperatureUnit,
            // which BeginNotification needs before it starts watching.
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
            this.IsDisposed = false;

            this.BeginNotification();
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
        /// [Root key][Read Only]
        /// </summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// [必要]
        /// [可讀寫]
        /// [機器與使用者，皆須完整路徑名稱]此Subkey路徑下，預期僅有數個DWORD Value分別為Enable & Disable
        /// </summary>
        public string Subkey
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

        public void Enable(MainPreferenceFeatures option, bool bEnable)
        {
            this.EnableFeature(option, bEnable);
        }

        public bool IsEnable(MainPreferenceFeatures option)
        {
            bool retVal = false;

            retVal = this.CheckEnableFeature(option);

            return retVal;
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
        /// <param name="disposing">true　to release both managed and unmanaged resources; false　to release only unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // This class has no finalizer, so the WMI watcher is stopped only through
                    // Dispose().
                    this.TerminateNotification();
                }
                this.IsDisposed = true;
            }
        }
        #endregion

        #region EVENT HANDLER
        /// <summary>
        /// Raises the <see cref="TemperatureUnitChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArrivedEventArgs "/> instance containing the event data.</param>
        protected void OnTemperatureUnitChanged(object sender, EventArrivedEventArgs e)
        {
            if (this.TemperatureUnitChanged == null)
            {
                return;
            }

            // The unit is read back from the registry rather than from the event data, so it
            // reflects the value at the time the handler runs.
            TemperatureUnitChangedEventArgs args = new TemperatureUnitChangedEventArgs();
            if (this.CheckEnableFeature(MainPreferenceFeatures.vTunerTemperatureUnit))
            {
                args.TemperatureUnit = "℃";
            }
            else
            {
                args.TemperatureUnit = "℉";
            }

            // ManagementEventWatcher raises EventArrived on its own thread, so subscribers are
            // called off the thread that created this object.
            this.TemperatureUnitChanged(this, args);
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

                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;

                string REG_LM_SUBKEY, REG_HKCU_SUBKEY, REG_UC_SUBKEY;
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out REG_LM_SUBKEY, out REG_HKCU_SUBKEY, out REG_UC_SUBKEY);

                this.Subkey = REG_UC_SUBKEY;
                // Defaults are written only when Subkey is absent. An existing subkey with missing
                // values stays as it is, and that can keep BeginNotification from watching.
                if (this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, Subkey) == false)
                {
                    // 不存在則建之

                    // 先確定需要的架構存在否
                    if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_LM_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_LM_SUBKEY);
                    }

                    if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_HKCU_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_HKCU_SUBKEY);
                    }

                    if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, REG_UC_SUBKEY))
                    {
                        m_registryKeyMgr.CreateSubKey(this.BaseKey, REG_UC_SUBKEY);
                    }

                    // 再產生相關訊息
                    this.CreateSetting();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Create default Key and Value
        /// </summary>
        private void CreateSetting()
        {
            if (this.m_registryKeyMgr == null)
            {
                return;
            }
            try
            {
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, this.Subkey);
                }

                // The autostart, tray and sync options default to off (0). The temperature unit
                // defaults to on (1), meaning ℃.
                this.EnableFeature(MainPreferenceFeatures.vTunerAutoStart,      false); // vTuner啟動時，是否要同步啟動(0:否, 1:是，預設值0)
                this.EnableFeature(MainPreferenceFeatures.vTunerMinimize,       false); // 啟用vTunerAutoStart時，vTuner啟動時，是否要只呈現在系統 TRAY區域(0:否, 1:是，預設值0)
                this.EnableFeature(MainPreferenceFeatures.vTunerSyncAll,        false); // 啟用vTunerAutoStart時，vTuner啟動時，是否要同步啟動SyncAll功能(0:否, 1:是，預設值0)
                this.EnableFeature(MainPreferenceFeatures.vTunerTemperatureUnit,true);  // vTuner溫度單位指定
                this.EnableFeature(MainPreferenceFeatures.hwMonitorAutoStart,   false); // vTuner啟動時，是否要同步啟動 HWMonitor(0:否, 1:是，預設值0)
                this.EnableFeature(MainPreferenceFeatures.hwMonitorMinimize,    false); // 啟用hwMonitorAutoStart時，HWMonitor啟動時，是否要只呈現在系統 TRAY區域(0:否, 1:是，預設值0)
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enable/Disable the function of V-Tuner or HWMonitor
        /// </summary>
        /// <param name="option"></param>
        /// <param name="bEnable"> enable = true, disable = false</param>
        private void EnableFeature(MainPreferenceFeatures option, bool bEnable)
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

                // The value name is the enum member name, e.g. vTunerSyncAll.
                string strVal = option.ToString();
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, strVal, setting);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// To Check Specify Features is which preference type or not
        /// </summary>
        /// <param name="option">Specify features</param>
        /// <returns><c>true</c> if is specify preference type, otherwise <c>false</c>.</returns>
        private bool CheckEnableFeature(MainPreferenceFeatures option)
        {
            bool retVal = false;
            uint enableFlag = (uint)0;
            string strVal = string.Empty;

            if (this.m_registryKeyMgr == null)
            {
                return retVal;
            }

            try
            {
                strVal = option.ToString();

                // A missing subkey or value reads as false and is not recreated, unlike the hotkey
                // checks.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return retVal;
                }

                if (!this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, Subkey, strVal))
                {
                    return retVal;
                }

                this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey, strVal, out enableFlag);
                // Only exactly 1 counts as enabled. Any other number, or an exception during the
                // read, gives false.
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
        /// Retrieve the wql syntax about registry
        /// </summary>
        /// <param name="preferenceFeature"></param>
        /// <param name="pWqlSyntax"></param>
        private void RetrieveWqlSyntaxForRegisterKeyPath(MainPreferenceFeatures preferenceFeature, ref string pWqlSyntax)
        {
            // The path is built from constants, not from Subkey, so it must match the path
            // RegistryNorranoKeyPath.Get returns or the watcher listens on another key. Result
            // here: SOFTWARE\\NORRANO\\V-TUNER\\Setting.
            string registryRootPath = string.Format(@"{0}{1}\\{2}", REG_WQL_ROOT_KEY, REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);


            if (Environment.Is64BitOperatingSystem == false)
            {
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, registryRootPath, preferenceFeature.ToString());
            }
            else
            {
                // A 32-bit process on a 64-bit system has its HKLM\SOFTWARE access redirected to
                // Wow6432Node, while WMI registry events see the native view, so the query must
                // name the Wow6432Node path.
                if (Environment.Is64BitProcess == false)
                {
                    registryRootPath = string.Format(@"{0}{1}\\{2}", REG_WQL_ROOT_KEY_WOW64, REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
                    pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, registryRootPath, preferenceFeature.ToString());
                }
                else
                {
                    pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, registryRootPath, preferenceFeature.ToString());
                }
            }
        }

        /// <summary>
        /// Begin monitor if the registry key modified.
        /// </summary>
        /// <returns> <c>true</c> if is listen registy success, otherwise <c>false</c>.</returns>
        private bool BeginNotification()
        {
            bool retVal = false;
            bool isValueExist = false;

            if (this.m_registryKeyMgr == null)
            {
                return retVal;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return retVal;
            }

            // A second call restarts the existing watcher instead of creating another one.
            if (this.m_temperatureUnitWatcher != null)
            {
                this.m_temperatureUnitWatcher.Start();
                retVal = true;
                return retVal;
            }

            try
            {
                string eventQueryString = string.Empty;

                // Without this value no watcher is created, and TemperatureUnitChanged never fires
                // for this instance.
                isValueExist = this.m_registryKeyMgr.IsValueNameExist(RegistryHive.LocalMachine, this.Subkey, MainPreferenceFeatures.vTunerTemperatureUnit.ToString());
                if (!isValueExist)
                {
                    return retVal;
                }

                // Set up the event condition
                this.RetrieveWqlSyntaxForRegisterKeyPath(MainPreferenceFeatures.vTunerTemperatureUnit, ref eventQueryString);

                WqlEventQuery eventQuery = new WqlEventQuery(eventQueryString);

                this.m_temperatureUnitWatcher = new ManagementEventWatcher(eventQuery);
                Console.WriteLine("Waiting for an event...");

                // Set up the event handler
                this.m_temperatureUnitWatcher.EventArrived += new EventArrivedEventHandler(this.OnTemperatureUnitChanged);

                // Watch for events
                this.m_temperatureUnitWatcher.Start();
                retVal = true;
            }
            catch
            {
                // Any WMI or query failure leaves the instance usable without change
                // notifications.
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// To Stop Watcher
        /// </summary>
        private void TerminateNotification()
        {
            if (this.m_temperatureUnitWatcher != null)
            {
                this.m_temperatureUnitWatcher.Stop();
            }
        }   
        #endregion
    }
    #endregion
}
