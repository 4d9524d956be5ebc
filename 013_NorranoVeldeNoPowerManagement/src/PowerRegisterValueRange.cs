/*
 * Stores the numeric bounds of a register value: base, minimum, maximum, default and step, all
 * zero on construction. Equals compares the five numbers in order and stops at the first
 * difference. Since every field is a double, Clone returns a copy that shares no state.
 */
using System;

namespace Norrano.VeldeNo.PowerManagement
{
    public class PowerRegisterValueRange : IEquatable<PowerRegisterValueRange>
    {
        #region SET/GET

        /// <summary>
        /// BaseValue is part of equality, but PowerRegister has no pass-through property for it, so
        /// it is reached only through ValueRange.
        /// </summary>
        public double BaseValue { get; set; }
        public double MinimumValue { get; set; }
        public double MaximumValue { get; set; }
        public double DefaultValue { get; set; }
        public double StepValue { get; set; }

        #endregion

        #region  Contructor

        public PowerRegisterValueRange()
        {
            BaseValue = 0.0;
            DefaultValue = 0.0;
            MinimumValue = 0.0;
            MaximumValue = 0.0;
            StepValue = 0.0;
        }

        #endregion

        #region Clone , IEquatable

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Uses != on doubles, so values that differ only by rounding, such as 0.1+0.2 and 0.3,
        /// make the ranges unequal.
        /// </summary>
        public bool Equals(PowerRegisterValueRange other)
        {
            bool result = false;

            //BaseValue
            if (BaseValue != other.BaseValue)
            {
                return result;
            }

            //DefaultValue
            if (DefaultValue != other.DefaultValue)
            {
                return result;
            }

            //MinimumValue
            if (MinimumValue != other.MinimumValue)
            {
                return result;
            }

            //MaximumValue
            if (MaximumValue != other.MaximumValue)
            {
                return result;
            }

            //StepValue
            if (StepValue != other.StepValue)
            {
                return result;
            }

            result = true;

            return result;
        }

        #endregion
    }
}
