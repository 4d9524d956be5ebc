/*
 * Keeps motherboard monitor settings and readings under HKEY_LOCAL_MACHINE and raises
 * UseFlagChanged when the stored use flag changes. The constructor resolves the product's key
 * paths and creates missing keys. It then seeds the exist and use-flag DWORDs with 0 only where
 * they are absent, and starts a watcher on the use-flag value. The exist and use-flag accessors
 * report failures as false or None instead of throwing. Monitored data lists go through a
 * configuration register that is created lazily.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

using Norrano.WinRegistry;
using Norrano.Xml;
using Norrano.HardwareMonitor.Hardware;

namespace Norrano.HardwareMonitor.Hardware.Mainboard
{
    public class RegMotherboardManagement : IHardwareManagement
    {
        /// <summary>
        /// Backs both Instance and CreateInstance; whichever runs first fixes the product name for
        /// the process.
        /// </summary>
        private static RegMotherboardManagement m_instance = null;

        /// <summary>
        /// Fallback product name, used when none is given or it is blank.
        /// </summary>
        private const string REG_PROJECT_NAME = "sensord";
        /// <summary>
        /// Subkey and value name under which the configuration register stores the monitored data
        /// list.
        /// </summary>
        private const string STR_REG_SUBKEY_HARDWARE_MONITOR = "HardwareMonitor";
        private const string STR_REG_VALNAME_DEVICE = "Motherboard";

        private const string REG_VALNAME_DEVICE_EXIST = "MotherboardExist";
        private const string REG_VALNAME_DEVICE_USE_FLAG = "MotherboardUseFlag";

        /// <summary>
        /// Exist flag encoding: 1 is written for true, and on reading only an exact 1 counts as
        /// existing.
        /// </summary>
        private const UInt32 VAL_DISABLE_FLAG = 0x00;
        private const UInt32 VAL_ENABLE_FLAG = 0x01;

        private Norrano.WinRegistry.RegistryKeyHandle m_registryKeyManager;
        private Norrano.WinRegistry.RegistryValueChange m_registryValueChange;

        /// <summary>
        /// Created by the first data Write or Read and reused afterwards.
        /// </summary>
        private GenericConfigurationRegister<List<HardwareMonitoredData>> m_hardwareMonitorWriter;

        public RegMotherboardManagement()
            :this(REG_PROJECT_NAME)
        {

        }

        public RegMotherboardManagement(String newProductName)
        {
            String currProductName = String.Empty;

            // Null, empty or whitespace-only names fall back to the default product name.
            if (!String.IsNullOrEmpty(newProductName) && !String.IsNullOrWhiteSpace(newProductName))
            {
                currProductName = newProductName;
            }
            else
            {
                currProductName = REG_PROJECT_NAME;
            }

            // Order matters: Subkey and the key handle are set here before values are seeded and
            // before the watcher reads Subkey. Each step catches its own failure, so construction
            // does not throw from the registry work. Any problem shows up later as false or None
            // from the accessors.
            InitRegistryKeyHandle(currProductName);
            // Writes 0 only when the value is missing, so existing stored values are kept across
            // construction.
            InitRegUInt32Variable(REG_VALNAME_DEVICE_EXIST, VAL_DISABLE_FLAG);
            InitRegUInt32Variable(REG_VALNAME_DEVICE_USE_FLAG, VAL_DISABLE_FLAG);

            // Watching starts last, after the use-flag value is known to exist.
            InitWatcher();
        }

        #region "Instance"
        public static RegMotherboardManagement Instance 
        {
            get
            {
                return m_instance ?? (m_instance = new RegMotherboardManagement());
            }
        }
        /// <summary>
        /// Returns any existing instance, so newProductName takes effect only when this call
        /// creates the first one.
        /// </summary>
        public static RegMotherboardManagement CreateInstance(String newProductName)
        {
            return m_instance ?? (m_instance = new RegMotherboardManagement(newProductName));
        }
        #endregion

        public event EventHandler<HardwareMonitorUseFlagChangedEventArgs> UseFlagChanged;

        #region Property

        public String ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public String Subkey { get; protected set; }

        #endregion

        #region "Exist Flag"

        /// <summary>
        /// Writes 1 for true and 0 for false. Returns false when no subkey is known, there is no
        /// key handle, or the write throws.
        /// </summary>
        public Boolean WriteExist(Boolean bExist)
        {
            Boolean bResult = false;
            uint newExistFlag = VAL_DISABLE_FLAG;

            if (String.IsNullOrEmpty(this.Subkey) || String.IsNullOrWhiteSpace(this.Subkey))
            {
                return bResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                newExistFlag = bExist ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_EXIST, newExistFlag);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Read failures and any stored value other than 1 give false.
        /// </summary>
        public Boolean IsExist()
        {
            uint currExistFlag = VAL_DISABLE_FLAG;
            Boolean bResult = false;

            if (String.IsNullOrEmpty(this.Subkey) || String.IsNullOrWhiteSpace(this.Subkey))
            {
                return bResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_EXIST, out currExistFlag);
                bResult = (currExistFlag == VAL_ENABLE_FLAG);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        #endregion

        #region "Value"

        /// <summary>
        /// Stores the flag's integer value directly; for example, SmartFanUserInterfaceAndProfile
        /// is written as 3. Returns false when there is no subkey or key handle, or when the write
        /// throws.
        /// </summary>
        public Boolean WriteUseFlag(HardwareMonitorUseFlags newUseFlag)
        {
            Boolean bResult = false;
            uint newFlag = 0;

            if (String.IsNullOrEmpty(this.Subkey) || String.IsNullOrWhiteSpace(this.Subkey))
            {
                return bResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                newFlag = (UInt32)newUseFlag;
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_USE_FLAG, newFlag);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Reports None when there is no subkey or handle, or when the read throws. Any stored
        /// number is cast as is, so bits outside the declared members are passed on.
        /// </summary>
        public void ReadUseFlag(out HardwareMonitorUseFlags pCurrentUseFlag)
        {
            uint currFlag = 0;
            pCurrentUseFlag = HardwareMonitorUseFlags.None;

            if (String.IsNullOrEmpty(this.Subkey) || String.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_USE_FLAG, out currFlag);
                pCurrentUseFlag = (HardwareMonitorUseFlags)currFlag;
            }
            catch
            {
                pCurrentUseFlag = HardwareMonitorUseFlags.None;
                return;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Converts one reading with DateTime.Now and 0 into a one-element list and hands it to the
        /// list overload.
        /// </summary>
        public Boolean Write(TemperatureSensorData newTemperatureSensorData)
        {
            List<HardwareMonitoredData> newTemperatureSensorDatas = null;
            HardwareMonitoredData currHardwareMonitoredData = null;

            currHardwareMonitoredData = new HardwareMonitoredData();
            TemperatureSensorDataConverter.To(DateTime.Now, 0, newTemperatureSensorData, ref currHardwareMonitoredData);
            newTemperatureSensorDatas = new List<HardwareMonitoredData>();
            newTemperatureSensorDatas.Add(currHardwareMonitoredData);

            return Write(newTemperatureSensorDatas);
        }

        /// <summary>
        /// Each reading gets its own DateTime.Now, so times can differ slightly within a batch. The
        /// list must not be null, because Count is read in the loop.
        /// </summary>
        public Boolean Write(List<TemperatureSensorData> newTemperatureSensorDatas)
        {
            List<HardwareMonitoredData> currTemperatureSensorDatas = null;

            currTemperatureSensorDatas = new List<HardwareMonitoredData>();
            for (int loop = 0; loop < newTemperatureSensorDatas.Count; loop++)
            {
                HardwareMonitoredData currHardwareMonitoredData = new HardwareMonitoredData();
                TemperatureSensorDataConverter.To(DateTime.Now, 0, newTemperatureSensorDatas[loop], ref currHardwareMonitoredData);
                currTemperatureSensorDatas.Add(currHardwareMonitoredData);
            }

            return Write(currTemperatureSensorDatas);
        }
        
        /// <summary>
        /// Every Write overload ends here; the register is built on first use with the ProductName
        /// chosen at construction.
        /// </summary>
        public Boolean Write(List<HardwareMonitoredData> newTemperatureSensorDatas)
        {
            Boolean bResult = false;

            if (this.m_hardwareMonitorWriter == null)
            {
                this.m_hardwareMonitorWriter = new GenericConfigurationRegister<List<HardwareMonitoredData>>(this.ProductName, STR_REG_SUBKEY_HARDWARE_MONITOR, STR_REG_VALNAME_DEVICE, false);
            }

            bResult = this.m_hardwareMonitorWriter.Write(newTemperatureSensorDatas);

            return bResult;
        }
        /// <summary>
        /// A null list returns false before the register is created; otherwise the list is cleared
        /// and the register fills it.
        /// </summary>
        public Boolean Read(ref List<HardwareMonitoredData> pCurrentTemperatureSensorDatas)
        {
            Boolean bResult = false;

            if (pCurrentTemperatureSensorDatas == null)
            {
                return bResult;
            }
            if (pCurrentTemperatureSensorDatas.Count > 0)
            {
                pCurrentTemperatureSensorDatas.Clear();
            }

            if (this.m_hardwareMonitorWriter == null)
            {
                this.m_hardwareMonitorWriter = new GenericConfigurationRegister<List<HardwareMonitoredData>>(this.ProductName, STR_REG_SUBKEY_HARDWARE_MONITOR, STR_REG_VALNAME_DEVICE, false);
            }

            bResult = this.m_hardwareMonitorWriter.Read(ref pCurrentTemperatureSensorDatas);

            return bResult;
        }

        #endregion

        #region "Function"

        /// <summary>
        /// Raises UseFlagChanged with the given flag and does nothing when no handler is attached.
        /// </summary>
        protected void OnUseFlagChanged(HardwareMonitorUseFlags newUseFlag)
        {
            HardwareMonitorUseFlagChangedEventArgs newArgs = null;

            if (this.UseFlagChanged == null)
            {
                return;
            }

            newArgs = new HardwareMonitorUseFlagChangedEventArgs();
            newArgs.UseFlags = newUseFlag;
            this.UseFlagChanged(this, newArgs);
        }

        /// <summary>
        /// BaseKey and ProductName are set before the path lookup, so they keep their values even
        /// if the lookup or key creation throws. Subkey is set only after the lookup succeeds. The
        /// first returned path is created before the second.
        /// </summary>
        private Boolean InitRegistryKeyHandle(String productName)
        {
            Boolean bResult = false;
            String strNorranoKeyPath = String.Empty;
            String strHardwareMonitorKeyPath = String.Empty;

            try
            {
                if (this.m_registryKeyManager == null)
                {
                    this.m_registryKeyManager = new RegistryKeyHandle();
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;
                RegistryNorranoKeyPath.Get(productName, true, out strNorranoKeyPath, out strHardwareMonitorKeyPath);
                this.Subkey = strHardwareMonitorKeyPath;

                // Keys are created only when missing, so repeated construction leaves existing
                // keys alone.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, strNorranoKeyPath))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, strNorranoKeyPath);
                }

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, strHardwareMonitorKeyPath))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, strHardwareMonitorKeyPath);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Recreates Subkey if it has gone missing, then writes the default only when the value
        /// name is absent. Any exception makes the method return false.
        /// </summary>
        private Boolean InitRegUInt32Variable(string newValueName, UInt32 newValue)
        {
            Boolean bResult = false;

            try
            {

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
                }

                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, newValueName))
                {
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, newValueName, newValue);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Creates one watcher per instance for the use-flag value only. Returns true at once if a
        /// watcher already exists, and false for a hive other than HKEY_LOCAL_MACHINE or on any
        /// exception.
        /// </summary>
        private Boolean InitWatcher()
        {
            Boolean bResult = false;
            List<String> regValueNames = null;
            Microsoft.Win32.RegistryKey regBaseKeyManager = Microsoft.Win32.Registry.LocalMachine;

            Boolean bValidKey = false;
            String currRegSubkey = String.Empty;

            if (this.m_registryValueChange != null)
            {
                bResult = true;
                return bResult;
            }

            // Only HKEY_LOCAL_MACHINE is mapped to a RegistryKey here, so other hives stop before
            // the watcher is created.
            if (this.BaseKey == RegistryHive.LocalMachine)
            {
                regBaseKeyManager = Microsoft.Win32.Registry.LocalMachine;
                bValidKey = true;
            }
            else
            {
                bValidKey = false;
            }

            if (!bValidKey)
            {
                return bResult;
            }

            try
            {
                regValueNames = new List<String>();
                regValueNames.Add(REG_VALNAME_DEVICE_USE_FLAG);

                // Each backslash in the subkey is doubled before it is passed to the watcher; for
                // example, A\B becomes A\\B.
                currRegSubkey = this.Subkey.Replace("\\", "\\\\");
                m_registryValueChange = new RegistryValueChange(regBaseKeyManager, currRegSubkey, regValueNames);
                // The handler is attached before Start so that changes raised once watching begins
                // reach it.
                m_registryValueChange.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(RegistryValueChange_RegistryValueChanged);
                m_registryValueChange.Start();

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Blank value names and names other than the use flag are ignored. On a match, the stored
        /// flag is read again and passed on, so a failed read raises the event with None.
        /// </summary>
        private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            HardwareMonitorUseFlags currFlag = HardwareMonitorUseFlags.None;

            if (String.IsNullOrEmpty(e.RegistryValueChangeData.ValueName) || String.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName))
            {
                return;
            }

            // The comparison ignores case and uses the invariant culture.
            if (String.Compare(e.RegistryValueChangeData.ValueName, REG_VALNAME_DEVICE_USE_FLAG, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                ReadUseFlag(out currFlag);
                OnUseFlagChanged(currFlag);
            }
        }

        #endregion
    }
}
