namespace Norrano.VeldeNo.Common.Preferences
{
    // Using
    using System;
    using Norrano.SystemManagement;
    using Norrano.WinRegistry;
    using Microsoft.Win32;

    /// <summary>
    /// This class provides the functions for quering/searching the preferences of application.<seealso cref="System.IDisposable"/>
    /// </summary>
    public class AppPreferences : IDisposable
    {
        #region - Constants -
        /// <summary>
        /// The root folder name for default product.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// The value name for enabling/disabling always running OC config after rebooting operating system.
        /// </summary>
        private const string REG_ENABLE_OC_CONFIG_NAME = "EnableOverclockConfig";

        /// <summary>
        /// The value name for do no show Apply button with preferences on config page or not.
        /// </summary>
        private const string REG_APPLY_WITH_PREFERENCES_NAME = "ApplyWithPreferences";

        /// <summary>
        /// The flag value for disable preferences.
        /// </summary>
        private const uint DISABLE_FLAG = 0;

        /// <summary>
        /// The flag value for enable preferences.
        /// </summary>
        private const uint ENABLE_FLAG = 1;
        #endregion

        #region - Private Members -
        /// <summary>
        /// The <see cref="RegistryKeyHandle"/> object.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        #endregion

        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the <see cref="AppPreferences"/> class.
        /// </summary>
        public AppPreferences()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppPreferences"/> class.
        /// </summary>
        /// <param name='productName'>
        /// The product name or application name.
        /// </param>
        public AppPreferences(string productName)
        {
            // Variables
            string actual_product_name;

            // Index
            IsDisposed = false;

            // A null or empty name falls back to the default root folder; whitespace is kept as
            // given.
            if (string.IsNullOrEmpty(productName))
            {
                actual_product_name = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }
            else
            {
                actual_product_name = productName;
            }

            // Any registry failure during setup is rethrown, so the constructor throws.
            InitObjests(actual_product_name);
        }
        #endregion

        #region - Destructor -
        /// <summary>
        /// Finalizes an instance of the <see cref="AppPreferences"/> class.
        /// Use C# destructor syntax for finalization code.
        /// This destructor will run only if the Dispose method does not get called.
        /// It gives your base class the opportunity to finalize.
        /// Do not provide destructors in types derived from this class.
        /// </summary>
        ~AppPreferences()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) below.
            Dispose();
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Gets the product name.
        /// </summary>
        /// <value>
        /// The product name.
        /// </value>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Gets the base key.
        /// </summary>
        /// <value>
        /// The base key.
        /// </value>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets the path 0f subkey.
        /// </summary>
        /// <value>
        /// The path 0f subkey.
        /// </value>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed { get; protected set; }
        #endregion

        #region - Public Functions -
        /// <summary>
        /// Enables the config always run after reboot.
        /// </summary>
        /// <param name='option'>
        /// The <see cref="AppPreferenceOptions"/>.
        /// </param>
        /// <param name='bEnableFlag'>
        /// Indicate the enable/disable flag.
        /// </param>
        public void EnableConfigAlwaysRunAfterReboot(AppPreferenceOptions option, bool bEnableFlag)
        {
            // Options other than Overclock have no value name, so the call does nothing.
            UpdateConfigAlwaysRunAfterReboot(option, bEnableFlag);
        }

        /// <summary>
        /// Enables the overclock config always run after reboot.
        /// </summary>
        /// <param name='bEnableFlag'>
        /// Indicate the enable/disable flag.
        /// </param>
        public void EnableOverclockConfigAlwaysRunAfterReboot(bool bEnableFlag)
        {
            UpdateConfigAlwaysRunAfterReboot(AppPreferenceOptions.Overclock, bEnableFlag);
        }

        /// <summary>
        /// Determines whether is config always run after reboot with the specified the enaum value of appreference.
        /// </summary>
        /// <param name='option'>
        /// The <see cref="AppPreferenceOptions"/>.
        /// </param>
        /// <returns>
        ///   <c>true</c> if is config always run after reboot with the specified option; otherwise, <c>false</c>.
        /// </returns>
        public bool IsConfigAlwaysRunAfterReboot(AppPreferenceOptions option)
        {
            // Returns false when the value is missing or cannot be read; nothing is thrown.
            return CheckSelectOptionAlwaysRunAfterReboot(option);
        }

        /// <summary>
        /// Determines whether is overclock config always run after reboot.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if is overclock config always run after reboot; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOverclockConfigAlwaysRunAfterReboot()
        {
            return CheckSelectOptionAlwaysRunAfterReboot(AppPreferenceOptions.Overclock);
        }

        /// <summary>
        /// Enables the apply button with preferences.
        /// </summary>
        /// <param name='bEnableFlag'>
        /// The enable/disable flag.
        /// </param>
        public void EnableApplyButtonWithPreferences(bool bEnableFlag)
        {
            UpdateApplyButtonWithPreferences(bEnableFlag);
        }

        /// <summary>
        /// Determines whether is <c>ApplyWithPreferences</c> flag enable.
        /// <c>true</c> if ignore apply action if same with current value; 
        /// otherwise, <c>false</c> with real apply action should be done.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if is apply button with preferences; otherwise, <c>false</c>.
        /// </returns>
        public bool IsApplyButtonWithPreferences()
        {
            // A missing value counts as false.
            return CheckSelectOptionWithPreferences(AppPreferenceOptions.ApplyButtonWithPreference);
        }
        #endregion

