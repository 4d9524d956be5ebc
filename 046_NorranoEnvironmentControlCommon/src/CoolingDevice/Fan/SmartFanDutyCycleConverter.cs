/*
 * Converts between a PWM value and a percentage of a maximum PWM. It uses the same formulas as
 * ToPercetage and the percentage-based ToPwm in SmartFanConfigConverter.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class SmartFanDutyCycleConverter
    {
        /// <summary>
        /// For example, max 255 and pwm 128 give about 50.196, rounded away from zero to 50.2. A
        /// zero max or zero pwm returns 0.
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
        /// Uses Math.Round's default round-half-to-even; for example, max 100 at 12.5 percent gives
        /// 12.5, which rounds to 12.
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
    }
}
