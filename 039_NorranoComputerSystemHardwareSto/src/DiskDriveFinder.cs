/*
 * Reads disk drives and SCSI controllers from WMI and links drives to controllers whose names
 * contain "USB" or "UAS". Find builds DiskDriveInfo objects from Win32_DiskDrive. The private
 * FindUASPController overloads pick the matching controllers and resolve each one to the DeviceID
 * of its first device in the Win32_SCSIControllerDevice association. The public FindUASPController
 * and IsUASPController compare a drive's PNPDeviceID with those resolved IDs. WMI errors are
 * swallowed, so callers may get partial or empty results instead of an exception.
 */
using Norrano.ComputerSystemHardware.Storage.SCSIControllers;
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
namespace Norrano.ComputerSystemHardware.Storage
{
	public class DiskDriveFinder
	{
		private static DiskDriveFinder m_instance;


		/// <summary>
		/// Created on first access. The public constructor also permits separate instances, and no
		/// state is kept between calls.
		/// </summary>
		public static DiskDriveFinder Instance
		{
			get
			{
				if (m_instance == null) {
					m_instance = new DiskDriveFinder();
				}
				return m_instance;
			}
		}


		public DiskDriveFinder()
		{
		}


		/// <summary>
		/// A null list is ignored. Otherwise the list is cleared first, so its contents are
		/// replaced. If an exception occurs mid-enumeration, the drives added before it remain.
		/// </summary>
		public void Find(ref List<DiskDriveInfo> pDiskDriveInfos)
		{
			uint value;
			if (pDiskDriveInfos == null) {
				return;
			}

			if (pDiskDriveInfos.Count > 0) {
				pDiskDriveInfos.Clear();
			}

			try {
				using (var managementObjectSearcher = new ManagementObjectSearcher(@"root\CIMV2", @"SELECT * FROM Win32_DiskDrive")) {
					foreach (ManagementObject managementObject in managementObjectSearcher.Get()) {
						var diskDriveInfo = new DiskDriveInfo();
						diskDriveInfo.DeviceID = Convert.ToString(managementObject[@"DeviceID"]);
						diskDriveInfo.FirmwareRevision = Convert.ToString(managementObject[@"FirmwareRevision"]);
						// Convert.ToInt32 gives 0 for a missing Index. A conversion exception here
						// ends the whole enumeration through the outer catch.
						diskDriveInfo.Index = Convert.ToInt32(managementObject[@"Index"]);
						diskDriveInfo.Model = Convert.ToString(managementObject[@"Model"]);
						diskDriveInfo.Name = Convert.ToString(managementObject[@"Name"]);
						diskDriveInfo.InterfaceType.WmiInterfaceType = Convert.ToString(managementObject[@"InterfaceType"]);
						diskDriveInfo.PNPDeviceID.Id = Convert.ToString(managementObject[@"PNPDeviceID"]);
						// A missing or non-numeric SCSI value leaves that address field at
						// whatever DiskDriveInfo starts with.
						if (uint.TryParse(Convert.ToString(managementObject[@"SCSIBus"]), out value)) {
							diskDriveInfo.SCSIAddress.Bus = value;
						}
						if (uint.TryParse(Convert.ToString(managementObject[@"SCSIPort"]), out value)) {
							diskDriveInfo.SCSIAddress.Port = value;
						}
						if (uint.TryParse(Convert.ToString(managementObject[@"SCSITargetId"]), out value)) {
							diskDriveInfo.SCSIAddress.TargetId = value;
						}
						// Assigning the text also sets the derived MediaType enum on this drive.
						diskDriveInfo.MediaType.WmiMediaType = Convert.ToString(managementObject[@"MediaType"]);
						diskDriveInfo.SerialNumber = Convert.ToString(managementObject[@"SerialNumber"]);
						diskDriveInfo.Size = Convert.ToString(managementObject[@"Size"]);
						diskDriveInfo.Status = Convert.ToString(managementObject[@"Status"]);
						pDiskDriveInfos.Add(diskDriveInfo);
					}
				}
			}
			catch (Exception) {
			}
		}


