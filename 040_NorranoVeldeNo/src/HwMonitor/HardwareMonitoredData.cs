using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// A single reading; DeviceUUID is unique only within its Type.
    /// </summary>
    [DebuggerDisplay("Type = {Type}, Title = {Title}, DeviceUUID = {DeviceUUID}, Value = {Value}, Unit = {Unit}, DetectionTime = {DetectionTime}, DisplayItem = {DisplayItem}")]
    public class HardwareMonitoredData
    {
        public HardwareMonitoredData()
        {
            Type = SENSOR_TYPE.None;
            Title = string.Empty;
            DeviceUUID = 0x0000;
            Value = 0.0f;
            Unit = string.Empty;
            DetectionTime = DateTime.Now;
            DisplayItem = true;
        }

        public SENSOR_TYPE Type { get; set; }
        public string Title { get; set; }
        public UInt16 DeviceUUID { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public DateTime DetectionTime { get; set; }
        public bool DisplayItem { get; set; }
    }

    /// <summary>
    /// The class implements monitored data collection defined in System.Collections.ObjectModel namespace.
    /// Thease collection provide some features with notification, that mean the collection will update
    /// data automatically.
    /// </summary>
    public class HardwareMonitoredDataCollection : ObservableCollection<HardwareMonitoredData>
    {
        /// <summary>
        /// Notify the binder to update contents in collection.
        /// </summary>
        public void UpdateCollection()
        {
            // A Reset notification makes bound views reread the whole collection, for use after
            // items have been changed in place, which fires no event on its own.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
