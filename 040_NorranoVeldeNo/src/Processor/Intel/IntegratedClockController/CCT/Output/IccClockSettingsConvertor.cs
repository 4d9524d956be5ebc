/*
 * Converts between the tool's Hz integers and the MHz floats used by callers. To fills the range
 * with whole-MHz limits and a fixed default, step and precision. ToBaseClock from settings reports
 * MHz from UserFrequency, and ToBaseClock from a float turns MHz back into Hz.
 */
using System;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT.Output
{
    internal static class IccClockSettingsConvertor
    {
        public static void To(IccClockSettings sourceSettings, ref IccBaseClockRanges destinationData)
        {
            if (sourceSettings.MaxFrequency > 0)
            {
                // Integer division truncates before the result becomes a float, so 103999999 Hz
                // gives 103. A zero field leaves the existing range value untouched.
                destinationData.FrequencyMax = sourceSettings.MaxFrequency / 1000000u;
            }
            if (sourceSettings.MinFrequency > 0)
            {
                destinationData.FrequencyMin = sourceSettings.MinFrequency / 1000000u;
            }
            destinationData.FrequencyDefault = 100.00f;
            destinationData.StepSize = 1.00f;
            destinationData.Precision = 2;
        }

        public static void ToBaseClock(IccClockSettings sourceSettings, out float destinationData)
        {
            destinationData = 0;
            if (sourceSettings.UserFrequency > 0)
            {
                // The same truncation applies, so a clock set to 100.5 MHz reads back as 100.
                destinationData = sourceSettings.UserFrequency / 1000000u;
            }
        }

        public static void ToBaseClock(float sourceData, out uint destinationData)
        {
            float newValue = 0;
            destinationData = 0;

            if (sourceData == 0)
            {
                return;
            }
            newValue = sourceData * 1000000f;
            // Convert.ToUInt32 rounds to the nearest integer and throws OverflowException for
            // negative or too-large values; 100.5 gives 100500000.
            destinationData = Convert.ToUInt32(newValue);
        }
    }
}
