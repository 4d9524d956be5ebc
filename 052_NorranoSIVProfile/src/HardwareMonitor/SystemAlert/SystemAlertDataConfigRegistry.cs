/*
 * Stores system alert thresholds for frequency, voltage, fan, temperature and power sensors as one
 * XML document, kept in a single multi-string registry value under HKEY_LOCAL_MACHINE. It raises
 * the base class change event whenever that value is modified. Construction resolves the key path,
 * creates the keys and an empty value if they are absent, and then starts a watcher on that value.
 * The Read overload that takes only a scan time calls the single-parameter ReadWinRegistry, and
 * the list-taking Read overloads call the six-parameter one. Every Write calls WriteWinRegistry,
 * and the narrower overloads pass fresh empty lists for the kinds they do not expose. BaseKey,
 * Subkey and ProfileName together address the value for the read, write, delete and existence
 * calls.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.WinRegistry;
using Norrano.Xml;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    class SystemAlertDataConfigRegistry : SystemAlertDataConfigAccessBase
    {
        #region Variables

        /// <summary>
        /// Value name used when the constructor receives a null, empty or whitespace-only name.
        /// </summary>
        private const string REG_PROFILE_NAME = "SystemAlertConfig";

        /// <summary>
        /// Performs every registry create, read, write and delete. Each method returns early while
        /// it is null, although InitObjects sets it before doing any other work.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        /// <summary>
        /// Watcher for the profile value. BeginEventNotification creates it once, and dispose stops
        /// it. A second call to BeginEventNotification restarts it instead of creating a new one.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr = null;

        #endregion

        #region Constructors

        public SystemAlertDataConfigRegistry() : this(REG_PROFILE_NAME)
        {
        }

        public SystemAlertDataConfigRegistry(string targetProfileName)
        {
            // For example, passing "  " or null makes the value name SystemAlertConfig, while
            // "MyAlerts" is used as given.
            string realProfileName = REG_PROFILE_NAME;
            if (!String.IsNullOrEmpty(targetProfileName) && !String.IsNullOrWhiteSpace(targetProfileName))
            {
                realProfileName = targetProfileName;
            }

            // The keys and value are created before the watcher starts, so the watcher targets a
            // value that already exists. A failure here propagates out of the constructor. A
            // watcher failure only shows in a return value that is ignored.
            InitObjects(SIVProfileText.Instance.RootFolder, realProfileName);
            BeginEventNotification();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when the handle, Subkey and ProfileName are all set and both the child key and
        /// the named value exist.
        /// </summary>
        public override bool Exists
        {
            get
            {
                return CheckProfileExist();
            }
        }

        #endregion

        #region Access Properties

        public string ProductName { get; protected set; }

        /// <summary>
        /// Set to LocalMachine in InitObjects. The watcher uses Registry.LocalMachine directly
        /// instead of this property, so the two must stay in step.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        public string Subkey { get; protected set; }

        /// <summary>
        /// This property is publicly settable. Changing it redirects later reads, writes, deletes
        /// and Exists to another value name, but the watcher keeps watching the name given at
        /// construction.
        /// </summary>
        public string ProfileName { get; set; }

        #endregion

        #region Public APIs
        
        /// <summary>
        /// Reads only the scan-time attribute. A missing value or any parse failure yields
        /// cycleDetectionType.ms3 instead of an exception.
        /// </summary>
        public override void Read(ref int cycleDetection)
        {
            ReadWinRegistry(ref cycleDetection);
        }

        /// <summary>
        /// Frequency, voltage and power entries are read into local lists and discarded. The fan
        /// list also receives Control-type entries.
        /// </summary>
        public override void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

            ReadWinRegistry(
                ref cycleDetection,
                ref frequencyAlertConfigs,
                ref voltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref powerAlertConfigs);
        }

        /// <summary>
        /// Power entries are read into a local list and discarded.
        /// </summary>
        public override void Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

            ReadWinRegistry(
                ref cycleDetection,
                ref pFrequencyAlertConfigs,
                ref pVoltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref powerAlertConfigs);
        }

        /// <summary>
        /// The caller's lists are cleared and refilled in place, so their references stay the same.
        /// </summary>
        public override void Read(ref int cycleDetection,
           ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
           ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
           ref List<SystemAlertDataConfig> pFanAlertConfigs,
           ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
           ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            ReadWinRegistry(
                ref cycleDetection,
                ref pFrequencyAlertConfigs,
                ref pVoltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref pPowerAlertConfigs);
        }

        /// <summary>
        /// If both lists are empty, nothing is written and the stored value stays as it was.
        /// Otherwise the whole value is replaced with empty frequency, voltage and power lists, so
        /// those stored entries are dropped.
        /// </summary>
        public override void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            if ((pFanAlertConfigs.Count == 0) && (pTemperatureAlertConfigs.Count == 0))
            {
                return;
            }

            List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

            WriteWinRegistry(
                cycleDetection,
                ref frequencyAlertConfigs,
                ref voltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref powerAlertConfigs);
        }

        /// <summary>
        /// Stored power entries are dropped because the value is rewritten with an empty power
        /// list. Unlike the two-list overload, empty input is still written.
        /// </summary>
        public override void Write(int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

            WriteWinRegistry(
                cycleDetection,
                ref pFrequencyAlertConfigs,
                ref pVoltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref powerAlertConfigs);
        }

        /// <summary>
        /// If all five lists are empty, the value is still overwritten and holds only the root
        /// element and its scan-time attribute.
        /// </summary>
        public override void Write(int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            WriteWinRegistry(
                cycleDetection,
                ref pFrequencyAlertConfigs,
                ref pVoltageAlertConfigs,
                ref pFanAlertConfigs,
                ref pTemperatureAlertConfigs,
                ref pPowerAlertConfigs);
        }

        /// <summary>
        /// Removes only the named value and leaves both keys in place. Any failed guard (missing
        /// handle, blank name, or absent key or value) makes the call a silent no-op. After
        /// deletion, Exists reports false.
        /// </summary>
        public override void DeleteFile()
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(ProfileName) || String.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, ProfileName))
            {
                return;
            }

            m_registryKeyManager.DeleteValue(BaseKey, Subkey, ProfileName);

            return;
        }

        #endregion

        #region Protected Function

        /// <summary>
        /// Dispose function on virtual to handle more.
        /// </summary>
        /// <param name="disposing">disposing - Function call flag.</param>
        protected override void Dispose(bool disposing)
        {
            // Once IsDisposed is set, repeated calls do nothing. The watcher is stopped only when
            // disposing is true.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    TerminateEventNotification();
                }

                IsDisposed = true;
            }
        }

        #endregion

        #region Private APIs

        /// <summary>
        /// Creates the parent key before the child key. It then seeds the profile value with an
        /// empty string, so a new profile already exists right after construction.
        /// </summary>
        private void InitObjects(string productName, string targetProfileName)
        {
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                this.ProfileName = targetProfileName;

                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;

                string fatherKey = string.Empty;
                string childKey = string.Empty;
                // The path is resolved from the product root folder. Only the child path is kept
                // as Subkey; the parent path is used only to make sure that key exists.
                RegistryNorranoKeyPath.Get(productName, true, out fatherKey, out childKey);
                this.Subkey = childKey;

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, fatherKey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, fatherKey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, childKey))
                {
                    m_registryKeyManager.CreateSubKey(this.BaseKey, childKey);
                }

                // An existing value is left untouched, so constructing a second instance does not
                // overwrite stored alerts.
                if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, Subkey, targetProfileName))
                {
                    m_registryKeyManager.WriteStringValue(this.BaseKey, Subkey, targetProfileName, string.Empty);
                }
            }
            catch
            {
                throw;
            }
        }

        private bool CheckProfileExist()
        {
            bool retValue = false;
            string fileName = string.Empty;

            if (m_registryKeyManager == null)
            {
                return retValue;
            }

            if (String.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return retValue;
            }

            if (String.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return retValue;
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return retValue;
            }

            fileName = ProfileName;
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, fileName))
            {
                return retValue;
            }

            retValue = true;

            return retValue;
        }
        
        /// <summary>
        /// cycleDetection is set to ms3 before any guard. Every early return and every caught error
        /// therefore leaves that default in place.
        /// </summary>
        private void ReadWinRegistry(ref int cycleDetection)
        {
            string strValue = string.Empty;
            cycleDetection = (int)(cycleDetectionType.ms3);

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            try
            {
                #region Initial Line

                m_registryKeyManager.ReadMultipleStringValue(BaseKey, Subkey, ProfileName, out strValue);
                if (String.IsNullOrEmpty(strValue) || string.IsNullOrWhiteSpace(strValue))
                {
                    return;
                }

                XElement xElementChild = XDocument.Parse(strValue).Root;
                // Attribute returns null when the scan-time attribute is absent, and reading Value
                // from null throws. The catch below turns that into the ms3 default.
                string strCycleDetection = xElementChild.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = int.Parse(strCycleDetection);

                #endregion
            }
            catch
            {
                cycleDetection = (int)(cycleDetectionType.ms3);
            }
        }

        /// <summary>
        /// The guards run before anything is reset. A missing handle or a blank Subkey or
        /// ProfileName leaves cycleDetection and the lists exactly as the caller passed them.
        /// </summary>
        private void ReadWinRegistry(
            ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            string strValue = string.Empty;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            // From this point, an empty stored value returns NONE with every list cleared.
            cycleDetection = (int)(cycleDetectionType.NONE);

            if (pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            if (pPowerAlertConfigs.Count > 0)
            {
                pPowerAlertConfigs.Clear();
            }

            try
            {
                #region Initial Line

                m_registryKeyManager.ReadMultipleStringValue(BaseKey, Subkey, ProfileName, out strValue);
                if (String.IsNullOrEmpty(strValue) || string.IsNullOrWhiteSpace(strValue))
                {
                    return;
                }

                // Unlike the scan-time-only read, a missing attribute or a non-numeric scan time
                // here throws to the caller, after the lists have already been cleared.
                XElement xElementChild = XDocument.Parse(strValue).Root;
                string strCycleDetection = xElementChild.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = int.Parse(strCycleDetection);

                #endregion

                #region Get Specified Element and Value
                // The same string is parsed again as an element so its direct children can be
                // walked, one per stored alert.
                XElement xElement = XElement.Parse(strValue);

                foreach (XElement tempElement in xElement.Elements())
                {
                    // Each entry is added to at most one list, chosen by its Type. A type outside
                    // the five groups is dropped. A conversion failure propagates with the lists
                    // partly filled.
                    SystemAlertDataConfig tempElement2 = XmlGenerater.FromXElement<SystemAlertDataConfig>(tempElement);

                    // Frequency.
                    if (tempElement2.Type == SensorTypes.Frequency)
                    {
                        pFrequencyAlertConfigs.Add(tempElement2);
                    }

                    // Voltage.
                    if (tempElement2.Type == SensorTypes.Voltage)
                    {
                        pVoltageAlertConfigs.Add(tempElement2);
                    }

                    // Fan.
                    if ((tempElement2.Type == SensorTypes.Fan) ||
                        (tempElement2.Type == SensorTypes.Control))
                    {
                        // Control-type sensors are grouped with fans. A fan list read here and
                        // written back therefore stores them again in the fan position.
                        pFanAlertConfigs.Add(tempElement2);
                    }

                    // Temperature.
                    if (tempElement2.Type == SensorTypes.Temperature)
                    {
                        pTemperatureAlertConfigs.Add(tempElement2);
                    }

                    // Power.
                    if (tempElement2.Type == SensorTypes.Power)
                    {
                        pPowerAlertConfigs.Add(tempElement2);
                    }
                }
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the whole document from scratch and overwrites the value, so anything not in the
        /// five lists is lost. Children are written in the order frequency, voltage, fan,
        /// temperature, power. For example, two fan entries and one temperature entry give a root
        /// with the scan-time attribute and three children, with the fans first.
        /// </summary>
        private void WriteWinRegistry(
            int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            string strValue = string.Empty;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            try
            {
                #region Initial XML Element And Attribute

                // add root
                XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME);
                root.Add(new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

                // Frequency.
                foreach (SystemAlertDataConfig tempElement in pFrequencyAlertConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                // Voltage.
                foreach (SystemAlertDataConfig tempElement in pVoltageAlertConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                // Fan.
                foreach (SystemAlertDataConfig tempElement in pFanAlertConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                // Temperature.
                foreach (SystemAlertDataConfig tempElement in pTemperatureAlertConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                // Power.
                foreach (SystemAlertDataConfig tempElement in pPowerAlertConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                #endregion

                #region Save By Registry

                strValue = root.ToString();
                if (String.IsNullOrEmpty(strValue) || string.IsNullOrWhiteSpace(strValue))
                {
                    return;
                }

                // Stored as a multi-string value, which matches the ReadMultipleStringValue calls
                // on the read side.
                m_registryKeyManager.WriteMultipleStringValue(BaseKey, Subkey, ProfileName, strValue);

                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false when Subkey or ProfileName is blank or the watcher cannot be created. The
        /// constructor ignores this result, so a profile can still be read and written without
        /// change notification.
        /// </summary>
        private bool BeginEventNotification()
        {
            bool retValue = false;

            if (String.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return retValue;
            }

            if (String.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return retValue;
            }

            if (m_registryValueChangeMgr != null)
            {
                m_registryValueChangeMgr.Start();
                retValue = true;
                return retValue;
            }

            try
            {
                // Only the watcher receives the path with each backslash doubled. Subkey itself
                // keeps single backslashes for the key handle calls.
                string registrySubKey = Subkey.Replace(@"\", @"\\");
                m_registryValueChangeMgr = new RegistryValueChange(Registry.LocalMachine, 
                    registrySubKey, ProfileName);
                // The handler is attached only when the watcher is created. A restart through the
                // branch above reuses the watcher without adding a second handler.
                m_registryValueChangeMgr.RegistryValueChanged += 
                    new EventHandler<RegistryValueChangedEventArgs>(SystemAlertDataConfig_RegistryValueChanged);
                m_registryValueChangeMgr.Start();
                retValue = true;
            }
            catch
            {
                retValue = false; 
            }

            return retValue;
        }

        /// <summary>
        /// Stops the watcher but keeps it, so a later BeginEventNotification restarts the same
        /// instance.
        /// </summary>
        private void TerminateEventNotification()
        {
            if (m_registryValueChangeMgr != null)
            {
                m_registryValueChangeMgr.Stop();
            }
        }

        /// <summary>
        /// Forwards any change to the watched value as the base class event with empty arguments.
        /// Listeners have to read the profile again to learn what changed.
        /// </summary>
        private void SystemAlertDataConfig_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            EventArgs args = new EventArgs();
            OnChanged(args);
        }

        #endregion
    }

}
