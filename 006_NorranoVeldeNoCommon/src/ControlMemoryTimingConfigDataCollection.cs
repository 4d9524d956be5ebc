/*
 * An observable list of control-side memory timing entries that raises change notifications.
 */
using System.Collections.ObjectModel;

namespace Norrano.VeldeNo.Common
{
    public class ControlMemoryTimingConfigDataCollection : ObservableCollection<ControlMemoryTimingConfigData>
    {
    }
}
