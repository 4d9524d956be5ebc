/*
 * Fills an EasyFunctionHeader with the SMI port, the support flag and the buffer physical address,
 * then has RetrieveHeaderInfo read the header at that address into m_ezsHeader. The three values
 * come either from live queries or from the cache entry matching STR_EZVOLT_SIGNATURE read through
 * m_smiDataParser. Live queries run in the order port, support status, attribute, since each later
 * query needs the port. The EasyVoltageHeader constructors differ in whether the cache may be
 * used, who supplies the port, and whether failures throw or only clear Supported.
 * EasyVoltageHeaderVer48 judges support by a nonzero address and a header revision of at least 48.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /***************************************************************

       class EasyVoltageHeader
    
    ***************************************************************/
    internal class EasyVoltageHeader :
            EasyFunctionHeader
    {
        /// <summary>
        /// Passed both to RetrieveSmiData to pick the cache entry and to RetrieveHeaderInfo along
        /// with the header read.
        /// </summary>
        private const String STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        /// <summary>
        /// Command index sent with every live query in this class.
        /// </summary>
        private const UInt32 CMD_INDEX_EZVOLT = 98u;

        /// <summary>
        /// Uses the cache whenever the file exists and otherwise queries live. A failed live step
        /// returns early, leaving the header unread and any later properties at their prior values;
        /// exceptions propagate to the caller.
        /// </summary>
        public EasyVoltageHeader(
            )
        {
            Boolean status = false;
            Int32 smiPort = 0;
            UInt64 bufferPhysicalAddress = 0;

            try
            {
                if (!m_smiDataParser.FileExists)
                {
                    if (!RetrieveSmiPort(
                                out smiPort))
                    {
                        return;
                    }
                    
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out status))
                    {
                        return;
                    }

                    // Stored before the attribute query, so Supported keeps the reported status
                    // even if that query fails and the constructor returns.
                    Supported = status;

                    if (!RetrieceAttribute(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out bufferPhysicalAddress))
                    {
                        return;
                    }

                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    // The bool result is not checked; if nothing is copied into smiData, its
                    // defaults (port 0, Supported false, address 0) are what get stored below.
                    RetrieveSmiData(
                        STR_EZVOLT_SIGNATURE,   // signature
                        ref smiDataCollection,  // ref smiDataColleciton
                        ref smiData             // ref smiData
                        );

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                // Runs on both paths, but its result is ignored here, so m_ezsHeader holds
                // whatever RetrieveHeaderInfo left in it.
                RetrieveHeaderInfo(
                        CMD_INDEX_EZVOLT,           // cmdIndex
                        SwSmiPort,                  // smiPort
                        BufferPhysicalAddress,      // bufferPhysicalAddress
                        STR_EZVOLT_SIGNATURE,       // signature
                        out m_ezsHeader             // out headerMessage   
                        );
            }
            catch
            {
                // Rethrows with the original stack, so construction fails and the caller sees the
                // exception.
                throw;
            }
        }

        /// <summary>
        /// Lets the caller force live queries: with false the file is ignored even when it exists,
        /// and with true this behaves like the parameterless constructor.
        /// </summary>
        public EasyVoltageHeader(
                Boolean bSmiDataFile
                )
        {
            Boolean status = false;
            Int32 smiPort = 0;
            UInt64 bufferPhysicalAddress = 0;

            try
            {
                // Equivalent to !bSmiDataFile || !FileExists; for example, true with no file goes
                // live, and true with a file reads the cache.
                if (!bSmiDataFile
                            || (bSmiDataFile
                                    && !m_smiDataParser.FileExists)
                            )
                {
                    if (!RetrieveSmiPort(
                                out smiPort))
                    {
                        return;
                    }
                    
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out status))
                    {
                        return;
                    }

                    Supported = status;

                    if (!RetrieceAttribute(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out bufferPhysicalAddress))
                    {
                        return;
                    }

                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    RetrieveSmiData(
                        STR_EZVOLT_SIGNATURE,   // signature
                        ref smiDataCollection,  // ref smiDataColleciton
                        ref smiData             // ref smiData
                        );

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }
                RetrieveHeaderInfo(
                        CMD_INDEX_EZVOLT,           // cmdIndex
                        SwSmiPort,                  // smiPort
                        BufferPhysicalAddress,      // bufferPhysicalAddress
                        STR_EZVOLT_SIGNATURE,       // signature
                        out m_ezsHeader             // out headerMessage   
                        );
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The caller supplies the port, so no port query is made. The header result is checked,
        /// Supported is then decided by revision, and any exception is swallowed.
        /// </summary>
        public EasyVoltageHeader(
                Boolean bSmiDataFile,
                Int32 smiPort
                )
        {
            Boolean status = false;
            UInt64 bufferPhysicalAddress = 0;

            try
            {
                //如果真的是初次得到的值，即表示記憶體裡沒有東西。所以初始化建立
                if (!bSmiDataFile
                            || (bSmiDataFile
                                    && !m_smiDataParser.FileExists)
                            )
                {
                    // The given port is used as is on the live path; on the cache path it is
                    // replaced by the cached port.
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out status))
                    {
                        return;
                    }

                    Supported = status;

                    if (!RetrieceAttribute(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out bufferPhysicalAddress))
                    {
                        return;
                    }

                    BufferPhysicalAddress = bufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    RetrieveSmiData(
                        STR_EZVOLT_SIGNATURE,       // signature
                        ref smiDataCollection,      // ref smiDataColleciton
                        ref smiData                 // ref smiData
                        );

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // On failure the constructor returns with Supported still set from the status
                // query or the cache.
                if (!RetrieveHeaderInfo(
                        CMD_INDEX_EZVOLT,           // cmdIndex
                        SwSmiPort,                  // smiPort
                        BufferPhysicalAddress,      // bufferPhysicalAddress
                        STR_EZVOLT_SIGNATURE,       // signature
                        out m_ezsHeader             // out headerMessage   
                        ))
                {
                    return;
                }

                    // Overrides whatever status was reported, because only revisions 32 and 33
                    // count; revision 48, for example, gives false here, which is the case
                    // EasyVoltageHeaderVer48 accepts.
                    switch (m_ezsHeader.revision)
                    {
                        case 32:
                        case 33:
                            Supported = true;
                            break;
                        default:
                            Supported = false;
                            break;
                    }

            }
            catch
            {
                // Catches everything, including file read or parse errors on the cache path, so
                // the object is built with Supported false instead of throwing.
                Supported = false;
            }
        }
    }
  
   

    /***************************************************************

       class EasyVoltageHeaderVer48
    
    ***************************************************************/
    internal class EasyVoltageHeaderVer48 :
            EasyFunctionHeader
    {
        private const String STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        private const UInt32 CMD_INDEX_EZVOLT = 98u;

        /// <summary>
        /// Does not query the support status; support is inferred from the buffer address and then
        /// from the header revision, and any exception clears Supported.
        /// </summary>
        public EasyVoltageHeaderVer48(
                Boolean bSmiDataFile,
                Int32 smiPort
                )
        {
            UInt64 bufferPhysicalAddress = 0;

            try
            {
                //如果真的是初次得到的值，即表示記憶體裡沒有東西。所以初始化建立
                if (!bSmiDataFile
                            || (bSmiDataFile
                                    && !m_smiDataParser.FileExists)
                            )
                {
                    SwSmiPort = smiPort;

                    // Set before the attribute query so that an early return leaves it false.
                    Supported = false;

                    if (!RetrieceAttribute(
                                CMD_INDEX_EZVOLT,       // cmdIndex
                                SwSmiPort,              // smiPort
                                out bufferPhysicalAddress))
                    {
                        return;
                    }

                    BufferPhysicalAddress = bufferPhysicalAddress;

                    // A zero address means there is no buffer to read, so the function counts as
                    // unsupported.
                    Supported = (bufferPhysicalAddress == 0) ? false : true;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    RetrieveSmiData(
                        STR_EZVOLT_SIGNATURE,       // signature
                        ref smiDataCollection,      // ref smiDataColleciton
                        ref smiData                 // ref smiData
                        );

                    SwSmiPort = smiData.Port;
                    // The cached Supported flag is ignored here; only a nonzero cached address
                    // counts.
                    Supported = (smiData.BufferPhysicalAddress == 0) ? false : true;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;


                }

                // Skips the header read when there is no buffer address.
                if (!Supported)
                    return;

                if (!RetrieveHeaderInfo(
                        CMD_INDEX_EZVOLT,           // cmdIndex
                        SwSmiPort,                  // smiPort
                        BufferPhysicalAddress,      // bufferPhysicalAddress
                        STR_EZVOLT_SIGNATURE,       // signature
                        out m_ezsHeader             // out headerMessage   
                        ))
                {
                    return;
                }

                // Any revision from 48 up passes, so 48 or 50 gives true and 32 or 33 gives false,
                // the reverse of EasyVoltageHeader's check.
                Supported = m_ezsHeader.revision >= 48;
            }
            catch
            {
                // Any exception leaves the object built but unsupported.
                Supported = false;
            }
        }
    }

}
