namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Remoting contract of the alert config stream: the engine's server object and the client
    /// module (009 SystemAlertDataConfigStreamModule, EnvironmentControl/SystemAlertDataConfigStream)
    /// share the stream API and its events.
    /// </summary>
    public interface ISystemAlertDataConfigStreamWrapper : ISystemAlertDataConfigStream, ISystemAlertDataConfigStreamEventHandler
    {
    }
}
