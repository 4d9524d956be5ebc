/*
 * Turns fixed-length char or byte buffers, such as text fields read from a device, into strings.
 * Every NUL character anywhere in the buffer is dropped, and then surrounding whitespace is
 * trimmed.
 */
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class CommonByteArrayConverter
    {
        #region Method

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="sourceByteArray">source char array</param>
        /// <returns>Destination Char Array</returns>
        public static string ToString(char[] sourceByteArray)
        {
            string output = string.Empty;

            // An empty array returns an empty string. A null array throws, because Count() is
            // called on it.
            if (sourceByteArray.Count() == 0) return output;

            output = new string(sourceByteArray.Where(x => x != 0x00).ToArray()).Trim();            

            return output;
        }

        public static string ToString(byte[] sourceByteArray)
        {
            string output = string.Empty;

            char[] charByteArray = null;

            int charByteCount = 0;

            if (sourceByteArray.Length == 0) return output;

            charByteCount = sourceByteArray.Length;

            charByteArray = new char[charByteCount];

            for (int i = 0; i < charByteCount; i++)
            {
                // Each byte maps to the char with the same code in the 0 to 255 range, so 0x41
                // becomes 'A'. No text encoding is applied.
                charByteArray[i] = (char)sourceByteArray[i];
            }

            // NULs are removed before Trim, so padding of mixed zeros and spaces, such as "AB\0
            // \0", becomes "AB".
            output = new string(charByteArray.Where(x => x != 0x00).ToArray()).Trim();

            return output;
        }
        #endregion
    }
}
