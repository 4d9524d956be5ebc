/*
 * Builds a list of Plug and Play devices, each paired with its signed-driver record, by querying
 * WMI in the root\CIMV2 namespace. Find first fetches Win32_PnPEntity objects filtered by class
 * GUID and keyword through RetrievePnPEntityInfoLike. It then runs one Win32_PnPSignedDriver query
 * per entity through RetrievePnPSignedDriverInfo and keeps only entities that have a driver. Each
 * retrieval method clears the list it is handed, fills it in place and swallows any exception, so
 * failures show up only as fewer or no results. The final list is ordered by PCI bus, device and
 * function when every driver carries a location.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Norrano.ComputerSystemHardware.PCI.WMI
{
	/// <summary>
	/// Holds no fields; each call works only from its arguments and fresh WMI queries, and Find is
	/// virtual so a subclass can replace the whole lookup.
	/// </summary>
	public class PnPDeviceFinder
	{
		//---------------------------------------------------------------------

		public virtual void Find(string classGuid, string captionKeyword, ref List<PnPDeviceSummary> destinationInfos)
		{
			// Declare Variables
			List<PnPEntityInfo> entityInfos = new List<PnPEntityInfo>();
			// driverInfos is reused across iterations; RetrievePnPSignedDriverInfo clears it on
			// every call, so it holds only the current entity's drivers.
			List<PnPSignedDriverInfo> driverInfos = new List<PnPSignedDriverInfo>();
			string messageString = string.Empty;

			List<PnPDeviceSummary> summaryInfos = null;

			// A null destination ends the call before any WMI query runs.
			if (destinationInfos == null)
			{
				return;
			}

			if (destinationInfos.Count > 0)
			{
				// The caller's list object is emptied here and stays empty on every early return
				// below, while a successful run replaces the reference with a new list, so the
				// original object ends up empty either way.
				destinationInfos.Clear();
			}

			RetrievePnPEntityInfoLike(classGuid, captionKeyword, ref entityInfos);

			// Entity query errors are swallowed, so an empty entityInfos means either no match or
			// a WMI failure; both end here with the destination empty.
			if (entityInfos.Count == 0)
			{
				return;
			}

			summaryInfos = new List<PnPDeviceSummary>();

			foreach (PnPEntityInfo entityInfo in entityInfos)
			{
				// If the entity's DeviceID is null or blank, the driver query is unfiltered and
				// returns every signed driver, so the entity gets paired with whichever driver
				// comes first.
				RetrievePnPSignedDriverInfo(entityInfo.DeviceID, ref driverInfos);
				// Entities with no driver record are dropped; when several drivers match, only the
				// first in WMI order is used.
				if (driverInfos.Count != 0)
				{
					PnPDeviceSummary newItem = new PnPDeviceSummary();
					// Clones are stored rather than the list items themselves, since driverInfos
					// is cleared and refilled on the next iteration.
					newItem.Entity = (PnPEntityInfo)entityInfo.Clone();
					newItem.SignedDriver = (PnPSignedDriverInfo)driverInfos[0].Clone();

					summaryInfos.Add(newItem);
				}
			}

			// Reached when no entity had a driver record; the destination stays empty.
			if (summaryInfos.Count == 0)
			{
				return;
			}

			// Sorting by bus location happens only when every summary has one.
			if (summaryInfos.All(t => t.SignedDriver.Location != null))
			{
				// Example: (bus, device, function) locations of (0,2,0), (0,1,1) and (0,1,0) come
				// out as (0,1,0), (0,1,1), (0,2,0); ties keep WMI order because OrderBy is stable.
				destinationInfos =
					summaryInfos
						.OrderBy(t => t.SignedDriver.Location.BusNumber)
						.ThenBy(t => t.SignedDriver.Location.DeviceNumber)
						.ThenBy(t => t.SignedDriver.Location.FunctionNumber)
						.ToList()
					;
			}
			else
			{
				// If any driver lacks a location, the summaries keep the order WMI returned them
				// in; ToList still hands the caller a new list object.
				destinationInfos = summaryInfos.ToList();
			}
		}

		//---------------------------------------------------------------------

		protected void RetrievePnPEntityInfoLike(string classGuid, string captionKeyword, ref List<PnPEntityInfo> destinationInfos)
		{
			// Fills destinationInfos with one PnPEntityInfo per matching Win32_PnPEntity object;
			// uintValue and boolValue are shared scratch outputs for every TryParse below.
			string queryString = string.Empty;
			uint uintValue = 0;
			string stringValue = string.Empty;
			bool boolValue = false;

			// useLike becomes true only when a class GUID is given, so the keyword filters below
			// apply only to class-scoped queries.
			bool useLike = false;

			if (destinationInfos == null)
			{
				return;
			}

			if (destinationInfos.Count > 0)
			{
				destinationInfos.Clear();
			}

			// A null, empty or whitespace-only GUID queries every PnP entity with no keyword
			// filtering at all.
			if (string.IsNullOrEmpty(classGuid) || string.IsNullOrWhiteSpace(classGuid))
			{
				queryString = "SELECT * FROM Win32_PnPEntity";
			}
			else
			{
				// Backslashes and apostrophes are escaped for the WQL string literal, so a GUID
				// text A\B'C is sent as A\\B\'C inside the quotes.
				queryString = string.Format("SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{0}'", classGuid.Replace("\\", "\\\\").Replace("'", "\\'"));
				useLike = true;
			}

			// The keyword goes into a LIKE on Description with % on both sides, so WMI returns
			// only entities whose Description contains it; a whitespace-only keyword adds no
			// clause.
			if (useLike && !string.IsNullOrWhiteSpace(captionKeyword))
			{
				queryString += string.Format(" AND Description like '%{0}%'", captionKeyword);
			}

			try
			{
				// Any exception from the search, the enumeration or a cast below lands in the
				// empty catch, and items added before it stay in the list.
				ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher("root\\CIMV2", queryString);

				foreach (ManagementObject mgmtObj in wmiSearcher.Get())
				{
					PnPEntityInfo newItem = new PnPEntityInfo();

					// Objects with no Caption are skipped entirely rather than added with empty
					// fields.
					if (mgmtObj["Caption"] != null)
					{
						if (useLike)
						{
							// Caption is copied only on keyword-filtered queries; otherwise it is
							// left unset on the item.
							newItem.Caption = mgmtObj["Caption"].ToString();

							// A second, client-side filter on Caption with a case-sensitive
							// IndexOf, so an entity must pass both this and the Description LIKE.
							// An empty keyword always passes because IndexOf of an empty string
							// returns 0, while a whitespace keyword must appear in Caption.
							if (captionKeyword != null && newItem.Caption.IndexOf(captionKeyword) == -1)
							{
								continue;
							}
						}

						if (mgmtObj["Availability"] != null)
						{
							// A value that does not parse as uint leaves the property unassigned;
							// every numeric and boolean property below follows the same pattern.
							if (uint.TryParse(mgmtObj["Availability"].ToString(), out uintValue))
							{
								newItem.Availability = uintValue;
							}
						}

						if (mgmtObj["ClassGuid"] != null)
						{
							newItem.ClassGuid = mgmtObj["ClassGuid"].ToString();
						}

						if (mgmtObj["CompatibleID"] != null)
						{
							// The direct cast expects a string array; any other runtime type
							// throws InvalidCastException, which ends the whole enumeration
							// through the catch.
							foreach (string _item in (string[])mgmtObj["CompatibleID"])
							{
								newItem.CompatibleID.Add(_item);
							}
						}

						if (mgmtObj["ConfigManagerErrorCode"] != null)
						{
							if (uint.TryParse(mgmtObj["ConfigManagerErrorCode"].ToString(), out uintValue))
							{
								newItem.ConfigManagerErrorCode = uintValue;
							}
						}

						if (mgmtObj["ConfigManagerUserConfig"] != null)
						{
							// WMI booleans convert to the text True or False, which bool.TryParse
							// accepts.
							if (bool.TryParse(mgmtObj["ConfigManagerUserConfig"].ToString(), out boolValue))
							{
								newItem.ConfigManagerUserConfig = boolValue;
							}
						}

						if (mgmtObj["CreationClassName"] != null)
						{
							newItem.CreationClassName = mgmtObj["CreationClassName"].ToString();
						}

						if (mgmtObj["Description"] != null)
						{
							newItem.Description = mgmtObj["Description"].ToString();
						}

						if (mgmtObj["DeviceID"] != null)
						{
							newItem.DeviceID = mgmtObj["DeviceID"].ToString();
						}

						if (mgmtObj["ErrorCleared"] != null)
						{
							if (bool.TryParse(mgmtObj["ErrorCleared"].ToString(), out boolValue))
							{
								newItem.ErrorCleared = boolValue;
							}
						}

						if (mgmtObj["ErrorDescription"] != null)
						{
							newItem.ErrorDescription = mgmtObj["ErrorDescription"].ToString();
						}

						if (mgmtObj["HardwareID"] != null)
						{
							foreach (string _item in (string[])mgmtObj["HardwareID"])
							{
								newItem.HardwareID.Add(_item);
							}
						}

						if (mgmtObj["InstallDate"] != null)
						{
							newItem.InstallDate = mgmtObj["InstallDate"].ToString();
						}

						if (mgmtObj["LastErrorCode"] != null)
						{
							if (uint.TryParse(mgmtObj["LastErrorCode"].ToString(), out uintValue))
							{
								newItem.LastErrorCode = uintValue;
							}
						}

						if (mgmtObj["Manufacturer"] != null)
						{
							newItem.Manufacturer = mgmtObj["Manufacturer"].ToString();
						}

						if (mgmtObj["Name"] != null)
						{
							newItem.Name = mgmtObj["Name"].ToString();
						}

						if (mgmtObj["PNPClass"] != null)
						{
							newItem.PNPClass = mgmtObj["PNPClass"].ToString();
						}

						if (mgmtObj["PNPDeviceID"] != null)
						{
							newItem.PNPDeviceID = mgmtObj["PNPDeviceID"].ToString();
						}

						if (mgmtObj["PowerManagementCapabilities"] != null)
						{
							// Capabilities arrive as a ushort array and are cast the same way as
							// the string arrays above.
							foreach (ushort _item in (ushort[])mgmtObj["PowerManagementCapabilities"])
							{
								newItem.PowerManagementCapabilities.Add(_item);
							}
						}

						if (mgmtObj["PowerManagementSupported"] != null)
						{
							if (bool.TryParse(mgmtObj["PowerManagementSupported"].ToString(), out boolValue))
							{
								newItem.PowerManagementSupported = boolValue;
							}
						}

						if (mgmtObj["Present"] != null)
						{
							if (bool.TryParse(mgmtObj["Present"].ToString(), out boolValue))
							{
								newItem.Present = boolValue;
							}
						}

						if (mgmtObj["Service"] != null)
						{
							newItem.Service = mgmtObj["Service"].ToString();
						}

						if (mgmtObj["Status"] != null)
						{
							newItem.Status = mgmtObj["Status"].ToString();
						}

						if (mgmtObj["StatusInfo"] != null)
						{
							if (uint.TryParse(mgmtObj["StatusInfo"].ToString(), out uintValue))
							{
								newItem.StatusInfo = uintValue;
							}
						}

						if (mgmtObj["SystemCreationClassName"] != null)
						{
							newItem.SystemCreationClassName = mgmtObj["SystemCreationClassName"].ToString();
						}

						if (mgmtObj["SystemName"] != null)
						{
							newItem.SystemName = mgmtObj["SystemName"].ToString();
						}

						// Reached only when Caption was present and, for filtered queries,
						// contained the keyword.
						destinationInfos.Add(newItem);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		//---------------------------------------------------------------------

		protected void RetrievePnPEntityInfo(string classGuid, string captionKeyword, ref List<PnPEntityInfo> destinationInfos)
		{
			// Same mapping as RetrievePnPEntityInfoLike, but no Description LIKE is added to the
			// query, so the keyword is checked only against Caption on the client.
			string queryString = string.Empty;
			uint uintValue = 0;
			string stringValue = string.Empty;
			bool boolValue = false;

			bool useLike = false;

			if (destinationInfos == null)
			{
				return;
			}

			if (destinationInfos.Count > 0)
			{
				destinationInfos.Clear();
			}

			if (string.IsNullOrEmpty(classGuid) || string.IsNullOrWhiteSpace(classGuid))
			{
				queryString = "SELECT * FROM Win32_PnPEntity";
			}
			else
			{
				queryString = string.Format("SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{0}'", classGuid.Replace("\\", "\\\\").Replace("'", "\\'"));
				// As above, giving a GUID turns on the Caption keyword check.
				useLike = true;
			}

			try
			{
				ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher("root\\CIMV2", queryString);

				foreach (ManagementObject mgmtObj in wmiSearcher.Get())
				{
					PnPEntityInfo newItem = new PnPEntityInfo();

					if (mgmtObj["Caption"] != null)
					{
						if (useLike)
						{
							newItem.Caption = mgmtObj["Caption"].ToString();

							// There is no null check on the keyword here: with a GUID and a null
							// keyword, IndexOf throws ArgumentNullException, the catch absorbs it,
							// and the list comes back empty.
							if (newItem.Caption.IndexOf(captionKeyword) == -1)
							{
								continue;
							}
						}

						if (mgmtObj["Availability"] != null)
						{
							if (uint.TryParse(mgmtObj["Availability"].ToString(), out uintValue))
							{
								newItem.Availability = uintValue;
							}
						}

						if (mgmtObj["ClassGuid"] != null)
						{
							newItem.ClassGuid = mgmtObj["ClassGuid"].ToString();
						}

						if (mgmtObj["CompatibleID"] != null)
						{
							foreach (string _item in (string[])mgmtObj["CompatibleID"])
							{
								newItem.CompatibleID.Add(_item);
							}
						}

						if (mgmtObj["ConfigManagerErrorCode"] != null)
						{
							if (uint.TryParse(mgmtObj["ConfigManagerErrorCode"].ToString(), out uintValue))
							{
								newItem.ConfigManagerErrorCode = uintValue;
							}
						}

						if (mgmtObj["ConfigManagerUserConfig"] != null)
						{
							if (bool.TryParse(mgmtObj["ConfigManagerUserConfig"].ToString(), out boolValue))
							{
								newItem.ConfigManagerUserConfig = boolValue;
							}
						}

						if (mgmtObj["CreationClassName"] != null)
						{
							newItem.CreationClassName = mgmtObj["CreationClassName"].ToString();
						}

						if (mgmtObj["Description"] != null)
						{
							newItem.Description = mgmtObj["Description"].ToString();
						}

						if (mgmtObj["DeviceID"] != null)
						{
							newItem.DeviceID = mgmtObj["DeviceID"].ToString();
						}

						if (mgmtObj["ErrorCleared"] != null)
						{
							if (bool.TryParse(mgmtObj["ErrorCleared"].ToString(), out boolValue))
							{
								newItem.ErrorCleared = boolValue;
							}
						}

						if (mgmtObj["ErrorDescription"] != null)
						{
							newItem.ErrorDescription = mgmtObj["ErrorDescription"].ToString();
						}

						if (mgmtObj["HardwareID"] != null)
						{
							foreach (string _item in (string[])mgmtObj["HardwareID"])
							{
								newItem.HardwareID.Add(_item);
							}
						}

						if (mgmtObj["InstallDate"] != null)
						{
							newItem.InstallDate = mgmtObj["InstallDate"].ToString();
						}

						if (mgmtObj["LastErrorCode"] != null)
						{
							if (uint.TryParse(mgmtObj["LastErrorCode"].ToString(), out uintValue))
							{
								newItem.LastErrorCode = uintValue;
							}
						}

						if (mgmtObj["Manufacturer"] != null)
						{
							newItem.Manufacturer = mgmtObj["Manufacturer"].ToString();
						}

						if (mgmtObj["Name"] != null)
						{
							newItem.Name = mgmtObj["Name"].ToString();
						}

						if (mgmtObj["PNPClass"] != null)
						{
							newItem.PNPClass = mgmtObj["PNPClass"].ToString();
						}

						if (mgmtObj["PNPDeviceID"] != null)
						{
							newItem.PNPDeviceID = mgmtObj["PNPDeviceID"].ToString();
						}

						if (mgmtObj["PowerManagementCapabilities"] != null)
						{
							foreach (ushort _item in (ushort[])mgmtObj["PowerManagementCapabilities"])
							{
								newItem.PowerManagementCapabilities.Add(_item);
							}
						}

						if (mgmtObj["PowerManagementSupported"] != null)
						{
							if (bool.TryParse(mgmtObj["PowerManagementSupported"].ToString(), out boolValue))
							{
								newItem.PowerManagementSupported = boolValue;
							}
						}

						if (mgmtObj["Present"] != null)
						{
							if (bool.TryParse(mgmtObj["Present"].ToString(), out boolValue))
							{
								newItem.Present = boolValue;
							}
						}

						if (mgmtObj["Service"] != null)
						{
							newItem.Service = mgmtObj["Service"].ToString();
						}

						if (mgmtObj["Status"] != null)
						{
							newItem.Status = mgmtObj["Status"].ToString();
						}

						if (mgmtObj["StatusInfo"] != null)
						{
							if (uint.TryParse(mgmtObj["StatusInfo"].ToString(), out uintValue))
							{
								newItem.StatusInfo = uintValue;
							}
						}

						if (mgmtObj["SystemCreationClassName"] != null)
						{
							newItem.SystemCreationClassName = mgmtObj["SystemCreationClassName"].ToString();
						}

						if (mgmtObj["SystemName"] != null)
						{
							newItem.SystemName = mgmtObj["SystemName"].ToString();
						}

						// Each object with a Caption that passes the keyword check becomes one
						// entry, in WMI enumeration order.
						destinationInfos.Add(newItem);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		//---------------------------------------------------------------------

		protected void RetrievePnPSignedDriverInfo(string deviceID, ref List<PnPSignedDriverInfo> destinationInfos)
		{
			// Fills destinationInfos with Win32_PnPSignedDriver records for one device ID, or for
			// every signed driver when the ID is null or blank; stringValue and boolValue are
			// scratch variables reused across properties.
			string queryString = string.Empty;
			string stringValue = string.Empty;
			bool boolValue = false;
			string fixString = string.Empty;

			if (destinationInfos == null)
			{
				return;
			}

			if (destinationInfos.Count > 0)
			{
				destinationInfos.Clear();
			}

			if (string.IsNullOrEmpty(deviceID) || string.IsNullOrWhiteSpace(deviceID))
			{
				queryString = "SELECT * FROM Win32_PnPSignedDriver";
			}
			else
			{
				// The ID is escaped in the same way as the class GUID, so a device ID X\Y is sent
				// as X\\Y and WQL reads it literally.
				fixString = deviceID.Replace("\\", "\\\\").Replace("'", "\\'");
				queryString = string.Format("SELECT * FROM Win32_PnPSignedDriver WHERE DeviceID = '{0}'", fixString);
			}

			try
			{
				ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher("root\\CIMV2", queryString);

				// Each driver object goes through the same check-for-null-then-copy pattern as the
				// entity mapping, under the same catch.
				foreach (ManagementObject mgmtObj in wmiSearcher.Get())
				{
					PnPSignedDriverInfo newItem = new PnPSignedDriverInfo();

					// Records without DeviceName are skipped; every other property is optional.
					if (mgmtObj["DeviceName"] != null)
					{
						newItem.DeviceName = mgmtObj["DeviceName"].ToString();

						if (mgmtObj["ClassGuid"] != null)
						{
							newItem.ClassGuid = mgmtObj["ClassGuid"].ToString();
						}

						if (mgmtObj["CompatID"] != null)
						{
							newItem.CompatID = mgmtObj["CompatID"].ToString();
						}

						if (mgmtObj["Description"] != null)
						{
							newItem.Description = mgmtObj["Description"].ToString();
						}

						if (mgmtObj["DeviceClass"] != null)
						{
							newItem.DeviceClass = mgmtObj["DeviceClass"].ToString();
						}

						if (mgmtObj["DeviceID"] != null)
						{
							newItem.DeviceID = mgmtObj["DeviceID"].ToString();
						}

						if (mgmtObj["DriverProviderName"] != null)
						{
							newItem.DriverProviderName = mgmtObj["DriverProviderName"].ToString();
						}

						if (mgmtObj["DriverVersion"] != null)
						{
							newItem.DriverVersion = mgmtObj["DriverVersion"].ToString();
						}

						if (mgmtObj["FriendlyName"] != null)
						{
							newItem.FriendlyName = mgmtObj["FriendlyName"].ToString();
						}

						if (mgmtObj["HardWareID"] != null)
						{
							newItem.HardWareID = mgmtObj["HardWareID"].ToString();
						}

						if (mgmtObj["InfName"] != null)
						{
							newItem.InfName = mgmtObj["InfName"].ToString();
						}

						if (mgmtObj["InstallDate"] != null)
						{
							newItem.InstallDate = mgmtObj["InstallDate"].ToString();
						}

						if (mgmtObj["IsSigned"] != null)
						{
							stringValue = mgmtObj["IsSigned"].ToString();
							// IsSigned and Started reuse stringValue and are set only when the
							// text parses as a boolean.
							if (bool.TryParse(stringValue, out boolValue))
							{
								newItem.IsSigned = boolValue;
							}
						}

						if (mgmtObj["Location"] != null)
						{
							stringValue = mgmtObj["Location"].ToString();
							// The raw Location text is passed to PCIAddressString, whose bus,
							// device and function numbers Find uses for sorting.
							newItem.Location = new PCIAddressString(stringValue);
						}

						if (mgmtObj["Manufacturer"] != null)
						{
							newItem.Manufacturer = mgmtObj["Manufacturer"].ToString();
						}

						if (mgmtObj["Name"] != null)
						{
							newItem.Name = mgmtObj["Name"].ToString();
						}

						if (mgmtObj["PDO"] != null)
						{
							newItem.PDO = mgmtObj["PDO"].ToString();
						}

						if (mgmtObj["Signer"] != null)
						{
							newItem.Signer = mgmtObj["Signer"].ToString();
						}

						if (mgmtObj["Started"] != null)
						{
							stringValue = mgmtObj["Started"].ToString();
							if (bool.TryParse(stringValue, out boolValue))
							{
								newItem.Started = boolValue;
							}
						}

						if (mgmtObj["StartMode"] != null)
						{
							newItem.StartMode = mgmtObj["StartMode"].ToString();
						}

						if (mgmtObj["Status"] != null)
						{
							newItem.Status = mgmtObj["Status"].ToString();
						}

						if (mgmtObj["SystemCreationClassName"] != null)
						{
							newItem.SystemCreationClassName = mgmtObj["SystemCreationClassName"].ToString();
						}

						if (mgmtObj["SystemName"] != null)
						{
							newItem.SystemName = mgmtObj["SystemName"].ToString();
						}

						// Entries keep WMI order, and Find reads only the first one.
						destinationInfos.Add(newItem);
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		//---------------------------------------------------------------------
	}
}
