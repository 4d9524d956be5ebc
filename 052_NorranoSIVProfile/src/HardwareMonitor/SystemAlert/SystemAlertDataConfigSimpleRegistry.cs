/*
 * Keeps the system alert settings as one XML text in a registry value under HKEY_LOCAL_MACHINE,
 * using the profile name as the value name under a subkey obtained from RegistryNorranoKeyPath.
 * The constructor settles the profile name, then InitObjects sets Subkey and ProfileName and
 * creates missing keys, and only then can BeginEventNotification watch that value. Read and Write
 * exchange the same XML shape: a root whose scan-time attribute holds the cycle detection and one
 * child element per SystemAlertDataConfig. A change to the watched value raises the base
 * OnChanged, and Dispose stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Norrano.WinRegistry;
using Norrano.Xml;

using Microsoft.Win32;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Class SystemAlertDataConfigSimpleRegistry.
    /// </summary>
    /// <seealso cref="Norrano.SIV.Profile.HardwareMonitor.SystemAlert.SystemAlertDataConfigSimpleAccessBase" />
    internal class SystemAlertDataConfigSimpleRegistry : SystemAlertDataConfigSimpleAccessBase
    {
        /// <summary>
        /// Value name used when the caller gives no usable profile name.
        /// </summary>
        private const string REG_PROFILE_NAME = "SystemAlertConfig";

        /// <summary>
        /// Created in InitObjects; Delete, Exists, Read and Write each check it for null and
        /// quietly do nothing when it is missing.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        /// <summary>
        /// Set by BeginEventNotification; it stays null if Subkey or ProfileName is blank or if
        /// creating the watcher threw.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr;
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemAlertDataConfigSimpleRegistry"/> class.
        /// </summary>
        public SystemAlertDataConfigSimpleRegistry() :
            this(REG_PROFILE_NAME)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemAlertDataConfigSimpleRegistry"/> class.
        /// </summary>
        /// <param name="targetProfileName">Name of the target profile.</param>
        public SystemAlertDataConfigSimpleRegistry(string targetProfileName) :
            base()
        {

            string checkedProfileName = REG_PROFILE_NAME;
            // IsNullOrWhiteSpace already covers null and empty, so null, "" and "   " all fall
            // back to "SystemAlertConfig".
            if ((!string.IsNullOrEmpty(targetProfileName)) && (!string.IsNullOrWhiteSpace(targetProfileName)))
            {
                checkedProfileName = targetProfileName;
            }

            // Must run before BeginEventNotification, which reads the Subkey and ProfileName set
            // here; in the other order the blank checks would stop the watcher from starting.
            InitObjects(SIVProfileText.Instance.RootFolder, checkedProfileName);
            //WinRegistry Notification
            BeginEventNotification();
        }

        /// <summary>
        /// Gets a value indicating whether this instance exists.
        /// </summary>
        /// <value><c>true</c> if this instance exists; otherwise, <c>false</c>.</value>
        public override bool Exists
        {
            // The constructor writes the value when it is missing, so this is normally true until
            // Delete removes it.
            get { return CheckProfileExist(); }
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; protected set; }
        /// <summary>
        /// Gets the base key.
        /// </summary>
        /// <value>The base key.</value>
        public RegistryHive BaseKey { get; protected set; }
        /// <summary>
        /// Gets the subkey.
        /// </summary>
        /// <value>The subkey.</value>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the profile.
        /// </summary>
        /// <value>The name of the profile.</value>
        public string ProfileName { get; set; }

        /// <summary>
        /// Reads the specified cycle detection.
        /// </summary>
        /// <param name="cycleDetection">The cycle detection.</param>
        public override void Read(out int cycleDetection)
        {
            // Yields only the cycle detection; any missing prerequisite or bad stored data gives
            // 3.
            ReadWinRegistry(out cycleDetection);
        }

        /// <summary>
        /// Reads the specified cycle detection.
        /// </summary>
        /// <param name="cycleDetection">The cycle detection.</param>
        /// <param name="pAllSystemAlertDataConfigs">The p all system alert data configs.</param>
        public override void Read(out int cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            // Unlike the other overload, this one passes parse and conversion errors on to the
            // caller.
            ReadWinRegistry(out cycleDetection, ref pAllSystemAlertDataConfigs);
        }

        /// <summary>
        /// Writes the specified cycle detection.
        /// </summary>
        /// <param name="cycleDetection">The cycle detection.</param>
        /// <param name="newAllSystemAlertDataConfigs">The new all system alert data configs.</param>
        public override void Write(int cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            WriteWinRegistry(cycleDetection, newAllSystemAlertDataConfigs);
        }


        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public override void Delete()
        {
            // Removes only the value named ProfileName and leaves the subkeys in place; each
            // failed check below returns without an error.
            if (null == m_registryKeyManager)
            {
                return;
            }

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return;
            }

            if (false == m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            if (false == m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, ProfileName))
            {
                return;
            }

            m_registryKeyManager.DeleteValue(BaseKey, Subkey, ProfileName);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // IsDisposed makes repeated calls harmless; the watcher is stopped only on the managed
            // path.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    TerminateEventNotification();
                }
                IsDisposed = true;
            }
        }

        private void InitObjects(string productName, string targetProfileName)
        {
            try
            {
                // An existing manager is reused when this runs again.
                if (null == m_registryKeyManager)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                ProfileName = targetProfileName;
                ProductName = productName;

                // The hive is fixed to LocalMachine, which matches the Registry.LocalMachine key
                // handed to the watcher.
                BaseKey = RegistryHive.LocalMachine;

                string pFolder = string.Empty;
                string pProfile = string.Empty;

                // Returns two paths; only the profile path becomes Subkey, and the folder key is
                // ensured before the profile key.
                RegistryNorranoKeyPath.Get(productName, true, out pFolder, out pProfile);

                Subkey = pProfile;
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, pFolder))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, pFolder);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, pProfile))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, pProfile);
                }

                // Seeds an empty string so Exists reports true and reads see an empty result and
                // keep the default of 3.
                if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, targetProfileName))
                {
                    m_registryKeyManager.WriteStringValue(BaseKey, Subkey, targetProfileName, string.Empty);
                }
            }
            catch
            {
                // Any registry error is rethrown, so it escapes from the constructor.
                throw;
            }
        }

        /// <summary>
        /// Same chain of checks as Delete, ending in whether the named value is present under
        /// Subkey.
        /// </summary>
        private bool CheckProfileExist()
        {
            bool returnValue = false;

            string iProfileName = string.Empty;

            if (null == m_registryKeyManager)
            {
                return returnValue;
            }

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return returnValue;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return returnValue;
            }

            if (false == m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return returnValue;
            }

            iProfileName = ProfileName;
            if (false == m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, iProfileName))
            {
                return returnValue;
            }

            returnValue = true;

            return returnValue;
        }

        private void ReadWinRegistry(out int pCycleDetection)
        {
            string result = string.Empty;
            // Set before any check, so every early return and every failure leaves 3.
            pCycleDetection = 3;

            if (null == m_registryKeyManager)
            {
                return;
            }

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadMultipleStringValue(BaseKey, Subkey, ProfileName, out result);

                if ((string.IsNullOrEmpty(result)) || (string.IsNullOrWhiteSpace(result)))
                {
                    return;
                }

                XDocument xDocument = XDocument.Parse(result);
                // A missing attribute makes Attribute return null, and .Value then throws; that
                // error, like a FormatException from int.Parse on text such as "abc", lands in the
                // catch.
                string scanCycleTime = xDocument.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;

                pCycleDetection = int.Parse(scanCycleTime);
            }
            catch
            {
                // Errors are swallowed here and the caller sees the default of 3 rather than an
                // exception.
                pCycleDetection = 3;
            }
        }

        private void ReadWinRegistry(out int pCycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            string result = string.Empty;
            pCycleDetection = 3;

            // A null list is left as null and the cycle stays at 3.
            if (null == pAllSystemAlertDataConfigs)
            {
                return;
            }

            // The list is cleared before the other checks, so a failed check hands back an empty
            // list rather than stale entries.
            if (pAllSystemAlertDataConfigs.Count > 0)
            {
                pAllSystemAlertDataConfigs.Clear();
            }

            if (null == m_registryKeyManager)
            {
                return;
            }

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadMultipleStringValue(BaseKey, Subkey, ProfileName, out result);

                if ((string.IsNullOrEmpty(result)) || (string.IsNullOrWhiteSpace(result)))
                {
                    return;
                }

                XDocument xDocument = XDocument.Parse(result);
                string scanCycleTime = xDocument.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;

                // The cycle value is set before the children are converted, so a later throw can
                // leave a parsed cycle together with a partly filled list.
                pCycleDetection = int.Parse(scanCycleTime);

                // The same text is parsed again; every child element of the root, whatever its
                // name, is turned into one SystemAlertDataConfig.
                IEnumerable<XElement> configSystemAlertList = XElement.Parse(result).Elements();
                foreach (var eachConfig in configSystemAlertList)
                {
                    SystemAlertDataConfig eachSystemAlertDataConfig = XmlGenerater.FromXElement<SystemAlertDataConfig>(eachConfig);
                    pAllSystemAlertDataConfigs.Add(eachSystemAlertDataConfig);
                }
            }
            catch
            {
                // Errors reach the caller, and any entries added before the failure stay in the
                // list.
                throw;
            }
        }

        /// <summary>
        /// Builds the full XML from the arguments and overwrites the stored value in one call, so
        /// any settings not in the list are lost.
        /// </summary>
        private void WriteWinRegistry(int cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            string result = string.Empty;

            if (null == m_registryKeyManager)
            {
                return;
            }

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return;
            }

            // The shape mirrors the reader: for example, cycleDetection 5 with two configs gives a
            // root element whose scan-time attribute is "5" and which has two children.
            try
            {
                //Convert Datas, BackEnd Write to system.
                XElement xElement = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

                // A null list throws here, and the catch rethrows that error.
                foreach (var eachNewData in newAllSystemAlertDataConfigs)
                {
                    XElement eachXEelemnt = XmlGenerater.ToXElement<SystemAlertDataConfig>(eachNewData);
                    xElement.Add(eachXEelemnt);
                }

                // The serialized text always contains at least the root element.
                result = xElement.ToString();

                if ((string.IsNullOrEmpty(result)) || (string.IsNullOrWhiteSpace(result)))
                {
                    return;
                }

                // The XML text is stored through WriteMultipleStringValue under the same value
                // name that Read reads.
                m_registryKeyManager.WriteMultipleStringValue(BaseKey, Subkey, ProfileName, result);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Begins the event notification.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        private Boolean BeginEventNotification()
        {
            // Returns true when a watcher is running after the call; the constructor ignores this
            // result.
            bool returnValue = false;

            if ((string.IsNullOrEmpty(Subkey)) || (string.IsNullOrWhiteSpace(Subkey)))
            {
                return returnValue;
            }

            if ((string.IsNullOrEmpty(ProfileName)) || (string.IsNullOrWhiteSpace(ProfileName)))
            {
                return returnValue;
            }

            // A watcher that already exists is started again rather than replaced, so its event
            // handler is not attached twice.
            if (null != m_registryValueChangeMgr)
            {
                m_registryValueChangeMgr.Start();
                returnValue = true;
                return returnValue;
            }

            try
            {
                // Each backslash in the subkey path is doubled before the path is handed to the
                // watcher, for example A\B becomes A\\B.
                string fullPathSubKey = Subkey.Replace(@"\", @"\\");
                //RegistryChange
                m_registryValueChangeMgr = new RegistryValueChange(Registry.LocalMachine, fullPathSubKey, ProfileName);
                // The handler is attached before Start, so no change is missed between starting
                // and subscribing.
                m_registryValueChangeMgr.RegistryValueChanged += SystemAlertDataConfig_RegistryValueChanged;
                m_registryValueChangeMgr.Start();
                returnValue = true;
            }
            catch
            {
                // Failures are swallowed, so the instance still works for reads and writes but
                // raises no change events.
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Terminates the event notification.
        /// </summary>
        private void TerminateEventNotification()
        {
            // Only stops the watcher and keeps the instance, so BeginEventNotification could start
            // it again.
            if (null != m_registryValueChangeMgr)
            {
                m_registryValueChangeMgr.Stop();
            }
        }

        /// <summary>
        /// The sender and the registry event details are dropped; listeners only learn that the
        /// stored value changed and must call Read again to get the new settings.
        /// </summary>
        private void SystemAlertDataConfig_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            EventArgs eventArgs = new EventArgs();
            OnChanged(eventArgs);
        }
    }
}
