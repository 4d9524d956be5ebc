/*
 * Keeps a DWORD flag under the product's subkey in HKEY_LOCAL_MACHINE that says whether the main
 * console has been asked to close, 1 meaning stop and 0 meaning running. The constructor resolves
 * and creates the subkey path, resets the flag to running, and then starts a RegistryValueChange
 * watcher on that single value. When the watcher reports a change, the handler reads the flag back
 * and raises CloseStatusChanged only if it now reads as stop. EnableCloseStatus writes the flag,
 * IsCloseStatus reads it, and Dispose stops the watcher.
 */
using System;
using Microsoft.Win32;
using System.Management;
using Norrano.WinRegistry;

namespace Norrano.SIV.Profile.Preferences
{
    public class AppCloseInfo : IDisposable
    {
        private const String REG_CLOSE_NAME = "MainConsoleCloseStatus";
        private const UInt32 VAL_STATUS_STOP = 1;
        private const UInt32 VAL_STATUS_RUNNING = 0;

        /// <summary>
        /// Used by every read and write below; InitObjects creates it before any registry call.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        private RegistryValueChange m_registryValueChange = null;        
        
        public AppCloseInfo()
        {
            // InitObjects has to come first because it sets BaseKey and Subkey, which the next two
            // calls read; its exceptions escape the constructor.
            InitObjects(SIVProfileText.Instance.RootFolder);
            // Resets the flag to running on every construction, so a stop value left in the
            // registry is cleared.
            InitConfigVariables();

            InitWatcher();
        }

        ~AppCloseInfo()
        {
            // Passing false skips stopping the watcher, since Dispose(bool) acts only when
            // disposing is true.
            Dispose(false);
        }

        public event CloseStatusChangedEventHandler CloseStatusChanged;        
        public String ProductName { get; protected set; }
        public Microsoft.Win32.RegistryHive BaseKey { get; protected set; }
        public String Subkey { get; protected set; }

        /// <summary>
        /// A failed read is printed to the console and reported as not closing, so no exception
        /// reaches the caller.
        /// </summary>
        public bool IsCloseStatus()
        {
            bool eRelt = false;
            UInt32 uiValue = VAL_STATUS_RUNNING;

            try
            {
                m_registryKeyManager.ReadDwordValue(RegistryHive.LocalMachine,
                                                                          Subkey,
                                                                          REG_CLOSE_NAME,
                                                                          out uiValue);
                // Only the exact value 1 counts as stop; 0 or 2 both give false.
                eRelt = (uiValue == VAL_STATUS_STOP);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);                
            }
            
            return eRelt;
        }

        /// <summary>
        /// true writes 1 (stop) and false writes 0 (running); a failed write is only printed, and
        /// the caller cannot tell that it failed.
        /// </summary>
        public void EnableCloseStatus(bool bEnable)
        {
            UInt32 uiValue = VAL_STATUS_STOP;

            try
            {
                uiValue = (bEnable == true) ? VAL_STATUS_STOP : VAL_STATUS_RUNNING;
                m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine,
                                                                                 Subkey,
                                                                                 REG_CLOSE_NAME,
                                                                                 uiValue);
            }
            catch( Exception ex)
            {
                Console.WriteLine(ex.Message);
            }            
        }

        /// <summary>
        /// This accessor has no try/catch, so registry errors reach the caller.
        /// </summary>
        public bool IsRegisterKeyExist()
        {
            return m_registryKeyManager.IsValueNameExist(RegistryHive.LocalMachine, Subkey, REG_CLOSE_NAME);
        }

        public void Dispose()
        {
            Dispose(true);
            // After the explicit stop, suppressing finalization keeps the finalizer from calling
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(disposing == true)
            {
                if(m_registryValueChange != null)
                    m_registryValueChange.Stop();
            }
        }

        private void InitObjects(String productName)
        {
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                BaseKey = RegistryHive.LocalMachine;
                ProductName = productName;

                String subkeyNorrano = String.Empty;
                String subkeyRoot = String.Empty;

                // Both out paths are created below, the first before the second, and only the
                // second is kept as Subkey.
                RegistryNorranoKeyPath.Get(productName, true, out subkeyNorrano, out subkeyRoot);

                Subkey = subkeyRoot;

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subkeyNorrano))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, subkeyNorrano);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subkeyRoot))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, subkeyRoot);
                }          
            }
            catch
            {
                // A bare throw rethrows with the original stack trace, so the failure surfaces
                // from the constructor.
                throw;
            }            
        }

        private void InitConfigVariables()
        {
            if (String.IsNullOrEmpty(Subkey))
                return;

            if (m_registryKeyManager == null)
            {
                m_registryKeyManager = new RegistryKeyHandle();
            }

            if (!m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, Subkey))
            {
                m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, Subkey);
            }

            m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine,
                                                                             Subkey,
                                                                             REG_CLOSE_NAME,
                                                                             VAL_STATUS_RUNNING);
        }

        private void InitWatcher()
        {
            RegistryKey hKey = Registry.LocalMachine;
            bool bRet = false;
            String rootPath = String.Empty;

            if (m_registryValueChange != null)
                return;

            // Only HKEY_LOCAL_MACHINE is watched; with any other BaseKey no watcher is created and
            // CloseStatusChanged never fires.
            if (BaseKey == RegistryHive.LocalMachine)
            {
                hKey = Registry.LocalMachine;
                bRet = true;
            }
            else
            {
                bRet = false;
            }

            if (!bRet)
                return;

            // Each backslash in the subkey is doubled before the path goes to RegistryValueChange,
            // so a path with one separator between two names arrives with two there.
            rootPath = Subkey.Replace("\\", "\\\\");
            m_registryValueChange = new RegistryValueChange(hKey, rootPath, REG_CLOSE_NAME);
            m_registryValueChange.RegistryValueChanged += RegistryValueChange_RegistryValueChanged;
            m_registryValueChange.Start();            
        }

        private void RegistryValueChange_RegistryValueChanged(Object sender, RegistryValueChangedEventArgs e)
        {
            // Notifications without a value name are dropped; the whitespace test on the next
            // check also covers the empty case.
            if (String.IsNullOrEmpty(e.RegistryValueChangeData.ValueName))
                return;
            if (String.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName))
                return;

            HandleCloseStatusChangeEvent(e);
        }

        private void HandleCloseStatusChangeEvent(RegistryValueChangedEventArgs e)
        {
            CloseStatusChangedEventArgs evtArgs = null;

            if (CloseStatusChanged == null)
                return;
            
            // A change back to running is ignored, so subscribers only hear about a stop request.
            if (!IsCloseStatus())
                return;

            evtArgs = new CloseStatusChangedEventArgs();
            // The flag is read a second time here, so the argument reflects the registry at this
            // moment.
            evtArgs.bCloseStatus = IsCloseStatus();

            CloseStatusChanged(this, evtArgs);
        }
    }
}
