using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Win32.USB
{
    // SCSI pass-through structures of the Windows disk driver (ntddscsi.h) the USB bridge
    // commands send with IOCTL_SCSI_PASS_THROUGH.

    /// <summary>
    /// SCSI_PASS_THROUGH: the request header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SCSI_PASS_THROUGH
    {
        public ushort Length;
        public byte ScsiStatus;
        public byte PathId;
        public byte TargetId;
        public byte Lun;
        public byte CdbLength;
        public byte SenseInfoLength;
        public byte DataIn;
        public uint DataTransferLength;
        public uint TimeOutValue;
        public IntPtr DataBufferOffset;
        public uint SenseInfoOffset;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Cdb;
    }

    /// <summary>
    /// The header followed by a 32-byte sense buffer and a 4096-byte data buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SCSI_PASS_THROUGH_WITH_BUFFERS
    {
        public SCSI_PASS_THROUGH Spt;
        public uint Filler;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] SenseBuf;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
        public byte[] DataBuf;
    }

    /// <summary>
    /// The header followed by a 24-byte sense buffer and a 4096-byte data buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SCSI_PASS_THROUGH_WITH_BUFFERS24
    {
        public SCSI_PASS_THROUGH Spt;
        public uint Filler;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] SenseBuf;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
        public byte[] DataBuf;
    }

    /// <summary>
    /// SCSI_PASS_THROUGH.DataIn.
    /// </summary>
    internal enum SCSI_IOCTL_DATA_DIRECTION : byte
    {
        SCSI_IOCTL_DATA_OUT = 0,
        SCSI_IOCTL_DATA_IN = 1,
        SCSI_IOCTL_DATA_UNSPECIFIED = 2,
    }

    internal static class Constants
    {
        /// <summary>
        /// What CreateFile returns when the device cannot be opened.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;
    }
}
