/*
 * Provides unsafe helpers for unmanaged buffers: zeroing a whole buffer or a range of it, and
 * copying a buffer's bytes into a managed list.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    using System;
    using System.Collections.Generic;
    using Norrano.Win32;

    internal static class RealTekConverter
    {
        /// <summary>
        /// Zeroes bytes 0 through targetBufferLength - 1, and the caller must make sure the buffer
        /// really holds that many bytes. A zero pointer or a zero length does nothing.
        /// </summary>
        public static unsafe void ClearBuffer(System.IntPtr targetBuffer, int targetBufferLength)
        {
            byte* tempData = (byte*)targetBuffer.ToPointer();

            // length checker
            if (targetBuffer.Equals(System.IntPtr.Zero)) { return; }
            if (targetBufferLength.Equals(0)) { return; }

            // process
            for (int i = 0; i < targetBufferLength; i++)
            {
                // Writing index 0 through the pointer and through tempData[i] reaches the same
                // byte, so either branch zeroes exactly one byte per step.
                if (i == 0)
                {
                    *tempData = 0x00;
                }
                else
                {
                    tempData[i] = 0x00;
                }
            }
        }

        /// <summary>
        /// targetBufferLength is the exclusive end index, not a count. For example, startIndex 4
        /// with length 10 zeroes bytes 4 to 9, and a start at or past the end zeroes nothing.
        /// </summary>
        public static unsafe void ClearBuffer(System.IntPtr targetBuffer, int startIndex, int targetBufferLength)
        {
            byte* tempData = (byte*)targetBuffer.ToPointer();

            // length checker
            if (targetBuffer.Equals(System.IntPtr.Zero)) { return; }
            if (targetBufferLength.Equals(0)) { return; }

            // process
            for (int i = startIndex; i < targetBufferLength; i++)
            {
                if (i == 0)
                {
                    *tempData = 0x00;
                }
                else
                {
                    tempData[i] = 0x00;
                }
            }
        }

        /// <summary>
        /// Replaces the list's contents with sourceBufferLength bytes read from sourceBuffer. A
        /// null list is left alone, while a zero pointer or zero length leaves the list empty,
        /// because it has already been cleared.
        /// </summary>
        public static unsafe void ToByteArray(System.IntPtr sourceBuffer, int sourceBufferLength, ref List<byte> destinationBuffer)
        {
            if (destinationBuffer == null) { return; }

            // length checker
            if (destinationBuffer.Count > 0) { destinationBuffer.Clear(); }
            if (sourceBuffer == System.IntPtr.Zero || sourceBufferLength == 0) { return; }

            byte* tempData = (byte*)sourceBuffer.ToPointer();
            for (int i = 0; i < sourceBufferLength; i++)
            {
                // Each step reads the current byte and then moves the pointer forward by one.
                destinationBuffer.Add(*tempData++);
            }
        }
    }
}
