/*
 * Reads the EasyHealth header in three steps: find the software SMI port, the support flag and the
 * buffer's physical address, then pass them with command index 0x63 and the "$HEALTH$" signature
 * to RetrieveHeaderInfo, which fills m_ezsHeader. These three values come either from live SMI
 * queries or from the entry for the signature in a parsed SMI data file. The three constructors
 * differ only in whether the file may be used and whether the caller supplies the port. If a live
 * query fails, the constructor returns at once, so later values and the header stay unset.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    /// <summary>
    /// The easy health header class.
    /// </summary>
    /// <remarks>
    /// The easy health header.
    /// </remarks>
    internal class EasyHealthHeader : EasyFunctionHeader
    {
        #region Fields (3) 

        /// <summary>
        /// EasyHealth signature
        /// </summary>
        private const string STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        /// <summary>
        /// The command index is passed to each live SMI query and to RetrieveHeaderInfo, so all of
        /// them address the EasyHealth function.
        /// </summary>
        private const uint CMD_INDEX_EZHEALTH = 0x63; /// 0x63; EasyHealth
        #endregion

        #region Constructors (3) 

        /// <summary>
        /// Initializes a new instance of the EasyHealthHeader class.
        /// </summary>
        /// <remarks>
        /// The easy health header.
        /// </remarks>
        public EasyHealthHeader()
        {
            // These defaults stand only until the out arguments of the query calls overwrite them.
            bool bSupported = false;
            int smiPort = 0;
            uint bufferAddress = 0;

            try
            {
                // The parameterless form uses the data file whenever one exists and falls back to
                // live SMI queries only when it does not.
                if (!m_smiDataParser.FileExists)
                {
                    // Each query depends on the one before: the port feeds the support and
                    // attribute queries. A false result returns early, leaving Supported and
                    // BufferPhysicalAddress as they were and skipping RetrieveHeaderInfo.
                    if (!RetrieveSmiPort(out smiPort)) { return; }
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZHEALTH, smiPort, out bSupported)) { return; }
                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out bufferAddress)) { return; }
                    BufferPhysicalAddress = bufferAddress;
                }
                else // Parse from SMI data files
                {
                    SmiDataCollection pSmiDataCollection = new SmiDataCollection();
                    SmiData pSmiData = new SmiData();

                    // The whole file is read into the collection, and RetrieveSmiData then copies
                    // the entry matching the signature into pSmiData.
                    m_smiDataParser.Read(ref pSmiDataCollection);

                    RetrieveSmiData(
                        STR_EZHEALTH_SIGNATURE, 
                        ref pSmiDataCollection, 
                        ref pSmiData);

                    SwSmiPort = pSmiData.Port;
                    Supported = pSmiData.Supported;
                    BufferPhysicalAddress = pSmiData.BufferPhysicalAddress;
                }

                // This runs after either branch, using whatever port and address that branch
                // stored.
                RetrieveHeaderInfo(
                    CMD_INDEX_EZHEALTH,
                    SwSmiPort,
                    BufferPhysicalAddress,
                    STR_EZHEALTH_SIGNATURE,
                    out m_ezsHeader);
            }
            catch { throw; }
        }

        public EasyHealthHeader(bool bSmiDataFile)
        {
            bool bSupported = false;
            int smiPort = 0;
            uint bufferAddress = 0;

            try
            {
                // With bSmiDataFile false, live queries run even if a file exists; with true and a
                // file present, the file is used; with true and no file, it falls back to live
                // queries.
                if(!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {

                    if (!RetrieveSmiPort(out smiPort)) { return; }
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZHEALTH, SwSmiPort, out bSupported)) { return; }
                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out bufferAddress)) { return; }
                    BufferPhysicalAddress = bufferAddress;
                }
                else // Parse from SMI data files
                {
                    SmiDataCollection pSmiDataCollection = new SmiDataCollection();
                    SmiData pSmiData = new SmiData();

                    m_smiDataParser.Read(ref pSmiDataCollection);

                    RetrieveSmiData(
                        STR_EZHEALTH_SIGNATURE, 
                        ref pSmiDataCollection, 
                        ref pSmiData);

                    SwSmiPort = pSmiData.Port;
                    Supported = pSmiData.Supported;
                    BufferPhysicalAddress = pSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(
                    CMD_INDEX_EZHEALTH, 
                    SwSmiPort,
                    BufferPhysicalAddress,
                    STR_EZHEALTH_SIGNATURE, 
                    out m_ezsHeader);
            }
            catch { throw; }
        }

        /// <summary>
        /// A caller-supplied port replaces the RetrieveSmiPort lookup. In the file branch, the port
        /// read from the file overwrites it.
        /// </summary>
        public EasyHealthHeader(bool bSmiDataFile, int smiPort)
        {
            bool bSupported = false;
            uint bufferAddress = 0;

            try
            {
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZHEALTH, SwSmiPort, out bSupported)) { return; }
                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out bufferAddress)) { return; }
                    BufferPhysicalAddress = bufferAddress;
                }
                else // Parse from SMI data files
                {
                    SmiDataCollection pSmiDataCollection = new SmiDataCollection();
                    SmiData pSmiData = new SmiData();

                    // If the file is used, the caller's port plays no part in the support flag or
                    // buffer address.
                    m_smiDataParser.Read(ref pSmiDataCollection);

                    RetrieveSmiData(
                        STR_EZHEALTH_SIGNATURE,
                        ref pSmiDataCollection,
                        ref pSmiData);

                    SwSmiPort = pSmiData.Port;
                    Supported = pSmiData.Supported;
                    BufferPhysicalAddress = pSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(
                    CMD_INDEX_EZHEALTH,
                    SwSmiPort,
                    BufferPhysicalAddress,
                    STR_EZHEALTH_SIGNATURE,
                    out m_ezsHeader);
            }
            catch { throw; }
        }
        #endregion
    }
}
