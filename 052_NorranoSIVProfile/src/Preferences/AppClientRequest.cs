/*
 * Stores a few client settings as registry DWORD values under LocalMachine. The path is built from
 * the root folder of the SIVProfileText singleton plus the ClientRequest subfolder. The
 * constructor calls InitObjects, which fixes BaseKey and Subkey and creates any missing keys. Each
 * public accessor then checks that Subkey is not blank, that the handle exists and that the key
 * exists; reads also check that the value exists. Only then does it do a single read or write
 * inside try/catch, so failures come back as false or a default value and never as an exception.
 * CloseStatusChangedEventArgs only carries one bool for event handlers.
 */
namespace Norrano.SIV.Profile.Preferences
{
    using System;
    using System.Linq;
    using Norrano.WinRegistry;
    using Microsoft.Win32;

    /// <summary>
    /// 
    /// SIV Registry info
    /// 
    /// </summary>
    public class AppClientRequest
    {
        /// <summary>
        /// Subfolder name passed to InitObjects; it becomes the last path part handed to
        /// RegistryNorranoKeyPath.Get under the product root folder.
        /// </summary>
        private const string        REG_SUBKEY_FOLDER = "ClientRequest";
 
        // Registry entry key name
        private const string        REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED = "CPUOPTFanAlwaysFullSpeed";
        /// <summary>
        /// Value name shared by WriteSmartFanCustomLevel and ReadSmartFanCustomLevel.
        /// </summary>
        private const string        REG_SMARTFAN_CUSTOM_LEVEL = "SmartFanCustomLevel";
        /// <summary>
        /// Value name shared by WriteAppBarLogoSelection and ReadAppBarLogoSelection.
        /// </summary>
        private const string        REG_APPBAR_LOGO_SELECTION = "AppBarLogoSelection";

        /// <summary>
        /// DWORD values used for the on/off setting; a read counts as enabled only when it equals
        /// VAL_ENABLE_FLAG exactly.
        /// </summary>
        private const uint          VAL_DISABLE_FLAG = 0;
        private const uint          VAL_ENABLE_FLAG = 1;

        //
        // Summary:
        //     member variables 
        //
        private RegistryKeyHandle m_registryKeyManager;


        /// <summary>
        /// 
        /// AppClientRequest class Constructor
        /// 
        /// </summary>
        public AppClientRequest()
        {
            // Init private member variables 
            this.InitObjects(
               SIVProfileText.Instance.RootFolder,
               REG_SUBKEY_FOLDER);
        }

        #region Getter and Setter
        /// <summary>
        /// 
        /// getter & setter 
        /// 
        /// </summary>
        public string ProductName { get; protected set; }


        /// <summary>
        /// Set to RegistryHive.LocalMachine by InitObjects and then used by every read, write and
        /// existence check.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Full target key path from InitObjects; if it is empty or whitespace, every accessor
        /// returns at its first check.
        /// </summary>
        public string Subkey { get; protected set; }
        #endregion

        #region Advance
        /// <summary>
        /// 
        /// Advance
        /// 
        /// </summary>
        public bool Enable4CPUOPTFanAlwaysFullSpeed( bool bEnableFlag )
        {
            // Stays false on every early return and in the catch, so false covers both "not
            // written" and "write failed".
            bool bReturnResult = false;

            uint uiWritedValue = VAL_DISABLE_FLAG;
            const string szValueName = REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED;

            // Verify parameters 
            if ( string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true )
            {
                return bReturnResult;
            }
            if ( this.m_registryKeyManager == null )
            {
                return bReturnResult;
            }
            // Only the key is checked here, not the value name, so a value that does not exist yet
            // does not stop the write.
            if ( this.m_registryKeyManager.IsSubkeyExist( 
                this.BaseKey, 
                this.Subkey ) == false )
            {
                return bReturnResult;
            }

            try
            {
                // The bool is stored as the DWORD 1 or 0.
                uiWritedValue = ( bEnableFlag ) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG ;

                this.m_registryKeyManager.WriteDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    uiWritedValue );

                bReturnResult = true;
            }
            catch
            {
                bReturnResult = false;
            }

