/*
 * Builds the CommonIdentifyData record for a drive from its DiskDriveInfo. It fills in the index,
 * firmware, model, serial number and summary and SMART feature flags, plus a capacity in whole
 * gibibytes.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using System;
using System.Security.Cryptography;

namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class DiskDriveInfoConverter
    {
        public static void To(DiskDriveInfo sourceData, out CommonIdentifyData destinationData)
        {
            UInt64 binaryCapacity = 0;

            destinationData = null;

            // Without a usable DeviceID the out value stays null, so callers must check for null.
            if (string.IsNullOrEmpty(sourceData.DeviceID) || string.IsNullOrWhiteSpace(sourceData.DeviceID)) return;

            destinationData = new CommonIdentifyData();

            destinationData.PhysicalAddress = sourceData.Index;

            destinationData.FirmwareRevision = sourceData.FirmwareRevision;

            destinationData.ModelNumber = sourceData.Model;

            destinationData.SerialNumber = sourceData.SerialNumber;

            destinationData.FeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart;

            destinationData.Capacity = 0;

            if (!string.IsNullOrEmpty(sourceData.Size) && !string.IsNullOrWhiteSpace(sourceData.Size))
            {
                // Size is parsed as an unsigned decimal integer and treated as bytes. Text that
                // does not parse causes Convert.ToUInt64 to throw.
                binaryCapacity = System.Convert.ToUInt64(sourceData.Size);

                // Below 1 GiB the capacity stays 0. Larger sizes are rounded down: 500107862016
                // bytes divided by 1073741824 gives 465.
                if (binaryCapacity < 1024 * 1024 * 1024) return;

                destinationData.Capacity = System.Convert.ToInt32(binaryCapacity / (1024 * 1024 * 1024));
            }
        }
    }
}
