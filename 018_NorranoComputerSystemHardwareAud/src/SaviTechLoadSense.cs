/*
 * Keeps jack plug and unplug counts and a jack impedance value as DWORDs under HKEY_LOCAL_MACHINE,
 * and forwards changes to the impedance value as an event. The constructor runs three steps in
 * order: InitObjects sets BaseKey and Subkey and creates the missing keys, CreateDefaultValue
 * seeds any missing values, and InitJackImpedanceWatcher starts a watcher on the impedance value.
 * The watcher needs that value to exist, so the seeding has to come first. Every read and write
 * goes through the shared Subkey, BaseKey and registry helper. They report failure through a bool
 * result and a zero out value rather than through exceptions from the registry calls. Dispose
 * stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using Norrano;
using Norrano.WinRegistry;

namespace Norrano.ComputerSystemHardware.Audio.Amplifiers.Savitech
{
    /// <summary>
    /// Content of retrieving SaviTech Load-Sense information
    /// </summary>
    public class SaviTechLoadSense : IDisposable
    {
        #region Private constant strings section

        /// <summary>
        /// Constant registry SERVICE subkey default root folder
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "SAVITECH";
        /// <summary>
        /// Folder path that InitObjects passes with the root folder name to
        /// RegistrySoftwareKeyPath.Get to build Subkey.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = @"SVLoadSense\NORRANO\JDSense";

        /// <summary>
        /// JackPlug and JackUnPlug are values stored directly in Subkey.
        /// </summary>
        private const string REG_VALUE_NAME_JACK_PLUG = "JackPlug";
        private const string REG_VALUE_NAME_JACK_UNPLUG = "JackUnPlug";
        /// <summary>
        /// JackImpedance is stored in the child key "Subkey\JackPlug". That key's name matches the
        /// JackPlug value name, but the two are separate registry items.
        /// </summary>
        private const string REG_VALUE_NAME_JACK_IMPEDANCE = "JackImpedance";

        #endregion Private constant strings section


        #region Private variable section

        /// <summary>
        /// Registry helper used for every existence check, read, write and key creation. It stays
        /// null until InitObjects creates it, and each public method checks for that before using
        /// it.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        /// <summary>
        /// Watcher for the impedance value. Once it is non-null, InitJackImpedanceWatcher returns
        /// early instead of creating a second watcher.
        /// </summary>
        private RegistryValueChange m_registryValueChange;

        #endregion Private variable section


        #region Public event section

        /// <summary>
        /// Rise if any JackImpedance has been changed
        /// </summary>
        public event EventHandler JackImpedanceDetected;

        #endregion Public event section


        #region Constructor and Destructor section

        /// <summary>
        /// Initial structure or class
        /// </summary>
        public SaviTechLoadSense()
        {
            bool IsResult = false;

            // If the keys cannot be set up, the constructor stops here. No defaults are seeded and
            // no watcher starts, so later reads return false.
            IsResult = InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
            if (!IsResult) return;

            // This result is not checked. The watcher is still attempted, but it starts only if
            // JackImpedance exists by now.
            IsResult = CreateDefaultValue();

            IsResult = InitJackImpedanceWatcher();
        }
        #endregion Constructor and Destructor section


        #region Public properties section

        /// <summary>
        /// Gets the product name
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Gets base key of registry
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets the initial subkey of this registry need be
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets the flag of this object be disposed
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion Public properties section


        #region Public methods section

        /// <summary>
        /// Check any error if occurs when saving the data into registry
        /// Ex: Subkey error
        /// Ex: Name error
        /// </summary>
        /// <returns>Is existence any node and value of variable?</returns>
        public bool IsExist()
        {
            // Returns true only when Subkey exists, holds both JackPlug and JackUnPlug, and its
            // child key holds JackImpedance. The checks run in that order and stop at the first
            // one that fails.
            bool IsResult = false;
            string SubkeyJackImpedance = string.Empty;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return IsResult;

            if (!CheckValueNameExist(Subkey, REG_VALUE_NAME_JACK_PLUG)) return IsResult;
            if (!CheckValueNameExist(Subkey, REG_VALUE_NAME_JACK_UNPLUG)) return IsResult;

            // Builds the child key path from Subkey. It is empty only when Subkey is blank.
            RetrieveJackImpedanceSubkey(out SubkeyJackImpedance);
            if (string.IsNullOrEmpty(SubkeyJackImpedance) || string.IsNullOrWhiteSpace(SubkeyJackImpedance)) return IsResult;

            if (!CheckValueNameExist(SubkeyJackImpedance, REG_VALUE_NAME_JACK_IMPEDANCE)) return IsResult;

            IsResult = true;
            return IsResult;
        }

        /// <summary>
        /// Read this value from registry
        /// </summary>
        /// <param name="pCurrentJackPlug">Pointer to current Jack Plug</param>
        /// <returns>Is success to read the Jack Plug value?</returns>
        public bool ReadJackPlug(out uint pCurrentJackPlug)
        {
            // On any failure the out value stays 0, so callers must use the bool result to tell a
            // stored 0 apart from a failed read.
            bool IsResult = false;
            string sourceValueName = REG_VALUE_NAME_JACK_PLUG;

            pCurrentJackPlug = 0;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            // The value must already exist. Unlike the write methods, a missing value fails here
            // instead of being created.
            if (!CheckValueNameExist(Subkey, sourceValueName)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, sourceValueName, out pCurrentJackPlug);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Write default this value from registry
        /// plus 1 each call
        /// </summary>
        /// <returns>Is success to write the Jack Plug value ?</returns>
        public bool WriteJackPlug()
        {
            // Increments the stored count by one through a separate read and write. For example, a
            // stored 4 becomes 5. If the read fails, nothing is written.
            bool IsResult = false;
            uint pCurrentJackPlug = 0;
            uint NewJackPlug = 0;

            IsResult = ReadJackPlug(out pCurrentJackPlug);
            if (!IsResult) return IsResult;

            // In the default unchecked context, 4294967295 wraps around to 0.
            NewJackPlug = pCurrentJackPlug + 1;
            IsResult = WriteJackPlug(NewJackPlug);
            if (!IsResult) return IsResult;

            return IsResult;
        }

        /// <summary>
        /// Write this value from registry
        /// </summary>
        /// <param name="newJackPlug">New Jack Plug to write</param>
        /// <returns>Is success to write the Jack Plug value ?</returns>
        public bool WriteJackPlug(uint newJackPlug)
        {
            bool IsResult = false;
            string sourceValueName = REG_VALUE_NAME_JACK_PLUG;

            // Only the key must exist, not the value. That lets this method create JackPlug, which
            // is how CreateDefaultValue seeds it with 0.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return IsResult;

            try
            {
                // Any exception from the write is caught and turned into a false result.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, sourceValueName, newJackPlug);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Read this value from registry
        /// </summary>
        /// <param name="pCurrentJackUnPlug">Pointer to current Jack UnPlug</param>
        /// <returns>Is success to read the Jack UnPlug value?</returns>
        public bool ReadJackUnPlug(out uint pCurrentJackUnPlug)
        {
            // Works like ReadJackPlug but reads JackUnPlug from Subkey, with 0 in the out value on
            // failure.
            bool IsResult = false;
            string sourceValueName = REG_VALUE_NAME_JACK_UNPLUG;

            pCurrentJackUnPlug = 0;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            if (!CheckValueNameExist(Subkey, sourceValueName)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, sourceValueName, out pCurrentJackUnPlug);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Write default this value from registry
        /// plus 1 each call
        /// </summary>
        /// <returns>Is success to write the Jack UnPlug value ?</returns>
        public bool WriteJackUnPlug()
        {
            // Works like the JackPlug increment: for example, a stored 7 becomes 8, and nothing is
            // written if the read fails.
            bool IsResult = false;
            uint pCurrentJackUnPlug = 0;
            uint NewJackUnPlug = 0;

            IsResult = ReadJackUnPlug(out pCurrentJackUnPlug);
            if (!IsResult) return IsResult;

            NewJackUnPlug = pCurrentJackUnPlug + 1;
            IsResult = WriteJackUnPlug(NewJackUnPlug);
            if (!IsResult) return IsResult;

            return IsResult;
        }

        /// <summary>
        /// Write this value from registry
        /// </summary>
        /// <param name="newJackUnPlug">New Jack UnPlug to write</param>
        /// <returns>Is success to write the Jack UnPlug value ?</returns>
        public bool WriteJackUnPlug(uint newJackUnPlug)
        {
            bool IsResult = false;
            string sourceValueName = REG_VALUE_NAME_JACK_UNPLUG;

            // As with JackPlug, only Subkey has to exist, so this call can create a missing
            // JackUnPlug value.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return IsResult;

            try
            {
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, sourceValueName, newJackUnPlug);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Read this value from registry
        /// </summary>
        /// <param name="pCurrentJackImpedance">Pointer to current Jack Impedance</param>
        /// <returns>Is success to read the Jack Impedance value?</returns>
        public bool ReadJackImpedance(out uint pCurrentJackImpedance)
        {
            // Reads from the child key rather than Subkey, so a missing "JackPlug" child key makes
            // this fail with 0 in the out value.
            bool IsResult = false;
            string SubkeyJackImpedance = string.Empty;
            string sourceValueName = REG_VALUE_NAME_JACK_IMPEDANCE;

            pCurrentJackImpedance = 0;

            RetrieveJackImpedanceSubkey(out SubkeyJackImpedance);
            if (string.IsNullOrEmpty(SubkeyJackImpedance) || string.IsNullOrWhiteSpace(SubkeyJackImpedance)) return IsResult;
            if (!CheckValueNameExist(SubkeyJackImpedance, sourceValueName)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, SubkeyJackImpedance, sourceValueName, out pCurrentJackImpedance);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Write this value from registry
        /// </summary>
        /// <param name="newJackImpedance">New Jack Impedance to write</param>
        /// <returns>Is success to write the Jack Impedance value ?</returns>
        public bool WriteJackImpedance(uint newJackImpedance)
        {
            // Requires the child key to exist but not the value. CreateDefaultValue relies on this
            // to write the initial 999.
            bool IsResult = false;
            string SubkeyJackImpedance = string.Empty;
            string sourceValueName = REG_VALUE_NAME_JACK_IMPEDANCE;

            RetrieveJackImpedanceSubkey(out SubkeyJackImpedance);
            if (string.IsNullOrEmpty(SubkeyJackImpedance) || string.IsNullOrWhiteSpace(SubkeyJackImpedance)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, SubkeyJackImpedance)) return IsResult;

            try
            {
                m_registryKeyManager.WriteDwordValue(BaseKey, SubkeyJackImpedance, sourceValueName, newJackImpedance);
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Runs the disposing path and tells the garbage collector that no finalization is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Public methods section


        #region Protected methods section

        /// <summary>
        /// IsDisposed makes a second call do nothing. Disposal stops the watcher but keeps the
        /// event handler attached and the field set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    StopNotification();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Re-raises the watcher's event with the same arguments. The null check skips the call
        /// when nobody has subscribed.
        /// </summary>
        protected void OnJackImpedanceDetected(object sender, RegistryValueChangedEventArgs e)
        {
            if (JackImpedanceDetected == null) return;

            JackImpedanceDetected(sender, e);
        }

        #endregion Protected methods section


        #region Private methods section

        /// <summary>
        /// Sets BaseKey to LocalMachine and builds Subkey from the product and folder names. It
        /// then creates each missing path returned by ToPathList, followed by the "JackPlug" child
        /// key. Creating keys under LocalMachine normally requires elevated rights; if anything
        /// throws, the result is false.
        /// </summary>
        private bool InitObjects(string productName, string folderName)
        {
            bool IsResult = false;
            string SubkeyServices = string.Empty;
            List<string> pathNameList = null;
            string SubkeyJackImpedance = string.Empty;

            try
            {
                // Reuses an existing helper if one is already set.
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                BaseKey = RegistryHive.LocalMachine;
                ProductName = productName;

                SubkeyServices = RegistrySoftwareKeyPath.Get(ProductName, true, folderName);
                Subkey = SubkeyServices;

                pathNameList = new List<string>();
                // Fills pathNameList from the full subkey so that each listed path can be created
                // separately if it is missing.
                RegistryNorranoKeyPath.ToPathList(SubkeyServices, ref pathNameList);

                foreach (string path in pathNameList)
                {
                    // Skips blank entries and entries without a backslash. Only listed paths that
                    // contain a backslash and do not exist yet are created.
                    if (string.IsNullOrEmpty(path) || string.IsNullOrWhiteSpace(path) || path.IndexOf(@"\") == -1) continue;
                    if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, path)) continue;

                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, path);
                }


                // Passes SubkeyServices explicitly, although Subkey was already set to the same
                // value above.
                RetrieveJackImpedanceSubkey(SubkeyServices, out SubkeyJackImpedance);

                if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, SubkeyJackImpedance))
                {
                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, SubkeyJackImpedance);
                }

                // Success depends only on whether Subkey now exists, not on whether the child key
                // was created.
                IsResult = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, SubkeyServices);
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Writes only the values that are missing: JackPlug and JackUnPlug get 0 and JackImpedance
        /// gets 999. Existing values are never overwritten, and the method stops at the first write
        /// that fails.
        /// </summary>
        private bool CreateDefaultValue()
        {
            bool IsResult = false;
            string SubkeyJackImpedance = string.Empty;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            // The write calls below need the key to exist, so the method fails early if it does
            // not.
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return IsResult;

            if (!CheckValueNameExist(Subkey, REG_VALUE_NAME_JACK_PLUG))
            {
                IsResult = WriteJackPlug(0);
                if (!IsResult) return IsResult;
            }

            if (!CheckValueNameExist(Subkey, REG_VALUE_NAME_JACK_UNPLUG))
            {
                IsResult = WriteJackUnPlug(0);
                if (!IsResult) return IsResult;
            }

            // The impedance value lives in the child key, so its path is built separately from
            // Subkey.
            RetrieveJackImpedanceSubkey(out SubkeyJackImpedance);
            if (string.IsNullOrEmpty(SubkeyJackImpedance) || string.IsNullOrWhiteSpace(SubkeyJackImpedance)) return IsResult;
            if (!CheckValueNameExist(SubkeyJackImpedance, REG_VALUE_NAME_JACK_IMPEDANCE))
            {
                IsResult = WriteJackImpedance(999);
                if (!IsResult) return IsResult;
            }

            IsResult = true;
            return IsResult;
        }

        /// <summary>
        /// Returns false for a blank key or value name, a missing helper, a missing key or a
        /// missing value. The key is checked before the value.
        /// </summary>
        private bool CheckValueNameExist(string sourceSubkey, string sourceValueName)
        {
            bool IsResult = false;

            if (string.IsNullOrEmpty(sourceSubkey) || string.IsNullOrWhiteSpace(sourceSubkey)) return IsResult;
            if (string.IsNullOrEmpty(sourceValueName) || string.IsNullOrWhiteSpace(sourceValueName)) return IsResult;
            if (m_registryKeyManager == null) return IsResult;

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, sourceSubkey)) return IsResult;
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, sourceSubkey, sourceValueName)) return IsResult;

            IsResult = true;
            return IsResult;
        }

        /// <summary>
        /// Creates and starts a single watcher for JackImpedance in the child key under
        /// LocalMachine. The watcher sends change events to
        /// RegistryValueChange_RegistryValueChanged. If a watcher already exists, the method
        /// reports success without creating another.
        /// </summary>
        private bool InitJackImpedanceWatcher()
        {
            bool IsResult = false;
            string SubkeyJackImpedance = string.Empty;
            string sourceValueName = REG_VALUE_NAME_JACK_IMPEDANCE;
            List<string> sourceValueNameList = null;
            string sourceSubKey = string.Empty;

            // This root matches the LocalMachine hive used as BaseKey for reads and writes.
            RegistryKey regKey = Registry.LocalMachine;

            if (m_registryValueChange != null)
            {
                IsResult = true;
                return IsResult;
            }

            RetrieveJackImpedanceSubkey(out SubkeyJackImpedance);
            if (string.IsNullOrEmpty(SubkeyJackImpedance) || string.IsNullOrWhiteSpace(SubkeyJackImpedance)) return IsResult;
            // The watcher is created only when the impedance value already exists, which is why
            // the constructor seeds defaults first.
            if (!CheckValueNameExist(SubkeyJackImpedance, sourceValueName)) return IsResult;

            try
            {
                sourceValueNameList = new List<string>();
                sourceValueNameList.Add(REG_VALUE_NAME_JACK_IMPEDANCE);
                // The watcher receives the path with each backslash doubled; for example,
                // SOFTWARE\A becomes SOFTWARE\\A.
                sourceSubKey = SubkeyJackImpedance.Replace(@"\", @"\\");
                m_registryValueChange = new RegistryValueChange(regKey, sourceSubKey, sourceValueNameList);
                // The handler is attached before Start so that no early change event arrives
                // without it.
                m_registryValueChange.RegistryValueChanged += RegistryValueChange_RegistryValueChanged;
                m_registryValueChange.Start();

                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Restarts an existing watcher. It returns false if InitJackImpedanceWatcher never created
        /// one or if Start throws.
        /// </summary>
        private bool StartNotification()
        {
            bool IsResult = false;
            if (m_registryValueChange == null) return IsResult;

            try
            {
                m_registryValueChange.Start();
                IsResult = true;
            }
            catch
            {
                IsResult = false;
            }

            return IsResult;
        }

        /// <summary>
        /// Stops the watcher if one was created. Any exception from Stop is not caught here.
        /// </summary>
        private void StopNotification()
        {
            if (m_registryValueChange != null)
            {
                m_registryValueChange.Stop();
            }
        }

        /// <summary>
        /// Drops events with a blank value name. Only events for JackImpedance, matched
        /// case-insensitively, are forwarded, with this object as the sender.
        /// </summary>
        private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.RegistryValueChangeData.ValueName) || string.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName)) return;

            if (string.Compare(e.RegistryValueChangeData.ValueName, REG_VALUE_NAME_JACK_IMPEDANCE, true) == 0)
            {
                OnJackImpedanceDetected(this, e);
            }
        }

        /// <summary>
        /// Builds the child key path from the current Subkey.
        /// </summary>
        private void RetrieveJackImpedanceSubkey(out string pCurrentPath)
        {
            RetrieveJackImpedanceSubkey(Subkey, out pCurrentPath);
        }

        /// <summary>
        /// For example, a root of SOFTWARE\A gives SOFTWARE\A\JackPlug. A blank root gives an empty
        /// string, which every caller treats as failure.
        /// </summary>
        private void RetrieveJackImpedanceSubkey(string rootSubkey, out string pCurrentPath)
        {
            pCurrentPath = string.Empty;

            if (string.IsNullOrEmpty(rootSubkey) || string.IsNullOrWhiteSpace(rootSubkey)) return;

            pCurrentPath = string.Format(@"{0}\JackPlug", rootSubkey);
        }

        #endregion Private methods section
    }
}
