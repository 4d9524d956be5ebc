using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    /// <summary>
    /// Collects identify data of the drives behind USB (UASP) bridges: NVMe drives through the
    /// bridge's NVMe pass-through, ATA drives through SCSI/ATA translation. DiskDriveManagement
    /// calls it beside StorageControllerManagement.
    /// </summary>
    public class USBControllerManagement
    {
        /// <summary>
        /// Clears a non-null list and fills it with one USBIdentifyData per bridge drive that
        /// answers: USB_NVME asks for NVMe drives, USB for ATA drives.
        /// </summary>
        public void GetSummary(StorageBusInterfaceTypes sourceStorageInterface, ref List<CommonIdentifyData> pAvailableDeviceInformations)
        {
            List<USBDiskDriveInfo> usbDiskDrives = null;

            if (pAvailableDeviceInformations == null)
            {
                return;
            }

            if (pAvailableDeviceInformations.Count > 0)
            {
                pAvailableDeviceInformations.Clear();
            }

            if (!sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.USB_NVME) &&
                !sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.USB))
            {
                return;
            }

            usbDiskDrives = new List<USBDiskDriveInfo>();
            DiskDriveFinder.Instance.FindUASPController(ref usbDiskDrives);

            foreach (USBDiskDriveInfo usbDiskDrive in usbDiskDrives)
            {
                USBControllerVendors usbVendor = (USBControllerVendors)usbDiskDrive.ParentPNPDeviceID.VendorID;
                USBIdentifyData identifyData = null;

                if (sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.USB_NVME))
                {
                    identifyData = this.ReadNVMeIdentifyData(usbVendor, usbDiskDrive);
                }

                if (identifyData == null && sourceStorageInterface.HasFlag(StorageBusInterfaceTypes.USB))
                {
                    identifyData = this.ReadSataIdentifyData(usbVendor, usbDiskDrive);
                }

                if (identifyData != null)
                {
                    pAvailableDeviceInformations.Add(identifyData);
                }
            }
        }

        private USBIdentifyData ReadNVMeIdentifyData(USBControllerVendors usbVendor, USBDiskDriveInfo usbDiskDrive)
        {
            ADMIN_IDENTIFY_CONTROLLER identifyController = default(ADMIN_IDENTIFY_CONTROLLER);
            DiskTargetSCSIAddress address = new DiskTargetSCSIAddress()
            {
                Index = usbDiskDrive.Index,
                SCSIAddress = (SCSIAddressInfo)usbDiskDrive.SCSIAddress.Clone()
            };

            if (USBBridgeCommand.ReadIdentifyDeviceNVMe(usbVendor, address, ref identifyController) != 0 || identifyController.MN == null)
            {
                return null;
            }

            return new USBIdentifyData()
            {
                PhysicalAddress = usbDiskDrive.Index,
                FirmwareRevision = CommonByteArrayConverter.ToString(identifyController.FR),
                ModelNumber = CommonByteArrayConverter.ToString(identifyController.MN),
                SerialNumber = CommonByteArrayConverter.ToString(identifyController.SN),
                ConnectInterface = (int)USBCommandInterfaceTypes.SCSI_NVME,
                VendorID = identifyController.VID,
                FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart,
                CircuitBoardType = StorageCircuitBoardTypes.Bridge,
                UsbVendorID = usbVendor
            };
        }

        private USBIdentifyData ReadSataIdentifyData(USBControllerVendors usbVendor, USBDiskDriveInfo usbDiskDrive)
        {
            AtaIdentify identifyDevice = default(AtaIdentify);
            DiskTargetSatAddress address = new DiskTargetSatAddress()
            {
                Index = usbDiskDrive.Index
            };

            if (USBBridgeSATACommand.ReadIdentifyDevice(usbVendor, address, ref identifyDevice) != 0 || identifyDevice.ModelNumber == null)
            {
                return null;
            }

            return new USBIdentifyData()
            {
                PhysicalAddress = usbDiskDrive.Index,
                FirmwareRevision = AtaSmartConverter.GetString(identifyDevice.FirmwareRevision).Trim(),
                ModelNumber = AtaSmartConverter.GetString(identifyDevice.ModelNumber).Trim(),
                SerialNumber = AtaSmartConverter.GetString(identifyDevice.SerialNumber).Trim(),
                ConnectInterface = (int)USBCommandInterfaceTypes.SCSI_ATA_TRANSLATION,
                FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart,
                CircuitBoardType = StorageCircuitBoardTypes.Bridge,
                UsbVendorID = usbVendor
            };
        }
    }
}