		/// <summary>
		/// Runs both WMI queries. It returns with the list left empty if either finds nothing. Only
		/// drives whose PNPDeviceID equals a controller entry's PnPEntityDeviceID are copied.
		/// </summary>
		public void FindUASPController(ref List<USBDiskDriveInfo> pDiskDriveInfos)
		{
			List<DiskDriveInfo> allDiskDrives = null;
			var index = 0;
			List<SCSIControllerInfo> uaspControllers = null;
			if (pDiskDriveInfos == null) {
				return;
			}

			if (pDiskDriveInfos.Count > 0) {
				pDiskDriveInfos.Clear();
			}

			uaspControllers = new List<SCSIControllerInfo>();
			FindUASPController(ref uaspControllers);
			if (uaspControllers.Count == 0) {
				return;
			}

			allDiskDrives = new List<DiskDriveInfo>();
			Find(ref allDiskDrives);
			if (allDiskDrives.Count == 0) {
				return;
			}

			foreach (DiskDriveInfo item in allDiskDrives) {
				index = IndexOf(item.PNPDeviceID.Id, uaspControllers);
				if (index != -1) {
					var usbDiskDriveInfo = new USBDiskDriveInfo
					{
						DeviceID = item.DeviceID,
						Model = item.Model,
						Size = item.Size,
						FirmwareRevision = item.FirmwareRevision,
						Name = item.Name,
						Index = item.Index,
						SerialNumber = item.SerialNumber,
						Status = item.Status
					};
					// Nested objects are filled property by property, so assigning the WMI texts
					// recomputes the derived enums on the copy.
					usbDiskDriveInfo.SCSIAddress.Port = item.SCSIAddress.Port;
					usbDiskDriveInfo.SCSIAddress.TargetId = item.SCSIAddress.TargetId;
					usbDiskDriveInfo.SCSIAddress.Bus = item.SCSIAddress.Bus;
					usbDiskDriveInfo.MediaType.WmiMediaType = item.MediaType.WmiMediaType;
					usbDiskDriveInfo.InterfaceType.WmiInterfaceType = item.InterfaceType.WmiInterfaceType;
					usbDiskDriveInfo.PNPDeviceID.Id = item.PNPDeviceID.Id;
					// Records the matched controller entry's DeviceID as the drive's parent.
					usbDiskDriveInfo.ParentPNPDeviceID.Id = uaspControllers[index].DeviceID;
					pDiskDriveInfos.Add(usbDiskDriveInfo);
				}
			}
		}


		/// <summary>
		/// Returns false when the drive's DeviceID is empty or whitespace. The match itself uses
		/// PNPDeviceID, and every call runs a fresh WMI query.
		/// </summary>
		public bool IsUASPController(DiskDriveInfo targetDiskDriveInfo)
		{
			var result = false;
			string pnpdeviceID = string.Empty;
			List<string> uaspControllers = null;
			if (string.IsNullOrEmpty(targetDiskDriveInfo.DeviceID) || string.IsNullOrWhiteSpace(targetDiskDriveInfo.DeviceID)) {
				return result;
			}

			pnpdeviceID = targetDiskDriveInfo.PNPDeviceID.Id;
			uaspControllers = new List<string>();
			// The List<string> argument selects the private string overload.
			FindUASPController(ref uaspControllers);
			if (uaspControllers.Count == 0) {
				return result;
			}

			if (IndexOf(pnpdeviceID, uaspControllers) == -1) {
				return result;
			}

			result = true;
			return result;
		}


		/// <summary>
		/// Each controller whose name contains "USB" or "UAS" adds one entry, which is empty when
		/// no associated device was found. The name test is case-sensitive.
		/// </summary>
		private void FindUASPController(ref List<string> pUASPControllers)
		{
			var deviceId = string.Empty;
			var name = string.Empty;
			var destinationDeviceId = string.Empty;
			var isUsbController = false;
			if (pUASPControllers == null) {
				return;
			}

			if (pUASPControllers.Count > 0) {
				pUASPControllers.Clear();
			}

			try {
				using (var managementObjectSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_SCSIController")) {
					foreach (ManagementObject managementObject in managementObjectSearcher.Get()) {
						isUsbController = false;
						name = Convert.ToString(managementObject[@"Name"]);
						if (name.IndexOf("USB") >= 0 || name.IndexOf("UAS") >= 0) {
							isUsbController = true;
						}

						if (isUsbController) {
							deviceId = Convert.ToString(managementObject[@"DeviceID"]);
							FindUASPController(deviceId, out destinationDeviceId);
							pUASPControllers.Add(destinationDeviceId);
						}
					}
				}
			}
			catch (Exception) {
			}
		}


