using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges;
using System;
using System.Collections.Generic;
using System.IO;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{

    /// <summary>
    /// This is an alert entry whose selection and value ranges are float-based. Each property
    /// raises a change notification only when the new value differs from the old one.
    /// </summary>
    [Serializable]
    public class SystemAlertRangeSelectionControlDataConfig : SystemAlertDataConfigBase, IEquatable<SystemAlertRangeSelectionControlDataConfig>
    {
        #region Constructor
        public SystemAlertRangeSelectionControlDataConfig()
        {
            HardwareMonitorValue = 0f;
            SelectionRange = new ControlSelectionRange<float>();
            ValueRange = new ControlValueRange<float>();
        }
        #endregion

        #region Field
        private float m_hardwareMonitorValue;
        private ControlSelectionRange<float> m_selectionRange;
        private ControlValueRange<float> m_valueRange;
        #endregion

        #region Property
        public float HardwareMonitorValue
        {
            get
            {
                return m_hardwareMonitorValue;
            }
            set
            {
                if (m_hardwareMonitorValue == value)
                {
                    return;
                }
                m_hardwareMonitorValue = value;
                onPropertyChanged(this, "HardwareMonitorValue");
            }
        }
        public ControlSelectionRange<float> SelectionRange
        {
            get
            {
                return m_selectionRange;
            }
            set
            {
                // The ranges are compared by reference. Assigning a different instance with equal
                // contents still raises a change notification.
                if (m_selectionRange == value)
                {
                    return;
                }
                m_selectionRange = value;
                onPropertyChanged(this, "SelectionRange");
            }
        }
        public ControlValueRange<float> ValueRange
        {
            get
            {
                return m_valueRange;
            }
            set
            {
                if (m_valueRange == value)
                {
                    return;
                }
                m_valueRange = value;
                onPropertyChanged(this, "ValueRange");
            }
        } 
        #endregion

        #region Public Method
        /// <summary>
        /// Copies the base fields and clones both ranges, so changing the copy's ranges does not
        /// affect this entry.
        /// </summary>
        public object Clone()
        {
            return new SystemAlertRangeSelectionControlDataConfig
            {
                Title = Title,
                DeviceUUID = DeviceUUID,
                Type = Type,
                EnableAudio = EnableAudio,
                ReadOnly = ReadOnly,
                DisplayItem = DisplayItem,
                SequenceNumber = SequenceNumber,
                Unit = Unit,

                HardwareMonitorValue = HardwareMonitorValue,
                SelectionRange = (ControlSelectionRange<float>)SelectionRange.Clone(),
                ValueRange = (ControlValueRange<float>)ValueRange.Clone(),
            };
        }

        /// <summary>
        /// Title and Unit are compared ignoring case with invariant culture. Every other field must
        /// match exactly, and the ranges are compared with their own Equals. Passing null for other
        /// throws.
        /// </summary>
        public bool Equals(SystemAlertRangeSelectionControlDataConfig other)
        {
            bool isEquals = false;

            if (string.Compare(Title, other.Title, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return isEquals;
            }

            if (DeviceUUID != other.DeviceUUID)
            {
                return isEquals;
            }

            if (Type != other.Type)
            {
                return isEquals;
            }

            if (EnableAudio != other.EnableAudio)
            {
                return isEquals;
            }

            if (ReadOnly != other.ReadOnly)
            {
                return isEquals;
            }

            if (DisplayItem != other.DisplayItem)
            {
                return isEquals;
            }

            if (SequenceNumber != other.SequenceNumber)
            {
                return isEquals;
            }

            if (string.Compare(Unit, other.Unit, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return isEquals;
            }

            // This is an exact float comparison, so readings that differ only by rounding count as
            // different.
            if (HardwareMonitorValue != other.HardwareMonitorValue)
            {
                return isEquals;
            }

            if (SelectionRange.Equals(other.SelectionRange) == false)
            {
                return isEquals;
            }

            if (ValueRange.Equals(other.ValueRange) == false)
            {
                return isEquals;
            }

            isEquals = true;
            return isEquals;
        } 
        #endregion
    }

    [Serializable]
    public class SystemAlertRangeSelectionControlDataConfigCollection : System.Collections.ObjectModel.ObservableCollection<SystemAlertRangeSelectionControlDataConfig>
    {

    }

    /// <summary>
    /// This is an alert entry with tuning ranges. A new instance defaults to an upper-limit warning
    /// with empty ranges.
    /// </summary>
    [Serializable]
    public class SystemAlertDataConfig : SystemAlertDataConfigBase, IEquatable<SystemAlertDataConfig>
    {
        #region Constructor
        public SystemAlertDataConfig()
        {
            SelectingRangeType = TuningSelectingRangeTypes.UpperLimit;
            SelectionRange = new TuningSelectingRange();
            ValueRange = new TuningValueRange();
        }
        #endregion

        #region Property
        public TuningSelectingRangeTypes SelectingRangeType { get; set; }
        public TuningSelectingRange SelectionRange { get; set; }
        public TuningValueRange ValueRange { get; set; }
        #endregion

        #region Public Method
        public object Clone()
        {
            return new SystemAlertDataConfig
            {
                Title = Title,
                DeviceUUID = DeviceUUID,
                Type = Type,
                EnableAudio = EnableAudio,
                ReadOnly = ReadOnly,
                DisplayItem = DisplayItem,
                SequenceNumber = SequenceNumber,
                Unit = Unit,

                SelectingRangeType = SelectingRangeType,
                SelectionRange = (TuningSelectingRange)SelectionRange.Clone(),
                ValueRange = (TuningValueRange)ValueRange.Clone(),
            };
        }

        /// <summary>
        /// Equality uses the same rules as the float-based variant, plus the range type.
        /// SequenceNumber is included, so the same sensor placed in a different display position is
        /// not equal.
        /// </summary>
        public bool Equals(SystemAlertDataConfig other)
        {
            bool isEquals = false;

            if (string.Compare(Title, other.Title, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return isEquals;
            }

            if (DeviceUUID != other.DeviceUUID)
            {
                return isEquals;
            }

            if (Type != other.Type)
            {
                return isEquals;
            }

            if (EnableAudio != other.EnableAudio)
            {
                return isEquals;
            }

            if (ReadOnly != other.ReadOnly)
            {
                return isEquals;
            }

            if (DisplayItem != other.DisplayItem)
            {
                return isEquals;
            }

            if (SequenceNumber != other.SequenceNumber)
            {
                return isEquals;
            }

            if (string.Compare(Unit, other.Unit, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return isEquals;
            }

            if (SelectingRangeType != other.SelectingRangeType)
            {
                return isEquals;
            }

            if (SelectionRange.Equals(other.SelectionRange) == false)
            {
                return isEquals;
            }

            if (ValueRange.Equals(other.ValueRange) == false)
            {
                return isEquals;
            }

            isEquals = true;
            return isEquals;
        }
        #endregion
    }

    [Serializable]
    public class SystemAlertDataConfigCollection : System.Collections.ObjectModel.ObservableCollection<SystemAlertDataConfig>
    {

    }
}
