using Norrano.ComputerSystemHardware.Processor.Amd;

namespace Norrano.HardwareMonitor.Hardware.Processor
{
    /// <summary>
    /// Get or set the hardware monitor for the AMD CPU.
    /// </summary>
    public static class AmdCPUHardwareMonitor
    {
        /// <summary>
        /// Get the AMD CPU package temperature.
        /// </summary>
        /// <param name="pPackageTemperature">
        /// A reference variable for buffering the critical data.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        public static void GetPackageTemperature(out float pPackageTemperature)
        {
            // Reset the critical data.
            pPackageTemperature = 0.0f;

            // Perform a low-level activity to retrieve the package temperature.
            new AmdCPU().GetPackageTemperature(ref pPackageTemperature);
        }
    }
}
