/*
 * Copies smart-fan settings between existing objects and turns a fan configuration into a PWM
 * value for a given temperature. ToPwm picks the fixed config or the collection by Mode. For the
 * collection, it uses the segment whose start temperature the reading has reached. Each segment
 * yields its start PWM plus slope times the degrees above its start. Two helpers convert between
 * raw PWM and percent of a maximum PWM.
 */
using System;
using System.Linq;
using Norrano.VeldeNo.Sensor;

namespace Norrano.VeldeNo.DataStructure
{
    public static class CloneData
    {
        /// <summary>
        /// Copies field by field into the existing destination objects, so references already held
        /// to them stay valid. The call returns without copying anything if either side is null,
        /// the smart-mode counts differ, or either side has no fixed-mode config.
        /// </summary>
        public static void Copy(SmartFanConfig destinationData, SmartFanConfig sourceData)
        {
            if (sourceData == null || destinationData == null)
            {
                return;
            }

            if (sourceData.SmartModeConfig.Count != destinationData.SmartModeConfig.Count)
            {
                return;
            }

            if (destinationData.FixedModeConfig == null || sourceData.FixedModeConfig == null)
            {
                return;
            }
            
            destinationData.Mode = sourceData.Mode;
            destinationData.SwHardwareMonitor = sourceData.SwHardwareMonitor;
            destinationData.FixedModeConfig.DeltaTemperature = sourceData.FixedModeConfig.DeltaTemperature;
            destinationData.FixedModeConfig.FanSpeed = sourceData.FixedModeConfig.FanSpeed;
            destinationData.FixedModeConfig.Slope = sourceData.FixedModeConfig.Slope;
            destinationData.FixedModeConfig.StartPWM = sourceData.FixedModeConfig.StartPWM;
            destinationData.FixedModeConfig.TargetZoneBoundary = sourceData.FixedModeConfig.TargetZoneBoundary;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanOff = sourceData.FixedModeConfig.TemperatureLimitValueOfFanOff;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanStart = sourceData.FixedModeConfig.TemperatureLimitValueOfFanStart;

            // The loop bound is the destination count, which the earlier check made equal to the
            // source count.
            for (int index = 0; index < destinationData.SmartModeConfig.Count; index++)
            {
                SmartGuardianFanConfig src = sourceData.SmartModeConfig[index];

                // A null entry on either side is skipped, leaving the destination entry at that
                // position unchanged while the remaining entries are still copied.
                if (src == null)
                {
                    continue;
                }

                SmartGuardianFanConfig dest = destinationData.SmartModeConfig[index];

                if (dest == null)
                {
                    continue;
                }

                dest.DeltaTemperature = src.DeltaTemperature;
                dest.FanSpeed = src.FanSpeed;
                dest.Slope = src.Slope;
                dest.StartPWM = src.StartPWM;
                dest.TargetZoneBoundary = src.TargetZoneBoundary;
                dest.TemperatureLimitValueOfFanFullSpeed = src.TemperatureLimitValueOfFanFullSpeed;
                dest.TemperatureLimitValueOfFanOff = src.TemperatureLimitValueOfFanOff;
                dest.TemperatureLimitValueOfFanStart = src.TemperatureLimitValueOfFanStart;
            }
        }
    } //end of class CloneData

    public static class ConvertSmartFanConfig
    {
        public static float ToPwm(float temperature,  ref SmartFanConfig fanControlConfig)
        {
            float pwm = 0.0f;

            // Modes other than the two handled here produce 0.
            switch (fanControlConfig.Mode)
            {
                case FanConfigMode.RpmFixedMode:
                    SmartGuardianFanConfig fixedModeConfig = fanControlConfig.FixedModeConfig;
                    pwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref fixedModeConfig);
                    break;
                case FanConfigMode.SmartFanMode:
                    SmartGuardianFanConfigCollection smartModeConfig = fanControlConfig.SmartModeConfig;
                    pwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref smartModeConfig);
                    break;
                default:
                    pwm = 0.0f;
                    break;
            }

