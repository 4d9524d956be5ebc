using System;
using System.Collections.Generic;
using System.Diagnostics;

using Win32PCIe = Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe
{
    /// <summary>
    /// The PhisonPCIeBridge class provides methods to interact with Phison SSD devices through the PCIe protocol.
    /// </summary>
    /// <remarks>
    /// This class defines constructors and methods for managing PCIe connections with Phison SSD drives.
    /// It includes functions to locate the appropriate bridge, control power, read SMART attributes, and retrieve identity information.
    /// It also provides access to the Index of the associated disk drive.
    /// This object is suitable for conducting diagnostics and monitoring PCIe interactions with Phison SSD devices.
    /// </remarks>
    public class PhisonPCIeBridge
    {
        /// <summary>
        /// Constructs an instance of PhisonPCIeBridge with a default disk index of -1.
        /// </summary>
        public PhisonPCIeBridge() : this(-1) { }

        /// <summary>
        /// Constructs an instance of PhisonPCIeBridge with the specified disk index.
        /// </summary>
        /// <param name="diskIndex">The index of the disk to associate with this bridge.</param>
        public PhisonPCIeBridge(int diskIndex)
        {
            this.Index = diskIndex;
        }

        /// <summary>
        /// Locates the Phison PCIe bridge associated with the specified disk drive index and retrieves its corresponding identify controller data.
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index of the source disk drive.</param>
        /// <param name="destinationIdentifyControllerData">[out] Upon success, contains the identify controller data of the located bridge. Otherwise, set to null.</param>
        /// <returns>Returns 0 if the operation is successful, otherwise returns a non-zero error code indicating the reason for failure.</returns>
        public static int Find(int sourceDiskDriveIndex, out CommonIdentifyData destinationIdentifyControllerData)
        {
            int lastError = 0;
            Win32PCIe.ADMIN_IDENTIFY_CONTROLLER tmpIdentifyController = new Win32PCIe.ADMIN_IDENTIFY_CONTROLLER();
            PhisonCommandInterfaceTypes tmpCommandInterfaceType = PhisonCommandInterfaceTypes.Unknown;
            destinationIdentifyControllerData = null;
            // Error 6 is returned for a negative index, before any native call is made.
            if (sourceDiskDriveIndex < 0) { lastError = 6; return lastError; }

            lastError = FindBridge(sourceDiskDriveIndex, ref tmpIdentifyController);
            if (lastError != 0) { return lastError; }

            // ConnectInterface is always Unknown here, because tmpCommandInterfaceType is never
            // assigned after it is initialised.
            PCIeIdentifyData tmpIdentifyControllerData = new PCIeIdentifyData()
            {
                PhysicalAddress = sourceDiskDriveIndex,
                FirmwareRevision = CommonByteArrayConverter.ToString(tmpIdentifyController.FR),
                ModelNumber = CommonByteArrayConverter.ToString(tmpIdentifyController.MN),
                SerialNumber = CommonByteArrayConverter.ToString(tmpIdentifyController.SN),
                ConnectInterface = (int)tmpCommandInterfaceType,
                VendorID = tmpIdentifyController.VID,
                ControllerID = 5012,
                FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.SecureErase,
            };
            
            tmpIdentifyControllerData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;
            // Bit 0 of LPA selects namespace ID 1; when the bit is clear, uint.MaxValue is stored,
            // which is the all-namespaces value.
            tmpIdentifyControllerData.GlobaleNamespaceID = ((tmpIdentifyController.LPA & 0x01) == 0x01) ? 1u : uint.MaxValue;
            tmpIdentifyControllerData.OptionalNVMCommandSupported = Win32PCIe.PCIeConverter.ToOptionalNVMCommandSupported(tmpIdentifyController.ONCS);
            // A clone is returned so that the caller's object is separate from this temporary.
            destinationIdentifyControllerData = (PCIeIdentifyData)tmpIdentifyControllerData.Clone();

            return lastError;
        }

        /// <summary>
        /// Gets the index of the specified disk drive.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Powers on or off the Phison SSD device.
        /// </summary>
        /// <param name="bPowerOn">Specifies whether to power on (true) or power off (false).</param>
        /// <returns>Returns 0 if the operation is successful, otherwise returns a non-zero error code indicating the reason for failure.</returns>
        public int PowerOn(bool bPowerOn)
        {
            int lastError = 0;
            byte tmpDiskIndex = 0;
            // The index has to fit in a byte for the native call; the index is rejected if
            // negative, but a value of 256 or more is truncated by the cast, for example 257
            // becomes 1.
            if (this.Index < 0) { lastError = 6; return lastError; }
            tmpDiskIndex = (byte)this.Index;

            if (bPowerOn) { lastError = PhisonPCIeNativeMethods.Phison_Bridge_PowerON(tmpDiskIndex); }
            else { lastError = PhisonPCIeNativeMethods.Phison_Bridge_PowerOFF(tmpDiskIndex); }
            return lastError;
        }

        /// <summary>
        /// Reads the SMART attributes from the Phison SSD device.
        /// </summary>
        /// <param name="pCurrentSmartAttributes">[in,out] On return, contains the SMART attributes read from the Phison SSD device.</param>
        /// <returns>Returns 0 if the operation is successful, otherwise returns a non-zero error code indicating the reason for failure.</returns>
        public int ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            int lastError = 0;
            byte tmpDiskIndex = 0;
            IntPtr tmpSmartPtr = IntPtr.Zero;
            byte[] tmpBuffer = null;
            int tmpSmartLength = 4096;
            // The list is validated and cleared before the index check, so a call with a negative
            // index still returns an empty list.
            if (pCurrentSmartAttributes == null) { lastError = 6; return lastError; }
            if (pCurrentSmartAttributes.Count > 0) { pCurrentSmartAttributes.Clear(); }
            if (this.Index < 0) { lastError = 6; return lastError; }

            tmpDiskIndex = (byte)this.Index;
            try
            {
                // A 4096-byte unmanaged buffer receives the raw SMART page; the finally block
                // frees it on every exit path, including the early returns.
                tmpSmartPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(tmpSmartLength);
                // Error 14 reports an allocation failure, the same code the OutOfMemoryException
                // handler uses.
                if (tmpSmartPtr == IntPtr.Zero) {  lastError = Win32ErrorCode.ERROR_OUTOFMEMORY; return lastError; }
                lastError = PhisonPCIeNativeMethods.Phison_Bridge_ReadSMART(tmpDiskIndex, tmpSmartPtr);
                if (lastError != 0) return lastError;

                tmpBuffer = new byte[tmpSmartLength];
                System.Runtime.InteropServices.Marshal.Copy(tmpSmartPtr, tmpBuffer, 0, tmpSmartLength);
                // The whole 4096-byte copy is reinterpreted as STANDARD_SMART before it is
                // converted into attribute entries.
                Win32PCIe.STANDARD_SMART tmpSmart = CommonStructConverter.Byte_To_Struct<Win32PCIe.STANDARD_SMART>(ref tmpBuffer);
                lastError = 0;
                SmartAttributeStructConverter.ToPCIe(tmpSmart, ref pCurrentSmartAttributes);
            }
            catch (OutOfMemoryException ex) { System.Console.WriteLine(ex); lastError = Win32ErrorCode.ERROR_OUTOFMEMORY; }
            catch (Exception ex) { System.Console.WriteLine(ex); lastError = 5; }
            finally
            {
                if (tmpSmartPtr != IntPtr.Zero) { System.Runtime.InteropServices.Marshal.FreeHGlobal(tmpSmartPtr); }
            }
            return lastError;
        }

        /// <summary>
        /// Reads the identify controller information from the Phison SSD device.
        /// </summary>
        /// <param name="destinationIdentifyControllerData">[out] On return, contains the identify controller data of the Phison SSD device.</param>
        /// <returns>Returns 0 if the operation is successful, otherwise returns a non-zero error code indicating the reason for failure.</returns>
        public int ReadIdentifyController(out CommonIdentifyData destinationIdentifyControllerData)
        {
            int lastError = 0;
            int tmpDiskIndex = 0;
            Win32PCIe.ADMIN_IDENTIFY_CONTROLLER tmpIdentifyController = new Win32PCIe.ADMIN_IDENTIFY_CONTROLLER();
            PhisonCommandInterfaceTypes tmpCommandInterfaceType = PhisonCommandInterfaceTypes.Unknown;
            destinationIdentifyControllerData = null;
            if (this.Index < 0) { lastError = 6; return lastError; }

            tmpDiskIndex = this.Index;
            // Reads fresh identify data from the native bridge on every call; nothing is cached.
            lastError = FindBridge(tmpDiskIndex, ref tmpIdentifyController);
            if (lastError != 0) { return lastError; }

            /*******Specify NVMe Data to StorageIdentifyControllerData Start******/
            PCIeIdentifyData tmpIdentifyControllerData = new PCIeIdentifyData()
            {
                PhysicalAddress = tmpDiskIndex,
                FirmwareRevision = CommonByteArrayConverter.ToString(tmpIdentifyController.FR),
                ModelNumber = CommonByteArrayConverter.ToString(tmpIdentifyController.MN),
                SerialNumber = CommonByteArrayConverter.ToString(tmpIdentifyController.SN),
                ConnectInterface = (int)tmpCommandInterfaceType,
                VendorID = tmpIdentifyController.VID,
                ControllerID = 5012,
                FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.SecureErase,
            };
            
            tmpIdentifyControllerData.FeatureFlag |= StorageControllerFeatureTypes.FirmwareUpdate;
            tmpIdentifyControllerData.GlobaleNamespaceID = ((tmpIdentifyController.LPA & 0x01) == 0x01) ? 1u : uint.MaxValue;
            tmpIdentifyControllerData.OptionalNVMCommandSupported = Win32PCIe.PCIeConverter.ToOptionalNVMCommandSupported(tmpIdentifyController.ONCS);
            destinationIdentifyControllerData = (PCIeIdentifyData)tmpIdentifyControllerData.Clone();

            return lastError;
        }

        /// <summary>
        /// Searches for the Phison PCIe bridge associated with the specified disk drive index and retrieves its corresponding identify controller data.
        /// </summary>
        /// <param name="sourceDiskDriveIndex">The index of the source disk drive.</param>
        /// <param name="pCurrentIdentifyController">[in,out] Upon success, contains the identify controller data of the located bridge.</param>
        /// <returns>Returns 0 if the operation is successful, otherwise returns a non-zero error code indicating the reason for failure.</returns>
        private static int FindBridge(int sourceDiskDriveIndex, ref Win32PCIe.ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            int lastError = 0;
            byte[] tmpBytebuffer = null;
            IntPtr tmpBufferPtr = IntPtr.Zero;
            int tmpBufferLength = 4096;
            // Unlike the public methods, this path uses error 160 for a negative index.
            if (sourceDiskDriveIndex < 0) { lastError = 160; return lastError; }

            try
            {
                tmpBytebuffer = new byte[tmpBufferLength];
                tmpBufferPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(tmpBufferLength);

                // The elapsed time of the native identify call is measured but never read.
                Stopwatch tmpStopwatch = Stopwatch.StartNew();
                lastError = PhisonPCIeNativeMethods.Phison_Bridge_ReadIdentify(((byte)sourceDiskDriveIndex), tmpBufferPtr);
                tmpStopwatch.Stop();
                if (lastError != 0) { return lastError; }

                System.Runtime.InteropServices.Marshal.Copy(tmpBufferPtr, tmpBytebuffer, 0, tmpBufferLength);
                // The struct is filled only on success; on failure the caller's default value is
                // left as it was.
                pCurrentIdentifyController = CommonStructConverter.Byte_To_Struct<Win32PCIe.ADMIN_IDENTIFY_CONTROLLER>(ref tmpBytebuffer);
                lastError = 0;
            }
            catch (Exception) { lastError = 5; }
            finally
            {
                if (tmpBufferPtr != IntPtr.Zero) { System.Runtime.InteropServices.Marshal.FreeHGlobal(tmpBufferPtr); }
            }
            return lastError;
        }
    }
}
