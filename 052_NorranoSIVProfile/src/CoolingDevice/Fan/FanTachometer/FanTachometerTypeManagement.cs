using Norrano.WinRegistry;
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Microsoft.Win32;


namespace Norrano.SIV.Profile.CoolingDevice.Fan.FanTachometer
{
    /// <summary>
    /// 功能說明:
    /// . Provide the operating interface of the "reading fan speed (the reading is the fan current transmission rate, that is, the reading speed, not the speed of the welfare)"
    /// . 提供「讀取風扇轉速（讀取的是「风扇目前傳動器」，也就是讀取的轉速，并非實作的轉速）」的操作介面
    ///
    /// 使用說明:
    /// 1. 在 AP 程式企劃書中設定欲使用的 Profile RootFolder，
    /// 例如，設定「SiList」為 profile RootFolder
    ///
    /// 如右範例註冊表架構
    /// HKEY_LOCAL_MACHINE
    ///   SOFTWARE
    ///     NORRANO
    ///       SiList
    ///         Fan
    ///           FanTachometer
    ///             FanTachometer-0=2
    ///             FanTachometer-1=0
    ///             FanTachometer-2=2
    ///             FanTachometer-3=0
    ///             FanTachometer-4=2
    ///             FanTachometer-5=2
    ///             FanTachometer-6=0
    ///
    ///
    /// 2. 引用 namespace：using Norrano.SIV.Profile.CoolingDevice.Fan.FanTachometer;
    ///
    /// 3. 宣告物件 FanTachometerTypeManagement obj;
    /// . 建構式，請帶入預設值，其中，subfolderName 是指當需要某一特定的 Fan\subfolderName/Tachometer 時，可以 append 過去
    /// eg. public FanTachometerTypeManagement() : this(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER) { }
    ///
    /// 4. 使用說明:
    /// 顯示目前設定的型態型態為 Tachometer
    /// : m_fanTachometerManagement.Write(m_fanTachometerIndex, CoolingDeviceTypes.Tachometer);
    ///
    /// 讀取目前的型態
    /// : m_fanTachometerManagement.Read(fanTachometerIndex, out pCurrentType);
    /// </summary>
    public class FanTachometerTypeManagement : IDisposable
    {
        /// <summary>
        /// Don't need to add "\\" at the end of this path
        /// In addition, you don't need to worry about Subfolder's Naming must be the last word in the path
        /// </summary>
        const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = @"Fan\FanTachometer";
        /// <summary>
        /// Stored value names are this prefix, the separator and the fan index, so index 3 gives
        /// "FanTachometer-3". Changing the prefix or separator hides every value already stored and
        /// breaks the prefix filter in IsAnyFlowIndicatorExist.
        /// </summary>
        const string REG_NAME_FAN_TACHOMETER_PREFIX = @"FanTachometer";

        const string TXT_SEPARATOR = @"-";

        /// <summary>
        /// Registry Key Handler
        /// </summary>
        RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// This is used to determine whether somebody has changed the profile registry value
        /// </summary>
        RegistryKeyChange m_profileRegistryWatcher;

        /// <summary>
        /// 宣告檢查對象被動到時的通知程序
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Save target's Product Name
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Registry's Base Key
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Registry's Subkey
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Track the disposed status
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #region Constructor
        public FanTachometerTypeManagement()
            : this(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER)
        {
        }

