/*
 * Base for platform memory managers. It holds a ChannelAddress that subclasses set, declares
 * abstract table read and write methods that take a caller-owned list by reference, and provides a
 * WMI helper that totals installed memory. The helper sums the Capacity property of every
 * Win32_PhysicalMemory instance and reports 0 if the query or a conversion fails.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Norrano.VeldeNo.Common.Overclock.Memory;

namespace Norrano.VeldeNo.Overclock.Memory
{
    internal abstract class PhysicalMemory
    {
        /// <summary>
        /// Only subclasses can set this. The AMD FM2 subclass assigns it in its constructor, and
        /// its table methods reject zero.
        /// </summary>
        public uint ChannelAddress { get; protected set; }

        public abstract void GetTimingTable(ref List<MemoryTimingConfigData>
            pMemoryTimingConfigDatas);

        public abstract void SetTimingTable(ref List<MemoryTimingConfigData>
            pMemoryTimingConfigDatas);

        /// <summary>
        /// Win32_PhysicalMemory reports Capacity in bytes, so two 8 GiB modules give 17179869184.
        /// </summary>
        protected void RetrieveTotalMemorySize(out long memoryCapacity)
        {
            memoryCapacity = 0L;

            #region WmiCodes

            try
            {
                ManagementScope managementScope = new ManagementScope();

                ObjectQuery objQuery = new ObjectQuery(
                    "SELECT Capacity FROM Win32_PhysicalMemory");

                ManagementObjectSearcher mngObjSearch =
                    new ManagementObjectSearcher(managementScope, objQuery);

                ManagementObjectCollection mngObjColl = mngObjSearch.Get();

                long totalCapacity = 0L;
                long curCapacity = 0L;

                foreach (ManagementObject managementObject in mngObjColl)
                {
                    // Convert.ToInt64 turns a null Capacity into 0, so a module without a value
                    // adds nothing to the total.
                    curCapacity = Convert.ToInt64(managementObject["Capacity"]);
                    totalCapacity = totalCapacity + curCapacity;
                }

                memoryCapacity = totalCapacity;
            }
            catch
            {
                // Any failure resets the result to 0 rather than reporting a partial sum, since
                // the total is only copied out after the loop ends.
                memoryCapacity = 0L;
            }

            #endregion
        }
    }
}
