/*
 * Enumerates interface kinds with fixed, non-sequential numeric codes.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
	public enum RealTekCommandInterfaceTypes
	{
		Unknown = 255,
		SATA_IDE = 254,
		PCIe_SCSI_NVME = 3,
		PCIe_NVME = 0x00,
	}
}