            return pwm;
        }

        public static float ToPercetage(float maxPwmValue, float pwmValue)
        {
            float pwmUnit = 0.0f;
            float sigleUnit = 0.0f;
            float results = 0.0f;
            float workloadOfFanSpeed = 0.0f;

            // A zero maximum would divide by zero below, and a zero PWM is 0 percent anyway; both
            // return 0.
            if (maxPwmValue == 0.0f)
            {
                return workloadOfFanSpeed;
            }

            if (pwmValue == 0.0f)
            {
                return workloadOfFanSpeed;
            }

            pwmUnit = maxPwmValue;
            sigleUnit = pwmUnit / 100.0f;

            // Divides by one percent of the maximum: with maximum 255 and PWM 128, one percent is
            // 2.55 and 128 / 2.55 = 50.196, rounded to 50.2. The result is not limited to 100 when
            // pwmValue exceeds the maximum.
            results = pwmValue / sigleUnit;
            workloadOfFanSpeed = Convert.ToSingle(Math.Round(results, 2, MidpointRounding.AwayFromZero));

            return workloadOfFanSpeed;
        }

        public static float ToPwm(float maxPwmValue, float fanWorkloadPercetage)
        {
            float pwmUnit = 0.0f;
            float sigleUnit = 0.0f;
            float results = 0.0f;

            if (maxPwmValue == 0.0f)
            {
                return results;
            }

            if (fanWorkloadPercetage == 0.0f)
            {
                return results;
            }

            pwmUnit = maxPwmValue;
            sigleUnit = pwmUnit / 100.0f;

            // Reverses ToPercetage, rounding to a whole number with banker's rounding at .5: 50.2
            // percent of 255 is 2.55 * 50.2 = 128.01, giving 128.
            results = Convert.ToSingle(Math.Round(fanWorkloadPercetage * sigleUnit));

            return results;
        }

        private static float TranslatePwm(float temperature, 
                                          ref SmartGuardianFanConfig fixedModeConfig)
        {
            float results = 0.0f;
            float startPoint = 0.0f;
            float originPWM = 0.0f;
            float tempValue = 0.0f;
            float limitTempOfStart = 0.0f;
            float slope = 0.0f;

            tempValue = temperature;
            limitTempOfStart = fixedModeConfig.TemperatureLimitValueOfFanStart;

            startPoint = fixedModeConfig.StartPWM;
            originPWM = startPoint;

            // Only StartPWM, Slope and TemperatureLimitValueOfFanStart enter the result. Example:
            // with StartPWM 60, start 40 degrees and slope 2, a reading of 55 gives 60 + 2 * 15 =
            // 90. At or below 40 degrees, or with a slope of 0 or less, the result stays 60.
            if (temperature > fixedModeConfig.TemperatureLimitValueOfFanStart)
            {
                slope = fixedModeConfig.Slope;
                if (slope > 0.0f)
                {
                    results = (slope * (tempValue - limitTempOfStart)) + originPWM;
                }
                else
                {
                    results = originPWM;
                }
            }
            else
            {
                results = originPWM;
            }

            return results;
        }
        private static float TranslatePwm(float temperature,
                                          ref SmartGuardianFanConfigCollection smartModeConfig)
        {
            float result = 0.0f;
            bool temperatureInRange = false;

            // An empty collection yields 0 before any indexing.
            if (smartModeConfig.Count == 0)
            {
                return result;
            }

            // Searching from the last entry, the first one whose start temperature the reading has
            // reached is used. With starts 30, 50 and 70, a reading of 60 passes over 70 and picks
            // the entry starting at 50. With starts in ascending order, this is the segment
            // covering the reading.
            for (int index = (smartModeConfig.Count - 1); index >= 0; index--)
            {
                SmartGuardianFanConfig configData = smartModeConfig[index];

                if (temperature >= configData.TemperatureLimitValueOfFanStart)
                {
                    result = TranslatePwm(temperature, ref configData);
                    temperatureInRange = true;
                    break;
                }
            }

            // A reading below every start falls back to the first entry, which then returns that
            // entry's StartPWM because the temperature is below its start.
            if (!temperatureInRange)
            {
                SmartGuardianFanConfig configData = smartModeConfig[0];
                result = TranslatePwm(temperature, ref configData);
            }

            return result;
        }
    }
}
