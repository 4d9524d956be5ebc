/*
 * Reads, writes and watches a DWORD named FlashBiosNow under the local machine registry key for
 * the Common folder, where 1 means a flash is in progress and 0 means it is not. The constructor
 * resolves and creates that key and then starts a registry watcher, which turns each value change
 * into a Changed event carrying a fresh read of the flag. It also answers whether a secondary chip
 * is present, either through IT8XXXFinder or by mapping a health number to a board id for the
 * detected processor vendor.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.NativeFunctions;
using Norrano.Processor;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using Amd = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Intel = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
	public class ITH2RamFlashBiosBusyFlag : IDisposable
	{
		private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "Common";
		private const string REG_NAME_FLASH_BIOS_NOW = "FlashBiosNow";
		private RegistryKeyHandle m_registryKeyManager;
		private RegistryValueChange m_registryValueChangeMgr;
		private IT8XXXFinder m_superioFinder;
		public event ITH2RamFlashBiosBusyFlagChangedEventHandler Changed;
		public string ProductName { get; protected set; }
		public RegistryHive BaseKey { get; protected set; }
		public string Subkey { get; protected set; }
		public bool IsDisposed { get; protected set; }

		/// <summary>
		/// The key must be resolved before the watcher starts, because BeginEventNotification
		/// builds its watch path from Subkey.
		/// </summary>
		public ITH2RamFlashBiosBusyFlag()
		{
			InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
			BeginEventNotification();
		}

		public bool IsFlagExist()
		{
			bool bRetVal = false;

			try
			{
				// A missing subkey or a registry exception counts as no flag, so callers get false
				// rather than an error.
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return bRetVal;

				bRetVal = m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW);
			}
			catch
			{
				bRetVal = false;
			}

			return bRetVal;
		}

		public void DeleteFlag()
		{
			try
			{
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return;
				if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW)) return;

				m_registryKeyManager.DeleteValue(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW);
			}
			catch
			{
			}
		}

		public bool IsSecondaryExist()
		{
			if (m_superioFinder == null) return false;

			return m_superioFinder.IsSecondaryExist();
		}

		/// <summary>
		/// The same number is cast to the Intel or the AMD id enum, depending on the vendor the
		/// processor reports; any other vendor gives false.
		/// </summary>
		public bool IsSecondaryExist(uint healthNumber)
		{
			bool bRetVal = false;
			ProcessorVendors procVendor = new ProcessorVendors();
			uint coreNum = 0;

			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out procVendor, out coreNum);
			switch (procVendor)
			{
				case ProcessorVendors.Intel:
					Intel.MotherboardHealthIdentification inteldId = (Intel.MotherboardHealthIdentification)healthNumber;
					bRetVal = CheckSecondaryExist(inteldId);
					break;
				case ProcessorVendors.Amd:
					Amd.AmdMotherboardHealthIdentification amddId = (Amd.AmdMotherboardHealthIdentification)healthNumber;
					bRetVal = CheckSecondaryExist(amddId);
					break;
				default:
					bRetVal = false;
					break;
			}

			return bRetVal;
		}

		public bool IsEnableFlag()
		{
			bool bRetVal = false;
			uint regValue = 0;

			if (m_registryKeyManager == null) return bRetVal;

			try
			{
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey)) return bRetVal;
				if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW)) return bRetVal;

				m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW, out regValue);
				// Only exactly 1 counts as enabled, so a stored value of 2 reads as false.
				if (regValue == 1) bRetVal = true;
			}
			catch
			{
				bRetVal = false;
			}

			return bRetVal;
		}

		/// <summary>
		/// Passing true writes 1 and passing false writes 0; the value is written rather than
		/// deleted, so IsFlagExist stays true afterwards.
		/// </summary>
		public void EnableFlag(bool bEnableLock)
		{
			uint regValue = 0;
			if (m_registryKeyManager == null) return;

			try
			{
				if (bEnableLock) regValue = 1;

				// The subkey is created if it is missing so that the write can succeed even after
				// the key was removed.
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
					m_registryKeyManager.CreateSubKey(BaseKey, Subkey);

				m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_NAME_FLASH_BIOS_NOW, regValue);
			}
			catch
			{
			}
		}

		#region IDisposable members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// IsDisposed makes repeated calls a no-op; only an explicit Dispose stops the watcher.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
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

		private void InitObjects(string productName)
		{
			try
			{
				if (m_superioFinder == null) m_superioFinder = new IT8XXXFinder();
				if (m_registryKeyManager == null) m_registryKeyManager = new RegistryKeyHandle();

				this.ProductName = productName;
				BaseKey = RegistryHive.LocalMachine;

				string rootPath = null;
				string keyPath = null;

				// rootPath is created before keyPath so that the parent exists when the child key
				// is made.
				RegistryNorranoKeyPath.Get(productName, true, out rootPath, out keyPath);
				this.Subkey = keyPath;

				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, rootPath)) m_registryKeyManager.CreateSubKey(BaseKey, rootPath);
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, keyPath)) m_registryKeyManager.CreateSubKey(BaseKey, keyPath);
			}
			catch
			{
				// Registry or finder failures are rethrown, so the constructor fails instead of
				// leaving Subkey unset.
				throw;
			}
		}

		private bool BeginEventNotification()
		{
			bool bRetVal = false;

			// A watcher that already exists is just restarted rather than rebuilt or subscribed
			// twice.
			if (m_registryValueChangeMgr != null)
			{
				m_registryValueChangeMgr.Start();
				bRetVal = true;

				return bRetVal;
			}

			// No watcher is created when the value is absent at construction, so Changed is not
			// raised in that case even if the flag is written later.
			if (!IsFlagExist()) return bRetVal;

			try
			{
				// Each backslash in the path is doubled before it is passed to the watcher, so A\B
				// becomes A\\B.
				string watchFolder = (Subkey).Replace("\\", "\\\\");
				m_registryValueChangeMgr = new RegistryValueChange(Registry.LocalMachine, watchFolder, REG_NAME_FLASH_BIOS_NOW);
				m_registryValueChangeMgr.RegistryValueChanged += ITH2RamFlashBiosBusyFlag_RegistryValueChanged;
				m_registryValueChangeMgr.Start();

				bRetVal = true;
			}
			catch
			{
				bRetVal = false;
			}

			return bRetVal;
		}

		private void TerminateEventNotification()
		{
			if (m_registryValueChangeMgr != null)
			{
				m_registryValueChangeMgr.Stop();
			}
		}

		private void ITH2RamFlashBiosBusyFlag_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
		{
			ITH2RamFlashBiosBusyEventArgs params_ = new ITH2RamFlashBiosBusyEventArgs();
			// The flag is read again from the registry rather than taken from the event arguments,
			// so the value the handlers see is the current one.
			params_.FlashBiosNow = IsEnableFlag();

			OnH2RamFlashBiosBusyFlagChanged(sender, params_);
		}

		private void OnH2RamFlashBiosBusyFlagChanged(object sender, ITH2RamFlashBiosBusyEventArgs e)
		{
			// With no subscribers the change is dropped.
			if (Changed == null) return;
			Changed(sender, e);
		}

		private bool CheckSecondaryExist(Intel.MotherboardHealthIdentification healthID)
		{
			bool bRetVal = false;

			// Only the listed Intel board ids report a secondary chip; every other id gives false.
			switch (healthID)
			{
				//For G450M-D3H
				case MotherboardHealthIdentification.G450MD3H_A00:
				case MotherboardHealthIdentification.G450MD3H_A1x:
					bRetVal = true;
					break;
				//For G41MT series
				case MotherboardHealthIdentification.G41MT_S2_Rev100:
				case MotherboardHealthIdentification.G41MT_S2q_Rev100:
				case MotherboardHealthIdentification.G41MT_S2_rev21:
					bRetVal = true;
					break;
				//For G41M-Combo series
				case MotherboardHealthIdentification.M57TMC_AtomN450:
				case MotherboardHealthIdentification.M57TMC_AtomN455:
				case MotherboardHealthIdentification.M57TMW_AtomN455:
				case MotherboardHealthIdentification.M57TMS_AtomN455:
					bRetVal = true;
					break;
				default:
					bRetVal = false;
					break;
			}

			return bRetVal;
		}

		/// <summary>
		/// Every AMD board id gives false.
		/// </summary>
		private bool CheckSecondaryExist(Amd.AmdMotherboardHealthIdentification healthID)
		{
			bool bRetVal = false;

			bRetVal = false;

			return bRetVal;
		}
	}
}
