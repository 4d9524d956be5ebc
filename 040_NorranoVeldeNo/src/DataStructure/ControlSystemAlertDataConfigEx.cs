/*
 * Holds one control-system alert item with a live value, a limit value, unit, bounds and display
 * flags, exposed for data binding. Most setters compare the new value to the stored field and
 * raise PropertyChanged only on a real change. Each notification goes through the private
 * onPropertyChanged helper. The constructor fills in defaults before any listener can subscribe,
 * so it raises no observable events.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.ComponentModel;

using Norrano.VeldeNo.HwMonitor;

namespace Norrano.VeldeNo.DataStructure
{
    public class ControlSystemAlertDataConfigEx : INotifyPropertyChanged
    {
        private string m_title;
        private bool m_enableAutio;
        private float m_currentValue;
        private float m_currentLimitValue;
        private bool m_displayItem;
        private string m_unit;
        private float m_minimumValue;
        private float m_maximumValue;

        /// <summary>
        /// m_title starts null and string.Compare ranks null below the empty string, so the Title
        /// assignment here does store string.Empty rather than leaving null.
        /// </summary>
        public ControlSystemAlertDataConfigEx()
        {
            Title = string.Empty;
            DeviceUUID = 0;
            Type = SENSOR_TYPE.None;
            EnableAudio = false;
            CurrentValue = 0;
            DisplayItem = true;
            ReadOnly = false;
            SequenceNumber = 0;
            CurrentLimitValue = 0;
            Unit = string.Empty;
            MaximumValue = 0;
            MinimumValue = 0;
            IncrementValue = 0;
        }

        #region attribute method
        public string Title
        {
            get { return m_title; }
            set
            {
                // The comparison ignores case. Setting "TEMP" over "Temp" keeps the old text and
                // raises nothing.
                if (string.Compare(m_title,value,true)!=0)
                {
                    m_title = value;
                    onPropertyChanged(this, "Title");
                }

            }
        }
        /// <summary>
        /// DeviceUUID, Type, ReadOnly, SequenceNumber and IncrementValue are plain auto-properties,
        /// so writes to them raise no PropertyChanged.
        /// </summary>
        public ushort DeviceUUID { get; set; }
        public SENSOR_TYPE Type { get; set; }
        public bool EnableAudio
        {
            get { return m_enableAutio; }
            set
            {
                if (m_enableAutio != value)
                {
                    m_enableAutio = value;
                    onPropertyChanged(this, "EnableAudio");
                }

            }
        }
        public float CurrentValue
        {
            get { return m_currentValue; }
            set
            {
                // This is an exact float comparison, so any differing value notifies. NaN never
                // equals itself, so assigning NaN raises the event on every assignment.
                if (m_currentValue != value)
                {
                    m_currentValue = value;
                    onPropertyChanged(this, "CurrentValue");
                }
            }
        }
        public bool DisplayItem
        {
            get { return m_displayItem; }
            set
            {
                if (m_displayItem != value)
                {
                    m_displayItem = value;
                    onPropertyChanged(this, "DisplayItem");
                }
            }
        }
        public bool ReadOnly { get; set; }
        public int SequenceNumber { get; set; }
        /// <summary>
        /// Nothing here clamps the limit against MinimumValue or MaximumValue. For example, a limit
        /// of 120 with a maximum of 100 is stored as given.
        /// </summary>
        public float CurrentLimitValue
        {
            get { return m_currentLimitValue; }
            set
            {
                if (m_currentLimitValue != value)
                {
                    m_currentLimitValue = value;
                    onPropertyChanged(this, "CurrentLimitValue");
                }
            }
        }
        public string Unit
        {
            get { return m_unit; }
            set
            {
                // This is an ordinal, case-sensitive comparison, unlike Title, so changing "c" to
                // "C" does notify.
                if (m_unit != value)
                {
                    m_unit = value;
                    onPropertyChanged(this, "Unit");
                }
            }
        }
        
        /// <summary>
        /// The two bounds are stored independently. Nothing keeps MinimumValue at or below
        /// MaximumValue; both default to 0.
        /// </summary>
        public float MinimumValue
        {
            get { return m_minimumValue; }
            set
            {
                if (m_minimumValue != value)
                {
                    m_minimumValue = value;
                    onPropertyChanged(this, "MinimumValue");
                }
            }
        }
        public float MaximumValue
        {
            get { return m_maximumValue; }
            set
            {
                if (m_maximumValue != value)
                {
                    m_maximumValue = value;
                    onPropertyChanged(this, "MaximumValue");
                }
            }
        }
        public float IncrementValue { get; set; }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Listeners receive whatever sender is passed in; every caller in this class passes this.
        /// </summary>
        private void onPropertyChanged(object sender,string propertyName)
        {
            if (PropertyChanged!=null)
            {
                PropertyChanged(sender,new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
