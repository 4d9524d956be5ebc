/*
 * Holds one sensor reading: its type, title, value, unit, detection time and whether to display
 * it. Each setter raises PropertyChanged, but only when the new value differs from the stored one.
 * Clone builds a new copy through those setters. CompareTo orders readings by Value, and Equals
 * compares all six fields, with title and unit matched case-insensitively.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Norrano.HardwareMonitor
{
    public class SensorData : System.IEquatable<SensorData>, IComparable<SensorData>
    {
        #region (private methods...)

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Passes the calling property's name through CallerMemberName; does nothing when there are
        /// no subscribers.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region (private variables...)

        private SensorTypes m_type = SensorTypes.None;
        private string m_title = String.Empty;
        private float m_value = 0.0f;
        private string m_unit = String.Empty;
        /// <summary>
        /// Defaults to the moment of construction, so a reading whose DetectionTime is never set
        /// reports when it was created.
        /// </summary>
        private DateTime m_createTime = DateTime.Now;

        private bool m_displayItem = true;

        #endregion

        #region (public methods...)

        public SensorData()
        {
        }

        public SensorTypes Type
        {
            get { return m_type; }
            set
            {
                if (m_type == value)
                    return;

                m_type = value;
                NotifyPropertyChanged();
            }
        }

        public String Title
        {
            get { return m_title; }
            set
            {
                if (m_title == value)
                    return;

                m_title = value;
                NotifyPropertyChanged();
            }
        }

        public float Value
        {
            get { return m_value; }
            set
            {
                // Float equality decides whether to notify; since NaN never equals itself,
                // assigning NaN again still raises the event.
                if (m_value == value)
                    return;

                m_value = value;
                NotifyPropertyChanged();
            }
        }

        public string Unit
        {
            get { return m_unit; }
            set
            {
                if (m_unit == value)
                    return;

                m_unit = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime DetectionTime
        {
            get { return m_createTime; }
            set
            {
                if (m_createTime == value)
                    return;

                m_createTime = value;
                NotifyPropertyChanged();
            }
        }

        public bool DisplayItem
        {
            get { return m_displayItem; }
            set
            {
                if (m_displayItem == value)
                    return;

                m_displayItem = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region members of ICloneable

        /// <summary>
        /// The copy starts with no PropertyChanged subscribers, so building it raises no events and
        /// the source's handlers are not carried over.
        /// </summary>
        public object Clone()
        {
            SensorData info = new SensorData()
            {
                Type = this.Type,
                Title = this.Title,
                Value = this.Value,
                Unit = this.Unit,
                DetectionTime = this.DetectionTime,
                DisplayItem = this.DisplayItem
            };

            return info;
        }

        #endregion

        #region members of IComparable<SensorData>

        /// <summary>
        /// Reachable only through IComparable&lt;SensorData&gt;, for example via List.Sort with the
        /// default comparer. It sorts by Value ascending: this 40 against other 55 gives -1. A NaN
        /// on either side makes both tests false and returns 1. other must not be null.
        /// </summary>
        int IComparable<SensorData>.CompareTo(SensorData other)
        {
            if (other.Value > Value)
                return -1;
            if (other.Value == Value)
                return 0;
            return 1;
        }

        #endregion

        #region members of IEquatable<SensorData>

        /// <summary>
        /// Returns false at the first field that differs. Title and Unit compare case-insensitively
        /// under the invariant culture, so "GPU Fan" equals "gpu fan". Value compares exactly, and
        /// DetectionTime compares by ticks. other must not be null.
        /// </summary>
        public bool Equals(SensorData other)
        {
            bool bResult = false;

            if (Type != other.Type)
                return bResult;

            if (String.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
                return bResult;

            if (Value != other.Value)
                return bResult;

            if (String.Compare(Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0)
                return bResult;

            if (!(DetectionTime.Equals(other.DetectionTime)))
                return bResult;

            if (DisplayItem != other.DisplayItem)
                return bResult;

            bResult = true;

            return bResult;
        }

        #endregion
    }
}
