/*
 * Three serializable value holders describe ranges for environment controls: a generic min/max
 * pair, a generic min/max pair with a step and a smallest span, and an unsigned lower/upper pair
 * with a precision. Each property setter compares the new value with the stored one and raises
 * PropertyChanged with the property's name only when they differ, so a listener sees one
 * notification per real change. Clone builds a new instance through the same setters, which notify
 * nobody because the new instance has no subscribers yet. Equals compares every field in turn and
 * returns false at the first mismatch.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// The two bounds are stored independently, so any ordering between MinimumValue and
    /// MaximumValue is left to the callers that set them.
    /// </summary>
    [Serializable]
    public class ControlSelectionRange<T> : INotifyPropertyChanged, IEquatable<ControlSelectionRange<T>>
    {
        private T m_minimumValue;
        private T m_maximumValue;
        
        public ControlSelectionRange()
        {

        }

        public T MinimumValue
        {
            set
            {
                // EqualityComparer<T>.Default uses IEquatable<T> when T implements it and accepts
                // nulls for reference types, so setting 5 and then 5 again raises only one event.
                if (EqualityComparer<T>.Default.Equals(m_minimumValue, value))
                    return;

                m_minimumValue = value;
                onPropertyChanged(this, "MinimumValue");
            }
            get
            {
                return m_minimumValue;
            }
        }

        public T MaximumValue
        {
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_maximumValue, value))
                    return;

                m_maximumValue = value;
                onPropertyChanged(this, "MaximumValue");
            }
            get
            {
                return m_maximumValue;
            }
        }

        /// <summary>
        /// Returns object rather than the typed range, so callers cast; for a reference-type T the
        /// clone holds the same bound objects, while value-type bounds are copied.
        /// </summary>
        public Object Clone()
        {
            ControlSelectionRange<T> temp = new ControlSelectionRange<T>
            {
                MinimumValue = MinimumValue,
                MaximumValue = MaximumValue
            };

            return temp;
        }

        /// <summary>
        /// Two ranges are equal only when both bounds match under the default comparer; the order
        /// of the checks only decides how early a mismatch returns.
        /// </summary>
        public bool Equals(ControlSelectionRange<T> other)
        {
            bool eRet = false;

            if (!EqualityComparer<T>.Default.Equals(this.MinimumValue, other.MinimumValue))
                return eRet;

            if (!EqualityComparer<T>.Default.Equals(this.MaximumValue, other.MaximumValue))
                return eRet;

            eRet = true;
            return eRet;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters in this class pass this as the sender.
        /// </summary>
        protected void onPropertyChanged(object sender, string propertyName)
        {
            // With no subscribers the event field is null and no notification is sent.
            if (PropertyChanged != null)
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Adds IncrementValue and MinRange to the min/max pair, each a separate notifying property;
    /// nothing in the class relates them to the bounds.
    /// </summary>
    [Serializable]
    public class ControlValueRange<T> : INotifyPropertyChanged, IEquatable<ControlValueRange<T>>
    {
        private T m_minimumValue;
        private T m_maximumValue;
        private T m_incrementValue;
        private T m_minRange;
        
        public T MinimumValue
        {
            set
            {
                if (!EqualityComparer<T>.Default.Equals(m_minimumValue, value))
                {
                    m_minimumValue = value;
                    onPropertyChanged(this, "MinimumValue");
                }
            }
            get
            {
                return m_minimumValue;
            }
        }

        public T MaximumValue
        {
            set
            {
                if (!EqualityComparer<T>.Default.Equals(m_maximumValue, value))
                {
                    m_maximumValue = value;
                    onPropertyChanged(this, "MaximumValue");
                }
            }
            get
            {
                return m_maximumValue;
            }
        }

        public T IncrementValue
        {
            set
            {
                if (!EqualityComparer<T>.Default.Equals(m_incrementValue, value))
                {
                    m_incrementValue = value;
                    onPropertyChanged(this, "IncrementValue");
                }
            }
            get
            {
                return m_incrementValue;
            }
        }

        public T MinRange
        {
            set
            {
                if (!EqualityComparer<T>.Default.Equals(m_minRange, value))
                {
                    m_minRange = value;
                    onPropertyChanged(this, "MinRange");
                }
            }
            get
            {
                return m_minRange;
            }
        }

        /// <summary>
        /// All four properties are copied, so a fresh clone compares Equal to its source.
        /// </summary>
        public Object Clone()
        {
            ControlValueRange<T> temp = new ControlValueRange<T>
            {
                MinimumValue = MinimumValue,
                MaximumValue = MaximumValue,
                IncrementValue = IncrementValue,
                MinRange = MinRange,
            };

            return temp;
        }

        /// <summary>
        /// Equality covers all four values; ranges of 0 to 100 with step 5 that differ only in
        /// MinRange, 10 against 20, are not equal.
        /// </summary>
        public bool Equals(ControlValueRange<T> other)
        {
            bool eRet = false;

            if (!EqualityComparer<T>.Default.Equals(this.MinimumValue, other.MinimumValue))
                return eRet;

            if (!EqualityComparer<T>.Default.Equals(this.MaximumValue, other.MaximumValue))
                return eRet;

            if (!EqualityComparer<T>.Default.Equals(this.IncrementValue, other.IncrementValue))
                return eRet;

            if (!EqualityComparer<T>.Default.Equals(this.MinRange, other.MinRange))
                return eRet;

            eRet = true;
            return eRet;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A non-generic range over unsigned 32-bit values with a precision, so none of the three
    /// values can be negative.
    /// </summary>
    [Serializable]
    public class TuningSelectingRange : INotifyPropertyChanged, IEquatable<TuningSelectingRange>
    {
        private UInt32 m_precision;
        private UInt32 m_lowerValue;
        private UInt32 m_upperValue;
 
        public UInt32 Precision
        {
            set
            {
                // The type is fixed to UInt32 here, so a plain numeric comparison replaces the
                // generic comparer.
                if (m_precision == value)
                    return;

                m_precision = value;
                onPropertyChanged(this, "Precision");
            }
            get
            {
                return m_precision;
            }
        }

        public UInt32 LowerValue
        {
            set
            {
                if (m_lowerValue == value)
                    return;

                m_lowerValue = value;
                onPropertyChanged(this, "LowerValue");
            }
            get
            {
                return m_lowerValue;
            }
        }

        public UInt32 UpperValue
        {
            set
            {
                if (m_upperValue == value)
                    return;

                m_upperValue = value;
                onPropertyChanged(this, "UpperValue");
            }
            get
            {
                return m_upperValue;
            }
        }

        public Object Clone()
        {
            TuningSelectingRange temp = new TuningSelectingRange
            {
                Precision = Precision,
                LowerValue = LowerValue,
                UpperValue = UpperValue,
            };

            return temp;
        }

        /// <summary>
        /// Precision takes part in equality, so 0 to 100 at precision 1 and 0 to 100 at precision 2
        /// are different ranges.
        /// </summary>
        public bool Equals(TuningSelectingRange other)
        {
            bool eRet = false;

            if (this.Precision != other.Precision)
                return eRet;

            if (this.LowerValue != other.LowerValue)
                return eRet;

            if (!this.UpperValue.Equals(other.UpperValue))
                return eRet;

            eRet = true;
            return eRet;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
    }
}
