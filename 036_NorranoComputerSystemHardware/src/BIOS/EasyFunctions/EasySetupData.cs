using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Norrano.NativeFunctions;
using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    /// <summary>
    /// This is a library of operations on the System BIOS EasySetup function
    /// feature. The EasySetup function of System BIOS provide users a simple
    /// way to modify BIOS settings and read current values of BIOS settings.
    /// <para></para>
    /// New values are written to the shared memory buffer and a SW SMI is
    /// called to update the attribute for notifying system BIOS the shared
    /// memory status has been changed.
    /// </summary>
    /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyDataBase"/>
    internal class EasySetupData : EasyDataBase
    {
        /// <summary>
        /// Command index sent with the SW SMI for this feature. It must match the index the header
        /// uses to query support and the buffer address, or the firmware is told about a different
        /// region.
        /// </summary>
        private const uint CMD_INDEX_EZSETUP = 0x65;
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";
        private const Int32 MAX_LEN_EZSETUP_SIGNATURE = 8;
        private const string STR_LANGUAGE_FILE_NAME = "EasySetup";

        /// <summary>
        /// Class Constructor 
        /// </summary>
        public EasySetupData()
        {
            // Instances that share this name serialize the SMI notification step in
            // SetCurrentValue. Leaving it empty or whitespace skips the mutex entirely.
            MutexName = "ITH2RamBaseMutex";
            EasyFeatureName = EasyFunctionFeatures.EasySetup;
            m_headerParser = new EasySetupHeader();

            // When the firmware reports no support, the data buffer and physical address stay
            // unset. Every public method checks Supported before it touches either one.
            if (!m_headerParser.Supported)
                return;

            // The local copy is sized from the header length, so each read maps and copies exactly
            // that many bytes from the shared region.
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            // Device titles load only when InitStringTable finds a base or update language file.
            // Otherwise the title list stays empty and GetTitle returns an empty string.
            Language.IsLanguagePackSupported = InitStringTable();

            if (Language.IsLanguagePackSupported)
                RetrieveDeviceStringCollectionFromXmlFile(Language.BaseFilePath, Language.FilePath,
                    ref m_deviceStrings);
        }

        /// <summary>
        /// Gets the mutex name for the easysetup instances to access the
        /// shared memory
        /// </summary>
        public string MutexName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the the current value for the specified EasySetup Device  by index
        /// </summary>
        /// <param name="ulDeviceIndex">
        /// The EasySetup index value of the specific device whose 
        /// current value you want to get.
        /// </param>
        /// <param name="pEasySetupDeviceDescription">
        /// The information structure of the EasySetup device.
        /// <para></para>
        /// <see cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasySetupDeviceDescription"/>
        /// </param>
        /// <exception cref="IndexOutOfRangeException">
        /// ulDeviceIndex is out of range.
        /// </exception>
        /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasySetupDeviceDescription"/>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, 
            ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            ulong ulphysicalMemoryAddress = 0;

            // Every field is reset before any check, so an unsupported feature, an unmapped buffer
            // or a bad signature all leave the caller with a zeroed description rather than stale
            // data.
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

            // The index is checked against the header's descriptor count before mapping, so an
            // out-of-range index throws without touching physical memory.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            // The region is mapped only long enough to copy it into m_dataBuffer and is unmapped
            // before parsing. Parsing therefore works on a snapshot, not on live firmware memory.
            ulphysicalMemoryAddress = NativeYccMethods.MapMemEx(
                m_bufferPhysicalAddress, m_headerParser.Length);

            // A zero mapping address means the map failed. The description is left in its reset
            // state and no exception is raised.
            if (ulphysicalMemoryAddress == 0)
                return;

            MarshalCopyRawData(ulphysicalMemoryAddress, m_dataBuffer,
                m_headerParser.Length);
            NativeYccMethods.UnMapMemEx(ulphysicalMemoryAddress);

            RetrieveCurrentValueFromDataBuffer(ulDeviceIndex,
                m_headerParser.DeviceDescriptorCount, ref m_dataBuffer,
                ref pEasySetupDeviceDescription);
        }

        /// <summary>
        /// Gets all the EasySetup devices.
        /// </summary>
        /// <param name="pEasySetupDeviceDescriptions">
        /// The collection of information structure of EasySetup devices.
        /// <para></para>
        /// <see cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasySetupDeviceDescription"/>
        /// </param>
        /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasySetupDeviceDescription"/>
        public virtual void GetCurrentValue(
            ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            ulong ulphysicalMemoryAddress = 0;

            // The list is cleared first, so on every early return the caller gets an empty list
            // rather than old entries.
            if(pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (!m_headerParser.Supported)
                return;

            ulphysicalMemoryAddress = NativeYccMethods.MapMemEx(
                m_bufferPhysicalAddress, m_headerParser.Length);

            if (ulphysicalMemoryAddress == 0)
                return;

            MarshalCopyRawData(ulphysicalMemoryAddress, m_dataBuffer,
                m_headerParser.Length);
            NativeYccMethods.UnMapMemEx(ulphysicalMemoryAddress);

            RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount,
                ref m_dataBuffer, ref pEasySetupDeviceDescriptions);
        }

        /// <summary>
        /// Sets the new current value for the specified EasySetup device.
        /// </summary>
        /// <param name="ulDeviceIndex">
        /// The EasySetup index value of the specified device whose current value
        /// you want to set.
        /// </param>
        /// <param name="newVal">
        /// The new value of the specific EasySetup device.
        /// </param>
        /// <exception cref="IndexOutOfRangeException">
        /// ulDeviceIndex is out of range.
        /// </exception>
        public virtual void SetCurrentValue(ulong ulDeviceIndex, ulong newVal)
        {
            uint physicalMemoryAddress = 0;
            bool bCreatedNew = false;
            Mutex memoryMutex = null;

            //
            // Test the existence of the EasySetupData
            //
            if (!m_headerParser.Supported)
                return;

            // if the device is not listed at the index we are at now.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount)
                throw new IndexOutOfRangeException();

            // The new value is written into shared memory before the SMI is raised. The firmware
            // is notified only after the buffer already holds the change.
            physicalMemoryAddress = m_bufferPhysicalAddress;

            // False comes back when mapping fails, and also in cases that write nothing. Either
            // way the firmware is not signalled.
            if (!UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress,
                ulDeviceIndex, m_headerParser.DeviceDescriptorCount,
                newVal))
                return;

            try
            {
                // The mutex is created with initial ownership. If another process already created
                // it, ownership is not granted and WaitOne blocks until that holder releases it.
                if (!string.IsNullOrEmpty(MutexName) ||
                    !string.IsNullOrWhiteSpace(MutexName))
                {
                    //
                    // Wait for the mutext and the access right to the shared area
                    //
                    memoryMutex = new Mutex(true, MutexName, out bCreatedNew);

                    if(!bCreatedNew)
                        memoryMutex.WaitOne();
                }

                //
                // Update the attribute for nofity system BIOS the shared memory
                // status has been changed
                //
                if (!EnableShareMemory(false))
                    return;

                // This raises the SW SMI on the header's port with the EZSETUP command, so the
                // firmware rereads the shared buffer.
                UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (memoryMutex != null)
                    memoryMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Set the new current values for the EasySetup devices.
        /// </summary>
        /// <param name="oEasyCurrentValues">
        /// The collection of the current value information structures of 
        /// the EasySetup devices.
        /// </param>
        /// <see cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyCurrentValue"/>
        /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyCurrentValue"/>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            uint physicalMemoryAddress = 0;
            bool bCreatedNew = false;
            Mutex memoryMutex = null;

            //
            // Test the existence of the EasySetupData
            //
            if (!m_headerParser.Supported)
                return;

            // An empty list returns before any mapping or SMI, so nothing is written and the
            // firmware is not signalled.
            if (oEasyCurrentValues.Count == 0)
                return;

            physicalMemoryAddress = m_bufferPhysicalAddress;

            // Entries are matched to descriptors in one forward pass over the buffer. The list
            // must be in ascending DeviceIndex order, or later entries that point backwards are
            // never reached.
            if (!UpdateCurrentValueInPhysicalMemory(physicalMemoryAddress,
                m_headerParser.DeviceDescriptorCount, oEasyCurrentValues))
                return;

            try
            {
                if (!string.IsNullOrEmpty(MutexName) ||
                    !string.IsNullOrWhiteSpace(MutexName))
                {
                    //
                    // Wait for the mutext and the access right to the shared area
                    //
                    memoryMutex = new Mutex(true, MutexName, out bCreatedNew);

                    if (!bCreatedNew)
                        memoryMutex.WaitOne();
                }

                //
                // Update the attribute for nofity system BIOS the shared memory
                // status has been changed
                //
                if (!EnableShareMemory(false))
                    return;

                UpdateAttribute(CMD_INDEX_EZSETUP, m_headerParser.SwSmiPort);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (memoryMutex != null)
                    memoryMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Gets the title of the device or the BIOS rev.
        /// </summary>
        /// <param name="applicationID">
        /// The application ID of the specified device menu setting
        /// </param>
        /// <param name="pVal">
        /// Returns the string of the devices title or the BIOS rev
        /// </param>
        /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.DeviceString"/>
        public virtual void GetTitle(ushort applicationID, out string pVal)
        {
            int titleID = 0;
            string tempStr = string.Empty;

            pVal = string.Empty;

            // Titles are matched by application ID against the loaded device strings. The first
            // entry with an equal Index wins, and an entry whose name is empty or whitespace gives
            // an empty result.
            if (m_deviceStrings.Count == 0)
                return;

            titleID = applicationID;

            foreach (DeviceString titleString in m_deviceStrings)
            {
                if (titleID == titleString.Index)
                {
                    tempStr = titleString.Name;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(tempStr) && !string.IsNullOrWhiteSpace(tempStr))
                pVal = tempStr;
        }

        #region protected methods

        /// <summary>
        /// Method:   The method initializes EasySetup language pack
        /// </summary>
        /// <returns>
        /// Returns true if a language file of the EasySetup was found,
        /// otherwise false.
        /// </returns>
        protected bool InitStringTable()
        {
            bool bRetVal = false;

            string langid_str = string.Empty;
            string baseName = string.Empty;
            string updateName = string.Empty;
            string updateFilePath = string.Empty;
            string baseFilePath = string.Empty;
            bool bUpdateFileExist = false;

            try
            {
                RetrieveLanguageCodeFromRegistry(out langid_str);

                // The language folder sits under the working directory, one subfolder per registry
                // language code. For example, WorkingDir/STR_LANGUAGE_FOLDER_NAME/langid/base.xml.
                string langpackPath = Path.Combine(
                    SystemManagement.WorkingDirectory.GetCurrentDirectory(true),
                    STR_LANGUAGE_FOLDER_NAME, langid_str);
                RetrieveFileNames(out baseName, out updateName);
                updateFilePath = Path.Combine(langpackPath, updateName);
                baseFilePath = Path.Combine(langpackPath, baseName);

                bUpdateFileExist = File.Exists(updateFilePath);

                // At least one of the two files must exist. When only the update file exists,
                // BaseFilePath still points at the missing base file.
                if (!File.Exists(baseFilePath) && !bUpdateFileExist)
                    return bRetVal;

                Language.BaseFilePath = baseFilePath;
                // The update file takes precedence over the base file when it exists.
                Language.FilePath = bUpdateFileExist ? updateFilePath : baseFilePath;
                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        #endregion

        #region protected and private methods

        /// <summary>
        /// <para>[Protected]</para> 
        /// To retrieves the all the file names containing metadata of 
        /// each devices is the EasySetup.
        /// </summary>
        /// <param name="pBaseFileName">
        /// Returns the file name of the language file of the default
        /// language on the system.
        /// </param>
        /// <param name="pUpdateFileName">
        /// Returns the file name of the language file of the language
        /// that the user changed and is different from the default
        /// language on the system.
        /// </param>
        protected override void RetrieveFileNames(out string pBaseFileName,
            out string pUpdateFileName)
        {
            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;

            // Only Intel and AMD processors get names here. Any other vendor leaves both names
            // empty.
            switch (CpuVender)
            {
                case ProcessorVendors.INTEL:
                    RetrieveIntelFileNames(out pBaseFileName, out pUpdateFileName);
                    break;
                case ProcessorVendors.AMD:
                    RetrieveAmdFileNames(out pBaseFileName, out pUpdateFileName);
                    break;
            }
        }

        protected void RetrieveIntelFileNames(out string pBaseFileName, out string pUpdateFileName)
        {
            Processor.Intel.IntelCodeNames cpuCodeName = Processor.Intel.IntelCodeNames.UNKNOWN;

            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;

            try
            {
                pBaseFileName = string.Format("{0}.{1}.xml",
                    CpuVender.ToString(), EasyFeatureName.ToString());
                // The Parse call only checks that Classification is a known code name. If it
                // throws, the catch falls back to the base class names.
                cpuCodeName = (Processor.Intel.IntelCodeNames)Enum.Parse(
                    typeof(Processor.Intel.IntelCodeNames), Classification);

                pUpdateFileName = string.Format("{0}.{1}.xml",
                    CpuVender.ToString(), EasyFeatureName.ToString());
            }
            catch
            {
                base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
            }
        }

        protected void RetrieveAmdFileNames(out string pBaseFileName, out string pUpdateFileName)
        {
            Processor.Amd.AmdSocketTypes socketType = Processor.Amd.AmdSocketTypes.UNKNOWN;

            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;

            try
            {
                pBaseFileName = string.Format("{0}.{1}.xml",
                    CpuVender.ToString(), EasyFeatureName.ToString());
                // As on the Intel path, a Classification that is not a valid socket type falls
                // back to the base class file names.
                socketType = (Processor.Amd.AmdSocketTypes)Enum.Parse(
                    typeof(Processor.Amd.AmdSocketTypes), Classification);

                pUpdateFileName = string.Format("{0}.{1}.xml",
                    CpuVender.ToString(), EasyFeatureName.ToString());
            }
            catch
            {
                base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
            }
        }

        /// <summary>
        /// <para>[Private]</para> 
        /// To retrieves the checksum of the buffer.
        /// </summary>
        /// <param name="dataBuffer">
        /// Specifies the byte array buffer of the reading of physical memory
        /// </param>
        /// <param name="pVal">
        /// Returns the checksum value from the byte array buffer
        /// </param>
        /// <returns>
        /// Returns true if successful, otherwise false.
        /// </returns>
        private bool RetrieceChecksumFromDataBuffer(
            ref byte[] dataBuffer, out byte pVal)
        {
            bool bRetVal = false;
            byte checksum = 0;

            pVal = 0;

            if (dataBuffer.Length == 0)
                return bRetVal;

            // The buffer header is 32 bytes: an 8-character signature followed by 24 bytes.
            // Anything shorter cannot hold the checksum.
            if (dataBuffer.Length < 32)
                return bRetVal;

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                string signature = STR_EZSETUP_SIGNATURE;
                string str = string.Empty;

                str = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE))
                    .TrimEnd('\0');

                // An all-NUL signature counts as success with a checksum of 0, so an uninitialized
                // region is not treated as a failure.
                if (str.Length == 0)
                {
                    bRetVal = true;
                    return bRetVal;
                }

                if (str.CompareTo(signature) != 0)
                    return bRetVal;

                // The checksum is the byte at offset 11, just after the signature and 3 skipped
                // bytes.
                br.ReadBytes(3);

                checksum = br.ReadByte();

                bRetVal = true;
                pVal = checksum;
            }
            catch(EndOfStreamException)
            {
            }
            catch (IOException ioRead)
            {
                Console.WriteLine("Error: {0}", ioRead.Message);
                throw;
            }
            finally
            {
                br.Close();
                ms.Close();
            }

            return bRetVal;
        }

        /// <summary>
        /// <para>[Private]</para> 
        /// Gets the description of the specified device from the byte array
        /// buffer
        /// </summary>
        /// <param name="ulDeviceIndex">
        /// Specifies the index of device you want to get the value
        /// </param>
        /// <param name="ulDeviceDescriptorCount">
        /// Specifies the amount of the EasySetup device
        /// </param>
        /// <param name="dataBuffer">
        /// Specifies the byte array buffer of the reading of physical memory
        /// </param>
        /// <param name="pEasySetupDeviceDescription">
        /// Returns the description of the specified device from the byte array 
        /// buffer
        /// </param>
        /// <exception cref="IOException">
        /// </exception>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceIndex,
            ulong ulDeviceDescriptorCount, ref byte[] dataBuffer,
            ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            EasySetupDeviceDescription tmpObject = pEasySetupDeviceDescription;

            if (dataBuffer.Length == 0)
                return;

            if (ulDeviceDescriptorCount == 0)
                return;

            // This repeats the public index check, so a caller that bypasses GetCurrentValue still
            // cannot walk past the last descriptor.
            if (ulDeviceIndex >= ulDeviceDescriptorCount)
                throw new ArgumentOutOfRangeException();

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                string signature = STR_EZSETUP_SIGNATURE;
                string str = string.Empty;

                // BinaryReader's default UTF-8 decoding reads 8 ASCII signature bytes as 8 chars.
                // Trailing NULs are trimmed before the compare.
                str = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE))
                    .TrimEnd('\0');

                if (str.CompareTo(signature) != 0)
                    return;

                // This skips the rest of the 32-byte header. The remaining 24 bytes are read as
                // raw bytes, so exactly 24 bytes are consumed.
                br.ReadBytes(24);

                ulong attribute = 0;
                ushort buffer = 0;
                uint settingCount = 0;
                int bufferLength = 0;

                for (ulong i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        int length = 0;

                        // For a descriptor that is skipped, the length field at offset 24 of the
                        // block is peeked and then that many bytes are consumed. This assumes the
                        // length equals the distance to the next block.
                        RetrieveSetupDeviceLength(ref br, true, out length);
                        br.ReadBytes(length);

                        continue;
                    }

                    tmpObject.StringTokenId = br.ReadUInt64();
                    attribute = br.ReadUInt64();

                    tmpObject.AttributeValue = attribute;

                    // Bits 0-7 hold the application ID and bits 8-15 hold the classification.
                    // Flags sit at bits 16 and 20-26. For example, attribute 0x100205 gives
                    // application ID 0x05, classification 0x02 and the unit-string flag.
                    tmpObject.Attribute.cApplicationId = (byte)(attribute 
                        & 0x0000000000ff);
                    buffer = (ushort)((attribute & 0x00000000ff00) >> 8);
                    tmpObject.Attribute.cClassification = (byte)buffer;
                    tmpObject.Attribute.bModified = ((attribute & 0x000000010000) > 16);
                    tmpObject.Attribute.bUnitStringAttached = ((attribute & 0x000000100000) > 20);
                    tmpObject.Attribute.bSpecialStringAttached = ((attribute & 0x000000200000) > 21);
                    tmpObject.Attribute.bAutoOption = ((attribute & 0x000000400000) > 22);
                    tmpObject.Attribute.bSpecialIndexBase33MHZ = ((attribute & 0x000000800000) > 23);
                    tmpObject.Attribute.bIndexBaseValue = ((attribute & 0x000001000000) > 24);
                    tmpObject.Attribute.bNormalOptionExistence = ((attribute & 0x000002000000) > 25);
                    tmpObject.Attribute.bExternalReferenceBit = ((attribute & 0x000004000000) > 26);
                    // Descriptor layout: token(8) attribute(8) default(4) current(4) length(4)
                    // reserved(8) settingCount(4), then 16 bytes per value range.
                    tmpObject.DefaultValue = br.ReadUInt32();
                    tmpObject.CurrentValue = br.ReadUInt32();

                    br.ReadUInt32();
                    br.ReadBytes(8);

                    settingCount = br.ReadUInt32();

                    tmpObject.DeviceSettingCount = settingCount;

                    for (uint j = 0; j < settingCount; j++)
                    {
                        EasyValueRange valueRang = new EasyValueRange();

                        valueRang.Precision = br.ReadUInt32();
                        valueRang.BaseValue = br.ReadUInt32();
                        valueRang.Increment = br.ReadUInt32();
                        valueRang.MaximumValue = br.ReadUInt32();
                        tmpObject.ValueRanges.Add(valueRang);
                    }
                    
                    tmpObject.UnitString = string.Empty;
                    tmpObject.SpecialString = string.Empty;

                    if (tmpObject.Attribute.bUnitStringAttached)
                    {
                        bufferLength = br.ReadInt32();

                        // A non-positive string length ends the parse with the strings left empty.
                        if (bufferLength <= 0)
                            break;

                        byte[] byteTmpBuffer = new byte[bufferLength];
                        string strTmpVal = string.Empty;

                        byteTmpBuffer = br.ReadBytes(bufferLength);

                        RetrieveUnitString(ref byteTmpBuffer, ref strTmpVal);

                        tmpObject.UnitString = strTmpVal;
                    }
                    else if (tmpObject.Attribute.bSpecialStringAttached)
                    {
                        bufferLength = br.ReadInt32();

                        if (bufferLength <= 0)
                            break;

                        byte[] byteTmpBuffer = new byte[bufferLength];
                        string strTmpVal = string.Empty;
                        
                        byteTmpBuffer = br.ReadBytes(bufferLength);

                        RetrieveSpecialString(ref byteTmpBuffer, ref strTmpVal);

                        tmpObject.SpecialString = strTmpVal;
                    }

                    // After the requested descriptor has been read, nothing further is parsed.
                    break;
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ioRead)
            {
                Console.WriteLine("Error: {0}", ioRead.Message);
                throw;
            }
            finally
            {
                br.Close();
                ms.Close();
            }
        }

        /// <summary>
        /// <para>[Private]</para> 
        /// Gets the current values from byte array buffer which has read
        /// from the physical memory.
        /// </summary>
        /// <param name="ulDeviceDescriptorCount">
        /// Specifies the amount of the EasySetup device
        /// </param>
        /// <param name="dataBuffer">
        /// Specifies the byte array buffer of the reading of physical memory
        /// </param>
        /// <param name="pEasySetupDeviceDescriptions">
        /// Returns the collection of the EasySetupDeviceDescription from 
        /// the byte array buffer
        /// </param>
        /// <exception cref="IOException">
        /// </exception>
        private void RetrieveCurrentValueFromDataBuffer(
            ulong ulDeviceDescriptorCount, ref byte[] dataBuffer,
            ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (dataBuffer.Length == 0)
                return;

            if (ulDeviceDescriptorCount == 0)
                return;

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                string signature = STR_EZSETUP_SIGNATURE;
                string str = string.Empty;

                str = new string(br.ReadChars(MAX_LEN_EZSETUP_SIGNATURE))
                    .TrimEnd('\0');

                if (str.CompareTo(signature) != 0)
                    return;

                br.ReadBytes(24);

                ulong attribute = 0;
                ushort buffer = 0;
                UInt32 length = 0;
                uint settingCount = 0;
                int blockLength = 0;
                long basePosition = 0;

                for (ulong i = 0; i < ulDeviceDescriptorCount; )
                {
                    EasySetupDeviceDescription tmpObject = new EasySetupDeviceDescription();

                    // The block start is saved so the next descriptor can be reached by its
                    // declared length rather than by what was parsed. Bytes that were not read,
                    // such as trailing strings, are skipped correctly.
                    basePosition = br.BaseStream.Position;

                    tmpObject.StringTokenId = br.ReadUInt64();
                    attribute = br.ReadUInt64();

                    tmpObject.AttributeValue = attribute;

                    tmpObject.Attribute.cApplicationId = (byte)(attribute
                        & 0x0000000000ff);
                    buffer = (ushort)((attribute & 0x00000000ff00) >> 8);
                    tmpObject.Attribute.cClassification = (byte)buffer;
                    tmpObject.Attribute.bModified = ((attribute & 0x000000010000) > 16);
                    tmpObject.Attribute.bUnitStringAttached = ((attribute & 0x000000100000) > 20);
                    tmpObject.Attribute.bSpecialStringAttached = ((attribute & 0x000000200000) > 21);
                    tmpObject.Attribute.bAutoOption = ((attribute & 0x000000400000) > 22);
                    tmpObject.Attribute.bSpecialIndexBase33MHZ = ((attribute & 0x000000800000) > 23);
                    tmpObject.Attribute.bIndexBaseValue = ((attribute & 0x000001000000) > 24);
                    tmpObject.Attribute.bNormalOptionExistence = ((attribute & 0x000002000000) > 25);
                    tmpObject.Attribute.bExternalReferenceBit = ((attribute & 0x000004000000) > 26);
                    tmpObject.DefaultValue = br.ReadUInt32();
                    tmpObject.CurrentValue = br.ReadUInt32();

                    length = br.ReadUInt32();

                    br.ReadBytes(8);

                    settingCount = br.ReadUInt32();

                    tmpObject.DeviceSettingCount = settingCount;

                    for (uint j = 0; j < settingCount; j++)
                    {
                        EasyValueRange valueRang = new EasyValueRange();

                        valueRang.Precision = br.ReadUInt32();
                        valueRang.BaseValue = br.ReadUInt32();
                        valueRang.Increment = br.ReadUInt32();
                        valueRang.MaximumValue = br.ReadUInt32();
                        tmpObject.ValueRanges.Add(valueRang);
                    }

                    tmpObject.UnitString = string.Empty;
                    tmpObject.SpecialString = string.Empty;

                    if (tmpObject.Attribute.bUnitStringAttached)
                    {
                        blockLength = br.ReadInt32();

                        if (blockLength > 0)
                        {
                            // In this pass the block length counts its own 4 bytes, so 4 are
                            // removed. For example, a length of 20 gives 16 string bytes.
                            blockLength -= 4;

                            byte[] byteTmpBuffer = new byte[blockLength];
                            string strTmpVal = string.Empty;

                            byteTmpBuffer = br.ReadBytes(blockLength);

                            RetrieveUnitString(ref byteTmpBuffer, ref strTmpVal);

                            tmpObject.UnitString = strTmpVal;
                        }
                    }
                    else if (tmpObject.Attribute.bSpecialStringAttached)
                    {
                        blockLength = br.ReadInt32();

                        if (blockLength > 0)
                        {
                            blockLength -= 4;

                            byte[] byteTmpBuffer = new byte[blockLength];
                            string strTmpVal = string.Empty;

                            byteTmpBuffer = br.ReadBytes(blockLength);

                            RetrieveSpecialString(ref byteTmpBuffer, ref strTmpVal);

                            tmpObject.SpecialString = strTmpVal;
                        }
                    }

                    pEasySetupDeviceDescriptions.Add(tmpObject);

                    // The reposition happens only when another descriptor follows. The last
                    // block's length is never trusted for a seek.
                    if (++i < ulDeviceDescriptorCount)
                    {
                        br.BaseStream.Position = basePosition;
                        // For example, a block at 32 with length 120 puts the next descriptor at
                        // 152.
                        br.BaseStream.Position += length;
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ioRead)
            {
                Console.WriteLine("Error: {0}", ioRead.Message);
                throw;
            }
            finally
            {
                br.Close();
                ms.Close();
            }
        }

        /// <summary>
        /// To retrieves the SetupSetupDevice length from data buffer of byte array
        /// </summary>
        /// <param name="pBinaryReader">
        /// Specifies the reference to the BinaryReader object of the data buffer
        /// </param>
        /// <param name="bSkipToSetupDeviceLength">
        /// Value of true indicates the stream will skip to the byte offset 24
        /// and then reading for the SetupDeviceBlock length.
        /// Value of false indicates the stream will read for the SetupDeviceBlock 
        /// length directly.
        /// </param>
        /// <param name="blockLength">
        /// Returns the SetupSetupDevice length
        /// </param>
        private void RetrieveSetupDeviceLength(
            ref BinaryReader pBinaryReader,
            bool bSkipToSetupDeviceLength, out Int32 blockLength)
        {
            long basePosition = 0;

            blockLength = 0;
            basePosition = pBinaryReader.BaseStream.Position;

            try
            {
                // The length field sits 24 bytes into a descriptor: token(8), attribute(8),
                // default(4), current(4).
                if (bSkipToSetupDeviceLength)
                    pBinaryReader.ReadBytes(24);

                blockLength = pBinaryReader.ReadInt32();
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException ioRead)
            {
                Console.WriteLine("Error: {0}", ioRead.Message);
                throw;
            }
            finally
            {
                // The reader always returns to where it started. With false, the caller is already
                // 24 bytes in, having just read past the current-value field, so it is rewound to
                // the block start for the caller's skip.
                pBinaryReader.BaseStream.Position = basePosition;

                if (!bSkipToSetupDeviceLength)
                    pBinaryReader.BaseStream.Position -= 24;
            }
        }

        /// <summary>
        /// To retrieve the UnitString from byte array buffer
        /// </summary>
        /// <param name="stringBuffer">
        /// Specifies the byte array buffer of the reading of physical memory
        /// </param>
        /// <param name="pVal">
        /// Returns the UnitString of the device from the byte array buffer
        /// </param>
        /// <returns>
        /// Always returns false.
        /// </returns>
        private bool RetrieveUnitString(
            ref byte[] stringBuffer, ref string pVal)
        {
            bool bRetVal = false;

            pVal = System.Text.Encoding.Unicode.GetString(stringBuffer).TrimEnd('\0');

            return bRetVal;
        }

        /// <summary>
        /// To retrieve the SpecialString from byte array buffer
        /// </summary>
        /// <param name="stringBuffer">
        /// Specifies the byte array buffer of the reading of physical memory
        /// </param>
        /// <param name="pVal">
        /// Returns the SpecialString of the device from the byte array buffer
        /// </param>
        /// <returns>
        /// Returns true if successful, otherwise false.
        /// </returns>
        private bool RetrieveSpecialString(
            ref byte[] stringBuffer, ref string pVal)
        {
            bool bRetVal = false;
            Int32 index = 0;
            string indexString = string.Empty;
            string strContent = string.Empty;
            string tmpStrContent = string.Empty;
            string specialStringContent = string.Empty;

            char content;
            bool bFinalChar = false;

            pVal = string.Empty;

            MemoryStream ms = new MemoryStream(stringBuffer);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                // Entries are [int32 index][chars up to a double NUL][1 byte][2-byte separator],
                // repeated until the buffer runs out.
                while (true)
                {
                    index = br.ReadInt32();

                    // read content
                    while (true)
                    {
                        content = br.ReadChar();

                        if (content > 0)
                        {
                            strContent += content.ToString();
                            bFinalChar = false;
                            continue;
                        }

                        // A single NUL may sit inside the text. Only a second consecutive NUL ends
                        // the entry.
                        if (false == bFinalChar)
                        {
                            bFinalChar = true;
                            continue;
                        }

                        br.ReadByte();

                        break;
                    }
                    
                    indexString = strContent;
                    // Entries build up as "index=text,". For example, two entries give
                    // "0=Disabled,1=Enabled,".
                    tmpStrContent = index + "=" + indexString + ",";
                    specialStringContent += tmpStrContent;

                    // Seperator
                    br.ReadBytes(2);

                    strContent = string.Empty;
                    tmpStrContent = string.Empty;
                    indexString = string.Empty;
                    bFinalChar = false;
                }
            }
            catch (EndOfStreamException)
            {
                // Running off the end is the normal exit, so only this path marks success and
                // publishes the collected text.
                bRetVal = true;
            }
            catch (IOException ioRead)
            {
                Console.WriteLine("Error: {0}", ioRead.Message);
                throw;
            }
            finally
            {
                br.Close();
                ms.Close();

                if (bRetVal)
                    pVal = specialStringContent;
            }

            return bRetVal;
        }

        /// <summary>
        /// <para>[Private]</para> 
        /// To update the current value in physical buffer
        /// </summary>
        /// <param name="physicalMemoryAddress">
        /// Specifies the physical memory address of the buffer
        /// </param>
        /// <param name="ulDeviceIndex">
        /// Specifies the index of device you want to update the value
        /// </param>
        /// <param name="ulDeviceDescriptorCount">
        /// Specifies the amount of the EasySetup device
        /// </param>
        /// <param name="newVal">
        /// Specifies the new value of the specific EasySetup device.
        /// </param>
        /// <returns>
        /// Returns true if the update successes.
        /// </returns>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(
            uint physicalMemoryAddress, ulong ulDeviceIndex,
            ulong ulDeviceDescriptorCount, ulong newVal)
        {
            bool bRetVal = false;
            Int64 long_attribute = 0;
            Int32 int_currVal = 0;
            Int64 attribute_offset = 0;
            Int64 currVal_offset = 0;
            ulong ulphysicalMemoryAddress = 0;

            ulphysicalMemoryAddress = NativeYccMethods.MapMemEx(
                physicalMemoryAddress, m_headerParser.Length);

            if (ulphysicalMemoryAddress == 0)
                return bRetVal;

            byte* ptrData = (byte*)ulphysicalMemoryAddress;
            UnmanagedMemoryStream ms = new UnmanagedMemoryStream(ptrData,
                m_headerParser.Length, m_headerParser.Length,
                FileAccess.ReadWrite);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                // Current values are 32-bit in the buffer, so newVal is truncated to 32 bits.
                int_currVal = (Int32)newVal;

                //read EasySetupData signature
                br.ReadBytes(32);

                for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        Int32 length = 0;

                        RetrieveSetupDeviceLength(ref br, true, out length);
                        br.ReadBytes(length);

                        continue;
                    }

                    br.ReadInt64(); // descriptors
                    attribute_offset = br.BaseStream.Position;
                    // Bit 16 of the attribute is the modified flag, the same bit reads decode as
                    // bModified. It is set on every value this method writes.
                    long_attribute = br.ReadInt64() | 0x10000;
                    // This skips the default value, leaving the position at the current-value
                    // field.
                    br.ReadInt32();
                    currVal_offset = br.BaseStream.Position;

                    // check current value
                    if (br.ReadInt32() == int_currVal)
                    {
                        bRetVal = true;
                        break;
                    }

                    byte[] long_attributes = BitConverter.GetBytes(long_attribute);
                    byte[] int_currVals = BitConverter.GetBytes(int_currVal);

                    // The attribute and the value are written in place through the ReadWrite
                    // unmanaged stream, so the changes go straight into the mapped firmware
                    // buffer.
                    br.BaseStream.Position = attribute_offset;
                    br.BaseStream.Write(long_attributes, 0, 8);

                    br.BaseStream.Position = currVal_offset;
                    br.BaseStream.Write(int_currVals, 0, 4);

                    bRetVal = true;
                    break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                br.Close();
                ms.Close();

                // Unmapping sits in finally so the mapping is freed even when parsing throws.
                if (ulphysicalMemoryAddress > 0)
                    NativeYccMethods.UnMapMemEx(ulphysicalMemoryAddress);
            }

            return bRetVal;
        }

        /// <summary>
        /// <para>[Private]</para> 
        /// To update the current values in physical buffer
        /// </summary>
        /// <param name="physicalMemoryAddress">
        /// Specifies the physical memory address of the buffer
        /// </param>
        /// <param name="ulDeviceDescriptorCount">
        /// Specifies the amount of the EasySetup device
        /// </param>
        /// <param name="oEasyCurrentValues">
        /// Specifies the collection of the EasyCurrentValue structure of
        /// the EasySetup device currently to write to the SMI mapping memory
        /// that will take effect to the system BIOS.
        /// </param>
        /// <returns>
        /// Returns true if the update successes, otherwise false.
        /// </returns>
        /// <see cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyCurrentValue"/>
        /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyCurrentValue"/>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(
            uint physicalMemoryAddress,
            ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool bRetVal = false;
            Int64 long_attribute = 0;
            Int32 int_currVal = 0;
            Int64 attribute_offset = 0;
            Int64 currVal_offset = 0;
            ulong physicalMemory = 0;
            int counter = 0;
            EasyCurrentValue currentValue = null;
            Int32 length = 0;
            UnmanagedMemoryStream ms = null;
            BinaryReader br = null;

            if (oEasyCurrentValues.Count == 0)
                return bRetVal;

            try
            {
                physicalMemory = NativeYccMethods.MapMemEx(
                    physicalMemoryAddress, m_headerParser.Length);

                if (physicalMemory == 0)
                    return bRetVal;

                byte* ptrData = (byte*)physicalMemory;
                ms = new UnmanagedMemoryStream(ptrData, (long)m_headerParser.Length,
                    (long)m_headerParser.Length, FileAccess.ReadWrite);
                br = new BinaryReader(ms);

                //read EasySetupData signature
                br.ReadBytes(32);

                for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (counter >= oEasyCurrentValues.Count)
                        break;

                    currentValue = oEasyCurrentValues[counter];

                    // An out-of-range index throws here, but the catch below turns it into a false
                    // return, and the buffer may already hold writes for earlier entries.
                    if (currentValue.DeviceIndex >= ulDeviceDescriptorCount)
                        throw new IndexOutOfRangeException();

                    if (i != currentValue.DeviceIndex)
                    {
                        length = 0;
                        RetrieveSetupDeviceLength(ref br, true, out length);
                        br.ReadBytes(length);

                        continue;
                    }

                    int_currVal = (Int32)currentValue.CurrentValue;
                    br.ReadInt64(); // descriptors
                    attribute_offset = br.BaseStream.Position;
                    long_attribute = br.ReadInt64() | 0x10000;
                    br.ReadInt32();
                    currVal_offset = br.BaseStream.Position;

                    // check current value
                    if (br.ReadInt32() == int_currVal)
                    {
                        length = 0;
                        // After the current-value read, the reader is 24 bytes into the block, so
                        // passing false rewinds to the block start before skipping the whole
                        // block.
                        RetrieveSetupDeviceLength(ref br, false, out length);
                        br.ReadBytes(length);

                        counter++;

                        continue;
                    }

                    byte[] long_attributes = BitConverter.GetBytes(long_attribute);
                    byte[] int_currVals = BitConverter.GetBytes(int_currVal);

                    br.BaseStream.Position = attribute_offset;
                    br.BaseStream.Write(long_attributes, 0, 8);

                    br.BaseStream.Position = currVal_offset;
                    br.BaseStream.Write(int_currVals, 0, 4);

                    length = 0;
                    RetrieveSetupDeviceLength(ref br, false, out length);
                    br.ReadBytes(length);

                    counter++;
                }

                // True is returned even if the loop ends before every listed entry has been
                // matched.
                bRetVal = true;
            }
            catch
            {
                // Every failure, including a bad index, becomes false. SetCurrentValue then
                // returns without signalling the firmware.
                bRetVal = false;
            }
            finally
            {
                if (br != null)
                    br.Close();

                if (ms != null)
                    ms.Close();

                if (physicalMemory > 0)
                    NativeYccMethods.UnMapMemEx(physicalMemory);
            }

            return bRetVal;
        }

        #endregion
    }
}
