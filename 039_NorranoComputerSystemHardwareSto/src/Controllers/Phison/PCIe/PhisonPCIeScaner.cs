/*
 * Gathers identify data for Phison NVMe drives by probing with the E12 command set first and the
 * E8 command set second, with both results ending in one caller-owned list. E8 results are
 * gathered in a scratch list and added as clones. The list overload sends to E8 only those drives
 * that E12 left unmatched, while the count overload sends every drive to both.
 */
using System;
using System.Collections.Generic;

using Win32PCIe = Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Win32SATA = Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe
{
    internal static class PhisonPCIeScaner
    {
        /// <summary>Find NVMe disk driver matching VendorID or subsystemVendorID by Phison only</summary>
        /// <param name="sourceDiskDriveCount">provides number of disk drives.</param>
        /// <param name="destinationIdentifyControllerDatas">[in,out]IdentifyControllerData.</param>
        public static void Find(int sourceDiskDriveCount,
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            List<CommonIdentifyData> tmpIdentifyControllerDatas = null;
            // E12 results go straight into the caller's list; this overload then runs the E8 probe
            // over every drive, whatever E12 found.
            PhisonPCIeCommandE12.Find(sourceDiskDriveCount, ref destinationIdentifyControllerDatas);

            tmpIdentifyControllerDatas = new List<CommonIdentifyData>();
            PhisonPCIeCommandE8.Find(sourceDiskDriveCount, ref tmpIdentifyControllerDatas);
            // Each E8 entry is cloned before it is added, so the caller's list holds its own
            // copies, not the scratch list's objects.
            foreach (CommonIdentifyData entry in tmpIdentifyControllerDatas) { destinationIdentifyControllerDatas.Add((CommonIdentifyData)entry.Clone()); }
        }

        /// <summary>Find NVMe disk driver matching VendorID or subsystemVendorID by Phison only</summary>
        /// <param name="sourceDiskDriveInfos">specifies a list of DiskDriveInfo.</param>
        /// <param name="destinationIdentifyControllerDatas">[in,out]IdentifyControllerData.</param>
        public static void Find(List<DiskDriveInfo> sourceDiskDriveInfos,
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            List<CommonIdentifyData> tmpIdentifyControllerDatas = null;
            List<DiskDriveInfo> tmpDiskDriveInfos = null;
            if (sourceDiskDriveInfos == null || sourceDiskDriveInfos.Count == 0) { return; }
            PhisonPCIeCommandE12.Find(sourceDiskDriveInfos, ref destinationIdentifyControllerDatas);
            // If the caller's list now holds as many entries as there are source drives, the E8
            // pass is skipped; for example, 3 drives and 3 entries return here.
            if (sourceDiskDriveInfos.Count == destinationIdentifyControllerDatas.Count) { return; }

            tmpDiskDriveInfos = new List<DiskDriveInfo>();
            // FindUnused fills tmpDiskDriveInfos with the source drives that have no entry in the
            // results yet, so E8 probes only those.
            StorageDataConverter.FindUnused(sourceDiskDriveInfos, destinationIdentifyControllerDatas, ref tmpDiskDriveInfos);
            if (tmpDiskDriveInfos.Count > 0)
            {
                tmpIdentifyControllerDatas = new List<CommonIdentifyData>();
                PhisonPCIeCommandE8.Find(tmpDiskDriveInfos, ref tmpIdentifyControllerDatas);
                foreach (CommonIdentifyData entry in tmpIdentifyControllerDatas) { destinationIdentifyControllerDatas.Add((CommonIdentifyData)entry.Clone()); }
            }
        }
    }
}
