/*
 * Works out which SPD slave addresses on the SMBus answer, and loads and saves SPD details as XML.
 * MemorySPDAssistant reads the slot count from WMI and builds a list of slave addresses that step
 * by 2 from 0xA0. It probes each address with a one-byte SMBus read and caches the present/absent
 * result per address in its shared table, so only the first successful Find touches the bus.
 * MemoryDeviceConverter maps SMBIOS memory types and slot indexes onto the same address scheme.
 * MemorySPDDumpFile keeps lists of MemorySPDInfo (with their JedecTiming rows) in an XML file in
 * the working directory.
 */
using System;
using System.Collections.Generic;
using System.Management;

using Norrano.SystemManagement;
using Norrano.Win32.YCC;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Xml;

namespace Norrano.ComputerSystemHardware.Memory
{
    #region MemoryDeviceConverter
    /// <summary>
    /// Stateless helpers that turn SMBIOS memory types and DIMM indexes into this module's own type
    /// enum and SPD slave addresses.
    /// </summary>
    public class MemoryDeviceConverter
    {
        private const UInt32 SPD_START_ADDRESS = 0xA0;

        #region Public methods
        /// <summary>
        /// Only DDR, DDR2, DDR4 and DDR5 have a case; every other SMBIOS value, DDR3 included,
        /// leaves the preset MemoryDeviceTypes.Reverved.
        /// </summary>
        public static MemoryDeviceTypes To(SMBIOSMemoryTypes newValue)
        {
            MemoryDeviceTypes memoryDeviceType = MemoryDeviceTypes.Reverved;

            switch(newValue)
            {
                case SMBIOSMemoryTypes.DDR:
                    memoryDeviceType = MemoryDeviceTypes.DDR;
                    break;

                case SMBIOSMemoryTypes.DDR2:
                    memoryDeviceType = MemoryDeviceTypes.DDR2;
                    break;

                case SMBIOSMemoryTypes.DDR4:
                    memoryDeviceType = MemoryDeviceTypes.DDR4;
                    break;

                case SMBIOSMemoryTypes.DDR5:
                    memoryDeviceType = MemoryDeviceTypes.DDR5;
                    break;
            }

            return memoryDeviceType;
        }

        /// <summary>
        /// Each DIMM index is two address units past the previous one, counted from 0xA0. Index 0
        /// gives 0xA0 and index 3 gives 0xA0 + 6 = 0xA6, the same sequence GenerateAddressTable
        /// builds.
        /// </summary>
        public static void GetSlaveAddress(UInt32 dimmIndex, out UInt32 dimmSlaveAddress)
        {
            dimmSlaveAddress = 0;
            if (dimmIndex > 0)
            {
                dimmSlaveAddress = SPD_START_ADDRESS + (dimmIndex * 2);
                return;
            }
            dimmSlaveAddress = SPD_START_ADDRESS;
        }
        #endregion
    }
    #endregion

    #region MemorySPDAssistant
    /// <summary>
    /// Holds the per-address presence results found by probing the SMBus. The results are cached in
    /// m_spdAddressTable, so repeated Find calls return the first probe's results.
    /// </summary>
    internal class MemorySPDAssistant
    {
        private const UInt32 SPD_START_ADDRESS = 0xA0;
        /// <summary>
        /// Slot count used when WMI reports no memory devices.
        /// </summary>
        private const int MAX_SLOT_COUNT = 4;

        #region Static
        /// <summary>
        /// Created on first access to Instance and reused after that, so every caller shares one
        /// address table.
        /// </summary>
        private static MemorySPDAssistant m_instance = null;

        public static MemorySPDAssistant Instance
        {
            get
            {
                return (m_instance = m_instance ?? new MemorySPDAssistant());
            }
        }
        #endregion

        /// <summary>
        /// Maps each probed slave address to whether its first SPD byte could be read. Empty until
        /// a Find call obtains the SMBus base address.
        /// </summary>
        private Dictionary<ushort, bool> m_spdAddressTable;

