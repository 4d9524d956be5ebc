using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe
{ 
/// <summary>
/// Wraps the vendor native library for PS5008 drives. Every method returns a ResultType code as int
/// rather than throwing, and each probe tries the plain NVMe interface first and then the
/// SCSI-wrapped NVMe interface.
/// </summary>
internal static class PhisonPCIeCommandE8 
    {
        /// <summary>
        /// Searches a list of identify controller data using a list of physical disk drive informations on a system.
        /// </summary>
        /// <param name="sourceDiskDriveCount">The number of references to the Source DiskDrive Infomation</param>
        /// <param name="destinationIdentifyControllerDatas">The destination storage device identify controller datas found in the payload for a specified controller</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int Find(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // Starts as Success, so a count that yields no readable drive still returns Success
            // with an empty list.
            var functionResult = (int)ResultType.Success;
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            // The same size is used for both the controller and the namespace buffers, so each
            // identify structure must fit in Pciei_Identify_Ctrl bytes.
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;
            if (destinationIdentifyControllerDatas == null)
            {
                functionResult = (int)ResultType.InvalidParameter;
                return functionResult;
            }


            // The caller's list is cleared before the count is validated, so a count of zero still
            // leaves it empty.
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                // Clean list : Empty Collection 
                destinationIdentifyControllerDatas.Clear();
            }
            // Only zero is rejected here. A negative count skips the loop and returns Success with
            // an empty list.
            if (sourceDiskDriveCount == 0)
            {
                functionResult = (int)ResultType.InvalidParameter;
                return functionResult;
            }

            try
            {
                // The two buffers are allocated once and reused for every drive index, so each
                // read overwrites the last one. RetrieveIdentifyData copies the bytes out before
                // the next iteration.
                unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);
                unmanagedMemoryBufferForNamespace = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);
                PCIeIdentifyData currentDatum = null;
                // Indices run from 0 to count minus 1. A drive that fails to answer on both
                // interfaces is skipped silently, and the scan goes on.
                for (int deviceIndex = 0; deviceIndex < sourceDiskDriveCount; deviceIndex++)
                {
                    currentDatum = null;
                    

                    if (RetrieveIdentifyData(deviceIndex
                                             , unmanagedMemoryBufferForController
                                             , unmanagedMemoryBufferSizeForIdentify
                                             , unmanagedMemoryBufferForNamespace
                                             , unmanagedMemoryBufferSizeForIdentify
                                             , out currentDatum) == (int)ResultType.Success)
                    {
                        if (currentDatum != null)
                        {
                            destinationIdentifyControllerDatas.Add(currentDatum);
                        }
                    }
                }

                functionResult = (int)ResultType.Success;
            }
            catch (Exception exception)
            {
                // An exception ends the scan, but the list keeps the drives added before it, so
                // the caller may get partial results together with OperationFailure.
                Console.WriteLine(exception);
                functionResult = (int)ResultType.OperationFailure;
            }
            finally
            {
                // The finally block frees both buffers on every path. An AllocHGlobal failure
                // throws before the pointer is set, so a zero pointer means nothing was allocated.
                if (unmanagedMemoryBufferForController != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
                }

                if (unmanagedMemoryBufferForNamespace != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForNamespace);
                }
            }
            return functionResult;
        }

        /// <summary>
        /// Searches a list of identify controller data using a list of physical disk drive informations on a system.
        /// </summary>
        /// <param name="sourceDiskDriveInfos">Source list of physical disk drive informations</param>
        /// <param name="destinationIdentifyControllerDatas">The destination storage device identify controller datas found in the payload for a specified controller</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int Find(List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            var functionResult = (int)ResultType.Success;
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;
            if (destinationIdentifyControllerDatas == null)
            {
                functionResult = (int)ResultType.InvalidParameter;
                return functionResult;
            }

            // The list is cleared before the source list is validated, so a null or empty source
            // also leaves the caller's list empty.
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                // Clean list : Empty Collection 
                destinationIdentifyControllerDatas.Clear();
            }

            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0)
            {
                functionResult = (int)ResultType.InvalidParameter;
                return functionResult;
            }

            try
            {
                unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);
                unmanagedMemoryBufferForNamespace = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);

                PCIeIdentifyData currentDatum = null;
                // Uses each entry's Index, not its position in the list, so the list may be sparse
                // or out of order.
                foreach(var deviceInfo in sourceDiskDriveInfos)
                {
                    currentDatum = null;
                    if (RetrieveIdentifyData(deviceInfo.Index
                                             , unmanagedMemoryBufferForController
                                             , unmanagedMemoryBufferSizeForIdentify
                                             , unmanagedMemoryBufferForNamespace
                                             , unmanagedMemoryBufferSizeForIdentify
                                             , out currentDatum) == (int)ResultType.Success)
                    {
                        if (currentDatum != null)
                        {
                            destinationIdentifyControllerDatas.Add(currentDatum);
                        }
                    }
                }

                functionResult = (int)ResultType.Success;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                functionResult = (int)ResultType.OperationFailure;
            }
            finally
            {
                if (unmanagedMemoryBufferForController != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
                }

                if (unmanagedMemoryBufferForNamespace != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForNamespace);
                }
            }
            return functionResult;
        }

        /// <summary>
        /// Searches storage device data using disk drive index, and outputs storage device identify controller data to destination class object
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="destinationIdentifyControllerData">The destination a storage device identify controller data to the payload for a specified controller</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int Find(int sourceDiskDriveIndex
                                , out PCIeIdentifyData destinationIdentifyControllerData)
        {
            var functionResult = (int)ResultType.Success;
            ADMIN_IDENTIFY_CONTROLLER currentIdentifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            ADMIN_IDENTIFY_NAMESPACE currentIdentityNamespace = default(ADMIN_IDENTIFY_NAMESPACE);
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;
            // The disk index is passed straight through as the native physical address. Native
            // calls cast it to byte, so indices above 255 wrap around.
            var physicalAddress = 0;
            var commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
            PCIeIdentifyData currentIdentifyControllerData = null;
            destinationIdentifyControllerData = null;
            try
            {
                unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);
                unmanagedMemoryBufferForNamespace = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);

                physicalAddress = sourceDiskDriveIndex;
                // Tries native NVMe first and falls back to SCSI-wrapped NVMe. The interface that
                // answers is recorded, and later namespace, SMART and firmware calls must reuse
                // it.
                var identifyControllerAvailable = ReadIdentifyController(physicalAddress
                                                                         , PhisonCommandInterfaceTypes.PCIe_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentify
                                                                         , ref currentIdentifyController);
                if (identifyControllerAvailable == (int)ResultType.Success)
                {
                    commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_NVME;
                }
                else
                {
                    identifyControllerAvailable = ReadIdentifyController(physicalAddress
                                                                         , PhisonCommandInterfaceTypes.PCIe_SCSI_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentify
                                                                         , ref currentIdentifyController);
                    if (identifyControllerAvailable == (int)ResultType.Success)
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_SCSI_NVME;
                    }
                    else
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
                    }
                }
                if(commandTypeFlag == PhisonCommandInterfaceTypes.Unknown)
                {
                    // Reports NoDataDetected when neither interface answers, where
                    // RetrieveIdentifyData reports InvalidOperation for the same case.
                    functionResult = (int)ResultType.NoDataDetected;
                    return functionResult;
                }
                currentIdentifyControllerData = new PCIeIdentifyData()
                {
                    PhysicalAddress = physicalAddress,
                    FirmwareRevision = new string(currentIdentifyController.FR).Trim(),
                    ModelNumber = new string(currentIdentifyController.MN).Trim(),
                    SerialNumber = new string(currentIdentifyController.SN).Trim(),
                    

                    ConnectInterface = (int)commandTypeFlag,
                    VendorID = currentIdentifyController.VID,
                    ControllerID = (int)PhisonControllerChipModels.PS5008,

                    FeatureFlag = StorageControllerFeatureTypes.Summary
                                   | StorageControllerFeatureTypes.Smart
                                   | StorageControllerFeatureTypes.SecureErase
                                   | StorageControllerFeatureTypes.FirmwareUpdate,
                    GlobaleNamespaceID = ((currentIdentifyController.LPA & 0x01) == 0x01 ? 0x00000001 : 0xFFFFFFFF),
                    OptionalNVMCommandSupported = PCIeConverter.ToOptionalNVMCommandSupported(currentIdentifyController.ONCS),
                };

                // Capacity is optional. A failed or throwing namespace read leaves Capacity at 0,
                // and the drive is still reported as found.
                try
                {                        
                    identifyControllerAvailable = ReadIdentifyNamespace(physicalAddress
                                                                        , commandTypeFlag
                                                                        , unmanagedMemoryBufferForNamespace
                                                                        , unmanagedMemoryBufferSizeForIdentify
                                                                        , ref currentIdentityNamespace);

                    if (identifyControllerAvailable == (int)ResultType.Success)
                    {
                        currentIdentifyControllerData.Capacity = CommonIdentifyData.CalculateCapacity(currentIdentityNamespace);
                    }
                }
                catch
                {
                    currentIdentifyControllerData.Capacity = 0;
                }

                // Returns a clone, so the caller never shares the instance built here.
                destinationIdentifyControllerData = (PCIeIdentifyData)currentIdentifyControllerData.Clone();

                functionResult = (int)ResultType.Success;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                functionResult = (int)ResultType.OperationFailure;
            }
            finally
            {
                if (unmanagedMemoryBufferForController != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
                }

                if (unmanagedMemoryBufferForNamespace != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForNamespace);
                }
            }
            return functionResult;
        }

        /// <summary>
        /// read storage controller standard smart attribute data using identify data
        /// </summary>
        /// <param name="identifyDeviceData">The basic device information of the target device</param>
        /// <param name="pCurrentSmartAttribute">The destination the pointer that stores the standard smart attribute table of the next target device</param>
        /// <returns>If the method succeeds, return 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int ReadSmartAttribute(CommonIdentifyData identifyDeviceData, ref STANDARD_SMART pCurrentSmartAttribute)
        {
            var functionResult = (int)ResultType.Success;
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            // The SMART page is read as a fixed 4096-byte block, and STANDARD_SMART is expected to
            // fit inside it.
            var buffer = new byte[]{ };            
            var unmanagedMemoryBufferSizeForSMART = 4096;
            var globaleNamespaceID = BitConverter.ToUInt32(new byte[] { 0, 0, 0, 0 }, 0);

            // Drives whose ControllerID is not PS5008 return Success at once, and the ref
            // structure is left untouched. Callers cannot tell this apart from a real read.
            if (identifyDeviceData.ControllerID != (int)PhisonControllerChipModels.PS5008)
            {
                return functionResult;
            }

            try
            {
                // Issues a fresh identify controller command to pick the namespace ID, so one
                // SMART read costs two device commands.
                functionResult = ReadGlobaleNamespaceID(identifyDeviceData.PhysicalAddress, out globaleNamespaceID);
                if (functionResult != (int)ResultType.Success)
                {
                    return functionResult;
                }

                unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForSMART);
                if (unmanagedMemoryBufferForController == IntPtr.Zero)
                {
                    functionResult = (int)ResultType.InsufficientResource;
                    return functionResult;
                }

                functionResult = PhisonPCIeNativeMethods.Get_Standard_Smart((byte)identifyDeviceData.PhysicalAddress
                                                                    , identifyDeviceData.ConnectInterface
                                                                    , globaleNamespaceID
                                                                    , unmanagedMemoryBufferForController);
                if (functionResult != (int)ResultType.Success)
                {
                    return functionResult;
                }

                buffer = new byte[unmanagedMemoryBufferSizeForSMART];
                Marshal.Copy(unmanagedMemoryBufferForController, buffer, 0, unmanagedMemoryBufferSizeForSMART);
                pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref buffer);

                functionResult = (int)ResultType.Success;
            }
            catch (OutOfMemoryException ex)
            {
                Console.WriteLine(ex);
                functionResult = (int)ResultType.InsufficientResource;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                functionResult = (int)ResultType.OperationFailure;
            }
            finally
            {
                if (unmanagedMemoryBufferForController != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
                }
            }
            return functionResult;
        }

        /// <summary>
        /// Re-identifies the drive, trying NVMe and then SCSI-wrapped NVMe, and derives the
        /// namespace ID from bit 0 of LPA: 1 when the bit is set, 0xFFFFFFFF otherwise. The out
        /// value stays 0 on any failure.
        /// </summary>
        public static int ReadGlobaleNamespaceID(int sourceDiskDriveIndex
                                                , out uint destinationGlobaleNamespaceID)
        {
            var functionResult = (int)ResultType.Success;
            ADMIN_IDENTIFY_CONTROLLER currentIdentifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;
            var physicalAddress = 0;
            var commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
            destinationGlobaleNamespaceID = BitConverter.ToUInt32(new byte[] { 0, 0, 0, 0 }, 0);
            try
            {
                unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);                

                physicalAddress = sourceDiskDriveIndex;
                var identifyControllerAvailable = ReadIdentifyController(physicalAddress
                                                                         , PhisonCommandInterfaceTypes.PCIe_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentify
                                                                         , ref currentIdentifyController);
                if (identifyControllerAvailable == (int)ResultType.Success)
                {
                    commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_NVME;
                }
                else
                {
                    identifyControllerAvailable = ReadIdentifyController(physicalAddress
                                                                         , PhisonCommandInterfaceTypes.PCIe_SCSI_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentify
                                                                         , ref currentIdentifyController);
                    if (identifyControllerAvailable == (int)ResultType.Success)
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_SCSI_NVME;
                    }
                    else
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
                    }
                }
                if (commandTypeFlag == PhisonCommandInterfaceTypes.Unknown)
                {
                    functionResult = (int)ResultType.NoDataDetected;
                    return functionResult;
                }

                if((currentIdentifyController.LPA & 0x01) == 0x01)
                {
                    destinationGlobaleNamespaceID = 0x00000001;
                }
                else
                {
                    destinationGlobaleNamespaceID = 0xFFFFFFFF;
                }

                functionResult = (int)ResultType.Success;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                functionResult = (int)ResultType.OperationFailure;
            }
            finally
            {
                if (unmanagedMemoryBufferForController != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
                }                
            }
            return functionResult;
        }

        /// <summary>
        /// Read storage device identify controller structure data using disk drive index, and outputs identify controller structure data to destination referenced structure model
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="pCurrentIdentifyController">Target identify controller structure data</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int ReadIdentifyController(int sourceDiskDriveIndex
                                                , PhisonCommandInterfaceTypes sourceCommandInterface
                                                , ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            // This convenience overload allocates and frees its own buffer. Because no try/finally
            // is used, the buffer would leak if the inner call threw, but the inner overload
            // catches everything itself.
            var unmanagedMemoryBufferForController = IntPtr.Zero;            
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;

            unmanagedMemoryBufferForController = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);
            var functionResult = ReadIdentifyController(sourceDiskDriveIndex
                                                        , sourceCommandInterface
                                                        , unmanagedMemoryBufferForController
                                                        , unmanagedMemoryBufferSizeForIdentify
                                                        , ref pCurrentIdentifyController);

            if (unmanagedMemoryBufferForController != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(unmanagedMemoryBufferForController);
            }

            return functionResult;
        }

        /// <summary>
        /// Read storage device identify controller structure data using disk drive index, and outputs identify controller structure data to destination referenced structure model
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="sourceUnmanagedMemoryBuffer">Source pointer to the area memory that assigned to receive the next target identify container of unmanaged memory pointer</param>
        /// <param name="sourceUnmanagedMemoryBufferSize">Source the size of the buffer assigned to receive the next target identify container of unmanaged memory</param>
        /// <param name="pCurrentIdentifyController">Target identify controller structure data</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int ReadIdentifyController(int sourceDiskDriveIndex
                                                , PhisonCommandInterfaceTypes sourceCommandInterface
                                                , IntPtr sourceUnmanagedMemoryBuffer
                                                , int sourceUnmanagedMemoryBufferSize
                                                , ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            var functionResult = (int)ResultType.Success;
            var buffer = new byte[]{ };
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = 0;
            // A null buffer or zero size returns the literal code 6 instead of a ResultType
            // member.
            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                functionResult = 6;
                return functionResult;
            }

            unmanagedMemoryBufferForController = sourceUnmanagedMemoryBuffer;
            unmanagedMemoryBufferSizeForIdentify = sourceUnmanagedMemoryBufferSize;
            try
            {
                // The whole buffer size is copied into the struct, so the size given must be at
                // least the marshalled size of ADMIN_IDENTIFY_CONTROLLER.
                buffer = new byte[unmanagedMemoryBufferSizeForIdentify];                
                // The native call writes into the caller's buffer. The ref struct is assigned only
                // on success, so on failure it keeps its previous contents.
                functionResult = PhisonPCIeNativeMethods.Identify_Controller((byte)sourceDiskDriveIndex, (int)sourceCommandInterface, unmanagedMemoryBufferForController);

                if (functionResult != (int)ResultType.Success)
                {
                    return functionResult;
                }
                Marshal.Copy(unmanagedMemoryBufferForController, buffer, 0, unmanagedMemoryBufferSizeForIdentify);
                pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref buffer);

                functionResult = (int)ResultType.Success;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                functionResult = (int)ResultType.OperationFailure;
            }            
            return functionResult;
        }

        /// <summary>
        /// Reads storage device identify Namespace structure data using disk drive index, and outputs identify controller structure data to destination referenced structure model
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="pCurrentIdentifyNamespace">Target identify Namespace structure data</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int ReadIdentifyNamespace(int sourceDiskDriveIndex
                                                , PhisonCommandInterfaceTypes sourceCommandInterface
                                                , ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace)
        {
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = (int)BufferSize.Pciei_Identify_Ctrl;

            // Sized with the controller identify constant, on the assumption that the namespace
            // structure has the same page size.
            unmanagedMemoryBufferForNamespace = Marshal.AllocHGlobal(unmanagedMemoryBufferSizeForIdentify);

            var functionResult = ReadIdentifyNamespace(sourceDiskDriveIndex
                                                        , sourceCommandInterface
                                                        , unmanagedMemoryBufferForNamespace
                                                        , unmanagedMemoryBufferSizeForIdentify
                                                        , ref pCurrentIdentifyNamespace);

            if (unmanagedMemoryBufferForNamespace != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(unmanagedMemoryBufferForNamespace);
            }

            return functionResult;
        }

        /// <summary>
        /// Read storage device identify Namespace structure data using disk drive index, and outputs identify controller structure data to destination referenced structure model
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="sourceUnmanagedMemoryBuffer">Source pointer to the area memory that assigned to receive the next target identify container of unmanaged memory pointer</param>
        /// <param name="sourceUnmanagedMemoryBufferSize">Source the size of the buffer assigned to receive the next target identify container of unmanaged memory</param>
        /// <param name="pCurrentIdentifyNamespace">Target identify Namespace structure data</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int ReadIdentifyNamespace(int sourceDiskDriveIndex
                                                , PhisonCommandInterfaceTypes sourceCommandInterface
                                                , IntPtr sourceUnmanagedMemoryBuffer
                                                , int sourceUnmanagedMemoryBufferSize
                                                , ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace)
        {
            var functionResult = (int)ResultType.Success;
            var buffer = new byte[]{ };
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentify = 0;
            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                functionResult = 6;
                return functionResult;
            }

            unmanagedMemoryBufferForNamespace = sourceUnmanagedMemoryBuffer;
            unmanagedMemoryBufferSizeForIdentify = sourceUnmanagedMemoryBufferSize;
            try
            {
                buffer = new byte[unmanagedMemoryBufferSizeForIdentify];                

                // Reuses the interface detected by the controller probe, because the namespace is
                // not probed separately.
                functionResult = PhisonPCIeNativeMethods.Identify_Namespace((byte)sourceDiskDriveIndex, (int)sourceCommandInterface, unmanagedMemoryBufferForNamespace);

                if (functionResult != (int)ResultType.Success)
                {
                    return functionResult;
                }
                Marshal.Copy(unmanagedMemoryBufferForNamespace, buffer, 0, unmanagedMemoryBufferSizeForIdentify);
                pCurrentIdentifyNamespace = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_NAMESPACE>(ref buffer);

                functionResult = (int)ResultType.Success;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                functionResult = (int)ResultType.OperationFailure;
            }
            return functionResult;
        }

        /// <summary>
        /// Upload the Payload firmware to the target disk.
        /// </summary>
        /// <param name="identifyDeviceData">The basic device information of the firmware to be uploaded</param>
        /// <param name="newFirmwareBinaryFilePath">The firmware payload file name to upload. 
        /// If you enter a file name, enter the full path including directory</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int WriteFirmware(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            var functionResult = (int)ResultType.Success;
            var newFirmwareBinaryFileBuffer = new byte[]{ };

            // The file's existence is checked before the read, but nothing here checks that the
            // file matches the drive. Callers are expected to run
            // PhisonFirmwareBinaryInspector.IsSameModel first.
            if (File.Exists(newFirmwareBinaryFilePath) == false)
            {
                functionResult = (int)ResultType.FileNotFound;
                return functionResult;
            }

            // 1. Read binary File
            try
            {
                newFirmwareBinaryFileBuffer = File.ReadAllBytes(newFirmwareBinaryFilePath);

                functionResult = (int)ResultType.Success;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                // A read failure is mapped to InvalidParameter, not OperationFailure.
                functionResult = (int)ResultType.InvalidParameter;
            }

            if(functionResult != (int)ResultType.Success)
            {
                return functionResult;
            }

            // ConnectInterface must hold the interface recorded during detection. Any other value
            // sends the download through the wrong command path.
            functionResult = WriteFirmware(identifyDeviceData.PhysicalAddress, (PhisonCommandInterfaceTypes)identifyDeviceData.ConnectInterface, newFirmwareBinaryFileBuffer);

            return functionResult;
        }

        /// <summary>
        /// Upload the Payload firmware to the target disk.
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="newRawBuffer">The firmware Payload binary data to upload</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int WriteFirmware(int sourceDiskDriveIndex
                                        , PhisonCommandInterfaceTypes sourceCommandInterface
                                        , byte[] newRawBuffer)
        {
            var unmanagedMemoryBufferForPayload = IntPtr.Zero;
            var unmanagedMemoryBufferPayloadSize = 0;

            // A null array throws here, before any allocation. Only an empty array is turned into
            // InvalidParameter.
            unmanagedMemoryBufferPayloadSize = newRawBuffer.Count();

            if(unmanagedMemoryBufferPayloadSize == 0)
            {
                return (int)ResultType.InvalidParameter;
            }

            unmanagedMemoryBufferForPayload = Marshal.AllocHGlobal(unmanagedMemoryBufferPayloadSize);
            if(unmanagedMemoryBufferForPayload == IntPtr.Zero)
            {
                return (int)ResultType.OperationFailure;
            }
            // The payload is copied into unmanaged memory because the native download takes a raw
            // pointer and a byte count.
            Marshal.Copy(newRawBuffer, 0, unmanagedMemoryBufferForPayload, unmanagedMemoryBufferPayloadSize);

            var functionResult = WriteFirmware(sourceDiskDriveIndex, sourceCommandInterface, unmanagedMemoryBufferForPayload, unmanagedMemoryBufferPayloadSize);
            
            if (unmanagedMemoryBufferForPayload != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(unmanagedMemoryBufferForPayload);
            }

            return functionResult;
        }

        /// <summary>
        /// Upload the Payload firmware to the target disk.
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceCommandInterface">Source command interface type flag</param>
        /// <param name="sourceUnmanagedMemoryBuffer">Pointer to the area memory of unmanaged memory where the firmware Payload data is stored</param>
        /// <param name="sourceUnmanagedMemoryBufferSize">The size of the buffer area of unmanaged memory where the firmware Payload data is stored</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        public static int WriteFirmware(int sourceDiskDriveIndex
                                        , PhisonCommandInterfaceTypes sourceCommandInterface
                                        , IntPtr sourceUnmanagedMemoryBuffer
                                        , int sourceUnmanagedMemoryBufferSize)
        {
            var functionResult = (int)ResultType.Success;
            var diskDriveIndex = (byte)0;
            var unmanagedMemoryForPayload = IntPtr.Zero;
            var unmanagedMemoryForPayloadSize = 0;

            if(sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                functionResult = 6;
                return functionResult;
            }

            unmanagedMemoryForPayload = sourceUnmanagedMemoryBuffer;
            unmanagedMemoryForPayloadSize = sourceUnmanagedMemoryBufferSize;
            try
            {
                diskDriveIndex = (byte)sourceDiskDriveIndex;

                // Download and commit must run in this order. The image is staged first, and the
                // commit is skipped if the download fails, so no partial image is committed.
                functionResult = PhisonPCIeNativeMethods.Firmware_Download(diskDriveIndex
                                                          , (int)sourceCommandInterface
                                                          , unmanagedMemoryForPayload
                                                          , (uint)unmanagedMemoryForPayloadSize);

                if(functionResult != (int)ResultType.Success)
                {
                    Console.WriteLine("Firmware_Download Fail");
                    return functionResult;
                }

                // The commit is called with the literal arguments 0 and 1. Their meaning is
                // defined by the native library, and they are not decoded here.
                functionResult = PhisonPCIeNativeMethods.Firmware_Commit(diskDriveIndex
                                                          , (int)sourceCommandInterface
                                                          , 0
                                                          , 1);
                if (functionResult != (int)ResultType.Success)
                {
                    Console.WriteLine("Firmware Commit Fail");
                    return functionResult;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                functionResult = (int)ResultType.OperationFailure;
            }

            return functionResult;
        }

        /// <summary>
        /// Searches storage device data using disk drive index, and outputs storage device identify controller data to destination class object
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index for the zero-based disk drive objects in the payload for a specified controller</param>
        /// <param name="sourceControllerMemoryBuffer">Source the memory area assigned to receive the next target identify controller</param>
        /// <param name="sourceControllerMemoryBufferSize">Source the size of the memory area assigned to receive the next target identify controller</param>
        /// <param name="sourceNamespaceMemoryBuffer">Source the memory area assigned to receive the identify next target namespace</param>
        /// <param name="sourceNamespaceMemoryBufferSize">Source the size of memory assigned for receiving identify next target namespace</param>
        /// <param name="destinationData">The destination first storage device identify controller data found in the payload for a specified controller</param>
        /// <returns>If the method succeeds, the return value is 0, otherwise value is not 0. To get extended error information, use the name of the macro</returns>
        private static int RetrieveIdentifyData(int sourceDiskDriveIndex
                                                 , IntPtr sourceControllerMemoryBuffer
                                                 , int sourceControllerMemoryBufferSize
                                                 , IntPtr sourceNamespaceMemoryBuffer
                                                 , int sourceNamespaceMemoryBufferSize
                                                 , out PCIeIdentifyData destinationData)
        {
            var functionResult = (int)ResultType.Success;
            ADMIN_IDENTIFY_CONTROLLER currentIdentifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            ADMIN_IDENTIFY_NAMESPACE currentIdentityNamespace = default(ADMIN_IDENTIFY_NAMESPACE);
            var unmanagedMemoryBufferForController = IntPtr.Zero;
            var unmanagedMemoryBufferForNamespace = IntPtr.Zero;
            var unmanagedMemoryBufferSizeForIdentifyController = 0;
            var unmanagedMemoryBufferSizeForIdentifyNamespace = 0;
            var commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
            destinationData = null;
            // Unlike the public Find(int count), negative indices are rejected here with
            // InvalidParameter.
            if (sourceDiskDriveIndex < 0 || sourceControllerMemoryBuffer == IntPtr.Zero || sourceControllerMemoryBufferSize == 0 
                || sourceNamespaceMemoryBuffer == IntPtr.Zero || sourceNamespaceMemoryBufferSize == 0)
            {
                functionResult = (int)ResultType.InvalidParameter;
                return functionResult;
            }
            unmanagedMemoryBufferForController = sourceControllerMemoryBuffer;
            unmanagedMemoryBufferSizeForIdentifyController = sourceControllerMemoryBufferSize;
            unmanagedMemoryBufferForNamespace = sourceNamespaceMemoryBuffer;
            unmanagedMemoryBufferSizeForIdentifyNamespace = sourceNamespaceMemoryBufferSize;
            currentIdentifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            currentIdentityNamespace = default(ADMIN_IDENTIFY_NAMESPACE);

            try
            {
                var identifyControllerAvailable = ReadIdentifyController(sourceDiskDriveIndex
                                                                         , PhisonCommandInterfaceTypes.PCIe_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentifyController
                                                                         , ref currentIdentifyController);
                if (identifyControllerAvailable == (int)ResultType.Success)
                {
                    commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_NVME;
                }
                else
                {
                    identifyControllerAvailable = ReadIdentifyController(sourceDiskDriveIndex
                                                                         , PhisonCommandInterfaceTypes.PCIe_SCSI_NVME
                                                                         , unmanagedMemoryBufferForController
                                                                         , unmanagedMemoryBufferSizeForIdentifyController
                                                                         , ref currentIdentifyController);
                    if (identifyControllerAvailable == (int)ResultType.Success)
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.PCIe_SCSI_NVME;
                    }
                    else
                    {
                        commandTypeFlag = PhisonCommandInterfaceTypes.Unknown;
                    }
                }
                if (commandTypeFlag == PhisonCommandInterfaceTypes.Unknown)
                {
                    functionResult = (int)ResultType.InvalidOperation;
                    return functionResult;
                }
                
                // This block is built the same way as Find(int, out). Keep the two in step when
                // fields change.
                destinationData = new PCIeIdentifyData()
                {
                    PhysicalAddress = sourceDiskDriveIndex,
                    FirmwareRevision = new string(currentIdentifyController.FR).Trim(),
                    ModelNumber = new string(currentIdentifyController.MN).Trim(),
                    SerialNumber = new string(currentIdentifyController.SN).Trim(),

                    ConnectInterface =(int)commandTypeFlag,
                    VendorID = currentIdentifyController.VID,
                    ControllerID = (int)PhisonControllerChipModels.PS5008,

                    FeatureFlag = StorageControllerFeatureTypes.Summary
                                   | StorageControllerFeatureTypes.Smart
                                   | StorageControllerFeatureTypes.SecureErase
                                   | StorageControllerFeatureTypes.FirmwareUpdate,
                    GlobaleNamespaceID = ((currentIdentifyController.LPA & 0x01) == 0x01 ? 0x00000001 : 0xFFFFFFFF), //default : Namespace 1,
                    OptionalNVMCommandSupported = PCIeConverter.ToOptionalNVMCommandSupported(currentIdentifyController.ONCS),                    
                };

                
                try 
                {
                    functionResult = ReadIdentifyNamespace(sourceDiskDriveIndex
                                                           , commandTypeFlag
                                                           , unmanagedMemoryBufferForNamespace
                                                           , unmanagedMemoryBufferSizeForIdentifyNamespace
                                                           , ref currentIdentityNamespace);

                    if (functionResult == (int)ResultType.Success)
                    {

                        destinationData.Capacity = CommonIdentifyData.CalculateCapacity(currentIdentityNamespace);
                    }
                }
                catch(Exception)
                {
                    destinationData.Capacity = 0;
                }

                functionResult = (int)ResultType.Success;
            }
            catch(Exception)
            {
                // The exception is swallowed without logging, and destinationData may already be
                // set even though the result is OperationFailure.
                functionResult = (int)ResultType.OperationFailure;
            }

            return functionResult;
        }
    }
}
