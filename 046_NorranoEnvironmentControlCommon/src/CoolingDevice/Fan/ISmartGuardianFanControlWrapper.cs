namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// Remoting contract of the smart-guardian fan control: the server object (048
    /// SmartGuardianFanControlWrapper) and the client module (044 SmartGuardianFanControlModule)
    /// share the smart-guardian API and the fan control events.
    /// </summary>
    public interface ISmartGuardianFanControlWrapper : ISmartGuardianFanControl, IFanControlEventHandler
    {
    }
}
