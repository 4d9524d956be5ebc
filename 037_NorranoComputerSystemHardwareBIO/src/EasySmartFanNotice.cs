/*
 * Finds the SMI port for the smart fan notification commands, either from the cache file's
 * "$EZVOLT$" entry or by port discovery. It exposes two SMI calls on that port: Poke sends a
 * notification, and IsSupported asks whether notification is available. Both issue command 0xB500
 * + 100 = 0xB564 and differ only in ebx, which is 1 for Poke and 0 for the support check. The live
 * path sets Supported to false and the address to 0 without querying them.
 */
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class EasySmartFanNotice : EasyFunctionHeader
    {
        private const string STR_EZSMARTFAN_SIGNATURE = "$EZVOLT$";
        private const uint CMD_INDEX_EZSMARTFAN = 100;

        public EasySmartFanNotice()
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
                // This runs on both paths, so the header is read with the port just stored.
                RetrieveHeaderInfo(CMD_INDEX_EZSMARTFAN, SwSmiPort, BufferPhysicalAddress, STR_EZSMARTFAN_SIGNATURE, out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// This reports only the SMI call's result and does not check IsSupported first.
        /// </summary>
        public bool Poke()
        {
            bool bPoke = false;
			bPoke = PokeMessage(CMD_INDEX_EZSMARTFAN, SwSmiPort);
            return bPoke;
        }
        
        public bool IsSupported()
        {
            bool bSupported = false;
			bSupported = CheckSupportMessage(CMD_INDEX_EZSMARTFAN, SwSmiPort);
            return bSupported;
        }
        

        /// <summary>
        /// This fails without a call when the port is 0. Success needs the native call to return
        /// true and eax to come back as 0. ecx, edi, esi and ebp are sent as zero and their
        /// returned values are ignored, and exceptions become false.
        /// </summary>
        private bool PokeMessage(uint functionIndex, int smiPort)
        {
            bool bSuccess = false;
            uint eax = 0x00;
            uint ebx = 0x00;
            uint ecx = 0x00;
            uint edx = 0x00;
            uint edi = 0x00;
            uint esi = 0x00;
            uint ebp = 0x00;

            if (smiPort == 0)
                return bSuccess;

            try
            {
                eax = 0xB500 + functionIndex; 
                ebx = 0x1;
                edx = (uint)smiPort;
				
                if (NativeYccMethodWrapper.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref edi, ref esi, ref ebp) == false)
                    return bSuccess;
                if (eax != 0)
                    return bSuccess;

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// This follows the same sequence as PokeMessage but with ebx 0, so true means firmware
        /// answered the query with eax 0.
        /// </summary>
        private bool CheckSupportMessage(uint functionIndex, int smiPort)
        {
            bool bSuccess = false;
            uint eax = 0x00;
            uint ebx = 0x00;
            uint ecx = 0x00;
            uint edx = 0x00;
            uint edi = 0x00;
            uint esi = 0x00;
            uint ebp = 0x00;

            if (smiPort == 0)
                return bSuccess;

            try
            {
                eax = 0xB500 + functionIndex;
                ebx = 0x0;
                edx = (uint)smiPort;

                if (NativeYccMethodWrapper.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref edi, ref esi, ref ebp) == false)
                    return bSuccess;
                if (eax != 0)
                    return bSuccess;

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
