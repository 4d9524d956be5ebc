/*
 * A string list that raises change notifications on each add, remove or reset.
 */
using Norrano.VeldeNo.DataStructure;
using System.Collections.ObjectModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ParameterStringCollection : ObservableCollection<string>
    {
    }
}
