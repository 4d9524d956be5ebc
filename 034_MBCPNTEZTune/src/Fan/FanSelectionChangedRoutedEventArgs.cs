/*
 * Carries the newly chosen FanOperateModes value with a routed event, so that handlers of that
 * event can read it from NewSelection.
 */
using System.Windows;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace MB.CPNT.EZTune.Fan
{
	public class FanSelectionChangedRoutedEventArgs : RoutedEventArgs
	{
		public FanSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, FanOperateModes newDiskDriveSelection) : base(routedEvent)
		{
			NewSelection = newDiskDriveSelection;
		}

		public FanOperateModes NewSelection
		{
			get;
			set;
		}
	}
}
