/*
 * Gathers what EasySetupData needs to reach the firmware's setup buffer: a port, whether command
 * 101 is supported, and the buffer's physical address. Each constructor obtains these either by
 * live queries through RetrieveSmiPort, RetrieveSupportStatus and RetrieceAttribute, or from the
 * "$EZSETUP" entry of the file read by m_smiDataParser. RetrieveHeaderInfo then reads the buffer
 * header into m_ezsHeader. A failed live step returns early, leaving the remaining properties at
 * their defaults.
 */
namespace Norrano.ComputerSystemHardware.BIOS
{
    internal class EasySetupHeader : EasyFunctionHeader
    {
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";

        private const uint CMD_INDEX_EZSETUP = 101;
        
        /// <summary>
        /// Uses the data file whenever m_smiDataParser reports that it exists; otherwise the port
        /// is discovered and both queries are sent to it.
        /// </summary>
        public EasySetupHeader()
            : base()
        {
            bool bRet = false;

            bRet = false;
            bool bSupported;
            int smiport = 0;
            uint dataBufferPhysicalAddress = 0;

            try
            {
                // Each live step depends on the one before: the support query and the address
                // query both go to the port found first.
                if (!m_smiDataParser.FileExists)
                {
                    //Get Smi port
                    bRet = RetrieveSmiPort(out smiport);
                    if (!bRet)
                        return;
                    this.SwSmiPort = smiport;

                    //Determine if this feature is supported
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupported);
                    if (!bRet)
                        return;
                    Supported = bSupported;

                    bRet = RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out dataBufferPhysicalAddress);
                    if (!bRet)
                        return;
                    BufferPhysicalAddress = dataBufferPhysicalAddress;
                }
                else 
                {
                    //parse SmiDataFile
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    // RetrieveSmiData fills smiData from the entry matching the signature, and its
                    // port, support flag and address stand in for the live queries.
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE,  ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // Runs after either branch, including when Supported came back false.
                bRet = RetrieveHeaderInfo (CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
       
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// A false bSmiDataFile forces the live queries even when a data file exists; true uses the
        /// file only when it is present.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile)
            : base()
        {
            bool bRet = false;

            bRet = false;
            bool bSupported;
            int smiport = 0;
            uint dataBufferPhysicalAddress = 0;

            try
            {
                // Equivalent to !bSmiDataFile || !FileExists, so the live branch runs unless a
                // file was requested and exists.
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    //Get Smi port
                    bRet = RetrieveSmiPort(out smiport);
                    if (!bRet)
                        return;
                    this.SwSmiPort = smiport;

                    //Determine if this feature is supported
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupported);
                    if (!bRet)
                        return;
                    Supported = bSupported;

                    bRet = RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out dataBufferPhysicalAddress);
                    if (!bRet)
                        return;
                    BufferPhysicalAddress = dataBufferPhysicalAddress;
                }
                else
                {
                    //parse SmiDataFile
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                bRet = RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Takes the port from the caller instead of discovering it; the live queries use that
        /// port, while the file branch replaces it with the file's port.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile, int smiPort)
            : base()
        {
            bool bRet = false;

            bRet = false;
            bool bSupported;
            uint dataBufferPhysicalAddress = 0;

            try
            {
                if (!bSmiDataFile || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    this.SwSmiPort = smiPort;

                    //Determine if this feature is supported
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupported);
                    if (!bRet)
                        return;
                    Supported = bSupported;

                    bRet = RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out dataBufferPhysicalAddress);
                    if (!bRet)
                        return;
                    BufferPhysicalAddress = dataBufferPhysicalAddress;
                }
                else
                {
                    //parse SmiDataFile
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                bRet = RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
            }
            catch
            {
                throw;
            }

        }
    }
} 
