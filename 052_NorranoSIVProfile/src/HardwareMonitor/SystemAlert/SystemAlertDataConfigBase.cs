/*
 * Holds the settings common to one system-alert entry (title, DeviceUUID, sensor type, audio,
 * read-only and display flags, sequence number and unit) and reports changes through
 * INotifyPropertyChanged. Every setter compares the new value with its backing field and returns
 * without notifying when they match, so PropertyChanged fires only on an actual change, named with
 * nameof. Title is compared case-insensitively; the others use exact equality.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    [Serializable]
    public class SystemAlertDataConfigBase: INotifyPropertyChanged
    {
        private string m_title;
        private ushort m_deviceUUID;
        private SensorTypes m_sensorType;
        private bool m_enableAudio;
        private bool m_readOnly;
        private bool m_displayItem;
        private int m_sequenceNumber;
        private string m_unit;

        #region ::Constructor & Destructor Methods::

        /// <summary>
        /// Defaults go through the setters, but no handler can be attached yet, so nobody is
        /// notified. Only Title, Unit and DisplayItem actually store a value here: Title and Unit
        /// start null, which differs from empty, and DisplayItem starts false. The other fields
        /// already hold their defaults, so those setters return early.
        /// </summary>
        public SystemAlertDataConfigBase()
        {
            this.Title = string.Empty;
            this.DeviceUUID = 0x0000;
            this.Type = SensorTypes.None;
            this.EnableAudio = false;
            this.ReadOnly = false;
            this.DisplayItem = true;
            this.SequenceNumber = 0;
            this.Unit = string.Empty;
        }

        #endregion

        #region ::Public Property Methods::

        public string Title
        {
            get => this.m_title;
            set
            {
                // Invariant-culture, case-insensitive test: changing "Fan" to "FAN" keeps "Fan"
                // stored and raises no event.
                if (string.Compare(this.m_title, value, true, CultureInfo.InvariantCulture) == 0)
                    return;

                this.m_title = value;
                onPropertyChanged(this, nameof(this.Title));
            }
        }

        public ushort DeviceUUID
        {
            get => this.m_deviceUUID;
            set
            {
                if (this.m_deviceUUID != value)
                {
                    this.m_deviceUUID = value;

                    onPropertyChanged(this, nameof(this.DeviceUUID));
                }
            }
        }

        public SensorTypes Type
        {
            get => this.m_sensorType;
            set
            {
                if (this.m_sensorType != value)
                {
                    this.m_sensorType = value;

                    onPropertyChanged(this, nameof(this.Type));
                }
            }
        }

        public bool EnableAudio
        {
            get => this.m_enableAudio;
            set
            {
                if (this.m_enableAudio != value)
                {
                    this.m_enableAudio = value;

                    onPropertyChanged(this, nameof(this.EnableAudio));
                }
            }
        }

        /// <summary>
        /// Only stored and announced; no setter in this class checks it before accepting a change.
        /// </summary>
        public bool ReadOnly
        {
            get => this.m_readOnly;
            set
            {
                if (this.m_readOnly == value)
                    return;

                this.m_readOnly = value;
                onPropertyChanged(this, nameof(this.ReadOnly));
            }
        }

        public bool DisplayItem
        {
            get => this.m_displayItem;
            set
            {
                if (this.m_displayItem == value)
                    return;

                this.m_displayItem = value;
                onPropertyChanged(this, nameof(this.DisplayItem));
            }
        }

        public int SequenceNumber
        {
            get => this.m_sequenceNumber;
            set
            {
                // Any int is accepted, negatives included; no range is enforced here.
                if (this.m_sequenceNumber == value)
                    return;

                this.m_sequenceNumber = value;
                onPropertyChanged(this, nameof(this.SequenceNumber));
            }
        }

        public string Unit
        {
            get => this.m_unit;
            set
            {
                // Ordinal, case-sensitive test, unlike Title, so changing mv to mV counts as a
                // change and notifies.
                if (this.m_unit == value)
                    return;

                this.m_unit = value;
                onPropertyChanged(this, nameof(this.Unit));
            }
        }

        #endregion

        #region ::INotifyPropertyChanged Members Implement::

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The sender is passed through rather than taken as this; every caller in this class
        /// passes this.
        /// </summary>
        protected void onPropertyChanged(object sender, string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
