using Norrano.ComputerSystemHardware.Memory;

namespace Norrano.HardwareMonitor.Hardware.Memory
{
    /// <summary>
    /// Define a class to detect the exist status of memory module thermistor.
    /// </summary>
    public class WmiMemoryThermistorInspection
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public WmiMemoryThermistorInspection()
        {
            // Set the default value.
            Exist = false;

            // Convert the memory device type.
            MemoryDeviceTypes mdtMemoryDeviceType = MemoryDeviceConverter.To(WmiPhysicalMemory.Instance.MemoryType);

            // Arbitrate the thermistor on memory module.
            if (mdtMemoryDeviceType == MemoryDeviceTypes.DDR4)
            {
                // Ddr.
                Exist = true;
            }
        }

        /// <summary>
        /// Get the property for the exist status of memory module thermistor.
        /// </summary>
        public bool Exist
        {
            // Set only by the constructor, so the value reflects the memory type at construction
            // time.
            get;
            // True only when the installed memory type converts to DDR4. Every other type reports
            // false.
            private set;
        }
    }
}
