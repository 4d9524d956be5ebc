using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.Xml;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.AutoFanStopMode.Depositary
{
    /// <summary>
    /// Manages the Profile of the Auto Fan Stop Configs
    /// </summary>
    public class AutoFanStopConfigProfileManagement : IDisposable
    {
        private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = @"Fan\AutoFanStopMode";        
                
        private GenericConfigurationRegister<List<AutoFanStopConfig>> m_fanControlConfigManager;

        /// <summary>
        /// Occurs when the configs have been written to the profile.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Gets the value to true if the fan control config profile exists.
        /// </summary>
        /// <value>
        /// <c>true</c> if exists; otherwise, <c>false</c>.
        /// </value>
        public bool Exists
        {
            get
            {
                // This is false when there is no register or when the register reports no stored
                // data.
                var result = false;

                if (m_fanControlConfigManager == null)
                    return result; 
                  
                if (m_fanControlConfigManager.Exists == false)
                    return result;

                result = true;
                return result;
            }
        }

        /// <summary>
        /// Gets the value to true if an object has been Disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is disposed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Norrano.SIV.Profile.CoolingDevice.Fan.AutoFanStopMode.Depositary.AutoFanStopConfigProfileManagement"/> class.
        /// </summary>
        public AutoFanStopConfigProfileManagement()
        {
            IsDisposed = false;

            // Configs are stored under the profile root folder in the Fan\AutoFanStopMode
            // subfolder, under the entry name "FanControlConfigs".
            m_fanControlConfigManager = new GenericConfigurationRegister<List<AutoFanStopConfig>>(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, "FanControlConfigs", false);
        }

        /// <summary>
        /// Reads the current Fan Control Configs from the profile.
        /// </summary>
        /// <param name="pCurrentConfigs">The p current configs.</param>
        /// <returns><c>true</c> If reads Fan Control Configs successfully, <c>false</c> otherwise.</returns>
        public bool Read(ref List<AutoFanStopConfig> pCurrentConfigs)
        {
            var result = false;

            if (pCurrentConfigs == null)
            {
                return result;
            }

            // The caller's list is emptied before any other check, so on every false return after
            // this point it holds no configs rather than stale entries.
            if (pCurrentConfigs.Count > 0)
                pCurrentConfigs.Clear();

            // When no profile is saved, Read returns false and leaves the list empty.
            if (Exists == false)
                return result;

            if (m_fanControlConfigManager == null)
            {
                return result;
            }

            if (m_fanControlConfigManager.Exists == false)
            {
                return result;
            }

            // The register fills the caller's list, and its return value is passed on unchanged.
            result = m_fanControlConfigManager.Read(ref pCurrentConfigs);
            return result;
        }

        /// <summary>
        /// Writes the Fan Control Configs to the profile.
        /// </summary>
        /// <param name="newConfigs">The new configs.</param>
        /// <returns><c>true</c> If writes Fan Control Configs to the profile successfully, <c>false</c> otherwise.</returns>
        public bool Write(List<AutoFanStopConfig> newConfigs)
        {
            var result = false;

            // A null or empty list is refused, so nothing is written and Changed is not raised.
            if (newConfigs == null || newConfigs.Count == 0)
            {
                return result;
            }

            if (m_fanControlConfigManager == null)
            {
                return result;
            }
            
            result = m_fanControlConfigManager.Write(newConfigs);

            // Changed is raised only after the register reports a successful write. A failed write
            // returns false without notifying anyone.
            if (result == false)
            {
                return result;
            }
              
            OnFanControlConfigChanged(this, EventArgs.Empty);
            return result;
        }

        /// <summary>
        /// Removes the fan control config from the profile.
        /// </summary>
        public void Delete()
        {
            if (m_fanControlConfigManager != null)
                m_fanControlConfigManager.Delete();
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">If true, releases both managed and unmanaged resources; false releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // This flag makes repeated Dispose calls release the register only once.
            if (IsDisposed == false)
            {
                // The register is released only on an explicit Dispose, never on the finalizer
                // path.
                if (disposing)
                {
                    if (m_fanControlConfigManager != null)
                        m_fanControlConfigManager.Dispose();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Handles [fan control config].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnFanControlConfigChanged(object sender, EventArgs e)
        {
            // With no subscribers there is nothing to notify, so the event is skipped.
            if (Changed == null)
                return;

            // The sender passed to handlers is always this instance, whatever sender argument the
            // caller supplied.
            Changed(this, e);
        }
    }
}
