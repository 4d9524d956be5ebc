/*
 * Reads a smart fan group number from firmware through a software SMI call. The constructor first
 * settles the SMI port and buffer address, then loads the header info. When no SMI data file
 * exists it queries the port live; otherwise it takes port, support flag and address from the file
 * entry matched by signature. GetGroupNumber later reuses that stored port, and the call only
 * succeeds if the port is nonzero.
 */
using System;
using System.Reflection;

namespace Norrano.EasyFunctions
{
    class EasySmartFanGroupId : EasyFunctionHeader
    {
        private const string STR_EZSMARTFAN_SIGNATURE = "$EZVOLT$";
        private const uint CMD_INDEX_EZSMARTFAN = 0x64;

        public EasySmartFanGroupId()
        {
            bool Result = false;

            try
            {
                #region Read header

                // Get SW SMI Port
                if (!m_smiDataParser.FileExists)
                {
                    // If the port lookup fails, the constructor stops here and the header info is
                    // never read.
                    Result = RetrieveSmiPort(ref m_smiPort);
                    if (!Result) return;

                    // On the live path only the port is queried. Support is forced to false and
                    // the buffer address to 0 before the header info is read.
                    m_supported = false;
                    m_bufferPhysicalAddress = 0;
                }
                else
                {
                    Norrano.EasyFunctions.DataStructure.SmiDataCollection oSmiDataCollection = new DataStructure.SmiDataCollection();
                    Norrano.EasyFunctions.DataStructure.SmiData oSmiData = new DataStructure.SmiData();
                    m_smiDataParser.Read(ref oSmiDataCollection);
                    RetrieveSmiData(EasySmartFanGroupId.STR_EZSMARTFAN_SIGNATURE, ref oSmiDataCollection, ref oSmiData);
                    m_smiPort = oSmiData.Port;
                    m_supported = oSmiData.Supported;
                    m_bufferPhysicalAddress = oSmiData.BufferPhysicalAddress;
                }


                // Retrieve headerInfo
                Result = RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, m_smiPort, m_bufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
                if (!Result) return;
                #endregion
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(string.Format("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Returns whatever RetrieveGroupNumber reports. Exceptions are logged with the method name
        /// and rethrown.
        /// </summary>
        public bool GetGroupNumber(out uint pGroupNumber)
        {
            bool bRet = false;

            try
            {
                bRet = RetrieveGroupNumber(CMD_INDEX_EZSMARTFAN, m_smiPort, out pGroupNumber);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(string.Format("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                throw;
            }
            return bRet;
        }

        #region Helper

        protected bool RetrieveGroupNumber(uint functionIndex, int smiPort, out uint pGroupNumber)
        {
            #region Read group number

            bool bRet = false;

            uint pInputAX_inout = 0;
            uint pInputBX = 0;
            uint pInputCX = 0; 
            uint pInputDX = 0; 
            uint pInputSi = 0; 
            uint pInputDi = 0; 
            uint pInputBP = 0;
            pGroupNumber = 0;

            // A zero port skips the SMI call, giving false with a group number of 0.
            if (smiPort == 0) return bRet;

            try
            {
                // AX carries the read/write command plus the function index, for example
                // NORRANO_CMD_READ_WRITE + 0x64.
                pInputAX_inout = NativeDataStructure.NORRANO_CMD_READ_WRITE + functionIndex;

                // default value
                pInputBX = 0x00;
                pInputCX = 0x00;
                pInputDX = 0x00;
                pInputSi = 0x00;
                pInputDi = 0x00;
                pInputBP = 0x00;

                // Besides AX, DX is the only register given a non-zero value. It carries the port
                // the SMI command is issued on.
                pInputDX = (uint)smiPort;
                if (!NativeYccMethods.SMICmd(
                    ref pInputAX_inout,
                    ref pInputBX,
                    ref pInputCX,
                    ref pInputDX,
                    ref pInputSi,
                    ref pInputDi,
                    ref pInputBP))
                {
                    return bRet;
                }

                // AX comes back holding a status. Anything other than 0 is treated as failure,
                // even when SMICmd itself returned true.
                if (pInputAX_inout != 0) return bRet;

                // On success BX holds the group number, so a return with BX = 3 gives pGroupNumber
                // 3.
                pGroupNumber = pInputBX;

                bRet = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(string.Format("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                throw;
            }

            return bRet;
            #endregion
        }
        #endregion
    }
}
