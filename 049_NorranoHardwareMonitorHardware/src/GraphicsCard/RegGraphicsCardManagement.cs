/*
 * Keeps graphics card monitoring state in the Windows registry under the local machine hive: an
 * existence flag and a use flag stored as DWORD values in a product subkey, and a list of
 * temperature records stored through a generic configuration register. The constructor resolves
 * the product name, makes sure the subkeys exist, sets both flags to 0 only where they are
 * missing, then starts a watcher on the use-flag value. When the watcher reports a change to that
 * value, the handler reads the flag again and raises UseFlagChanged. Instance and CreateInstance
 * share one static object, so whichever runs first fixes the product name. Temperature writes turn
 * each TemperatureSensorData into a HardwareMonitoredData titled "VGA", "VGA 1" and so on, then
 * store the whole list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Norrano.WinRegistry;
using Norrano.Xml;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    public class RegGraphicsCardManagement : IHardwareManagement
    {
        /// <summary>
        /// Shared object, built on first use by either Instance or CreateInstance and returned
        /// unchanged on every later call.
        /// </summary>
        private static RegGraphicsCardManagement m_instance = null;

        #region Const Define

        private const string STR_TITLE_VGA = "VGA";

        /// <summary>
        /// Product name used when the caller gives none, or gives one that is empty or only
        /// whitespace.
        /// </summary>
        private const string REG_PROJECT_NAME = "sensord";
        private const string STR_REG_SUBKEY_HARDWARE_MONITOR = "HardwareMonitor";

        /// <summary>
        /// Value name under the HardwareMonitor subkey that holds the stored list of temperature
        /// records.
        /// </summary>
        private const string STR_REG_VALNAME_DEVICE = "VGA";
        private const string REG_VALNAME_DEVICE_EXIST = "VGAExist";
        private const string REG_VALNAME_DEVICE_USE_FLAG = "VGAUseFlag";

        /// <summary>
        /// IsExist treats only VAL_ENABLE_FLAG as true, so any other stored number reads as "not
        /// present".
        /// </summary>
        private const UInt32 VAL_DISABLE_FLAG = 0;
        private const UInt32 VAL_ENABLE_FLAG = 1;

        #endregion

        #region Private Data Membber

        private RegistryKeyHandle m_registryKeyManager = null;
        private RegistryValueChange m_registryValueChange = null;

        /// <summary>
        /// Created on the first Write or Read of record lists and reused after that, so it always
        /// uses the ProductName set at construction.
        /// </summary>
        private GenericConfigurationRegister<List<HardwareMonitoredData>> m_hardwareMonitorWriter = null;

        #endregion

        #region Constructor

        public RegGraphicsCardManagement()
            : this(REG_PROJECT_NAME)
        {
        }

        public RegGraphicsCardManagement(string newProductName)
        {
            string strNewProductName = string.Empty;

			// Null, empty and whitespace-only names all fall back to REG_PROJECT_NAME.
			if ((!string.IsNullOrEmpty(newProductName)) && (!string.IsNullOrWhiteSpace(newProductName)))
            {
                strNewProductName = newProductName;
            }
            else
            {
                strNewProductName = REG_PROJECT_NAME;
            }

            // Order matters: this sets BaseKey, ProductName and Subkey, which the two flag
            // initialisers and InitWatcher then read. Their bool results are ignored, so a failure
            // here only shows later, as flag methods returning false.
            InitRegistryKeyHandle(strNewProductName);

            // Only missing values are created, so flags already stored keep their values across
            // restarts.
            InitRegUInt32Variable(REG_VALNAME_DEVICE_EXIST, VAL_DISABLE_FLAG);
            InitRegUInt32Variable(REG_VALNAME_DEVICE_USE_FLAG, VAL_DISABLE_FLAG);

            InitWatcher();
        }

        #endregion

        #region IHardwareManagement

        /// <summary>
        /// Builds the object with the default product name if none exists yet; if CreateInstance
        /// ran first, its object and name are returned instead.
        /// </summary>
        public static RegGraphicsCardManagement Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new RegGraphicsCardManagement();
                }

                return m_instance;
            }
        }

        #endregion

        #region Create Instance

        /// <summary>
        /// The name only counts on the first call; later calls return the existing object and
        /// ignore the argument.
        /// </summary>
        public static RegGraphicsCardManagement CreateInstance(string newProductName)
        {
            if (m_instance == null)
            {
                m_instance = new RegGraphicsCardManagement(newProductName);
            }

            return m_instance;
        }

        #endregion

        #region Public Method

        #region Property

        #region ProductName

        public string ProductName
        {
            get;
            protected set;
        }

        #endregion

        #region BaseKey

        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        #endregion

        #region Subkey

        public string Subkey
        {
            get;
            protected set;
        }

        #endregion

        #endregion

        #region Use Flag on Windows Registry

        #region Device Exist

        public bool WriteExist(bool bExist)
        {
            bool bResult = false;
            UInt32 exist = 0;

            // If InitRegistryKeyHandle threw before it assigned Subkey, the property is still
            // null, and every flag method exits here without touching the registry.
            if ((string.IsNullOrEmpty(this.Subkey)) || (string.IsNullOrWhiteSpace(this.Subkey)))
            {
                return bResult;
            }

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                // Convert.ToUInt32 maps true to 1 and false to 0, which match the enable and
                // disable flag values.
                exist = Convert.ToUInt32(bExist);

                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_EXIST, exist);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public bool IsExist()
        {
            UInt32 exist = VAL_DISABLE_FLAG;

            bool bResult = false;

            if ((string.IsNullOrEmpty(this.Subkey)) || (string.IsNullOrWhiteSpace(this.Subkey)))
            {
                return bResult;
            }

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_EXIST, out exist);

                // Only 1 counts as present; any other number, or an exception from the read, gives
                // false.
                bResult = (exist == VAL_ENABLE_FLAG);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        #endregion

        #region Use Flag Property

        public bool WriteUseFlag(HardwareMonitorUseFlags newUseFlag)
        {
            bool bResult = false;
            UInt32 useFlag = 0;

            if ((string.IsNullOrEmpty(this.Subkey)) || (string.IsNullOrWhiteSpace(this.Subkey)))
            {
                return bResult;
            }

            if (m_registryKeyManager == null)
            {
                return bResult;
            }

            try
            {
                // The enum's numeric value is stored as the DWORD; a conversion or write exception
                // makes the method return false.
                useFlag = Convert.ToUInt32(newUseFlag);

                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_USE_FLAG, useFlag);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public void ReadUseFlag(out HardwareMonitorUseFlags pCurrentUseFlag)
        {
            UInt32 useFlag = VAL_DISABLE_FLAG;

            // The result stays None on every early return and on any read error.
            pCurrentUseFlag = HardwareMonitorUseFlags.None;

            if ((string.IsNullOrEmpty(this.Subkey)) || (string.IsNullOrWhiteSpace(this.Subkey)))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_VALNAME_DEVICE_USE_FLAG ,out useFlag);

                // The cast does not check the number, so a stored value that matches no named flag
                // is still passed back as that enum value.
                pCurrentUseFlag = (HardwareMonitorUseFlags)useFlag;
            }
            catch
            {
                pCurrentUseFlag = HardwareMonitorUseFlags.None;
            }
        }



        #endregion

        #endregion

        #region Monitor Data

		public bool Write(TemperatureSensorData newTemperatureSensorData)
		{
			List<HardwareMonitoredData> hardwareMonitoredDatas = null;

			HardwareMonitoredData tempHardwareMonitoredData = null;

			tempHardwareMonitoredData = new HardwareMonitoredData();

			// Index 0 gives the GPU_Temperature base as DeviceUUID. The converter's title is then
			// replaced with "VGA".
			TemperatureSensorDataConverter.To(DateTime.Now, 0, newTemperatureSensorData, ref tempHardwareMonitoredData);

			tempHardwareMonitoredData.Title = STR_TITLE_VGA;
			
			hardwareMonitoredDatas = new List<HardwareMonitoredData>();

			hardwareMonitoredDatas.Add(tempHardwareMonitoredData);

			return Write(hardwareMonitoredDatas);
		}

		/// <summary>
		/// 寫入VGA溫度感應器資料
		/// </summary>
		public bool Write(List<TemperatureSensorData> newTemperatureSensorDatas)
		{
			List<HardwareMonitoredData> hardwareMonitoredDatas = null;

			hardwareMonitoredDatas = new List<HardwareMonitoredData>();

			HardwareMonitoredData tempHardwareMonitoredData = null;

			// Example: three readings become "VGA", "VGA 1" and "VGA 2". Each gets index 0, and so
			// the same DeviceUUID, and each gets its own DateTime.Now call.
			for (int i = 0; i < newTemperatureSensorDatas.Count; i++)
			{
				tempHardwareMonitoredData = new HardwareMonitoredData();

				TemperatureSensorDataConverter.To(DateTime.Now, 0, newTemperatureSensorDatas[i], ref tempHardwareMonitoredData);

				if (i == 0) //VGA
				{
					tempHardwareMonitoredData.Title = STR_TITLE_VGA;
				}
				else //VGA {n}
				{
					tempHardwareMonitoredData.Title = string.Format("{0} {1}", STR_TITLE_VGA, i);
				}

				hardwareMonitoredDatas.Add(tempHardwareMonitoredData);
			}

			return Write(hardwareMonitoredDatas);
		}

        /// <summary>
        /// 寫入VGA溫度感應器資料
        /// </summary>
        public bool Write(List<HardwareMonitoredData> newTemperatureSensorDatas)
        {
            // The register is keyed by ProductName, the "HardwareMonitor" subkey and the "VGA"
            // value name. Both this Write and Read build it the same way.
            if (m_hardwareMonitorWriter == null)
            {
                m_hardwareMonitorWriter = new GenericConfigurationRegister<List<HardwareMonitoredData>>(this.ProductName, STR_REG_SUBKEY_HARDWARE_MONITOR, STR_REG_VALNAME_DEVICE, false);
            }

            return m_hardwareMonitorWriter.Write(newTemperatureSensorDatas);
        }

        /// <summary>
        /// 讀取存在於Windows Registry的VGA溫度感應器資料
        /// </summary>
        public bool Read(ref List<HardwareMonitoredData> pCurrentTemperatureSensorDatas)
        {
            if (m_hardwareMonitorWriter == null)
            {
                m_hardwareMonitorWriter = new GenericConfigurationRegister<List<HardwareMonitoredData>>(this.ProductName, STR_REG_SUBKEY_HARDWARE_MONITOR, STR_REG_VALNAME_DEVICE, false);
            }

            // Fills the caller's list through ref; the bool result comes from the register.
            return m_hardwareMonitorWriter.Read(ref pCurrentTemperatureSensorDatas);
        }

        #endregion

        #endregion

        #region UseFlag Changed

		public event EventHandler<HardwareMonitorUseFlagChangedEventArgs> UseFlagChanged;

		protected void OnUseFlagChanged(HardwareMonitorUseFlags newUseFlag)
		{
			HardwareMonitorUseFlagChangedEventArgs useFlagChangedEventArgs = null;

			// With no subscribers the method returns before it builds an args object.
			if (this.UseFlagChanged == null)
			{
				return;
			}

			useFlagChangedEventArgs = new HardwareMonitorUseFlagChangedEventArgs();
			useFlagChangedEventArgs.UseFlags = newUseFlag;

			this.UseFlagChanged(this, useFlagChangedEventArgs);
		}

        #endregion

        #region Private Method

        /// <summary>
        /// Points BaseKey at the local machine hive, asks RegistryNorranoKeyPath for the parent and
        /// child subkey paths, and creates each one if missing. The parent is created first, then
        /// the child inside it. Any exception is caught and gives false, and Subkey may be left
        /// unset.
        /// </summary>
        private bool InitRegistryKeyHandle(string productName)
        {
            bool bResult = false;
            string fatherSubkey = string.Empty;
            string childSubkey = string.Empty;

            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;

                RegistryNorranoKeyPath.Get(productName, true, out fatherSubkey, out childSubkey);
                this.Subkey = childSubkey;

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, fatherSubkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, fatherSubkey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, childSubkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, childSubkey);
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
        /// Writes the value only when it is missing, so a stored setting survives construction. A
        /// null key handle throws inside the try, which gives false.
        /// </summary>
        private bool InitRegUInt32Variable(string newValueName, UInt32 newValue)
        {
            bool bResult = false;

            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
                }

                if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, newValueName))
                {
                    m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, newValueName, newValue);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        #region Watcher

        /// <summary>
        /// Watches only the use-flag value. It returns true right away if a watcher already exists,
        /// so it never builds a second one.
        /// </summary>
        private bool InitWatcher()
        {
            bool bResult = false;
            List<string> valNameList = null;
            RegistryKey baseKey = Registry.LocalMachine;

            bool bChangeBaseKey = false;

            string tempSubkey = string.Empty;

            if (m_registryValueChange != null)
            {
                bResult = true;
                return bResult;
            }

            // Only the local machine hive is watched; with any other BaseKey the method returns
            // false and no watcher is started.
            if (this.BaseKey == RegistryHive.LocalMachine)
            {
                baseKey = Registry.LocalMachine;
                bChangeBaseKey = true;
            }
            else
            {
                bChangeBaseKey = false;
            }

            if (!bChangeBaseKey)
            {
                return bResult;
            }

            try
            {
                valNameList = new List<string>();

                valNameList.Add(REG_VALNAME_DEVICE_USE_FLAG);

                // The watcher gets the subkey path with each backslash doubled, so A\B is passed
                // as A\\B.
                tempSubkey = this.Subkey.Replace("\\", "\\\\");

                m_registryValueChange = new RegistryValueChange(baseKey, tempSubkey, valNameList);
                // The handler is attached before Start, so changes reported as soon as watching
                // begins still reach it.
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

        private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
			HardwareMonitorUseFlags newUseFlag = HardwareMonitorUseFlags.None;

            // Change reports with a blank value name are ignored.
            if ((string.IsNullOrEmpty(e.RegistryValueChangeData.ValueName)) || (string.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName)))
            {
                return;
            }

			// Case-insensitive, culture-invariant match. The flag is read again from the registry
			// rather than from the event data, so a failed read sends None to subscribers.
			if (string.Compare(e.RegistryValueChangeData.ValueName, REG_VALNAME_DEVICE_USE_FLAG, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                ReadUseFlag(out newUseFlag);

                OnUseFlagChanged(newUseFlag);
            }
        }

        #endregion

        #endregion
    }
}
