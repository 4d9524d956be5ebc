using System;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Common.EventProxy
{
	/// <summary>
	/// Proxyed fan control event.
	/// </summary>
	[Serializable]
	public class FanControlWrapperEventProxy : MarshalByRefObject, IFanControlEventHandler
	{
		#region Implement IFanControlEventHandler
		/// <summary>
		/// Event raised when a fan control module is changed.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Event raised when a fan control module calibrate Starts or End.
		/// </summary>
		public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;

		/// <summary>
		/// Event raised when a fan control module ControlMode is modified.
		/// </summary>
		public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;
		#endregion Implement IFanControlEventHandler

		#region Raise event
		/// <summary>
		/// Locally raise Changed event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event argument.</param>
		public void LocallyHandleChanged(object sender, EventArgs e)
		{
			// With no local subscriber the delegate is null and invoking it would throw, so the
			// call is skipped and the remote notification is dropped.
			if (Changed != null)
			{

				// The original sender and arguments are passed on unchanged, so local listeners
				// see the remote source rather than this relay.
				Changed(sender, e);
			}
		}

		/// <summary>
		/// Locally raise CalibrateStatusChanged event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event argument.</param>
		public void LocallyHandleCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
		{
			// The field is read twice without a local copy, so a listener removed on another
			// thread between the check and the call can make this throw.
			if (CalibrateStatusChanged != null)
			{
				CalibrateStatusChanged(sender, e);
			}
		}

		/// <summary>
		/// Locally raise FanSpeedControlModeChanged event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event argument.</param>
		public void LocallyHandleFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
		{
			// Skipped when nothing is subscribed, because the remote side calls this method
			// whether or not anyone listens locally.
			if (FanSpeedControlModeChanged != null)
			{
				FanSpeedControlModeChanged(sender, e);
			}
		}
		#endregion  Raise event

		/// <summary>
		/// Forces InitializeLifetimeService to return null. That change in behaviour causes the remote 
		/// object to exist forever. A sponsor will no longer be needed.		
		/// </summary>
		/// <returns>null</returns>
		public override object InitializeLifetimeService()
		{
			// Returning null gives no lease, so the runtime never disconnects this relay; it stays
			// reachable until its channel or application domain goes away.
			return null;
		}
	}
}
