/*
 * Reads and writes a table of voltage device descriptors that sits at a physical memory address,
 * and finds display names for those devices in language XML files. EasyVoltageData gets the
 * table's size, physical address and device count from an EasyVoltageHeader in its constructor. A
 * read maps the physical range, copies it into m_dataBuffer, unmaps it, and then parses
 * descriptors from that managed copy with BinaryReader. A write maps the range again and patches a
 * device's attribute and current value directly in mapped memory; when that step succeeds, it
 * calls UpdateAttribute with CMD_INDEX_EZVOLT and the header's SwSmiPort. The table starts with a
 * 32-byte header that begins with the signature, followed by variable-length descriptors whose
 * stored length lets the code skip the devices it does not need. EasyVoltageGroupNumberComWrapper
 * is a separate, lazily created shared instance that reports support and the group number from an
 * EasyVoltageGroupId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using Microsoft.Win32.SafeHandles;
using Norrano;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;
using Norrano.ComputerSystemHardware.Mainboard.Genuine;
using Norrano.NativeFunctions.BIOSFunctions.Easy;
using Norrano.NativeFunctions.BIOSFunctions.Te;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    /// <summary>
    /// Holds one header parser, one byte buffer sized to the table, and the table's physical
    /// address. Both GetCurrentValue overloads and both SetCurrentValue overloads return without
    /// doing anything when the header reports the feature unsupported.
    /// </summary>
    internal class EasyVoltageData : EasyDataBase
    {
        #region Private Constant Fields
        /// <summary>
        /// Command index passed with the header's SwSmiPort to UpdateAttribute after each
        /// successful write step.
        /// </summary>
        private const uint CMD_INDEX_EZVOLT = 0x62;
        /// <summary>
        /// Signature expected at the start of the 32-byte header once trailing NUL characters are
        /// trimmed.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        /// <summary>
        /// Number of characters read for the signature; with single-byte characters these are
        /// header bytes 0 to 7.
        /// </summary>
        private const int MAX_LEN_EZVOLT_SIGNATURE = 0x08;
        private const string STR_LANGUAGE_FILE_NAME = "EasyVoltage";
        #endregion

        #region Constructors
        public EasyVoltageData()
            : base()
        {
            // The header object is created first because Supported, Length, BufferPhysicalAddress
            // and the string table setup below all depend on it.
            m_headerParser = new EasyVoltageHeader();
            EasyFeatureName = EasyFunctionFeatures.EasyVoltage;
            if (m_headerParser.Supported)
            {
                // A length of zero or less cannot size the buffer, so construction fails with
                // OverflowException; when the feature is unsupported, this constructor allocates
                // no buffer at all.
                if (m_headerParser.Length <= 0)
                {
                    throw new OverflowException();
                }
                // The buffer starts zero-filled, and this matters: until the first copy from
                // memory, the signature probe in GetCurrentValue sees an empty signature and
                // passes.
                m_dataBuffer = new Byte[m_headerParser.Length];
                Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
                m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

                // InitStringTable picks the XML file and records both paths in Language; device
                // strings are loaded only when at least one of the two files exists.
                Language.IsLanguagePackSupported = InitStringTable();
                if (Language.IsLanguagePackSupported)
                {
                    // Fills m_deviceStrings, which GetTitle searches by token id.
                    RetrieveDeviceStringCollectionFromXmlFile(
                        Language.BaseFilePath,
                        Language.FilePath,
                        ref m_deviceStrings
                        );
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Refreshes m_dataBuffer from physical memory and decodes the single descriptor at
        /// ulDeviceIndex. Every field is reset first, so each early return leaves the description
        /// blank.
        /// </summary>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            Byte bChecksum = 0;
            UInt64 physicalMemoryAddress = 0;

            pEasyVoltageDeviceDescription.StringTokenId = 0;
            pEasyVoltageDeviceDescription.DefaultValue = 0;
            pEasyVoltageDeviceDescription.CurrentValue = 0;
            pEasyVoltageDeviceDescription.DeviceSettingCount = 0;
            pEasyVoltageDeviceDescription.SpecialString = String.Empty;
            pEasyVoltageDeviceDescription.UnitString = String.Empty;

            pEasyVoltageDeviceDescription.AttributeValue = 0;
            pEasyVoltageDeviceDescription.Attribute.ApplicationId = 0;
            pEasyVoltageDeviceDescription.Attribute.Classification = 0;
            pEasyVoltageDeviceDescription.Attribute.bShowOnly = false;
            pEasyVoltageDeviceDescription.Attribute.bByPassSupport = false;
            pEasyVoltageDeviceDescription.Attribute.bByPassState = false;
            pEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = 0;
            pEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = false;
            pEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = false;
            pEasyVoltageDeviceDescription.Attribute.bModified = false;
            pEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = false;
            // The decoder only ever adds ranges, so clearing here keeps a repeated call from
            // appending to the ranges left by an earlier call.
            pEasyVoltageDeviceDescription.ValueRanges.Clear();

            // When the feature is unsupported, the reset values above are the whole result and no
            // exception is raised.
            if (!m_headerParser.Supported)
            {
                return;
            }
            // The index is checked before any memory is mapped; for example, with 4 descriptors,
            // index 4 throws here.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                // This signature check reads the buffer as left by the previous refresh, not fresh
                // memory. On the first call the buffer is still all zero, its signature trims to
                // empty and the check passes; afterwards, a copy whose signature differs makes the
                // method return with the blank description.
                if (!RetrieceChecksumFromDataBuffer(ref m_dataBuffer, out bChecksum))
                {
                    return;
                }
                // Maps exactly Length bytes at the table's physical address; a zero result means
                // the mapping failed, and the method returns with the blank description.
                physicalMemoryAddress = Norrano.NativeFunctions.NativeYccMethods.MapMemEx((Int64)m_bufferPhysicalAddress, (UInt64)m_headerParser.Length);
                if (physicalMemoryAddress == 0)
                {
                    return;
                }
                // The copy has to finish before the unmap below, since m_dataBuffer is the only
                // view of the table that the decoder uses.
                MarshalCopyRawData(physicalMemoryAddress, m_dataBuffer, m_headerParser.Length);
                Norrano.NativeFunctions.NativeYccMethods.UnMapMemEx(physicalMemoryAddress);
                // Decoding works on the managed copy, so the mapping is already released while the
                // descriptor is walked.
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyVoltageDeviceDescription);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same refresh sequence as the single-device overload, but decodes every
        /// descriptor into the list, which is emptied first so each early return leaves it empty.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            Byte bChecksum = 0;
            UInt64 physicalMemoryAddress = 0;

            if (pEasyVoltageDeviceDescriptions.Count > 0)
            {
                pEasyVoltageDeviceDescriptions.Clear();
            }
            if (!m_headerParser.Supported)
            {
                return;
            }
            // A table with no descriptors is never mapped.
            if (m_headerParser.DeviceDescriptorCount == 0)
            {
                return;
            }

            try
            {
                if (!RetrieceChecksumFromDataBuffer(ref m_dataBuffer, out bChecksum))
                {
                    return;
                }
                physicalMemoryAddress = Norrano.NativeFunctions.NativeYccMethods.MapMemEx((Int64)m_bufferPhysicalAddress, (UInt64)m_headerParser.Length);
                if (physicalMemoryAddress == 0)
                {
                    return;
                }
                MarshalCopyRawData(physicalMemoryAddress, m_dataBuffer, m_headerParser.Length);
                Norrano.NativeFunctions.NativeYccMethods.UnMapMemEx(physicalMemoryAddress);
                RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyVoltageDeviceDescriptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one device's current value into the physical table and then calls
        /// UpdateAttribute. m_dataBuffer is not refreshed here, so the next GetCurrentValue call
        /// rereads memory to see the change.
        /// </summary>
        public virtual void SetCurrentValue(ulong ulDeviceIndex, UInt64 newVal)
        {
            UInt32 physicalMemoryAddress = 0;

            if (!m_headerParser.Supported)
            {
                return;
            }
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
            {
                throw new IndexOutOfRangeException();
            }

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                // A false result, which comes from a failed mapping, skips UpdateAttribute.
                // Writing a value equal to the stored one still returns true, so UpdateAttribute
                // runs in that case too.
                if (!UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress, ulDeviceIndex, m_headerParser.DeviceDescriptorCount, newVal))
                {
                    return;
                }
                UpdateAttribute(CMD_INDEX_EZVOLT, m_headerParser.SwSmiPort);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Batch form of the write: the walker applies every entry in one pass, and UpdateAttribute
        /// is called once afterwards, only if the walk returns true.
        /// </summary>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            UInt32 physicalMemoryAddress = 0;

            if (!m_headerParser.Supported)
            {
                return;
            }
            if (oEasyCurrentValues.Count == 0)
            {
                return;
            }

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                if (!UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress, m_headerParser.DeviceDescriptorCount, oEasyCurrentValues))
                {
                    return;
                }
                UpdateAttribute(CMD_INDEX_EZVOLT, m_headerParser.SwSmiPort);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a string token id to its localized name by a linear search of m_deviceStrings,
        /// comparing after conversion to int. The first matching entry wins, so duplicate indexes
        /// resolve to the earliest one.
        /// </summary>
        public virtual void GetTitle(ulong stringTokenId, out string pVal)
        {
            int tokenId = (int)stringTokenId;

            pVal = String.Empty;
            if (m_deviceStrings.Count == 0)
            {
                return;
            }

            try
            {
                foreach (DeviceString oDeviceString in m_deviceStrings)
                {
                    if (tokenId == oDeviceString.Index)
                    {
                        pVal = oDeviceString.Name;
                        break;
                    }
                }
                // No match yields the token id in decimal; for example, token 17 gives "17". A
                // matching entry whose Name is empty also ends up here. An empty table returns the
                // empty string through the early return above.
                if (pVal.Length == 0)
                {
                    pVal = stringTokenId.ToString();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion ////////////////////

        #region Protected Methods
        /// <summary>
        /// Builds the language folder path from the working directory, the language folder name and
        /// the culture code read from the registry. It then chooses between the chipset-specific
        /// and the generic XML file; any exception yields false.
        /// </summary>
        protected bool InitStringTable()
        {
            bool bSuccess = false;
            String culture = String.Empty;
            String baseFileName = String.Empty;
            String updateFileName = String.Empty;
            String languageFolderPath = String.Empty;
            String updateFolderPath = String.Empty;
            String basePath = String.Empty;
            String updatePath = String.Empty;
            bool bUpdateLanguage = false;

            try
            {
                RetrieveLanguageCodeFromRegistry(out culture);
                languageFolderPath = Path.Combine(SystemManagement.WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, culture);

                // The outputs are bound in the opposite order to RetrieveFileNames' parameter
                // names. Its first output, the generic Vendor.Feature.xml name, lands in
                // updateFileName; its second, the chipset-specific name, lands in baseFileName.
                RetrieveFileNames(
                    out updateFileName,
                    out baseFileName
                    );
                // So updateFolderPath is the chipset-specific file and updatePath the generic one.
                // For example, on an AM4 board with an AX470 series chipset, they end in
                // AuthenticAMD.EasyVoltage.AX470s.xml and AuthenticAMD.EasyVoltage.xml.
                updateFolderPath = Path.Combine(languageFolderPath, baseFileName);
                updatePath = Path.Combine(languageFolderPath, updateFileName);
                bUpdateLanguage = File.Exists(updateFolderPath);
                // Fails only when neither file exists. For a vendor other than Intel or AMD, both
                // names are empty, both combined paths are the folder itself, File.Exists returns
                // false for a directory, and the result is false.
                if (!File.Exists(updatePath) && (!bUpdateLanguage))
                {
                    return bSuccess;
                }
                // BaseFilePath is set to the generic path in every case; FilePath prefers the
                // specific file and falls back to the generic one.
                Language.BaseFilePath = updatePath;
                Language.FilePath = bUpdateLanguage ? updateFolderPath : updatePath;
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Chooses file names by CPU vendor; any vendor other than GenuineIntel or AuthenticAMD
        /// leaves both outputs empty.
        /// </summary>
        protected override void RetrieveFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            switch (CpuVender)
            {
                case ProcessorVendors.GenuineIntel:
                    RetrieveIntelFileNames(
                        out pBaseFileName,
                        out pUpdateFileName
                        );
                    break;

                case ProcessorVendors.AuthenticAMD:
                    RetrieveAmdFileNames(
                        out pBaseFileName,
                        out pUpdateFileName
                        );
                    break;
            }
        }

        /// <summary>
        /// The first output is Vendor.Feature.xml, for example GenuineIntel.EasyVoltage.xml. The
        /// second adds a suffix chosen from the CPU code name in Classification and, for two code
        /// names, from the mainboard chipset series.
        /// </summary>
        protected void RetrieveIntelFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            IntelCodeNames intelCodeName = 0;
            Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets chipsetSeries = Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;

            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            try
            {
                pBaseFileName = String.Format("{0}.{1}.xml", CpuVender.ToString(), EasyFeatureName.ToString());
                // Enum.Parse throws when Classification is null or not a member name; the catch
                // below then replaces both outputs with the base class's names.
                intelCodeName = (IntelCodeNames)Enum.Parse(typeof(IntelCodeNames), Classification);
                switch (intelCodeName)
                {
                    case IntelCodeNames.IvyBridgeEPLGA2011:
                    case IntelCodeNames.IvyBridgeEXLGA2011:
                        // Both of these code names give GenuineIntel.EasyVoltage.x79s.xml as the
                        // second name.
                        pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "x79s"); ;
                        break;
                    case IntelCodeNames.BroadwaysEPLGA2011_v3:
                    case IntelCodeNames.BroadwaysEXLGA2011_v3:
                        pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "x99s"); ;
                        break;
                    case IntelCodeNames.SkylakeS:
                    case IntelCodeNames.KabylakeS7thGen:
                        // For these two code names the chipset series decides the suffix: Z200 or
                        // H200 series give 200s, and any other series, including Unknow, gives
                        // 100s.
                        Mainboard.Motherboard.GetSeriesChipsets(ref chipsetSeries);
                        if ((chipsetSeries == Mainboard.SeriesChipsets.Intel_Z200Series) || (chipsetSeries == Mainboard.SeriesChipsets.Intel_H200Series))
                        {
                            pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "200s"); ;
                        }
                        else
                        {
                            pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "100s"); ;
                        }
                        break;
                    // Other code names get the generic name in both outputs, so InitStringTable
                    // resolves both of its paths to the same file.
                    default:
                        pUpdateFileName = String.Format("{0}.{1}.xml", CpuVender.ToString(), EasyFeatureName.ToString());
                        break;
                }
            }
            catch
            {
                base.RetrieveFileNames(
                    out pBaseFileName,
                    out pUpdateFileName
                    );
            }
        }

        /// <summary>
        /// Same scheme for AMD, keyed on the socket type parsed from Classification. Only AM4 gets
        /// a suffix: AX470s for the AX470 chipset series and 100s for any other series.
        /// </summary>
        protected void RetrieveAmdFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            AmdSocketTypes amdSocketType = 0;

            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            Mainboard.SeriesChipsets chipsetSeries = Mainboard.SeriesChipsets.Unknow;
            try
            {
                pBaseFileName = String.Format("{0}.{1}.xml", CpuVender.ToString(), EasyFeatureName.ToString());
                // A Classification that is not an AmdSocketTypes member name throws here, and the
                // catch falls back to the base naming.
                amdSocketType = (AmdSocketTypes)Enum.Parse(typeof(AmdSocketTypes), Classification);
                switch (amdSocketType)
                {
                    case AmdSocketTypes.AM4:
                        Mainboard.Motherboard.GetSeriesChipsets(ref chipsetSeries);
                        if (chipsetSeries == Mainboard.SeriesChipsets.AMD_AX470Series)
                        {
                            pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "AX470s");
                        }
                        else
                        {
                            pUpdateFileName = String.Format("{0}.{1}.{2}.xml", CpuVender.ToString(), EasyFeatureName, "100s");
                        }
                        break;
                    default:
                        pUpdateFileName = String.Format("{0}.{1}.xml", CpuVender.ToString(), EasyFeatureName.ToString());
                        break;
                }
            }
            catch
            {
                base.RetrieveFileNames(
                    out pBaseFileName,
                    out pUpdateFileName
                    );
            }
        }

        #region Private Methods
        /// <summary>
        /// Checks the header signature and pulls out one header byte; the callers use only the
        /// returned flag to decide whether to go on and refresh.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref Byte[] dataBuffer, out Byte pVal)
        {
            bool bSuccess = false;
            Byte bChecksum = 0;

            pVal = 0;
            if (dataBuffer.Length == 0)
            {
                return bSuccess;
            }
            // Anything shorter than the 32-byte header is rejected before any read.
            if (dataBuffer.Length < 32)
            {
                return bSuccess;
            }

            MemoryStream pMemoryStream = new MemoryStream(dataBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                String expectedSignature = STR_EZVOLT_SIGNATURE;
                String actualSignature = String.Empty;

                // ReadChars uses BinaryReader's default UTF-8 decoding, so with single-byte
                // characters this consumes bytes 0 to 7; trailing NULs are trimmed before the
                // comparison.
                actualSignature = (new String(pBinaryReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd('\0');
                // An all-zero signature counts as success with a checksum of 0; this is the state
                // of a buffer that has never been filled.
                if (actualSignature.Length == 0)
                {
                    bSuccess = true;
                    return bSuccess;
                }
                if (actualSignature.CompareTo(expectedSignature) != 0)
                {
                    return bSuccess;
                }
                // Skips bytes 8 to 10, so the checksum is the byte at offset 11 of the header.
                pBinaryReader.ReadBytes(3);
                bChecksum = pBinaryReader.ReadByte();
                bSuccess = true;
                pVal = bChecksum;
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException e)
            {
                // Only I/O errors other than end of stream are logged and rethrown; a short read
                // ends quietly with the result so far.
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                // The reader and stream are closed on every path, including the rethrow above.
                pBinaryReader.Close();
                pMemoryStream.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Walks the descriptors from offset 32 of the managed copy, skipping the other devices by
        /// their stored length, and decodes only the one at ulDeviceIndex.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            EasyVoltageDeviceDescription oEasyVoltageDeviceDescription = pEasyVoltageDeviceDescription;

            if (dataBuffer.Length == 0)
            {
                return;
            }
            if (ulDeviceDescriptorCount == 0)
            {
                return;
            }
            if (ulDeviceIndex >= ulDeviceDescriptorCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            MemoryStream pMemoryStream = new MemoryStream(dataBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                String expectedSignature = STR_EZVOLT_SIGNATURE;
                String actualSignature = String.Empty;

                actualSignature = (new String(pBinaryReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd('\0');
                // Unlike the signature probe, this has no empty-signature shortcut: an unfilled
                // buffer or one with another signature leaves the description blank.
                if (actualSignature.CompareTo(expectedSignature) != 0)
                {
                    return;
                }
                // Skips the rest of the 32-byte header: the 8 signature bytes plus these 24 put
                // the first descriptor at offset 32.
                pBinaryReader.ReadBytes(24);
                UInt64 attrValue = 0;
                UInt16 classification = 0;
                UInt32 rangeCount = 0;
                int blockLength = 0;
                for (UInt64 deviceIndex = 0; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
                {
                    // RetrieveSetupDeviceLength peeks at the length stored 20 bytes into the
                    // descriptor and restores the position, so reading that many bytes from the
                    // descriptor start lands on the next descriptor; for example, a stored length
                    // of 52 moves from offset 32 to 84.
                    if (deviceIndex != ulDeviceIndex)
                    {
                        int nSetupDeviceLength = 0;
                        RetrieveSetupDeviceLength(ref pBinaryReader, true, out nSetupDeviceLength);
                        pBinaryReader.ReadBytes(nSetupDeviceLength);
                        continue;
                    }
                    // Descriptor layout from its start: token id (8 bytes), attribute (4), default
                    // value (4), current value (4), length (4), 8 skipped bytes, range count (4),
                    // then 16 bytes per range and the optional string blocks.
                    oEasyVoltageDeviceDescription.StringTokenId = pBinaryReader.ReadUInt64();
                    attrValue = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.AttributeValue = attrValue;
                    // The attribute packs bits 0-7 application id, bits 8-15 classification (0xFE
                    // means show-only), bit 16 bypass support, bit 17 bypass state, bits 18-20 the
                    // I2C count, and bits 21-24 four flags. For example, 0x0140FE03 gives
                    // application id 3, show-only, and the option and unit string flags.
                    oEasyVoltageDeviceDescription.Attribute.ApplicationId = (Byte)(attrValue & 0xFF);
                    classification = (UInt16)(attrValue & 0xFF00);
                    oEasyVoltageDeviceDescription.Attribute.bShowOnly = (classification == 0xFE00) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.Classification = (Byte)(classification >> 8);
                    // Each flag mask is a single bit of at least 0x10000, so the > 0x1 test is the
                    // same as a non-zero test.
                    oEasyVoltageDeviceDescription.Attribute.bByPassSupport = ((attrValue & 0x10000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bByPassState = ((attrValue & 0x20000) > 0x1) ? true : false;
                    // 0x38 * 0x8000 = 0x1C0000, so the mask covers bits 18-20 and the shift is 18.
                    // For example, all three set gives 0x1C0000 >> 18 = 7.
                    oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = (Byte)((attrValue & Convert.ToUInt32(0x38) * 0x8000) >> 18);
                    oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = ((attrValue & 0x200000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = ((attrValue & 0x400000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bModified = ((attrValue & 0x800000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = ((attrValue & 0x1000000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.DefaultValue = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.CurrentValue = pBinaryReader.ReadUInt32();
                    // These four bytes are the descriptor length that RetrieveSetupDeviceLength
                    // reads when skipping a device.
                    pBinaryReader.ReadUInt32(); //Skip 4 bytes
                    pBinaryReader.ReadBytes(8); //Skip 8 bytes
                    // The range count drives the loop below, and each range takes 16 bytes; for
                    // example, 3 ranges consume 48 bytes before the string blocks.
                    rangeCount = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.DeviceSettingCount = rangeCount;
                    for (UInt32 rangeIndex = 0; rangeIndex < rangeCount; rangeIndex++)
                    {
                        EasyValueRange oEasyValueRange = new EasyValueRange();
                        oEasyValueRange.Precision = pBinaryReader.ReadUInt32();
                        oEasyValueRange.BaseValue = pBinaryReader.ReadUInt32();
                        oEasyValueRange.Increment = pBinaryReader.ReadUInt32();
                        oEasyValueRange.MaximumValue = pBinaryReader.ReadUInt32();
                        oEasyVoltageDeviceDescription.ValueRanges.Add(oEasyValueRange);
                    }
                    oEasyVoltageDeviceDescription.UnitString = String.Empty;
                    oEasyVoltageDeviceDescription.SpecialString = String.Empty;
                    // Each string block is a 32-bit byte count followed by that many bytes; when
                    // the count is zero or less, no bytes are read after the count.
                    if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
                    {
                        blockLength = pBinaryReader.ReadInt32();
                        if (blockLength > 0)
                        {
                            Byte[] stringBuffer = new Byte[blockLength];
                            String pVal = String.Empty;
                            stringBuffer = pBinaryReader.ReadBytes(blockLength);
                            RetrieveSpecialString(ref stringBuffer, ref pVal);
                            oEasyVoltageDeviceDescription.SpecialString = pVal;
                        }
                    }
                    // Every exit from the target iteration is a break, because the target
                    // descriptor is the last one this walk needs.
                    if (!oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
                    {
                        break;
                    }
                    blockLength = pBinaryReader.ReadInt32();
                    if (blockLength <= 0)
                    {
                        break;
                    }
                    Byte[] _stringBuffer = new Byte[blockLength];
                    String _unitString = String.Empty;
                    _stringBuffer = pBinaryReader.ReadBytes(blockLength);
                    RetrieveUnitString(ref _stringBuffer, ref _unitString);
                    oEasyVoltageDeviceDescription.UnitString = _unitString;
                    break;
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException e)
            {
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
            }
        }

        /// <summary>
        /// Decodes every descriptor in order into new description objects. Unlike the single-device
        /// walk, it never uses the length field, so each descriptor's range and string blocks must
        /// be read completely to land on the next one.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            if (pEasyVoltageDeviceDescriptions.Count > 0)
            {
                pEasyVoltageDeviceDescriptions.Clear();
            }
            if (ulDeviceDescriptorCount == 0)
            {
                return;
            }
            if (dataBuffer.Length == 0)
            {
                return;
            }

            MemoryStream pMemoryStream = new MemoryStream(dataBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                String expectedSignature = STR_EZVOLT_SIGNATURE;
                String actualSignature = String.Empty;

                actualSignature = (new String(pBinaryReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd('\0');
                if (actualSignature.CompareTo(expectedSignature) != 0)
                {
                    return;
                }
                pBinaryReader.ReadBytes(24);
                UInt64 attrValue = 0;
                UInt16 classification = 0;
                UInt32 rangeCount = 0;
                int blockLength = 0;
                for (UInt64 deviceIndex = 0; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
                {
                    EasyVoltageDeviceDescription oEasyVoltageDeviceDescription = new EasyVoltageDeviceDescription();
                    oEasyVoltageDeviceDescription.StringTokenId = pBinaryReader.ReadUInt64();
                    attrValue = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.AttributeValue = attrValue;
                    oEasyVoltageDeviceDescription.Attribute.ApplicationId = (Byte)(attrValue & 0xFF);
                    classification = (UInt16)(attrValue & 0xFF00);
                    oEasyVoltageDeviceDescription.Attribute.bShowOnly = (classification == 0xFE00) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.Classification = (Byte)(classification >> 8);
                    oEasyVoltageDeviceDescription.Attribute.bByPassSupport = ((attrValue & 0x10000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bByPassState = ((attrValue & 0x20000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = (Byte)((attrValue & Convert.ToUInt32(0x38) * 0x8000) >> 18);
                    oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = ((attrValue & 0x200000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = ((attrValue & 0x400000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bModified = ((attrValue & 0x800000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = ((attrValue & 0x1000000) > 0x1) ? true : false;
                    oEasyVoltageDeviceDescription.DefaultValue = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.CurrentValue = pBinaryReader.ReadUInt32();
                    pBinaryReader.ReadUInt32(); //Skip 4 bytes
                    pBinaryReader.ReadBytes(8); //Skip 8 bytes
                    rangeCount = pBinaryReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.DeviceSettingCount = rangeCount;
                    for (UInt32 rangeIndex = 0; rangeIndex < rangeCount; rangeIndex++)
                    {
                        EasyValueRange oEasyValueRange = new EasyValueRange();
                        oEasyValueRange.Precision = pBinaryReader.ReadUInt32();
                        oEasyValueRange.BaseValue = pBinaryReader.ReadUInt32();
                        oEasyValueRange.Increment = pBinaryReader.ReadUInt32();
                        oEasyValueRange.MaximumValue = pBinaryReader.ReadUInt32();
                        oEasyVoltageDeviceDescription.ValueRanges.Add(oEasyValueRange);
                    }
                    oEasyVoltageDeviceDescription.UnitString = String.Empty;
                    oEasyVoltageDeviceDescription.SpecialString = String.Empty;
                    if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
                    {
                        blockLength = pBinaryReader.ReadInt32();
                        if (blockLength > 0)
                        {
                            Byte[] stringBuffer = new Byte[blockLength];
                            String pVal = String.Empty;
                            stringBuffer = pBinaryReader.ReadBytes(blockLength);
                            RetrieveSpecialString(ref stringBuffer, ref pVal);
                            oEasyVoltageDeviceDescription.SpecialString = pVal;
                        }
                    }
                    if (oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
                    {
                        blockLength = pBinaryReader.ReadInt32();
                        if (blockLength > 0)
                        {
                            Byte[] stringBuffer = new Byte[blockLength];
                            String pVal = String.Empty;
                            stringBuffer = pBinaryReader.ReadBytes(blockLength);
                            RetrieveUnitString(ref stringBuffer, ref pVal);
                            oEasyVoltageDeviceDescription.UnitString = pVal;
                        }
                    }
                    // A descriptor is added only after it is fully read; an end of stream partway
                    // through drops it and keeps those already added, through the silent catch
                    // below.
                    pEasyVoltageDeviceDescriptions.Add(oEasyVoltageDeviceDescription);
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException e)
            {
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
            }
        }

        /// <summary>
        /// Reads a descriptor's length field without moving the reader. With the flag true, the
        /// reader must be at a descriptor start: it skips 20 bytes, reads the length and returns to
        /// the start. With the flag false, it reads at the current position, which must be the
        /// length field, and leaves the reader 20 bytes earlier.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, bool bSkipToSetupDeviceLength, out int blockLength)
        {
            long oldPosition = 0;

            blockLength = 0;
            oldPosition = pBinaryReader.BaseStream.Position;

            try
            {
                if (bSkipToSetupDeviceLength)
                {
                    pBinaryReader.ReadBytes(20);
                }
                // An end of stream here leaves blockLength at 0.
                blockLength = pBinaryReader.ReadInt32();
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException e)
            {
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                // Example for the false case: after the current value is read, the reader sits at
                // offset 20 of the descriptor. The length is read there, the position is put back
                // to 20 and then moved to 0, so skipping the length reaches the next descriptor.
                pBinaryReader.BaseStream.Position = oldPosition;
                if (!bSkipToSetupDeviceLength)
                {
                    pBinaryReader.BaseStream.Position -= 20;
                }
            }
        }

        /// <summary>
        /// Decodes a NUL-ended unit string with the reader's default UTF-8 decoding. A single NUL
        /// is dropped and reading continues; two NULs in a row end the string after one more byte
        /// is consumed. For example, the bytes m, V, 0, 0, 0 give "mV".
        /// </summary>
        private bool RetrieveUnitString(ref Byte[] stringBuffer, ref String pVal)
        {
            bool bSuccess = false;
            String retVal = String.Empty;
            char character;
            bool bNull = false;

            pVal = String.Empty;
            MemoryStream pMemoryStream = new MemoryStream(stringBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                while (true)
                {
                    character = pBinaryReader.ReadChar();
                    if (character > 0)
                    {
                        retVal += character.ToString();
                        bNull = false;
                        continue;
                    }
                    if (bNull)
                    {
                        pBinaryReader.ReadByte();
                        bSuccess = true;
                        break;
                    }
                    bNull = true;
                }
                bNull = false;
            }
            catch (EndOfStreamException)
            {
                // Running off the end of the block also counts as success, so a string without its
                // terminator is kept whole.
                bSuccess = true;
            }
            catch (IOException e)
            {
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
                if (bSuccess)
                {
                    // Any two-character result ending in C, such as a degree sign followed by C,
                    // is replaced by the single character ℃.
                    if ((retVal.Length == 2) && (retVal.EndsWith("C")))
                    {
                        retVal = "℃";
                    }
                    pVal = retVal;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Decodes a list of id and name pairs into text of the form id=name, with a trailing
        /// comma; for example, entries 0 "Auto" and 1 "Manual" give "0=Auto,1=Manual,". Each entry
        /// is a 32-bit id, then a name ended by two NULs plus one byte, then two skipped bytes.
        /// </summary>
        private bool RetrieveSpecialString(ref Byte[] stringBuffer, ref String pVal)
        {
            bool bSuccess = false;
            int valueId = 0;
            String valueName = String.Empty;
            String tempString = String.Empty;
            String settingString = String.Empty;
            String specialString = String.Empty;
            char character;
            bool bNull = false;

            pVal = String.Empty;
            MemoryStream pMemoryStream = new MemoryStream(stringBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                while (true)
                {
                    // The outer loop has no normal exit: reaching the end of the block is the only
                    // way it ends and the only way the result is marked successful.
                    valueId = pBinaryReader.ReadInt32();
                    while (true)
                    {
                        character = pBinaryReader.ReadChar();
                        if (character > 0)
                        {
                            tempString += character.ToString();
                            bNull = false;
                            continue;
                        }
                        if (bNull)
                        {
                            pBinaryReader.ReadByte();
                            break;
                        }
                        bNull = true;
                    }
                    valueName = tempString;
                    settingString = valueId + "=" + valueName + ",";
                    specialString += settingString;
                    // ReadBytes does not throw at the end of the block, so after the last entry it
                    // is the next ReadInt32 that raises the end-of-stream exception.
                    pBinaryReader.ReadBytes(2);
                    tempString = String.Empty;
                    settingString = String.Empty;
                    valueName = String.Empty;
                    bNull = false;
                }
            }
            catch (EndOfStreamException)
            {
                // An entry cut short by the end of the block is discarded, because text is
                // appended only after a whole entry has been read.
                bSuccess = true;
            }
            catch (IOException e)
            {
                Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
                if (bSuccess)
                {
                    pVal = specialString;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Patches one descriptor in place in mapped physical memory through an
        /// UnmanagedMemoryStream over Length bytes. The header signature is not checked here; the
        /// first 32 bytes are simply skipped.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(UInt32 physicalMemoryAddress, ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, UInt64 newVal)
        {
            bool bSuccess = false;
            UInt32 attrVal = 0;
            UInt32 curVal = 0;
            Int64 offsetAttr = 0;
            Int64 offsetCurVal = 0;
            UInt64 virtualMemoryAddress = 0;
            virtualMemoryAddress = Norrano.NativeFunctions.NativeYccMethods.MapMemEx((Int64)physicalMemoryAddress, (UInt64)m_headerParser.Length);
            if (virtualMemoryAddress == 0)
            {
                return bSuccess;
            }

            Byte* tmpPtr = (Byte*)virtualMemoryAddress;
            UnmanagedMemoryStream pMemoryStream = new UnmanagedMemoryStream(tmpPtr, m_headerParser.Length, m_headerParser.Length, FileAccess.ReadWrite);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                // Only the low 32 bits of newVal are stored; for example, 0x100000005 becomes 5.
                curVal = (UInt32)newVal;
                pBinaryReader.ReadBytes(32);
                for (UInt32 deviceIndex = 0; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
                {
                    if (deviceIndex != ulDeviceIndex)
                    {
                        int nSetupDeviceLength = 0;
                        RetrieveSetupDeviceLength(ref pBinaryReader, true, out nSetupDeviceLength);
                        pBinaryReader.ReadBytes(nSetupDeviceLength);
                        continue;
                    }
                    pBinaryReader.ReadInt64(); //Skip 64 bits.
                    offsetAttr = pBinaryReader.BaseStream.Position;
                    // Bit 23 is the bit the decoders report as bModified, and bit 17 is
                    // bByPassState. For example, a stored 0x00030005 becomes 0x00830005, then
                    // 0x00810005, because bit 16 is set.
                    attrVal = pBinaryReader.ReadUInt32() | 0x00800000; //set bit 23.
                    if ((attrVal & 0x00010000) == 0x00010000) //Check bit 16.
                    {
                        attrVal &= 0xFFFDFFFF; //Clear bit 17.
                    }
                    pBinaryReader.ReadInt32(); //Skip 4 bytes
                    offsetCurVal = pBinaryReader.BaseStream.Position;
                    // When the stored value already equals the new one, nothing is written, not
                    // even the attribute bits, and the method still reports success.
                    if (pBinaryReader.ReadUInt32() == curVal)
                    {
                        bSuccess = true;
                        break;
                    }
                    // BitConverter uses the machine's byte order while BinaryReader always reads
                    // little-endian, so the written fields match what was read on little-endian
                    // machines.
                    byte[] newAttrVal = BitConverter.GetBytes(attrVal);
                    byte[] newCurVal = BitConverter.GetBytes(curVal);
                    // Attribute and value are written at the positions recorded while reading,
                    // after the reader has already moved past them.
                    pBinaryReader.BaseStream.Position = offsetAttr;
                    pBinaryReader.BaseStream.Write(newAttrVal, 0, 4);
                    pBinaryReader.BaseStream.Position = offsetCurVal;
                    pBinaryReader.BaseStream.Write(newCurVal, 0, 4);
                    bSuccess = true;
                    break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
                // Once the mapping has succeeded it is released on every path, including when an
                // exception propagates.
                if (virtualMemoryAddress > 0)
                {
                    Norrano.NativeFunctions.NativeYccMethods.UnMapMemEx(virtualMemoryAddress);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Applies a list of new values in one forward pass over the mapped table, so entries must
        /// be in ascending DeviceIndex order with one per device. An entry whose device is already
        /// behind the walk is never matched, and the loop runs to the last descriptor with that
        /// entry and any after it unapplied.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(UInt32 physicalMemoryAddress, ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bSuccess = false;
            UInt32 attrVal = 0;
            UInt32 curVal = 0;
            Int64 offsetAttr = 0;
            Int64 offsetCurVal = 0;
            UInt64 virtualMemoryAddress = 0;
            int index = 0;

            if (oEasyCurrentValues.Count == 0)
            {
                return bSuccess;
            }
            virtualMemoryAddress = Norrano.NativeFunctions.NativeYccMethods.MapMemEx((Int64)physicalMemoryAddress, (UInt64)m_headerParser.Length);
            if (virtualMemoryAddress == 0)
            {
                return bSuccess;
            }

            Byte* tmpPtr = (Byte*)virtualMemoryAddress;
            UnmanagedMemoryStream pMemoryStream = new UnmanagedMemoryStream(tmpPtr, m_headerParser.Length, m_headerParser.Length, FileAccess.ReadWrite);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);

            try
            {
                pBinaryReader.ReadBytes(32);
                for (UInt32 deviceIndex = 0; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
                {
                    if (index >= oEasyCurrentValues.Count)
                    {
                        break;
                    }
                    EasyCurrentValue oEasyCurrentValue = oEasyCurrentValues[index];
                    // An out-of-range index throws after the earlier entries in the list have
                    // already been written to memory.
                    if (oEasyCurrentValue.DeviceIndex >= ulDeviceDescriptorCount)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    if (deviceIndex != oEasyCurrentValue.DeviceIndex)
                    {
                        int nSetupDeviceLength = 0;
                        RetrieveSetupDeviceLength(ref pBinaryReader, true, out nSetupDeviceLength);
                        pBinaryReader.ReadBytes(nSetupDeviceLength);
                        continue;
                    }
                    curVal = (UInt32)oEasyCurrentValue.CurrentValue;
                    pBinaryReader.ReadInt64(); //Skip 64 bits.
                    offsetAttr = pBinaryReader.BaseStream.Position;
                    attrVal = pBinaryReader.ReadUInt32() | 0x00800000; //set bit 23.
                    if ((attrVal & 0x00010000) == 0x00010000) //Check bit 16.
                    {
                        attrVal &= 0xFFFDFFFF; //Clear bit 17.
                    }
                    pBinaryReader.ReadInt32(); //Skip 4 bytes
                    offsetCurVal = pBinaryReader.BaseStream.Position;
                    // Both branches then use the false-flag length peek to return to the
                    // descriptor start and skip the whole descriptor, so the next iteration begins
                    // at the following one.
                    if (pBinaryReader.ReadUInt32() == curVal)
                    {
                        //skip
                        int nSetupDeviceLength = 0;
                        RetrieveSetupDeviceLength(ref pBinaryReader, false, out nSetupDeviceLength);
                        pBinaryReader.ReadBytes(nSetupDeviceLength);
                        index++;
                    }
                    else
                    {
                        byte[] newAttrVal = BitConverter.GetBytes(attrVal);
                        byte[] newCurVal = BitConverter.GetBytes(curVal);
                        pBinaryReader.BaseStream.Position = offsetAttr;
                        pBinaryReader.BaseStream.Write(newAttrVal, 0, 4);
                        pBinaryReader.BaseStream.Position = offsetCurVal;
                        pBinaryReader.BaseStream.Write(newCurVal, 0, 4);
                        //skip
                        int nSetupDeviceLength = 0;
                        RetrieveSetupDeviceLength(ref pBinaryReader, false, out nSetupDeviceLength);
                        pBinaryReader.ReadBytes(nSetupDeviceLength);
                        index++;
                    }
                }
                // Success is reported whether or not every entry in the list was reached.
                bSuccess = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
                if (virtualMemoryAddress > 0)
                {
                    Norrano.NativeFunctions.NativeYccMethods.UnMapMemEx(virtualMemoryAddress);
                }
            }
            return bSuccess;
        }
        #endregion
        #endregion ////////////////////
    }

    /// <summary>
    /// Reports whether the group id feature is supported, and its group number, through one shared
    /// instance created on the first access to Instance. The public constructor also allows
    /// separate instances, each with its own EasyVoltageGroupId.
    /// </summary>
    public class EasyVoltageGroupNumberComWrapper
    {
        #region Private Members and Methods
        private static EasyVoltageGroupNumberComWrapper m_instance;
        private EasyVoltageGroupId m_easyVoltageGroupIdReader;
        #endregion

        #region Constructors and Destructor
        public EasyVoltageGroupNumberComWrapper()
        {
            m_easyVoltageGroupIdReader = new EasyVoltageGroupId();
        }
        #endregion

        #region Properties and Indexers
        public static EasyVoltageGroupNumberComWrapper Instance
        {
            get
            {
                // Creates the instance on the first get and returns the stored one after that.
                return m_instance ?? (m_instance = new EasyVoltageGroupNumberComWrapper());
            }
        }

        public bool IsSupported
        {
            get
            {
                // A missing reader reports unsupported rather than throwing; GroupNumber likewise
                // falls back to 0.
                if (m_easyVoltageGroupIdReader == null)
                {
                    return false;
                }
                return m_easyVoltageGroupIdReader.Supported;
            }
        }

        public uint GroupNumber
        {
            get
            {
                if (m_easyVoltageGroupIdReader == null)
                {
                    return 0;
                }
                return m_easyVoltageGroupIdReader.GroupNumber;
            }
        }
        #endregion
    }
}
