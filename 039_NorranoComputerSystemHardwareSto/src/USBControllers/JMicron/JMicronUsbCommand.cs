/*
 * Reads NVMe identify-controller data or a SMART block from a physical drive by sending two SCSI
 * pass-through requests on one open handle. The first request writes 512 bytes that start with the
 * ASCII bytes N, V, M, E plus request-specific parameter bytes. The second request reads 512 bytes
 * back. The public methods turn a drive index into a \\.\PHYSICALDRIVEn path and pass it to a
 * private worker. Each worker opens the handle, reuses one unmanaged buffer for both requests, and
 * frees the buffer and closes the handle before each return that follows the open. The result is 0
 * on success or a Win32 error code.
 */
using System;
using System.Runtime.InteropServices;
using Norrano.ComputerSystemHardware.Storage.Win32;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;
using Norrano.Win32.MS.IOAPISet;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.JMicron
{
	internal static class JMicronUsbCommand
	{
		/// <summary>
		/// Only Index feeds the device path, so an Index of 1 opens \\.\PHYSICALDRIVE1; the struct
		/// is filled only when the result is 0.
		/// </summary>
		public static int ReadIdentifyDevice(DiskTargetSCSIAddress physicalDriveAddress, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
		{
			int result = Win32ErrorCode.ERROR_INVALID_PARAMETER;
			string physicalDrivePath = string.Format("\\\\.\\PHYSICALDRIVE{0}", physicalDriveAddress.Index);
			uint scsiPort = physicalDriveAddress.SCSIAddress.Port;
			uint targetId = physicalDriveAddress.SCSIAddress.TargetId;

			result = DoIdentifyDeviceNVMe(physicalDrivePath, scsiPort, targetId, ref pCurrentIdentifyController);
			return result;
		}

		public static int ReadSmartAttribute(int physicalDriveId, ref STANDARD_SMART pCurrentSmartAttribute)
		{
			int result = Win32ErrorCode.ERROR_INVALID_PARAMETER;
			string physicalDrivePath = string.Format("\\\\.\\PHYSICALDRIVE{0}", physicalDriveId);

			result = ReadSmartAttributeNVMe(physicalDrivePath, ref pCurrentSmartAttribute);
			return result;
		}

		/// <summary>
		/// Runs the write-then-read sequence and parses the 512 returned bytes into
		/// ADMIN_IDENTIFY_CONTROLLER.
		/// </summary>
		private static int DoIdentifyDeviceNVMe(string physicalDrivePath, uint scsiPort, uint scsiTargetId, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
		{
			int result = Win32ErrorCode.ERROR_INVALID_PARAMETER;

			IntPtr handle = IntPtr.Zero;
			SCSI_PASS_THROUGH_WITH_BUFFERS24 sptwb = default;
			ulong length = 0uL;
			IntPtr buffer = IntPtr.Zero;
			int lpBytesReturned = 0;

			// IsNullOrWhiteSpace also covers null and empty, so any blank path returns
			// ERROR_INVALID_PARAMETER before a handle is opened.
			if (string.IsNullOrEmpty(physicalDrivePath) || string.IsNullOrWhiteSpace(physicalDrivePath))
			{
				return result;
			}

			handle = USBCommandBasic.CreateHandle(physicalDrivePath);
			// Nothing is allocated yet, so the last Win32 error can be returned directly.
			if (handle == (IntPtr)Constants.INVALID_HANDLE_VALUE)
			{
				result = Marshal.GetLastWin32Error();
				return result;
			}

			buffer = Marshal.AllocHGlobal(Marshal.SizeOf(sptwb));

				sptwb.SenseBuf = new byte[24];
				// DataBuf holds 4096 bytes, but DataTransferLength limits each transfer to its
				// first 512.
				sptwb.DataBuf = new byte[4096];

				//Check JMS Handshake
				sptwb.Spt.Length = (ushort)Marshal.SizeOf(sptwb.Spt);
				sptwb.Spt.PathId = 0;
				sptwb.Spt.TargetId = 0;
				sptwb.Spt.Lun = 0;
				sptwb.Spt.SenseInfoLength = 24;
				sptwb.Spt.DataIn = 0;
				// DataIn 0 with 512 bytes makes this first request send DataBuf's first 512 bytes
				// to the device.
				sptwb.Spt.DataTransferLength = 512;
				sptwb.Spt.TimeOutValue = 2;
				// Both offsets are measured from the start of the struct, which is also the start
				// of the unmanaged buffer given to DeviceIoControl.
				sptwb.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf");
				sptwb.Spt.SenseInfoOffset = (uint)(int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "SenseBuf");
				sptwb.Spt.CdbLength = 12;
				// Cdb is allocated only here, and the second request overwrites bytes 0 to 11 of
				// this same array.
				sptwb.Spt.Cdb = new byte[16];
				sptwb.Spt.Cdb[0] = 161;
				sptwb.Spt.Cdb[1] = 4 << 5;
				sptwb.Spt.Cdb[2] = 0;
				sptwb.Spt.Cdb[3] = 0;
				sptwb.Spt.Cdb[4] = 2;
				sptwb.Spt.Cdb[5] = 0;
				sptwb.Spt.Cdb[6] = 0;
				sptwb.Spt.Cdb[7] = 0;
				sptwb.Spt.Cdb[8] = 0;
				sptwb.Spt.Cdb[9] = 0;
				sptwb.Spt.Cdb[10] = 0;
				sptwb.Spt.Cdb[11] = 0;
				sptwb.Spt.DataIn = 0;
				sptwb.DataBuf[0] = Convert.ToByte('N');
				sptwb.DataBuf[1] = Convert.ToByte('V');
				sptwb.DataBuf[2] = Convert.ToByte('M');
				sptwb.DataBuf[3] = Convert.ToByte('E');
				// Byte 8 is 6 here and 2 in the SMART request, which is how the two workers'
				// handshakes differ at that byte.
				sptwb.DataBuf[8] = 6;
				sptwb.DataBuf[48] = 1;
				Marshal.StructureToPtr(sptwb, buffer, fDeleteOld: true);
				// The length covers everything up to DataBuf plus 512 data bytes, so with DataBuf
				// at offset X it is X + 512; the rest of DataBuf is not passed.
				length = (ulong)(long)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf") + sptwb.Spt.DataTransferLength;
				// The same buffer serves as input and output, and on failure it is freed and the
				// handle closed before the error is returned.
				if (!IOAPISetWrapper.DeviceIoControl(handle, USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, buffer, (int)length, buffer, (int)length, out lpBytesReturned, IntPtr.Zero))
				{
					result = Marshal.GetLastWin32Error();
					Marshal.FreeHGlobal(buffer);
					USBCommandBasic.CloseHandle(handle);
					return result;
				}

				//Start Identify
				sptwb.Spt.Length = (ushort)Marshal.SizeOf(sptwb.Spt);
				sptwb.Spt.PathId = 0;
				sptwb.Spt.TargetId = 0;
				sptwb.Spt.Lun = 0;
				sptwb.Spt.SenseInfoLength = 24;
				sptwb.Spt.DataTransferLength = 512;
				sptwb.Spt.TimeOutValue = 2;
				sptwb.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf");
				sptwb.Spt.SenseInfoOffset = (uint)(int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "SenseBuf");
				sptwb.Spt.CdbLength = 12;
				sptwb.Spt.Cdb[0] = 161;
				// 4 << 5 is 128, so this byte becomes 130, while the first request used 128.
				sptwb.Spt.Cdb[1] = 4 << 5 | 2;
				sptwb.Spt.Cdb[2] = 0;
				sptwb.Spt.Cdb[3] = 0;
				sptwb.Spt.Cdb[4] = 2;
				sptwb.Spt.Cdb[5] = 0;
				sptwb.Spt.Cdb[6] = 0;
				sptwb.Spt.Cdb[7] = 0;
				sptwb.Spt.Cdb[8] = 0;
				sptwb.Spt.Cdb[9] = 0;
				sptwb.Spt.Cdb[10] = 0;
				sptwb.Spt.Cdb[11] = 0;
				// Setting DataIn to 1 reverses the direction, so the device's 512 bytes land in
				// DataBuf.
				sptwb.Spt.DataIn = 1;
				length = (ulong)(long)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf") + sptwb.Spt.DataTransferLength;
				Marshal.StructureToPtr(sptwb, buffer, fDeleteOld: true);
				if (!IOAPISetWrapper.DeviceIoControl(handle, USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, buffer, (int)length, buffer, (int)length, out lpBytesReturned, IntPtr.Zero))
				{
					result = Marshal.GetLastWin32Error();
					Marshal.FreeHGlobal(buffer);
					USBCommandBasic.CloseHandle(handle);
					return result;
				}

				// The reply has to be copied out of the unmanaged buffer before FreeHGlobal
				// releases it.
				sptwb = (SCSI_PASS_THROUGH_WITH_BUFFERS24)Marshal.PtrToStructure(buffer, typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24));
				Marshal.FreeHGlobal(buffer);
				USBCommandBasic.CloseHandle(handle);

			// Parsing works on the managed copy, so it is safe after the handle is closed.
			pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref sptwb.DataBuf);
			result = 0;

			return result;
		}

		/// <summary>
		/// Follows the same two-request sequence as DoIdentifyDeviceNVMe, with other parameter
		/// bytes in the first request and a STANDARD_SMART result.
		/// </summary>
		private static int ReadSmartAttributeNVMe(string physicalDrivePath, ref STANDARD_SMART pCurrentSmartAttribute)
		{
			int result = Win32ErrorCode.ERROR_INVALID_PARAMETER;

			IntPtr handle = IntPtr.Zero;
			SCSI_PASS_THROUGH_WITH_BUFFERS24 sptwb = default;
			ulong length = 0uL;
			IntPtr buffer = IntPtr.Zero;
			int lpBytesReturned = 0;

			// A blank or null path returns ERROR_INVALID_PARAMETER without opening anything.
			if (string.IsNullOrEmpty(physicalDrivePath) || string.IsNullOrWhiteSpace(physicalDrivePath))
			{
				return result;
			}

			handle = USBCommandBasic.CreateHandle(physicalDrivePath);
			// No buffer exists yet, so only the error code is returned.
			if (handle == (IntPtr)Constants.INVALID_HANDLE_VALUE)
			{
				result = Marshal.GetLastWin32Error();
				return result;
			}


			buffer = Marshal.AllocHGlobal(Marshal.SizeOf(sptwb));

			sptwb.SenseBuf = new byte[32];
			sptwb.DataBuf = new byte[4096];

			//Check JMS Handshake
			sptwb.Spt.Length = (ushort)Marshal.SizeOf(sptwb.Spt);
			sptwb.Spt.PathId = 0;
			sptwb.Spt.TargetId = 0;
			sptwb.Spt.Lun = 0;
			sptwb.Spt.SenseInfoLength = 24;
			sptwb.Spt.DataIn = 0;
			sptwb.Spt.DataTransferLength = 512;
			sptwb.Spt.TimeOutValue = 2;
			sptwb.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf");
			sptwb.Spt.SenseInfoOffset = (uint)(int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "SenseBuf");
			sptwb.Spt.CdbLength = 12;
			// A new Cdb array is created here and reused by the read request below.
			sptwb.Spt.Cdb = new byte[16];
			sptwb.Spt.Cdb[0] = 161;
			sptwb.Spt.Cdb[1] = 4 << 5;
			sptwb.Spt.Cdb[2] = 0;
			sptwb.Spt.Cdb[3] = 0;
			sptwb.Spt.Cdb[4] = 2;
			sptwb.Spt.Cdb[5] = 0;
			sptwb.Spt.Cdb[6] = 0;
			sptwb.Spt.Cdb[7] = 0;
			sptwb.Spt.Cdb[8] = 0;
			sptwb.Spt.Cdb[9] = 0;
			sptwb.Spt.Cdb[10] = 0;
			sptwb.Spt.Cdb[11] = 0;
			sptwb.DataBuf[0] = Convert.ToByte('N');
			sptwb.DataBuf[1] = Convert.ToByte('V');
			sptwb.DataBuf[2] = Convert.ToByte('M');
			sptwb.DataBuf[3] = Convert.ToByte('E');
			// These parameter bytes replace the identify request's single byte 8 value and byte 48
			// value, and are sent unchanged.
			sptwb.DataBuf[8] = 2;
			sptwb.DataBuf[10] = 86;
			sptwb.DataBuf[12] = 255;
			sptwb.DataBuf[13] = 255;
			sptwb.DataBuf[14] = 255;
			sptwb.DataBuf[15] = 255;
			sptwb.DataBuf[33] = 64;
			sptwb.DataBuf[34] = 122;
			sptwb.DataBuf[48] = 2;
			sptwb.DataBuf[50] = 127;
			Marshal.StructureToPtr(sptwb, buffer, fDeleteOld: true);
			length = (ulong)(long)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + sptwb.Spt.DataTransferLength;
			// On failure the buffer is freed and the handle closed before the Win32 error is
			// returned.
			if (!IOAPISetWrapper.DeviceIoControl(handle, USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, buffer, (int)length, buffer, (int)length, out lpBytesReturned, IntPtr.Zero))
			{
				result = Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(buffer);
				USBCommandBasic.CloseHandle(handle);
				return result;
			}


			sptwb.Spt.Length = (ushort)Marshal.SizeOf(sptwb.Spt);
			sptwb.Spt.PathId = 0;
			sptwb.Spt.TargetId = 0;
			sptwb.Spt.Lun = 0;
			sptwb.Spt.SenseInfoLength = 24;
			// DataIn 1 turns this into the read that brings the SMART data back into DataBuf.
			sptwb.Spt.DataIn = 1;
			sptwb.Spt.DataTransferLength = 512;
			sptwb.Spt.TimeOutValue = 2;
			sptwb.Spt.DataBufferOffset = Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf");
			sptwb.Spt.SenseInfoOffset = (uint)(int)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "SenseBuf");
			sptwb.Spt.CdbLength = 12;
			sptwb.Spt.Cdb[0] = 161;
			// 4 << 5 | 2 gives 130, the same read byte that the identify worker uses.
			sptwb.Spt.Cdb[1] = 4 << 5 | 2;
			sptwb.Spt.Cdb[2] = 0;
			sptwb.Spt.Cdb[3] = 0;
			sptwb.Spt.Cdb[4] = 2;
			sptwb.Spt.Cdb[5] = 0;
			sptwb.Spt.Cdb[6] = 0;
			sptwb.Spt.Cdb[7] = 0;
			sptwb.Spt.Cdb[8] = 0;
			sptwb.Spt.Cdb[9] = 0;
			sptwb.Spt.Cdb[10] = 0;
			sptwb.Spt.Cdb[11] = 0;
			length = (ulong)(long)Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24), "DataBuf") + sptwb.Spt.DataTransferLength;
			Marshal.StructureToPtr(sptwb, buffer, fDeleteOld: true);
			if (!IOAPISetWrapper.DeviceIoControl(handle, USBCommandBasic.IOCTL_SCSI_PASS_THROUGH, buffer, (int)length, buffer, (int)length, out lpBytesReturned, IntPtr.Zero))
			{
				result = Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(buffer);
				USBCommandBasic.CloseHandle(handle);
				return result;
			}

			// The marshalled reply is copied back into sptwb before the buffer is released.
			sptwb = (SCSI_PASS_THROUGH_WITH_BUFFERS24)Marshal.PtrToStructure(buffer, typeof(SCSI_PASS_THROUGH_WITH_BUFFERS24));
			Marshal.FreeHGlobal(buffer);
			USBCommandBasic.CloseHandle(handle);

			// Only the first 512 bytes came from the device, and the struct is parsed from the
			// start of DataBuf.
			pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref sptwb.DataBuf);

			result = 0;
			return result;
		}
	}
}
