/*
 * Observable list of fan speed entries that can make every listener reload it at once.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Norrano.VeldeNo.Fan
{
    public class FanSpeedDataCollection : ObservableCollection<FanSpeedData>
    {
        #region Methods

        public void UpdateCollection()
        {
            // Reset tells observers to re-read every item, though none is added or removed here.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion
    }
}
