/*
 * Provides the SCSI pass-through constants and the open and close calls on a physical drive path
 * that the USB bridge commands use.
 */
using System;
using System.IO;
using Norrano.Win32.MS;
using Norrano.Win32.MS.IOAPISet;

namespace Norrano.ComputerSystemHardware.Storage.Win32.USB
{
    internal static class USBCommandBasic
    {
        public const int IDENTIFY_BUFFER_SIZE = 512;

        /// <summary>
        /// These are the data direction values for a SCSI pass-through request: data out to the
        /// device, data in from it, or no data transfer.
        /// </summary>
        public const int SCSI_IOCTL_DATA_OUT = 0;
        public const int SCSI_IOCTL_DATA_IN = 1;
        public const int SCSI_IOCTL_DATA_UNSPECIFIED = 2;

        /// <summary>
        /// This is the Windows device control code for sending a raw SCSI command block through the
        /// storage stack.
        /// </summary>
        public const uint IOCTL_SCSI_PASS_THROUGH = 0x04D004;

        /// <summary>
        /// The existing device is opened for both read and write, and sharing allows other readers
        /// and writers. The handle is returned without any check, so the caller must test it for
        /// failure before use.
        /// </summary>
        public static IntPtr CreateHandle(string physicalDrivePath)
        {
            var iReturn = IntPtr.Zero;

            iReturn = IOAPISetWrapper.CreateFile(physicalDrivePath,
                                                            IOAPISetWrapper.FileAccess.GenericRead | IOAPISetWrapper.FileAccess.GenericWrite,
                                                            IOAPISetWrapper.FileShare.ShareRead | IOAPISetWrapper.FileShare.ShareWrite,
                                                            IntPtr.Zero,
                                                            IOAPISetWrapper.FileMode.OpenExisting,
                                                            IOAPISetWrapper.FileAttributes.Normal,
                                                            IntPtr.Zero);

            return iReturn;
        }

        /// <summary>
        /// Each handle obtained from CreateHandle must be released here. The result reports whether
        /// the close succeeded.
        /// </summary>
        public static bool CloseHandle(IntPtr deviceHandle)
        {
            return IOAPISetWrapper.CloseHandle(deviceHandle);
        }
    }
}
