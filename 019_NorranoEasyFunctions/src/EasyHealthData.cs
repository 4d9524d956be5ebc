/*
 * Reads hardware health device descriptors from a firmware buffer in physical memory and gives
 * readable titles for their application IDs. Construction builds an EasyHealthHeader, sizes
 * m_dataBuffer to the header Length, records the buffer's physical address and loads a language
 * string table if one is found. Each GetCurrentValue call maps the physical buffer, sets refresh
 * bits in the mapped descriptors, calls UpdateAttribute with command 99 on the header's SMI port,
 * copies the mapped bytes into m_dataBuffer, parses that copy and unmaps in a finally block. The
 * buffer layout the parsers assume is a 32-byte header that starts with an 8-byte signature,
 * followed by 32-byte device descriptors.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Norrano.NativeAPI;
using Norrano.SystemManagement;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Class EasyHealthData provides a wrapper to retrieve hardware health data
    /// from the firmware's shared buffer.
    /// </summary>
    internal class EasyHealthData : EasyDataBase
    {
        /// <summary>
        /// SWSMI command to retrieve EasyHealth descriptors
        /// </summary>
        private const UInt32 CMD_INDEX_EZHEALTH = 99;
        /// <summary>
        /// EasyHealth signature
        /// </summary>
        private const String STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        /// <summary>
        /// maximum length of an EasyHealth signature
        /// </summary>
        private const Int32 MAX_LEN_EZHEALTH_SIGNATURE = 8;
        /// <summary>
        /// default language file name
        /// </summary>
        private const String STR_LANGUAGE_FILE_NAME = "EasyHealth";

        /// <summary>
        /// Same as passing true: the language code is taken from the registry, not the default.
        /// </summary>
        public EasyHealthData()
        {
            InitObjects(true);
        }

        public EasyHealthData(Boolean bEnableMultiLanguage)
        {
            InitObjects(bEnableMultiLanguage);
        }

        /// <summary>
        /// Fills one description for ulDeviceIndex. If the function is unsupported or mapping
        /// fails, the caller gets the zeroed fields set below.
        /// </summary>
        public virtual void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            UInt32 mapmemLength = 0;
            UInt64 mapmemPhysicalAddress = 0;

            // Zeroing comes first, so every early return and every parse that stops early leaves a
            // defined all-zero description rather than the caller's old values.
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

            // When unsupported, InitObjects never allocated m_dataBuffer, so this return also
            // keeps the code below from using a null buffer.
            if (!m_headerParser.Supported)
                return;

            // Checked before mapping, so a bad index never maps memory; with 4 descriptors, index
            // 4 throws.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            try
            {
                //retrieve mapmem VA of EasyHealth buffer
                mapmemLength = m_bufferPhysicalAddress;
                // Maps Length bytes starting at the stored physical address; the returned value is
                // then used as a pointer, and zero means mapping failed.
                mapmemPhysicalAddress = NativeYccMethods.MapMemEx((Int64)mapmemLength, (UInt64)m_headerParser.Length);
                if (mapmemPhysicalAddress == 0)
                    return;

                // The order matters: refresh bits are written into mapped memory, then the SMI
                // call runs, and only then the bytes are copied, so m_dataBuffer holds the buffer
                // as left after the call.
                EnableRefreshBitInPhysicalMemory(mapmemPhysicalAddress, m_headerParser.DeviceDescriptorCount);

                //set the attribute
                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);

                //copy mapped physical memory to m_dataBuffer
                MarshalCopyRawData(mapmemPhysicalAddress, m_dataBuffer, m_headerParser.Length);
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, (UInt64)m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescription);
            }
            catch (System.Exception)
            { throw; }
            finally
            {
                // Unmaps only a successful mapping; finally runs on the early return above and on
                // rethrown exceptions alike.
                if (mapmemPhysicalAddress > 0)
                {
                    // Unmap the memory after we access them to ensure we release ownership of the pages.
                    NativeYccMethods.UnMapMemEx(mapmemPhysicalAddress);
                }
            }
        }

        /// <summary>
        /// List form that returns descriptions for hardware monitor devices only (see the list
        /// parser). Clearing first means the caller gets an empty list on every early return.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            UInt32 mapmemLength = 0;
            UInt64 mapmemPhysicalAddress = 0;

            if (pEasyHealthDeviceDescriptions.Count > 0)
                pEasyHealthDeviceDescriptions.Clear();

            if (!m_headerParser.Supported)
                return;

            // With no descriptors nothing is mapped and the list stays empty.
            if (m_headerParser.DeviceDescriptorCount == 0)
                return;

            try
            {
                //retrieve mapmem VA of EasyHealth buffer
                mapmemLength = m_bufferPhysicalAddress;
                mapmemPhysicalAddress = NativeYccMethods.MapMemEx((Int64)mapmemLength, (UInt64)m_headerParser.Length);
                if (mapmemPhysicalAddress == 0)
                    return;

                EnableRefreshBitInPhysicalMemory(mapmemPhysicalAddress, m_headerParser.DeviceDescriptorCount);

                //set the attribute
                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);

                //copy mapped physical memory to m_dataBuffer
                MarshalCopyRawData(mapmemPhysicalAddress, m_dataBuffer, m_headerParser.Length);
                RetrieveCurrentValueFromDataBuffer((UInt64)m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescriptions);
            }
            catch (System.Exception)
            { throw; }
            finally
            {
                if (mapmemPhysicalAddress > 0)
                {
                    // Unmap the memory after we access them to ensure we release ownership of the pages.
                    NativeYccMethods.UnMapMemEx(mapmemPhysicalAddress);
                }
            }
        }

        /// <summary>
        /// Returns a human readable title for a specified application ID
        /// </summary>
        /// <param name="applicationID">Application ID to be queried</param>
        /// <returns name="pVal">human readable title for the specified application ID</returns>
        public virtual void GetTitle(UInt16 applicationID, out String pVal)
        {
            // Copy of the ID used for matching against the string table entries.
            Int32 appID = applicationID;
            String strCurrentLanguage = String.Empty;
            pVal = String.Empty;

            // An empty table yields an empty title, not the numeric fallback, and no language
            // reload is tried.
            if (m_deviceStrings.Count == 0)
                return;

            try
            {
                // If the registry language differs from the loaded one, the table path is
                // re-resolved. ReInitStringTablePath clears m_deviceStrings only when the new file
                // exists, so the reload below starts from an empty table. If the file is missing,
                // the old strings and old code stay and the check repeats on the next call.
                RetrieveLanguageCodeFromRegistry(out strCurrentLanguage);
                if (EnableMultiLanguage && (strCurrentLanguage != AabbreviationLanguageCode))
                {
                    LanguagePackSupported = ReInitStringTablePath(strCurrentLanguage);
                    if (LanguagePackSupported)
                        RetrieveDeviceStringCollectionFromXmlFile(LanguageFilePath, ref m_deviceStrings);
                }

                // Linear scan; the first entry with a matching Index wins.
                foreach (DeviceString oDeviceString in m_deviceStrings)
                {
                    if (appID == oDeviceString.Index)
                    {
                        pVal = oDeviceString.Name;
                        break;
                    }
                }

                // No match falls back to the decimal ID, e.g. ID 7 with no entry yields "7".
                if (pVal.Length == 0)
                    pVal = applicationID.ToString();
            }
            catch (System.Exception)
            { throw; }
        }

        /// <summary>
        /// Sets the refresh request bit of each device descriptor in the shared buffer
        /// </summary>
        /// <param name="mapmemPhysicalAddress"></param>
        /// <param name="ulDeviceDescriptorCount"></param>
        /// <returns></returns>
        protected unsafe Boolean EnableRefreshBitInPhysicalMemory(UInt64 mapmemPhysicalAddress, UInt64 ulDeviceDescriptorCount)
        {
            // Walks the mapped descriptors directly through a pointer. The mapping must span 32 +
            // 32 × count bytes, e.g. 128 bytes for 3 descriptors. Returns true once the loop ends;
            // exceptions are rethrown.
            Boolean retVal = false;
            Byte* pVal = null;

            try
            {
                //set the pointer's value to the address of the recieved bufferstart
                pVal = (Byte*)mapmemPhysicalAddress;

                //set the pointer to the start of first device descriptor (at this point, we are still in the header)
                pVal = pVal + 32;   //header size of 32 bytes

                // Every iteration advances exactly 32 bytes from descriptor start p to p+32,
                // whichever branch runs, so the pointer stays aligned to descriptor boundaries.
                for (UInt64 i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    // The two steps land on p+7, the top byte of the 8-byte name field that the
                    // parsers read as a little-endian UInt64 (bits 56-63). Only descriptors with
                    // that byte zero get the refresh bit, matching the hardware monitor test in
                    // the parsers.
                    pVal = pVal + 6;
                    pVal = pVal + 1;

                    if ((*pVal) == 0)
                    {
                        //Refresh Request (bit 0) in each device descriptor
                        pVal = pVal - 1;
                        // Back to p+6, then +2 +2 reaches p+10, the third byte of the UInt32
                        // attribute at offsets 8-11. Setting bit 0 there sets bit 16 of
                        // AttributeValue.
                        pVal = pVal + 2;
                        pVal = pVal + 2;
                        (*pVal) |= 0x01;
                        // p+12 plus the 20 below gives p+32.
                        pVal = pVal + 2;

                        //move ptr to header of next device descriptor (at this point, we are at the end of the 32byte descriptor)
                        pVal = pVal + 20;
                    }
                    else
                    {
                        // p+7 back to p+6, plus 26 gives p+32.
                        pVal = pVal - 1;

                        //move ptr to header of next device descriptor (at this point, we are at the end of the 32byte descriptor)
                        pVal = pVal + 26;
                    }
                }
                retVal = true;
            }
            catch (System.Exception)
            { throw; }
            
            return retVal;
        }

        /// <summary>
        /// Resolves the string table path. With multi-language off the default language code is
        /// used. The code and path are stored only when the file exists. On false the properties
        /// keep their previous values, and InitObjects then skips loading strings.
        /// </summary>
        protected Boolean InitStringTablePath()
        {
            Boolean retVal = false;
            String strLanguageCode = String.Empty,
                strVendorCode = String.Empty,
                strXmlFileName = String.Empty,
                strLanguageFolderPath = String.Empty,
                strLanguageFilePath = String.Empty;

            try
            {
                //get current langauge and processor vendor abbreviation
                if (EnableMultiLanguage)
                    RetrieveLanguageCodeFromRegistry(out strLanguageCode);
                else
                    strLanguageCode = STR_LANGUAGE_DEFAULT;
                // The vendor abbreviation becomes the file name prefix.
                RetrieveAbbreviationProcessorVendor(out strVendorCode);

                //string table path: working folder\language folder\language code\<vendor>EasyHealth.xml
                strLanguageFolderPath = System.IO.Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, strLanguageCode);
                // With a vendor code of "I", for example, the file name is "IEasyHealth.xml".
                strXmlFileName = String.Format("{0}{1}.xml", strVendorCode, STR_LANGUAGE_FILE_NAME);
                strLanguageFilePath = System.IO.Path.Combine(strLanguageFolderPath, strXmlFileName);
                if (!System.IO.File.Exists(strLanguageFilePath))
                    return retVal;
                AabbreviationLanguageCode = strLanguageCode;
                LanguageFilePath = strLanguageFilePath;
                retVal = true;
            }
            catch (System.Exception)
            { throw; }

            return retVal;
        }

        /// <summary>
        /// Both names use the "I" prefix.
        /// </summary>
        protected void RetrieveIntelFileNames(ref String pBaseFileName, ref String pUpdateFileName)
        {
            pUpdateFileName = String.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
            pBaseFileName = String.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
        }

        /// <summary>
        /// The update name uses "A" and the base name uses "I".
        /// </summary>
        protected void RetrieveAmdFileNames(ref String pBaseFileName, ref String pUpdateFileName)
        {
            pUpdateFileName = String.Format("{0}{1}.xml", "A", STR_LANGUAGE_FILE_NAME);
            pBaseFileName = String.Format("{0}{1}.xml", "I", STR_LANGUAGE_FILE_NAME);
        }

        /// <summary>
        /// Switches the table path to languageCode and returns whether a usable file is in place.
        /// An empty code falls back to the registry language. A code equal to the loaded one
        /// returns true without touching the table.
        /// </summary>
        protected Boolean ReInitStringTablePath(String languageCode)
        {
            Boolean retVal = false;
            String strLanguageCode = String.Empty,
                strVendorCode = String.Empty,
                strXmlFileName = String.Empty,
                strLanguageFolderPath = String.Empty,
                strLanguageFilePath = String.Empty;

            try
            {
                //get current langauge and processor vendor abbreviation
                strLanguageCode = languageCode;
                if (strLanguageCode.Length == 0)
                    RetrieveLanguageCodeFromRegistry(out strLanguageCode);
                if (strLanguageCode == AabbreviationLanguageCode)
                {
                    retVal = true;
                    return retVal;
                }
                RetrieveAbbreviationProcessorVendor(out strVendorCode);

                //string table path: working folder\language folder\language code\<vendor>EasyHealth.xml
                strLanguageFolderPath = System.IO.Path.Combine(WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, strLanguageCode);
                strXmlFileName = String.Format("{0}{1}.xml", strVendorCode, STR_LANGUAGE_FILE_NAME);
                strLanguageFilePath = System.IO.Path.Combine(strLanguageFolderPath, strXmlFileName);
                // A missing file returns false with the code, path and strings unchanged.
                if (!System.IO.File.Exists(strLanguageFilePath))
                    return retVal;

                AabbreviationLanguageCode = strLanguageCode;
                LanguageFilePath = strLanguageFilePath;

                // Cleared only after the new file is confirmed, so the caller's reload does not
                // append to the old language's strings.
                m_deviceStrings.Clear();
                retVal = true;
            }
            catch (System.Exception)
            { throw; }

            return retVal;
        }

        /// <summary>
        /// Runs from both constructors. When unsupported it returns before allocating the buffer or
        /// setting the language state, so those stay at their defaults.
        /// </summary>
        private void InitObjects(Boolean bEnableMultiLanguage)
        {
            m_headerParser = new EasyHealthHeader();
            if (!m_headerParser.Supported)
                return;
            // The buffer is exactly header Length bytes; MarshalCopyRawData later fills all of it
            // from the mapping.
            m_dataBuffer = new Byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            // Kept here because each GetCurrentValue maps from this address.
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            EnableMultiLanguage = bEnableMultiLanguage;
            // The strings are loaded only when InitStringTablePath found a file; otherwise
            // m_deviceStrings keeps its initial contents.
            LanguagePackSupported = InitStringTablePath();
            if (LanguagePackSupported)
                RetrieveDeviceStringCollectionFromXmlFile(LanguageFilePath, ref m_deviceStrings);
        }

        /// <summary>
        /// Returns true with checksum 0 for an empty or all-NUL signature. It returns false for
        /// buffers under 32 bytes or another signature. Otherwise it reads the checksum byte at
        /// offset 11.
        /// </summary>
        private Boolean RetrieceChecksumFromDataBuffer(ref Byte[] dataBuffer, out Byte pVal)
        {
            Boolean retVal = false;
            Byte checksum = 0;
            pVal = checksum;

            if (dataBuffer.Length == 0)
                return retVal;
            if (dataBuffer.Length < 32)
                return retVal;

            MemoryStream m = new MemoryStream(dataBuffer);
            BinaryReader oBinaryReader = new BinaryReader(m);
            try
            {
                String strEasyHealthSingature = STR_EZHEALTH_SIGNATURE, strSignature = String.Empty;
                //always read fixed 8 bytes for header signature to maintain consistancy
                strSignature = new String(oBinaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (strSignature.Length == 0)
                {
                    retVal = true;
                    return retVal;
                }
                else if (strSignature.CompareTo(strEasyHealthSingature) != 0)
                    return retVal;

                // Skips offsets 8-10 so the next byte read is offset 11.
                oBinaryReader.ReadBytes(3);
                checksum = oBinaryReader.ReadByte();
                retVal = true;
                pVal = checksum;
            }
            catch (System.IO.EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (System.IO.IOException)
            { throw; }
            finally
            {
                oBinaryReader.Close();
                m.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Parses the descriptor at ulDeviceIndex from the copied buffer. A signature mismatch or a
        /// truncated buffer leaves the caller's description as it was passed in.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceIndex, UInt64 ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            EasyHealthDeviceDescription oEasyHealthDeviceDescription = pEasyHealthDeviceDescription;

            if (dataBuffer.Length == 0)
                return;
            if (ulDeviceDescriptorCount == 0)
                return;
            
            if (ulDeviceIndex >= ulDeviceDescriptorCount)
                throw new ArgumentOutOfRangeException();

            MemoryStream m = new MemoryStream(dataBuffer);
            BinaryReader oBinaryReader = new BinaryReader(m);

            try
            {
                String strEasyHealthSingature = STR_EZHEALTH_SIGNATURE, strSignature = String.Empty;
                UInt64 u64DeviceNameSource = 0;
                UInt32 setupDeviceIdSource = 0;
                int blockLength = 0;
                //always read fixed 8 bytes for header signature to maintain consistancy
                strSignature = new String(oBinaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (strSignature.CompareTo(strEasyHealthSingature) != 0)
                    return;
                // The 8 signature bytes plus these 24 put the reader at offset 32, the first
                // descriptor.
                oBinaryReader.ReadBytes(24);  // skip the rest of the header

                // Earlier descriptors are skipped 32 bytes each, e.g. index 2 skips 64 bytes and
                // is read from offset 96.
                for (UInt64 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    if (index != ulDeviceIndex)
                    {
                        RetrieveSetupDeviceLength(ref oBinaryReader, out blockLength);
                        oBinaryReader.ReadBytes(blockLength);
                        continue;
                    }

                    // The low 48 bits are DeviceName and the top 16 bits are DeviceUUID.
                    // bHardwareMonitor is true when the top byte is zero, e.g. 0x0012000000000041
                    // gives name 0x41, UUID 0x0012 and hardware monitor true.
                    u64DeviceNameSource = oBinaryReader.ReadUInt64();
                    oEasyHealthDeviceDescription = new EasyHealthDeviceDescription();
                    oEasyHealthDeviceDescription.DeviceName = u64DeviceNameSource & 0xffffffffffff;
                    oEasyHealthDeviceDescription.DeviceUUID = (UInt16)((u64DeviceNameSource >> 48) & 0xffff);
                    if ((u64DeviceNameSource >> 48 & 0xff00) == 0)
                        oEasyHealthDeviceDescription.bHardwareMonitor = true;
                    else
                        oEasyHealthDeviceDescription.bHardwareMonitor = false;

                    // The low byte is the application ID (the key GetTitle uses) and the next byte
                    // is the classification, e.g. 0x00010203 gives ApplicationId 0x03 and
                    // Classification 0x02.
                    setupDeviceIdSource = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.AttributeValue = setupDeviceIdSource;
                    oEasyHealthDeviceDescription.Attribute.ApplicationId = (Byte)(setupDeviceIdSource & 0xff);
                    oEasyHealthDeviceDescription.Attribute.Classification = (Byte)((setupDeviceIdSource >> 8) & 0xff);
                    // Five UInt32 fields at offsets 12-31 complete the 32-byte descriptor.
                    oEasyHealthDeviceDescription.Resolution = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.DefaultValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.CurrentValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdWarningValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdCriticalValue = oBinaryReader.ReadUInt32();
                    // Written back only after the whole descriptor is read, so a partial read
                    // never reaches the caller.
                    pEasyHealthDeviceDescription = oEasyHealthDeviceDescription;
                    break;
                }
            }
            catch (System.IO.EndOfStreamException e)
            {
                // A buffer shorter than the descriptors it claims ends parsing quietly with a
                // console note instead of an exception.
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (System.IO.IOException)
            { throw; }
            finally
            {
                oBinaryReader.Close();
                m.Close();
            }
        }

        /// <summary>
        /// Reads every descriptor in order and adds only those whose top name byte is zero. If the
        /// buffer runs short, the descriptors already added stay in the list.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            if (pEasyHealthDeviceDescriptions.Count > 0)
                pEasyHealthDeviceDescriptions.Clear();

            if (ulDeviceDescriptorCount == 0)
                return;

            if (dataBuffer.Length == 0)
                return;

            MemoryStream m = new MemoryStream(dataBuffer);
            BinaryReader oBinaryReader = new BinaryReader(m);

            try
            {
                String strEasyHealthSingature = STR_EZHEALTH_SIGNATURE, strSignature = String.Empty;
                UInt64 u64DeviceNameSource = 0;
                UInt32 setupDeviceIdSource = 0;

                //always read fixed 8 bytes for header signature to maintain consistancy
                strSignature = new String(oBinaryReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (strSignature.CompareTo(strEasyHealthSingature) != 0)
                    return;
                oBinaryReader.ReadBytes(24);  // skip the rest of the header

                for (UInt64 index = 0; index < ulDeviceDescriptorCount; index++)
                {
                    EasyHealthDeviceDescription oEasyHealthDeviceDescription = new EasyHealthDeviceDescription();

                    u64DeviceNameSource = oBinaryReader.ReadUInt64();
                    oEasyHealthDeviceDescription = new EasyHealthDeviceDescription();
                    oEasyHealthDeviceDescription.DeviceName = u64DeviceNameSource & 0xffffffffffff;
                    oEasyHealthDeviceDescription.DeviceUUID = (UInt16)((u64DeviceNameSource >> 48) & 0xffff);
                    if ((u64DeviceNameSource >> 48 & 0xff00) == 0)
                        oEasyHealthDeviceDescription.bHardwareMonitor = true;
                    else
                        oEasyHealthDeviceDescription.bHardwareMonitor = false;

                    setupDeviceIdSource = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.AttributeValue = setupDeviceIdSource;
                    oEasyHealthDeviceDescription.Attribute.ApplicationId = (Byte)(setupDeviceIdSource & 0xff);
                    oEasyHealthDeviceDescription.Attribute.Classification = (Byte)((setupDeviceIdSource >> 8) & 0xff);
                    oEasyHealthDeviceDescription.Resolution = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.DefaultValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.CurrentValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdWarningValue = oBinaryReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdCriticalValue = oBinaryReader.ReadUInt32();

                    // Keeps only bits 56-63, the same byte tested for bHardwareMonitor; e.g.
                    // 0x0100000000000000 stays nonzero and the descriptor is skipped.
                    u64DeviceNameSource &= UInt64.Parse("FF00000000000000", System.Globalization.NumberStyles.HexNumber);
                    if (0 == u64DeviceNameSource)  //return only hardware monitor devices
                        pEasyHealthDeviceDescriptions.Add(oEasyHealthDeviceDescription);
                }
            }
            catch (System.IO.EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (System.IO.IOException)
            { throw; }
            finally
            {
                oBinaryReader.Close();
                m.Close();
            }
        }

        /// <summary>
        /// Gives the fixed 32-byte descriptor length without reading from the reader, so the
        /// caller's skip alone moves past a descriptor.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, out int blockLength)
        {
            blockLength = 0;

            try
            {
                blockLength = 32;
            }
            catch (System.IO.EndOfStreamException e)
            {
                Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
            }
            catch (System.IO.IOException)
            { throw; }
        }
    }
}
