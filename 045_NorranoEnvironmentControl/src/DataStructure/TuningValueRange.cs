/*
 * Plain data holders. One describes an unsigned tuning range by precision, base value, increment
 * and maximum. The other is an observable string collection that raises collection-change
 * notifications.
 */
namespace Norrano.EnvironmentControl.DataStructure
{
    public class TuningValueRange
    {
        public uint Precision
        {
            get;
            set;
        }

        public uint BaseValue
        {
            get;
            set;
        }

        public uint Increment
        {
            get;
            set;
        }

        public uint MaximumValue
        {
            get;
            set;
        }
    }

    public class ParameterStringCollection : System.Collections.ObjectModel.ObservableCollection<string>
    {

    }
}
