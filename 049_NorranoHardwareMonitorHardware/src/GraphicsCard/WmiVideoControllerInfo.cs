namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    /// <summary>
    /// Define a class for store the video controller info.
    /// </summary>
    public class WmiVideoControllerInfo
    {
        /// <summary>
        /// Get or set the property for the video device name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set the property for the device id.
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Get or set the property for the video adapter RAM.
        /// </summary>
        public uint AdapterRAM { get; set; }

        /// <summary>
        /// Get or set the property for the Adapter DAC type.
        /// </summary>
        public string AdapterDACType { get; set; }

        /// <summary>
        /// Get or set the property for checking whether the display works in monochrome mode.
        /// </summary>
        public bool Monochrome { get; set; }

        /// <summary>
        /// Get or set the property for the installed display drivers.
        /// </summary>
        public string InstalledDisplayDrivers { get; set; }

        /// <summary>
        /// Get or set the property for the driver version.
        /// </summary>
        public string DriverVersion { get; set; }

        /// <summary>
        /// Get or set the property for the video processor.
        /// </summary>
        public string VideoProcessor { get; set; }

        /// <summary>
        /// Get or set the property for the video architecture.
        /// </summary>
        public ushort VideoArchitecture { get; set; }

        /// <summary>
        /// Get or set the property for the memory type.
        /// </summary>
        public ushort VideoMemoryType { get; set; }

        /// <summary>
        /// Get or set the property for the video controller status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// The constructor.
        /// </summary>
        public WmiVideoControllerInfo()
        {
        }
    }
}
