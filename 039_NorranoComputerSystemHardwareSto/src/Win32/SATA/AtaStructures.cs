using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Win32.SATA
{
    // ATA data the SATA commands read (layouts of the ATA/ATAPI command set: IDENTIFY DEVICE and
    // the SMART READ DATA attribute table), with the flag sets their converters fill. Used by
    // SATAConverter, PhisonSataCommand, RealTekSataCommand and the SMART decoders.

    /// <summary>
    /// IDENTIFY DEVICE data (256 words, 512 bytes). The text fields are ATA strings: each word
    /// holds two characters, the first in its high byte (AtaSmartConverter.GetString swaps them).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AtaIdentify
    {
        public ushort GeneralConfiguration;                      /* word 0 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public ushort[] Words1to9;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] SerialNumber;                              /* words 10-19 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public ushort[] Words20to22;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] FirmwareRevision;                          /* words 23-26 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] ModelNumber;                               /* words 27-46 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public ushort[] Words47to59;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public ushort[] NumberOfUserAddressableLogicalSectors;   /* words 60-61, 28-bit count, low word first */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public ushort[] Words62to75;
        public ushort SerialATACapabilities;                     /* word 76 */
        public ushort SerialATAAdditionalCapabilities;           /* word 77 */
        public ushort SerialATAFeatureSupported;                 /* word 78 */
        public ushort SerialATAFeatureEnabled;                   /* word 79 */
        public ushort MajorVersion;                              /* word 80 */
        public ushort MinorVersion;                              /* word 81 */
        public ushort CommandAndFeatureSetsSupported82;          /* word 82 */
        public ushort CommandAndFeatureSetsSupported83;          /* word 83 */
        public ushort CommandAndFeatureSetsSupported84;          /* word 84 */
        public ushort CommandAndFeatureSetsSupportedOrEnabled85; /* word 85 */
        public ushort CommandAndFeatureSetsSupportedOrEnabled86; /* word 86 */
        public ushort CommandAndFeatureSetsSupportedOrEnabled87; /* word 87 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public ushort[] Words88to99;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] MaximumUserLBA;                          /* words 100-103, 48-bit count, low word first */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
        public ushort[] Words104to168;
        public ushort DataSetManagementCommandSupported;         /* word 169 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 85)]
        public ushort[] Words170to254;
        public ushort IntegrityWord;                             /* word 255 */
    }

    /// <summary>
    /// One 12-byte entry of the SMART READ DATA attribute table.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveAttributeValue
    {
        public byte Identifier;
        public short StatusFlags;
        public byte AttrValue;
        public byte WorstValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] RawValue;
        public byte Reserved;
    }

    /// <summary>
    /// Sizes of the SMART data structures.
    /// </summary>
    internal static class SmartDefinition
    {
        /// <summary>
        /// Bytes of an attribute's raw value.
        /// </summary>
        public const int ATTRIBUTE_RAW_SIZE = 6;
    }

    /// <summary>
    /// Serial ATA Capabilities (IDENTIFY word 76), at the bits of that word.
    /// </summary>
    [Flags]
    public enum SATACapabilityTypes
    {
        None = 0x0000,
        Cleared2Zero = 0x0001,
        SATAGen1SignalingSpeed = 0x0002,
        SATAGen2SignalingSpeed = 0x0004,
        SATAGen3SignalingSpeed = 0x0008,
        NCQ = 0x0100,
        PHYEventCounts = 0x0400,
    }

    /// <summary>
    /// Enabled command and feature sets (IDENTIFY words 85 and 86), one list item each.
    /// </summary>
    public enum SATACommandAndFeatureSetEnableTypes
    {
        Smart = 1,
        APM = 2,
        PUIS = 3,
    }

    /// <summary>
    /// DATA SET MANAGEMENT support (IDENTIFY word 169).
    /// </summary>
    [Flags]
    public enum SATADataSetManagementCommandSupportTypes
    {
        None = 0x0000,
        Trim = 0x0001,
    }

    /// <summary>
    /// Serial ATA features supported (IDENTIFY word 78), at the bits of that word.
    /// </summary>
    [Flags]
    public enum SATAFeaturesSupportTypes
    {
        None = 0x0000,
        NonZeroOffsets = 0x0002,
        DmaSetupAutoActivate = 0x0004,
        DIPM = 0x0008,
        InOrderData = 0x0010,
        HardwareFeatureControl = 0x0020,
        SoftwareSettingsPreservation = 0x0040,
        NCQAutosense = 0x0080,
        DEVSLP = 0x0100,
        HybridInformation = 0x0200,
    }

    /// <summary>
    /// Byte offset in a raw value where a 16-bit block count starts.
    /// </summary>
    public enum SATASmartBlockLengthTypes
    {
        Offset0 = 0,
        Offset2 = 2,
    }

    /// <summary>
    /// Which of the values packed into one raw value a decoder reads.
    /// </summary>
    public enum SmartAttributeValueRangeTypes
    {
        Current = 0,
        Current100,
        Average,
        Minimum,
        Maximum,
        Total,
    }

    /// <summary>
    /// Text of the IDENTIFY DEVICE string fields.
    /// </summary>
    public static class AtaSmartConverter
    {
        /// <summary>
        /// ATA string to text: the two bytes of each word are swapped back into reading order and
        /// NULs dropped; the space padding is left for the caller to trim.
        /// </summary>
        public static string GetString(byte[] sourceAtaString)
        {
            if (sourceAtaString == null || sourceAtaString.Length == 0)
            {
                return string.Empty;
            }

            char[] characters = new char[sourceAtaString.Length];
            int count = 0;
            for (int i = 0; i < sourceAtaString.Length; i += 2)
            {
                byte first = (i + 1 < sourceAtaString.Length) ? sourceAtaString[i + 1] : (byte)0;
                byte second = sourceAtaString[i];
                if (first != 0) { characters[count++] = (char)first; }
                if (second != 0 && i + 1 < sourceAtaString.Length) { characters[count++] = (char)second; }
            }

            return new string(characters, 0, count);
        }
    }
}
