namespace Norrano.VeldeNo.Common
{
    // Using
    using System;

    /// <summary>
    /// This class provided the functions for convert the raw data for tuning for DRAM Voltage config.
    /// </summary>
    public class TuningValueRangeDvidConvertor
    {
        /// <summary>
        /// The value for default value.
        /// </summary>
        private const uint VAL_DEFAULT_VALUE = 0x7FFFFFFF;

        /// <summary>
        /// The value for default precision.
        /// </summary>
        private const uint VAL_DEFAULT_PRECISION = 100000;

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public static uint DefaultValue
        {
            get
            {
                // This sentinel marks the default option and is not a scaled voltage, so callers
                // compare against it before any conversion.
                return VAL_DEFAULT_VALUE;
            }
        }

        /// <summary>
        /// Gets the default precision.
        /// </summary>
        public static uint DefaultPrecision
        {
            get
            {
                return VAL_DEFAULT_PRECISION;
            }
        }

        /// <summary>
        /// Converts to tuning value for DRAM voltage.
        /// </summary>
        /// <param name='bDefaultValue'>
        /// Indicate the source value is default or not.
        /// </param>
        /// <param name='sourceValue'>
        /// The source value.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValue(bool bDefaultValue, double sourceValue, out uint destinationValue)
        {
            // Properties
            bool result = true;
            destinationValue = 0;

            // Try to convert
            try
            {
                if (bDefaultValue)
                {
                    // The default flag takes priority and sourceValue is ignored.
                    destinationValue = VAL_DEFAULT_VALUE;
                }
                else
                {
                    // Scales with the same 100000 factor as TuningValueRangeConvertor; negative or
                    // oversized input makes the method return false with 0.
                    destinationValue = Convert.ToUInt32(sourceValue * VAL_DEFAULT_PRECISION);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Converts to tuning value for DRAM voltage.
        /// </summary>
        /// <param name='sourceDefaultValue'>
        /// The source default value.
        /// </param>
        /// <param name='sourceDefaultValueIndex'>
        /// The source default value index.
        /// </param>
        /// <param name='sourceIncreaseValue'>
        /// The source increase value.
        /// </param>
        /// <param name='targetValueIndex'>
        /// The target value index.
        /// </param>
        /// <param name='destinationValue'>
        /// The destination value.
        /// </param>
        /// <returns>
        /// True if is successful; otherwise, false.
        /// </returns>
        public static bool ToTuningValue(
                                uint sourceDefaultValue,
                                int sourceDefaultValueIndex,
                                uint sourceIncreaseValue,
                                int targetValueIndex,
                                out uint destinationValue)
        {
            // Properties
            bool result = true;
            int multiple_value = 0;
            uint plus_value = 0;
            destinationValue = 0;

            // A zero step, or a negative index below, leaves 0 and returns false, so the
            // caller can tell it apart from a real result of 0.
            if (sourceIncreaseValue == 0)
            {
                result = false;
                return result;
            }

            // Check the index values
            if (sourceDefaultValueIndex < 0 || targetValueIndex < 0)
            {
                result = false;
                return result;
            }

            // The value at the default index is the default value itself, so no arithmetic is
            // needed.
            if (targetValueIndex == sourceDefaultValueIndex)
            {
                result = true;
                destinationValue = sourceDefaultValue;
                return result;
            }

            // Try to convert
            try
            {
                // Calculate plus value
                if (targetValueIndex > sourceDefaultValueIndex)
                {
                    multiple_value = targetValueIndex - sourceDefaultValueIndex;
                    // Each index step adds one increment: default 120000, step 500, default index
                    // 10 and target 13 give 121500.
                    plus_value = sourceIncreaseValue * Convert.ToUInt32(multiple_value);
                    destinationValue = sourceDefaultValue + plus_value;
                }
                else
                {
                    multiple_value = sourceDefaultValueIndex - targetValueIndex;
                    plus_value = checked(sourceIncreaseValue * Convert.ToUInt32(multiple_value));
                    // uint arithmetic is checked here, so an offset larger than the default
                    // value throws and the method returns false.
                    destinationValue = checked(sourceDefaultValue - plus_value);
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }
}
