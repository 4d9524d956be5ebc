/*
 * Observable list of ControlMemoryTimingConfigData, filled by the channel-filtering methods of
 * MemoryTimingConfigDataConverter.
 */
using System.Collections.ObjectModel;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlMemoryTimingConfigDataCollection : ObservableCollection<ControlMemoryTimingConfigData>
    {
        public ControlMemoryTimingConfigDataCollection()
        { 
        }
    }
}
