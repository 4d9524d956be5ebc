/*
 * Status codes for SMBus operations: single-bit values from 1 to 64, plus error codes from 65536
 * up.
 */
using Microsoft.Win32.SafeHandles;
using Norrano.Hardware.API;
using Norrano.ComputerSystemHardware.BIOS.Commands.Cmd119;
using Norrano.ComputerSystemManagement.Logs;

namespace Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus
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
        /// 65537 to 65540 share low bits with HostBusy, InterruptNotFinish and DeviceError, so
        /// compare whole values rather than masking bits.
        /// </summary>
        YccApiError = 65540,
        InvalidArgumentError = 65538,
        NullArgumentError = 65539,
        NotSupported = 65537,
        BaseAddressError = 65536
    }
}
