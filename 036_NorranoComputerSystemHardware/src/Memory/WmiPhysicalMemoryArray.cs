using System;
using System.Management;

namespace Norrano.ComputerSystemHardware.Memory
{
    /// <summary>
    /// The memory array of WMI Win32_PhysicalMemoryArray: how many memory device sockets it has.
    /// Used by MemorySPDAssistant.
    /// </summary>
    public class WmiPhysicalMemoryArrayInfo
    {
        public int MemoryDevices { get; set; }
    }

    /// <summary>
    /// Reads the first Win32_PhysicalMemoryArray instance; the result is null when WMI gives
    /// none, and the caller then assumes its default socket count.
    /// </summary>
    public static class WmiPhysicalMemoryArray
    {
        public static void Read(out WmiPhysicalMemoryArrayInfo pInfo)
        {
            pInfo = null;
            try
            {
                using (ManagementClass wmiMemoryArray = new ManagementClass("Win32_PhysicalMemoryArray"))
                {
                    foreach (ManagementObject memoryArray in wmiMemoryArray.GetInstances())
                    {
                        pInfo = new WmiPhysicalMemoryArrayInfo();
                        if (memoryArray["MemoryDevices"] != null)
                        {
                            pInfo.MemoryDevices = Convert.ToInt32(memoryArray["MemoryDevices"]);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                pInfo = null;
            }
        }
    }
}
