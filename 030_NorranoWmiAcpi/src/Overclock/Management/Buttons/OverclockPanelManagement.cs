/*
 * Wraps an OverclockPanel for the host and exposes its six overclock buttons (ratio, base clock
 * and gear, each up and down) through the base class's notification methods. The constructor
 * creates the panel and copies its support state into IsSupported and MethodType. It subscribes to
 * the panel's click events only when the panel is supported. Enable is passed straight to the
 * panel once the same support check passes.
 */
using System;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace Norrano.WmiAcpi.Overclock.Management.Buttons
{
	#region Classes
	/// <summary>
	/// Button Management
	/// </summary>
	public class OverclockPanelManagement : OverclockPanelManagementBase
	{
		#region Private and Protected Variables of the class
		/// <summary>
		/// This is created in the constructor whether or not the panel is supported. Its
		/// IsSupported flag controls both the event binding and Enable.
		/// </summary>
		private OverclockPanel m_controlObject = null;
		#endregion

		#region Constructure
		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public OverclockPanelManagement()
			: base()
		{
			#region IsSupported
			// These start out unsupported so that the early return below leaves IsSupported false
			// and MethodType None.
			IsSupported = false;
			MethodType = ACPIMethodTypes.None;
			IsDisposed = false;
			#endregion
			m_controlObject = new OverclockPanel();
			#region IsSupported
			if (!m_controlObject.IsSupported)
			{
				// Returning here skips the event subscriptions, so an unsupported panel never
				// forwards any button clicks through this object.
				return;
			}


			IsSupported = true;
			MethodType = ACPIMethodTypes.GAS1AcpiMethod;
			#endregion


			// Bind the event
			#region Event Binds
			m_controlObject.RatioUpButtonClick += new EventHandler(OverclockPanel_RatioUpButtonClick);
			m_controlObject.RatioDownButtonClick += new EventHandler(OverclockPanel_RatioDownButtonClick);
			m_controlObject.BCLKUpButtonClick += new EventHandler(OverclockPanel_BCLKUpButtonClick);
			m_controlObject.BCLKDownButtonClick += new EventHandler(OverclockPanel_BCLKDownButtonClick);
			m_controlObject.BCLKGearUpButtonClick += new EventHandler(OverclockPanel_BCLKGearUpButtonClick);
			m_controlObject.BCLKGearDownButtonClick += new EventHandler(OverclockPanel_BCLKGearDownButtonClick);
			#endregion
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Enable parameter
		/// </summary>
		public override bool Enable(bool bEnable)
		{
			// Default
			bool bResult = false;
			// Check
			if (m_controlObject == null)
			{
				return bResult;
			}
			// Enable has no try/catch here, so exceptions from OverclockPanel.Enable reach the
			// caller instead of becoming false, as they do in the Eco/Turbo and USB managers.
			if (!m_controlObject.IsSupported)
			{
				return bResult;
			}
			// Retrieving and setting data
			bResult = m_controlObject.Enable(bEnable);
			// Return
			return bResult;
		}
		#endregion

		#region Private Methods
		#region Event
		// click for Ratio+
		private void OverclockPanel_RatioUpButtonClick(object sender, EventArgs e)
		{
			// Each handler drops sender and args and calls the matching base notification with no
			// arguments.
			OnRatioUpButtonClick();
		}
		// click for Ratio-
		private void OverclockPanel_RatioDownButtonClick(object sender, EventArgs e)
		{
			OnRatioDownButtonClick();
		}
		// click for BCLK+
		private void OverclockPanel_BCLKUpButtonClick(object sender, EventArgs e)
		{
			OnBCLKUpButtonClick();
		}
		// click for BCLK-
		private void OverclockPanel_BCLKDownButtonClick(object sender, EventArgs e)
		{
			OnBCLKDownButtonClick();
		}
		// click for Smart Gear+
		private void OverclockPanel_BCLKGearUpButtonClick(object sender, EventArgs e)
		{
			OnBCLKGearUpButtonClick();
		}
		// click for Smart Gear-
		private void OverclockPanel_BCLKGearDownButtonClick(object sender, EventArgs e)
		{
			OnBCLKGearDownButtonClick();
		}
		#endregion
		#endregion
	}
	#endregion
}
