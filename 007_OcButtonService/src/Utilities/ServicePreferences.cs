/*
 * Persists a service's delay-on-start flag as a DWORD under an HKLM subkey, whose path the
 * constructor resolves from the fixed product name. Both accessors quietly do nothing, or report
 * false, when the registry helper is missing or the subkey does not exist.
 */
using Norrano.WinRegistry;
using Microsoft.Win32;

namespace OcButtonService.Utilities
{
	internal class ServicePreferences
	{
		private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "OcButtonService";

		private const string REG_VALUE_NAME_DELAY_ON_START = "DelayOnStart";

		private RegistryKeyHandle m_registryKeyManager;

		public ServicePreferences()
		{
			InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
		}

		public string ProductName { get; protected set; }

		public RegistryHive BaseKey { get; protected set; }
		public string Subkey { get; protected set; }

		public void EnableDelayOnStart(bool bEnableDelay)
		{
			uint uiEnableDelay = 0;
			if (m_registryKeyManager == null)
			{
				return;
			}

			// An absent subkey makes the call a no-op rather than creating the key.
			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return;
			}

			if (bEnableDelay)
			{
				uiEnableDelay = 1;
			}
			else
			{
				uiEnableDelay = 0;
			}

			m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_VALUE_NAME_DELAY_ON_START, uiEnableDelay);
		}

		/// <summary>
		/// Returns false for a missing subkey or value; any stored value other than 1, such as 2,
		/// also reads as disabled.
		/// </summary>
		public bool IsEnableDelayOnStart()
		{
			var bEnableDelay = false;
			uint uiValue = 0;
			if (m_registryKeyManager == null)
			{
				return bEnableDelay;
			}

			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return bEnableDelay;
			}

			if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, REG_VALUE_NAME_DELAY_ON_START))
			{
				return bEnableDelay;
			}

			m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_VALUE_NAME_DELAY_ON_START, out uiValue);
			bEnableDelay = uiValue == 1;
			return bEnableDelay;
		}

		/// <summary>
		/// Creates the registry helper once, then fixes the hive to LocalMachine and takes Subkey
		/// from RegistryServiceKeyPath for the given name.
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

				string serviceRegistrySubkeyPath;
				RegistryServiceKeyPath.Get(productName, out serviceRegistrySubkeyPath);
				Subkey = serviceRegistrySubkeyPath;
				m_registryKeyManager.IsSubkeyExist(BaseKey, serviceRegistrySubkeyPath);
			}
			catch
			{
				throw;
			}
		}
	}
}
