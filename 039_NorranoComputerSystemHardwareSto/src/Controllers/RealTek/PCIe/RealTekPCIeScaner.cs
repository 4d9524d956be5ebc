/*
 * Empties the caller's destination list and passes the disk drive count to RealTekPCIeCommand.Find
 * to fill it. A null list returns at once without scanning.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    /// <summary>
    /// <para>表示 RealTek PCIe 匯流排連線裝置掃描器。這是一個靜態類別。</para>
    /// </summary>
    internal static class RealTekPCIeScaner
    {
        #region - Static Method -

        public static void Find(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 檢查參數。
            if (destinationIdentifyControllerDatas == null) { return; }

            // 清空集合。
            if (destinationIdentifyControllerDatas.Count > 0) { destinationIdentifyControllerDatas.Clear(); }


            // This scanner takes only a drive count, and no status is passed back to its caller.
            RealTekPCIeCommand.Find(sourceDiskDriveCount, ref destinationIdentifyControllerDatas);
        }

        #endregion
    }
}
