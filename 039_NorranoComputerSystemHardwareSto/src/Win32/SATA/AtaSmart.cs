using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Norrano.Win32.MS.IOAPISet;

namespace Norrano.ComputerSystemHardware.Storage.Win32.SATA
{
    /// <summary>
    /// SMART of an ATA drive through the Windows disk driver (SMART_SEND_DRIVE_COMMAND and
    /// SMART_RCV_DRIVE_DATA on \\.\PhysicalDriveN), and the logical drives that live on a physical
    /// drive (IOCTL_STORAGE_GET_DEVICE_NUMBER). Used by GenericDiskDrive, NorranoRealTekDiskDrive
    /// and RealTekSataCommand.
    /// </summary>
    public class AtaSmart
    {
        private const uint SMART_SEND_DRIVE_COMMAND = 0x0007C084;
        private const uint SMART_RCV_DRIVE_DATA = 0x0007C088;
        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

        private const byte ATA_SMART_CMD = 0xB0;
        private const byte SMART_READ_ATTRIBUTES = 0xD0;
        private const byte SMART_ENABLE = 0xD8;
        private const byte SMART_CYL_LOW = 0x4F;
        private const byte SMART_CYL_HI = 0xC2;

        /* SENDCMDINPARAMS: cBufferSize(4), IDEREGS(8), bDriveNumber(1), bReserved(3), dwReserved(16), bBuffer(1) */
        private const int SENDCMDINPARAMS_SIZE = 33;
        /* SENDCMDOUTPARAMS: cBufferSize(4), DRIVERSTATUS(12), bBuffer(512) */
        private const int SENDCMDOUTPARAMS_HEADER = 16;
        private const int READ_ATTRIBUTE_BUFFER_SIZE = 512;

        private const int ATTRIBUTE_TABLE_OFFSET = 2;
        private const int ATTRIBUTE_ENTRY_SIZE = 12;
        private const int ATTRIBUTE_ENTRY_COUNT = 30;

        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Opens \\.\PhysicalDriveN for reading and writing; IntPtr.Zero when it cannot be opened.
        /// </summary>
        public IntPtr OpenDrive(int physicalDriveNumber)
        {
            IntPtr handle = OpenDevice(string.Format(@"\\.\PhysicalDrive{0}", physicalDriveNumber),
                IOAPISetWrapper.FileAccess.GenericRead | IOAPISetWrapper.FileAccess.GenericWrite);
            return handle;
        }

        public bool CloseHandle(IntPtr driveHandle)
        {
            if (driveHandle == IntPtr.Zero || driveHandle == INVALID_HANDLE_VALUE)
            {
                return false;
            }

            return IOAPISetWrapper.CloseHandle(driveHandle);
        }

        /// <summary>
        /// SMART ENABLE OPERATIONS on the drive.
        /// </summary>
        public bool EnableSmart(IntPtr driveHandle, int physicalDriveNumber)
        {
            byte[] output = null;
            return SendSmartCommand(driveHandle, physicalDriveNumber, SMART_SEND_DRIVE_COMMAND, SMART_ENABLE, SENDCMDOUTPARAMS_HEADER, out output);
        }

        /// <summary>
        /// SMART READ DATA: the used entries of the attribute table (identifier not 0), in table
        /// order. An empty array when the drive does not answer.
        /// </summary>
        public DriveAttributeValue[] ReadSmartData(IntPtr driveHandle, int physicalDriveNumber)
        {
            List<DriveAttributeValue> values = new List<DriveAttributeValue>();
            byte[] output = null;

            if (!SendSmartCommand(driveHandle, physicalDriveNumber, SMART_RCV_DRIVE_DATA, SMART_READ_ATTRIBUTES,
                SENDCMDOUTPARAMS_HEADER + READ_ATTRIBUTE_BUFFER_SIZE, out output))
            {
                return values.ToArray();
            }

            for (int i = 0; i < ATTRIBUTE_ENTRY_COUNT; i++)
            {
                int offset = SENDCMDOUTPARAMS_HEADER + ATTRIBUTE_TABLE_OFFSET + (i * ATTRIBUTE_ENTRY_SIZE);
                if (output[offset] == 0)
                {
                    continue;
                }

                byte[] entry = new byte[ATTRIBUTE_ENTRY_SIZE];
                Array.Copy(output, offset, entry, 0, ATTRIBUTE_ENTRY_SIZE);
                values.Add(CommonStructConverter.Byte_To_Struct<DriveAttributeValue>(ref entry));
            }

            return values.ToArray();
        }

