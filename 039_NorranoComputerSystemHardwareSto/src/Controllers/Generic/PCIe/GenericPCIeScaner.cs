/*
 * Empties the caller's destination list and then hands the actual scan of the given disk drives to
 * GenericPCIeCommand.Find, returning its status code. A null destination list returns 160 without
 * scanning.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe
{
    /// <summary>
    /// <para>表示 Generic 控制器裝置掃描器。這是一個靜態類別。</para>
    /// </summary>
    public static class GenericPCIeScaner
    {
        #region - Static Method -

        /// <summary>
        /// 開始掃描系統上 Generic 控制器裝置。
        /// </summary>
        public static int Find(List<DiskDriveInfo> sourceDiskDriveInfos, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 檢查參數。
            if (destinationIdentifyControllerDatas == null) { return 160; }

            // 清空集合。
            if (destinationIdentifyControllerDatas.Count > 0) { destinationIdentifyControllerDatas.Clear(); }

            // 開始掃描裝置。
            int result = GenericPCIeCommand.Find(sourceDiskDriveInfos, ref destinationIdentifyControllerDatas);

            // The status from GenericPCIeCommand.Find is passed through unchanged.
            return result;
        }
        #endregion
    }
}
