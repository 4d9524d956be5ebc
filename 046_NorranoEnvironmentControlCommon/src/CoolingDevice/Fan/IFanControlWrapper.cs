namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// Remoting contract of the fan control: the server object (048 FanControlWrapper) and the
    /// client module (044 FanControlModule) share the fan control API and its events.
    /// </summary>
    public interface IFanControlWrapper : IFanControl, IFanControlEventHandler
    {
    }
}
