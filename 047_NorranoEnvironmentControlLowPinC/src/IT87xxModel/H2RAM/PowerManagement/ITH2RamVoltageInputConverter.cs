/*
 * Turns raw voltage-input bytes into volts and into monitor records. The float overload scales
 * each byte by 2.8/255 and rounds to three decimals. The record overload calls it, then tags each
 * value with the IT8791E model and splits the inputs into groups of six.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement
{
    internal static class ITH2RamVoltageInputConverter
    {
        /// <summary>
        /// Does nothing if the destination is null; it throws if sourceRawValue is null. An empty
        /// source leaves the destination cleared.
        /// </summary>
        public static void To(List<int> sourceRawValue, ref List<ITH2RamMonitorData> destinationValue)
        {
            var count = 0;
            var chipModel = ChipModels.Unknown;
            var index = 0;
            var valueIndex = 0;
            var currentValue = (float)0;
            List<float> currentFValues = null;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceRawValue.Count == 0)
            {
                return;
            }

            currentFValues = new List<float>();
            To(sourceRawValue, ref currentFValues);

            count = currentFValues.Count;
            for (var iCount = 0; iCount < count; iCount++)
            {
                var currentITH2RamMonitorValue = new ITH2RamMonitorData();

                chipModel = ChipModels.IT8791E;

                // The first six values get Index 0 with channel 0-5, and later ones get Index 1
                // with channel iCount-6; for example iCount 8 becomes group 1, channel 2.
                if (iCount >= 6)
                {
                    index = 1;
                    valueIndex = iCount - 6;
                }
                else
                {
                    index = 0;
                    valueIndex = iCount;
                }

                currentValue = currentFValues[iCount];

                currentITH2RamMonitorValue.Model = chipModel;
                currentITH2RamMonitorValue.Index = index;
                currentITH2RamMonitorValue.MonitorValue.Index = valueIndex;
                // Zero values leave MonitorValue.Value at whatever ITH2RamMonitorData sets by
                // default.
                if (currentValue > 0)
                {
                    currentITH2RamMonitorValue.MonitorValue.Value =
                        Convert.ToSingle(Math.Round(currentValue, 3, MidpointRounding.AwayFromZero));
                }

                destinationValue.Add(currentITH2RamMonitorValue);
            }
        }

        /// <summary>
        /// Adds one float per raw entry, in order; entries of zero or below give 0.
        /// </summary>
        public static void To(List<int> sourceRawValue, ref List<float> destinationValue)
        {
            var count = 0;
            var valueByte = 0;
            var value = (float)0;
            var currentValue = (float)0;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceRawValue.Count == 0)
            {
                return;
            }

            count = sourceRawValue.Count;
            for (var iCount = 0; iCount < count; iCount++)
            {
                valueByte = 0;
                value = 0;
                currentValue = 0;

                if (sourceRawValue[iCount] > 0)
                {
                    valueByte = sourceRawValue[iCount];
                    // Full scale 255 maps to 2.8 V. For example 128 gives 128/255 × 2.8 = 1.40549,
                    // rounded to 1.405.
                    value = (valueByte / 255.0F) * 2.8F;
                }

                if (value > 0)
                {
                    currentValue = Convert.ToSingle(Math.Round(value, 3, MidpointRounding.AwayFromZero));
                }

                destinationValue.Add(currentValue);
            }
        }
    }
}
