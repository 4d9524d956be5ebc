/*
 * Holds a named temperature value and raises PropertyChanged when the title or value actually
 * changes. Clone copies both fields into a new object, CompareTo orders by value, and Equals
 * matches the title case-insensitively and the value exactly.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Norrano.HardwareMonitor.Hardware
{
    public class TemperatureSensorData : System.IEquatable<TemperatureSensorData>,
                                         IComparable<TemperatureSensorData>,
                                         INotifyPropertyChanged
    {
        #region (public methods...)

        public TemperatureSensorData()
        {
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
                // Exact float comparison: a NaN value never matches, so assigning NaN again still
                // notifies.
                if (m_value == value)
                    return;

                m_value = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region (private methods...)

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region (private variables...)

        private string m_title = String.Empty;
        private float m_value = 0.0f;

        #endregion

        #region members of ICloneable

        /// <summary>
        /// The new object has no subscribers, so no change events fire while it is filled.
        /// </summary>
        public object Clone()
        {
            TemperatureSensorData info = new TemperatureSensorData()
            {
                Title = this.Title,
                Value = this.Value
            };

            return info;
        }

        #endregion

        #region members of IComparable<TemperatureSensorData>

        /// <summary>
        /// Reachable only through the interface. Ordering is ascending by Value: 30 against 45
        /// gives -1, and a NaN on either side yields 1. other must not be null.
        /// </summary>
        int IComparable<TemperatureSensorData>.CompareTo(TemperatureSensorData other)
        {
            if (other.Value > Value)
                return -1;
            if (other.Value == Value)
                return 0;
            return 1;
        }

        #endregion

        #region members of IEquatable<TemperatureSensorData>

        /// <summary>
        /// Titles "CPU" and "cpu" count as equal; the values must match exactly. other must not be
        /// null.
        /// </summary>
        public bool Equals(TemperatureSensorData other)
        {
            bool bResult = false;
            if (String.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
                return bResult;
            if (Value != other.Value)
                return bResult;

            bResult = true;
            return bResult;
        }

        #endregion
    }
}
