using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using System.Management;

namespace Norrano.VeldeNo.Preferences
{
    /// <summary>
    /// Keeps the thermal console preferences as DWORD values under HKLM and raises events when the
    /// Celsius or debug value changes. The constructor writes defaults for any missing value, so
    /// creating an instance may write to the registry.
    /// </summary>
    public class ThermalConsolePreferencesControl : IDisposable
    {
        #region *** Registry uid ***
        private const string REG_SUBKEY_THERMALCONSOLE = @"SOFTWARE\NORRANO\ThermalConsole";
        private const string REG_ENABLE_FAN_CONFIG_NAME = "EnableFanConfigAlwaysRunAfterReboot";
        private const string REG_ENABLE_TEMPERATURE_UNIT_CELSIUS = "EnableTemperatureUnitCelsius";
        private const string REG_ENABLE_DEBUG_MODE = "EnableDebugMode";
        #endregion

        #region *** Registry uid in WQL Schema ***
        private const string REG_WQL_HIV = "HKEY_LOCAL_MACHINE";
        /// <summary>
        /// Same key path as REG_SUBKEY_THERMALCONSOLE, but with each backslash doubled, because WQL
        /// string literals need escaped backslashes.
        /// </summary>
        private const string REG_WQL_THERMALCONSOLE = @"SOFTWARE\\NORRANO\\ThermalConsole";
        /// <summary>
        /// WMI watches the physical key. A 32-bit process on a 64-bit OS has its HKLM\SOFTWARE
        /// writes redirected under Wow6432Node, so the query has to name that path.
        /// </summary>
        private const string REG_WQL_THERMALCONSOLE_WOW64 = @"SOFTWARE\\Wow6432Node\\NORRANO\\ThermalConsole";
        #endregion

        /// <summary>
        /// Stored flag values. Readers treat only VAL_ENABLE_FLAG as enabled.
        /// </summary>
        private const UInt32 VAL_DISABLE_FLAG = 0;
        private const UInt32 VAL_ENABLE_FLAG = 1;

        /// <summary>
        /// Notify temperature unit changed
        /// </summary>
        public event EventHandler TemperatureUnitChanged = null;

        /// <summary>
        /// Notify debug mode changed
        /// </summary>
        public event EventHandler DebugModeChanged = null;

        ManagementEventWatcher m_temperatureUnitWatcher = null;
        ManagementEventWatcher m_debugModeWatcher = null;

        /// <summary>
        /// The Constructor
        /// </summary>
        public ThermalConsolePreferencesControl()
        {
            // Any registry failure during initialisation propagates out of the constructor.
            InitConfigVariables();
        }

        /// <summary>
        /// Enable or disable fan setting fo thermal console when fan configure after reboot
        /// </summary>
        /// <param name="bEnableFlag"></param>
        public void EnableFanConfigAlwaysRunAfterReboot(bool bEnableFlag)
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;

            try
            {
                // Convert.ToUInt32 maps true to 1 and false to 0, matching the two flag constants.
                val = Convert.ToUInt32(bEnableFlag);
                regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_FAN_CONFIG_NAME, val);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Enable or disable celsius temperature unit
        /// </summary>
        /// <param name="bEnableFlag"></param>
        public void EnableCelsiusTemperatureUnit(bool bEnableFlag)
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;

            try
            {
                val = Convert.ToUInt32(bEnableFlag);
                regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_TEMPERATURE_UNIT_CELSIUS, val);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Check if enable fan setting fo thermal console when fan configure after reboot
        /// </summary>
        /// <returns>
        /// 
        ///   true : Enable
        ///   false : Disable
        /// 
        /// </returns>
        public bool IsFanConfigAlwaysRunAfterReboot()
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;
            bool bEnableFlag = false;

            try
            {
                regkeyHandler.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_FAN_CONFIG_NAME, out val);
                // Only exactly 1 counts as enabled. A stored 2 reads as false, and so do a missing
                // value and a read failure (caught below). This holds even though the
                // constructor's default for this value is 1.
                bEnableFlag = (val == VAL_ENABLE_FLAG);
            }
            catch
            {
                //
                //      Do nothing, just return default value to callre
                //
            }

