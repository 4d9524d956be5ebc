namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// Events of the fan switch control: it raises none; the client module (044
    /// FanSwitchControlModule) carries the interface beside the others.
    /// </summary>
    public interface IFanSwitchControlEventHandler
    {
    }

    /// <summary>
    /// Remoting contract of the fan switch control (ipc://…/EnvironmentControl/FanSwitchControl):
    /// the server object (048 FanSwitchControlWrapper) and the client module share the switch API.
    /// </summary>
    public interface IFanSwitchControlWrapper : IFanSwitchControl, IFanSwitchControlEventHandler
    {
    }
}
