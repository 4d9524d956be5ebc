using System;
using System.Management;

namespace Norrano.WmiAcpi.USB
{
	/// <summary>
	/// USBPortSharingSwitch
	/// </summary>
	public class USBPortSharingSwitch : OCPanelMethodBase
	{
		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public USBPortSharingSwitch()
		{
			// Default settings
			AslVersion = 0;
			// Resets state that the base constructor already set; it takes effect before anything
			// is read from firmware.
			Capability = 0;

			IsSupported = false;
			IsDisposed = false;

			WmiNamespace = "root\\WMI";
			InstanceName = string.Empty;

			// Retrieve basic settings
			UInt32 nData = 0;
			bool bActive = false;
			string sInstanceNameValue = string.Empty;


			// Retrieve information
			RetrieveInstanceName(out bActive, out sInstanceNameValue);
			// IsSupported must be true here, or the version and capability reads below return 0
			// without calling firmware.
			InstanceName = sInstanceNameValue;
			// Update Is_Supported
			IsSupported = !string.IsNullOrEmpty(sInstanceNameValue);


			// Retrieve asl version
			RetrieveAslVersion(out nData);
			// A read failure leaves the version at 0.
			AslVersion = nData;


			// Retrieve Capability
			RetrieveCapability(out nData);
			// Bit 0x8 of the capability marks the USB switch; this replaces the earlier support
			// flag.
			Capability = nData;

			// Update Is_Supported
			IsSupported = ((Capability & 0x00000008) == 0x00000008);
		}


		#region Public Methods of the class
		/// <summary>
		/// Switch the shared USB port on or off
		/// </summary>
		public bool EnableUSB(bool bEnable)
		{
			// Default
			bool bResult = false;
			UInt32 nData = 0;


			// Exit condition
			if (!IsSupported)
			{
				return bResult;
			}
			// Exit condition
			if (Capability == 0)
			{
				return bResult;
			}
			// Exit condition
			if ((Capability & 0x00000008) != 0x00000008)
			{
				return bResult;
			}


			// Enable or Disable
			try
			{
				// The firmware encoding is inverted: 0 switches the port on and 1 switches it off.
				nData = Convert.ToUInt32(bEnable ? 0 : 1);

				//Update data
				UpdateDataToBios("OCPanel_SetUsbSwitchStatus", nData);

				bResult = true;
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Check if the shared USB port is switched on
		/// </summary>
		public bool IsEnableUSB()
		{
			// Default
			bool bResult = false;
			UInt32 nData = 0;


			// Exit condition
			if (!IsSupported)
			{
				return bResult;
			}
			// Exit condition
			if (Capability == 0)
			{
				return bResult;
			}
			// Exit condition
			if ((Capability & 0x00000008) != 0x00000008)
			{
				return bResult;
			}


			// Retrieve status
			try
			{
				//Retrieve data
				RetrieveDataFromBios("OCPanel_GetUsbSwitchStatus", out nData);

				// Status 0 means on, matching the encoding used when writing.
				bResult = (nData == 0x00000000);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		#endregion
	}
}
