/*
 * Reinterprets a uint's 32 bits as a signed Int32 through a byte round trip in the machine's own
 * byte order, so 4294967295 gives -1 and 2147483648 gives -2147483648; zero returns 0 early.
 */
using System;
using System.Text;


namespace Norrano.Utilities
{
    public static class TwoComplement
    {
        public static void ToInt32(uint sourceValue, out  Int32 destinationValue)
        {
            destinationValue = 0;

            if (sourceValue == 0)
            {
                return;
            }

            try
            {
                byte[] temp = BitConverter.GetBytes(sourceValue);
                destinationValue = BitConverter.ToInt32(temp, 0);
            }
            catch
            {
                destinationValue = 0;
            }
        }
    }
}
