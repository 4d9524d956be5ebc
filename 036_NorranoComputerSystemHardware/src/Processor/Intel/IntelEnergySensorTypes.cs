namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// Defines the available energy sensors types.
    /// </summary>
    public enum IntelEnergySensorTypes
    {
        /// <summary>
        /// Represents a energy sensor for a processor package.
        /// </summary>
        CpuPackage = 0,

        /// <summary>
        /// Represents a energy sensor for a processor memory.
        /// </summary>
        CpuDRAM = 1,

        /// <summary>
        /// Represents a energy sensor for a processor cores.
        /// </summary>
        CpuCores = 2,

        /// <summary>
        /// Represents a energy sensor for a processor graphics.
        /// </summary>
        CpuGraphics = 3
    }
}
