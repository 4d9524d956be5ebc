/*
 * Maps a PowerProtectionTypes value to its TuningConfigDataType. Frequency, Phase and Voltage each
 * map to their PP_ counterpart.
 */
using System;

namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    public static class PowerProtectionTypesConvertor
    {
        /// <summary>
        /// Convert the PowerProtectionTypes to TuningConfigDataType
        /// </summary>
        /// <param name="sourceType">PowerProtectionTypes</param>
        /// <returns>TuningConfigDataType</returns>
        public static TuningConfigDataType To(PowerProtectionTypes sourceType)
        {
            // None is the result for every value that the switch does not handle. There is no
            // default branch, so callers must treat None as "no mapping".
            TuningConfigDataType result = TuningConfigDataType.None;

            switch (sourceType)
            {
                case PowerProtectionTypes.Frequency:
                    result = TuningConfigDataType.PP_Frequency;
                    break;
                case PowerProtectionTypes.Phase:
                    result = TuningConfigDataType.PP_Phase;
                    break;
                case PowerProtectionTypes.Voltage:
                    result = TuningConfigDataType.PP_Voltage;
                    break;
            }

            return result;
        }
    }
}
