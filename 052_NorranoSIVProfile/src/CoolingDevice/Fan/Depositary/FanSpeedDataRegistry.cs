/*
 * Keeps a collection of fan speed entries as one XML text in a single registry value under a
 * LocalMachine key made from the product root folder and the Fan\FanSpeedCalibrateProfile
 * subfolder; the value name is the profile name. The constructor fixes the key path and creates
 * any missing levels of it, so Read, Write and Delete only check that the path and name are set.
 * Read and Write catch every exception and report success as a bool, and Delete swallows errors.
 * The static GetCount and DeleteAll work on the whole key, where each value name is one stored
 * profile.
 */
using Norrano;
using Norrano.WinRegistry;
using Norrano.Xml;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
	internal class FanSpeedDataRegistry : FanSpeedDataAccessBase
	{
		/// <summary>
		/// Subfolder joined under the product root folder to form the key that holds every fan
		/// speed profile value.
		/// </summary>
		private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = @"Fan\FanSpeedCalibrateProfile";

		/// <summary>
		/// Created in InitObjects; every instance method returns early while it is null.
		/// </summary>
		private RegistryKeyHandle m_registryKeyManager = null;

		public FanSpeedDataRegistry() : this(string.Empty)
		{
		}

		public FanSpeedDataRegistry(string targetProfileName)
		{
			InitObjects(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, targetProfileName);
		}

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

		/// <summary>
		/// Name of the registry value read, written and deleted; setting it switches the target
		/// profile without rebuilding the key path.
		/// </summary>
		public string ProfileName
		{
			get;
			set;
		}


		#region Override Methods
		//  Read
		public override bool Read(ref FanSpeedDataCollection pFanSpeedDatas)
		{
			bool bReturn = false;
			string strTmp = string.Empty;

			// Returns false when the key or the named value is missing, so a profile that was
			// never written reads as a failure.
			if (!CheckProfileExist())
			{
				return bReturn;
			}

			if (m_registryKeyManager == null)
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
			{
				return bReturn;
			}
			// This runs outside the try block, so the collection must not be null; it is cleared
			// before reading, so after any later failure the caller's old entries are gone.
			if (pFanSpeedDatas.Count > 0)
			{
				pFanSpeedDatas.Clear();
			}

			try
			{
				// The stored XML is written and read as a multi-string registry value.
				m_registryKeyManager.ReadMultipleStringValue(BaseKey, Subkey, ProfileName, out strTmp);
				if (string.IsNullOrEmpty(strTmp))
				{
					return bReturn;
				}
				// Each child of the root becomes one entry, in document order, and the root's name
				// is not checked; a root with three children yields three entries. If parsing
				// fails partway, the entries added so far stay in the collection and false is
				// returned.
				foreach (XElement pElement in XElement.Parse(strTmp).Elements())
				{
					FanSpeedData stFanSpeedData = XmlGenerater.FromXElement<FanSpeedData>(pElement);
					pFanSpeedDatas.Add(stFanSpeedData);
				}

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		//  Write
		public override bool Write(FanSpeedDataCollection newFanSpeedDatas)
		{
			bool bReturn = false;
			string strTmp = string.Empty;

			if (m_registryKeyManager == null)
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
			{
				return bReturn;
			}
			// An empty collection is refused, so Write cannot store "no entries"; removing a
			// profile is done with Delete.
			if (newFanSpeedDatas.Count == 0)
			{
				return bReturn;
			}

			try
			{
				// The root element name is fixed here, but Read accepts any root name.
				XElement xmlRoot = new XElement("FanSpeedDatas");
				foreach (FanSpeedData data in newFanSpeedDatas)
				{
					XElement xElement = XmlGenerater.ToXElement<FanSpeedData>(data);
					xmlRoot.Add(xElement);
				}
				strTmp = xmlRoot.ToString();

				if (string.IsNullOrEmpty(strTmp))
				{
					return bReturn;
				}
				m_registryKeyManager.WriteMultipleStringValue(BaseKey, Subkey, ProfileName, strTmp);

				bReturn = true;
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		//  Delete
		public override void Delete()
		{
			if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
			{
				return;
			}
			if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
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
		#endregion


		#region Public Constant Methods
		/// <summary>
		/// Counts the value names under the profile key in LocalMachine, which is one per stored
		/// profile; any exception, including a missing key, gives 0.
		/// </summary>
		public static int GetCount()
		{
			int nReturn = 0;

			try
			{
				string strFolder;
				string strSubfolder;
				string profileRegistryRootKey;
				RegistryNorranoKeyPath.Get(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, true, out strFolder, out strSubfolder, out profileRegistryRootKey);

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
		/// Removes the whole profile key and with it every profile. Unlike GetCount there is no try
		/// block, so registry errors reach the caller.
		/// </summary>
		public static void DeleteAll()
		{
			string strFolder;
			string strSubfolder;
			string profileRegistryRootKey;
			RegistryNorranoKeyPath.Get(SIVProfileText.Instance.RootFolder, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, true, out strFolder, out strSubfolder, out profileRegistryRootKey);

			// A blank key path stops the call here, so no delete is attempted on an empty path.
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
		/// Fills BaseKey, ProductName, ProfileName and Subkey, then creates each missing key level
		/// of Subkey. It returns true only if the final key exists afterwards, and it swallows
		/// every exception, so construction still succeeds when key creation fails.
		/// </summary>
		private bool InitObjects(string productName, string subfolderName, string targetProfileName)
		{
			bool bReturn = false;

			string keyPath = string.Empty;
			List<string> listPath = null;

			try
			{
				if (m_registryKeyManager == null)
				{
					m_registryKeyManager = new RegistryKeyHandle();
				}

				BaseKey = RegistryHive.LocalMachine;
				ProductName = productName;
				ProfileName = targetProfileName;
				keyPath = RegistryNorranoKeyPath.Get(ProductName, true, new string[] { subfolderName });
				Subkey = keyPath;

				listPath = new List<string>();
				// Splits the key path into a list of paths, each of which is created if missing.
				RegistryNorranoKeyPath.ToPathList(keyPath, ref listPath);

				foreach (string item in listPath)
				{
					if (string.IsNullOrEmpty(item) || string.IsNullOrWhiteSpace(item))
					{
						continue;
					}

					// Entries without a backslash are skipped, so only nested paths are created
					// here.
					if (item.IndexOf(@"\", StringComparison.InvariantCultureIgnoreCase) == -1)
					{
						continue;
					}

					if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, item))
					{
						continue;
					}

					m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, item);
				}

				bReturn = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, keyPath);
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// True only when the manager exists, Subkey and ProfileName are not blank, the key exists
		/// and a value named ProfileName exists under it. Exists and Read rely on this.
		/// </summary>
		private bool CheckProfileExist()
		{
			bool bReturn = false;

			if (m_registryKeyManager == null)
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
			{
				return bReturn;
			}
			if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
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
