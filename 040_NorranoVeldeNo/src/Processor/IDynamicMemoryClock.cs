using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// Chip base  DRAM clock p[rovider interface.
    /// </summary>
    internal interface IDynamicMemoryClock
    {
        /// <summary>
        /// Get and Set read and write the memory clock through TuningConfigData and
        /// SaveTunningConfigData.
        /// </summary>
        bool IsSupported { get; }
        void Get(out TuningConfigData pMemoryClockConfig);
        void Set(SaveTunningConfigData newMemoryClockConfig);
    }
}
