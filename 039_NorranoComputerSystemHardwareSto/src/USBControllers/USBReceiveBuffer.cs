namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    /// <summary>
    /// Provide the checking for data buffer.
    /// </summary>
    internal static class USBReceiveBuffer
    {
        /// <summary>
        /// Check the data buffer is filled with zero.
        /// </summary>
        /// <param name="targetBuffer"> The target data buffer which need to be checked. </param>
        /// <returns> The buffer is not empty or empty. </returns>
        public static bool IsEmpty(byte[] targetBuffer)
        {
            bool isEmpty = true;
            ulong summationTotal = 0u;

            // A zero-length array counts as empty. A null array throws here, because Length is
            // read without a check.
            if (targetBuffer.Length == 0) return isEmpty;

            for (int index = 0; index < targetBuffer.Length; index++)
            {
                // The sum is zero only when every byte is zero. A ulong cannot overflow here,
                // since each byte adds at most 255.
                summationTotal += targetBuffer[index];
            }

            if (summationTotal == 0u) isEmpty = true;
            else isEmpty = false;

            return isEmpty;
        }
    }
}
