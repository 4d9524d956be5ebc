using System;

namespace Norrano.Maths
{
    /// <summary>
    /// Provides function to treat the value as standard conversion and process.
    /// </summary>
    public class StandardConverter
    {
        /// <summary>
        /// Converts the signed value of specified object to its unsigned equivalent.
        /// </summary>
        /// <param name="number">The object to convert its value to unsigned equivalent.</param>
        /// <returns>Object, whose value is the unsigned equivalent form of the specified signed value.</returns>
        public static object CastToUnsigned(object number)
        {
            // A null argument throws here. Signed values keep their bits, so int −1 becomes
            // 4294967295. byte, ushort, ulong and all non-integer types return null.
            Type numberType = number.GetType();

            if (numberType == typeof(uint))
            {
                return (uint)(number);
            } // end if (numberType == typeof(uint))

            if (numberType == typeof(Int32))
            {
                return (uint)((int)(number));
            } // end if (numberType == typeof(Int32))

            if (numberType == typeof(Int64))
            {
                return (ulong)((long)(number));
            } // end if (numberType == typeof(Int64))

            if (numberType == typeof(Int16))
            {
                return (ushort)((short)(number));
            } // end if (numberType == typeof(Int16))

            if (numberType == typeof(sbyte))
            {
                return (byte)((sbyte)(number));
            } // end if (numberType == typeof(sbyte))

            return null;
        } // end public static object CastToUnsigned(object number)
    } // end public class StandardConverter
} // end namespace Norrano.Maths
