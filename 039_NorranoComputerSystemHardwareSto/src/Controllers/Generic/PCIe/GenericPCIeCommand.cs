/*
 * Reads identify-controller, identify-namespace and health data from NVMe disks through native
 * calls and turns the results into common identify records. Find turns the disk list into a table
 * of disk indexes and allocates two 4096-byte unmanaged buffers that are reused for every disk.
 * For each disk it calls ReadCommonIdentifyData, which calls ReadIdentifyController and then
 * ReadIdentifyNamespace on those buffers. Each read fills the buffer natively, copies it to a
 * managed byte array and converts that array to a struct. Results are Int32 codes: 0 on success,
 * fixed codes 5, 6 or 160 on exceptions or bad arguments, otherwise the native error code for that
 * drive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe
{
    internal class GenericPCIeCommand
    {
        /// <summary>
        /// Fills the destination list with one record for each disk whose identify-controller read
        /// succeeded. Disks that fail are skipped without notice, so success can still mean an
        /// empty list. A null destination returns 160 and touches nothing. Added items are
        /// PCIeIdentifyData, so that type must derive from CommonIdentifyData for the Add to
        /// compile.
        /// </summary>
        public static Int32 Find(List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            //Variables
            Int32 nReturn = 0;
            List<Int32> tempDiskNumberTable = null;
            IntPtr pIdentifyController = IntPtr.Zero;
            IntPtr pIdentifyNamespace = IntPtr.Zero;
            // One size serves both buffers: the same 4096 is passed as the controller and the
            // namespace buffer size.
            Int32 nIdentifyControllerSize = 4096;
            PCIeIdentifyData currentIdentifyControllerData = null;

            //Check
            if (destinationIdentifyControllerDatas == null)
            {
                nReturn = 160;
                return nReturn;
            }

            // The list is cleared before the source is checked, so an empty or null source leaves
            // the caller with an empty list and a 160 result.
            if (destinationIdentifyControllerDatas.Count > 0)
            {
                destinationIdentifyControllerDatas.Clear();
            }

            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0)
            {
                nReturn = 160;
                return nReturn;
            }

            try
            {
                tempDiskNumberTable = new List<Int32>();
                if (ReadDiskNumberTable(sourceDiskDriveInfos, ref tempDiskNumberTable) == true)
                {
                    if (tempDiskNumberTable.Count > 0)
                    {
                        // Allocated once, outside the loop, and overwritten by each disk's read.
                        // If the second allocation throws, the catch returns 5 and the finally
                        // frees the first buffer, because it is already non-zero.
                        pIdentifyController = Marshal.AllocHGlobal(nIdentifyControllerSize);
                        pIdentifyNamespace = Marshal.AllocHGlobal(nIdentifyControllerSize);
                        for (int nIndex = 0; nIndex < tempDiskNumberTable.Count; nIndex++)
                        {
                            //Get identify controller dat
                            nReturn = GenericPCIeCommand.ReadCommonIdentifyData(tempDiskNumberTable[nIndex], pIdentifyController, nIdentifyControllerSize, pIdentifyNamespace, nIdentifyControllerSize, out currentIdentifyControllerData);
                            // Both checks are needed: ReadCommonIdentifyData returns 0 with a null
                            // record when the controller read fails, and non-zero with a record
                            // when an exception hits after the record was built.
                            if (nReturn == 0)
                            {
                                if (currentIdentifyControllerData != null)
                                {
                                    destinationIdentifyControllerDatas.Add(currentIdentifyControllerData);
                                }
                            }
                        }
                    }
                }

                //Os.
                nReturn = 0;
            }
            catch (Exception)
            {
                // Per-disk failure codes are overwritten by the reset to 0 after the loop, so only
                // an exception makes Find report failure. Records added before the exception stay
                // in the list.
                nReturn = 5;
            }
            finally
            {
                //Memory free
                if (pIdentifyController != IntPtr.Zero)
                {
                    // Freeing here is safe for the returned records because each read copied the
                    // buffer into a managed array before converting it.
                    Marshal.FreeHGlobal(pIdentifyController);
                }

                if (pIdentifyNamespace != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pIdentifyNamespace);
                }
            }

            return nReturn;
        }

        /// <summary>
        /// Uses the caller's buffers and never allocates or frees them. When the controller read
        /// fails it returns 0 and leaves the out record null, so callers must check the record, not
        /// just the code. Capacity is set only when the namespace read succeeds.
        /// </summary>
        public static Int32 ReadCommonIdentifyData(Int32 sourceDiskDriveIndex, IntPtr sourceIdentifyControllerUnmanagedMemoryBuffer, Int32 sourceIdentifyControllerUnmanagedMemoryBufferSize, IntPtr sourceIdentifyNamespaceUnmanagedMemoryBuffer, Int32 sourceIdentifyNamespaceUnmanagedMemoryBufferSize, out PCIeIdentifyData destinationIdentifyControllerData)
        {
            //Variables
            Int32 nReturn = 0;
            ADMIN_IDENTIFY_CONTROLLER pIdentifyControllerData;
            ADMIN_IDENTIFY_NAMESPACE pIdentifyNamespaceData;
            IntPtr pIdentifyController = IntPtr.Zero;
            IntPtr pIdentifyNamespace = IntPtr.Zero;
            Int32 nIdentifyControllerSize = 0;
            Int32 nIdentifyNamespaceSize = 0;
            Int32 nDriveIndex = 0;

            //Init
            destinationIdentifyControllerData = null;

            //Check
            nDriveIndex = sourceDiskDriveIndex;
            pIdentifyController = sourceIdentifyControllerUnmanagedMemoryBuffer;
            pIdentifyNamespace = sourceIdentifyNamespaceUnmanagedMemoryBuffer;
            nIdentifyControllerSize = sourceIdentifyControllerUnmanagedMemoryBufferSize;
            nIdentifyNamespaceSize = sourceIdentifyNamespaceUnmanagedMemoryBufferSize;

            //Get current identify controller data
            try
            {
                pIdentifyControllerData = default(ADMIN_IDENTIFY_CONTROLLER);
                pIdentifyNamespaceData = default(ADMIN_IDENTIFY_NAMESPACE);
                // Any positive code counts as failure. nReturn is still 0 here, so the early
                // return signals failure only through the null out value.
                if (GenericPCIeCommand.ReadIdentifyController(nDriveIndex, pIdentifyController, nIdentifyControllerSize, ref pIdentifyControllerData) > 0)
                {
                    return nReturn;
                }

                //Create common structure
                destinationIdentifyControllerData = new PCIeIdentifyData
                {
                    PhysicalAddress = nDriveIndex,
                    FirmwareRevision = CommonByteArrayConverter.ToString(pIdentifyControllerData.FR),
                    ModelNumber = CommonByteArrayConverter.ToString(pIdentifyControllerData.MN),
                    SerialNumber = CommonByteArrayConverter.ToString(pIdentifyControllerData.SN),
                    ConnectInterface = (int)ControllerConnectInterfaceTypes.NVMe,
                    VendorID = pIdentifyControllerData.VID,
                    ControllerID = 0,
                    FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart
                };
                // Bit 0 of LPA picks the value. For example, LPA 0x03 gives 0x03 & 1 = 1, so the
                // field is set to 1. LPA 0x02 gives 0, so the field is set to UInt32.MaxValue.
                destinationIdentifyControllerData.GlobaleNamespaceID = ((pIdentifyControllerData.LPA & 0b_0000_0001) == 0b_0000_0001) ? 1 : UInt32.MaxValue;
                destinationIdentifyControllerData.OptionalNVMCommandSupported = PCIeConverter.ToOptionalNVMCommandSupported(pIdentifyControllerData.ONCS);

                //Update capacity data
                try
                {
                    // A failed or throwing namespace read does not discard the controller record.
                    // The inner catch sets Capacity to 0, and a non-zero result leaves Capacity as
                    // it was after construction.
                    if (GenericPCIeCommand.ReadIdentifyNamespace(nDriveIndex, pIdentifyNamespace, nIdentifyNamespaceSize, ref pIdentifyNamespaceData) == 0)
                    {
                        destinationIdentifyControllerData.Capacity = CommonIdentifyData.CalculateCapacity(pIdentifyNamespaceData);
                    }
                }
                catch
                {
                    destinationIdentifyControllerData.Capacity = 0;
                }

                //Os.
                nReturn = 0;
            }
            catch (Exception)
            {
                // If this catch runs, the out record may already be assigned. Find ignores it
                // because the code is non-zero.
                nReturn = 5;
            }

            return nReturn;
        }

        /// <summary>
        /// Uses PhysicalAddress as the drive index, which ReadCommonIdentifyData set from the disk
        /// index, so the record must come from that method. It allocates and frees its own 512-byte
        /// buffer. The ref struct is changed only on success. A null record throws
        /// NullReferenceException, which becomes 5.
        /// </summary>
        public static Int32 ReadSmartAttribute(CommonIdentifyData identifyDeviceData, ref STANDARD_SMART pCurrentSmartAttribute)
        {
            //Variables
            Int32 nReturn = 0;
            Int32 nDriveIndex = 0;
            IntPtr pControllerBuffer = IntPtr.Zero;
            Byte[] pControllerSmart = null;
            Int32 nControllerBufferSize = 512;

            try
            {
                nDriveIndex = identifyDeviceData.PhysicalAddress;
                pControllerBuffer = Marshal.AllocHGlobal(nControllerBufferSize);
                // AllocHGlobal signals failure by throwing OutOfMemoryException, which the catch
                // below maps to the same code as this check.
                if (pControllerBuffer == IntPtr.Zero)
                {
                    nReturn = Win32ErrorCode.ERROR_OUTOFMEMORY;
                    return nReturn;
                }

                if (GenericPCIeNativeMethods.GtNvmeReadSmart(nDriveIndex, pControllerBuffer, nControllerBufferSize) == true)
                {
                    //Get smart
                    pControllerSmart = new Byte[nControllerBufferSize];
                    Marshal.Copy(pControllerBuffer, pControllerSmart, 0, nControllerBufferSize);
                    pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref pControllerSmart);

                    //Os.
                    nReturn = 0;
                }
                else
                {
                    // The native error code is read per drive right after the failed call and cast
                    // to Int32.
                    nReturn = (Int32)GenericPCIeNativeMethods.GtNvmeGetErrorCode(nDriveIndex);
                }
            }
            catch (OutOfMemoryException)
            {
                nReturn = Win32ErrorCode.ERROR_OUTOFMEMORY;
            }
            catch (Exception)
            {
                nReturn = 5;
            }
            finally
            {
                //Free
                if (pControllerBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pControllerBuffer);
                }
            }

            return nReturn;
        }

        /// <summary>
        /// Has the native call fill the whole given buffer, then copies all of it to managed memory
        /// and converts it to the struct. A zero pointer or zero size returns 6 before any native
        /// call. A negative size passes that check but throws on the array allocation, which
        /// becomes 5. The ref struct is left unchanged on any failure.
        /// </summary>
        public static Int32 ReadIdentifyController(Int32 sourceDiskDriveIndex, IntPtr sourceUnmanagedMemoryBuffer, Int32 sourceUnmanagedMemoryBufferSize, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            //Variables
            Int32 nReturn = 0;
            Int32 nDriveIndex = 0;
            Byte[] pIdentifyControllerBuffer = null;
            IntPtr pUnmanagedMemoryBuffer = IntPtr.Zero;
            Int32 nUnmanagedMemoryBufferSize = 0;

            //Check
            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                nReturn = 6;
                return nReturn;
            }

            pUnmanagedMemoryBuffer = sourceUnmanagedMemoryBuffer;
            nUnmanagedMemoryBufferSize = sourceUnmanagedMemoryBufferSize;
            try
            {
                //Get identify controller data
                pIdentifyControllerBuffer = new Byte[nUnmanagedMemoryBufferSize];
                nDriveIndex = sourceDiskDriveIndex;
                if (GenericPCIeNativeMethods.GtNvmeIdentifyCtrl(nDriveIndex, pUnmanagedMemoryBuffer, nUnmanagedMemoryBufferSize) == true)
                {
                    // The full buffer size is copied, not just the struct size, so the byte array
                    // passed to the converter matches what the native call was given.
                    Marshal.Copy(pUnmanagedMemoryBuffer, pIdentifyControllerBuffer, 0, nUnmanagedMemoryBufferSize);
                    pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref pIdentifyControllerBuffer);

                    //Os.
                    nReturn = 0;
                }
                else
                {
                    nReturn = (Int32)GenericPCIeNativeMethods.GtNvmeGetErrorCode(nDriveIndex);
                }
            }
            catch (Exception)
            {
                nReturn = 5;
            }

            return nReturn;
        }

        /// <summary>
        /// Follows the same pattern as ReadIdentifyController for identify-namespace data: 6 for a
        /// zero pointer or size, 5 on exceptions, the native error code on failure, and the ref
        /// struct is changed only on success.
        /// </summary>
        public static Int32 ReadIdentifyNamespace(Int32 sourceDiskDriveIndex, IntPtr sourceUnmanagedMemoryBuffer, Int32 sourceUnmanagedMemoryBufferSize, ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace)
        {
            //Variables
            Int32 nReturn = 0;
            Int32 nDriveIndex = 0;
            Byte[] pIdentifyNamespaceBuffer = null;
            IntPtr pUnmanagedMemoryBuffer = IntPtr.Zero;
            Int32 nUnmanagedMemoryBufferSize = 0;

            //Check
            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0)
            {
                nReturn = 6;
                return nReturn;
            }

            pUnmanagedMemoryBuffer = sourceUnmanagedMemoryBuffer;
            nUnmanagedMemoryBufferSize = sourceUnmanagedMemoryBufferSize;
            try
            {
                //Get identify namespace data
                pIdentifyNamespaceBuffer = new Byte[nUnmanagedMemoryBufferSize];
                nDriveIndex = sourceDiskDriveIndex;
                if (GenericPCIeNativeMethods.GtNvmeIdentifyNs(nDriveIndex, pUnmanagedMemoryBuffer, nUnmanagedMemoryBufferSize) == true)
                {
                    Marshal.Copy(pUnmanagedMemoryBuffer, pIdentifyNamespaceBuffer, 0, nUnmanagedMemoryBufferSize);
                    pCurrentIdentifyNamespace = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_NAMESPACE>(ref pIdentifyNamespaceBuffer);

                    //Os.
                    nReturn = 0;
                }
                else
                {
                    nReturn = (Int32)GenericPCIeNativeMethods.GtNvmeGetErrorCode(nDriveIndex);
                }
            }
            catch (Exception)
            {
                nReturn = 5;
            }

            return nReturn;
        }

        #region Private Method
        /// <summary>
        /// Copies each disk's Index into the destination list in source order, keeping duplicates.
        /// It clears the destination first, then returns false if the source is null or empty, and
        /// also returns false for a null destination.
        /// </summary>
        private static Boolean ReadDiskNumberTable(List<DiskDriveInfo> sourceData, ref List<Int32> destinationData)
        {
            //Variables
            Boolean blnReturn = false;
            Int32 nTableLength = 0;

            if (destinationData == null)
            {
                return blnReturn;
            }

            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            if (sourceData == null || sourceData.Count == 0)
            {
                return blnReturn;
            }


            nTableLength = sourceData.Count;
            for (Int32 nIndex = 0; nIndex < nTableLength; nIndex++)
            {
                // This Index is passed as the drive index to every native call and is stored as
                // PhysicalAddress in the resulting record.
                destinationData.Add(sourceData[nIndex].Index);
            }

            blnReturn = true;

            return blnReturn;
        }
        #endregion
    }
}
