/*
 * Splits a temperature input select register byte into a three-bit input index (bits 7-5) and a
 * five-bit delta temperature interval (bits 4-0), and packs the two back into a byte.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters {
    internal static class TemperatureInputRegisterConverter {
        //Convert register value to index
        public static void ToIndex(byte sourceTemperatureInputSelectRegisterValue, out int destinationTemperatureInputIndex, out int destinationDeltaTemperatureInterval) {

            destinationTemperatureInputIndex = 0;
            destinationDeltaTemperatureInterval = 0;

            if (sourceTemperatureInputSelectRegisterValue == 0) {
                return;
            }

            //分辨出 Temp 來源
            destinationTemperatureInputIndex = (sourceTemperatureInputSelectRegisterValue & 0xE0) >> 5;

            //分辨出 Delta Temp 區間
            destinationDeltaTemperatureInterval = (sourceTemperatureInputSelectRegisterValue & 0x1F);
        }

        public static void IndexToRegisterValue(int sourceTemperatureInputIndex, int sourceDeltaTemperatureInterval, out byte pNewRegisterValue) {
            int value = 0;
            pNewRegisterValue = 0;

            if (sourceTemperatureInputIndex == 0 && sourceDeltaTemperatureInterval == 0) {
                return;
            }

            // A value of zero or below leaves its field clear, and larger values are masked to
            // their field width. Index 3 with interval 5 gives (3 << 5) + 5 = 0x65.
            if (sourceTemperatureInputIndex > 0) {
                value = (sourceTemperatureInputIndex & 0x7) << 5;
            }

            if (sourceDeltaTemperatureInterval > 0) {
                value += (sourceDeltaTemperatureInterval & 0x1F);
            }

            pNewRegisterValue = Convert.ToByte(value);
        }
    }
}
