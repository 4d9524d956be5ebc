/*
 * Equality checks between configuration objects. Each check returns false at the first field that
 * differs and true only when every checked field agrees. Alert configs are compared either as
 * stored or after converting B's temperature limit to Celsius. Fan-curve comparisons test some
 * fields exactly and let Slope differ by a small gap rounded to two decimals. No method checks its
 * arguments for null, so both must be non-null.
 */
using Norrano.EnvironmentControl.HardwareMonitor.SystemAlert;
using Norrano.EnvironmentControl.LowPinCount;
using System;
using System.Linq;

namespace Norrano.EnvironmentControl.DataStructure
{
    public static class CompareData
    {
        /// <summary>
        /// Compares type, device UUID, display item, audio flag and limit exactly. The limit is
        /// compared with no unit conversion, so a Celsius value in A never equals the same
        /// temperature stored in another unit in B.
        /// </summary>
        public static bool CompareDataConfig(SystemAlertDataConfig dataConfigA, ControlSystemAlertDataConfigEx dataConfigB)
        {
            bool bResult = false;

            if (dataConfigA.Type != dataConfigB.Type)
            {
                return bResult;
            }

            if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
            {
                return bResult;
            }

            if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
            {
                return bResult;
            }

            if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
            {
                return bResult;
            }

            if (dataConfigA.CurrentLimitValue != dataConfigB.CurrentLimitValue)
            {
                return bResult;
            }

            bResult = true;

            return bResult;
        }

        public static bool CompareDataConfig4Temperature(SystemAlertDataConfig dataConfigA, ControlSystemAlertDataConfigEx dataConfigB)
        {
            bool bResult = false;
            float fValueInDegree = 0.0F;

            if (dataConfigA.Type != dataConfigB.Type)
            {
                return bResult;
            }

            if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
            {
                return bResult;
            }

            if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
            {
                return bResult;
            }

            if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
            {
                return bResult;
            }

            // A's limit is treated as Celsius. B's limit is used unchanged when its unit is
            // Celsius. Otherwise it is converted and rounded to a whole degree with Math.Round's
            // default banker's rounding, so 50.5 becomes 50 and 51.5 becomes 52. A then matches
            // only if it holds that whole number.
            if (TemperatureConvert.IsCelsiusUnit(dataConfigB.Unit))
            {
                fValueInDegree = dataConfigB.CurrentLimitValue;
            }
            else
            {
                //Convert to Celsius
                fValueInDegree = Convert.ToSingle(Math.Round(TemperatureConvert.ToCelsius(dataConfigB.CurrentLimitValue)));
            }

            if (dataConfigA.CurrentLimitValue != fValueInDegree)
            {
                return bResult;
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Compares one curve entry: six fields must be equal exactly, and Slope only has to fall
        /// within the tolerance below. FanSpeed is not compared at all.
        /// </summary>
        public static bool CompareDataConfig(SmartGuardianFanConfig dataConfigA, SmartGuardianFanConfig dataConfigB)
        {
            bool bResult = false;
            float fActualGap = 0.0F;

            if (dataConfigA.DeltaTemperature != dataConfigB.DeltaTemperature)
            {
                return bResult;
            }

            if (dataConfigA.StartPWM != dataConfigB.StartPWM)
            {
                return bResult;
            }

            if (dataConfigA.TargetZoneBoundary != dataConfigB.TargetZoneBoundary)
            {
                return bResult;
            }

            if (dataConfigA.TemperatureLimitValueOfFanFullSpeed != dataConfigB.TemperatureLimitValueOfFanFullSpeed)
            {
                return bResult;
            }

            if (dataConfigA.TemperatureLimitValueOfFanOff != dataConfigB.TemperatureLimitValueOfFanOff)
            {
                return bResult;
            }

            if (dataConfigA.TemperatureLimitValueOfFanStart != dataConfigB.TemperatureLimitValueOfFanStart)
            {
                return bResult;
            }

            // Slope passes when the absolute difference, rounded to two decimals with ties away
            // from zero, is at most 0.16. Example: slopes 1.00 and 1.15 give a gap of 0.15 and
            // pass, while 1.00 and 1.20 give 0.20 and fail.
            if (dataConfigA.Slope != dataConfigB.Slope)
            {
                if (dataConfigA.Slope > dataConfigB.Slope)
                {
                    fActualGap = dataConfigA.Slope - dataConfigB.Slope;
                }
                else
                {
                    fActualGap = dataConfigB.Slope - dataConfigA.Slope;
                }

                fActualGap = (float)Math.Round((double)fActualGap, 2, MidpointRounding.AwayFromZero);

                if (fActualGap > 0.16f)
                {
                    return bResult;
                }
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Compares two curves entry by entry in order. An empty A returns false even when B is
        /// empty too. Per entry, only StartPWM, the three temperature limits and Slope are checked.
        /// DeltaTemperature, TargetZoneBoundary and FanSpeed are ignored here, unlike in the
        /// single-entry overload.
        /// </summary>
        public static bool CompareDataConfig(SmartGuardianFanConfigCollection dataConfigA, SmartGuardianFanConfigCollection dataConfigB)
        {
            bool bResult = false;
            float fActualGap = 0.0F;

            if (dataConfigA.Count == 0)
            {
                return bResult;
            }

            if (dataConfigA.Count != dataConfigB.Count)
            {
                return bResult;
            }

            for (int index = 0; index < dataConfigA.Count; index++)
            {
                SmartGuardianFanConfig configDataA = dataConfigA[index];
                SmartGuardianFanConfig configDataB = dataConfigB[index];

                if (configDataA.StartPWM != configDataB.StartPWM)
                {
                    return bResult;
                }

                if (configDataA.TemperatureLimitValueOfFanFullSpeed != configDataB.TemperatureLimitValueOfFanFullSpeed)
                {
                    return bResult;
                }

                if (configDataA.TemperatureLimitValueOfFanOff != configDataB.TemperatureLimitValueOfFanOff)
                {
                    return bResult;
                }

                if (configDataA.TemperatureLimitValueOfFanStart != configDataB.TemperatureLimitValueOfFanStart)
                {
                    return bResult;
                }

                // The Slope tolerance here is 0.1, tighter than the single-entry check. Example: a
                // rounded gap of 0.10 passes and 0.11 fails.
                if (configDataA.Slope != configDataB.Slope)
                {
                    if (configDataA.Slope > configDataB.Slope)
                    {
                        fActualGap = configDataA.Slope - configDataB.Slope;
                    }
                    else
                    {
                        fActualGap = configDataB.Slope - configDataA.Slope;
                    }

                    fActualGap = (float)Math.Round((double)fActualGap, 2, MidpointRounding.AwayFromZero);

                    if (fActualGap > 0.1)
                    {
                        return bResult;
                    }
                    if (configDataA.TemperatureLimitValueOfFanFullSpeed != configDataB.TemperatureLimitValueOfFanFullSpeed)
                    {
                        return bResult;
                    }
                }
            }

            bResult = true;

            return bResult;
        }
    }
}
