using System;
using System.Management;

namespace Norrano.ComputerSystemHardware.Memory
{
    /// <summary>
    /// The installed memory type from WMI Win32_PhysicalMemory (SMBIOSMemoryType of the first
    /// module), read once per instance. Used by ExtremeMemoryProfileWrapper and
    /// 040's IntelDynamicMemoryClock. When WMI gives nothing, MemoryType stays 0, which no memory
    /// generation maps to.
    /// </summary>
    public class WmiPhysicalMemory
    {
        private static WmiPhysicalMemory m_instance;

        public WmiPhysicalMemory()
        {
            try
            {
                using (ManagementClass wmiMemory = new ManagementClass("Win32_PhysicalMemory"))
                {
                    foreach (ManagementObject module in wmiMemory.GetInstances())
                    {
                        if (module["SMBIOSMemoryType"] != null)
                        {
                            this.MemoryType = (SMBIOSMemoryTypes)Convert.ToInt32(module["SMBIOSMemoryType"]);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // No WMI: the memory type stays unknown.
            }
        }

        public static WmiPhysicalMemory Instance
        {
            get { return m_instance ?? (m_instance = new WmiPhysicalMemory()); }
        }

        public SMBIOSMemoryTypes MemoryType { get; private set; }
    }
}
