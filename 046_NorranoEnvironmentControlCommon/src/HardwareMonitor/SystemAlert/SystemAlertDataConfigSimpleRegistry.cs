/*
 * Keeps the combined alert config list and its cycle-detection value as XML text in one registry
 * value under HKEY_LOCAL_MACHINE, and turns changes to that value into the base Changed event. The
 * constructor resolves the subkey through RegistryNorranoKeyPath, creates the subkeys and an empty
 * profile value when absent, then starts a RegistryValueChange watcher on that value. Reads and
 * writes go through RegistryKeyHandle, using the same root-attribute-plus-children XML shape as
 * the file store, with XmlGenerater for each child. Reads fall back to a cycle-detection value of
 * 3 when nothing usable is stored. Disposing stops the watcher.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Xml.Linq;
using Norrano.Xml;

using Norrano.WinRegistry;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    internal class SystemAlertDataConfigSimpleRegistry : SystemAlertDataConfigSimpleAccessBase
    {
        /// <summary>
        /// Passed to RegistryNorranoKeyPath.Get as the folder name from which the subkey paths are
        /// derived.
        /// </summary>
        private const String REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        /// <summary>
        /// Registry value name used when the caller gives no usable profile name.
        /// </summary>
        private const String REG_PROFILE_NAME = "SystemAlertConfig";

        /// <summary>
        /// Created once in InitObjects; every operation checks it for null and quietly does nothing
        /// without it.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Created on the first successful BeginEventNotification and reused on later calls;
        /// stopped on dispose.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr;

        public SystemAlertDataConfigSimpleRegistry()
            : this(targetProfileName: REG_PROFILE_NAME)
        {
        }

        /// <summary>
        /// A null, empty or whitespace name falls back to REG_PROFILE_NAME. Any exception from
        /// creating the keys or the value escapes the constructor. A failure to start the watcher
        /// is swallowed and only leaves Changed silent.
        /// </summary>
        public SystemAlertDataConfigSimpleRegistry(String targetProfileName)
        {
            String strTargetProfileName = SystemAlertDataConfigSimpleRegistry.REG_PROFILE_NAME;

            if (!String.IsNullOrEmpty(value: targetProfileName) && !String.IsNullOrWhiteSpace(value: targetProfileName))
            {
                strTargetProfileName = targetProfileName;
            }

            this.InitObjects(productName: REG_SUBKEY_DEFAULT_ROOT_FOLDER, targetProfileName: strTargetProfileName);
            this.BeginEventNotification();
        }

        public override Boolean Exists
        {
            get { return this.CheckProfileExist(); }
        }

        public String ProductName { get; protected set; }

        public RegistryHive BaseKey { get; protected set; }

        public String Subkey { get; protected set; }

        /// <summary>
        /// The setter is public. Changing the name after construction redirects reads, writes,
        /// Delete and Exists to another value, but the watcher keeps watching the value it was
        /// created with.
        /// </summary>
        public String ProfileName { get; set; }

        /// <summary>
        /// Returns 3 instead of throwing when the value is missing, empty or unparsable.
        /// </summary>
        public override void Read(out Int32 cycleDetection)
        {
            this.ReadWinRegistry(pCycleDetection: out cycleDetection);
        }

        /// <summary>
        /// Unlike the one-argument Read, a failed registry read or malformed XML throws here. An
        /// empty stored value still gives 3 and an empty list.
        /// </summary>
        public override void Read(out Int32 cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            this.ReadWinRegistry(pCycleDetection: out cycleDetection, pAllSystemAlertDataConfigs: ref pAllSystemAlertDataConfigs);
        }

        public override void Write(Int32 cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            this.WriteWinRegistry(cycleDetection: cycleDetection, newAllSystemAlertDataConfigs: newAllSystemAlertDataConfigs);
        }

        /// <summary>
        /// Removes only the profile value; the subkeys created by InitObjects remain. Each failed
        /// check ends the call silently.
        /// </summary>
        public override void Delete()
        {
            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return;
            }

            if (!m_registryKeyManager.IsSubkeyExist(hKey: this.BaseKey, subKey: this.Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(hKey: this.BaseKey, subKey: this.Subkey, valueName: this.ProfileName))
            {
                return;
            }

            m_registryKeyManager.DeleteValue(hKey: this.BaseKey, subKey: this.Subkey, valueName: this.ProfileName);
        }

        /// <summary>
        /// The watcher is stopped only when disposing is true; with false, only IsDisposed is set.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    this.TerminateEventNotification();
                }
                
                this.IsDisposed = true;
            }
        }

        #region Helper
        /// <summary>
        /// The folder subkey is created before the target subkey, and Subkey keeps the target path,
        /// where the profile value lives. Any exception is rethrown to the constructor.
        /// </summary>
        private void InitObjects(String productName, String targetProfileName)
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

                String strSubkeyFolderPath, strSubkeyTargetPath;

                RegistryNorranoKeyPath.Get(subkeySpecificFolderName: productName, isPersonality: true, outT1Subkey: out strSubkeyFolderPath, outT2Subkey: out strSubkeyTargetPath);

                this.Subkey = strSubkeyTargetPath;

                if (!m_registryKeyManager.IsSubkeyExist(hKey: this.BaseKey, subKey: strSubkeyFolderPath))
                {
                    m_registryKeyManager.CreateSubKey(hKey: this.BaseKey, subKey: strSubkeyFolderPath);
                }

                if (!m_registryKeyManager.IsSubkeyExist(hKey: this.BaseKey, subKey: strSubkeyTargetPath))
                {
                    m_registryKeyManager.CreateSubKey(hKey: this.BaseKey, subKey: strSubkeyTargetPath);
                }

                // Seeds a missing profile value with an empty string. Exists is then true right
                // after construction, and reads return 3 and no entries until something is
                // written.
                if (!m_registryKeyManager.IsValueNameExist(hKey: this.BaseKey, subKey: this.Subkey, valueName: targetProfileName))
                {
                    m_registryKeyManager.WriteStringValue(hKey: this.BaseKey, subKey: this.Subkey, valueName: targetProfileName, valueText: String.Empty);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns false at the first failed check: manager, subkey name, profile name, subkey
        /// presence, then value presence.
        /// </summary>
        private Boolean CheckProfileExist()
        {
            Boolean blProfileExist = false;

            String strProfileName = String.Empty;

            if (m_registryKeyManager == null)
            {
                return blProfileExist;
            }

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return blProfileExist;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return blProfileExist;
            }

            if (!m_registryKeyManager.IsSubkeyExist(hKey: this.BaseKey, subKey: this.Subkey))
            {
                return blProfileExist;
            }

            strProfileName = this.ProfileName;

            if (!m_registryKeyManager.IsValueNameExist(hKey: this.BaseKey, subKey: this.Subkey, valueName: strProfileName))
            {
                return blProfileExist;
            }

            blProfileExist = true;

            return blProfileExist;
        }

        private void ReadWinRegistry(out Int32 pCycleDetection)
        {
            String strSystemAlertDataConfigContent = String.Empty;
            // 3 is the value returned on every early exit, on empty content and, in this overload,
            // on any exception.
            pCycleDetection = 3;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return;
            }

            try
            {
                // The stored text is read with ReadMultipleStringValue into a single string
                // holding one XML document.
                m_registryKeyManager.ReadMultipleStringValue(hKey: this.BaseKey, subKey: this.Subkey, valueName: this.ProfileName, data: out strSystemAlertDataConfigContent);

                if (String.IsNullOrEmpty(value: strSystemAlertDataConfigContent) || String.IsNullOrWhiteSpace(value: strSystemAlertDataConfigContent))
                {
                    return;
                }

                XDocument xDocument = XDocument.Parse(text: strSystemAlertDataConfigContent);
                // A missing CycleDetection attribute or non-numeric text throws here and lands in
                // the catch below, which restores 3.
                var strScanTime = xDocument.Root.Attribute(name: STR_XML_ATRRIBYTE_SCANTIME).Value;
                pCycleDetection = Int32.Parse(s: strScanTime);
            }
            catch
            {
                pCycleDetection = 3;
            }
        }

        private void ReadWinRegistry(out Int32 pCycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            String strSystemAlertDataConfigContent = String.Empty;
            // On every early return below, pCycleDetection is 3. A null list returns at once and
            // stays null; otherwise the list is emptied before the manager and name checks.
            pCycleDetection = 3;

            if (pAllSystemAlertDataConfigs == null)
            {
                return;
            }

            if (pAllSystemAlertDataConfigs.Count > 0)
            {
                pAllSystemAlertDataConfigs.Clear();
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadMultipleStringValue(hKey: this.BaseKey, subKey: this.Subkey, valueName: this.ProfileName, data: out strSystemAlertDataConfigContent);

                if (String.IsNullOrEmpty(value: strSystemAlertDataConfigContent) || String.IsNullOrWhiteSpace(value: strSystemAlertDataConfigContent))
                {
                    return;
                }

                XDocument xDocument = XDocument.Parse(text: strSystemAlertDataConfigContent);
                var strScanTime = xDocument.Root.Attribute(name: STR_XML_ATRRIBYTE_SCANTIME).Value;
                pCycleDetection = Int32.Parse(s: strScanTime);

                // The text is parsed a second time as an XElement, so its children can be walked,
                // each converted back with XmlGenerater.
                XElement element = XElement.Parse(text: strSystemAlertDataConfigContent);
                foreach (XElement childElement in element.Elements())
                {
                    SystemAlertDataConfig pSystemAlertDataConfig = XmlGenerater.FromXElement<SystemAlertDataConfig>(xElement: childElement);
                    pAllSystemAlertDataConfigs.Add(pSystemAlertDataConfig);
                }
            }
            catch
            {
                // When this throws, the caller's list may already hold the entries converted
                // before the failure.
                throw;
            }
        }

        /// <summary>
        /// Unlike the file store, an empty list is written as a root element with no children. A
        /// missing manager, subkey or profile name makes the write a silent no-op.
        /// </summary>
        private void WriteWinRegistry(Int32 cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            String strSystemAlertDataConfigContent = String.Empty;

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return;
            }

            try
            {
                XElement element = new XElement(
                    name: STR_XML_ROOT_ELEMENT_NAME,
                    new XAttribute(name: STR_XML_ATRRIBYTE_SCANTIME, value: cycleDetection));

                foreach (SystemAlertDataConfig item in newAllSystemAlertDataConfigs)
                {
                    XElement childElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(obj: item);
                    element.Add(content: childElement);
                }

                // XElement.ToString emits the element without an XML declaration.
                strSystemAlertDataConfigContent = element.ToString();

                if (String.IsNullOrEmpty(value: strSystemAlertDataConfigContent) || String.IsNullOrWhiteSpace(value: strSystemAlertDataConfigContent))
                {
                    return;
                }

                m_registryKeyManager.WriteMultipleStringValue(hKey: this.BaseKey, subKey: this.Subkey, valueName: this.ProfileName, data: strSystemAlertDataConfigContent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns whether the watcher was started; the constructor ignores the result.
        /// </summary>
        private Boolean BeginEventNotification()
        {
            Boolean blIsOk = false;

            if (String.IsNullOrEmpty(value: this.Subkey) || String.IsNullOrWhiteSpace(value: this.Subkey))
            {
                return blIsOk;
            }

            if (String.IsNullOrEmpty(value: this.ProfileName) || String.IsNullOrWhiteSpace(value: this.ProfileName))
            {
                return blIsOk;
            }

            // An existing watcher is restarted rather than replaced, so it keeps its single
            // handler subscription.
            if (m_registryValueChangeMgr != null)
            {
                m_registryValueChangeMgr.Start();
                blIsOk = true;
                return blIsOk;
            }

            try
            {
                // Each backslash in the subkey path is doubled before it reaches
                // RegistryValueChange. The hive passed is Registry.LocalMachine, matching the
                // BaseKey set in InitObjects.
                String strSubkey = this.Subkey.Replace(oldValue: "\\", newValue: "\\\\");
                m_registryValueChangeMgr = new RegistryValueChange(parentKey: Registry.LocalMachine, subKey: strSubkey, valueName: this.ProfileName);
                m_registryValueChangeMgr.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(this.SystemAlertDataConfig_RegistryValueChanged);
                m_registryValueChangeMgr.Start();

                blIsOk = true;
            }
            catch
            {
                blIsOk = false;
            }

            return blIsOk;
        }

        /// <summary>
        /// Stops the watcher but keeps the instance and its subscription.
        /// </summary>
        private void TerminateEventNotification()
        {
            if (m_registryValueChangeMgr != null)
            {
                m_registryValueChangeMgr.Stop();
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// The registry event's details are dropped: subscribers get a plain EventArgs, with this
        /// store rather than the watcher as the sender.
        /// </summary>
        private void SystemAlertDataConfig_RegistryValueChanged(Object sender, RegistryValueChangedEventArgs e)
        {
            EventArgs eArg = new EventArgs();
            OnChanged(e: eArg);
        }
        #endregion
    }
}
