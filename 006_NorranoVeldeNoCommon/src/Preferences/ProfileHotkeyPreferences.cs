namespace Norrano.VeldeNo.Common.Preferences
{
    // Using
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Norrano.SystemManagement;
    using Norrano.WinRegistry;
    using Microsoft.Win32;

    /// <summary>
    /// This class provides the functions for operating hot key action setting to change the profiles.
    /// ProfileHotkeyPreferences: Handle Shortcut Key
    /// </summary>
    public class ProfileHotkeyPreferences : IDisposable
    {
        #region - Constants -
        /// <summary>
        /// The root folder name for default product.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// The subkey folder name for this featrue.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = "HotkeySetting";

        /// <summary>
        /// The value name for indicated this feature is enabled or not.
        /// </summary>
        private const string REG_NAME_ENABLE = "Enable";

        /// <summary>
        /// The value name for indicated the hotkey is working or not.
        /// </summary>
        private const string REG_NAME_CONFIG_NOW = "ConfigNow";

        /// <summary>
        /// The maximum value for the range of profile ID.
        /// </summary>
        private const int VAL_MAX_HOTKEY_COUNT = 2;

        /// <summary>
        /// The named string of root folder.
        /// </summary>
        private const string STR_ROOT_FOLDER_NAME = REG_SUBKEY_DEFAULT_ROOT_FOLDER;

        /// <summary>
        /// The named string of profile folder.
        /// </summary>
        private const string STR_PROFILE_FOLDER_NAME = "Profiles";
        #endregion

        #region - Private Members -
        /// <summary>
        /// The <see cref="RegistryKeyHandle"/> object.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// The <see cref="RegistryKeyChange"/> object.
        /// </summary>
        private RegistryKeyChange m_registryKeyChange;
        #endregion

        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileHotkeyPreferences"/> class.
        /// </summary>
        public ProfileHotkeyPreferences()
        {
            // Every setup failure is swallowed, so the object may be left without a registry
            // handle or watcher; later calls then check for null and return early.
            try
            {
                // Index
                IsDisposed = false;

                // Initialize all objects
                InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);

                // Instance the change
                InitiWatcher(Microsoft.Win32.Registry.LocalMachine, Subkey);
            }
            catch
            {
            }
        }
        #endregion

        #region - Public Events -
        /// <summary>
        /// The event handler for when the registry key changed.
        /// </summary>
        public event EventHandler Changed;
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
        /// Gets or sets the maximum count that profile ID could be.
        /// </summary>
        public int MaxCount { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Gets the external profile path.
        /// </summary>
        public string ExternalProfilePath { get; protected set; }
        #endregion

        #region - Public Functions -
        /// <summary>
        /// Indicates this preference is enabled or not.
        /// </summary>
        /// <returns>
        /// True when this feature is enabled; otherwise, false;
        /// </returns>
        public bool IsEnable()
        {
            // Fields
            bool result = false;
            uint dword_flag = 0;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return result;
            }

            // Try to opertating untility
            try
            {
                // Check
                if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    // Only 1 means enabled; a missing subkey creates the defaults and then reports
                    // false.
                    m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_NAME_ENABLE, out dword_flag);
                    result = (dword_flag == 1);
                }
                else
                {
                    // Restores every default, including ConfigNow and the hotkey values, when the
                    // subkey is missing.
                    CreateSetting(true);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Set this preference action to enabled or not.
        /// </summary>
        /// <param name='bEnable'>
        /// To enable/disable.
        /// </param>
        public void Enable(bool bEnable)
        {
            // Defineds
            uint dword_flag = 0;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // Write new value
                if (bEnable)
                {
                    dword_flag = 1;
                }

                // Throws to the caller on failure, unlike Write and Delete, which swallow errors.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_NAME_ENABLE, dword_flag);
            }
            catch
            {
                // Rethrow to caller
                throw;
            }
        }

        /// <summary>
        /// Indicates this preference is configuring hotkey to change profile or not.
        /// </summary>
        /// <returns>
        /// True when this feature is running; otherwise, false;
        /// </returns>
        public bool IsEnableConfigNow()
        {
            // Fields
            bool result = false;
            uint dword_flag = 0;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return result;
            }

            // Try to opertating untility
            try
            {
                // Check
                if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    // Only 1 means the hotkey is being configured.
                    m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_NAME_CONFIG_NOW, out dword_flag);
                    result = (dword_flag == 1);
                }
                else
                {
                    CreateSetting(true);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Set this preference action to configuring hotkey to change profile or not.
        /// </summary>
        /// <param name='bEnable'>
        /// To enable/disable.
        /// </param>
        public void EnableConfigNow(bool bEnable)
        {
            // Defineds
            uint dword_flag = 0;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // Write new value
                if (bEnable)
                {
                    dword_flag = 1;
                }

                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_NAME_CONFIG_NOW, dword_flag);
            }
            catch
            {
                // Rethrow to caller
                throw;
            }
        }

        /// <summary>
        /// Turns the setting values to default ones.
        /// </summary>
        public void ToDefault()
        {
            // Try to opertating registry
            try
            {
                // Resets Enable and the numbered hotkeys but keeps ConfigNow; errors are
                // swallowed.
                CreateSetting(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the specified value of hot key to registry with specified index.
        /// </summary>
        /// <param name='profileIndex'>
        /// The specified profile ID.
        /// </param>
        /// <param name='combinationText'>
        /// The value of profile setting to be stored.
        /// </param>
        public void Write(int profileIndex, string combinationText)
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Profile is equal zero
            if (profileIndex == 0)
            {
                // Profile IDs start at 1; negative IDs are not rejected by these checks, so -1 is
                // written under the name "-1".
                return;
            }

            // Over profile
            if (profileIndex > MaxCount)
            {
                // MaxCount defaults to 2 but is settable, so the upper limit can change at
                // runtime.
                return;
            }

            // Try to opertating registry
            try
            {
                // Numbered profiles are stored under their ID as the value name, for example "1".
                Write(profileIndex.ToString(), combinationText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the specified value of hot key to registry with specified index.
        /// </summary>
        /// <param name='keyword'>
        /// The specified keyword in hot key.
        /// </param>
        /// <param name='combinationText'>
        /// The value of profile setting to be stored.
        /// </param>
        public void Write(string keyword, string combinationText)
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check keyword
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(keyword))
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // This overload does not reject Enable or ConfigNow, so those flags can be
                // overwritten with a string; the dictionary overload skips them.
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, keyword, combinationText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the all specified values of hot key to registry.
        /// </summary>
        /// <param name='pHotkeys'>
        /// The hot key values keyed by their names.
        /// </param>
        public void Write(ref Dictionary<string, string> pHotkeys)
        {
            // Check parameters
            if (pHotkeys == null)
            {
                return;
            }

            if (pHotkeys.Count == 0)
            {
                return;
            }

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                // Does not create the subkey; nothing is written when it is missing.
                return;
            }

            // Try to opertating registry
            try
            {
                foreach (KeyValuePair<string, string> key_pair in pHotkeys)
                {
                    if (string.IsNullOrEmpty(key_pair.Key))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(key_pair.Key))
                    {
                        continue;
                    }

                    // The value exists or not
                    if (string.Compare(key_pair.Key, REG_NAME_ENABLE, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // The flag values share this subkey with the hotkeys and must not be
                        // overwritten by hotkey strings.
                        continue;
                    }

                    if (string.Compare(key_pair.Key, REG_NAME_CONFIG_NOW, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    // Updates the value
                    Write(key_pair.Key, key_pair.Value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the specified value of hot key from registry with specified index.
        /// </summary>
        /// <param name='profileIndex'>
        /// The specified profile ID.
        /// </param>
        /// <param name='pCombinationText'>
        /// The hot key combination text.
        /// </param>
        public void Read(int profileIndex, out string pCombinationText)
        {
            // Index
            pCombinationText = string.Empty;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Profile is equal zero
            if (profileIndex == 0)
            {
                return;
            }

            // Over profile
            if (profileIndex > MaxCount)
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // Takes the same path as the string overload, so an empty result covers both a
                // missing value and a failure.
                Read(profileIndex.ToString(), out pCombinationText);
            }
            catch
            {
                pCombinationText = string.Empty;
            }
        }

        /// <summary>
        /// Reads the specified value of hot key from registry with specified index.
        /// </summary>
        /// <param name='keyword'>
        /// The specified keyword in hot key.
        /// </param>
        /// <param name='pCombinationText'>
        /// The hot key combination text.
        /// </param>
        public void Read(string keyword, out string pCombinationText)
        {
            // Index
            pCombinationText = string.Empty;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check keyword
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(keyword))
            {
                return;
            }

            // Try to opertating registry
            try
            {
                string reading_value = string.Empty;

                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, keyword, out reading_value);

                // Check reading value existed
                if (!string.IsNullOrEmpty(reading_value))
                {
                    // An empty stored value is returned the same as a missing one.
                    pCombinationText = reading_value;
                }
            }
            catch
            {
                pCombinationText = string.Empty;
            }
        }

        /// <summary>
        /// Reads the all specified values of hot key from registry.
        /// </summary>
        /// <param name='pHotkeys'>
        /// The hot key values keyed by their names.
        /// </param>
        public void Read(ref Dictionary<string, string> pHotkeys)
        {
            // Check parameters
            if (pHotkeys == null)
            {
                return;
            }

            // Clears value
            if (pHotkeys.Count > 0)
            {
                // The dictionary is cleared first, so any early return leaves it empty.
                pHotkeys.Clear();
            }

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            // Create variables
            List<string> gotten_names = new List<string>();
            string read_value = string.Empty;

            // Try to opertating registry
            try
            {
                // Query value names
                m_registryKeyManager.GetValueNames(BaseKey, Subkey, ref gotten_names);

                // No hot key combination is set
                if (gotten_names.Count == 0)
                {
                    return;
                }

                // Iterate all gotten names
                foreach (string item_name in gotten_names)
                {
                    // Validate value name
                    if (string.IsNullOrEmpty(item_name))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(item_name))
                    {
                        continue;
                    }

                    // The value exists or not
                    if (string.Compare(item_name, REG_NAME_ENABLE, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // Skips the flag values so that only hotkey names are returned.
                        continue;
                    }

                    if (string.Compare(item_name, REG_NAME_CONFIG_NOW, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    // Reads the value
                    Read(item_name, out read_value);

                    // Values that are empty or only whitespace are treated as unset and left out.
                    if (!string.IsNullOrEmpty(read_value) && !string.IsNullOrWhiteSpace(read_value))
                    {
                        // Registry value names are unique, so Add should not meet a duplicate key;
                        // if it throws, the catch keeps the entries added so far.
                        pHotkeys.Add(item_name, read_value);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the all specified values of hot key from registry.
        /// </summary>
        /// <param name='pkeyword'>
        /// The result keyword.
        /// </param>
        /// <param name='pCombinationText'>
        /// The result string value had combined the key, separator, and value.
        /// </param>
        public void ReadExternalProfile(out string pkeyword, out string pCombinationText)
        {
            // Check parameters
            pkeyword = string.Empty;
            pCombinationText = string.Empty;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            // Create variables
            List<string> gotten_names = new List<string>();
            int predefined_profile_keyword = 0;

            // Try to opertating registry
            try
            {
                // Query value names
                m_registryKeyManager.GetValueNames(BaseKey, Subkey, ref gotten_names);

                // No hot key combination is set
                if (gotten_names.Count == 0)
                {
                    return;
                }

                // Iterate all gotten names
                foreach (string item_name in gotten_names)
                {
                    // Validate value name
                    if (string.IsNullOrEmpty(item_name))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(item_name))
                    {
                        continue;
                    }

                    // The value exists or not
                    if (string.Compare(item_name, REG_NAME_ENABLE, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    if (string.Compare(item_name, REG_NAME_CONFIG_NOW, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    // Reads integer that is the profile ID or not?
                    if (int.TryParse(item_name, out predefined_profile_keyword))
                    {
                        // Numeric names are the built-in profile slots, so any other name counts
                        // as an external profile.
                        continue;
                    }

                    // Update gotten name
                    pkeyword = item_name;
                    // Only the first external entry is returned, in the order GetValueNames gives
                    // them.
                    break;
                }

                // Check the result
                if (string.IsNullOrEmpty(pkeyword))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(pkeyword))
                {
                    return;
                }

                // Read the value
                Read(pkeyword, out pCombinationText);
            }
            catch
            {
                pkeyword = string.Empty;
                pCombinationText = string.Empty;
            }
        }

        /// <summary>
        /// Deletes all values.
        /// </summary>
        public void Delete()
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            // Create variables
            List<string> gotten_names = new List<string>();

            // Try to opertating registry
            try
            {
                // Query value names
                m_registryKeyManager.GetValueNames(BaseKey, Subkey, ref gotten_names);

                // No hot key combination is set
                if (gotten_names.Count == 0)
                {
                    return;
                }

                // Iterate all gotten names
                foreach (string item_name in gotten_names)
                {
                    // Validate value name
                    if (string.IsNullOrEmpty(item_name))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(item_name))
                    {
                        continue;
                    }

                    // The value exists or not
                    if (string.Compare(item_name, REG_NAME_ENABLE, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // Deleting everything keeps the flag values so the feature state survives.
                        continue;
                    }

                    if (string.Compare(item_name, REG_NAME_CONFIG_NOW, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    // Delete value
                    Delete(item_name);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the specified hot key value with specified index.
        /// </summary>
        /// <param name='profileIndex'>
        /// The specified profile ID.
        /// </param>
        public void Delete(int profileIndex)
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check parameter
            if (profileIndex == 0)
            {
                return;
            }

            // Over profile
            if (profileIndex > MaxCount)
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // Removes only the numbered slot; CreateSetting puts back the default keys.
                Delete(profileIndex.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the specified hot key value with specified index.
        /// </summary>
        /// <param name='keyword'>
        /// The specified keyword in hot key.
        /// </param>
        public void Delete(string keyword)
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check keyword
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(keyword))
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            // Try to opertating registry
            try
            {
                // Value name is existed
                if (m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, keyword))
                {
                    m_registryKeyManager.DeleteValue(BaseKey, Subkey, keyword);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the external profile.
        /// </summary>
        public void DeleteExternalProfiles()
        {
            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Check registry subkey is exist or not
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            // Create variables
            List<string> gotten_names = new List<string>();
            int predefined_profile_keyword = 0;

            // Try to opertating registry
            try
            {
                // Query value names
                m_registryKeyManager.GetValueNames(BaseKey, Subkey, ref gotten_names);

                // No hot key combination is set
                if (gotten_names.Count == 0)
                {
                    return;
                }

                // Iterate all gotten names
                foreach (string item_name in gotten_names)
                {
                    // Validate value name
                    if (string.IsNullOrEmpty(item_name))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(item_name))
                    {
                        continue;
                    }

                    // The value exists or not
                    if (string.Compare(item_name, REG_NAME_ENABLE, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    if (string.Compare(item_name, REG_NAME_CONFIG_NOW, true, CultureInfo.InvariantCulture) == 0)
                    {
                        continue;
                    }

                    // Reads integer that is the profile ID or not?
                    if (int.TryParse(item_name, out predefined_profile_keyword))
                    {
                        // Numbered profile slots stay; only named external entries are removed.
                        continue;
                    }

                    // Delete value
                    Delete(item_name);
                }
            }
            catch
            {
            }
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
                // The watcher is stopped only on an explicit Dispose; no finalizer is declared
                // here, so it is not stopped unless Dispose is called.
                if (disposing)
                {
                    // Stop the watcher
                    TerminateWatcher();
                }

                // Stop is called but the handler is not unhooked and the watcher is not released.
                IsDisposed = true;
            }
        }
        #endregion

        #region - Private Functions -
        /// <summary>
        /// Initializes the objects for standard process.
        /// </summary>
        /// <param name='productName'>
        /// The product name or application name.
        /// </param>
        private void InitObjects(string productName)
        {
            // Variables
            string norrano_subkey;
            string common_subkey;
            string product_subkey; 
            string result_profilepath = string.Empty;

            // Try to operating registry
            try
            {
                // Instance objects
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                // Index
                MaxCount = VAL_MAX_HOTKEY_COUNT;
                ProductName = productName;
                BaseKey = RegistryHive.LocalMachine;

                // Setup path
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out norrano_subkey, out common_subkey, out product_subkey);
                Subkey = product_subkey;

                // Defaults are written only when the subkey is first created; existing user values
                // are kept.
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
                {
                    // Check the registry subkey is existed, it will create default values automatically
                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, norrano_subkey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, norrano_subkey);
                    }

                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, common_subkey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, common_subkey);
                    }

                    if (!m_registryKeyManager.IsSubkeyExist(BaseKey, product_subkey))
                    {
                        m_registryKeyManager.CreateSubKey(BaseKey, product_subkey);
                    }

                    // Create the partial of default value
                    CreateSetting(true);
                }

                // Ger external profile path
                RetrieveExternalProfilePath(false, ref result_profilepath);

                // Check directory is existed
                if (!Directory.Exists(result_profilepath))
                {
                    // Create external profile directory
                    Directory.CreateDirectory(result_profilepath);

                    // Output directory creation time.
                    Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(result_profilepath));
                }

                // Update flag
                ExternalProfilePath = result_profilepath;
            }
            catch
            {
                // Rethrow to caller
                throw;
            }
        }

        /// <summary>
        /// Initializes the watcher for detecting the specified registry subkey changed.
        /// </summary>
        /// <param name='hive'>
        /// The root of the registry to be monitored.
        /// </param>
        /// <param name='subKey'>
        /// A specified subkey to monitor.
        /// </param>
        private void InitiWatcher(RegistryKey hive, string subKey)
        {
            // Check parameter
            if (string.IsNullOrEmpty(subKey))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(subKey))
            {
                return;
            }

            // Prevent duplicated instance
            if (m_registryKeyChange != null)
            {
                // A second call keeps the first watcher, so the event is subscribed only once.
                return;
            }

            // Instance the change
            string converted_key_to_escapefilter = Subkey.Replace("\\", "\\\\");
            m_registryKeyChange = new RegistryKeyChange(hive, converted_key_to_escapefilter);
            m_registryKeyChange.RegistryKeyChanged += new EventHandler<RegistryKeyChangedEventArgs>(ProfileHotkey_RegistryKeyChanged);
            m_registryKeyChange.Start();
        }

        /// <summary>
        /// Operations to clear allocation about the watcher instance.
        /// </summary>
        private void TerminateWatcher()
        {
            // Vaildates parameter
            if (m_registryKeyChange != null)
            {
                m_registryKeyChange.Stop();
            }
        }

        /// <summary>
        /// Handles the <seealso cref="RegistryKeyChange"/> events.
        /// </summary>
        /// <param name='sender'>
        /// The object who first request to create this event.
        /// </param>
        /// <param name='e'>
        /// The argument of instance.
        /// </param>
        private void ProfileHotkey_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // Pass process to host
            if (Changed == null)
            {
                // With no subscriber the change is dropped.
                return;
            }

            // The original event args are passed on, so handlers receive a
            // RegistryKeyChangedEventArgs typed as EventArgs.
            Changed(this, e);
        }

        /// <summary>
        /// Creates the various values.
        /// </summary>
        /// <param name='bCreateAll'>
        /// True to initialize all values; otherwise, false.
        /// </param>
        private void CreateSetting(bool bCreateAll)
        {
            // Properties
            string initial_shortcut_key = string.Empty;
            int numeric = 0;

            // Check instance
            if (m_registryKeyManager == null)
            {
                return;
            }

            // Try to opertating untility
            try
            {
                // Initial setup
                Enable(false);

                // Create all
                if (bCreateAll)
                {
                    EnableConfigNow(false);
                }

                // Initial formats
                for (int index = 1; index <= MaxCount; index++)
                {
                    // Slot 1 maps to F5 and slot 2 to F6; with MaxCount above 20 the names would
                    // go past F24.
                    numeric = index + 4;

                    // Disable value will define as CTRL+F5, CTRL+F6, ..., etc.
                    initial_shortcut_key = string.Format("Control + F{0}", numeric);

                    // Writes the value
                    m_registryKeyManager.WriteStringValue(BaseKey, Subkey, index.ToString(), initial_shortcut_key);
                }
            }
            catch
            {
                // Rethrow to caller
                throw;
            }
        }

        /// <summary>
        /// Retrieves the external profile path.
        /// </summary>
        /// <param name='bWorkingDirectory'>
        /// True to retrieves from VeldeNo.exe exists folder; otherwise, false.
        /// </param>
        /// <param name='pPath'>
        /// The result value.
        /// </param>
        private void RetrieveExternalProfilePath(bool bWorkingDirectory, ref string pPath)
        {
            // Properties
            string rootfolder_path = string.Empty;

            // Index
            pPath = string.Empty;

            if (bWorkingDirectory)
            {
                // Locate folder depand on current running assembly path
                rootfolder_path = WorkingDirectory.GetCurrentDirectory(true);
                pPath = Path.Combine(rootfolder_path, STR_PROFILE_FOLDER_NAME);
            }
            else
            {
                // Locate shared preference folders location for this product
                rootfolder_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                pPath = Path.Combine(rootfolder_path, STR_ROOT_FOLDER_NAME, STR_PROFILE_FOLDER_NAME);
            }
        }
        #endregion
    }
}
