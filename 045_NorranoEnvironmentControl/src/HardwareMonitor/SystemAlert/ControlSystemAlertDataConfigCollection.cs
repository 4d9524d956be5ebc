/*
 * Observable collections of alert configs. UpdateCollection on the extended one raises a Reset
 * notification, which tells listeners to re-read the whole list. Changing a property of an item
 * does not raise any collection event.
 */
using System.Collections.ObjectModel;

namespace Norrano.EnvironmentControl.HardwareMonitor.SystemAlert
{
    public class ControlSystemAlertDataConfigCollection : ObservableCollection<ControlSystemAlertDataConfig>
    {
    }

    public class ControlSystemAlertDataConfigCollectionEx : ObservableCollection<ControlSystemAlertDataConfigEx>
    {
        public void UpdateCollection()
        {
            this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
