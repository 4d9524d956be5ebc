/*
 * An observable list of ControlSystemAlertDataConfigEx items. UpdateCollection raises a Reset
 * change without altering the list, telling listeners to re-read all items.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlSystemAlertDataConfigCollectionEx : ObservableCollection<ControlSystemAlertDataConfigEx>
    {
        public void UpdateCollection()
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
