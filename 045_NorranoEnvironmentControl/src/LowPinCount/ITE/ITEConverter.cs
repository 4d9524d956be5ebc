using System;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    //
    // Summary:
    //     The bus control for ITE IC's series products .
    static class ITEConverter
    {
        #region Public Procedures
        #region [ SlopeToPwmSlopeRegister ]
        //
        // Summary:
        //     Converts the PWM Slope register value to the Slope value.
        //
        // Parameters:
        //   srcValue:
        //     The PWM Slope register value.
        //
        // Returns:
        //     The slope value.
        public static float SlopePwm2Slope(byte srcValue)
        {
            bool bCheck = false;
            return SlopePwm2Slope(srcValue, out bCheck);
        }

        //
        // Summary:
        //     Converts the PWM Slope register value to the Slope value.
        //
        // Parameters:
        //   srcValue:
        //     The PWM Slope register value.
        //
        //   pbEnableFanSmoothing:
        //     if The fan smoothing is Enable
        //
        // Returns:
        //     The slope value.
        public static float SlopePwm2Slope(byte srcValue, out bool pbEnableFanSmoothing)
        {
            float iIntegerPart = 0;
            float iFractionalPart = 0;
            float fSlope = 0.0f;
            pbEnableFanSmoothing = false;

            // The register is a fixed-point value with 4 integer bits and 3 fraction bits; bit 7 is
            // the smoothing flag. For example, 0x2B = 43 gives 5 + 3/8 = 5.375.
            iIntegerPart = (float)((srcValue & 0x78) >> 3);       // get bits 6-3
            iFractionalPart = (float)(srcValue & 7);         // get LSB 3 bit

            if (iFractionalPart != 0)
            {
                fSlope = (iIntegerPart) + (iFractionalPart / (float)8);
            }
            else
            {
                fSlope = iIntegerPart;
            }

            // A register of 0 always reports smoothing as off.
            if (srcValue > 0)
            {
                // Reads bit index 8 of a byte value. The result depends on how BitHelper numbers
                // bits.
                pbEnableFanSmoothing = BitHelper.IsBitSet(srcValue, 8);
            }

            return fSlope;
        }

        //
        // Summary:
        //     Converts the Slope value to PWM Slope register value.
        //
        // Parameters:
        //   srcValue:
        //     The decimal of slope .
        //
        //   bEnableFanSmoothing:
        //     if The fan smoothing is Enable
        //
        // Returns:
        //     The PWM Slope register value of a byte.
        public static byte Slope2SlopePwm(float srcValue, bool bEnableFanSmoothing)
        {
            int iIntegerPart = 0;
            float iFractionalPart = 0;
            float fSlopeValue = 0;
            float fSlopeFractionalValue = 0;
            byte bTempSlopeValue = 0; ;
            byte bResultValue = 0;

            // A slope of zero maps to register 0, and smoothing is not applied.
            if (srcValue == 0)
                return bResultValue;

            // This encodes the value back to 4.3 fixed point. For example, 5.375 gives 5<<3 = 40,
            // plus 0.375*8 = 3, which is 43. Fractions finer than 1/8 are truncated.
            iIntegerPart = (int)Math.Floor(srcValue);
            if (iIntegerPart > 0)
            {
                // An integer part above 31 overflows the byte. The cast to byte then wraps it.
                fSlopeValue = (iIntegerPart << 3);
            }

            iFractionalPart = srcValue - iIntegerPart;
            if (iFractionalPart > 0)
            {
                fSlopeFractionalValue = (iFractionalPart * 8);
            }

            bResultValue = (byte)(Math.Floor((fSlopeValue + fSlopeFractionalValue)));
            // Capped at 127, so the slope never reaches bit 7, the smoothing flag.
            if (bResultValue > 127)
            {
                bResultValue = 127;
            }
            if (bEnableFanSmoothing)
            {
                bTempSlopeValue = bResultValue;
                // Sets the same bit index that SlopePwm2Slope reads, so the two conversions
                // round-trip.
                bResultValue = BitHelper.SetBit(bTempSlopeValue, 8, true);
            }

            return bResultValue;
        }
        #endregion
        #endregion
    }
}
