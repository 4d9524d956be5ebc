/*
 * Dispatches SATA identify and SMART reads for drives behind USB bridges to each vendor's SAT
 * command class. The result is whatever that vendor call returns, and unhandled vendors return 0.
 */
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Win32.USB
{
    internal static class USBBridgeSATACommand
    {
        /// <summary>
        /// JMicron and AsMedia forward the SAT address and the ATA identify structure. For vendors
        /// without a handler, pCurrentIdentifyController comes back unchanged.
        /// </summary>
        public static int ReadIdentifyDevice(USBControllerVendors controllerVendor, DiskTargetSatAddress physicalDriveAddress, ref AtaIdentify pCurrentIdentifyController)
        {
            var iReturn = 0;

            var strCommand = string.Empty;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    iReturn = USBControllers.JMicron.JMicronUsbSatCommand.ReadIdentifyDevice(physicalDriveAddress, ref pCurrentIdentifyController);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    // RealTek returns 1 without sending any command or filling the identify
                    // structure.
                    iReturn = 1;
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.AsMedia:
                    iReturn = USBControllers.AsMedia.AsMediaUsbSatCommand.ReadIdentifyDevice(physicalDriveAddress, ref pCurrentIdentifyController);
                    break;
                default:
                    break;
            }

            return iReturn;
        }

        /// <summary>
        /// RealTek and unknown vendors return 0 and leave the attribute list unchanged. Only
        /// JMicron and AsMedia can add to or replace its contents.
        /// </summary>
        public static int ReadSmartAttribute(USBControllerVendors controllerVendor, DiskTargetSatAddress physicalDriveAddress, ref List<DriveAttributeValue> pCurrentSmartAttribute)
        {
            var intReturn = 0;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    intReturn = USBControllers.JMicron.JMicronUsbSatCommand.ReadSmartAttribute(physicalDriveAddress, ref pCurrentSmartAttribute);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.AsMedia:
                    intReturn = USBControllers.AsMedia.AsMediaUsbSatCommand.ReadSmartAttribute(physicalDriveAddress, ref pCurrentSmartAttribute);
                    break;
                default:
                    break;
            }

            return intReturn;
        }
    }
}
