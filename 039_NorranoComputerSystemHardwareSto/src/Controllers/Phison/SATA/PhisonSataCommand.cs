/*
 * Issues SATA-level commands to drives through the native methods wrapper and reports the outcomes
 * as integer result codes. Find walks drive indices and reuses one 512-byte unmanaged buffer for
 * every RetrieveIdentifyData call. RetrieveIdentifyData parses the raw identify block and keeps
 * only drives whose firmware revision yields feature flags. The read methods, SecureErase and
 * WriteFirmware each allocate their own unmanaged buffer, zero it where the native call writes
 * into it, and release it in a finally block. Drive indices are narrowed to a byte before every
 * native call, so larger values wrap (256 becomes 0).
 */
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    internal static class PhisonSataCommand
    {
        #region IDENTIFY
        /// <summary>
        /// Probes drive indices 0 through sourceDiskDriveCount-1. The destination list is cleared
        /// before the count is checked, so a zero count leaves it empty and returns 160, as a null
        /// list does. Drives whose IDENTIFY fails or is rejected are skipped silently. The list can
        /// therefore be shorter than the count while the method still reports SUCCESSFUL, unless an
        /// exception escapes the loop.
        /// </summary>
        public static int Find(int sourceDiskDriveCount, StorageCircuitBoardTypes sourceDiskDriveInterfaceType, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            int returnResult = 0;

            IntPtr allocatedIdentifyBuffer = IntPtr.Zero;
            int allocatedIdentifyBufferSize = 512;            

            if (destinationIdentifyControllerDatas == null)
            {
                returnResult = 160;
                return returnResult;
            }

            if (destinationIdentifyControllerDatas.Count > 0)
                destinationIdentifyControllerDatas.Clear();

            if (sourceDiskDriveCount == 0)
            {
                returnResult = 160;
                return returnResult;
            }

            try
            {
                // One buffer serves every drive; RetrieveIdentifyData copies the contents into
                // managed memory before the next iteration overwrites them.
                allocatedIdentifyBuffer = Marshal.AllocHGlobal(allocatedIdentifyBufferSize);                

                for (int index = 0; index < sourceDiskDriveCount; index++)
                {
                    SATAIdentifyData identifyData = null;
                    // Adding a SATAIdentifyData to a CommonIdentifyData list requires the former
                    // to be assignable to the latter.
                    if (RetrieveIdentifyData(index, sourceDiskDriveInterfaceType, allocatedIdentifyBuffer, allocatedIdentifyBufferSize, out identifyData) == Win32ErrorCode.SUCCESSFUL)
                        destinationIdentifyControllerDatas.Add(identifyData);
                }
                returnResult = Win32ErrorCode.SUCCESSFUL;
            }
            catch (OutOfMemoryException ioException)
            {
                // AllocHGlobal reports a failed allocation by throwing OutOfMemoryException, which
                // maps to ERROR_OUTOFMEMORY; any other exception returns 5.
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                // The buffer is freed whether the loop completes or throws.
                if (allocatedIdentifyBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedIdentifyBuffer);
            }

            return returnResult;
        }

        /// <summary>
        /// Same as the count-based overload, but it probes each DiskDriveInfo.Index as given
        /// instead of consecutive positions. A duplicated index is probed twice and, if it
        /// succeeds, produces two records for the same drive.
        /// </summary>
        public static int Find(List<DiskDriveInfo> sourceDiskDriveInfos, StorageCircuitBoardTypes sourceDiskDriveInterfaceType, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            int returnResult = 0;
            IntPtr allocatedIdentifyBuffer = IntPtr.Zero;
            int allocatedIdentifyBufferSize = 512;

            if (destinationIdentifyControllerDatas == null)
            {
                returnResult = 160;
                return returnResult;
            }

            if (destinationIdentifyControllerDatas.Count > 0)
                destinationIdentifyControllerDatas.Clear();

            // A null or empty source list returns 160 after the destination has already been
            // cleared.
            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0)
            {
                returnResult = 160;
                return returnResult;
            }

            try
            {
                allocatedIdentifyBuffer = Marshal.AllocHGlobal(allocatedIdentifyBufferSize);
                foreach (DiskDriveInfo item in sourceDiskDriveInfos)
                {
                    SATAIdentifyData identifyData = null;
                    if (RetrieveIdentifyData(item.Index, sourceDiskDriveInterfaceType, allocatedIdentifyBuffer, allocatedIdentifyBufferSize, out identifyData) == Win32ErrorCode.SUCCESSFUL)
                        destinationIdentifyControllerDatas.Add(identifyData);
                }
                returnResult = Win32ErrorCode.SUCCESSFUL;
            }
            catch (OutOfMemoryException ioException)
            {
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                if (allocatedIdentifyBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedIdentifyBuffer);
            }

            return returnResult;
        }
        #endregion

        #region Read
        /// <summary>
        /// Reads a float endurance value for the drive, giving the native call a zeroed 1024-byte
        /// scratch buffer. If the call throws, the exception is swallowed and destinationEndurance
        /// keeps its initial 0.
        /// </summary>
        public static int ReadEndurance(int sourcePhysicalAddress, out float destinationEndurance)
        {
            byte physicalAddress = 0;
            IntPtr allocatedDataBuffer = IntPtr.Zero;
            int allocatedDataBufferSize = 1024;
            destinationEndurance = 0;
            try
            {
                allocatedDataBuffer = Marshal.AllocHGlobal(allocatedDataBufferSize);
                UnmanagedMemoryConverter.ZeroMemory(allocatedDataBuffer, allocatedDataBufferSize);
                // The cast keeps only the low 8 bits, so an address of 300 becomes 44.
                physicalAddress = (byte)sourcePhysicalAddress;

                destinationEndurance = PhisonSataNativeMethods.GetEndurance(physicalAddress, true, allocatedDataBuffer);
            }
            catch (OutOfMemoryException ioException)
            {
            }
            catch (Exception exception)
            {
            }
            finally
            {
                if (allocatedDataBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedDataBuffer);
            }
            return Win32ErrorCode.SUCCESSFUL;
        }

        /// <summary>
        /// Variant of ReadEndurance that passes a StringBuilder with capacity 1024 as the native
        /// output area instead of an unmanaged buffer. The output likewise stays 0 if the native
        /// call throws.
        /// </summary>
        public static int ReadEnduranceEx(int sourcePhysicalAddress, out float destinationEndurance)
        {
            byte physicalAddress = 0;
            IntPtr allocatedDataBuffer = IntPtr.Zero;
            int allocatedDataBufferSize = 1024;
            destinationEndurance = 0;
            try
            {
                physicalAddress = (byte)sourcePhysicalAddress;

                StringBuilder builder = new StringBuilder(allocatedDataBufferSize);
                destinationEndurance = PhisonSataNativeMethods.GetEnduranceEx(physicalAddress, true, builder);
            }
            catch (OutOfMemoryException ioException)
            {
            }
            catch (Exception exception)
            {
            }
            finally
            {
                if (allocatedDataBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedDataBuffer);
            }
            return Win32ErrorCode.SUCCESSFUL;
        }

        /// <summary>
        /// Reads the power-on hour count using a zeroed 512-byte scratch buffer. The count is the
        /// native call's return value, not data parsed from the buffer, and it stays 0 if the call
        /// throws.
        /// </summary>
        public static int ReadPowerOnHour(int sourcePhysicalAddress, out int destinationValue)
        {
            int returnResult = 0;

            byte physicalAddress = 0;
            IntPtr allocatedDataBuffer = IntPtr.Zero;
            int allocatedDataBufferSize = 512;

            string buffer = string.Empty;
            destinationValue = 0;

            try
            {
                allocatedDataBuffer = Marshal.AllocHGlobal(allocatedDataBufferSize);
                // Returning here still runs the finally block.
                if (allocatedDataBuffer == IntPtr.Zero)
                    return returnResult;

                UnmanagedMemoryConverter.ZeroMemory(allocatedDataBuffer, allocatedDataBufferSize);
                physicalAddress = (byte)sourcePhysicalAddress;
                destinationValue = PhisonSataNativeMethods.PowerOnHours(physicalAddress, true, allocatedDataBuffer);
                returnResult = Win32ErrorCode.SUCCESSFUL;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                if (allocatedDataBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedDataBuffer);
            }

            returnResult = Win32ErrorCode.SUCCESSFUL;
            return returnResult;
        }

        /// <summary>
        /// Same pattern as ReadPowerOnHour, returning the native average erase count in
        /// destinationValue; the value stays 0 if the native call throws.
        /// </summary>
        public static int ReadAverageErase(int sourcePhysicalAddress, out int destinationValue)
        {
            int returnResult = 0;

            byte physicalAddress = 0;
            IntPtr allocatedDataBuffer = IntPtr.Zero;
            int allocatedDataBufferSize = 512;

            string buffer = string.Empty;
            destinationValue = 0;

            try
            {
                allocatedDataBuffer = Marshal.AllocHGlobal(allocatedDataBufferSize);
                if (allocatedDataBuffer == IntPtr.Zero)
                    return returnResult;

                UnmanagedMemoryConverter.ZeroMemory(allocatedDataBuffer, allocatedDataBufferSize);
                physicalAddress = (byte)sourcePhysicalAddress;
                destinationValue = PhisonSataNativeMethods.AverageErase(physicalAddress, true, allocatedDataBuffer);
                returnResult = Win32ErrorCode.SUCCESSFUL;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                if (allocatedDataBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedDataBuffer);
            }

            returnResult = Win32ErrorCode.SUCCESSFUL;
            return returnResult;
        }
        #endregion

        /// <summary>
        /// Asks the native layer to run a security erase on the drive. It passes the OS code from
        /// PhisonDataConverter.ToWindowsVersion and the caller's controller type unchanged. A true
        /// result becomes SUCCESSFUL and false becomes 5. The zeroed 512-byte buffer is scratch
        /// space for the call and is freed afterwards.
        /// </summary>
        public static int SecureErase(int sourcePhysicalAddress, int sourceControllerType)
        {
            int returnResult = 0;

            byte physicalAddress = 0;

            int operatingSystemVersion = 0;
            IntPtr allocatedDataBufferPtr = IntPtr.Zero;
            int allocatedDataBufferSize = 512;

            try
            {
                allocatedDataBufferPtr = Marshal.AllocHGlobal(allocatedDataBufferSize);
                UnmanagedMemoryConverter.ZeroMemory(allocatedDataBufferPtr, allocatedDataBufferSize);

                physicalAddress = (byte)sourcePhysicalAddress;
                // Computed from Environment.OSVersion on every call; an unrecognised OS yields 0,
                // which is still passed on.
                operatingSystemVersion = PhisonDataConverter.ToWindowsVersion();
                returnResult = PhisonSataNativeMethods.Security_Erase(physicalAddress, true, operatingSystemVersion, sourceControllerType, allocatedDataBufferPtr)
                    ? Win32ErrorCode.SUCCESSFUL
                    : 5;

            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                if (allocatedDataBufferPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedDataBufferPtr);
            }

            return returnResult;
        }

        /// <summary>
        /// Chooses whether to flash based on the controller ID stored during IDENTIFY. IDs in the
        /// inclusive enum ranges PS3107S10–PS3107S10D or PS3110S10–PS3110S10SSD, or any ID that
        /// PhisonSataConverter.IsContain places in PS3110, have the whole file read into memory and
        /// flashed. Every other controller returns ERROR_NOT_SUPPORTED without opening the file.
        /// The range tests rely on the numeric order of the enum members, so adding members between
        /// those bounds changes which controllers qualify.
        /// </summary>
        public static int WriteFirmware(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            int returnResult = 0;

            PhisonControllerChipModels ControllerID = PhisonControllerChipModels.Unknown;
            byte[] rawDataBuffer = null;

            ControllerID = PhisonControllerChipModels.Unknown;
            ControllerID = (PhisonControllerChipModels)identifyDeviceData.ControllerID;

            if (ControllerID >= PhisonControllerChipModels.PS3107S10 && ControllerID <= PhisonControllerChipModels.PS3107S10D ||
                ControllerID >= PhisonControllerChipModels.PS3110S10 && ControllerID <= PhisonControllerChipModels.PS3110S10SSD)
            {
                // File.ReadAllBytes is not inside a try block here, so a missing or unreadable
                // file throws to the caller instead of becoming an error code.
                rawDataBuffer = System.IO.File.ReadAllBytes(newFirmwareBinaryFilePath);
                returnResult = WriteFirmware(identifyDeviceData.PhysicalAddress, rawDataBuffer);
            }
            else if (PhisonSataConverter.IsContain(ControllerID, PhisonControllerChipModels.PS3110))
            {
                rawDataBuffer = System.IO.File.ReadAllBytes(newFirmwareBinaryFilePath);
                returnResult = WriteFirmware(identifyDeviceData.PhysicalAddress, rawDataBuffer);
            }
            else
            {
                returnResult = Win32ErrorCode.ERROR_NOT_SUPPORTED;
            }

            return returnResult;
        }

        /// <summary>
        /// Flashes a firmware image and returns ERROR_INVALID_PARAMETER for an empty array.
        /// Otherwise the full image is copied into an unmanaged buffer of exactly its length. That
        /// buffer goes to the native download-microcode call together with a zeroed 512-byte buffer
        /// for the device's reply.
        /// </summary>
        public static int WriteFirmware(int sourcePhysicalAddress, byte[] firmwareRawDataBuffer)
        {
            int returnResult = 0;

            IntPtr allocatedWriteBuffer = IntPtr.Zero;
            int allocatedWriteBufferSize = 0;

            IntPtr allocatedReadBuffer = IntPtr.Zero;
            int allocatedReadBufferSize = 512;

            if (firmwareRawDataBuffer.Count() == 0)
            {
                returnResult = Win32ErrorCode.ERROR_INVALID_PARAMETER;
                return returnResult;
            }

            try
            {
                byte physicalAddress = (byte)sourcePhysicalAddress;
                allocatedWriteBufferSize = firmwareRawDataBuffer.Count();
                byte[] pBuffer = firmwareRawDataBuffer;
                allocatedWriteBuffer = Marshal.AllocHGlobal(allocatedWriteBufferSize);
                // The allocation just above holds exactly the image length, so the copy fills it
                // completely; a 262144-byte image gets a 262144-byte buffer.
                Marshal.Copy(pBuffer, 0, allocatedWriteBuffer, allocatedWriteBufferSize);

                allocatedReadBuffer = Marshal.AllocHGlobal(allocatedReadBufferSize);
                UnmanagedMemoryConverter.ZeroMemory(allocatedReadBuffer, allocatedReadBufferSize);

                bool operationResult = PhisonSataNativeMethods.DownLoadMicroCode_ATA(
                    physicalAddress,
                    true,
                    false,
                    allocatedWriteBuffer,
                    allocatedWriteBufferSize,
                    allocatedReadBuffer);

                // The reply buffer is written to the console for diagnostics before the result is
                // mapped: true becomes SUCCESSFUL and false becomes 5.
                PhisonTextDebug.ConsoleWriteLine(allocatedReadBuffer, allocatedReadBufferSize);

                returnResult = operationResult ? Win32ErrorCode.SUCCESSFUL : 5;
            }
            catch (OutOfMemoryException ioException)
            {
                returnResult = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }
            finally
            {
                // Each buffer is checked and freed on its own, so a failure after the first
                // allocation still releases that buffer.
                if (allocatedWriteBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedWriteBuffer);

                if (allocatedReadBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedReadBuffer);
            }
            return returnResult;
        }

        /// <summary>
        /// Each of the four capability checks truncates the address to a byte and passes true as
        /// the second argument, as the other native calls in this class do, then returns the native
        /// answer unchanged.
        /// </summary>
        public static bool IsTrimSupport(int sourcePhysicalAddress)
        {
            return PhisonSataNativeMethods.Check_Trim_Support((byte)sourcePhysicalAddress, true);
        }

        public static bool IsNCQSupport(int sourcePhysicalAddress)
        {
            return PhisonSataNativeMethods.Check_NCQ_Support((byte)sourcePhysicalAddress, true);
        }

        public static bool IsSMARTSupport(int sourcePhysicalAddress)
        {
            return PhisonSataNativeMethods.Check_SMART_Support((byte)sourcePhysicalAddress, true);
        }

        public static bool IsAhciSupport(int sourcePhysicalAddress)
        {
            return PhisonSataNativeMethods.Check_AHCI_Support((byte)sourcePhysicalAddress, true);
        }

        /// <summary>
        /// Runs IDENTIFY on one drive and builds a SATAIdentifyData from the returned block. It
        /// returns 160 for a negative index or a missing or zero-sized buffer, and 12 when the
        /// native call fails or the firmware revision yields no feature flags. Any exception
        /// returns 5; otherwise the result is SUCCESSFUL. destinationData may already be filled
        /// when an exception produces 5, so callers must test the result code, as Find does.
        /// </summary>
        public static int RetrieveIdentifyData(int sourceDiskDriveIndex, StorageCircuitBoardTypes sourceDiskDriveInterfaceType, IntPtr sourceUnmanagedMemoryBuffer, int sourceUnmanagedMemoryBufferSize, out SATAIdentifyData destinationData)
        {
            int returnResult = 0;

            byte[] hostBuffer = null;

            byte physicalAddress = 0;

            IntPtr unmanagedMemoryBuffer = IntPtr.Zero;

            int unmanagedMemoryBufferSize = 0;
            PhisonCommandInterfaceTypes commandIntfType = PhisonCommandInterfaceTypes.Unknown;
            AtaIdentify atalIdentify = new AtaIdentify();

            string buffer = string.Empty;
            PhisonControllerChipModels controllerChip = PhisonControllerChipModels.Unknown;

            // A Physical request is treated as an onboard drive and recorded as a Standard board.
            // Every other request type is recorded as IntegratedDevice, which later restricts the
            // feature flags.
            bool onboardDiskDriveRequested = sourceDiskDriveInterfaceType == StorageCircuitBoardTypes.Physical;
            StorageCircuitBoardTypes CircuitBoardType = onboardDiskDriveRequested == true ? StorageCircuitBoardTypes.Standard : StorageCircuitBoardTypes.IntegratedDevice;

            StorageControllerFeatureTypes flags = StorageControllerFeatureTypes.None;

            SATACapabilityTypes serialAtaCapability = SATACapabilityTypes.None;
            SATADataSetManagementCommandSupportTypes serialAtaDataSetManagementCommandAndFeature = SATADataSetManagementCommandSupportTypes.None;
            SATAFeaturesSupportTypes serialAtaFeaturesSupported = SATAFeaturesSupportTypes.None;
            List<SATACommandAndFeatureSetEnableTypes> serialAtaCommandAndFeatureSetEnabled = null;

            destinationData = null;

            if (sourceDiskDriveIndex < 0 || sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                returnResult = 160;
                return returnResult;
            }

            unmanagedMemoryBufferSize = sourceUnmanagedMemoryBufferSize;
            hostBuffer = new byte[unmanagedMemoryBufferSize];
            unmanagedMemoryBuffer = sourceUnmanagedMemoryBuffer;
            physicalAddress = (byte)sourceDiskDriveIndex;

            try
            {
                // The native call fills the caller's unmanaged buffer. The whole buffer is then
                // copied into hostBuffer before being parsed as an AtaIdentify structure.
                if (!PhisonSataNativeMethods.GetIdentifyInfo(physicalAddress, onboardDiskDriveRequested, unmanagedMemoryBuffer))
                {
                    returnResult = 12;
                    return returnResult;
                }

                commandIntfType = PhisonCommandInterfaceTypes.SATA_IDE;
                Marshal.Copy(unmanagedMemoryBuffer, hostBuffer, 0, unmanagedMemoryBufferSize);
                atalIdentify = CommonStructConverter.Byte_To_Struct<AtaIdentify>(ref hostBuffer);
                buffer = AtaSmartConverter.GetString(atalIdentify.FirmwareRevision).Trim();
                // The trimmed firmware revision determines both the controller chip model and the
                // feature flags. A drive whose revision yields no flags is rejected below, which
                // is how Find leaves unsupported drives out.
                PhisonSataConverter.GetFeatureFlag(buffer, out controllerChip, out flags);
                if (flags == StorageControllerFeatureTypes.None)
                {
                    returnResult = 12;
                    return returnResult;
                }
                destinationData = new SATAIdentifyData()
                {
                    PhysicalAddress = sourceDiskDriveIndex,
                    FirmwareRevision = buffer,
                    ModelNumber = AtaSmartConverter.GetString(atalIdentify.ModelNumber).Trim(),
                    SerialNumber = AtaSmartConverter.GetString(atalIdentify.SerialNumber).Trim(),
                    ConnectInterface = (int)commandIntfType,
                    CircuitBoardType = CircuitBoardType
                };

                // VendorID is set from StorageControllerVendors only when the chip is recognised;
                // an unknown chip gets 0.
                destinationData.VendorID = controllerChip == PhisonControllerChipModels.Unknown ? 0 : (int)StorageControllerVendors.Phison;
                destinationData.ControllerID = (int)controllerChip;
                // Only a recognised chip on a Standard board gets its full flag set plus
                // FirmwareUpdate. An unknown chip or an IntegratedDevice board gets only Summary
                // and Smart, even though its revision produced flags.
                if (controllerChip != PhisonControllerChipModels.Unknown && CircuitBoardType == StorageCircuitBoardTypes.Standard)
                {
                    destinationData.FeatureFlag = flags;
                    destinationData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;
                }
                else
                {
                    destinationData.FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart;
                }

                UInt64 capacity = 0;
                // Capacity starts from the user-addressable sector count; when that count reaches
                // 0x0fffffff, the MaximumUserLBA field is used instead.
                SATAConverter.CalculateNumberOfUserAddressableLogicalSectors(atalIdentify.NumberOfUserAddressableLogicalSectors, out capacity);
                if (capacity >= 0x0fffffff)
                {
                    SATAConverter.CalculateMaximumUserLBA(atalIdentify.MaximumUserLBA, out capacity);
                }
                if (capacity > 0)
                {
                    // Integer division truncates before 1 is added. For 1953525168 sectors,
                    // (1953525168 - 21169) / 1953504 = 999, so the stored capacity is 1000.
                    destinationData.Capacity = (int)((capacity - 21169) / 1953504);
                    destinationData.Capacity += 1d;
                }

                SATAConverter.ToCapabilities(atalIdentify.SerialATACapabilities, out serialAtaCapability);
                destinationData.Capabilities = serialAtaCapability;

                serialAtaCommandAndFeatureSetEnabled = new List<SATACommandAndFeatureSetEnableTypes>();
                // The same list is passed by reference to the converters for the 85 and 86 fields.
                // After each conversion, its current entries are appended to
                // CommandAndFeatureSetsEnabled.
                SATAConverter.ToCommandAndFeatureSetsEnabled(atalIdentify.CommandAndFeatureSetsSupportedOrEnabled85, ref serialAtaCommandAndFeatureSetEnabled);
                for (int index = 0; index < serialAtaCommandAndFeatureSetEnabled.Count; index++)
                {
                    destinationData.CommandAndFeatureSetsEnabled.Add(serialAtaCommandAndFeatureSetEnabled[index]);
                }

                SATAConverter.ToCommandAndFeatureSetsEnabled86(atalIdentify.CommandAndFeatureSetsSupportedOrEnabled86, ref serialAtaCommandAndFeatureSetEnabled);
                for (int index = 0; index < serialAtaCommandAndFeatureSetEnabled.Count; index++)
                {
                    destinationData.CommandAndFeatureSetsEnabled.Add(serialAtaCommandAndFeatureSetEnabled[index]);
                }

                SATAConverter.ToDataSetManagementCommandSupported(atalIdentify.DataSetManagementCommandSupported, out serialAtaDataSetManagementCommandAndFeature);
                destinationData.DataSetManagementCommandSupported = serialAtaDataSetManagementCommandAndFeature;

                SATAConverter.ToSerialATAFeaturesSupported(atalIdentify.SerialATAFeatureSupported, out serialAtaFeaturesSupported);
                destinationData.SerialATAFeaturesSupported = serialAtaFeaturesSupported;

                returnResult = Win32ErrorCode.SUCCESSFUL;
            }
            catch (Exception exception)
            {
                returnResult = 5;
            }

            return returnResult;
        }
    }
}