        /// <summary>
        /// The logical drives (root paths such as "C:\") whose volume lies on the physical drive.
        /// </summary>
        public string[] GetLogicalDrives(int physicalDriveNumber)
        {
            List<string> drives = new List<string>();
            int size = Marshal.SizeOf(typeof(IOAPISetWrapper.STORAGE_DEVICE_NUMBER));

            foreach (string root in Environment.GetLogicalDrives())
            {
                string volume = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                IntPtr handle = OpenDevice(@"\\.\" + volume, 0);
                if (handle == IntPtr.Zero)
                {
                    continue;
                }

                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    int returned = 0;
                    if (IOAPISetWrapper.DeviceIoControl(handle, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, buffer, size, out returned, IntPtr.Zero))
                    {
                        IOAPISetWrapper.STORAGE_DEVICE_NUMBER number = (IOAPISetWrapper.STORAGE_DEVICE_NUMBER)Marshal.PtrToStructure(buffer, typeof(IOAPISetWrapper.STORAGE_DEVICE_NUMBER));
                        if (number.DeviceNumber == physicalDriveNumber)
                        {
                            drives.Add(root);
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                    IOAPISetWrapper.CloseHandle(handle);
                }
            }

            return drives.ToArray();
        }

        private static IntPtr OpenDevice(string path, IOAPISetWrapper.FileAccess access)
        {
            IntPtr handle = IOAPISetWrapper.CreateFile(path, access,
                IOAPISetWrapper.FileShare.ShareRead | IOAPISetWrapper.FileShare.ShareWrite,
                IntPtr.Zero, IOAPISetWrapper.FileMode.OpenExisting, IOAPISetWrapper.FileAttributes.Normal, IntPtr.Zero);
            return (handle == INVALID_HANDLE_VALUE) ? IntPtr.Zero : handle;
        }

        /// <summary>
        /// One SMART command (ATA command B0h with the feature given) through the disk driver.
        /// </summary>
        private static bool SendSmartCommand(IntPtr driveHandle, int physicalDriveNumber, uint ioControlCode, byte feature, int outputSize, out byte[] output)
        {
            output = new byte[outputSize];

            if (driveHandle == IntPtr.Zero || driveHandle == INVALID_HANDLE_VALUE)
            {
                return false;
            }

            byte[] input = new byte[SENDCMDINPARAMS_SIZE];
            BitConverter.GetBytes(outputSize - SENDCMDOUTPARAMS_HEADER).CopyTo(input, 0);   /* cBufferSize */
            input[4] = feature;                                                             /* bFeaturesReg */
            input[5] = 1;                                                                   /* bSectorCountReg */
            input[6] = 1;                                                                   /* bSectorNumberReg */
            input[7] = SMART_CYL_LOW;
            input[8] = SMART_CYL_HI;
            input[9] = (byte)(0xA0 | ((physicalDriveNumber & 1) << 4));                     /* bDriveHeadReg */
            input[10] = ATA_SMART_CMD;                                                      /* bCommandReg */
            input[12] = (byte)physicalDriveNumber;                                          /* bDriveNumber */

            IntPtr inBuffer = Marshal.AllocHGlobal(input.Length);
            IntPtr outBuffer = Marshal.AllocHGlobal(outputSize);
            try
            {
                Marshal.Copy(input, 0, inBuffer, input.Length);
                Marshal.Copy(output, 0, outBuffer, outputSize);

                int returned = 0;
                if (!IOAPISetWrapper.DeviceIoControl(driveHandle, ioControlCode, inBuffer, input.Length, outBuffer, outputSize, out returned, IntPtr.Zero))
                {
                    return false;
                }

                Marshal.Copy(outBuffer, output, 0, outputSize);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(inBuffer);
                Marshal.FreeHGlobal(outBuffer);
            }
        }
    }
}
