/*
 * Holds a zeroed byte buffer sized by the Easy Smart Fan header, together with the buffer's
 * physical address. It can also read a checksum from such a buffer after checking its "$SMTFAN$"
 * signature.
 */
using System;
using System.IO;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class EasySmartFanData : EasyDataBase
    {
        private const uint CMD_INDEX_EZSMARTFAN = 100;
        private const string STR_EZSMARTFAN_SIGNATURE = "$SMTFAN$";
        private const int MAX_LEN_EZSMARTFAN_SIGNATURE = 8;
        
        public EasySmartFanData()
        {
            m_headerParser = new EasySmartFanHeader();
            // When the header reports no support, the buffer and address are left unset.
            if (m_headerParser.Supported == false)
                return;
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;
        }

        /// <summary>
        /// This returns false for buffers under 32 bytes or with another signature, while an
        /// all-NUL signature counts as success with pVal 0. Otherwise it skips 3 bytes and reads
        /// the checksum, which is byte 11 for a single-byte signature.
        /// </summary>
        private bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bSuccess = false;
            byte checksum = 0x00;
            pVal = 0;

            if (dataBuffer.Length == 0)
                return bSuccess;

            if (dataBuffer.Length < 32)
                return bSuccess;

            MemoryStream ms = new MemoryStream(dataBuffer);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                string expectedSignature = STR_EZSMARTFAN_SIGNATURE;
                string signature = "";

                signature = new string(reader.ReadChars(MAX_LEN_EZSMARTFAN_SIGNATURE)).TrimEnd('\0');

                if (signature.Length == 0)
                {
                    bSuccess = true;
                    return bSuccess;
                }

                if (signature.CompareTo(expectedSignature) != 0)
                    return bSuccess;

                reader.ReadBytes(3);
                checksum = reader.ReadByte();
                bSuccess = true;
                pVal = checksum;
            }
            catch (System.IO.EndOfStreamException)
            {
            }
            catch (System.IO.IOException ioe)
            {
                // Other I/O errors are printed and rethrown, and end of stream just returns false.
                Console.WriteLine(ioe.Message);
                throw;
            }
            finally
            {
                reader.Close();
                ms.Close();
            }

            return bSuccess;
        }
    }
}
