/*
 * Reads and writes a table of setup-option descriptors kept in a firmware buffer at a physical
 * address. An EasySetupHeader supplies the buffer's address, length, descriptor count, port and
 * support flag. Reads map the buffer, copy it into m_dataBuffer and unmap it, then parse a 32-byte
 * header beginning with "$EZSETUP" followed by variable-length device blocks, hopping between
 * blocks by each block's Step field. Writes patch the current value and set a modified bit
 * directly in the mapped memory, then call UpdateAttribute with command 101 on the header's port.
 * Language XML files chosen by processor vendor feed the name table that GetTitle searches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.AccessControl;
using Norrano.NativeFunctions;
using Norrano.Configuration;
using Norrano.SystemManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

namespace Norrano.ComputerSystemHardware.BIOS
{
    internal class EasySetupData : EasyDataBase
    {
        /// <summary>
        /// Command index passed to UpdateAttribute after a write; EasySetupHeader sends the same
        /// value when it queries support and the buffer address.
        /// </summary>
        private const uint CMD_INDEX_EZSETUP = 101;
        /// <summary>
        /// The data parsers compare the first eight characters of the buffer, with trailing NULs
        /// trimmed, against this value and stop when they differ.
        /// </summary>
        private const String STR_EZSETUP_SIGNATURE = "$EZSETUP";
        private const int MAX_LEN_EZSETUP_SIGNATURE = 8;
        private const String STR_LANGUAGE_FILE_NAME = "EasySetup";

        public EasySetupData()
            : base()
        {
            m_headerParser = new EasySetupHeader();
            EasyFeatureName = EasyFunctionFeatures.EasySetup;

            // When the header reports no support, the constructor stops here, leaving m_dataBuffer
            // unallocated and no language table loaded; the GetCurrentValue and SetCurrentValue
            // overloads test Supported first for that reason.
            if (!m_headerParser.Supported)
                return;

            //Initialize global variant
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            // Cached so later reads and writes map the same physical address without asking the
            // header again.
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            //Initialize language string table from XML file
            IsLanguagePackSupported = InitStringTable();
            // The device string collection is loaded only when InitStringTable found a language
            // file; it also set both LanguageBaseFilePath and LanguageFilePath used here.
            if (IsLanguagePackSupported)
                RetrieveDeviceStringCollectionFromXmlFile(LanguageBaseFilePath, LanguageFilePath, ref m_deviceStrings);
        }

        /// <summary>
        /// Re-reads the whole buffer from physical memory on each call and parses only the
        /// requested device. Every output field is reset first, so when the feature is unsupported
        /// or mapping returns 0 the caller gets a zeroed description rather than stale values. An
        /// index at or beyond DeviceDescriptorCount throws before anything is mapped.
        /// </summary>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            uint dataBufferPhysicalAddress = 0;
            ulong dataBufferVirtualAddress = 0;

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
            // Cleared because the parser appends ranges with Add; a reused description would
            // otherwise keep ranges from earlier calls.
            pEasySetupDeviceDescription.ValueRanges.Clear();

            if (!m_headerParser.Supported)
                return;

            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                //Get physical memory address of the data buffer
                dataBufferPhysicalAddress = m_bufferPhysicalAddress;

                //Mapping the buffer to virtual address
                dataBufferVirtualAddress = NativeYccMethods.MapMemEx(dataBufferPhysicalAddress , (ulong)m_headerParser.Length);

                //Copy buffer
                if (dataBufferVirtualAddress == 0)
                    return;
                // Copies Length bytes into m_dataBuffer, which the constructor sized to Length;
                // parsing then works on this managed copy, so the mapping can be released straight
                // after.
                MarshalCopyRawData(dataBufferVirtualAddress, m_dataBuffer, m_headerParser.Length);

                //Unmap virtual address
                NativeYccMethods.UnMapMemEx(dataBufferVirtualAddress);

                //Retrieve data from buffer
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, (ulong)m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasySetupDeviceDescription);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the list with one description per device in buffer order. The list is emptied
        /// first, so on unsupported hardware or a failed mapping the caller receives an empty list.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            uint dataBufferPhysicalAddress = 0;
            ulong dataBufferVirtualAddress = 0;

            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (!m_headerParser.Supported)
                return;

            try
            {
                //Get physical memory address of the data buffer
                dataBufferPhysicalAddress = m_bufferPhysicalAddress;

                //Mapping the buffer to virtual address
                dataBufferVirtualAddress = NativeYccMethods.MapMemEx(dataBufferPhysicalAddress , (ulong)m_headerParser.Length);

                //Copy buffer
                if (dataBufferVirtualAddress == 0)
                    return;
                MarshalCopyRawData(dataBufferVirtualAddress, m_dataBuffer, m_headerParser.Length);

                //Unmap virtual address
                NativeYccMethods.UnMapMemEx(dataBufferVirtualAddress);

                //Retrieve data from buffer
                RetrieveCurrentValueFromDataBuffer((ulong)m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasySetupDeviceDescriptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Two-stage write: the descriptor in physical memory is patched first, and only if that
        /// succeeds is command 101 issued on the header's port through UpdateAttribute. A false
        /// result from either stage returns silently; only an out-of-range index or an exception
        /// reaches the caller.
        /// </summary>
        public virtual void SetCurrentValue(ulong ulDeviceIndex, ulong newVal)
        {
            bool bRet = false;
            uint dataBufferPhysicalAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();
    
            try
            {
                //Get physical memory address of the data buffer
                dataBufferPhysicalAddress = m_bufferPhysicalAddress;

                //Update Current Value
                bRet = UpdateCurrentValueInPhysicalMemory(dataBufferPhysicalAddress, ulDeviceIndex, (ulong)m_headerParser.DeviceDescriptorCount, newVal);
                // An unchanged value still returns true from the patch step, so the command is
                // sent even when nothing was written.
                if (!bRet)
                    return;

                //Call AMI BIOS Extended Function to update data buffer
                bRet = UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
                if (!bRet)
                    return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies several values in one pass over the mapped buffer and sends command 101 once
        /// afterwards; an empty list returns before any mapping. The list must be ordered by
        /// ascending DeviceIndex without duplicates, as the bulk UpdateCurrentValueInPhysicalMemory
        /// walks the blocks only once.
        /// </summary>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bRet = false;
            uint dataBufferPhysicalAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (oEasyCurrentValues.Count == 0)
                return;

            try
            {
                //Get physical memory address of the data buffer
                dataBufferPhysicalAddress = m_bufferPhysicalAddress;

                //Bulk update current values
                bRet = UpdateCurrentValueInPhysicalMemory(dataBufferPhysicalAddress, (ulong)m_headerParser.DeviceDescriptorCount, oEasyCurrentValues);
                if (!bRet)
                    return;

                //Call AMI BIOS Extended Function to update data buffer
                bRet = UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
                if (!bRet)
                    return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Linear search of m_deviceStrings for the first entry whose Index equals the application
        /// id. When nothing matches, or the matched Name is empty, the id's decimal text is
        /// returned; for example id 7 with no entry gives "7". An empty table returns String.Empty
        /// instead of that fallback.
        /// </summary>
        public virtual void GetTitle(ushort applicationID, out String pVal)
        {
            int iApplicationID = applicationID;

            pVal = String.Empty;

            if(m_deviceStrings.Count == 0)
                return;

            try
            {
                foreach(DeviceString oString in m_deviceStrings)
                {
                    if(iApplicationID == oString.Index)
                    {
                        pVal = oString.Name;
                        break;
                    }
                }

                if(pVal.Length == 0)  //Can't find the matched value -> return ApplicationId
                    pVal = applicationID.ToString();
            }
            catch
            {
                throw;
            }
        }
        #region Private Methods

        /// <summary>
        /// Looks for the vendor-specific files in &lt;working
        /// directory&gt;/&lt;STR_LANGUAGE_FOLDER_NAME&gt;/&lt;language code from the registry&gt;.
        /// Returns false when neither file exists or any step throws, and true otherwise.
        /// </summary>
        protected bool InitStringTable()
        {
            bool bDone = false;
            String strDllUsedLanguageCode = String.Empty;
            String strBaseFileName = String.Empty;
            String strUpdateFileName = String.Empty;
            String strLanguagePath = String.Empty;
            String strXmlFilePath = String.Empty;
            String strUpdateXmlFilePath = String.Empty;

            bool bUpdateLanguageFileExists = false;
            bool bBaseLanguageFileExists = false;

            try
            {
                //Get language setting from registry
                RetrieveLanguageCodeFromRegistry(out strDllUsedLanguageCode);

                //Combine file path
                strLanguagePath = Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, strDllUsedLanguageCode);

                //Get dynamic file name
                RetrieveFileNames(out strBaseFileName, out strUpdateFileName);
                
                // Despite their names, strXmlFilePath holds the update file's path and
                // strUpdateXmlFilePath holds the base file's path.
                strXmlFilePath = Path.Combine(strLanguagePath, strUpdateFileName);
                strUpdateXmlFilePath = Path.Combine(strLanguagePath, strBaseFileName);

                //Verify file existence
                bUpdateLanguageFileExists = File.Exists(strXmlFilePath);
                bBaseLanguageFileExists = File.Exists(strUpdateXmlFilePath);

                if (!bBaseLanguageFileExists && !bUpdateLanguageFileExists)
                    return bDone;
                
                //Set global variant
                LanguageBaseFilePath = strUpdateXmlFilePath;
                // The update file is preferred as LanguageFilePath, while LanguageBaseFilePath
                // points at the base name even when only the update file exists. When the vendor
                // methods succeed, both names are identical, so both paths end up equal.
                LanguageFilePath = (bUpdateLanguageFileExists) ? strXmlFilePath : strUpdateXmlFilePath;

                bDone = true;
            }
            catch
            {
                bDone = false;
            }

            return bDone;
        }

        /// <summary>
        /// Intel and AuthenticAmd each get their own naming method. Any other vendor leaves both
        /// names empty, so InitStringTable combines them into the language folder path itself,
        /// which File.Exists reports as missing, and it returns false.
        /// </summary>
        protected override void RetrieveFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            switch (this.CpuVender)
            {
                case ProcessorVendors.Intel:
                    this.RetrieveIntelFileNames(out pBaseFileName, out pUpdateFileName);
                    break;

                case ProcessorVendors.AuthenticAmd:
                    this.RetrieveAmdFileNames(out pBaseFileName, out pUpdateFileName);
                    break;

                default:
                    return;
            }
        }
        /// <summary>
        /// Produces "&lt;vendor&gt;.&lt;feature&gt;.xml" for both names; for example, vendor text
        /// "Intel" and feature text "EasySetup" give "Intel.EasySetup.xml". The base name is set
        /// before Classification is parsed, but a parse failure overwrites both names.
        /// </summary>
        protected void RetrieveIntelFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            IntelCodeNames iCodeName = IntelCodeNames.None;
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            try
            {
                pBaseFileName = String.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());

                // Enum.Parse throws when Classification is null or not an IntelCodeNames member
                // name; the catch then replaces both names with the base class's RetrieveFileNames
                // result.
                iCodeName = (IntelCodeNames)Enum.Parse(typeof(IntelCodeNames), this.Classification);
                switch (iCodeName)
                {
                    case IntelCodeNames.Sandybridge:
                        break;

                    case IntelCodeNames.Sandybridge_E:
                        break;

                    case IntelCodeNames.IvyBridge:
                        break;

                    case IntelCodeNames.IvyBridge_E:
                        break;

                    case IntelCodeNames.Haswell:
                        break;

                    default:
                        break;
                }
                pUpdateFileName = String.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
            }
            catch
            {
                base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
            }
        }

        /// <summary>
        /// Same naming as the Intel method, but Classification is parsed as an AmdSocketTypes
        /// member; a null or non-member value falls back to the base class's names.
        /// </summary>
        protected void RetrieveAmdFileNames(out String pBaseFileName, out String pUpdateFileName)
        {
            AmdSocketTypes iSocketType = AmdSocketTypes.None;
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            try
            {
                pBaseFileName = String.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());

                iSocketType = (AmdSocketTypes)Enum.Parse(typeof(AmdSocketTypes), this.Classification);
                switch (iSocketType)
                {
                    case AmdSocketTypes.AM3:
                        break;

                    case AmdSocketTypes.AM3p:
                        break;

                    default:
                        break;
                }

                pUpdateFileName = String.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
            }
            catch
            {
                base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
            }
        }

        /// <summary>
        /// Returns the byte at offset 11 of a buffer of at least 32 bytes, after confirming that
        /// the first eight characters trim to "$EZSETUP". A different signature returns false; a
        /// signature that trims to nothing returns true with pVal left at 0.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(
            ref byte[] dataBuffer,
            out byte pVal)
        {
            bool done = false;
            byte cksum = 0;

            pVal = 0;

            if (dataBuffer.Length == 0)
                return done;
            if (dataBuffer.Length < 32)
                return done;

            MemoryStream memStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(memStream);

            try
            {
                String signature = STR_EZSETUP_SIGNATURE;
                // ReadChars uses the reader's default UTF-8 decoding, so an ASCII signature
                // consumes exactly 8 bytes; new char[1] holds a single NUL, so TrimEnd strips
                // trailing NUL characters.
                String result = new String(br.ReadChars(8)).TrimEnd(new char[1]);
                if (result.Length == 0)
                {
                    done = true;
                    return done;
                }
                if (result.CompareTo(signature) != 0)
                    return done;
                // Skips offsets 8 to 10 so that the next byte read is offset 11.
                br.ReadBytes(3);
                cksum = br.ReadByte();
                done = true;
                pVal = cksum;
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                br.Close();
                memStream.Close();
            }

            return done;
        }
        /// <summary>
        /// Parses only the requested device: blocks before it are skipped by their Step length and
        /// the loop stops after the target. Block layout is token (8), attribute (8), default (4),
        /// current (4), step (4), reserved (8), range count (4), then 16 bytes per range and an
        /// optional length-prefixed string. An EndOfStreamException ends parsing quietly and keeps
        /// the fields already filled.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(
            ulong ulDeviceIndex,
            ulong ulDeviceDescriptorCount,
            ref byte[] dataBuffer,
            ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            EasySetupDeviceDescription tempDeviceDescriptor = pEasySetupDeviceDescription;

            if (dataBuffer.Length == 0)
                return;
            if (ulDeviceDescriptorCount == 0)
                return;
            if (ulDeviceIndex >= ulDeviceDescriptorCount)
                throw new ArgumentOutOfRangeException();

            MemoryStream memStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(memStream);

            try
            {
                String signature = STR_EZSETUP_SIGNATURE;
                String result = String.Empty;

                result = new String(br.ReadChars(8)).TrimEnd(new char[1]);
                if (result.CompareTo(signature) != 0)
                    return;
                // Skips the rest of the 32-byte header, which is the 8 signature bytes plus these
                // 24.
                br.ReadBytes(24);

                UInt64 attribute = 0;
                UInt16 classification = 0;
                UInt32 deviceSettingCount = 0;
                int specialStringLength = 0;
                //Read data from buffer
                for (ulong i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        int length = 0;
                        // RetrieveSetupDeviceLength peeks at the Step field 24 bytes into the
                        // block and restores the position, so reading that many bytes lands on the
                        // next block's start.
                        RetrieveSetupDeviceLength(ref br, true, out length);
                        br.ReadBytes(length);
                    }
                    else
                    {
                        tempDeviceDescriptor.StringTokenId = br.ReadUInt64();

                        attribute = br.ReadUInt64();
                        tempDeviceDescriptor.AttributeValue = attribute;
                        // Bits 0-7 hold the application id and bits 8-15 the classification;
                        // single flags sit at bits 16 and 20-26. For example, attribute 0x00110305
                        // gives application id 5 and classification 3, with bModified and
                        // bUnitStringAttached set and the other flags clear.
                        tempDeviceDescriptor.Attribute.cApplicationId = (byte)(attribute & 0x00000000000000FF);
                        classification = (UInt16)(attribute & 0x000000000000FF00);
                        // The mask keeps bits 8-15 in place, and the shift by 8 moves them to the
                        // low byte before narrowing to byte.
                        tempDeviceDescriptor.Attribute.cClassification = (byte)(classification >>= 8);
                        tempDeviceDescriptor.Attribute.bModified = (((attribute & 0x000000000010000) >> 16) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bUnitStringAttached = (((attribute & 0x000000000100000) >> 20) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bSpecialStringAttached = (((attribute & 0x000000000200000) >> 21) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bAutoOption = (((attribute & 0x000000000400000) >> 22) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bSpecialIndexBase33MHZ = (((attribute & 0x000000000800000) >> 23) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bIndexBaseValue = (((attribute & 0x000000001000000) >> 24) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bNormalOptionExistence = (((attribute & 0x000000002000000) >> 25) > 0) ? true : false;
                        tempDeviceDescriptor.Attribute.bExternalReferenceBit = (((attribute & 0x000000004000000) >> 26) > 0) ? true : false;

                        tempDeviceDescriptor.DefaultValue = br.ReadUInt32();
                        tempDeviceDescriptor.CurrentValue = br.ReadUInt32();

                        // The target is parsed field by field, so Step is read here only to
                        // advance past it.
                        br.ReadUInt32(); //Step
                        br.ReadBytes(8); //Reserved 

                        deviceSettingCount = br.ReadUInt32();
                        tempDeviceDescriptor.DeviceSettingCount = deviceSettingCount;
                        // Each range is four UInt32 values, 16 bytes in all, so a count of 2
                        // consumes 32 bytes before the optional string.
                        for (UInt32 n = 0; n < deviceSettingCount; n++)
                        {
                            EasyValueRange item = new EasyValueRange();
                            item.Precision = br.ReadUInt32();
                            item.BaseValue = br.ReadUInt32();
                            item.Increment = br.ReadUInt32();
                            item.MaximumValue = br.ReadUInt32();
                            tempDeviceDescriptor.ValueRanges.Add(item);
                        }

                        tempDeviceDescriptor.UnitString = String.Empty;
                        tempDeviceDescriptor.SpecialString = String.Empty;
                        // Only one string is read, and the unit string takes priority when both
                        // flags are set. A non-positive length ends parsing with both strings left
                        // empty.
                        if (tempDeviceDescriptor.Attribute.bUnitStringAttached)
                        {
                            specialStringLength = br.ReadInt32();
                            if (specialStringLength <= 0)
                                break;

                            byte[] stringBuffer = new byte[specialStringLength];
                            String szSpecialString = String.Empty;

                            stringBuffer = br.ReadBytes(specialStringLength);
                            RetrieveUnitString(ref stringBuffer, ref szSpecialString);
                            tempDeviceDescriptor.UnitString = szSpecialString;
                            break;
                        }
                        else if (tempDeviceDescriptor.Attribute.bSpecialStringAttached)
                        {
                            specialStringLength = br.ReadInt32();
                            if (specialStringLength <= 0)
                                break;

                            byte[] stringBuffer = new byte[specialStringLength];
                            String szUnitString = String.Empty;

                            stringBuffer = br.ReadBytes(specialStringLength);
                            RetrieveSpecialString(ref stringBuffer, ref szUnitString);
                            tempDeviceDescriptor.SpecialString = szUnitString;
                            break;
                        }
                        // This break, like those in the string branches, leaves the device loop,
                        // so nothing after the target block is parsed.
                        break;
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                br.Close();
                memStream.Close();
            }
        }
        /// <summary>
        /// Parses every block in order. Each block's start is recorded and the reader jumps to
        /// start + Step afterwards, so bytes at a block's end that the parser does not read are
        /// skipped rather than misread. An EndOfStreamException stops the walk and keeps the
        /// descriptions already added; the one being read is dropped.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(
            ulong ulDeviceDescriptorCount,
            ref byte[] dataBuffer,
            ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (dataBuffer.Length == 0)
                return;
            if (ulDeviceDescriptorCount == 0)
                return;

            MemoryStream memStream = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(memStream);

            try
            {
                String signature = STR_EZSETUP_SIGNATURE;
                String result = String.Empty;
                result = new String(br.ReadChars(8)).TrimEnd(new char[1]);
                if (result.CompareTo(signature) != 0)
                    return;
                br.ReadBytes(24);

                EasySetupDeviceDescription tempEasySetupDeviceDescription;
                UInt64 attribute = 0;
                UInt16 classification = 0;
                UInt32 step = 0;

                UInt32 deviceSettingCount = 0;
                int specialStringLength = 0;
                Int64 curPos = 0;
                //Read data from buffer
                for (ulong i = 0; i < ulDeviceDescriptorCount; i--, i++)
                {
                    tempEasySetupDeviceDescription = new EasySetupDeviceDescription();

                    // Block start, combined with step below to find the next block.
                    curPos = br.BaseStream.Position;
                    tempEasySetupDeviceDescription.StringTokenId = br.ReadUInt64();

                    attribute = br.ReadUInt64();
                    tempEasySetupDeviceDescription.AttributeValue = attribute;
                    tempEasySetupDeviceDescription.Attribute.cApplicationId = (byte)(attribute & 0x00000000000000FF);
                    classification = (UInt16)(attribute & 0x000000000000FF00);
                    tempEasySetupDeviceDescription.Attribute.cClassification = (byte)(classification >>= 8);
                    tempEasySetupDeviceDescription.Attribute.bModified = (((attribute & 0x000000000010000) >> 16) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bUnitStringAttached = (((attribute & 0x000000000100000) >> 20) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bSpecialStringAttached = (((attribute & 0x000000000200000) >> 21) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bAutoOption = (((attribute & 0x000000000400000) >> 22) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ = (((attribute & 0x000000000800000) >> 23) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bIndexBaseValue = (((attribute & 0x000000001000000) >> 24) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bNormalOptionExistence = (((attribute & 0x000000002000000) >> 25) > 0) ? true : false;
                    tempEasySetupDeviceDescription.Attribute.bExternalReferenceBit = (((attribute & 0x000000004000000) >> 26) > 0) ? true : false;

                    tempEasySetupDeviceDescription.DefaultValue = br.ReadUInt32();
                    tempEasySetupDeviceDescription.CurrentValue = br.ReadUInt32();

                    // Step is kept here because it locates the next block from curPos.
                    step = br.ReadUInt32(); //Step to next device 
                    br.ReadBytes(8); //Reserved 

                    deviceSettingCount = br.ReadUInt32();
                    tempEasySetupDeviceDescription.DeviceSettingCount = deviceSettingCount;
                    for (UInt32 n = 0; n < deviceSettingCount; n++)
                    {
                        EasyValueRange item = new EasyValueRange();
                        item.Precision = br.ReadUInt32();
                        item.BaseValue = br.ReadUInt32();
                        item.Increment = br.ReadUInt32();
                        item.MaximumValue = br.ReadUInt32();
                        tempEasySetupDeviceDescription.ValueRanges.Add(item);
                    }

                    tempEasySetupDeviceDescription.UnitString = String.Empty;
                    tempEasySetupDeviceDescription.SpecialString = String.Empty;
                    // A unit string wins when both flags are set, and a non-positive length leaves
                    // both strings empty.
                    if (tempEasySetupDeviceDescription.Attribute.bUnitStringAttached)
                    {
                        specialStringLength = br.ReadInt32();
                        if (specialStringLength > 0)
                        {
                            // The stored length is treated as counting its own four bytes, so a
                            // stored 12 reads 8 bytes of string data. The next block's position
                            // does not depend on this, because it comes from curPos and step.
                            specialStringLength -= 4;
                            byte[] stringBuffer = new byte[specialStringLength];
                            String szSpecialString = String.Empty;

                            stringBuffer = br.ReadBytes(specialStringLength);
                            RetrieveUnitString(ref stringBuffer, ref szSpecialString);
                            tempEasySetupDeviceDescription.UnitString = szSpecialString;
                        }
                    }
                    else if (tempEasySetupDeviceDescription.Attribute.bSpecialStringAttached)
                    {
                        specialStringLength = br.ReadInt32();
                        if (specialStringLength > 0)
                        {
                            specialStringLength -= 4;
                            byte[] stringBuffer = new byte[specialStringLength];
                            String szUnitString = String.Empty;

                            stringBuffer = br.ReadBytes(specialStringLength);
                            RetrieveSpecialString(ref stringBuffer, ref szUnitString);
                            tempEasySetupDeviceDescription.SpecialString = szUnitString;
                        }
                    }

                    pEasySetupDeviceDescriptions.Add(tempEasySetupDeviceDescription);

                    // After the last block the loop breaks without seeking; with 3 descriptors,
                    // the seeks happen after blocks 0 and 1 only.
                    if (++i < ulDeviceDescriptorCount)
                    {
                        br.BaseStream.Position = curPos;
                        br.BaseStream.Position += step;
                    }
                    else
                        break;
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                br.Close();
                memStream.Close();
            }
        }
        /// <summary>
        /// Peeks at a block's Step field without moving the reader. With bSkipToSetupDeviceLength
        /// true the reader must sit at a block start: the 24 bytes of token, attribute, default and
        /// current are skipped, the Int32 is read and the position returns to the block start. With
        /// false the reader must already sit at the Step field (block start + 24); after the read
        /// it is moved back 24 bytes to the block start. At end of stream blockLength stays 0.
        /// </summary>
        private void RetrieveSetupDeviceLength(
            ref BinaryReader pBinaryReader,
            bool bSkipToSetupDeviceLength,
            out int blockLength)
        {
            Int64 curPos = 0;
            blockLength = 0;

            curPos = pBinaryReader.BaseStream.Position;
            try
            {
                if (bSkipToSetupDeviceLength)
                    pBinaryReader.ReadBytes(24);

                blockLength = pBinaryReader.ReadInt32();
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                pBinaryReader.BaseStream.Position = curPos;
                if (!bSkipToSetupDeviceLength)
                    pBinaryReader.BaseStream.Position -= 24;
            }
        }
        /// <summary>
        /// Decodes the bytes as UTF-16 little-endian and drops trailing NULs; for example, 4D 00 48
        /// 00 7A 00 00 00 becomes "MHz".
        /// </summary>
        private bool RetrieveUnitString(ref byte[] stringBuffer, ref String pVal)
        {
            bool done = false;

            pVal = System.Text.Encoding.Unicode.GetString(stringBuffer).TrimEnd('\0');

            return done;
        }
        /// <summary>
        /// Turns records into "value=text," pairs, where each record is an Int32 value followed by
        /// NUL-terminated UTF-16 text. Records (0,"Off") and (1,"On") give "0=Off,1=On,". Reading
        /// continues until a read runs past the end; that EndOfStreamException is the normal exit
        /// and the only path that sets pVal.
        /// </summary>
        private bool RetrieveSpecialString(
            ref byte[] stringBuffer,
            ref String pVal)
        {
            bool done = false;
            int val = 0;
            String tmp_index = String.Empty;
            String tmp_val = String.Empty;
            String tmp_Str1 = String.Empty;
            String tmp_Str2 = String.Empty;
            char buffer;
            bool preCharCheck = false;

            pVal = String.Empty;

            MemoryStream memStream = new MemoryStream(stringBuffer);
            BinaryReader br = new BinaryReader(memStream);
            try
            {
                while (true)
                {
                    val = br.ReadInt32();
                    do
                    {
                        // ReadChar decodes with the reader's default UTF-8, so an ASCII-range
                        // UTF-16 unit arrives as its character followed by a NUL. preCharCheck
                        // tells that single NUL apart from two NULs in a row, which mark the
                        // terminator, and the extra ReadByte consumes the terminator's last byte.
                        // For "On" the bytes O,00,n,00,00,00 stop at the fifth byte, and the
                        // ReadByte takes the sixth.
                        buffer = br.ReadChar();
                        if (buffer > '\0')
                        {
                            tmp_val += buffer;
                            preCharCheck = false;
                        }
                        else if (preCharCheck)
                        {
                            br.ReadByte();
                            break;
                        }
                        else
                            preCharCheck = true;
                    }
                    while (true);  //Unicode skip 00h

                    tmp_index = tmp_val;
                    tmp_Str1 = String.Format("{0}={1},", val, tmp_index);
                    tmp_Str2 += tmp_Str1;
                    br.ReadBytes(2); //New Line ; 0D00  0A00
                    tmp_val = String.Empty;
                    tmp_Str1 = String.Empty;
                    tmp_index = String.Empty;
                    preCharCheck = false;
                }
            }
            catch (EndOfStreamException)
            {
                done = true;
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                br.Close();
                memStream.Close();
                // On any other exception pVal keeps the String.Empty set at the start.
                if (done)
                    pVal = tmp_Str2;
            }

            return done;
        }

        /// <summary>
        /// Writes straight into the mapped firmware buffer: the UnmanagedMemoryStream over the
        /// mapping is opened ReadWrite, so stream writes change physical memory. After the 32-byte
        /// header, earlier blocks are skipped by Step. For the target block, the offsets of the
        /// attribute (block + 8) and the current value (block + 20) are recorded. The finally block
        /// releases the mapping.
        /// </summary>
        private bool UpdateCurrentValueInPhysicalMemory(
            uint physicalMemoryAddress, ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ulong newVal)
        {
            bool bRet = false;
            Int64 checkAttrVal = 0;
            Int64 checkAttrValUpdated = 0;
            Int32 checkCurVal = 0;
            Int32 checkCurValNew = 0;
            Int64 checkAttrPos = 0;
            Int64 checkCurPos = 0;
            ulong mapPhysicalMemoryAddress = 0;

            mapPhysicalMemoryAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, (ulong)m_headerParser.Length);
            if (mapPhysicalMemoryAddress == 0)
                return bRet;

            unsafe
            {
                byte* pData = (byte*)mapPhysicalMemoryAddress;
                UnmanagedMemoryStream memStream = new UnmanagedMemoryStream(pData, m_headerParser.Length, m_headerParser.Length, FileAccess.ReadWrite);
                BinaryReader br = new BinaryReader(memStream);

                try
                {

                    // newVal is narrowed to the 32-bit current-value field, and both the
                    // comparison and the written bytes use the narrowed value.
                    checkCurValNew = (Int32)newVal;
                    br.ReadBytes(32);
                    //Read data from buffer
                    for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                    {
                        if (i != ulDeviceIndex)
                        {
                            int iLength = 0;
                            RetrieveSetupDeviceLength(ref br, true, out iLength);
                            br.ReadBytes((int)iLength);
                        }
                        else
                        {
                            br.ReadInt64(); //string token;
                            checkAttrPos = br.BaseStream.Position;
                            checkAttrVal = br.ReadInt64();

                            // OR with 0x10000 sets bit 16, the bit the readers report as
                            // bModified; for example 0x00100305 becomes 0x00110305.
                            checkAttrValUpdated = (checkAttrVal | 0x10000);

                            br.ReadInt32(); //Default Value
                            checkCurPos = br.BaseStream.Position;
                            checkCurVal = br.ReadInt32();

                            // An equal value returns true without writing, so the attribute's
                            // modified bit is left as it was.
                            if (checkCurVal == checkCurValNew) //the same
                            {
                                bRet = true;
                                break;
                            }
                            else
                            {
                                //Update Attribute  and CurrentValue Values    
                                byte[] attr_buffer = BitConverter.GetBytes(checkAttrValUpdated);
                                byte[] val_buffer = BitConverter.GetBytes(checkCurValNew);

                                // BitConverter gives the bytes in machine order, and the 8-byte
                                // attribute and 4-byte value overwrite exactly the fields read at
                                // the saved positions.
                                br.BaseStream.Position = checkAttrPos;
                                br.BaseStream.Write(attr_buffer, 0, attr_buffer.Length);
                                br.BaseStream.Position = checkCurPos;
                                br.BaseStream.Write(val_buffer, 0, val_buffer.Length);
                                bRet = true;
                                break;
                            }

                        }

                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    br.Close();
                    memStream.Close();

                    if (mapPhysicalMemoryAddress > 0)
                        NativeYccMethods.UnMapMemEx(mapPhysicalMemoryAddress);
                }

            }

            return bRet;
        }

        /// <summary>
        /// Walks the blocks once and consumes oEasyCurrentValues in list order, comparing each
        /// block index with the next pending entry's DeviceIndex, so entries must be ascending and
        /// distinct. An entry whose index was already passed is never written: with entries for
        /// devices 3 then 1 and five descriptors, device 3 is written, block 4 is skipped while
        /// waiting for device 1, and the method still returns true. A pending entry whose index is
        /// at or beyond the descriptor count throws.
        /// </summary>
        private bool UpdateCurrentValueInPhysicalMemory(
            uint physicalMemoryAddress, ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bRet = false;
            Int64 checkAttrVal = 0;
            Int64 checkAttrValUpdated = 0;
            Int32 checkCurVal = 0;
            Int32 checkCurValNew = 0;
            Int64 checkAttrPos = 0;
            Int64 checkCurPos = 0;
            ulong mapPhysicalMemoryAddress = 0;
            int iArrayValueIndex = 0;
            EasyCurrentValue oCurrentValue;

            mapPhysicalMemoryAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, (ulong)m_headerParser.Length);
            if (mapPhysicalMemoryAddress == 0)
                return bRet;

            unsafe
            {
                byte* pData = (byte*)mapPhysicalMemoryAddress;
                UnmanagedMemoryStream memStream = new UnmanagedMemoryStream(pData, m_headerParser.Length, m_headerParser.Length, FileAccess.ReadWrite);
                BinaryReader br = new BinaryReader(memStream);

                try
                {
                    br.ReadBytes(32);
                    //Read data from buffer
                    for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                    {
                        // Stops once every entry has been applied, so blocks after the last target
                        // are not walked.
                        if (iArrayValueIndex >= oEasyCurrentValues.Count)
                            break;
                        oCurrentValue = oEasyCurrentValues[iArrayValueIndex];
                        if (oCurrentValue.DeviceIndex >= ulDeviceDescriptorCount)
                            throw new IndexOutOfRangeException();

                        if (i != oCurrentValue.DeviceIndex)
                        {
                            int iLength = 0;
                            RetrieveSetupDeviceLength(ref br, true, out iLength);
                            br.ReadBytes((int)iLength);
                        }
                        else
                        {
                            checkCurValNew = (Int32)oCurrentValue.CurrentValue;

                            br.ReadInt64(); //string token;
                            checkAttrPos = br.BaseStream.Position;
                            checkAttrVal = br.ReadInt64();

                            checkAttrValUpdated = (checkAttrVal | 0x10000);

                            br.ReadInt32(); //Default Value
                            checkCurPos = br.BaseStream.Position;
                            checkCurVal = br.ReadInt32();

                            if (checkCurVal == checkCurValNew) //the same
                            {
                                int iLength = 0;
                                // The reader sits at the Step field here, so passing false makes
                                // RetrieveSetupDeviceLength rewind 24 bytes to the block start;
                                // reading the length from there lands on the next block.
                                RetrieveSetupDeviceLength(ref br, false, out iLength);
                                br.ReadBytes((int)iLength);

                                ++iArrayValueIndex;
                            }
                            else
                            {
                                //Update Attribute  and CurrentValue Values    
                                byte[] attr_buffer = BitConverter.GetBytes(checkAttrValUpdated);
                                byte[] val_buffer = BitConverter.GetBytes(checkCurValNew);

                                br.BaseStream.Position = checkAttrPos;
                                br.BaseStream.Write(attr_buffer, 0, attr_buffer.Length);
                                br.BaseStream.Position = checkCurPos;
                                br.BaseStream.Write(val_buffer, 0, val_buffer.Length);

                                int iLength = 0;
                                // Writing the 4-byte current value at block + 20 leaves the
                                // position at block + 24, the Step field, so the same rewind with
                                // false applies as in the unchanged case.
                                RetrieveSetupDeviceLength(ref br, false, out iLength);
                                br.ReadBytes((int)iLength);

                                ++iArrayValueIndex;
                            }

                        }
                    }

                    // Reached however the walk ends, including when some entries were never
                    // matched.
                    bRet = true;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    br.Close();
                    memStream.Close();

                    if (mapPhysicalMemoryAddress > 0)
                        NativeYccMethods.UnMapMemEx(mapPhysicalMemoryAddress);
                }

            }

            return bRet;
        }
        #endregion

    }
}
