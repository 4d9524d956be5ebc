/*
 * Equality tests that decide whether two alert or fan configurations describe the same settings.
 * Each overload walks a fixed list of fields, returning false at the first difference and true
 * only after every check passes. Alert limits are compared exactly, or after converting the second
 * side's temperature to whole Celsius. Fan slopes are compared with a tolerance on the rounded
 * absolute difference, while the other fan fields must match exactly.
 */
using System;
using Norrano.VeldeNo.Sensor;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.DataStructure
{
    public static class CompareData
    {
        /// <summary>
        /// Compares type, device UUID, display item, audio flag and limit; B's Unit is not
        /// consulted here. The limit uses exact float equality, so 70.0 and 70.01 differ.
        /// </summary>
        public static bool CompareDataConfig(SystemAlertDataConfig dataConfigA, ControlSystemAlertDataConfigEx dataConfigB)
        {
            bool result = false;

            if (dataConfigA.Type != dataConfigB.Type)
            {
                return result;
            }

            if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
            {
                return result;
            }

            if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
            {
                return result;
            }

            if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
            {
                return result;
            }

            if (dataConfigA.CurrentLimitValue != dataConfigB.CurrentLimitValue)
            {
                return result;
            }

            result = true;

            return result;
        }

        public static bool CompareDataConfig4Temperature(SystemAlertDataConfig dataConfigA, ControlSystemAlertDataConfigEx dataConfigB)
        {
            bool result = false;
            float temperatureOfDataConfigB = 0.0f;

            if (dataConfigA.Type != dataConfigB.Type)
            {
                return result;
            }

            if (dataConfigA.DeviceUUID != dataConfigB.DeviceUUID)
            {
                return result;
            }

            if (dataConfigA.DisplayItem != dataConfigB.DisplayItem)
            {
                return result;
            }

            if (dataConfigA.EnableAudio != dataConfigB.EnableAudio)
            {
                return result;
            }

            // dataConfigA's limit is taken as Celsius already. When B is in another unit, its
            // limit is converted and rounded to a whole degree with Math.Round's default banker's
            // rounding: a converted 37.78 becomes 38 and 36.5 becomes 36, so A must hold exactly
            // that whole number. A Celsius B is compared unrounded.
            if (TemperatureConvert.IsCelsiusUnit(dataConfigB.Unit))
            {
                temperatureOfDataConfigB = dataConfigB.CurrentLimitValue;
            }
            else
            {
                temperatureOfDataConfigB = Convert.ToSingle(Math.Round(TemperatureConvert.ToCelsius(dataConfigB.CurrentLimitValue)));
            }

            if (dataConfigA.CurrentLimitValue != temperatureOfDataConfigB)
            {
                return result;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// Field-by-field comparison of one fan curve segment. FanSpeed is not compared, so two
        /// configs that differ only there count as equal.
        /// </summary>
        public static bool CompareDataConfig(SmartGuardianFanConfig dataConfigA, SmartGuardianFanConfig dataConfigB)
        {
            bool result = false;
            float difference = 0.0f;

            if (dataConfigA.DeltaTemperature != dataConfigB.DeltaTemperature)
            {
                return result;
            }

            if (dataConfigA.StartPWM != dataConfigB.StartPWM)
            {
                return result;
            }

            if (dataConfigA.TargetZoneBoundary != dataConfigB.TargetZoneBoundary)
            {
                return result;
            }

            if (dataConfigA.TemperatureLimitValueOfFanFullSpeed != dataConfigB.TemperatureLimitValueOfFanFullSpeed)
            {
                return result;
            }

            if (dataConfigA.TemperatureLimitValueOfFanOff != dataConfigB.TemperatureLimitValueOfFanOff)
            {
                return result;
            }

            if (dataConfigA.TemperatureLimitValueOfFanStart != dataConfigB.TemperatureLimitValueOfFanStart)
            {
                return result;
            }

            // Slopes may differ by a small amount. The absolute difference is rounded to two
            // decimals, away from zero at the midpoint, and must not exceed 0.16. For 1.20 against
            // 1.37 the rounded difference of 0.17 fails; against 1.35 it is 0.15 and passes.
            if (dataConfigA.Slope != dataConfigB.Slope)
            {
                if (dataConfigA.Slope > dataConfigB.Slope)
                {
                    difference = dataConfigA.Slope - dataConfigB.Slope;
                }
                else
                {
                    difference = dataConfigB.Slope - dataConfigA.Slope;
                }

                difference = (float)Math.Round(difference, 2, MidpointRounding.AwayFromZero);

                if (difference > 0.16f)
                {
                    return result;
                }
            }

            result = true;

            return result;
        }

        public static bool CompareDataConfig(SmartGuardianFanConfigCollection dataConfigA, SmartGuardianFanConfigCollection dataConfigB)
        {
            bool result = false;
            float difference = 0.0f;

            // An empty first collection counts as unequal even when the second is empty too.
            if (dataConfigA.Count == 0)
            {
                return result;
            }

            // Equal counts are required before the loop, which indexes dataConfigB with
            // dataConfigA's indices.
            if (dataConfigA.Count != dataConfigB.Count)
            {
                return result;
            }

            // Entries are matched by position, so the same segments stored in a different order
            // compare unequal.
            for (int index = 0; index < dataConfigA.Count; index++)
            {
                SmartGuardianFanConfig configDataA = dataConfigA[index];
                SmartGuardianFanConfig configDataB = dataConfigB[index];

                if (configDataA.DeltaTemperature != configDataB.DeltaTemperature)
                {
                    return result;
                }

                if (configDataA.StartPWM != configDataB.StartPWM)
                {
                    return result;
                }

                if (configDataA.TargetZoneBoundary != configDataB.TargetZoneBoundary)
                {
                    return result;
                }

                if (configDataA.TemperatureLimitValueOfFanFullSpeed != configDataB.TemperatureLimitValueOfFanFullSpeed)
                {
                    return result;
                }

                if (configDataA.TemperatureLimitValueOfFanOff != configDataB.TemperatureLimitValueOfFanOff)
                {
                    return result;
                }

                if (configDataA.TemperatureLimitValueOfFanStart != configDataB.TemperatureLimitValueOfFanStart)
                {
                    return result;
                }

                if (configDataA.Slope != configDataB.Slope)
                {
                    if (configDataA.Slope > configDataB.Slope)
                    {
                        difference = configDataA.Slope - configDataB.Slope;
                    }
                    else
                    {
                        difference = configDataB.Slope - configDataA.Slope;
                    }

                    difference = (float)Math.Round(difference, 2, MidpointRounding.AwayFromZero);

                    // The threshold is a double literal, so the rounded float is widened before
                    // the comparison. A difference of 0.10 becomes 0.1f, which is slightly above
                    // 0.1 as a double, and so counts as a mismatch, while 0.09 passes. The
                    // collection tolerance is thus tighter than the 0.16 used for a single config.
                    if (difference > 0.1)  // fix Hardware issue: Smart fan IV sometime fan speed speed reach 100%, but PWM is 99.9x
                    {
                        return result;
                    }

                    // Fix issue: Smart Fan IV Fan speed bumps.
                    if (configDataA.TemperatureLimitValueOfFanFullSpeed != configDataB.TemperatureLimitValueOfFanFullSpeed)
                    {
                        return result;
                    }
                }
            }

            result = true;

            return result;
        }
    }
}
