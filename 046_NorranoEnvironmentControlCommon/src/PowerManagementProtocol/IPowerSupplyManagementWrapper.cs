namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    /// <summary>
    /// Remoting contract of the power supply management (ipc://…/EnvironmentControl/PowerSupplyManagement):
    /// the server object (048 PowerSupplyManagementWrapper) and the client module (044
    /// PowerSupplyManagementModule) share the PMBus API and the Changed event.
    /// </summary>
    public interface IPowerSupplyManagementWrapper : IPowerSupplyManagement, IPowerSupplyManagementEventHandler
    {
    }
}
