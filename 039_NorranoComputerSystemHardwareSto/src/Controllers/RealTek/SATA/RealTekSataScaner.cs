/*
 * Forwards a SATA scan to RealTekSataCommand.Find, passing the count and the list through and
 * returning its status code.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    static class RealTekSataScaner
    {
        public static int Find(int sourceDiskDriveCount, ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // 可配置條件。
            return RealTekSataCommand.Find(sourceDiskDriveCount, ref destinationIdentifyControllerDatas);
        }
    }
}
