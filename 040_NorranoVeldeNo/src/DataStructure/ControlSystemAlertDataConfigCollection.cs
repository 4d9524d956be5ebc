/*
 * An observable list of ControlSystemAlertDataConfig items that adds nothing to
 * ObservableCollection.
 */
using System.Collections.ObjectModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlSystemAlertDataConfigCollection : ObservableCollection<ControlSystemAlertDataConfig>
    {
    }
}
