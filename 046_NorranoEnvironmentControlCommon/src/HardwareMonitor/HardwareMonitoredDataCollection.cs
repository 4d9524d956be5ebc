/*
 * Serializable observable list of readings that raises change notifications when items are added,
 * removed or replaced.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System;
	using System.Collections.ObjectModel;

	#endregion ~Using ...

	[Serializable()]
	public class HardwareMonitoredDataCollection : ObservableCollection<HardwareMonitoredData>
	{
		public HardwareMonitoredDataCollection() : base() { }
	}
}
