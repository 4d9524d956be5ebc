/*
 * Keeps the WMI interface type text and a StorageBusInterfaceTypes value that the setter derives
 * from it. Clone copies the text so the setter recomputes the enum.
 */
using System.Globalization;
namespace Norrano.ComputerSystemHardware.Storage
{
	public class DiskDriveInterfaceType
	{
		private string m_wmiInterfaceTypeText;


		private StorageBusInterfaceTypes m_eInterfaceType;


		public string WmiInterfaceType
		{
			get
			{
				return m_wmiInterfaceTypeText;
			}
			set
			{
				m_wmiInterfaceTypeText = value;
				// Only exact-case "SCSI", "IDE" and "USB" change the enum. Any other value,
				// including null, leaves the previous enum in place. A new object therefore stays
				// None, but changing "USB" to other text keeps USB.
				if (string.Compare(value, "SCSI", false, CultureInfo.InvariantCulture) == 0) {
					m_eInterfaceType = StorageBusInterfaceTypes.SCSI;
				}
				else if (string.Compare(value, "IDE", false, CultureInfo.InvariantCulture) == 0) {
					m_eInterfaceType = StorageBusInterfaceTypes.IDE;
				}
				else if (string.Compare(value, "USB", false, CultureInfo.InvariantCulture) == 0) {
					m_eInterfaceType = StorageBusInterfaceTypes.USB;
				}
			}
		}


		public StorageBusInterfaceTypes EnumInterfaceType
		{
			get
			{
				return m_eInterfaceType;
			}
			private set
			{
				m_eInterfaceType = value;
			}
		}


		public DiskDriveInterfaceType()
		{
			m_wmiInterfaceTypeText = string.Empty;
			EnumInterfaceType = StorageBusInterfaceTypes.None;
		}


		public virtual object Clone()
		{
			return new DiskDriveInterfaceType
			{
				WmiInterfaceType = WmiInterfaceType
			};
		}
	}
}
