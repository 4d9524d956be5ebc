/*
 * Sends software SMI commands through NativeYccMethodWrapper.SMICmd and uses them to fetch two
 * group numbers, one for function index 100 and one for index 101. SMICommand holds the port
 * number and a call wrapper that turns exceptions into false. SMIGroupIdentification fills the
 * registers, checks eax after the call, and caches each nonzero answer in a property so later
 * calls skip the SMI. A shared instance is available through Instance, but the constructor is also
 * public.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS
{
    using System;
    using Norrano.Win32.YCC;

    public class SMICommand
    {
        protected const int SMI_IO_PORT = 0xB2;

        private const UInt32 CMD_INDEX_EZSMARTFAN       = 100;
        public SMICommand()
        {
            SwSmiPort = SMI_IO_PORT;
        }
         
        /// <summary>
        /// The setter is protected, so subclasses can change the port. A value of 0 makes
        /// RetrieveGroupNumber return false without sending any command.
        /// </summary>
        public int SwSmiPort { get; protected set; }

        /// <summary>
        /// All seven registers are passed by ref, so the caller reads whatever values the native
        /// call leaves in them. Any exception from the call becomes a false return.
        /// </summary>
        public bool SMICmd(ref UInt32 eax, ref UInt32 ebx, ref UInt32 ecx, ref UInt32 edx, ref UInt32 esi, ref UInt32 edi, ref UInt32 flag)
        {
            bool result = false;
            try
            {
                result = NativeYccMethodWrapper.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }

    public class SMIGroupIdentification : SMICommand
    {
        /// <summary>
        /// Backing field for Instance, created on first access and reused afterwards.
        /// </summary>
        private static SMIGroupIdentification m_instance;
        
        private const UInt32 CMD_INDEX_EZSMARTFAN       = 100;
        private const UInt32 CMD_INDEX_LED              = 101;
        /// <summary>
        /// Added to the function index to form eax: 0xB300 + 100 = 0xB364 for the fan group, and
        /// 0xB300 + 101 = 0xB365 for the LED group.
        /// </summary>
        private const UInt32 SMI_FUNCTION_BASE          = 0xB300;

        public SMIGroupIdentification()
        {
            SwSmiPort = SMI_IO_PORT;
            SmartFanGroupNumber = 0;
            LedGroupNumber = 0;
        }

        public static SMIGroupIdentification Instance
        {
            get
            {
                return m_instance ?? (m_instance = new SMIGroupIdentification());
            }
        }

        /// <summary>
        /// Cache for GetSmartFanGroupNumber, where 0 means unknown. Because the setter is public, a
        /// nonzero value stored here is returned without any SMI call.
        /// </summary>
        public UInt64 SmartFanGroupNumber{ get; set; }
        public UInt64 LedGroupNumber{ get; set; }

        public bool GetSmartFanGroupNumber(out UInt64 pGroupNumber)
        {
            bool result         = false;
            UInt64 currentValue = 0;

            pGroupNumber = 0;
            // Every failure path leaves currentValue at 0. Nothing is then cached, and the next
            // call sends the SMI again.
            if (SmartFanGroupNumber > 0)
            {
                result = true;
                pGroupNumber = SmartFanGroupNumber;
                return result;
            }

            try
            {
                result = RetrieveGroupNumber(CMD_INDEX_EZSMARTFAN, SwSmiPort, out currentValue);
                pGroupNumber = currentValue;

                SmartFanGroupNumber = currentValue;
            }
            catch
            {
                result = false;
                pGroupNumber = 0;
            }

            return result;
        }

        public bool GetLedGroupNumber(out UInt64 pGroupNumber)
        {
            bool result         = false;
            UInt64 currentValue = 0;

            pGroupNumber = 0;
            // Same cache rule as the fan group: only a nonzero result is reused on later calls.
            if (LedGroupNumber > 0)
            {
                result = true;
                pGroupNumber = LedGroupNumber;
                return result;
            }

            try
            {
                result = RetrieveGroupNumber(CMD_INDEX_LED, SwSmiPort, out currentValue);
                pGroupNumber = currentValue;

                LedGroupNumber = currentValue;
            }
            catch
            {
                result = false;
                pGroupNumber = 0;
            }

            return result;
        }

        /// <summary>
        /// eax carries the function code and edx the port; ebx, ecx, esi, edi and flag all start at
        /// 0. On success the group number is taken from ebx and widened to 64 bits. On every
        /// failure path pGroupNumber stays 0.
        /// </summary>
        private bool RetrieveGroupNumber(UInt32 functionIndex, int smiPort, out UInt64 pGroupNumber)
        {
            bool result        = false;
            UInt32 eax          = 0;
            UInt32 ebx          = 0;
            UInt32 ecx          = 0;
            UInt32 edx          = 0;
            UInt32 esi          = 0;
            UInt32 edi          = 0;
            UInt32 flag         = 0;

            pGroupNumber        = 0;
            if (smiPort == 0)
            {
                return result;
            }
            
            try
            {
                eax             = SMI_FUNCTION_BASE + functionIndex;

                flag            = 0;
                edi             = flag;
                esi             = flag;
                ecx             = flag;
                ebx             = flag;
                edx             = (UInt32)smiPort;

                result = NativeYccMethodWrapper.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
                if (result == false)
                {
                    return result;
                }

                // A nonzero eax after the call counts as failure, even when SMICmd itself returned
                // true.
                if(eax != 0)
                {
                    return false;
                }

                pGroupNumber = ebx;
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }
}
