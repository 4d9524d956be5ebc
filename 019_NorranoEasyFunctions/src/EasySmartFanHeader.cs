/*
 * Loads the smart fan header for function index 0x64, signature "$SMTFAN$". Each constructor first
 * settles three fields: the SMI port, the support flag and the buffer's physical address. It then
 * passes them to RetrieveHeaderInfo to fill the header. These values come either from live SMI
 * queries (port, then support status, then attribute address) or from the SMI data file entry
 * carrying this signature. The overloads differ only in when the file is used and where the port
 * comes from. Any failed step returns early and leaves the later fields unread.
 */
using System;
using Norrano.NativeAPI;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    class EasySmartFanHeader : EasyFunctionHeader
    {
        private const string STR_EZSMARTFAN_SIGNATURE = "$SMTFAN$";
        private const uint CMD_INDEX_EZSMARTFAN = 0x64;

        public EasySmartFanHeader()
            : base()
        {
            bool Result = false;

            try
            {
                #region Read header

                // Get SW SMI Port
                if (!m_smiDataParser.FileExists)
                {
                    // The support status and address queries both need the port found here, and a
                    // failure ends construction before either of them runs.
                    Result = RetrieveSmiPort(ref m_smiPort);
                    if (!Result) return;

                    Result = RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_supported);
                    if (!Result) return;

                    Result = RetrieceAttribute(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_bufferPhysicalAddress);
                    if (!Result) return;
                }
                else
                {
                    Norrano.EasyFunctions.DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    Norrano.EasyFunctions.DataStructure.SmiData oSmiData = new DataStructure.SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    // The file path picks the stored entry matching this class's signature and
                    // copies all three values from it without querying firmware.
                    RetrieveSmiData(EasySmartFanHeader.STR_EZSMARTFAN_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }


                // Retrieve headerInfo
                Result = RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, m_smiPort, m_bufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
                if (!Result) return;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passing false always queries firmware, even when the SMI data file exists. Passing true
        /// behaves like the parameterless constructor and reads the file when it is present.
        /// </summary>
        public EasySmartFanHeader(bool bSmiDataFile)
        {
            bool Result = false;

            try
            {
                #region Read header

                // Get SW SMI Port
                if ((bSmiDataFile == false) || ((bSmiDataFile == true) && (m_smiDataParser.FileExists == false)))
                {
                    Result = RetrieveSmiPort(ref m_smiPort);
                    if (!Result) return;

                    Result = RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_supported);
                    if (!Result) return;

                    Result = RetrieceAttribute(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_bufferPhysicalAddress);
                    if (!Result) return;
                }
                else
                {
                    Norrano.EasyFunctions.DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    Norrano.EasyFunctions.DataStructure.SmiData oSmiData = new DataStructure.SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(EasySmartFanHeader.STR_EZSMARTFAN_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }


                // Retrieve headerInfo
                Result = RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, m_smiPort, m_bufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
                if (!Result) return;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Same as the previous overload, except the live path takes the port from smiPort instead
        /// of looking it up, so one port can be shared across several headers.
        /// </summary>
        public EasySmartFanHeader(bool bSmiDataFile, int smiPort)
        {
            bool Result = false;

            try
            {
                #region Read header

                // Get SW SMI Port
                if ((bSmiDataFile == false) || ((bSmiDataFile == true) && (m_smiDataParser.FileExists == false)))
                {
                    // smiPort is stored as given, and the support and address queries that follow
                    // use it directly.
                    m_smiPort = smiPort;

                    Result = RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_supported);
                    if (!Result) return;

                    Result = RetrieceAttribute(CMD_INDEX_EZSMARTFAN, m_smiPort, out m_bufferPhysicalAddress);
                    if (!Result) return;
                }
                else
                {
                    Norrano.EasyFunctions.DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    Norrano.EasyFunctions.DataStructure.SmiData oSmiData = new DataStructure.SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(EasySmartFanHeader.STR_EZSMARTFAN_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    // When the file is used, smiPort is ignored and the stored port wins.
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }


                // Retrieve headerInfo
                Result = RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, m_smiPort, m_bufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
                if (!Result) return;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
