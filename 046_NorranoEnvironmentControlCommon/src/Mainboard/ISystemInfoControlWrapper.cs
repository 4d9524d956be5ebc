namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Remoting contract of the system information (ipc://…/EnvironmentControl/SystemInfo): the
    /// server object (048 SystemInfoControlWrapper) and the client module (044
    /// SystemInfoControlModule) share the information API.
    /// </summary>
    public interface ISystemInfoControlWrapper : ISystemInfoControl
    {
    }
}
