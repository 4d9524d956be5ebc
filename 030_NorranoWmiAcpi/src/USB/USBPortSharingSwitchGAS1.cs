using System;
using System.Management;

namespace Norrano.WmiAcpi.USB
{
	/// <summary>
	/// USBPortSharingSwitchGAS1
	/// </summary>
	public class USBPortSharingSwitchGAS1 : GAS1AcpiMethodBase
	{
		#region Constant or Readonly member variables of the class
		//
		// Capability
		//
		protected const UInt32 VAL_CAPABILITY_MASK = 0x00000100;
		#endregion

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public USBPortSharingSwitchGAS1()
		{
			// Retrieve basic settings
			UInt32 nDataResult = 0;
			bool bActive = false;
			string sInstanceNameValue = string.Empty;


			// Retrieve information
			RetrieveInstanceName(out bActive, out sInstanceNameValue);
			// The GAS1 base reads without checking IsSupported, so the capability can be read
			// before support is known.
			InstanceName = sInstanceNameValue;


			// Retrieve Capability
			RetrieveCapability(out nDataResult);
			// Bit 0x100 marks the USB switch; a failed read gives 0 and leaves the device
			// unsupported.
			Capability = nDataResult;
			// Update Is_Supported
			IsSupported = ((Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);
		}


		#region Public Methods of the class
		/// <summary>
		/// Switch the shared USB port on or off
		/// </summary>
		public bool EnableUSB(bool bEnable)
		{
			// Default
			bool bResult = false;
			USBPortSwitchPositions newPosition = USBPortSwitchPositions.PCH;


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
			if ((Capability & VAL_CAPABILITY_MASK) != VAL_CAPABILITY_MASK)
			{
				return bResult;
			}


			// Enable or Disable
			newPosition = bEnable ? USBPortSwitchPositions.PCH : USBPortSwitchPositions.HUB;
			// PCH means on and HUB means off.
			bResult = UpdateStatus(newPosition);


			return bResult;
		}
		/// <summary>
		/// Check if the shared USB port is switched on
		/// </summary>
		public bool IsEnableUSB()
		{
			// Default
			bool bResult = false;
			USBPortSwitchPositions currentPosition = USBPortSwitchPositions.PCH;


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
			if ((Capability & VAL_CAPABILITY_MASK) != VAL_CAPABILITY_MASK)
			{
				return bResult;
			}


			// Retrieve status
			try
			{
				// A failed read leaves the position at PCH, which reports the port as on.
				RetrieveStatus(out currentPosition);

				bResult = (currentPosition == USBPortSwitchPositions.PCH);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		#endregion


		#region Protected Methods of the class
		/// <summary>
		/// USWGetStatus returns the status of USB Switch module.
		/// </summary>
		protected bool RetrieveStatus(out USBPortSwitchPositions pCurrentStatus)
		{
			// Default
			bool bResult = false;

			UInt32 nCurrentStatus = 0;
			pCurrentStatus = USBPortSwitchPositions.PCH;


			bResult = RetrieveStatus(out nCurrentStatus);
			if (!bResult)
			{
				return bResult;
			}


			// A raw value with no matching enum member is still cast and compares unequal to PCH,
			// so the port reads as off.
			pCurrentStatus = (USBPortSwitchPositions)nCurrentStatus;


			return bResult;
		}
		/// <summary>
		/// USWGetStatus returns the status of USB Switch module.
		/// </summary>
		protected virtual bool RetrieveStatus(out UInt32 pCurrentStatus)
		{
			// Default
			bool bResult = false;


			// Retrieve data
			try
			{
				RetrieveDataFromBios("USWGetStatus", out pCurrentStatus);

				bResult = true;
			}
			catch
			{
				pCurrentStatus = 0;

				bResult = false;
			}


			return bResult;
		}

		/// <summary>
		/// USWSetStatus updates the status of USB Switch module.
		/// </summary>
		protected bool UpdateStatus(USBPortSwitchPositions newStatus)
		{
			// Default
			bool bResult = false;

			UInt32 nNewStatus = 0;
			// The enum values are sent to firmware as they are, so their numbers must stay in step
			// with the firmware.
			nNewStatus = (UInt32)newStatus;


			// The UInt32 overload rejects values above HUB without calling firmware.
			bResult = UpdateStatus(nNewStatus);


			return bResult;
		}
		/// <summary>
		/// USWSetStatus updates the status of USB Switch module.
		/// </summary>
		protected virtual bool UpdateStatus(UInt32 newStatus)
		{
			// Default
			bool bResult = false;


			// Exit condition
			if (newStatus > (UInt32)USBPortSwitchPositions.HUB)
			{
				// Do not call BIOS, fake BIOS result
				return bResult;
			}


			// Enable or Disable
			try
			{
				//update data
				UpdateDataToBios("USWSetStatus", newStatus);

				// Success means only that the call raised no error; the firmware result is not
				// read back.
				bResult = true;
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}


		/// <summary>
		/// USWGetHwId
		/// </summary>
		protected virtual bool RetrieveHardwareID(out UInt32 pCurrentHardwareID)
		{
			// Default
			bool bResult = false;


			// Retrieve data
			try
			{
				RetrieveDataFromBios("USWGetHwId", out pCurrentHardwareID);

				bResult = true;
			}
			catch
			{
				pCurrentHardwareID = 0;

				bResult = false;
			}


			return bResult;
		}
		#endregion
	}
}
