/*
 * Maps a temperature to a fan PWM value through a linear curve and converts between PWM values and
 * percentages of a maximum PWM. In fixed mode the single fixed entry is used. In smart mode the
 * curve entry whose start temperature the reading has reached is used. Both paths end in the same
 * formula: StartPWM plus Slope times the degrees above the start temperature. No result is clamped
 * to a maximum PWM.
 */
using Norrano.EnvironmentControl.LowPinCount;
using System;

namespace Norrano.EnvironmentControl.DataStructure
{
    public static class ConvertSmartFanConfig
    {
        /// <summary>
        /// Translate temperature value to fan PWM.
        /// </summary>
        /// <param name="temperature">Temperature value.</param>
        /// <param name="fanControlConfig">Smart fan configuration data.</param>
        /// <returns>Return PWM value.</returns>
        public static float ToPwm(float temperature, ref SmartFanConfig fanControlConfig)
        {
            float fResult = 0.0F;

            // Any mode other than these two yields 0.
            switch (fanControlConfig.Mode)
            {
                case FanConfigMode.RpmFixedMode:
                    {
                        SmartGuardianFanConfig destinationData = fanControlConfig.FixedModeConfig;
                        fResult = TranslatePwm(temperature, ref destinationData);
                    }
                    break;

                case FanConfigMode.SmartFanMode:
                    {
                        SmartGuardianFanConfigCollection destinationData = fanControlConfig.SmartModeConfig;
                        fResult = TranslatePwm(temperature, ref destinationData);
                    }
                    break;

                default:
                    {
                        fResult = 0.0F;
                    }
                    break;
            }

            return fResult;
        }

        /// <summary>
        /// Translate PWM value to percental fan workload.
        /// </summary>
        /// <param name="maxPwmValue">Maximum PWM value.</param>
        /// <param name="pwmValue">PWM value.</param>
        /// <returns>Percental fan workload.</returns>
        public static float ToPercetage(float maxPwmValue, float pwmValue)
        {
            float fResult = 0.0F;
            float fMaxPwmValue = 0.0F;
            float fPwmPercetage = 0.0F;
            float fFanWorkloadPercetage = 0.0F;

            if (maxPwmValue == 0.0F)
            {
                return fFanWorkloadPercetage;
            }

            if (pwmValue == 0.0F)
            {
                return fFanWorkloadPercetage;
            }

            fMaxPwmValue = maxPwmValue;
            // The divisor is one percent of the maximum. Example: max 255 and pwm 128 give 128 /
            // 2.55 = 50.196, which rounds to 50.2. The zero guards above keep the division from
            // running with a zero divisor.
            fPwmPercetage = fMaxPwmValue / 100.0F;
            fFanWorkloadPercetage = pwmValue / fPwmPercetage;

            fResult = Convert.ToSingle(Math.Round((double)fFanWorkloadPercetage, 2, MidpointRounding.AwayFromZero));

            return fResult;
        }

        /// <summary>
        /// Translate percental fan workload to PWM value.
        /// </summary>
        /// <param name="maxPwmValue">Maximum PWM value.</param>
        /// <param name="fanWorkloadPercetage">Percental fan workload.</param>
        /// <returns>PWM value.</returns>
        public static float ToPwm(float maxPwmValue, float fanWorkloadPercetage)
        {
            float fResult = 0.0F;
            float fMaxPwmValue = 0.0F;
            float fPwmPercetage = 0.0F;

            if (maxPwmValue == 0.0F)
            {
                return fResult;
            }

            if (fanWorkloadPercetage == 0.0F)
            {
                return fResult;
            }

            fMaxPwmValue = maxPwmValue;
            fPwmPercetage = fMaxPwmValue / 100.0F;
            // The PWM value is rounded to a whole number with banker's rounding. Example: max 100
            // at 50.5 percent gives 50.5, which rounds to 50.
            fResult = Convert.ToSingle(Math.Round((double)(fanWorkloadPercetage * fPwmPercetage)));

            return fResult;
        }

        #region Private methods

        private static float TranslatePwm(float temperature, ref SmartGuardianFanConfig fixedModeConfig)
        {
            float fResult = 0.0F;
            float fPwm = 0.0F;
            float fStartPWM = 0.0F;
            float fTemperature = 0.0F;
            float fTemperatureLimitValueOfFanStart = 0.0F;
            float fslope = 0.0F;

            fTemperature = temperature;

            fTemperatureLimitValueOfFanStart = fixedModeConfig.TemperatureLimitValueOfFanStart;
            fPwm = fixedModeConfig.StartPWM;

            fStartPWM = fPwm;

            // At or below the start temperature, or with a Slope of zero or less, the result is
            // just StartPWM. Example: start 40, StartPWM 60, Slope 2 and a reading of 50 give 2 *
            // 10 + 60 = 80.
            if (temperature > fixedModeConfig.TemperatureLimitValueOfFanStart)
            {
                fslope = fixedModeConfig.Slope;
                if (fslope > 0)
                {
                    fResult = fslope * (fTemperature - fTemperatureLimitValueOfFanStart) + fStartPWM;
                }
                else
                {
                    fResult = fStartPWM;
                }
            }
            else
            {
                fResult = fStartPWM;
            }

            return fResult;
        }

        private static float TranslatePwm(float temperature, ref SmartGuardianFanConfigCollection smartModeConfig)
        {
            float fResult = 0.0F;
            bool bConfigExist = false;

            // An empty curve yields 0.
            if (smartModeConfig.Count == 0)
            {
                return fResult;
            }

            // Scans from the last entry back and takes the first one whose start temperature is at
            // or below the reading, so entries must be in ascending start-temperature order.
            // Example: starts of 30, 50 and 70 with a reading of 60 select the 50 entry.
            for (int index = smartModeConfig.Count - 1; index >= 0; index--)
            {
                SmartGuardianFanConfig fanConfigData = smartModeConfig[index];

                if (temperature >= fanConfigData.TemperatureLimitValueOfFanStart)
                {
                    fResult = TranslatePwm(temperature, ref fanConfigData);

                    bConfigExist = true;
                    break;
                }
            }

            // A reading below every start temperature falls back to the first entry, which returns
            // that entry's StartPWM.
            if (!bConfigExist)
            {
                SmartGuardianFanConfig fanConfigData = smartModeConfig[0];
                fResult = TranslatePwm(temperature, ref fanConfigData);
            }

            return fResult;
        }
        #endregion
    }
}
