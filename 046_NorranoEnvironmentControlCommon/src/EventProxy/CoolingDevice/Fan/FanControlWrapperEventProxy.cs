/*
 * Relays fan-control notifications to local subscribers: each LocallyHandle method re-raises its
 * matching event with the sender and arguments unchanged. Deriving from MarshalByRefObject lets a
 * remote side call these handlers through a proxy.
 */
namespace Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan
{
	#region ... Using ...

	using System;

	#endregion ~Using ...

	using Common.CoolingDevice.Fan;

	[Serializable()]
	public class FanControlWrapperEventProxy : MarshalByRefObject, IFanControlEventHandler
	{

		public event EventHandler Changed;
		public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;
		public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;
		
		/// <summary>
		/// Raises the event only when a subscriber is attached, so with none the call does nothing;
		/// the two handlers below use the same guard.
		/// </summary>
		public void LocallyHandleChanged(object sender, EventArgs e)
		{
			if (Changed != null)
			{
				Changed(sender, e);
			}
		}

		public void LocallyHandleCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
		{
			if (CalibrateStatusChanged != null)
            {
				CalibrateStatusChanged(sender, e);
			}
		}

		public void LocallyHandleFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
			if (FanSpeedControlModeChanged != null)
            {
				FanSpeedControlModeChanged(sender, e);
            }
        }

		/// <summary>
		/// A null lease keeps the remoted object alive for the life of its application domain
		/// instead of letting it expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
