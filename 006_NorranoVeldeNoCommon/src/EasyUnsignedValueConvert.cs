/*
 * Converts UInt32 values to other numeric types and to text. Every signed or floating result, and
 * ToString, goes through TranslateUInt32ToInt32, which casts the 32 bits to an Int32. As a result,
 * inputs of 2147483648 and above come out negative, and 4294967295 becomes -1. ToUInt16, ToUInt32
 * and ToUInt64 work on the unsigned value directly. ToInt16, ToSByte and ToUInt16 throw
 * OverflowException when the value does not fit the target.
 */
using System;

namespace Norrano.VeldeNo.Common
{
    public static class EasyUnsignedValueConvert
    {
        public static decimal ToDecimal(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            if (_val < decimal.MinValue || _val > decimal.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the decimal data type.", value));
            }

            return _val;
        }
        public static double ToDouble(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            if (_val < double.MinValue || _val > double.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the double data type.", value));
            }

            return _val;
        }
        /// <summary>
        /// Throws when the signed reading lies outside -32768 to 32767. For example 40000 throws,
        /// but 4294967295 reads as -1 and passes.
        /// </summary>
        public static Int16 ToInt16(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            if (_val < Int16.MinValue || _val > Int16.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the short data type.", value));
            }

            return (Int16)_val;
        }
        public static Int32 ToInt32(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            if (_val < Int32.MinValue || _val > Int32.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the Int32 data type.", value));
            }

            return _val;
        }
        /// <summary>
        /// Widens the signed reading, so 3000000000 gives -1294967296 rather than 3000000000.
        /// </summary>
        public static Int64 ToInt64(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            return _val;
        }
        /// <summary>
        /// The range check runs on the signed reading. For example 200 throws, while 4294967168
        /// reads as -128 and is returned as -128.
        /// </summary>
        public static SByte ToSByte(UInt32 value)
        {

            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            if (_val < SByte.MinValue || _val > SByte.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the SByte data type.", value));
            }

            return (SByte)_val;
        }
        /// <summary>
        /// The float is built from the signed reading, so 4294967295 gives -1.
        /// </summary>
        public static Single ToSingle(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            return _val;
        }
        /// <summary>
        /// Formats the signed reading, so 4294967295 gives "-1".
        /// </summary>
        public static String ToString(UInt32 value)
        {
            int _val = 0;

            TranslateUInt32ToInt32(value, ref _val);

            return _val.ToString();
        }
        /// <summary>
        /// Checks the unsigned value itself, so anything above 65535 throws.
        /// </summary>
        public static UInt16 ToUInt16(UInt32 value)
        {
            if (value < UInt16.MinValue || value > UInt16.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the UInt16 data type.", value));
            }

            return (ushort)value;
        }
        public static UInt32 ToUInt32(UInt32 value)
        {
            if (value < UInt32.MinValue || value > UInt32.MaxValue)
            {
                throw new OverflowException(string.Format("{0} is out of range of the UInt32 data type.", value));
            }

            return value;
        }
        /// <summary>
        /// Plain widening without the signed reading, so every UInt32 keeps its value.
        /// </summary>
        public static UInt64 ToUInt64(UInt32 value)
        {
            return value;
        }
        /// <summary>
        /// The (int) cast runs in C#'s default unchecked context and keeps the bit pattern, so
        /// values above Int32.MaxValue wrap: 2147483648 becomes -2147483648. destVal is set to 0
        /// before any return.
        /// </summary>
        private static void TranslateUInt32ToInt32(UInt32 srcVal, ref int destVal)
        {
            int iHex = 0;

            destVal = 0;
            if (srcVal == 0)
                return;

            iHex = (int)srcVal;
            destVal = iHex;
        }
    }
}
