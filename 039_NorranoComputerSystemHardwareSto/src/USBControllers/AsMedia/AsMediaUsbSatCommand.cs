/*
 * Forwards identify and SMART attribute reads to USBSatCommand as SAT commands, first setting
 * DeviceType on the given address to 0xA0. Each method returns USBSatCommand's result unchanged.
 */
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.Win32;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.AsMedia
{
	internal class AsMediaUsbSatCommand
	{
		
		public static int ReadIdentifyDevice(DiskTargetSatAddress physicalDriveAddress, ref AtaIdentify pCurrentIdentifyController)
		{
			CommandTypes commandType = CommandTypes.SAT;
			physicalDriveAddress.DeviceType = 0xA0;
			return USBSatCommand.ReadIdentifyDevice(physicalDriveAddress, commandType, ref pCurrentIdentifyController);
		}

		/// <summary>
		/// Follows the same path as ReadIdentifyDevice, with the attribute list passed by ref
		/// through to USBSatCommand.
		/// </summary>
		public static int ReadSmartAttribute(DiskTargetSatAddress physicalDriveAddress, ref List<DriveAttributeValue> pCurrentSmartAttribute)
		{
			CommandTypes commandType = CommandTypes.SAT;
			physicalDriveAddress.DeviceType = 0xA0;
			return USBSatCommand.ReadSmartAttribute(physicalDriveAddress, commandType, ref pCurrentSmartAttribute);
		}
	}
}
