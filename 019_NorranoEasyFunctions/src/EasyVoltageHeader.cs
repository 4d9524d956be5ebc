/*
 * Fills the inherited port, support flag, buffer address and header fields for the easy voltage
 * function when constructed. The first three come from one of two sources. One is live calls to
 * the base class's SMI retrieval methods, made in order because each needs the previous result.
 * The other is the saved SMI data file, from which the entry matching the signature is copied.
 * Either way the header is then read using the port and buffer address. A failed step makes the
 * constructor return early without error, leaving later fields as the base class left them;
 * exceptions propagate unchanged.
 */
using System;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// EasyVoltage 支援判斷。
    /// </summary>
    internal class EasyVoltageHeader : EasyFunctionHeader
    {
        /// <summary>
        /// Passed both to RetrieveSmiData to choose the saved entry and to RetrieveHeaderInfo.
        /// </summary>
        private const string STR_EZVOLT_SIGNATURE = "$EZVOLT$";
        /// <summary>
        /// Command index handed to every live support, attribute and header call.
        /// </summary>
        private const uint CMD_INDEX_EZVOLT = 0x62;

        /// <summary>
        /// Uses the data file whenever it exists, with no way for the caller to force the live
        /// path.
        /// </summary>
        public EasyVoltageHeader()
        {
            bool bResult = false;
            try
            {
                if (!this.m_smiDataParser.FileExists)
                {
                    // The port comes first: the support and attribute calls below both need it.
                    bResult = this.RetrieveSmiPort(ref m_smiPort);
                    if (!bResult)
                    {
                        return;
                    }

                    bResult = this.RetrieveSupportStatus(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_supported);
                    if (!bResult)
                    {
                        return;
                    }

                    // The buffer address obtained here is what gets passed to RetrieveHeaderInfo.
                    bResult = this.RetrieceAttribute(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_bufferPhysicalAddress);
                    if (!bResult)
                    {
                        return;
                    }
                }
                else
                {
                    DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    DataStructure.SmiData oSmiData = new DataStructure.SmiData();

                    this.m_smiDataParser.Read(ref oSmiDataCollection);
                    this.RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref oSmiDataCollection, ref oSmiData);

                    this.m_smiPort = oSmiData.Port;
                    this.m_supported = oSmiData.Supported;
                    this.m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                // Runs on both paths, so even with the data file the header is read through the
                // saved port and address.
                bResult = this.RetrieveHeaderInfo(CMD_INDEX_EZVOLT, this.m_smiPort, this.m_bufferPhysicalAddress,
                                                  STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (!bResult)
                {
                    return;
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so callers see the same
                // exception as without this catch.
                throw;
            }
        }

        /// <summary>
        /// EasyVoltage 支援判斷， 可指定是否使用 SMI 資料檔。
        /// </summary>
        public EasyVoltageHeader(bool bSmiDataFile)
        {
            bool bResult = false;
            try
            {
                // Takes the live path unless a file is both requested and present: false gives
                // live, true with no file gives live, true with a file gives file data.
                if (!bSmiDataFile ||
                    (bSmiDataFile && !this.m_smiDataParser.FileExists))
                {
                    bResult = this.RetrieveSmiPort(ref this.m_smiPort);
                    if (!bResult)
                    {
                        return;
                    }

                    bResult = this.RetrieveSupportStatus(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_supported);
                    if (!bResult)
                    {
                        return;
                    }

                    bResult = this.RetrieceAttribute(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_bufferPhysicalAddress);
                    if (!bResult)
                    {
                        return;
                    }
                }
                else
                {
                    DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    DataStructure.SmiData oSmiData = new DataStructure.SmiData();

                    this.m_smiDataParser.Read(ref oSmiDataCollection);
                    this.RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref oSmiDataCollection, ref oSmiData);

                    this.m_smiPort = oSmiData.Port;
                    this.m_supported = oSmiData.Supported;
                    this.m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                bResult = this.RetrieveHeaderInfo(CMD_INDEX_EZVOLT, this.m_smiPort, this.m_bufferPhysicalAddress,
                                                  STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (!bResult)
                {
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// EasyVoltage 支援判斷， 使用已知的 SMI port。
        /// </summary>
        public EasyVoltageHeader(bool bSmiDataFile, int smiPort)
        {
            bool bResult = false;
            try
            {
                if (!bSmiDataFile ||
                    (bSmiDataFile && !this.m_smiDataParser.FileExists))
                {
                    // The given port replaces the RetrieveSmiPort call, but only on the live path.
                    this.m_smiPort = smiPort;

                    bResult = this.RetrieveSupportStatus(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_supported);
                    if (!bResult)
                    {
                        return;
                    }

                    bResult = this.RetrieceAttribute(CMD_INDEX_EZVOLT, this.m_smiPort, out this.m_bufferPhysicalAddress);
                    if (!bResult)
                    {
                        return;
                    }
                }
                else
                {
                    DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    DataStructure.SmiData oSmiData = new DataStructure.SmiData();

                    this.m_smiDataParser.Read(ref oSmiDataCollection);
                    this.RetrieveSmiData(STR_EZVOLT_SIGNATURE, ref oSmiDataCollection, ref oSmiData);

                    // On the file path the saved port overwrites whatever smiPort argument was
                    // passed.
                    this.m_smiPort = oSmiData.Port;
                    this.m_supported = oSmiData.Supported;
                    this.m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }

                bResult = this.RetrieveHeaderInfo(CMD_INDEX_EZVOLT, this.m_smiPort, this.m_bufferPhysicalAddress,
                                                  STR_EZVOLT_SIGNATURE, out m_ezsHeader);
                if (!bResult)
                {
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
