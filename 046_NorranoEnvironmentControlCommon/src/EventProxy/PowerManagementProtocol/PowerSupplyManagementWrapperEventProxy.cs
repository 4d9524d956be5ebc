/*
 * Re-raises the power-supply Changed notification to local subscribers when any are attached; as a
 * MarshalByRefObject it can be called through a remoting proxy.
 */
namespace Norrano.EnvironmentControl.Common.EventProxy.PowerManagementProtocol
{
	#region ... Using ...

	using System;

    #endregion ~Using ...

    using Norrano.EnvironmentControl.Common.PowerManagementProtocol;

    [Serializable()]
	public class PowerSupplyManagementWrapperEventProxy : MarshalByRefObject, IPowerSupplyManagementEventHandler
    {
		public event EventHandler Changed;

		public void LocallyHandleChanged(object sender, EventArgs e)
		{
			if (Changed != null)
			{
				Changed(sender, e);
			}
		}

		/// <summary>
		/// Null means the remoting lease never expires.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
