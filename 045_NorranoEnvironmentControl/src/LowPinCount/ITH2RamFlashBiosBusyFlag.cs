using Norrano.ComputerSystemHardware.Processor;
using Norrano.EnvironmentControl.Common;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using System.Security.Principal;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Provides the methods to check the flag on/off of ITH2.
    /// </summary>
    public class ITH2RamFlashBiosBusyFlag : IDisposable
    {
        #region Const Members
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "Common";

        private const string REG_NAME_FLASH_BIOS_NOW = @"FlashBiosNow";
        #endregion

        #region Private Fields
        private RegistryKeyHandle m_registryKeyMgr;
        private RegistryValueChange m_registryValueChangeMgr;

        private IT87XXFinder m_finder;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize the instance of ITH2RamFlashBiosBusyFlag.
        /// </summary>
        public ITH2RamFlashBiosBusyFlag()
            : base()
        {
            // Registry setup must finish before notification starts, because
            // BeginEventNotification reads BaseKey and Subkey and checks the value through
            // m_registryKeyMgr.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);

            // The result is ignored; a failed start leaves the instance usable, just without
            // change events.
            BeginEventNotification();
        }

        #endregion

        #region Event Definition
        public event ITH2RamFlashBiosBusyFlagChangedEventHandler Changed;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the product name of ITH2RamFlashBiosBusyFlag content
        /// </summary>
        /// <value>The product name.</value>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Gets the base registry key
        /// </summary>
        /// <value>The base key.</value>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets the sub key
        /// </summary>
        /// <value>The sub key.</value>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets the value that identify whether an instance is already disposed. 
        /// </summary>
        /// <value>True if the instance has been disposed.</value>
        public bool IsDisposed { get; protected set; }
        #endregion

        #region Public Functions
        /// <summary>
        /// Determines the existence of ITH2RamFlashBiosBusyFlag.
        /// </summary>
        /// <returns>
        /// True : ITH2RamFlashBiosBusyFlag has been existed
        /// False : ITH2RamFlashBiosBusyFlag does not exist
        /// </returns>
        public bool IsFlagExist()
        {
            bool bExist = false;

            try
            {
                // Any registry failure is reported as the flag being absent.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return bExist;
                }

                bExist = this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW);
            }
            catch
            {
                bExist = false;
            }

            return bExist;
        }

        /// <summary>
        /// Deletes ITH2RamFlashBiosBusyFlag in registry.
        /// </summary>
        public void DeleteFlag()
        {
            try
            {
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return;
                }

                // Deleting only when the value exists keeps the call a no-op on repeated use;
                // errors are swallowed as well.
                if (!this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW))
                {
                    return;
                }

                this.m_registryKeyMgr.DeleteValue(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Determines the existence of secondary IT87XX chip.
        /// </summary>
        /// <returns>
        /// True : Secondary IT87XX chip has been existed
        /// False : Secondary IT87XX chip does not exist
        /// </returns>
        public bool IsSecondaryExist()
        {
            // With no finder the answer is false rather than an exception.
            if (this.m_finder == null)
            {
                return false;
            }

            return this.m_finder.IsSecondaryExist();
        }

        /// <summary>
        /// Determines the existence of secondary IT87XX chip.
        /// </summary>
        /// <returns>
        /// True : Secondary IT87XX chip has been existed
        /// False : Secondary IT87XX chip does not exist
        /// </returns>
        public bool IsSecondaryExist(uint healthNumber)
        {
            bool isSecondaryExist = false;

            ProcessorVendors currentCPUVendor = ProcessorVendors.Intel;
            uint currentCPUPhysicalCores = 0;

            // The core count is read but not used here; only the vendor picks the mapping.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentCPUVendor,
                                                                       out currentCPUPhysicalCores);

            switch (currentCPUVendor)
            {
                case ProcessorVendors.Intel:
                    MotherboardHealthIdentification intelHealthId = (MotherboardHealthIdentification)healthNumber;

                    isSecondaryExist = CheckSecondaryExist(intelHealthId);
                    break;

                case ProcessorVendors.AMD:
                    AmdMotherboardHealthIdentification amdHealthId = (AmdMotherboardHealthIdentification)healthNumber;

                    isSecondaryExist = CheckSecondaryExist(amdHealthId);
                    break;

                // Vendors other than Intel and AMD always give false.
                default:
                    isSecondaryExist = false;
                    break;
            }

            return isSecondaryExist;
        }

        /// <summary>
        /// Determines that flag FlashBiosNow does exist and set value as 1
        /// </summary>
        /// <returns>
        /// True : FlashBiosNow is 1
        /// False : FlashBiosNow is not 1
        /// </returns>
        public bool IsEnableFlag()
        {
            bool bEnableLock = false;
            uint regValue = 0;

            if (this.m_registryKeyMgr == null)
            {
                return bEnableLock;
            }

            try
            {
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return bEnableLock;
                }

                if (!this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW))
                {
                    return bEnableLock;
                }

                // Only a value of exactly 1 counts as enabled; 0 or any other number reads as off.
                this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW, out regValue);

                if (regValue == 1)
                {
                    bEnableLock = true;
                }
            }
            catch
            {
                // Errors while reading are treated as the flag being off.
                bEnableLock = false;
            }

            return bEnableLock;
        }

        /// <summary>
        /// Determines wether to create or disable ITH2RamFlashBiosBusyFlag
        /// </summary>
        /// <param name="bEnableLock">
        /// True : Sets ITH2RamFlashBiosBusyFlag value as 1
        /// False : Sets ITH2RamFlashBiosBusyFlag value as 0
        /// </param>
        public void EnableFlag(bool bEnableLock)
        {
            // The value stays 0 unless bEnableLock is true, so disabling writes 0 rather than
            // removing the value; use DeleteFlag to remove it.
            UInt32 updateRegistyValue = 0;

            if (this.m_registryKeyMgr == null)
            {
                return;
            }

            try
            {
                if (bEnableLock)
                {
                    updateRegistyValue = 1;
                }

                // The subkey is created if it was removed after construction, so the write can
                // still succeed.
                if (!this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, this.Subkey);
                }

                // Write failures are swallowed; callers can confirm the result with IsEnableFlag.
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_FLASH_BIOS_NOW, updateRegistyValue);
            }
            catch
            {
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless; the watcher is stopped only once.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    TerminateEventNotification();
                }

                this.IsDisposed = true;
            }
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Initializes the object members.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        private void InitObjects(string productName)
        {
            try
            {
                if (this.m_finder == null)
                {
                    this.m_finder = new IT87XXFinder();
                }

                if (this.m_registryKeyMgr == null)
                {
                    this.m_registryKeyMgr = new RegistryKeyHandle();
                }

                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;

                string subfolder = null;
                string productRegistryKey = null;
                // The second argument is passed as true; the subfolder and product key both come
                // back from this call and are created below if absent, parent first.
                RegistryNorranoKeyPath.Get(productName, true, out subfolder, out productRegistryKey);

                this.Subkey = productRegistryKey;
                if (!this.m_registryKeyMgr.IsSubkeyExist(BaseKey, subfolder))
                {
                    this.m_registryKeyMgr.CreateSubKey(BaseKey, subfolder);
                }
                if (!this.m_registryKeyMgr.IsSubkeyExist(BaseKey, productRegistryKey))
                {
                    this.m_registryKeyMgr.CreateSubKey(BaseKey, productRegistryKey);
                }
            }
            catch
            {
                // Failures here are rethrown, so a constructor that cannot reach or create the key
                // under LocalMachine throws instead of leaving a half-set instance.
                throw;
            }
        }

        /// <summary>
        /// Begins notification if the flag of ITH2RamFlashBios has been set.
        /// </summary>
        /// <returns>
        /// True : Begins notification successfully
        /// False : Failed to begin notification
        /// </returns>
        private bool BeginEventNotification()
        {
            bool bResult = false;

            // A watcher that already exists is only restarted, keeping its single handler
            // subscription.
            if (this.m_registryValueChangeMgr != null)
            {
                this.m_registryValueChangeMgr.Start();
                bResult = true;
                return bResult;
            }

            // No watcher is created when the value is absent at construction, so a flag written
            // later raises no Changed event until a new instance is made.
            if (!IsFlagExist())
            {
                return bResult;
            }

            try
            {
                // The watcher takes the subkey with each backslash doubled, so "A\B" becomes
                // "A\\B"; passing the plain path would address a different key.
                string rootKey = this.Subkey.Replace(@"\", @"\\");
                this.m_registryValueChangeMgr = new RegistryValueChange(Registry.LocalMachine, rootKey, REG_NAME_FLASH_BIOS_NOW);
                this.m_registryValueChangeMgr.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(ITH2RamFlashBiosBusyFlag_RegistryValueChanged);
                this.m_registryValueChangeMgr.Start();

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Terminates notification if the flag of ITH2RamFlashBios has been set.
        /// </summary>
        private void TerminateEventNotification()
        {
            // Nothing to stop when the flag was absent at construction and no watcher was made.
            if (this.m_registryValueChangeMgr != null)
            {
                this.m_registryValueChangeMgr.Stop();
            }
        }

        /// <summary>
        /// Handles the RegistryValueChanged event of the ITH2RamFlashBiosBusyFlag control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Norrano.WinRegistry.RegistryValueChangedEventArgs"/> instance containing the event data.</param>
        private void ITH2RamFlashBiosBusyFlag_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            ITH2RamFlashBiosBusyEventArgs eventArgs = new ITH2RamFlashBiosBusyEventArgs();

            // The handler reads the flag again instead of trusting the event data, so subscribers
            // get the current state: true only when the value exists and equals 1.
            eventArgs.FlashBiosNow = IsEnableFlag();

            OnH2RamFlashBiosBusyFlagChanged(sender, eventArgs);
        }

        /// <summary>
        /// Called when [ITH2RamFlashBiosBusyFlag changed].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Norrano.EnvironmentControl.LowPinCount.ITH2RamFlashBiosBusyEventArgs"/> instance containing the event data.</param>
        private void OnH2RamFlashBiosBusyFlagChanged(object sender, ITH2RamFlashBiosBusyEventArgs e)
        {
            // With no subscribers the change is dropped; nothing is queued for later listeners.
            if (this.Changed == null) return;

            this.Changed(sender, e);
        }

        /// <summary>
        /// Only the listed Intel boards report a second chip; every other value, including numbers
        /// outside the enum, gives false.
        /// </summary>
        private bool CheckSecondaryExist(MotherboardHealthIdentification healthID)
        {
            bool isSecondaryExist = false;

            switch (healthID)
            {
                case MotherboardHealthIdentification.IntelH61TwinBus45WithCastleIPInterface:
                case MotherboardHealthIdentification.IntelH61TwinBusWithCastleIPInterface:
                    isSecondaryExist = true;
                    break;
                case MotherboardHealthIdentification.IntelZ77FingerPrintWithITEFan6EC:
                case MotherboardHealthIdentification.IntelH77FingerPrintWithITEFanEC:
                case MotherboardHealthIdentification.IntelZ77NonFingerPrintWithITEFanEC:
                    isSecondaryExist = true;
                    break;
                case MotherboardHealthIdentification.IntelZ87:
                case MotherboardHealthIdentification.IntelH97:
                case MotherboardHealthIdentification.IntelZ97:
                case MotherboardHealthIdentification.IntelB85:
                    isSecondaryExist = true;
                    break;
                default:
                    isSecondaryExist = false;
                    break;
            }

            return isSecondaryExist;
        }

        /// <summary>
        /// For AMD boards the answer is always false, whatever the identifier.
        /// </summary>
        bool CheckSecondaryExist(AmdMotherboardHealthIdentification healthID)
        {
            bool isSecondaryExist = false;

            isSecondaryExist = false;
            return isSecondaryExist;
        }
        #endregion
    }
}
