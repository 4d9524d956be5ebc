/*
 * Turns a fan configuration and a temperature into a PWM value, and converts between raw PWM
 * values and percentages of a maximum PWM. The temperature path branches on the configuration
 * mode. Fixed mode evaluates one linear curve, smart mode picks one entry from a list and
 * evaluates the same curve, and any other mode yields 0. The two percentage helpers don't use the
 * curve code, and both return 0 when either input is zero.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class ConvertSmartFanConfig
    {
        #region Public Methods

        public static float ToPwm(float temperature, ref SmartFanConfig fanControlConfig)
        {
            float outputPwm = 0.0f;

            switch (fanControlConfig.Mode)
            {
                case FanConfigMode.RpmFixedMode:
                    {
                        SmartGuardianFanConfig fixedModeConfig = fanControlConfig.FixedModeConfig;
                        outputPwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref fixedModeConfig);
                        break;
                    }
                case FanConfigMode.SmartFanMode:
                    {
                        SmartGuardianFanConfigCollection smartModeConfig = fanControlConfig.SmartModeConfig;
                        outputPwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref smartModeConfig);
                        break;
                    }
                default:
                    outputPwm = 0.0f;
                    break;
            }

            return outputPwm;
        }

        /// <summary>
        /// Expresses pwmValue as a percentage of maxPwmValue, rounded to two decimals with halves
        /// rounded away from zero. Example: max 200 and pwm 50 give mand 2 and a result of 25.00. A
        /// zero max or a zero pwm returns 0 before any division.
        /// </summary>
        public static float ToPercetage(float maxPwmValue, float pwmValue)
        {
            float rawData = 0.0f;
            float mand = 0.0f;
            float divRawData = 0.0f;
            float pecetage = 0.0f;

            if (maxPwmValue == 0.0f)
            {
                return pecetage;
            }
            if (pwmValue == 0.0f)
            {
                return pecetage;
            }

            rawData = maxPwmValue;
            mand = (float)rawData / 100.0f;
            divRawData = (float)pwmValue / mand;
            pecetage = (float)Convert.ToSingle(Math.Round((double)divRawData, 2, MidpointRounding.AwayFromZero));

            return pecetage;
        }

        /// <summary>
        /// Scales a percentage back to a whole PWM value, the reverse of ToPercetage. Example: max
        /// 200 and 30 percent give mand 2, then 60. Math.Round without a mode rounds halves to the
        /// even integer.
        /// </summary>
        public static float ToPwm(float maxPwmValue, float fanWorkloadPercetage)
        {
            float divPercetage = 0.0f;
            float mand = 0.0f;
            float rawData = 0.0f;

            if (maxPwmValue == 0.0f)
            {
                return rawData;
            }
            if (fanWorkloadPercetage == 0.0f)
            {
                return rawData;
            }

            divPercetage = maxPwmValue;
            mand = (float)divPercetage / 100.0f;
            rawData = Convert.ToSingle(Math.Round((double)(fanWorkloadPercetage * mand)));

            return rawData;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Evaluates one linear entry. Above TemperatureLimitValueOfFanStart and with a positive
        /// Slope, the result is StartPWM plus Slope times the degrees above the start. Otherwise it
        /// is StartPWM. Example: start 40, StartPWM 30, slope 2 and temperature 50 give 2 * 10 + 30
        /// = 50.
        /// </summary>
        private static float TranslatePwm(float temperature, ref SmartGuardianFanConfig fixedModeConfig)
        {
            float outputPwm = 0.0f;
            float startPWM = 0.0f;
            float currentPWM = 0.0f;
            float currentTemperature = 0.0f;
            float currentEnableTemperature = 0.0f;
            float slope = 0.0f;

            currentTemperature = temperature;
            currentEnableTemperature = fixedModeConfig.TemperatureLimitValueOfFanStart;
            startPWM = fixedModeConfig.StartPWM;
            currentPWM = startPWM;

            if (temperature > fixedModeConfig.TemperatureLimitValueOfFanStart)
            {
                slope = fixedModeConfig.Slope;

                if (slope > 0.0f)
                {
                    outputPwm = ((slope * (currentTemperature - currentEnableTemperature)) + currentPWM);
                }
                else
                {
                    outputPwm = currentPWM;
                }
            }
            else
            {
                outputPwm = currentPWM;
            }

            return outputPwm;
        }

        /// <summary>
        /// Scans from the last entry to the first and uses the first one whose start temperature is
        /// at or below the temperature. With ascending starts 30, 50 and 70, a reading of 60 uses
        /// the entry starting at 50. An empty list returns 0.
        /// </summary>
        private static float TranslatePwm(float temperature, ref SmartGuardianFanConfigCollection smartModeConfig)
        {
            float outputPwm = 0.0f;
            bool bIsFound = false;

            if (smartModeConfig.Count == 0)
            {
                return outputPwm;
            }

            for (int i = (smartModeConfig.Count - 1); i >= 0; i--)
            {
                SmartGuardianFanConfig fanConfig = smartModeConfig[i];

                if (temperature >= fanConfig.TemperatureLimitValueOfFanStart)
                {
                    outputPwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref fanConfig);
                    bIsFound = true;
                    break;
                } 
            }

            // Below every start temperature the first entry is still used, and it returns its
            // StartPWM.
            if (bIsFound == false)
            { 
                SmartGuardianFanConfig fanConfig = smartModeConfig[0];
                outputPwm = ConvertSmartFanConfig.TranslatePwm(temperature, ref fanConfig);
            }

            return outputPwm;
        }

        #endregion
    }
}
