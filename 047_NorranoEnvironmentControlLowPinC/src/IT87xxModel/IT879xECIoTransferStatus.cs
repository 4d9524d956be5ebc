/*
 * Result codes for an EC I/O transfer: 0 is success, the rest are failure kinds.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel {
    public enum IT879xECIoTransferStatus {
        Success = 0,
        UnknownError = 1,
        ArgumentError = 2,
        DeviceNotExist = 3,
        DeviceError = 4,
        BusBusyTimeout = 5
    }

}
