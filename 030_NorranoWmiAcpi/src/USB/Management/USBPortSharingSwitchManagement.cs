using System;

namespace Norrano.WmiAcpi.USB.Management
{
	#region Classes
	/// <summary>
	/// USB Management
	/// </summary>
	public class USBPortSharingSwitchManagement : USBPortSharingSwitchManagementBase
	{
		/// <summary>
		/// Variables
		/// </summary>
		private USBPortSharingSwitchGAS1 m_usbPortSharingSwitchManager = null;

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public USBPortSharingSwitchManagement() : base()
		{
			// Only the GAS1 switch is tried; this class does not fall back to OCPanel.
			IsSupported = false;
			MethodType = ACPIMethodTypes.None;
			IsDisposed = false;


			// Create Manager
			m_usbPortSharingSwitchManager = new USBPortSharingSwitchGAS1();
			// Check if support or not
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				// The manager is kept even when unsupported, so Dispose can still release it.
				return;
			}


			IsSupported = true;
			MethodType = ACPIMethodTypes.GAS1AcpiMethod;
		}


		/// <summary>
		/// Enable USB function
		/// </summary>
		public override bool EnableUSB(bool bEnable)
		{
			// Default
			bool bResult = false;

			// Null only after Dispose, so calls after disposal return false instead of throwing.
			if (m_usbPortSharingSwitchManager == null)
			{
				return bResult;
			}
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Turn on/off
				bResult = m_usbPortSharingSwitchManager.EnableUSB(bEnable);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Retrieve status of USB Switch
		/// </summary>
		public override bool IsEnableUSB()
		{
			// Default
			bool bResult = false;

			if (m_usbPortSharingSwitchManager == null)
			{
				return bResult;
			}
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Retrieve status
				bResult = m_usbPortSharingSwitchManager.IsEnableUSB();
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}



		#region Protected Methods of the class

		#region Interface:IDisposable member method

		//
		// Method: Free Clean-up
		//
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Free other state (managed objects).
					m_usbPortSharingSwitchManager.Dispose();
					// Cleared so later calls take the null path and return false.
					m_usbPortSharingSwitchManager = null;
				}



				// We are disposed.
				IsDisposed = true;
			}
		}

		#endregion

		#endregion
	}



	/// <summary>
	/// USB Management
	/// </summary>
	public class USBPortSharingSwitchOCPanelManagement : USBPortSharingSwitchManagementBase
	{
		/// <summary>
		/// Variables
		/// </summary>
		private USBPortSharingSwitch m_usbPortSharingSwitchManager = null;

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public USBPortSharingSwitchOCPanelManagement()
			: base()
		{
			IsSupported = false;
			MethodType = ACPIMethodTypes.None;
			IsDisposed = false;


			// Create Manager
			m_usbPortSharingSwitchManager = new USBPortSharingSwitch();
			// Check if support or not
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				return;
			}


			IsSupported = true;
			// This wraps the OCPanel switch, yet it reports the GAS1 method type.
			MethodType = ACPIMethodTypes.GAS1AcpiMethod;
		}


		/// <summary>
		/// Enable USB function
		/// </summary>
		public override bool EnableUSB(bool bEnable)
		{
			// Default
			bool bResult = false;

			if (m_usbPortSharingSwitchManager == null)
			{
				return bResult;
			}
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Turn on/off
				bResult = m_usbPortSharingSwitchManager.EnableUSB(bEnable);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Retrieve status of USB Switch
		/// </summary>
		public override bool IsEnableUSB()
		{
			// Default
			bool bResult = false;

			if (m_usbPortSharingSwitchManager == null)
			{
				return bResult;
			}
			if (!m_usbPortSharingSwitchManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Retrieve status
				bResult = m_usbPortSharingSwitchManager.IsEnableUSB();
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}

		#region Protected Methods of the class

		#region Interface:IDisposable member method

		//
		// Method: Free Clean-up
		//
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Free other state (managed objects).
					m_usbPortSharingSwitchManager.Dispose();
					// Cleared so later calls take the null path and return false.
					m_usbPortSharingSwitchManager = null;
				}



				// We are disposed.
				IsDisposed = true;
			}
		}

		#endregion

		#endregion
	}
	#endregion
}
