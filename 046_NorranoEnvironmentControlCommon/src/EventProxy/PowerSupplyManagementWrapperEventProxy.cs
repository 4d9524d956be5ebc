using System;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;

namespace Norrano.EnvironmentControl.Common.EventProxy
{
	/// <summary>
	/// Proxyed PowerSupplyManagement event.
	/// </summary>
	[Serializable]
	public class PowerSupplyManagementWrapperEventProxy : MarshalByRefObject, IPowerSupplyManagementEventHandler
	{
		/// <summary>
		/// Event raised when data is received from the device.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Locally raise Changed event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event argument.</param>
		public void LocallyHandleChanged(object sender, EventArgs e)
		{
			// With no subscriber the delegate is null, so the call is skipped instead of throwing
			// back across the remoting boundary.
			if (Changed != null)
			{
				Changed(sender, e);
			}
		}

		/// <summary>
		/// Forces InitializeLifetimeService to return null. That change in behaviour causes the remote 
		/// object to exist forever. A sponsor will no longer be needed.		
		/// </summary>
		/// <returns>null</returns>
		public override object InitializeLifetimeService()
		{
			// No lease is created, so the relay is never collected while the remote side holds it.
			return null;
		}
	}
}
