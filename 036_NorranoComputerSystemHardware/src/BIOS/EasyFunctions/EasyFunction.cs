/*
 * Defines the marshalled header layouts and identifier enums for the easy functions, and the XML
 * storage used around them. DeviceStringFile loads and saves a DeviceStringCollection at any path.
 * SmiDataFile loads and saves a SmiDataCollection in EasyTable.xml under the working directory.
 * Both Read methods clear the caller's collection before filling it, and both Write methods reject
 * an empty collection and replace the target through a .tmp file. FindBiosData turns an
 * application id or a device index into a list position, or -1 when nothing matches.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.Structure;
using Norrano.ComputerSystemHardware.BIOS.EasyFunctions;
using Norrano.ComputerSystemManagement.Logs.Providers;
using System.Linq;
using System.Collections;
using System.IO;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to the assembly, unlike the other
    /// enums here.
    /// </summary>
    enum EasyFunctionFeatures
    {
        Unknown = 0,
        EasyVoltage = 1,
        EasyHealth = 2,
        EasySmartFan = 3,
        EasySetup = 4
    }

    /// <summary>
    /// Sequential layout keeps the two 32-bit fields in declaration order, eight bytes in all, when
    /// the struct is marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EASY_FUNCTION_VERSION
    {
        public int majorVersion;
        public int minorVersion;
    }

    /// <summary>
    /// Declaration of header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EASY_FUNCTION_HEADER
    {
        /// <summary>
        /// The unique ID of easy function.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string signature;

        /// <summary>
        /// Data size.
        /// </summary>
        public Int32 bufferLength;

        /// <summary>
        /// Reserved.
        /// </summary>
        public Int32 checksum;

        /// <summary>
        /// 0x20: easy voltage header version
        /// </summary>
        public Int32 revision;

        /// <summary>
        /// number of descriptors. 
        /// </summary>
        public UInt32 deviceDescriptorCount;
    }  

    #region Version 2.0
    #region Device Enum.
    /// <summary>
    /// This enum show the Easy_Health Application ID.
    /// </summary>
    public enum EASY_HEALTH_APPLICATION_ID
    {
        /// <summary>
        /// The codes are not contiguous: after PCH_TIN1 at 0x0A the next code is 0x10, so 0x0B to
        /// 0x0F name no member.
        /// </summary>
        VCORE = 0x01,
        VSA = 0x02,
        VCC3 = 0x03,
        VCC = 0x04,
        VP12 = 0x05,
        VBAT = 0x06,
        VDDR15_CH_AB = 0x07,
        VDDR15_CH_CD = 0x08,

        CPU_TIN1 = 0x09,
        PCH_TIN1 = 0x0A,
        SYSTEM_TEMPERATURE_1 = 0x10,
        SYSTEM_TEMPERATURE_2 = 0x11,
        SYSTEM_TEMPERATURE_3 = 0x12,
        SYSTEM_TEMPERATURE_4 = 0x13,

        CPU_FAN = 0x14,
        SYSTEM_FAN_1 = 0x15,
        SYSTEM_FAN_2 = 0x16,
        SYSTEM_FAN_3 = 0x17,
        SYSTEM_FAN_4 = 0x18,
        SYSTEM_FAN_5 = 0x19,

        /// <summary>
        /// The codes jump from 0x19 to 0x20 here, so 0x1A to 0x1F name no member.
        /// </summary>
        SYSTEM_FAN_6 = 0x20,
        POWER_FAN_1 = 0x21,
        POWER_FAN_2 = 0x22,
        POWER_FAN_3 = 0x23,
        POWER_FAN_4 = 0x24,

        /// <summary>
        /// This block runs without gaps from 0x100 to 0x118. The rails VCORE, VSA, VDD1, VDD2 and
        /// VTT appear in the same order in each of the five groups: volt, current, phase,
        /// temperature and state.
        /// </summary>
        DIGITAL_VCORE_VOLT = 0x100,
        DIGITAL_VSA_VOLT = 0x101,
        DIGITAL_VDD1_VOLT = 0x102,
        DIGITAL_VDD2_VOLT = 0x103,
        DIGITAL_VTT_VOLT = 0x104,
        DIGITAL_VCORE_IOUT = 0x105,
        DIGITAL_VSA_IOUT = 0x106,
        DIGITAL_VDD1_IOUT = 0x107,
        DIGITAL_VDD2_IOUT = 0x108,
        DIGITAL_VTT_IOUT = 0x109,
        DIGITAL_VCORE_PHASE = 0x10A,
        DIGITAL_VSA_PHASE = 0x10B,
        DIGITAL_VDD1_PHASE = 0x10C,
        DIGITAL_VDD2_PHASE = 0x10D,
        DIGITAL_VTT_PHASE = 0x10E,
        DIGITAL_VCORE_TEMPERATURE = 0x10F,
        DIGITAL_VSA_TEMPERATURE = 0x110,
        DIGITAL_VDD1_TEMPERATURE = 0x111,
        DIGITAL_VDD2_TEMPERATURE = 0x112,
        DIGITAL_VTT_TEMPERATURE = 0x113,

        DIGITAL_VCORE_STATE = 0x114,
        DIGITAL_VSA_STATE = 0x115,
        DIGITAL_VDD1_STATE = 0x116,
        DIGITAL_VDD2_STATE = 0x117,
        DIGITAL_VTT_STATE = 0x118
    }

    /// <summary>
    /// Device id pair were defined by its application id.
    /// </summary>
    public enum EASY_HEALTH_DEVICE_TYPE
    {
        /// <summary>
        /// The value named voltage.
        /// </summary>
        Voltage = 0,

        /// <summary>
        /// The value named temperature. 
        /// </summary>
        Thermal = 1,

        /// <summary>
        /// The value named fan speed.
        /// </summary>
        Fan = 2,

        /// <summary>
        /// Value 3, following the three measured kinds.
        /// </summary>
        Instruction = 3,
    }
    #endregion
    #endregion

}

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    using System.IO;
    using System.Management;

    using Norrano.ComputerSystemHardware.BIOS.EasyFunctions.GroupNumber.Intel;
    using Norrano.ComputerSystemHardware.BIOS.EasyFunctions.GroupNumber.Amd;

    #region XML helps.
    /// <summary>
    /// A named list type, so callers can pass one instance by ref to DeviceStringFile.Read and have
    /// it refilled in place.
    /// </summary>
    public class DeviceStringCollection : List<DeviceString>
    {
        public DeviceStringCollection()
            : base()
        { }
    }

    /// <summary>
    /// Maps a DeviceStringCollection to and from one XML file at FilePath. It holds no other state,
    /// so each Read or Write opens the file again.
    /// </summary>
    class DeviceStringFile
    {
        #region Constructors and Destructor.
        /// <summary>
        /// With the default empty path, FileExists is false and both Read and Write throw
        /// FileNotFoundException until FilePath is set.
        /// </summary>
        public DeviceStringFile()
        { this.FilePath = string.Empty; }
        public DeviceStringFile(string filePath)
        { this.FilePath = filePath; }
        #endregion

        #region Data members.
        public string FilePath { get; set; }
        #endregion

        #region Properties
        public  bool FileExists
        {
            get
            {
                bool bRetVal = false;

                // Valid?
                if (FilePath.Length == 0)
                    return bRetVal;

                bRetVal = File.Exists(FilePath);

                return bRetVal;
            }
        }
        #endregion

        #region Methods.
        /// <summary>
        /// The path is checked before the collection is touched, so a missing file leaves the
        /// caller's entries as they were. After that the collection is cleared, and a failure while
        /// loading or converting leaves it holding only the entries added so far.
        /// </summary>
        public void Read(ref DeviceStringCollection pDeviceStrings)
        {
            // Valid?
            if (FilePath.Length == 0)
                throw new FileNotFoundException();
            if (!File.Exists(FilePath))
                throw new FileNotFoundException();
            // Clear?
            if (pDeviceStrings.Count > 0)
                pDeviceStrings.Clear();
            // Load.
            try
            {
                // Only the root's direct children are read, one DeviceString each in document
                // order, and the root's own name is never checked.
                System.Xml.Linq.XElement parentElement = System.Xml.Linq.XElement.Load(FilePath);
                IEnumerable<System.Xml.Linq.XElement> xElements = parentElement.Elements();

                foreach (System.Xml.Linq.XElement xElement in xElements)
                {
                    // Each child is converted by Norrano.Xml.XmlGenerater, the same helper Write
                    // uses in the other direction.
                    DeviceString deviceString = Norrano.Xml.XmlGenerater.FromXElement<DeviceString>(xElement);

                    pDeviceStrings.Add(deviceString);
                }
            }
            catch
            {
                // A bare throw passes the original exception and stack trace on to the caller.
                throw;
            }
        }
        /// <summary>
        /// Requires at least one entry. The existing file is deleted only after the new one was
        /// saved to a temporary file, so a failure while writing leaves the old file.
        /// </summary>
        public void Write(DeviceStringCollection newDeviceStrings)
        {
            // Valid?
            if (FilePath.Length == 0)
                throw new FileNotFoundException();
            if (newDeviceStrings.Count == 0)
                throw new ArgumentException();
            // Write.
            try
            {
                // The root is named DeviceStrings, but Read accepts any root name, so only the
                // children matter for a round trip.
                System.Xml.Linq.XElement ParentElment = new System.Xml.Linq.XElement("DeviceStrings");

                foreach (DeviceString deviceString in newDeviceStrings)
                {
                    System.Xml.Linq.XElement element = Norrano.Xml.XmlGenerater.ToXElement<DeviceString>(deviceString);
                    ParentElment.Add(element);
                }

                // Saving beside the target needs write access to the same directory for a second
                // file; an existing .tmp file there is overwritten by Save.
                ParentElment.Save(FilePath + ".tmp");
                // Overwrite.
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(FilePath + ".tmp", FilePath);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }

    /// <summary>
    /// XmlRoot gives each serialized entry the element name DeviceString.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("DeviceString", IsNullable = false)]
    public class DeviceString
    {
        #region Constructors and Destructor.
        public DeviceString()
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Index is the key that FindBiosData.IndexOf compares against, and it is independent of
        /// the entry's position in the collection.
        /// </summary>
        public int Index { get; set; }
        public string Title { get; set; }
        public string MinorTitle { get; set; }
        public string Item { get; set; }
        public string Unit { get; set; }
        public string WarningState { get; set; }
        public string CriticalState { get; set; }
        public string StatusNormal { get; set; }
        public string StatusAbnormal { get; set; }
        #endregion
    }
    #endregion

    #region Smi Datas.
    /// <summary>
    /// Stores, for each SmiData entry, a signature, a support flag, a port number and a buffer
    /// address in EasyTable.xml. Read parses the file tag by tag, while Write serializes whole
    /// SmiData objects.
    /// </summary>
    class SmiDataFile
    {
        private const string XML_CONFIG_FILE_NAME = "EasyTable.xml";

        #region Constructors and Destructor.
        /// <summary>
        /// The path is fixed here from WorkingDirectory.GetCurrentDirectory(true), so a later
        /// change of working directory does not move it.
        /// </summary>
        public SmiDataFile()
        {
            string directory = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);
            string fileName = XML_CONFIG_FILE_NAME;

            this.FilePath = System.IO.Path.Combine(directory, fileName);
        }
        #endregion

        #region Data members.
        public string FilePath { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Unlike DeviceStringFile.FileExists, a null path here gives false rather than an
        /// exception.
        /// </summary>
        public bool FileExists
        {
            get
            {
                bool bResult = false;

                // Valid?
                if (string.IsNullOrEmpty(FilePath))
                    return bResult;

                bResult = File.Exists(FilePath);

                return bResult;
            }
        }
        #endregion

        #region Methods.
        /// <summary>
        /// Validates and clears like DeviceStringFile.Read, but reads the XML with XmlDocument
        /// instead of converting each entry.
        /// </summary>
        public void Read(ref SmiDataCollection pSmiDatas)
        {
            // Valid?
            if (FilePath.Length == 0)
                throw new FileNotFoundException();
            if (!File.Exists(FilePath))
                throw new FileNotFoundException();
            // Clear?
            if (pSmiDatas.Count > 0)
                pSmiDatas.Clear();
            // Load.
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(FilePath);

                // GetElementsByTagName searches the whole document and ignores nesting, so entries
                // are rebuilt by position: the n-th Signature is paired with the n-th Supported,
                // Port and BufferPhysicalAddress.
                var signatureNodes = xmlDoc.GetElementsByTagName("Signature");
                var supportedNodes = xmlDoc.GetElementsByTagName("Supported");
                var portNodes = xmlDoc.GetElementsByTagName("Port");
                var bufferNodes = xmlDoc.GetElementsByTagName("BufferPhysicalAddress");

                // The number of Signature elements sets how many entries are built. For example,
                // three Signature elements give three SmiData objects, each taking its other
                // fields from the matching one of the first three elements of each other tag.
                for (int index = 0; index < signatureNodes.Count; index++)
                {
                    SmiData smiData = new SmiData();
                    smiData.Signature = signatureNodes[index].InnerText;
                    // bool.Parse accepts True or False in any case, with surrounding whitespace;
                    // any other text throws FormatException, which propagates out of Read.
                    smiData.Supported = bool.Parse(supportedNodes[index].InnerText);
                    smiData.Port = int.Parse(portNodes[index].InnerText);
                    // uint.Parse reads decimal text only, so 4261412864 parses but 0xFE000000
                    // throws.
                    smiData.BufferPhysicalAddress = uint.Parse(bufferNodes[index].InnerText);
                    pSmiDatas.Add(smiData);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Requires at least one entry. The old file is deleted after saving to a temporary file,
        /// because creating a file over an existing hidden one fails with an access error, and the
        /// temporary file is moved into its place. The new file is then marked
        /// hidden again.
        /// </summary>
        public void Write(ref SmiDataCollection pSmiDatas)
        {
            // Valid?
            if (FilePath.Length == 0)
                throw new FileNotFoundException();
            if (pSmiDatas.Count == 0)
                throw new ArgumentException();
            // Write.
            try
            {
                // For a round trip, the written entries must contain Signature, Supported, Port
                // and BufferPhysicalAddress elements, because Read finds each field by those tag
                // names.
                System.Xml.Linq.XElement ParentElment = new System.Xml.Linq.XElement("SmiDatas");

                foreach (SmiData smiData in pSmiDatas)
                {
                    System.Xml.Linq.XElement element = Norrano.Xml.XmlGenerater.ToXElement<SmiData>(smiData);
                    ParentElment.Add(element);
                }

                ParentElment.Save(FilePath + ".tmp");
                // Overwrite.
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(FilePath + ".tmp", FilePath);

                //Hide
                if ((File.GetAttributes(FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deserializes one SmiData from an XElement by running a new XmlSerializer over the
        /// element's reader.
        /// </summary>
        private SmiData DeSerializer(System.Xml.Linq.XElement element)
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SmiData));
            var smiData = (SmiData)(xmlSerializer.Deserialize(element.CreateReader()));

            return smiData;
        }
        #endregion
    }

    /// <summary>
    /// XmlRoot names each serialized entry SmiData.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("SmiData", IsNullable = false)]
    public class SmiData
    {
        #region Constructors and Destructor.
        public SmiData()
        { }
        #endregion

        #region Properties
        public string Signature { get; set; }
        public Boolean Supported { get; set; }
        public Int32 Port { get; set; }
        /// <summary>
        /// Held as UInt32, so the address ranges from 0 to 4294967295. EasyVoltageGroupId and
        /// EasyVoltageHeaderVer48 treat a zero address as unsupported.
        /// </summary>
        public UInt32 BufferPhysicalAddress { get; set; }
        #endregion
    }

    /// <summary>
    /// A named list type, passed by ref to SmiDataFile.Read and Write.
    /// </summary>
    public class SmiDataCollection : List<SmiData>
    {
        public SmiDataCollection()
            : base()
        { }
    }

    /// <summary>
    /// Each lookup returns a list position, or VAL_DATANOTFOUND (-1) for an empty list or no match.
    /// </summary>
    public static class FindBiosData
    {
        private const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Matches on Attribute.cApplicationId through Single, so both no match and more than one
        /// match throw inside the try and come back as -1. With ids [1, 5] and applicationId 5 the
        /// result is 1; with ids [5, 5] it is -1. An applicationId outside 0 to 255 can never equal
        /// the byte id, so it gives -1.
        /// </summary>
        public static int IndexOf(int applicationId, List<EasySetupDeviceDescription> sourceEasySetupDeviceDescription)
        {
            int index = 0;
            EasySetupDeviceDescription source = null;

            // Valid?
            if (sourceEasySetupDeviceDescription.Count == 0)
            {
                index = VAL_DATANOTFOUND;
                return index;
            }

            // Check it.
            try
            {
                source = sourceEasySetupDeviceDescription
                    .Where(f => f.Attribute.cApplicationId == applicationId)
                    .Single();

                // Valid?
                if (source == null)
                {
                    return index;
                }

                // Retrieve.
                index = sourceEasySetupDeviceDescription.IndexOf(source);
            }
            catch
            {
                index = VAL_DATANOTFOUND;
            }

            return index;
        }

        /// <summary>
        /// Scans in order and returns the position of the first entry whose Index equals
        /// deviceIndex, so duplicates resolve to the earliest one. For Index values [3, 7, 7],
        /// deviceIndex 7 gives 1 and deviceIndex 4 gives -1.
        /// </summary>
        public static int IndexOf(int deviceIndex, DeviceStringCollection sourceDeviceStrings)
        {
            int index = 0;
            bool bFound = false;

            // Valid?
            if (sourceDeviceStrings.Count == 0)
            {
                index = VAL_DATANOTFOUND;
                return index;
            }

            // Check it.
            foreach (DeviceString deviceString in sourceDeviceStrings)
            {
                if (deviceString.Index == deviceIndex)
                {
                    bFound = true;
                    break;
                }
                else
                {
                    // index counts the entries passed so far, which makes it the position once a
                    // match breaks the loop.
                    index++;
                }
            }

            // At last. if not find.
            if (!bFound)
                index = VAL_DATANOTFOUND;

            return index;
        }
    }
    #endregion

}
