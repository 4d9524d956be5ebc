namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    /// <summary>
    /// Remoting contract of the power protection control (ipc://NorranoEngine/VeldeNo/PowerProtection):
    /// the engine's server object and the client module (043 PowerProtectionControlModule) share the
    /// protection API, Refresh and the Changed event.
    /// </summary>
    public interface IPowerProtectionControlWrapper : IPowerProtectionControl, IPowerProtectionControlEventHandler
    {
        /// <summary>
        /// Reads the settings again.
        /// </summary>
        void Refresh();
    }
}
