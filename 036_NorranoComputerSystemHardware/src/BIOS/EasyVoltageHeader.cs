/*
 * Fills in the SMI port, support flag and buffer physical address for the functions identified by
 * the $EZVOLT$ signature and command index 98. It then reads the header at that address into
 * m_ezsHeader. The values come either from live retrieval calls or from the collection read
 * through m_smiDataParser, looked up with the signature. The three constructors differ only in
 * when the parser is used and where the port comes from. Each returns early at the first step that
 * reports failure, so properties assigned after that step keep their prior values.
 */
namespace Norrano.ComputerSystemHardware.BIOS
{
    internal class EasyVoltageHeader : EasyFunctionHeader
    {
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        private const uint CMD_INDEX_EZVOLT = 98;

        /// <summary>
        /// Uses the parser's data whenever its file exists. Otherwise it retrieves the port,
        /// support flag and buffer address in that order, because the support and attribute queries
        /// both take the port found first.
        /// </summary>
        public EasyVoltageHeader()
        {
            bool bStatus = false;
            bool bSupported = false;
            int port = 0;
            uint physicalAddress = 0;

            try
            {
                if (m_smiDataParser.FileExists == false)
                {
                    bStatus = RetrieveSmiPort(out port);
                    if (bStatus == false)
                    {
                        return;
                    }
                    SwSmiPort = port;

                    bStatus = RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bSupported);
                    if (bStatus == false)
                    {
                        return;
                    }
                    Supported = bSupported;

                    bStatus = RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out physicalAddress);
                    if (bStatus == false)
                    {
                        return;
                    }
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    // The parser's Read fills the collection, which is then searched with the
                    // signature. The matching entry supplies all three properties at once.
                    SmiDataCollection searator = new SmiDataCollection();
                    SmiData data = new SmiData();

                    m_smiDataParser.Read(ref searator);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref searator, ref data);

                    SwSmiPort = data.Port;
                    Supported = data.Supported;
                    BufferPhysicalAddress = data.BufferPhysicalAddress;
                }

                // Runs after either branch, so the header read uses the port and address just
                // assigned above.
                bStatus = RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (bStatus == false)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        } //ctor.

        /// <summary>
        /// The condition reduces to "not bSmiDataFile, or no file". Passing false forces live
        /// retrieval even when the file exists, while passing true behaves like the parameterless
        /// constructor.
        /// </summary>
        public EasyVoltageHeader(bool bSmiDataFile)
        {
            bool bStatus = false;
            bool bSupported = false;
            int port = 0;
            uint physicalAddress = 0;

            try
            {
                if ((bSmiDataFile == false) || (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    bStatus = RetrieveSmiPort(out port);
                    if (bStatus == false)
                    {
                        return;
                    }
                    SwSmiPort = port;

                    bStatus = RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bSupported);
                    if (bStatus == false)
                    {
                        return;
                    }
                    Supported = bSupported;

                    bStatus = RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out physicalAddress);
                    if (bStatus == false)
                    {
                        return;
                    }
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    SmiDataCollection searator = new SmiDataCollection();
                    SmiData data = new SmiData();

                    m_smiDataParser.Read(ref searator);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref searator, ref data);

                    SwSmiPort = data.Port;
                    Supported = data.Supported;
                    BufferPhysicalAddress = data.BufferPhysicalAddress;
                }

                bStatus = RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (bStatus == false)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        } //ctor.

        /// <summary>
        /// Takes the port from the caller instead of retrieving it, but only on the live branch.
        /// When bSmiDataFile is true and the file exists, smiPort is ignored and the port comes
        /// from the stored entry.
        /// </summary>
        public EasyVoltageHeader(bool bSmiDataFile, int smiPort)
        {
            bool bStatus;
            bool bSupported;

            try
            {
                if ((bSmiDataFile == false) || (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    SwSmiPort = smiPort;

                    // With the caller's port, the support query is the first step. If it reports
                    // failure, Supported and BufferPhysicalAddress stay unset.
                    bStatus = RetrieveSupportStatus(CMD_INDEX_EZVOLT, SwSmiPort, out bSupported);
                    if (bStatus == false)
                    {
                        return;
                    }
                    Supported = bSupported;

                    uint physicalAddress;

                    bStatus = RetrieceAttribute(CMD_INDEX_EZVOLT, SwSmiPort, out physicalAddress);
                    if (bStatus == false)
                    {
                        return;
                    }
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    SmiDataCollection searator = new SmiDataCollection();
                    SmiData data = new SmiData();

                    m_smiDataParser.Read(ref searator);
                    RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref searator, ref data);

                    SwSmiPort = data.Port;
                    Supported = data.Supported;
                    BufferPhysicalAddress = data.BufferPhysicalAddress;
                }

                bStatus = RetrieveHeaderInfo(CMD_INDEX_EZVOLT, SwSmiPort, BufferPhysicalAddress, STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (bStatus == false)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        } //ctor.
    } //class
} //namespace.
