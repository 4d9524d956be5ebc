/*
 * Turns a byte buffer of any length into a ulong using the machine's byte order through
 * BitConverter.
 */
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class StorageBitConverter
    {
        /// <summary>
        /// An empty or all-zero buffer returns 0 early. Buffers longer than eight bytes use only
        /// the first eight.
        /// </summary>
        public static ulong ToUInt64(byte[] sourceBuffer)
        {
            ulong convert = 0;
            int sourceBufferLength = 0;
            byte[] targetBuffer = null;

            sourceBufferLength = sourceBuffer.Count();

            if (sourceBufferLength == 0)
                return convert;

            if (CheckAllZero(sourceBuffer) == true)
                return convert;

            if (sourceBufferLength >= 8)
                convert = System.BitConverter.ToUInt64(sourceBuffer, 0);
            else
            {
                // Shorter buffers are zero-padded at the end. On a little-endian machine {0x01,
                // 0x02} becomes 0x0201 = 513.
                targetBuffer = new byte[8];

                for (int loopI = 0; loopI < sourceBufferLength; loopI++)
                    targetBuffer[loopI] = sourceBuffer[loopI];

                convert = System.BitConverter.ToUInt64(targetBuffer, 0);
            }

            return convert;
        }

        /// <summary>
        /// An empty buffer counts as all zero.
        /// </summary>
        private static bool CheckAllZero(byte[] sourceBuffer)
        {
            bool status = true;
            int sourceBufferLength = 0;

            sourceBufferLength = sourceBuffer.Count();

            if (sourceBufferLength == 0)
                return status;

            for (int loopI = 0; loopI < sourceBufferLength; loopI++)
            {
                if (sourceBuffer[loopI] != 0)
                {
                    status = false;
                    break;
                }
            }

            return status;
        }
    }
}
