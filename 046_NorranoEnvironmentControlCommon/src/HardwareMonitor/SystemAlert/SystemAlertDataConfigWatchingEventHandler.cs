/*
 * Defines the delegate and the event contract for profile Changed, Created and Deleted
 * notifications, which the proxy class implements.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    #region System

    using EventProxy;

    #endregion

    public interface ISystemAlertDataConfigStreamEventHandler
    {
        event SystemAlertEventHandler Changed;

        event SystemAlertEventHandler Created;

        event SystemAlertEventHandler Deleted;
    }

    public delegate void SystemAlertEventHandler(object sender, SystemAlertEventArgs e);
}
