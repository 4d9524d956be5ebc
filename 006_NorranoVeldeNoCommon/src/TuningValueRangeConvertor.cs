namespace Norrano.VeldeNo.Common
{
    // Using
    using System;

    /// <summary>
    /// This class provided the functions for convert the raw data for tuning config.
    /// </summary>
    public static class TuningValueRangeConvertor
    {
        /// <summary>
        /// The value for default precision.
        /// </summary>
        private const uint VAL_DEFAULT_PRECISION = 100000;

        /// <summary>
        /// Gets the default precision.
        /// </summary>
        public static uint DefaultPrecision
        {
            get
            {
                // Every tuning value is a decimal times this factor, so 1.35 is stored as 135000
                // and five decimal places survive the round trip.
                return VAL_DEFAULT_PRECISION;
            }
        }

        /// <summary>
        /// Converts to tuning value range with native type.
        /// </summary>
        /// <param name='newMinimumValue'>
        /// The new minimum value of tuning value range.
        /// </param>
        /// <param name='newMaximumValue'>
        /// The new maximum value of tuning value range.
        /// </param>
        /// <param name='newIncrement'>
        /// The new increment value of tuning value range.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValueRange(
            double newMinimumValue,
            double newMaximumValue,
            double newIncrement,
            out TuningValueRange destinationValue)
        {
            // Uses the default precision, which matches the single-value converters in this class
            // that always scale by the same factor.
            return ToTuningValueRange(
                          newMinimumValue,
                          newMaximumValue,
                          newIncrement,
                          VAL_DEFAULT_PRECISION,
                          out destinationValue);
        }

        /// <summary>
        /// Converts to tuning value range with native type.
        /// </summary>
        /// <param name='newMinimumValue'>
        /// The new minimum value of tuning value range.
        /// </param>
        /// <param name='newMaximumValue'>
        /// The new maximum value of tuning value range.
        /// </param>
        /// <param name='newIncrement'>
        /// The new increment value of tuning value range.
        /// </param>
        /// <param name='newPrecision'>
        /// The new precision value of tuning value range.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValueRange(
            double newMinimumValue,
            double newMaximumValue,
            double newIncrement,
            uint newPrecision,
            out TuningValueRange destinationValue)
        {
            // Properties
            bool result = false;
            uint convert_minimum_value = 0;
            uint convert_maximum_value = 0;
            uint convert_increment = 0;
            destinationValue = null;

            // Zero and negative inputs stay 0 because a uint cannot hold a negative product; with
            // precision 100000, -0.5 becomes 0 rather than throwing.
            try
            {
                if (newMinimumValue > 0)
                {
                    // Convert.ToUInt32 rounds half to even and throws OverflowException above
                    // uint.MaxValue; with precision 100000 that happens past about 42949.67. The
                    // exception is caught below and the method then returns false.
                    convert_minimum_value = Convert.ToUInt32(newMinimumValue * newPrecision);
                }

                if (newMaximumValue > 0)
                {
                    convert_maximum_value = Convert.ToUInt32(newMaximumValue * newPrecision);
                }

                if (newIncrement > 0)
                {
                    // An increment of 0.005 with precision 100000 becomes 500.
                    convert_increment = Convert.ToUInt32(newIncrement * newPrecision);
                }
            }
            catch (OverflowException)
            {
                return false;
            }

            // The range is built without checking that the minimum lies below the maximum or that
            // the increment is above zero.
            result = ToTuningValueRange(
                        convert_minimum_value,
                        convert_maximum_value,
                        convert_increment,
                        newPrecision,
                        out destinationValue);

            return result;
        }

        /// <summary>
        /// Converts to tuning value range with native type.
        /// </summary>
        /// <param name='newMinimumValue'>
        /// The new minimum value of tuning value range.
        /// </param>
        /// <param name='newMaximumValue'>
        /// The new maximum value of tuning value range.
        /// </param>
        /// <param name='newIncrement'>
        /// The new increment value of tuning value range.
        /// </param>
        /// <param name='newPrecision'>
        /// The new precision value of tuning value range.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValueRange(
            uint newMinimumValue,
            uint newMaximumValue,
            uint newIncrement,
            uint newPrecision,
            out TuningValueRange destinationValue)
        {
            // Properties
            bool result = false;
            destinationValue = null;

            // Try to create instance
            try
            {
                // These are plain property sets, so the catch branch is not reached from these
                // lines and the method returns true.
                destinationValue = new TuningValueRange();
                destinationValue.Precision = newPrecision;
                destinationValue.BaseValue = newMinimumValue;
                destinationValue.MaximumValue = newMaximumValue;
                destinationValue.Increment = newIncrement;
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Converts to tuning value.
        /// </summary>
        /// <param name='sourceValue'>
        /// The source value.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValue(double sourceValue, out uint destinationValue)
        {
            // Properties
            bool result = true;
            // Zero maps straight to 0 without using the precision.
            destinationValue = 0;

            // Check the value is default or not
            if (sourceValue == 0)
            {
                // To default value
                return result;
            }

            // Try to convert
            try
            {
                // Negative input throws OverflowException, so the method returns false with 0; 1.2
                // becomes 120000.
                destinationValue = Convert.ToUInt32(sourceValue * VAL_DEFAULT_PRECISION);
            }
            catch
            {
                result = false;
            }

            // False means the stored value was out of range for a uint, and destinationValue is
            // then 0.
            return result;
        }

        /// <summary>
        /// Converts to tuning value.
        /// </summary>
        /// <param name='sourceValue'>
        /// The source value.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool TuningValueToDouble(uint sourceValue, out double destinationValue)
        {
            // Properties
            bool result = true;
            double src_value = 0;
            double dst_value = 0;
            // 0 stays 0.0; otherwise divide by the same precision, so 135000 gives 1.35.
            destinationValue = 0;
            
            // Check the value is default or not
            if (sourceValue == 0)
            {
                // To default value
                return result;
            }

            // Try to convert
            try
            {
                src_value = Convert.ToDouble(sourceValue);
                dst_value = Convert.ToDouble(VAL_DEFAULT_PRECISION);
                // Dividing the uint by 100000 cannot fail, so this path always returns true.
                destinationValue = src_value / dst_value;
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }
}
