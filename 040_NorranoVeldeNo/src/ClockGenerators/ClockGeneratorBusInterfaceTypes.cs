namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// Clock Generator Bus Interface Types.
    /// </summary>
    internal enum ClockGeneratorBusInterfaceTypes
    {
        /// <summary>
        /// Zero means the bus type is not known.
        /// </summary>
        Unknown = 0,
        SMBus = 1,
        I2C = 2,
    }
}
