/*
 * Translates application IDs both ways between two numbering schemes: EasyVoltage IDs 112, 113 and
 * 114 map to EasySetup IDs 53, 54 and 55. Any other ID gives -1.
 */
using System;

namespace Norrano.USBDACUP.PowerManagement
{
    public static class EasyTableApplicationID
    {
        /// <summary>
        /// Constants with the same suffix form a pair. The two switches must stay mirror images so
        /// that a round trip returns the input.
        /// </summary>
        private const Int32 APPID_EZS_USB_DAC = 53;
        private const Int32 APPID_EZS_HEADSET1 = 54;
        private const Int32 APPID_EZS_HEADSET2 = 55;

        private const Int32 APPID_EZV_USB_DAC = 112;
        private const Int32 APPID_EZV_HEADSET1 = 113;
        private const Int32 APPID_EZV_HEADSET2 = 114;
        
        public static Int32 ToEasySetup(Int32 sourceEasyVoltageApplicationID)
        {
            // The -1 result means not found, even for an ID that is valid in the other scheme:
            // passing 53 here returns -1.
            Int32 result = -1;

            switch (sourceEasyVoltageApplicationID)
            {
                case APPID_EZV_USB_DAC:
                    result = APPID_EZS_USB_DAC;
                    break;
                case APPID_EZV_HEADSET1:
                    result = APPID_EZS_HEADSET1;
                    break;
                case APPID_EZV_HEADSET2:
                    result = APPID_EZS_HEADSET2;
                    break;
                default:
                    break;
            }

            return result;
        }
        /// <summary>
        /// This is the inverse of ToEasySetup: 54 gives 113, and ToEasySetup(113) gives 54 again.
        /// </summary>
        public static Int32 ToEasyVoltage(Int32 sourceEasySetupApplicationID)
        {
            Int32 result = -1;

            switch (sourceEasySetupApplicationID)
            {
                case APPID_EZS_USB_DAC:
                    result = APPID_EZV_USB_DAC;
                    break;
                case APPID_EZS_HEADSET1:
                    result = APPID_EZV_HEADSET1;
                    break;
                case APPID_EZS_HEADSET2:
                    result = APPID_EZV_HEADSET2;
                    break;
                default:
                    break;
            }

            return result;
        }

    }
}
