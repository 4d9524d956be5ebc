using System;
using System.Runtime.InteropServices;

namespace Norrano.Win32.YCC.IO
{
    /// <summary>
    /// A window of physical memory (a chip's memory-mapped registers) mapped through the YCC
    /// driver, read and written byte by byte at offsets from the mounted base address. One stream
    /// maps one window at a time.
    /// </summary>
    public class NativeYccUnmanagedMemoryStream
    {
        private IntPtr m_mappedAddress = IntPtr.Zero;

        private uint m_mappedLength = 0;

        /// <summary>
        /// Maps length bytes of physical memory from address; a window mounted before is unmounted
        /// first. False when the driver maps nothing.
        /// </summary>
        public bool Mount(long address, long length)
        {
            this.Unmount();

            if (length <= 0)
            {
                return false;
            }

            this.m_mappedAddress = NativeYccMethodWrapper.MapMem((uint)address, (uint)length);
            if (this.m_mappedAddress == IntPtr.Zero)
            {
                return false;
            }

            this.m_mappedLength = (uint)length;
            return true;
        }

        /// <summary>
        /// Unmaps the window; does nothing when none is mounted.
        /// </summary>
        public void Unmount()
        {
            if (this.m_mappedAddress == IntPtr.Zero)
            {
                return;
            }

            NativeYccMethodWrapper.UnMapMem(this.m_mappedAddress, this.m_mappedLength);
            this.m_mappedAddress = IntPtr.Zero;
            this.m_mappedLength = 0;
        }

        /// <summary>
        /// Reads the byte at offset; success is false (and 0 returned) outside the window.
        /// </summary>
        public byte ReadByte(long offset, out bool success)
        {
            success = false;
            if (this.m_mappedAddress == IntPtr.Zero || offset < 0 || offset >= this.m_mappedLength)
            {
                return 0;
            }

            byte value = Marshal.ReadByte(this.m_mappedAddress, (int)offset);
            success = true;
            return value;
        }

        /// <summary>
        /// Writes the byte at offset; false outside the window.
        /// </summary>
        public bool WriteByte(long offset, byte value)
        {
            if (this.m_mappedAddress == IntPtr.Zero || offset < 0 || offset >= this.m_mappedLength)
            {
                return false;
            }

            Marshal.WriteByte(this.m_mappedAddress, (int)offset, value);
            return true;
        }
    }
}
