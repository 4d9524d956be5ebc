/*
 * Converts between the ITE chip's one-byte PWM slope register format and a float slope, in both
 * directions, and keeps the fan smoothing flag separate from the slope bits.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    using System;
    using Norrano.Utilities;

    internal static class ITEConverter
    {
        /// <summary>
        /// Convenience overload that discards the smoothing flag.
        /// </summary>
        public static float SlopePwm2Slope(byte srcValue)
        {
            bool bEnableFanSmoothing = false;

            return ITEConverter.SlopePwm2Slope(srcValue, out bEnableFanSmoothing);
        }

        /// <summary>
        /// Bits 6-3 give the integer part and the lower three bits give eighths; bit 7 is the
        /// smoothing flag. For example 0x1B gives 3 + 3/8 = 3.375.
        /// </summary>
        public static float SlopePwm2Slope(byte srcValue, out bool pbEnableFanSmoothing)
        {
            float a = 0.0f;
            float b = 0.0f;
            float c = 0.0f;

            pbEnableFanSmoothing = false;

            a = (srcValue & 0x78) >> 3;
            b = srcValue & 0x07;

            if (b != 0.0f)
            {
                c = a + (float)(b / 8.0);
            }
            else
            {
                c = a;
            }

            // A zero byte leaves the flag false without consulting BitHelper.
            if (srcValue > 0)
            {
                pbEnableFanSmoothing = BitHelper.IsBitSet(srcValue, 8);
            }

            return c;
        }

        public static byte Slope2SlopePwm(float srcValue, bool bEnableFanSmoothing)
        {
            Int32 oe = 0;
            float xe = 0;
            float a = 0;
            float o = 0;
            byte bTmp = 0;
            byte o1 = 0;

            // Validate
            if (srcValue == 0)
            {
                return o1;
            }

            oe = (Int32)Math.Floor(srcValue);
            if (oe > 0)
            {
                a = oe << 3;
            }

            xe = srcValue - oe;
            if (xe > 0)
            {
                o = xe * 8;
            }

            // Reverses the decode: 3.375 gives 24 + 3 = 27 (0x1B). Floor drops fractions finer
            // than an eighth, so 3.4 gives 24 + 3.2, which floors to 27.
            o1 = (byte)Math.Floor(a + o);

            // Capped at 127, so the slope never reaches bit 7, the smoothing flag.
            if (o1 > 127)
            {
                o1 = 127;
            }

            if (bEnableFanSmoothing)
            {
                bTmp = o1;
                o1 = BitHelper.SetBit(bTmp, 8, true);
            }

            return o1;
        }
    }
}
