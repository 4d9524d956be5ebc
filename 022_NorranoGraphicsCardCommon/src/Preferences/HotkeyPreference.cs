/*
 * Stores hotkey preferences in the local-machine registry and reports outside changes to them. The
 * constructor resolves the key path for "V-TUNER" and "HotkeySetting" through
 * RegistryNorranoKeyPath, creating the key chain and seeding defaults when the settings key is
 * missing, then starts a registry watcher whose notifications surface as the Changed event. Two
 * DWORD flags, Enable and ConfigNow, count as on only when they hold 1; hotkey text for profiles 1
 * to 4 is stored as string values named by the profile number. Dispose stops and disposes the
 * watcher, while the finalizer only marks the object disposed.
 */
#region

using System;
using System.Management;
using Norrano.WinRegistry;
using Microsoft.Win32;

#endregion

namespace Norrano.GraphicsCard.Common.Preferences
{
    public class HotkeyPreference : IDisposable
    {
        private const string REG_DEFAULT_PROJECT_NAME = "V-TUNER";

        private const string REG_SUBKEY_FOLDER = "HotkeySetting";
        private const string REG_NAME_ENABLE = "Enable";
        private const string REG_NAME_CONFIG_NOW = "ConfigNow";

        /// <summary>
        /// Profile indexes from 1 up to this count are the only ones read or written; InitObjects
        /// copies it into MaxCount.
        /// </summary>
        private const int VAL_MAX_HOTKEY_COUNT = 4;

        /// <summary>
        /// Performs every registry read and write; each operation checks it for null and then does
        /// nothing or reports off.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Created only by BeginNotification, and stays null when Subkey is empty or the
        /// RegistryKeyChange constructor throws.
        /// </summary>
        private RegistryKeyChange m_registryWatcher;

        public HotkeyPreference()
        {
            // Must run before BeginNotification, which needs the Subkey set here; an exception
            // from InitObjects makes the constructor fail.
            this.InitObjects(REG_DEFAULT_PROJECT_NAME, REG_SUBKEY_FOLDER);
            this.IsDisposed = false;

            // Watcher setup errors are written to the console, so construction still succeeds
            // without change notifications.
            this.BeginNotification();
        }

        /// <summary>
        /// The finalizer passes false, so the watcher is not stopped or disposed on this path; only
        /// IsDisposed is set.
        /// </summary>
        ~HotkeyPreference()
        {
            this.Dispose(false);
        }

        public event EventHandler Changed;

        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }

        public string Subkey { get; protected set; }

        public int MaxCount { get; protected set; }


        public bool IsDisposed { get; protected set; }

        public bool IsEnable()
        {
            return this.CheckEnableHotkey();
        }

