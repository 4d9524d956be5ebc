/*
 * Converts a uint into other numeric types and text. Most methods first pass the value through
 * TranslateUInt32ToInt32, which reinterprets its 32 bits as a signed int, then range-check that
 * int against the target type and throw OverflowException when it falls outside. The unsigned
 * targets instead check or widen the original uint directly.
 */
using System;

namespace Norrano.Utilities
{
    public static class EasyUnsignedValueConvert
    {
        public static decimal ToDecimal(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            decimal t = new decimal(-1, -1, -1, true, 0);
            if (loValue < t || loValue > (new decimal(-1, -1, -1, false, 0)))
                throw new OverflowException(string.Format("{0} is out of range of the decimal data type.", value));
            return loValue;
        }

        public static double ToDouble(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            if (loValue < double.MinValue || loValue > double.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the double data type.", value));
            return loValue;
        }

        public static Int16 ToInt16(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);
            // The check runs on the signed reinterpretation, so 40000 throws, while 4294967295
            // becomes -1 and passes as -1.
            if (loValue < Int16.MinValue || loValue > Int16.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the short data type.", value));

            return (Int16)loValue;
        }

        public static Int32 ToInt32(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);
            if (loValue < Int32.MinValue || loValue > Int32.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the Int32 data type.", value));
            return loValue;
        }

        public static long ToInt64(uint value)
        {
            int loValue = 0;
            // There is no range check here: the signed int is widened to long, so 4294967295
            // returns -1.
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            return loValue;
        }

        public static sbyte ToSByte(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            // For example, 200 exceeds 127 and throws, while 4294967295 becomes -1 and is returned
            // as -1.
            if (loValue < sbyte.MinValue || loValue > sbyte.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the SByte data type.", value));
            return (sbyte)loValue;
        }

        public static float ToSingle(uint value)
        {
            int loValue = 0;
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            return loValue;
        }

        public static string ToString(uint value)
        {
            int loValue = 0;
            // The text is of the signed value, so 3000000000 gives "-1294967296".
            EasyUnsignedValueConvert.TranslateUInt32ToInt32(value, ref loValue);

            return loValue.ToString();
        }

        public static UInt16 ToUInt16(uint value)
        {
            // This compares the original uint rather than the reinterpreted int, so 70000 exceeds
            // 65535 and throws.
            if (value < (uint)UInt16.MinValue || value > (uint)UInt16.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the UInt16 data type.", value));

            return (UInt16)value;
        }

        public static UInt32 ToUInt32(uint value)
        {
            if (value < uint.MinValue || value > uint.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the UInt32 data type.", value));

            return value;
        }

        public static UInt64 ToUInt64(uint value)
        {
            // Widening from uint to ulong never loses value, so no check is needed.
            return value;
        }

        /// <summary>
        /// Copies the bits of srcVal into destVal as a signed int; in the default unchecked context
        /// values above 2147483647 wrap negative, e.g. 2147483648 becomes -2147483648. Zero returns
        /// early with destVal already set to 0.
        /// </summary>
        private static void TranslateUInt32ToInt32(uint srcVal, ref int destVal)
        {
            int retVal = 0;
            destVal = 0;
            if (srcVal == 0)
            {
                return;
            }

            retVal = (int)srcVal;
            destVal = retVal;
        }

    }
}
