/*
 * Reads and writes the voltage-setting table that firmware keeps in a physical memory block: a
 * 32-byte header starting with the "$EZVOLT$" signature, followed by one variable-length record
 * per device. EasyVoltageHeader supplies the block's size, physical address, record count and the
 * port used after writes. The read paths map the block, copy it into m_dataBuffer, unmap it, and
 * then parse records from that copy. The write paths map the block and patch a record's attribute
 * word and current value in place before calling UpdateAttribute. Titles for string token ids come
 * from a language XML file that the constructor chooses using the registry language code and the
 * processor vendor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using Norrano.EasyFunctions.DataStructure;
using Norrano.NativeAPI;
using Norrano.SystemInfo;
using Norrano.WinRegistry;
using Norrano.XmlParser;
using Norrano.SystemManagement;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Each device record holds an 8-byte token id at offset 0, a 4-byte attribute word at 8, the
    /// default value at 12, the current value at 16, and the record's total byte length at 20. A
    /// 4-byte range count sits at 32, followed by 16-byte ranges and then optional length-prefixed
    /// strings.
    /// </summary>
    internal class EasyVoltageData : EasyDataBase
    {
        private const UInt32 CMD_INDEX_EZVOLT = 98;                        // Fixed. This value is defined by spec doc.
        /// <summary>
        /// Compared with the first 8 characters of the buffer after trailing NULs are trimmed, so a
        /// zero-padded signature still matches.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        private const int MAX_LEN_EZVOLT_SIGNATURE = 8;
        private const string STR_LANGUAGE_FILE_NAME = "EasyVoltage";

        /// <summary>
        /// Nothing is allocated for an unsupported header; every public method then returns early
        /// because it checks Supported first.
        /// </summary>
        public EasyVoltageData()
        {
            m_headerParser = new EasyVoltageHeader();
            if (!m_headerParser.Supported)
                return;
            // A zero or negative length would leave nothing to map or copy, so it is rejected here
            // rather than surfacing later during parsing.
            if (m_headerParser.Length <= 0)
                throw new OverflowException();

            // The buffer is sized once from the header and reused by every read as a snapshot of
            // the mapped block.
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;
            
            // When neither language file exists, m_deviceStrings is not filled, and GetTitle then
            // returns an empty string.
            LanguagePackSupported = InitStringTable();
            if (LanguagePackSupported)
            {
                RetrieveDeviceStringCollectionFromXmlFile(LanguageBaseFilePath, LanguageFilePath, ref m_deviceStrings);
            }
        }

        /// <summary>
        /// Fills the description for a single device from a fresh snapshot of the physical block;
        /// an index at or beyond the record count throws.
        /// </summary>
        public virtual void GetCurrentValue(UInt64 ulDeviceIndex, 
                                            ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            bool bSucceed = false;
            UInt32 bufferPhysicalAddress = 0;
            byte cheksum = 0;
            UInt64 linearAddress = 0;

            // clear return data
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
            pEasyVoltageDeviceDescription.ValueRanges.Clear();

            if (!m_headerParser.Supported)
                return;

            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                // This checks the buffer contents from the previous copy, before it is refreshed.
                // The buffer is zeroed when first created, so its signature trims to an empty
                // string and the check passes on the first call.
                bSucceed = RetrieceChecksumFromDataBuffer(ref m_dataBuffer, out cheksum);
                if (!bSucceed)
                    return;

                bufferPhysicalAddress = m_bufferPhysicalAddress;
                // A zero linear address means the block could not be mapped, and the description
                // keeps the cleared values.
                linearAddress = NativeYccMethods.MapMemEx(bufferPhysicalAddress, m_headerParser.Length);
                if (linearAddress == 0)
                    return;

                MarshalCopyRawData(linearAddress, m_dataBuffer, m_headerParser.Length);
                // The mapping is released before parsing starts, so parsing works entirely on the
                // managed copy.
                NativeYccMethods.UnMapMemEx(linearAddress);

                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, 
                                                   m_headerParser.DeviceDescriptorCount, 
                                                   ref m_dataBuffer, 
                                                   ref pEasyVoltageDeviceDescription);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the list with one description per device, in record order, taken from a fresh
        /// snapshot; the list is emptied even when the call then returns early.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            bool bSucceed = false;
            UInt32 bufferPhysicalAddress = 0;
            byte cheksum = 0;
            UInt64 linearAddress = 0;

            if (pEasyVoltageDeviceDescriptions.Count > 0)
                pEasyVoltageDeviceDescriptions.Clear();

            if (!m_headerParser.Supported)
                return;

            // A count of zero skips mapping altogether and returns the empty list.
            if (m_headerParser.DeviceDescriptorCount == 0)
                return;

            try
            {
                bSucceed = RetrieceChecksumFromDataBuffer(ref m_dataBuffer, out cheksum);
                if (!bSucceed)
                    return;

                bufferPhysicalAddress = m_bufferPhysicalAddress;
                linearAddress = NativeYccMethods.MapMemEx(bufferPhysicalAddress, m_headerParser.Length);
                if (linearAddress == 0)
                    return;

                MarshalCopyRawData(linearAddress, m_dataBuffer, m_headerParser.Length);
                NativeYccMethods.UnMapMemEx(linearAddress);

                RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, 
                                                   ref m_dataBuffer, 
                                                   ref pEasyVoltageDeviceDescriptions);
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a new current value for a single device directly into physical memory. If that
        /// write returns true, the command index and the header's port are then passed to
        /// UpdateAttribute.
        /// </summary>
        public virtual void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newVal)
        {
            bool bSucceed = false;
            UInt32 bufferPhysicalAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                bufferPhysicalAddress = m_bufferPhysicalAddress;
                // This also returns true when the stored value already equals newVal, so
                // UpdateAttribute still runs in that case.
                bSucceed = UpdateCurrentValueInPhysicalMemory(bufferPhysicalAddress, 
                                                              ulDeviceIndex, 
                                                              m_headerParser.DeviceDescriptorCount, 
                                                              newVal);
                if (!bSucceed)
                    return;

                bSucceed = UpdateAttribute(CMD_INDEX_EZVOLT, m_headerParser.SwSmiPort);
                if (!bSucceed)
                    return;                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies several device values in one mapping. The entries must be in ascending
        /// DeviceIndex order to be applied, because the writer walks the records only once.
        /// </summary>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bSucceed = false;
            UInt32 bufferPhysicalAddress = 0;

            if (!m_headerParser.Supported)
                return;

            if (oEasyCurrentValues.Count == 0)
                return;

            try
            {
                bufferPhysicalAddress = m_bufferPhysicalAddress;
                bSucceed = UpdateCurrentValueInPhysicalMemory(bufferPhysicalAddress,
                                                              m_headerParser.DeviceDescriptorCount,
                                                              oEasyCurrentValues);
                if (!bSucceed)
                    return;

                bSucceed = UpdateAttribute(CMD_INDEX_EZVOLT, m_headerParser.SwSmiPort);
                if (!bSucceed)
                    return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Searches the language strings linearly for the first entry whose Index equals the token
        /// id; when none matches, the decimal token id is used instead. For example, token 42 with
        /// no matching entry yields "42".
        /// </summary>
        public virtual void GetTitle(UInt64 stringTokenId, out string pVal)
        {
            // The cast keeps only the low 32 bits, so a token above int.MaxValue is compared using
            // its truncated value.
            int tokenId = (int)stringTokenId;

            pVal = String.Empty;
            if (m_deviceStrings.Count == 0)
                return;

            try
            {
                foreach (DeviceString completeString in m_deviceStrings)
                {
                    if (tokenId == completeString.Index)
                    {
                        pVal = completeString.Name;
                        break;
                    }
                }

                if (pVal.Length == 0)
                    pVal = stringTokenId.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Chooses the language files under the working directory's language folder, in a subfolder
        /// named after the registry language code. Returns false only when neither the base file
        /// nor the update file exists.
        /// </summary>
        protected bool InitStringTable()
        {
            bool bSucceed = false;
            string regValue = String.Empty;
            string procVendorAbbr = String.Empty;
            string updateFile = String.Empty;
            string baseFile = String.Empty;
            string mainfolder = String.Empty;
            string targetUpdateFilePath = String.Empty;
            string targetBaseFilePath = String.Empty;
            bool bFoundUpdateFile = false;
            bool bFoundBaseFile = false;

            try
            {
                RetrieveLanguageCodeFromRegistry(out regValue);                
                mainfolder = Path.Combine(WorkingDirectory.GetCurrentDirectory(true),
                                          STR_LANGUAGE_FOLDER_NAME,
                                          regValue);

                RetrieveAbbreviationProcessorVendor(out procVendorAbbr);
                // Only the exact abbreviation "I" selects the Intel names; every other value, an
                // empty one included, selects the AMD names.
                if (String.Compare(procVendorAbbr, "I") == 0)
                    RetrieveIntelFileNames(ref baseFile, ref updateFile);
                else
                    RetrieveAmdFileNames(ref baseFile, ref updateFile);
                
                targetUpdateFilePath = Path.Combine(mainfolder, updateFile);
                targetBaseFilePath = Path.Combine(mainfolder, baseFile);

                bFoundUpdateFile = File.Exists(targetUpdateFilePath);
                bFoundBaseFile = File.Exists(targetBaseFilePath);

                if (!bFoundBaseFile && !bFoundUpdateFile)
                    return bSucceed;

                // The base path is stored even if only the update file exists. In the reverse
                // case, LanguageFilePath falls back to the base file.
                LanguageBaseFilePath = targetBaseFilePath;
                LanguageFilePath = bFoundUpdateFile ? targetUpdateFilePath : targetBaseFilePath;
                bSucceed = true;
            }
            catch (Exception)
            {
                throw;
            }

            return bSucceed;
        }

        /// <summary>
        /// Maps the registry code name to an update file name; the base name is always
        /// IEasyVoltage.xml. For example, "HaswellE" gives IEasyVoltageX99S.xml. Unlisted names get
        /// IEasyVoltage.xml, which is the same as the base file.
        /// </summary>
        protected void RetrieveIntelFileNames(ref string pBaseFileName, 
                                              ref string pUpdateFileName)
        {
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            string codeName;
            RetrieveCodeName4WinRegistry(out codeName);
            switch (codeName)
            {
                case "SandyBridgeE":
                case "IvyBridgeE":
                    pUpdateFileName = String.Format("{0}{1}{2}.xml", 
                                                    "I",
                                                    STR_LANGUAGE_FILE_NAME,
                                                    "X79S");
                    break;
                case "HaswellE":
                    pUpdateFileName = String.Format("{0}{1}{2}.xml", 
                                                    "I",
                                                    STR_LANGUAGE_FILE_NAME,
                                                    "X99S");
                    break;
                case "Haswell":
                default:
                    pUpdateFileName = String.Format("{0}{1}.xml", 
                                                    "I",
                                                    STR_LANGUAGE_FILE_NAME);
                    break;
            }

            pBaseFileName = String.Format("{0}{1}.xml",
                                          "I", 
                                          STR_LANGUAGE_FILE_NAME);

            return;
        }

        /// <summary>
        /// Every code name yields AEasyVoltage.xml as the update file and IEasyVoltage.xml as the
        /// base, so the AMD path shares its base file with the Intel path.
        /// </summary>
        protected void RetrieveAmdFileNames(ref string pBaseFileName, 
                                            ref string pUpdateFileName)
        {
            pBaseFileName = String.Empty;
            pUpdateFileName = String.Empty;

            string codeName;
            RetrieveCodeName4WinRegistry(out codeName);
            switch (codeName)
            {
                case "FM2":
                case "FM2Plus":
                default:
                    break;
            }

            pUpdateFileName = String.Format("{0}{1}.xml", 
                                            "A",
                                            STR_LANGUAGE_FILE_NAME);
            pBaseFileName = String.Format("{0}{1}.xml",
                                          "I",
                                          STR_LANGUAGE_FILE_NAME);

            return;
        }

        /// <summary>
        /// Validates the buffer header and reads the byte at offset 11 (8 signature bytes plus 3
        /// skipped bytes). It returns false for a buffer shorter than the 32-byte header, or for a
        /// non-empty signature other than "$EZVOLT$".
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bSucceed = false;
            string strSignature;
            string strTemp;
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            byte checksum = 0;

            pVal = 0;
            if (dataBuffer.Length == 0)
                return bSucceed;

            if (dataBuffer.Length < 32)
                return bSucceed;

            memStream = new MemoryStream(dataBuffer);
            binReader = new BinaryReader(memStream);
            try
            {
                strSignature = STR_EZVOLT_SIGNATURE;
                strTemp = String.Empty;
                // BinaryReader decodes using UTF-8 by default, so 8 single-byte ASCII characters
                // take up exactly the 8 signature bytes.
                strTemp = new string(binReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE)).TrimEnd(new char[] { '\0' });
                // An all-NUL signature counts as success with pVal left at 0, which is what allows
                // the first read to proceed on the freshly zeroed buffer.
                if (strTemp.Length == 0)
                {
                    bSucceed = true;
                    return bSucceed;
                }

                if (strTemp.CompareTo(strSignature) != 0)
                    return bSucceed;

                binReader.ReadBytes(3);
                checksum = binReader.ReadByte();
                bSucceed = true;

                pVal = checksum;
            }
            catch (EndOfStreamException e)
            {
                // A short read is only logged, and the method returns whatever bSucceed held when
                // the exception occurred.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                binReader.Close();
                memStream.Close();
            }

            return bSucceed;
        }

        /// <summary>
        /// Walks from the first record to the requested one, skipping each earlier record by its
        /// stored length, then decodes that one record into the description.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceIndex,
                                                        UInt64 ulDeviceDescriptorCount,
                                                        ref byte[] dataBuffer,
                                                        ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            // All fields below are written through this local.
            EasyVoltageDeviceDescription oEasyVoltageDeviceDescription = pEasyVoltageDeviceDescription;
            string strSignature;
            string strTemp;
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            UInt64 stringTokenId;
            UInt64 attribute;
            UInt16 clssValue;
            UInt32 defaultValue;
            UInt32 currentValue;
            UInt32 devSetCnt;
            int skipPos;
            int strBufferLen;
            UInt64 devCountIndex;
            int skipRange;
            UInt32 rangeCnt;
            EasyValueRange valueRange;
            byte[] strBuffer;
            string specialStr;
            byte[] strBuffer2;
            string unitStr;

            if (dataBuffer.Length == 0)
                return;

            if (ulDeviceDescriptorCount == 0)
                return;

            if (ulDeviceIndex >= ulDeviceDescriptorCount)
                throw new ArgumentOutOfRangeException();

            memStream = new MemoryStream(dataBuffer);
            binReader = new BinaryReader(memStream);
            try
            {
                strSignature = STR_EZVOLT_SIGNATURE;
                strTemp = String.Empty;
                strTemp = new string(binReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE)).TrimEnd(new char[] { '\0' });

                // A buffer without the signature returns without touching the description, so it
                // keeps the values the caller cleared.
                if (strTemp.CompareTo(strSignature) != 0)
                    return;

                // Together with the 8 signature bytes, this positions the reader at the first
                // record, at offset 32.
                binReader.ReadBytes(24);

                attribute = 0;
                clssValue = 0;
                defaultValue = 0;
                currentValue = 0;
                devSetCnt = 0;
                skipPos = 0;
                strBufferLen = 0;
                for (devCountIndex = 0; 
                     devCountIndex < ulDeviceDescriptorCount; 
                     devCountIndex ++)
                {
                    if (devCountIndex != ulDeviceIndex)
                    {
                        skipPos = 0;
                        // The length is read at offset 20 of the record and the position is
                        // restored to the record start, so ReadBytes then skips exactly one whole
                        // record.
                        RetrieveSetupDeviceLength(ref binReader, true, out skipPos);
                        binReader.ReadBytes(skipPos);
                        continue;
                    }

                    oEasyVoltageDeviceDescription.StringTokenId = binReader.ReadUInt64();
                    // Bits of the attribute word: 0-7 application id; 8-15 classification, where
                    // 0xFE also means show-only; 16 bypass support; 17 bypass state; 18-20 the I2C
                    // count; 21-24 flags. For example, 0x0041FE05 gives id 5, classification 0xFE,
                    // show-only true, bypass support true, option string true.
                    attribute = binReader.ReadUInt32();                    
                    oEasyVoltageDeviceDescription.AttributeValue = attribute;
                    oEasyVoltageDeviceDescription.Attribute.ApplicationId = (byte)(attribute & 0xFF);
                    clssValue = (UInt16)(attribute & 0xFF00); 
                    oEasyVoltageDeviceDescription.Attribute.bShowOnly = (clssValue == 0xFE00) ? true : false;
                    clssValue = (UInt16)(clssValue >> 8);
                    oEasyVoltageDeviceDescription.Attribute.Classification = (byte)(clssValue);
                    // Each mask is larger than 1, so "> 1" is true exactly when the bit is set.
                    oEasyVoltageDeviceDescription.Attribute.bByPassSupport = ((attribute & 0x00010000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bByPassState = ((attribute & 0x00020000) > 1) ? true : false;
                    // Masks bits 18-20 and shifts by 18. Example: 0x00040000 gives 1.
                    oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = (byte)((attribute & 0x001C0000) >> 18);
                    oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = ((attribute & 0x00200000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = ((attribute & 0x00400000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bModified = ((attribute & 0x00800000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = ((attribute & 0x01000000) > 1) ? true : false;

                    oEasyVoltageDeviceDescription.DefaultValue = binReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.CurrentValue = binReader.ReadUInt32();
                    // Skips the record length at offset 20 plus 8 more bytes, so the range count
                    // is read at offset 32.
                    binReader.ReadUInt32();
                    binReader.ReadBytes(8);
                    devSetCnt = binReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.DeviceSettingCount = devSetCnt;
                    // Each range takes 16 bytes as four UInt32 values in this fixed order; a count
                    // of 0 adds no ranges.
                    for (rangeCnt = 0; 
                         rangeCnt < devSetCnt; 
                         rangeCnt++)
                    {
                        valueRange = new EasyValueRange();
                        valueRange.Precision = binReader.ReadUInt32();
                        valueRange.BaseValue = binReader.ReadUInt32();
                        valueRange.Increment = binReader.ReadUInt32();
                        valueRange.MaximumValue = binReader.ReadUInt32();
                        oEasyVoltageDeviceDescription.ValueRanges.Add(valueRange);
                    }

                    oEasyVoltageDeviceDescription.UnitString = String.Empty;
                    oEasyVoltageDeviceDescription.SpecialString = String.Empty;
                    if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
                    {
                        // The option block is an Int32 byte count followed by that many bytes. A
                        // count of zero or less means no bytes follow it and SpecialString stays
                        // empty.
                        strBufferLen = binReader.ReadInt32();
                        if (strBufferLen > 0)
                        {
                            strBuffer = new byte[strBufferLen];
                            specialStr = String.Empty;
                            strBuffer = binReader.ReadBytes(strBufferLen);
                            RetrieveSpecialString(ref strBuffer, ref specialStr);
                            oEasyVoltageDeviceDescription.SpecialString = specialStr;
                        }
                    }

                    // The unit block, when present, comes after the option block and uses the same
                    // length-prefixed layout.
                    if (!oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
                        break;

                    strBufferLen = binReader.ReadInt32();
                    if (strBufferLen <= 0)
                        break;

                    strBuffer2 = new byte[strBufferLen];
                    unitStr = String.Empty;
                    strBuffer2 = binReader.ReadBytes(strBufferLen);
                    RetrieveUnitString(ref strBuffer2, ref unitStr);
                    oEasyVoltageDeviceDescription.UnitString = unitStr;

                    // Once the requested record is decoded there is nothing else to read, so the
                    // loop ends.
                    break;
                }
            }
            catch (EndOfStreamException e)
            {
                // On a truncated buffer, the fields already decoded stay set and the rest keep
                // their cleared values.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                binReader.Close();
                memStream.Close();
            }
        }

        /// <summary>
        /// Decodes every record in sequence into new descriptions. Unlike the single-device
        /// version, it needs no record lengths, because each record's fields and strings are read
        /// fully and the reader ends at the next record.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceDescriptorCount, 
                                                        ref byte[] dataBuffer, 
                                                        ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            string strSignature;
            string strTemp;
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            UInt64 stringTokenId;
            UInt64 attribute;
            UInt16 clssValue;
            UInt32 defaultValue;
            UInt32 currentValue;
            UInt32 devSetCnt;
            int strBufferLen;
            UInt64 devCountIndex;
            EasyVoltageDeviceDescription oEasyVoltageDeviceDescription;
            UInt32 rangeCnt;
            EasyValueRange valueRange;
            byte[] strBuffer;
            string specialStr;
            byte[] strBuffer2;
            string unitStr;

            if (pEasyVoltageDeviceDescriptions.Count > 0)
                pEasyVoltageDeviceDescriptions.Clear();

            if (ulDeviceDescriptorCount == 0)
                return;

            if (dataBuffer.Length == 0)
                return;

            memStream = new MemoryStream(dataBuffer);
            binReader = new BinaryReader(memStream);
            try
            {
                strSignature = STR_EZVOLT_SIGNATURE;
                strTemp = String.Empty;
                strTemp = new string(binReader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE)).TrimEnd(new char[] { '\0' });

                // On a signature mismatch the list stays empty.
                if (strTemp.CompareTo(strSignature) != 0)
                    return;

                binReader.ReadBytes(24);

                attribute = 0;
                clssValue = 0;
                defaultValue = 0;
                currentValue = 0;
                devSetCnt = 0;
                strBufferLen = 0;

                for (devCountIndex = 0; 
                     devCountIndex < ulDeviceDescriptorCount; 
                     devCountIndex++)
                {
                    oEasyVoltageDeviceDescription = new EasyVoltageDeviceDescription();
                    oEasyVoltageDeviceDescription.StringTokenId = binReader.ReadUInt64();
                    attribute = binReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.AttributeValue = attribute;
                    oEasyVoltageDeviceDescription.Attribute.ApplicationId = (byte)(attribute & 0xFF);
                    clssValue = (UInt16)(attribute & 0xFF00);
                    oEasyVoltageDeviceDescription.Attribute.bShowOnly = (clssValue == 0xFE00) ? true : false;
                    clssValue = (UInt16)(clssValue >> 8);
                    oEasyVoltageDeviceDescription.Attribute.Classification = (byte)(clssValue);
                    oEasyVoltageDeviceDescription.Attribute.bByPassSupport = ((attribute & 0x00010000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bByPassState = ((attribute & 0x00020000) > 1) ? true : false;
                    // For example, an attribute of 0x000C0000 gives an I2C device count of 3.
                    oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = (byte)((attribute & 0x001C0000) >> 18);
                    oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = ((attribute & 0x00200000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = ((attribute & 0x00400000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bModified = ((attribute & 0x00800000) > 1) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = ((attribute & 0x01000000) > 1) ? true : false;

                    oEasyVoltageDeviceDescription.DefaultValue = binReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.CurrentValue = binReader.ReadUInt32();
                    binReader.ReadUInt32();
                    binReader.ReadBytes(8);
                    devSetCnt = binReader.ReadUInt32();
                    oEasyVoltageDeviceDescription.DeviceSettingCount = devSetCnt;
                    for (rangeCnt = 0; 
                         rangeCnt < devSetCnt; 
                         rangeCnt++)
                    {
                        valueRange = new EasyValueRange();
                        valueRange.Precision = binReader.ReadUInt32();
                        valueRange.BaseValue = binReader.ReadUInt32();
                        valueRange.Increment = binReader.ReadUInt32();
                        valueRange.MaximumValue = binReader.ReadUInt32();
                        oEasyVoltageDeviceDescription.ValueRanges.Add(valueRange);
                    }

                    oEasyVoltageDeviceDescription.UnitString = String.Empty;
                    oEasyVoltageDeviceDescription.SpecialString = String.Empty;
                    if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
                    {
                        strBufferLen = binReader.ReadInt32();
                        if (strBufferLen > 0)
                        {
                            strBuffer = new byte[strBufferLen];
                            specialStr = String.Empty;
                            strBuffer = binReader.ReadBytes(strBufferLen);
                            RetrieveSpecialString(ref strBuffer, ref specialStr);
                            oEasyVoltageDeviceDescription.SpecialString = specialStr;
                        }
                    }

                    // Both string blocks have to be consumed here even when they are not kept,
                    // because the next record starts right after them.
                    if (oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
                    {
                        strBufferLen = binReader.ReadInt32();
                        if (strBufferLen > 0)
                        {
                            strBuffer2 = new byte[strBufferLen];
                            unitStr = String.Empty;
                            strBuffer2 = binReader.ReadBytes(strBufferLen);
                            RetrieveUnitString(ref strBuffer2, ref unitStr);
                            oEasyVoltageDeviceDescription.UnitString = unitStr;
                        }
                    }

                    // A record is added only after all of its fields are read, so a truncated
                    // buffer leaves only the fully decoded records in the list.
                    pEasyVoltageDeviceDescriptions.Add(oEasyVoltageDeviceDescription);
                }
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
                binReader.Close();
                memStream.Close();
            }
        }

        /// <summary>
        /// Reads the Int32 record length at offset 20 of the current record and leaves the stream
        /// at the record start. With true the caller must be at the record start; with false it
        /// must already be at offset 20, right after the current value.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader,
                                               bool bSkipToSetupDeviceLength,
                                               out int blockLength)
        {
            long originalBasePosition = 0;

            blockLength = 0;
            originalBasePosition = pBinaryReader.BaseStream.Position;
            try
            {
                if (bSkipToSetupDeviceLength)
                    pBinaryReader.ReadBytes(20);

                // If the stream ends here, blockLength stays 0, so the caller's ReadBytes(0) does
                // not advance.
                blockLength = pBinaryReader.ReadInt32();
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
                // In the false case, position 20 is rewound to 0, so for example a stored length
                // of 64 lets the caller skip from the record start straight to the next record.
                pBinaryReader.BaseStream.Position = originalBasePosition;
                if (!bSkipToSetupDeviceLength)
                    pBinaryReader.BaseStream.Position -= 20;
            }
        }

        /// <summary>
        /// Reads UTF-16LE text through the default UTF-8 decoder. An ASCII-range letter such as 56
        /// 00 arrives as 'V' and then '\0', and a lone '\0' is ignored. Two NULs in a row mark the
        /// terminator, and its last byte is consumed afterwards.
        /// </summary>
        private bool RetrieveUnitString(ref byte[] stringBuffer, ref string pVal)
        {
            bool bSucceed = false;
            string utf16TermStr = String.Empty;
            char chr;
            bool bTermSignalEncountered = false;

            pVal = String.Empty;

            MemoryStream memStream = new MemoryStream(stringBuffer);
            BinaryReader binReader = new BinaryReader(memStream);
            try
            {
                while (true)
                {
                    chr = binReader.ReadChar();
                    if (chr != '\0')
                    {
                        utf16TermStr += chr.ToString();
                        // A non-NUL character resets the flag, so only consecutive NULs end the
                        // string.
                        bTermSignalEncountered = false;
                    }
                    else
                    {
                        if (bTermSignalEncountered)
                        {
                            binReader.ReadByte();
                            bSucceed = true;
                            break;
                        }
                        else
                        {
                            bTermSignalEncountered = true;
                        }
                    }
                }
                bTermSignalEncountered = false;
            }
            catch (EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
                // Running out of bytes before a terminator still counts as success, and the
                // characters read so far are returned.
                bSucceed = true;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                binReader.Close();
                memStream.Close();
                if (bSucceed)
                {
                    // Any two-character result whose second character is 'C' is replaced by the
                    // single symbol ℃.
                    if (utf16TermStr.Length == 2)
                    {
                        if (utf16TermStr.EndsWith("C"))
                            utf16TermStr = "℃";
                    }
                    pVal = utf16TermStr;
                }
            }

            return bSucceed;
        }

        /// <summary>
        /// Decodes repeated entries, each made of an Int32 key, a NUL-terminated UTF-16 string read
        /// as in RetrieveUnitString, and 2 trailing bytes. The result is "key=text," pairs, for
        /// example "0=Auto,1=Manual,".
        /// </summary>
        private bool RetrieveSpecialString(ref byte[] stringBuffer, ref string pVal)
        {
            bool bSucceed = false;
            int strLen = 0;
            string tempStr = String.Empty;
            string utf16TermStr = String.Empty;
            string buildUpStr = String.Empty;
            string tempBuildStr = String.Empty;
            char chr;
            bool bTermSignalEncountered = false;

            pVal = String.Empty;

            MemoryStream memStream = new MemoryStream(stringBuffer);
            BinaryReader binReader = new BinaryReader(memStream);
            try
            {
                // This loop has no exit condition; it ends only when a read runs past the end of
                // the buffer, and that is treated as success.
                while (true)
                {
                    strLen = binReader.ReadInt32();
                    while (true) // read utf16 letter
                    {
                        chr = binReader.ReadChar();
                        if (chr != '\0')
                        {
                            utf16TermStr += chr.ToString();
                            bTermSignalEncountered = false;
                        }
                        else
                        {
                            if (bTermSignalEncountered)
                            {
                                binReader.ReadByte();
                                break;
                            }
                            else
                            {
                                bTermSignalEncountered = true;
                            }
                        }
                    }
                    tempStr = utf16TermStr;
                    tempBuildStr = (strLen).ToString() + 
                                   ("=") + 
                                   tempStr + 
                                   (",");
                    buildUpStr += tempBuildStr;
                    // ReadBytes does not throw when fewer than 2 bytes remain; the next ReadInt32
                    // is what throws at the end of the buffer.
                    binReader.ReadBytes(2);
                    utf16TermStr = String.Empty;
                    tempBuildStr = String.Empty;
                    tempStr = String.Empty;
                    bTermSignalEncountered = false;
                }
            }
            catch (EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
                bSucceed = true;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                binReader.Close();
                memStream.Close();
                if (bSucceed)
                    pVal = buildUpStr;
            }

            return bSucceed;
        }


        /// <summary>
        /// Maps the physical block read-write and finds the target record the same way the reader
        /// does. It then overwrites that record's attribute word at offset 8 and its current value
        /// at offset 16 in place.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(UInt32 physicalMemoryAddress, 
                                                               UInt64 ulDeviceIndex, 
                                                               UInt64 ulDeviceDescriptorCount, 
                                                               UInt64 newVal)
        {
            bool bSucceed = false;
            unsafe
            {
                UInt32 dataBuffer = 0;
                UInt32 newDataBuffer = 0;
                UInt32 currentValue = 0;
                UInt32 newValue = 0;
                long curValPos = 0;
                long newValPos = 0;
                UInt64 linearAddress = 0;
                byte* rawAddress = null;
                UnmanagedMemoryStream memStream = null;
                BinaryReader binReader = null;
                int skipPos;

                linearAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, m_headerParser.Length);
                if (linearAddress == 0)
                    return bSucceed;

                rawAddress = (byte*)linearAddress;
                // The stream's length and capacity both equal the header length, so a write cannot
                // extend past the mapped region.
                memStream = new UnmanagedMemoryStream(rawAddress,
                                                      m_headerParser.Length,
                                                      m_headerParser.Length,
                                                      FileAccess.ReadWrite);
                binReader = new BinaryReader(memStream);

                try
                {                    
                    // Only the low 32 bits are stored; 0x100000005, for example, is written as 5.
                    newValue = (UInt32)newVal;
                    // Skips the 32-byte header without checking the signature.
                    binReader.ReadBytes(32);

                    for (UInt32 index = 0; index < ulDeviceDescriptorCount; index ++)
                    {
                        if (index != ulDeviceIndex)
                        {
                            skipPos = 0;
                            RetrieveSetupDeviceLength(ref binReader, true, out skipPos);
                            binReader.ReadBytes(skipPos);
                            continue;
                        }
                        binReader.ReadInt64();
                        curValPos = binReader.BaseStream.Position;
                        dataBuffer = binReader.ReadUInt32();
                        // Sets the modified bit, and clears the bypass-state bit when bypass is
                        // supported. For example, 0x00030100 becomes 0x00830100 and then
                        // 0x00810100.
                        newDataBuffer = (UInt32)(dataBuffer | 0x00800000);
                        if ((newDataBuffer & 0x00010000) == 0x00010000)
                            newDataBuffer = newDataBuffer & 0xFFFDFFFF;
                        binReader.ReadInt32();
                        newValPos = binReader.BaseStream.Position;
                        currentValue = binReader.ReadUInt32();

                        // no change, no op.
                        if (currentValue == newValue)
                        {
                            bSucceed = true;
                            break;
                        }

                        // need update
                        byte[] newDataBufferB = BitConverter.GetBytes(newDataBuffer);
                        byte[] newValueB = BitConverter.GetBytes(newValue);
                        // The reader has already moved past both fields, so the position is moved
                        // back to each saved offset before writing its 4 little-endian bytes.
                        binReader.BaseStream.Position = curValPos;
                        binReader.BaseStream.Write(newDataBufferB, 0, 4);
                        binReader.BaseStream.Position = newValPos;
                        binReader.BaseStream.Write(newValueB, 0, 4);

                        bSucceed = true;
                        break;
                    }

                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // The streams are closed before the mapping is released, whether the loop
                    // wrote, skipped or threw.
                    binReader.Close();
                    memStream.Close();
                    if (linearAddress > 0)
                        NativeYccMethods.UnMapMemEx(linearAddress);
                }
            }

            return bSucceed;
        }

        /// <summary>
        /// Updates several records in a single pass over the mapped block, taking list entries in
        /// order. An entry whose index lies behind the current record is never matched, so it and
        /// any later entries are not applied.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(UInt32 physicalMemoryAddress, 
                                                               UInt64 ulDeviceDescriptorCount, 
                                                               List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bSucceed = false;
            UInt32 dataBuffer = 0;
            UInt32 newDataBuffer = 0;
            UInt32 currentValue = 0;
            UInt32 newValue = 0;
            long curValPos = 0;
            long newValPos = 0;
            UInt64 linearAddress = 0;
            byte* rawAddress = null;
            int numDevUpdate = 0;
            EasyCurrentValue oEasyCurrentValue;
            int skipPos = 0;
            UnmanagedMemoryStream memStream = null;
            BinaryReader binReader = null;

            if (oEasyCurrentValues.Count == 0)
                return bSucceed;

            linearAddress = NativeYccMethods.MapMemEx(physicalMemoryAddress, m_headerParser.Length);
            if (linearAddress == 0)
                return bSucceed;

            rawAddress = (byte*)linearAddress;
            memStream = new UnmanagedMemoryStream(rawAddress,
                                                  m_headerParser.Length,
                                                  m_headerParser.Length,
                                                  FileAccess.ReadWrite);
            binReader = new BinaryReader(memStream);

            try
            {
                binReader.ReadBytes(32);

                for (UInt32 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    // Stops early once every entry has been handled, so records after the last
                    // listed index are not walked.
                    if (numDevUpdate >= oEasyCurrentValues.Count)
                        break;

                    oEasyCurrentValue = oEasyCurrentValues[numDevUpdate];
                    // Any entry that reaches this check with an index beyond the record count
                    // throws, and the finally block still unmaps.
                    if (oEasyCurrentValue.DeviceIndex >= ulDeviceDescriptorCount)
                        throw new IndexOutOfRangeException();

                    if (index != oEasyCurrentValue.DeviceIndex)
                    {
                        skipPos = 0;
                        RetrieveSetupDeviceLength(ref binReader, true, out skipPos);
                        binReader.ReadBytes(skipPos);
                        continue;
                    }

                    newValue = (UInt32)oEasyCurrentValue.CurrentValue;
                    binReader.ReadInt64();
                    curValPos = binReader.BaseStream.Position;
                    dataBuffer = binReader.ReadUInt32();
                    newDataBuffer = (UInt32)(dataBuffer | 0x00800000);
                    if ((newDataBuffer & 0x00010000) == 0x00010000)
                        newDataBuffer = newDataBuffer & 0xFFFDFFFF;
                    binReader.ReadInt32();
                    newValPos = binReader.BaseStream.Position;
                    currentValue = binReader.ReadUInt32();

                    // no change, no op.
                    if (currentValue == newValue)
                    {
                        skipPos = 0;
                        // The reader is at offset 20 after reading the value, so passing false
                        // rewinds to the record start and the skip then lands on the next record.
                        RetrieveSetupDeviceLength(ref binReader, false, out skipPos);
                        binReader.ReadBytes(skipPos);

                        numDevUpdate++;
                        continue;
                    }

                    byte[] newDataBufferB = BitConverter.GetBytes(newDataBuffer);
                    byte[] newValueB = BitConverter.GetBytes(newValue);
                    binReader.BaseStream.Position = curValPos;
                    binReader.BaseStream.Write(newDataBufferB, 0, 4);
                    binReader.BaseStream.Position = newValPos;
                    binReader.BaseStream.Write(newValueB, 0, 4);

                    skipPos = 0;
                    RetrieveSetupDeviceLength(ref binReader, false, out skipPos);
                    binReader.ReadBytes(skipPos);
                    numDevUpdate++;
                }

                // True means the walk finished, even if some entries were never matched.
                bSucceed = true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                binReader.Close();
                memStream.Close();
                if (linearAddress > 0)
                    NativeYccMethods.UnMapMemEx(linearAddress);
            }

            return bSucceed;
        }
    }
}
