/*
 * Handles Norrano and Seltevia disks that sit behind a RealTek controller, and sends every public
 * operation by bus interface to a private SATA or PCIe helper. The constructor sets the
 * manufacturer from the model number and fixes the temperature sensor count. The overrides check
 * their inputs and then call the bus-specific helper. SATA SMART reading pulls a raw attribute
 * table through RealTek native calls into unmanaged buffers, splits it into 12-byte records and
 * decodes them by controller chip model; SATA endurance is parsed from those decoded attributes.
 * PCIe paths use RealTekPCIeCommand, where a return of 0 counts as success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Norrano, Seltevia disk drive built on a RealTek controller.
    /// </summary>
    public class NorranoRealTekDiskDrive : GenericDiskDrive
    {
        /// <summary>
        /// Constructor for Norrano, Seltevia disk drive,
        /// and initialize the basic properties.
        /// 
        /// [Note]
        /// The manufacturer is resolved from the model number
        /// by the product naming rules.
        /// </summary>
        /// <param name="identifyDeviceData"></param>
        public NorranoRealTekDiskDrive(CommonIdentifyData identifyDeviceData) : base(identifyDeviceData)
        {
            // The manufacturer set here is the value DiskDriveConverter.ToBackgroundStyle compares
            // against Seltevia.
            this.Manufacturer = ProductNamingConventionBase.CreateInstance(ProductNamingRules.Version2).ToManufacturer(identifyDeviceData.ModelNumber);

            // Buses other than SATA and PCIe keep whatever TemperatureSensorCount the base
            // constructor set.
            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    {
                        // On RealTek SATA SSD, it's two sensor,
                        // but don't use the temperature of sensor 2.
                        this.TemperatureSensorCount = 1;
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    {
                        // PCIe drives also report a single sensor.
                        this.TemperatureSensorCount = 1;
                    }
                    break;

                default:
                    break;
            }
        }

        #region override relative

        /// <summary>
        /// Read S.M.A.R.T attributes from disk drive.
        /// </summary>
        /// <param name="pCurrentSmartAttributes"></param>
        public override bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool result = false;

            // A null list returns false and nothing is read from the device.
            if (pCurrentSmartAttributes == null)
            {
                return result;
            }

            // The list is cleared first, so a failed read never leaves earlier attributes behind
            // for the caller.
            if (pCurrentSmartAttributes.Count > 0)
            {
                pCurrentSmartAttributes.Clear();
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    {
                        result = ReadSmartOnSATA(
                            this.IdentifyDeviceData.PhysicalAddress,
                            this.IdentifyDeviceData.ControllerID,
                            ref pCurrentSmartAttributes);
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    {
                        result = ReadSmartOnPCIe(this.IdentifyDeviceData, ref pCurrentSmartAttributes);
                    }
                    break;

                // Any other bus is reported as unreadable.
                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Read current endurance(1~100%) from DiskDrive.
        /// If the method returns true, get current endurance from pCurrentEndurance.
        /// </summary>
        /// <param name="pCurrentEndurance"></param>
        public override bool ReadEndurance(out float pCurrentEndurance)
        {
            bool result = false;

            // The out value is set first, so every early return hands back 0.
            pCurrentEndurance = 0;

            // Unsupported drives return false with an endurance of 0.
            if (!this.IsSupported)
            {
                return result;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    {
                        result = ReadEnduranceOnSATA(this.IdentifyDeviceData.PhysicalAddress, this.IdentifyDeviceData.ControllerID, out pCurrentEndurance);

                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    {
                        result = ReadEnduranceOnPCIe(this.IdentifyDeviceData, out pCurrentEndurance);
                    }
                    break;

                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Securely erase all data on the target DiskDrive.
        /// </summary>
        public override bool SecureErase()
        {
            bool result = false;

            // Erase is refused on unsupported drives before any device command is sent.
            if (!this.IsSupported)
            {
                return result;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    {
                        result = SecureEraseOnSATA(this.IdentifyDeviceData);
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    {
                        result = SecureEraseOnPCIe(this.IdentifyDeviceData);
                    }
                    break;

                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Write new firmware version to DiskDrive.
        /// </summary>
        public override bool WriteFirmware(string newFirmwareBinaryFilePath)
        {
            bool result = false;

            if (!this.IsSupported)
            {
                return result;
            }

            // A missing firmware file is rejected before any device command is sent.
            if (!System.IO.File.Exists(newFirmwareBinaryFilePath))
            {
                return result;
            }

            switch (this.BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    {
                        result = WriteFirmwareOnSATA(this.IdentifyDeviceData, newFirmwareBinaryFilePath);
                    }
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    {
                        result = WriteFirmwareOnPCIe(this.IdentifyDeviceData, newFirmwareBinaryFilePath);
                    }
                    break;

                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }

        #endregion // override relative

        #region Major relative

        /// <summary>
        /// Asks the native SATA library to scan for disks into a 16-slot array. Only the success
        /// flag is returned; the count and the slots are discarded.
        /// </summary>
        private bool TestAPIs()
        {
            int count = 0;
            bool retBool = RealTekSataNativeMethods.RtAtaScanDisk(new int[16], ref count);
            return retBool;
        }

        private bool ReadSmartOnSATA(
            int identifyDeviceDataPhysicalAddress,
            int identifyDeviceDataControllerID,
            ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool result = false;
            List<DriveAttributeValue> currentDriveAttributeValues = new List<DriveAttributeValue>();

            result = ReadDriveAttributeValueOnSATA(
                identifyDeviceDataPhysicalAddress,
                ref currentDriveAttributeValues);

            if (!result)
            {
                return result;
            }

            // Here result is still true, so a successful read with no records returns true and
            // leaves the list empty.
            if (currentDriveAttributeValues.Count == 0)
            {
                return result;
            }

            // ControllerID is turned into a chip model with Enum.ToObject. Numbers that the enum
            // does not name still convert, so the decoder receives them as they are.
            RealTekSataSmartDecode.To((RealTekControllerChipModels)
            Enum.ToObject((typeof(RealTekControllerChipModels)), identifyDeviceDataControllerID),
                currentDriveAttributeValues,
                ref pCurrentSmartAttributes);

            // Success depends on the decoder producing at least one attribute.
            result = (pCurrentSmartAttributes.Count > 0);

            return result;
        }

        private bool ReadDriveAttributeValueOnSATA(
            int identifyDeviceDataPhysicalAddress,
            ref List<DriveAttributeValue> pCurrentDriveAttributeValues)
        {
            bool result = false;
            byte InitialValue = 0;
            IntPtr hGlobal = IntPtr.Zero;
            IntPtr pMemory = IntPtr.Zero;
            byte[] managedArray = null;
            int managedArrayLength = VAL_MAXIMUM_LENGTH_STRINGBUILDER;
            byte[] DriveAttributesBusyFreeStructSize = null;
            int driveAttributeValueStructSize = 12;

            if (pCurrentDriveAttributeValues == null)
            {
                return result;
            }

            if (pCurrentDriveAttributeValues.Count > 0)
            {
                pCurrentDriveAttributeValues.Clear();
            }

            // Only the low 8 bits of the physical address reach the native call. For example, 3
            // stays 3 but 260 becomes 4.
            InitialValue = (byte)identifyDeviceDataPhysicalAddress;

            managedArray = new byte[managedArrayLength];

            try
            {
                // Two unmanaged buffers of equal size are allocated. hGlobal receives the
                // attribute table that is read back; pMemory is passed as the second buffer and is
                // never read.
                hGlobal = Marshal.AllocHGlobal(managedArrayLength);
                pMemory = Marshal.AllocHGlobal(managedArrayLength);

                UnmanagedMemoryConverter.ZeroMemory(hGlobal, managedArrayLength);

                // Both buffers start zeroed, copied from the freshly allocated managed array.
                Marshal.Copy(managedArray, 0, hGlobal, managedArray.Length);
                Marshal.Copy(managedArray, 0, pMemory, managedArray.Length);

                result = RealTekSataNativeMethods.RtAtaReadSmart(
                    InitialValue,
                    hGlobal,
                    pMemory,
                    managedArrayLength);

                if (result)
                {
                    // The whole buffer is copied back into managed memory only when the native
                    // read succeeds.
                    Marshal.Copy(hGlobal, managedArray, 0, managedArrayLength);

                    // 510 / 12 gives at most 42 records. Record i spans bytes 2+12i through
                    // 13+12i, so the last one, i=41, covers bytes 494 to 505.
                    int DRIVE_ATTRIBUTES_COUNTS = 510 / driveAttributeValueStructSize;

                    DriveAttributesBusyFreeStructSize = new byte[driveAttributeValueStructSize];

                    for (int i = 0; i < DRIVE_ATTRIBUTES_COUNTS; i++)
                    {
                        // Records begin after a 2-byte header. The branch below gives the same 2 +
                        // i*12 value for i=0.
                        int offsetBegin = 2;

                        if (i > 0)
                        {
                            offsetBegin = 2 + (i * driveAttributeValueStructSize);
                        }

                        // find Id exist.
                        if (managedArray[offsetBegin] == 0)
                        {
                            // A zero Id byte ends the table, and records after it are not read.
                            break;
                        }

                        int offsetEnd = 0;

                        for (int j = 0; j < driveAttributeValueStructSize; j++)
                        {
                            offsetEnd = offsetBegin + j;
                            // The 12 bytes of record i are copied into the scratch array before it
                            // is converted to the struct.
                            DriveAttributesBusyFreeStructSize[j] = managedArray[offsetEnd];
                        }

                        DriveAttributeValue struct_DriveAttributeValue =
                            CommonStructConverter.Byte_To_Struct
                                <DriveAttributeValue>
                                    (ref DriveAttributesBusyFreeStructSize);

                        pCurrentDriveAttributeValues.Add(struct_DriveAttributeValue);
                    }
                }
            }

            catch (Exception)
            {
                // Any exception, from the native call or from marshalling, is reported as false.
                // Records already added stay in the list.
                result = false;
            }

            finally
            {
                // Both buffers are freed on every path, including after an exception.
                if (hGlobal != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(hGlobal);
                }
                if (pMemory != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pMemory);
                }
            }

            return result;
        }

        /// <summary>
        /// Internal, use to read raw data from SATA storage.
        /// </summary>
        /// <param name="identifyDeviceDataPhysicalAddress"></param>
        /// <param name="pCurrentDriveAttributeValues"></param>
        private bool ReadDriveAttributeValueOnSATAInternal(
            int identifyDeviceDataPhysicalAddress,
            ref List<DriveAttributeValue> pCurrentDriveAttributeValues)
        {
            bool result = false;
            AtaSmart ataSmart = null;
            IntPtr driveHandle = IntPtr.Zero;
            int portNumber = 0;
            DriveAttributeValue[] DriveAttrs = new DriveAttributeValue[0];

            if (pCurrentDriveAttributeValues == null)
            {
                return result;
            }

            if (pCurrentDriveAttributeValues.Count > 0)
            {
                pCurrentDriveAttributeValues.Clear();
            }

            portNumber = identifyDeviceDataPhysicalAddress;

            try
            {
                ataSmart = new AtaSmart();

                // The physical address is used directly as the port number. A zero handle returns
                // false, and the finally block then skips the close.
                driveHandle = ataSmart.OpenDrive(portNumber);

                if (driveHandle == IntPtr.Zero)
                {
                    return result;
                }

                // If enabling SMART fails, DriveAttrs stays empty and the method still returns
                // true with an empty list.
                if (ataSmart.EnableSmart(
                    driveHandle,
                    portNumber))
                {
                    DriveAttrs = ataSmart.ReadSmartData(driveHandle, portNumber);
                }

                foreach (DriveAttributeValue item in DriveAttrs)
                {
                    // Zero identifiers are skipped rather than ending the loop, unlike the
                    // buffer-parsing path above.
                    if (item.Identifier != 0)
                    {
                        DriveAttributeValue currentDAVItem;

                        currentDAVItem.Identifier = item.Identifier;
                        currentDAVItem.StatusFlags = item.StatusFlags;
                        currentDAVItem.AttrValue = item.AttrValue;
                        currentDAVItem.WorstValue = item.WorstValue;
                        currentDAVItem.Reserved = item.Reserved;

                        // Each raw value gets a fresh 6-byte array. A source longer than six bytes
                        // throws, and the catch turns that into false.
                        currentDAVItem.RawValue = new byte[6];

                        for (int i = 0; i < item.RawValue.Count(); i++)
                        {
                            currentDAVItem.RawValue[i] = item.RawValue[i];
                        }

                        pCurrentDriveAttributeValues.Add(currentDAVItem);
                    }
                }

                result = true;
            }

            catch (Exception)
            {
                result = false;
            }

            finally
            {
                // The handle is closed only when a drive was actually opened.
                if (ataSmart != null)
                {
                    if (driveHandle != IntPtr.Zero)
                    {
                        ataSmart.CloseHandle(driveHandle);
                    }
                }
            }

            return result;
        }

        private bool ReadEnduranceOnSATA(
            int identifyDeviceDataPhysicalAddress,
            int identifyDeviceDataControllerID,
            out float pCurrentEndurance)
        {
            bool result = false;
            List<SmartAttribute> currentSmartAttributes = null;
            pCurrentEndurance = 0;

            currentSmartAttributes = new List<SmartAttribute>();

            // Endurance reuses the full SATA SMART path, so it fails whenever SMART decoding
            // yields nothing.
            result = ReadSmartOnSATA(
                identifyDeviceDataPhysicalAddress, 
                identifyDeviceDataControllerID,
                ref currentSmartAttributes);

            if (!result)
            {
                return result;
            }

            // Parsing is keyed by RealTek and SATA, which selects the endurance rule for this
            // controller family.
            result = SmartAttributeConverter.ParseEndurance(
                StorageControllerVendors.RealTek,
                StorageBusInterfaceTypes.SATA,
                currentSmartAttributes,
                out pCurrentEndurance);

            return result;
        }

        private bool SecureEraseOnSATA(CommonIdentifyData identifyDeviceData)
        {
            bool retBool = false;
            int identifyDeviceDataControllerID = 0;

            var identifyDeviceDataPhysicalAddress = identifyDeviceData.PhysicalAddress;
            identifyDeviceDataControllerID = identifyDeviceData.ControllerID;

            // Unlike the SMART read, the full physical address is passed here. The 5-second sleep
            // runs whatever the result, and it blocks the calling thread.
            retBool = RealTekSataNativeMethods.RtAtaSecurityErase(identifyDeviceDataPhysicalAddress);
            System.Threading.Thread.Sleep(5000);

            return retBool;
        }

        private bool WriteFirmwareOnSATA(
            CommonIdentifyData identifyDeviceData,
            string newFirmwareBinaryFilePath)
        {
            // The command's return value of 0 is read as success.
            bool result = (RealTekSataCommand.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath) == 0);

            return result;
        }

        /// <summary>
        /// Probes the native NVMe library the same way TestAPIs probes SATA, returning only the
        /// success flag.
        /// </summary>
        private bool TestAPIsOnPCIe()
        {
            int count = 0;
            bool retBool = RealTekPCIeNativeMethods.RtNvmeScanDisk(new int[16], ref count);

            return retBool;
        }

        private bool ReadSmartOnPCIe(
            CommonIdentifyData identifyDeviceData,
            ref List<SmartAttribute> pCurrentSmartAttributes)
        {
            bool result = false;
            STANDARD_SMART currentStandardSmart = new STANDARD_SMART();

            if (RealTekPCIeCommand.ReadSmartAttribute(
                identifyDeviceData,
                ref currentStandardSmart) == 0)
            {
                // The attributes go into the caller's list, which ReadSmart has already cleared.
                SmartAttributeStructConverter.ToPCIe(currentStandardSmart, ref pCurrentSmartAttributes);
                result = true;
            }

            return result;
        }

        private bool SecureEraseOnPCIe(CommonIdentifyData identifyDeviceData)
        {
            bool result = (RealTekPCIeCommand.SecureErase(identifyDeviceData) == 0);

            return result;
        }

        private bool ReadEnduranceOnPCIe(CommonIdentifyData identifyDeviceData, out float pCurrentEndurance)
        {
            bool result = false;

            STANDARD_SMART currentStandardSmart = new STANDARD_SMART();

            pCurrentEndurance = 0;

            if (RealTekPCIeCommand.ReadSmartAttribute(identifyDeviceData, ref currentStandardSmart) == 0)
            {
                // Endurance is the AvailSpare field, taken as it is with no scaling.
                pCurrentEndurance = currentStandardSmart.AvailSpare;
                result = true;
            }

            return result;
        }

        private bool WriteFirmwareOnPCIe(CommonIdentifyData identifyDeviceData, string newFirmwareBinaryFilePath)
        {
            bool result = false;

            // Success is a return value of 0 from the PCIe firmware command.
            result = (RealTekPCIeCommand.WriteFirmware(identifyDeviceData, newFirmwareBinaryFilePath) == 0);

            return result;
        }

        #endregion // Major relative
    }
}
