/*
 * Converts a fan duty cycle between the 0 to 255 scale and a whole percentage using the factor 255
 * / 100, flooring in both directions. An input of zero returns zero at once, and neither direction
 * clamps its input.
 */
using System;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors
{
    public static class WorkloadConvertor
    {
        public static void Pwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            float convertedRatio = 0.0f;
            float theLimitValue = 0.0f;

            dutyCyclePercetage = 0;

            if (dutyCycle == 0)
            {
                return;
            }

            convertedRatio = 255.0f / 100.0f;
            theLimitValue = dutyCycle / convertedRatio;
            // 128 / 2.55 is about 50.2, which floors to 50.
            dutyCyclePercetage = Convert.ToInt32(Math.Floor(theLimitValue));
        }

        public static void Percetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            float convertedRatio = 0.0f;
            float theLimitValue = 0.0f;

            dutyCycle = 0;

            if (dutyCyclePercetage == 0)
            {
                return;
            }

            convertedRatio = 255.0f / 100.0f;
            theLimitValue = dutyCyclePercetage * convertedRatio;
            // Flooring both ways loses precision on a round trip: 50% gives 127, and 127 / 2.55 is
            // about 49.8, which floors to 49.
            dutyCycle = Convert.ToInt32(Math.Floor(theLimitValue));
        }
    }
}
