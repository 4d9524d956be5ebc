/*
 * Observable list of stored alert configs that adds nothing to ObservableCollection except
 * serializability.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.ObjectModel;

	[Serializable()]
    public class SystemAlertDataConfigCollection : ObservableCollection<SystemAlertDataConfig>
    {
        public SystemAlertDataConfigCollection()
            : base()
        {
        }
    }
}
