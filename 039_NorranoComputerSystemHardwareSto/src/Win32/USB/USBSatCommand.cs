/*
 * Reads a drive's identify data or its SMART attribute table by sending a SCSI pass-through
 * request to a physical drive. The command block is shaped for the bridge style named by
 * CommandTypes. The two public readers build a \\.\PHYSICALDRIVEn path and hand it, with the
 * device type byte, to a private runner. Each runner opens a handle, fills a
 * SCSI_PASS_THROUGH_WITH_BUFFERS header, gets command bytes from its CDB generator, sends the
 * structure through DeviceIoControl and reads it back. A reply that is not all zero fills the
 * caller's ref value, and the result is a Win32 error code.
 */
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using System;

namespace Norrano.ComputerSystemHardware.Storage.Win32.USB
{
    internal static class USBSatCommand
    {
        #region Static Methods

        /// <summary>
        /// 讀取 Identify Device
        /// </summary>
        /// <param name="physicalDriveAddress"></param>
        /// <param name="commandType"></param>
        /// <param name="pCurrentIdentifyController"></param>
        /// <returns></returns>
        public static Int32 ReadIdentifyDevice(DiskTargetSatAddress physicalDriveAddress, CommandTypes commandType, ref AtaIdentify pCurrentIdentifyController)
        {
            String physicalDrivePath = string.Empty;
            // Index 2 gives the path \\.\PHYSICALDRIVE2; the doubled backslashes in the literal
            // are C# escapes.
            physicalDrivePath = String.Format("\\\\.\\PHYSICALDRIVE{0}", physicalDriveAddress.Index);

            // Only Index and DeviceType are taken from the address. The runner's Win32 code is
            // returned unchanged, and pCurrentIdentifyController is written only when that code is
            // ERROR_SUCCESS.
            return USBSatCommand.DoIdentifyDevice(physicalDrivePath, physicalDriveAddress.DeviceType, commandType, ref pCurrentIdentifyController);
        }

        /// <summary>
        /// 讀取 SMART Attribute
        /// </summary>
        /// <param name="physicalDriveAddress"></param>
        /// <param name="commandType"></param>
        /// <param name="pCurrentSmartAttribute"></param>
        /// <returns></returns>
        public static Int32 ReadSmartAttribute(DiskTargetSatAddress physicalDriveAddress, CommandTypes commandType, ref System.Collections.Generic.List<DriveAttributeValue> pCurrentSmartAttribute)
        {
            String physicalDrivePath = string.Empty;
            physicalDrivePath = String.Format("\\\\.\\PHYSICALDRIVE{0}", physicalDriveAddress.Index);

            // Builds the path the same way as ReadIdentifyDevice. The list passed by ref is
            // cleared and refilled only when the read succeeds, and is left as it was on any
            // failure code.
            return USBSatCommand.GetSmartAttribute(physicalDrivePath, physicalDriveAddress.DeviceType, commandType, ref pCurrentSmartAttribute);
        }

        /// <summary>
        /// Returns true for a zero-length array or one whose bytes sum to zero, which means every
        /// byte is zero. The UInt64 sum cannot overflow here: 4096 bytes of 255 add up to 1044480.
        /// </summary>
        private static Boolean CheckEmpty(Byte[] targetBuffer)
        {
            Boolean isEmpty = true;
            UInt64 summary = 0;

            if (targetBuffer.Length == 0)
            {
                return isEmpty;
            }

            for (int index = 0; index < targetBuffer.Length; index++)
            {
                summary = summary + targetBuffer[index];
            }

            isEmpty = (summary == 0);

            return isEmpty;
        }

