/*
 * Forwards identify and SMART reads to USBSatCommand with the SAT command type, after setting the
 * address's DeviceType to 160.
 */
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Storage.Win32;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.USB;

namespace Norrano.ComputerSystemHardware.Storage.USBControllers.JMicron
{
	internal class JMicronUsbSatCommand
	{
		public static int ReadIdentifyDevice(DiskTargetSatAddress physicalDriveAddress, ref AtaIdentify pCurrentIdentifyController)
		{
			CommandTypes commandType = CommandTypes.SAT;
			// Any DeviceType already set on the address is overwritten with 160 before the call.
			physicalDriveAddress.DeviceType = 160u;
			return USBSatCommand.ReadIdentifyDevice(physicalDriveAddress, commandType, ref pCurrentIdentifyController);
		}

		public static int ReadSmartAttribute(DiskTargetSatAddress physicalDriveAddress, ref List<DriveAttributeValue> pCurrentSmartAttribute)
		{
			CommandTypes commandType = CommandTypes.SAT;
			physicalDriveAddress.DeviceType = 160u;
			return USBSatCommand.ReadSmartAttribute(physicalDriveAddress, commandType, ref pCurrentSmartAttribute);
		}
	}
}
