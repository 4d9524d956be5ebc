/*
 * Routes a same-model check for a new firmware binary to the inspector for the controller's
 * vendor, passing along the current firmware revision and the binary's path.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.FirmwareModules
{
    using Norrano.Win32;

    using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
    using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules;
    using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;
    using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules;

    public static class FirmwareBinaryInspector
    {
        /// <summary>
        /// The integer ID is cast to the chip-model enum of the chosen vendor, so it must be a
        /// value of that vendor's enum. Any vendor other than RealTek or Phison yields false
        /// without the file being looked at.
        /// </summary>
        public static bool IsSameModel(StorageControllerVendors sourceControllerVendor, int sourceControllerID, string currentFirmwareRevision, string newBinaryFilePath)
        {
            bool returnValue = false;

            switch (sourceControllerVendor)
            {
                case StorageControllerVendors.RealTek:
                    {
                        returnValue = RealTekFirmwareBinaryInspector.IsSameModel((RealTekControllerChipModels)sourceControllerID, currentFirmwareRevision, newBinaryFilePath);
                        break;
                    }

                case StorageControllerVendors.Phison:
                    {
                        returnValue = PhisonFirmwareBinaryInspector.IsSameModel((PhisonControllerChipModels)sourceControllerID, currentFirmwareRevision, newBinaryFilePath);
                        break;
                    }

                default:
                    {
                        returnValue = false;
                        break;
                    }
            }

            return returnValue;
        }
    }
}
