/*
 * Gathers motherboard, processor, memory and hardware-sensor readings by wrapping a
 * SystemInfoControlModule and a HardwareMonitorControlModule, both created in the constructor and
 * released by Dispose. A shared instance is built on the first read of Instance. Each query checks
 * IsSupported first. It then either fills a new object through the module, or clears the caller's
 * list and refills it with the Clone() results of the module's entries. The memory summary comes
 * from a WMI query over Win32_PhysicalMemory rather than from the modules: it sums the modules'
 * capacities and maps the first module's SMBIOS type code to a name.
 */
using System;
using System.Management;
using Norrano.Engine.EnvironmentControl.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Collections.Generic;

namespace Norrano.IC.Engine.EnvironmentControl.Mainboard
{
    public class SystemInfoManagement : IDisposable
    {
        #region -   Data   -
        /// <summary>
        /// Backing field for Instance; stays null until that property is first read.
        /// </summary>
        private static SystemInfoManagement m_instance;
        /// <summary>
        /// Source for motherboard, processor and per-module memory data; IsSupported depends only
        /// on this field being non-null.
        /// </summary>
        private SystemInfoControlModule m_systemInfoManager;
        /// <summary>
        /// Sensor source read by GetHardwareMonitor; the constructor moves it to the shared-memory
        /// source.
        /// </summary>
        private HardwareMonitorControlModule m_hardwareMonitor;
        #endregion

        #region - Constructor and Destructor -
        public SystemInfoManagement()
        {
            m_systemInfoManager = null;
            this.IsDisposed = false;

            m_systemInfoManager = new SystemInfoControlModule();
            m_hardwareMonitor = new HardwareMonitorControlModule();
            // Initialize runs only when the monitor is not already on the ShareMemory source, so a
            // module that starts there is left as it is.
            if (m_hardwareMonitor.SourceType != HardwareMonitorSourceTypes.ShareMemory)
            {
                m_hardwareMonitor.Initialize(HardwareMonitorSourceTypes.ShareMemory);
            }
        }
        #endregion

        #region - Method -
        /// <summary>
        /// Instance
        /// </summary>
        public static SystemInfoManagement Instance
        {
            get
            {
                // Creates the instance on the first read and returns that same object afterwards;
                // the public constructor still allows separate instances.
                return m_instance ?? (m_instance = new SystemInfoManagement());
            }
        }

