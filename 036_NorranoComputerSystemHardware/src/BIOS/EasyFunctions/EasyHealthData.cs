/*
 * Reads hardware-health device descriptors from a BIOS-provided physical memory buffer and turns
 * them into EasyHealthDeviceDescription values. It also resolves titles for application IDs from a
 * language XML file. Construction builds an EasyHealthHeader; when that header reports support, it
 * sizes m_dataBuffer to the header length, stores the buffer's physical address and loads the
 * device strings. A GetCurrentValue call that gets past its guards does five steps in order: it
 * maps that physical range, sets a refresh bit in each descriptor whose filter byte is zero, calls
 * UpdateAttribute with command index 99 and the header's software SMI port, copies the mapped
 * bytes into m_dataBuffer and unmaps. It then parses the copy. The buffer is a 32-byte header
 * followed by 32-byte descriptors, and the pointer walk, both parsers and
 * RetrieveSetupDeviceLength each hard-code that layout.
 */
using Norrano.SystemManagement;
using Norrano.NativeFunctions;
using System;
using System.IO;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    /// <summary>
    /// Class for searching EZHealth in memory
    /// </summary>
    internal class EasyHealthData : EasyDataBase
    {
        /// <summary>
        /// command index defintion
        /// </summary>
        private const uint CMD_INDEX_EZHEALTH = 99;
        /// <summary>
        /// EZHealth.bin signature
        /// </summary>
        private const string STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        /// <summary>
        /// maximum EZHealth string length
        /// </summary>
        private const int MAX_LEN_EZHEALTH_SIGNATURE = 8;
        /// <summary>
        /// EasyHealth language file name
        /// </summary>
        private const string STR_LANGUAGE_FILE_NAME = "EasyHealth";

        /// <summary>
        /// Default constructor of EasyHealthData
        /// </summary>
        public EasyHealthData()
        { 
            // Multi-language is on by default here; both constructors leave the same state apart
            // from Language.IsEnabled.
            InitObjects(true);
        }

        /// <summary>
        /// Onverloaded constructor of EasyHealthData
        /// </summary>
        public EasyHealthData(bool bEnableMultiLanguage)
        {
            // Passing false makes InitStringTablePath use STR_LANGUAGE_DEFAULT instead of the
            // registry code, and makes GetTitle skip its language-change check.
            InitObjects(bEnableMultiLanguage);
        }

        /// <summary>
        /// trigger the EasyHealth S/W SMI and get current value based on the input index
        /// </summary>
        /// <param name="ulDeviceIndex">device index</param>
        /// <param name="pEasyHealthDeviceDescription">setup device structure</param>
        public virtual void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            UInt64 mapmemPhysicalAddress = 0;

            // Fields are zeroed before the guards, so the caller gets an all-zero description when
            // the feature is unsupported, the mapping fails, the signature does not match or the
            // buffer ends early.
            pEasyHealthDeviceDescription.DeviceName = 0;
            pEasyHealthDeviceDescription.DeviceUUID = 0;
            pEasyHealthDeviceDescription.DefaultValue = 0;
            pEasyHealthDeviceDescription.CurrentValue = 0;
            pEasyHealthDeviceDescription.Resolution = 0;
            pEasyHealthDeviceDescription.ThresholdWarningValue = 0;
            pEasyHealthDeviceDescription.ThresholdCriticalValue = 0;
            pEasyHealthDeviceDescription.AttributeValue = 0;
            pEasyHealthDeviceDescription.Attribute.ApplicationId = 0;
            pEasyHealthDeviceDescription.Attribute.Classification = 0;

            // InitObjects sets m_dataBuffer and m_bufferPhysicalAddress only when Supported is
            // true, so this check must come before either is used.
            if (!m_headerParser.Supported) return;

            // The index is zero-based against the header's descriptor count; with 4 descriptors,
            // index 4 throws here before anything is mapped.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount) throw new IndexOutOfRangeException();

            try
            {
                // Maps header Length bytes at the BIOS buffer's physical address; a zero result
                // means no mapping, and the method returns with the zeroed description.
                mapmemPhysicalAddress = NativeYccMethods.MapMemEx((long)m_bufferPhysicalAddress, m_headerParser.Length);

                if (mapmemPhysicalAddress == 0) return;

                // The order matters: refresh bits are written into mapped memory first, then
                // UpdateAttribute runs, then the copy. Copying before UpdateAttribute would
                // capture the bytes as they were before that call.
                EnableRefreshBitInPhysicalMemory(mapmemPhysicalAddress, m_headerParser.DeviceDescriptorCount);

                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);

                // Parsing works on this copy, so the mapping can be released in finally whatever
                // the parse does; m_dataBuffer is overwritten on every call by both overloads.
                MarshalCopyRawData(mapmemPhysicalAddress, m_dataBuffer, m_headerParser.Length);
                
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescription);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on every exit after a nonzero mapping, including exceptions from the
                // refresh walk or UpdateAttribute.
                if (mapmemPhysicalAddress > 0) NativeYccMethods.UnMapMemEx(mapmemPhysicalAddress);
            }
        }

        /// <summary>
        /// trigger the EasyHealth S/W SMI and get current value based on the input index
        /// </summary>
        /// <param name="pEasyHealthDeviceDescriptions">setup device structure</param>
        public virtual void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            UInt64 mapmemPhysicalAddress = 0UL;

            // Clearing up front means an unsupported feature or an empty table leaves an empty
            // list rather than results from an earlier call.
            if (pEasyHealthDeviceDescriptions.Count > 0) pEasyHealthDeviceDescriptions.Clear();

            if (!m_headerParser.Supported) return;

            // With zero descriptors there is nothing to refresh or parse, so no mapping is made.
            if (m_headerParser.DeviceDescriptorCount == 0) return;

            try
            {
                // This follows the same map, refresh, UpdateAttribute, copy and unmap sequence as
                // the single-device overload.
                mapmemPhysicalAddress = NativeYccMethods.MapMemEx((long)m_bufferPhysicalAddress, m_headerParser.Length);

                if (mapmemPhysicalAddress == 0) return;

                EnableRefreshBitInPhysicalMemory(mapmemPhysicalAddress, m_headerParser.DeviceDescriptorCount);

                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);

                MarshalCopyRawData(mapmemPhysicalAddress, m_dataBuffer, m_headerParser.Length);

                // The list keeps only descriptors whose filter byte is zero, so a list position is
                // not the descriptor index the single-device overload expects.
                RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescriptions);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (mapmemPhysicalAddress > 0) NativeYccMethods.UnMapMemEx(mapmemPhysicalAddress);
            }
        }

        /// <summary>
        /// get title of specify application ID
        /// </summary>
        /// <param name="applicationID">application id</param>
        /// <param name="pVal">EasyHealth title</param>
        public virtual void GetTitle(UInt16 applicationID, out string pVal)
        {
            Int32 intAppID = applicationID;
            string strLanguageCode = string.Empty;

            // If m_deviceStrings is empty the method returns this empty string; the numeric
            // fallback below is not applied in that case.
            pVal = string.Empty;

            if (m_deviceStrings.Count == 0) return;

            try
            {
                // The registry code is read on every call, so a language change made after
                // construction is picked up here.
                RetrieveLanguageCodeFromRegistry(out strLanguageCode);

                if (Language.IsEnabled)
                {
                    // A code that differs from the cached one triggers a reload; on success the
                    // cached code is updated, so later calls with that code skip this block. If
                    // the language file is missing, the cached code stays the same, the file
                    // lookup repeats on every call and the old strings stay in use.
                    if (strLanguageCode != Language.AabbreviationCode)
                    {
                        Language.IsLanguagePackSupported = ReInitStringTablePath(strLanguageCode);
                        if(Language.IsLanguagePackSupported) RetrieveDeviceStringCollectionFromXmlFile(Language.FilePath, ref m_deviceStrings);
                    }
                }

                // This is a linear search, and the first entry whose Index equals the ID wins, so
                // a duplicate index in the XML resolves to the earlier entry.
                foreach(DeviceString m_deviceString in m_deviceStrings)
                {
                    if (intAppID == m_deviceString.Index)
                    {
                        pVal = m_deviceString.Name;
                        break;
                    }
                }

                // With no match, or a match whose Name is empty, the result is the decimal ID;
                // application ID 12 yields "12".
                if (pVal.Length == 0) pVal = applicationID.ToString();
            }
            catch
            {
                throw;
            }
        }

        #region Protected methods

        /// <summary>
        /// update refresh bit in memory so that the BIOS SMI will not break and return current value;
        /// </summary>
        /// <param name="mapMemPhysicalAddress">mapmem physical address</param>
        protected unsafe bool EnableRefreshBitInPhysicalMemory(UInt64 mapmemPhysicalAddress, UInt64 ulDeviceDescriptorCount)
        {
            bool bResult = false;

            byte* pbPhysicalAddress = null;

            try
            {
                // Precondition: the mapped range must hold at least 32 + 32 × count bytes, which
                // is 160 bytes for 4 descriptors. The walk writes through raw pointers into BIOS
                // memory.
                pbPhysicalAddress = (byte*)mapmemPhysicalAddress;

                /* skip header*/
                pbPhysicalAddress += 32;

                // Each pass first reaches descriptor byte 7, the high byte of the 8-byte name/UUID
                // field and the same filter byte the list parser tests. Both branches end exactly
                // 32 bytes after the descriptor start.
                for (UInt64 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    /* skip device name, device uuid and hardware monitor flag */
                    pbPhysicalAddress += 6;
                    // The pointer now sits at descriptor offset 7, and the branch is chosen by
                    // whether that byte is zero.
                    pbPhysicalAddress += 1;
                    
                    /* it is a normal device, refresh the value */
                    if (*pbPhysicalAddress == 0)
                    {
                        /* go bakc hardware monitor flag*/
                        pbPhysicalAddress -= 1;

                        /* add 2 bytes */
                        pbPhysicalAddress += 2;

                        /* add 2 bytes */
                        pbPhysicalAddress += 2;

                        *pbPhysicalAddress = (byte)(*pbPhysicalAddress | 1);

                        /* skip the rest of the setup device structure */
                        pbPhysicalAddress += 2;
                        // The net movement is 7 − 1 + 2 + 2 = 10, where bit 0 is set by OR so the
                        // other bits survive, then +2 +20 reaches 32. Offset 10 is the third byte
                        // of the little-endian device-information UInt32 at offset 8, so the flag
                        // shows up as 0x10000 in the parsed AttributeValue.
                        pbPhysicalAddress += 20;
                    }
                    else
                    {
                        /* skip flags of halmonf and refresh */
                        pbPhysicalAddress -= 1;
                        // Descriptors with a nonzero filter byte are not written; 7 − 1 + 26 = 32
                        // moves the pointer to the next descriptor.
                        pbPhysicalAddress += 26;
                    }
                }
                // No path returns false; an exception propagates instead, and both callers ignore
                // the result.
                bResult = true;
            }
            catch
            {
                throw;
            }

            return bResult;
        }

        /// <summary>
        /// initialize string table location
        /// </summary>
        /// <returns>true, succeeded; false, failed</returns>
        protected bool InitStringTablePath()
        {
            bool bResult = false;

            string str_language_code = string.Empty;
            string str_enus_file_name = string.Empty;
            string str_language_file_name = string.Empty;
            string str_language_path = string.Empty;

            try
            {
                // With multi-language disabled the base-class default code is used and the
                // registry is not read.
                if (Language.IsEnabled)
                {
                    RetrieveLanguageCodeFromRegistry(out str_language_code);
                }
                else
                {
                    str_language_code = STR_LANGUAGE_DEFAULT;
                }

                string str_currPath = WorkingDirectory.GetCurrentDirectory(true);
                // The path is formed as current directory, then STR_LANGUAGE_FOLDER_NAME, then the
                // language code, then the language file name; the second name from
                // RetrieveFileNames is not used here.
                string str_languageFolderPath = Path.Combine(str_currPath, STR_LANGUAGE_FOLDER_NAME, str_language_code);

                RetrieveFileNames(out str_language_file_name, out str_enus_file_name);

                str_language_path = Path.Combine(str_languageFolderPath, str_language_file_name);
                // A missing file returns false without touching Language, so InitObjects skips
                // loading strings.
                if (!File.Exists(str_language_path))
                {
                    return bResult;
                }

                // Code and path are updated together and only after the file check, so they refer
                // to the file that was found.
                Language.AabbreviationCode = str_language_code;
                Language.FilePath = str_language_path;

                bResult = true;
            }
            catch
            {
                throw;
            }

            return bResult;
        }

        /// <summary>
        /// re-initialize string table location based on specify language code
        /// </summary>
        /// <param name="languageCode">language code, e.g. en-us</param>
        /// <returns>true, succeeded; false, failed</returns>
        protected bool ReInitStringTablePath(string languageCode)
        {
            bool bResult = false;

            string str_language_code = string.Empty;
            string str_enus_file_name = string.Empty;
            string str_language_file_name = string.Empty;
            string str_language_path = string.Empty;

            try
            {
                str_language_code = languageCode;

                // An empty argument falls back to the registry code before the comparison.
                if (str_language_code.Length == 0) RetrieveLanguageCodeFromRegistry(out str_language_code);

                // A code equal to the cached one returns true without checking the file or
                // clearing m_deviceStrings.
                if (str_language_code == Language.AabbreviationCode)
                {
                    bResult = true;
                    return bResult;
                }

                string str_currPath = WorkingDirectory.GetCurrentDirectory(true);
                string str_languageFolderPath = Path.Combine(str_currPath, STR_LANGUAGE_FOLDER_NAME, str_language_code);

                RetrieveFileNames(out str_language_file_name, out str_enus_file_name);

                str_language_path = Path.Combine(str_languageFolderPath, str_language_file_name);
                if (!File.Exists(str_language_path))
                {
                    return bResult;
                }

                Language.AabbreviationCode = str_language_code;
                Language.FilePath = str_language_path;
                // The list is cleared only after the new path is confirmed, so a failed switch
                // keeps the previous strings; GetTitle refills it from Language.FilePath.
                m_deviceStrings.Clear();

                bResult = true;
            }
            catch
            {
                throw;
            }

            return bResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// initialize EasyHealthHeader object, EasyHealth feature name & string table
        /// </summary>
        private void InitObjects(bool bEnableMultiLanguage)
        {
            // The header supplies Supported, Length, BufferPhysicalAddress, DeviceDescriptorCount
            // and SwSmiPort, and every later step uses these values.
            m_headerParser = new EasyHealthHeader();

            EasyFeatureName = EasyFunctionFeatures.EasyHealth;

            // When the feature is unsupported, nothing else is set up: no buffer, no address, no
            // language setup and no strings. GetTitle then returns an empty string, and
            // GetCurrentValue returns zeroed or empty results.
            if (!m_headerParser.Supported) return;

            // The buffer is sized to exactly Length, the same byte count GetCurrentValue maps and
            // copies, so MarshalCopyRawData fills it completely.
            m_dataBuffer = new byte[m_headerParser.Length];

            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);

            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            /* get language code from registry */
            Language.IsEnabled = bEnableMultiLanguage;
            // Language.IsEnabled must be set before this call, because InitStringTablePath reads
            // it to choose between the registry code and the default.
            Language.IsLanguagePackSupported = InitStringTablePath();
            if(Language.IsLanguagePackSupported) RetrieveDeviceStringCollectionFromXmlFile(Language.FilePath, ref m_deviceStrings);
        }

        /// <summary>
        /// retrieve check sum from current memory dump
        /// </summary>
        /// <param name="dataBuffer">data buffer</param>
        /// <param name="pVal">check sum</param>
        /// <returns>true, succeeded; false, failed</returns>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bResult = false;

            byte bChecksum = 0;
            pVal = 0;

            // A buffer shorter than the 32-byte header returns false with pVal 0 before any stream
            // is created.
            if (dataBuffer.Length == 0) return bResult;

            if (dataBuffer.Length < 32) return bResult;

            MemoryStream memoryStream = new MemoryStream(dataBuffer);
            BinaryReader binaryReader = new BinaryReader(memoryStream);

            try
            {
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string strValBuffer = string.Empty;

                /* file header */
                strValBuffer = new string(binaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                // If the first eight bytes are all null, the trimmed signature is empty and the
                // method returns true with pVal 0.
                if (strValBuffer.Length == 0)
                {
                    bResult = true;
                    return bResult;
                }

                /* compare with EZHealth signature - $HEALTH$ */
                if (strValBuffer.CompareTo(strEasyHealthSignature) != 0) return bResult;

                /* skip reserved */
                binaryReader.ReadBytes(3);

                /* retrieve 1 byte checksum */
                bChecksum = binaryReader.ReadByte();

                // The checksum comes from offset 11: 8 signature bytes plus 3 reserved bytes.
                bResult = true;
                pVal = bChecksum;
            }
            catch (EndOfStreamException)
            {
                // A short read returns false with pVal 0, while other I/O errors are printed to
                // the console and rethrown.
                return bResult;
            }
            catch (IOException e)
            {
                System.Console.WriteLine("Error: {0}", e.Message);
                throw;
            }
            finally
            {
                // The reader and stream are closed on every path, including the early returns
                // inside try.
                binaryReader.Close();
                memoryStream.Close();
            }

            return bResult;
        }

        /// <summary>
        /// retrieve current value based on specified index from raw data buffer
        /// </summary>
        /// <param name="ulDeviceIndex">device index, ranage from 0 to n</param>
        /// <param name="ulDeviceDescriptorCount">device descriptor count</param>
        /// <param name="dataBuffer">raw data buffer</param>
        /// <param name="pEasyHealthDeviceDescription">EasyHealthDeviceDescription structure</param>
        private void RetrieveCurrentValueFromDataBuffer(
            UInt64 ulDeviceIndex, 
            UInt64 ulDeviceDescriptorCount, 
            ref byte[] dataBuffer, 
            ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            // The method works on a local copy and writes back to the ref parameter only after a
            // full descriptor has been read, so any early exit leaves the caller's value
            // unchanged.
            EasyHealthDeviceDescription m_EasyHealthDeviceDescription = pEasyHealthDeviceDescription;

            if (dataBuffer.Length == 0) return;

            /* ezhealth.bin structure corrupted */
            if (ulDeviceDescriptorCount == 0) return;

            /* input index should not be larger then total setup device numbers (ezhealth.bin storage) */
            if (ulDeviceIndex >= ulDeviceDescriptorCount) throw new ArgumentOutOfRangeException();

            MemoryStream memoryStream = new MemoryStream(dataBuffer);
            BinaryReader binaryReader = new BinaryReader(memoryStream);

            try
            {
                // ReadChars uses the reader's default UTF-8 decoding; for ASCII data, 8 chars
                // consume 8 bytes, and the 24-byte skip then completes the 32-byte header.
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string strValBuffer = string.Empty;

                /* file header */
                strValBuffer = new string(binaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                // A signature mismatch returns silently, leaving the caller's zeroed description.
                if (strValBuffer.CompareTo(strEasyHealthSignature) != 0) return;

                /* read reserved, base address, length and checksum in advance */
                binaryReader.ReadBytes(24);

                UInt64 ulTmpDeviceName = 0;
                UInt64 ulDeviceInformation = 0;                

                // Earlier descriptors are skipped 32 bytes at a time, so index 2 starts reading at
                // 32 + 2 × 32 = 96. ReadBytes returns fewer bytes at the end instead of throwing,
                // so a short buffer only fails at the next typed read.
                for (UInt64 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    if (index != ulDeviceIndex)
                    {
                        Int32 nBlockLength = 0;
                        RetrieveSetupDeviceLength(ref binaryReader, out nBlockLength);
                        binaryReader.ReadBytes(nBlockLength);
                    }
                    else
                    {
                        // The 8-byte field splits into a 48-bit name and a 16-bit UUID. For
                        // example, 0x0012_0000_1234_5678 gives name 0x000012345678 and UUID
                        // 0x0012, and the UUID's zero high byte marks a hardware monitor. A value
                        // starting 0x0112 gives UUID 0x0112 and false.
                        ulTmpDeviceName = binaryReader.ReadUInt64();
                        m_EasyHealthDeviceDescription = new EasyHealthDeviceDescription();

                        /*set device name */
                        m_EasyHealthDeviceDescription.DeviceName = ulTmpDeviceName & 0x0000FFFFFFFFFFFFUL;

                        /*set device uuid */
                        m_EasyHealthDeviceDescription.DeviceUUID = (UInt16)((ulTmpDeviceName >> 48) & 0xFFFFUL);

                        /* set hardware monitor flag */
                        if (((ulTmpDeviceName >> 48) & 0xFF00UL) == 0)
                        {
                            m_EasyHealthDeviceDescription.bHardwareMonitor = true;
                        }
                        else
                        {
                            m_EasyHealthDeviceDescription.bHardwareMonitor = false;
                        }

                        // The field is a little-endian UInt32 whose byte 0 is ApplicationId and
                        // byte 1 is Classification. For example, 0x00010305 gives ID 5 and
                        // classification 3, with bit 16 being the refresh flag set earlier.
                        ulDeviceInformation = binaryReader.ReadUInt32();

                        /* set setup device structure attribute flag value */
                        m_EasyHealthDeviceDescription.AttributeValue = ulDeviceInformation;

                        /* set application ID for this device */
                        m_EasyHealthDeviceDescription.Attribute.ApplicationId = (byte)(ulDeviceInformation & 0x000000FF);

                        /* set classification */
                        m_EasyHealthDeviceDescription.Attribute.Classification = (byte)((ulDeviceInformation & 0x0000FF00) >> 8);

                        /* get resolution value */
                        m_EasyHealthDeviceDescription.Resolution = binaryReader.ReadUInt32();

                        /* get default value */
                        m_EasyHealthDeviceDescription.DefaultValue = binaryReader.ReadUInt32();

                        /* get current value */
                        m_EasyHealthDeviceDescription.CurrentValue = binaryReader.ReadUInt32();

                        /* get threshold warning value */
                        m_EasyHealthDeviceDescription.ThresholdWarningValue = binaryReader.ReadUInt32();

                        /* get threshold critical value */
                        m_EasyHealthDeviceDescription.ThresholdCriticalValue = binaryReader.ReadUInt32();

                        // This is the only write-back, and it happens after all five values have
                        // been read without error.
                        pEasyHealthDeviceDescription = m_EasyHealthDeviceDescription;

                        break;
                    }
                }
            }
            catch (EndOfStreamException)
            {
                // If the buffer runs out at any read, the method ends quietly with the caller's
                // value unchanged.
                return;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                binaryReader.Close();
                memoryStream.Close();
            }
        }

        /// <summary>
        /// retrieve current value from raw data buffer
        /// </summary>
        /// <param name="ulDeviceDescriptorCount">device descriptor count</param>
        /// <param name="dataBuffer">raw data buffer</param>
        /// <param name="pEasyHealthDeviceDescriptions">EasyHealthDeviceDescription list</param>
        private void RetrieveCurrentValueFromDataBuffer(
            UInt64 ulDeviceDescriptorCount,
            ref byte[] dataBuffer,
            ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            /* clear list elements */
            if (pEasyHealthDeviceDescriptions.Count > 0) pEasyHealthDeviceDescriptions.Clear();

            /* ezhealth.bin structure corrupted */
            if (ulDeviceDescriptorCount == 0) return;

            /* empty data buffer */
            if (dataBuffer.Length == 0) return;

            MemoryStream memoryStream = new MemoryStream(dataBuffer);
            BinaryReader binaryReader = new BinaryReader(memoryStream);

            try
            {
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string strValBuffer = string.Empty;

                /* file header */
                strValBuffer = new string(binaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (strValBuffer.CompareTo(strEasyHealthSignature) != 0) return;

                /* skip reserved, base address, length and checksum */
                binaryReader.ReadBytes(24);

                UInt64 ulTmpDeviceName = 0;
                UInt64 ulDeviceInformation = 0;

                // Each pass reads one full 32-byte descriptor (8 + 4 + 5 × 4 bytes), so unlike the
                // single-device parser it needs no length lookup.
                for (UInt64 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    EasyHealthDeviceDescription m_EasyHealthDeviceDescription = new EasyHealthDeviceDescription();

                    /* set device name */
                    ulTmpDeviceName = binaryReader.ReadUInt64();
                    // Every descriptor is fully read, even one that will be dropped, because
                    // reading it is what advances the stream to the next descriptor.
                    m_EasyHealthDeviceDescription = new EasyHealthDeviceDescription();

                    /*set device name */
                    m_EasyHealthDeviceDescription.DeviceName = ulTmpDeviceName & 0x0000FFFFFFFFFFFFUL;

                    /*set device uuid */
                    m_EasyHealthDeviceDescription.DeviceUUID = (UInt16)((ulTmpDeviceName >> 48) & 0xFFFFUL);

                    /* set hardware monitor flag */
                    if (((ulTmpDeviceName >> 48) & 0xFF00UL) == 0)
                    {
                        m_EasyHealthDeviceDescription.bHardwareMonitor = true;
                    }
                    else
                    {
                        m_EasyHealthDeviceDescription.bHardwareMonitor = false;
                    }

                    ulDeviceInformation = binaryReader.ReadUInt32();

                    /* set setup device structure attribute flag value */
                    m_EasyHealthDeviceDescription.AttributeValue = ulDeviceInformation;

                    /* set application ID for this device */
                    m_EasyHealthDeviceDescription.Attribute.ApplicationId = (byte)(ulDeviceInformation & 0x000000FF);

                    /* set classification */
                    m_EasyHealthDeviceDescription.Attribute.Classification = (byte)((ulDeviceInformation & 0x0000FF00) >> 8);

                    /* get resolution value */
                    m_EasyHealthDeviceDescription.Resolution = binaryReader.ReadUInt32();

                    /* get default value */
                    m_EasyHealthDeviceDescription.DefaultValue = binaryReader.ReadUInt32();

                    /* get current value */
                    m_EasyHealthDeviceDescription.CurrentValue = binaryReader.ReadUInt32();

                    /* get threshold warning value */
                    m_EasyHealthDeviceDescription.ThresholdWarningValue = binaryReader.ReadUInt32();

                    /* get threshold critical value */
                    m_EasyHealthDeviceDescription.ThresholdCriticalValue = binaryReader.ReadUInt32();

                    /* keep the filter byte only */
                    ulTmpDeviceName &= 0xFF00000000000000UL;

                    /* if value is 0, the device will be shown on screen */
                    if (ulTmpDeviceName == 0)
                    {
                        // Only descriptors whose top byte (bits 56–63, descriptor byte 7) is zero
                        // are added; 0x0112_... masks to 0x0100000000000000 and is skipped. This
                        // is the same byte the refresh walker tests.
                        pEasyHealthDeviceDescriptions.Add(m_EasyHealthDeviceDescription);
                    }
                }
            }
            catch (EndOfStreamException)
            {
                // A truncated buffer stops parsing quietly and keeps the descriptors accepted so
                // far in the list.
                return;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                // The reader and stream are closed on every exit, including the signature-mismatch
                // return.
                binaryReader.Close();
                memoryStream.Close();
            }
        }

        /// <summary>
        /// retrieve setup device structure length
        /// </summary>
        /// <param name="pBinaryReader">binary reader object</param>
        /// <param name="blockLength">block length</param>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, out int blockLength)
        {
            blockLength = 0;

            try
            {
                // The length is fixed at 32, matching the refresh walker's stride and the bytes
                // each parser reads; the reader is not consulted, so a layout change must update
                // all three.
                blockLength = 32;
            }
            catch(EndOfStreamException)
            {
            }
            catch(IOException)
            {
                throw;
            }
        }
        #endregion
    }
}
