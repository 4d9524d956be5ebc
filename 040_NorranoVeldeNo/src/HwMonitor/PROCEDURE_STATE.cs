namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// Where HardwareMonitorNetClient's exchange with the monitor server stands: connected, command
    /// sent, data received, data checked, or disconnected.
    /// </summary>
    public enum PROCEDURE_STATE
    {
        Disscount,
        Connect,
        SendCommand,
        DataReceived,
        DataValidation,
    }
}