        /// <summary>
        /// Runs one pass-through read with the CDB from GenerateCDB4DoIdentifyDevice. The order
        /// matters: the header and CDB are filled, the CDB length is checked, and the whole
        /// structure is copied to ptr. The same block then serves as input and output of
        /// DeviceIoControl, and only after that is it copied back and tested.
        /// </summary>
        private static Int32 DoIdentifyDevice(String physicalDrivePath, UInt32 deviceType, CommandTypes commandType, ref AtaIdentify pCurrentIdentifyController)
        {
            // rst starts as ERROR_INVALID_PARAMETER, which is what a blank path returns.
            Int32 rst = Win32ErrorCode.ERROR_INVALID_PARAMETER;
            String _physicalDrivePath = String.Empty;
            IntPtr _handle = new IntPtr();

            SCSI_PASS_THROUGH_WITH_BUFFERS sptwb = new SCSI_PASS_THROUGH_WITH_BUFFERS();
            UInt64 length = 0;
            IntPtr ptr = new IntPtr();

            Int32 receivedBytes = 0;

            // The transfer length must not exceed the 4096-byte DataBuf allocated below, since it
            // tells the driver how many bytes it may write there.
            UInt32 dataBufferLength = 4096;
            Byte commandDescriptorBlockLength = 0;

            // IsNullOrWhiteSpace alone would also catch null and empty strings. Either way, no
            // handle is opened for a blank path.
            if (String.IsNullOrEmpty(physicalDrivePath) || String.IsNullOrWhiteSpace(physicalDrivePath))
            {
                return rst;
            }

            _physicalDrivePath = physicalDrivePath;

            try
            {
                _handle = USBCommandBasic.CreateHandle(_physicalDrivePath);
                // On an invalid handle the last Win32 error becomes the result. The finally block
                // still runs, but ptr is still zero and the handle equals INVALID_HANDLE_VALUE, so
                // nothing is freed or closed.
                if (_handle == (IntPtr)Constants.INVALID_HANDLE_VALUE)
                {
                    rst = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                    return rst;
                }

                // The unmanaged block is sized for the whole structure, header plus sense and data
                // buffers. It is freed in the finally block on every exit after this point.
                ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(sptwb));

                sptwb.Filler = 0;
                sptwb.SenseBuf = new Byte[32];
                sptwb.DataBuf = new Byte[4096];

                //**
                sptwb.Spt.Length = (UInt16)System.Runtime.InteropServices.Marshal.SizeOf(sptwb.Spt);
                sptwb.Spt.PathId = 0;
                sptwb.Spt.TargetId = 0;
                sptwb.Spt.Lun = 0;
                // 24 sense bytes are requested into the 32-byte SenseBuf.
                sptwb.Spt.SenseInfoLength = 24;
                sptwb.Spt.DataTransferLength = dataBufferLength;
                // SCSI pass-through timeouts are given in seconds, so the device has two seconds
                // to answer.
                sptwb.Spt.TimeOutValue = 2;
                // Both offsets come from the managed layout through OffsetOf. The driver uses them
                // to find DataBuf and SenseBuf relative to the start of the block at ptr.
                sptwb.Spt.DataBufferOffset = System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf");
                sptwb.Spt.SenseInfoOffset = (UInt32)(Int32)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "SenseBuf");

                commandDescriptorBlockLength = 0;
                // A fresh 16-byte array is all zero, so bytes past the length the generator
                // reports stay zero.
                sptwb.Spt.Cdb = new Byte[16];
                GenerateCDB4DoIdentifyDevice(commandType, (Byte)deviceType, ref sptwb.Spt.Cdb, out commandDescriptorBlockLength);

                //**
                if (commandDescriptorBlockLength == 0)
                {
                    // A length of 0 means the generator had no case for commandType, so no request
                    // is sent and 13 is returned.
                    rst = 13; // ERROR_INVALID_DATA
                    return rst;
                }

                sptwb.Spt.CdbLength = commandDescriptorBlockLength;

                // Data moves from the device to the host, into DataBuf.
                sptwb.Spt.DataIn = (Byte)SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN;

                // length is the offset of DataBuf plus its 4096 bytes, so it covers the header,
                // the sense buffer and the data buffer. The same length and pointer are passed as
                // both the input and the output buffer.
                length = (UInt64)(Int64)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + sptwb.Spt.DataTransferLength;

