using System;

namespace Norrano.Utilities
{
    /// <summary>
    /// Define class BasicMath for shared basic functons with WMI fans/thermal values.
    /// Division or Multiplication... 
    /// </summary>
    public static class BasicMath
    {
        #region Define public function Division.
        /// <summary>
        /// Define function to process float type Division
        /// </summary>
        /// <param name="dividend"></param>
        /// <param name="divisor"></param>
        public static float Division(float dividend, float divisor)
        {
            // Zero in either place returns 0 instead of the IEEE Infinity or NaN, so a 0 result
            // can mean a zero divisor as well as a zero quotient. Example: Division(10F, 4F) is
            // 2.5, and Division(10F, 0F) is 0.
            float divideResult = 0.0F;

            #region Exception process
            if (0 == dividend || 0 == divisor)
            {
                return divideResult;
            }
            #endregion Exception process

            #region Calculate 
            // A NaN or infinite divisor is not zero, so it gets past the check above and reaches
            // this division.
            divideResult = dividend / divisor;
            #endregion Calculate

            return divideResult;
        }

        /// <summary>
        /// This function for microcontroller WMI uint type mapping 2's complement value (Included with signal bit) case.
        /// </summary>
        /// <param name="dividend"></param>
        /// <param name="divisor"></param>
        public static float Division(uint dividend, float divisor)
        {
            float divideResult = 0.0F;
            int convertInt = 0;
            float convertValue = 0.0F;
            #region Exception process
            // This zero test runs on the raw uint, before conversion.
            if (0 == dividend || 0 == divisor)
            {
                return divideResult;
            }

            // The raw uint is not divided as is. The int that TwoComplement.ToInt32 produces is
            // what gets divided, and the check below returns 0 if that value is zero.
            TwoComplement.ToInt32(dividend, out convertInt);
            // A float keeps 24 bits of precision, so ints above 16,777,216 in magnitude may be
            // rounded before the division.
            convertValue = Convert.ToSingle(convertInt);

            if (0.0 == convertValue)
            {
                return divideResult;
            }
            #endregion Exception process

            #region Calculate 
            divideResult = convertValue / divisor;
            #endregion Calculate

            return divideResult;
        }

        #endregion Define public function Division.

        #region Define public function Multiplication.
        /// <summary>
        /// Define function to process uint type values with float factor Multiplication
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="precision"></param>
        public static uint Multiplication(float factor, uint precision)
        {
            uint multiResult = 0;
            float calculate = 0.0F;
            float factorValue = 0.0F;
            float precisionValue = 0.0F;

            #region Exception process
            // A zero factor or zero precision returns 0 without multiplying.
            if (0 == factor || 0 == precision)
            {
                return multiResult;
            }
            #endregion Exception process

            #region Calculate 
            factorValue = factor;
            precisionValue = Convert.ToSingle(precision);
            calculate = factorValue * precisionValue;
            // A negative, zero or NaN product fails this test and gives 0, since a uint cannot
            // hold it.
            if (0 < calculate)
            {
                // Convert.ToUInt32 rounds to the nearest integer and sends halves to even. So 1.5F
                // * 100 gives 150, and 0.25F * 10 is 2.5 and gives 2. A product above
                // UInt32.MaxValue throws OverflowException.
                multiResult = Convert.ToUInt32(calculate);
            }
            #endregion Calculate

            return multiResult;
        }

        /// <summary>
        /// Define function to process double type Division
        /// </summary>
        /// <param name="dividend"></param>
        /// <param name="divisor"></param>
        public static double Division(double dividend, double divisor)
        {
            double divideResult = 0.0;

            #region Exception process
            // As in the float overload, a zero dividend or divisor returns 0 instead of Infinity
            // or NaN.
            if (0 == dividend || 0 == divisor)
            {
                return divideResult;
            }
            #endregion Exception process

            #region Calculate 
            divideResult = dividend / divisor;
            #endregion Calculate

            return divideResult;
        }

        /// <summary>
        /// This function for microcontroller WMI uint type mapping 2's complement value (Included with signal bit) case.
        /// </summary>
        /// <param name="dividend"></param>
        /// <param name="divisor"></param>
        public static double Division(uint dividend, double divisor)
        {
            double divideResult = 0.0F;
            int convertInt = 0;
            double convertValue = 0.0F;
            #region Exception process
            if (0 == dividend || 0 == divisor)
            {
                return divideResult;
            }

            TwoComplement.ToInt32(dividend, out convertInt);
            convertValue = Convert.ToSingle(convertInt);

            if (0.0 == convertValue)
            {
                return divideResult;
            }
            #endregion Exception process

            #region Calculate 
            divideResult = convertValue / divisor;
            #endregion Calculate

            return divideResult;
        }

        #endregion Define public function Division.

        #region Define public function Multiplication.
        /// <summary>
        /// Define function to process uint type values with Double factor Multiplication
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="precision"></param>
        public static uint Multiplication(double factor, uint precision)
        {
            uint multiResult = 0;
            double calculate = 0.0;
            double factorValue = 0.0;
            double precisionValue = 0.0;

            #region Exception process
            if (0 == factor || 0 == precision)
            {
                return multiResult;
            }
            #endregion Exception process

            #region Calculate 
            factorValue = factor;
            precisionValue = Convert.ToSingle(precision);
            calculate = factorValue * precisionValue;

            // The same sign, NaN, rounding and overflow rules apply as in the float overload.
            if (0 < calculate)
            {
                multiResult = Convert.ToUInt32(calculate);
            }
            #endregion Calculate

            return multiResult;
        }

