using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Norrano.Processor.Amd;
    using Norrano.Processor.Intel;
    using Norrano.Win32.YCC;

    /// <summary>
    /// EZ Setup information class.
    /// </summary>
    internal class EasySetupData : EasyDataBase
	{
		/// <summary>EZ Setup command index.</summary>
		private const uint CMD_INDEX_EZSETUP                = 0x65;

		/// <summary>EZ Setup signature.</summary>
		private const string STR_EZSETUP_SIGNATURE          = "$EZSETUP";

        /// <summary>EZ Setup signature length.</summary>
        private const int MAX_LEN_EZSETUP_SIGNATURE = 8;

        /// <summary>Language file name.</summary>
        private const string STR_LANGUAGE_FILE_NAME         = "EasySetup";

		/// <summary>
		///     Initializes a new instance of the System.Object class.
		/// </summary>
		public EasySetupData()
		{
			// Every instance uses this one named system mutex, so the write path here is
			// serialized with anything else that opens the same name.
			this.MutexName          = "ITH2RamBaseMutex";
			this.EasyFeatureName    = EasyFunctionFeatures.EasySetup;

			// When the header reports no support, the constructor stops here and leaves the data
			// buffer and string table unset. Every public method checks Supported before it
			// touches them.
			this.m_headerParser    = new EasySetupHeader();
			if (!this.m_headerParser.Supported)
			{
				return ;
			}

            // The buffer is sized once from the header length and reused by every read. Each read
            // copies the whole mapped region into it.
            this.m_dataBuffer           = new Byte[this.m_headerParser.Length];
			Array.Clear(this.m_dataBuffer, 0x00, this.m_dataBuffer.Length);
			this.m_bufferPhysicalAddress= this.m_headerParser.BufferPhysicalAddress;

            // Titles are loaded only when both vendor file names can be resolved. Otherwise the
            // device string list stays empty and GetTitle falls back to the numeric id.
            Language.IsLanguagePackSupported    = this.InitStringTable();
			if (Language.IsLanguagePackSupported)
			{
				this.RetrieveDeviceStringCollectionFromXmlFile(Language.BaseFilePath, Language.FilePath, ref this.m_deviceStrings);
			}
		}

        /// <summary>
        /// Gets mutex quote name.
        /// </summary>
        public String MutexName 
        { 
            get; 
            protected set; 
        }

        /// <summary>
        /// Gets the current value and description of a device.
        /// </summary>
        /// <param name="ulDeviceIndex">The index of the device in the device index collection.</param>
        /// <param name="pEasySetupDeviceDescription">The easy set up device description that contains the information of the device.</param>
        public virtual void GetCurrentValue(ulong ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
		{
			IntPtr pMappedMemory = IntPtr.Zero;
			UInt32 uLen          = 0x00000000;

			pEasySetupDeviceDescription.StringTokenId       = 0x0000000000000000;
			pEasySetupDeviceDescription.DefaultValue        = 0x0000000000000000;
			pEasySetupDeviceDescription.CurrentValue        = 0x0000000000000000;
			pEasySetupDeviceDescription.DeviceSettingCount  = 0x0000000000000000;
			pEasySetupDeviceDescription.SpecialString       = String.Empty;
			pEasySetupDeviceDescription.UnitString          = String.Empty;

			pEasySetupDeviceDescription.AttributeValue      = 0x0000000000000000;
			pEasySetupDeviceDescription.Attribute.cApplicationId            = 0x00000000;
			pEasySetupDeviceDescription.Attribute.cClassification           = 0x00000000;
			pEasySetupDeviceDescription.Attribute.bModified                 = false;
			pEasySetupDeviceDescription.Attribute.bUnitStringAttached       = false;
			pEasySetupDeviceDescription.Attribute.bSpecialStringAttached    = false;
			pEasySetupDeviceDescription.Attribute.bAutoOption               = false;
			pEasySetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ    = false;
			pEasySetupDeviceDescription.Attribute.bIndexBaseValue           = false;
			pEasySetupDeviceDescription.Attribute.bNormalOptionExistence    = false;
			pEasySetupDeviceDescription.Attribute.bExternalReferenceBit     = false;

			pEasySetupDeviceDescription.ValueRanges.Clear();

			if (this.m_headerParser == null || !this.m_headerParser.Supported)
			{
				return;
			}

            // An index past the descriptor count returns the zeroed description. The setter throws
            // in the same case instead.
            if (ulDeviceIndex >= this.m_headerParser.DeviceDescriptorCount)
            {
                return;
            }

			if (this.m_headerParser.Length == 0x00000000)
			{
				return ;
			}
			
			// The stored physical address is narrowed to 32 bits because MapMem takes a UInt32
			// address.
			UInt32 uPhysicalAddress = (UInt32)this.m_bufferPhysicalAddress;
			uLen = Convert.ToUInt32(this.m_headerParser.Length);
			pMappedMemory = NativeYccMethodWrapper.MapMem(uPhysicalAddress, uLen);
			if (pMappedMemory == IntPtr.Zero)
			{
				return ;
			}

			// The region is unmapped right after the copy, and all parsing works on the managed
			// copy. The mapping is never held open across the parse.
			Marshal.Copy(pMappedMemory, this.m_dataBuffer, 0x00000000, this.m_headerParser.Length);
			NativeYccMethodWrapper.UnMapMem(pMappedMemory, uLen);
			
			this.RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, m_headerParser.DeviceDescriptorCount, 
													ref this.m_dataBuffer, ref pEasySetupDeviceDescription);
		}

        /// <summary>
        /// Gets the current values and descriptions of all devices.
        /// </summary>
        /// <param name="pEasySetupDeviceDescriptions">
        /// The pEasySetupDeviceDescriptions array that contains several EasySetupDeviceDescription structs.
        /// </param>
        public virtual void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
		{
			IntPtr pMappedMemory = IntPtr.Zero;
			uint uLen          = 0x00000000;

			if (pEasySetupDeviceDescriptions == null)
			{
				return ;
			}

			if (pEasySetupDeviceDescriptions.Count > 0x00000000)
			{
				pEasySetupDeviceDescriptions.Clear();
			}

			if (this.m_headerParser == null || !this.m_headerParser.Supported)
			{
				return;
			}
			
			UInt32 uPhysicalAddress = (UInt32)this.m_bufferPhysicalAddress;
			uLen = Convert.ToUInt32(this.m_headerParser.Length);
			pMappedMemory = NativeYccMethodWrapper.MapMem(uPhysicalAddress, uLen);
			if (pMappedMemory == IntPtr.Zero)
			{
				return ;
			}

			Marshal.Copy(pMappedMemory, this.m_dataBuffer, 0x00000000, this.m_headerParser.Length);
			NativeYccMethodWrapper.UnMapMem(pMappedMemory, uLen);
			pMappedMemory = IntPtr.Zero;
			
			this.RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, 
													ref this.m_dataBuffer, ref pEasySetupDeviceDescriptions);
		}

        /// <summary>
        /// Sets the current value of a device.
        /// </summary>
        /// <param name="ulDeviceIndex">The index of the device in the device index collection.</param>
        /// <param name="newVal">The new value that need to update.</param>
		public virtual void SetCurrentValue(ulong ulDeviceIndex, ulong newVal)
		{
			uint        uPhysicalAddress    = 0x00000000;
			Mutex       pMutex              = null;

			if (this.m_headerParser == null || !this.m_headerParser.Supported)
			{
				return;
			}

            if (ulDeviceIndex >= this.m_headerParser.DeviceDescriptorCount)
			{
                throw new IndexOutOfRangeException();
			}

			uPhysicalAddress = (UInt32)this.m_bufferPhysicalAddress;
			// The new value goes into firmware memory before the lock is taken. The lock only
			// guards the shared memory switch and the firmware signal that follow.
			if (!this.UpdateCurrentValueInPhysicalMemory(uPhysicalAddress, ulDeviceIndex, m_headerParser.DeviceDescriptorCount, newVal))
			{
				return ;
			}

			try
			{
				// WaitBusMutex waits with no timeout, so this call blocks until the named mutex is
				// free.
				if (this.WaitBusMutex(out pMutex))
				{
					if (!this.EnableShareMemory(false))
					{
					    return ;
					}

					// The firmware is signaled through the software SMI port from the header, with
					// the command index for this feature.
					this.UpdateAttribute(CMD_INDEX_EZSETUP, this.m_headerParser.SwSmiPort);
				}
			}
			catch
			{
                throw;
			}
			finally
			{
				// The mutex is released only when it was acquired. ReleaseMutex on a mutex the
				// thread does not own would throw.
				if (pMutex != null)
				{
					pMutex.ReleaseMutex();
					pMutex.Close();
					pMutex = null;
				}
			}
		}

        /// <summary>
        /// Sets the current values of several devices.
        /// </summary>
        /// <param name="oEasyCurrentValues">The Collections of EasyCurrentValues.</param>
        public virtual void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
		{
			uint        uPhysicalAddress    = 0x00000000;
			Mutex       pMutex              = null;

			if (this.m_headerParser == null || !this.m_headerParser.Supported)
			{
				return;
			}
			
			// An empty list returns before any mapping, so no firmware signal is sent.
			if (oEasyCurrentValues.Count == 0)
			{
				return ;
			}

			uPhysicalAddress = (UInt32)this.m_bufferPhysicalAddress;
			// The list is applied in one forward pass over the device blocks. Entries must be
			// ordered by ascending DeviceIndex. An entry whose index the pass has already gone by,
			// such as a duplicate index, is never written.
			if (!this.UpdateCurrentValueInPhysicalMemory(uPhysicalAddress, m_headerParser.DeviceDescriptorCount, oEasyCurrentValues))
			{
				return ;
			}
			
			try
			{
				if (this.WaitBusMutex(out pMutex))
				{
					if (!this.EnableShareMemory(false))
					{
                        return;
					}

					this.UpdateAttribute(CMD_INDEX_EZSETUP, this.m_headerParser.SwSmiPort);
				}
			}
			catch
			{
			    throw;
			}
			finally
			{
				if (pMutex != null)
				{
					pMutex.ReleaseMutex();
					pMutex.Close();
					pMutex = null;
				}
			}
		}

        /// <summary>
        /// Gets title.
        /// </summary>
        /// <param name="applicationID">The applicaiton ID.</param>
        /// <param name="pVal">The value that you need to get.</param>
		public virtual void GetTitle(UInt16 applicationID, out String pVal)
		{
			int     itmp;

			// Initial value.
			pVal = String.Empty;

			if (this.m_deviceStrings == null || this.m_deviceStrings.Count == 0)
			{
				return ;
			}

			itmp = applicationID;

			foreach (DeviceString primaryDeviceString in this.m_deviceStrings)
			{
				if (itmp == primaryDeviceString.Index)
				{
					pVal = primaryDeviceString.Name;
					break;
				}
			}

			// With no match, the title is the decimal application id, for example "12".
			if (pVal.Length == 0)
			{
				pVal = applicationID.ToString();
			}
		}


		/// <summary>
		///     Initializes the string table. This method retrieves the xml base file path and 
		/// update xml file path.
		///     If retrieves them successfully, then the method will initialize the resource.
		/// </summary>
		/// <returns>
		///     <list type="table">
		///     <item><description><b>true:</b>The file paths were retrieved successfully.</description></item>
		///     <item><description><b>false:</b>Failed.</description></item>
		///     </list>
		/// </returns>
		protected bool InitStringTable()
		{
			string              updateFileName  = string.Empty;
			string              baseFileName    = string.Empty;
		
			// The language paths are set only on success, so a failed lookup keeps whatever paths
			// Language already held.
			bool bRetrieveFilePath = this.RetrieveFilePath(out baseFileName, out updateFileName);
			if (bRetrieveFilePath)
			{
				Language.BaseFilePath   = baseFileName;
				Language.FilePath       = updateFileName;
			}

			return bRetrieveFilePath;
		}

		/// <summary>
		/// Retrieves file name of the given CPU type. This method will overwrite 
		/// the same methond in parent class.
		/// </summary>
		/// <param name="pBaseFileName">
		///     Base file name. If unsupported, the return value may be empty.
        /// </param>
		/// <param name="pUpdateFileName">
		///     Update file name. If unsupported, the return value may be empty.
        /// </param>
		protected override void RetrieveFileNames(out string pBaseFileName, out string pUpdateFileName)
		{
			// Vendors other than Intel and AMD leave both names empty.
			pBaseFileName = string.Empty;
			pUpdateFileName = string.Empty;
			switch (this.CpuVender)
            {
                case ProcessorVendors.INTEL:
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
		/// Retrieves xml File name of Intel CPU chipset.
		/// </summary>
		/// <param name="pBaseFileName">
		///     Base file name. If unsupported, the return value may be empty.
        /// </param>
		/// <param name="pUpdateFileName">
		///     Update file name. If unsupported, the return value may be empty.
        /// </param>
		protected void RetrieveIntelFileNames(out string pBaseFileName, out string pUpdateFileName)
		{
			IntelCodeNames Intel_Type = 0;
			pBaseFileName = string.Empty;
			pUpdateFileName = string.Empty;
			try
			{
				// Enum.Parse serves only as a check that Classification is a known code name. When
				// it throws, the names come from the base class. On success both names are
				// "<vendor>.<feature>.xml".
				pBaseFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
				Intel_Type = (IntelCodeNames)Enum.Parse(typeof(IntelCodeNames), this.Classification); 
                pUpdateFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
			}
			catch
			{
				base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
			}

			return ;
		}

		/// <summary>
		/// Retrieves xml File name of AMD CPU chipset.
		/// </summary>
		/// <param name="pBaseFileName">
		///     Base file name. If unsupported, the return value may be empty.
        /// </param>
		/// <param name="pUpdateFileName">
		///     Update file name. If unsupported, the return value may be empty.
        /// </param>
		protected void RetrieveAmdFileNames(out string pBaseFileName, out string pUpdateFileName)
		{
			AmdSocketTypes Amd_Type = 0;
			pBaseFileName = string.Empty;
			pUpdateFileName = string.Empty;
			try
			{
				// Enum.Parse serves only as a check that Classification is a known socket type.
				// When it throws, the names come from the base class.
				pBaseFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
                Amd_Type = (AmdSocketTypes)Enum.Parse(typeof(AmdSocketTypes), this.Classification); 
                pUpdateFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
			}
			catch
			{
				base.RetrieveFileNames(out pBaseFileName, out pUpdateFileName);
			}

			return ;
		}

        /// <summary>
        /// The method try to get specified Mutex. 
        /// </summary>
        /// <param name="ownMutex">
        /// The Mutex that the thread owns.
        /// </param>
        /// <returns>
        /// Returns false if not wait for own Mutex.
        /// </returns>
        protected bool WaitBusMutex(out Mutex ownMutex)
		{
			// The mutex is created as initially owned, and the wait uses -1, which means it never
			// times out.
			const bool CONFIG_INITIALLY_OWNED   = true;									// Wait until get ownership.
			const int CONFIG_WAIT_TIME          = -1;									// dwMilliseconds Time (-1:infinite).

			CSHBiosMutexParameters mutexParameter = new CSHBiosMutexParameters
																	{
																		InitiallyOwned  = CONFIG_INITIALLY_OWNED, 
																		Name            = this.MutexName,
																		TimeoutToWait   = CONFIG_WAIT_TIME
																	};

			return WaitBusMutex(mutexParameter, out ownMutex);
		}

        /// <summary>
        /// The method try to get specified Mutex by the given parameter.
        /// </summary>
        /// <param name="mutexParameter">
        /// Specified Mutex parameter.
        /// </param>
        /// <param name="ownMutex">
        /// Returns the Mutex object if the method successfully owned it.
        /// </param>
        /// <returns>
        /// Returns false if not wait for own Mutex.!
        /// </returns>
        protected bool WaitBusMutex(CSHBiosMutexParameters mutexParameter, out Mutex ownMutex)
		{
            return CSHBiosMutexHelper.MutexWaitOne(mutexParameter, out ownMutex);
		}

		/// <summary>Retrieves the checksum from data buffer.</summary>
		/// <param name="dataBuffer">The data buffer.</param>
		/// <param name="pVal">Retrieves the checksum value.</param>
		/// <returns>
		///     <list type="table">
		///     <item><description><b>true:</b>Retrieves successfully.</description></item>
		///     <item><description><b>false:</b>Failed.</description></item>
		///     </list>
		/// </returns>
		private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
		{
			bool bReturn        = false;
			byte checkSum       = 0x00;
			MemoryStream pMemoryStream      = null;
			BinaryReader pBinaryReader      = null;

            string strSignature = STR_EZSETUP_SIGNATURE;
            string strSignatureInBin = this.MutexName;


            pVal = 0x00;

            // Anything shorter than the 32-byte header is rejected before a reader is created.
            if (dataBuffer == null
            || dataBuffer.Length == 0x00000000
            || dataBuffer.Length < 32)
            {
                return bReturn;
            }

			pMemoryStream   = new MemoryStream(dataBuffer);
			pBinaryReader   = new BinaryReader(pMemoryStream);
			try
			{
                strSignatureInBin = new String(pBinaryReader.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');
                // An all-zero signature is accepted as success with a checksum of 0. Any other
                // signature that is not "$EZSETUP" fails.
                if (strSignatureInBin.Length == 0x00)
                {
                    bReturn       = true;	// Old Bios.
                    return bReturn;
                }
                else if (strSignatureInBin.CompareTo(strSignature) != 0x00000000)
                {
                    return bReturn;
                }

                pBinaryReader.ReadBytes(3);	// skip reserved and revision.
                checkSum    = pBinaryReader.ReadByte();
				bReturn     = true;
				pVal        = checkSum;
			}
			catch (EndOfStreamException)
			{
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				pBinaryReader.Close();
				pMemoryStream.Close();
			}

			return bReturn;
		}

		/// <summary>
		///     Retrieves EzSetup values from data buffer.
		/// </summary>
		/// <param name="ulDeviceIndex">
		///     The index of the device in the device index collection.
		/// </param>
		/// <param name="ulDeviceDescriptorCount">
		///     The amount of device descriptor values.
		/// </param>
		/// <param name="dataBuffer">
		///     The EzSetup data buffer.
		/// </param> 
		/// <param name="pEasySetupDeviceDescription">
		///     The EasySetupDeviceDescription data structure.
		/// </param> 
		private void RetrieveCurrentValueFromDataBuffer(ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, 
						ref byte[] dataBuffer, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
		{
			EasySetupDeviceDescription pSetupDeviceDescription  = pEasySetupDeviceDescription;
			MemoryStream    pMemoryStream                       = null;
			BinaryReader    pBinaryReader                       = null;
            string          strSignature                        = STR_EZSETUP_SIGNATURE;
            string          strSignatureInBin                   = String.Empty;
			
			// A zero descriptor count or an empty buffer leaves the description as the caller
			// passed it.
			if (dataBuffer == null || dataBuffer.Length == 0 || ulDeviceDescriptorCount == 0)
			{
				return ;
			}

            if (ulDeviceIndex >= ulDeviceDescriptorCount)
            {
                throw new ArgumentOutOfRangeException();
            }

			pMemoryStream       = new MemoryStream(dataBuffer);
			pBinaryReader       = new BinaryReader(pMemoryStream);

			try
			{
                // Without the "$EZSETUP" signature nothing is parsed.
                strSignatureInBin = new String(pBinaryReader.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');
                if (strSignatureInBin.CompareTo(strSignature) != 0x00000000)
                {
                    return ;
                }

                // Together with the 8 signature characters, this skips the rest of the 32-byte
                // header.
                pBinaryReader.ReadBytes(24);

                UInt64	val                     = 0;
                UInt16	uClassification         = 0x0000;
                UInt32	deviceSettingCount      = 0x00000000;
                int     valueLen                = 0x00000000;
				
				for (UInt64 deviceIndex = 0x00000000; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
				{
					if (deviceIndex !=  ulDeviceIndex)
					{
						int blockLength = 0x00;
						// Skipping reads the length at offset 24 of the block and then jumps that
						// many bytes from the block start. Example: a block at offset 32 with
						// length 72 puts the next block at 104.
						this.RetrieveSetupDeviceLength(ref pBinaryReader, true, out blockLength);
						pBinaryReader.ReadBytes(blockLength);
						continue;
					}

					pSetupDeviceDescription.StringTokenId       = pBinaryReader.ReadUInt64();
					val                                         = pBinaryReader.ReadUInt64();
					pSetupDeviceDescription.AttributeValue      = val;
					// The low byte is the application id, and bits 8 to 15 are the classification.
					// Example: 0x1003A05 gives id 0x05, classification 0x3A, and the modified flag
					// set.
					pSetupDeviceDescription.Attribute.cApplicationId        = (byte)(val & (0x00000000000000FF));
					uClassification                                         = (UInt16)(val & (0x000000000000FF00));
					pSetupDeviceDescription.Attribute.cClassification       = (byte)(uClassification >>= 0x00000008);
					// Each mask yields either 0 or the bit value, which is at least 0x10000. Each
					// comparison therefore acts as a test for a nonzero bit.
					pSetupDeviceDescription.Attribute.bModified             = (val & 0x0000000000010000) > 0x0000000000000010 ;
					pSetupDeviceDescription.Attribute.bUnitStringAttached   = (val & 0x0000000000100000) > 0x0000000000000014 ;
					pSetupDeviceDescription.Attribute.bSpecialStringAttached= (val & 0x0000000000200000) > 0x0000000000000015 ;
					pSetupDeviceDescription.Attribute.bAutoOption           = (val & 0x0000000000400000) > 0x0000000000000016 ;
					pSetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ= (val & 0x0000000000800000) > 0x0000000000000017 ;
					pSetupDeviceDescription.Attribute.bIndexBaseValue       = (val & 0x0000000001000000) > 0x0000000000000018 ;
					pSetupDeviceDescription.Attribute.bNormalOptionExistence= (val & 0x0000000002000000) > 0x0000000000000019 ;
					pSetupDeviceDescription.Attribute.bExternalReferenceBit = (val & 0x0000000004000000) > 0x000000000000001A ;
					pSetupDeviceDescription.DefaultValue                    = pBinaryReader.ReadUInt32();
					pSetupDeviceDescription.CurrentValue                    = pBinaryReader.ReadUInt32();
					pBinaryReader.ReadUInt32();			// Block length, not needed here.
					pBinaryReader.ReadBytes(8);	// Reserved filed.
					deviceSettingCount                                      = pBinaryReader.ReadUInt32();
					pSetupDeviceDescription.DeviceSettingCount              = deviceSettingCount;
					// Each range is four UInt32 values, so it takes 16 bytes. A count of 3
					// consumes 48 bytes.
					for ( UInt32 valueRangeIndex = 0x00000000; valueRangeIndex < deviceSettingCount;
							valueRangeIndex++)
					{
						EasyValueRange EasyValueRange = new EasyValueRange();
						EasyValueRange.Precision              = pBinaryReader.ReadUInt32();
						EasyValueRange.BaseValue              = pBinaryReader.ReadUInt32();
						EasyValueRange.Increment              = pBinaryReader.ReadUInt32();
						EasyValueRange.MaximumValue           = pBinaryReader.ReadUInt32();
						pSetupDeviceDescription.ValueRanges.Add(EasyValueRange);
					}

                    pSetupDeviceDescription.UnitString = String.Empty;
                    pSetupDeviceDescription.SpecialString = String.Empty;
					// Unit text takes priority. When both flags are set, only the unit string is
					// read.
					if (pSetupDeviceDescription.Attribute.bUnitStringAttached)
					{
                        valueLen = pBinaryReader.ReadInt32();
                        // A nonpositive string length ends parsing with the text fields left
                        // empty.
                        if (valueLen <= 0)
                        {
                            break ;
                        }

                        byte[] pUnitStringUninodeBuffer = new Byte[valueLen];
                        String pUnitString = String.Empty;
                        pUnitStringUninodeBuffer = pBinaryReader.ReadBytes(valueLen);
                        RetrieveUnitString(ref pUnitStringUninodeBuffer, ref pUnitString);
						pSetupDeviceDescription.UnitString                  = pUnitString;
					}
					else if (pSetupDeviceDescription.Attribute.bSpecialStringAttached)
					{
                        valueLen = pBinaryReader.ReadInt32();
                        if (valueLen <= 0)
                        {
                            break;
                        }

                        byte[] pSpecialString = new Byte[valueLen];
                        String pSpecialStringFinal = String.Empty;
                        pSpecialString = pBinaryReader.ReadBytes(valueLen);
                        RetrieveSpecialString(ref pSpecialString, ref pSpecialStringFinal);
						pSetupDeviceDescription.SpecialString               = pSpecialStringFinal;
					}
					// Parsing stops after the requested block. Later blocks are never read.
					break;
				}
			}
			catch (EndOfStreamException)
			{
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				pBinaryReader.Close();
				pMemoryStream.Close();
			}
		}

		/// <summary>
		/// Retrieves EzSetup values from data buffer.
		/// </summary>
		/// <param name="ulDeviceDescriptorCount">
		///     The amount of device descriptor values.
		/// </param>
		/// <param name="dataBuffer">
		///     The EzSetup data buffer.
		/// </param> 
		/// <param name="pEasySetupDeviceDescriptions">
		///     The array of EasySetupDeviceDescription data structure.
		/// </param> 
		private void RetrieveCurrentValueFromDataBuffer(
			ulong           ulDeviceDescriptorCount, 
			ref byte[]       dataBuffer, 
			ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
		{
			MemoryStream    pMemoryStream   = null;
			BinaryReader    pBinaryReader   = null;
            string          strSignature    = STR_EZSETUP_SIGNATURE;
            string          strSignatureInBin = String.Empty;
			
			if (pEasySetupDeviceDescriptions == null)
			{
				return ;
			}

			if (pEasySetupDeviceDescriptions.Count > 0x00000000)
			{
				pEasySetupDeviceDescriptions.Clear();
			}

			// A zero descriptor count returns an empty list.
			if (dataBuffer.Length == 0x00000000 || ulDeviceDescriptorCount == 0x0000000000000000)
			{
				return ;
			}


			pMemoryStream       = new MemoryStream(dataBuffer);
			pBinaryReader       = new BinaryReader(pMemoryStream);
            
			try
			{
                strSignatureInBin = new String(pBinaryReader.ReadChars(MAX_LEN_EZSETUP_SIGNATURE)).TrimEnd('\0');
                if (strSignatureInBin.CompareTo(strSignature) != 0x00000000)
                {
                    return ;
                }
                pBinaryReader.ReadBytes(24);

				UInt64	val                     = 0x0000000000000000;
                UInt16	uClassification         = 0x0000;
                UInt32	valueLen                = 0x00000000;
                UInt32	deviceSettingCount      = 0x00000000;
				int     dataLen                 = 0x00000000;
				long    setupDeviceLengthOffset = 0x00000000;
				// The decrement cancels the increment. The real advance happens in the condition
				// near the end of the loop body, which also decides whether to reposition.
				for (UInt64 deviceIndex = 0x00000000; deviceIndex < ulDeviceDescriptorCount; deviceIndex--, deviceIndex++)
				{
					EasySetupDeviceDescription pSetupDeviceDescription = new EasySetupDeviceDescription();

					// We need to retrieve block length for skip to next device field.
					setupDeviceLengthOffset = pBinaryReader.BaseStream.Position;
					pSetupDeviceDescription.StringTokenId       = pBinaryReader.ReadUInt64();
					val                                         = pBinaryReader.ReadUInt64();
					pSetupDeviceDescription.AttributeValue      = val;
                    pSetupDeviceDescription.Attribute.cApplicationId        = (byte)(val & (0x00000000000000FF));
					uClassification                                         = (UInt16)(val & (0x000000000000FF00));
					pSetupDeviceDescription.Attribute.cClassification       = (byte)(uClassification >>= 0x00000008);
					pSetupDeviceDescription.Attribute.bModified             = (val & 0x0000000000010000) > 0x0000000000000010 ;
					pSetupDeviceDescription.Attribute.bUnitStringAttached   = (val & 0x0000000000100000) > 0x0000000000000014 ;
					pSetupDeviceDescription.Attribute.bSpecialStringAttached= (val & 0x0000000000200000) > 0x0000000000000015 ;
					pSetupDeviceDescription.Attribute.bAutoOption           = (val & 0x0000000000400000) > 0x0000000000000016 ;
					pSetupDeviceDescription.Attribute.bSpecialIndexBase33MHZ= (val & 0x0000000000800000) > 0x0000000000000017 ;
					pSetupDeviceDescription.Attribute.bIndexBaseValue       = (val & 0x0000000001000000) > 0x0000000000000018 ;
					pSetupDeviceDescription.Attribute.bNormalOptionExistence= (val & 0x0000000002000000) > 0x0000000000000019 ;
					pSetupDeviceDescription.Attribute.bExternalReferenceBit = (val & 0x0000000004000000) > 0x000000000000001A ;
					pSetupDeviceDescription.DefaultValue                    = pBinaryReader.ReadUInt32();
					pSetupDeviceDescription.CurrentValue                    = pBinaryReader.ReadUInt32();
					valueLen    = pBinaryReader.ReadUInt32();				// Valued length.
					pBinaryReader.ReadBytes(8);	    // Reserved filed.
					deviceSettingCount                                      = pBinaryReader.ReadUInt32();
					pSetupDeviceDescription.DeviceSettingCount              = deviceSettingCount;
					for ( UInt32 valueRangeIndex = 0x00000000; valueRangeIndex < deviceSettingCount;
							valueRangeIndex++)
					{
						EasyValueRange EasyValueRange = new EasyValueRange();
						EasyValueRange.Precision              = pBinaryReader.ReadUInt32();
						EasyValueRange.BaseValue              = pBinaryReader.ReadUInt32();
						EasyValueRange.Increment              = pBinaryReader.ReadUInt32();
						EasyValueRange.MaximumValue           = pBinaryReader.ReadUInt32();
						pSetupDeviceDescription.ValueRanges.Add(EasyValueRange);
					}

					pSetupDeviceDescription.UnitString = String.Empty;
				    pSetupDeviceDescription.SpecialString = String.Empty;
					if (pSetupDeviceDescription.Attribute.bUnitStringAttached)
					{
                        dataLen = pBinaryReader.ReadInt32();
                        // The length is taken to include its own 4-byte field, so 4 bytes fewer
                        // are read. Example: a length of 20 reads 16 bytes of text.
                        if (dataLen > 0x00000000)
                        {
                            dataLen -= 4; // Bios Ezsetup bug !!
                            byte[] pUnitStringUninodeBuffer = new Byte[dataLen];
                            String pUnitString = String.Empty;
                            pUnitStringUninodeBuffer = pBinaryReader.ReadBytes(dataLen);
                            RetrieveUnitString(ref pUnitStringUninodeBuffer, ref pUnitString);
                            pSetupDeviceDescription.UnitString = pUnitString;
                        }
					}
					else if (pSetupDeviceDescription.Attribute.bSpecialStringAttached)
	            	{
                        dataLen = pBinaryReader.ReadInt32();
                        if (dataLen > 0x00000000)
                        {
                            dataLen -= 4; // Bios Ezsetup bug !!
                            byte[] pSpecialString = new Byte[dataLen];
                            String pSpecialStringFinal = String.Empty;
                            pSpecialString = pBinaryReader.ReadBytes(dataLen);
                            RetrieveSpecialString(ref pSpecialString, ref pSpecialStringFinal);
                            pSetupDeviceDescription.SpecialString = pSpecialStringFinal;
                        }
					}
				
					pEasySetupDeviceDescriptions.Add(pSetupDeviceDescription);

					// Repositioning is skipped after the last block, so a length that reaches past
					// the buffer is never applied there.
					if ((deviceIndex = deviceIndex + 1) < ulDeviceDescriptorCount)
					{
						pBinaryReader.BaseStream.Position = setupDeviceLengthOffset;
						pBinaryReader.BaseStream.Position += valueLen;
					}
				}
			}
			catch (EndOfStreamException)
			{
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				pBinaryReader.Close();
				pMemoryStream.Close();
			}
		}

		/// <summary>
		///     Retrieve length from EasySetup data block. To get the value from current offset.
		/// </summary>
		/// <param name="pBinaryReader">
		///     Binary reader to read data.
		/// </param>
		/// <param name="bSkipToSetupDeviceLength">
		///     Skip 24 bytes to get the block length.
		/// </param>
		/// <param name="blockLength">
		///     Block length value.
		/// </param>
		private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, bool bSkipToSetupDeviceLength, out int blockLength)
		{
			long temporaryCurrentOffset = 0x00000000;
			blockLength = 0x00000000;
			temporaryCurrentOffset = pBinaryReader.BaseStream.Position;
			try 
			{
				if (bSkipToSetupDeviceLength)
				{
					pBinaryReader.ReadBytes(24);
				}

				blockLength = pBinaryReader.ReadInt32();
			}
			catch (EndOfStreamException)
			{
			}
			catch (IOException)
			{
				throw;
			}
			finally
			{
				pBinaryReader.BaseStream.Position = temporaryCurrentOffset;
				if (!bSkipToSetupDeviceLength)
				{
					// 0x18 is 24, the offset of the length field within a block.
					pBinaryReader.BaseStream.Position -= 0x00000018;
				}
			}
		}

        /// <summary>
        /// Retrieve unit string from byte data stream.
        /// </summary>
        /// <param name="stringBuffer">Unit string buffer.</param>
        /// <param name="pVal">Unit string value.</param>
        private bool RetrieveUnitString(ref byte[] stringBuffer, ref String pVal)
        {
            // This returns false in every case, and the caller ignores the result.
            bool bRet = false;

            pVal = System.Text.Encoding.Unicode.GetString(stringBuffer).TrimEnd('\0');

            return bRet;
        }

        /// <summary>
        /// Retrieve special string value with binary read(ASCII).
        /// </summary>
        /// <param name="stringBuffer">Special string buffer.</param>
        /// <param name="pVal">Special string value.</param>
        private bool RetrieveSpecialString(ref byte[] stringBuffer, ref String pVal)
        {
            bool bRet = false;
            int nTemp = 0x00;
            String sTemp = String.Empty;
            String strTemp = String.Empty;      //special string
            String strAll = String.Empty;       //all special string
            char cTem;
            bool bBreak = false;
            pVal = String.Empty;

            MemoryStream pMemoryStream = new MemoryStream(stringBuffer);
            BinaryReader pBinaryReader = new BinaryReader(pMemoryStream);
            try
            {
                // There is no count field. The loop ends only when the reader runs out of data,
                // and that end of stream counts as success.
                while (true)
                {
                    nTemp = pBinaryReader.ReadInt32();
                    while (true) ///It will read some special string.
                    {
                        cTem = pBinaryReader.ReadChar();
                        if (cTem > '\x00')
                        {
                            strTemp += cTem.ToString();
                            bBreak = false;
                        }
                        else
                        {
                            // A single NUL is taken as part of a wide character. Only the second
                            // NUL in a row ends the text.
                            if (bBreak)
                            {
                                pBinaryReader.ReadByte();
                                break;      //break a special string
                            }
                            else
                                bBreak = true; ///For check next word is <see cref="cTem"/>
                        }
                    }

                    sTemp = strTemp;
                    strTemp = nTemp.ToString() + "=" + sTemp + ",";
                    strAll += strTemp;
                    pBinaryReader.ReadBytes(2);
                    strTemp = String.Empty;
                    sTemp = String.Empty;
                    strTemp = String.Empty;
                    bBreak = false;
                }
            }
            catch (EndOfStreamException)
            {
                bRet = true;
            }
            catch (IOException)
            {
                throw;
            }
            finally
            {
                pBinaryReader.Close();
                pMemoryStream.Close();
                // On any other exit, pVal stays empty.
                if (bRet)
                {
                    pVal = strAll;
                }
            }
            return bRet;
        }

		/// <summary>
		/// Updates the device value in physical memory.
		/// </summary>
		/// <param name="physicalMemoryAddress">
		///     The physical memory start address.
		/// </param>
		/// <param name="ulDeviceIndex">
		///     The index of the device in the device index collection.
		/// </param>
		/// <param name="ulDeviceDescriptorCount">
		///     The amount of device descriptor values.
		/// </param>
		/// <param name="newVal">
		///     The update value.
		/// </param>
		/// <returns>
		///     <list type="table">
		///     <item><description><b>true:</b>Retrieve successfully.</description></item>
		///     <item><description><b>false:</b>Failed.</description></item>
		///     </list>
		/// </returns>
		private unsafe bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceIndex, ulong ulDeviceDescriptorCount, ulong newVal)
		{
			Boolean	bRet = false;
			Int64	attribute = 0x0;
			Int32	currentValue	 = 0x0;
			Int64	attributeOffset	= 0x0;
			Int64	currentValueOffset	= 0x0;
			IntPtr	pMappedMemory	= IntPtr.Zero;
			UInt32	uLen			= 0x0;

			// The whole region is mapped read/write, and edits go straight into firmware memory.
			uLen = Convert.ToUInt32(this.m_headerParser.Length);
			pMappedMemory	= NativeYccMethodWrapper.MapMem(physicalMemoryAddress, uLen);
			if (pMappedMemory == IntPtr.Zero)
			{
				return bRet;
			}

			Byte*	pcDataBuffer		= (byte*)pMappedMemory.ToPointer();
			UnmanagedMemoryStream	pUnmanagedMemoryStream	= new UnmanagedMemoryStream(pcDataBuffer, this.m_headerParser.Length, 
															this.m_headerParser.Length, FileAccess.ReadWrite);
			BinaryReader			pBinaryReader			= new BinaryReader(pUnmanagedMemoryStream);

			try
			{
				// Only the low 32 bits of the new value are stored. The current value field is 4
				// bytes.
				currentValue	= (Int32)newVal;
				// Skip the header
				pBinaryReader.ReadBytes(32);
				for (UInt64 deviceIndex = 0x00000000; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
				{
					if (deviceIndex != ulDeviceIndex)
					{
						int blockLength = 0x00;
						this.RetrieveSetupDeviceLength(ref pBinaryReader, true, out blockLength);
						pBinaryReader.ReadBytes(blockLength);
						continue;
					}
					
					pBinaryReader.ReadInt64();					// Skip StringTokenID.
					attributeOffset	= pBinaryReader.BaseStream.Position;
					// Setting bit 16 (0x10000, the modified flag) marks the setting as changed.
					// Example: an attribute of 0x3A05 becomes 0x13A05.
					attribute			= pBinaryReader.ReadInt64() | 0x10000;
					pBinaryReader.ReadInt32();					// Skip default value.
					currentValueOffset	= pBinaryReader.BaseStream.Position;
					// When the value already matches, nothing is written and the attribute's
					// modified bit stays as it was.
					if (pBinaryReader.ReadInt32() == currentValue)		// Has same value, so we don't need to update it.
					{
						bRet = true;			 
						break;
					}
					
					Byte[]	attributeBytes	= BitConverter.GetBytes(attribute);
					Byte[]	currentValueBytes	= BitConverter.GetBytes(currentValue);
					pBinaryReader.BaseStream.Position	= attributeOffset;
					// Both fields are written in place at their saved offsets, 8 bytes for the
					// attribute and 4 for the value, in little-endian order as BitConverter
					// produces on this platform.
					pBinaryReader.BaseStream.Write(attributeBytes, 0x00000000, 0x00000008);
					pBinaryReader.BaseStream.Position	= currentValueOffset;
					pBinaryReader.BaseStream.Write(currentValueBytes, 0x00000000, 0x00000004);
					bRet    = true;
					break;
				}
			}
			catch
			{	// I don't know why the system always throw an exception after updating AMD(EZ_SETUP).
				bRet = false;                             
			}
			finally
			{
				pBinaryReader.Close();
				pUnmanagedMemoryStream.Close();

				// The region is always unmapped, whether the write succeeded or not.
				if (pMappedMemory != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(pMappedMemory, uLen);
				}
			}

			return bRet;
		}

		/// <summary>
		/// Multi-device write. It uses the same block walk and modified-bit marking as the
		/// single-device version and keeps one cursor into the list.
		/// </summary>
		private unsafe bool UpdateCurrentValueInPhysicalMemory(uint physicalMemoryAddress, ulong ulDeviceDescriptorCount, List<EasyCurrentValue> oEasyCurrentValues)
		{
			Boolean	bRet = false;				// Retutn value
			Int64	attribute = 0x0;					// Store value in attribute field
			Int32	currentValue	 = 0x0;					// Store value for update
			Int64	attributeOffset	= 0x0;
			Int64	currentValueOffset	= 0x0;
			IntPtr	pMappedMemory	= IntPtr.Zero;// Physical memory map
			UInt32	uLen			= 0x0;		// Length of mapped memory
			int		updateArray		= 0x0;
            EasyCurrentValue	oEasyCurrentValue = null;
            int					blockLength = 0x00;
			UnmanagedMemoryStream	pUnmanagedMemoryStream  = null;
			BinaryReader			pBinaryReader			= null;

            if (oEasyCurrentValues.Count == 0)
            {
                return bRet;
            }

			try
			{
				uLen = Convert.ToUInt32(this.m_headerParser.Length);
				pMappedMemory	= NativeYccMethodWrapper.MapMem(physicalMemoryAddress, uLen);
				if (pMappedMemory == IntPtr.Zero)
				{
					return bRet;
				}
		
				Byte*	pcDataBuffer		= (byte*)pMappedMemory.ToPointer();

				pUnmanagedMemoryStream	= new UnmanagedMemoryStream(pcDataBuffer, this.m_headerParser.Length, 
												this.m_headerParser.Length, FileAccess.ReadWrite);
				pBinaryReader           = new BinaryReader(pUnmanagedMemoryStream);

				pBinaryReader.ReadBytes(32);
				for (UInt64 deviceIndex = 0x00000000; deviceIndex < ulDeviceDescriptorCount; deviceIndex++)
				{
					// The walk stops as soon as every list entry has been consumed.
					if (updateArray >= oEasyCurrentValues.Count)
					{
						break;
					}

                    oEasyCurrentValue = oEasyCurrentValues[updateArray];
					// An out-of-range entry throws here. The catch below turns that into false,
					// but blocks before it may already have been written.
					if (oEasyCurrentValue.DeviceIndex >= ulDeviceDescriptorCount)
					{
						throw new System.IndexOutOfRangeException();
					}
					
					if (deviceIndex != oEasyCurrentValue.DeviceIndex)
					{
                        blockLength = 0x00;
						this.RetrieveSetupDeviceLength(ref pBinaryReader, true, out blockLength);
						pBinaryReader.ReadBytes(blockLength);
						continue;
					}
					
					currentValue			                    = (Int32)oEasyCurrentValue.CurrentValue;
					pBinaryReader.ReadInt64();					// Skip StringTokenID.
					attributeOffset	                = pBinaryReader.BaseStream.Position;
					attribute			                = pBinaryReader.ReadInt64() | 0x10000;
					pBinaryReader.ReadInt32();					// Skip default value.
					currentValueOffset	                = pBinaryReader.BaseStream.Position;
					// When the value matches, the reader rewinds to the block start and jumps by
					// the block length to the next block, and the list cursor advances.
					if (pBinaryReader.ReadInt32() == currentValue)		// Has same value, so we don't need to update it.
					{
                        blockLength = 0x00;
						// After these reads the reader stands 24 bytes into the block, which is
						// the position the false flag expects.
						this.RetrieveSetupDeviceLength(ref pBinaryReader, false, out blockLength);
						pBinaryReader.ReadBytes(blockLength);
                        updateArray++;		
						continue;
					}
					
					Byte[]	attributeBytes	= BitConverter.GetBytes(attribute);
					Byte[]	currentValueBytes	= BitConverter.GetBytes(currentValue);
					pBinaryReader.BaseStream.Position	= attributeOffset;
					pBinaryReader.BaseStream.Write(attributeBytes, 0x00000000, 0x00000008);
					pBinaryReader.BaseStream.Position	= currentValueOffset;
					pBinaryReader.BaseStream.Write(currentValueBytes, 0x00000000, 0x00000004);
                    blockLength = 0x00;
					// After the writes the position is back just past the current value, 24 bytes
					// in, so the same rewind and skip applies.
					this.RetrieveSetupDeviceLength(ref pBinaryReader, false, out blockLength);
					pBinaryReader.ReadBytes(blockLength);
					updateArray++;
					
				}

				// True is also returned when entries were left unmatched because the list was not
				// in ascending order.
				bRet = true;
			}
			catch
			{
				// I don't know why the system always throw an exception after updating AMD(EZ_SETUP).
				bRet = false;
			}
			finally
			{
				if (pBinaryReader != null)
				{
					pBinaryReader.Close();
				}

				if (pUnmanagedMemoryStream != null)
				{
					pUnmanagedMemoryStream.Close();
				}

				if (pMappedMemory != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(pMappedMemory, uLen);
				}
			}

			return bRet;
		}
	}
}
