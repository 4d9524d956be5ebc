/*
 * Converts between a fan slope register byte and a fractional slope value. In the byte, bit 7 is
 * the fan smoothing flag, bits 6 to 3 hold the whole part (0 to 15) and bits 2 to 0 hold eighths.
 * SlopePwm2Slope decodes a byte into its slope and flag. Slope2SlopePwm encodes a slope and flag
 * back into a byte, clamping the slope bits to 127. ToSlopeRegisterValue strips the flag bit and
 * keeps only the seven slope bits.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters
{
    static class ITEConverter
    {
        public static byte ToSlopeRegisterValue(byte sourceSlopeRegisterValue)
        {
            byte targetSlopeRegisterValue = 0;

            // Zero stays zero; any other byte keeps only its low seven bits, so 0x94 becomes 0x14.
            if (sourceSlopeRegisterValue > 0)
            {
                targetSlopeRegisterValue = System.Convert.ToByte(sourceSlopeRegisterValue & 0x7f);
            }//if
            return targetSlopeRegisterValue;
        }//public static byte ToSlopeRegisterValue(byte sourceSlopRegisterValue)

        #region

        /// <summary>
        /// Decodes the slope and discards the smoothing flag.
        /// </summary>
        public static Single SlopePwm2Slope(byte srcValue)
        {
            bool pbEnableFanSmoothing = false;
            return SlopePwm2Slope(srcValue, out pbEnableFanSmoothing);
        }//public static Single SlopePwm2Slope(byte srcValue)

        public static Single SlopePwm2Slope(byte srcValue,out bool pbEnableFanSmoothing)
        {
            Single fPlusPart = 0;
            Single fDotPart = 0;
            Single StatusValue;
            pbEnableFanSmoothing = false;

            // Bits 6 to 3 give the whole part and bits 2 to 0 give eighths, so 0x14 decodes to 2
            // plus 4/8, which is 2.5.
            fPlusPart = (srcValue & 0x78) >> 3;
            fDotPart = (byte)(srcValue & 0x7);

            if (fDotPart != 0)
            {
                StatusValue = fPlusPart + (fDotPart / 8);
            }//if
            else
            {
                StatusValue = fPlusPart;
            }//else
            
            // A zero byte reports no smoothing. Otherwise bit 7 sets the flag, so 0x94 gives slope
            // 2.5 with smoothing on.
            if (srcValue > 0)
            {
                pbEnableFanSmoothing = ((srcValue & 0x80) == 0x80 ? true : false);
            }//if (srcValue > 0)
            
            return StatusValue;

        }//public static Single SlopePwm2Slope(byte srcValue, out bool pbEnableFanSmoothing)

        /// <summary>
        /// Inverse of SlopePwm2Slope. Encoding 2.5 gives (2 &lt;&lt; 3) + 0.5 * 8 = 20 (0x14), and
        /// setting the smoothing flag turns that into 0x94.
        /// </summary>
        public static byte Slope2SlopePwm(Single srcValue, bool bEnableFanSmoothing)
        {
            int iPlus = 0;
            Single fDot = 0;
            Single fPlus = 0;
            Single fDotPart = 0;

            Byte bSlopPwm = 0;
            Byte bSlopPwmWithoutFanSmoothing;

            #region Only Fan On/Off, without adjust fan speed.
            //@20141225 Special Case: there is not adjusting fan speed.Only control fan on/off.
            if (srcValue == 0)
            {
                // A zero slope encodes to 0x80 when smoothing is on and to 0x00 when it is off.
                if (bEnableFanSmoothing == true)
                {
                    bSlopPwm = 0x80;
                }//if (bEnableFanSmoothing=true)

                return bSlopPwm;
            }//if (srcValue == 0)
            #endregion Only Fan On/Off, without adjust fan speed.

            iPlus = (int)Math.Floor(srcValue);

            if (iPlus > 0)
            {
                fPlus = iPlus << 3;
            }//if

            fDot = srcValue - iPlus;
            
            if (fDot > 0)
            {
                fDotPart = fDot * 8;
            }//if

            // The floor drops anything finer than 1/8. For example, 2.3 gives 16 + 2.4 = 18.4,
            // which becomes 18 and decodes back to 2.25.
            bSlopPwm = (byte)Math.Floor(fPlus + fDotPart);

            if (bEnableFanSmoothing == true)
            {
                bSlopPwmWithoutFanSmoothing = bSlopPwm;
                // The slope is clamped to seven bits so it cannot reach the flag bit. A slope of
                // 20 encodes to 160, which is cut to 127 and decodes as 15.875.
                if (bSlopPwmWithoutFanSmoothing > 127)
                {
                    bSlopPwmWithoutFanSmoothing = 127;
                }//if
                bSlopPwm = System.Convert.ToByte(bSlopPwmWithoutFanSmoothing | 0x80);
            }//if
            else
            {
                if (bSlopPwm > 127)
                {
                    bSlopPwm = 127;
                }//if

            }//else
            return bSlopPwm;

        }//public static byte Slope2SlopePwm(Single srcValue, bool bEnableFanSmoothing)

        #endregion

    }//class ITEConverter
}//namespace
