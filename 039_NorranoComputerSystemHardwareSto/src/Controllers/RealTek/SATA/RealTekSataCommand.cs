/*
 * Finds SATA disks on a Realtek controller, reads their identity and downloads firmware to them
 * through the native RtAta calls. A scan takes disk numbers from the native scan or counts up from
 * 0 and allocates one 512-byte unmanaged buffer. For each disk, ReadCommonIdentifyData issues ATA
 * IDENTIFY into that buffer, parses a copy into AtaIdentify and calls RetrieveFeatureFlag to read
 * SMART and choose vendor, chip model and feature flags. Only disks that produce an
 * SATAIdentifyData are added to the caller's list, which is cleared first. Results are Win32-style
 * int codes, with 0 meaning success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    /// <summary>
    /// Every member is static, so the class keeps no state between calls. Each scan allocates and
    /// frees its own unmanaged buffer.
    /// </summary>
    class RealTekSataCommand
    {
        /// <summary>
        /// FindByVendorCommand takes its disk numbers from the native scan. Its results therefore
        /// depend on what that scan reports, not on sourceDiskDriveCount as FindBySequenceNumber's
        /// do.
        /// </summary>
        public static int Find(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // Vendor Command (如：SMART SELF TEST)。
            return FindByVendorCommand(sourceDiskDriveCount, ref destinationIdentifyControllerDatas);
        }

        /// <summary>
        /// Probes disk numbers 0 to sourceDiskDriveCount - 1 in turn. Returns 160 for a null list
        /// or a zero count, 14 when memory runs out, 5 for any other exception, and otherwise 0,
        /// even if no disk was added.
        /// </summary>
        public static int FindBySequenceNumber(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 預設為 0。
            int result = 0;
            IntPtr pIdentifyData = IntPtr.Zero;
            // Identify Data 緩衝區大小(512 Bytes)。
            int identifyDataBufferSize = 512;

            // 如果集合物件是 Null。
            if (destinationIdentifyControllerDatas == null)
            {
                // ERROR_INVALID_DATA(160):傳送給函數中的一個或多個引數無效。
                result = 160;
                return result;
            }

            // 如果集合元件數量大於 0。
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                // The list is cleared before the count check, so the caller also gets back an
                // empty list when 160 is returned for a zero count.
                destinationIdentifyControllerDatas.Clear();
            }

            // 如果來源物件不存在實體。
            if (sourceDiskDriveCount == 0)
            {
                // ERROR_INVALID_DATA(160):傳送給函數中的一個或多個引數無效。
                result = 160;
                // Only zero is rejected. A negative count skips the loop below and returns 0 with
                // an empty list.
                return result;
            }


            // ======================================================================
            // 說明：
            // 掃描當前系統限定類型(Integrated Device Electronics/Serial ATA)接腳(Selectable)的非雙次存取儲存體媒體。
            // ======================================================================
            try
            {
                //===============
                // 動態分配共用的記憶體空間。
                //===============
                pIdentifyData = Marshal.AllocHGlobal(identifyDataBufferSize);

                // One 512-byte buffer serves every disk. Reusing it works because
                // ReadCommonIdentifyData copies its contents into a managed array before
                // returning.
                for (int selectableInterfaceDiskDriveIndex = 0; selectableInterfaceDiskDriveIndex < sourceDiskDriveCount; selectableInterfaceDiskDriveIndex++) 
                {
                    //===============
                    // 讀取來源 Device(Disk) 的「Identify Controller Data」。
                    //===============
                    SATAIdentifyData sataIdentifyControllerData = null;
                    // 如果讀取來源 Device(Disk) 的 Identify Controller Data() 成功 且 Identify Controller Data(SATA_IDENTIFY_DEVICE_DATA) 回傳值實體存在。
                    if (ReadCommonIdentifyData(selectableInterfaceDiskDriveIndex, pIdentifyData, identifyDataBufferSize, out sataIdentifyControllerData) == 0 && sataIdentifyControllerData != null)
                    {
                        // A disk is added only when the read returns 0 and produces an object. A
                        // disk whose IDENTIFY fails, or whose SMART probe gives no feature flag,
                        // is skipped without changing the 0 result.
                        destinationIdentifyControllerDatas.Add(sataIdentifyControllerData);
                    }
                }

                // Errors 0 (0x0):指令執行成功。
                result = 0;
            }
            catch (OutOfMemoryException)
            {
                // ERROR_NOT_ENOUGH_MEMORY(14):系統沒有足夠的記憶體可供執行要求的工作。
                result = 14;
            }
            catch (Exception)
            {
                // ERROR_ACCESS_DENIED(5):存取被拒絕。
                result = 5;
            }
            finally
            {
                // 如果記憶體配置不為 Null。
                if (pIdentifyData != IntPtr.Zero)
                {
                    // Freeing in finally releases the buffer on the 14 and 5 paths too; the check
                    // skips the free when allocation itself failed.
                    Marshal.FreeHGlobal(pIdentifyData);
                }
            }

            return result;
        }

        /// <summary>
        /// Visits the disk numbers reported by ReadDiskNumberTable and returns the same codes as
        /// FindBySequenceNumber, except that a zero count is not an error here.
        /// </summary>
        public static int FindByVendorCommand(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 預設為 0。
            int result = 0;
            // If the native scan fails or finds nothing, the table stays empty. No buffer is then
            // allocated, and the method returns 0 with an empty list.
            List<int> currentDiskNumberTable = null;
            IntPtr pIdentifyData = IntPtr.Zero;
            // Identify Data 緩衝區大小(512 Bytes)。
            int identifyDataBufferSize = 512;

            // 如果集合物件是 Null。
            if (destinationIdentifyControllerDatas == null)
            {
                // ERROR_INVALID_DATA(160):傳送給函數中的一個或多個引數無效。
                result = 160;
                return result;
            }

            // 如果集合元件數量大於 0。
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                destinationIdentifyControllerDatas.Clear();
            }

            // ======================================================================
            // 說明：
            // 掃描當前系統限定類型(Integrated Device Electronics/Serial ATA)接腳(Selectable)的非雙次存取儲存體媒體。
            // ======================================================================
            try
            {
                //===============
                // 裝載儲存體媒體的識別碼列表。
                //===============
                currentDiskNumberTable = new List<int>();

                // 讀取磁碟機裝置識別碼(從 0 開始算)列表。
                ReadDiskNumberTable(ref currentDiskNumberTable);

                // 如果裝載儲存體媒體的識別碼列表的元件數量不為 0。
                if (currentDiskNumberTable.Count > 0)
                {
                    //===============
                    // 動態分配共用的記憶體空間。
                    //===============
                    pIdentifyData = Marshal.AllocHGlobal(identifyDataBufferSize);

                    // Each scanned disk number is passed straight through as the drive index for
                    // IDENTIFY and SMART.
                    foreach (int selectableInterfaceDiskDriveIndex in currentDiskNumberTable)
                    {
                        //===============
                        // 讀取來源 Device(Disk) 的「Identify Controller Data」。
                        //===============
                        SATAIdentifyData sataIdentifyControllerData = null;
                        // 如果讀取來源 Device(Disk) 的 Identify Controller Data() 成功 且 Identify Controller Data(SATA_IDENTIFY_DEVICE_DATA) 回傳值實體存在。
                        if (ReadCommonIdentifyData(selectableInterfaceDiskDriveIndex, pIdentifyData, identifyDataBufferSize, out sataIdentifyControllerData) == 0 && sataIdentifyControllerData != null)
                        {
                            // Same rule as in FindBySequenceNumber: a failed read or a null result
                            // leaves the disk out without failing the scan.
                            destinationIdentifyControllerDatas.Add(sataIdentifyControllerData);
                        }
                    }
                }

                // Errors 0 (0x0):指令執行成功。
                result = 0;
            }
            catch (OutOfMemoryException)
            {
                // ERROR_NOT_ENOUGH_MEMORY(14):系統沒有足夠的記憶體可供執行要求的工作。
                result = 14;
            }
            catch (Exception)
            {
                // ERROR_ACCESS_DENIED(5):存取被拒絕。
                result = 5;
            }
            finally
            {
                // 如果記憶體配置不為 Null。
                if (pIdentifyData != IntPtr.Zero)
                {
                    // The buffer is allocated only when the table is non-empty, so this free runs
                    // only in that case.
                    Marshal.FreeHGlobal(pIdentifyData);
                }
            }

            return result;
        }

        /// <summary>
        /// 讀取磁碟機裝置識別碼(從 0 開始算)列表。
        /// </summary>
        public static bool ReadDiskNumberTable(ref List<int> pCurrentDiskNumberTable)
        {
            // 預設為 false。
            bool result = false;
            // 在 RtAtaScanDisk() 的回傳值。
            int[] diskNumberTable = new int[16];
            // The native scan writes the number of valid entries here; diskNumberTable has room
            // for 16 numbers.
            int diskNumberTableCount = 0;

            // 如果物件是 Null。
            if (pCurrentDiskNumberTable == null)
            {
                // A null list returns false and is left untouched. A list that is not null is
                // cleared before the scan, so a failed scan leaves it empty.
                return result;
            }

            // 如果元件數量大於 0。
            if (pCurrentDiskNumberTable.Count > 0)
            {
                // 清除集合元件。
                pCurrentDiskNumberTable.Clear();
            }

            // RtAtaScanDisk scans into a zeroed unmanaged block of 16 × 4 bytes. It copies that
            // block back into diskNumberTable only when the scan succeeds.
            result = RealTekSataNativeMethods.RtAtaScanDisk(diskNumberTable, ref diskNumberTableCount);
            // 如果失敗。
            if (!result)
            {
                return result;
            }

            // Only the first diskNumberTableCount slots are copied. For example, a count of 2 with
            // a table starting {0, 3, 0, ...} yields the list [0, 3].
            for (int index = 0; index < diskNumberTableCount; index++)
            {
                pCurrentDiskNumberTable.Add(diskNumberTable[index]);
            }

            return result;
        }

        /// <summary>
        /// 指定 Device(Disk) 首檔以供之後操作儲存媒體。
        /// </summary>
        /// <param name="sourceDiskDriveIndex">指定欲控制的儲存體媒體識別碼。</param>
        public static int ReadCommonIdentifyData(int sourceDiskDriveIndex, IntPtr sourceUnmanagedMemoryBuffer, int sourceUnmanagedMemoryBufferSize, out SATAIdentifyData destinationIdentifyControllerData)
        {
            // 預設為 0。
            int result = 0;
            // Managed copy of the IDENTIFY data, sized to the caller's length. That length must
            // not exceed the unmanaged buffer, because Marshal.Copy below reads exactly len bytes
            // from it.
            byte[] firmwareRawDatas = null;
            
            // Device(Disk) 的編號(index)。
            int diskNumber = 0;
            IntPtr pData = IntPtr.Zero;
            int len = 0;

            // This path always reports SATA_IDE as the connect interface; only the RealTek ATA
            // commands are used here.
            RealTekCommandInterfaceTypes realTekStorageBusInterfaceType = RealTekCommandInterfaceTypes.Unknown;

            Win32.SATA.AtaIdentify ataIdentifyDeviceData = new Win32.SATA.AtaIdentify();
            string firmwareRevision = string.Empty;
            StorageControllerVendors chipsetVendor = StorageControllerVendors.Unknown;
            RealTekControllerChipModels chipsetModel = RealTekControllerChipModels.Unknown;
            StorageControllerFeatureTypes chipsetFeatureFlag = StorageControllerFeatureTypes.None;

            Win32.SATA.SATACapabilityTypes sataCapabilities = Win32.SATA.SATACapabilityTypes.None;
            Win32.SATA.SATADataSetManagementCommandSupportTypes sataDataSetManagementCommandSupportType = Win32.SATA.SATADataSetManagementCommandSupportTypes.None;
            Win32.SATA.SATAFeaturesSupportTypes sataFeaturesSupportType = Win32.SATA.SATAFeaturesSupportTypes.None;
            List<Win32.SATA.SATACommandAndFeatureSetEnableTypes> commandAndFeatureSetEnableTypes = null;


            // 預設為 Null。
            destinationIdentifyControllerData = null;

            // The out value was set to null first, so every early return leaves it null, including
            // the successful return with no feature flag.
            diskNumber = sourceDiskDriveIndex;
            // 動態記憶體配置指標。
            pData = sourceUnmanagedMemoryBuffer;
            // 長度。
            len = sourceUnmanagedMemoryBufferSize;
            firmwareRawDatas = new byte[len];

            try
            {
                // 如果讀取 Identify Device Data 失敗。
                if (!RealTekSataNativeMethods.RtAtaIdentify(diskNumber, pData, len))
                {
                    // RtAtaGetErrorCode gives the low 16 bits of the native code, or 0.
                    // ToWin32ErrorCode turns DeviceOpenFailed into 2 and every other failure into
                    // 5.
                    result = RealTekDataConverter.ToWin32ErrorCode(RealTekSataNativeMethods.RtAtaGetErrorCode(diskNumber));
                    return result;
                }

                realTekStorageBusInterfaceType = RealTekCommandInterfaceTypes.SATA_IDE;

                // The unmanaged buffer belongs to the caller and is neither freed nor cleared
                // here; only this copy is parsed.
                Marshal.Copy(pData, firmwareRawDatas, 0, len);

                // 使用共用結構轉換工具把 Byte Array 轉換為結構。
                ataIdentifyDeviceData = CommonStructConverter.Byte_To_Struct<Win32.SATA.AtaIdentify>(ref firmwareRawDatas);

                // The trimmed revision is stored on the result and passed to RetrieveFeatureFlag.
                firmwareRevision = Win32.SATA.AtaSmartConverter.GetString(ataIdentifyDeviceData.FirmwareRevision).Trim();
                
                // 如果無法取得特徵旗標。
                RetrieveFeatureFlag(diskNumber, firmwareRevision, out chipsetVendor, out chipsetModel, out chipsetFeatureFlag);
                // None means the SMART read gave no attributes or threw. The method then returns 0
                // with a null result, and both Find methods drop that disk.
                if (chipsetFeatureFlag == StorageControllerFeatureTypes.None)
                {
                    return result;
                }

                // From this point the out value is set. An exception further down returns 14 or 5
                // while a partly filled object remains in it, so callers must check the code
                // before the object.
                destinationIdentifyControllerData = new SATAIdentifyData();
                destinationIdentifyControllerData.PhysicalAddress = diskNumber;
                destinationIdentifyControllerData.FirmwareRevision = firmwareRevision;
                destinationIdentifyControllerData.ModelNumber = Win32.SATA.AtaSmartConverter.GetString(ataIdentifyDeviceData.ModelNumber).Trim();
                destinationIdentifyControllerData.SerialNumber = Win32.SATA.AtaSmartConverter.GetString(ataIdentifyDeviceData.SerialNumber).Trim();
                destinationIdentifyControllerData.ConnectInterface = (int)realTekStorageBusInterfaceType;
                // VendorID depends only on whether a chip model was recognised, not on
                // chipsetVendor, so a known model always gives the RealTek vendor value.
                destinationIdentifyControllerData.VendorID = (chipsetModel == RealTekControllerChipModels.Unknown ? 0 : (int)StorageControllerVendors.RealTek);
                destinationIdentifyControllerData.ControllerID = (int)chipsetModel;
                // The vendor comes from parsing the SMART attributes. For a RealTek result the
                // retrieved flags gain FirmwareUpdate, e.g. Summary | Smart | Optimization |
                // SecureErase | FirmwareUpdate.
                if (chipsetVendor == StorageControllerVendors.RealTek)
                {
                    destinationIdentifyControllerData.FeatureFlag = chipsetFeatureFlag;
                    // 增加 Firmware Update 選項。
                    destinationIdentifyControllerData.FeatureFlag = destinationIdentifyControllerData.FeatureFlag | StorageControllerFeatureTypes.FirmwareUpdate;
                }
                else
                {
                    // Any other vendor gets only Summary and Smart, which drops the Optimization
                    // flag that RetrieveFeatureFlag had set.
                    destinationIdentifyControllerData.FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart;
                }

                ulong maximumLBA = 0;
                Win32.SATA.SATAConverter.CalculateNumberOfUserAddressableLogicalSectors(ataIdentifyDeviceData.NumberOfUserAddressableLogicalSectors, out maximumLBA);
                // 268435455 is 2^28 − 1. At or above it, the count from
                // NumberOfUserAddressableLogicalSectors is replaced by the value computed from
                // MaximumUserLBA.
                if (maximumLBA >= 268435455)
                {
                    Win32.SATA.SATAConverter.CalculateMaximumUserLBA(ataIdentifyDeviceData.MaximumUserLBA, out maximumLBA);
                }

                // 如果容量大於 0(已正確取得)。
                if (maximumLBA > 0)
                {
                    // Worked example: 1953525168 sectors gives (1953525168 − 21169) / 1953504 =
                    // 999 with integer division, and the next line adds 1 to make 1000.
                    destinationIdentifyControllerData.Capacity = (int)((maximumLBA - 21169) / 1953504);
                    destinationIdentifyControllerData.Capacity = destinationIdentifyControllerData.Capacity + 1;
                }

                Win32.SATA.SATAConverter.ToCapabilities(ataIdentifyDeviceData.SerialATACapabilities, out sataCapabilities);
                destinationIdentifyControllerData.Capabilities = sataCapabilities;

                commandAndFeatureSetEnableTypes = new List<Win32.SATA.SATACommandAndFeatureSetEnableTypes>();
                // The word-85 and word-86 decodings both fill the same list, and each pass appends
                // its entries, in order, to CommandAndFeatureSetsEnabled.
                Win32.SATA.SATAConverter.ToCommandAndFeatureSetsEnabled(ataIdentifyDeviceData.CommandAndFeatureSetsSupportedOrEnabled85, ref commandAndFeatureSetEnableTypes);
                for (int index = 0; index < commandAndFeatureSetEnableTypes.Count; index++)
                {
                    destinationIdentifyControllerData.CommandAndFeatureSetsEnabled.Add(commandAndFeatureSetEnableTypes[index]);
                }

                Win32.SATA.SATAConverter.ToCommandAndFeatureSetsEnabled86(ataIdentifyDeviceData.CommandAndFeatureSetsSupportedOrEnabled86, ref commandAndFeatureSetEnableTypes);
                for (int index = 0; index < commandAndFeatureSetEnableTypes.Count; index++)
                {
                    destinationIdentifyControllerData.CommandAndFeatureSetsEnabled.Add(commandAndFeatureSetEnableTypes[index]);
                }

                Win32.SATA.SATAConverter.ToDataSetManagementCommandSupported(ataIdentifyDeviceData.DataSetManagementCommandSupported, out sataDataSetManagementCommandSupportType);
                destinationIdentifyControllerData.DataSetManagementCommandSupported = sataDataSetManagementCommandSupportType;

                Win32.SATA.SATAConverter.ToSerialATAFeaturesSupported(ataIdentifyDeviceData.SerialATAFeatureSupported, out sataFeaturesSupportType);
                destinationIdentifyControllerData.SerialATAFeaturesSupported = sataFeaturesSupportType;

                // Errors 0 (0x0)：指令執行成功。
                result = 0;
            }
            catch (OutOfMemoryException)
            {
                // ERROR_NOT_ENOUGH_MEMORY(14):系統沒有足夠的記憶體可供執行要求的工作。
                result = 14;
            }
            catch (Exception)
            {
                // ERROR_ACCESS_DENIED(5)：該 File/Device 無法存取。
                result = 5;
            }

            return result;
        }

        public static int WriteFirmware(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            byte[] firmware_data = null;

            // 讀取 Binary 到記憶體裡。
            firmware_data = File.ReadAllBytes(newFirmwareBinaryFilePath);

            // File.ReadAllBytes runs outside any try block, so a missing or unreadable file raises
            // an exception to the caller instead of returning a code. The whole image is loaded
            // into memory before anything is sent.
            return WriteFirmware(identifyDeviceData.PhysicalAddress, firmware_data);
        }

        /// <summary>
        /// Returns 0 on success, 87 for an empty image, 14 or 5 when an exception is caught, and
        /// otherwise the mapped native error code of the disk.
        /// </summary>
        public static int WriteFirmware(int sourcePhysicalAddress, byte[] firmwareRawDataBuffer)
        {
            // 預設為失敗。
            bool operationStatus = false;
            // 預設為 0。
            int result = 0;

            int diskNumber = 0;
            IntPtr pData = IntPtr.Zero;
            int dataLen = 0;
            int offset = 0;

            // Maximum Chunk Size(16 KB)。
            int MAX_CHUNK_SIZE = 0;
            int loopCount = 0;


            // 如果參數為 0。
            if (firmwareRawDataBuffer.Count() == 0)
            {
                // ERROR_INVALID_PARAMETER(87):參數不正確。
                result = 87;
                // An empty image is refused before any unmanaged memory is allocated or any device
                // command is issued.
                return result;
            }

            // 取得 Disk Number。
            diskNumber = sourcePhysicalAddress;
            // 取得整個韌體 Raw Data Size。
            dataLen = firmwareRawDataBuffer.Count();
            try
            {
                byte[] buffer = firmwareRawDataBuffer;
                // The whole image is copied into one unmanaged block of exactly dataLen bytes, and
                // each chunk pointer is an offset into that block.
                pData = Marshal.AllocHGlobal(dataLen);
                Marshal.Copy(buffer, 0, pData, dataLen);

                MAX_CHUNK_SIZE = 16384;

                // 重複寫入 16 KB。
                loopCount = (dataLen + MAX_CHUNK_SIZE - 1) / MAX_CHUNK_SIZE;
                // The image is sent in 16384-byte chunks, with loopCount rounded up. For example,
                // 40000 bytes gives (40000 + 16383) / 16384 = 3 chunks at offsets 0, 16384 and
                // 32768, of 16384, 16384 and 7232 bytes.
                for(int index = 0; index < loopCount; index++)
                {
                    if(index == 0)
                    {
                        loopCount = (dataLen + MAX_CHUNK_SIZE - 1) / MAX_CHUNK_SIZE;
                    }

                    // 設定指標位址裡的偏移值。
                    offset = index * MAX_CHUNK_SIZE;
                    // 設定指標位址裡的偏移值。
                    IntPtr ptr = IntPtr.Add(pData, offset);
                    // The same offset serves as the pointer offset and as the device offset.
                    // Math.Min shortens the last chunk to the bytes that remain.
                    operationStatus = RealTekSataNativeMethods.RtAtaFwDownload(diskNumber, offset, ptr, Math.Min(MAX_CHUNK_SIZE, dataLen - offset));

                    // 寫入不成功則跳出迴圈。
                    if(!operationStatus)
                    {
                        // The first failed chunk stops the loop, and the zero-length closing call
                        // at offset dataLen is then skipped, because it runs only when every chunk
                        // succeeded.
                        break;
                    }
                }

                // 如果寫入都正常。
                if(operationStatus)
                {
                    // one last chunk might need to be flushed
                    operationStatus = RealTekSataNativeMethods.RtAtaFwDownload(diskNumber, dataLen, IntPtr.Zero, 0);
                }
            }
            catch (OutOfMemoryException)
            {
                // The result is set to a non-zero code, so the check in finally does not replace
                // it with the device error code.
                operationStatus = false;
                // ERROR_NOT_ENOUGH_MEMORY(14):系統沒有足夠的記憶體可供執行要求的工作。
                result = 14;
            }
            catch (Exception)
            {
                operationStatus = false;
                // ERROR_ACCESS_DENIED(5)：該 File/Device 無法存取。
                result = 5;
            }
            finally
            {
                if (pData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pData);
                }

                // A native call returned false without any exception being thrown. The result then
                // becomes the device's own error code, mapped to 2 or 5.
                if (operationStatus == false && result == 0)
                {
                    result = RealTekDataConverter.ToWin32ErrorCode(RealTekSataNativeMethods.RtAtaGetErrorCode(diskNumber));
                }
            }

            return result;
        }

        #region << 私用函式 (Private Function()) >>

        /// <summary>
        /// Reads SMART attributes through AtaSmart. Any attribute at all yields Summary, Smart and
        /// Optimization. Parsing the attributes then sets vendor and chip model, and a RealTek
        /// vendor also adds SecureErase. sourceFirmwareRevision plays no part in the result.
        /// </summary>
        static void RetrieveFeatureFlag(int sourceDiskDriveIndex, string sourceFirmwareRevision, out StorageControllerVendors destinationChipsetVendor, out RealTekControllerChipModels destinationChipset, out StorageControllerFeatureTypes destinationChipsetFeatureFlag)
        {
            Win32.SATA.AtaSmart ataSmart = null;
            IntPtr pDriveHandle = IntPtr.Zero;
            Win32.SATA.DriveAttributeValue[] driveAttributeValues = null;

            // The defaults are set before the try block because exceptions are swallowed below. A
            // failed open or read then leaves the results at Unknown and None.
            destinationChipsetVendor = StorageControllerVendors.Unknown;
            destinationChipset = RealTekControllerChipModels.Unknown;
            destinationChipsetFeatureFlag = StorageControllerFeatureTypes.None;

            try
            {
                ataSmart = new Win32.SATA.AtaSmart();
                pDriveHandle = ataSmart.OpenDrive(sourceDiskDriveIndex);
                driveAttributeValues = ataSmart.ReadSmartData(pDriveHandle, sourceDiskDriveIndex);

                // An empty attribute array leaves the flag at None, which makes
                // ReadCommonIdentifyData return without a result for this disk.
                if (driveAttributeValues.Count() > 0)
                {
                    destinationChipsetFeatureFlag = (StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.Optimization);

                    // 解析 Realtek 獨有 Smart Attribute。
                    RealtekStorageDataInternalConverter.Parse(driveAttributeValues.ToList(), out destinationChipsetVendor, out destinationChipset);

                    // 如果 Manufacturer 是 Realtek。
                    if (destinationChipsetVendor == StorageControllerVendors.RealTek)
                    {
                        destinationChipsetFeatureFlag = (destinationChipsetFeatureFlag | StorageControllerFeatureTypes.SecureErase);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // 如果 Device(Disk) 控制代碼已開啟。
                if (pDriveHandle != IntPtr.Zero)
                {
                    // The handle is closed only if OpenDrive returned one, so a disk that failed
                    // to open is not closed.
                    ataSmart.CloseHandle(pDriveHandle);
                }
            }
        }

        #endregion
    }
}
