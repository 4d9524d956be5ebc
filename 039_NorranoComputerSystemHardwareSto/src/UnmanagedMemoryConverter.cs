/*
 * Fills a block of unmanaged memory with zeros or a chosen byte by building a managed byte array
 * of the same size and copying it over the block with Marshal.Copy. Both methods return false for
 * a zero pointer or a zero size. They also turn any exception from the allocation or the copy into
 * false.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class UnmanagedMemoryConverter
    {
        public static bool ZeroMemory(IntPtr targetUnmanagedMemory, int targetUnmanagedMemorySize)
        {
            bool retValue = false;
            int asCurrentUnmanagedMemorySize = 0;

            if (targetUnmanagedMemory == IntPtr.Zero || targetUnmanagedMemorySize == 0)
            {
                return retValue;
            }

            asCurrentUnmanagedMemorySize = targetUnmanagedMemorySize;

            try
            {
                // The block must hold at least targetUnmanagedMemorySize bytes, because
                // Marshal.Copy writes that many bytes without checking. A negative size fails at
                // the array allocation and returns false.
                Marshal.Copy(new byte[asCurrentUnmanagedMemorySize], 0, targetUnmanagedMemory, asCurrentUnmanagedMemorySize);
                retValue = true;
            }
            catch (Exception)
            {
            }

            return retValue;
        }

        public static bool ZeroMemory(IntPtr targetUnmanagedMemory, int targetUnmanagedMemorySize, byte targetValue)
        {
            bool retValue = false;
            int asCurrentUnmanagedMemorySize = 0;
            byte[] asByteArray = null;

            if (targetUnmanagedMemory == IntPtr.Zero || targetUnmanagedMemorySize == 0)
            {
                return retValue;
            }

            asCurrentUnmanagedMemorySize = targetUnmanagedMemorySize;

            try
            {
                asByteArray = new byte[asCurrentUnmanagedMemorySize];
                for (int i = 0; i < asCurrentUnmanagedMemorySize; i++)
                {
                    asByteArray[i] = targetValue;
                }

                Marshal.Copy(asByteArray, 0, targetUnmanagedMemory, asCurrentUnmanagedMemorySize);
                retValue = true;
            }
            catch (Exception)
            {
            }

            return retValue;
        }
    }
}
