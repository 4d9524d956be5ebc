/*
 * Determines the Easy Smart Fan function's SMI port, support flag and buffer physical address,
 * then reads its header into m_ezsHeader with command index 100. The values come from the cached
 * file entry for "$SMTFAN$" or from live SMI queries. In the live path each query uses the port
 * found before it, and any failed step returns early, so the later values and the header stay
 * unset. The parameterless overload uses the file whenever it exists, the bool overload allows
 * forcing live queries, and the third overload also takes the port from the caller.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Provides a method of accessing the Easy Smart Fan header.
    /// </summary>
    internal class EasySmartFanHeader : EasyFunctionHeader
    {
        /// <summary>
        /// This is the key for the cached entry and the signature passed to RetrieveHeaderInfo, and
        /// EasySmartFanData uses the same value.
        /// </summary>
        private const string STR_EZSMARTFAN_SIGNATURE = "$SMTFAN$";
        private const uint CMD_INDEX_EZSMARTFAN = 100;

        public EasySmartFanHeader()
        {
            bool bSupport = false;
            int iSmiPort = 0;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                if (m_smiDataParser.FileExists == false)
                {
                    // A failed port lookup leaves Supported, BufferPhysicalAddress and the header
                    // unread.
                    if (RetrieveSmiPort(out iSmiPort) == false)
                        return;
                    SwSmiPort = iSmiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, SwSmiPort, out bSupport) == false)
                        return;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSMARTFAN, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return ;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    // This reads every cached entry and then picks this function's values through
                    // the inherited RetrieveSmiData.
                    RetrieveSmiData(STR_EZSMARTFAN_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, SwSmiPort, BufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        public EasySmartFanHeader(bool bSmiDataFile)
        {
            bool bSupport = false;
            int iSmiPort = 0;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                // The live path runs when the caller passes false or when the file is missing, so
                // only an explicit true with an existing file uses the cache.
                if ((bSmiDataFile == false) ||
                    (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    if (RetrieveSmiPort(out iSmiPort) == false)
                        return;
                    SwSmiPort = iSmiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, SwSmiPort, out bSupport) == false)
                        return ;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSMARTFAN, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return ;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    RetrieveSmiData(STR_EZSMARTFAN_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, SwSmiPort, BufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// EasyTableComWrapper.UpdateFile calls this with false and the health header's port, so
        /// the smart fan entry it writes comes from a live query on that single port.
        /// </summary>
        public EasySmartFanHeader(bool bSmiDataFile, int smiPort)
        {
            bool bSupport = false;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                //  Here is the secondary function call ( share memory and SMI method )  
                if ((bSmiDataFile == false) ||
                    (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    // The supplied port is used as is, and in the cached branch it is ignored in
                    // favour of the entry's port.
                    SwSmiPort = smiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZSMARTFAN, SwSmiPort, out bSupport) == false)
                        return ;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSMARTFAN, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return ;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    RetrieveSmiData(STR_EZSMARTFAN_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, SwSmiPort, BufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }
    }
}
