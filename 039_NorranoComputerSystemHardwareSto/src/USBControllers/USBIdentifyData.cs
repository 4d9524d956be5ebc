using System;
using Norrano.ComputerSystemHardware.Storage.Controllers;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    /// <summary>
    /// Identify data of a drive behind a USB bridge: the common identify data plus the bridge's
    /// USB vendor, which picks the bridge command set.
    /// </summary>
    public class USBIdentifyData : CommonIdentifyData
    {
        public USBIdentifyData()
            : base()
        {
            this.UsbVendorID = USBControllerVendors.Unknown;
        }

        public USBControllerVendors UsbVendorID { get; set; }

        public override object Clone()
        {
            return new USBIdentifyData
            {
                PhysicalAddress = this.PhysicalAddress,
                FirmwareRevision = this.FirmwareRevision,
                ModelNumber = this.ModelNumber,
                SerialNumber = this.SerialNumber,
                ConnectInterface = this.ConnectInterface,
                VendorID = this.VendorID,
                ControllerID = this.ControllerID,
                FeatureFlag = this.FeatureFlag,
                Capacity = this.Capacity,
                CircuitBoardType = this.CircuitBoardType,

                UsbVendorID = this.UsbVendorID
            };
        }

        public override string ToString()
        {
            return base.ToString() + string.Format("UsbVendorID = {0}{1}", this.UsbVendorID, Environment.NewLine);
        }
    }

    /// <summary>
    /// Converts USB bridge values into the storage layer's types.
    /// </summary>
    internal static class USBControllerDataConverter
    {
        /// <summary>
        /// The bridge's command interface to a bus: NVMe behind the bridge is USB_NVME, ATA
        /// through SCSI/ATA translation is USB, anything else None.
        /// </summary>
        public static StorageBusInterfaceTypes ToStorageInterface(int sourceConnectInterface)
        {
            switch ((USBCommandInterfaceTypes)sourceConnectInterface)
            {
                case USBCommandInterfaceTypes.SCSI_NVME:
                    return StorageBusInterfaceTypes.USB_NVME;
                case USBCommandInterfaceTypes.SCSI_ATA_TRANSLATION:
                    return StorageBusInterfaceTypes.USB;
                default:
                    return StorageBusInterfaceTypes.None;
            }
        }

        /// <summary>
        /// The maker by the product naming rules, as for internal drives.
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber)
        {
            return ProductNamingConventionBase
                .CreateInstance(ProductNamingRules.Version2)
                .ToManufacturer(sourceModelNumber);
        }
    }
}
