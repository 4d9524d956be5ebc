namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Observable list of pick-list timings; the converter's Clear and Add calls raise its
    /// collection-change notifications.
    /// </summary>
    public class ControlMemoryTimingConfigDataCollection : ObservableCollection<ControlMemoryTimingConfigData>
    {
        public ControlMemoryTimingConfigDataCollection() { }
    }
}
