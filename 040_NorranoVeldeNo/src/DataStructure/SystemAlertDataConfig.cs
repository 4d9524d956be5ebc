/*
 * Holds one system alert entry for data binding: title, device id, sensor type, audio and display
 * flags, a limit value, unit and a TuningValueRange describing that limit. Only EnableAudio and
 * CurrentLimitValue raise PropertyChanged, and only when their value changes. The constructor
 * zeroes every field of the range it creates.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.ComponentModel;

using Norrano.VeldeNo.HwMonitor;

namespace Norrano.VeldeNo.DataStructure
{
    public class SystemAlertDataConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// The field is initialised to false, so the constructor's EnableAudio = false is a no-op
        /// and raises nothing.
        /// </summary>
        private bool m_enableAudio = false;
        private float m_currentLimitValue;

        public SystemAlertDataConfig()
        {
            Title = string.Empty;
            DeviceUUID = 0;
            Type = SENSOR_TYPE.None;
            EnableAudio = false;
            DisplayItem = true;
            ReadOnly = false;
            SequenceNumber = 0;
            CurrentLimitValue = 0f;
            Unit = string.Empty;
            // The range is created here, so LimitValueRange is not null after construction unless
            // a caller later assigns null.
            LimitValueRange = new TuningValueRange();
            LimitValueRange.BaseValue = 0;
            LimitValueRange.Increment = 0;
            LimitValueRange.MaximumValue = 0;
            LimitValueRange.Precision = 0;
        }

        public string Title { get; set; }
        public ushort DeviceUUID { get; set; }
        public SENSOR_TYPE Type { get; set; }
        public bool EnableAudio 
        {
            get { return m_enableAudio; }
            set
            {
                if (m_enableAudio != value)
                {
                    m_enableAudio = value;
                    onPropertyChanged(this, "EnableAudio");
                }

            }
        }
        /// <summary>
        /// Writes to this and the other plain properties, including replacing LimitValueRange or
        /// changing its members, raise nothing from this class.
        /// </summary>
        public bool DisplayItem { get; set; }
        public bool ReadOnly { get; set; }
        public int SequenceNumber { get; set; }
        public float CurrentLimitValue
        {
            get { return m_currentLimitValue; }
            set
            {
                // This is an exact float comparison. The value is not checked against
                // LimitValueRange, so any float is stored and announced.
                if (m_currentLimitValue != value)
                {
                    m_currentLimitValue = value;
                    onPropertyChanged(this, "CurrentLimitValue");
                }
            }
        }
        public string Unit { get; set; }
        public TuningValueRange LimitValueRange { get; set; }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
