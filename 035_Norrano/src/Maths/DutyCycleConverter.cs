using System;

namespace Norrano.Maths
{
    /// <summary>
    /// Provides the function to treat the value as DutyCycle and convert it between PWM and percetage.
    /// </summary>
    public static class DutyCycleConverter
    {
        /// <summary>
        /// Translates the specified PWM value to percetage value of DutyCycle
        /// </summary>
        /// <param name="dutyCycle">The PWM value of DutyCycle to be translated.</param>
        /// <param name="dutyCyclePercetage">When this method has executed successfully, dutyCyclePercetage contains 0 to 100 value of DutyCycle percetage of the specified DutyCycle you provided. Otherwise, 0.</param>
        public static void Pwm2Percetage(int dutyCycle, out int dutyCyclePercetage)
        {
            float percetage = 0;
            float value = 0;
            dutyCyclePercetage = 0;

            // Zero returns early and leaves the out value at 0.
            if (dutyCycle == 0)
            {
                return;
            } // end if (dutyCycle == 0)

            // 2.55 PWM steps per percent on a 0–255 scale. For example, 128 gives 50.19, which
            // floors to 50. The input is not range-checked, so values above 255 give more than
            // 100.
            percetage = 255F / 100F;
            value = dutyCycle / percetage;
            dutyCyclePercetage = (int)Math.Floor(value);
        } // end public static void Pwm2Percetage(int dutyCycle, out int dutyCyclePercetage)

        /// <summary>
        /// Translates the specified percetage value of DutyCycle to PWM value.
        /// </summary>
        /// <param name="dutyCyclePercetage">The percetage vlaue of DutyCycle which should be ranged 0 to 100.</param>
        /// <param name="dutyCycle">When this method has executed successfully, dutyCycle contains PWM that calculated from the specified percetage value of DutyCycle. Otherwise, 0.</param>
        public static void Percetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
        {
            float percetage = 0;
            float value = 0;
            dutyCycle = 0;

            if (dutyCyclePercetage == 0)
            {
                return;
            } // end if (dutyCyclePercetage == 0)

            // For example, 50 percent gives 127.5, which floors to 127, and 100 percent gives 255.
            // The input is not range-checked.
            percetage = 255F / 100F;
            value = dutyCyclePercetage * percetage;
            dutyCycle = (int)Math.Floor(value);
        } // end public static void Percetage2Pwm(int dutyCyclePercetage, out int dutyCycle)
    } // end public static class DutyCycleConverter
} // end namespace Norrano.Maths