        public void Enable(bool bEnable)
        {
            uint value = 0;
            if (null == this.m_registryKeyManager) return;

            try
            {
                // True is stored as 1 and false as 0; registry write errors reach the caller.
                if (bEnable)
                    value = 1;

                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_ENABLE, value);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Index 0 and indexes above MaxCount are ignored without error; a negative index passes
        /// both checks and is written under a name such as "-1".
        /// </summary>
        public void Write(int profileIndex, string combinationText)
        {
            try
            {
                this.UpdateHotkeyConfig(profileIndex, combinationText);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// combinationText comes back empty when the index is out of range or the stored value is
        /// null or empty; registry read errors reach the caller.
        /// </summary>
        public void Read(int profileIndex, ref string combinationText)
        {
            try
            {
                this.RetrieveHotkeyConfig(profileIndex, ref combinationText);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Passing false leaves ConfigNow untouched while Enable is reset to 0 and the four hotkeys
        /// go back to Control + Shift + F1 through F4.
        /// </summary>
        public void ToDefault()
        {
            this.CreateSetting(false);
        }

        public bool IsEnableConfigNow()
        {
            bool pState = false;
            uint enble = 0;

            if (null == this.m_registryKeyManager) return pState;

            try
            {
                // A missing settings key is recreated with defaults and reported as off, and any
                // read error also yields false instead of an exception.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.CreateSetting(true);
                    return false;
                }

                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_CONFIG_NOW, out enble);
                // Only a stored 1 counts as enabled; 0 or any other DWORD reads as off.
                pState = enble == 1;
            }
            catch
            {
                pState = false;
            }

            return pState;
        }

        public void EnableConfigNow(bool bEnable)
        {
            uint value = 0;
            if (null == this.m_registryKeyManager) return;

            try
            {
                if (bEnable)
                    value = 1;

                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_CONFIG_NOW, value);
            }
            catch
            {
                throw;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing once IsDisposed is set, and the watcher is stopped only on
            // the explicit Dispose path.
            if (this.IsDisposed)
                return;

            if (disposing)
            {
                this.TerminateNotification();
            }

            this.IsDisposed = true;
        }

        protected virtual void OnChanged(object sender, EventArgs e)
        {
            if (null == this.Changed) return;
            this.Changed(sender, e);
        }

        #region Initialize Objects

        private void InitObjects(string productName, string folderName)
        {
            try
            {
                if (null == this.m_registryKeyManager) this.m_registryKeyManager = new RegistryKeyHandle();

                this.MaxCount = VAL_MAX_HOTKEY_COUNT;

                this.ProductName = productName;
                // Every key lives under HKEY_LOCAL_MACHINE, the same hive BeginNotification
                // watches through Registry.LocalMachine.
                this.BaseKey = RegistryHive.LocalMachine;

                string rootKey;
                string enventKey;
                string subKey;

                // The three paths returned here are each checked and created in the order rootKey,
                // enventKey, subKey when the settings key is absent.
                RegistryNorranoKeyPath.Get(productName, folderName, true, out rootKey, out enventKey, out subKey);

                this.Subkey = subKey;
                // Defaults are seeded only when the settings key is absent, so values already
                // stored are kept across restarts.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, rootKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, rootKey);

                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, enventKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, enventKey);

                    if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey))
                        this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey);

                    // Passing true also resets ConfigNow to 0 along with the other defaults.
                    this.CreateSetting(true);
                }
            }
            catch
            {
                throw;
            }
        }

        private void CreateSetting(bool bCreateAll)
        {
            if (null == this.m_registryKeyManager) return;

            try
            {
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);

                // Enable writes through the same manager, so a registry error here propagates out
                // of CreateSetting and out of the constructor.
                this.Enable(false);

                if (bCreateAll)
                    this.EnableConfigNow(false);

                // Starts at 1 because UpdateHotkeyConfig ignores index 0. For example, profile 2
                // stores "Control + Shift + F2" under value name "2".
                for (int profileIndex = 1; profileIndex <= this.MaxCount; profileIndex++)
                {
                    string combinationText = string.Format("Control + Shift + F{0}", profileIndex);
                    this.UpdateHotkeyConfig(profileIndex, combinationText);
                }
            }
            catch
            {
                throw;
            }
        }

        private bool CheckEnableHotkey()
        {
            bool pState = false;
            uint enble = 0;

            if (null == this.m_registryKeyManager) return pState;

            try
            {
                // Same pattern as IsEnableConfigNow but for the Enable flag: a missing key is
                // seeded with defaults and reported as false.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.CreateSetting(true);
                    return false;
                }

                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_ENABLE, out enble);
                pState = enble == 1;
            }
            catch
            {
                pState = false;
            }

            return pState;
        }

        private void RetrieveHotkeyConfig(int profileIndex, ref string pCombinationText)
        {
            string tmpCombinationText = string.Empty;

            pCombinationText = string.Empty;
            if (null == this.m_registryKeyManager) return;

            // Out-of-range indexes leave the output as string.Empty without touching the registry.
            if (profileIndex == 0) return;
            if (profileIndex > this.MaxCount) return;

            try
            {
                this.m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, profileIndex.ToString(),
                    out tmpCombinationText);

                // A null or empty stored value leaves the output as string.Empty.
                if (!string.IsNullOrEmpty(tmpCombinationText))
                    pCombinationText = tmpCombinationText;
            }
            catch
            {
                throw;
            }
        }

        private void UpdateHotkeyConfig(int profileIndex, string combinationText)
        {
            if (null == this.m_registryKeyManager) return;

            if (profileIndex == 0) return;
            if (profileIndex > this.MaxCount) return;

            try
            {
                // Overwrites any text already stored for this profile number.
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, profileIndex.ToString(),
                    combinationText);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region

        private void watcher_RegistryKeyChangeEvent(object sender, RegistryKeyChangedEventArgs e)
        {
            // The watcher's own event data is dropped; subscribers receive EventArgs.Empty with
            // the sender passed through from the watcher.
            OnChanged(sender, EventArgs.Empty);
        }

        #endregion

        #region

        private void BeginNotification()
        {
            string wmiRegistryPath = string.Empty;

            try
            {
                // With an empty or whitespace subkey no watcher is created, so Changed never
                // fires.
                if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey)) return;

                wmiRegistryPath = this.Subkey;
                // Backslashes are doubled, for example A\B becomes A\\B, and this escaped form is
                // what the watcher receives as its path.
                wmiRegistryPath = this.Subkey.Replace("\\", "\\\\");

                this.m_registryWatcher = new RegistryKeyChange(Registry.LocalMachine, wmiRegistryPath);
                this.m_registryWatcher.RegistryKeyChanged += this.watcher_RegistryKeyChangeEvent;
                this.m_registryWatcher.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void TerminateNotification()
        {
            if (null == this.m_registryWatcher) return;

            try
            {
                // Errors from Stop are swallowed, and the finally block still disposes the
                // watcher.
                this.m_registryWatcher.Stop();
            }
            catch
            {
            }
            finally
            {
                this.m_registryWatcher.Dispose();
            }
        }

        #endregion
    }
}
