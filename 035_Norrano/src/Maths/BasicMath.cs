using System;
using System.Globalization;

using Norrano.Utilities;

namespace Norrano.Maths
{
    /// <summary>
    /// Provides the function to do the arithmetic operation on Numerical data.
    /// </summary>
    public static class BasicMath
    {
        #region Method Decorated with FloatNumber
        // Divison
        /// <summary>
        /// Divide two floating point values that the divisor must be in single precision.
        /// </summary>
        /// <param name="dividend">The value to be divided.</param>
        /// <param name="divisor">The value to divide the value of dividend.</param>
        /// <returns>The value that divided by two values</returns>
        public static float Division(float dividend, float divisor)
        {
            float result = 0;

            // Dividend or divisor is zero, return zero
            if (dividend == 0 || divisor == 0)
            {
                return result;
            } // end if (dividend == 0 || divisor == 0)

            result = dividend / divisor;

            return result;
        } // end public static float Division(float dividend, float divisor)

        /// <summary>
        /// Divide two floating point values that the divisor must be in single precision.
        /// </summary>
        /// <param name="dividend">The value to be divided that must be in uint data type.</param>
        /// <param name="divisor">The value to divide the value of dividend.</param>
        /// <returns>The value that divided by two values</returns>
        public static float Division(uint dividend, float divisor)
        {
            float result = 0;
            int unsigndividend = 0;
            float temp = 0;

            if (dividend == 0 || divisor == 0)
            {
                return result;
            }

            // The dividend goes through TwoComplement.ToInt32 before the division, so the quotient
            // is based on that int, not on the raw uint.
            TwoComplement.ToInt32(dividend, out unsigndividend);
            temp = Convert.ToSingle(unsigndividend);

            if (temp == 0)
            {
                return result;
            }

            result = temp / divisor;
            return result;
        } // end public static float Division(uint dividend, float divisor)

        // Multiplication
        /// <summary>
        /// Translate the float point value to integer value.
        /// </summary>
        /// <param name="factor">The changeable factor of calculating to used with the precision to get an integer value.</param>
        /// <param name="precision">The precision of translation.</param>
        /// <returns>If succeed, integer value in uint data type. Otherwise zero.</returns>
        public static uint Multiplication(float factor, uint precision)
        {
            uint result = 0;
            float cal = 0;
            float temp = 0;

            if (factor == 0 || precision == 0)
            {
                return result;
            }

            cal = factor;
            // Convert to single
            temp = Convert.ToSingle(precision);
            cal = cal * temp;

            // Zero and negative products return 0. Convert.ToUInt32 rounds half to even: 1.5 × 3 =
            // 4.5 gives 4, and 2.5 × 3 = 7.5 gives 8. A product above uint.MaxValue throws
            // OverflowException.
            if (cal > 0)
            {
                result = Convert.ToUInt32(cal);
            }

            return result;
        }
        #endregion // End of FloatNumber Method
        #region Method Decorated with DoubleNumber
        // Divison
        /// <summary>
        /// Divide two double point values that the divisor must be in double precision.
        /// </summary>
        /// <param name="dividend">The value to be divided.</param>
        /// <param name="divisor">The value to divide the value of dividend.</param>
        /// <returns>The value that divided by two values</returns>
        public static double Division(double dividend, double divisor)
        {
            double result = 0;

            // Dividend or divisor is zero, return zero
            if (dividend == 0 || divisor == 0)
            {
                return result;
            } // end if (dividend == 0 || divisor == 0)

            result = dividend / divisor;

            return result;
        } // end public static double Division(double dividend, double divisor)

        /// <summary>
        /// Divide two floating point values that the divisor must be in double precision.
        /// </summary>
        /// <param name="dividend">The value to be divided that must be in uint data type.</param>
        /// <param name="divisor">The value to divide the value of dividend.</param>
        /// <returns>The value that divided by two values</returns>
        public static double Division(uint dividend, double divisor)
        {
            double result = 0;
            int unsigndividend = 0;
            double temp = 0;

            if (dividend == 0 || divisor == 0)
            {
                return result;
            }

            TwoComplement.ToInt32(dividend, out unsigndividend);
            // Convert.ToSingle narrows the int to single precision before it widens to double.
            // Values beyond about seven significant digits lose their low digits.
            temp = Convert.ToSingle(unsigndividend);

            if (temp == 0)
            {
                return result;
            }

            result = temp / divisor;
            return result;
        } // end public static double Division(uint dividend, double divisor)

