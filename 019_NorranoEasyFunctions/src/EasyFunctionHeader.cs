using System;
using System.IO;

using Norrano.EasyFunctions.DataStructure;
using Norrano.NativeAPI;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Base for a firmware function: finds the software SMI port, asks the firmware whether a
    /// function index is supported, fetches its buffer address and parses the header at that
    /// address. Derived classes fill the protected fields.
    /// </summary>
    internal class EasyFunctionHeader
    {
        /// <summary>
        ///  The maximum length of easy function header
        /// </summary>
        private const int MAX_LEN_EASY_FUNCTION_HEADER = 32;
        /// <summary>
        ///  The signature of smi_data
        /// </summary>
        private const string STR_BDR_SIGNATURE = "$BDR";
        /// <summary>
        ///  The maximum length of easy function signature
        /// </summary>
        private const int MAX_LEN_EASY_FUNCTION_SIGNATURE = 8;
        /// <summary>
        ///  The software SMI port for cross platform
        /// </summary>
        protected Int32 m_smiPort;
        /// <summary>
        ///  The functions's support status
        /// </summary>
        protected bool m_supported;
        /// <summary>
        ///  The header information
        /// </summary>
        protected EASY_FUNCTION_HEADER m_ezsHeader;
        /// <summary>
        ///  The physical address of the function's attribute
        /// </summary>
        protected UInt32 m_bufferPhysicalAddress;
        /// <summary>
        ///  The parser of smi_data in flash
        /// </summary>
        protected SmiDataFile m_smiDataParser = new SmiDataFile();
        /// <summary>
        /// Initializes a new instance of the <see cref="EasyFunctionHeader"/> class.
        /// </summary>
        public EasyFunctionHeader()
        {
            m_smiPort = 0;
            m_supported = false;
            m_bufferPhysicalAddress = 0;
            m_ezsHeader.signature = String.Empty;
            m_ezsHeader.bufferLength = 0;
            m_ezsHeader.checksum = 0;
            m_ezsHeader.revision = 0;
            m_ezsHeader.deviceDescriptorCount = 0;
        }
        /// <summary>
        ///  Solution wants to retrieve the function's support status
        /// </summary>
        public bool Supported { get { return m_supported; } }
        /// <summary>
        ///  Solution wants to retrieve the smi port
        /// </summary>
        public Int32 SwSmiPort { get { return m_smiPort; } }
        /// <summary>
        ///  Solution wants to retrieve the function's signature
        /// </summary>
        public String Signature { get { return m_ezsHeader.signature; } }
        /// <summary>
        ///  Solution wants to retrieve the data's length
        /// </summary>
        public int Length { get { return m_ezsHeader.bufferLength; } }
        /// <summary>
        ///  Solution wants to retrieve the function's revision
        /// </summary>
        public int Revision { get { return m_ezsHeader.revision; } }
        /// <summary>
        ///  Solution wants to retrieve the function's checksum
        /// </summary>
        public int Checksum { get { return m_ezsHeader.checksum; } }
        /// <summary>
        ///  Solution wants to retrieve the function's device count
        /// </summary>
        public UInt32 DeviceDescriptorCount { get { return m_ezsHeader.deviceDescriptorCount; } }
        /// <summary>
        ///  Solution wants to retrieve the function's physical address
        /// </summary>
        public UInt32 BufferPhysicalAddress { get { return m_bufferPhysicalAddress; } }
        /// <summary>
        /// Solution wants to retrieve the function's version
        /// </summary>
        /// <param name="pVal">the version</param>
        public void GetVersion(out EASY_FUNCTION_VERSION pVal)
        {
            // The out fields are zeroed first so they are assigned even when the throw below exits
            // the method.
            pVal.majorVersion = 0;
            pVal.minorVersion = 0;

            // The revision is only meaningful once support is confirmed, so an unsupported
            // function throws instead of reporting version 0.0.
            if (!m_supported)
            {
                throw new NotSupportedException();
            }

            int iRevision = m_ezsHeader.revision;
            // The high nibble of the revision byte is the major version. For example, revision
            // 0x20 gives major 2 and minor 0.
            pVal.majorVersion = iRevision >> 4;

            iRevision = m_ezsHeader.revision;
            // The low nibble is the minor version. For example, 0x2A gives minor 10.
            pVal.minorVersion = iRevision & 0x0F;
        }
        /// <summary>
        ///  Solution wants to retrieve the function's support status
        /// </summary>
        /// <param name="functionIndex">the function index</param>
        /// <param name="smiPort">the smi port</param>
        /// <param name="pVal">the function's support status</param>
        /// <returns>the result of retrieving</returns>
        protected bool RetrieveSupportStatus(UInt32 functionIndex, Int32 smiPort, out bool pVal)
        {
            bool br = false;

            UInt32 acpiCommand = 0;
            UInt32 acpiData = 0;
            UInt32 acpiExtra1 = 0;
            UInt32 acpiExtra2 = 0;
            UInt32 acpiExtra3 = 0;
            UInt32 acpiExtra4 = 0;
            UInt32 acpiExtra5 = 0;

            pVal = false;
            // A port of zero means no port was found. No SMI is issued, and the method returns
            // false with pVal left false.
            if (smiPort == 0)
            {
                return br;
            }

            try
            {
                // The request code is the validation base plus the function index, so each index
                // selects its own request.
                acpiCommand = (UInt32)e_GioRequestConstant.GIO_FUNCTION_VALIDATION + functionIndex;
                acpiData = 0;
                acpiExtra1 = 0;
                acpiExtra2 = 0;
                acpiExtra3 = 0;
                acpiExtra4 = 0;
                acpiExtra5 = 0;
                // The port goes in the fourth argument of SMICmd in place of acpiExtra2, which is
                // never passed.
                UInt32 swSmiPort = (UInt32)smiPort;

                br = NativeYccMethods.SMICmd(ref acpiCommand, ref acpiData,
                     ref acpiExtra1, ref swSmiPort,
                     ref acpiExtra3, ref acpiExtra4, ref acpiExtra5);
                // When the call itself fails, pVal stays false and false is returned. A call that
                // succeeds returns true even for an unsupported function, so callers must check
                // pVal as well as the return value.
                if (!br)
                {
                    return br;
                }

                // The firmware reports the status back in acpiCommand, overwriting the request
                // code.
                pVal = ((acpiCommand == (UInt32)e_ASSERT_STATUS.SMI_ASSERT_SUCCESS) ? true : false);

                br = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            return br;
        }
        /// <summary>
        ///  Solution wants to retrieve the function's buffer
        /// </summary>
        /// <param name="functionIndex">the function index</param>
        /// <param name="smiPort">the smi port</param>
        /// <param name="bufferPhysicalAddress">the physical address of the buffer</param>
        /// <returns>the result of retrieving</returns>
        protected bool RetrieceAttribute(UInt32 functionIndex, Int32 smiPort, out UInt32 bufferPhysicalAddress)
        {
            bool br = false;

            UInt32 acpiCommand = 0;
            UInt32 acpiData = 0;
            UInt32 acpiExtra1 = 0;
            UInt32 acpiExtra2 = 0;
            UInt32 acpiExtra3 = 0;
            UInt32 acpiExtra4 = 0;
            UInt32 acpiExtra5 = 0;

            bufferPhysicalAddress = 0;

            if (smiPort == 0)
            {
                return br;
            }

            // The buffer address is only requested after support has been set in m_supported, so
            // RetrieveSupportStatus must run first.
            if (!m_supported)
            {
                return br;
            }

            try
            {
                acpiCommand = (UInt32)e_GioRequestConstant.GIO_RETRIEVE_FUNCTION_BUFFER_ADDRESS + functionIndex;
                acpiData = 0;
                acpiExtra1 = 0;
                acpiExtra2 = 0;
                acpiExtra3 = 0;
                acpiExtra4 = 0;
                acpiExtra5 = 0;
                UInt32 swSmiPort = (UInt32)smiPort;

                br = NativeYccMethods.SMICmd(ref acpiCommand, ref acpiData,
                     ref acpiExtra1, ref swSmiPort,
                     ref acpiExtra3, ref acpiExtra4, ref acpiExtra5);
                if (!br)
                {
                    return br;
                }

                // A zero address from the firmware is treated as failure, and
                // bufferPhysicalAddress stays 0.
                if (acpiData == 0)
                {
                    return br;
                }

                bufferPhysicalAddress = acpiData;
                br = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            return br;
        }
        /// <summary>
        ///  Solution wants to retrieve the function's buffer information
        /// </summary>
        /// <param name="functionIndex">the function index</param>
        /// <param name="smiPort">the smi port</param>
        /// <param name="bufferPhysicalAddress">the physical address of the buffer</param>
        /// <param name="signature">the signature of the buffer</param>
        /// <param name="ezsHeader">the header information</param>
        /// <returns>the result of retrieving</returns>
        protected bool RetrieveHeaderInfo(uint functionIndex, Int32 smiPort, UInt32 bufferPhysicalAddress, string signature, out EASY_FUNCTION_HEADER ezsHeader)
        {
            bool br = false;
            ezsHeader.signature = String.Empty;
            ezsHeader.bufferLength = 0;
            ezsHeader.checksum = 0;
            ezsHeader.revision = 0;
            ezsHeader.deviceDescriptorCount = 0;
            if (smiPort == 0)
            {
                return br;
            }
            // The header is mapped at bufferPhysicalAddress, so zero is rejected before any
            // mapping is attempted.
            if (bufferPhysicalAddress == 0)
            {
                return br;
            }
            if (!m_supported)
            {
                return br;
            }

            uint physicalAddress = 0;
            ulong ulAddress = 0;
            byte[] bytesData = null;
            try
            {
                physicalAddress = bufferPhysicalAddress;
                // Only the fixed 32-byte header is mapped, not the whole function buffer.
                ulAddress = NativeYccMethods.MapMemEx(physicalAddress, MAX_LEN_EASY_FUNCTION_HEADER);
                if (ulAddress == 0)
                {
                    return br;
                }

                bytesData = new byte[MAX_LEN_EASY_FUNCTION_HEADER];
                this.MarshalCopyRawData(ulAddress, bytesData, MAX_LEN_EASY_FUNCTION_HEADER);
                // The bytes are copied out before unmapping, so parsing below never touches the
                // mapping. If the copy throws, the unmap is skipped.
                NativeYccMethods.UnMapMemEx(ulAddress);
            }
            catch (Exception ex)
            {
                throw;
            }

            MemoryStream ms = null;
            BinaryReader br2 = null;
            string signature1 = null;
            string signature2 = null;
            try
            {
                ms = new MemoryStream(bytesData);
                br2 = new BinaryReader(ms);
                signature1 = signature;
                signature2 = String.Empty;
                // Header layout: an 8-byte signature padded with zeros, an Int16 length, a
                // revision byte, a checksum byte, 4 skipped bytes, then a UInt16 device count.
                // That is 18 of the 32 bytes read. The padding zeros are trimmed so the signature
                // compares equal to a short expected name.
                signature2 = new String(br2.ReadChars(MAX_LEN_EASY_FUNCTION_SIGNATURE)).TrimEnd(new char[] { '\0' });
                // A signature mismatch returns false with ezsHeader still holding its zeroed
                // defaults.
                if (signature2.CompareTo(signature1) != 0)
                {
                    return br;
                }

                ezsHeader.signature = signature2;
                ezsHeader.bufferLength = br2.ReadInt16();
                ezsHeader.revision = br2.ReadByte();
                ezsHeader.checksum = br2.ReadByte();
                // These 4 bytes are skipped so the device count is read from offset 16.
                br2.ReadBytes(4);
                ezsHeader.deviceDescriptorCount = br2.ReadUInt16();

                br = true;
            }
            catch (EndOfStreamException eosex)
            {
            }
            catch (IOException ioex)
            {
                throw;
            }
            finally
            {
                br2.Close();
                ms.Close();
            }

            return br;
        }
        /// <summary>
        ///  Solution wants to retrieve the function's buffer information
        /// </summary>
        /// <param name="functionIndex">the function index</param>
        /// <param name="smiPort">the smi port</param>
        /// <param name="signature">the signature of the buffer</param>
        /// <param name="bufferPhysicalAddress">the physical address of the buffer</param>
        /// <param name="ezsHeader">the header information</param>
        /// <returns>the result of retrieving</returns>
        protected bool RetrieveHeaderInfo(uint functionIndex, Int32 smiPort, string signature, UInt32 bufferPhysicalAddress, out EASY_FUNCTION_HEADER ezsHeader)
        {
            bool br = false;
            ezsHeader.signature = String.Empty;
            ezsHeader.bufferLength = 0;
            ezsHeader.checksum = 0;
            ezsHeader.revision = 0;
            ezsHeader.deviceDescriptorCount = 0;
            if (smiPort == 0)
            {
                return br;
            }
            if (!m_supported)
            {
                return br;
            }

            uint physicalAddress = 0;
            ulong ulAddress = 0;
            byte[] bytesData = null;
            try
            {
                // This overload ignores any address argument and always reads from
                // m_bufferPhysicalAddress, so that field must be set before the call.
                physicalAddress = m_bufferPhysicalAddress;
                ulAddress = NativeYccMethods.MapMemEx(physicalAddress, MAX_LEN_EASY_FUNCTION_HEADER);
                if (ulAddress == 0)
                {
                    return br;
                }

                bytesData = new byte[MAX_LEN_EASY_FUNCTION_HEADER];
                this.MarshalCopyRawData(ulAddress, bytesData, MAX_LEN_EASY_FUNCTION_HEADER);
                NativeYccMethods.UnMapMemEx(ulAddress);
            }
            catch (Exception ex)
            {
                throw;
            }

            MemoryStream ms = null;
            BinaryReader br2 = null;
            string signature1 = null;
            string signature2 = null;
            try
            {
                ms = new MemoryStream(bytesData);
                br2 = new BinaryReader(ms);
                signature1 = signature;
                signature2 = String.Empty;
                signature2 = new String(br2.ReadChars(MAX_LEN_EASY_FUNCTION_SIGNATURE)).TrimEnd(new char[] { '\0' });
                if (signature2.CompareTo(signature1) != 0)
                {
                    return br;
                }

                ezsHeader.signature = signature2;
                ezsHeader.bufferLength = br2.ReadInt16();
                ezsHeader.revision = br2.ReadByte();
                ezsHeader.checksum = br2.ReadByte();
                br2.ReadBytes(4);
                ezsHeader.deviceDescriptorCount = br2.ReadUInt16();

                br = true;
            }
            catch (EndOfStreamException eosex)
            {
            }
            catch (IOException ioex)
            {
                throw;
            }
            finally
            {
                br2.Close();
                ms.Close();
            }

            return br;
        }
        /// <summary>
        /// Solution wants to retrieve the SMI port
        /// </summary>
        /// <param name="pVal">the SMI port</param>
        /// <returns>the result of retrieving</returns>
        protected unsafe bool RetrieveSmiPort(ref Int32 pVal)
        {
            bool br = false;

            byte* pc1 = null;
            Int64 lPhysicalAddress = 0x00000000;

            Int32 iSize = 0x1FFFFF;
            string sSignature = String.Empty;
            string sSignature1 = String.Empty;
            byte* pc2 = null;

            Int64 l1 = 0;
            Int64 l2 = 0;
            bool bFund = false;

            ulong ulAddress = 0;

            pVal = 0;
            lPhysicalAddress = 0;

            // The flash base comes from the dword just below 4 GB. Without it there is nothing to
            // scan, so the method returns false.
            br = this.RetrieveFlashPhysicalAddress(out lPhysicalAddress);
            if (!br)
            {
                return br;
            }
            try
            {
                br = false;
                // Maps 0x1FFFFF bytes from the flash base, about 2 MB, and scans them for the
                // "$BDR" record.
                ulAddress = NativeYccMethods.MapMemEx(lPhysicalAddress, (ulong)iSize);
                if (ulAddress == 0)
                {
                    return br;
                }
                pc1 = (byte*)ulAddress;

                iSize = (int)(0x1FFFFF);
                sSignature = (string)STR_BDR_SIGNATURE;
                // The signature loop reads 4 bytes from each start index, so a '$' near the end of
                // the window reads up to 3 bytes past the last scanned start.
                for (int iIndex1 = 0; iIndex1 < iSize; iIndex1++)
                {
                    pc2 = pc1;
                    pc2 = pc2 + iIndex1;
                    sSignature1 = String.Empty;
                    // 0x24 is '$', the first character of the signature. Testing one byte first
                    // avoids building a string at every offset.
                    if (*pc2 != 0x24)
                    {
                        continue;
                    }
                    for (int iIndex2 = 0; iIndex2 < STR_BDR_SIGNATURE.Length; iIndex2++)
                    {
                        sSignature1 += Convert.ToChar(*pc2);
                        pc2++;
                    }
                    if (sSignature.CompareTo(sSignature1) != 0)
                    {
                        continue;
                    }
                    // After the loop, pc2 is 4 bytes past the match, so the port is the
                    // little-endian 16-bit value at signature offsets 61 and 62. For example,
                    // bytes 0xB2 and 0x00 give port 0xB2.
                    l1 = ((byte*)(pc2 + 57))[0];
                    l2 = ((byte*)(pc2 + 58))[0] << 8;
                    l1 |= l2;
                    bFund = true;
                    break;
                }

                // The mapping is released on both the found and not-found paths, but not when an
                // exception is thrown.
                NativeYccMethods.UnMapMemEx(ulAddress);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            // If no "$BDR" record is found, pVal stays 0. The other methods read a zero port as
            // "no port" and skip the SMI.
            if (!bFund)
            {
                return br;
            }

            pVal = (Int32)l1;
            br = true;

            return br;
        }
        /// <summary>
        /// Solution wants to retrieve the smi data from SmiData.ff
        /// </summary>
        /// <param name="signature">the signature of the function</param>
        /// <param name="pSmiDatas">the data from flash</param>
        /// <param name="pSmiData">the smi data</param>
        protected void RetrieveSmiData(string signature, ref SmiDataCollection pSmiDatas, ref SmiData pSmiData)
        {
            // An empty signature or an empty collection is rejected. A signature with no match
            // leaves pSmiData unchanged without an error.
            if (signature.Length == 0)
            {
                throw new ArgumentException();
            }
            if (pSmiDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            foreach (SmiData item in pSmiDatas)
            {
                if (item.Signature != signature)
                {
                    continue;
                }

                // Only the first item with a matching signature is copied, field by field, into
                // the caller's object.
                pSmiData.Signature = item.Signature;
                pSmiData.Supported = item.Supported;
                pSmiData.Port = item.Port;
                pSmiData.BufferPhysicalAddress = item.BufferPhysicalAddress;
                break;
            }
        }
        /// <summary>
        ///  Copies the buffer of mapped memory to the byte array
        /// </summary>
        /// <param name="mapmemPhysicalAddress">physical address through system call</param>
        /// <param name="destination">an array of bytes</param>
        /// <param name="length">length of the copy</param>
        protected unsafe void MarshalCopyRawData(UInt64 mapmemPhysicalAddress, byte[] destination, int length)
        {
            // The argument is a mapped virtual address returned by MapMemEx, not a physical one.
            // length must not exceed the mapped size or the destination array.
            byte* beginAddress = (byte*)mapmemPhysicalAddress;
            IntPtr pt = new IntPtr((void*)beginAddress);
            System.Runtime.InteropServices.Marshal.Copy(pt, destination, 0, length);
        }
        /// <summary>
        /// Solution wants to retrieve the physical address of the flash
        /// </summary>
        /// <param name="pVal">the physical address of the flash</param>
        /// <returns>the result of retrieving</returns>
        private unsafe bool RetrieveFlashPhysicalAddress(out long pVal)
        {
            bool br = false;
            byte* pc1 = null;
            Int64 lPhysicalAddress = 0;
            Int64 l = 0;
            Byte b = 0;
            ulong ulAddress = 0;
            try
            {
                pVal = 0;
                // Maps the 16 bytes ending at 4 GB. The flash base is read as a little-endian
                // dword from bytes 12 to 15 of this window, that is 0xFFFFFFFC to 0xFFFFFFFF.
                ulAddress = NativeYccMethods.MapMemEx(0xFFFFFFF0, 0x10);
                if (ulAddress == 0)
                {
                    return br;
                }
                pc1 = (byte*)ulAddress;

                b = pc1[15];
                l = b;
                // Byte 15 is the most significant byte. The shifts assemble bytes 15 to 12 into a
                // 32-bit value held in a long, so it never goes negative.
                l = l = l << 0x18;
                lPhysicalAddress = l;
                b = pc1[14];
                l = b;
                l = l = l << 0x10;
                lPhysicalAddress |= l;
                b = pc1[13];
                l = b;
                l = l = l << 0x8;
                lPhysicalAddress |= l;
                b = pc1[12];
                l = b;
                lPhysicalAddress |= l;

                NativeYccMethods.UnMapMemEx(ulAddress);

                pVal = lPhysicalAddress;
                br = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                pVal = 0;
                throw;
            }

            return br;
        }
    } // class EasyFunctionHeader
} // namespace Norrano.EasyFunctions
