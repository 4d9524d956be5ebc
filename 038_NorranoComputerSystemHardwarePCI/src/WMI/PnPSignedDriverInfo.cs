namespace Norrano.ComputerSystemHardware.PCI.WMI
{
	/// <summary>
	/// The Win32_PnPSignedDriver properties PnPDeviceFinder reads for one device. PnPDeviceFinder
	/// fills it, and its users sort on Location and clone it.
	/// </summary>
	public class PnPSignedDriverInfo
	{
		public string ClassGuid { get; set; }
		public string CompatID { get; set; }
		public string Description { get; set; }
		public string DeviceClass { get; set; }
		public string DeviceID { get; set; }
		public string DeviceName { get; set; }
		public string DriverProviderName { get; set; }
		public string DriverVersion { get; set; }
		public string FriendlyName { get; set; }
		public string HardWareID { get; set; }
		public string InfName { get; set; }
		public string InstallDate { get; set; }
		public bool IsSigned { get; set; }
		public PCIAddressString Location { get; set; }
		public string Manufacturer { get; set; }
		public string Name { get; set; }
		public string PDO { get; set; }
		public string Signer { get; set; }
		public bool Started { get; set; }
		public string StartMode { get; set; }
		public string Status { get; set; }
		public string SystemCreationClassName { get; set; }
		public string SystemName { get; set; }

		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
