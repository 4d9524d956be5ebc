/*
 * Locates and reads the Easy Health function header, in a class built on EasyFunctionHeader. Each
 * constructor first fills SwSmiPort, Supported and BufferPhysicalAddress, either by querying the
 * firmware or by reading a saved record from the SMI data file. It then passes those values to
 * RetrieveHeaderInfo to fill m_ezsHeader. The live queries run in order: port, then support
 * status, then buffer address, because each later query needs the port. If any step reports
 * failure, the constructor returns early, so properties set before that step keep their values and
 * the header is not read.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// Parser for Easy Health Header
    /// </summary>
    internal class EasyHealthHeader : EasyFunctionHeader
    {
        /// <summary>
        /// Used to pick this function's record out of the SMI data file, and also passed to the
        /// header read.
        /// </summary>
        private const string STR_EZHEALTH_SIGNATURE = @"$HEALTH$";
        /// <summary>
        /// The command index that identifies this function in every support, attribute and header
        /// query below.
        /// </summary>
        private const uint CMD_INDEX_EZHEALTH = 0x63; 
        #region Public Methods

        public EasyHealthHeader()
        {
            bool bOperationGood = false;
            bool bFuntionPresence = false;
            int g_swSmiPort = 0;
            uint bufferPhysicalAddress = 0;
            try
            {
                // This constructor uses the data file whenever one exists; there is no way to
                // force a live query here.
                if (false == m_smiDataParser.FileExists)
                {
                    bOperationGood = RetrieveSmiPort(out g_swSmiPort);
                    if(false == bOperationGood)
                        return;
                    SwSmiPort = g_swSmiPort;
                    bOperationGood = RetrieveSupportStatus(CMD_INDEX_EZHEALTH , g_swSmiPort , out bFuntionPresence);
                    if (false == bOperationGood)
                        return;
                    Supported = bFuntionPresence;
                    // Uses the SwSmiPort property set above rather than the local, so the port
                    // must be stored before this call.
                    bOperationGood = RetrieceAttribute(CMD_INDEX_EZHEALTH , SwSmiPort, out bufferPhysicalAddress);
                    if (false == bOperationGood)
                        return;
                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiFile = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiFile);
                    // The whole file is read into smiFile first; the record is then chosen by
                    // signature, and its fields are copied as they are.
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE , ref smiFile, ref smiData);
                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                // Both paths end here, so the header is read from whichever port and buffer
                // address were just recorded.
                bOperationGood = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress , STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (false == bOperationGood)
                    return;

            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads from the data file only when bSmiDataFile is true and the file exists; otherwise
        /// it falls back to live queries.
        /// </summary>
        public EasyHealthHeader(bool bSmiDataFile)
        {
            bool bOperationGood = false;
            bool bFuntionPresence = false;
            int g_swSmiPort = 0;
            uint bufferPhysicalAddress = 0;
            try
            {
                // Works out as "not requested or not present". For example, true with no file on
                // disk takes the live branch, the same as passing false.
                if (false == bSmiDataFile || (true == bSmiDataFile && false == m_smiDataParser.FileExists) )
                {
                    bOperationGood = RetrieveSmiPort(out g_swSmiPort);
                    if(false == bOperationGood)
                        return;
                    SwSmiPort = g_swSmiPort;
                    bOperationGood = RetrieveSupportStatus(CMD_INDEX_EZHEALTH , SwSmiPort, out bFuntionPresence);
                    if (false == bOperationGood)
                        return;
                    Supported = bFuntionPresence;
                    bOperationGood = RetrieceAttribute(CMD_INDEX_EZHEALTH , SwSmiPort, out bufferPhysicalAddress);
                    if (false == bOperationGood)
                        return;
                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiFile = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiFile);
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE , ref smiFile, ref smiData);
                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                bOperationGood = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress , STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (false == bOperationGood)
                    return;

            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bSmiDataFile"> If Smi data collection needs to read from file then set it to true other wise false</param>
        /// <param name="smiPort">Smi port</param>
        public EasyHealthHeader(bool bSmiDataFile, int smiPort)
        {
            bool bOperationGood = false;
            bool bFuntionPresence = false;
            uint bufferPhysicalAddress = 0;
            try
            {
                if (false == bSmiDataFile || (true == bSmiDataFile && false == m_smiDataParser.FileExists) )
                {
                    // The caller's port replaces the port lookup, so only the support and
                    // attribute queries go to the firmware.
                    SwSmiPort = smiPort;
                    bOperationGood = RetrieveSupportStatus(CMD_INDEX_EZHEALTH , SwSmiPort, out bFuntionPresence);
                    if (false == bOperationGood)
                        return;
                    Supported = bFuntionPresence;
                    bOperationGood = RetrieceAttribute(CMD_INDEX_EZHEALTH , SwSmiPort, out bufferPhysicalAddress);
                    if (false == bOperationGood)
                        return;
                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiFile = new SmiDataCollection();
                    SmiData smiData = new SmiData();
                    m_smiDataParser.Read(ref smiFile);
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE , ref smiFile, ref smiData);
                    // On the file path, the port comes from the saved record and the smiPort
                    // argument is not used.
                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                bOperationGood = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress , STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (false == bOperationGood)
                    return;

            }
            catch(Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
