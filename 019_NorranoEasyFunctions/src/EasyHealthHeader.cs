/*
 * Finds out whether the firmware offers the health function and where its buffer lives, then reads
 * the buffer header into m_ezsHeader. The SMI port, support flag and buffer physical address come
 * either from live calls using command 99 or from the saved SMI data file entry with the
 * "$HEALTH$" signature. The constructors differ only in when the file is used and where the port
 * comes from. A failed step returns at once, leaving later fields at their defaults, so the header
 * is left unread.
 */
using System;
using Norrano.SystemManagement;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Class EasyHealthHeader retrieve the siganture, length, revision, a
    /// ttribute and checksum from EasyHealth header.
    /// </summary>
    internal class EasyHealthHeader : EasyFunctionHeader
    {
        /// <summary>
        /// the signature of EasyHealth
        /// </summary>
        private const String STR_EZHEALTH_SIGNATURE = "$HEALTH$";
        /// <summary>
        /// SWSMI command to retrieve EasyHealth descriptors
        /// </summary>
        private const UInt32 CMD_INDEX_EZHEALTH = 99;

        /// <summary>
        /// Uses the data file whenever it exists.
        /// </summary>
        public EasyHealthHeader()
        {
            Boolean bRet = false;

            try
            {
                // The live steps run in order because each needs the previous result: the port,
                // then the support status on that port, then the buffer address.
                if (!m_smiDataParser.FileExists)
                {
                    bRet = RetrieveSmiPort(ref m_smiPort);
                    if (!bRet)
                        return;
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZHEALTH, m_smiPort, out m_supported);
                    if (!bRet)
                        return;
                    bRet = RetrieceAttribute(CMD_INDEX_EZHEALTH, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bRet)
                        return;
                }
                else
                {
                    SmiDataCollection oSmiDataCollection = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    // Picks the collection entry whose signature matches; its port, support flag
                    // and address replace the live queries.
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }
                
                // Runs after either branch and uses the port and address just set.
                bRet = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, m_smiPort, m_bufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
            }
            catch (System.Exception)
            { throw; }
        }

        /// <summary>
        /// Passing false forces the live queries even when the data file exists.
        /// </summary>
        public EasyHealthHeader(Boolean bSmiDataFile)
        {
            Boolean bRet = false;

            try
            {
                // Reduces to: not asked to use the file, or the file is absent.
                if ((!bSmiDataFile) || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    bRet = RetrieveSmiPort(ref m_smiPort);
                    if (!bRet)
                        return;
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZHEALTH, m_smiPort, out m_supported);
                    if (!bRet)
                        return;
                    bRet = RetrieceAttribute(CMD_INDEX_EZHEALTH, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bRet)
                        return;
                }
                else
                {
                    SmiDataCollection oSmiDataCollection = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                bRet = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, m_smiPort, m_bufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
            }
            catch (System.Exception)
            { throw; }
        }

        /// <summary>
        /// A caller-supplied port skips port discovery. In the file branch the file's port replaces
        /// smiPort.
        /// </summary>
        public EasyHealthHeader(Boolean bSmiDataFile, Int32 smiPort)
        {
            Boolean bRet = false;

            try
            {
                if ((!bSmiDataFile) || (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    m_smiPort = smiPort;
                    bRet = RetrieveSupportStatus(CMD_INDEX_EZHEALTH, m_smiPort, out m_supported);
                    if (!bRet)
                        return;
                    bRet = RetrieceAttribute(CMD_INDEX_EZHEALTH, m_smiPort, out m_bufferPhysicalAddress);
                    if (!bRet)
                        return;
                }
                else
                {
                    SmiDataCollection oSmiDataCollection = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(STR_EZHEALTH_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                bRet = RetrieveHeaderInfo(CMD_INDEX_EZHEALTH, m_smiPort, m_bufferPhysicalAddress, STR_EZHEALTH_SIGNATURE, out m_ezsHeader);
                if (!bRet)
                    return;
            }
            catch (System.Exception)
            { throw; }
        }
    }
}
