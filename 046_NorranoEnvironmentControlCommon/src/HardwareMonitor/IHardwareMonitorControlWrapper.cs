namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    /// <summary>
    /// Remoting contract of the hardware monitor (ipc://…/EnvironmentControl/HardwareMonitor): the
    /// server object (048 HardwareMonitorControlWrapper) and the client module (044
    /// HardwareMonitorControlModule) share the monitor API.
    /// </summary>
    public interface IHardwareMonitorControlWrapper : IHardwareMonitorControl
    {
    }
}
