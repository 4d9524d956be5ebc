/*
 * Reads and writes a table of setup device descriptors held in a physical memory buffer, which is
 * located through SMI calls or an SMI data file. EasySetupHeader finds the SMI port, the support
 * flag, the buffer's physical address and its header. EasySetupData uses those values to size a
 * byte buffer, then maps the physical region, copies it and parses each device block into
 * EasySetupDeviceDescription values. Writes go straight into the mapped region: they set bit 16 of
 * the attribute and store the new current value, and then UpdateAttribute is called with command
 * index 101 on the SMI port. A language pack XML file, chosen by the registry language code and
 * the processor vendor, supplies display titles for application IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

using Norrano.SystemManagement;
using Norrano.NativeAPI;
using Norrano.EasyFunctions.DataStructure;


namespace Norrano.EasyFunctions
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds a private copy of the setup buffer and parses it with BinaryReader, which reads
    /// little-endian values. The readers assume a 32-byte header that starts with an 8-byte
    /// signature, followed by one block per device. Each block holds an 8-byte string token ID, an
    /// 8-byte attribute, 4-byte default and current values, a 4-byte block size at offset 24, 8
    /// reserved bytes and a 4-byte setting count. After these come 16 bytes per value range and an
    /// optional length-prefixed unit or special string.
    /// </summary>
    internal class EasySetupData : EasyDataBase
    {
        /// <summary>
        /// Command index passed to UpdateAttribute after each write; EasySetupHeader keeps the same
        /// value for its own SMI queries.
        /// </summary>
        private const uint CMD_INDEX_EZSETUP = 101u;
        /// <summary>
        /// Expected text of the buffer's first 8 bytes; when the trimmed signature differs, parsing
        /// stops early and the defaults stay in place.
        /// </summary>
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";
        /// <summary>
        /// Number of chars read for the signature; trailing NULs are trimmed, so a shorter
        /// signature padded with zeros still compares equal.
        /// </summary>
        private const int MAX_LEN_EZSETUP_SIGNATURE = 8;
        private const string STR_LANGUAGE_FILE_NAME = "EasySetup";

        /// <summary>
        /// Everything after the support check depends on the header. When the header reports no
        /// support, m_dataBuffer stays unset and the physical address keeps its default. The public
        /// methods make the same Supported test and return early before touching either.
        /// </summary>
        public EasySetupData()
            :base()
        {
            m_headerParser = new EasySetupHeader();

            if (!m_headerParser.Supported)
                return;

            // The buffer is sized once from the header Length and reused by every read, so each
            // GetCurrentValue call overwrites the previous snapshot.
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            // Device strings load only when a language file was found; without them, GetTitle
            // finds no match and falls back to the numeric ID whenever the collection is
            // non-empty.
            LanguagePackSupported = InitStringTable();
            if (LanguagePackSupported)
                RetrieveDeviceStringCollectionFromXmlFile(LanguageBaseFilePath, LanguageFilePath, ref m_deviceStrings);
        }

        /// <summary>
        /// Every field of the description is reset before any check. A caller whose read stops
        /// early, because the feature is unsupported or the map failed, still gets zeros, empty
        /// strings and an empty range list rather than stale values.
        /// </summary>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            uint    physicalMemoryAddress   =   0;
            ulong   lpMemoryBaseAddress     =   0;

            pEasySetupDeviceDescription.StringTokenId = 0;
            pEasySetupDeviceDescription.DefaultValue = 0;
            pEasySetupDeviceDescription.CurrentValue = 0;
            pEasySetupDeviceDescription.DeviceSettingCount = 0;
            pEasySetupDeviceDescription.SpecialString = string.Empty;
            pEasySetupDeviceDescription.UnitString = string.Empty;
            pEasySetupDeviceDescription.AttributeValue = 0;
            pEasySetupDeviceDescription.Attribute.cApplicationId = 0;
            pEasySetupDeviceDescription.Attribute.cClassification = 0;
            pEasySetupDeviceDescription.Attribute.bModified = false;
            pEasySetupDeviceDescription.Attribute.bUnitStringAttached = false;
            pEasySetupDeviceDescription.Attribute.bSpecialStringAttached = false;
            pEasySetupDeviceDescription.Attribute.bAutoOption = false;
            pEasySetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ = false;
            pEasySetupDeviceDescription.Attribute.bIndexBaseValue = false;
            pEasySetupDeviceDescription.Attribute.bNormalOptionExistence = false;
            pEasySetupDeviceDescription.Attribute.bExternalReferenceBit = false;
            pEasySetupDeviceDescription.ValueRanges.Clear();

            if (!m_headerParser.Supported)
                return;

            // The index is zero-based; with 5 descriptors, an index of 5 or more throws here
            // rather than walking off the end of the block list.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                // The physical region is mapped only for the copy and is unmapped right after it.
                // The parse below runs on the managed copy, so the descriptors reflect the memory
                // at that moment.
                lpMemoryBaseAddress = NativeYccMethods.MapMemEx((long)physicalMemoryAddress, (ulong)m_headerParser.Length);
                // A zero mapping address means the map failed; the method returns with the reset
                // description.
                if (lpMemoryBaseAddress == 0)
                    return;
                MarshalCopyRawData(lpMemoryBaseAddress, m_dataBuffer, (int)m_headerParser.Length);
                NativeYccMethods.UnMapMemEx(lpMemoryBaseAddress);
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasySetupDeviceDescription);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the list with one description per device, in buffer order. The list is cleared
        /// first, so it comes back empty when the header is unsupported or the map fails.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            uint physicalMemoryAddress = 0;
            ulong lpMemoryBaseAddress = 0;

            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (!m_headerParser.Supported)
                return;

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                lpMemoryBaseAddress = NativeYccMethods.MapMemEx((long)physicalMemoryAddress, (ulong)m_headerParser.Length);
                if (lpMemoryBaseAddress == 0)
                    return;
                MarshalCopyRawData(lpMemoryBaseAddress, m_dataBuffer, (int)m_headerParser.Length);
                NativeYccMethods.UnMapMemEx(lpMemoryBaseAddress);
                RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasySetupDeviceDescriptions);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one device's current value into the mapped buffer and then signals through
        /// UpdateAttribute. The second step runs only when the first returns true, which includes
        /// the case where the value was already equal and nothing was written.
        /// </summary>
        public virtual void SetCurrentValue(ulong ulDeviceIndex, ulong newVal)
        {
            bool bSuccessor = false;
            uint physicalMemoryAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                bSuccessor = UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress, ulDeviceIndex, m_headerParser.DeviceDescriptorCount, newVal);
                if (!bSuccessor)
                    return;
                // The attribute update is sent on the header's SMI port after the memory write, so
                // whatever handles it finds the new value and the modified bit already in place.
                bSuccessor = UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
                if (!bSuccessor)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Batch form of the single-device setter: all listed values are written within one
        /// mapping, and one UpdateAttribute call follows. An empty list returns before anything is
        /// mapped.
        /// </summary>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues) 
        {
            bool bSuccessor = false;
            uint physicalMemoryAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (oEasyCurrentValues.Count == 0)
                return;

            try
            {
                physicalMemoryAddress = m_bufferPhysicalAddress;
                // The list must be ordered by ascending DeviceIndex without repeats; the batch
                // UpdateCurrentValueInPhysicalMemory explains why.
                bSuccessor = UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress, m_headerParser.DeviceDescriptorCount, oEasyCurrentValues);
                if (!bSuccessor)
                    return;
                bSuccessor = UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
                if (!bSuccessor)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up a display title by a linear search of the loaded device strings and takes the
        /// first entry whose Index equals the application ID.
        /// </summary>
        public virtual void GetTitle(ushort applicationID, out string pVal)
        {
            int index = applicationID;
            pVal = string.Empty;

            if (m_deviceStrings.Count == 0)
                return;

            try
            {
                foreach (DeviceString deviceString in m_deviceStrings)
                {
                    if (index == deviceString.Index)
                    {
                        pVal = deviceString.Name;
                        break;
                    }
                }

                // No match, or a match with an empty name, yields the ID in decimal, so ID 7
                // returns "7"; with no strings loaded at all, the result stays empty.
                if (pVal.Length == 0)
                    pVal = applicationID.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Chooses the language pack files and records their paths, returning true when at least
        /// one of them exists. The folder is the working directory joined with
        /// STR_LANGUAGE_FOLDER_NAME and the registry language code.
        /// </summary>
        protected bool InitStringTable()
        {
            bool bLanguagePackSupported = false;

            string  languageCode            = string.Empty;
            string  processorVendorName     = string.Empty;
            string  pBaseFileName           = string.Empty;
            string  pFileName               = string.Empty;
            string  pBaseFilePath           = string.Empty;
            string  pFilePath               = string.Empty;
            bool    isBaseFileExist         = false;
            bool    isFileExist             = false;

            try
            {
                this.RetrieveLanguageCodeFromRegistry(out languageCode);
                pFilePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, languageCode);
                this.RetrieveAbbreviationProcessorVendor(out processorVendorName);
                if (string.Compare(processorVendorName, "I") == 0)
                    RetrieveIntelFileNames(ref pBaseFileName, ref pFileName);
                else
                    RetrieveAmdFileNames(ref pBaseFileName, ref pFileName);
                pBaseFilePath = Path.Combine(pFilePath, pBaseFileName);
                pFilePath = Path.Combine(pFilePath, pFileName);
                isBaseFileExist = File.Exists(pBaseFilePath);
                isFileExist =  File.Exists(pFilePath);
                // When neither file exists, the path properties are left unchanged and false is
                // returned, so the constructor skips loading strings.
                if (!isFileExist && !isBaseFileExist)
                    return bLanguagePackSupported;
                LanguageBaseFilePath = pBaseFilePath;
                LanguageFilePath = isFileExist ? pFilePath : pBaseFilePath;
                bLanguagePackSupported = true;
            }
            catch (Exception)
            {
                throw;
            }

            return bLanguagePackSupported;
        }

        /// <summary>
        /// Every code name, listed or not, reaches the same branch, so both names are
        /// IEasySetup.xml whatever the registry holds.
        /// </summary>
        protected void RetrieveIntelFileNames(ref string pBaseFileName, ref string pFileName)
        {
            pBaseFileName = string.Empty;
            pFileName = string.Empty;
            string strCodeName = string.Empty;
            RetrieveCodeName4WinRegistry(out strCodeName);

            switch (strCodeName)
            {
                case "SandyBridge":
                case "IvyBridge":
                case "SandyBridgeE":
                case "IvyBridgeE":
                case "Haswell":
                default:
                    //The easy setup specification defines only one language pack file name for all Intel series processors.
                    pFileName = string.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
                    pBaseFileName = string.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
                    break;
            }
        }

        /// <summary>
        /// Every code name gives AEasySetup.xml as the specific file, paired with IEasySetup.xml as
        /// the base file.
        /// </summary>
        protected void RetrieveAmdFileNames(ref string pBaseFileName, ref string pFileName)
        {
            pBaseFileName = string.Empty;
            pFileName = string.Empty;
            string strCodeName = string.Empty;
            RetrieveCodeName4WinRegistry(out strCodeName);

            switch (strCodeName)
            {
                case "FM2":
                case "FM2Plus":
                default:
                    pFileName = string.Format("{0}{1}.xml", "A", STR_LANGUAGE_FILE_NAME);
                    pBaseFileName = string.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
                    break;
            }
        }

        /// <summary>
        /// Reads the one-byte checksum at offset 11 of the header, after the 8-byte signature and 3
        /// further bytes.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bSuccessor = false;
            byte Checksum = 0;
            pVal = 0;

            if (dataBuffer.Length == 0)
                return bSuccessor;

            // Buffers shorter than the 32-byte header are rejected with false and a zero checksum.
            if (dataBuffer.Length < 32)
                return bSuccessor;

            MemoryStream memStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(memStream);

            try
            {
                string EzsetupSignature = STR_EZSETUP_SIGNATURE;
                string signature = string.Empty;
                //read signature
                signature = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');

                // An all-NUL signature counts as success with a zero checksum, while a
                // non-matching signature returns false.
                if (signature.Length == 0)
                {
                    bSuccessor = true;
                    return bSuccessor;
                }
                if (signature.CompareTo(EzsetupSignature) != 0)
                {
                    return bSuccessor;
                }
                // skip 3 reserved bytes.
                br.ReadBytes(3);
                //retrieve the checksum
                Checksum = br.ReadByte();
                bSuccessor = true;
                pVal = Checksum;
            }
            catch (EndOfStreamException e)
            {
                // End of stream is logged to the console and treated as failure, leaving pVal at
                // zero.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                br.Close();
                memStream.Close();
            }
            return bSuccessor;
        }

        /// <summary>
        /// Parses only the block at ulDeviceIndex. Earlier blocks are skipped using the size field
        /// each one carries at offset 24, and every branch after the target read breaks out of the
        /// device loop.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ref byte[] dataBuffer, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            EasySetupDeviceDescription oEasySetupDeviceDescription = pEasySetupDeviceDescription;

            if (dataBuffer.Length == 0)
                return;

            if (ulDeviceDescriptorCount == 0)
                return;

            // Checked again here because the method walks blocks by counting; an index past the
            // count would otherwise read beyond the last block.
            if (ulDeviceIndex >= ulDeviceDescriptorCount)
                throw new ArgumentOutOfRangeException();

            MemoryStream dataBufferStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(dataBufferStream);
            try
            {
                string EzsetupSignature = STR_EZSETUP_SIGNATURE;
                string signature = string.Empty;
                //read signature
                signature = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');

                if (signature.CompareTo(EzsetupSignature) != 0)
                {
                    return;
                }
                // skip 24 reserved bytes
                br.ReadBytes(24);

                ulong attribute = 0;
                ushort application_classification = 0;
                uint totalSize = 0, TotalSettingCount = 0;
                int textSize = 0;

                // Each non-target block is skipped by peeking its size, with the reader position
                // restored, and then reading that many bytes. With sizes 60 and 76 and index 2,
                // the reader moves from 32 to 92 to 168 before the target is parsed.
                for (ulong i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        int setupDeviceBlockSize=0;
                        this.RetrieveSetupDeviceLength(ref br, true, out setupDeviceBlockSize);
                        br.ReadBytes(setupDeviceBlockSize);
                        continue;
                    }
                    else
                    {
                        //retrieve the StringTokenId
                        oEasySetupDeviceDescription.StringTokenId = br.ReadUInt64();

                        //retrieve the Attribute value
                        attribute = br.ReadUInt64();
                        // The low byte of the attribute is the application ID and the next byte
                        // the classification. For attribute 0x00110507 that gives ID 7 and
                        // classification 5, with the modified and unit-string flags set.
                        oEasySetupDeviceDescription.AttributeValue = attribute;
                        oEasySetupDeviceDescription.Attribute.cApplicationId = (byte)((attribute) & 0x00FF);
                        application_classification = (ushort)(attribute & 0xFF00);
                        oEasySetupDeviceDescription.Attribute.cClassification = (byte)(application_classification = (ushort)(application_classification >> 8));
                        // Each masked value is either 0 or the bit itself, and the bit always
                        // exceeds the small constant on the right. So each flag is true exactly
                        // when its bit is set; for example, 0x00010000 > 0x10.
                        oEasySetupDeviceDescription.Attribute.bModified = ((attribute & 0x00010000) > 0x10);
                        oEasySetupDeviceDescription.Attribute.bUnitStringAttached = ((attribute & 0x00100000) > 0x14);
                        oEasySetupDeviceDescription.Attribute.bSpecialStringAttached = ((attribute & 0x00200000) > 0x15);
                        oEasySetupDeviceDescription.Attribute.bAutoOption = ((attribute & 0x00400000) > 0x16);
                        oEasySetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ = ((attribute & 0x00800000) > 0x17);
                        oEasySetupDeviceDescription.Attribute.bIndexBaseValue = ((attribute & 0x01000000) > 0x18);
                        oEasySetupDeviceDescription.Attribute.bNormalOptionExistence = ((attribute & 0x02000000) > 0x19);
                        oEasySetupDeviceDescription.Attribute.bExternalReferenceBit = ((attribute & 0x04000000) > 0x1A);

                        //get the default value of the setup device
                        oEasySetupDeviceDescription.DefaultValue = br.ReadUInt32();
                        //get the current value of the setup device
                        oEasySetupDeviceDescription.CurrentValue = br.ReadUInt32();

                        //retrieve the total size value
                        totalSize = br.ReadUInt32();

                        //reserved 8 bytes
                        br.ReadBytes(8);

                        //retrieve the TotalSettingCount value
                        TotalSettingCount = br.ReadUInt32();
                        // Each range is four consecutive 32-bit values, so a count of 3 consumes
                        // 48 bytes. A count larger than the buffer can hold ends in the
                        // EndOfStreamException caught below.
                        oEasySetupDeviceDescription.DeviceSettingCount = TotalSettingCount;

                        //get the range value
                        for (uint r = 0; r < TotalSettingCount; r++)
                        {
                            EasyValueRange easyValueRange = new EasyValueRange();
                            easyValueRange.Precision = br.ReadUInt32();
                            easyValueRange.BaseValue = br.ReadUInt32();
                            easyValueRange.Increment = br.ReadUInt32();
                            easyValueRange.MaximumValue = br.ReadUInt32();
                            oEasySetupDeviceDescription.ValueRanges.Add(easyValueRange);
                        }

                        oEasySetupDeviceDescription.UnitString = string.Empty;
                        oEasySetupDeviceDescription.SpecialString = string.Empty;

                        //retrieve the unit or special string
                        //Here are the format of UnitString or SpecialString:
                        //ulLength unicode_string\0
                        //
                        //ulLength specifies the length of the data
                        //unicode_string contains unicode character to specify the display format
                        ////////////////////////////////////////////////////////////////////////////////////
                        if (oEasySetupDeviceDescription.Attribute.bUnitStringAttached)
                        {
                            //retrieve the unit string of the setup device
                            textSize = br.ReadInt32();
                            // When both string flags are set, only the unit string is read. A
                            // non-positive length leaves the string empty, and the break leaves
                            // the device loop because the target is done.
                            if (textSize <= 0)
                                break;
                            byte[] stringBuffer = new byte[textSize];
                            string pVal = string.Empty;
                            // Here the stored length is used directly as the byte count, so a
                            // length of 12 reads 12 bytes, which RetrieveUnitString decodes as
                            // UTF-16.
                            stringBuffer = br.ReadBytes(textSize);
                            RetrieveUnitString(ref stringBuffer, out pVal);
                            oEasySetupDeviceDescription.UnitString = pVal;
                            break;
                        }
                        else if (oEasySetupDeviceDescription.Attribute.bSpecialStringAttached)
                        {
                            //retrieve the special string of the setup device
                            textSize = br.ReadInt32();
                            if (textSize <= 0) 
                                break;
                            byte[] stringBuffer = new byte[textSize];
                            string pVal = string.Empty;
                            stringBuffer = br.ReadBytes(textSize);
                            // The special string is turned into index=text, entries; see
                            // RetrieveSpecialString for the record format.
                            RetrieveSpecialString(ref stringBuffer, out pVal);
                            oEasySetupDeviceDescription.SpecialString = pVal;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (EndOfStreamException e)
            {
                // A block that runs past the end of the buffer is logged and swallowed. Fields
                // read before the failure keep their values, and the rest stay as reset by the
                // caller.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                // Closing the reader also closes the MemoryStream; neither affects m_dataBuffer,
                // which the next read reuses.
                br.Close();
                dataBufferStream.Close();
            }
        }

        /// <summary>
        /// Parses every block in order into new descriptions. It moves between blocks by jumping to
        /// each block's start plus its total size, so bytes the string parsing leaves unread never
        /// shift the next read.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceDescriptorCount, ref byte[] dataBuffer, ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (dataBuffer.Length == 0)
                return;

            if (ulDeviceDescriptorCount == 0)
                return;

            MemoryStream dataBufferStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(dataBufferStream);
            try
            {
                string EzsetupSignature = STR_EZSETUP_SIGNATURE;
                string signature = string.Empty;
                //read signature
                signature = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');

                if (signature.CompareTo(EzsetupSignature) != 0)
                {
                    return;
                }
                // skip 24 reserved bytes
                br.ReadBytes(24);

                ulong attribute = 0;
                ushort application_classification = 0;
                uint totalSize = 0, TotalSettingCount = 0;
                int textSize = 0;
                long currentFileOffset = 0;

                // The increment i--,i++ nets to zero; the counter really advances at ++i near the
                // end of the body, which also decides whether to seek to the next block. With 3
                // devices, i goes 0, 1, 2, and the loop ends when ++i makes it 3.
                for (ulong i = 0; i < ulDeviceDescriptorCount; i--,i++)
                {
                    EasySetupDeviceDescription oEasySetupDeviceDescription = new EasySetupDeviceDescription();
                    // The block start is remembered so the seek below lands at start plus
                    // totalSize, however many bytes the string parsing consumed.
                    currentFileOffset = br.BaseStream.Position;
                    //retrieve the StringTokenId
                    oEasySetupDeviceDescription.StringTokenId = br.ReadUInt64();

                    //retrieve the Attribute value
                    attribute = br.ReadUInt64();
                    oEasySetupDeviceDescription.AttributeValue = attribute;
                    oEasySetupDeviceDescription.Attribute.cApplicationId = (byte)((attribute) & 0x00FF);
                    application_classification = (ushort)(attribute & 0xFF00);
                    oEasySetupDeviceDescription.Attribute.cClassification = (byte)(application_classification = (ushort)(application_classification >> 8));
                    oEasySetupDeviceDescription.Attribute.bModified = ((attribute & 0x00010000) > 0x10);
                    oEasySetupDeviceDescription.Attribute.bUnitStringAttached = ((attribute & 0x00100000) > 0x14);
                    oEasySetupDeviceDescription.Attribute.bSpecialStringAttached = ((attribute & 0x00200000) > 0x15);
                    oEasySetupDeviceDescription.Attribute.bAutoOption = ((attribute & 0x00400000) > 0x16);
                    oEasySetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ = ((attribute & 0x00800000) > 0x17);
                    oEasySetupDeviceDescription.Attribute.bIndexBaseValue = ((attribute & 0x01000000) > 0x18);
                    oEasySetupDeviceDescription.Attribute.bNormalOptionExistence = ((attribute & 0x02000000) > 0x19);
                    oEasySetupDeviceDescription.Attribute.bExternalReferenceBit = ((attribute & 0x04000000) > 0x1A);

                    //get the default value of the setup device
                    oEasySetupDeviceDescription.DefaultValue = br.ReadUInt32();
                    //get the current value of the setup device
                    oEasySetupDeviceDescription.CurrentValue = br.ReadUInt32();

                    //retrieve the total size value
                    totalSize = br.ReadUInt32();

                    //reserved 8 bytes
                    br.ReadBytes(8);

                    //retrieve the TotalSettingCount value
                    TotalSettingCount = br.ReadUInt32();
                    oEasySetupDeviceDescription.DeviceSettingCount = TotalSettingCount;

                    //get the range value
                    for (uint r = 0; r < TotalSettingCount; r++)
                    {
                        EasyValueRange easyValueRange = new EasyValueRange();
                        easyValueRange.Precision = br.ReadUInt32();
                        easyValueRange.BaseValue = br.ReadUInt32();
                        easyValueRange.Increment = br.ReadUInt32();
                        easyValueRange.MaximumValue = br.ReadUInt32();
                        oEasySetupDeviceDescription.ValueRanges.Add(easyValueRange);
                    }

                    oEasySetupDeviceDescription.UnitString = string.Empty;
                    oEasySetupDeviceDescription.SpecialString = string.Empty;

                    //retrieve the unit or special string
                    if (oEasySetupDeviceDescription.Attribute.bUnitStringAttached)
                    {
                        //retrieve the unit string of the setup device
                        textSize = br.ReadInt32();
                        // The stored length includes its own 4 bytes, so 4 is subtracted; a stored
                        // value of 14 reads 10 bytes, which are five UTF-16 code units.
                        if (textSize > 0)
                        {
                            //EzSetup SPec doesn't consider 4 bytes for string length
                            textSize -= 4;
                            byte[] stringBuffer = new byte[textSize];
                            string pVal = string.Empty;
                            stringBuffer = br.ReadBytes(textSize);
                            RetrieveUnitString(ref stringBuffer, out pVal);
                            oEasySetupDeviceDescription.UnitString = pVal;
                        }
                    }
                    else if (oEasySetupDeviceDescription.Attribute.bSpecialStringAttached)
                    {
                        //retrieve the special string of the setup device
                        textSize = br.ReadInt32();
                        if (textSize > 0)
                        {
                            //EzSetup SPec doesn't consider 4 bytes for string length
                            textSize -= 4;
                            byte[] stringBuffer = new byte[textSize];
                            string pVal = string.Empty;
                            stringBuffer = br.ReadBytes(textSize);
                            RetrieveSpecialString(ref stringBuffer, out pVal);
                            oEasySetupDeviceDescription.SpecialString = pVal;
                        }
                    }
                    //add to the collection
                    pEasySetupDeviceDescriptions.Add(oEasySetupDeviceDescription);
                    //adjust the position to next setup device block
                    if (++i < ulDeviceDescriptorCount)
                    {
                        br.BaseStream.Position = currentFileOffset;
                        br.BaseStream.Position += totalSize;
                    }
                }
            }
            catch (EndOfStreamException e)
            {
                // End of stream stops the parse quietly and leaves the list with the blocks
                // completed so far.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                br.Close();
                dataBufferStream.Close();
            }
        }

        /// <summary>
        /// Peeks the 32-bit block size without moving the reader. With bSkipToSetupDeviceLength
        /// true, the reader must be at a block start and the size is read at offset 24. With false,
        /// the reader must already be at offset 24, just after the current value, and on exit it is
        /// moved back 24 bytes to the block start, so callers can skip the whole block with one
        /// read.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, bool bSkipToSetupDeviceLength, out int blockLength)
        {
            long currentFileOffset = 0;

            blockLength = 0;
            currentFileOffset = pBinaryReader.BaseStream.Position;
            try
            {
                if (bSkipToSetupDeviceLength)
                    pBinaryReader.ReadBytes(24);
                // A size read past the end of the buffer is logged and left at 0, so the caller's
                // skip reads nothing and the walk does not advance.
                blockLength = (int)pBinaryReader.ReadInt32();
            }
            catch (EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                // The position is restored in finally, even after a failed read, so the caller's
                // position rules hold in every case.
                pBinaryReader.BaseStream.Position = currentFileOffset;
                if (!bSkipToSetupDeviceLength)
                    pBinaryReader.BaseStream.Position -= 24;
            }
        }

        /// <summary>
        /// Decodes the bytes as UTF-16 little-endian and trims trailing NULs. The returned flag is
        /// false in every case, and the callers here do not use it.
        /// </summary>
        private bool RetrieveUnitString(ref byte[] stringBuffer, out string pVal)
        {
            bool bSuccessor = false;
            pVal = System.Text.Encoding.Unicode.GetString(stringBuffer).TrimEnd('\0');

            return bSuccessor;
        }

        /// <summary>
        /// Turns a special string buffer into a list of index=text, entries. Each record is a
        /// 32-bit index followed by a NUL-terminated UTF-16 string and two further bytes, and
        /// records repeat until the buffer runs out.
        /// </summary>
        private bool RetrieveSpecialString(ref byte[] stringBuffer, out string pVal)
        {
            bool bSuccessor = false;
            int index = 0;
            string strOne = string.Empty, strTemp = string.Empty, strTwo = string.Empty, strResults = string.Empty;
            char chOne;
            bool bChFlag = false;

            pVal = string.Empty;

            MemoryStream pMemStream = new MemoryStream(stringBuffer);
            BinaryReader br = new BinaryReader(pMemStream);

            try
            {
                while (1>0)
                {
                    // The outer loop has no exit condition. Reaching the end of the buffer raises
                    // EndOfStreamException, which is the normal way out and marks the parse as
                    // successful.
                    index = (int)br.ReadInt32();

                    while (1>0)
                    {
                        // BinaryReader uses its default UTF-8 decoding here, so each UTF-16 code
                        // unit of a plain character arrives as the character followed by a zero
                        // char. A zero sets bChFlag, a non-zero clears it, and a second zero in a
                        // row marks the terminator.
                        chOne = (char)br.ReadChar();
                        if (chOne > 0)
                        {
                            strTemp = strTemp + chOne;
                            bChFlag = false;
                            continue;
                        }
                        else
                        {
                            // Trace for A followed by the terminator, bytes 41 00 00 00: A is
                            // appended and the next 00 sets the flag. The third byte is a zero
                            // while the flag is set, so the fourth byte is read and the inner loop
                            // ends.
                            if (bChFlag)
                            {
                                br.ReadByte();
                                break;
                            }
                            bChFlag = true;
                            continue;
                        }
                    }

                    strOne = strTemp;
                    // With index 1 and text Auto, this appends 1=Auto, to the result; each entry
                    // ends with its own comma.
                    strTwo = string.Format("{0}{1}{2}{3}",index, "=", strOne, ",");
                    strResults = strResults + strTwo;
                    // The two bytes that follow each string are skipped before the next index is
                    // read.
                    br.ReadBytes(2);

                    //reset parameters for retrieving new value
                    strTemp = string.Empty;
                    strTwo = string.Empty;
                    strOne = string.Empty;
                    bChFlag = false;
                }
            }
            catch (EndOfStreamException e)
            {
                // End of stream here means success. Text of a record cut off partway is discarded,
                // because only completed entries were appended to strResults.
                Console.WriteLine("{0} caught and ignored. Using default values.",e.GetType().Name);
                bSuccessor = true;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                br.Close();
                pMemStream.Close();

                // pVal gets the collected entries only on success; after an IOException it stays
                // empty.
                if (bSuccessor)
                    pVal = strResults;
            }

            return bSuccessor;
        }

        /// <summary>
        /// Writes one device's current value directly into the mapped physical buffer. Only the
        /// target block's attribute and current value change, and the reader serves both for
        /// walking blocks and, through its BaseStream, for the writes.
        /// </summary>
        private bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ulong newVal)
        {
            bool bSuccessor = false;
            int currentVal = 0;
            int newval = 0;
            long signatureOffset = 0;
            long currentValOffset = 0;
            ulong lpMemoryBaseAddress = 0;

            unsafe
            {
                lpMemoryBaseAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, (ulong)m_headerParser.Length);
                if (lpMemoryBaseAddress == 0)
                    return bSuccessor;

                byte* pChar = (byte*)lpMemoryBaseAddress;
                // The stream is given the header Length as both length and capacity, so reads and
                // writes stay within the mapped span.
                UnmanagedMemoryStream stream = new UnmanagedMemoryStream(pChar, m_headerParser.Length, m_headerParser.Length,
                    FileAccess.ReadWrite);
                BinaryReader br = new BinaryReader(stream);

                try
                {
                    // Only the low 32 bits of the new value are written, since the field is 4
                    // bytes; 0x100000005 becomes 5.
                    newval = (int)newVal;
                    // skip 32 bytes.
                    br.ReadBytes(32);
                    // After the 32-byte header, non-target blocks are skipped by their stored
                    // size, as in the single-device parse.
                    for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                    {
                        if (i != ulDeviceIndex)
                        {
                            int setupDeviceBlockSize = 0;
                            this.RetrieveSetupDeviceLength(ref br, true, out setupDeviceBlockSize);
                            br.ReadBytes(setupDeviceBlockSize);
                            continue;
                        }
                        else
                        {
                            long val = 0;
                            long vad = 0;
                            //gets the string token id.
                            br.ReadInt64();
                            // The attribute offset, 8 bytes into the block, is recorded so the
                            // attribute can be rewritten.
                            signatureOffset = br.BaseStream.Position;
                            //gets the attribute value.
                            val = br.ReadInt64();
                            // Setting bit 16 marks the device as modified, the same bit the parser
                            // reports as bModified; 0x00100507 becomes 0x00110507.
                            vad = val | 0x00010000;
                            //gets the default value.
                            br.ReadInt32();
                            currentValOffset = br.BaseStream.Position;
                            //gets the current value.
                            currentVal = br.ReadInt32();
                            // When the value is already equal, nothing is written but true is
                            // still returned, so SetCurrentValue goes on to call UpdateAttribute.
                            if (currentVal == newval)
                            {
                                bSuccessor = true;
                                break;
                            }
                            else
                            {
                                // BitConverter produces bytes in the machine's byte order, which
                                // matches the little-endian reads of BinaryReader on a
                                // little-endian system. The attribute is written as 8 bytes and
                                // the value as 4.
                                byte[] chVal = BitConverter.GetBytes(vad);
                                byte[] intVal = BitConverter.GetBytes(newval);
                                br.BaseStream.Position = signatureOffset;
                                br.BaseStream.Write(chVal, 0, 8);
                                br.BaseStream.Position = currentValOffset;
                                br.BaseStream.Write(intVal, 0, 4);
                                bSuccessor = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    br.Close();
                    stream.Close();
                    // The region is unmapped in finally, so this also runs after an exception from
                    // the walk.
                    if(lpMemoryBaseAddress > 0)
                        NativeYccMethods.UnMapMemEx(lpMemoryBaseAddress);
                }

            }
            return bSuccessor;
        }

        /// <summary>
        /// Applies a list of new values in one walk over the blocks. The list index advances only
        /// when its device is reached, so entries must be sorted by ascending DeviceIndex. For [3,
        /// 1], device 3 is written, entry 1 is never matched because block 1 is already behind, and
        /// the walk ends with true.
        /// </summary>
        private bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bSuccessor = false;
            int currentVal = 0;
            int newval = 0;
            long signatureOffset = 0;
            long currentValOffset = 0;
            ulong lpMemoryBaseAddress = 0;
            int index = 0;
            EasyCurrentValue oEasyCurrentValue;

            unsafe
            {
                lpMemoryBaseAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, (ulong)m_headerParser.Length);
                if (lpMemoryBaseAddress == 0)
                    return bSuccessor;

                byte* pChar = (byte*)lpMemoryBaseAddress;
                UnmanagedMemoryStream stream = new UnmanagedMemoryStream(pChar, m_headerParser.Length, m_headerParser.Length,
                    FileAccess.ReadWrite);
                BinaryReader br = new BinaryReader(stream);

                try
                {
                    // skip 32 bytes.
                    br.ReadBytes(32);
                    for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                    {
                        // Once every entry has been applied, the walk stops early instead of
                        // skipping the remaining blocks.
                        if (index >= oEasyCurrentValues.Count)
                            break;

                        oEasyCurrentValue = oEasyCurrentValues[index];
                        // An out-of-range DeviceIndex throws only when that entry becomes current,
                        // so the entries before it are already written to memory.
                        if (oEasyCurrentValue.DeviceIndex >= ulDeviceDescriptorCount)
                            throw new IndexOutOfRangeException();

                        if (i != oEasyCurrentValue.DeviceIndex)
                        {
                            int setupDeviceBlockSize = 0;
                            this.RetrieveSetupDeviceLength(ref br, true, out setupDeviceBlockSize);
                            br.ReadBytes(setupDeviceBlockSize);
                            continue;
                        }
                        else
                        {
                            newval = (int)oEasyCurrentValue.CurrentValue;
                            long val = 0;
                            long vad = 0;
                            //gets the string token id.
                            br.ReadInt64();
                            signatureOffset = br.BaseStream.Position;
                            //gets the attribute value.
                            val = br.ReadInt64();
                            vad = val | 0x00010000;
                            //gets the default value.
                            br.ReadInt32();
                            currentValOffset = br.BaseStream.Position;
                            //gets the current value.
                            currentVal = br.ReadInt32();
                            // After reading the current value, the reader sits at offset 24. The
                            // size is therefore peeked with the skip flag false, which moves back
                            // to the block start before the whole block is skipped.
                            if (currentVal == newval)
                            {
                                int setupDeviceBlockSize = 0;
                                this.RetrieveSetupDeviceLength(ref br, false, out setupDeviceBlockSize);
                                br.ReadBytes(setupDeviceBlockSize);
                                index++;
                                continue;
                            }
                            else
                            {
                                // Same write as in the single-device case: the attribute with bit
                                // 16 set, then the low 32 bits of the value.
                                byte[] chVal = BitConverter.GetBytes(vad);
                                byte[] intVal = BitConverter.GetBytes(newval);
                                br.BaseStream.Position = signatureOffset;
                                br.BaseStream.Write(chVal, 0, 8);
                                br.BaseStream.Position = currentValOffset;
                                br.BaseStream.Write(intVal, 0, 4);
                                int setupDeviceBlockSize = 0;
                                this.RetrieveSetupDeviceLength(ref br, false, out setupDeviceBlockSize);
                                br.ReadBytes(setupDeviceBlockSize);
                                index++;
                                continue;
                            }
                        }
                    }
                    // True means the walk finished without an exception, whether or not any entry
                    // matched a block.
                    bSuccessor = true;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    br.Close();
                    stream.Close();
                    if(lpMemoryBaseAddress > 0)
                        NativeYccMethods.UnMapMemEx(lpMemoryBaseAddress);
                }
            }
            return bSuccessor;
        }
    }

    /// <summary>
    /// Finds the SMI port, whether the feature is supported, the buffer's physical address, and the
    /// buffer header in m_ezsHeader. Each constructor either queries these live or takes the record
    /// matching the $EZSETUP signature from an SMI data file, and then reads the header.
    /// </summary>
    internal class EasySetupHeader:EasyFunctionHeader
    {
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";
        private const uint CMD_INDEX_EZSETUP = 101u;

        /// <summary>
        /// The source is chosen by whether the SMI data file exists. On the live path, each query
        /// stops the constructor at its first failure, which leaves the later fields and the header
        /// unread.
        /// </summary>
        public EasySetupHeader()
        {
            bool bSuccessor = false;
            try
            {
                if (!m_smiDataParser.FileExists)
                {
                    bSuccessor = RetrieveSmiPort(ref m_smiPort);
                    if (!bSuccessor)
                        return;
                    bSuccessor = RetrieveSupportStatus(CMD_INDEX_EZSETUP, m_smiPort, out m_supported);
                    if (!bSuccessor)
                        return;
                    bSuccessor = RetrieceAttribute(CMD_INDEX_EZSETUP, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bSuccessor)
                        return;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiDatas);
                    // The file record is found by signature, and its port, support flag and
                    // address replace the live queries; the header is still read through
                    // RetrieveHeaderInfo below.
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiData);
                    m_smiPort = smiData.Port;
                    m_supported = smiData.Supported;
                    m_bufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                // The header read uses the port and address from whichever source was taken. Its
                // result only decides the early return, since nothing follows it.
                bSuccessor = RetrieveHeaderInfo(CMD_INDEX_EZSETUP, m_smiPort, m_bufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                
                if (!bSuccessor)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passing false forces the live SMI queries even when the data file exists. Passing true
        /// uses the file when it exists and falls back to live queries otherwise, because the
        /// condition reduces to !bSmiDataFile || !FileExists.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile)
        {
            bool bSuccessor = false;
            try
            {
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    bSuccessor = RetrieveSmiPort(ref m_smiPort);
                    if (!bSuccessor)
                        return;
                    bSuccessor = RetrieveSupportStatus(CMD_INDEX_EZSETUP, m_smiPort, out m_supported);
                    if (!bSuccessor)
                        return;
                    bSuccessor = RetrieceAttribute(CMD_INDEX_EZSETUP, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bSuccessor)
                        return;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiData);
                    m_smiPort = smiData.Port;
                    m_supported = smiData.Supported;
                    m_bufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                bSuccessor = RetrieveHeaderInfo(CMD_INDEX_EZSETUP, m_smiPort, m_bufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                
                if (!bSuccessor)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works like the boolean constructor, except that on the live path the caller's port is
        /// used and no port query is made; when the file is used, the file's port replaces the
        /// given one.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile, int smiPort)
        {
            bool bSuccessor = false;
            try
            {
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    m_smiPort = smiPort;
                    bSuccessor = RetrieveSupportStatus(CMD_INDEX_EZSETUP, m_smiPort, out m_supported);
                    if (!bSuccessor)
                        return;
                    bSuccessor = RetrieceAttribute(CMD_INDEX_EZSETUP, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bSuccessor)
                        return;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiData);
                    m_smiPort = smiData.Port;
                    m_supported = smiData.Supported;
                    m_bufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                bSuccessor = RetrieveHeaderInfo(CMD_INDEX_EZSETUP, m_smiPort, m_bufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                
                if (!bSuccessor)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
