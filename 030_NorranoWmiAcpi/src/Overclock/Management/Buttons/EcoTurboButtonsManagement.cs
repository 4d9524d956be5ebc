using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons
{
	#region Classes
	/// <summary>
	/// Eco Turobo Mode Management
	/// </summary>
	public class EcoTurboButtonsManagement : OverclockButtonManagementBase
	{
		/// <summary>
		/// Variables
		/// </summary>
		private EcoTurboButtons m_overclockButtonsManager = null;

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public EcoTurboButtonsManagement() : base()
		{
			IsSupported = false;
			// Stays None when the buttons are unsupported, so callers can tell no interface was
			// found.
			MethodType = ACPIMethodTypes.None;
			IsDisposed = false;


			// Create Manager
			m_overclockButtonsManager = new EcoTurboButtons();
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return;
			}


			IsSupported = true;
			MethodType = ACPIMethodTypes.GAS1AcpiMethod;


			// Bind the event
			#region Event Bind
			m_overclockButtonsManager.EcoButtonClick += this.EcoTurboButtons_EcoButtonClick;
			// Handlers are attached only when supported, so an unsupported device never raises
			// clicks.
			m_overclockButtonsManager.TurboButtonClick += this.EcoTurboButtons_TurboButtonClick;
			m_overclockButtonsManager.NormalButtonClick += this.EcoTurboButtons_NormalButtonClick;
			#endregion
		}







		/// <summary>
		/// Enable End user button
		/// </summary>
		public override bool Enable(bool bEnable)
		{
			// Default
			bool bResult = false;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Any exception from the device becomes false, so callers see one failure signal.
				bResult = m_overclockButtonsManager.Enable(bEnable);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Retrieve Mode from BIOS
		/// </summary>
		public override bool ReadMode(out EcoTurboModes pCurrentMode)
		{
			// Default
			bool bResult = false;
			// Normal is reported whenever the read fails or is skipped.
			pCurrentMode = EcoTurboModes.Normal;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				bResult = m_overclockButtonsManager.ReadMode(out pCurrentMode);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Update new Mode to BIOS
		/// </summary>
		public override bool WriteMode(EcoTurboModes newMode)
		{
			// Default
			bool bResult = false;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				bResult = m_overclockButtonsManager.WriteMode(newMode);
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
					if (m_overclockButtonsManager != null)
					{
						// Only the wrapped object is disposed; the event handlers stay attached to
						// it.
						m_overclockButtonsManager.Dispose();
					}
				}



				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion
		#endregion





		/// <summary>
		/// Forward button clicks to the host
		/// </summary>
		private void EcoTurboButtons_EcoButtonClick(object sender, EventArgs e)
		{
			// The sender is replaced with this manager, so hosts see the management object and not
			// the device.
			OnEcoButtonClick(this, e);
		}
		private void EcoTurboButtons_TurboButtonClick(object sender, EventArgs e)
		{
			OnTurboButtonClick(this, e);
		}
		private void EcoTurboButtons_NormalButtonClick(object sender, EventArgs e)
		{
			OnNormalButtonClick(this, e);
		}
	}





	/// <summary>
	/// Eco Turbo Mode Management through OC Panel
	/// </summary>
	public class EcoTurboButtonsOCPanelManagement : OverclockButtonManagementBase
	{
		/// <summary>
		/// Variables
		/// </summary>
		private OverclockButtons m_overclockButtonsManager = null;

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public EcoTurboButtonsOCPanelManagement() : base()
		{
			IsSupported = false;
			MethodType = ACPIMethodTypes.None;
			IsDisposed = false;


			// Create Manager
			m_overclockButtonsManager = new OverclockButtons();
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return;
			}


			IsSupported = true;
			MethodType = ACPIMethodTypes.OCPanelMethod;


			// Bind the event
			if (m_overclockButtonsManager.AslVersion > 0 && m_overclockButtonsManager.Capability == 0)
			{
				// An ASL version with zero capability leaves the device supported but with no
				// events attached.
				return;
			}
			#region Event Bind
			// These two handlers only write to the console.
			m_overclockButtonsManager.TestNotified += new EventHandler(OverclockButtons_TestNotified);
			m_overclockButtonsManager.OCPanelNotified += new EventHandler(OverclockButtons_OCPanelNotified);


			m_overclockButtonsManager.RatioClick += new OverclockButtonClickEventHandler(OverclockButtons_RatioClick);
			m_overclockButtonsManager.BaseClockClick += new OverclockButtonClickEventHandler(OverclockButtons_BaseClockClick);


			m_overclockButtonsManager.EcoButtonClick += new EventHandler(OverclockButtons_EcoButtonClick);
			m_overclockButtonsManager.TurboButtonClick += new EventHandler(OverclockButtons_TurboButtonClick);
			m_overclockButtonsManager.NormalButtonClick += new EventHandler(OverclockButtons_NormalButtonClick);
			#endregion
		}








		/// <summary>
		/// Enable End user button
		/// </summary>
		public override bool Enable(bool bEnable)
		{
			// Default
			bool bResult = false;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				bResult = m_overclockButtonsManager.EnableEcoTurbo(bEnable);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Retrieve Mode from BIOS
		/// </summary>
		public override bool ReadMode(out EcoTurboModes pCurrentMode)
		{
			// Default
			bool bResult = false;
			pCurrentMode = EcoTurboModes.Normal;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Reads the mode from OCPanel; Normal is kept on failure.
				bResult = m_overclockButtonsManager.GetEcoTurboMode(out pCurrentMode);
			}
			catch
			{
				bResult = false;
			}


			return bResult;
		}
		/// <summary>
		/// Update new Mode to BIOS
		/// </summary>
		public override bool WriteMode(EcoTurboModes newMode)
		{
			// Default
			bool bResult = false;

			if (m_overclockButtonsManager == null)
			{
				return bResult;
			}
			// Check if support or not
			if (!m_overclockButtonsManager.IsSupported)
			{
				return bResult;
			}


			// Action
			try
			{
				// Writing a mode is done by lighting the matching LED button.
				bResult = m_overclockButtonsManager.TurnOnLedButton(newMode);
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
					if (m_overclockButtonsManager != null)
					{
						m_overclockButtonsManager.Dispose();
					}
				}



				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion


		#region Ratio/CPUBaseClock

		/// <summary>
		/// Indlicate to host if some one click Ratio button
		/// </summary>
		protected void OnRatioClick(object sender, OverclockButtonClickEventArgs e)
		{
		}
		/// <summary>
		/// Indlicate to host if some one click BaseClock button
		/// </summary>
		protected void OnBaseClockClick(object sender, OverclockButtonClickEventArgs e)
		{
		}
		#endregion
		#endregion





		/// <summary>
		/// BIOS notifications
		/// </summary>
		private void OverclockButtons_TestNotified(object sender, EventArgs e)
		{
			System.Console.WriteLine("OverclockButtons_TestNotified enter");
		}
		private void OverclockButtons_OCPanelNotified(object sender, EventArgs e)
		{
			System.Console.WriteLine("OverclockButtons_OCPanelNotified enter");
		}


		/// <summary>
		/// Forward Ratio/BaseClock clicks to the host
		/// </summary>
		private void OverclockButtons_RatioClick(object sender, OverclockButtonClickEventArgs e)
		{
			// OnRatioClick and OnBaseClockClick have empty bodies, so these clicks reach no host.
			OnRatioClick(this, e);
		}
		private void OverclockButtons_BaseClockClick(object sender, OverclockButtonClickEventArgs e)
		{
			OnBaseClockClick(this, e);
		}


		/// <summary>
		/// Forward button clicks to the host
		/// </summary>
		private void OverclockButtons_EcoButtonClick(object sender, EventArgs e)
		{
			OnEcoButtonClick(this, e);
		}
		private void OverclockButtons_TurboButtonClick(object sender, EventArgs e)
		{
			OnTurboButtonClick(this, e);
		}
		private void OverclockButtons_NormalButtonClick(object sender, EventArgs e)
		{
			OnNormalButtonClick(this, e);
		}
	}
	#endregion
}
