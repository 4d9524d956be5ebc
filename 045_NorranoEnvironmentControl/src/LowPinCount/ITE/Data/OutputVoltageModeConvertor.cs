/*
 * Decodes a PMBus VOUT_MODE byte into a mode and a parameter. Bits 7 to 5 choose the format and
 * bits 4 to 0 carry the parameter. Format 0 gives Linear with a signed exponent, format 1 gives
 * VID with the raw five-bit code, and format 2 gives Direct with parameter 0. Any other format
 * leaves the defaults of Linear and 0.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.PMBus;
using System;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    static class OutputVoltageModeConvertor
    {
        #region Returning by output parameter
        public static void ToMode(Byte currentVoutModeValue,
                                    out OutputVoltageModes pCurrentMode,
                                    out Int32 pCurrentParameter)
        {
            Int32 currentVoutModeFormat = 0;
            Int32 modeData = 0;
            Int32 currentVoutMode = 0;

            pCurrentMode = OutputVoltageModes.Linear;
            pCurrentParameter = 0;

            // The top three bits select the format: 0x17 gives format 0, 0x3D gives format 1 (VID,
            // parameter 0x1D) and 0x40 gives format 2.
            currentVoutModeFormat = (currentVoutModeValue >> 5) & 0x7;

            switch (currentVoutModeFormat)
            {
                case 0:
                    {
                        pCurrentMode = OutputVoltageModes.Linear;
                        // Keeps only the low five bits, which hold the exponent.
                        modeData = currentVoutModeValue & 0x1F;

                        if (BitHelper.IsBitSet(modeData, 5))
                        {
                            // Five-bit two's-complement negation: 0x1D becomes (0x1D ^ 0x1F) + 1 =
                            // 3, which is then negated to -3.
                            currentVoutMode = (modeData ^ 0x1F) + 1;
                            currentVoutMode = -currentVoutMode;
                        }
                        else
                        {
                            currentVoutMode = modeData;
                        }//else

                        pCurrentParameter = currentVoutMode;

                        break;
                    }//Linear

                case 1:
                    {
                        pCurrentMode = OutputVoltageModes.VID;
                        pCurrentParameter = currentVoutModeValue & 0x1F;
                        break;
                    }//VID

                case 2:
                    {
                        pCurrentMode = OutputVoltageModes.Direct;
                        break;
                    }//Direct
            }//switch (outputVoltageModeFormat)
        }//public static void ToMode(Byte currentVoutModeValue,...
        #endregion
    }//class OutputVoltageModeConvertor
}//namespace
