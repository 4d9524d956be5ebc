/*
 * Enumerates RealTek NVMe drives through RealTekPCIeNativeMethods and wraps the per-drive
 * operations used on them: identify, SMART, global namespace ID, secure erase and firmware
 * download. Find goes through FindByVendorCommand, which gets disk numbers from
 * ReadDiskNumberTable and calls ReadCommonIdentifyData for each one; FindBySequenceNumber instead
 * tries indices 0 to count − 1. ReadCommonIdentifyData reads Identify Controller into a
 * caller-owned buffer and builds a PCIeIdentifyData. It takes the model and feature flags from the
 * firmware revision, appends a flash abbreviation through RetrieveFlashAbbreviation and fills
 * capacity from Identify Namespace. The int-returning methods use 0 for success, and most turn
 * exceptions into error codes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;

using Norrano.Win32;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    /// <summary>
    /// Stateless; every operation is static and the constructor does nothing.
    /// </summary>
    internal class RealTekPCIeCommand
    {
        #region Constants
        #endregion

        #region Constructors

        #region RealTekPCIeCommand() ~ Default Constructors
        public RealTekPCIeCommand()
        {
        }
        #endregion
        #endregion

        #region Attributes
        #endregion

        #region Operations

        #region Find
        /// <summary>
        /// sourceDiskDriveCount is passed on, but FindByVendorCommand never reads it; the drives
        /// come from the driver scan.
        /// </summary>
        public static int Find(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            return FindByVendorCommand(sourceDiskDriveCount, ref destinationIdentifyControllerDatas);
        }
        #endregion

        #region FindBySequenceNumber
        /// <summary>
        /// Probes indices 0 through sourceDiskDriveCount − 1 as physical addresses, so a count of 3
        /// tries 0, 1 and 2. A null list or a zero count returns 160, and the list is cleared
        /// before the count check, so it is empty on that return. Per-drive failures are skipped,
        /// so a finished loop returns 0 even when no drive matched.
        /// </summary>
        public static int FindBySequenceNumber(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            int error = 0;

            // 存放從驅動程式所規範的資料結構中, 讀取Identify Controller的資訊的非數實體記憶體 ~ Allocated buffer.
            IntPtr pIdentifyControllerUnmanagedMemoryBuffer = IntPtr.Zero;

            // 存放從驅動程式所規範的資料結構中, 讀取Identify Namespace的資訊的非數實體記憶體 ~ Allocated buffer.
            IntPtr pIdentifyNamespaceUnmanagedMemoryBuffer = IntPtr.Zero;

            // 初始化 Identify Controller 記憶體大小 ~ Buffer size : Identify Controller.
            int identifyControllerUnmanagedMemoryBufferSize = (int)BufferSize.Pciei_Identify_Ctrl;

            // 指名失敗
            if (destinationIdentifyControllerDatas == null)
            {
                error = 160;

                return error;
            }

            // 不管來源參數是什麼, 既然指名新的集合, 就先該集合清除乾淨
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                destinationIdentifyControllerDatas.Clear();
            }

            // 返回，沒什麼好做的。因為使用者不想知道任何資訊
            if (sourceDiskDriveCount == 0)
            {
                error = 160;
                return error;
            }

            // 開始讀取驅動程式所提供的裝置
            try
            {
                pIdentifyControllerUnmanagedMemoryBuffer = Marshal.AllocHGlobal(identifyControllerUnmanagedMemoryBufferSize); // allocated buffer.
                // The namespace buffer is also given the Identify Controller size; both buffers
                // are reused for every drive and freed once in finally.
                pIdentifyNamespaceUnmanagedMemoryBuffer = Marshal.AllocHGlobal(identifyControllerUnmanagedMemoryBufferSize); // allocated buffer.

                for (int diskDriveIndex = 0; diskDriveIndex < sourceDiskDriveCount; diskDriveIndex++)
                {
                    PCIeIdentifyData readedIdentifyData = null;

                    error = ReadCommonIdentifyData(diskDriveIndex,
                        pIdentifyControllerUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize,
                        pIdentifyNamespaceUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize,
                        out readedIdentifyData);

                    if (error == 0)
                    {
                        // ReadCommonIdentifyData returns 0 with null data when Identify Controller
                        // fails, so this null check is what leaves such drives out.
                        if (readedIdentifyData != null)
                        {
                            destinationIdentifyControllerDatas.Add(readedIdentifyData);
                        }
                    }
                }

                error = 0;
            }
            catch (Exception ex)
            {
                error = 5;
            }
            finally
            {
                if (pIdentifyControllerUnmanagedMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyControllerUnmanagedMemoryBuffer);
                }

                if (pIdentifyNamespaceUnmanagedMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyNamespaceUnmanagedMemoryBuffer);
                }
            }

            return error;
        }
        #endregion

        #region FindByVendorCommand
        /// <summary>
        /// Works like FindBySequenceNumber, but the addresses come from ReadDiskNumberTable, so
        /// only drives the driver reports are queried. The bool from ReadDiskNumberTable is
        /// ignored. After a failed scan the list stays empty, nothing is allocated, and 0 is
        /// returned with an empty destination.
        /// </summary>
        public static int FindByVendorCommand(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            int error = 0;

            List<int> currentDiskDrives = null;

            // 存放從驅動程式所規範的資料結構中, 讀取Identify Controller的資訊的非數實體記憶體 ~ Allocated buffer.
            IntPtr pIdentifyControllerUnmanagedMemoryBuffer = IntPtr.Zero;

            // 存放從驅動程式所規範的資料結構中, 讀取Identify Namespace的資訊的非數實體記憶體 ~ Allocated buffer.
            IntPtr pIdentifyNamespaceUnmanagedMemoryBuffer = IntPtr.Zero;

            // 初始化 Identify Controller 記憶體大小 ~ Buffer size : Identify Controller.
            int identifyControllerUnmanagedMemoryBufferSize = (int)BufferSize.Pciei_Identify_Ctrl;

            // 指名失敗
            if (destinationIdentifyControllerDatas == null)
            {
                error = 160;

                return error;
            }

            // 不管來源參數是什麼, 既然指名新的集合, 就先該集合清除乾淨
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                destinationIdentifyControllerDatas.Clear();
            }

            // 開始讀取驅動程式所提供的裝置
            try
            {
                currentDiskDrives = new List<int>();
                ReadDiskNumberTable(ref currentDiskDrives);

                if (currentDiskDrives.Count > 0)
                {
                    // Allocated only when at least one drive was found; the finally checks for
                    // IntPtr.Zero, so the no-drive path frees nothing.
                    pIdentifyControllerUnmanagedMemoryBuffer = Marshal.AllocHGlobal(identifyControllerUnmanagedMemoryBufferSize); // allocated buffer.
                    pIdentifyNamespaceUnmanagedMemoryBuffer = Marshal.AllocHGlobal(identifyControllerUnmanagedMemoryBufferSize); // allocated buffer.

                    for (int loopCounter = 0; loopCounter < currentDiskDrives.Count; loopCounter++)
                    {
                        PCIeIdentifyData readedIdentifyData = null;

                        // Each entry is a driver-reported disk number, which becomes the physical
                        // address stored in that drive's PCIeIdentifyData.
                        error = ReadCommonIdentifyData(currentDiskDrives[loopCounter],
                            pIdentifyControllerUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize,
                            pIdentifyNamespaceUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize,
                            out readedIdentifyData);

                        if (error == 0)
                        {
                            if (readedIdentifyData != null)
                            {
                                destinationIdentifyControllerDatas.Add(readedIdentifyData);
                            }
                        }
                    }
                }

                error = 0;
            }
            catch (Exception ex)
            {
                error = 5;
            }
            finally
            {
                if (pIdentifyControllerUnmanagedMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyControllerUnmanagedMemoryBuffer);
                }

                if (pIdentifyNamespaceUnmanagedMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyNamespaceUnmanagedMemoryBuffer);
                }
            }

            return error;
        }
        #endregion

        #region ReadDiskNumberTable
        /// <summary>
        /// Asks RtNvmeScanDisk for disk numbers in a fixed 16-entry array and copies the first
        /// diskDriveCount of them into the list, which is cleared first. Returns false for a null
        /// list or a failed scan, leaving the list empty in the second case. A reported count above
        /// 16 would index past the array and throw.
        /// </summary>
        public static bool ReadDiskNumberTable(ref List<int> pCurrentDiskNumberTable)
        {
            bool isSucceess = false;

            int[] diskDriveNumbers = new int[16];
            int diskDriveCount = 0;

            if (pCurrentDiskNumberTable == null)
            {
                return isSucceess;
            }

            if (pCurrentDiskNumberTable.Count > 0)
            {
                pCurrentDiskNumberTable.Clear();
            }

            isSucceess = RealTekPCIeNativeMethods.RtNvmeScanDisk(diskDriveNumbers, ref diskDriveCount);

            if (!isSucceess)
            {
                return isSucceess;
            }

            for (int diskDriveIndex = 0; diskDriveIndex < diskDriveCount; diskDriveIndex++)
            {
                pCurrentDiskNumberTable.Add(diskDriveNumbers[diskDriveIndex]);
            }

            return isSucceess;
        }
        #endregion

        #region ReadCommonIdentifyData
        /// <summary>
        /// Checks whether a drive answers the RealTek NVMe identify call and, if it does, builds
        /// its PCIeIdentifyData. The buffers belong to the caller and are neither allocated nor
        /// freed here. An identify failure returns 0 with a null output, which the Find methods
        /// filter out. A later exception returns 5, possibly with a partly filled output that
        /// callers skip because the code is nonzero.
        /// </summary>
        public static int ReadCommonIdentifyData(int sourceDiskDriveIndex,
            IntPtr sourceIdentifyControllerUnmanagedMemoryBuffer, int sourceIdentifyControllerUnmanagedMemoryBufferSize,
            IntPtr sourceIdentifyNamespaceUnmanagedMemoryBuffer, int sourceIdentifyNamespaceUnmanagedMemoryBufferSize,
            out PCIeIdentifyData destinationIdentifyControllerData)
        {
            int error = 0;

            ADMIN_IDENTIFY_CONTROLLER identifyControllerData;
            ADMIN_IDENTIFY_NAMESPACE identifyNamespaceData;

            IntPtr pIdentifyControllerUnmanagedMemoryBuffer = IntPtr.Zero; // 存放從驅動程式所規範的資料結構中, 讀取Identify Controller的資訊的非數實體記憶體 ~ Allocated buffer.
            IntPtr pIdentifyNamespaceUnmanagedMemoryBuffer = IntPtr.Zero; // 存放從驅動程式所規範的資料結構中, 讀取Identify Namespace的資訊的非數實體記憶體 ~ Allocated buffer.

            int identifyControllerUnmanagedMemoryBufferSize = 0;
            int identifyNamespaceUnmanagedMemoryBufferSize = 0;

            RealTekCommandInterfaceTypes foundCommandInterfaceType = RealTekCommandInterfaceTypes.Unknown;

            int targetPhysicalAddress = 0;

            string sourceFlashAbbreviation = string.Empty;

            RealTekControllerChipModels targetControllerModel = RealTekControllerChipModels.Unknown;

            RealTekControllerChipModels sourceDefaultControllerModel = RealTekControllerChipModels.Unknown;

            destinationIdentifyControllerData = null;

            // The disk index doubles as the physical address that ReadSmartAttribute, SecureErase
            // and WriteFirmware later read from the stored data.
            targetPhysicalAddress = sourceDiskDriveIndex;

            pIdentifyControllerUnmanagedMemoryBuffer = sourceIdentifyControllerUnmanagedMemoryBuffer;
            pIdentifyNamespaceUnmanagedMemoryBuffer = sourceIdentifyNamespaceUnmanagedMemoryBuffer;

            identifyControllerUnmanagedMemoryBufferSize = sourceIdentifyControllerUnmanagedMemoryBufferSize;
            identifyNamespaceUnmanagedMemoryBufferSize = sourceIdentifyNamespaceUnmanagedMemoryBufferSize;

            try
            {
                identifyControllerData = new ADMIN_IDENTIFY_CONTROLLER();
                identifyNamespaceData = new ADMIN_IDENTIFY_NAMESPACE();

                // Only the PCIe_NVME interface is tried; a successful Identify Controller is what
                // marks the drive as one this class handles.
                if (ReadIdentifyController(targetPhysicalAddress, RealTekCommandInterfaceTypes.PCIe_NVME, pIdentifyControllerUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize, ref identifyControllerData) == 0)
                {
                    // 明確的指名發現的控制介面為何種
                    foundCommandInterfaceType = RealTekCommandInterfaceTypes.PCIe_NVME;
                }
                else
                {
                    foundCommandInterfaceType = RealTekCommandInterfaceTypes.Unknown;
                }

                // 可是, 失敗就運行失敗的流程 ~ But failure is running process failed.
                if (foundCommandInterfaceType == RealTekCommandInterfaceTypes.Unknown)
                {
                    // 無法與韌體溝通, 便不是此韌體設計下的控制電路
                    return error;
                }

                // 儲存讀取之識別控制器檔與命名空間檔。
                destinationIdentifyControllerData = new PCIeIdentifyData()
                {
                    // 實體編號 ~ 不須透過Convert得來
                    PhysicalAddress = targetPhysicalAddress,

                    // 韌體版號 ~ 以下需要透過Convert得來.
                    FirmwareRevision = CommonByteArrayConverter.ToString(identifyControllerData.FR),

                    // 模組型號 ~ 需要透過Convert得來
                    ModelNumber = CommonByteArrayConverter.ToString(identifyControllerData.MN),

                    // 序號 ~ 需要透過Convert得來.
                    SerialNumber = CommonByteArrayConverter.ToString(identifyControllerData.SN),

                    // 控制電路介面型式 ~ 需要透過Convert得來.
                    ConnectInterface = (int)foundCommandInterfaceType,

                    // 供應商
                    VendorID = identifyControllerData.VID,

                    // 控制電路模組
                    ControllerID = 5762,

                    // 強制開啟驅動程式功能旗標
                    FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart,
                };

                // Passed to ToModel as the default model.
                sourceDefaultControllerModel = RealTekControllerChipModels.Unknown;

                // PCIeIdentifyData的驅動程式功能旗標在建構之默認為關閉SES0與FU這兩個功能, 讓shell在這裡開啟
                targetControllerModel = RealTekPCIeFirmwareVersion.ToModel(destinationIdentifyControllerData.FirmwareRevision, sourceDefaultControllerModel);

                // The initial ControllerID of 5762 stays for Unknown and RTS5762; any other model
                // replaces it with that enum value's integer.
                switch (targetControllerModel)
                {
                    case RealTekControllerChipModels.Unknown:
                    case RealTekControllerChipModels.RTS5762:
                        {

                        }
                        break;
                    default:
                        {
                            // 儲存控制器相關辨識
                            destinationIdentifyControllerData.ControllerID = (int)targetControllerModel;
                        }
                        break;
                }

                // Secure erase is enabled for every firmware except revisions that begin with
                // "V9002s" in any letter case; the test uses the plain revision, before a flash
                // abbreviation is appended below.
                if (!destinationIdentifyControllerData.FirmwareRevision.StartsWith("V9002s", StringComparison.OrdinalIgnoreCase))
                {
                    destinationIdentifyControllerData.FeatureFlag |= StorageControllerFeatureTypes.SecureErase;
                }

                destinationIdentifyControllerData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;

                // LPA bit 0 picks the value, so LPA 0x03 gives 1 and LPA 0x02 gives uint.MaxValue
                // (0xFFFFFFFF); ReadGlobaleNamespaceID uses the same rule.
                destinationIdentifyControllerData.GlobaleNamespaceID = ((identifyControllerData.LPA & 1) == 1) ? 0x00000001 : uint.MaxValue;

                // Optional NVMe Command Support
                destinationIdentifyControllerData.OptionalNVMCommandSupported = PCIeConverter.ToOptionalNVMCommandSupported(identifyControllerData.ONCS);

                // Runs after ToModel because the model selects the flash-ID reader; only RTS5762
                // and RTS5772 drives get an abbreviation, and on success the revision becomes, for
                // example, "A1_B2".
                if (RetrieveFlashAbbreviation(targetPhysicalAddress, destinationIdentifyControllerData.FirmwareRevision, targetControllerModel, out sourceFlashAbbreviation))
                {
                    if (!string.IsNullOrEmpty(sourceFlashAbbreviation) && !string.IsNullOrWhiteSpace(sourceFlashAbbreviation))
                    {
                        destinationIdentifyControllerData.FirmwareRevision = sourceFlashAbbreviation;
                    }
                }

                // Namespace failures are contained here so the drive is still returned; a nonzero
                // result leaves Capacity at whatever PCIeIdentifyData holds by default.
                try
                {
                    if (ReadIdentifyNamespace(targetPhysicalAddress, foundCommandInterfaceType, sourceIdentifyNamespaceUnmanagedMemoryBuffer, sourceIdentifyNamespaceUnmanagedMemoryBufferSize, ref identifyNamespaceData) == 0)
                    {
                        // Set : Total bytes storage capacity
                        destinationIdentifyControllerData.Capacity = (double)CommonIdentifyData.CalculateCapacity(identifyNamespaceData);
                    }
                }
                catch
                {
                    destinationIdentifyControllerData.Capacity = 0;
                }

                return 0;
            }
            catch (Exception ex)
            {
                error = 5;
            }

            return error;
        }
        #endregion

        #region ReadSmartAttribute
        /// <summary>
        /// Reads 512 SMART bytes with RtNvmeReadSmart, copies them into a managed array and
        /// converts that to STANDARD_SMART. Returns NO_ERROR on success and the driver error mapped
        /// by RealTekDataConverter on failure. Allocation failure gives ERROR_OUTOFMEMORY, and any
        /// other exception, such as a null identifyDeviceData, gives 5. pCurrentSmartAttribute is
        /// assigned only on success.
        /// </summary>
        public static int ReadSmartAttribute(CommonIdentifyData identifyDeviceData,
                                            ref STANDARD_SMART pCurrentSmartAttribute)
        {
            int error = 0;

            int targetPhysicalAddress = 0;

            IntPtr ptrBody = IntPtr.Zero;

            // 結構大小保留512個Byte
            Byte[] ioctl_gdp_smart_rawbuffer = null;
            int ioctl_gdp_smart_rawbuffer_size = 512;

            try
            {
                targetPhysicalAddress = identifyDeviceData.PhysicalAddress;
                ptrBody = Marshal.AllocHGlobal(ioctl_gdp_smart_rawbuffer_size);

                if (ptrBody == IntPtr.Zero)
                {
                    error = Win32ErrorCode.ERROR_OUTOFMEMORY;
                    return error;
                }

                if (RealTekPCIeNativeMethods.RtNvmeReadSmart(targetPhysicalAddress, ptrBody, ioctl_gdp_smart_rawbuffer_size))
                {
                    ioctl_gdp_smart_rawbuffer = new byte[ioctl_gdp_smart_rawbuffer_size];

                    Marshal.Copy(ptrBody,
                        ioctl_gdp_smart_rawbuffer,
                        0,
                        ioctl_gdp_smart_rawbuffer_size);

                    pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref ioctl_gdp_smart_rawbuffer);

                    error = Win32ErrorCode.NO_ERROR;
                }
                else
                {
                    error = RealTekDataConverter.ToWin32ErrorCode(RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetPhysicalAddress));
                }
            }
            catch (OutOfMemoryException ex)
            {
                error = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception ex)
            {
                error = 5;
            }
            finally
            {
                if (ptrBody != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrBody);
                }
            }

            return error;
        }
        #endregion

        #region ReadGlobaleNamespaceID
        /// <summary>
        /// Reads Identify Controller into its own buffer and applies the same LPA bit 0 rule as
        /// ReadCommonIdentifyData. Any identify failure returns 55 instead of the underlying code,
        /// and an exception returns 5; in both cases the out value stays 0.
        /// </summary>
        public static int ReadGlobaleNamespaceID(int sourceDiskDriveIndex,
                                                RealTekCommandInterfaceTypes sourceCommandInterfaceType,
                                                out uint destinationGlobaleNamespaceID)
        {
            int error = 0;

            ADMIN_IDENTIFY_CONTROLLER identifyControllerData;

            IntPtr pIdentifyControllerUnmanagedMemoryBuffer = IntPtr.Zero; // 存放從驅動程式所規範的資料結構中, 讀取Identify Controller的資訊的非數實體記憶體 ~ Allocated buffer.

            int identifyControllerUnmanagedMemoryBufferSize = 0;

            destinationGlobaleNamespaceID = 0;

            try
            {
                identifyControllerData = new ADMIN_IDENTIFY_CONTROLLER();

                identifyControllerUnmanagedMemoryBufferSize = (int)BufferSize.Pciei_Identify_Ctrl;
                pIdentifyControllerUnmanagedMemoryBuffer = Marshal.AllocHGlobal(identifyControllerUnmanagedMemoryBufferSize); // allocated buffer.

                // 判斷是不是屬於本組韌體
                error = ReadIdentifyController(sourceDiskDriveIndex, sourceCommandInterfaceType, pIdentifyControllerUnmanagedMemoryBuffer, identifyControllerUnmanagedMemoryBufferSize, ref identifyControllerData);

                if (error != 0)
                {
                    error = 55;

                    return error;
                }

                destinationGlobaleNamespaceID = ((identifyControllerData.LPA & 1) == 1) ? 0x00000001 : uint.MaxValue;

                error = 0;
            }
            catch (Exception ex)
            {
                error = 5;
            }
            finally
            {
                if (pIdentifyControllerUnmanagedMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyControllerUnmanagedMemoryBuffer);
                }
            }

            return error;
        }

        #endregion

        #region ReadIdentifyController
        /// <summary>
        /// Calls RtNvmeIdentifyCtrl into the caller's unmanaged buffer, copies it to a managed
        /// array and converts that to ADMIN_IDENTIFY_CONTROLLER. The buffer must be non-zero with a
        /// non-zero size, or ERROR_INVALID_HANDLE is returned, and it is not freed here.
        /// sourceCommandInterface is not read, so the NVMe call is made for any value. The ref
        /// struct is replaced only on success.
        /// </summary>
        public static int ReadIdentifyController(int sourceDiskDriveIndex,
                                                RealTekCommandInterfaceTypes sourceCommandInterface,
                                                IntPtr sourceUnmanagedMemoryBuffer, int sourceUnmanagedMemoryBufferSize,
                                                ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            int error = 0;

            int physicalAddress = 0;

            byte[] pIdentifyControllerUnmanageBuffer = null;
            IntPtr pIdentifyControllerUnmanageMemoryBuffer = IntPtr.Zero;
            int identifyControllerUnmanageMemoryBufferSize = 0;

            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                error = Win32ErrorCode.ERROR_INVALID_HANDLE;

                return error;
            }

            pIdentifyControllerUnmanageMemoryBuffer = sourceUnmanagedMemoryBuffer;
            identifyControllerUnmanageMemoryBufferSize = sourceUnmanagedMemoryBufferSize;

            try
            {
                pIdentifyControllerUnmanageBuffer = new byte[identifyControllerUnmanageMemoryBufferSize];

                physicalAddress = sourceDiskDriveIndex;

                // The caller's size is passed to the driver, and the copy below reads back exactly
                // that many bytes.
                if (RealTekPCIeNativeMethods.RtNvmeIdentifyCtrl(physicalAddress, pIdentifyControllerUnmanageMemoryBuffer, identifyControllerUnmanageMemoryBufferSize))
                {
                    // 搬拷IdentifyController之資訊
                    Marshal.Copy(pIdentifyControllerUnmanageMemoryBuffer,
                        pIdentifyControllerUnmanageBuffer,
                        0,
                        identifyControllerUnmanageMemoryBufferSize);

                    pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref pIdentifyControllerUnmanageBuffer);

                    error = 0;
                }
                else
                {
                    // The error code is read for the same address right after the failure and
                    // mapped to a Win32 code.
                    error = RealTekDataConverter.ToWin32ErrorCode(RealTekPCIeNativeMethods.RtNvmeGetErrorCode(physicalAddress));
                }
            }
            catch (Exception ex)
            {
                error = 5;
            }

            return error;
        }
        #endregion

        #region ReadIdentifyNamespace
        /// <summary>
        /// Follows the same flow as ReadIdentifyController, using RtNvmeIdentifyNs and
        /// ADMIN_IDENTIFY_NAMESPACE; the interface argument is likewise not read.
        /// </summary>
        public static int ReadIdentifyNamespace(int sourceDiskDriveIndex,
                                                RealTekCommandInterfaceTypes sourceCommandInterface,
                                                IntPtr sourceUnmanagedMemoryBuffer, int sourceUnmanagedMemoryBufferSize,
                                                ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace)
        {
            int error = 0;

            int physicalAddress = 0;

            byte[] pIdentifyNamespaceUnmanageBuffer = null;
            IntPtr pIdentifyNamespaceUnmanageMemoryBuffer = IntPtr.Zero;
            int identifyNamespaceUnmanageMemoryBufferSize = 0;

            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                error = Win32ErrorCode.ERROR_INVALID_HANDLE;

                return error;
            }

            pIdentifyNamespaceUnmanageMemoryBuffer = sourceUnmanagedMemoryBuffer;
            identifyNamespaceUnmanageMemoryBufferSize = sourceUnmanagedMemoryBufferSize;

            try
            {
                pIdentifyNamespaceUnmanageBuffer = new byte[identifyNamespaceUnmanageMemoryBufferSize];

                physicalAddress = sourceDiskDriveIndex;

                if (RealTekPCIeNativeMethods.RtNvmeIdentifyNs(physicalAddress, pIdentifyNamespaceUnmanageMemoryBuffer, identifyNamespaceUnmanageMemoryBufferSize))
                {
                    // 搬拷IdentifyNamespace之資訊
                    Marshal.Copy(pIdentifyNamespaceUnmanageMemoryBuffer,
                        pIdentifyNamespaceUnmanageBuffer,
                        0,
                        identifyNamespaceUnmanageMemoryBufferSize);

                    pCurrentIdentifyNamespace = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_NAMESPACE>(ref pIdentifyNamespaceUnmanageBuffer);

                    error = 0;
                }
                else
                {
                    error = RealTekDataConverter.ToWin32ErrorCode(RealTekPCIeNativeMethods.RtNvmeGetErrorCode(physicalAddress));
                }
            }
            catch (Exception ex)
            {
                error = 5;
            }

            return error;
        }
        #endregion

        #region SecureErase
        /// <summary>
        /// Calls RtNvmeSES0Erase on the drive's physical address and returns 0 on success or the
        /// mapped driver error; exceptions, including a null identifyDeviceData, return 5.
        /// </summary>
        public static int SecureErase(CommonIdentifyData identifyDeviceData)
        {
            int error = 0;

            int targetPhysicalAddress = 0;

            try
            {
                targetPhysicalAddress = identifyDeviceData.PhysicalAddress;

                if (!RealTekPCIeNativeMethods.RtNvmeSES0Erase(targetPhysicalAddress))
                {
                    error = RealTekDataConverter.ToWin32ErrorCode(RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetPhysicalAddress));
                }
            }
            catch (Exception ex)
            {
                error = 5;
            }

            return error;
        }
        #endregion

        #region WriteFirmware
        /// <summary>
        /// Reads the whole image file and hands it to the address-based overload; nothing here
        /// catches, so a missing file or a null identifyDeviceData throws to the caller.
        /// </summary>
        public static int WriteFirmware(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            Byte[] newFirmwareBinaryBuffer = null;

            RealTekControllerChipModels currentModel = (RealTekControllerChipModels)identifyDeviceData.ControllerID;

            newFirmwareBinaryBuffer = File.ReadAllBytes(newFirmwareBinaryFilePath);

            return WriteFirmware(identifyDeviceData.PhysicalAddress, newFirmwareBinaryBuffer);
        }


        /// <summary>
        /// Sends the image in 16384-byte blocks at increasing offsets, then activates it only if
        /// every block succeeded. The last block carries whatever remains: with a 40000-byte image,
        /// 2 full blocks (32768 bytes) and one block of 7232 bytes go out.
        /// </summary>
        public static int WriteFirmware(int sourcePhysicalAddress, byte[] firmwareRawDataBuffer)
        {
            bool isSucceeded = false;
            int error = 0;

            int targetPhysicalAddress = 0;

            string message = string.Empty;

            IntPtr ptrFirmwareRawDataBufferMemoryBuffer = IntPtr.Zero;

            int firmwareRawDataBufferSize = 0;

            int quotient = 0;
            int bufferOffset = 0;
            int eachBlockBufferSize = 0;

            // An empty image is rejected before any allocation; a null array throws from Count(),
            // since this check sits outside the try.
            if (firmwareRawDataBuffer.Count() == 0)
            {
                error = Win32ErrorCode.ERROR_INVALID_PARAMETER;

                return error;
            }

            targetPhysicalAddress = sourcePhysicalAddress;

            firmwareRawDataBufferSize = firmwareRawDataBuffer.Count();

            try
            {
                byte[] temporaryRawDataBuffer = firmwareRawDataBuffer;

                // The image is copied once into unmanaged memory, and each block is then a pointer
                // offset into that copy.
                ptrFirmwareRawDataBufferMemoryBuffer = Marshal.AllocHGlobal(firmwareRawDataBufferSize);

                Marshal.Copy(temporaryRawDataBuffer,
                    0,
                    ptrFirmwareRawDataBufferMemoryBuffer,
                    firmwareRawDataBufferSize);

                eachBlockBufferSize = 16384;
                // Ceiling division: 16384 bytes give (16384 + 16383) / 16384 = 1 block, while
                // 16385 bytes give 2 blocks, the last carrying 1 byte.
                quotient = (firmwareRawDataBufferSize + eachBlockBufferSize - 1) / eachBlockBufferSize;
                bufferOffset = 0;

                // When the image is smaller than one block it is sent as a single shorter block.
                for (int countNumber = 0; countNumber < quotient; countNumber++)
                {
                    if (countNumber > 0)
                    {
                        // bufferOffset is both the pointer offset and the device offset, so block
                        // n goes out at n × 16384, for example 32768 for the third block.
                        bufferOffset = countNumber * eachBlockBufferSize;
                    }

                    IntPtr ptrOffset = IntPtr.Add(ptrFirmwareRawDataBufferMemoryBuffer, bufferOffset);

                    // Keeps the last block inside the image: with 20000 bytes, the second block at
                    // offset 16384 carries 3616 bytes.
                    int currentBlockBufferSize = Math.Min(eachBlockBufferSize, firmwareRawDataBufferSize - bufferOffset);

                    isSucceeded = RealTekPCIeNativeMethods.RtNvmeFwDownload(targetPhysicalAddress,
                        bufferOffset,
                        ptrOffset,
                        currentBlockBufferSize);

                    if (!isSucceeded)
                    {
                        message = string.Format("Break in for-loop procedure, because RtAtaFwDownload is failed. ({0} of {1})", countNumber, quotient);
                        break;
                    }
                }

                // RtNvmeFwActive runs once, after the last block, and its result decides success;
                // when any block failed, activation is skipped and isSucceeded keeps that failure.
                if (isSucceeded)
                {
                    isSucceeded = RealTekPCIeNativeMethods.RtNvmeFwActive(targetPhysicalAddress);
                }
            }
            catch (OutOfMemoryException ex)
            {
                isSucceeded = false;

                error = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception ex)
            {
                isSucceeded = false;

                error = 5;
            }
            finally
            {
                if (ptrFirmwareRawDataBufferMemoryBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrFirmwareRawDataBufferMemoryBuffer);
                }

                // The driver's last error is read only when no exception set a code, so download
                // or activation failures return the mapped driver code while exceptions keep
                // ERROR_OUTOFMEMORY or 5.
                if (!isSucceeded)
                {
                    if (error == 0)
                    {
                        error = RealTekDataConverter.ToWin32ErrorCode(RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetPhysicalAddress));
                    }
                }
            }

            return error;
        }

        #endregion

        #region RetrieveFlashAbbreviation
        /// <summary>
        /// Chooses the flash-ID lookup by controller model: RTS5762 uses the static
        /// RealTekRts5762PCIeCommand helper, and RTS5772 uses a new RealTekRts5772PCIeCommandEx
        /// instance. Any other model returns false with an empty out value, which leaves the
        /// caller's revision unchanged.
        /// </summary>
        private static bool RetrieveFlashAbbreviation(int targetDiskDriveIndex, string targetDiskDriveFirmwareRevision, RealTekControllerChipModels targetDiskDriveControllerModel, out string combineFirmwareRevision)
        {
            bool isSucceeded = false;

            combineFirmwareRevision = string.Empty;

            switch (targetDiskDriveControllerModel)
            {
                case RealTekControllerChipModels.RTS5762:
                    {
                        isSucceeded = RealTekRts5762PCIeCommand.GetFlashAbbreviation(targetDiskDriveIndex, targetDiskDriveFirmwareRevision, out combineFirmwareRevision);
                    }
                    break;
                case RealTekControllerChipModels.RTS5772:
                    {
                        RealTekRts5772PCIeCommandEx realTekRts5772PCIeCommandEx = new RealTekRts5772PCIeCommandEx();

                        isSucceeded = realTekRts5772PCIeCommandEx.GetFlashAbbreviation(targetDiskDriveIndex, targetDiskDriveFirmwareRevision, out combineFirmwareRevision);
                    }
                    break;
            }

            return isSucceeded;
        }
        #endregion

        #endregion
    }
}
