using System;
using System.Collections.Generic;
using Norrano.WinRegistry;
using Microsoft.Win32;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTachometer
{
    /// <summary>
    /// Represents the fan/flow meter setting management object
    /// </summary>
    public class FanTachometerTypeManagement : IDisposable
    {
        /// <summary>
        /// With the default constructor, settings go under ThermalConsole with the subfolder
        /// Fan\FanTachometer, in HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = "Fan\\FanTachometer";
        /// <summary>
        /// Value names are built as prefix, separator and index, for example fan index 2 is stored
        /// as "FanTachometer-2".
        /// </summary>
        private const string REG_NAME_FAN_TACHOMETER_PREFIX = "FanTachometer";
        private const string TXT_SEPARATOR = "-";

        /// <summary>
        /// Get the Windows registry key manager
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Get the Windows registry watcher for "Change" event of Windows Registry management
        /// </summary>
        private RegistryKeyChange m_profileRegistryWatcher;

        /// <summary>
        /// Constructor of FanTachometerTypeManagement
        /// with default Product name(ProductName) and Subkey
        /// </summary>
        /// <remarks>
        /// ProductName(Default): ThermalConsole
        /// Subkey(Default format): ThermalConsole\Fan\FanTachometer
        /// </remarks>
        public FanTachometerTypeManagement()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER)
        {
        }

        /// <summary>
        /// Constructor of FanTachometerTypeManagement
        /// </summary>
        /// <param name="productName">Please fill the product name to the windows registry subkey</param>
        /// <param name="subfolderName">The nested or child key with service type</param>
        public FanTachometerTypeManagement(string productName, string subfolderName)
        {
            // Any failure in setting up the key or the watcher is swallowed, so a constructed
            // object may still fail every read and write.
            this.InitObjects(productName, subfolderName);
        }

        /// <summary>
        /// Occurs when the fan tachometer settings in the Windows registry had been modified
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Get the product folder name
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Get the HKEY of Windows Registry
        /// </summary>
        public Microsoft.Win32.RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Get the Windows registry subkey
        /// </summary>
        public string Subkey { get; protected set; }
        
        /// <summary>
        /// Determines whether or not has been disposed
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #region Public Method

        /// <summary>
        /// Assigns the device type of target fan tachometer
        /// </summary>
        /// <param name="fanTachometerIndex">The index of fan tachometer</param>
        /// <param name="newType">Assigns new type to the target fan tachometer</param>
        /// <returns>true if success, otherwise is false</returns>
        public bool Write(int fanTachometerIndex, CoolingDeviceTypes newType)
        {
            bool bResult = false;
            string strNewValueName = string.Format("{0}{1}{2}", REG_NAME_FAN_TACHOMETER_PREFIX, TXT_SEPARATOR, 
                fanTachometerIndex);
            uint unNewValue = 0;
            int nDefinedTypeCount = 0;

            // Valid types are assumed to run 0 to count-1 without gaps; a value at or above the
            // member count is refused before anything is written.
            unNewValue = Convert.ToUInt32(newType);
            nDefinedTypeCount = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;
            if(unNewValue >= nDefinedTypeCount)
            {
                bResult = false;
                return bResult;
            }

            bResult = WriteValue(
                strNewValueName,
                unNewValue);

            return bResult;
        }

        /// <summary>
        /// Gets the device type of target fan tachometer
        /// </summary>
        /// <param name="fanTachometerIndex">The index of fan tachometer</param>
        /// <param name="pCurrentType">Gets the device type of target fan tachometer</param>
        /// <returns>true if success, otherwise is false</returns>
        public bool Read(int fanTachometerIndex, out CoolingDeviceTypes pCurrentType)
        {
            bool bResult = false;
            string strNewValueName = string.Format("{0}{1}{2}", REG_NAME_FAN_TACHOMETER_PREFIX, TXT_SEPARATOR,
                fanTachometerIndex);
            uint unCurrentValue = 0;
            int nDefinedTypeCount = 0;

            // Fan is the output whenever the read fails, so callers must check the return value
            // rather than the type.
            pCurrentType = CoolingDeviceTypes.Fan;

            bResult = ReadValue(
                strNewValueName,
                out unCurrentValue);
            if (!bResult)
                return bResult;
            
            nDefinedTypeCount = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;
            // A stored number with no matching enum member is reported as a failure instead of
            // being cast.
            if(unCurrentValue >= nDefinedTypeCount)
            {
                bResult = false;
                return bResult;
            }

            pCurrentType = (CoolingDeviceTypes)unCurrentValue;

            return bResult;
        }

        /// <summary>
        /// Determines whether any fan tachometer is assigned as Flow Indicator
        /// </summary>
        /// <returns>true if Flow Indicator exist in any fan tachometer, otherwise is false</returns>
        public bool IsAnyFlowIndicatorExist()
        {
            List<CoolingDeviceTypes> itemCombination = new List<CoolingDeviceTypes>();

            return this.IsAnyFlowIndicatorExist(ref itemCombination);
        }

        /// <summary>
        /// Determines whether any fan tachometer is assigned as Flow Indicator
        /// </summary>
        /// <param name="pCurrentCoolingDeviceTypes">Gets the device types of all stored fan tachometers</param>
        /// <returns>true if Flow Indicator exist in any fan tachometer, otherwise is false</returns>
        public bool IsAnyFlowIndicatorExist(ref List<CoolingDeviceTypes> pCurrentCoolingDeviceTypes)
        {
            bool bResult = false;
            List<string> tensionValueNameList = null;
            uint unCurrentValue = 0;
            int nDefinedTypeCount = 0;
            string strTargetFanTachoPrefix = string.Empty;
            CoolingDeviceTypes eCurrentFanTachoType = CoolingDeviceTypes.Fan;

            if (this.m_registryKeyManager == null)
                return bResult;

            // Reads need an existing key; nothing is created here.
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
                return bResult;

            if (!this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey))
                return bResult;

            // A null list makes the method return false even when a flow indicator is stored.
            if (pCurrentCoolingDeviceTypes == null)
                return bResult;

            // The list is cleared so it holds only this call's results.
            if (pCurrentCoolingDeviceTypes.Count > 0)
                pCurrentCoolingDeviceTypes.Clear();

            tensionValueNameList = new List<string>();
            this.m_registryKeyManager.GetValueNames(
                this.BaseKey,
                this.Subkey,
                ref tensionValueNameList);

            if (tensionValueNameList.Count == 0)
                return bResult;

            strTargetFanTachoPrefix = string.Format("{0}{1}", 
                REG_NAME_FAN_TACHOMETER_PREFIX,
                TXT_SEPARATOR);
            
            nDefinedTypeCount = Enum.GetNames(typeof(CoolingDeviceTypes)).Length;

            foreach (string itemValueName in tensionValueNameList)
            {
                // Only names that begin with "FanTachometer-", ignoring case, are considered;
                // other values under the key are skipped.
                if (itemValueName.IndexOf(strTargetFanTachoPrefix, StringComparison.InvariantCultureIgnoreCase) != 0)
                    continue;

                if (!this.ReadValue(
                    itemValueName,
                    out unCurrentValue))
                    continue;

                // Unreadable or out-of-range values are skipped and left out of the list.
                if (unCurrentValue >= nDefinedTypeCount)
                    continue;

                eCurrentFanTachoType = (CoolingDeviceTypes)unCurrentValue;
                // The loop does not stop at the first flow indicator, so the list still receives
                // every valid type.
                if(eCurrentFanTachoType == CoolingDeviceTypes.FlowIndicator && !bResult)
                {
                    bResult = true;//Target Flow Indicator type found
                }

                pCurrentCoolingDeviceTypes.Add(eCurrentFanTachoType);
            }
            
            return bResult;
        }
        #endregion //Public Method

        #region IDisposable Member

        /// <summary>
        /// Releases all resources used by the Component
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // The finalizer is suppressed since Dispose has already released the watcher.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Component and optionally releases
        /// the managed resources
        /// </summary>
        /// <param name="disposing">Specifies whether or not the managed resources should be released</param>
        protected virtual void Dispose(bool disposing)
        {
            //Dispose has already been called, do nothing
            if (this.IsDisposed)
                return;

            if(disposing)
            {
                // Release managed resources here...
                if (this.m_profileRegistryWatcher != null)
                    this.m_profileRegistryWatcher.Dispose();
                
            }

            // The registry key handle is not released here; only the watcher is disposed.
            this.IsDisposed = true;
        }
        #endregion //IDisposable Member

        #region Protected Event

        /// <summary>
        /// This method should be called at the end of every 
        /// overridden OnGetEvent method to ensure that all registered
        /// listeners are notified
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">The EventArgs instance containing event data</param>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // With no subscribers the event is skipped, which avoids a null delegate call.
            if (Changed == null)
                return;

            // The sender is always this object, not the registry watcher that raised the change.
            Changed(this, e);
        }

        #endregion //Protected Event

        #region Private Method

        private bool InitObjects(string productName, string subfolderName)
        {
            bool bResult = false;
            string strSubkeyOfFanTachoSettings = string.Empty;
            List<string> subkeyPathPartList = null;

            try
            {
                if (this.m_registryKeyManager == null)
                    this.m_registryKeyManager = new RegistryKeyHandle();
                
                // All settings live under HKEY_LOCAL_MACHINE, so creating the keys needs write
                // access to that hive.
                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;
                strSubkeyOfFanTachoSettings = RegistryNorranoKeyPath.Get(
                    productName, 
                    true,
                    subfolderName);
                this.Subkey = strSubkeyOfFanTachoSettings;

                //Do: Verify and create the windows registry tree keys
                subkeyPathPartList = new List<string>();
                RegistryNorranoKeyPath.ToPathList(
                    strSubkeyOfFanTachoSettings,
                    ref subkeyPathPartList);
                foreach (string itemPath in subkeyPathPartList)
                {
                    if (string.IsNullOrEmpty(itemPath) ||
                        string.IsNullOrWhiteSpace(itemPath))
                        continue;

                    // Parts with no backslash are skipped, so only nested paths are checked and
                    // created.
                    if (itemPath.IndexOf(@"\", StringComparison.InvariantCultureIgnoreCase) == -1)
                        continue;

                    if(!this.m_registryKeyManager.IsSubkeyExist(
                        RegistryHive.LocalMachine,
                        itemPath))
                    {
                        this.m_registryKeyManager.CreateSubKey(
                            RegistryHive.LocalMachine,
                            itemPath);
                    }
                }

                // The watcher starts only after the key tree is created, so it watches a key that
                // exists.
                this.InitProfileWatcher(
                    Microsoft.Win32.Registry.LocalMachine,
                    this.Subkey);

                // Returns whether the final subkey exists, which shows whether creation worked.
                bResult = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, strSubkeyOfFanTachoSettings);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private bool WriteValue(
            string targetValueName, 
            uint newValue)
        {
            bool bResult = false;

            if (string.IsNullOrEmpty(targetValueName) ||
                string.IsNullOrWhiteSpace(targetValueName))
            {
                return bResult;
            }

            if (this.m_registryKeyManager == null)
                return bResult;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
                return bResult;

            // Writes fail rather than create the key, so a key removed after setup stops all
            // writes.
            if (!this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey))
            {
                return bResult;
            }

            try
            {
                this.m_registryKeyManager.WriteDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    targetValueName,
                    newValue);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private bool ReadValue(string targetValueName, out uint pCurrentValue)
        {
            bool bResult = false;
            uint unCurrentValue = 0;

            pCurrentValue = 0;

            if (string.IsNullOrEmpty(targetValueName) ||
                string.IsNullOrWhiteSpace(targetValueName))
            {
                return bResult;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
                return bResult;

            if (this.m_registryKeyManager == null)
                return bResult;

            if (!this.m_registryKeyManager.IsSubkeyExist(
                this.BaseKey,
                this.Subkey))
            { 
                return bResult;
            }

            // A missing value name returns false without an exception, so never-written indexes
            // fail quietly.
            if(!this.m_registryKeyManager.IsValueNameExist(
                this.BaseKey,
                this.Subkey, 
                targetValueName))
            {
                return bResult;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    targetValueName,
                    out unCurrentValue);

                pCurrentValue = unCurrentValue;
                bResult = true;
            }
            catch
            {
                // The output is reset to zero on failure so a half-read value is never passed on.
                pCurrentValue = 0;
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Starts watching the target registry key for changes
        /// </summary>
        /// <param name="hive">The registry hive of the watched key</param>
        /// <param name="keyPath">The path of the watched key</param>
        private void InitProfileWatcher(Microsoft.Win32.RegistryKey hive, string keyPath)
        {
            if (string.IsNullOrEmpty(keyPath))
                return;

            // Only one watcher is ever created per object, so later calls keep the first one.
            if (this.m_profileRegistryWatcher != null)
                return;

            // Backslashes are doubled because WMI registry event queries need escaped paths, for
            // example Fan\FanTachometer becomes Fan\\FanTachometer.
            string strFixedWmiKeyPath = keyPath.Replace(@"\", @"\\");
            this.m_profileRegistryWatcher = new RegistryKeyChange(
                hive, 
                strFixedWmiKeyPath);
            this.m_profileRegistryWatcher.RegistryKeyChanged += 
                new EventHandler<RegistryKeyChangedEventArgs>(ProfileRegistryWatcher_RegistryKeyChanged);
            this.m_profileRegistryWatcher.Start();
        }

        /// <summary>
        /// Raises the Changed event when the watched registry key changes
        /// </summary>
        /// <param name="sender">The registry watcher</param>
        /// <param name="e">The registry change event data</param>
        private void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
        {
            // The registry event arguments are passed on unchanged as the Changed event's data.
            this.OnChanged(this, e);
        }

        #endregion //Private Method
    }
}
