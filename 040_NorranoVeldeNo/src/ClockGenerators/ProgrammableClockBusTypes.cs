using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// Programmable Clock Bus Types.
    /// </summary>
    public enum ProgrammableClockBusTypes
    {
        /// <summary>
        /// Zero means the bus type is not known.
        /// </summary>
        Unknown = 0,
        SMBus = 1,
        I2C = 2,
    }
}
