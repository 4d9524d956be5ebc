/*
 * Holds one video controller's properties, named like those of the WMI Win32_VideoController
 * class, as plain settable values that nothing here fills.
 */
using System;
using System.Management;

namespace Norrano.GraphicsCard.Utilities
{
    public class WmiVideoControllerInfo
    {

        public String Name { get; set; }
        public String DeviceID { get; set; }
        /// <summary>
        /// UInt32 caps the reported memory size at 4 GiB minus one byte.
        /// </summary>
        public UInt32 AdapterRAM { get; set; }
        public String AdapterDACType { get; set; }
        public bool Monochrome { get; set; }
        public String InstalledDisplayDrivers { get; set; }
        public String DriverVersion { get; set; }
        public String VideoProcessor { get; set; }
        public UInt16 VideoArchitecture { get; set; }
        public UInt16 VideoMemoryType { get; set; }
        public String Status { get; set; }
    }
}
