/*
 * Reads and parses the 32-byte header at the start of a BIOS easy-function buffer. The protected
 * helpers run in sequence: find the SMI port, query support with 0xB000 plus the index, get the
 * buffer address with 0xB100 plus the index, then map the header bytes and parse them.
 * RetrieceAttribute and RetrieveHeaderInfo return false while Supported is false, so the support
 * result must be stored first. The parsed fields are kept in m_ezsHeader, and the read-only
 * properties expose them.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Norrano.ComputerSystemHardware.BIOS.BDR;
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    internal class EasyFunctionHeader {
        // fields
        protected EASY_FUNCTION_HEADER m_ezsHeader;
        /// <summary>
        /// Number of bytes mapped and copied from physical memory. Parsing uses the first 18 of
        /// them.
        /// </summary>
        private const int MAX_LEN_EASY_FUNCTION_HEADER = 32;        //total length that ezs header is occupied
        /// <summary>
        /// The signature is read as 8 characters, and trailing NULs are trimmed before the
        /// comparison.
        /// </summary>
        private const int MAX_LEN_EASY_FUNCTION_SIGNATURE = 8;      //ezs signature of length
        protected SmiDataFile m_smiDataParser;

        public EasyFunctionHeader() {
            this.SwSmiPort = 0;
            this.Supported = false;
            this.BufferPhysicalAddress = 0;
            this.m_ezsHeader.signature = string.Empty;
            this.m_ezsHeader.bufferLength = 0;
            this.m_ezsHeader.checksum = 0;
            this.m_ezsHeader.revision = 0;
            this.m_ezsHeader.deviceDescriptorCount = 0;
            this.m_smiDataParser = new SmiDataFile();
        }
        #region properties
        public bool Supported { get; protected set; }

        public int SwSmiPort { get; protected set; }

        public string Signature {
            get { return this.m_ezsHeader.signature; }
        }

        public int Length {
            get { return this.m_ezsHeader.bufferLength; }
        }

        public int Revision {
            get { return this.m_ezsHeader.revision; }
        }

        public int Checksum {
            get { return this.m_ezsHeader.checksum; }
        }

        public UInt32 DeviceDescriptorCount {
            get { return this.m_ezsHeader.deviceDescriptorCount; }
        }

        public UInt64 BufferPhysicalAddress { get; protected set; }

        /// <summary>
        /// The upper nibble of the revision is the major version and the lower nibble is the minor
        /// version; revision 0x23 gives 2 and 3. Both are 0 while unsupported.
        /// </summary>
        public void GetVersion(out EASY_FUNCTION_VERSION pVal) {
            int temp = 0;

            pVal.majorVersion = 0;
            pVal.minorVersion = 0;

            if (!Supported) {
                return;
            }

            temp = this.m_ezsHeader.revision;
            pVal.majorVersion = temp = (temp >> 4);
            temp = m_ezsHeader.revision;
            pVal.minorVersion = (temp & 0x0F);
        }
        #endregion
        #region methods
        /// <summary>
        /// Same SMI query as in EasyDataBase, except that any exception gives false here instead of
        /// being rethrown.
        /// </summary>
        protected bool RetrieveSupportStatus(UInt32 functionIndex, int smiPort, out bool pVal) {
            bool result = false;

            UInt32 Feature = 0;

            UInt32 ignoring1 = 0, ignoring2 = 0, ignoring3 = 0, ignoring4 = 0, ignoring5 = 0;

            pVal = false;

            if (smiPort == 0) {
                return result;
            }
            
            try {
                Feature = 0xB000 + functionIndex;
                ignoring5 = ignoring4 = ignoring3 = ignoring2 = ignoring1 = 0;
                var port = (UInt32)smiPort;
                if (!NativeYccMethodWrapper.SMICmd(ref Feature, ref ignoring1, ref ignoring2, ref port, ref ignoring3, ref ignoring4, ref ignoring5)) {
                    return result;
                }
                pVal = (Feature == 0) ? true : false;
                result = true;
            } catch {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// The address comes from the first attribute register returned by the 0xB100-plus-index
        /// command. A zero value is treated as failure, so true always comes with a non-zero
        /// address.
        /// </summary>
        protected bool RetrieceAttribute(UInt32 functionIndex, int smiPort, out UInt64 bufferPhysicalAddress) {
            bool result = false;

            UInt32 Feature = 0;
            UInt32 AttributeBytes0 = 0, AttributeBytes1 = 0, AttributeBytes2 = 0, AttributeBytes3 = 0, AttributeBytes4 = 0;

            bufferPhysicalAddress = 0;

            if (smiPort == 0) {
                return result;
            }

            if (!Supported) {
                return result;
            }

            try {
                Feature = 0xB100 + functionIndex;
                AttributeBytes1 = AttributeBytes0 = 0;
                AttributeBytes4 = AttributeBytes3 = AttributeBytes2 = 0;
                var port = (UInt32)smiPort;
                //send SMI
                if (!NativeYccMethodWrapper.SMICmd(ref Feature, ref AttributeBytes0, ref AttributeBytes1, ref port, ref AttributeBytes2, ref AttributeBytes3, ref AttributeBytes4)) {
                    return false;
                }
                if (AttributeBytes0 == 0) {
                    return result;
                }

                bufferPhysicalAddress = AttributeBytes0;
                result = true;
            } catch {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// The functionIndex and smiPort arguments are not sent to firmware here. A port of 0 only
        /// causes an early return, as do a zero address and an unsupported function. The header is
        /// mapped, copied and unmapped before parsing starts, so the mapping is never held while
        /// the bytes are read.
        /// </summary>
        protected bool RetrieveHeaderInfo(UInt32 functionIndex, int smiPort, ulong bufferPhysicalAddress, string signature,out EASY_FUNCTION_HEADER ezsHeader) {
            bool result = false;
            IntPtr pMemory = IntPtr.Zero;
            UInt32 AttributeBytes1 = MAX_LEN_EASY_FUNCTION_HEADER;        //ezs size

            ezsHeader.signature = string.Empty;
            ezsHeader.bufferLength = 0;
            ezsHeader.checksum = 0;
            ezsHeader.revision = 0;
            ezsHeader.deviceDescriptorCount = 0;

            if( smiPort == 0 ) {
                return result;
            }

            if (bufferPhysicalAddress == 0) {
                return result;
            }

            if (!Supported) {
                return result;
            }

            byte[] Device = new byte[MAX_LEN_EASY_FUNCTION_HEADER];
            try {
                pMemory = NativeYccMethodWrapper.MapMem((UInt32)bufferPhysicalAddress,AttributeBytes1);
                if( pMemory == IntPtr.Zero) {
                    return result;
                }

                Marshal.Copy(pMemory, Device, 0, MAX_LEN_EASY_FUNCTION_HEADER);
                result = true;
            } catch {
                result = false;
            } finally {
                //unmap
                if (pMemory != IntPtr.Zero) {
                    NativeYccMethodWrapper.UnMapMem(pMemory, AttributeBytes1);
                    pMemory = IntPtr.Zero;
                }
            }
            // If mapping or copying failed, the header keeps the empty values set above.
            if (result == false) {
                return result;
            }

            //analyzing data as ezs
            var pStream = new MemoryStream(Device);
            var pReader = new BinaryReader(pStream);
            try {
                var szZSignature = signature;
                string ezsSignature = string.Empty;
                // result is reset here, so a signature mismatch or a parse exception leaves it
                // false even though the copy succeeded.
                result = false;

                ezsSignature = new string(pReader.ReadChars(MAX_LEN_EASY_FUNCTION_SIGNATURE)).TrimEnd('\0');
                //Signature
                if (string.Compare(ezsSignature, szZSignature) != 0) {
                    return result;
                }

                ezsHeader.signature = ezsSignature;
                //Length
                ezsHeader.bufferLength = pReader.ReadInt16();
                //Revision
                ezsHeader.revision = pReader.ReadByte();
                //Checksum
                ezsHeader.checksum = pReader.ReadByte();
                // Bytes 12 to 15 are skipped, so the descriptor count is read from offsets 16 and
                // 17.
                pReader.ReadBytes(4);
                //Device Descripter Count
                ezsHeader.deviceDescriptorCount = pReader.ReadUInt16();

                result = true;
            } catch (EndOfStreamException) {
                //ignoring exception
            } catch (IOException ex) {
                // An IO failure is reported to the console and gives false; it is not rethrown.
                Console.WriteLine("Error: {0}", ex.Message);
                result = false;
            } finally {
                pReader.Close();
                pStream.Close();
            }

            return result;
        }
        protected bool RetrieveSmiPort(out int pPort){
            // The default overload skips the BIOS Data Record lookup, so it always returns true
            // with port 0xB2.
            return RetrieveSmiPort(true, out pPort);
        }
        /// <summary>
        /// When the lookup is allowed, the port comes from the BIOS Data Record if one is
        /// supported. Otherwise, or on an exception, it stays at 0xB2. The result is true only for
        /// a positive port, so if GetSmiPort reports 0 the method returns false.
        /// </summary>
        protected bool RetrieveSmiPort(bool bSkipFindBdrHeader, out int pPort){
            bool result = false;

            BIOSDataRecordAid objBdr = null;

            pPort = 0xB2;     //Default, if BIOS ROM does not support BIOS DATA RECORD
            if (bSkipFindBdrHeader) {
                result = true; //might not support BIOS DATA RECORD
                return result;
            }

            try {
                objBdr = BIOSDataRecordAid.Instance;
                if (objBdr.IsSupported) {
                    objBdr.GetSmiPort(out pPort);
                }
            } catch (Exception) {
                pPort = 0xB2;
            } finally {
                result = pPort > 0 ? true : false;
            }

            return result;
        }

        /// <summary>
        /// Copies the SMI data matching the signature, or the first entry's support status and port when none matches.
        /// </summary>
        /// <param name="signature"></param>
        /// <param name="pSmiDatas"></param>
        /// <param name="pSmiData"></param>
        protected virtual void RetrieveSmiData(string signature, ref SmiDataCollection pSmiDatas, ref SmiData pSmiData) {
            // Matches by exact, case-sensitive signature and copies only the first match. With no
            // match, only Supported and Port are taken from the first entry; Signature and
            // BufferPhysicalAddress keep whatever the caller passed in. An empty signature or an
            // empty collection throws ArgumentException.
            var found = false;

            if (signature.Length == 0) {
                throw new ArgumentException();
            }

            if (pSmiDatas.Count == 0) {
                throw new ArgumentException();
            }

            foreach (var curSmiData in pSmiDatas) {
                if (curSmiData.Signature != signature) {
                    continue;
                }

                found = true;
                pSmiData.Signature = curSmiData.Signature;
                pSmiData.Supported = curSmiData.Supported;
                pSmiData.Port = curSmiData.Port;
                pSmiData.BufferPhysicalAddress = curSmiData.BufferPhysicalAddress;
                break;
            }

            //this is a problem when it might not be able to find the Signature and it cannot be found through the BDR header.
            if (!found && pSmiDatas.Count > 0) {
                pSmiData.Supported = pSmiDatas[0].Supported;
                pSmiData.Port = pSmiDatas[0].Port;
            }
        }
        #endregion
    }
}
