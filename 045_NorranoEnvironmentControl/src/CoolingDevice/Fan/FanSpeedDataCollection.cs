/*
 * Observable list of fan speed samples that can also signal a full Reset, telling bound listeners
 * to reread every item.
 */
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    public class FanSpeedDataCollection : ObservableCollection<FanSpeedData>
    {
        public void UpdateCollection()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
