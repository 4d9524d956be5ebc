/*
 * Sends read requests to an NVMe SSD behind a USB bridge by wrapping them in SCSI pass-through
 * requests on a Windows physical-drive handle. Each public method turns a drive index into a
 * \\.\PHYSICALDRIVEn path and hands it to a private worker. Each worker opens the drive and fills
 * a SCSI_PASS_THROUGH_WITH_BUFFERS with a 16-byte CDB whose first byte is 0xE4. It copies that
 * structure into unmanaged memory and issues IOCTL_SCSI_PASS_THROUGH with the same memory as input
 * and output. It then copies the result back, releases the memory and handle, and converts the
 * returned data bytes into the caller's structure. The result is 0 on success or a Win32 error
 * code.
 */
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using System;
using System.Runtime.InteropServices;
using Norrano.Win32.MS.IOAPISet;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.RealTek
{
    /// <summary>
    /// Provides the basic RealTek USB NVMe controller commands for outer calling.
    /// </summary>
    internal static class RealTekUsbCommand
    {
        #region Public Methods

        /// <summary>
        /// This command will return the controller information of the target NVMe SSD.
        /// </summary>
        /// <param name="physicalDriveAddress"> This target will be matched to a certain SCSI target. </param>
        /// <param name="pCurrentIdentifyController"> The return controller information. </param>
        /// <returns> Is the operation success or not. </returns>
        public static int ReadIdentifyDevice(DiskTargetSCSIAddress physicalDriveAddress, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            string targetDevicePath = string.Empty;

            // The drive index becomes a Windows physical-drive path, for example Index 2 gives
            // \\.\PHYSICALDRIVE2; only Index goes into the path, while the SCSI port and target ID
            // are passed to the worker as separate arguments.
            targetDevicePath = string.Format(@"\\.\PHYSICALDRIVE{0}", physicalDriveAddress.Index);

            // Returns the worker's code unchanged: 0 when the identify data was filled in,
            // otherwise a Win32 error code, and the ref argument is overwritten only on success
            // because every failure returns before the assignment.
            return DoIdentifyDeviceNVMe(targetDevicePath, physicalDriveAddress.SCSIAddress.Port, physicalDriveAddress.SCSIAddress.TargetId, ref pCurrentIdentifyController);
        }

        /// <summary>
        /// This command will retrieve the SMART attribute of the target NVMe SSD.
        /// </summary>
        /// <param name="physicalDriveId"> The physical drive index of the target NVME SSD. </param>
        /// <param name="pCurrentSmartAttribute"> The retrieved SMART Information. </param>
        /// <returns> Is the operation successful or not. </returns>
        public static int ReadSmartAttribute(int physicalDriveId, ref STANDARD_SMART pCurrentSmartAttribute)
        {
            string targetDevicePath = string.Empty;

            targetDevicePath = string.Format(@"\\.\PHYSICALDRIVE{0}", physicalDriveId);

            return ReadSmartAttributeNVMe(targetDevicePath, ref pCurrentSmartAttribute);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Requests 4096 bytes of controller identify data in one pass-through round trip; the
        /// unmanaged block and the drive handle are released on both the failure and success paths,
        /// and pCurrentIdentifyController is written only after both are released.
        /// </summary>
        private static int DoIdentifyDeviceNVMe(string physicalDrivePath, uint scsiPort, uint scsiTargetId, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            // Stays as the result only when the path is blank, so callers get
            // ERROR_INVALID_PARAMETER without any device being opened.
            int operationResult = Win32ErrorCode.ERROR_INVALID_PARAMETER;
            IntPtr targetDeviceHandle = IntPtr.Zero;
            Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS scsiPassThroughWithBuffers = default(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS);
            ulong length = 0;
            IntPtr scsiPTWithBuffers = IntPtr.Zero;
            int returned = 0;
            uint identifySize = 4096u;

            #region Checking
            if (string.IsNullOrEmpty(physicalDrivePath) || string.IsNullOrWhiteSpace(physicalDrivePath))
            {
                return operationResult;
            }
            #endregion

            targetDeviceHandle = Win32.USB.USBCommandBasic.CreateHandle(physicalDrivePath);
            // A failed open returns the last Win32 error at once; nothing has been allocated yet,
            // so there is nothing to free.
            if (targetDeviceHandle == (IntPtr)Win32.USB.Constants.INVALID_HANDLE_VALUE)
            {
                operationResult = Marshal.GetLastWin32Error();
                return operationResult;
            }

            // From here on every exit must free this block and close the handle, which both return
            // paths below do.
            scsiPTWithBuffers = Marshal.AllocHGlobal(Marshal.SizeOf(scsiPassThroughWithBuffers));
            scsiPassThroughWithBuffers.Filler = 0;
            // The sense buffer is sized to match SenseInfoLength 32 below, and the 4096-byte data
            // buffer takes the full identifySize transfer.
            scsiPassThroughWithBuffers.SenseBuf = new byte[32];
            scsiPassThroughWithBuffers.DataBuf = new byte[4096];
            //Builds the SCSI PassThrough structure
            scsiPassThroughWithBuffers.Spt.Length = (ushort)Marshal.SizeOf(scsiPassThroughWithBuffers.Spt);
            scsiPassThroughWithBuffers.Spt.PathId = 0;
            scsiPassThroughWithBuffers.Spt.TargetId = 0;
            scsiPassThroughWithBuffers.Spt.Lun = 0;

            scsiPassThroughWithBuffers.Spt.SenseInfoLength = 32;
            scsiPassThroughWithBuffers.Spt.DataTransferLength = identifySize;
            scsiPassThroughWithBuffers.Spt.TimeOutValue = 2;
            // Both offsets are measured from the start of the structure, so the driver finds the
            // data and sense areas inside the same block passed to DeviceIoControl.
            scsiPassThroughWithBuffers.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf");
            scsiPassThroughWithBuffers.Spt.SenseInfoOffset = (uint)Marshal.OffsetOf(typeof(global::Norrano.ComputerSystemHardware.Storage.Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "SenseBuf");
            scsiPassThroughWithBuffers.Spt.CdbLength = 16;
            scsiPassThroughWithBuffers.Spt.Cdb = new byte[16];

            // Identify
            scsiPassThroughWithBuffers.Spt.Cdb[0] = 0xE4;
            // Bytes 1 and 2 carry the transfer size low byte first: 4096 is 0x1000, so byte 1 is
            // 0x00 and byte 2 is 0x10.
            scsiPassThroughWithBuffers.Spt.Cdb[1] = (byte)(identifySize & 0xFF);
            scsiPassThroughWithBuffers.Spt.Cdb[2] = (byte)((identifySize >> 8) & 0xFF);
            scsiPassThroughWithBuffers.Spt.Cdb[3] = 0x06;

            scsiPassThroughWithBuffers.Spt.Cdb[4] = 1;
            // Writes zero to CDB bytes 5 to 15 so only bytes 0 to 4 carry content.
            for (int index = 5; index < scsiPassThroughWithBuffers.Spt.CdbLength; index++)
            {
                scsiPassThroughWithBuffers.Spt.Cdb[index] = 0;
            }

            // DataIn 1 marks a transfer from the device to the host, so the driver fills DataBuf
            // rather than sending it.
            scsiPassThroughWithBuffers.Spt.DataIn = 1;

            // The request length stops at the end of the requested data: the offset of DataBuf
            // plus 4096, so the header, the sense bytes and the whole data area are exchanged.
            length = (ulong)Marshal.OffsetOf(typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + scsiPassThroughWithBuffers.Spt.DataTransferLength;

            // The managed structure, including its arrays, is copied into the unmanaged block,
            // which then serves as both the input and the output buffer.
            Marshal.StructureToPtr(scsiPassThroughWithBuffers, scsiPTWithBuffers, true);

            if (!IOAPISetWrapper.DeviceIoControl(targetDeviceHandle, Win32.USB.USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, scsiPTWithBuffers, (int)length, scsiPTWithBuffers, (int)length, out returned, IntPtr.Zero))
            {
                // The error code is read before freeing memory and closing the handle, so those
                // calls cannot replace it.
                operationResult = Marshal.GetLastWin32Error();

                Marshal.FreeHGlobal(scsiPTWithBuffers);
                Win32.USB.USBCommandBasic.CloseHandle(targetDeviceHandle);
                return operationResult;
            }

            // Copies the block back so the managed DataBuf holds what the device returned.
            scsiPassThroughWithBuffers = (Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS)(Marshal.PtrToStructure(scsiPTWithBuffers, typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS)));

            Marshal.FreeHGlobal(scsiPTWithBuffers);
            Win32.USB.USBCommandBasic.CloseHandle(targetDeviceHandle);


            pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref scsiPassThroughWithBuffers.DataBuf);
            operationResult = 0;
            return operationResult;
        }

        /// <summary>
        /// Follows the same open, build, send, copy-back and release order as the identify worker,
        /// but asks for a 512-byte transfer and writes the result into pCurrentSmartAttribute.
        /// </summary>
        private static int ReadSmartAttributeNVMe(string physicalDrivePath, ref STANDARD_SMART pCurrentSmartAttribute)
        {
            int operationResult = Win32ErrorCode.ERROR_INVALID_PARAMETER;
            IntPtr targetDeviceHandle = IntPtr.Zero;
            Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS scsiPassThroughWithBuffers = default(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS);
            ulong length = 0;
            IntPtr scsiPTWithBuffers = IntPtr.Zero;
            int returned = 0;
            uint logPageSize = 512u;

            #region Checking
            if (string.IsNullOrEmpty(physicalDrivePath) || string.IsNullOrWhiteSpace(physicalDrivePath))
            {
                return operationResult;
            }
            #endregion

            targetDeviceHandle = Win32.USB.USBCommandBasic.CreateHandle(physicalDrivePath);
            if (targetDeviceHandle == (IntPtr)Win32.USB.Constants.INVALID_HANDLE_VALUE)
            {
                operationResult = Marshal.GetLastWin32Error();
                return operationResult;
            }

            scsiPTWithBuffers = Marshal.AllocHGlobal(Marshal.SizeOf(scsiPassThroughWithBuffers));
            scsiPassThroughWithBuffers.Filler = 0;
            scsiPassThroughWithBuffers.SenseBuf = new byte[32];
            // DataBuf keeps its 4096-byte size, but only its first 512 bytes fall inside the
            // request length computed below.
            scsiPassThroughWithBuffers.DataBuf = new byte[4096];
            //Builds the SCSI PassThrough structure
            scsiPassThroughWithBuffers.Spt.Length = (ushort)Marshal.SizeOf(scsiPassThroughWithBuffers.Spt);
            scsiPassThroughWithBuffers.Spt.PathId = 0;
            scsiPassThroughWithBuffers.Spt.TargetId = 0;
            scsiPassThroughWithBuffers.Spt.Lun = 0;
            scsiPassThroughWithBuffers.Spt.CdbLength = 16;
            scsiPassThroughWithBuffers.Spt.SenseInfoLength = 32;
            scsiPassThroughWithBuffers.Spt.DataIn = 1;
            scsiPassThroughWithBuffers.Spt.DataTransferLength = logPageSize;
            scsiPassThroughWithBuffers.Spt.TimeOutValue = 2;
            scsiPassThroughWithBuffers.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf");
            scsiPassThroughWithBuffers.Spt.SenseInfoOffset = (uint)Marshal.OffsetOf(typeof(global::Norrano.ComputerSystemHardware.Storage.Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "SenseBuf");
            scsiPassThroughWithBuffers.Spt.Cdb = new byte[16];

            scsiPassThroughWithBuffers.Spt.Cdb[0] = 0xE4;
            // The 512-byte size is sent low byte first: 512 is 0x0200, so byte 1 is 0x00 and byte
            // 2 is 0x02.
            scsiPassThroughWithBuffers.Spt.Cdb[1] = (byte)(logPageSize & 0xFF);
            scsiPassThroughWithBuffers.Spt.Cdb[2] = (byte)((logPageSize >> 8) & 0xFF);
            // Unlike identify, this request leaves CDB bytes 5 to 15 at zero as allocated, so only
            // bytes 0 to 4 carry content.
            scsiPassThroughWithBuffers.Spt.Cdb[3] = 0x02; //Read Smart Attribute
            scsiPassThroughWithBuffers.Spt.Cdb[4] = 0x02; //SMART / Health Information log page

            // The offset of DataBuf plus 512, so the exchanged region ends 512 bytes into the data
            // area.
            length = (ulong)Marshal.OffsetOf(typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + scsiPassThroughWithBuffers.Spt.DataTransferLength;

            Marshal.StructureToPtr(scsiPassThroughWithBuffers, scsiPTWithBuffers, true);

            if (!IOAPISetWrapper.DeviceIoControl(targetDeviceHandle, Win32.USB.USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, scsiPTWithBuffers, (int)length, scsiPTWithBuffers, (int)length, out returned, IntPtr.Zero))
            {
                // Captured before cleanup, as in the identify path, so FreeHGlobal and CloseHandle
                // cannot overwrite it.
                operationResult = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(scsiPTWithBuffers);
                Win32.USB.USBCommandBasic.CloseHandle(targetDeviceHandle);
                return operationResult;
            }

            scsiPassThroughWithBuffers = (Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS)(Marshal.PtrToStructure(scsiPTWithBuffers, typeof(Win32.USB.SCSI_PASS_THROUGH_WITH_BUFFERS)));

            Marshal.FreeHGlobal(scsiPTWithBuffers);
            Win32.USB.USBCommandBasic.CloseHandle(targetDeviceHandle);

            // Converts the bytes in DataBuf into a STANDARD_SMART value; the ref argument is left
            // untouched on any earlier failure.
            pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref scsiPassThroughWithBuffers.DataBuf);

            operationResult = 0;
            return operationResult;
        }

        #endregion Private Methods
    }
}
