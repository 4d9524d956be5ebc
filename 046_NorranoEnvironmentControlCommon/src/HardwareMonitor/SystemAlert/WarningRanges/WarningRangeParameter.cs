/*
 * Holds one warning range entry: a device id, a selecting range type, a selection range and a
 * value range. Clone copies the two ranges through their own Clone, and Equals compares all four
 * fields.
 */
using System;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges
{  
    internal class WarningRangeParameter:
        IEquatable<WarningRangeParameter>
    {
        #region Constructor and Destructor
        /// <summary>
        /// A default instance has DeviceUUID 0, type None and fresh range objects, so Clone and
        /// Equals can call into both ranges.
        /// </summary>
        public WarningRangeParameter()
        {
            this.DeviceUUID = 0;
            this.SelectingRangeType = TuningSelectingRangeTypes.None;

            this.SelectionRange = new TuningSelectingRange();
            this.ValueRange     = new TuningValueRange();
        }
        #endregion
        #region Property

        public UInt16 DeviceUUID { get; set; }

        public TuningSelectingRangeTypes SelectingRangeType { get; set; }
        
        public TuningSelectingRange SelectionRange { get; set; }

        public TuningValueRange ValueRange { get; set; }
        #endregion

        /// <summary>
        /// Returns object, so callers must cast back. The ranges are cloned rather than assigned by
        /// reference.
        /// </summary>
        public object Clone()
        {
            WarningRangeParameter pCopy = new WarningRangeParameter()
            {
                DeviceUUID = this.DeviceUUID,
                SelectingRangeType = this.SelectingRangeType,
                SelectionRange = (TuningSelectingRange)this.SelectionRange.Clone(),
                ValueRange = (TuningValueRange)this.ValueRange.Clone()
            };

            return pCopy;
        }

        /// <summary>
        /// Returns false at the first field that differs, checking the two value fields before the
        /// range objects.
        /// </summary>
        public bool Equals(WarningRangeParameter other)
        {
            bool result = false;

            if (this.DeviceUUID != other.DeviceUUID)
                return result;

            if (this.SelectingRangeType != other.SelectingRangeType)
                return result;

            if (!this.SelectionRange.Equals(other.SelectionRange))
                return result;

            if (!this.ValueRange.Equals(other.ValueRange))
                return result;

            result = true;
            return result;
        }
    }
}
