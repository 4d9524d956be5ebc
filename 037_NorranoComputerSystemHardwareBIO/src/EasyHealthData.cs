/*
 * Reads the health table from physical memory and turns it into device descriptions and titles.
 * The table is a 32-byte header followed by one 32-byte descriptor per device. Each descriptor
 * holds an 8-byte word with a 48-bit name, a 16-bit id and a top byte, then a 4-byte attribute and
 * five 4-byte values. Each read maps the table and marks every descriptor whose top byte is zero.
 * It then calls UpdateAttribute, copies the region into the shared m_dataBuffer and parses that
 * copy. Titles come from a per-language string file chosen at construction and reloaded when the
 * language code changes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Linq;

using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Works on state held by the base class: m_headerParser, m_dataBuffer,
    /// m_bufferPhysicalAddress, Language and m_deviceStrings. InitObjects fills all of them.
    /// </summary>
    internal class EasyHealthData : EasyDataBase
    {
        // -------------------------------------
        // Please make sure the cmd index is the same as SpecVersion13_EZA.mac was defined.
        private const UInt32 CMD_INDEX_EZHEALTH = 99;
        // -------------------------------------
        private const string STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        /// <summary>
        /// The signature is read as 8 chars, and trailing NULs are trimmed before it is compared
        /// with STR_EZHEALTH_SIGNATURE.
        /// </summary>
        private const int MAX_LEN_EZHEALTH_SIGNATURE = 8;

        // -------------------------------------
        const string STR_LANGUAGE_FILE_NAME = "EasyHealth";

        // -------------------------------------
        public EasyHealthData() : this(true)
        {

        }
        /// <summary>
        /// All setup happens in InitObjects. The parameterless constructor passes true, while the
        /// health wrapper's parameterless constructor passes false.
        /// </summary>
        public EasyHealthData(bool bEnableMultiLanguage)
        {
            InitObjects(bEnableMultiLanguage);
        }

        /// <summary>
        /// The description is zeroed first, so every early return hands back zeros. That covers an
        /// unsupported table, an index past the count, a failed map, a failed marking step and a
        /// signature mismatch. For index 2 of 5, the parser skips two 32-byte descriptors and reads
        /// the third.
        /// </summary>
        public virtual void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            IntPtr ptrSrcMapMem = IntPtr.Zero;
            UInt32 destDataLen = 0;

            // ---------------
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
            // ---------------

            if (m_headerParser.Supported == false) return;
            // The index is zero-based, so an index equal to the count is already out of range.
            if (ulDeviceIndex >= m_headerParser.DeviceDescriptorCount) return;

            try
            {
                // The whole table is mapped, not just one descriptor, because the marking step
                // touches every descriptor and the parser walks forward from the header.
                UInt64 srcDataAddr = m_bufferPhysicalAddress;
                destDataLen = Convert.ToUInt32(m_headerParser.Length);
                ptrSrcMapMem = NativeYccMethodWrapper.MapMem((UInt32)srcDataAddr, destDataLen);

                if (ptrSrcMapMem == IntPtr.Zero) return;

                // The bits are written into the mapped memory before UpdateAttribute runs, and a
                // false result stops the read before that call.
                if (EnableRefreshBitInPhysicalMemory(ptrSrcMapMem, m_headerParser.DeviceDescriptorCount) == false)
                {
                    return;
                }

                // The copy comes after this call, so the parsed bytes are the mapped region's
                // contents as they stand once it returns.
                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);
                // Copies header Length bytes into m_dataBuffer, which InitObjects sized to that
                // same Length. The two must stay equal.
                System.Runtime.InteropServices.Marshal.Copy(ptrSrcMapMem, m_dataBuffer, 0, m_headerParser.Length);
                RetrieveCurrentValueFromDataBuffer(ulDeviceIndex, m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescription);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmaps with the same length that was used to map. Because this is in finally, it
                // runs on early returns and on exceptions too.
                if (ptrSrcMapMem != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(ptrSrcMapMem, destDataLen);
            }
        }

        /// <summary>
        /// Same map, mark, update, copy and parse sequence as the single-device overload. The list
        /// is emptied first, so every early return yields an empty list.
        /// </summary>
        public virtual void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            IntPtr ptrSrcMapMem = IntPtr.Zero;
            UInt32 destDataLen = 0;

            // ---------------
            if (pEasyHealthDeviceDescriptions.Count > 0)
                pEasyHealthDeviceDescriptions.Clear();
            // ---------------

            if (m_headerParser.Supported == false) return;
            if (m_headerParser.DeviceDescriptorCount == 0) return;

            try
            {
                UInt32 srcDataAddr = (UInt32)m_bufferPhysicalAddress;
                destDataLen = Convert.ToUInt32(m_headerParser.Length);
                ptrSrcMapMem = NativeYccMethodWrapper.MapMem(srcDataAddr, destDataLen);

                if (ptrSrcMapMem == IntPtr.Zero) return;

                if (EnableRefreshBitInPhysicalMemory(ptrSrcMapMem, m_headerParser.DeviceDescriptorCount) == false)
                {
                    return;
                }

                UpdateAttribute(CMD_INDEX_EZHEALTH, m_headerParser.SwSmiPort);
                // Both overloads overwrite the same m_dataBuffer, so the parsed values always come
                // from the latest copy.
                System.Runtime.InteropServices.Marshal.Copy(ptrSrcMapMem, m_dataBuffer, 0, m_headerParser.Length);
                RetrieveCurrentValueFromDataBuffer(m_headerParser.DeviceDescriptorCount, ref m_dataBuffer, ref pEasyHealthDeviceDescriptions);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (ptrSrcMapMem != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(ptrSrcMapMem, destDataLen);
            }
        }

        /// <summary>
        /// Returns empty when no strings are loaded, for example when the language file was missing
        /// at construction. The language code is fetched on every call. If multi-language is on and
        /// the code differs from the current one, ReInitStringTablePath switches the path and
        /// clears the strings, then the file is reloaded. If the switch fails,
        /// IsLanguagePackSupported becomes false and the strings loaded earlier stay in use.
        /// </summary>
        public virtual void GetTitle(UInt16 applicationID, out string pVal)
        {
            Int32 nApplicationId = applicationID;
            string languageCode = string.Empty;

            pVal = string.Empty;

            if (m_deviceStrings.Count == 0) return;

            try
            {
                RetrieveLanguageCodeFromRegistry(out languageCode);
                if (Language.IsEnabled == true && languageCode != Language.AabbreviationCode)
                {
                    Language.IsLanguagePackSupported = ReInitStringTablePath(languageCode);
                    if (Language.IsLanguagePackSupported == true)
                        RetrieveDeviceStringCollectionFromXmlFile(Language.FilePath, ref m_deviceStrings);
                }

                // The first entry whose Index equals the id wins, and any later duplicates are
                // ignored.
                foreach (DeviceString devStr in m_deviceStrings)
                {
                    if (nApplicationId == devStr.Index)
                    {
                        pVal = devStr.Name;
                        break;
                    }
                }

                // With no match, the id is returned in decimal, so 17 gives "17". A matching entry
                // with an empty Name also ends up here, since only the length is checked.
                if (pVal.Length == 0)
                    pVal = applicationID.ToString();
            }
            catch
            {
                // Any failure during lookup or reload yields an empty title and not an exception.
                pVal = string.Empty;
            }
        }

        /// <summary>
        /// Works on the mapped table in place through a byte pointer. For each descriptor it checks
        /// the byte at offset 7, the top byte of the 8-byte word that the parser later reads
        /// little-endian. When that byte is zero, it sets bit 0 of byte 10, which is bit 16 of
        /// AttributeValue. It returns false only when an exception is caught. The caller must make
        /// sure that 32 + 32 × count fits inside the mapped length.
        /// </summary>
        protected unsafe bool EnableRefreshBitInPhysicalMemory(IntPtr sourceMapMem, UInt64 ulDeviceDescriptorCount)
        {
            bool bSuccessed = false;
            byte* pSrcChar = null;

            try
            {
                pSrcChar = (byte*)sourceMapMem.ToPointer();

                // 8 + 8 + 4 + 4 + 4 + 4 = 32 bytes, the same header size that the parsers skip
                // with 8 + 24.
                pSrcChar += 8 + 8 + 4 + 4 + 4 + 4;
                for (UInt64 n = 0; n < ulDeviceDescriptorCount; n++)
                {
                    // Offset 6, then offset 7 on the next line, where the top byte of the
                    // descriptor's first word sits.
                    pSrcChar += 6;
                    pSrcChar++; // Versions

                    if (*pSrcChar == 0)
                    {
                        // Back to offset 6, then +4 lands on offset 10, the third byte of the
                        // attribute field.
                        pSrcChar--;
                        pSrcChar += 2 + 2;

                        *pSrcChar = (byte)(*pSrcChar | 1);


                        // 10 + 2 + 20 = 32, the start of the next descriptor.
                        pSrcChar += 2 + 20;
                    }
                    else
                    {
                        pSrcChar--;
                        // 6 + 26 = 32, so both branches move exactly one 32-byte descriptor.
                        pSrcChar += 20 + 4 + 2;
                    }
                }

                bSuccessed = true;
            }
            catch
            {
                bSuccessed = false;
            }

            return bSuccessed;
        }

        /// <summary>
        /// The registry code is read only when multi-language is on. When it is off, or the code is
        /// blank, STR_LANGUAGE_DEFAULT is used. Unlike ReInitStringTablePath, there is no retry
        /// with the default code. On failure, Language keeps its previous values and false is
        /// returned, which InitObjects stores as IsLanguagePackSupported.
        /// </summary>
        protected bool InitStringTablePath()
        {
            bool bSucceessed = false;

            string currentLanguageCode = string.Empty;
            string destinationBaseFilePath = string.Empty;

            if (Language.IsEnabled) RetrieveLanguageCodeFromRegistry(out currentLanguageCode);
            if (string.IsNullOrEmpty(currentLanguageCode) || string.IsNullOrWhiteSpace(currentLanguageCode))
                currentLanguageCode = STR_LANGUAGE_DEFAULT;

            bSucceessed = RetrieveFilePath(currentLanguageCode, out destinationBaseFilePath);
            if (bSucceessed == false) return bSucceessed;

            Language.AabbreviationCode = currentLanguageCode;
            Language.FilePath = destinationBaseFilePath;

            return bSucceessed;
        }

        /// <summary>
        /// An empty code is replaced by the registry code. A code equal to the current one returns
        /// true without touching the strings. Otherwise the code is tried, then
        /// STR_LANGUAGE_DEFAULT. If both fail, false is returned and Language and the strings stay
        /// as they were. On success the strings are cleared so that the caller reloads them from
        /// the new path. Exceptions are caught, and the current value of bSucceessed is returned.
        /// </summary>
        protected bool ReInitStringTablePath(string languageCode)
        {
            bool bSucceessed = false;
            string previousLanguageCode = string.Empty;
            string destinationBaseFilePath = string.Empty;

            try
            {
                previousLanguageCode = languageCode;
                if (previousLanguageCode.Length == 0) RetrieveLanguageCodeFromRegistry(out previousLanguageCode);
                if (previousLanguageCode == Language.AabbreviationCode)
                {
                    bSucceessed = true;
                    return bSucceessed;
                }

                bSucceessed = RetrieveFilePath(previousLanguageCode, out destinationBaseFilePath);
                if (bSucceessed == false)
                {
                    previousLanguageCode = STR_LANGUAGE_DEFAULT;
                    bSucceessed = RetrieveFilePath(previousLanguageCode, out destinationBaseFilePath);
                }
                if (bSucceessed == false) return bSucceessed;

                Language.AabbreviationCode = previousLanguageCode;
                Language.FilePath = destinationBaseFilePath;

                m_deviceStrings.Clear();

                bSucceessed = true;
            }
#pragma warning disable 168
            catch (Exception ex)
#pragma warning restore 168
            {

            }

            return bSucceessed;
        }

        /// <summary>
        /// Builds the path as working directory / STR_LANGUAGE_FOLDER_NAME / language code / file
        /// name, with the file name taken from RetrieveFileNames. It succeeds only when that file
        /// exists. Otherwise it returns false with an empty output, as it does for a null, empty or
        /// whitespace code.
        /// </summary>
        protected bool RetrieveFilePath(string sourceLanguageCode, out string destinationBaseFilePath)
        {
            bool bSucceessed = false;

            string currentLanguageCode = string.Empty;
            string fileName = string.Empty;
            string fileExtensionName = string.Empty;
            string filePath = string.Empty;
            string destinationFilePath = string.Empty;

            destinationBaseFilePath = string.Empty;

            if (string.IsNullOrEmpty(sourceLanguageCode) || string.IsNullOrWhiteSpace(sourceLanguageCode)) return bSucceessed;

            currentLanguageCode = sourceLanguageCode;
            string stringTableDirectoryPath = System.IO.Path.Combine(Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true), STR_LANGUAGE_FOLDER_NAME, currentLanguageCode);

            RetrieveFileNames(out fileName, out fileExtensionName);
            destinationFilePath = System.IO.Path.Combine(stringTableDirectoryPath, fileName);

            if (File.Exists(destinationFilePath) == false) return bSucceessed;

            destinationBaseFilePath = destinationFilePath;
            bSucceessed = true;

            return bSucceessed;
        }

        /// <summary>
        /// Builds a new header of its own, separate from the wrapper's. If the table is
        /// unsupported, it returns before allocating m_dataBuffer or setting up language. That is
        /// safe only because both reads check Supported before touching the buffer.
        /// </summary>
        private void InitObjects(bool bEnableMultiLanguage)
        {
            m_headerParser = new EasyHealthHeader();

            EasyFeatureName = EasyFunctionFeatures.EasyHealth;

            if (m_headerParser.Supported == false) return;

            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            // The address is cached so that every read maps the same region.
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;

            Language.IsEnabled = bEnableMultiLanguage;
            // Language pack support depends on the language file existing, and strings are loaded
            // only then. Otherwise GetTitle returns empty.
            Language.IsLanguagePackSupported = InitStringTablePath();
            if (Language.IsLanguagePackSupported == true)
                RetrieveDeviceStringCollectionFromXmlFile(Language.FilePath, ref m_deviceStrings);
        }

        /// <summary>
        /// Needs at least 32 bytes. A signature that trims to nothing counts as success with a
        /// checksum of 0, and any other mismatch returns false. End of stream also returns false.
        /// Other IO errors are printed and rethrown.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bSucceessed = false;
            byte checksum = 0;

            pVal = 0;

            if (dataBuffer.Length == 0) return bSucceessed;
            if (dataBuffer.Length < 32) return bSucceessed;

            MemoryStream mStream = new MemoryStream(dataBuffer);
            BinaryReader mBReader = new BinaryReader(mStream);

            try
            {
                // SIGNATURE(8)
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string headerSignature = String.Empty;

                headerSignature = new string(mBReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (headerSignature.Length == 0)
                {
                    bSucceessed = true;
                    return bSucceessed;
                }
                if (headerSignature.CompareTo(strEasyHealthSignature) != 0) return bSucceessed;

                // 8 - 5 = 3 bytes are skipped, so the checksum byte read next sits at offset 11.
                mBReader.ReadBytes(8 - 5);

                // Checksum(1)
                checksum = mBReader.ReadByte();

                bSucceessed = true;
                pVal = checksum;
            }
#pragma warning disable 168
            catch (EndOfStreamException ex)
#pragma warning restore 168
            {
            }
#pragma warning disable 168
            catch (IOException ex)
#pragma warning restore 168
            {
                System.Console.WriteLine("Error: {0}", ex.Message);
                throw;
            }
            finally
            {
                mBReader.Close();
                mStream.Close();
            }

            return bSucceessed;
        }

        /// <summary>
        /// The index check throws ArgumentOutOfRangeException, but GetCurrentValue already returns
        /// before reaching it for such indexes. A signature mismatch, or a stream ending early,
        /// leaves the caller's description as passed, which the caller zeroed. Unlike the list
        /// overload, the chosen descriptor is returned whatever its top byte is.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceIndex, UInt64 ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            EasyHealthDeviceDescription oEasyHealthDeviceDescription = pEasyHealthDeviceDescription;

            if (dataBuffer.Length == 0) return;
            if (ulDeviceDescriptorCount == 0) return;
            if (ulDeviceIndex >= ulDeviceDescriptorCount) throw new ArgumentOutOfRangeException();

            MemoryStream mStream = new MemoryStream(dataBuffer);
            BinaryReader mBReader = new BinaryReader(mStream);

            try
            {
                // SIGNATURE(8)
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string headerSignature = String.Empty;

                headerSignature = new string(mBReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (headerSignature.CompareTo(strEasyHealthSignature) != 0) return;
                // The reader lands on the first descriptor at offset 32, the same header size that
                // the marking step skips.
                mBReader.ReadBytes(32 - MAX_LEN_EZHEALTH_SIGNATURE); // skip 24 bytes

                UInt64 tempDeviceName = 0;
                UInt64 tempAttributeValue = 0;
                for (UInt64 n = 0; n < ulDeviceDescriptorCount; n++)
                {
                    if (n != ulDeviceIndex)
                    {
                        Int32 nSetupDeviceLength = 0;

                        // RetrieveSetupDeviceLength always gives 32, which equals the 8 + 4 + 5 ×
                        // 4 bytes read for a chosen descriptor.
                        RetrieveSetupDeviceLength(ref mBReader, out nSetupDeviceLength);
                        mBReader.ReadBytes(nSetupDeviceLength);

                        continue;
                    }

                    tempDeviceName = mBReader.ReadUInt64();
                    oEasyHealthDeviceDescription = new EasyHealthDeviceDescription();
                    // Example: 0x0102000012345678 gives DeviceUUID 0x0102 and DeviceName
                    // 0x12345678. Its top byte is 0x01, so bHardwareMonitor is false.
                    oEasyHealthDeviceDescription.DeviceName = (tempDeviceName & 0x0000FFFFFFFFFFFF);
                    oEasyHealthDeviceDescription.DeviceUUID = (UInt16)((tempDeviceName & 0xFFFF000000000000) >> 48);
                    // The mask keeps only the top byte, and the shift does not change the zero
                    // test. So this is true exactly when byte 7 is zero, the same byte the marking
                    // step tests.
                    if (((tempDeviceName & 0xFF00000000000000) >> 32) == 0)
                        oEasyHealthDeviceDescription.bHardwareMonitor = true;
                    else
                        oEasyHealthDeviceDescription.bHardwareMonitor = false;
                    // ------------
                    tempAttributeValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.AttributeValue = tempAttributeValue;
                    // Example: an attribute of 0x00010305 gives ApplicationId 0x05 and
                    // Classification 0x03. The bit 16 set by the marking step stays visible only
                    // in AttributeValue.
                    oEasyHealthDeviceDescription.Attribute.ApplicationId = (byte)(tempAttributeValue & 0x00FF);
                    oEasyHealthDeviceDescription.Attribute.Classification = (byte)((tempAttributeValue & 0xFF00) >> 8);

                    oEasyHealthDeviceDescription.Resolution = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.DefaultValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.CurrentValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdWarningValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdCriticalValue = mBReader.ReadUInt32();
                    // The caller's value is replaced only after all reads succeed, so an early end
                    // of stream leaves the zeroed description in place.
                    pEasyHealthDeviceDescription = oEasyHealthDeviceDescription;
                    break;
                }
            }
#pragma warning disable 168
            catch (EndOfStreamException ex)
#pragma warning restore 168
            {
            }
#pragma warning disable 168
            catch (IOException ex)
#pragma warning restore 168
            {
                throw;
            }
            finally
            {
                mBReader.Close();
                mStream.Close();
            }
        }

        /// <summary>
        /// Reads every descriptor in order and keeps only those whose top byte is zero. If the
        /// stream ends partway, the entries added so far are kept. A signature mismatch leaves the
        /// list empty.
        /// </summary>
        private void RetrieveCurrentValueFromDataBuffer(UInt64 ulDeviceDescriptorCount, ref Byte[] dataBuffer, ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            // ------------
            if (pEasyHealthDeviceDescriptions.Count > 0)
                pEasyHealthDeviceDescriptions.Clear();

            if (ulDeviceDescriptorCount == 0) return;
            if (dataBuffer.Length == 0) return;
            // ------------

            MemoryStream mStream = new MemoryStream(dataBuffer);
            BinaryReader mBReader = new BinaryReader(mStream);

            try
            {
                // SIGNATURE(8)
                string strEasyHealthSignature = STR_EZHEALTH_SIGNATURE;
                string headerSignature = String.Empty;

                headerSignature = new string(mBReader.ReadChars(MAX_LEN_EZHEALTH_SIGNATURE)).TrimEnd('\0');
                if (headerSignature.CompareTo(strEasyHealthSignature) != 0) return;
                mBReader.ReadBytes(32 - MAX_LEN_EZHEALTH_SIGNATURE); // skip 24 bytes

                EasyHealthDeviceDescription oEasyHealthDeviceDescription;
                UInt64 tempDeviceName = 0;
                UInt64 tempAttributeValue = 0;
                for (UInt64 n = 0; n < ulDeviceDescriptorCount; n++)
                {
                    tempDeviceName = mBReader.ReadUInt64();
                    oEasyHealthDeviceDescription = new EasyHealthDeviceDescription();
                    oEasyHealthDeviceDescription.DeviceName = (tempDeviceName & 0x0000FFFFFFFFFFFF);
                    oEasyHealthDeviceDescription.DeviceUUID = (UInt16)((tempDeviceName & 0xFFFF000000000000) >> 48);
                    // ---------------------
                    if (((tempDeviceName & 0xFF00000000000000) >> 32) == 0)
                        oEasyHealthDeviceDescription.bHardwareMonitor = true;
                    else
                        oEasyHealthDeviceDescription.bHardwareMonitor = false;
                    // ---------------------

                    // ------------
                    tempAttributeValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.AttributeValue = tempAttributeValue;
                    oEasyHealthDeviceDescription.Attribute.ApplicationId = (byte)(tempAttributeValue & 0x00FF);
                    oEasyHealthDeviceDescription.Attribute.Classification = (byte)((tempAttributeValue & 0xFF00) >> 8);

                    oEasyHealthDeviceDescription.Resolution = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.DefaultValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.CurrentValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdWarningValue = mBReader.ReadUInt32();
                    oEasyHealthDeviceDescription.ThresholdCriticalValue = mBReader.ReadUInt32();

                    // An entry whose first word is 0x0102000012345678 is dropped here, while one
                    // starting with a 0x00 top byte is added.
                    tempDeviceName = tempDeviceName & 0xFF00000000000000;
                    if (tempDeviceName == 0)
                        pEasyHealthDeviceDescriptions.Add(oEasyHealthDeviceDescription);
                }
            }
#pragma warning disable 168
            catch (EndOfStreamException ex)
#pragma warning restore 168
            {
            }
#pragma warning disable 168
            catch (IOException ex)
#pragma warning restore 168
            {
                throw;
            }
            finally
            {
                mBReader.Close();
                mStream.Close();
            }
        }

        /// <summary>
        /// Returns the fixed descriptor size of 32 without reading from the reader.
        /// </summary>
        private void RetrieveSetupDeviceLength(ref BinaryReader pBinaryReader, out Int32 blockLength)
        {
            blockLength = 0;

            try
            {
                blockLength = 32;
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
                throw;
            }
        }
    }
}
