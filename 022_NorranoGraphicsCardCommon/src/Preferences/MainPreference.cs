namespace Norrano.GraphicsCard.Common.Preferences
{
    // Framework references
    using System;
    using System.ComponentModel;

    // Microsoft references
    using Microsoft.Win32;
    using System.Management;

    // Registry references
    using Norrano.WinRegistry;

    /// <summary>
    /// Handles main preferences.
    /// </summary>
    public class MainPreference : IDisposable
    {
        #region Constant declaration

        // V-TUNER Registry keys
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "V-TUNER";
        /// <summary>
        /// Together with "V-TUNER", this folder name is passed to RegistryNorranoKeyPath.Get to
        /// form the settings path.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = "Setting";

        #endregion

        #region Member declaration

        // Member objects
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Watches only the vTunerTemperatureUnit value, not the whole subkey.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor turns change notification on.
        /// </summary>
        public MainPreference()
            : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MainPreference"/> class.
        /// </summary>
        /// <param name="bEnableEventNotification">
        /// <c>True</c> if enables the event notification; otherwise, disables the event notification.
        /// </param>
        public MainPreference(bool bEnableEventNotification)
        {
            // This must come before BeginNotification, which builds its watch path from Subkey.
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
            this.IsDisposed = false;

            // With notification off, TemperatureUnitChanged is never raised.
            if (bEnableEventNotification)
                this.BeginNotification();
        }

        #endregion

        #region Event handler declaration

        /// <summary>
        /// Raised when the vTunerTemperatureUnit registry value changes. The unit it carries is
        /// read back from the registry.
        /// </summary>
        public event TemperatureUnitChangedEventHandler TemperatureUnitChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the product name.
        /// </summary>
        public String ProductName { get; protected set; }

        /// <summary>
        /// Gets and sets the root key.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets and sets the subkey path.
        /// </summary>
        public String Subkey { get; protected set; }

        /// <summary>
        /// Gets whether the object has been disposed.
        /// </summary>
        public Boolean IsDisposed { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Enables or disables for specified option.
        /// </summary>
        /// <param name="bEnable">
        /// <c>True</c> if enables main preference option; otherwise, disables main preference option.
        /// </param>
        public void Enable(MainPreferenceFeatures option, Boolean bEnable)
        {
            this.EnableFeature(option, bEnable);
        }

        /// <summary>
        /// Determines whether main preference option has been enabled.
        /// </summary>
        public Boolean IsEnable(MainPreferenceFeatures option)
        {
            return this.CheckEnableFeature(option);
        }

        /// <summary>
        /// Releases all resources used by the <see cref="MainPreference"/> object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by the <see cref="MainPreference"/> object.
        /// </summary>
        /// <param name="disposing">
        /// <c>True</c> if to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (this.IsDisposed)
                return;

            // If disposing equals true, dispose all managed and unmanaged resources.
            if (disposing)
            {
                // Causes terminate notification.
                this.TerminateNotification();
            }

            this.IsDisposed = true;
        }

        /// <summary>
        /// Handles Temperature Unit event.
        /// </summary>
        protected void OnTemperatureUnitChanged()
        {
            // With no subscribers the method returns before any registry read.
            if (null == this.TemperatureUnitChanged)
                return;

            // The unit is read from the registry when the event is raised, not taken from the
            // change notice. A stored 1 gives "℃"; any other value or a failed read gives "℉".
            TemperatureUnitChangedEventArgs temperatureUnitChangedArgs = new TemperatureUnitChangedEventArgs();

            // Handles the degree Celsius enabling
            if (this.CheckEnableFeature(MainPreferenceFeatures.vTunerTemperatureUnit))
                temperatureUnitChangedArgs.TemperatureUnit = "℃";
            else   //Otherwise enables the degree Fahrenheit
                temperatureUnitChangedArgs.TemperatureUnit = "℉";

            // Raises the Temperature Unit event.
            this.TemperatureUnitChanged(this, temperatureUnitChangedArgs);
        }

        #endregion

        #region Initialize Objects

        /// <summary>
        /// Initializes Object parameters;
        /// </summary>
        private void InitObjects(string productName, string folderName)
        {
            try
            {
                // Create registry key manager object
                if (null == this.m_registryKeyManager)
                    this.m_registryKeyManager = new RegistryKeyHandle();

                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;

                // Define registry root key, event key and subkey
                string rootKey;
                string eventKey;
                string subKey;

                RegistryNorranoKeyPath.Get(productName, folderName, true, out rootKey, out eventKey, out subKey);

                this.Subkey = subKey;

                // If main preference subkey is not exist, creates the folder.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    // Check to upper level path exist.
                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, rootKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, rootKey);

                    // Check to next level path exist.
                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, eventKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, eventKey);

                    // Create V-TUNER preference path.
                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey);

                    // Defaults are written only when the subkey is first created, so existing
                    // choices are kept.
                    this.CreateSetting();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates main preference settings
        /// </summary>
        private void CreateSetting()
        {
            if (null == this.m_registryKeyManager) return;

            try
            {
                // If main preference subkey is not exist, creates the folder.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);

                // Each call stores a DWORD named after the option, with 0 for off and 1 for on.
                EnableFeature(MainPreferenceFeatures.vTunerAutoStart, false);
                EnableFeature(MainPreferenceFeatures.vTunerMinimize, false);
                EnableFeature(MainPreferenceFeatures.vTunerSyncAll, false);
                EnableFeature(MainPreferenceFeatures.vTunerTemperatureUnit, true); // Enables the degree Celsius as default

                EnableFeature(MainPreferenceFeatures.hwMonitorAutoStart, false);
                EnableFeature(MainPreferenceFeatures.hwMonitorMinimize, false);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enables or disables for specified option.
        /// </summary>
        /// <param name="option">
        /// a <see cref="MainPreferenceFeatures"/> object.
        /// </param>
        /// <param name="bEnable">
        /// <c>True</c> to enable specified option.
        /// </param>
        /// <exception cref="Win32Exception">
        /// Unable to execute due to the specified subKey does not exist.
        /// </exception> 
        /// <exception cref="UnauthorizedAccessException">
        /// Do not have writable permissions
        /// </exception>
        private void EnableFeature(MainPreferenceFeatures option, Boolean bEnable)
        {
            uint value = 0;

            if (null == this.m_registryKeyManager)
                return;

            try
            {
                if (bEnable)
                    value = 1;

                // Gives the member name, such as "vTunerSyncAll". A value not defined in the enum
                // would produce its number as the name.
                String nameString = option.ToString();

                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, nameString, value);
            }
            catch
            {
                throw;
            }
        }

        private Boolean CheckEnableFeature(MainPreferenceFeatures option)
        {
            Boolean pState = false;

            uint enble = 0;
            string nameString = string.Empty;

            if (null == this.m_registryKeyManager)
                return pState;

            try
            {
                nameString = option.ToString();

                // A missing subkey or value reads as false, and no defaults are recreated here.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    return false;

                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, nameString))
                    return false;

                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, nameString, out enble);
                // Only exactly 1 counts as enabled. A stored 2 reads as false.
                pState = enble == 1;
            }
            catch
            {
                // Read errors are reported as disabled.
                pState = false;
            }

            return pState;
        }

        /// <summary>
        /// This has no try block, so registry exceptions reach the caller. BeginNotification calls
        /// it inside its own try.
        /// </summary>
        private Boolean CheckExist4ValueName(MainPreferenceFeatures option)
        {
            Boolean pState = false;
            string nameString = string.Empty;

            if (null == this.m_registryKeyManager)
                return pState;

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                return pState;

            // Gets Registry value name.
            nameString = option.ToString();

            // Determines subkey has been created with specified value name.
            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, nameString))
                return pState;

            pState = true;
            return pState;
        }

        private Boolean BeginNotification()
        {
            Boolean pState = false;
            string wmiRegistryPath = string.Empty;
            string valueName = string.Empty;

            // A repeat call restarts the existing watcher instead of creating a second one.
            if (null != this.m_registryValueChangeMgr)
            {
                this.m_registryValueChangeMgr.Start();
                pState = true;
                return pState;
            }

            try
            {
                // The watcher is created only when the value already exists. Otherwise false is
                // returned, and this instance never raises the event.
                if (!this.CheckExist4ValueName(MainPreferenceFeatures.vTunerTemperatureUnit))
                    return pState;

                valueName = MainPreferenceFeatures.vTunerTemperatureUnit.ToString();

                // WMI registry queries need doubled backslashes in the key path.
                wmiRegistryPath = this.Subkey.Replace("\\", "\\\\");

                this.m_registryValueChangeMgr = new RegistryValueChange(Registry.LocalMachine, wmiRegistryPath,
                    valueName);
                this.m_registryValueChangeMgr.RegistryValueChanged += this.vTunerTemperatureUnit_RegistryValueChanged;
                this.m_registryValueChangeMgr.Start();

                pState = true;
            }
            catch
            {
                // The constructor ignores this result, so a failed start leaves the instance
                // without temperature unit events.
                pState = false;
            }

            return pState;
        }

        private void vTunerTemperatureUnit_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            this.OnTemperatureUnitChanged();
        }

        /// <summary>
        /// Only stops the watcher. A later BeginNotification call would restart this same instance.
        /// </summary>
        private void TerminateNotification()
        {
            if (null != this.m_registryValueChangeMgr)
                this.m_registryValueChangeMgr.Stop();
        }

        #endregion
    }
}
