/*
 * Holds the data shapes and header probes for the easy voltage, setup and health functions. The
 * description classes carry an attribute object, value ranges and raw values, and the interfaces
 * declare how implementations read, set and title them. EasyVoltageHeader, EasyVoltageGroupId and
 * EasyVoltageHeaderVer48 each get an SMI port, a support flag and a buffer address, either through
 * inherited retrieval calls or from the SMI data file. They then read the header with signature
 * $EZVOLT$ and command index 98 into m_ezsHeader, and set Supported from what they found. The
 * group identification converters accept only the nonzero group numbers their enums define.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.Structure;
using Norrano.ComputerSystemHardware.BIOS.EasyFunctions;
using Norrano.ComputerSystemManagement.Logs;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    #region EasyVoltage
    /// <summary>
    /// The health attribute holds only an application id and a classification byte, far fewer
    /// fields than the setup and voltage attributes.
    /// </summary>
    public class EasyHealthDeviceAttribute
    {
        public EasyHealthDeviceAttribute()
        { }
        public byte ApplicationId { get; set; }
        public byte Classification { get; set; }
    }

    public class EasyHealthDeviceDescription
    {
            /// <summary>
            /// The constructor creates Attribute, so a new description never starts with a null
            /// attribute.
            /// </summary>
            public EasyHealthDeviceDescription()
            {
                Attribute = new EasyHealthDeviceAttribute();
            }
        /// <summary>
        /// Indicate category.
        /// </summary>
        public EasyHealthDeviceAttribute Attribute{ get; set; }
        /// <summary>
        /// Device identification. Also called Application ID.
        /// </summary>
        public ulong DeviceName{ get; set; }
        /// <summary>
        /// Such as system temperature 
        /// 1 will be 0 like DeviceName
        /// </summary>
        public ushort DeviceUUID{ get; set; }
        /// <summary>
        /// If hardware monitoring is supported, bHardwareMonitor is true. 
        /// </summary>
        public bool bHardwareMonitor{ get; set; }
        public ulong AttributeValue{ get; set; }
        public ulong Resolution{ get; set; }    // val.5.
        public ulong DefaultValue{ get; set; }
        /// <summary>
        /// All values here are plain ulong, with no conversion or range check in this class.
        /// </summary>
        public ulong CurrentValue{ get; set; }

        /*Easy Health need it.*/
        public ulong ThresholdWarningValue{ get; set; }
        /// <summary>
        /// Threshold fields appear only on the health description, not on the setup or voltage
        /// descriptions.
        /// </summary>
        public ulong ThresholdCriticalValue{ get; set; }
    }




    #region Setup [Based on EasyVoltage V2.1]
    /// <summary>
    /// Setup attribute. cApplicationId is the field that FindBiosData.IndexOf compares with, and
    /// the flags are plain settable properties with no logic attached.
    /// </summary>
    public class EasySetupDeviceAttribute
    {
        public EasySetupDeviceAttribute()
        { }
        public byte cApplicationId{ get; set; }
        public byte cClassification{ get; set; }
        public bool bModified{ get; set; }
        public bool bUnitStringAttached{ get; set; }
        public bool bSpecialStringAttached{ get; set; }
        public bool bAutoOption{ get; set; }
        public bool bSpecialIndexBase33MHZ{ get; set; }
        public bool bIndexBaseValue{ get; set; }
        public bool bNormalOptionExistence{ get; set; }
        public bool bExternalReferenceBit{ get; set; }
    }

    
    public class EasySetupDeviceDescription
    {
        /// <summary>
        /// Both Attribute and ValueRanges are created here, so callers can add ranges to a new
        /// description without a null check.
        /// </summary>
        public EasySetupDeviceDescription()
        {
            Attribute = new EasySetupDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }
        /// <summary>
        /// StringTokenId is ulong, while IEasySetup.GetTitle takes a UInt16 token, so passing it
        /// there needs a narrowing cast.
        /// </summary>
        public ulong StringTokenId{ get; set; }
        public EasySetupDeviceAttribute Attribute{ get; set; }
        public List<EasyValueRange> ValueRanges{ get; set; }
            
        public ulong AttributeValue{ get; set; }
        public ulong DefaultValue{ get; set; }
        public ulong CurrentValue{ get; set; }

        public ulong DeviceSettingCount{ get; set; }
            
        /// <summary>
        /// Both strings stay null until they are set, because the constructor does not initialise
        /// them.
        /// </summary>
        public string SpecialString{ get; set; }
        public string UnitString{ get; set; }
    }
    #endregion

    /// <summary>
    /// Voltage attribute. Besides the id and classification it carries show-only, bypass and string
    /// flags, plus an I2C device count that, as a byte, holds at most 255.
    /// </summary>
    public class EasyVoltageDeviceAttribute
    {
        public EasyVoltageDeviceAttribute()
        { }
        public byte ApplicationId{ get; set; }
        public byte Classification{ get; set; }
        public bool bShowOnly{ get; set; }
        public bool bByPassSupport{ get; set; }
        public bool bByPassState{ get; set; }
        public byte NumberofI2CDevice{ get; set; }
        public bool bDVIDBaseValueExists{ get; set; }
        public bool bOptionStringAttached{ get; set; }
        public bool bModified{ get; set; }
        public bool bUnitStringAttached{ get; set; }
    }

    /// <summary>
    /// Has the same members as EasySetupDeviceDescription except that Attribute is an
    /// EasyVoltageDeviceAttribute, and its constructor likewise initialises Attribute and
    /// ValueRanges.
    /// </summary>
    public class EasyVoltageDeviceDescription
    {
        public EasyVoltageDeviceDescription()
        {
            Attribute = new EasyVoltageDeviceAttribute();
            ValueRanges = new List<EasyValueRange>();
        }
        public ulong StringTokenId{ get; set; }
        public EasyVoltageDeviceAttribute Attribute{ get; set; }
        public List<EasyValueRange> ValueRanges{ get; set; }

        public ulong AttributeValue{ get; set; }
        public ulong DefaultValue{ get; set; }
        public ulong CurrentValue{ get; set; }

        public ulong DeviceSettingCount{ get; set; }

        public string SpecialString{ get; set; }
        public string UnitString{ get; set; }
    }
    #endregion

    #region Easy Health Interface
    namespace GroupNumber.Intel
    {
        /// <summary>
        /// Intel group numbers known to this code: seven consecutive values, 0x74CD through 0x74D3,
        /// plus EVGID_Unknown.
        /// </summary>
        public enum EasyVoltageGroupIdentification
        {
            EVGID_Unknown = 0x000,

            EVGID_74CD = 0x74CD,
            EVGID_74CE = 0x74CE,
            EVGID_74CF = 0x74CF,
            EVGID_74D0 = 0x74D0,
            EVGID_74D1 = 0x74D1,
            EVGID_74D2 = 0x74D2,
            EVGID_74D3 = 0x74D3
        }

        public static class EasyVoltageGroupIdentificationConverter
        {
            /// <summary>
            /// Zero is rejected first even though EVGID_Unknown is 0, so only the seven nonzero
            /// values return true. For example, 0x74CF returns true and 0x74D4 returns false.
            /// </summary>
            public static bool IsSupported(UInt32 targetGroupNumber)
            {
                bool bResult = false;
                EasyVoltageGroupIdentification identity = EasyVoltageGroupIdentification.EVGID_Unknown;

                // Valid?
                if (targetGroupNumber == 0)
                    return bResult;

                // Force converting and then verification.
                identity = (EasyVoltageGroupIdentification)targetGroupNumber;

                // Is defined?
                foreach (EasyVoltageGroupIdentification dataItem in Enum.GetValues(typeof(EasyVoltageGroupIdentification)))
                {
                    // Comparing against every defined value amounts to a membership test of the
                    // cast number.
                    if (identity == dataItem)
                    {
                        bResult = true;
                        break;
                    }
                }

                return bResult;
            }

            /// <summary>
            /// Unsupported numbers map to EVGID_Unknown rather than to an undefined enum value. For
            /// example, 0x74D0 gives EVGID_74D0 and 0x1234 gives EVGID_Unknown.
            /// </summary>
            public static EasyVoltageGroupIdentification To(UInt32 targetGroupNumber)
            {
                EasyVoltageGroupIdentification value = EasyVoltageGroupIdentification.EVGID_Unknown;

                if (!IsSupported(targetGroupNumber))
                    return value;

                // Convert.
                value = (EasyVoltageGroupIdentification)targetGroupNumber;

                return value;
            }
        }
    }

    namespace GroupNumber.Amd
    {
        /// <summary>
        /// The only member is EVGID_Unknown, so no nonzero group number is defined for this enum.
        /// </summary>
        public enum AmdEasyVoltageGroupIdentification
        {
            EVGID_Unknown = 0x000
        }

        public static class AmdEasyVoltageGroupIdentificationConverter
        {
            /// <summary>
            /// The only defined value is 0 and 0 is rejected first, so this returns false for every
            /// input.
            /// </summary>
            public static bool IsSupported(UInt32 targetGroupNumber)
            {
                bool bResult = false;
                AmdEasyVoltageGroupIdentification identity = AmdEasyVoltageGroupIdentification.EVGID_Unknown;

                // Valid?
                if (targetGroupNumber == 0)
                    return bResult;

                // Force converting and then verification.
                identity = (AmdEasyVoltageGroupIdentification)targetGroupNumber;

                // Is defined?
                foreach (AmdEasyVoltageGroupIdentification dataItem in Enum.GetValues(typeof(AmdEasyVoltageGroupIdentification)))
                {
                    if (identity == dataItem)
                    {
                        bResult = true;
                        break;
                    }
                }

                return bResult;
            }

            /// <summary>
            /// Because IsSupported is false for every input here, this always returns
            /// EVGID_Unknown.
            /// </summary>
            public static AmdEasyVoltageGroupIdentification To(UInt32 targetGroupNumber)
            {
                AmdEasyVoltageGroupIdentification value = AmdEasyVoltageGroupIdentification.EVGID_Unknown;

                if (!IsSupported(targetGroupNumber))
                    return value;

                // Convert.
                value = (AmdEasyVoltageGroupIdentification)targetGroupNumber;

                return value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Easy voltage header.
    /// </summary>
    internal class EasyVoltageHeader : EasyFunctionHeader
    {
        #region Data members.
        /// <summary>
        /// Indicate the signature of easy voltage header.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        /// <summary>
        /// Indicate the command index for easy voltage header.
        /// </summary>
        private const UInt32 CMD_INDEX_EZVOLT = 98;
        #endregion

        #region Constructors and Destructor.
        /// <summary>
        /// Default.
        /// </summary>
        public EasyVoltageHeader()
        {
            // Indicate if support EasyVoltage Function.
            bool bEasyVoltageSupported = false;

            // Indicate easy voltage smi port.
            int viaSmiPort = 0;
            // Indicate easy voltage buffer physical address.
            UInt32 viaPhysicalAddress = 0;

            // Without the SMI data file, each retrieval must succeed before the next one runs. A
            // failure returns early, leaving the later properties at their defaults and the header
            // unread.
            try
            {
                // Use smi data file?
                if (!m_smiDataParser.FileExists)
                {
                    // Needed the smi port for all kinds of retrieving.
                    if (!RetrieveSmiPort(out viaSmiPort))
                        return;
                    SwSmiPort = viaSmiPort;

                    // Confirm easy voltage exists or not.
                    if (!RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bEasyVoltageSupported))
                        return;
                    // Supported comes from the status query, and the header below is read whatever
                    // its value.
                    Supported = bEasyVoltageSupported;

                    // Indicate where the buffer is.
                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out viaPhysicalAddress))
                        return;
                    BufferPhysicalAddress = viaPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    // Read can throw if the file is gone after FileExists was checked; in this
                    // constructor the catch rethrows that to the caller.
                    m_smiDataParser.Read(ref smiDatas);
                    // RetrieveSmiData receives the signature and the loaded list and writes its
                    // result through the ref smiData.
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // Header.
                if (!RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader))
                    return;
            }
            catch
            {
                // Unlike the constructor that takes a port, this one lets exceptions reach the
                // caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// From data source.
        /// </summary>
        /// <param name="bSmiDataFile"></param>
        public EasyVoltageHeader(Boolean bSmiDataFile)
        {
            // Indicate if support EasyVoltage Function.
            bool bEasyVoltageSupported = false;

            // Indicate easy voltage smi port.
            int viaSmiPort = 0;
            // Indicate easy voltage buffer physical address.
            UInt32 viaPhysicalAddress = 0;

            // The condition reduces to !bSmiDataFile || !FileExists, so the file is used only when
            // the flag is true and the file exists. With the flag true but no file, the values are
            // still queried over SMI.
            try
            {
                //  Retrive basic data from smi file.
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    // Needed the smi port for all kinds of retrieving.
                    if (!RetrieveSmiPort(out viaSmiPort))
                        return;
                    SwSmiPort = viaSmiPort;

                    // Confirm easy voltage exists or not.
                    if (!RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bEasyVoltageSupported))
                        return;
                    Supported = bEasyVoltageSupported;

                    // Indicate where the buffer is.
                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out viaPhysicalAddress))
                        return;
                    BufferPhysicalAddress = viaPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                // Header.
                if (!RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader))
                    return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Specific port.
        /// </summary>
        public EasyVoltageHeader(Boolean bSmiDataFile, int smiPort)
        {
            // Indicate if support EasyVoltage Function.
            bool bEasyVoltageSupported = false;

            // Indicate easy voltage buffer physical address.
            UInt32 viaPhysicalAddress = 0;

            try
            {
                //  Retrive basic data from smi file.
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    // The caller's port takes the place of RetrieveSmiPort, so no port lookup
                    // happens in this constructor.
                    SwSmiPort = smiPort;

                    // Confirm easy voltage exists or not.
                    if (!RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bEasyVoltageSupported))
                        return;
                    Supported = bEasyVoltageSupported;

                    // Indicate where the buffer is.
                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out viaPhysicalAddress))
                        return;
                    BufferPhysicalAddress = viaPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // Header.
                if (!RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader))
                    return;

                // Here the header revision alone decides support. Revision 0x20 or 0x21 sets
                // Supported true even if the status query said false, and any other revision, such
                // as 0x30, sets it false.
                int revision = m_ezsHeader.revision;
                if (revision == 0x20 || revision == 0x21)
                {
                    Supported = true;
                }
                else
                {
                    Supported = false;
                }
            }
            catch
            {
                // Any exception, including a failed file read, ends as Supported false rather than
                // propagating.
                Supported = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Reads the $EZVOLT$ header to get a group number, accepting only revision 0x30, whose
    /// deviceDescriptorCount becomes GroupNumber.
    /// </summary>
    class EasyVoltageGroupId : EasyFunctionHeader
    {
        #region Data members.
        /// <summary>
        /// Indicate easy group number SMI interface command index.
        /// </summary>
        private const uint CMD_INDEX_EZVOLT = 98;
        /// <summary>
        /// Indicate the signature of easy voltage header.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        #endregion

        #region Constructors and Destructor.
        /// <summary>
        /// Default.
        /// </summary>
        public EasyVoltageGroupId()
        {
            // Indicate easy voltage smi port.
            int viaSmiPort = 0;
            // Indicate easy group number buffer physical address.
            UInt32 viaPhysicalAddress = 0;

            // Initial.
            Supported = false;
            // Both outputs are reset first, so every early return leaves GroupNumber at 0.
            this.GroupNumber = 0;

            try
            {
                // Use smi data file?
                if (!m_smiDataParser.FileExists)
                {
                    // Needed the smi port for all kinds of retrieving.
                    if (!RetrieveSmiPort(out viaSmiPort))
                        return;
                    SwSmiPort = viaSmiPort;
                    Supported = false;

                    // Indicate where the buffer is.
                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out viaPhysicalAddress))
                        return;
                    BufferPhysicalAddress = viaPhysicalAddress;
                    // No status query is made here; a nonzero buffer address is what counts as
                    // support.
                    Supported = viaPhysicalAddress != 0;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.BufferPhysicalAddress != 0;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                // A zero address stops before the header read, leaving GroupNumber at 0.
                if (!Supported)
                    return;

                // Header.
                if (!RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader))
                    return;
                if (m_ezsHeader.revision != 0x30)
                    return;
                Supported = true;
                // For revision 0x30 the descriptor count field is read as the group number,
                // unchanged.
                this.GroupNumber = m_ezsHeader.deviceDescriptorCount;
            }
            catch
            {
                // Exceptions are swallowed and reported only through Supported false.
                Supported = false;
            }
        }
        #endregion

        #region Properties.
        /// <summary>
        /// The setter is protected, so only this class or a subclass assigns it; it stays 0 unless
        /// a revision 0x30 header was read.
        /// </summary>
        public UInt32 GroupNumber { get; protected set; }
        #endregion
    }

    /// <summary>
    /// Easy voltage header Version 48.
    /// </summary>
    class EasyVoltageHeaderVer48 : EasyFunctionHeader
    {
        #region Data members.
        /// <summary>
        /// Indicate easy voltage SMI interface command index.
        /// </summary>
        private const uint CMD_INDEX_EZVOLT = 98;
        /// <summary>
        /// Indicate easy voltage header signature.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        #endregion

        #region Constructors and Destructor.
        /// <summary>
        /// Takes the port from the caller, like the port-taking EasyVoltageHeader constructor, but
        /// support rests on a nonzero buffer address and a header revision of 0x30, which is 48 in
        /// decimal.
        /// </summary>
        public EasyVoltageHeaderVer48(Boolean bSmiDataFile, int smiPort)
        {
            try
            {
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    SwSmiPort = smiPort;
                    Supported = false;

                    // Indicate where the buffer is.
                    UInt32 viaPhysicalAddress = 0;
                    if (!RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out viaPhysicalAddress))
                        return;
                    BufferPhysicalAddress = viaPhysicalAddress;
                    Supported = viaPhysicalAddress != 0;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.BufferPhysicalAddress != 0;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                if (!Supported)
                    return;

                // Header.
                if (!RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader))
                    return;

                // Overwrites the address-based flag, so a header with any revision other than 0x30
                // ends unsupported.
                Supported = (m_ezsHeader.revision == 0x30);
            }
            catch
            {
                Supported = false;
            }
        }
        #endregion
    }

    #region EasyVoltage interface.
    /// <summary>
    /// Smart fan contract. Unlike the other interfaces, Supported is settable here, and the group
    /// number is offered in both 32-bit and 64-bit forms.
    /// </summary>
    public interface IEasySmartFan
    {
        Boolean Supported { get; set; }
        void GetGroupNumber(out UInt32 pGroupNumber);
        void GetGroupNumber(out UInt64 pGroupNumber);

        Boolean Poke();
        Boolean IsPokeSupported();
    }

    /// <summary>
    /// Setup contract: read one description by index or all of them into a caller's list, set one
    /// value or a batch of EasyCurrentValue pairs, look up titles by string token, and write all
    /// bytes to a file.
    /// </summary>
    public interface IEasySetup
    {
        Boolean Supported { get; }
        Boolean LanguagePackSupported { get; }
        UInt32 DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription);
        void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions);
        void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue);
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);
        void GetTitle(UInt16 stringTokenId, out string pTitle);
        Int32 WriteAllBytes(string filePath);
    }

    /// <summary>
    /// Pairs a device index with a new value for the batch SetCurrentValue overloads.
    /// </summary>
    public class EasyCurrentValue
    {
        public UInt64 DeviceIndex { get; set; }
        public UInt64 CurrentValue { get; set; }
    }

    /// <summary>
    /// Four 64-bit numbers per range, kept in the ValueRanges lists of the setup and voltage
    /// descriptions; this class does no arithmetic on them.
    /// </summary>
    public class EasyValueRange
    {
        public UInt64 Precision { get; set; }
        public UInt64 BaseValue { get; set; }
        public UInt64 Increment { get; set; }
        public UInt64 MaximumValue { get; set; }
    }

    /// <summary>
    /// Has the same shape as IEasySetup, except that GetTitle takes a UInt64 token, which matches
    /// StringTokenId without a cast.
    /// </summary>
    public interface IEasyVoltage
    {
        Boolean Supported { get; }
        Boolean LanguagePackSupported { get; }
        UInt32 DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription);
        void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions);
        void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue);
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);
        void GetTitle(UInt64 stringTokenId, out string pTitle);
        Int32 WriteAllBytes(string filePath);
    }

    /// <summary>
    /// Health contract with no SetCurrentValue, so it is read-only, and with GetTitle keyed by an
    /// application id instead of a string token.
    /// </summary>
    public interface IEasyHealth
    {
        Boolean Supported { get; }
        Boolean LanguagePackSupported { get; }
        UInt32 DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription);
        void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions);
        void GetTitle(UInt16 applicationID, out string pTitle);
        Int32 WriteAllBytes(string filePath);
    }
    #endregion
}
