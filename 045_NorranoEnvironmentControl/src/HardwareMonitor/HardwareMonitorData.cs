using System;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    #region ** Analyze Tools **

    public static class AnalyzeHardwareMonitorData
    {
        /// <summary>
        /// sourceDatas must be non-null. Fan and Frequency readings are ignored.
        /// </summary>
        public static void IsAnyZero( ref HardwareMonitoredDataCollection sourceDatas, out bool pbVoltageHasZero, out bool pbTemperatureHasZero )
        {
            pbVoltageHasZero                    = false;
            pbTemperatureHasZero                = false;

            if ( sourceDatas.Count == 0 )
            {
                return;
            }

            foreach ( HardwareMonitoredData item in sourceDatas )
            {
                // We will not consider about the item. (FAN or Frequency)
                if ( item.Type == SensorTypes.Frequency || item.Type == SensorTypes.Fan )
                {
                    continue;
                }

                // The value is invalid.
                if ( !( item.Value > 0 ) )
                {
                    // Voltage is flagged for any value not above zero, including negatives and
                    // NaN, since !(x > 0) is true for both.
                    if ( item.Type == SensorTypes.Voltage )
                    {
                        pbVoltageHasZero        = true;
                    }
                    else if ( item.Type == SensorTypes.Temperature )
                    {
                        // Temperature is flagged only for exactly 0, so a negative reading does
                        // not count. Other types such as Power reach this branch but set nothing.
                        if ( item.Value == 0 )
                        {
                            pbTemperatureHasZero  = true;
                        }
                    }

                    // If both variables are true, stop loop.
                    if ( pbVoltageHasZero && pbTemperatureHasZero )
                    {
                        // Stops early once both flags are set, since no later item can change
                        // them.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Flags the first targetType reading that is zero, negative or NaN, then stops.
        /// </summary>
        public static void IsAnyZero( SensorTypes targetType, ref HardwareMonitoredDataCollection sourceDatas, out bool pbValueHasZero )
        {
            pbValueHasZero                      = false;

            if ( sourceDatas.Count == 0 )
            {
                return;
            }

            foreach ( HardwareMonitoredData item in sourceDatas )
            {
                // We only consider about the item and value condition.
                if ( item.Type != targetType )
                {
                    continue;
                }

                // The value is invalid.
                if ( !( item.Value > 0 ) )
                {
                    pbValueHasZero              = true;

                    break;
                }
            }
        }
    }

    #endregion

    #region ** Data Structures **

    [DebuggerDisplay( "Type = {Type}, Title = {Title}, DeviceUUID = {DeviceUUID}, Value = {Value}, Unit = {Unit}, DetectionTime = {DetectionTime}, DisplayItem = {DisplayItem}" )]
    public class HardwareMonitoredData
    {
        public HardwareMonitoredData()
        {
            Type                                = SensorTypes.None;
            Title                               = string.Empty;
            DeviceUUID                          = 0;
            Value                               = 0.0F;
            Unit                                = string.Empty;
            // Local time of construction, not of the reading, until a caller sets it.
            DetectionTime                       = DateTime.Now;
            DisplayItem                         = true;
        }

        /// <summary>
        /// The sensor's category. e.g ( CPU, GPU, VGA ... etc )
        /// </summary>
        public SensorTypes Type
        {
            get;
            set;
        }

        /// <summary>
        /// The sensor's name. e.g ( 0x001E Temperature #1  49° C ) - The title in the feature list.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// The device's id. VGA0 is 0, VGA1 is 1 .and so on and so forth
        /// </summary>
        public UInt16 DeviceUUID
        {
            get;
            set;
        }

        /// <summary>
        /// The detection value.
        /// </summary>
        public float Value
        {
            get;
            set;
        }

        /// <summary>
        /// The sensor's measure unit. e.g ( MV, rpm, W...etc ). 
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        public DateTime DetectionTime
        {
            get;
            set;
        }

        /// <summary>
        /// Test to see whether to display item is available.
        /// ( e.g. Current is null or displayed. Select item in the Listbox. Monitoring item is avaiable.
        /// </summary>
        public bool DisplayItem
        {
            get;
            set;
        }
    }

    /// <summary>
    /// FeaturesCollection - Keep a collection of  objects.
    /// </summary>
    public class HardwareMonitoredDataCollection : ObservableCollection< HardwareMonitoredData >
    {
        public void UpdateCollection()
        {
            // Items raise no property-change events. After items are edited in place, a Reset
            // tells bound views to re-read the whole list.
            OnCollectionChanged( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
        }
    }
    #endregion
}