        #region - IDisposable Interface Implementations -
        /// <summary>
        /// Implements the <seealso cref="System.IDisposable"/> interface for releasing system allocation.
        /// </summary>
        public void Dispose()
        {
            // Release instance
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override the <seealso cref="System.IDisposable"/> interface for releasing system allocation.
        /// </summary>
        /// <param name='disposing'>
        /// True if release unmanaged resources and managed resources are disposed; otherwise, false.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                // No resources are held, so disposing only sets the flag and the other methods
                // keep working afterwards.
                IsDisposed = true;
            }
        }
        #endregion

        #region - Private Functions -
        /// <summary>
        /// Initializes the objests to operate the registry access.
        /// </summary>
        /// <param name='productName'>
        /// The product name or application name.
        /// </param>
        private void InitObjests(string productName)
        {
            // Try to initilize all objects
            try
            {
                // Instance managers
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                // Index
                BaseKey = RegistryHive.LocalMachine;
                ProductName = productName;

                // Setup path
                string norrano_subkey;
                string common_subkey;
                RegistryNorranoKeyPath.Get(productName, true, out norrano_subkey, out common_subkey);
                // These preferences live on the common key, which is shared with other classes
                // built on RegistryNorranoKeyPath.
                Subkey = common_subkey;
                
                // Check the registry subkey is existed, it will create default values automatically
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, norrano_subkey))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, norrano_subkey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, common_subkey))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, common_subkey);
                }
            }
            catch
            {
                // Throw the exception back
                throw;
            }
        }

        /// <summary>
        /// Updates the option for the apply button with preferences.
        /// </summary>
        /// <param name='bEnableFlag'>
        /// Indicate the enable/disable flag.
        /// </param>
        private void UpdateApplyButtonWithPreferences(bool bEnableFlag)
        {
            // Properties
            uint flag = DISABLE_FLAG;
            string value_name = REG_APPLY_WITH_PREFERENCES_NAME;

            // Try to write flag
            try
            {
                flag = (bEnableFlag ? ENABLE_FLAG : DISABLE_FLAG);
                // Exceptions such as access denied go to the caller, unlike the read path.
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    value_name,
                    flag);
            }
            catch
            {
                // Throw the exception back
                throw;
            }
        }

        /// <summary>
        /// Updates the option for config always run after reboot.
        /// </summary>
        /// <param name='option'>
        /// The <see cref="AppPreferenceOptions"/>.
        /// </param>
        /// <param name='bEnableFlag'>
        /// Indicate the enable/disable flag.
        /// </param>
        private void UpdateConfigAlwaysRunAfterReboot(AppPreferenceOptions option, bool bEnableFlag)
        {
            // Properties
            uint flag = DISABLE_FLAG;
            string value_name = string.Empty;

            if (option == AppPreferenceOptions.Overclock)
            {
                value_name = REG_ENABLE_OC_CONFIG_NAME;
            }

            // An unmapped option does nothing and does not throw.
            if (string.IsNullOrEmpty(value_name))
            {
                return;
            }

            // Try to write flag
            try
            {
                flag = (bEnableFlag ? ENABLE_FLAG : DISABLE_FLAG);
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    value_name,
                    flag);
            }
            catch
            {
                // Throw the exception back
                throw;
            }
        }

        /// <summary>
        /// Checks the select option is existed and it is always run after reboot or not.
        /// </summary>
        /// <param name='option'>
        /// The <see cref="AppPreferenceOptions"/>.
        /// </param>
        /// <returns>
        /// True if it is always after after rebooting; otherwise, false.
        /// </returns>
        private bool CheckSelectOptionAlwaysRunAfterReboot(AppPreferenceOptions option)
        {
            // Properties
            bool result = false;
            uint flag = DISABLE_FLAG;
            string value_name = string.Empty;

            if (option == AppPreferenceOptions.Overclock)
            {
                value_name = REG_ENABLE_OC_CONFIG_NAME;
            }

            // Check name
            if (string.IsNullOrEmpty(value_name))
            {
                return result;
            }

            // Try to read flag
            try
            {
                // Unlike CheckSelectOptionWithPreferences, this does not test for the value first;
                // a missing value is left to ReadDwordValue and any exception gives false.
                m_registryKeyManager.ReadDwordValue(
                    RegistryHive.LocalMachine,
                    Subkey,
                    value_name,
                    out flag);
                // Only 1 enables; any other DWORD value counts as disabled.
                result = (flag == ENABLE_FLAG);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Checks the select option is enabled with preferences or not.
        /// </summary>
        /// <param name='option'>
        /// The <see cref="AppPreferenceOptions"/>.
        /// </param>
        /// <returns>
        /// True if is enabled; otherwise, false.
        /// </returns>
        private bool CheckSelectOptionWithPreferences(AppPreferenceOptions option)
        {
            // Properties
            bool result = false;
            uint flag = DISABLE_FLAG;
            string value_name = string.Empty;

            if (option == AppPreferenceOptions.ApplyButtonWithPreference)
            {
                value_name = REG_APPLY_WITH_PREFERENCES_NAME;
            }

            // Check name
            if (string.IsNullOrEmpty(value_name))
            {
                return result;
            }

            // Try to read flag
            try
            {
                // Value name is existed
                if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, value_name))
                {
                    // A missing value counts as disabled without an exception.
                    return result;
                }

                m_registryKeyManager.ReadDwordValue(
                    BaseKey,
                    Subkey,
                    value_name,
                    out flag);
                result = (flag == ENABLE_FLAG);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        #endregion
    }
}
