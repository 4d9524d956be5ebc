namespace Norrano.VeldeNo.Common.Preferences
{
    // Using
    using System;
    using Norrano.WinRegistry;
    using Microsoft.Win32;

    /// <summary>
    /// This class provides the functions for operating arguments and options of VeldeNo App to recognize the source when client launch it.
    /// </summary>
    public class AppClientRequest
    {
        #region - Constants -
        /// <summary>
        /// The root folder name for default product.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// The subkey folder name for this featrue.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = "ClientRequest";

        /// <summary>
        /// The value name for showing smart boost button of VeldeNo App.
        /// </summary>
        private const string REG_NAME_SHOW_SMART_BOOST_BUTTON = "ShowSmartBoostButton";

        /// <summary>
        /// The value for disable.
        /// </summary>
        private const uint VAL_DISABLE_FLAG = 0;

        /// <summary>
        /// The value for enable.
        /// </summary>
        private const uint VAL_ENABLE_FLAG = 1;
        #endregion

        #region - Private Members -
        /// <summary>
        /// The <see cref="RegistryKeyHandle"/> object.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        #endregion

        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="AppClientRequest"/> class.
        /// </summary>
        public AppClientRequest()
        {
            // Makes sure the registry path exists before any enable call, because those calls give
            // up when the subkey is missing.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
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
        #endregion

        #region - Public Functions -
        /// <summary>
        /// Enables/Disables as showing smart boost button of VeldeNo App.
        /// </summary>
        /// <param name='bEnableFlag'>
        /// Indicate the action to enable/disable.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public bool Enable4ShowSmartBoostButton(bool bEnableFlag)
        {
            // Properties
            bool result = false;
            uint act_flag = VAL_DISABLE_FLAG;
            string value_name = REG_NAME_SHOW_SMART_BOOST_BUTTON;

            // Check parameters
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                // IsNullOrWhiteSpace already covers the empty case; both checks return false
                // without writing anything.
                return result;
            }

            // Check instance
            if (m_registryKeyManager == null)
            {
                return result;
            }

            // Does folder exist?
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                // This method never creates the subkey; that is done in the constructor.
                return result;
            }

            // Try to access
            try
            {
                act_flag = (bEnableFlag ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG);
                // Stored as a DWORD of 1 or 0.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, value_name, act_flag);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gets the action for enabling/disabling smart boost button to show in VeldeNo App.
        /// </summary>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public bool IsEnable4ShowSmartBoostButton()
        {
            // Properties
            bool result = false;
            uint act_flag = VAL_DISABLE_FLAG;
            string value_name = REG_NAME_SHOW_SMART_BOOST_BUTTON;

            // Check parameters
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return result;
            }

            // Check instance
            if (m_registryKeyManager == null)
            {
                return result;
            }

            // Does folder exist?
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return result;
            }

            // Value name is existed
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, value_name))
            {
                return result;
            }

            // Try to access
            try
            {
                // Reads from LocalMachine directly rather than BaseKey, so changing BaseKey would
                // split the reads from the writes.
                m_registryKeyManager.ReadDwordValue(RegistryHive.LocalMachine, Subkey, value_name, out act_flag);
                // Any value other than 1 reads as disabled.
                result = (act_flag == VAL_ENABLE_FLAG);
            }
            catch
            {
                result = false;
            }

            return result;
        }
        #endregion

        #region - Private Functions -
        /// <summary>
        /// Initializes the objects.
        /// </summary>
        /// <param name='productName'>
        /// The product name or application name.
        /// </param>
        /// <param name='subFolderName'>
        /// The sub folder name under the Subkey.
        /// </param>
        private void InitObjects(string productName, string subFolderName)
        {
            // Index
            ProductName = productName;

            // Set key
            BaseKey = RegistryHive.LocalMachine;

            // Setup path
            string norrano_subkey;
            string common_subkey;
            string product_subkey;
            // The true argument and the three outputs come from RegistryNorranoKeyPath; only the
            // product-level path becomes Subkey.
            RegistryNorranoKeyPath.Get(productName, subFolderName, true, out norrano_subkey, out common_subkey, out product_subkey);
            Subkey = product_subkey;
            
            // Instance managers
            if (m_registryKeyManager == null)
            {
                m_registryKeyManager = new RegistryKeyHandle();
            }

            // Check the registry subkey is existed, it will create default values automatically
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, norrano_subkey))
            {
                // Parents are created before children, so each CreateSubKey finds its parent
                // already present.
                m_registryKeyManager.CreateSubKey(BaseKey, norrano_subkey);
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, common_subkey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, common_subkey);
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, product_subkey))
            {
                // Writing to HKLM needs admin rights; a failure here throws out of the
                // constructor.
                m_registryKeyManager.CreateSubKey(BaseKey, product_subkey);
            }
        }
        #endregion
    }
}
