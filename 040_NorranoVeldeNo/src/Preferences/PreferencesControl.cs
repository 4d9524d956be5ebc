using System;
using System.Linq;
using Microsoft.Win32;

namespace Norrano.VeldeNo.Preferences
{
    /// <summary>
    /// A utility class for setting preferences.
    /// </summary>
    /// <example>
    /// Sample utility class
    ///  <code>
    /// Norrano.VeldeNo.Preferences.PreferencesControl utilityPreferences = new Norrano.VeldeNo.Preferences.PreferencesControl();
    ///
    /// utilityPreferences.EnableConfigAlwaysRunAfterReboot( Norrano.VeldeNo.Preferences.PreferencesOption.Overclock, false );
    ///  </code>
    /// </example>
    public class PreferencesControl
    {
        #region Constants
        /// <summary>
        /// The registry subkey location of Norrano Sofrware 
        /// </summary>
        private const string REG_SUBKEY_VELDENO    = @"SOFTWARE\NORRANO\VeldeNo";

        /// <summary>
        /// The registry hive indicator for common consumpting
        /// </summary>
        private const string REG_WQL_HIV            = @"HKEY_LOCAL_MACHINE";

        /// <summary>
        /// The registry subkey location of Norrano Sofrware in WQL indicator
        /// </summary>
        private const string REG_WQL_VELDENO_KEY       = "SOFTWARE\\\\NORRANO\\\\VeldeNo";

        /// <summary>
        /// The registry subkey location of Norrano Sofrware in WQL indicator for WOW64
        /// </summary>
        private const string REG_WQL_VELDENO_KEY_WOW64 = "SOFTWARE\\\\Wow6432Node\\\\NORRANO\\\\VeldeNo";

        /// <summary>
        /// The registry value name for Overclock always-run attribute
        /// </summary>
        private const string REG_ENABLE_OC_CONFIG_NAME  = @"EnableOverclockConfig";

        /// <summary>
        /// The registry value name for Smart Fan always-run attribute
        /// </summary>
        private const string REG_ENABLE_FAN_CONFIG_NAME = @"EnableFanConfig";

        /// <summary>
        /// The registry value name for Apply button with preferences
        /// </summary>
        private const string REG_APPLY_WITH_PREFERENCES_NAME    = @"ApplyWithPreferences";

        /// <summary>
        /// Disable flag of functionality
        /// </summary>
        private const int DISABLE_FLAG  = 0;

        /// <summary>
        /// Enable flag of functionality
        /// </summary>
        private const int ENABLE_FLAG   = 1; 
        #endregion


