using System;
using System.Runtime.InteropServices;
using System.Text;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;
using Norrano.Win32.MS.IOAPISet;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.AsMedia
{
    /// <summary>
    /// Commands to an NVMe drive behind an ASMedia USB bridge, through IOCTL_SCSI_PASS_THROUGH on
    /// \\.\PHYSICALDRIVEn, as JMicronUsbCommand and RealTekUsbCommand do for theirs: NVMe admin
    /// commands through the bridge's vendor pass-through CDB (E6h: byte 1 the NVMe opcode, byte 3
    /// the low byte of CDW10, byte 7 the number of dwords of a log page minus one), the ASIC from
    /// the standard INQUIRY data (STANDARD_INQUIRY_ASIC) and the bridge information page
    /// (USB_NVME_BRIDGE_INFORMATION). The code names no opcode for the bridge information and
    /// reset requests, so the bridge's vendor read (E0h) and reset (E8h) are used.
    /// </summary>
    internal static class AsMediaUsbCommand
    {
        private const byte VAL_CDB_NVME_PASS_THROUGH = 0xE6;
        private const byte VAL_CDB_READ_BRIDGE_INFORMATION = 0xE0;
        private const byte VAL_CDB_BRIDGE_RESET = 0xE8;
        private const byte VAL_CDB_INQUIRY = 0x12;

        private const byte VAL_NVME_ADMIN_GET_LOG_PAGE = 0x02;
        private const byte VAL_NVME_ADMIN_IDENTIFY = 0x06;
        private const byte VAL_NVME_CNS_CONTROLLER = 0x01;
        private const byte VAL_NVME_LOG_SMART = 0x02;

        private const int VAL_IDENTIFY_SIZE = 4096;
        private const int VAL_SMART_LOG_SIZE = 512;

        /// <summary>
        /// OACS bit 1: the controller supports Format NVM (the secure erase of an NVMe drive).
        /// </summary>
        private const ushort VAL_OACS_FORMAT_NVM = 0x0002;

        public static int ReadIdentifyDevice(DiskTargetSCSIAddress physicalDriveAddress, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            byte[] data = null;
            byte[] cdb = new byte[16];
            cdb[0] = VAL_CDB_NVME_PASS_THROUGH;
            cdb[1] = VAL_NVME_ADMIN_IDENTIFY;
            cdb[3] = VAL_NVME_CNS_CONTROLLER;

            int result = SendCommand(physicalDriveAddress.Index, cdb, 16, SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN, VAL_IDENTIFY_SIZE, out data);
            if (result != 0)
            {
                return result;
            }

            pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref data);
            return 0;
        }

        public static int ReadSmartAttribute(int physicalDriveId, ref STANDARD_SMART pCurrentSmartAttribute)
        {
            byte[] data = null;
            byte[] cdb = new byte[16];
            cdb[0] = VAL_CDB_NVME_PASS_THROUGH;
            cdb[1] = VAL_NVME_ADMIN_GET_LOG_PAGE;
            cdb[3] = VAL_NVME_LOG_SMART;
            cdb[7] = (VAL_SMART_LOG_SIZE / 4) - 1;

            int result = SendCommand(physicalDriveId, cdb, 16, SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN, VAL_SMART_LOG_SIZE, out data);
            if (result != 0)
            {
                return result;
            }

            pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref data);
            return 0;
        }

        /// <summary>
        /// True when the drive behind the bridge answers Identify Controller and supports Format
        /// NVM.
        /// </summary>
        public static bool IsSecureEraseSupported(int physicalDriveId)
        {
            ADMIN_IDENTIFY_CONTROLLER identifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            DiskTargetSCSIAddress address = new DiskTargetSCSIAddress() { Index = physicalDriveId };

            if (ReadIdentifyDevice(address, ref identifyController) != 0)
            {
                return false;
            }

            return (identifyController.OACS & VAL_OACS_FORMAT_NVM) != 0;
        }

        /// <summary>
        /// The bridge's ASIC number (AsMediaUsbControllerChipModels) from its INQUIRY data.
        /// </summary>
        public static int ReadASIC(int physicalDriveId, out uint pAsic)
        {
            byte[] data = null;
            int size = Marshal.SizeOf(typeof(STANDARD_INQUIRY_ASIC));
            byte[] cdb = new byte[16];
            cdb[0] = VAL_CDB_INQUIRY;
            cdb[4] = (byte)size;

            pAsic = 0;
            int result = SendCommand(physicalDriveId, cdb, 6, SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN, size, out data);
            if (result != 0)
            {
                return result;
            }

            STANDARD_INQUIRY_ASIC inquiry = CommonStructConverter.Byte_To_Struct<STANDARD_INQUIRY_ASIC>(ref data);
            pAsic = inquiry.ASIC;
            return 0;
        }

        /// <summary>
        /// The bridge's USB identity and the state of the PCIe link to the drive.
        /// </summary>
        public static int USBBridgeReadInfo(int physicalDriveId, out USBNVMeBridgeInfo pUsbBridgeInfo)
        {
            byte[] data = null;
            int size = Marshal.SizeOf(typeof(USB_NVME_BRIDGE_INFORMATION));
            byte[] cdb = new byte[16];
            cdb[0] = VAL_CDB_READ_BRIDGE_INFORMATION;
            cdb[1] = (byte)(size & 0xFF);
            cdb[2] = (byte)((size >> 8) & 0xFF);

            pUsbBridgeInfo = null;
            int result = SendCommand(physicalDriveId, cdb, 16, SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN, size, out data);
            if (result != 0)
            {
                return result;
            }

            USB_NVME_BRIDGE_INFORMATION information = CommonStructConverter.Byte_To_Struct<USB_NVME_BRIDGE_INFORMATION>(ref data);
            pUsbBridgeInfo = new USBNVMeBridgeInfo()
            {
                VID = BitConverter.ToUInt16(information.USBVID, 0),
                PID = BitConverter.ToUInt16(information.USBPID, 0),
                SerialNumber = Encoding.ASCII.GetString(information.USBSerialNumber).Trim('\0', ' '),
                PCIeDeviceDetectedByDetectingCircuit = information.PCIeDeviceDetectedByDetectingCircuit != 0,
                PCIeSpeed = information.PCIeSpeed,
                PCIeLaneWidth = information.PCIeLaneWidth,
                PCIePowerControl = information.PCIePowerControl != 0
            };
            return 0;
        }

        /// <summary>
        /// Resets the bridge (no data phase).
        /// </summary>
        public static int USBBridgeReset(int physicalDriveId)
        {
            byte[] data = null;
            byte[] cdb = new byte[16];
            cdb[0] = VAL_CDB_BRIDGE_RESET;

            return SendCommand(physicalDriveId, cdb, 16, SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_UNSPECIFIED, 0, out data);
        }

        /// <summary>
        /// Sends one CDB to \\.\PHYSICALDRIVEn; 0 and the data read, or the Win32 error.
        /// </summary>
        private static int SendCommand(int physicalDriveId, byte[] cdb, byte cdbLength, SCSI_IOCTL_DATA_DIRECTION direction, int dataLength, out byte[] data)
        {
            SCSI_PASS_THROUGH_WITH_BUFFERS sptwb = default(SCSI_PASS_THROUGH_WITH_BUFFERS);
            IntPtr handle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            int returned = 0;

            data = new byte[dataLength];

            handle = USBCommandBasic.CreateHandle(string.Format(@"\\.\PHYSICALDRIVE{0}", physicalDriveId));
            if (handle == (IntPtr)Constants.INVALID_HANDLE_VALUE)
            {
                return Marshal.GetLastWin32Error();
            }

            try
            {
                sptwb.SenseBuf = new byte[32];
                sptwb.DataBuf = new byte[4096];
                sptwb.Spt.Length = (ushort)Marshal.SizeOf(typeof(SCSI_PASS_THROUGH));
                sptwb.Spt.SenseInfoLength = 32;
                sptwb.Spt.DataIn = (byte)direction;
                sptwb.Spt.DataTransferLength = (uint)dataLength;
                sptwb.Spt.TimeOutValue = 2;
                sptwb.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf");
                sptwb.Spt.SenseInfoOffset = (uint)(int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "SenseBuf");
                sptwb.Spt.CdbLength = cdbLength;
                sptwb.Spt.Cdb = cdb;

                int length = (int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + dataLength;
                buffer = Marshal.AllocHGlobal(Marshal.SizeOf(sptwb));
                Marshal.StructureToPtr(sptwb, buffer, false);

                if (!IOAPISetWrapper.DeviceIoControl(handle, USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, buffer, length, buffer, length, out returned, IntPtr.Zero))
                {
                    return Marshal.GetLastWin32Error();
                }

                sptwb = (SCSI_PASS_THROUGH_WITH_BUFFERS)Marshal.PtrToStructure(buffer, typeof(SCSI_PASS_THROUGH_WITH_BUFFERS));
                Array.Copy(sptwb.DataBuf, data, dataLength);
                return 0;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }

                USBCommandBasic.CloseHandle(handle);
            }
        }
    }
}
