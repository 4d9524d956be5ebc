/*
 * Holds two Innogrit helpers. InnogritPCIeCommand runs a native security erase, using the device's
 * PhysicalAddress as the disk number, and turns the outcome into an int status. InnogritPCIeScaner
 * runs the generic PCIe scan into a temporary list and copies only the Innogrit-tagged entries
 * into the caller's list.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Innogrit.PCIe
{
    internal class InnogritPCIeCommand
    {
        public static int SecureErase(CommonIdentifyData identifyDeviceData)
        {
            int result = 0;

            try
            {
                int diskNum = identifyDeviceData.PhysicalAddress;

                // Success returns 0. On failure, the native error code for the same disk number is
                // returned instead.
                if (InnogritPCIeNativeMethods.GtNvmeSecurityErase(diskNum))
                {
                    result = 0;
                }
                else
                {
                    result = (int)InnogritPCIeNativeMethods.GtNvmeGetErrorCode(diskNum);
                }

            }
            catch (Exception)
            {
                // Any exception, including one from the native calls, becomes a fixed status of 5
                // instead of propagating.
                result = 5;
            }

            return result;
        }
    }

    /// <summary>
    /// <para>表示 Innogrit PCIe 裝置掃描器。</para>
    /// </summary>
    internal class InnogritPCIeScaner
    {
        #region - Static Method -

        /// <summary>
        /// 取得裝置上連接的 PCIe 裝置。
        /// </summary>
        public static void Find(List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 檢查參數。
            List<CommonIdentifyData> allIdentifyControllerDatas = null;

            // 檢查參數。
            if (destinationIdentifyControllerDatas == null) { return; }

            // 清空集合。
            if (destinationIdentifyControllerDatas.Count > 0) { destinationIdentifyControllerDatas.Clear(); }

            // 檢查來源磁碟機集合。
            if ((sourceDiskDriveInfos == null) || (sourceDiskDriveInfos.Count == 0)) { return; }

            // 創造集合容器。
            allIdentifyControllerDatas = new List<CommonIdentifyData>();

            // The generic scan's status code is ignored. Whatever it put into the temporary list
            // is filtered below.
            Storage.Controllers.Generic.PCIe.GenericPCIeScaner.Find(sourceDiskDriveInfos, ref allIdentifyControllerDatas);

            foreach (CommonIdentifyData data in allIdentifyControllerDatas)
            {
                // Only entries whose VendorID equals 0x1DBE are kept, in the order the generic
                // scan produced them.
                if (data.VendorID == 0x1DBE)
                {
                    destinationIdentifyControllerDatas.Add(data);
                }
            }
        }
        #endregion
    }
}
