/*
 * RealTekErrorNumber uses 0 for success and 0xF001 and 0xF002 for open and I/O failures.
 * RealtekResponseState distinguishes success, error and waiting.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    internal enum RealTekErrorNumber
    {
        Success               = 0x0,
        DeviceOpenFailed      = 0xF001, // 61441
        DeviceIoError         = 0xF002, // 61442
    }

    internal enum RealtekResponseState
    {
        RESPONSE_SUCCESS = 0x0,
        RESPONSE_ERROE = 0x1,
        RESPONSE_WAITING = 0x2
    }
}
