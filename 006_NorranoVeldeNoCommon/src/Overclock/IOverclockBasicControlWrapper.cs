namespace Norrano.VeldeNo.Common.Overclock
{
    /// <summary>
    /// Remoting contract of the basic overclock control (ipc://NorranoEngine/VeldeNo/OverclockBasic):
    /// the engine's server object and the client module (043 OverclockBasicControlModule) share the
    /// ratio/clock/voltage API, the power limit, Refresh and the Changed event.
    /// </summary>
    public interface IOverclockBasicControlWrapper : IOverclockBasicControl, IOverclockBasicControlEventHandler
    {
        /// <summary>
        /// Reads the processor's settings again.
        /// </summary>
        void Refresh();

        void GetProcessorPowerLimit(out TuningConfigData pPowerLimitConfigData);

        void SetProcessorPowerLimit(SaveTunningConfigData powerLimitConfigData);
    }
}
