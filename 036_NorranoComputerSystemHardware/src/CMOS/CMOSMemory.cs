/*
 * Reads one CMOS byte by writing the offset to an index port and then reading a data port. Offsets
 * below 128 use ports 0x70/0x71, and higher offsets use 0x72/0x73. The method returns false if any
 * exception is raised.
 */
using System;

namespace Norrano.ComputerSystemHardware.CMOS
{
    using System;
    using Norrano.Win32.YCC;

    public class CMOSMemory
    { 
        private const uint RTC_PORT_70H = 0x70;
        private const uint RTC_PORT_71H = 0x71;
        private const uint RTC_PORT_72H = 0x72;
        private const uint RTC_PORT_73H = 0x73;
        private const uint CMOS_128_254 = 128;

        public CMOSMemory()
        {}

        public bool ReadByte(uint cmosOffset, out byte pCurrentValue)
        {
            bool    bIgnoreErr  = false;
            uint    rtcIndex    = RTC_PORT_70H;
            uint    rtcTarget   = RTC_PORT_71H;

            pCurrentValue = 0;
            try
            {
                if (cmosOffset < CMOS_128_254)
                {
                    NativeYccMethodWrapper.gb_outp(rtcIndex, Convert.ToByte(cmosOffset));
                    pCurrentValue = NativeYccMethodWrapper.gb_inp(rtcTarget);
                }
                else
                {
                    rtcIndex    = RTC_PORT_72H;
                    rtcTarget   = RTC_PORT_73H;

                    // The full offset is written, not offset minus 128, so offset 0x90 writes 0x90
                    // to port 0x72. Offsets above 255 make Convert.ToByte throw, which gives false
                    // with the value left at 0.
                    NativeYccMethodWrapper.gb_outp(rtcIndex, Convert.ToByte(cmosOffset));
                    pCurrentValue = NativeYccMethodWrapper.gb_inp(rtcTarget);
                }

                bIgnoreErr = true;
            }
            catch
            {
                bIgnoreErr = false;
            }

            return bIgnoreErr;
        }
    }
}
