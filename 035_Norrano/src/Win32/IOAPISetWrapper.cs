namespace Norrano.Win32.MS.IOAPISet
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows file and device I/O functions of kernel32.dll (CreateFile, DeviceIoControl,
    /// CloseHandle) with the flags and the IOCTL_STORAGE_GET_DEVICE_NUMBER result their callers
    /// (038's PCIClassDiskDriveManagement and 039's USB pass-through commands) use.
    /// </summary>
    public static class IOAPISetWrapper
    {
        [Flags]
        public enum FileAccess : uint
        {
            GenericRead = 0x80000000,
            GenericWrite = 0x40000000,
        }

        [Flags]
        public enum FileShare : uint
        {
            ShareRead = 0x00000001,
            ShareWrite = 0x00000002,
        }

        public enum FileMode : uint
        {
            OpenExisting = 3,
            OPEN_EXISTING = OpenExisting,
        }

        [Flags]
        public enum FileAttributes : uint
        {
            Normal = 0x00000080,
        }

        /// <summary>
        /// Output of IOCTL_STORAGE_GET_DEVICE_NUMBER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct STORAGE_DEVICE_NUMBER
        {
            public int DeviceType;
            public int DeviceNumber;
            public int PartitionNumber;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateFile(string lpFileName, FileAccess dwDesiredAccess, FileShare dwShareMode, IntPtr lpSecurityAttributes, FileMode dwCreationDisposition, FileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