		/// <summary>
		/// Skips controllers with an empty name and those with no associated device. Each kept
		/// entry pairs the controller's DeviceID with the resolved device ID.
		/// </summary>
		private void FindUASPController(ref List<SCSIControllerInfo> pUASPControllers)
		{
			var deviceId = string.Empty;
			var name = string.Empty;
			var destinationSCSIControllerDeviceDeviceId = string.Empty;
			var isUsbController = false;
			if (pUASPControllers == null) {
				return;
			}

			if (pUASPControllers.Count > 0) {
				pUASPControllers.Clear();
			}

			try {
				using (var managementObjectSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_SCSIController")) {
					foreach (ManagementObject managementObject in managementObjectSearcher.Get()) {
						isUsbController = false;
						name = Convert.ToString(managementObject[@"Name"]);
						if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(name)) {
							if (name.IndexOf("USB") >= 0 || name.IndexOf("UAS") >= 0) {
								isUsbController = true;
							}
							if (isUsbController) {
								deviceId = Convert.ToString(managementObject[@"DeviceID"]);
								FindUASPController(deviceId, out destinationSCSIControllerDeviceDeviceId);
								if (!string.IsNullOrEmpty(destinationSCSIControllerDeviceDeviceId) && !string.IsNullOrEmpty(destinationSCSIControllerDeviceDeviceId)) {
									pUASPControllers.Add(new SCSIControllerInfo(deviceId, destinationSCSIControllerDeviceDeviceId));
								}
							}
						}
					}
				}
			}
			catch (Exception) {
			}
		}


		/// <summary>
		/// Returns empty on empty input, when there is no associated device, or on any error.
		/// </summary>
		private void FindUASPController(string sourceSCSIControllerDeviceId, out string destinationSCSIControllerDeviceDeviceId)
		{
			destinationSCSIControllerDeviceDeviceId = string.Empty;
			if (string.IsNullOrEmpty(sourceSCSIControllerDeviceId) || string.IsNullOrWhiteSpace(sourceSCSIControllerDeviceId)) {
				return;
			}

			try {
				// Doubles backslashes and escapes single quotes so the ID fits inside the quoted
				// WQL object path. For example, "A\B" becomes "A\\B".
				string escapedDeviceId = sourceSCSIControllerDeviceId.Replace("\\", "\\\\").Replace("'", "\\'");
				using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher($"ASSOCIATORS OF {{Win32_SCSIController.DeviceID='{escapedDeviceId}'}} WHERE AssocClass = Win32_SCSIControllerDevice")) {
					foreach (ManagementObject managementObject in managementObjectSearcher.Get()) {
						destinationSCSIControllerDeviceDeviceId = Convert.ToString(managementObject["DeviceID"]);
						// Only the first associated device is used.
						break;
					}
				}
			}
			catch (Exception) {
			}
		}


		/// <summary>
		/// The comparison is case-sensitive with invariant culture, and the loop does not stop at a
		/// match. With ["A","B","A"] and target "A" the result is 2, the last match, and -1 means
		/// no match.
		/// </summary>
		private int IndexOf(string targetPNPDeviceID, List<string> uaspControllers)
		{
			var result = -1;
			var count = 0;
			count = uaspControllers.Count;
			for (var i = 0; i < count; i++) {
				if (string.Compare(targetPNPDeviceID, uaspControllers[i], false, CultureInfo.InvariantCulture) == 0) {
					result = i;
				}
			}
			return result;
		}


		/// <summary>
		/// Same search, compared against each entry's PnPEntityDeviceID.
		/// </summary>
		private int IndexOf(string targetPNPDeviceID, List<SCSIControllerInfo> uaspControllers)
		{
			var result = -1;
			var count = 0;
			count = uaspControllers.Count;
			for (var i = 0; i < count; i++) {
				if (string.Compare(targetPNPDeviceID, uaspControllers[i].PnPEntityDeviceID, false, CultureInfo.InvariantCulture) == 0) {
					result = i;
				}
			}
			return result;
		}
	}
}
