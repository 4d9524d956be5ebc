/*
 * Sets up the smart fan data buffer from its header and provides a helper that pulls a checksum
 * byte out of a raw buffer. The constructor builds an EasySmartFanHeader. Only when that header
 * reports support does it allocate a zeroed buffer of the header's length and copy the header's
 * physical buffer address. Otherwise it leaves both fields as the base class holds them.
 */
using System;
using System.IO;
using Norrano.NativeAPI;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    class EasySmartFanData : EasyDataBase
    {
        private const uint CMD_INDEX_EZSMARTFAN = 0x64;

        private const string STR_EZSMARTFAN_SIGNATURE = "$SMTFAN$";

        private const int MAX_LEN_EZSMARTFAN_SIGNATURE = 8;

        public EasySmartFanData()
            : base()
        {
            m_headerParser = new EasySmartFanHeader();
            if (!m_headerParser.Supported) return; //Skip if header is not supported

            // Init buffer
            m_dataBuffer = new byte[m_headerParser.Length];
            Array.Clear(m_dataBuffer, 0, m_dataBuffer.Length);
            m_bufferPhysicalAddress = m_headerParser.BufferPhysicalAddress;
        }

        #region Helper

        /// <summary>
        /// The buffer is read as an 8-character signature, then three skipped bytes, then the
        /// checksum byte. With an ASCII signature the checksum sits at offset 11, so a buffer
        /// starting "$SMTFAN$", then any three bytes, then 0x5A yields true with pVal 0x5A.
        /// </summary>
        bool RetrieceChecksumFromDataBuffer(ref byte[] dataBuffer, out byte pVal)
        {
            bool bRet = false;
            pVal = 0;

            if (dataBuffer.Length == 0) return bRet;

            // Buffers under 32 bytes, empty ones included, give false with pVal left at 0.
            if (dataBuffer.Length < 32) return bRet;

            #region Check the Signature

            // Read data
            MemoryStream m_sourceStream = new System.IO.MemoryStream(dataBuffer);
            BinaryReader br = new BinaryReader(m_sourceStream);
            try
            {
                #region Only read one time and return

                string strTempSignature = STR_EZSMARTFAN_SIGNATURE;
                byte btTempValue = 0;

                #region Read signature

                string strSignature = string.Empty;
                strSignature = new string(br.ReadChars(MAX_LEN_EZSMARTFAN_SIGNATURE)).TrimEnd('\0');

                // A signature made only of null bytes trims to an empty string and counts as
                // success, with pVal still 0 and no checksum read.
                if (strSignature.Length == 0)
                {
                    bRet = true;
                    return bRet;
                }

                #endregion

                #region Compare String get from reserved memory and front string "$SMTFAN$"

                // Any other non-empty signature gives false.
                if (strSignature.CompareTo(strTempSignature) != 0) return bRet;

                #endregion

                #region Skip 3 bytes

                br.ReadBytes(3);

                #endregion

                #region Get checksum

                btTempValue = br.ReadByte();

                bRet = true;

                #endregion

                pVal = btTempValue;

                #endregion
            }
            catch (System.IO.EndOfStreamException ex)
            {
                // Running out of data ends the read with false, because bRet is only set after the
                // checksum byte is read. The exception is logged here, not thrown.
                System.Console.WriteLine("{0} caught and ignored. Using default values.", ex.GetType().Name);
            }
            #region Catch IO exception
            catch (System.IO.IOException _IOEx)
            {
                // Other I/O errors are logged and rethrown, and the finally block still closes the
                // reader and the stream.
                System.Console.WriteLine(_IOEx.Message);
                throw;
            }
            #endregion
            finally
            {
                br.Close();
                m_sourceStream.Close();
            }

            #endregion

            return bRet;
        }

        #endregion
    }
}
