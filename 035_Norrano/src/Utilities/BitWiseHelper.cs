namespace Norrano.Utilities
{
    /// <summary>
    /// Bit positions count from 0 at the least significant bit. For int, C# uses only the low 5
    /// bits of a shift count, so position 32 acts as 0.
    /// </summary>
    public static class BitWiseHelper
    {
        public static int ZeroBit(int value, int position)
        {
            int retVal = value & ~(1 << position);
            return retVal;
        }

        public static int BitSet(int value, int position)
        {
            int retVal = value | (1 << position);
            return retVal;
        }

        public static bool IsBitSet(int value, int pos)
        {
            bool retVal = (value & (1 << pos)) != 0;
            return retVal;
        }

        /// <summary>
        /// Returns the position of the lowest set bit, or -1 when the value is 0. Example: 12
        /// (binary 1100) gives 2.
        /// </summary>
        public static int IndexOfBitSet(int value)
        {
            var retVal = -1;
            for (int loop = 0; loop < 32; loop++)
            {
                if (BitWiseHelper.IsBitSet(value, loop) == true)
                {
                    retVal = loop;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Always 32 characters, with the most significant bit first. Example: 5 gives 29 zeros
        /// then "101", and negative values start with '1'.
        /// </summary>
        public static string GetIntBinaryString(int n)
        {
            char[] digits = new char[32];

            int pos = 31;

            for (int loop = 0; loop < 32; loop++)
            {
                if ((n & (1 << loop)) != 0)
                {
                    digits[pos] = '1';
                }
                else
                {
                    digits[pos] = '0';
                }

                pos--;
            }
            return new string(digits);
        }

        /// <summary>
        /// Sets the bit in byte to 0(zero).
        /// </summary>
        /// <param name="value">Value should be an unsigned integer</param>
        /// <param name="position">Starting bit position is 0(zero)</param>
        /// <returns>Returns with the modified value</returns>
        public static uint ZeroBit(uint value, int position)
        {
            // The 1u literal keeps the shift unsigned, so position 31 yields 0x80000000 without
            // sign extension.
            uint val = 1u << position;
            uint modifiedValue = value & ~val;
            return modifiedValue;
        }

        /// <summary>
        /// Sets the bit in byte to 1(one).
        /// </summary>
        /// <param name="value">Value should be an unsigned integer</param>
        /// <param name="position">Starting bit position is 0(zero)</param>
        /// <returns>Returns with the modified value</returns>
        public static uint BitSet(uint value, int position)
        {
            uint val = 1u << position;
            uint modifiedValue = value | val;
            return modifiedValue;
        }

        /// <summary>
        /// Verification of bit status in an integer.
        /// </summary>
        /// <param name="value">Value should be an unsigned integer</param>
        /// <param name="position">Starting bit position is 0(zero)</param>
        /// <returns>Returns true or false</returns>
        public static bool IsBitSet(uint value, int pos)
        {
            bool retVal = false;
            // The uint and int operands widen to long here. The mask still isolates only the
            // requested bit, including bit 31.
            if((value & (1 << pos)) != 0)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the lowest bit set in the value. 
        /// </summary>
        /// <param name="value"> Value should be an unsigned integer </param>
        /// <returns>Returns the bit position</returns>
        public static int IndexOfBitSet(uint value)
        {
            // Same scan as the int overload: lowest set bit, or -1 for 0.
            var retVal = -1;
            for (int loop = 0; loop < 32; loop++)
            {
                if (BitWiseHelper.IsBitSet(value, loop) == true)
                {
                    retVal = loop;
                    break;
                }
            }

            return retVal;
        }
    }
}
