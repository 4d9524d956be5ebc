/*
 * Finds NVMe drives on one controller family and offers identify, SMART and firmware-update
 * operations through native vendor calls. The list-based Find overloads pass two caller-owned
 * 4096-byte unmanaged buffers to RetrieveIdentifyData. For each drive it reads the Identify
 * Controller and Identify Namespace data into those buffers, copies them into managed arrays and
 * converts them to structs. It then builds a PCIeIdentifyData record tagged PS5012, with the drive
 * index as PhysicalAddress. ReadSmartAttribute and the path-based WriteFirmware take such a record
 * back and use its PhysicalAddress and ConnectInterface to reach the drive, so discovery has to
 * run first. Methods that return int use 0 for success and free any unmanaged memory they allocate
 * themselves.
 */
#region << Using >>
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe;
using Norrano.ComputerSystemHardware.Storage;
using System.IO;
#endregion

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe
{
    /// <summary>
    /// Only stateless static operations, with no fields, so nothing carries over between calls
    /// except the unmanaged buffers and discovery records that callers pass in.
    /// </summary>
    internal class PhisonPCIeCommandE12 /* Phison_PCIe_E12_Commands */
    {
        #region << Smart / Identify Data Functions - Binding by Add "CommonIdentifyData" >>
        /// <summary>
        /// Probes drive indexes 0 through sourceDiskDriveCount - 1 in order, reusing the same two
        /// buffers for every drive, and appends one record per drive that answers. Drives that fail
        /// are skipped silently, so success (0) can come with an empty list. For example, a count
        /// of 3 where only index 1 responds gives a one-item list. A negative count passes the zero
        /// check, runs no iterations and also returns 0.
        /// </summary>
        public static int Find(
            int sourceDiskDriveCount,
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas
            )
        {
            int iReturnValue = 0;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            IntPtr pNamespaceMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            if (destinationIdentifyControllerDatas == null) { iReturnValue = 0xA0; /* Source list of Identify Controller data is a null reference. */ return iReturnValue; }
            // The list is cleared before the count is checked, so on the 0xA0 return for a zero
            // count the caller's list is already empty.
            if (destinationIdentifyControllerDatas.Count > 0) { destinationIdentifyControllerDatas.Clear(); }

            if (sourceDiskDriveCount == 0) { iReturnValue = 0xA0; /* Arguments is invalid. First argument should be greater than 0. */ return iReturnValue; }

            try
            {
                // Both buffers are allocated once and lent to RetrieveIdentifyData, which never
                // frees them. The finally block is the only place they are released, and it runs
                // on normal return and on exceptions alike.
                pControllerMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);
                pNamespaceMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

                for (int iLoopIndex = 0; iLoopIndex < sourceDiskDriveCount; iLoopIndex++)
                {
                    PCIeIdentifyData pdRetrievedIdentityDeviceData = null;

                    // Any non-zero result, including 0x02 for a drive that does not answer the
                    // controller identify read, just drops this index and moves on to the next.
                    if (RetrieveIdentifyData(iLoopIndex, pControllerMemoryBuffer, iBufferSize, pNamespaceMemoryBuffer, iBufferSize, out pdRetrievedIdentityDeviceData) == 0)
                    {
                        if (pdRetrievedIdentityDeviceData != null) { destinationIdentifyControllerDatas.Add(pdRetrievedIdentityDeviceData); }
                    }
                }

                iReturnValue = 0;
                return iReturnValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                iReturnValue = 0x05; /* Function exception */
                return iReturnValue;
            }
            finally
            {
                if (pControllerMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pControllerMemoryBuffer); }
                if (pNamespaceMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pNamespaceMemoryBuffer); }
            }
        }
        /// <summary>
        /// Same discovery as the count-based overload, but each entry's Index is the drive
        /// addressed, so a list holding indexes 0, 2 and 5 probes exactly those three. An exception
        /// while walking the list returns 0x05 and leaves any records already added in the list.
        /// </summary>
        public static int Find(
            List<DiskDriveInfo> sourceDiskDriveInfos,
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas
            )
        {
            int iReturnValue = 0;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            IntPtr pNamespaceMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            if (destinationIdentifyControllerDatas == null) { iReturnValue = 0xA0; /* Source list of Identify Controller data is a null reference. */ return iReturnValue; }
            if (destinationIdentifyControllerDatas.Count > 0) { destinationIdentifyControllerDatas.Clear(); }

            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0) { iReturnValue = 0xA0; /* Arguments is invalid. First argument should be greater than 0. */ return iReturnValue; }

            try
            {
                pControllerMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);
                pNamespaceMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

                foreach (var diskDriveInfo in sourceDiskDriveInfos)
                {
                    PCIeIdentifyData pdRetrievedIdentityDeviceData = null;

                    if (RetrieveIdentifyData(diskDriveInfo.Index, pControllerMemoryBuffer, iBufferSize, pNamespaceMemoryBuffer, iBufferSize, out pdRetrievedIdentityDeviceData) == 0)
                    {
                        if (pdRetrievedIdentityDeviceData != null) { destinationIdentifyControllerDatas.Add(pdRetrievedIdentityDeviceData); }
                    }
                }

                iReturnValue = 0;
                return iReturnValue;
            }
            catch (Exception)
            {
                iReturnValue = 0x05; /* Function exception */
                return iReturnValue;
            }
            finally
            {
                if (pControllerMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pControllerMemoryBuffer); }
                if (pNamespaceMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pNamespaceMemoryBuffer); }
            }
        }

        /// <summary>
        /// Builds a single record for drive index 0, since iDiskDriveIndex is fixed, and returns
        /// 0x37 when the controller identify read fails. The record is built in a local and the
        /// caller receives a Clone of it, so the out parameter stays null on every failure path.
        /// Unlike RetrieveIdentifyData, this path keeps VendorID as read and does not fill
        /// OptionalNVMCommandSupported.
        /// </summary>
        public static int Find(
            int sourceDiskDriveCount,
            out PCIeIdentifyData destinationIdentifyControllerData
            )
        {
            int iReturnValue = 0;
            ADMIN_IDENTIFY_CONTROLLER aIdentifyController;
            ADMIN_IDENTIFY_NAMESPACE aIdentifyNamespace;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            IntPtr pNamespaceMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;
            PhisonCommandInterfaceTypes tPhisonCommandInterfaceType = PhisonCommandInterfaceTypes.Unknown;
            int iDiskDriveIndex = 0;
            PCIeIdentifyData pdIdentifyData = null;

            destinationIdentifyControllerData = null;

            try
            {
                /* Initial. */
                aIdentifyController = new ADMIN_IDENTIFY_CONTROLLER();
                aIdentifyNamespace = new ADMIN_IDENTIFY_NAMESPACE();
                pControllerMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);
                pNamespaceMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

                /* Try Find. */
                if (ReadIdentifyController(iDiskDriveIndex, PhisonCommandInterfaceTypes.PCIe_SCSI_NVME, pControllerMemoryBuffer, iBufferSize, ref aIdentifyController) == 0)
                {
                    tPhisonCommandInterfaceType = PhisonCommandInterfaceTypes.PCIe_SCSI_NVME;
                }
                else
                {
                    tPhisonCommandInterfaceType = PhisonCommandInterfaceTypes.Unknown;
                }

                if (tPhisonCommandInterfaceType == PhisonCommandInterfaceTypes.Unknown) { iReturnValue = 0x37; /* The request is not supported. */ return iReturnValue; }

                /* Set Controller Identity Data. */
                pdIdentifyData = new PCIeIdentifyData()
                {
                    PhysicalAddress = iDiskDriveIndex,
                    FirmwareRevision = CommonByteArrayConverter.ToString(aIdentifyController.FR),
                    ModelNumber = CommonByteArrayConverter.ToString(aIdentifyController.MN),
                    SerialNumber = CommonByteArrayConverter.ToString(aIdentifyController.SN),
                    ConnectInterface = (int)tPhisonCommandInterfaceType,
                    VendorID = aIdentifyController.VID,
                    ControllerID = (int)PhisonControllerChipModels.PS5012,
                    FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.SecureErase,
                };
                // FirmwareUpdate is added on top of the three initial flags, so every record built
                // here advertises all four features.
                pdIdentifyData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;
                // Bit 0 of the identify LPA field picks the namespace ID for SMART reads. When set
                // the value is 1; when clear it is -1, which the uint cast turns into 0xFFFFFFFF,
                // the NVMe value for all namespaces.
                pdIdentifyData.GlobaleNamespaceID = (uint)(((aIdentifyController.LPA & 0x01) == 0x01) ? 1 : -1);

                // Capacity comes from a separate namespace identify read. A non-zero result leaves
                // Capacity unset and an exception sets it to 0.0, and neither outcome fails the
                // whole call.
                try
                {
                    if (ReadIdentifyNamespace(iDiskDriveIndex, tPhisonCommandInterfaceType, pNamespaceMemoryBuffer, iBufferSize, ref aIdentifyNamespace) == 0)
                    {
                        pdIdentifyData.Capacity = CommonIdentifyData.CalculateCapacity(aIdentifyNamespace);
                    }
                }
                catch
                {
                    pdIdentifyData.Capacity = 0.0d;
                }

                destinationIdentifyControllerData = (PCIeIdentifyData)pdIdentifyData.Clone();

                iReturnValue = 0;
                return iReturnValue;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                iReturnValue = 0x05; /* Function exception */
                return iReturnValue;
            }
            finally
            {
                if (pControllerMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pControllerMemoryBuffer); }
                if (pNamespaceMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pNamespaceMemoryBuffer); }
            }
        }
        #endregion

        #region << Smart / Identity Data Functions - Binding by Add "ADMIN_IDENTIFY_CONTROLLER" / "ADMIN_IDENTIFY_NAMESPACE" >>
        /// <summary>
        /// Reads the SMART log page for a drive described by a discovery record. A record whose
        /// ControllerID is not PS5012 returns 0 at once without touching the output struct, so a 0
        /// result alone does not prove data was read. The namespace ID is fetched fresh through
        /// ReadGlobaleNamespaceID, not taken from the record's GlobaleNamespaceID field.
        /// </summary>
        public static int ReadSmartAttribute(
            CommonIdentifyData identifyDeviceData,
            ref STANDARD_SMART pCurrentSmartAttribute
        )
        {
            int iReturnValue = 0;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            byte[] aryRawBuffer = null;
            int iBufferSize = 4096;
            uint uiGlobaleNamespaceID = 0;
            byte bNamespaceId = 0;

            if (identifyDeviceData.ControllerID != (int)PhisonControllerChipModels.PS5012)
            {
                return iReturnValue;
            }

            try
            {
                // A failed lookup returns before any buffer is allocated, so the finally block has
                // nothing to free on this path.
                iReturnValue = ReadGlobaleNamespaceID(identifyDeviceData.PhysicalAddress, (PhisonCommandInterfaceTypes)identifyDeviceData.ConnectInterface, out uiGlobaleNamespaceID);

                if (iReturnValue != 0)
                {
                    /* Failure, Because of unknown error. */
                    return iReturnValue;
                }

                pControllerMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);
                if (pControllerMemoryBuffer == IntPtr.Zero) { iReturnValue = 0x0E; /* Out of memory. */ return iReturnValue; }

                byte bDriveNumber = (byte)identifyDeviceData.PhysicalAddress;
                // Narrowing keeps only the low byte: 1 stays 1, while 0xFFFFFFFF becomes 0xFF.
                bNamespaceId = (byte)uiGlobaleNamespaceID;
                // Log page 0x02 is the NVMe SMART / Health Information page. The native call fills
                // the buffer in place, and the buffer is read only after a 0 result.
                iReturnValue = PhisonPCIeNativeMethods.Vuc_Get_Log_Page_Loop_5012(bDriveNumber, identifyDeviceData.ConnectInterface, 0x02, bNamespaceId, 0, pControllerMemoryBuffer, (uint)iBufferSize);
                if (iReturnValue != 0)
                {
                    /* Failure, Because of unknown error. */
                    return iReturnValue;
                }

                /* set initial value. */
                aryRawBuffer = new byte[iBufferSize];
                // The whole 4096-byte buffer is copied to managed memory before it is converted to
                // STANDARD_SMART, and the ref output is assigned only on this success path.
                Marshal.Copy(pControllerMemoryBuffer, aryRawBuffer, 0, iBufferSize);

                pCurrentSmartAttribute = CommonStructConverter.Byte_To_Struct<STANDARD_SMART>(ref aryRawBuffer);
                iReturnValue = 0x00; /* Success. */
            }
            catch (OutOfMemoryException outOfMemoryEx)
            {
                Console.WriteLine(outOfMemoryEx);

                iReturnValue = 0x0E; /* Out of memory. */

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                iReturnValue = 0x05; /* Function exception */
            }
            finally
            {
                if (pControllerMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pControllerMemoryBuffer); }
            }

            return iReturnValue;
        }

        /// <summary>
        /// Does its own controller identify read in a private 4096-byte buffer and derives the
        /// namespace ID from LPA bit 0, as discovery does. Any read failure is reported as 0x37
        /// rather than the native code, and the out value stays 0 on every failure.
        /// </summary>
        public static int ReadGlobaleNamespaceID(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterfaceType,
            out uint destinationGlobaleNamespaceID
            )
        {
            int iReturnValue = 0;
            ADMIN_IDENTIFY_CONTROLLER aCurrentIdentifyController;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            destinationGlobaleNamespaceID = 0;

            try
            {
                /* set initial value. */
                aCurrentIdentifyController = new ADMIN_IDENTIFY_CONTROLLER();
                pControllerMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

                iReturnValue = ReadIdentifyController(sourceDiskDriveIndex, sourceCommandInterfaceType, pControllerMemoryBuffer, iBufferSize, ref aCurrentIdentifyController);
                if (iReturnValue != 0)
                {
                    /* Failure, Because of unknown error. */
                    iReturnValue = 0x37; /* The request is not supported. */
                    return iReturnValue;
                }

                destinationGlobaleNamespaceID = (uint)(((aCurrentIdentifyController.LPA & 0x01) == 0x01) ? 0x01 : -1);
                iReturnValue = 0x00; /* Success. */
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                iReturnValue = 0x05; /* Function exception */
            }
            finally
            {
                if (pControllerMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pControllerMemoryBuffer); }
            }

            return iReturnValue;
        }
        #endregion

        #region << VUC Functions - Binding by Add "ADMIN_IDENTIFY_CONTROLLER" / "ADMIN_IDENTIFY_NAMESPACE" >>
        /// <summary>
        /// Owns a temporary 4096-byte buffer for one read and frees it after the buffer-taking
        /// overload returns. That overload catches its own exceptions, so the free is reached
        /// whenever the allocation succeeded.
        /// </summary>
        public static int ReadIdentifyController(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController
            )
        {
            IntPtr pRawMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            pRawMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

            int iReturnValue = ReadIdentifyController(sourceDiskDriveIndex, sourceCommandInterface, pRawMemoryBuffer, iBufferSize, ref pCurrentIdentifyController);

            if (pRawMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pRawMemoryBuffer); }

            return iReturnValue;
        }

        /// <summary>
        /// Fills the caller's unmanaged buffer through the native identify call, copies exactly
        /// sourceUnmanagedMemoryBufferSize bytes out and converts them to
        /// ADMIN_IDENTIFY_CONTROLLER. The buffer must hold at least that many bytes, because the
        /// size goes to both the native call and Marshal.Copy. The ref struct is replaced only on
        /// success; after a native failure it keeps its previous contents.
        /// </summary>
        public static int ReadIdentifyController(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            IntPtr sourceUnmanagedMemoryBuffer,
            int sourceUnmanagedMemoryBufferSize,
            ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController
            )
        {
            int iReturnValue = 0;
            byte[] aryRawBuffer = null;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0) { iReturnValue = 0x06; /* Source memory data length is 0. */ return iReturnValue; }

            /* Set source memory buffer. */
            pControllerMemoryBuffer = sourceUnmanagedMemoryBuffer;
            iBufferSize = sourceUnmanagedMemoryBufferSize;

            try
            {
                /* set initial value. */
                aryRawBuffer = new byte[iBufferSize];

                // The drive index is truncated to a byte, so index 256 addresses drive 0. The
                // constant pair 0x01, 0x00 is what sets this controller read apart from the
                // namespace read, which passes 0x00, 0x01.
                iReturnValue = PhisonPCIeNativeMethods.Vuc_Identify_5012((byte)sourceDiskDriveIndex, (int)sourceCommandInterface, 0x01, 0x00, pControllerMemoryBuffer, (uint)iBufferSize);
                if (iReturnValue != 0)
                {
                    /* Failure, Because of unknown error. */
                    return iReturnValue;
                }

                Marshal.Copy(pControllerMemoryBuffer, aryRawBuffer, 0, iBufferSize);

                pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_CONTROLLER>(ref aryRawBuffer);
                iReturnValue = 0x00; /* Success. */
            }
            catch (Exception)
            {
                iReturnValue = 0x05; /* Function exception */
            }

            return iReturnValue;
        }

        /// <summary>
        /// Same ownership pattern as the controller wrapper: one temporary 4096-byte buffer, freed
        /// once the read returns.
        /// </summary>
        public static int ReadIdentifyNamespace(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace
            )
        {
            IntPtr pRawMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 4096;

            pRawMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);

            int iReturnValue = ReadIdentifyNamespace(sourceDiskDriveIndex, sourceCommandInterface, pRawMemoryBuffer, iBufferSize, ref pCurrentIdentifyNamespace);

            if (pRawMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pRawMemoryBuffer); }

            return iReturnValue;
        }

        /// <summary>
        /// Mirrors the controller overload but converts the result to ADMIN_IDENTIFY_NAMESPACE. The
        /// same size, negative-size and byte-truncation rules apply, and the ref struct changes
        /// only when the native call returns 0.
        /// </summary>
        public static int ReadIdentifyNamespace(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            IntPtr sourceUnmanagedMemoryBuffer,
            int sourceUnmanagedMemoryBufferSize,
            ref ADMIN_IDENTIFY_NAMESPACE pCurrentIdentifyNamespace
            )
        {
            int iReturnValue = 0;
            byte[] aryRawBuffer = null;
            IntPtr pNamespaceMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 0;

            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0) { iReturnValue = 0x06; /* Source memory data length is 0. */ return iReturnValue; }
            
            /* Set source memory buffer. */
            pNamespaceMemoryBuffer = sourceUnmanagedMemoryBuffer;
            iBufferSize = sourceUnmanagedMemoryBufferSize;

            try
            {
                /* Set initial value. */
                aryRawBuffer = new byte[iBufferSize];

                iReturnValue = PhisonPCIeNativeMethods.Vuc_Identify_5012((byte)sourceDiskDriveIndex, (int)sourceCommandInterface, 0x00, 0x01, pNamespaceMemoryBuffer, (uint)iBufferSize);

                if (iReturnValue != 0)
                {
                    /* Failure, Because of source disk drive not is E12/E18 PCIe controller. */
                    return iReturnValue;
                }

                Marshal.Copy(pNamespaceMemoryBuffer, aryRawBuffer, 0, iBufferSize);

                pCurrentIdentifyNamespace = CommonStructConverter.Byte_To_Struct<ADMIN_IDENTIFY_NAMESPACE>(ref aryRawBuffer);
                iReturnValue = 0x00; /* Success. */
            }
            catch (Exception)
            {
                iReturnValue = 0x05; /* Function exception */
            }

            return iReturnValue;
        }
        #endregion

        #region << Firmware Update - Binding by Add "ADMIN_IDENTIFY_CONTROLLER" / "ADMIN_IDENTIFY_NAMESPACE" >>
        /// <summary>
        /// Loads the whole image file into memory, then passes it to the byte-array overload with
        /// the drive address and interface stored in the discovery record. A missing file returns
        /// 0x50 and a read error returns 0xA0, so the drive is contacted only once the bytes are
        /// loaded.
        /// </summary>
        public static int WriteFirmware(
            CommonIdentifyData identifyDeviceData,
            string newFirmwareBinaryFilePath
            )
        {
            int iReturnValue = 0;
            byte[] aSource = null;
            PhisonControllerChipModels tPhisonChipModel = PhisonControllerChipModels.Unknown;

            if (!File.Exists(newFirmwareBinaryFilePath))
            {
                iReturnValue = 0x50; /* File not found. */
                return iReturnValue;
            }

            try
            {
                aSource = File.ReadAllBytes(newFirmwareBinaryFilePath);
                iReturnValue = 0x00; /* Success*/
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                iReturnValue = 0xA0;
            }

            if (iReturnValue != 0) { return iReturnValue; }

            // The chip model comes from the record's FirmwareRevision string, not from its
            // ControllerID, so a record tagged PS5012 by discovery can still take the PS5016
            // branch.
            IdentifyData2Model(identifyDeviceData, out tPhisonChipModel);

            if (tPhisonChipModel == PhisonControllerChipModels.PS5016)
            {
                // For PS5016 a native reset step runs before the download, and the write goes
                // ahead whatever that call returns.
                iReturnValue = PhisonPCIeNativeMethods.Reset_FW_Name_5016((byte)identifyDeviceData.PhysicalAddress, identifyDeviceData.ConnectInterface);
                iReturnValue = 0x00;
            }

            iReturnValue = WriteFirmware(identifyDeviceData.PhysicalAddress, (PhisonCommandInterfaceTypes)identifyDeviceData.ConnectInterface, aSource);

            return iReturnValue;
        }

        /// <summary>
        /// Copies the managed image into a new unmanaged block of the same length, delegates to the
        /// pointer overload and frees the block afterwards. An empty array returns 0xA0 without
        /// allocating.
        /// </summary>
        public static int WriteFirmware(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            byte[] newRawBuffer
            )
        {
            int iReturnValue = 0;
            IntPtr pNewRawMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 0;

            iBufferSize = newRawBuffer.Count();

            /* Argument length is invalid. */
            if (iBufferSize == 0) { return 0xA0; }

            pNewRawMemoryBuffer = Marshal.AllocHGlobal(iBufferSize);
            if (pNewRawMemoryBuffer == IntPtr.Zero)
            {
                /* Set operation is invalid. */
                return 0x05;
            }

            Marshal.Copy(newRawBuffer, 0, pNewRawMemoryBuffer, iBufferSize);

            iReturnValue = WriteFirmware(sourceDiskDriveIndex, sourceCommandInterface, pNewRawMemoryBuffer, iBufferSize);

            if (pNewRawMemoryBuffer != IntPtr.Zero) { Marshal.FreeHGlobal(pNewRawMemoryBuffer); }
            return iReturnValue;
        }

        /// <summary>
        /// Downloads the image and then commits it, in that order. The first non-zero native code
        /// is returned unchanged. The caller keeps ownership of the buffer, which is never freed
        /// here.
        /// </summary>
        public static int WriteFirmware(
            int sourceDiskDriveIndex,
            PhisonCommandInterfaceTypes sourceCommandInterface,
            IntPtr sourceUnmanagedMemoryBuffer,
            int sourceUnmanagedMemoryBufferSize
            )
        {
            int iReturnValue = 0;
            byte bDriveNumber;
            IntPtr pNewRawMemoryBuffer = IntPtr.Zero;
            int iBufferSize = 0;

            if (sourceUnmanagedMemoryBuffer == IntPtr.Zero || sourceUnmanagedMemoryBufferSize == 0) { iReturnValue = 0x06; /* Source memory data length is 0. */ return iReturnValue; }

            /* Set Source Pointer and Size. */
            pNewRawMemoryBuffer = sourceUnmanagedMemoryBuffer;
            iBufferSize = sourceUnmanagedMemoryBufferSize;

            try
            {
                // Byte narrowing as in the identify reads: index 300 becomes drive 44.
                bDriveNumber = (byte)sourceDiskDriveIndex;
                iReturnValue = PhisonPCIeNativeMethods.Vuc_Download_Image_Loop_5012(bDriveNumber, (int)sourceCommandInterface, pNewRawMemoryBuffer, (uint)iBufferSize);
                if (iReturnValue != 0)
                {
                    /* Failure, Because of source disk drive not is E12/E18 PCIe controller. */
                    Console.WriteLine("Firmware_Download Fail");
                    return iReturnValue;
                }

                // The commit is sent only after the download returned 0, and its three constant
                // arguments are passed through as they are.
                iReturnValue = PhisonPCIeNativeMethods.Vuc_Commit_Image_5012(bDriveNumber, (int)sourceCommandInterface, 0x00, 0x01, 0x00);
                if (iReturnValue != 0)
                {
                    /* Failure, Because of source disk drive not is E12/E18 PCIe controller. */
                    Console.WriteLine("Firmware Commit Fail");
                    return iReturnValue;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                iReturnValue = 0x05; /* Function exception */
            }

            return iReturnValue;
        }
        #endregion

        #region < Functions - General Function. >
        /// <summary>
        /// Parses the firmware revision string into brief firmware info and maps its ModelAcronym
        /// to a chip model. If parsing yields no info, the out value stays Unknown.
        /// </summary>
        private static void IdentifyData2Model(
            CommonIdentifyData identifyDeviceData,
            out PhisonControllerChipModels pPhisonControllerChipModel
        )
        {
            PhisonFirmwareBriefInfo dummyFirmwareInformation = null;

            pPhisonControllerChipModel = PhisonControllerChipModels.Unknown;

            PhisonFirmwareBinaryInspector.ExtractFirmwareInfo(identifyDeviceData.FirmwareRevision, out dummyFirmwareInformation);
            if (dummyFirmwareInformation == null) { return; }

            pPhisonControllerChipModel = PhisonPCIeFirmwareRevisionConverter.ToModel(dummyFirmwareInformation.ModelAcronym);
        }
        #endregion

        #region < Functions - Private >
        /// <summary>
        /// Per-drive step shared by both list-based Find overloads. It borrows the caller's two
        /// buffers without freeing them, tries only the PCIe_SCSI_NVME interface, and fills
        /// pdDestinationData on success. A negative index, a zero pointer or a zero size is
        /// rejected with 0xA0 before any device call.
        /// </summary>
        private static int RetrieveIdentifyData(
            int iSourceDiskDriveIndex,
            IntPtr pSourceControllerMemoryBuffer,
            int iSourceControllerMemoryBufferSize,
            IntPtr pSourceNamespaceMemoryBuffer,
            int iSourceNamespaceMemoryBufferSize,
            out PCIeIdentifyData pdDestinationData
            )
        {
            int iReturnValue = 0;
            ADMIN_IDENTIFY_CONTROLLER aIdentifyController;
            ADMIN_IDENTIFY_NAMESPACE aIdentifyNamespace;
            IntPtr pControllerMemoryBuffer = IntPtr.Zero;
            IntPtr pNamespaceMemoryBuffer = IntPtr.Zero;
            int iControllerBufferSize = 0;
            int iNamespaceBufferSize = 0;
            PhisonCommandInterfaceTypes tPhisonCommandInterfaceType;

            pdDestinationData = null;

            if (iSourceDiskDriveIndex < 0 || pSourceControllerMemoryBuffer == IntPtr.Zero || iSourceControllerMemoryBufferSize == 0 || pSourceNamespaceMemoryBuffer == IntPtr.Zero || iSourceNamespaceMemoryBufferSize == 0)
            {
                /* Arguments is invalid. */
                iReturnValue = 0xA0;
                return iReturnValue;
            }

            pControllerMemoryBuffer = pSourceControllerMemoryBuffer;
            iControllerBufferSize = iSourceControllerMemoryBufferSize;
            pNamespaceMemoryBuffer = pSourceNamespaceMemoryBuffer;
            iNamespaceBufferSize = iSourceNamespaceMemoryBufferSize;
            aIdentifyController = new ADMIN_IDENTIFY_CONTROLLER();
            aIdentifyNamespace = new ADMIN_IDENTIFY_NAMESPACE();

            try
            {
                // Only one interface is tried. If the controller identify read fails on it, the
                // drive is treated as unsupported and reported with 0x02.
                if (ReadIdentifyController(iSourceDiskDriveIndex, PhisonCommandInterfaceTypes.PCIe_SCSI_NVME, pControllerMemoryBuffer, iControllerBufferSize, ref aIdentifyController) == 0)
                {
                    tPhisonCommandInterfaceType = PhisonCommandInterfaceTypes.PCIe_SCSI_NVME;
                }
                else
                {
                    tPhisonCommandInterfaceType = PhisonCommandInterfaceTypes.Unknown;
                }

                if (tPhisonCommandInterfaceType == PhisonCommandInterfaceTypes.Unknown) { iReturnValue = 0x02; /* The source Disk Drive Index is not a PCIe SCSI NVMe Disk Drive. */ return iReturnValue; }

                pdDestinationData = new PCIeIdentifyData()
                {
                    PhysicalAddress = iSourceDiskDriveIndex,
                    FirmwareRevision = CommonByteArrayConverter.ToString(aIdentifyController.FR),
                    ModelNumber = CommonByteArrayConverter.ToString(aIdentifyController.MN),
                    SerialNumber = CommonByteArrayConverter.ToString(aIdentifyController.SN),
                    ConnectInterface = (int)tPhisonCommandInterfaceType,
                    VendorID = aIdentifyController.VID,
                    ControllerID = (int)PhisonControllerChipModels.PS5012,
                    FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.SecureErase,
                };

                // A reported vendor ID of 0x2646 is stored as 0x1987 instead; every other ID is
                // kept as read.
                if (aIdentifyController.VID == 0x2646) { pdDestinationData.VendorID = 0x1987; }
                pdDestinationData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;
                // Same LPA bit 0 rule as the single-drive Find: 1 when set, 0xFFFFFFFF when clear.
                pdDestinationData.GlobaleNamespaceID = (uint)(((aIdentifyController.LPA & 0x01) == 0x01) ? 0x01 : -1);
                // The ONCS field is converted into the record's optional NVM command description,
                // which the single-drive Find does not set.
                pdDestinationData.OptionalNVMCommandSupported = PCIeConverter.ToOptionalNVMCommandSupported(aIdentifyController.ONCS);

                // As in the single-drive Find, a failed namespace read leaves Capacity unset, an
                // exception sets it to 0.0, and the method still returns 0.
                try
                {
                    if (ReadIdentifyNamespace(iSourceDiskDriveIndex, tPhisonCommandInterfaceType, pNamespaceMemoryBuffer, iNamespaceBufferSize, ref aIdentifyNamespace) == 0)
                    {
                        pdDestinationData.Capacity = CommonIdentifyData.CalculateCapacity(aIdentifyNamespace);
                    }
                }
                catch
                {
                    pdDestinationData.Capacity = 0.0d;
                }

                iReturnValue = 0;
            }
            catch (Exception)
            {
                // An exception after the record was built returns 0x05 but leaves
                // pdDestinationData assigned. The Find callers add a record only when the result
                // is 0, so such a half-filled record is dropped.
                iReturnValue = 0x05; /* Function exception */
            }

            return iReturnValue;
        }
        #endregion
    }
}
