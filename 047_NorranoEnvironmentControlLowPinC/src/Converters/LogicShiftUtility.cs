/*
 * Converts fan-control slope values between float form and the chip's fixed-point encodings, in
 * which the low three bits always hold eighths. Three encodings are handled: a byte whose bit 7 is
 * the fan-smoothing flag and bits 6..3 the integer part; a 16-bit word with the integer in bits
 * 10..3 and a negative-sign flag in bit 11; and a split form of an integer byte, a fraction byte
 * and a direction flag. The 16-bit writer builds on the split-form writer, and a second class
 * packs a slope direction bit with a 7-bit range selection into one register byte.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters
{
    using System;

    internal static class ITEConverter
    {
        /// <summary>
        /// Clears the smoothing flag in bit 7 and keeps the slope bits, so 0x9A becomes 0x1A; zero
        /// stays zero.
        /// </summary>
        public static byte ToSlopeRegisterValue(byte sourceSlopeRegisterValue)
        {
            byte bRegisterResult = 0;

            if (sourceSlopeRegisterValue > 0)
            {
                bRegisterResult = Convert.ToByte(sourceSlopeRegisterValue & 0x7F);
            }

            return bRegisterResult;
        }

        /// <summary>
        /// Same decoding as the overload below, with the smoothing flag discarded.
        /// </summary>
        public static float SlopePwm2Slope(byte srcValue)
        {
            bool bFanSmoothing = false;

            return SlopePwm2Slope(srcValue, out bFanSmoothing);
        }

        /// <summary>
        /// Decodes the byte encoding. For 0x9A, bits 6..3 give 3 and bits 2..0 give 2, so the
        /// result is 3 + 2/8 = 3.25 and smoothing is reported on; the largest slope this form can
        /// hold is 15.875.
        /// </summary>
        public static float SlopePwm2Slope(byte srcValue, out bool pbEnableFanSmoothing)
        {
            float fIntPart = 0.0f;
            float fFractionPart = 0.0f;
            float fResult = 0.0f;

            /*-------------------------------------------  
            b7   b6 b5 b4 b3 b2 b1 b0  
            AF | a6 a5 a4 a3                            ---> integer part (整數部分)  
                               a2 a1 a0                ---> fraction part (小數部分)

            AF: 具有 FAN Smoothing 功能   
            ---------------------------------------------*/

            pbEnableFanSmoothing = false;

            fIntPart = (srcValue & 0x78) >> 3;
            fFractionPart = srcValue & 0x07;

            if (fFractionPart != 0.0f)
            {
                fResult = fIntPart + fFractionPart / 8.0f;
            }
            else
            {
                fResult = fIntPart;
            }

            // A zero byte has bit 7 clear, so the test for zero leaves the flag false either way.
            if (srcValue > 0)
            {
                pbEnableFanSmoothing = ((srcValue & 0x80) == 0x80);
            }

            return fResult;
        }

        /// <summary>
        /// Decodes the 16-bit form, whose integer part ranges 0..255. For 0x0813, bits 10..3 give 2
        /// and bits 2..0 give 3, so 2.375; bit 11 is set, so with bExtraVectorValue true the result
        /// is -2.375, and without it the sign bit is ignored.
        /// </summary>
        public static float SlopePwm2Slope(UInt16 sourceValue, bool bExtraVectorValue = false)
        {
            float fIntPart = 0.0f;
            float fFractionPart = 0.0f;
            float fResult = 0.0f;

            fIntPart = (sourceValue & 0x7F8) >> 3;
            fFractionPart = sourceValue & 0x07;

            if (fFractionPart != 0.0f)
            {
                fResult = fIntPart + fFractionPart / 8.0f;
            }
            else
            {
                fResult = fIntPart;
            }

            if ((bExtraVectorValue == true) && ((sourceValue & 0x800) == 0x800))
            {
                // negative slope value
                fResult = fResult * -1.0f;
            }

            return fResult;
        }

        /// <summary>
        /// Encodes a slope into the byte form by flooring the value scaled by 8. For 3.3, 3
        /// &lt;&lt; 3 = 24 plus 0.3 * 8 = 2.4 gives floor(26.4) = 26, which is 0x1A.
        /// </summary>
        public static byte Slope2SlopePwm(float srcValue, bool bEnableFanSmoothing)
        {
            int intPart = 0;
            float fractionPart = 0;

            float tempIntPart = 0;
            float tempFractionPart = 0;

            byte result = 0;

            // Zero encodes as 0x00, or as 0x80 when smoothing is requested.
            if (srcValue == 0)
            {
                if (bEnableFanSmoothing)
                {
                    result = 0x80;
                }

                return result;
            }

            intPart = (int)Math.Floor(srcValue);
            if (intPart > 0)
            {
                tempIntPart = intPart << 3;
            }

            fractionPart = srcValue - intPart;
            if (fractionPart > 0)
            {
                tempFractionPart = fractionPart * 8;
            }

            result = (byte)Math.Floor(tempIntPart + tempFractionPart);

            // Slopes of 16 or more scale to 128 or more; a product from 0x80 up to 0xFF is clamped
            // to 0x7F, the largest value bits 6..0 can hold.
            if (result > 0x7F)
            {
                // Over range
                result = 0x7F;
            }

            // With smoothing on, bit 7 is ORed in after the clamp.
            if (bEnableFanSmoothing)
            {
                result = Convert.ToByte(result | 0x80);
            }

            return result;
        }

        /// <summary>
        /// Decodes the split form: the first byte is the whole integer part and only the low three
        /// bits of the second byte count, as eighths. For (false, 5, 6) the result is 5.75 negated
        /// to -5.75; two zero bytes give 0 whatever the direction flag.
        /// </summary>
        public static float SlopePwm2Slope(bool sourcePositiveSlope, byte sourceSlopeValue1, byte sourceSlopeValue2)
        {
            float fIntPart = 0.0f;
            float fFractionPart = 0.0f;
            float fResult = 0.0f;

            if ((sourceSlopeValue1 == 0) && (sourceSlopeValue2 == 0))
            {
                return fResult;
            }

            if (sourceSlopeValue1 > 0)
            {
                fIntPart = sourceSlopeValue1;
            }

            if (sourceSlopeValue2 > 0)
            {
                fFractionPart = (sourceSlopeValue2 & 0x07);
            }

            if (fFractionPart != 0.0f)
            {
                fResult = fIntPart + fFractionPart / 8.0f;
            }
            else
            {
                fResult = fIntPart;
            }

            if ((sourcePositiveSlope == false) && (fResult > 0.0f))
            {
                // negative slope value
                fResult = fResult * -1.0f;
            }

            return fResult;
        }

        /// <summary>
        /// Splits the magnitude into a whole-number byte and an eighths byte, truncating any
        /// remainder finer than 1/8, and reports the sign separately. For -2.625 the outputs are
        /// false, 2 and 5; zero yields true, 0 and 0.
        /// </summary>
        public static void Slope2SlopePwm(float sourceValue, out bool destinationPositiveSlope, out byte destinationSlope1, out byte destinationSlope2)
        {
            int intPart = 0;
            float fractionPart = 0;

            float tempIntPart = 0;
            float tempFractionPart = 0;

            destinationPositiveSlope = true;
            destinationSlope1 = 0;
            destinationSlope2 = 0;

            if (sourceValue == 0)
            {
                return;
            }

            intPart = (int)Math.Floor(Math.Abs(sourceValue));
            if (intPart > 0)
            {
                tempIntPart = intPart;
            }

            fractionPart = Math.Abs(sourceValue) - intPart;
            if (fractionPart > 0)
            {
                tempFractionPart = fractionPart * 8;
            }

            if (sourceValue < 0)
            {
                // negative slope value
                destinationPositiveSlope = false;
            }
            else
            {
                // positive slope value
                destinationPositiveSlope = true;
            }

            if (tempIntPart > 0)
            {
                destinationSlope1 = (Byte)tempIntPart;
            }

            if (tempFractionPart > 0)
            {
                destinationSlope2 = (Byte)tempFractionPart;
            }
        }

        /// <summary>
        /// Builds the 16-bit form from the split form: the integer byte goes into bits 10..3, the
        /// eighths into bits 2..0, and bit 11 is set for a negative slope. For -2.625 this gives (2
        /// &lt;&lt; 3) | 5 | 0x800 = 0x815, which the 16-bit decoder with bExtraVectorValue true
        /// turns back into -2.625.
        /// </summary>
        public static void Slope2SlopePwm(float sourceValue, out UInt16 destinationSlope)
        {
            bool bEnableSlopePN = false;
            byte tempIntPart = 0;
            byte tempFractionPart = 0;
            UInt64 tempResult = 0;

            destinationSlope = 0;

            if (sourceValue == 0)
            {
                return;
            }

            Slope2SlopePwm(sourceValue, out bEnableSlopePN, out tempIntPart, out tempFractionPart);

            if (tempIntPart > 0)
            {
                tempResult = Convert.ToUInt16(tempIntPart);
                // An integer byte of at most 255 shifts to at most 0x7F8, so the value stays
                // within bits 10..3 and never reaches the sign bit.
                tempResult = (UInt16)(tempResult << 3);
            }

            if (tempFractionPart > 0)
            {
                tempResult = tempResult | tempFractionPart;
            }

            if (bEnableSlopePN == false)
            {
                // upside negative slope
                tempResult = tempResult | 0x0800;
            }

            destinationSlope = (UInt16)tempResult;
        }
    }

    /// <summary>
    /// Bit 7 clear means a positive slope; bits 6..0 carry the range selection.
    /// </summary>
    internal static class SlopeAndRangeSelectionRegisterConverter
    {
        public static bool IsPositiveSlopeSelection(byte sourceValue)
        {
            return ((sourceValue & 0x80) == 0x00);
        }

        public static int ToRangeSelection(byte sourceValue)
        {
            return Convert.ToInt32(sourceValue & 0x7f);
        }

        /// <summary>
        /// Only the low seven bits of the range are kept, so 200 is stored as 72; a negative
        /// selection sets bit 7, so (false, 5) gives 0x85. A positive selection of 0 returns 0
        /// early, the same value the general path would produce.
        /// </summary>
        public static byte ToRegisterValue(bool bPositiveSlopeSelection, int sourceRangeSelection)
        {
            int intValue = 0;
            byte bRegisterValue = 0;

            if ((bPositiveSlopeSelection == true) && (sourceRangeSelection == 0))
            {
                return bRegisterValue;
            }

            intValue = sourceRangeSelection & 0x7F;
            if (bPositiveSlopeSelection == false)
            {
                bRegisterValue = Convert.ToByte(intValue | 0x80);
            }
            else
            {
                bRegisterValue = Convert.ToByte(intValue);
            }

            return bRegisterValue;
        }
    }
}
