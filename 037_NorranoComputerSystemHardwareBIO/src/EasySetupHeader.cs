/*
 * Finds the Easy Setup function's SMI port, support flag and data buffer physical address, then
 * reads its header. The values come either from the cached SMI data file or from live SMI queries.
 * In the live path SwSmiPort, Supported and BufferPhysicalAddress are filled in that order,
 * because each query uses the port found first. Both paths end by passing the stored values and
 * "$EZSETUP" to RetrieveHeaderInfo, which fills m_ezsHeader. The constructors differ only in how
 * the source is chosen and whether the port is discovered or given.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class EasySetupHeader : EasyFunctionHeader
    {
        /// <summary>
        /// This is the key looked up in the cached entries and the signature passed to
        /// RetrieveHeaderInfo.
        /// </summary>
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";
        private const uint CMD_INDEX_EZSETUP = 101;

        /// <summary>
        /// This constructor uses the cache file whenever it exists, and a live query cannot be
        /// forced through it.
        /// </summary>
        public EasySetupHeader()
        {
            bool bSupport = false;
            int iSmiPort = 0;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                if (m_smiDataParser.FileExists == false)
                {
                    // A failed port lookup returns at once, so this constructor sets neither
                    // Supported, BufferPhysicalAddress nor the header.
                    if (RetrieveSmiPort(out iSmiPort) == false)
                        return;
                    SwSmiPort = iSmiPort;

                    // This uses the port just stored, and a failure also skips the address query
                    // and the header read.
                    if (RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupport) == false)
                        return;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    // This fills oSmiData from the matching entry or from a fallback entry, and an
                    // empty collection throws ArgumentException.
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                // This runs only when every earlier step succeeded, and it reads the stored
                // properties rather than the locals.
                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Passing false forces the live SMI path even when the cache file exists, while true
        /// behaves like the parameterless constructor.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile)
        {
            bool bSupport = false;
            int iSmiPort = 0;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                // The second clause reduces to the file being absent, so the cache is used only
                // for an explicit true with an existing file.
                if ((bSmiDataFile == false) ||
                    (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    if (RetrieveSmiPort(out iSmiPort) == false)
                        return;
                    SwSmiPort = iSmiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupport) == false)
                        return;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The port comes from the caller instead of being discovered.
        /// EasyTableComWrapper.UpdateFile passes false with the health header's port, so a single
        /// port lookup serves every function.
        /// </summary>
        public EasySetupHeader(bool bSmiDataFile, int smiPort)
        {
            bool bSupport = false;
            ulong uBufferPhysicalAddress = 0;
            try
            {
                //  Here is the secondary function call ( share memory and SMI method )  
                if ((bSmiDataFile == false) ||
                    (bSmiDataFile == true && m_smiDataParser.FileExists == false))
                {
                    SwSmiPort = smiPort;

                    if (RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort, out bSupport) == false)
                        return;
                    Supported = bSupport;

                    if (RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort, out uBufferPhysicalAddress) == false)
                        return;
                    BufferPhysicalAddress = uBufferPhysicalAddress;
                }
                else
                {
                    // In this branch the cached entry's port replaces the smiPort argument.
                    SmiDataCollection oSmiDatas = new SmiDataCollection();
                    SmiData oSmiData = new SmiData();

                    m_smiDataParser.Read(ref oSmiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref oSmiDatas, ref oSmiData);

                    SwSmiPort = oSmiData.Port;
                    Supported = oSmiData.Supported;
                    BufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort, BufferPhysicalAddress, STR_EZSETUP_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This copies the first entry whose Signature equals the given one exactly (ordinal,
        /// case-sensitive). If none matches, it copies the port, support flag and address from the
        /// last entry with a nonzero address, or from entry 0 if none has one, and Signature is not
        /// copied. For example, addresses 0x1000, 0, 0x2000 with no match select index 2, and
        /// all-zero addresses select index 0.
        /// </summary>
        protected override void RetrieveSmiData(string signature, ref SmiDataCollection pSmiDatas, ref SmiData pSmiData)
        {
            bool bFound = false;
            int iCount = 0;
            int iSignatureCounter = -1;

            if (signature.Length == 0)
                throw new ArgumentException();

            if (pSmiDatas.Count == 0)
                throw new ArgumentException();

            iCount = pSmiDatas.Count;

            for (int i = 0; i < iCount; i++)
            {
                if (pSmiDatas[i].Signature == signature)
                {
                    bFound = true;
                    pSmiData.Signature = pSmiDatas[i].Signature;
                    pSmiData.Supported = pSmiDatas[i].Supported;
                    pSmiData.Port = pSmiDatas[i].Port;
                    pSmiData.BufferPhysicalAddress = pSmiDatas[i].BufferPhysicalAddress;
                    break;
                }
                else
                {
                    if (pSmiDatas[i].BufferPhysicalAddress > 0)
                        iSignatureCounter = i;
                }
            }

            if (bFound == false)
            {
                if (pSmiDatas.Count > 0)
                {
                    // -1 means no entry had a nonzero address.
                    if (iSignatureCounter == -1)
                        iSignatureCounter = 0;

                    pSmiData.BufferPhysicalAddress = pSmiDatas[iSignatureCounter].BufferPhysicalAddress;
                    pSmiData.Supported = pSmiDatas[iSignatureCounter].Supported;
                    pSmiData.Port = pSmiDatas[iSignatureCounter].Port;
                }
            }
        }
    }
}
