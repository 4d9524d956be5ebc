/*
 * Translates between a one-byte lighting mode value and a lighting mode plus colour count. GetInfo
 * decodes a byte and ToMode encodes one, and both treat 0x00 as Static and bit 7 as Temperature.
 */
using System;
using Norrano.EnvironmentControl.Common.LightingControl;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    internal static class ITH2RamColorControlModeGenerator
    {
        /// <summary>
        /// Decodes a mode byte. 0x00 means one static colour (cycling off). Bit 7 set means the
        /// controller's autonomous mode. Otherwise the colours cycle, their count taken from the low bits.
        /// </summary>
        public static void GetInfo(byte newValue, out LightingControlModes targetMode, out int targetColorArrayCount)
        {
            byte currentValue = 0;

            // These defaults would stand only if no branch below were taken, but every byte value
            // reaches one, so callers always get Static, Temperature or ColorCycle.
            targetMode = LightingControlModes.None;
            targetColorArrayCount = 0;

            if (newValue == 0x00)
            {
                targetMode = LightingControlModes.Static;
                return;
            }

            if (BitHelper.IsBitSet(newValue, 7))
            {
                targetMode = LightingControlModes.Temperature;
                return;
            }

            targetMode = LightingControlModes.ColorCycle;
            currentValue = BitHelper.GetBits(newValue, 0x01, 7);

            targetColorArrayCount = currentValue;

            return;
        }

        public static byte ToMode(LightingControlModes targetMode, int targetColorArrayCount)
        {
            byte targetValue = 0x00;


            switch (targetMode)
            {
                case LightingControlModes.Temperature:
                    // 0x80 sets only bit 7, which GetInfo reads back as Temperature.
                    targetValue = 0x80;
                    break;

                case LightingControlModes.ColorCycle:
                    // Counts above 30 are clamped, so 45 encodes as 30. A negative count makes
                    // Convert.ToByte throw OverflowException, and a count of 0 yields 0x00, which
                    // GetInfo decodes as Static.
                    targetValue = Convert.ToByte(targetColorArrayCount <= 30 ? targetColorArrayCount : 30);
                    break;

                case LightingControlModes.Static:
                default:
                    // Static and any mode not listed above encode as 0x00.
                    targetValue = 0x00;
                    break;
            }

            return targetValue;
        }
    }
}
