/*
 * Stores a SmartFanConfig as one XML string in a registry value named by the profile, under a
 * LocalMachine key made from the product root folder and Fan\FanProfileV1. The constructor fixes
 * the key path, creates its folder, subfolder and key levels in that order, and starts a watcher
 * on the key whose change events are forwarded through OnProfilesChanged. Read and Write pass
 * exceptions on to the caller, while Delete swallows them. Dispose releases the watcher; the
 * static GetCount and DeleteAll act on the whole profile key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.WinRegistry;
using Norrano.Xml;
using Microsoft.Win32;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
	internal class SmartFanConfigDataRegistry : SmartFanConfigAccessBase
	{
		private const string REG_SUBKEY_FOLDER	= @"Fan\FanProfileV1";

		/// <summary>
		/// Set up at most once per instance by InitProfileWatcher and released in Dispose.
		/// </summary>
		private RegistryKeyChange m_profileRegistryWatcher = null;
		private RegistryKeyHandle m_registryKeyManager = null;

		public SmartFanConfigDataRegistry() : this(string.Empty)
		{
		}

		public SmartFanConfigDataRegistry(string targetProfileName)
		{
			InitObjects(SIVProfileText.Instance.RootFolder, REG_SUBKEY_FOLDER, targetProfileName);
		}

		/// <summary>
		/// True only when the named value exists under the profile key, as checked in
		/// CheckProfileExist.
		/// </summary>
		public override bool Exists
		{
			get
			{
				return CheckProfileExist();
			}
		}

		public string ProductName
		{
			get; 
			protected set;
		}

		public RegistryHive BaseKey
		{
			get;
			protected set;
		}

		public string Subkey
		{
			get;
			protected set;
		}

		public string ProfileName
		{ 
			get; 
			set;
		}


		#region Override Methods
		//	READ
		public override void Read(ref SmartFanConfig pFanConfig)
		{
			// A missing value leaves the caller's object unchanged. Here only null or empty names
			// are refused, so a name made of spaces passes these checks.
			if (!CheckProfileExist())
			{
				return;
			}

			if (m_registryKeyManager == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(Subkey))
			{
				return;
			}
			if (string.IsNullOrEmpty(ProfileName))
			{
				return;
			}

			try
			{
				string xmlString;
				m_registryKeyManager.ReadStringValue(BaseKey, Subkey, ProfileName, out xmlString);
				if (string.IsNullOrEmpty(xmlString))
				{
					return;
				}

				// The caller's reference is replaced with a new deserialized object.
				pFanConfig = XmlGenerater.XmlDeserializeFromString<SmartFanConfig>(xmlString);
			}
			catch
			{
				throw;
			}
		}

		//	WRITE
		public override void Write(ref SmartFanConfig pFanConfig)
		{
			if (m_registryKeyManager == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(Subkey))
			{
				return;
			}
			if (string.IsNullOrEmpty(ProfileName))
			{
				return;
			}

			try
			{
				// A serialization that gives an empty string writes nothing and returns quietly.
				// Write itself raises no event.
				string profileString = XmlGenerater.XmlSerializeToString(pFanConfig);
				if (string.IsNullOrEmpty(profileString))
				{
					return;
				}
				m_registryKeyManager.WriteStringValue(BaseKey, Subkey, ProfileName, profileString);
			}
			catch
			{
				throw;
			}
		}

		//	DELETE
		public override void Delete()
		{
			if (string.IsNullOrEmpty(Subkey))
			{
				return;
			}
			if (string.IsNullOrEmpty(ProfileName))
			{
				return;
			}

			if (m_registryKeyManager == null)
			{
				return;
			}
			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return;
			}

			if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, ProfileName))
			{
				return;
			}

			try
			{
				m_registryKeyManager.DeleteValue(BaseKey, Subkey, ProfileName);
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Runs the release step once; IsDisposed makes later calls do nothing, and the watcher is
		/// disposed only when called with disposing true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (m_profileRegistryWatcher != null)
					{
						m_profileRegistryWatcher.Dispose();
					}
				}
				IsDisposed = true;
			}
		}
		#endregion

		#region Public Constant Methods
		/// <summary>
		/// Counts the value names under the profile key, one per stored profile; any exception
		/// gives 0.
		/// </summary>
		public static int GetCount()
		{
			int nReturn = 0;

			try
			{
				string strFolder;
				string strSubfolder;
				string profileRegistryRootKey;
				RegistryNorranoKeyPath.Get(SIVProfileText.Instance.RootFolder, REG_SUBKEY_FOLDER, true, out strFolder, out strSubfolder, out profileRegistryRootKey);

				RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();
				List<string> tempList = new List<string>();
				registryKeyManager.GetValueNames(RegistryHive.LocalMachine, profileRegistryRootKey, ref tempList);
				nReturn = tempList.Count();
			}
			catch
			{
				nReturn = 0;
			}

			return nReturn;
		}

		/// <summary>
		/// Deletes the whole profile key and every profile in it; registry errors reach the caller
		/// because there is no try block.
		/// </summary>
		public static void DeleteAll()
		{
			string strFolder;
			string strSubfolder;
			string profileRegistryRootKey;
			RegistryNorranoKeyPath.Get(SIVProfileText.Instance.RootFolder, REG_SUBKEY_FOLDER, true, out strFolder, out strSubfolder, out profileRegistryRootKey);

			if (string.IsNullOrEmpty(profileRegistryRootKey) || string.IsNullOrWhiteSpace(profileRegistryRootKey))
			{
				return;
			}

			RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();
			if (registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, profileRegistryRootKey))
			{
				registryKeyManager.DeleteSubKey(RegistryHive.LocalMachine, profileRegistryRootKey);
			}
		}
		#endregion

		#region Private Method
		/// <summary>
		/// The three key levels are checked and created from outer to inner, so each parent exists
		/// before its child is created. Any failure is rethrown, so the constructor fails as well.
		/// </summary>
		private void InitObjects(string productName, string folderName, string targetProfileName)
		{
			if (m_registryKeyManager == null)
			{
				m_registryKeyManager = new RegistryKeyHandle();
			}
			try
			{
				ProfileName = targetProfileName;
				ProductName = productName;

				BaseKey = RegistryHive.LocalMachine;
				RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out var strFolder, out var strSubfolder, out var strKeyPath);
				Subkey = strKeyPath;

				if (m_registryKeyManager == null)
				{
					m_registryKeyManager = new RegistryKeyHandle();
				}

				if (!m_registryKeyManager.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine, strFolder))
				{
					m_registryKeyManager.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine, strFolder);
				}
				if (!m_registryKeyManager.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine, strSubfolder))
				{
					m_registryKeyManager.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine, strSubfolder);
				}
				if (!m_registryKeyManager.IsSubkeyExist(Microsoft.Win32.RegistryHive.LocalMachine, strKeyPath))
				{
					m_registryKeyManager.CreateSubKey(Microsoft.Win32.RegistryHive.LocalMachine, strKeyPath);
				}

				// The watcher starts only after the key exists.
				InitProfileWatcher(Registry.LocalMachine, Subkey);
			}
			catch
			{
				throw;
			}
		}

		private void InitProfileWatcher(RegistryKey hive, string keyPath)
		{
			if (string.IsNullOrEmpty(keyPath))
			{
				return;
			}

			// A second call does not start a second watcher.
			if (m_profileRegistryWatcher != null)
			{
				return;
			}

			// Each backslash is doubled before the path is passed to the watcher, so A\B is passed
			// as A\\B.
			string strKeyPath = keyPath.Replace(@"\", @"\\");
			m_profileRegistryWatcher = new RegistryKeyChange(hive, strKeyPath);
			m_profileRegistryWatcher.RegistryKeyChanged += new EventHandler<RegistryKeyChangedEventArgs>(ProfileRegistryWatcher_RegistryKeyChanged);
			m_profileRegistryWatcher.Start();
		}

		/// <summary>
		/// Forwards the watcher's event arguments unchanged to the profile-changed event.
		/// </summary>
		private void ProfileRegistryWatcher_RegistryKeyChanged(object sender, RegistryKeyChangedEventArgs e)
		{
			OnProfilesChanged(this, e);
		}

		/// <summary>
		/// True only when the manager exists, Subkey and ProfileName are not empty, and both the
		/// key and the named value exist.
		/// </summary>
		private bool CheckProfileExist()
		{
			bool bReturn = false;

			if (m_registryKeyManager == null)
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(Subkey))
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(ProfileName))
			{
				return bReturn;
			}

			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return bReturn;
			}
			string strProfileName = ProfileName;
			if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, strProfileName))
			{
				return bReturn;
			}

			bReturn = true;

			return bReturn;
		}
		#endregion
	}
}
