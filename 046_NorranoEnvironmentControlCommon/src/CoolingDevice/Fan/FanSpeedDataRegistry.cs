/*
 * Keeps each fan-speed profile as a serialized FanSpeedDatas element, read and written through
 * RegistryKeyHandle. Constructing an instance resolves the base, root and profile subkey paths
 * from the two constants and creates any that are missing, so the instance methods only need
 * ProfileName to address a profile. The static GetCount and DeleteAll resolve the same path
 * themselves and treat every value under the profile subkey as a profile, whatever its name.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

using Microsoft.Win32;

using Norrano.WinRegistry;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
	/// <summary>
	/// Stores each profile as a string value holding XML under an HKLM subkey built by
	/// RegistryNorranoKeyPath. The value name is ProfileName.
	/// </summary>
	internal class FanSpeedDataRegistry : FanSpeedDataAccessBase
	{
		#region Variables
		/// <summary>
		/// GetCount and DeleteAll pass this same pair to RegistryNorranoKeyPath.Get, so they reach
		/// the subkey the instances use.
		/// </summary>
		private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
		private const string REG_SUBKEY_FOLDER = "FanCalibrateProfile";

		/// <summary>
		/// Created in InitObjects; every instance method and Exists return early when it is null.
		/// </summary>
		private RegistryKeyHandle m_registryKeyMgr = null;
		#endregion

		#region Constructor
		#region Public
		public FanSpeedDataRegistry()
			: this(string.Empty)
		{

		}

		/// <summary>
		/// An empty profile name makes Exists false and Read, Write and Delete no-ops until
		/// ProfileName is set.
		/// </summary>
		public FanSpeedDataRegistry(string targetProfileName)
			: base()
		{
			InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, targetProfileName);
		}
		#endregion
		#endregion

		#region Properties
		public override bool Exists
		{
			get { return CheckProfileExist(); }
		}

		#region Private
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
		#endregion
		#endregion

		#region Public Methods
		/// <summary>
		/// A missing value returns without touching the collection. An empty stored string returns
		/// after the collection has been cleared, leaving it empty.
		/// </summary>
		public override void Read(ref FanSpeedDataCollection pFanSpeedDatas)
		{
			string regContent = string.Empty;

			// Check profile available.
			if (!CheckProfileExist())
				return;

			if (m_registryKeyMgr == null)
				return;
			if (string.IsNullOrEmpty(this.Subkey))
				return;
			if (string.IsNullOrEmpty(this.ProfileName))
				return;

			if (pFanSpeedDatas.Count > 0)
				pFanSpeedDatas.Clear();

			try
			{
				m_registryKeyMgr.ReadStringValue(this.BaseKey, this.Subkey, this.ProfileName,
													out regContent);
				if (string.IsNullOrEmpty(regContent))
					return;

				XElement xmlElement = XElement.Parse(regContent);
				FanSpeedData profileData;

				foreach (XElement item in xmlElement.Elements())
				{
					profileData = item.FromXElement<FanSpeedData>();

					pFanSpeedDatas.Add(profileData);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// An empty collection is skipped rather than written, so an existing value is never
		/// replaced by an empty profile. Conversion or registry errors propagate.
		/// </summary>
		public override void Write(ref FanSpeedDataCollection pFanSpeedDatas)
		{
			if (m_registryKeyMgr == null)
				return;
			if (string.IsNullOrEmpty(this.Subkey))
				return;
			if (string.IsNullOrEmpty(this.ProfileName))
				return;

			if (pFanSpeedDatas.Count == 0)
				return;

			try
			{
				XElement xmlElement = new XElement("FanSpeedDatas");
				XElement elementItem;

				foreach (FanSpeedData item in pFanSpeedDatas)
				{
					elementItem = item.ToXElement<FanSpeedData>();
					xmlElement.Add(elementItem);
				}

				m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, this.ProfileName,
														xmlElement.ToString());
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Errors from deleting the value are swallowed, while errors from the existence checks
		/// before the try propagate.
		/// </summary>
		public override void Delete()
		{
			if (m_registryKeyMgr == null)
				return;
			if (string.IsNullOrEmpty(this.Subkey))
				return;
			if (string.IsNullOrEmpty(this.ProfileName))
				return;

			if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
				return;

			if (!m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, this.ProfileName))
				return;

			try
			{
				m_registryKeyMgr.DeleteValue(this.BaseKey, this.Subkey, this.ProfileName);
			}
			catch
			{

			}
		}

		/// <summary>
		/// Counts every value name under the profile subkey, not only names following the
		/// FanCalibrate pattern; any error gives 0.
		/// </summary>
		public static int GetCount()
		{
			int iCount = 0;

			try
			{
				string baseKey, rootFolder, subfolder;
				RegistryNorranoKeyPath.Get(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, true, 
												out baseKey, out rootFolder, out subfolder);

				RegistryKeyHandle registryKeyMgr = new RegistryKeyHandle();

				List<string> lstValueName = new List<string>();
				registryKeyMgr.GetValueNames(RegistryHive.LocalMachine, subfolder, ref lstValueName);

				iCount = lstValueName.Count();
			}
			catch
			{
				iCount = 0;
			}

			return iCount;
		}

		/// <summary>
		/// Removes the whole profile subkey with all its values. Unlike GetCount it has no catch,
		/// so registry errors reach the caller.
		/// </summary>
		public static void DeleteAll()
		{
			string baseKey, rootFolder, subfolder;

			RegistryNorranoKeyPath.Get(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, true,
										out baseKey, out rootFolder, out subfolder);

			if (string.IsNullOrEmpty(subfolder) || string.IsNullOrWhiteSpace(subfolder))
				return;

			RegistryKeyHandle mgr = new RegistryKeyHandle();

			if (mgr.IsSubkeyExist(RegistryHive.LocalMachine, subfolder))
				mgr.DeleteSubKey(RegistryHive.LocalMachine, subfolder);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Each of the three subkeys is created only when absent, in the order base key, root
		/// folder, profile subfolder. Only the innermost path is kept in Subkey, and every later
		/// instance call uses it.
		/// </summary>
		private void InitObjects(string productName, string folderName, string targetProfileName)
		{
			try
			{
				this.ProductName = productName;
				this.BaseKey = RegistryHive.LocalMachine;
				this.ProfileName = targetProfileName;

				string baseKey, rootFolder, subfolder;
				RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true,
												out baseKey, out rootFolder, out subfolder);

				this.Subkey = subfolder;

				if (m_registryKeyMgr == null)
					m_registryKeyMgr = new RegistryKeyHandle();

				if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, baseKey))
					m_registryKeyMgr.CreateSubKey(this.BaseKey, baseKey);

				if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, rootFolder))
					m_registryKeyMgr.CreateSubKey(this.BaseKey, rootFolder);

				if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, subfolder))
					m_registryKeyMgr.CreateSubKey(this.BaseKey, subfolder);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// True only when the key handle exists, Subkey and ProfileName are both set, the subkey
		/// exists, and it holds a value named ProfileName.
		/// </summary>
		private bool CheckProfileExist()
		{
			bool bExist = false;
			string targetName = string.Empty;

			if (m_registryKeyMgr == null)
				return bExist;
			if (string.IsNullOrEmpty(this.Subkey))
				return bExist;
			if (string.IsNullOrEmpty(this.ProfileName))
				return bExist;

			if (!m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
				return bExist;

			targetName = this.ProfileName;
			if (!m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, targetName))
				return bExist;

			bExist = true;

			return bExist;
		}
		#endregion
	}
}
