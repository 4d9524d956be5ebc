/*
 * Shares a close request through a DWORD value named MainConsoleCloseStatus under a product subkey
 * in HKEY_LOCAL_MACHINE, and raises CloseStatusChanged when that value reads as stop. The
 * constructor runs three steps in order. InitObjects resolves and creates the subkey,
 * InitConfigVariables resets the flag to running, and InitWatcher starts a RegistryValueChange
 * monitor on the value. Because the reset is written before the watcher starts, a stop value left
 * in the registry does not survive construction. Change notices pass from
 * RegistryValueChange_RegistryValueChanged to HandleCloseStatusChangeEvent, which re-reads the
 * value before raising the event. Dispose stops the watcher; the finalizer path does not.
 */
using System;

using System.Management;
using Microsoft.Win32;

namespace Norrano.EnvironmentControl.Common.Preferences
{
    using Norrano.WinRegistry;

    #region Custom EventArgs

    public class CloseStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Filled from IsCloseStatus in HandleCloseStatusChangeEvent, which raises the event only
        /// after a read of stop.
        /// </summary>
        public bool bCloseStatus { get; set; }
    }
    #endregion

    public class AppCloseInfo : IDisposable
    {
        #region "Variables"

        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        private const string REG_CLOSE_NAME = "MainConsoleCloseStatus";

        /// <summary>
        /// Stop is 1 and running is 0; IsCloseStatus treats only an exact 1 as stop.
        /// </summary>
        private const UInt32 VAL_STATUS_STOP = 1;
        private const UInt32 VAL_STATUS_RUNNING = 0;

        private RegistryKeyHandle m_registryKeyManager;
        /// <summary>
        /// Created once by InitWatcher and stopped in Dispose(true).
        /// </summary>
        private RegistryValueChange m_registryValueChange;

        #endregion

        #region "Properties"

        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }

        #endregion

        #region Events Handlers Declarations

        public event CloseStatusChangedEventHandler CloseStatusChanged;

        #endregion

        #region CTor/DTor

        public AppCloseInfo()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
            InitConfigVariables();
            InitWatcher();
        }

        ~AppCloseInfo()
        {
            // Passes false, so the watcher is left alone when cleanup comes from the finalizer.
            Dispose(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads without first checking that the value exists. Any exception, such as one from a
        /// missing value, is written to the console and the method returns false.
        /// </summary>
        public bool IsCloseStatus()
        {
            bool result = false;
            UInt32 u32CloseStatus = VAL_STATUS_RUNNING;
            try
            {
                m_registryKeyManager.ReadDwordValue(RegistryHive.LocalMachine, Subkey, REG_CLOSE_NAME, out u32CloseStatus);
                result = (u32CloseStatus == VAL_STATUS_STOP) ? true : false;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
            return result;
        }

        public void EnableCloseStatus(bool bEnable)
        {
            UInt32 u32CloseStatus = VAL_STATUS_STOP;

            try
            {
                // True writes 1 (stop) and false writes 0 (running). A failed write is only logged
                // to the console, so the caller gets no signal.
                u32CloseStatus = (bEnable == true) ? VAL_STATUS_STOP : VAL_STATUS_RUNNING;
                m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine, Subkey, REG_CLOSE_NAME, u32CloseStatus);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }

        public bool IsRegisterKeyExist()
        {
            // Unlike the other public methods, this method does not catch exceptions from the
            // handle.
            return m_registryKeyManager.IsValueNameExist(RegistryHive.LocalMachine, Subkey, REG_CLOSE_NAME);
        }
        #endregion

        #region Implement IDisposable interface

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path stops the watcher; the handle needs no cleanup here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (m_registryValueChange != null)
                {
                    m_registryValueChange.Stop();
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves two paths and keeps the product-level one as Subkey, creating each level in
        /// order if it is missing. The catch rethrows, so a failure aborts construction.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }
                BaseKey = RegistryHive.LocalMachine;
                ProductName = productName;
                string szFullPathOfNorranoSubkeyAtOurBaseKey = string.Empty;
                string szFullPathOfProductSubkeyAtOurBaseKey = string.Empty;
                RegistryNorranoKeyPath.Get(productName, true, 
                                            out szFullPathOfNorranoSubkeyAtOurBaseKey, out szFullPathOfProductSubkeyAtOurBaseKey);
                Subkey = szFullPathOfProductSubkeyAtOurBaseKey;
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, szFullPathOfNorranoSubkeyAtOurBaseKey))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, szFullPathOfNorranoSubkeyAtOurBaseKey);
                }
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, szFullPathOfProductSubkeyAtOurBaseKey))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, szFullPathOfProductSubkeyAtOurBaseKey);
                }
            }
            catch
            {
                throw;
            }
        }

        private void InitConfigVariables()
        {
            // Without a Subkey the reset is skipped, and the flag keeps whatever value the
            // registry already holds.
            if (string.IsNullOrEmpty(Subkey)) return;

            if (m_registryKeyManager == null)
            {
                m_registryKeyManager = new RegistryKeyHandle();
            }

            if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, Subkey))
            {
                m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, Subkey);
            }

            // Runs on every construction, so a new instance always starts with the flag at running
            // and clears any earlier stop request.
            m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine, Subkey, REG_CLOSE_NAME, VAL_STATUS_RUNNING);
        }

        private void InitWatcher()
        {
            RegistryKey registryKey = Registry.LocalMachine;
            bool bSetReg = false;

            // Prevents a second watcher, and so a second subscription, from being created.
            if (m_registryValueChange != null) return;

            // A watcher is set up only for LocalMachine; with any other hive, no watcher exists
            // and CloseStatusChanged never fires.
            if (this.BaseKey == RegistryHive.LocalMachine)
            {
                registryKey = Registry.LocalMachine;
                bSetReg = true;
            }
            else
            {
                bSetReg = false;
            }

            if (bSetReg == false) return;

            // Replace a character in Subkey string such as Sofrware\Norrano to Software\\Norrano,
            // then you can get String Software\\Norrano
            string s = Subkey.Replace("\\", "\\\\");

            m_registryValueChange = new RegistryValueChange(registryKey,
                                                            s,
                                                            REG_CLOSE_NAME);
            // Subscribes before Start, so the handler is attached by the time notifications begin.
            m_registryValueChange.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(RegistryValueChange_RegistryValueChanged);
            m_registryValueChange.Start();
        }

        private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            // Notices with a blank value name are dropped; the whitespace check below also covers
            // the empty case.
            if (string.IsNullOrEmpty(e.RegistryValueChangeData.ValueName)) return;

            if (string.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName)) return;

            HandleCloseStatusChangeEvent(e);
        }

        private void HandleCloseStatusChangeEvent(RegistryValueChangedEventArgs e)
        {
            // With no subscribers, the registry read is skipped entirely.
            if (CloseStatusChanged == null) return;
            // Changes back to running (0) raise nothing; only a read of stop lets the event
            // through.
            if (IsCloseStatus() == false) return;
            
            CloseStatusChangedEventArgs args = new CloseStatusChangedEventArgs();
            // The argument comes from a second registry read rather than from the check above.
            args.bCloseStatus = IsCloseStatus();

            CloseStatusChanged(this, args);
        }
        #endregion
    }
}