        /// <summary>
        /// True whenever the system-info module exists; the hardware monitor is not part of this
        /// check.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bSupport = false;
                if (m_systemInfoManager == null)
                {
                    return bSupport;
                }
                bSupport = true;
                return bSupport;
            }
        }
        #endregion

        #region - Behavior -
        /// <summary>
        /// The out value is set to null first, so an unsupported state hands back null rather than
        /// an empty object; otherwise the module fills a fresh MotherboardInfo.
        /// </summary>
        public void GetMotherboardInfo(out MotherboardInfo pCurrentMotherboardInfo)
        {
            pCurrentMotherboardInfo = null;
            if (this.IsSupported == false)
            {
                return;
            }

            pCurrentMotherboardInfo = new MotherboardInfo();
            m_systemInfoManager.GetMotherboardInfo(ref pCurrentMotherboardInfo);
        }
        /// <summary>
        /// Builds the summary from WMI through RetrieveDDRInfo instead of the system-info module;
        /// the result is null only when unsupported.
        /// </summary>
        public void GetMemoryInfo(out MemorySummary pCurrentMemorySummary)
        {
            pCurrentMemorySummary = null;
            if (this.IsSupported == false)
            {
                return;
            }

            RetrieveDDRInfo(out pCurrentMemorySummary);
        }
        /// <summary>
        /// A null list is ignored. A non-null list is emptied before the support check, so callers
        /// get an empty list rather than stale entries even when unsupported.
        /// </summary>
        public void GetMemoryInfo(ref List<MemoryInfo> pMemoryInfos)
        {
            MemoryInfoCollection memoryInfos = null;          

            if (pMemoryInfos == null)
            {
                return;
            }

            if (pMemoryInfos.Count > 0)
            {
                pMemoryInfos.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }
            memoryInfos = new MemoryInfoCollection();
            m_systemInfoManager.GetMemoryInfos(ref memoryInfos);

            foreach (MemoryInfo info in memoryInfos)
            {
                // Adds each entry's Clone() result instead of the collection's own object.
                pMemoryInfos.Add((MemoryInfo)info.Clone());
            }
        }


        public void GetProcessorInfo(out ProcessorInfo pCurrentProcessorInfo)
        {
            pCurrentProcessorInfo = null;
            if (this.IsSupported == false)
            {
                return;
            }

            pCurrentProcessorInfo = new ProcessorInfo();
            m_systemInfoManager.GetProcessorInfo(ref pCurrentProcessorInfo);
        }

        /// <summary>
        /// Fills the caller's list with all temperature readings followed by at most one Com
        /// reading; a null list is ignored and a non-null one is cleared before the support check.
        /// </summary>
        public void GetHardwareMonitor(ref List<HardwareMonitoredData> pCurrentHardwareMonitoredDatas)
        {
            HardwareMonitoredDataCollection hardwareMonitoredDatas = null;
            HardwareMonitoredDataCollection dataCollect = null;

            if (pCurrentHardwareMonitoredDatas == null)
            {
                return;
            }

            if (pCurrentHardwareMonitoredDatas.Count > 0)
            {
                pCurrentHardwareMonitoredDatas.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            hardwareMonitoredDatas = new HardwareMonitoredDataCollection();
            m_hardwareMonitor.GetCurrentMonitoredData(SensorTypes.Temperature, ref hardwareMonitoredDatas);

            foreach (HardwareMonitoredData hardwareMonitoredData in hardwareMonitoredDatas)
            {
                pCurrentHardwareMonitoredDatas.Add((HardwareMonitoredData)hardwareMonitoredData.Clone());
            }

            dataCollect = new HardwareMonitoredDataCollection();
            // Only the first Com entry is appended, so a module that reports three Com readings
            // still adds one item, placed after all temperatures.
            m_hardwareMonitor.GetCurrentMonitoredData(SensorTypes.Com, ref dataCollect);
            if (dataCollect.Count > 0)
            {
                pCurrentHardwareMonitoredDatas.Add((HardwareMonitoredData)dataCollect[0].Clone());
            }

        }

        #endregion

        #region - Resource -
        public bool IsDisposed
        {
            get;
            protected set;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The IsDisposed guard makes repeated calls do nothing; the modules are disposed only on
        /// the explicit path (disposing true), while IsDisposed is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (m_systemInfoManager != null)
                    {
                        m_systemInfoManager.Dispose();
                    }

                    if (m_hardwareMonitor != null)
                    {
                        m_hardwareMonitor.Dispose();
                    }
                }
                this.IsDisposed = true;
            }
        }
        #endregion

        #region - Memory Info -
        /// <summary>
        /// Copies the type name and total byte count from RetrieveTotalMemorySize into a new
        /// summary, which is never null.
        /// </summary>
        private void RetrieveDDRInfo(out MemorySummary memorySummary)
        {

            string memoryType = string.Empty;
            ulong totalSize = 0;

            memorySummary = new MemorySummary();

            RetrieveTotalMemorySize(out memoryType, out totalSize);
            memorySummary.MemoryType = memoryType;
            memorySummary.Capacity = totalSize;
        }
        private void RetrieveTotalMemorySize(out string memoryType, out ulong memoryCapacity)
        {
            ObjectQuery query = null;
            ulong totalMemory = 0;
            ulong onSizeMemory = 0;
            uint onType = 0;
            bool bGetSmbiosMemType = false;

            // Defaults kept when the query returns no rows or the first row has no parsable
            // SMBIOSMemoryType.
            memoryType = "DDR4";
            memoryCapacity = 0;

            try
            {
                ManagementScope manaScope = new ManagementScope();
                query = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(manaScope, query);
                foreach (ManagementObject managementObj in searcher.Get())
                {
                    // Capacity is in bytes; two 8 GiB modules add up to 17179869184. A missing
                    // value converts to 0.
                    onSizeMemory = Convert.ToUInt64(managementObj["Capacity"]);
                    totalMemory += onSizeMemory;
                    // Only the first row sets the type; later modules add capacity but cannot
                    // change the name.
                    if (!bGetSmbiosMemType)
                    {
                        bGetSmbiosMemType = true;
                        if (managementObj.Properties["SMBIOSMemoryType"].Value != null
                            && uint.TryParse(managementObj.Properties["SMBIOSMemoryType"].Value.ToString(), out onType))
                        {
                            // Code 26 and any code not listed fall to DDR4, the same as the
                            // starting default.
                            switch (onType)
                            {
                                case 18:
                                    memoryType = "DDR";
                                    break;
                                case 19:
                                    memoryType = "DDR2";
                                    break;
                                case 24:
                                    memoryType = "DDR3";
                                    break;
                                case 34:
                                case 35:
                                    memoryType = "DDR5";
                                    break;
                                case 26:
                                default:
                                    memoryType = "DDR4";
                                    break;
                            }
                        }
                    }
                }

                memoryCapacity = totalMemory;
            }
            catch
            {
                // On any failure the capacity is reset to 0, discarding partial sums, while
                // memoryType keeps whatever it held before the exception.
                memoryCapacity = 0;
            }

        }
        #endregion
    }

}
