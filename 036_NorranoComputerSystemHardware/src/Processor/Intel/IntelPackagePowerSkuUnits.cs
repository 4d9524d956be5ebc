namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// Defines the available Intel Power Util units.
    /// </summary>
    public enum IntelPackagePowerSkuUnits
    {
        /// <summary>
        /// Represents a power time in seconds as denominator for 1.
        /// </summary>
        Time = 0,

        /// <summary>
        /// Represents a energy in Joules as denominator for 1.
        /// </summary>
        Energy = 1,

        /// <summary>
        /// Represents a power in Watts as denominator for 1.
        /// </summary>
        Power = 2
    }
}