            return bEnableFlag;
        }

        /// <summary>
        /// Check if enable celsius temperature unit
        /// </summary>
        /// <returns>
        /// 
        ///   true : Enable
        ///   false : Disable
        /// 
        /// </returns>
        public bool IsCelsiusTemperatureUnit()
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;
            bool bEnableFlag = false;

            try
            {
                regkeyHandler.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_TEMPERATURE_UNIT_CELSIUS, out val);
                // Same rule as the fan flag: only 1 is Celsius. A missing value or a failed read
                // returns false, which means not Celsius.
                bEnableFlag = (val == VAL_ENABLE_FLAG);
            }
            catch
            {
                //
                //      Do nothing, just return default value to callre
                //
            }

            return bEnableFlag;
        }

        /// <summary>
        /// Enable or disable debug mode
        /// </summary>
        /// <param name="bEnableFlag"></param>
        public void EnableDebugMode(bool bEnableFlag)
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;

            try
            {
                val = Convert.ToUInt32(bEnableFlag);
                regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_DEBUG_MODE, val);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Check if debug mode is enable
        /// </summary>
        /// <returns>
        /// 
        ///   true : Enable
        ///   false : Disable
        /// 
        /// </returns>
        public bool IsDebugMode()
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            UInt32 val = VAL_DISABLE_FLAG;
            bool bEnableFlag = false;

            try
            {
                regkeyHandler.ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_DEBUG_MODE, out val);
                // Only 1 is debug mode. Any other value, a missing value or a failed read returns
                // false.
                bEnableFlag = (val == VAL_ENABLE_FLAG);
            }
            catch
            {
                //
                //      Do nothing, just return default value to callre
                //
            }

            return bEnableFlag;
        }

        /// <summary>
        /// Starts watching the Celsius value so that TemperatureUnitChanged is raised when it
        /// changes. Calling this again after Stop restarts the existing watcher.
        /// </summary>
        public void StartTemperatureUnitNotification()
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            bool bTempSubKeyFlag = false;

            // Reuses the existing watcher rather than building a second one, so the handler is
            // never attached twice.
            if (m_temperatureUnitWatcher != null)
            {
                m_temperatureUnitWatcher.Start();
                return;
            }

            try
            {
                string queryStr = String.Empty;

                // Without the value there is nothing to watch. The method returns with the watcher
                // still null, so a later call tries again.
                bTempSubKeyFlag = regkeyHandler.IsValueNameExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_TEMPERATURE_UNIT_CELSIUS);
                if (false == bTempSubKeyFlag)
                {
                    return;
                }

                // The key path depends on OS and process bitness, because of WOW64 redirection.
                RetrieveWqlSyntaxForRegisterKeyPath4TemperatureUnit(ref queryStr);
                var query = new WqlEventQuery(queryStr);
                m_temperatureUnitWatcher = new ManagementEventWatcher(query);

                Console.WriteLine("Waiting for an event...");

                // Set up the delegate that will handle the change event.
                m_temperatureUnitWatcher.EventArrived += new EventArrivedEventHandler(HandleTemperatureUnitChangeEvent);

                // Start listening for events
                m_temperatureUnitWatcher.Start();
            }
            catch (ManagementException)
            {
                //      
                //      Do nothing, to access WQL or WMI must be issued by administrator.
                //
            }
        }

        /// <summary>
        /// Safe to call before any Start; it does nothing if no watcher exists.
        /// </summary>
        public void StopTemperatureUnitNotification()
        {
            if (m_temperatureUnitWatcher != null)
            {
                m_temperatureUnitWatcher.Stop();
            }
        }

        /// <summary>
        /// Same pattern as StartTemperatureUnitNotification, applied to the debug mode value.
        /// </summary>
        public void StartDebugModeNotification()
        {
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();
            bool bTempSubKeyFlag = false;

            if (m_debugModeWatcher != null)
            {
                m_debugModeWatcher.Start();
                return;
            }

            try
            {
                string queryStr = String.Empty;

                // Missing value: no watcher is created, and a later call retries.
                bTempSubKeyFlag = regkeyHandler.IsValueNameExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_DEBUG_MODE);
                if (false == bTempSubKeyFlag)
                {
                    return;
                }

                RetrieveWqlSyntaxForRegisterKeyPath4DebugMode(ref queryStr);
                var query = new WqlEventQuery(queryStr);
                m_debugModeWatcher = new ManagementEventWatcher(query);

                Console.WriteLine("Waiting for an event...");

                // Set up the delegate that will handle the change event.
                m_debugModeWatcher.EventArrived += new EventArrivedEventHandler(HandleDebugModeChangeEvent);

                // Start listening for events
                m_debugModeWatcher.Start();
            }
            catch (ManagementException)
            {
                //      
                //      Do nothing, to access WQL or WMI must be issued by administrator.
                //
            }
        }

        /// <summary>
        /// Does nothing if no watcher was created.
        /// </summary>
        public void StopDebugModeNotification()
        {
            if (m_debugModeWatcher != null)
            {
                m_debugModeWatcher.Stop();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected version of dispose, notice the child subclass of this class to override this function if child subclass uses unmanaged resource
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only stops the watchers. Both Stop methods check for null, so this is safe even if
            // notifications were never started.
            if (disposing)
            {
                StopTemperatureUnitNotification();
                StopDebugModeNotification();
            }
        }

        /// <summary>
        /// Init ThermalConsole configure variables
        /// </summary>
        private void InitConfigVariables()
        {
            bool bTempSubKeyFlag = false;
            RegistryKeyHandle regkeyHandler = new RegistryKeyHandle();

            try
            {
                //      Check if regkey key path .\ThermalConsole exits, if exists, leave variables there, else create and initialize default value

                bTempSubKeyFlag = regkeyHandler.IsSubkeyExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE);
                // Creates the key first, because the value writes below target it.
                if (false == bTempSubKeyFlag)
                {
                    regkeyHandler.CreateSubKey(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE);
                }

                //      Check if config variable exists
                bTempSubKeyFlag = regkeyHandler.IsValueNameExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_FAN_CONFIG_NAME);
                // Values that already exist are left untouched. Only missing ones get defaults:
                // fan config on, Celsius on, debug off.
                if (false == bTempSubKeyFlag)
                {
                    regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_FAN_CONFIG_NAME, VAL_ENABLE_FLAG);
                }

                //      Check if config variable exists
                bTempSubKeyFlag = regkeyHandler.IsValueNameExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_TEMPERATURE_UNIT_CELSIUS);
                if (false == bTempSubKeyFlag)
                {
                    regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_TEMPERATURE_UNIT_CELSIUS, VAL_ENABLE_FLAG);
                }

                //      Check if config variable exists
                bTempSubKeyFlag = regkeyHandler.IsValueNameExist(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_DEBUG_MODE);
                if (false == bTempSubKeyFlag)
                {
                    regkeyHandler.WriteDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_THERMALCONSOLE, REG_ENABLE_DEBUG_MODE, VAL_DISABLE_FLAG);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copy the right Hive + KeyPath string for registry in WQL version
        /// </summary>
        /// <param name="pWqlSyntax"></param>
        private void RetrieveWqlSyntaxForRegisterKeyPath4TemperatureUnit(ref string pWqlSyntax)
        {
            //      Detect app context of OS architecture to select appropriate registry path

            if (false == Environment.Is64BitOperatingSystem)
            {
                // On a 32-bit OS there is no redirection, so the plain path applies.
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                           "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE, 
                                            REG_ENABLE_TEMPERATURE_UNIT_CELSIUS);
                return;
            }

            // 64-bit OS with a 32-bit process: the writes land under Wow6432Node. A 64-bit process
            // falls through to the plain path.
            if (false == Environment.Is64BitProcess)
            {
                //      In WOW64 context
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                           "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE_WOW64, 
                                            REG_ENABLE_TEMPERATURE_UNIT_CELSIUS);
                return;
            }

            //      In OS 64bit & process 64bit context
            pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                       "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE, 
                                        REG_ENABLE_TEMPERATURE_UNIT_CELSIUS);
        }

        /// <summary>
        /// Retrieve WQL's format syntax for Debug mode value
        /// </summary>
        /// <param name="pWqlSyntax"></param>
        private void RetrieveWqlSyntaxForRegisterKeyPath4DebugMode(ref string pWqlSyntax)
        {
            //      Detect app context of OS architecture to select appropriate registry path

            if (false == Environment.Is64BitOperatingSystem)
            {
                // The branching here must stay identical to the temperature unit query, so that
                // both watchers follow the same redirection rules.
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                           "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE, 
                                            REG_ENABLE_DEBUG_MODE);
                return;
            }
            if (false == Environment.Is64BitProcess)
            {
                //      In WOW64 context
                pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                           "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE_WOW64, 
                                            REG_ENABLE_DEBUG_MODE);
                return;
            }

            //      In OS 64bit & process 64bit context
            pWqlSyntax = string.Format("SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND " + 
                                       "KeyPath='{1}' AND ValueName='{2}'", REG_WQL_HIV, REG_WQL_THERMALCONSOLE, 
                                        REG_ENABLE_DEBUG_MODE);
        }

        /// <summary>
        /// Message notify for temperature unit changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleTemperatureUnitChangeEvent(object sender, EventArrivedEventArgs e)
        {
            // The WMI watcher raises EventArrived on its own thread, not on the caller's, so
            // subscribers must marshal to the UI themselves. The arguments carry WMI event data,
            // not the new flag, so subscribers re-read it with IsCelsiusTemperatureUnit.
            if (TemperatureUnitChanged == null)
            {
                return;
            }

            TemperatureUnitChanged(sender, e);
        }

        /// <summary>
        /// Message notify for debug mode changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleDebugModeChangeEvent(object sender, EventArrivedEventArgs e)
        {
            // Runs on the watcher's thread. Subscribers re-read the flag with IsDebugMode.
            if (DebugModeChanged == null)
            {
                return;
            }

            DebugModeChanged(sender, e);
        }
    }
}
