/*
 * Status codes for an SMBus transfer, from Ready at 0 up to error codes above 65535.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus
{
    public enum SMBusStatus
    {
        Ready = 0,
        HostBusy = 1,
        InterruptNotFinish = 2,
        DeviceError = 4,
        BusError = 8,
        Failed = 16,
        SMBAlertSTS = 32,
        InUse = 64,

        /// <summary>
        /// From here the codes count up one at a time, so unlike the values above they are not
        /// single separate bits.
        /// </summary>
        BaseAddressError = 65536,
        NotSupported = 65537,
        InvalidArgumentError = 65538,
        NullArgumentError = 65539,
        YccApiError = 65540,
    }
}
