using System;

namespace Norrano.EnvironmentControl.DataStructure
{
    /// <summary>
    /// Every signed, floating and string conversion here goes through TranslateUInt32ToInt32.
    /// Inputs above int.MaxValue therefore arrive as negative ints before any range check.
    /// </summary>
    public static class EasyUnsignedValueConvert
    {
        #region Converting Types

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent decimal 
        /// number.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static decimal ToDecimal(uint value)
        {
            int destValue = 0;

            TranslateUInt32ToInt32(value, ref destValue);

            if ((destValue < decimal.MinValue)
                || (destValue > decimal.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the decimal data type.", value));
            }

            return destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 
        /// double-precision floating-point number.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static double ToDouble(uint value)
        {
            int destValue = 0;

            TranslateUInt32ToInt32(value, ref destValue);

            if ((destValue < double.MinValue)
                || (destValue > double.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the double data type.", value));
            }

            return destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 16-bit 
        /// signed integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static short ToInt16(uint value)
        {
            int destValue = 0;

            TranslateUInt32ToInt32(value, ref destValue);

            // Throws for 32768 through int.MaxValue. Larger inputs are already negative when they
            // reach this check, so 4294967295 returns -1.
            if ((destValue < short.MinValue)
                || (destValue > short.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the short data type.", value));
            }

            return (short)destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 32-bit 
        /// signed integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static int ToInt32(uint value)
        {
            int destValue = 0;

            TranslateUInt32ToInt32(value, ref destValue);

            if ((destValue < int.MinValue)
                || (destValue > int.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the Int32 data type.", value));
            }

            return destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 64-bit
        /// signed integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static long ToInt64(uint value)
        {
            int destValue = 0;

            // Because of the int step, results stay within the int range: 2147483648 gives
            // -2147483648.
            TranslateUInt32ToInt32(value, ref destValue);

            return destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 8-bit
        /// signed integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static sbyte ToSByte(uint value)
        {
            int destValue = 0;

            TranslateUInt32ToInt32(value, ref destValue);

            // Throws for 128 through int.MaxValue. Inputs above int.MaxValue that become -128
            // through -1 pass this check.
            if ((destValue < sbyte.MinValue)
                || (destValue > sbyte.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the SByte data type.", value));
            }

            return (sbyte)destValue;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent 
        /// single-precision floating-point number.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static float ToSingle(uint value)
        {
            int destValue = 0;

            // A float keeps 24 bits of mantissa, so 16777217 comes back as 16777216.
            TranslateUInt32ToInt32(value, ref destValue);

            return destValue;
        }

        /// <summary>
        /// Converts the numeric value of an unsigned 32-bit integer to its equivalent
        /// String representation.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A String representation of value.</returns>
        public static string ToString(uint value)
        {
            int destValue = 0;

            // Formats the int value, so 4294967295 gives "-1".
            TranslateUInt32ToInt32(value, ref destValue);

            return destValue.ToString();
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent unsigned
        /// 16-bit integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static ushort ToUInt16(uint value)
        {
            // Throws only for values above 65535.
            if ((value < ushort.MinValue)
                || (value > ushort.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the UInt16 data type.", value));
            }

            return (ushort)value;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent unsigned
        /// 32-bit integer value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static uint ToUInt32(uint value)
        {
            if ((value < uint.MinValue)
                || (value > uint.MaxValue))
            {
                throw new OverflowException(string.Format("{0} is out of range of the UInt32 data type.", value));
            }

            return value;
        }

        /// <summary>
        /// Converts the value of an unsigned 32-bit integer to an equivalent unsigned
        /// 64-bit integer.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>A value that is equivalent to value.</returns>
        public static ulong ToUInt64(uint value)
        {
            return value;
        }

        #endregion

        #region Private Methods

        private static void TranslateUInt32ToInt32(uint srcVal, ref int destVal)
        {
            int mandarinValue = 0;

            destVal = 0;

            // Returning early for 0 gives the same result as the cast below.
            if (srcVal == 0)
            {
                return;
            }

            // In the default unchecked context, the cast keeps the bit pattern, so 2147483648
            // becomes -2147483648 and 4294967295 becomes -1.
            mandarinValue = (int)srcVal;

            destVal = mandarinValue;
        }

        #endregion

    }
}
