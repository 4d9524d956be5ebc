/*
 * Converts a UInt32 into other numeric types and text by first reinterpreting its bits as a signed
 * Int32, then range-checking against the target type where narrowing could lose data. Values above
 * Int32.MaxValue therefore come out negative in every signed or text result. ToUInt16, ToUInt32
 * and ToUInt64 work on the unsigned value directly.
 */
using System;

namespace Norrano.VeldeNo.DataStructure
{
    public static class EasyUnsignedValueConvert
    {
        public static decimal ToDecimal(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);
            if (oValue < Decimal.MinValue || oValue > Decimal.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the decimal data type.", value));

            return oValue;
        }



        public static double ToDouble(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);

            if (oValue < Double.MinValue || oValue > Double.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the double data type.", value));

            return oValue;
        }


        /// <summary>
        /// Example: 40000 stays 40000 as Int32 and throws; 4294967295 becomes -1 and returns -1.
        /// </summary>
        public static short ToInt16(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);

            if (oValue < Int16.MinValue || oValue > Int16.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the short data type.", value));

            return (Int16)oValue;
        }

        public static Int32 ToInt32(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);

            if (oValue < Int32.MinValue || oValue > Int32.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the Int32 data type.", value));

            return oValue;
        }

        /// <summary>
        /// No check is needed, as every Int32 fits in Int64; 3000000000 returns -1294967296.
        /// </summary>
        public static Int64 ToInt64(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);
            return oValue;
        }

        /// <summary>
        /// Only reinterpreted values from -128 to 127 pass; 200 throws, while 4294967168 returns
        /// -128.
        /// </summary>
        public static SByte ToSByte(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);

            if (oValue < SByte.MinValue || oValue > SByte.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the SByte data type.", value));

            return (SByte)oValue;
        }

        /// <summary>
        /// Single has 24 bits of precision, so large magnitudes are rounded; for example 16777217
        /// becomes 16777216.
        /// </summary>
        public static Single ToSingle(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);
            return oValue;
        }

        public static string ToString(UInt32 value)
        {
            Int32 oValue = 0;
            TranslateUInt32ToInt32(value, ref oValue);
            return oValue.ToString();
        }

        /// <summary>
        /// Works on the unsigned value, so 65536 throws instead of wrapping.
        /// </summary>
        public static UInt16 ToUInt16(UInt32 value)
        {
            if (value < UInt16.MinValue || value > UInt16.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the UInt16 data type.", value));

            return (UInt16)value;
        }

        public static UInt32 ToUInt32(UInt32 value)
        {
            if (value < 0 || value > UInt32.MaxValue)
                throw new OverflowException(string.Format("{0} is out of range of the UInt32 data type.", value));

            return value;
        }

        /// <summary>
        /// Widening only; the value is kept unchanged, without the signed reinterpretation.
        /// </summary>
        public static UInt64 ToUInt64(UInt32 value)
        {
            return value;
        }

        /// <summary>
        /// Casts with the default unchecked arithmetic, so the 32 bits are kept and 2147483648
        /// becomes -2147483648; the zero branch returns early with the same result the cast would
        /// give.
        /// </summary>
        private static void TranslateUInt32ToInt32(UInt32 srcVal, ref Int32 destVal)
        {
            Int32 oValue = 0;
            destVal = 0;

            if (srcVal == 0)
                return;

            oValue = (Int32)srcVal;
            destVal = oValue;
        }
    }
}
