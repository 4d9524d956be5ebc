/*
 * Routes requests for drives behind USB bridges (NVMe identify, SMART reads, serial number and
 * secure-erase support) to the command class of the bridge's vendor. Each public method switches
 * on the vendor and returns that vendor call's result unchanged. Vendors without a handler fall
 * through to a default of 0, false or an empty string, and the ref structure passed in is left
 * untouched.
 */
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Win32.USB
{
    internal static class USBBridgeCommand
    {
        private const int IDENTIFY_BUFFER_SIZE = 512;

        private const int SCSI_IOCTL_DATA_OUT = 0;
        private const int SCSI_IOCTL_DATA_IN = 1;
        private const int SCSI_IOCTL_DATA_UNSPECIFIED = 2;

        private const uint IOCTL_SCSI_PASS_THROUGH = 0x04D004;

        /// <summary>
        /// JMicron, RealTek and AsMedia bridges each get their own identify call, addressed by SCSI
        /// target. Any other vendor returns 0 without filling pCurrentIdentifyController.
        /// </summary>
        public static int ReadIdentifyDeviceNVMe(Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors controllerVendor
            , DiskTargetSCSIAddress physicalDriveAddress, ref ADMIN_IDENTIFY_CONTROLLER pCurrentIdentifyController)
        {
            var iReturn = 0;

            var strCommand = string.Empty;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    iReturn = USBControllers.JMicron.JMicronUsbCommand.ReadIdentifyDevice(physicalDriveAddress, ref pCurrentIdentifyController);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    iReturn = USBControllers.RealTek.RealTekUsbCommand.ReadIdentifyDevice(physicalDriveAddress, ref pCurrentIdentifyController);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.AsMedia:
                    iReturn = USBControllers.AsMedia.AsMediaUsbCommand.ReadIdentifyDevice(physicalDriveAddress, ref pCurrentIdentifyController);
                    break;
                default:
                    break;
            }

            return iReturn;
        }

        /// <summary>
        /// This works like the identify dispatch, but it addresses the drive by its physical drive
        /// index instead of a SCSI address. Unknown vendors return 0 and leave the SMART structure
        /// as it was.
        /// </summary>
        public static int ReadSmartAttribute(USBControllerVendors controllerVendor, int physicalDriveId, ref PCIe.STANDARD_SMART pCurrentSmartAttribute)
        {
            var intReturn = 0;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    intReturn = USBControllers.JMicron.JMicronUsbCommand.ReadSmartAttribute(physicalDriveId, ref pCurrentSmartAttribute);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    intReturn = USBControllers.RealTek.RealTekUsbCommand.ReadSmartAttribute(physicalDriveId, ref pCurrentSmartAttribute);
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.AsMedia:
                    intReturn = USBControllers.AsMedia.AsMediaUsbCommand.ReadSmartAttribute(physicalDriveId, ref pCurrentSmartAttribute);
                    break;
                default:
                    break;
            }

            return intReturn;
        }

        /// <summary>
        /// This overload passes the Unknown vendor, so it takes the default branch below.
        /// </summary>
        internal static int ReadSerialNumber(int physicalDriveId, out string pSerialNumberText)
        {
            return USBBridgeCommand.ReadSerialNumber(Storage.USBControllers.USBControllerVendors.Unknown, physicalDriveId, out pSerialNumberText);
        }

        /// <summary>
        /// The out text is assigned before the switch, as C# requires. Every branch is empty, so
        /// the result is always 0 and an empty string, whatever the vendor.
        /// </summary>
        public static int ReadSerialNumber(USBControllerVendors controllerVendor, int physicalDriveId, out string pSerialNumberText)
        {
            var intReturn = 0;

            pSerialNumberText = string.Empty;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    break;
                default:
                    break;
            }

            return intReturn;
        }

        /// <summary>
        /// Only AsMedia bridges are queried; JMicron, RealTek and every other vendor report false.
        /// </summary>
        public static bool IsSecureEraseSupported(USBControllerVendors controllerVendor, int physicalDriveId)
        {
            var isReturn = false;

            switch (controllerVendor)
            {
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.JMicron:
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.RealTek:
                    break;
                case Norrano.ComputerSystemHardware.Storage.USBControllers.USBControllerVendors.AsMedia:
                    isReturn = USBControllers.AsMedia.AsMediaUsbCommand.IsSecureEraseSupported(physicalDriveId);
                    break;
                default:
                    break;
            }

            return isReturn;
        }

        /// <summary>
        /// This runs three AsMedia calls in order: it reads the ASIC register, then reads the
        /// bridge info, and resets the bridge only when that info came back non-null. None of the
        /// return codes or values are kept.
        /// </summary>
        private static void TestAsMediaFunctions(int physicalDriveId)
        {
            var intReturn = 0;

            var regValue = uint.MinValue;
            var strCommand = string.Empty;

            intReturn = USBControllers.AsMedia.AsMediaUsbCommand.ReadASIC(physicalDriveId, out regValue);

            Storage.USBControllers.USBNVMeBridgeInfo pUsbBridgeInfo = null;
            intReturn = USBControllers.AsMedia.AsMediaUsbCommand.USBBridgeReadInfo(physicalDriveId, out pUsbBridgeInfo);

            if (pUsbBridgeInfo != null)
            {
                Norrano.ComputerSystemHardware.Storage.USBControllers.AsMedia.AsMediaUsbCommand.USBBridgeReset(physicalDriveId);
            }
        }
    }
}