        #region Public functions
        /// <summary>
        /// Retrieve a WQL syntax for register value change event tracking
        /// </summary>
        /// <param name="option">a PreferencesOption to specify future operation</param>
        /// <param name="pWqlSyntax">a pointer with WQL syntax to use</param>
        public void GetWqlSyntaxForRegisterKeyPath( PreferencesOption option, out string pWqlSyntax )
        {
            // Maps each option to its registry value name; an unknown option throws before any
            // query is built.
            string  sValueName      = string.Empty;

            pWqlSyntax = string.Empty;

            switch (option)
            {
            case PreferencesOption.Overclock:
                sValueName = REG_ENABLE_OC_CONFIG_NAME;
                break;
            case PreferencesOption.SmartFan:
                sValueName = REG_ENABLE_FAN_CONFIG_NAME;
                break;
            case PreferencesOption.ApplyButton:
                sValueName = REG_APPLY_WITH_PREFERENCES_NAME;
                break;
            default:
                throw new IndexOutOfRangeException();
            }

            // A 32-bit process on 64-bit Windows writes through the 32-bit view, so the WQL path
            // needs Wow6432Node to watch the same value.
            if( Environment.Is64BitOperatingSystem == false )
            {
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_VELDENO_KEY, sValueName);
            }
            else
            if( Environment.Is64BitProcess == false )
            {
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_VELDENO_KEY_WOW64, sValueName);
            }
            else
            {
                // A 64-bit process gets the WOW path here too, since the writers in this class use
                // RegistryView.Registry32.
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_VELDENO_KEY_WOW64, sValueName);
            }
        }


        /// <summary>
        /// Enable whether the specific item of S/W configuration should always run after OS reboot
        /// </summary>
        /// <param name="option">a PreferencesOption to specify operation</param>
        /// <param name="bEnableFlag">false : disable / true : enable</param>
        public void EnableConfigAlwaysRunAfterReboot(PreferencesOption option, bool bEnableFlag)
        {
            UpdateConfigAlwaysRunAfterReboot(option, bEnableFlag);
        }


        /// <summary>
        /// Enable whether the current Overclock configuration should always run after OS reboot
        /// </summary>
        /// <param name="bEnableFlag">false : disable / true : enable</param>
        public void EnableOverclockConfigAlwaysRunAfterReboot(bool bEnableFlag)
        {
            UpdateConfigAlwaysRunAfterReboot(PreferencesOption.Overclock, bEnableFlag);
        }
        
        
        /// <summary>
        /// Enable whether the current Smart Fan configuration should always run after OS reboot
        /// </summary>
        /// <param name="bEnableFlag">false : disable / true : enable</param>
        public void EnableFanConfigAlwaysRunAfterReboot(bool bEnableFlag)
        {
            UpdateConfigAlwaysRunAfterReboot(PreferencesOption.SmartFan, bEnableFlag);
        }
        

        /// <summary>
        /// Determine whether the specific item of S/W configuration should always run after OS reboot is enable
        /// </summary>
        /// <param name="option">a PreferencesOption to specify operation</param>
        /// <returns>false : disable / true : enable</returns>
        public bool IsConfigAlwaysRunAfterReboot(PreferencesOption option)
        {
            return IsSelectOptionAlwaysRunAfterReboot( option );
        }


        /// <summary>
        /// Determine whether the current Overclock configuration should always run after OS reboot is enable
        /// </summary>
        /// <returns>false : disable / true : enable</returns>
        public bool IsOverclockConfigAlwaysRunAfterReboot()
        {
            return IsSelectOptionAlwaysRunAfterReboot(PreferencesOption.Overclock);
        }


        /// <summary>
        /// Determine whether the current Smart Fan configuration should always run after OS reboot is enable
        /// </summary>
        /// <returns>false : disable / true : enable</returns>
        public bool IsFanConfigAlwaysRunAfterReboot()
        {
            return IsSelectOptionAlwaysRunAfterReboot(PreferencesOption.SmartFan);
        }


        /// <summary>
        /// Unlike the always-run flags, a missing ApplyWithPreferences value is first written as
        /// enabled, then replaced by the flag given.
        /// </summary>
        public void EnableApplyButtonWithPreferences(bool bEnableFlag)
        {
            UpdateApplyButtonWithPreferences(bEnableFlag);
        }

        public bool IsApplyButtonWithPreferences()
        {
            return IsSelectOptionWithPreferences(PreferencesOption.ApplyButton);
        }
        #endregion


        #region Private functions
        /// <summary>
        /// Opens HKLM through the 32-bit view and creates the subkey if missing, so this needs
        /// write access to HKLM.
        /// </summary>
        public void UpdateApplyButtonWithPreferences(bool bEnableFlag)
        {
            int         iValue      = DISABLE_FLAG;
            string      sValueName  = REG_APPLY_WITH_PREFERENCES_NAME;

            try
            {
                RegistryKey rKey    = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey rSubKey = rKey.CreateSubKey(REG_SUBKEY_VELDENO);

                bool chkExisted             = false;
                string[] collectNamedValue  = rSubKey.GetValueNames();

                // Find whether Registry Value existed
                if (collectNamedValue.Count() != 0)
                {
                    foreach( string enumValueName in collectNamedValue )
                    {
                        // Registry value names are case-insensitive, so they are compared ignoring
                        // case.
                        if( string.Compare(enumValueName, sValueName, true) == 0)
                        {
                            chkExisted = true;
                            break;
                        }
                    }
                }
                
                // Set or assign default value
                if (!chkExisted)
                {
                    iValue = ENABLE_FLAG;
                    rSubKey.SetValue(sValueName, iValue, RegistryValueKind.DWord);
                }

                // Assign user setting value
                iValue = (bEnableFlag) ? ENABLE_FLAG : DISABLE_FLAG;
                // This write always runs, so the default written above is replaced at once by the
                // flag given.
                rSubKey.SetValue(sValueName, iValue, RegistryValueKind.DWord);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update a setting value about always-run
        /// </summary>
        /// <param name="option">a PreferencesOption to specify operation</param>
        /// <param name="bEnableFlag">false : disable / true : enable</param>
        private void UpdateConfigAlwaysRunAfterReboot(PreferencesOption option, bool bEnableFlag)
        {
            int     iValue          = DISABLE_FLAG;
            string  sValueName      = string.Empty;


            switch (option)
            {
            case PreferencesOption.Overclock:
                sValueName = REG_ENABLE_OC_CONFIG_NAME;
                break;
            case PreferencesOption.SmartFan:
                sValueName = REG_ENABLE_FAN_CONFIG_NAME;
                break;
            case PreferencesOption.ApplyButton:
                throw new NotSupportedException();
            default:
                throw new IndexOutOfRangeException();
            }


            try
            {
                RegistryKey rKey    = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // CreateSubKey opens the key if it exists, so this works on first run and on later
                // runs.
                RegistryKey rSubKey = rKey.CreateSubKey(REG_SUBKEY_VELDENO);

                bool chkExisted             = false;
                string[] collectNamedValue  = rSubKey.GetValueNames();

                // Find whether Registry Value existed
                if (collectNamedValue.Count() != 0)
                {
                    foreach( string enumValueName in collectNamedValue )
                    {
                        if( string.Compare(enumValueName, sValueName, true) == 0)
                        {
                            chkExisted = true;
                            break;
                        }
                    }
                }
                
                // Set or assign default value
                if (!chkExisted)
                {
                    iValue = DISABLE_FLAG;
                    rSubKey.SetValue(sValueName, iValue, RegistryValueKind.DWord);
                }

                // Assign user setting value
                iValue = (bEnableFlag) ? ENABLE_FLAG : DISABLE_FLAG;
                rSubKey.SetValue(sValueName, iValue, RegistryValueKind.DWord);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Determine whether select reopsitory value is already enabled
        /// </summary>
        /// <param name="option">a PreferencesOption to specify operation</param>
        /// <returns>false : disable / true : enable</returns>
        private bool IsSelectOptionAlwaysRunAfterReboot( PreferencesOption option )
        {
            bool    chkEnabled      = false;
            uint    uFlag           = 0;
            string  sValueName      = string.Empty;

            WinRegistry.RegistryKeyHandle oRegHandle;


            switch (option)
            {
            case PreferencesOption.Overclock:
                sValueName = REG_ENABLE_OC_CONFIG_NAME;
                break;
            case PreferencesOption.SmartFan:
                sValueName = REG_ENABLE_FAN_CONFIG_NAME;
                break;
            case PreferencesOption.ApplyButton:
                throw new NotSupportedException();
            default:
                throw new IndexOutOfRangeException();
            }

            try
            {
                oRegHandle = new WinRegistry.RegistryKeyHandle();

                // Read key value from register registry
                oRegHandle.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, sValueName, out uFlag);

                chkEnabled = (uFlag == ENABLE_FLAG) ? true : false;
            }
            catch (Exception)
            {
                throw;
            }

            return chkEnabled;
        }

        /// <summary>
        /// Determine whether select reopsitory value is already enabled
        /// </summary>
        /// <param name="option">a PreferencesOption to specify operation</param>
        /// <returns>false : disable / true : enable</returns>
        private bool IsSelectOptionWithPreferences(PreferencesOption option)
        {
            bool chkEnabled = false;
            int iValue = DISABLE_FLAG;
            string sValueName = string.Empty;

            switch (option)
            {
            case PreferencesOption.ApplyButton:
                sValueName = REG_APPLY_WITH_PREFERENCES_NAME;
                break;
            case PreferencesOption.Overclock:
            case PreferencesOption.SmartFan:
                throw new NotSupportedException();
            default:
                throw new IndexOutOfRangeException();
            }


            try
            {
                RegistryKey oRegRoot       = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey oRegSubkey      = oRegRoot.CreateSubKey(REG_SUBKEY_VELDENO);
                
                bool chkExisted             = false;
                string[] collectNamedValue  = oRegSubkey.GetValueNames();

                // Find whether Registry Value existed
                if (collectNamedValue.Count() != 0)
                {
                    foreach (string enumValueName in collectNamedValue)
                    {
                        if (string.Compare(enumValueName, sValueName, true) == 0)
                        {
                            chkExisted = true;
                            break;
                        }
                    }
                }

                // Set or assign default value
                if (!chkExisted)
                {
                    iValue = DISABLE_FLAG;
                    oRegSubkey.SetValue(sValueName, iValue, RegistryValueKind.DWord);
                }

                // Read preferences item
                iValue = (int)oRegSubkey.GetValue(sValueName);

                chkEnabled = (iValue == ENABLE_FLAG) ? true : false;
            }
            catch (Exception)
            {
                throw;
            }

            return chkEnabled;
        }
        #endregion
    }
}