                // Copies the header and both arrays into the block so the driver sees one
                // contiguous request.
                System.Runtime.InteropServices.Marshal.StructureToPtr(sptwb, ptr, true);

                // IOCTL_SCSI_PASS_THROUGH
                if (!Norrano.Win32.MS.IOAPISet.IOAPISetWrapper.DeviceIoControl(_handle, 0x0004D004, ptr, (Int32)length, ptr, (Int32)length, out receivedBytes, IntPtr.Zero))
                {
                    // A failed DeviceIoControl returns the last Win32 error, and the block and
                    // handle are still released in finally.
                    rst = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                    return rst;
                }

                //**
                sptwb = (SCSI_PASS_THROUGH_WITH_BUFFERS)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(SCSI_PASS_THROUGH_WITH_BUFFERS));
                // The block is read back into sptwb first, because the driver wrote its reply into
                // unmanaged memory and not into the managed arrays. A reply of all zero bytes
                // counts as no data and gives code 1.
                if (!CheckEmpty(sptwb.DataBuf))
                {
                    // CommonStructConverter maps the DataBuf bytes onto AtaIdentify; the caller's
                    // value is replaced only here.
                    pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<AtaIdentify>(ref sptwb.DataBuf);
                    rst = Win32ErrorCode.ERROR_SUCCESS;
                }
                else
                {
                    rst = 1; // ERROR_INVALID_FUNCTION
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // finally also runs after the early returns inside try, so the block and the
                // handle are released on those paths too.
                if (ptr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }

                if (_handle != (IntPtr)Constants.INVALID_HANDLE_VALUE)
                {
                    USBCommandBasic.CloseHandle(_handle);
                }
            }

