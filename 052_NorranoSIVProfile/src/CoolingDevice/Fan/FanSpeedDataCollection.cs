/*
 * A collection of FanSpeedData that raises change notifications.
 */
using System.Collections.ObjectModel;

namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
	public class FanSpeedDataCollection : ObservableCollection<FanSpeedData>
	{ 
	}
}