        // Multiplication
        /// <summary>
        /// Translate the float point value to integer value.
        /// </summary>
        /// <param name="factor">The changeable factor of calculating to used with the precision to get an integer value.</param>
        /// <param name="precision">The precision of translation.</param>
        /// <returns>If succeed, integer value in uint data type. Otherwise zero.</returns>
        public static uint Multiplication(double factor, uint precision)
        {
            uint result = 0;
            double cal = 0;
            double temp = 0;

            if (factor == 0 || precision == 0)
            {
                return result;
            }

            cal = factor;
            // Convert to single
            temp = Convert.ToSingle(precision);
            cal = cal * temp;

            if (cal > 0)
            {
                result = Convert.ToUInt32(cal);
            }

            return result;
        }
        #endregion // End of DoubleNumber Method
        #region Method For Conversion
        /// <summary>
        /// Converts the specified string representation of a real number to its single-precision floating-point number equivalent.
        /// </summary>
        /// <param name="numberValue">A string that contains a number to convert.</param>
        /// <returns>When this method completes successfully, it returns a single-precision floating-point number equivalent of string numberValue. Otherwise 0.</returns>
        public static float ToSingle(string numberValue)
        {
            float result = 0;
            string numberPart = string.Empty;
            string unitPart = string.Empty;
            float value = 0;

            CultureInfo invariantCulture = CultureInfo.CreateSpecificCulture("en-US");

            #region Preconditions
            if (String.IsNullOrEmpty(numberValue))
            {
                return result;
            } // end if
            #endregion // end of preconditions

            // StringToken.Split is called with a space separator to separate the number part from
            // the unit part.
            StringToken.Split(numberValue, " ", ref numberPart, ref unitPart);

            bool isWithUnit = false;
            isWithUnit = String.IsNullOrEmpty(unitPart) ? false : true;

            // This first parse uses en-US and NumberStyles.Number only as a gate. The
            // value itself is parsed again with en-US by the overload below.
            if (!float.TryParse(numberPart, NumberStyles.Number, invariantCulture, out value))
            {
                return result;
            } // end if

            result = ToSingle(numberValue, isWithUnit);

            return result;
        }

        /// <summary>
        /// Converts the specified string representation of a real number to its single-precision floating-point number equivalent.
        /// </summary>
        /// <param name="numberValue">A string that contains a number to convert.</param>
        /// <param name="bWithUnitText">Tell the value is with unit text for the argument numberValue. true means the value of numberValue is contained with unit like 3000 rpm; Or false there is no unit text to translation.</param>
        /// <returns>When this method completes successfully, it returns a single-precision floating-point number equivalent of string numberValue. Otherwise 0.</returns>
        /// <example>ToSingle("3236 rpm", true) returns float value 3236; ToSingle("3943 rpm", false) returns 0 in float data type; ToSingle("3236", false) returns float value 3236.</example>
        public static float ToSingle(string numberValue, bool bWithUnitText)
        {
            float result = 0;
            string partOfNumber = string.Empty;
            string partOfUnit = string.Empty;
            float value = 0;

            // NumberStyles.Number with en-US accepts a sign and thousands separators, so "1,234.5"
            // gives 1234.5.
            NumberStyles numberStyle = NumberStyles.Number;
            CultureInfo invariantCulture = CultureInfo.CreateSpecificCulture("en-US");

            #region Preconditions
            if (String.IsNullOrEmpty(numberValue))
            {
                return result;
            } // end if
            #endregion // end of preconditions

            // With bWithUnitText false, the whole string must be numeric, so "3943 rpm" fails and
            // returns 0.
            if (bWithUnitText)
            {
                StringToken.Split(numberValue, " ", ref partOfNumber, ref partOfUnit);
                if (!float.TryParse(partOfNumber, numberStyle, invariantCulture, out value))
                {
                    return result;
                } // end if
            } // end if (bWithUnitText)
            else
            {
                if (!float.TryParse(numberValue, numberStyle, invariantCulture, out value))
                {
                    return result;
                } // end if
            } // end if else (bWithUnitText)

            result = value;

            return result;
        } // end public static float ToSingle(string numberValue, bool bWithUnitText)

        /// <summary>
        /// Converts the specified string representation of a real number with unit to its single-precision floating-point number equivalent.
        /// </summary>
        /// <param name="numberWithUnitText">A string that contains a number and its unit text to convert.</param>
        /// <param name="resultValue">When this method completes successfully to convert the value and unit, the out parameter resultValue contains the converted value, Otherwise 0.</param>
        /// <param name="resultUnit">When this method completes successfully to convert the value and unit, the out parameter resultUnit contains the converted unit string, Otherwise string.Empty.</param>
        /// <example>ToSingle("60 RPM", out value, out unit) returns float value 60 in the out parameter value and string data RPM in the out parameter unit; ToSingle("3236", out value, out unit) returns float value 3236 in the out parameter value and string data string.Empty in the out parameter unit.</example>
        public static void ToSingle(string numberWithUnitText, out float resultValue, out string resultUnit)
        {
            string partOfNumber = string.Empty;
            string partOfUnit = string.Empty;
            float value = 0;

            NumberStyles numberStyle = NumberStyles.Number;
            CultureInfo invariantCulture = CultureInfo.CreateSpecificCulture("en-US");

            resultValue = 0;
            resultUnit = string.Empty;

            #region Preconditions
            if (String.IsNullOrEmpty(numberWithUnitText))
            {
                return;
            } // end if
            #endregion // end of preconditions

            StringToken.Split(numberWithUnitText, " ", ref partOfNumber, ref partOfUnit);
            // The unit is set even when the number part then fails to parse, so resultUnit can be
            // filled while resultValue stays 0.
            if (partOfUnit.Length != 0)
            {
                resultUnit = partOfUnit;
            } // end if (partOfUnit.Length != 0)

            if (!float.TryParse(partOfNumber, numberStyle, invariantCulture, out value))
            {
                return;
            } // end if
            resultValue = value;
        } // end public static void ToSingle(string numberWithUnitText, out float resultValue, out string resultUnit)
        #endregion // Method For Conversion
    } // end class BasicMath
} // end namespace Norrano.Maths