        #endregion Define public function Multiplication.

        #region Define public function ToSingle.
        /// <summary>
        /// Define function to escape special value or specific floating-point value.
        /// </summary>
        /// <param name="numberValue"></param>
        /// <returns></returns>
        public static float ToSingle(string numberValue)
        {
            float convertFloat = 0;
            string resultNumber = string.Empty;
            string resultUnit = string.Empty;
            float results = 0.0F;

            System.Globalization.CultureInfo cultureInfo = default(System.Globalization.CultureInfo);
            cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            bool bWithUnit = false;

            #region Exception process
            // Null, empty and unparsable input all return 0, so a 0 result does not tell a failure
            // from a real zero.
            if (string.IsNullOrEmpty(numberValue))
            {
                return convertFloat;
            }

            // A non-empty second part from the split on a space sets bWithUnit.
            StringToken.Split(numberValue, " ", ref resultNumber, ref resultUnit);
            //If there are result with unit text, flag it.
            bWithUnit = !string.IsNullOrEmpty(resultUnit);

            // This check uses en-US, as the overload below does.
            // Input goes on only if the number part parses.
            if (false == Single.TryParse(resultNumber, System.Globalization.NumberStyles.Number, cultureInfo, out results))
            {
                return convertFloat;
            }
            #endregion Exception process

            #region Get Single 
            // The original string is passed, not resultNumber, so the overload splits it again
            // when bWithUnit is set.
            convertFloat = ToSingle(numberValue, bWithUnit);
            #endregion Get Single

            return convertFloat;
        }

        /// <summary>
        /// Define function to escape special value or specific floating-point value.
        /// </summary>
        /// <param name="numberValue">Raw data</param>
        /// <param name="bWithUnitText">Carry unit or not</param>
        /// <returns></returns>
        public static float ToSingle(string numberValue, bool bWithUnitText)
        {

            float convertFloat = 0.0F;
            string resultNumber = string.Empty;
            string resultUnit = string.Empty;

            float resultValue = 0.0F;

            // NumberStyles.Number allows a sign, a decimal point and thousands separators but no
            // exponent. With en-US, "1,234.5" parses as 1234.5 and "1e3" fails.
            System.Globalization.NumberStyles nStyles = System.Globalization.NumberStyles.Number;
            System.Globalization.CultureInfo cultureInfo = default(System.Globalization.CultureInfo);
            cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            #region Exception process
            if (string.IsNullOrEmpty(numberValue))
            {
                return convertFloat;
            }

            // With the flag set, only the number part from the split is parsed. Without it the
            // whole string must parse, so any unit text makes this return 0.
            if (bWithUnitText)  //Ignore unit if level with unit text
            {
                StringToken.Split(numberValue, " ", ref resultNumber, ref resultUnit);
                if (false == Single.TryParse(resultNumber, nStyles, cultureInfo, out resultValue))
                {
                    return convertFloat;
                }
            }
            else if (false == Single.TryParse(numberValue, nStyles, cultureInfo, out resultValue))  //Convert.ToSingle() must using except specific floating-point value like: "34%"
            {
                return convertFloat;
            }

            #endregion Exception process

            #region Get Single 
            convertFloat = resultValue;
            #endregion Get Single

            return convertFloat;
        }

        /// <summary>
        /// Define function to escape special value or specific floating-point value.
        /// </summary>
        /// <param name="numberWithUnitText">Raw data</param>
        /// <param name="resultValue"></param>
        /// <param name="resultUnit"></param>
        public static void ToSingle(string numberWithUnitText, out float resultValue, out string resultUnit)
        {
            string resultNumber = string.Empty;
            string resultsUnit = string.Empty;
            float results = 0.0F;

            System.Globalization.NumberStyles nStyles = System.Globalization.NumberStyles.Number;
            System.Globalization.CultureInfo cultureInfo = default(System.Globalization.CultureInfo);
            cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");


            // out parameters must be assigned before every return, so both start as 0 and empty.
            resultValue = 0.0F;
            resultUnit = string.Empty;

            #region Exception process
            if (string.IsNullOrEmpty(numberWithUnitText))
            {
                return;
            }

            StringToken.Split(numberWithUnitText, " ", ref resultNumber, ref resultsUnit);

            //Assigned unit text
            if (0 != resultsUnit.Length)
            {
                // The unit is handed back even when the number part fails to parse, and
                // resultValue stays 0 in that case.
                resultUnit = resultsUnit;
            }

            if (false == Single.TryParse(resultNumber, nStyles, cultureInfo, out results))  //Convert.ToSingle() must using except specific floating-point value like: "34%"
            {
                return;
            }
            #endregion Exception process

            #region Get Single

            resultValue = results;
            #endregion Get Single
        }
        #endregion Define public function ToSingle.
    }
}
