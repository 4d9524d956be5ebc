/*
 * Locates the health table and loads its header. Each constructor first gets the SMI port, the
 * support flag and the buffer's physical address. It gets them either by live queries
 * (RetrieveSmiPort, RetrieveSupportStatus, RetrieceAttribute) or from the SMI data file entry that
 * matches the signature. It then calls RetrieveHeaderInfo to fill m_ezsHeader. The constructors
 * differ only in how that source is chosen: the default uses the file whenever it exists, the
 * second lets the caller force live queries, and the third takes the port from the caller.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class EasyHealthHeader : EasyFunctionHeader
    {
        // -------------------------------------
        private const string STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        // -------------------------------------
        private const UInt32 CMD_INDEX_EZHEALTH = 99;
        // -------------------------------------
        public EasyHealthHeader()
        {
            bool bSupported = false;
            Int32 nSmiPort = 0;
            UInt64 physicalAddress = 0;

            try
            {
                if (m_smiDataParser.FileExists == false)
                {
                    if (RetrieveSmiPort(out nSmiPort) == false) return;
                    SwSmiPort = nSmiPort;

                    // Support is stored as reported, even when false. The address query still runs
                    // afterwards.
                    if (RetrieveSupportStatus(CMD_INDEX_EZHEALTH, nSmiPort, out bSupported) == false) return;
                    Supported = bSupported;

                    if (RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out physicalAddress) == false) return;
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    // Whatever RetrieveSmiData leaves in smiData is copied without a success
                    // check, so the file branch always reaches RetrieveHeaderInfo.
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref smiDataCollection, ref smiData);
                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;
                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // ------------------------
                RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                // ------------------------
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The condition comes down to: use live queries unless the file was asked for and exists.
        /// Asking for the file when it is missing falls back to live queries.
        /// </summary>
        public EasyHealthHeader(bool bSmiDataFile)
        {
            bool bSupported = false;
            Int32 nSmiPort = 0;
            UInt64 physicalAddress = 0;

            try
            {
                if (bSmiDataFile == false || (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    if (RetrieveSmiPort(out nSmiPort) == false) return;
                    SwSmiPort = nSmiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZHEALTH, SwSmiPort, out bSupported) == false) return;
                    Supported = bSupported;

                    if (RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out physicalAddress) == false) return;
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref smiDataCollection, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;

                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // ------------------------
                RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                // ------------------------
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The caller's port is used instead of RetrieveSmiPort and stored as given. In the file
        /// branch it is replaced by the port from the file.
        /// </summary>
        public EasyHealthHeader(bool bSmiDataFile, Int32 smiPort)
        {
            bool bSupported = false;
            UInt64 physicalAddress = 0;

            try
            {
                if (bSmiDataFile == false || (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    SwSmiPort = smiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZHEALTH, SwSmiPort, out bSupported) == false) return;
                    Supported = bSupported;

                    if (RetrieceAttribute(CMD_INDEX_EZHEALTH, SwSmiPort, out physicalAddress) == false) return;
                    BufferPhysicalAddress = physicalAddress;
                }
                else
                {
                    SmiDataCollection smiDataCollection = new SmiDataCollection();
                    SmiData smiData = new SmiData();

                    m_smiDataParser.Read(ref smiDataCollection);

                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref smiDataCollection, ref smiData);

                    SwSmiPort = smiData.Port;
                    Supported = smiData.Supported;

                    BufferPhysicalAddress = smiData.BufferPhysicalAddress;
                }

                // ------------------------
                RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, SwSmiPort, BufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                // ------------------------
            }
            catch
            {
                throw;
            }
        }
    }
}
