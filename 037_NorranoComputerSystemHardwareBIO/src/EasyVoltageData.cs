/*
 * Gives access to the EasyVoltage device table that firmware exposes in a physical memory region.
 * The region's address and length come from an EasyVoltageHeader. Reads map the region, copy it
 * into a managed buffer, unmap it and parse device descriptors from the copy. Writes patch
 * attribute and current-value fields in place in the mapped memory, then call UpdateAttribute with
 * the EasyVoltage command index and the header's SwSmiPort. The buffer starts with a 32-byte
 * header whose first 8 characters are the signature, followed by one variable-length block per
 * device. Device titles come from language XML files picked by CPU vendor, code name or socket,
 * and chipset series, and are loaded once in the constructor.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;

using Norrano.Win32.YCC;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;

using Norrano.EnvironmentControl.LowPinCount;

using Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    #region EasyVoltageData...

    /// <summary>
    /// Reads and writes EasyVoltage device values and retrieves their device strings from the language files.
    /// </summary>
    internal class EasyVoltageData : EasyDataBase
    {
        /// <summary>
        /// Command index passed together with SwSmiPort to UpdateAttribute once an in-memory patch
        /// reports success.
        /// </summary>
        private const uint CMD_INDEX_EZVOLT = 98;
        /// <summary>
        /// Signature expected in the first 8 characters of the buffer; readers compare against it
        /// after trimming trailing NUL characters.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        private const int MAX_LEN_EZVOLT_SIGNATURE = 8;
        private const string STR_LANGUAGE_FILE_NAME = "EasyVoltage";

        #region Public methods...

        /// <summary>
        /// Builds the header parser first. When the feature is unsupported, the buffer and string
        /// table are not set up, and the read and write methods return early on the same Supported
        /// check. A non-positive header length is rejected with OverflowException because that
        /// length sizes the buffer every read copies into.
        /// </summary>
        public EasyVoltageData()
        {
            this.m_headerParser = new EasyVoltageHeader();
            this.EasyFeatureName = EasyFunctionFeatures.EasyVoltage;

            if (!this.m_headerParser.Supported) { return; }
            if (this.m_headerParser.Length <= 0) { throw new OverflowException(); }

            this.m_dataBuffer = new byte[this.m_headerParser.Length];
            // The zeroed buffer carries no signature, and the checksum check before the first read
            // accepts that.
            Array.Clear(this.m_dataBuffer, 0, this.m_dataBuffer.Length);
            this.m_bufferPhysicalAddress = this.m_headerParser.BufferPhysicalAddress;

            // InitStringTable both reports whether a language pack exists and stores its paths in
            // Language, which the load below reads back.
            this.Language.IsLanguagePackSupported = this.InitStringTable();
            if (this.Language.IsLanguagePackSupported)
            {
                // Fills m_deviceStrings, the table GetTitle searches.
                this.RetrieveDeviceStringCollectionFromXmlFile(this.Language.BaseFilePath, this.Language.FilePath, ref this.m_deviceStrings);
            }
        }

        /// <summary>
        /// Fills one device's description. Every field is reset first, so early returns
        /// (unsupported feature, failed signature check, failed mapping) leave a zeroed
        /// description. An index at or past DeviceDescriptorCount throws IndexOutOfRangeException,
        /// whereas SetCurrentValue just returns for the same input.
        /// </summary>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            byte checksum = 0;
            IntPtr headerPtr = IntPtr.Zero;
            uint mapLength = 0;

            pEasyVoltageDeviceDescription.StringTokenId = 0;
            pEasyVoltageDeviceDescription.DefaultValue = 0;
            pEasyVoltageDeviceDescription.CurrentValue = 0;
            pEasyVoltageDeviceDescription.DeviceSettingCount = 0;
            pEasyVoltageDeviceDescription.SpecialString = string.Empty;
            pEasyVoltageDeviceDescription.UnitString = string.Empty;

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

            if (!this.m_headerParser.Supported) { return; }
            if (ulDeviceIndex >= this.m_headerParser.DeviceDescriptorCount) { throw new IndexOutOfRangeException(); }

            try
            {
                // Checks the buffer left by the previous read. An empty signature, as in the
                // zeroed buffer before the first read, passes; a different signature stops here
                // with the description still reset.
                if (!this.RetrieceChecksumFromDataBuffer(ref this.m_dataBuffer, out checksum)) { return; }

                uint ul_startAddr = (uint)m_bufferPhysicalAddress;
                mapLength = Convert.ToUInt32(this.m_headerParser.Length);
                // Each call maps and copies the whole region again, so the values reflect memory
                // at the time of the call. The mapping is released before parsing, which works
                // only on the managed copy.
                headerPtr = NativeYccMethodWrapper.MapMem(ul_startAddr, mapLength);
                if (headerPtr == IntPtr.Zero) { return; }

                Marshal.Copy(headerPtr, this.m_dataBuffer, 0, this.m_headerParser.Length);
                NativeYccMethodWrapper.UnMapMem(headerPtr, mapLength);
                this.RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, this.m_headerParser.DeviceDescriptorCount, ref this.m_dataBuffer, ref pEasyVoltageDeviceDescription);
            }
            catch { throw; }
        }

        /// <summary>
        /// List form of the read. It clears the caller's list, then adds one description per device
        /// in table order. With no support or zero devices, the list is left empty.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            byte checksum = 0;
            IntPtr headerPtr = IntPtr.Zero;
            uint mapLength = 0;

            if (pEasyVoltageDeviceDescriptions.Count > 0)
            {
                pEasyVoltageDeviceDescriptions.Clear();
            }

            if (!this.m_headerParser.Supported) { return; }
            if (this.m_headerParser.DeviceDescriptorCount == 0) { return; }

            try
            {
                if (!this.RetrieceChecksumFromDataBuffer(ref this.m_dataBuffer, out checksum)) { return; }

                uint ul_startAddr = (uint)this.m_bufferPhysicalAddress;
                mapLength = Convert.ToUInt32(this.m_headerParser.Length);
                headerPtr = NativeYccMethodWrapper.MapMem(ul_startAddr, mapLength);
                if (headerPtr == IntPtr.Zero) { return; }

                Marshal.Copy(headerPtr, this.m_dataBuffer, 0, this.m_headerParser.Length);
                NativeYccMethodWrapper.UnMapMem(headerPtr, mapLength);
                this.RetrieveCurrentValueFromDataBuffer(this.m_headerParser.DeviceDescriptorCount, ref this.m_dataBuffer, ref pEasyVoltageDeviceDescriptions);
            }
            catch { throw; }
        }

        /// <summary>
        /// Writes one device's current value. An unsupported feature or an out-of-range index
        /// returns silently. UpdateAttribute runs only when the in-memory patch returns true, which
        /// includes the case where the value was already equal.
        /// </summary>
        public virtual void SetCurrentValue(ulong ulDeviceIndex, ulong newVal)
        {
            uint ul_startAddr = 0;

            if (!this.m_headerParser.Supported) { return; }
            if (ulDeviceIndex >= this.m_headerParser.DeviceDescriptorCount) { return; }

            try
            {
                ul_startAddr = (uint)this.m_bufferPhysicalAddress;
                if (!this.UpdateCurrentValueInPhysicalMemory(ul_startAddr, ulDeviceIndex, this.m_headerParser.DeviceDescriptorCount, newVal)) { return; }
                this.UpdateAttribute(CMD_INDEX_EZVOLT, this.m_headerParser.SwSmiPort);
            }
            catch { throw; }
        }

        /// <summary>
        /// Batch write. Entries must be ordered by ascending DeviceIndex with at most one per
        /// device, because the patch routine walks the blocks once. An empty list returns without
        /// mapping memory.
        /// </summary>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            uint ul_startAddr = 0;

            if (!this.m_headerParser.Supported) { return; }
            if (oEasyCurrentValues.Count == 0) { return; }

            try
            {
                ul_startAddr = (uint)this.m_bufferPhysicalAddress;
                if (!this.UpdateCurrentValueInPhysicalMemory(ul_startAddr, this.m_headerParser.DeviceDescriptorCount, oEasyCurrentValues)) { return; }
                this.UpdateAttribute(CMD_INDEX_EZVOLT, this.m_headerParser.SwSmiPort);
            }
            catch { throw; }
        }

        /// <summary>
        /// Looks up a title by linear search of m_deviceStrings on Index, with the token cast to
        /// int. If nothing matches, or the match has an empty name, the decimal token is returned,
        /// e.g. token 1025 gives "1025". With no strings loaded at all, the result stays empty.
        /// </summary>
        public virtual void GetTitle(ulong stringTokenId, out string pVal)
        {
            int stringIndex = (int)stringTokenId;
            pVal = string.Empty;

            if (this.m_deviceStrings.Count == 0) { return; }

            try
            {
                foreach (DeviceString oDeviceString in this.m_deviceStrings)
                {
                    if (stringIndex == oDeviceString.Index)
                    {
                        pVal = oDeviceString.Name;
                        break;
                    }
                }

                if (pVal.Length == 0)
				{
					pVal = stringTokenId.ToString();
				}
            }
            catch { throw; }
        }
        #endregion

        #region Protected methods...

        /// <summary>
        /// RetrieveFilePath supplies two paths. The first out value is stored as BaseFilePath and
        /// the second as FilePath, which is the order the constructor passes them to the XML
        /// loader. Paths are stored only when a language pack is found.
        /// </summary>
        protected bool InitStringTable()
        {
            string sharedFilePath = string.Empty;
            string languageFilePath = string.Empty;

            bool isLanguagePackSupported = this.RetrieveFilePath(out languageFilePath, out sharedFilePath);

            if (isLanguagePackSupported)
            {
                this.Language.BaseFilePath = languageFilePath;
                this.Language.FilePath = sharedFilePath;
            }

            return isLanguagePackSupported;
        }

        /// <summary>
        /// Picks the file names by CPU vendor; for any vendor other than Intel or AMD, both names
        /// stay empty.
        /// </summary>
        protected override void RetrieveFileNames(out string pBaseFileName, out string pUpdateFileName)
        {
            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;

            switch (this.CpuVender)
            {
                case ProcessorVendors.Intel:
                    this.RetrieveIntelFileNames(out pBaseFileName, out pUpdateFileName);
                    break;

                case ProcessorVendors.AMD:
                    this.RetrieveAmdFileNames(out pBaseFileName, out pUpdateFileName);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// In the normal path the base name is "&lt;vendor&gt;.&lt;feature&gt;.xml", e.g.
        /// "Intel.EasyVoltage.xml". The update name adds a family suffix chosen from the code name
        /// parsed out of Classification. If Classification is not an IntelCodeNames name,
        /// Enum.Parse throws and the base class's RetrieveFileNames supplies both names instead.
        /// </summary>
        protected void RetrieveIntelFileNames(out string pBaseFileName, out string pUpdateFileName)
        {
            IntelCodeNames codeName = IntelCodeNames.Unknown;
            SeriesChipsets seriesChipsets = SeriesChipsets.Unknow;

            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;

            try
            {
                pBaseFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
                codeName = (IntelCodeNames)Enum.Parse(typeof(IntelCodeNames), this.Classification);

                switch (codeName)
                {
                    case IntelCodeNames.SandyBridgeE:
                    case IntelCodeNames.IvyBridgeE:
                        // SandyBridgeE and IvyBridgeE share one file, e.g.
                        // "Intel.EasyVoltage.x79s.xml".
                        pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "x79s");
                        break;

                    case IntelCodeNames.HaswellE:
                    case IntelCodeNames.BroadwellE:
                        pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "x99s");
                        break;

                    case IntelCodeNames.Skylake:
                    case IntelCodeNames.KabyLake:
                        // These code names are split by chipset: X299 or Z200 series boards get
                        // the 200s file, and every other chipset, including an unknown one, gets
                        // 100s.
                        Motherboard.GetSeriesChipsets(ref seriesChipsets);
                        if ((seriesChipsets == SeriesChipsets.Intel_X299Series) || (seriesChipsets == SeriesChipsets.Intel_Z200Series))
                        {
                            pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "200s");
                        }
                        else
                        {
                            pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "100s");
                        }
                        break;

                    default:
                        // Any other code name gets an update name identical to the base name.
                        pUpdateFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
                        break;
                }
            }
            catch { base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName); }
        }

        /// <summary>
        /// Same naming scheme for AMD, keyed on the socket parsed from Classification. Only
        /// Socket_sTRX4 gets a suffix, chosen by chipset: an AX470 series board gives
        /// "AMD.EasyVoltage.AX470s.xml" and any other chipset gives "AMD.EasyVoltage.100s.xml". A
        /// Classification that is not an AmdSocketTypes name falls back to the base class.
        /// </summary>
        protected void RetrieveAmdFileNames(out string pBaseFileName, out string pUpdateFileName)
        {
            AmdSocketTypes socketType = AmdSocketTypes.Unknown;

            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;
            SeriesChipsets seriesChipsets = SeriesChipsets.Unknow;

            try
            {
                pBaseFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());

                socketType = (AmdSocketTypes)Enum.Parse(typeof(AmdSocketTypes), this.Classification);
                if (socketType == AmdSocketTypes.Socket_sTRX4)
                {
					Motherboard.GetSeriesChipsets(ref seriesChipsets);
					if(seriesChipsets == SeriesChipsets.AMD_AX470Series)
					{
						pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "AX470s");
					}
					else
					{
                        pUpdateFileName = string.Format("{0}.{1}.{2}.xml", this.CpuVender.ToString(), this.EasyFeatureName, "100s");
					}
                }
                else
                {
                    pUpdateFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
                }
            }
            catch { base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName); }
        }

        #endregion

        #region Private methods...

        /// <summary>
        /// Validates the buffer header and extracts the byte at offset 11, after the 8-character
        /// signature and 3 skipped bytes. Returns false for buffers shorter than 32 bytes or a
        /// non-matching signature. An all-NUL signature counts as success with pVal 0. Characters
        /// are read with the reader's default UTF-8 encoding, so 8 ASCII bytes give 8 characters.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool retVal = false;

            byte checksum = 0;

            pVal = 0;
            if (dataBuffer.Length == 0) { return retVal; }
            if (dataBuffer.Length < 32) { return retVal; }

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                string headerSig = STR_EZVOLT_SIGNATURE;
                string signature = string.Empty;

                signature = (new string(reader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd(new char[] { '\0' });
                if (signature.Length == 0) { retVal = true; return retVal; }
                if (signature.CompareTo(headerSig) != 0) { return retVal; }

                reader.ReadBytes(3);
                checksum = reader.ReadByte();
                retVal = true;
                pVal = checksum;
            }
            catch (EndOfStreamException) { }
            catch (IOException ex) { Console.WriteLine("Error: {0}", ex.Message); retVal = false; }
            finally
            {
                reader.Close();
                ms.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Parses one device. It walks the blocks before ulDeviceIndex using each block's length
        /// field, decodes the target block into the caller's description, and stops. Running out of
        /// data ends the parse quietly with whatever fields were already set; other I/O errors are
        /// rethrown.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ref byte[] dataBuffer, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            EasyVoltageDeviceDescription oEasyVoltageDeviceDescription = null;

            if (dataBuffer.Length == 0) { return; }
            if (ulDeviceDescriptorCount == 0) { return; }
            if (ulDeviceIndex >= ulDeviceDescriptorCount) { return; }

            oEasyVoltageDeviceDescription = pEasyVoltageDeviceDescription;

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                string headerSig = STR_EZVOLT_SIGNATURE;
                string signature = string.Empty;

                signature = (new string(reader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd(new char[] { '\0' });

                // A buffer without the signature leaves the description as the caller reset it.
                if (signature.CompareTo(headerSig) != 0) { return; }

                // Skips the remainder of the 32-byte header, reading 24 bytes after the 8-char
                // signature.
                reader.ReadBytes(24);

                ulong ulAttributeValue = 0;
                ushort usClassificationValue = 0;
                uint deviceSettingCount = 0;

                int strBufferLen = 0;

                for (ulong i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        int blockLength = 0;
                        // RetrieveSetupDeviceLength peeks at the length stored 20 bytes into the
                        // block and rewinds to the block start, so skipping that many bytes lands
                        // on the next block.
                        RetrieveSetupDeviceLength(ref reader, true, out blockLength);
                        reader.ReadBytes(blockLength);
                    }
                    else
                    {
                        // Block layout from here: 8-byte token, 4-byte attribute, 4-byte default,
                        // 4-byte current, 4-byte block length, 8 skipped bytes, 4-byte range
                        // count, 16 bytes per range, then the optional strings.
                        oEasyVoltageDeviceDescription.StringTokenId = reader.ReadUInt64();

                        // Attribute bits: the low byte is ApplicationId and the next byte is
                        // Classification. Then 0x10000 is bypass support, 0x20000 bypass state,
                        // bits 18-20 NumberofI2CDevice, 0x200000 bDVIDBaseValueExists, 0x400000
                        // option string, 0x800000 modified and 0x1000000 unit string. Each flag is
                        // true when its single masked bit is set. For 0x0140FE03: ApplicationId 3,
                        // Classification 0xFE with bShowOnly true, and both strings attached.
                        ulAttributeValue = reader.ReadUInt32();
                        oEasyVoltageDeviceDescription.AttributeValue = ulAttributeValue;
                        oEasyVoltageDeviceDescription.Attribute.ApplicationId = Convert.ToByte(ulAttributeValue & 0xFF);
                        usClassificationValue = Convert.ToUInt16(ulAttributeValue & 0xFF00);
                        oEasyVoltageDeviceDescription.Attribute.bShowOnly = (usClassificationValue == 0xFE00) ? true : false;
                        // The classification byte is first tested in place against 0xFE00 for
                        // show-only, then shifted down 8 bits to become Classification.
                        oEasyVoltageDeviceDescription.Attribute.Classification = Convert.ToByte(usClassificationValue = Convert.ToUInt16(usClassificationValue >> 8));
                        oEasyVoltageDeviceDescription.Attribute.bByPassSupport = (ulAttributeValue & 0x00010000) > 1;
                        oEasyVoltageDeviceDescription.Attribute.bByPassState = (ulAttributeValue & 0x00020000) > 1;
                        // Three bits give 0 to 7; e.g. 0x000C0000 yields 3.
                        oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = Convert.ToByte((ulAttributeValue & 0x001C0000) >> 18);
                        oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = (ulAttributeValue & 0x00200000) > 1;
                        oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = (ulAttributeValue & 0x00400000) > 1;
                        oEasyVoltageDeviceDescription.Attribute.bModified = (ulAttributeValue & 0x00800000) > 1;
                        oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = (ulAttributeValue & 0x01000000) > 1;

                        oEasyVoltageDeviceDescription.DefaultValue = reader.ReadUInt32();
                        oEasyVoltageDeviceDescription.CurrentValue = reader.ReadUInt32();

                        // Skips the block length field and 8 bytes that the description does not
                        // carry.
                        reader.ReadUInt32();
                        reader.ReadBytes(8);

                        deviceSettingCount = reader.ReadUInt32();
                        oEasyVoltageDeviceDescription.DeviceSettingCount = deviceSettingCount;

                        // Each range is four 32-bit values, so a count of 2 consumes 32 bytes.
                        for (uint j = 0; j < deviceSettingCount; j++)
                        {
                            EasyValueRange oEasyValueRange = new EasyValueRange();
                            oEasyValueRange.Precision = reader.ReadUInt32();
                            oEasyValueRange.BaseValue = reader.ReadUInt32();
                            oEasyValueRange.Increment = reader.ReadUInt32();
                            oEasyValueRange.MaximumValue = reader.ReadUInt32();
                            oEasyVoltageDeviceDescription.ValueRanges.Add(oEasyValueRange);
                        }

                        oEasyVoltageDeviceDescription.UnitString = string.Empty;
                        oEasyVoltageDeviceDescription.SpecialString = string.Empty;

                        // The option string comes before the unit string when both are attached.
                        // Each is an Int32 byte count followed by that many bytes; a count of zero
                        // or less leaves the string empty.
                        if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
                        {
                            strBufferLen = reader.ReadInt32();
                            if(strBufferLen > 0)
							{
								byte[] byteSpecialStrBlock = new byte[strBufferLen];
								string strSpecialStrBlock = string.Empty;
								byteSpecialStrBlock = reader.ReadBytes(strBufferLen);
								this.RetrieveSpecialString(ref byteSpecialStrBlock, ref strSpecialStrBlock);
								oEasyVoltageDeviceDescription.SpecialString = strSpecialStrBlock;
							}
                        }
                        
                        if (oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
                        {
                            strBufferLen = reader.ReadInt32();
                            if(strBufferLen > 0)
							{
								byte[] byteUnitStrBlock = new byte[strBufferLen];
								string strUnitStrBlock = string.Empty;
								byteUnitStrBlock = reader.ReadBytes(strBufferLen);
								this.RetrieveUnitString(ref byteUnitStrBlock, ref strUnitStrBlock);
								oEasyVoltageDeviceDescription.UnitString = strUnitStrBlock;
							}
                        }
                        // Stops after the target block; later blocks are never read.
                        break;
                    }

                }
            }
            catch (EndOfStreamException) { }
            catch (IOException ex) { Console.WriteLine("Error: {0}", ex.Message); throw; }
            finally
            {
                reader.Close();
                ms.Close();
            }
        }

        /// <summary>
        /// Parses every block in order into new descriptions appended to the list. Unlike the
        /// single-device form, it reads no length field: each block is consumed field by field, so
        /// the next block is taken to start right after the last attached string. If data runs out
        /// mid-table, descriptions completed so far stay in the list and the partial one is
        /// dropped.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceDescriptorCount, ref byte[] dataBuffer, ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            if (pEasyVoltageDeviceDescriptions.Count > 0)
            {
                pEasyVoltageDeviceDescriptions.Clear();
            }

            if (ulDeviceDescriptorCount == 0) { return; }
            if (dataBuffer.Length == 0) { return; }

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                string headerSig = STR_EZVOLT_SIGNATURE;
                string signature = string.Empty;

                signature = (new string(reader.ReadChars(MAX_LEN_EZVOLT_SIGNATURE))).TrimEnd(new char[] { '\0' });

                if (signature.CompareTo(headerSig) != 0) { return; }

                reader.ReadBytes(24);

                ulong ulAttributeValue = 0;
                ushort usClassificationValue = 0;
                uint deviceSettingCount = 0;

                int strBufferLen = 0;

                for (ulong i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    EasyVoltageDeviceDescription oEasyVoltageDeviceDescription = new EasyVoltageDeviceDescription();
                    oEasyVoltageDeviceDescription.StringTokenId = reader.ReadUInt64();

                    ulAttributeValue = reader.ReadUInt32();
                    oEasyVoltageDeviceDescription.AttributeValue = ulAttributeValue;
                    oEasyVoltageDeviceDescription.Attribute.ApplicationId = Convert.ToByte(ulAttributeValue & 0xFF);
                    usClassificationValue = Convert.ToUInt16(ulAttributeValue & 0xFF00);
                    oEasyVoltageDeviceDescription.Attribute.bShowOnly = (usClassificationValue == 0xFE00) ? true : false;
                    oEasyVoltageDeviceDescription.Attribute.Classification = Convert.ToByte(usClassificationValue = Convert.ToUInt16(usClassificationValue >> 8));
                    oEasyVoltageDeviceDescription.Attribute.bByPassSupport = (ulAttributeValue & 0x00010000) > 1;
                    oEasyVoltageDeviceDescription.Attribute.bByPassState = (ulAttributeValue & 0x00020000) > 1;
                    oEasyVoltageDeviceDescription.Attribute.NumberofI2CDevice = Convert.ToByte((ulAttributeValue & 0x001C0000) >> 18);
                    oEasyVoltageDeviceDescription.Attribute.bDVIDBaseValueExists = (ulAttributeValue & 0x00200000) > 1;
                    oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached = (ulAttributeValue & 0x00400000) > 1;
                    oEasyVoltageDeviceDescription.Attribute.bModified = (ulAttributeValue & 0x00800000) > 1;
                    oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached = (ulAttributeValue & 0x01000000) > 1;

                    oEasyVoltageDeviceDescription.DefaultValue = reader.ReadUInt32();
                    oEasyVoltageDeviceDescription.CurrentValue = reader.ReadUInt32();

                    reader.ReadUInt32();
                    reader.ReadBytes(8);

                    deviceSettingCount = reader.ReadUInt32();
                    oEasyVoltageDeviceDescription.DeviceSettingCount = deviceSettingCount;

                    for (uint j = 0; j < deviceSettingCount; j++)
                    {
                        EasyValueRange oEasyValueRange = new EasyValueRange();
                        oEasyValueRange.Precision = reader.ReadUInt32();
                        oEasyValueRange.BaseValue = reader.ReadUInt32();
                        oEasyValueRange.Increment = reader.ReadUInt32();
                        oEasyValueRange.MaximumValue = reader.ReadUInt32();
                        oEasyVoltageDeviceDescription.ValueRanges.Add(oEasyValueRange);
                    }

                    oEasyVoltageDeviceDescription.UnitString = string.Empty;
                    oEasyVoltageDeviceDescription.SpecialString = string.Empty;

                    if (oEasyVoltageDeviceDescription.Attribute.bOptionStringAttached)
					{
						strBufferLen = reader.ReadInt32();
                        if(strBufferLen > 0)
						{
							byte[] byteSpecialStrBlock = new byte[strBufferLen];
							string strSpecialStrBlock = string.Empty;
							byteSpecialStrBlock = reader.ReadBytes(strBufferLen);
							this.RetrieveSpecialString(ref byteSpecialStrBlock, ref strSpecialStrBlock);
							oEasyVoltageDeviceDescription.SpecialString = strSpecialStrBlock;
						}
                    }
                    
                    if (oEasyVoltageDeviceDescription.Attribute.bUnitStringAttached)
					{
						strBufferLen = reader.ReadInt32();
                        if(strBufferLen > 0)
						{
							byte[] byteUnitStrBlock = new byte[strBufferLen];
							string strUnitStrBlock = string.Empty;
							byteUnitStrBlock = reader.ReadBytes(strBufferLen);
							this.RetrieveUnitString(ref byteUnitStrBlock, ref strUnitStrBlock);
							oEasyVoltageDeviceDescription.UnitString = strUnitStrBlock;
						}
                    }
                    
                    pEasyVoltageDeviceDescriptions.Add(oEasyVoltageDeviceDescription);
                }

                return;
            }
            catch (EndOfStreamException) { }
            catch (IOException ex) { Console.WriteLine("Error: {0}", ex.Message); throw; }
            finally
            {
                reader.Close();
                ms.Close();
            }
        }

        /// <summary>
        /// Reads a block's length without moving the reader. With bSkipToSetupDeviceLength true,
        /// the reader must be at the block start: 20 bytes (token plus three 4-byte values) are
        /// skipped and the Int32 there is read. With false, it must already be at that Int32, 20
        /// bytes in. Either way the finally block leaves the reader at the block start. If the data
        /// ends, blockLength stays 0.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, bool bSkipToSetupDeviceLength, out int blockLength)
        {
            long currentPos = 0;
            blockLength = 0;

            currentPos = pBinaryReader.BaseStream.Position;

            try
            {
                if (bSkipToSetupDeviceLength)
                {
                    pBinaryReader.ReadBytes(20); //8 + 12
                }

                blockLength = Convert.ToInt32(pBinaryReader.ReadInt32());
            }
            catch (EndOfStreamException) { }
            catch (IOException ex) { Console.WriteLine("Error: {0}", ex.Message); throw; }
            finally
            {
                pBinaryReader.BaseStream.Position = currentPos;
                if (!bSkipToSetupDeviceLength)
                {
                    // Rewinds the extra 20 bytes so a caller positioned mid-block returns to the
                    // block start.
                    pBinaryReader.BaseStream.Position = pBinaryReader.BaseStream.Position - 20;
                }
            }
        }

        /// <summary>
        /// Decodes characters with the reader's default UTF-8 encoding, appending every non-NUL
        /// one. A lone NUL is dropped; two NULs in a row end the string after one more byte is
        /// skipped. Reaching the end of the buffer also counts as success. On success, a
        /// two-character result ending in 'C' becomes the single character ℃, while e.g. "mV" is
        /// kept.
        /// </summary>
        private bool RetrieveUnitString(ref byte[] stringBuffer, ref string pVal)
        {
            bool bRetVal = false;

            string readString = string.Empty;

            char ch;
            bool bContainNullChar = false;

            pVal = string.Empty;

            MemoryStream ms = new MemoryStream(stringBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                do
                {
                    ch = reader.ReadChar();
                    if (ch > 0)
                    {
                        readString += ch.ToString();
                        bContainNullChar = false;
                    }
                    else
                    {
                        if (bContainNullChar)
                        {
                            reader.ReadByte();
                            bRetVal = true;
                            break;
                        }
                        else
                        {
                            bContainNullChar = true;
                        }
                    }
                } while (true);

                bContainNullChar = false;
            }
            catch (EndOfStreamException)
            {
                bRetVal = true;
            }
            catch (IOException)
            {
                bRetVal = false;
            }
            finally
            {
                reader.Close();
                ms.Close();
                if (bRetVal)
                {
                    if (readString.Length == 2)
                    {
                        if (readString.EndsWith("C"))
                        {
                            readString = "℃";
                        }
                    }

                    pVal = readString;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Turns the option block into "value=text," pairs. Each record is an Int32 value, then
        /// text ended by a NUL pair plus one skipped byte, then 2 more skipped bytes. Records (0,
        /// "Auto") and (1, "Manual") give "0=Auto,1=Manual,", trailing comma included. The loop
        /// ends only at the end of the buffer, which is the success path; a record cut off there is
        /// not appended.
        /// </summary>
        private bool RetrieveSpecialString(ref byte[] stringBuffer, ref string pVal)
        {
            bool retValue = false;

            // One item in attribute block must end with '/0',
            // if the last item of attribute block is empty,
            // we will observe two succeding '/0' will be found.
            // To prevent the problem, use this bool variable
            // to check whether we found two succeeding '/0'.
            bool bContainNullChar = false;

            int intValue = 0;
            string intString = string.Empty;
            string char_R = string.Empty;
            string strTmp = string.Empty;

            string stringResult = string.Empty;

            char ch = Convert.ToChar(0);

            pVal = string.Empty;

            MemoryStream ms = new MemoryStream(stringBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                do
                {
                    intValue = reader.ReadInt32();
                    do
                    {
                        ch = reader.ReadChar();
                        if (ch > 0)
                        {
                            char_R += ch.ToString();
                            bContainNullChar = false;
                        }
                        else
                        {
                            if (bContainNullChar)
                            {
                                reader.ReadByte();
                                break;
                            }
                            else
                            {
                                bContainNullChar = true;
                            }
                        }
                    } while (true);

                    intString = char_R;
                    strTmp = intValue.ToString() + "=" + intString + ",";
                    stringResult = stringResult + strTmp;
                    reader.ReadBytes(2);
                    char_R = string.Empty;
                    strTmp = string.Empty;
                    intString = string.Empty;
                    bContainNullChar = false;
                } while (true);
            }
            catch (EndOfStreamException)
            {
                retValue = true;
            }
            catch (IOException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                retValue = false;
            }
            finally
            {
                reader.Close();
                ms.Close();

                if (retValue)
                {
                    pVal = stringResult;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Patches one device directly in mapped physical memory through a read-write
        /// UnmanagedMemoryStream, so writes land in the mapped region itself. The 32-byte header is
        /// skipped without a signature check. Only the low 32 bits of newVal are written, e.g.
        /// 0x100000005 is stored as 5. Any exception yields false, and the mapping is released in
        /// finally.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ulong newVal)
        {
            bool bRetVal = false;

            uint attributeValue = 0;
            uint newValue = (uint)newVal;

            long attributePosition = 0;
            long newValuePosition = 0;

            IntPtr headerPtr = IntPtr.Zero;
            uint mapLength = 0;

            mapLength = Convert.ToUInt32(this.m_headerParser.Length);
            headerPtr = NativeYccMethodWrapper.MapMem(physicalMemoryAddress, mapLength);
            if (headerPtr == IntPtr.Zero) { return bRetVal; }

            byte* pHeader = (byte*)headerPtr.ToPointer();
            UnmanagedMemoryStream ms = new UnmanagedMemoryStream(pHeader, this.m_headerParser.Length, this.m_headerParser.Length, FileAccess.ReadWrite);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                reader.ReadBytes(32);

                for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (i != ulDeviceIndex)
                    {
                        int blockLength = 0;
                        RetrieveSetupDeviceLength(ref reader, true, out blockLength);
                        reader.ReadBytes(blockLength);
                    }
                    else
                    {
                        reader.ReadInt64();

                        attributePosition = reader.BaseStream.Position;
                        attributeValue = reader.ReadUInt32();
                        // Sets the modified bit that bModified decodes and, when bypass support is
                        // set, clears the bypass state bit. E.g. 0x00030012 becomes 0x00830012,
                        // then 0x00810012.
                        attributeValue |= 0x00800000;
                        if ((attributeValue & 0x00010000) == 0x00010000)
                        {
                            attributeValue &= 0xFFFDFFFF;
                        }

                        // Skips the default value; the current value follows.
                        reader.ReadInt32();

                        newValuePosition = reader.BaseStream.Position;
                        // If the stored value already equals the new one, nothing is written, not
                        // even the modified bit, yet true is returned.
                        if (reader.ReadUInt32() == newValue) { bRetVal = true; break; }

                        byte[] byteAttributeValue = BitConverter.GetBytes(attributeValue);
                        byte[] byteNewValue = BitConverter.GetBytes(newValue);

                        // BitConverter yields host byte order, which matches the little-endian
                        // layout BinaryReader reads on little-endian machines.
                        reader.BaseStream.Position = attributePosition;
                        reader.BaseStream.Write(byteAttributeValue, 0, 4);

                        reader.BaseStream.Position = newValuePosition;
                        reader.BaseStream.Write(byteNewValue, 0, 4);

                        bRetVal = true; break;
                    }
                }
            }
            catch { bRetVal = false; }
            finally
            {
                reader.Close();
                ms.Close();

                if (headerPtr != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(headerPtr, mapLength);
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Walks the device blocks once, matching them against the list in order. A block whose
        /// index equals the next entry's DeviceIndex is patched and that entry consumed; other
        /// blocks are skipped. An entry whose index was already passed is never matched, and
        /// neither is any entry after it. The walk stops once all entries are used. An index at or
        /// past the descriptor count throws, which the catch turns into false, though earlier
        /// patches remain in memory.
        /// </summary>
        private unsafe bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
        {
            bool retVal = false;

            uint attributeValue = 0;

            IntPtr headerPtr = IntPtr.Zero;
            uint mapLength = 0;
            int resetCount = 0;

            long attributePosition = 0;
            long newValuePosition = 0;

            int iItemIndex = 0;
            EasyCurrentValue oEasyCurrentValue = null;

            if (oEasyCurrentValues.Count == 0) { return retVal; }

            mapLength = Convert.ToUInt32(this.m_headerParser.Length);
            headerPtr = NativeYccMethodWrapper.MapMem(physicalMemoryAddress, mapLength);
            if (headerPtr == IntPtr.Zero) { return retVal; }

            byte* pHeader = (byte*)headerPtr.ToPointer();
            UnmanagedMemoryStream ms = new UnmanagedMemoryStream(pHeader, this.m_headerParser.Length, this.m_headerParser.Length, FileAccess.ReadWrite);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                reader.ReadBytes(32);

                for (uint i = 0; i < ulDeviceDescriptorCount; i++)
                {
                    if (iItemIndex >= oEasyCurrentValues.Count) { break; }
                    oEasyCurrentValue = oEasyCurrentValues[iItemIndex];

                    if (oEasyCurrentValue.DeviceIndex >= ulDeviceDescriptorCount) { throw new IndexOutOfRangeException(); }

                    if (i != oEasyCurrentValue.DeviceIndex)
                    {
                        resetCount = 0;
                        RetrieveSetupDeviceLength(ref reader, true, out resetCount);
                        reader.ReadBytes(resetCount);
                    }
                    else
                    {
                        uint ul_currentValue = (uint)oEasyCurrentValue.CurrentValue;

                        reader.ReadInt64();

                        attributePosition = reader.BaseStream.Position;
                        attributeValue = reader.ReadUInt32();
                        // Same attribute change as the single-device write, but here the value is
                        // written even when unchanged.
                        attributeValue |= 0x00800000;
                        if ((attributeValue & 0x00010000) == 0x00010000)
                        {
                            attributeValue &= 0xFFFDFFFF;
                        }

                        reader.ReadInt32();

                        newValuePosition = reader.BaseStream.Position;
                        reader.ReadUInt32();

                        byte[] byteAttributeValue = BitConverter.GetBytes(attributeValue);
                        byte[] byteNewValue = BitConverter.GetBytes(ul_currentValue);

                        reader.BaseStream.Position = attributePosition;
                        reader.BaseStream.Write(byteAttributeValue, 0, 4);

                        reader.BaseStream.Position = newValuePosition;
                        reader.BaseStream.Write(byteNewValue, 0, 4);

                        resetCount = 0;
                        // The reader now sits on the length field, 20 bytes into the block, so the
                        // length is read without the initial skip and the reader is rewound to the
                        // block start before the whole block is skipped.
                        RetrieveSetupDeviceLength(ref reader, false, out resetCount);
                        reader.ReadBytes(resetCount);

                        iItemIndex++;
                    }
                }

                // True whenever the walk ends without an exception, even if some entries were
                // never matched.
                retVal = true;
            }
            catch { retVal = false; }
            finally
            {
                reader.Close();
                ms.Close();

                if (headerPtr != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(headerPtr, mapLength);
                }
            }

            return retVal;
        }
        #endregion
    }
    #endregion
}
