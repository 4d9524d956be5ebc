namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    /// <summary>
    /// Remoting contract of the memory timing control (ipc://NorranoEngine/VeldeNo/MemoryTiming):
    /// the engine's server object and the client module (043 MemoryTimingControlModule) share the
    /// timing API and the Changed event.
    /// </summary>
    public interface IMemoryTimingControlWrapper : IMemoryTimingControl, IMemoryTimingControlEventHandler
    {
    }
}
