using System;
using System.Runtime.InteropServices;

namespace Norrano.Win32.YCC.IO
{
    /// <summary>
    /// A window of physical memory (a controller's MMIO registers or a PCIe configuration space)
    /// mapped through the YCC driver, read and written in bytes and DWORDs at offsets from the
    /// mounted base address.
    /// </summary>
    public class UnsafeMemoryStream
    {
        private IntPtr m_mappedAddress = IntPtr.Zero;

        /// <summary>
        /// The number of bytes mapped; 0 when nothing is mounted.
        /// </summary>
        public ulong MapMemoryLength { get; private set; }

        /// <summary>
        /// Maps length bytes of physical memory from address; a window mounted before is unmounted
        /// first. False when the driver maps nothing.
        /// </summary>
        public bool MountMemory(ulong address, ulong length)
        {
            this.UnmountMemory();

            if (length == 0 || length > uint.MaxValue || address > uint.MaxValue)
            {
                return false;
            }

            this.m_mappedAddress = NativeYccMethodWrapper.MapMem((uint)address, (uint)length);
            if (this.m_mappedAddress == IntPtr.Zero)
            {
                return false;
            }

            this.MapMemoryLength = length;
            return true;
        }

        /// <summary>
        /// Unmaps the window; does nothing when none is mounted.
        /// </summary>
        public void UnmountMemory()
        {
            if (this.m_mappedAddress == IntPtr.Zero)
            {
                return;
            }

            NativeYccMethodWrapper.UnMapMem(this.m_mappedAddress, (uint)this.MapMemoryLength);
            this.m_mappedAddress = IntPtr.Zero;
            this.MapMemoryLength = 0;
        }

        public byte ReadByte(long offset, out bool success)
        {
            success = this.IsInside(offset, sizeof(byte));
            return success ? Marshal.ReadByte(this.m_mappedAddress, (int)offset) : (byte)0;
        }

        public bool WriteByte(long offset, byte value)
        {
            if (!this.IsInside(offset, sizeof(byte)))
            {
                return false;
            }

            Marshal.WriteByte(this.m_mappedAddress, (int)offset, value);
            return true;
        }

        public uint ReadUInt32(long offset, out bool success)
        {
            success = this.IsInside(offset, sizeof(uint));
            return success ? (uint)Marshal.ReadInt32(this.m_mappedAddress, (int)offset) : 0;
        }

        public bool WriteUInt32(long offset, uint value)
        {
            if (!this.IsInside(offset, sizeof(uint)))
            {
                return false;
            }

            Marshal.WriteInt32(this.m_mappedAddress, (int)offset, (int)value);
            return true;
        }

        private bool IsInside(long offset, int size)
        {
            return this.m_mappedAddress != IntPtr.Zero && offset >= 0 && (ulong)offset + (ulong)size <= this.MapMemoryLength;
        }
    }
}