            return bReturnResult;
        }

        /// <summary>
        /// Returns true only when the stored DWORD is exactly 1; a missing key or value, a read
        /// failure, or any other stored number such as 2 gives false.
        /// </summary>
        public bool IsEnable4CPUOPTFanAlwaysFullSpeed ()
        {
            bool bReturnResult = false;   

            uint uiCurrentValue = VAL_DISABLE_FLAG;
            const string szValueName = REG_NAME_CPU_OPT_FAN_ALWAYS_FULLSPEED;

            // Verify parameters 
            if (string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true)
            {
                return bReturnResult;
            }

            if ( this.m_registryKeyManager == null )
            {
                return bReturnResult;
            }

            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey) == false)
            {
                return bReturnResult;
            }

            // A missing value counts as disabled and returns before any read is tried.
            if (this.m_registryKeyManager.IsValueNameExist(
                this.BaseKey,
                this.Subkey,
                szValueName ) == false)
            {
                return bReturnResult;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    out uiCurrentValue);

                bReturnResult = ( uiCurrentValue == VAL_ENABLE_FLAG );
            }
            catch
            {
                bReturnResult = false;
            }

            return bReturnResult;

        }

        /// <summary>
        /// The level is written as given, with no range check.
        /// </summary>
        public bool WriteSmartFanCustomLevel (uint newSmartFanCustomLevel)
        {
            bool bReturnResult = false;

            const string szValueName = REG_SMARTFAN_CUSTOM_LEVEL;

            // Verify parameters 
            if (string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true)
            {
                return bReturnResult;
            }
            if (this.m_registryKeyManager == null)
            {
                return bReturnResult;
            }
            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey) == false)
            {
                return bReturnResult;
            }

            try
            {
                this.m_registryKeyManager.WriteDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    newSmartFanCustomLevel);

                bReturnResult = true;
            }
            catch
            {
                bReturnResult = false;
            }

            return bReturnResult;
        }

        /// <summary>
        /// The result goes out through an out parameter, not a return value, so callers cannot tell
        /// a stored value apart from the fallback.
        /// </summary>
        public void ReadSmartFanCustomLevel (out uint pCurrentSmartFanCustomLevel)
        {
            // Default value 
            uint uiCurrentValue = 0;
            const string szValueName = REG_SMARTFAN_CUSTOM_LEVEL;
            // Set before the checks, so every early return and the catch leave the caller with 2;
            // a value actually stored as 2 reads the same way.
            pCurrentSmartFanCustomLevel = 2;

            // Verify parameters 
            if ( string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true)
            {
                return;
            }
            if ( this.m_registryKeyManager == null)
            {
                return;
            }
            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey) == false)
            {
                return;
            }
            if (this.m_registryKeyManager.IsValueNameExist(
                this.BaseKey,
                this.Subkey,
                szValueName) == false)
            {
                return;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    out uiCurrentValue);

                // Assigned only after a read that did not throw, so a failed read keeps the
                // fallback.
                pCurrentSmartFanCustomLevel = uiCurrentValue;
            }
            catch
            {
                pCurrentSmartFanCustomLevel = 2;
            }
        }

        /// <summary>
        /// Writes the selection as given, with no range check, and follows the same checks and
        /// false-on-failure rule as the other writers.
        /// </summary>
        public bool WriteAppBarLogoSelection ( uint newAppBarLogoSelection )
        {
            bool bReturnResult = false;

            const string szValueName = REG_APPBAR_LOGO_SELECTION;

            // Verify parameters 
            if (string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true)
            {
                return bReturnResult;
            }
            if (this.m_registryKeyManager == null)
            {
                return bReturnResult;
            }
            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey) == false)
            {
                return bReturnResult;
            }

            try
            {
                this.m_registryKeyManager.WriteDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    newAppBarLogoSelection);

                bReturnResult = true;
            }
            catch
            {
                bReturnResult = false;
            }

            return bReturnResult;
        }

        /// <summary>
        ///
        /// Read from Registry 
        /// <param name="pCurrentAppBarLogoSelection">
        /// >> out pCurrentAppBarLogoSelection
        /// </param>
        /// </summary>
        public void ReadAppBarLogoSelection (out uint pCurrentAppBarLogoSelection)
        {
            // Default value 
            uint uiCurrentValue = 0;
            const string szValueName = REG_APPBAR_LOGO_SELECTION;
            // Set before the checks, so a missing key or value, or a failed read, gives 0; a value
            // stored as 0 looks the same.
            pCurrentAppBarLogoSelection = 0;

            // Verify parameters 
            if (string.IsNullOrEmpty(this.Subkey) == true ||
                 string.IsNullOrWhiteSpace(this.Subkey) == true)
            {
                return;
            }
            if (this.m_registryKeyManager == null)
            {
                return;
            }
            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey) == false)
            {
                return;
            }
            if (this.m_registryKeyManager.IsValueNameExist(
                this.BaseKey,
                this.Subkey,
                szValueName) == false)
            {
                return;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    szValueName,
                    out uiCurrentValue);

                pCurrentAppBarLogoSelection = uiCurrentValue;
            }
            catch
            {
                pCurrentAppBarLogoSelection = 0;
            }
        }
        #endregion AppBar

        #region Private member functions


        /// <summary>
        /// Called only from the constructor; productName is the singleton's RootFolder and
        /// subFolderName is ClientRequest.
        /// </summary>
        private void InitObjects(
            string productName,
            string subFolderName )
        {
            this.ProductName = productName;
            // Every accessor uses this hive, so reading or creating keys here can depend on the
            // process having LocalMachine access.
            this.BaseKey = RegistryHive.LocalMachine;


            #region Calculate Subkey path
            string szIntendedProductSubkey;
            string szIntendedSubFolderSubkey;
            string szIntendedTargetSubkey;

            // This yields three nested paths: product, product plus subfolder, and the full target
            // key. The true argument's meaning is set inside RegistryNorranoKeyPath.
            RegistryNorranoKeyPath.Get(
                productName,
                subFolderName,
                true,
                out szIntendedProductSubkey,
                out szIntendedSubFolderSubkey,
                out szIntendedTargetSubkey);

            // Only the innermost path is kept; the two parent paths are needed just for the key
            // creation below.
            this.Subkey = szIntendedTargetSubkey;
            #endregion

            // When called from the constructor, the field is still null here, so a new handle is
            // always made.
            if ( this.m_registryKeyManager == null )
            {
                this.m_registryKeyManager = new RegistryKeyHandle();
            }

            // Keys are checked and created from outer to inner (product, then subfolder, then
            // target), so each parent exists before its child is created.
            if (this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                szIntendedProductSubkey) == false)
            {
                this.m_registryKeyManager.CreateSubKey(
                    this.BaseKey,
                    szIntendedProductSubkey );
            }

            if(this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                szIntendedSubFolderSubkey) == false)
            {
                this.m_registryKeyManager.CreateSubKey(
                    this.BaseKey,
                    szIntendedSubFolderSubkey );
            }

            if( this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                szIntendedTargetSubkey ) == false )
            {
                this.m_registryKeyManager.CreateSubKey(
                    this.BaseKey,
                    szIntendedTargetSubkey);
            }
        }

        #endregion
    }

    /// <summary>
    /// 
    /// Close Status Changed EventArgs
    /// 
    /// </summary>
    public class CloseStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries one close status flag to whoever handles the event; the code here only defines
        /// it.
        /// </summary>
        public bool bCloseStatus { get; set; }


        public CloseStatusChangedEventArgs()
        {
        }
    }
}
