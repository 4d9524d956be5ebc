using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.PCI.WMI
{
	/// <summary>
	/// The Win32_PnPEntity properties PnPDeviceFinder reads, one object per device. PnPDeviceFinder
	/// fills it, and PnPDeviceSummary clones it.
	/// </summary>
	public class PnPEntityInfo
	{
		public PnPEntityInfo()
		{
			CompatibleID = new List<string>();
			HardwareID = new List<string>();
			PowerManagementCapabilities = new List<uint>();
		}

		public uint Availability { get; set; }
		public string Caption { get; set; }
		public string ClassGuid { get; set; }
		public List<string> CompatibleID { get; set; }
		public uint ConfigManagerErrorCode { get; set; }
		public bool ConfigManagerUserConfig { get; set; }
		public string CreationClassName { get; set; }
		public string Description { get; set; }
		public string DeviceID { get; set; }
		public bool ErrorCleared { get; set; }
		public string ErrorDescription { get; set; }
		public List<string> HardwareID { get; set; }
		public string InstallDate { get; set; }
		public uint LastErrorCode { get; set; }
		public string Manufacturer { get; set; }
		public string Name { get; set; }
		public string PNPClass { get; set; }
		public string PNPDeviceID { get; set; }
		public List<uint> PowerManagementCapabilities { get; set; }
		public bool PowerManagementSupported { get; set; }
		public bool Present { get; set; }
		public string Service { get; set; }
		public string Status { get; set; }
		public uint StatusInfo { get; set; }
		public string SystemCreationClassName { get; set; }
		public string SystemName { get; set; }

		/// <summary>
		/// A copy whose lists are new lists, so the clone and the original change apart.
		/// </summary>
		public virtual object Clone()
		{
			PnPEntityInfo cloned = (PnPEntityInfo)this.MemberwiseClone();
			cloned.CompatibleID = new List<string>(this.CompatibleID);
			cloned.HardwareID = new List<string>(this.HardwareID);
			cloned.PowerManagementCapabilities = new List<uint>(this.PowerManagementCapabilities);
			return cloned;
		}
	}
}
