/*
 * Turns a temperature into a PWM value from a SmartFanConfig, and converts between PWM and a
 * percentage of a maximum. ToPwm with a config branches on Mode. SmartFanMode picks a point from a
 * collection of SmartGuardianFanConfig entries, RpmFixedMode uses the single fixed entry, and any
 * other mode gives 0. Each entry gives StartPWM plus Slope times the rise above its start limit.
 * IndexOf reports which collection entry applies to a temperature.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class SmartFanConfigConverter
    {
        /// <summary>
        /// fanControlConfig must be non-null, and the collection used in SmartFanMode must be
        /// non-null too.
        /// </summary>
        public static float ToPwm(float temperature,
                                  SmartFanConfig fanControlConfig)
        {
            float fRest = 0.0f;
            SmartGuardianFanConfig fixedModeConfig;
            SmartGuardianFanConfigCollection smartModeConfig;

            switch (fanControlConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    smartModeConfig = fanControlConfig.SmartModeConfig;
                    fRest = TranslatePwm(temperature, smartModeConfig);
                    break;

                case FanConfigMode.RpmFixedMode:
                    fixedModeConfig = fanControlConfig.FixedModeConfig;
                    fRest = TranslatePwm(temperature, fixedModeConfig);
                    break;

                // TachometerMode and any other mode produce 0.
                default:
                    fRest = 0.0f;
                    break;
            }
            return fRest;
        }
        /// <summary>
        /// Percent is pwm divided by max/100, rounded to two decimals away from zero; for example,
        /// max 255 and pwm 128 give 128 / 2.55, about 50.196, which becomes 50.2. A zero max or
        /// zero pwm returns 0 before any division.
        /// </summary>
        public static float ToPercetage(float maxPwmValue, float pwmValue)
        {
            float fUnitPwm = 0;
            float fRest = 0;

            if (maxPwmValue == 0)
            {
                return fRest;
            }

            if (pwmValue == 0)
            {
                return fRest;
            }

            fUnitPwm = maxPwmValue / 100.00f;

            fRest = Convert.ToSingle(Math.Round(
                                         (double)(pwmValue / fUnitPwm),
                                         2,
                                         MidpointRounding.AwayFromZero));

            return fRest;
        }

        /// <summary>
        /// Inverse of ToPercetage, rounded to a whole number with Math.Round's default
        /// round-half-to-even; for example, max 200 at 37.3 percent gives 74.6, which becomes 75.
        /// </summary>
        public static float ToPwm(float maxPwmValue, float fanWorkloadPercetage)
        {
            float fUnitPwm = 0;
            float fRest = 0;

            if (maxPwmValue == 0)
            {
                return fRest;
            }

            if (fanWorkloadPercetage == 0)
            {
                return fRest;
            }

            fUnitPwm = maxPwmValue / 100.00f;

            fRest = Convert.ToSingle(Math.Round(
                                         (double)(fanWorkloadPercetage * fUnitPwm)));

            return fRest;
        }

        /// <summary>
        /// Returns 0 for a null or empty collection, or when no entry above index 0 has a start
        /// limit below the temperature.
        /// </summary>
        public static int IndexOf(float currentTemperature,
                                  SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nRest = 0;

            if (smartGuardianFanConfigs == null)
            {
                return nRest;
            }

            if (smartGuardianFanConfigs.Count == 0)
            {
                return nRest;
            }

            // Scans from the last entry down to index 1 and returns the first entry whose start
            // limit is strictly below the temperature. With limits 30, 50 and 70, a temperature of
            // 55 or 70 returns 1, and 75 returns 2. The comparison is strict here but inclusive in
            // TranslatePwm, so at exactly 70 that method uses entry 2.
            for (int nIndex = (smartGuardianFanConfigs.Count - 1); nIndex > 0; nIndex--)
            {
                if (currentTemperature <= smartGuardianFanConfigs[nIndex].TemperatureLimitValueOfFanStart)
                {
                    continue;
                }
                else
                {
                    nRest = nIndex;
                    break;
                }
            }

            return nRest;
        }

        /// <summary>
        /// Example: slope 2, start limit 40, StartPWM 100 and temperature 50 give 2 * 10 + 100 =
        /// 120; the result has no upper clamp.
        /// </summary>
        private static float TranslatePwm(float temperature,
                                          SmartGuardianFanConfig fixedModeConfig)
        {
            // PWMvalue = Slope*（Current_Temper - Temper_StartLimit) + Start_PWM
            float fRest = 0.0f;
            float fSourcePWMValue = 0;
            float fCurrentTemperature = 0;
            float fStartLimitTemperature = 0;
            float fSlope = 0;

            fCurrentTemperature = temperature;
            fStartLimitTemperature = fixedModeConfig.TemperatureLimitValueOfFanStart;
            fSourcePWMValue = fixedModeConfig.StartPWM;

            // At or below the start limit the entry holds StartPWM, and a slope of zero or less
            // also holds StartPWM above it.
            if (temperature > fixedModeConfig.TemperatureLimitValueOfFanStart)
            {
                fSlope = fixedModeConfig.Slope;
                if (fSlope > 0)
                {
                    fRest = (fSlope * (fCurrentTemperature - fStartLimitTemperature)) + fSourcePWMValue;
                }
                else
                {
                    fRest = fSourcePWMValue;
                }
            }
            else
            {
                fRest = fSourcePWMValue;
            }

            return fRest;
        }

        /// <summary>
        /// Empty collection gives 0; the collection itself must be non-null.
        /// </summary>
        private static float TranslatePwm(float temperature, SmartGuardianFanConfigCollection smartModeConfig)
        {
            float fRest = 0;
            bool bIsEqual = false;

            if (smartModeConfig.Count == 0)
            {
                return fRest;
            }

            // Uses the highest-indexed entry whose start limit is at or below the temperature.
            for (int nIndex = (smartModeConfig.Count - 1); nIndex >= 0; nIndex--)
            {
                SmartGuardianFanConfig fanConfig = smartModeConfig[nIndex];

                if (temperature >= fanConfig.TemperatureLimitValueOfFanStart)
                {
                    fRest = TranslatePwm(temperature, fanConfig);
                    bIsEqual = true;
                    break;
                }
            }

            // When the temperature is below every start limit, entry 0 is used. Because the
            // temperature is then not above that entry's limit (unless the entries are out of
            // order), this normally yields its StartPWM.
            if (!bIsEqual)
            {
                SmartGuardianFanConfig fanConfig = smartModeConfig[0];

                fRest = TranslatePwm(temperature, fanConfig);
            }

            return fRest;
        }
    }
}