            return rst;
        }

        // 產生 ATA Command Set
        // CDB reference from
        // ASMedia_Technology_ASM1352R_Datasheet_v1.08.pdf
        // Sunplus_Datasheet_SPIF2135_v1.22.pdf
        // IO-DATA Device_Datasheet_SCSI-ATA Command Set_前月号(R5月).pdf(English translation version)
        // Logitec_Datasheet_SCSI-ATA Command Set_Kodawari-guide.pdf(English translation version)
        // Prolific_Datasheet_PL2762_Programming_Guide_v1.3_20200914_Win_Sample_Code.doc
        // ChipSbrg_May_21_2018_155120_SatSmartAttr.pdf
        // Cypress Simple Pass-Through.pdf
        private static void GenerateCDB4DoIdentifyDevice(CommandTypes sourceCommandType, Byte sourceDeviceType, ref Byte[] destinationBuffer, out Byte destinationBufferLength)
        {
            // The output length starts at 0 and stays 0 for any type without a case, which the
            // caller treats as unsupported. The caller's buffer must hold 16 bytes, since PROLIFIC
            // and CYPRESS write up to index 15.
            destinationBufferLength = 0;

            switch (sourceCommandType)
            {
                // SAT and SAT_ASM1352R write the same layout except byte 1, with the device type
                // in byte 8 and VAL_ID_CMD in byte 9. Bytes 10 and 11 of their 12-byte length are
                // left from the caller's zeroed array.
                case CommandTypes.SAT:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xA1;
                    destinationBuffer[1] = 0x08;
                    destinationBuffer[2] = 0x0E;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = sourceDeviceType;
                    destinationBuffer[9] = VAL_ID_CMD;
                    break;

                case CommandTypes.SAT_ASM1352R:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xA1;
                    destinationBuffer[1] = 0x1C;
                    destinationBuffer[2] = 0x0E;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = sourceDeviceType;
                    destinationBuffer[9] = VAL_ID_CMD;
                    break;

                // The vendor cases below write every byte as a literal and put sourceDeviceType at
                // a position of their own. It goes in byte 10 for SUNPLUS, 7 for IO_DATA and
                // LOGITEC, 14 for PROLIFIC, 10 for JMICRON and 11 for CYPRESS.
                case CommandTypes.SUNPLUS:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xF8;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0x22;
                    destinationBuffer[3] = 0x10;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0x01;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x00;
                    destinationBuffer[9] = 0x00;
                    destinationBuffer[10] = sourceDeviceType;
                    destinationBuffer[11] = 0xEC;
                    break;

                case CommandTypes.IO_DATA:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xE3;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0x01;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = sourceDeviceType;
                    destinationBuffer[8] = 0xEC;
                    destinationBuffer[9] = 0x00;
                    destinationBuffer[10] = 0x00;
                    destinationBuffer[11] = 0x00;
                    break;

                case CommandTypes.LOGITEC:
                    // LOGITEC uses a 10-byte CDB, so indexes 10 to 15 are not written.
                    destinationBufferLength = 10;

                    destinationBuffer[0] = 0xE0;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x00;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = sourceDeviceType;
                    destinationBuffer[8] = 0xEC;
                    destinationBuffer[9] = 0x4C;
                    break;

                case CommandTypes.PROLIFIC:
                    destinationBufferLength = 16;

                    destinationBuffer[0] = 0xD8;
                    destinationBuffer[1] = 0x15;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x06;
                    destinationBuffer[5] = 0x7B;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x02;
                    destinationBuffer[9] = 0x00;
                    destinationBuffer[10] = 0x01;
                    destinationBuffer[11] = 0x00;
                    destinationBuffer[12] = 0x00;
                    destinationBuffer[13] = 0x00;
                    destinationBuffer[14] = sourceDeviceType;
                    destinationBuffer[15] = 0xEC;
                    break;

                case CommandTypes.JMICRON:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xDF;
                    destinationBuffer[1] = 0x10;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0x02;
                    destinationBuffer[4] = 0x00;
                    destinationBuffer[5] = 0xD0;
                    destinationBuffer[6] = 0x01;
                    destinationBuffer[7] = 0x01;
                    destinationBuffer[8] = 0x4F;
                    destinationBuffer[9] = 0xC2;
                    destinationBuffer[10] = sourceDeviceType;
                    destinationBuffer[11] = 0xB0;
                    break;

                case CommandTypes.CYPRESS:
                    destinationBufferLength = 16;

                    destinationBuffer[0] = 0x24;
                    destinationBuffer[1] = 0x24;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0xBE;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0xD0;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x00;
                    destinationBuffer[9] = 0x4F;
                    destinationBuffer[10] = 0xC2;
                    destinationBuffer[11] = sourceDeviceType;
                    destinationBuffer[12] = 0xB0;
                    destinationBuffer[13] = 0x00;
                    destinationBuffer[14] = 0x00;
                    destinationBuffer[15] = 0x00;
                    break;

                // Unknown types leave the buffer untouched and the length at 0.
                default:
                    break;
            }
        }

        /// <summary>
        /// Follows the same steps, sizes and return codes as DoIdentifyDevice. Only the CDB
        /// generator and the conversion of DataBuf differ.
        /// </summary>
        private static Int32 GetSmartAttribute(String physicalDrivePath, UInt32 deviceType, CommandTypes commandType, ref System.Collections.Generic.List<DriveAttributeValue> pCurrentSmartAttribute)
        {
            Int32 rst = Win32ErrorCode.ERROR_INVALID_PARAMETER;
            String _physicalDrivePath = String.Empty;
            IntPtr _handle = new IntPtr();

            SCSI_PASS_THROUGH_WITH_BUFFERS sptwb = new SCSI_PASS_THROUGH_WITH_BUFFERS();
            UInt64 length = 0;
            IntPtr ptr = new IntPtr();

            Int32 receivedBytes = 0;

            UInt32 dataBufferLength = 4096;
            Byte commandDescriptorBlockLength = 0;

            if (String.IsNullOrEmpty(physicalDrivePath) || String.IsNullOrWhiteSpace(physicalDrivePath))
            {
                return rst;
            }

            _physicalDrivePath = physicalDrivePath;

            try
            {
                _handle = USBCommandBasic.CreateHandle(_physicalDrivePath);
                if (_handle == (IntPtr)Constants.INVALID_HANDLE_VALUE)
                {
                    rst = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                    return rst;
                }

                ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(sptwb));

                sptwb.Filler = 0;
                sptwb.SenseBuf = new Byte[32];
                sptwb.DataBuf = new Byte[4096];

                //**
                sptwb.Spt.Length = (UInt16)System.Runtime.InteropServices.Marshal.SizeOf(sptwb.Spt);
                sptwb.Spt.PathId = 0;
                sptwb.Spt.TargetId = 0;
                sptwb.Spt.Lun = 0;
                sptwb.Spt.SenseInfoLength = 24;
                sptwb.Spt.DataTransferLength = dataBufferLength;
                sptwb.Spt.TimeOutValue = 2;
                sptwb.Spt.DataBufferOffset = System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf");
                sptwb.Spt.SenseInfoOffset = (UInt32)(Int32)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "SenseBuf");

                commandDescriptorBlockLength = 0;
                sptwb.Spt.Cdb = new Byte[16];
                GenerateCDB4GetSmartAttribute(commandType, (Byte)deviceType, ref sptwb.Spt.Cdb, out commandDescriptorBlockLength);

                //**
                if (commandDescriptorBlockLength == 0)
                {
                    rst = 13; // ERROR_INVALID_DATA
                    return rst;
                }

                sptwb.Spt.CdbLength = commandDescriptorBlockLength;

                sptwb.Spt.DataIn = (Byte)SCSI_IOCTL_DATA_DIRECTION.SCSI_IOCTL_DATA_IN;

                length = (UInt64)(Int64)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(SCSI_PASS_THROUGH_WITH_BUFFERS), "DataBuf") + sptwb.Spt.DataTransferLength;

                System.Runtime.InteropServices.Marshal.StructureToPtr(sptwb, ptr, true);

                // IOCTL_SCSI_PASS_THROUGH
                if (!Norrano.Win32.MS.IOAPISet.IOAPISetWrapper.DeviceIoControl(_handle, 0x0004D004, ptr, (Int32)length, ptr, (Int32)length, out receivedBytes, IntPtr.Zero))
                {
                    rst = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                    return rst;
                }

                //**
                sptwb = (SCSI_PASS_THROUGH_WITH_BUFFERS)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(SCSI_PASS_THROUGH_WITH_BUFFERS));
                // A nonzero reply is split into attribute records in pCurrentSmartAttribute. An
                // all-zero reply returns 1 and leaves the list as passed.
                if (!CheckEmpty(sptwb.DataBuf))
                {
                    ToDriveAttributeValue(sptwb.DataBuf, ref pCurrentSmartAttribute);
                    rst = Win32ErrorCode.ERROR_SUCCESS;
                }
                else
                {
                    rst = 1; // ERROR_INVALID_FUNCTION
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }

                if (_handle != (IntPtr)Constants.INVALID_HANDLE_VALUE)
                {
                    USBCommandBasic.CloseHandle(_handle);
                }
            }

            return rst;
        }

        /// <summary>
        /// Splits the reply into 12-byte records starting at offset 2. It clears the caller's list
        /// and then appends one DriveAttributeValue per record.
        /// </summary>
        private static void ToDriveAttributeValue(byte[] sourceBuffer, ref System.Collections.Generic.List<DriveAttributeValue> destinationValues)
        {
            Byte[] buffer = null;

            int SIZE_DA_VALUE = 12;
            int capacity = 0;
            int indexChunk = 0;

            int mapIndex = 0;

            // A null list ends the method with nothing done; the list reference itself is never
            // replaced.
            if (destinationValues == null)
            {
                return;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            // 510 / 12 = 42 records at most, because integer division drops the remainder 6. The
            // last possible record starts at 2 + 41 * 12 = 494 and ends at byte 505, inside the
            // 4096-byte DataBuf.
            capacity = 510 / SIZE_DA_VALUE;
            // One 12-byte scratch array is reused, and every pass overwrites all 12 bytes before
            // conversion.
            buffer = new byte[12];

            for (int index = 0; index < capacity; index++)
            {
                // Offsets run 2, 14, 26 and so on. The index > 0 test gives the same value the
                // formula would give for index 0.
                indexChunk = 2;
                if (index > 0)
                {
                    indexChunk = 2 + index * 12;
                }

                // A record whose first byte is 0 ends the scan, so later records are not read even
                // if they hold data.
                if (sourceBuffer[indexChunk] == 0)
                {
                    break;
                }

                mapIndex = 0;

                for (int indexAtom = 0; indexAtom < SIZE_DA_VALUE; indexAtom++)
                {
                    mapIndex = indexChunk + indexAtom;
                    buffer[indexAtom] = sourceBuffer[mapIndex];
                }

                // Each record is converted and appended in reply order.
                DriveAttributeValue asContainer = CommonStructConverter.Byte_To_Struct<DriveAttributeValue>(ref buffer);
                destinationValues.Add(asContainer);
            }
        }

        // CDB reference from
        // ASMedia_Technology_ASM1352R_Datasheet_v1.08.pdf
        // Sunplus_Datasheet_SPIF2135_v1.22.pdf
        // IO-DATA Device_Datasheet_SCSI-ATA Command Set_前月号(R5月).pdf(English translation version)
        // Logitec_Datasheet_SCSI-ATA Command Set_Kodawari-guide.pdf(English translation version)
        // Prolific_Datasheet_PL2762_Programming_Guide_v1.3_20200914_Win_Sample_Code.doc
        // ChipSbrg_May_21_2018_155120_SatSmartAttr.pdf
        // Cypress Simple Pass-Through.pdf
        private static void GenerateCDB4GetSmartAttribute(CommandTypes sourceCommandType, Byte sourceDeviceType, ref Byte[] destinationBuffer, out Byte destinationBufferLength)
        {
            // Same contract as GenerateCDB4DoIdentifyDevice: length 0 for unknown types, at most
            // 16 bytes written, and the device type at the same position for each type as there.
            destinationBufferLength = 0;

            switch (sourceCommandType)
            {
                case CommandTypes.SAT:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xA1;
                    destinationBuffer[1] = 0x08;
                    destinationBuffer[2] = 0x0E;
                    // Only the two SAT cases read the static fields. The vendor cases below write
                    // the equal values 0xD0, 0x4F, 0xC2 and 0xB0 as literals, so changing a field
                    // alters only SAT and SAT_ASM1352R.
                    destinationBuffer[3] = VAL_READ_ATTRIBUTES;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x01;
                    destinationBuffer[6] = VAL_SMART_CYL_LOW;
                    destinationBuffer[7] = VAL_SMART_CYL_HI;
                    destinationBuffer[8] = sourceDeviceType;
                    destinationBuffer[9] = VAL_SMART_CMD;
                    break;

                case CommandTypes.SAT_ASM1352R:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xA1;
                    destinationBuffer[1] = 0x1C;
                    destinationBuffer[2] = 0x0E;
                    destinationBuffer[3] = VAL_READ_ATTRIBUTES;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x01;
                    destinationBuffer[6] = VAL_SMART_CYL_LOW;
                    destinationBuffer[7] = VAL_SMART_CYL_HI;
                    destinationBuffer[8] = sourceDeviceType;
                    destinationBuffer[9] = VAL_SMART_CMD;
                    break;

                case CommandTypes.SUNPLUS:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xF8;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0x22;
                    destinationBuffer[3] = 0x10;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0xD0;
                    destinationBuffer[6] = 0x01;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x4F;
                    destinationBuffer[9] = 0xC2;
                    destinationBuffer[10] = sourceDeviceType;
                    destinationBuffer[11] = 0xB0;
                    break;

                case CommandTypes.IO_DATA:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xE3;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0xD0;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x00;
                    destinationBuffer[5] = 0x4F;
                    destinationBuffer[6] = 0xC2;
                    destinationBuffer[7] = sourceDeviceType;
                    destinationBuffer[8] = 0xB0;
                    destinationBuffer[9] = 0x00;
                    destinationBuffer[10] = 0x00;
                    destinationBuffer[11] = 0x00;
                    break;

                case CommandTypes.LOGITEC:
                    // A 10-byte CDB, as in the identify LOGITEC case, so bytes 10 to 15 stay zero.
                    destinationBufferLength = 10;

                    destinationBuffer[0] = 0xE0;
                    destinationBuffer[1] = 0x00;
                    destinationBuffer[2] = 0xD0;
                    destinationBuffer[3] = 0x00;
                    destinationBuffer[4] = 0x00;
                    destinationBuffer[5] = 0x4F;
                    destinationBuffer[6] = 0xC2;
                    destinationBuffer[7] = sourceDeviceType;
                    destinationBuffer[8] = 0xB0;
                    destinationBuffer[9] = 0x4C;
                    break;

                case CommandTypes.PROLIFIC:
                    destinationBufferLength = 16;

                    destinationBuffer[0] = 0xD8;
                    destinationBuffer[1] = 0x15;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0xD0;
                    destinationBuffer[4] = 0x06;
                    destinationBuffer[5] = 0x7B;
                    destinationBuffer[6] = 0x00;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x02;
                    destinationBuffer[9] = 0x00;
                    destinationBuffer[10] = 0x01;
                    destinationBuffer[11] = 0x00;
                    destinationBuffer[12] = 0x4F;
                    destinationBuffer[13] = 0xC2;
                    destinationBuffer[14] = sourceDeviceType;
                    destinationBuffer[15] = 0xB0;
                    break;

                case CommandTypes.JMICRON:
                    destinationBufferLength = 12;

                    destinationBuffer[0] = 0xDF;
                    destinationBuffer[1] = 0x10;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0x02;
                    destinationBuffer[4] = 0x00;
                    destinationBuffer[5] = 0xD0;
                    destinationBuffer[6] = 0x01;
                    destinationBuffer[7] = 0x01;
                    destinationBuffer[8] = 0x4F;
                    destinationBuffer[9] = 0xC2;
                    destinationBuffer[10] = sourceDeviceType;
                    destinationBuffer[11] = 0xB0;
                    break;

                case CommandTypes.CYPRESS:
                    destinationBufferLength = 16;

                    destinationBuffer[0] = 0x24;
                    destinationBuffer[1] = 0x24;
                    destinationBuffer[2] = 0x00;
                    destinationBuffer[3] = 0xBE;
                    destinationBuffer[4] = 0x01;
                    destinationBuffer[5] = 0x00;
                    destinationBuffer[6] = 0xD0;
                    destinationBuffer[7] = 0x00;
                    destinationBuffer[8] = 0x00;
                    destinationBuffer[9] = 0x4F;
                    destinationBuffer[10] = 0xC2;
                    destinationBuffer[11] = sourceDeviceType;
                    destinationBuffer[12] = 0xB0;
                    destinationBuffer[13] = 0x00;
                    destinationBuffer[14] = 0x00;
                    destinationBuffer[15] = 0x00;
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region Static Fields - Private

        /// <summary>
        /// VAL_ID_CMD is read only by the SAT cases of the identify generator, and the other four
        /// fields only by the SAT cases of the SMART generator. The fields are static but not
        /// readonly, so a write to one would change every later CDB built from it.
        /// </summary>
        private static Byte VAL_ID_CMD = 0xEC;

        private static Byte VAL_SMART_CMD = 0xB0;
        private static Byte VAL_READ_ATTRIBUTES = 0xD0;
        private static Byte VAL_SMART_CYL_LOW = 0x4F;
        private static Byte VAL_SMART_CYL_HI = 0xC2;
        #endregion
    }
}
