using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    /// <summary>
    /// Thin entry point that forwards the SATA search to PhisonSataCommand without changing its
    /// arguments or its return value.
    /// </summary>
    internal static class PhisonSataScaner
    {
        /// <summary>Find (SATA) disk driver that could be access by PhisonSataCommand.</summary>
        /// <param name="sourceDiskDriveCount">provides number of disk drives.</param>
        /// <param name="destinationIdentifyControllerDatas">[in,out]specifies a list of IdentifyControllerData.</param>
        /// <returns>Function returns 0, if operation was successful. Otherwise, it returns a non-zero error code.</returns>
        public static int Find(int sourceDiskDriveCount, StorageCircuitBoardTypes sourceDiskDriveInterfaceType,
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // The return code comes straight from PhisonSataCommand; 0 means success.
            return PhisonSataCommand.Find(sourceDiskDriveCount, sourceDiskDriveInterfaceType, ref destinationIdentifyControllerDatas);
        }

        /// <summary>Find (SATA) disk driver that could be access by PhisonSataCommand.</summary>
        /// <param name="sourceDiskDriveInfos">specifies a list of DiskDriveInfo.</param>
        /// <param name="destinationIdentifyControllerDatas">[in,out]specifies a list of IdentifyControllerData.</param>
        /// <returns>Function returns 0, if operation was successful. Otherwise, it returns a non-zero error code.</returns>
        public static int Find(List<DiskDriveInfo> sourceDiskDriveInfos, StorageCircuitBoardTypes sourceDiskDriveInterfaceType, 
            ref List<CommonIdentifyData> destinationIdentifyControllerDatas)
        {
            // Overload that searches only the given drives instead of a drive count; its result is
            // passed through unchanged.
            return PhisonSataCommand.Find(sourceDiskDriveInfos, sourceDiskDriveInterfaceType, ref destinationIdentifyControllerDatas);
        }
    }
}
