/*
 * Re-raises a general Changed notification to local subscribers, doing nothing when none are
 * attached; the null lease keeps the remoted object from expiring.
 */
namespace Norrano.EnvironmentControl.Common.EventProxy
{
	#region ... Using ...

	using System;

	#endregion ~Using ...

	[Serializable()]
	public class GeneralManagementWrapperEventProxy : MarshalByRefObject
	{
		public event EventHandler Changed;

		public void LocallyHandleChanged(object sender, EventArgs e)
		{
			if (Changed != null)
			{
				Changed(sender, e);
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
