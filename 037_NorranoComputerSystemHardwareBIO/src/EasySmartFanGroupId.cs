/*
 * Finds the SMI port for the fan group count query, either from the cache file's "$EZSETUP" entry
 * or by port discovery, then asks firmware for the number of fan groups. Unlike the header
 * classes, the live path makes no support or buffer query; it sets Supported to false and the
 * address to 0 before reading the header. GetGroupNumber turns every failure, including
 * exceptions, into false with a group number of 0.
 */
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class EasySmartFanGroupId : EasyFunctionHeader
    {
        private const string STR_EZSMARTFAN_SIGNATURE = "$EZSETUP";
        private const uint CMD_INDEX_EZSMARTFAN = 100;

        public EasySmartFanGroupId()
        {
            int iSmiPort = 0;
            try
            {
                if (m_smiDataParser.FileExists == false)
                {
                    if (RetrieveSmiPort(out iSmiPort) == false)
                        return;
                    SwSmiPort = iSmiPort;
                    Supported = false;
                    BufferPhysicalAddress = 0;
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
                // This runs on both paths, and on the live path it receives an address of 0.
                RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, SwSmiPort, BufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The count comes from the 32-bit ebx register, so narrowing it to uint loses nothing.
        /// </summary>
        public bool GetGroupNumber(out uint pGroupNumber)
        {
            bool bSuccess = false;
            ulong uGroupNumber = 0;
            
            pGroupNumber = 0;
            try
            {
                bSuccess = RetrieveGroupNumber(CMD_INDEX_EZSMARTFAN, SwSmiPort, out uGroupNumber);
                pGroupNumber = (uint)uGroupNumber;
            }
            catch
            {
                bSuccess = false;
                pGroupNumber = 0;
            }
            return bSuccess;
        }

        public bool GetGroupNumber(out ulong pGroupNumber)
        {
            bool bSuccess = false;
            ulong uGroupNumber = 0;

            pGroupNumber = 0;
            try
            {
                bSuccess = RetrieveGroupNumber(CMD_INDEX_EZSMARTFAN, SwSmiPort, out uGroupNumber);
                pGroupNumber = uGroupNumber;
            }
            catch
            {
                bSuccess = false;
                pGroupNumber = 0;
            }
            return bSuccess;
        }

        /// <summary>
        /// This issues SMI command 0xB300 + functionIndex, which is 0xB364 for index 100, with the
        /// port in edx and every other register zero. Success needs the native call to return true
        /// and eax to come back as 0, after which ebx holds the group count.
        /// </summary>
        private bool RetrieveGroupNumber(uint functionIndex, int smiPort, out ulong pGroupNumber)
        {
            bool bSuccess = false;
            uint eax = 0x00;
            uint ebx = 0x00;
            uint ecx = 0x00;
            uint edx = 0x00;
            uint edi = 0x00;
            uint esi = 0x00;
            uint ebp = 0x00;

            pGroupNumber = 0;
            // A port of 0 fails without issuing any SMI command.
            if (smiPort == 0)
                return bSuccess;

            try
            {
                eax = 0xB300 + functionIndex;
                ebx = ecx = edi = esi = ebp = 0;
                edx = (uint)smiPort;

                if (NativeYccMethodWrapper.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref edi, ref esi, ref ebp) == false)
                    return bSuccess;
                if (eax != 0)
                    return bSuccess;

                pGroupNumber = ebx;
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            return bSuccess;
        }
    }
}