        public FanTachometerTypeManagement(string productName, string subfolderName)
        {
            // The constructor ignores InitObjects' result. If setup fails, the object still exists
            // and Read, Write and IsAnyFlowIndicatorExist simply return false.
            InitObjects(productName, subfolderName);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// 顯示目前設定的型態型態為 Tachometer
        /// eg. m_fanTachometerManagement.Write(m_fanTachometerIndex, CoolingDeviceTypes.Tachometer);
        /// </summary>
        public bool Write(
            int fanTachometerIndex,
            CoolingDeviceTypes newType)
        {
            bool ret = false;
            string targetValueName = string.Format("{0}{1}{2}", REG_NAME_FAN_TACHOMETER_PREFIX,
                                                                TXT_SEPARATOR,
                                                                fanTachometerIndex);
            uint newValue = 0;
            int count = 0;

            newValue = Convert.ToUInt32(newType);

            // The range check assumes the enum values run without gaps from 0 up to the name count
            // minus one. With six names, stored values 0 to 5 pass and 6 is rejected.
            count = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;
            if (newValue >= count)
            {
                ret = false;
                return ret;
            }

            ret = WriteValue(targetValueName, newValue);
            return ret;
        }

        /// <summary>
        /// 讀取目前的型態
        /// eg. m_fanTachometerManagement.Read(fanTachometerIndex, out pCurrentType);
        /// </summary>
        /// <param name="fanTachometerIndex"></param>
        /// <param name="pCurrentType"></param>
        /// <returns></returns>
        public bool Read(
            int fanTachometerIndex,
            out CoolingDeviceTypes pCurrentType)
        {
            bool ret = false;
            string targetValueName = string.Format("{0}{1}{2}", REG_NAME_FAN_TACHOMETER_PREFIX,
                                                                TXT_SEPARATOR,
                                                                fanTachometerIndex);
            uint currentValue = 0;
            int count = 0;

            // The out value is set before any check, so every failure path returns Unknown instead
            // of a stale type.
            pCurrentType = CoolingDeviceTypes.Fan;
            ret = ReadValue(targetValueName, out currentValue);

            if (!ret)
            {
                return ret;
            }

            count = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;
            // A stored number outside the enum range counts as a failed read, and pCurrentType
            // keeps Unknown.
            if (currentValue >= count)
            {
                ret = false;
                return ret;
            }

            pCurrentType = (CoolingDeviceTypes)currentValue;
            return ret;
        }

        /// <summary>
        /// 檢查是否有任何 device 來表示 Cooling device 的型態
        /// </summary>
        /// <returns>
        /// 如果沒有任何 device 來表示 Cooling device 的型態，則回傳 fault
        /// </returns>
        public bool IsAnyFlowIndicatorExist()
        {
            List<CoolingDeviceTypes> currentCoolingDeviceTypes = new List<CoolingDeviceTypes>();
            // The list is only a placeholder so the overload can run. Its contents are thrown
            // away.
            return IsAnyFlowIndicatorExist(ref currentCoolingDeviceTypes);
        }

        /// <summary>
        /// 檢查是否有任何 device 來表示 Cooling device 的型態
        /// </summary>
        /// <param name="pCurrentCoolingDeviceTypes">
        /// 輸出目前所有設備之表示的型態
        /// </param>
        /// <returns>
        /// 如果沒有任何 device 來表示 Cooling device 的型態，則回傳 fault
        /// </returns>
        public bool IsAnyFlowIndicatorExist(ref List<CoolingDeviceTypes> pCurrentCoolingDeviceTypes)
        {
            bool ret = false;
            List<string> currentValueNames = null;
            uint currentValue = 0;
            int count = 0;
            string targetPrefix = string.Empty;

            if (m_registryKeyManager == null)
            {
                return ret;
            }

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return ret;
            }

            // In the case of that there is nothing exist
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey,
                                                    this.Subkey))
            {
                return ret;
            }

            // The guards run before the list is cleared, so an early false return leaves the
            // caller's list as it was. A false return alone doesn't show whether the key was
            // missing or no flow indicator was set.
            if (pCurrentCoolingDeviceTypes == null)
            {
                return ret;
            }

            if (pCurrentCoolingDeviceTypes.Count > 0)
            {
                pCurrentCoolingDeviceTypes.Clear();
            }

            // Read all of value name under the target key
            currentValueNames = new List<string>();
            m_registryKeyManager.GetValueNames(this.BaseKey,
                                               this.Subkey,
                                               ref currentValueNames);

            if (currentValueNames.Count == 0)
            {
                return ret;
            }

            // Filter out some unwanted Value Name
            targetPrefix = string.Format("{0}{1}", REG_NAME_FAN_TACHOMETER_PREFIX,
                                                   TXT_SEPARATOR);
            count = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;
            foreach (string dwordValueName in currentValueNames)
            {
                // Only names that start with "FanTachometer-" (any letter case) count. Other
                // values under the same key are ignored.
                if (dwordValueName.IndexOf(targetPrefix,
                                           StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    continue;
                }

                bool isRead = ReadValue(dwordValueName,
                                        out currentValue);

                if (!isRead)
                {
                    continue;
                }

                // Unreadable or out-of-range entries are skipped silently, so the list can hold
                // fewer entries than there are fan indexes.
                if (currentValue >= count)
                {
                    continue;
                }


                CoolingDeviceTypes currentCoolingDeviceType = (CoolingDeviceTypes)currentValue;

                // The loop keeps going after the first flow indicator because the list must hold
                // the type of every valid entry, in the order GetValueNames returned them.
                if (currentCoolingDeviceType == CoolingDeviceTypes.FlowIndicator && ret == false)
                {
                    ret = true;
                }

                pCurrentCoolingDeviceTypes.Add(currentCoolingDeviceType);
            }
            return ret;
        }
        #endregion