        #region Construct and Destruct
        public MemorySPDAssistant() 
        {
            this.m_spdAddressTable = new Dictionary<ushort, bool>();
            // Default for the flag that Find copies onto the SMBusCommand check flags before
            // probing.
            this.IsCreateMutex = true;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Exposes the live cache itself, so a caller that changes it also changes what later Find
        /// calls return.
        /// </summary>
        public Dictionary<ushort, bool> Table
        {
            get
            {
                return m_spdAddressTable;
            }
        }

        public bool IsCreateMutex { get; set; }
        #endregion

        #region Static methods
        /// <summary>
        /// Fills the list with only the keys whose value is true. For example {0xA0: true, 0xA2:
        /// false} gives [0xA0]. A null list is left alone, and a null or empty source leaves the
        /// list empty.
        /// </summary>
        public static void ToExistAddress(Dictionary<ushort, bool> sourceValue, ref List<ushort> destincationValue)
        {
            if (destincationValue == null)
            {
                return;
            }
            // The list is cleared first, so stale entries never survive even when the source turns
            // out to be empty.
            if (destincationValue.Count > 0)
            {
                destincationValue.Clear();
            }

            if (sourceValue == null || sourceValue.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<ushort, bool> item in sourceValue)
            {
                if (item.Value == true)
                {
                    destincationValue.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// Flattens the dictionary's values into the list in the dictionary's enumeration order,
        /// dropping the addresses. Null handling matches ToExistAddress.
        /// </summary>
        public static void ToBooleanTable(Dictionary<ushort, bool> sourceValue, ref List<bool> destincationValue)
        {
            if (destincationValue == null)
            {
                return;
            }
            if (destincationValue.Count > 0)
            {
                destincationValue.Clear();
            }

            if (sourceValue == null || sourceValue.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<ushort, bool> item in sourceValue)
            {
                destincationValue.Add(item.Value);
            }
        }

        /// <summary>
        /// Copies every pair into the caller's dictionary. The earlier Clear is what keeps Add from
        /// throwing on a key that is already present.
        /// </summary>
        public static void CopyDictionary(Dictionary<ushort, bool> sourceValue, ref Dictionary<ushort, bool> destincationValue)
        {
            if (destincationValue == null)
            {
                return;
            }
            if (destincationValue.Count > 0)
            {
                destincationValue.Clear();
            }

            if (sourceValue == null || sourceValue.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<ushort, bool> item in sourceValue)
            {
                destincationValue.Add(item.Key, item.Value);
            }
        }
        #endregion

        #region Public methods
        public void Find(ref List<ushort> existSpdSlaveAdressTable)
        {
            // The Find call below does nothing when given a null table, so an empty table is
            // passed in. The cached probe results reach the caller through it.
            Dictionary<ushort, bool> exitSpdSlaveAddressTableDirectory = new Dictionary<ushort, bool>();

            this.Find(ref exitSpdSlaveAddressTableDirectory);
            // Reduces the copied table to the addresses that answered.
            MemorySPDAssistant.ToExistAddress(exitSpdSlaveAddressTableDirectory,
                                              ref existSpdSlaveAdressTable);
        }

        /// <summary>
        /// Fills the caller's dictionary from the cache, probing the bus first only if the cache is
        /// empty. If the SMBus base address cannot be read, nothing is probed: the caller gets an
        /// empty table, and the next call tries again.
        /// </summary>
        public void Find(ref Dictionary<ushort, bool> spdSlaveAdressTable)
        {
            int ddrSlotCount = 0;
            List<ushort> ddrSlotAddressTable = null;
            ushort spdSlaveAddress = 0;
            SMBusCommand smbusManager = null;
            UInt32 smBusBase = 0;
            bool isDDRExist = false;

            // A null table gets nothing, and the cache is not filled either.
            if (spdSlaveAdressTable == null)
            {
                return;
            }
            if (spdSlaveAdressTable.Count > 0)
            {
                spdSlaveAdressTable.Clear();
            }

            if (this.m_spdAddressTable == null)
            {
                this.m_spdAddressTable = new Dictionary<ushort, bool>();
            }
            if (this.m_spdAddressTable.Count == 0)
            {
                // The bus is probed only once the cache is empty and the SMBus I/O base address is
                // known. That base is what SMBusCommand is built on.
                if (SMBusBaseAddress.Instance.Read(true, out smBusBase))
                {
                    smbusManager = new SMBusCommand(smBusBase);
                    // Passes on this instance's mutex choice, so the SMBusCommand follows
                    // IsCreateMutex.
                    if (smbusManager.CheckFlags.IsCreateMutex != this.IsCreateMutex)
                    {
                        smbusManager.CheckFlags.IsCreateMutex = this.IsCreateMutex;
                    }

                    ddrSlotAddressTable = new List<ushort>();

                    // The slot count sets how many addresses are probed. For example, 4 slots give
                    // 0xA0, 0xA2, 0xA4 and 0xA6.
                    this.RetrieveSlotCount(out ddrSlotCount);
                    this.GenerateAddressTable(ddrSlotCount, ref ddrSlotAddressTable);

                    for (int i = 0; i < ddrSlotAddressTable.Count; i++)
                    {
                        spdSlaveAddress = ddrSlotAddressTable[i];
                        isDDRExist = this.CheckDdrExist(smbusManager, spdSlaveAddress);
                        // Uses Add, which throws on a repeated key. That cannot happen here,
                        // because the cache was empty on entry and the generated addresses are all
                        // different.
                        this.m_spdAddressTable.Add(spdSlaveAddress, isDDRExist);
                    }
                }
            }

            // Always copies from the cache, so a later call returns the same result without
            // touching the bus again.
            MemorySPDAssistant.CopyDictionary(this.m_spdAddressTable, ref spdSlaveAdressTable);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds ddrSlotCount addresses starting at 0xA0 and stepping by 2. A count of 3 gives
        /// 0xA0, 0xA2 and 0xA4. A count of zero or less gives an empty list.
        /// </summary>
        private void GenerateAddressTable(int ddrSlotCount, ref List<ushort> ddrSlotAddressTable)
        {
            ushort spdSlaveAddress = 0;

            if (ddrSlotAddressTable == null)
            {
                return;
            }
            if (ddrSlotAddressTable.Count > 0)
            {
                ddrSlotAddressTable.Clear();
            }

            spdSlaveAddress = (ushort)SPD_START_ADDRESS;
            for (int i = 0; i < ddrSlotCount; i++)
            {
                if (i > 0)
                {
                    spdSlaveAddress = (ushort)(spdSlaveAddress + 2);
                }
                ddrSlotAddressTable.Add(spdSlaveAddress);
            }
        }

        /// <summary>
        /// Gets the slot count from WMI's memory-device total for the physical memory array. A
        /// missing array or a zero count falls back to MAX_SLOT_COUNT.
        /// </summary>
        private void RetrieveSlotCount(out int ddrSlotCount)
        {
            WmiPhysicalMemoryArrayInfo wmiPhysicalMemoryArray = null;

            ddrSlotCount = 0;

            WmiPhysicalMemoryArray.Read(out wmiPhysicalMemoryArray);
            if(wmiPhysicalMemoryArray != null)
            {
                ddrSlotCount = wmiPhysicalMemoryArray.MemoryDevices;
            }

            if (ddrSlotCount == 0)
            {
                // Default: 4
                ddrSlotCount = MAX_SLOT_COUNT;
                return;
            }

            // Widening 2 to 3 makes the probe cover 0xA0, 0xA2 and 0xA4, which covers both slot
            // layouts.
            if (ddrSlotCount == 2)
            {
                // For 4 Slot design, which only uses the 1st and 3rd Slots.
                // For 2 Slot design, which only uses the 1st and 2nd Slots.
                ddrSlotCount = 3;
            }
        }

        /// <summary>
        /// A slot counts as populated when reading byte 0 at its SPD address succeeds. The byte's
        /// value is thrown away.
        /// </summary>
        private bool CheckDdrExist(SMBusCommand smbusManager, ushort spdAddress)
        {
            byte offset = 0;
            byte value = 0;

            return smbusManager.ReadByte(spdAddress, offset, out value);
        }
        #endregion
    }
    #endregion

    #region MemorySPDDumpFile
    /// <summary>
    /// Reads and writes lists of MemorySPDInfo as an XML file named SPD_Dump.XML in the working
    /// directory given by WorkingDirectory.
    /// </summary>
    public class MemorySPDDumpFile : XmlBaseFile
    {
        private const string STR_XML_SPDDUMP = @"SPD_Dump.XML";

        public MemorySPDDumpFile()
            : base()
        {
            string filePath = string.Empty;

            this.RetrieveFilePath(MemorySPDDumpFile.STR_XML_SPDDUMP, out filePath);
            // FilePath is set only when a non-blank path was built. Read and Write do nothing
            // while it is blank.
            if(!string.IsNullOrEmpty(filePath) && !string.IsNullOrWhiteSpace(filePath))
            {
                this.FilePath = filePath;
            }
        }

        /// <summary>
        /// Replaces the caller's list with the entries parsed from the file. Whether loading
        /// succeeded is not reported back.
        /// </summary>
        public void Read(ref System.Collections.Generic.List<MemorySPDInfo> pMemorySpdInfos)
        {
            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }

            this.ReadMemoryInfo2File(this.FilePath, ref pMemorySpdInfos);
        }

        public void Write(List<MemorySPDInfo> newMemorySpdInfos)
        {
            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }

            this.WriteMemoryInfo2File(this.FilePath, newMemorySpdInfos);
        }

        #region Private methods
        private void RetrieveFilePath(string fileName, out string pNewFilePath)
        {
            string workingDirectory = String.Empty;
            string sFilePath = string.Empty;

            pNewFilePath = string.Empty;

            if (string.IsNullOrEmpty(fileName) || string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            // The path is the working directory from WorkingDirectory.GetCurrentDirectory(true)
            // joined with the file name.
            sFilePath = System.IO.Path.Combine(WorkingDirectory.GetCurrentDirectory(true), fileName);
            pNewFilePath = sFilePath;

            return;
        }

        /// <summary>
        /// Loads the XML root from this.FilePath, which Read passes in as filePath. Each child
        /// element is deserialized into a MemorySPDInfo. Any exception returns false, and the list
        /// keeps whatever had been added up to that point.
        /// </summary>
        private bool ReadMemoryInfo2File(string filePath, ref List<MemorySPDInfo> pMemorySpdInfos)
        {
            bool result = false;
            MemorySPDInfo memorySpdInfo = null;

            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
            {
                return result;
            }

            // The list is cleared before loading, so a failed load still drops the old entries.
            if (pMemorySpdInfos.Count > 0)
            {
                pMemorySpdInfos.Clear();
            }

            try
            {
                var xEles = System.Xml.Linq.XElement.Load(this.FilePath).Elements();
                foreach (var ele in xEles)
                {
                    // Elements that FromXElement turns into null are skipped instead of being
                    // added.
                    memorySpdInfo = XmlGenerater.FromXElement<MemorySPDInfo>(ele);
                    if (memorySpdInfo != null)
                    {
                        pMemorySpdInfos.Add(memorySpdInfo);
                    }
                }
                result = true;                
            }
            catch
            {

                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// Serializes the whole list to the file. A null or empty list returns false without
        /// touching the file, so an existing dump is kept.
        /// </summary>
        private bool WriteMemoryInfo2File(string filePath, List<MemorySPDInfo> newMemorySpdInfos)
        {
            bool result = false;
            string pMemoryXMLString = String.Empty;
            

            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
            {
                return result;
            }

            if (newMemorySpdInfos == null)
            {
                return result;
            }

            if (newMemorySpdInfos.Count == 0)
            {
                return result;
            }

            try
            {
                // Any exception from serialization or file access is caught and reported only as
                // false.
                XmlGenerater.SerializeObjectToXML(newMemorySpdInfos, filePath);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }
        #endregion
    }
    #endregion

    #region JedecTiming
    /// <summary>
    /// One row of JEDEC timing values, all kept as display strings.
    /// </summary>
    public class JedecTiming
    {
        public String Frequency { get; set; }
        
        public String CASLatency { get; set; }

        public String RAStoCAS { get; set; }

        public String RASPrecharge { get; set; }

        public String tRAS { get; set; }

        public String tRC { get; set; }

        public String CommandRate { get; set; }

        public String Voltage { get; set; }
    }
    #endregion

    #region MemorySPDInfo
    /// <summary>
    /// SPD details for one module, as stored in the dump file. TimingsTable is created in the
    /// constructor, so a new instance never has a null collection.
    /// </summary>
    public class MemorySPDInfo
    {
        #region Construct and Destruct
        public MemorySPDInfo()
        {
            TimingsTable = new System.Collections.ObjectModel.ObservableCollection<JedecTiming>();
        }
        #endregion

        #region Public properties
        public String Title { get; set; }

        public String Capacity { get; set; }

        public String Date { get; set; }

        public String Manufacture { get; set; }

        public String MaxFrequency { get; set; }

        public String Type { get; set; }

        public String PartNumber { get; set; }

        public String SerialNumber { get; set; }

        public int XMP_Count { get; set; }

        public int XMP1_Support { get; set; }

        public int XMP2_Support { get; set; }

        public int X140 { get; set; }

        public int X141 { get; set; }

        public int X1EF { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<JedecTiming> TimingsTable { get; set; }
        #endregion
    }
    #endregion
}
