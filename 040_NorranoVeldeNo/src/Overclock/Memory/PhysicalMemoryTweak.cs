namespace Norrano.VeldeNo.Overclock.Memory;

using System;
using System.Collections.Generic;
using System.Management;
using Norrano.VeldeNo.Common.Overclock.Memory;

/// <summary>
/// The physical memory tweak.
/// </summary>
internal abstract class PhysicalMemoryTweak
{
    /// <summary>
    /// Gets the timing table.
    /// </summary>
    /// <param name="timingType">Type of the timing.</param>
    /// <param name="pMemoryTimingConfigDatas">The p memory timing config datas.</param>
    public abstract void GetTimingTable(MemoryTimingTypes timingType, ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas);

    /// <summary>
    /// Sets the timing table.
    /// </summary>
    /// <param name = "timingType">Type of the timing.</param>
    /// <param name = "pMemoryTimingConfigDatas">The p memory timing config datas.</param>
    public abstract void SetTimingTable(MemoryTimingTypes timingType, ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas);

    /// <summary>
    /// Gets the channel address.
    /// </summary>
    public uint ChannelAddress
    {
        get;
        // Only subclasses set this.
        protected set;
    }

    /// <summary>
    /// Retrieves the total memory size.
    /// </summary>
    /// <param name="memoryCapacity">The memory capacity.</param>
    protected void RetrieveTotalMemorySize(out long memoryCapacity)
    {
        // Stays 0 when the query fails; any error is swallowed.
        memoryCapacity = 0;
        try
        {
            ManagementScope scope = new ManagementScope();
            ObjectQuery queryObj;
            ManagementObjectCollection queryCollection;
            ManagementObjectSearcher mgqSearch;
            long totalMemorysize = 0;
            long memorysize = 0;

            // Capacity is in bytes per module. Example: two 8 GiB modules sum to 17179869184.
            queryObj = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
            mgqSearch = new ManagementObjectSearcher(scope, queryObj);
            queryCollection = mgqSearch.Get();

            foreach (ManagementObject mgq in queryCollection)
            {
                // A module with a null Capacity converts to 0 and adds nothing.
                memorysize = Convert.ToInt64(mgq["Capacity"]);
                totalMemorysize += memorysize;
            }

            memoryCapacity = totalMemorysize;
        }
        catch
        {
            memoryCapacity = 0;
        }
    }
}
