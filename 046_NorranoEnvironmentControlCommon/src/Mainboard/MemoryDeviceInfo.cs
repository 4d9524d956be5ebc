using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using Norrano.EnvironmentControl.Common.Mainboard.SMBIOS;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// One installed memory module as WMI Win32_PhysicalMemory describes it. Its callers are
    /// in 045 (its WmiPhysicalMemory builds one per instance and takes the memory type of
    /// the first; SystemInfoControl turns the list into the MemoryInfo entries it reports).
    /// </summary>
    public class MemoryDeviceInfo
    {
        public MemoryDeviceInfo(ManagementObject wmiPhysicalMemory)
        {
            this.DeviceLocator = ToText(wmiPhysicalMemory["DeviceLocator"]);
            this.Capacity = Convert.ToUInt64(wmiPhysicalMemory["Capacity"]);
            this.Speed = Convert.ToUInt32(wmiPhysicalMemory["Speed"]);
            this.Manufacturer = ToText(wmiPhysicalMemory["Manufacturer"]);
            this.PartNumber = ToText(wmiPhysicalMemory["PartNumber"]);
            this.SerialNumber = ToText(wmiPhysicalMemory["SerialNumber"]);
            this.SMBIOSMemoryType = (SMBIOSMemoryTypes)Convert.ToInt32(wmiPhysicalMemory["SMBIOSMemoryType"]);
        }

        public string DeviceLocator { get; set; }

        /// <summary>Bytes.</summary>
        public UInt64 Capacity { get; set; }

        /// <summary>MHz.</summary>
        public UInt32 Speed { get; set; }

        public string Manufacturer { get; set; }

        public string PartNumber { get; set; }

        public string SerialNumber { get; set; }

        public SMBIOSMemoryTypes SMBIOSMemoryType { get; set; }

        /// <summary>
        /// One MemoryInfo per module, in the list's order (capacity in GB, speed in MHz); the
        /// destination is emptied first. A null source or destination is ignored.
        /// </summary>
        public static void To(List<MemoryDeviceInfo> sourceDatas, ref MemoryInfoCollection pMemoryInfos)
        {
            if (sourceDatas == null || pMemoryInfos == null)
            {
                return;
            }

            if (pMemoryInfos.Count > 0)
            {
                pMemoryInfos.Clear();
            }

            foreach (MemoryDeviceInfo device in sourceDatas)
            {
                pMemoryInfos.Add(new MemoryInfo()
                {
                    Title = device.DeviceLocator,
                    Capacity = string.Format(CultureInfo.InvariantCulture, "{0} GB", device.Capacity / (1024UL * 1024UL * 1024UL)),
                    Date = string.Empty,
                    Manufacture = device.Manufacturer,
                    MaxFrequency = string.Format(CultureInfo.InvariantCulture, "{0} MHz", device.Speed),
                    Type = device.SMBIOSMemoryType.ToString(),
                    PartNumber = device.PartNumber,
                    SerialNumber = device.SerialNumber
                });
            }
        }

        private static string ToText(object value)
        {
            return (value == null) ? string.Empty : value.ToString().Trim();
        }
    }
}
