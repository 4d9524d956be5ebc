/*
 * Turns one ASCII character into a digit value. '0'-'9' become 0-9, and 'A'-'Z' and 'a'-'z' both
 * become 10-35, so letters work as base-36 digits in either case. ToInt32 wraps TryToInt32 and
 * throws when the character falls outside all three ranges.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison
{
    internal static class PhisonNumeric
    {
        #region Constant
        /// <summary>
        /// Each MEAN constant is subtracted from a character code in its range, and each BEGIN/END
        /// pair bounds that range inclusively.
        /// </summary>
        private const int VAL_ASCII_NUMBER_MEAN = 48;
        private const int VAL_ASCII_NUMBER_BEGIN = 48;
        private const int VAL_ASCII_NUMBER_END = 57;
        private const int VAL_ASCII_CAPITAL_CHARCTER_MEAN = 55;
        private const int VAL_ASCII_CAPITAL_CHARCTER_BEGIN = 65;
        private const int VAL_ASCII_CAPITAL_CHARCTER_END = 90;
        private const int VAL_ASCII_LOWERCASE_CHARCTER_MEAN = 87;
        private const int VAL_ASCII_LOWERCASE_CHARCTER_BEGIN = 97;
        private const int VAL_ASCII_LOWERCASE_CHARCTER_END = 122;
        #endregion

        #region Public Method
        public static int ToInt32(char sourceCharacter)
        {
            int iValue = 0;

            if (!TryToInt32(sourceCharacter, out iValue))
            {
                // The single string argument fills the exception's parameter-name slot with the
                // accepted ranges.
                throw new ArgumentOutOfRangeException("0-9, A-Z, a-z");
            }

            return iValue;
        }
        public static bool TryToInt32(char sourceCharacter, out int resultValue)
        {
            bool bResult = false;
            int iWord = 0;

            resultValue = 0;

            // The value is the character's UTF-16 code, so any non-ASCII character matches no
            // branch and the method returns false with 0.
            iWord = Convert.ToInt32(sourceCharacter);
            if (iWord >= VAL_ASCII_NUMBER_BEGIN && iWord <= VAL_ASCII_NUMBER_END)
            {
                resultValue = (iWord - VAL_ASCII_NUMBER_MEAN);
                bResult = true;
            }
            else if (iWord >= VAL_ASCII_CAPITAL_CHARCTER_BEGIN && iWord <= VAL_ASCII_CAPITAL_CHARCTER_END)
            {
                // 'F' is 70, and 70 minus 55 gives 15.
                resultValue = (iWord - VAL_ASCII_CAPITAL_CHARCTER_MEAN);
                bResult = true;
            }
            else if (iWord >= VAL_ASCII_LOWERCASE_CHARCTER_BEGIN && iWord <= VAL_ASCII_LOWERCASE_CHARCTER_END)
            {
                // 'f' is 102, and 102 minus 87 also gives 15, so letter case does not change the
                // result.
                resultValue = (iWord - VAL_ASCII_LOWERCASE_CHARCTER_MEAN);
                bResult = true;
            }

            return bResult;
        }
        #endregion
    }
}
