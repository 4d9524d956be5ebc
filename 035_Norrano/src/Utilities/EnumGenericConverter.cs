/*
 * Checks and converts uint values against enum type T using Enum.IsDefined, which expects the
 * value's type to match the enum's underlying type and matches only declared values.
 */
using System;

namespace Norrano.Utilities
{
    public static class EnumGenericConverter
    {
        public static bool IsSupport<T>(uint targetEnumValue)
        {
            bool retValue = false;
            retValue = Enum.IsDefined(typeof(T), targetEnumValue);

            return retValue;
        }

        public static bool TryParseEnum<T>(this uint targetEnumValue, out T retVal)
        {
            bool retValue = false;

            // retVal stays default(T) when the value is not defined.
            retVal = default(T);

            retValue = Enum.IsDefined(typeof(T), targetEnumValue);

            if (retValue == false)
            {
                return retValue;
            }

            retVal = (T)Enum.ToObject(typeof(T), targetEnumValue);

            return retValue;
        }
    }
}
