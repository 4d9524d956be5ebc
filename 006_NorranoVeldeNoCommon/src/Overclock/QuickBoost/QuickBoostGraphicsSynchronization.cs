namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Globalization;

    using Microsoft.Win32;

    using Norrano.Utilities;
    using Norrano.WinRegistry;

    /// <summary>
    /// This class returned Quick Boost graphics card frequency data sets.
    /// </summary>
    public class QuickBoostGraphicsSynchronization : IDisposable
    {
        /// <summary>
        /// Used as the product folder when the caller passes no product name, so null and empty
        /// names share one registry location.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "Common";
        private const string REG_SUBKEY_FOLDER = "QuickBoost";

        /// <summary>
        /// Returned by the string Read overload whenever either stored clock is zero or unreadable,
        /// so callers never get a half-filled pair.
        /// </summary>
        private const string REG_ZERO_FREQUENCY = "0.00 MHz";
        private const string REG_MODE_NAME = "Mode";
        private const string REG_MODEL_NAME = "Model";
        private const string REG_L1_CORE_CLOCK_NAME = "L1GpuCoreClock";
        private const string REG_L1_MEMORY_CLOCK_NAME = "L1GpuMemoryClock";
        private const string REG_L2_CORE_CLOCK_NAME = "L2GpuCoreClock";
        private const string REG_L2_MEMORY_CLOCK_NAME = "L2GpuMemoryClock";
        private const string REG_L3_CORE_CLOCK_NAME = "L3GpuCoreClock";
        private const string REG_L3_MEMORY_CLOCK_NAME = "L3GpuMemoryClock";

        private RegistryKeyHandle m_registryKeyManager = null;
        private RegistryValueChange m_registryValueChange = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public QuickBoostGraphicsSynchronization()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="productName">product name</param>
        public QuickBoostGraphicsSynchronization(string productName)
        {
            // Set before any work so the finalizer's Dispose(false) sees a defined state even if
            // InitObjests throws.
            this.IsDisposed = false;
            string _defProductName = string.Empty;

            if (string.IsNullOrEmpty(productName)) { _defProductName = REG_SUBKEY_DEFAULT_ROOT_FOLDER; }
            else { _defProductName = productName; }

            // InitObjests must run first: it fixes BaseKey and Subkey, which CheckExist,
            // GenerateTable and BeginNotification all read.
            InitObjests(_defProductName, REG_SUBKEY_FOLDER);

            // Check table exist or not
            if (!CheckExist())
            {
                // Generate table
                GenerateTable();
            }

            // Assigned Level Changed event
            BeginNotification();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~QuickBoostGraphicsSynchronization()
        {
            // Runs only when Dispose was not called; it passes false, so the notification is not
            // stopped from the finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Event that triggered when Quick Boost level changed.
        /// </summary>
        public event EventHandler LevelChanged;

        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Base key
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Subkey
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Signal of object disposed or not
        /// </summary>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Reads Quick Boost mode data.
        /// </summary>
        /// <param name="pLevel">Quick Boost level</param>
        public void Read(
            out QuickBoostGraphicsLevels pLevel)
        {
            string _pName = REG_MODE_NAME;
            uint _value = 0;
            // The level count comes from the enum itself, so adding a member widens the accepted
            // range without touching this method.
            int count = Enum.GetNames(typeof(QuickBoostGraphicsLevels)).Length;

            // Starts as Unknow so every early return leaves the out value defined.
            pLevel = QuickBoostGraphicsLevels.Unknow;
            if (null == m_registryKeyManager) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Check entry exist or not
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _pName)) { return; }

            // Read
            m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, _pName, out _value);
            // A stored value past the last enum member is rejected rather than cast to an
            // undefined level.
            if (_value >= count) { return; }

            pLevel = (QuickBoostGraphicsLevels)_value;
        }

        /// <summary>
        /// Reads Quick Boost graphics card frequency data values.
        /// </summary>
        /// <param name="level">Quick Boost level</param>
        /// <param name="pGraphicsCardFrequency">graphics card core frequency</param>
        /// <param name="pGraphicsCardMemoryFrequency">graphics card memory frequency</param>
        public void Read(
            QuickBoostGraphicsLevels level,
            out string pGraphicsCardFrequency,
            out string pGraphicsCardMemoryFrequency)
        {
            uint _temp1 = 0;
            uint _temp2 = 0;
            CultureInfo _language = null;

            pGraphicsCardFrequency = REG_ZERO_FREQUENCY;
            pGraphicsCardMemoryFrequency = REG_ZERO_FREQUENCY;

            // Read
            this.Read(level, out _temp1, out _temp2);
            // Zero is the placeholder GenerateTable writes, so a level that was never set reads
            // back as "0.00 MHz" for both values.
            if (_temp1 == 0 || _temp2 == 0) { return; }

            // File format
            _language = CultureInfo.CreateSpecificCulture("en-US");
            // A fixed culture keeps the text exactly "<number> MHz", which the string Write
            // overload parses back.
            pGraphicsCardFrequency = string.Format(_language, "{0} MHz", _temp1);
            pGraphicsCardMemoryFrequency = string.Format(_language, "{0} MHz", _temp2);
        }

        /// <summary>
        /// Reads Quick Boost graphics card frequency data values.
        /// </summary>
        /// <param name="level">Quick Boost level</param>
        /// <param name="pGraphicsCardFrequency">graphics card core frequency</param>
        /// <param name="pGraphicsCardMemoryFrequency">graphics card memory frequency</param>
        public void Read(
            QuickBoostGraphicsLevels level,
            out uint pGraphicsCardFrequency,
            out uint pGraphicsCardMemoryFrequency)
        {
            // Auto adaptive 
            string _pCoreName = string.Empty;
            string _pMemoryName = string.Empty;

            pGraphicsCardFrequency = 0;
            pGraphicsCardMemoryFrequency = 0;

            if (null == m_registryKeyManager) { return; }

            switch (level)
            {
                case QuickBoostGraphicsLevels.PowerSaving:
                    _pCoreName = REG_L1_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L1_MEMORY_CLOCK_NAME;
                    break;

                case QuickBoostGraphicsLevels.Default:
                    _pCoreName = REG_L2_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L2_MEMORY_CLOCK_NAME;
                    break;

                case QuickBoostGraphicsLevels.Turbo:
                    _pCoreName = REG_L3_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L3_MEMORY_CLOCK_NAME;
                    break;
            }

            // Only PowerSaving, Default and Turbo map to registry names; any other level, Unknow
            // included, leaves both outputs at 0.
            if (string.IsNullOrEmpty(_pCoreName)) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Check entry exist or not
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _pCoreName)) { return; }
            // Both names must exist before either is read, so a half-written pair returns 0 and 0
            // and not a mixed result.
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _pMemoryName)) { return; }

            // Read
            m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, _pCoreName, out pGraphicsCardFrequency);
            m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, _pMemoryName, out pGraphicsCardMemoryFrequency);
        }

        /// <summary>
        /// Writes Quick Boost mode data.
        /// </summary>
        /// <param name="newLevel">Quick Boost level</param>
        public void Write(
            QuickBoostGraphicsLevels newLevel)
        {
            string _pName = REG_MODE_NAME;
            // The level is stored as its enum number, the same form Read casts back from.
            uint _value = (uint)newLevel;

            if (null == m_registryKeyManager) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Write
            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, _pName, _value);
        }

        /// <summary>
        /// Writes Quick Boost graphics card frequency data values.
        /// </summary>
        /// <param name="level">Quick Boost level</param>
        /// <param name="graphicsCardFrequency">graphics card core frequency</param>
        /// <param name="graphicsCardMemoryFrequency">graphics card memory frequency</param>
        public void Write(
            QuickBoostGraphicsLevels level,
            string graphicsCardFrequency,
            string graphicsCardMemoryFrequency)
        {
            List<string> _freqList = null;
            uint _temp1 = 0;
            uint _temp2 = 0;
            CultureInfo _language = null;

            // Validation
            if (string.IsNullOrEmpty(graphicsCardFrequency)) { return; }
            // The null-or-empty check above is covered by this one; the pair is kept as it stands.
            if (string.IsNullOrWhiteSpace(graphicsCardFrequency)) { return; }

            if (string.IsNullOrEmpty(graphicsCardMemoryFrequency)) { return; }
            if (string.IsNullOrWhiteSpace(graphicsCardMemoryFrequency)) { return; }

            // Split
            _freqList = new List<string>();

            try
            {
                _language = CultureInfo.CreateSpecificCulture("en-US");

                StringToken.Split(graphicsCardFrequency, " ", ref _freqList);
                // Input must be exactly two space-separated tokens, e.g. "1500 MHz"; "1500MHz" or
                // "1500 MHz boost" is ignored.
                if (_freqList.Count != 2) { return; }
                // The unit compare ignores case, so "mhz", "MHz" and "MHZ" all pass.
                if (string.Compare(_freqList[1], "mhz", true, _language) != 0) { return; }

                // Convert throws on non-numeric or negative text; the empty catch below turns that
                // into a silent no-op.
                _temp1 = Convert.ToUInt32(_freqList[0]);
                // Zero is refused because zero is the not-set marker; a zero level can only come
                // from the uint overload.
                if (_temp1 == 0) { return; }

                _freqList.Clear();

                StringToken.Split(graphicsCardMemoryFrequency, " ", ref _freqList);
                if (_freqList.Count != 2) { return; }
                if (string.Compare(_freqList[1], "mhz", true, _language) != 0) { return; }

                _temp2 = Convert.ToUInt32(_freqList[0]);
                if (_temp2 == 0) { return; }

                // Nothing is written unless both strings parse, so the two values for a level
                // always change together.
                this.Write(level, _temp1, _temp2);
            }
            catch { }
        }

        /// <summary>
        /// Writes Quick Boost graphics card frequency data values.
        /// </summary>
        /// <param name="level">Quick Boost level</param>
        /// <param name="graphicsCardFrequency">graphics card core frequency</param>
        /// <param name="graphicsCardMemoryFrequency">graphics card memory frequency</param>
        public void Write(
            QuickBoostGraphicsLevels level,
            uint graphicsCardFrequency,
            uint graphicsCardMemoryFrequency)
        {
            // Auto adaptive 
            string _pCoreName = string.Empty;
            string _pMemoryName = string.Empty;

            if (null == m_registryKeyManager) { return; }

            switch (level)
            {
                case QuickBoostGraphicsLevels.PowerSaving:
                    _pCoreName = REG_L1_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L1_MEMORY_CLOCK_NAME;
                    break;

                case QuickBoostGraphicsLevels.Default:
                    _pCoreName = REG_L2_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L2_MEMORY_CLOCK_NAME;
                    break;

                case QuickBoostGraphicsLevels.Turbo:
                    _pCoreName = REG_L3_CORE_CLOCK_NAME;
                    _pMemoryName = REG_L3_MEMORY_CLOCK_NAME;
                    break;
            }

            // Levels without a registry mapping, Unknow included, are ignored and nothing is
            // written.
            if (string.IsNullOrEmpty(_pCoreName)) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Write
            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, _pCoreName, graphicsCardFrequency);
            // Core and memory are written one after the other with no rollback; if the second
            // write fails the pair is left mismatched.
            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, _pMemoryName, graphicsCardMemoryFrequency);
        }

        /// <summary>
        /// Reads model name.
        /// </summary>
        /// <param name="pModelName">model name</param>
        public void ReadModel(out string pModelName)
        {
            // Model name
            string _pName = REG_MODEL_NAME;
            string _value = string.Empty;

            pModelName = string.Empty;

            if (null == m_registryKeyManager) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Check entry exist or not
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _pName)) { return; }

            // Read
            m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, _pName, out _value);
            if (string.IsNullOrEmpty(_value)) { return; }
            // A blank or whitespace model is reported as an empty string, the same as a missing
            // value.
            if (string.IsNullOrWhiteSpace(_value)) { return; }

            pModelName = _value;
        }

        /// <summary>
        /// Writes model name.
        /// </summary>
        /// <param name="modelName">model name</param>
        public void WriteModel(string modelName)
        {
            // Model name
            string _pName = REG_MODEL_NAME;

            // Validation
            if (string.IsNullOrEmpty(modelName)) { return; }
            // Blank names are rejected so the default "unknow device" written by GenerateTable is
            // never overwritten with whitespace.
            if (string.IsNullOrWhiteSpace(modelName)) { return; }

            if (null == m_registryKeyManager) { return; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return; }

            // Write
            m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, _pName, modelName);
        }

        /// <summary>
        /// Checks the table is exist or not.
        /// </summary>
        /// <returns>true is exist, false if not</returns>
        public bool IsExist()
        {
            return this.CheckExist();
        }

        /// <summary>
        /// Checks whether the Quick Boost service is installed.
        /// </summary>
        /// <returns>always false</returns>
        public bool IsInstall()
        {
            // Hard-wired to false; nothing in this class checks for installation.
            return false;
        }

        #region Implements for IDisposable

        /// <summary>
        /// Standard dispose pattern from http://msdn.microsoft.com/en-us/library/system.idisposable.aspx
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose Parameters
        /// </summary>
        /// <param name="disposing">the disposed signal</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless; the notification is stopped at most
            // once.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Free for managed objects, event and timer.
                    this.TerminateNotification();
                }

                this.IsDisposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Creates the key chain one level at a time, parent folder first, then company, then
        /// product subkey, so each CreateSubKey has an existing parent.
        /// </summary>
        private void InitObjests(string productName, string subFolderName)
        {
            try
            {
                // Registry key object
                if (null == m_registryKeyManager) { m_registryKeyManager = new RegistryKeyHandle(); }

                // Base key
                this.BaseKey = RegistryHive.LocalMachine;

                // Product Name
                this.ProductName = productName;

                // Full path
                string _mainPath = string.Empty;
                string _companyPath = string.Empty;
                string _path = string.Empty;
                // The path strings come from the out parameters; only the final path is kept in
                // Subkey for later reads and writes.
                RegistryNorranoKeyPath.Get(productName, subFolderName, true, out _mainPath, out _companyPath, out _path);
                this.Subkey = _path;

                // Check subkey company exist or not
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, _mainPath))
                {
                    // Create subkey
                    m_registryKeyManager.CreateSubKey(this.BaseKey, _mainPath);
                }

                // Check subkey company exist or not
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, _companyPath))
                {
                    // Create subkey
                    m_registryKeyManager.CreateSubKey(this.BaseKey, _companyPath);
                }

                // Check subkey exist or not
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, _path))
                {
                    // Create subkey
                    m_registryKeyManager.CreateSubKey(this.BaseKey, _path);
                }
            }
            catch
            {
                // Rethrows unchanged, so a registry failure stops construction instead of leaving
                // the object half set up.
                throw;
            }
        }

        private bool BeginNotification()
        {
            bool isSuccess = false;
            bool canNotify = false;

            RegistryKey monitoredKey = Registry.LocalMachine;
            string notificationKeyPath = string.Empty;

            // A watcher already built is restarted rather than rebuilt, so the handler is never
            // attached twice.
            if (null != m_registryValueChange)
            {
                m_registryValueChange.Start();
                isSuccess = true;
                return isSuccess;
            }

            try
            {
                // Exist notification
                if (!this.IsExist()) { return isSuccess; }

                // Base key
                if (this.BaseKey == RegistryHive.LocalMachine)
                {
                    monitoredKey = Registry.LocalMachine;
                    canNotify = true;
                }
                else
                {
                    // Currently supported LocalMachine only
                    canNotify = false;
                }

                // Only LocalMachine is watched; for any other hive this returns false and
                // LevelChanged never fires.
                if (!canNotify) { return isSuccess; }

                // Replacing “\” with “\\”
                notificationKeyPath = this.Subkey.Replace(@"\", @"\\");

                m_registryValueChange = new RegistryValueChange(
                    monitoredKey,
                    notificationKeyPath,
                    REG_MODE_NAME);
                // Only the Mode value is watched; clock and model writes raise no event.
                m_registryValueChange.RegistryValueChanged += QuickBoostMode_RegistryValueChanged;

                m_registryValueChange.Start();
                isSuccess = true;
            }
            catch
            {
                // Failures are swallowed, so the constructor never throws here; the result is only
                // a false return that callers ignore.
                isSuccess = false;
            }

            return isSuccess;
        }

        private void TerminateNotification()
        {
            if (null != m_registryValueChange) { m_registryValueChange.Stop(); }
        }

        private void QuickBoostMode_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            // Event triggered
            if (null == LevelChanged) { return; }
            // The sender passed on is this object, and the registry event args are forwarded as
            // they are, not QuickBoostLevelChangedEventArgs.
            this.LevelChanged(this, e);
        }

        /// <summary>
        /// Writes every value that CheckExist looks for, so a table built here passes that check.
        /// </summary>
        private void GenerateTable()
        {
            // Write Quick Boost mode
            this.Write(QuickBoostGraphicsLevels.Unknow);

            // Write model name
            this.WriteModel("unknow device");

            // Write frequency
            this.Write(QuickBoostGraphicsLevels.PowerSaving, 0u, 0u);
            this.Write(QuickBoostGraphicsLevels.Default, 0u, 0u);
            this.Write(QuickBoostGraphicsLevels.Turbo, 0u, 0u);
        }

        /// <summary>
        /// True only when the subkey and all eight values exist; a single missing value makes the
        /// constructor rebuild the whole table.
        /// </summary>
        private bool CheckExist()
        {
            // Result
            bool _rlt = false;

            // Entry name
            string _valueName = string.Empty;

            if (null == m_registryKeyManager) { return _rlt; }

            // Check subkey exist or not
            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) { return _rlt; }

            // Mode
            _valueName = REG_MODE_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            // Model name
            _valueName = REG_MODEL_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            // L1
            _valueName = REG_L1_CORE_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            _valueName = REG_L1_MEMORY_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            // L2
            _valueName = REG_L2_CORE_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            _valueName = REG_L2_MEMORY_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            // L3
            _valueName = REG_L3_CORE_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            _valueName = REG_L3_MEMORY_CLOCK_NAME;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, _valueName)) { return _rlt; }

            // Ok
            _rlt = true;

            return _rlt;
        }
    }
}
