namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    /// <summary>
    /// Remoting contract of the QuickBoost control (ipc://NorranoEngine/VeldeNo/QuickBoost): the
    /// engine's server object and the client module (043 QuickBoostControlModule) share the level
    /// API, the real-time overclock flag and the level event.
    /// </summary>
    public interface IQuickBoostControlWrapper : IQuickBoostControl, IQuickBoostControlEventHandler
    {
        bool RealTimeOverclock
        {
            get;
        }
    }
}
