/*
 * Observable list of ControlConfigData that notifies bound views when items are added or removed.
 */
using System.Collections.ObjectModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlConfigDataCollection : ObservableCollection<ControlConfigData>
    {
        public ControlConfigDataCollection()
        { 
        }


    }
}
