/*
 * Extends a disk drive description with the PNP device ID of its parent USB device, and overrides
 * Clone so the copy also carries that parent ID.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public class USBDiskDriveInfo : DiskDriveInfo
    {
        #region Constructors

        public USBDiskDriveInfo()
        {
            // The parent ID starts non-null so that Clone can call Clone on it without a check.
            ParentPNPDeviceID = new PNPDeviceInfo<uint>();
        }

        #endregion Constructors

        #region Methods

        public override Object Clone()
        {
            // Scalar fields are copied directly, while each nested info object is copied through
            // its own Clone; if any of those nested properties is null, this throws
            // NullReferenceException.
            var pReturn = new Storage.USBControllers.USBDiskDriveInfo
            {
                DeviceID = DeviceID,
                Model = Model,
                Size = Size,
                FirmwareRevision = FirmwareRevision,
                Name = Name,
                Index = Index,
                SerialNumber = SerialNumber,
                Status = Status,
                SCSIAddress = (SCSIAddressInfo)SCSIAddress.Clone(),
                MediaType = (DeviceMediaInfo)MediaType.Clone(),
                InterfaceType = (DiskDriveInterfaceType)InterfaceType.Clone(),
                PNPDeviceID = (PNPDeviceInfo<string>)PNPDeviceID.Clone(),
                ParentPNPDeviceID = (PNPDeviceInfo<uint>)ParentPNPDeviceID.Clone()
            };

            return pReturn;
        }

        #endregion Methods

        #region Properties

        public PNPDeviceInfo<uint> ParentPNPDeviceID { get; set; }

        #endregion Properties
    }
}
