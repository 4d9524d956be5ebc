/*
 * Unknown is 0xFF, so the default value 0 names no member.
 */
namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public enum USBCommandInterfaceTypes
    {
        Unknown                 = 0xFF,

        SCSI_NVME               = 3,
        SCSI_ATA_TRANSLATION    = 4,
    }
}
