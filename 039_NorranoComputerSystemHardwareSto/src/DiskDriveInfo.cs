/*
 * Describes one physical disk drive as a set of settable properties. Strings default to empty and
 * nested objects are created fresh, so no property starts out null. A static lookup finds a drive
 * in a list by its Index, and Clone builds a copy whose nested address, media, interface and
 * device-ID objects go through their own Clone methods.
 */
using Norrano.Win32;
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage
{
    public class DiskDriveInfo : ICloneable
    {
        /// <summary>
        /// The nested objects are created here so Clone can call Clone on them without a null
        /// check. If a caller later sets one of them to null, Clone throws.
        /// </summary>
        public DiskDriveInfo()
        {
            DeviceID = string.Empty;

            Model = string.Empty;

            Size = string.Empty;

            FirmwareRevision = string.Empty;

            SCSIAddress = new SCSIAddressInfo();

            MediaType = new DeviceMediaInfo();

            InterfaceType = new DiskDriveInterfaceType();

            PNPDeviceID = new PNPDeviceInfo<string>();

            Name = string.Empty;

            // An Index of 0 is a valid value that IndexOf can match, so a newly built drive cannot
            // be told apart from drive 0 by this property alone.
            Index = 0;

            SerialNumber = string.Empty;

            Status = string.Empty;
        }

        /// <summary>
        /// Returns the list position of the first drive whose Index equals the target. It returns
        /// -1 when the list is null or empty, the target is negative, or nothing matches. For
        /// drives with Index 2, 0 and 5, a target of 5 gives 2.
        /// </summary>
        public static int IndexOf(List<DiskDriveInfo> sourceDiskDriveInfos,int targetDiskDriveIndex) 
        {
            int output = -1;

            int countOfIndex = 0;

            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0) return output;

            if (targetDiskDriveIndex < 0) return output;

            countOfIndex = sourceDiskDriveInfos.Count;

            for (int i = 0; i < countOfIndex; i++)
            {
                if (sourceDiskDriveInfos[i].Index == targetDiskDriveIndex)
                {
                    output = i;
                    // Stopping at the first match means that a duplicate Index returns its
                    // earliest position.
                    break;
                }
            }

            return output;
        }

        #region Method
        /// <summary>
        /// Device ID
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Disk Size
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// Firmware Revision
        /// </summary>
        public string FirmwareRevision { get; set; }

        /// <summary>
        /// SCSI Address
        /// </summary>
        public SCSIAddressInfo SCSIAddress { get; set; }

        /// <summary>
        /// Media Type
        /// </summary>
        public DeviceMediaInfo MediaType { get; set; }

        /// <summary>
        /// Interface Type
        /// </summary>
        public DiskDriveInterfaceType InterfaceType { get; set; }

        /// <summary>
        /// PNP Device ID
        /// </summary>
        public PNPDeviceInfo<string> PNPDeviceID { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Disk Index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Strings and Index are copied directly. The four nested objects go through their own
        /// Clone methods rather than being assigned by reference here.
        /// </summary>
        public virtual object Clone()
        {
            return new DiskDriveInfo()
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
                PNPDeviceID = (PNPDeviceInfo<string>)PNPDeviceID.Clone()
            };
        }
        #endregion
    }
}