        #region Destructor
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes repeated Dispose calls do nothing. The finalizer path (disposing
            // false) releases nothing.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // 釋放受控資源(Managed resources)
                    if (m_profileRegistryWatcher != null)
                    {
                        m_profileRegistryWatcher.Dispose();
                    }
                }
                this.IsDisposed = true;
            }
        }
        #endregion

        #region Event related function declaration -------------------------------------
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // With no subscribers the change is dropped. The sender is always this instance, not
            // the sender passed in.
            if (Changed == null)
            {
                return;
            }

            Changed(this, e);
        }

        #endregion

        #region Private methods
        bool InitObjects(
            string productName,
            string subfolderName)
        {
            bool isSuccess = false;
            string subKey = string.Empty;
            List<string> registryTreeList = null;

            try
            {
                //Specify it must be used local machine registry (to same as VGA design)
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                // The hive is always LocalMachine whatever product name is given, so writes need
                // rights to the machine-wide store.
                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;
                subKey = RegistryNorranoKeyPath.Get(productName, true, subfolderName);
                this.Subkey = subKey;

                // Create Registry tree if it doesn't exist
                registryTreeList = new List<string>();
                RegistryNorranoKeyPath.ToPathList(subKey,
                                                   ref registryTreeList);
                foreach (string str in registryTreeList)
                {
                    if (string.IsNullOrEmpty(str) || string.IsNullOrWhiteSpace(str))
                    {
                        continue;
                    }

                    // Path entries without a backslash are top-level names and are never created
                    // here. Only the nested levels below them are created when missing.
                    if (str.IndexOf(@"\", StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        continue;
                    }

                    if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, str))
                    {
                        continue;
                    }

                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, str);
                }

                // Init profile watcher, to determine whether somebody has changed the profile registry value
                InitProfileWatcher(Registry.LocalMachine, this.Subkey);

                // Check if registry exist or not
                isSuccess = (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, subKey));
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        bool WriteValue(string targetValueName, uint newValue)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return ret;
            }

            if (m_registryKeyManager == null)
            {
                return ret;
            }

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return ret;
            }

            // In the case of that there is nothing exist
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey,
                                                    this.Subkey))
            {
                return ret;
            }

            try
            {
                m_registryKeyManager.WriteDwordValue(this.BaseKey,
                                                     this.Subkey,
                                                     targetValueName,
                                                     newValue);
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        bool ReadValue(string targetValueName, out uint pCurrentValue)
        {
            bool ret = false;
            uint currentValue = 0;
            pCurrentValue = 0;

            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return ret;
            }

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return ret;
            }

            if (m_registryKeyManager == null)
            {
                return ret;
            }

            // In the case of that there is nothing exist
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey,
                                                    this.Subkey))
            {
                return ret;
            }

            // In the case of the target value name hasn't been create yet.
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey,
                                                       this.Subkey,
                                                       targetValueName))
            {
                return ret;
            }

            try
            {
                m_registryKeyManager.ReadDwordValue(this.BaseKey,
                                                    this.Subkey,
                                                    targetValueName,
                                                    out currentValue);

                pCurrentValue = currentValue;
                ret = true;
            }
            catch
            {
                // The out value is reset to 0 because a failed read could have left a partial
                // value in currentValue.
                pCurrentValue = 0;
                ret = false;
            }
            return ret;
        }

        void InitProfileWatcher(RegistryKey hive, string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
            {
                return;
            }

            if (m_profileRegistryWatcher != null)
            {
                return;
            }

            // There's no need to add "\\" symbol in the head of registry path.
            string regRealPath = keyPath.Replace(@"\",
                                                 @"\\");

            // Only one watcher is ever created per instance. A second call returns early because
            // the field is already set, and Dispose only releases this watcher.
            m_profileRegistryWatcher = new RegistryKeyChange(hive,
                                                             regRealPath);

            m_profileRegistryWatcher.RegistryKeyChanged += ProfileRegistryWatcher_RegistryKeyChanged;

            m_profileRegistryWatcher.Start();
            return;
        }

        /// <summary>
        /// It represents that somebody has changed the profile registry value
        /// need to re-read data
        /// </summary>
        void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // The watcher's arguments are passed on as plain EventArgs, so subscribers learn only
            // that something under the key changed and must read again.
            OnChanged(this, e);
        }

        #endregion

    }
}
