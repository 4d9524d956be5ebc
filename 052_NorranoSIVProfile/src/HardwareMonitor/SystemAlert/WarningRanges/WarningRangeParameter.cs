/*
 * Holds one sensor's warning range: its device UUID, a selecting-range type, a selection window
 * and a value range. Instances can be copied through Clone and compared field by field with
 * Equals.
 */
using System;
using Norrano.EnvironmentControl.Common;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges
{
    /// <summary>
    /// Warning range custom class.
    /// </summary>
    internal class WarningRangeParameter : IEquatable<WarningRangeParameter>
    {
        /// <summary>
        /// Both range objects are created here, so they are never null after construction, and
        /// callers can set their fields directly.
        /// </summary>
        public WarningRangeParameter()
        {
            this.DeviceUUID = 0;
            this.SelectingRangeType = TuningSelectingRangeTypes.None;
            this.SelectionRange = new TuningSelectingRange();
            this.ValueRange = new TuningValueRange();
        }

        public ushort DeviceUUID { get; set; }

        public TuningSelectingRangeTypes SelectingRangeType { get; set; }

        public TuningSelectingRange SelectionRange { get; set; }

        public TuningValueRange ValueRange { get; set; }

        /// <summary>
        /// The two range objects in the copy come from their own Clone methods, cast back to their
        /// types.
        /// </summary>
        public object Clone()
        {
            return new WarningRangeParameter
            {
                DeviceUUID = this.DeviceUUID,
                SelectingRangeType = this.SelectingRangeType,
                SelectionRange = (TuningSelectingRange)this.SelectionRange.Clone(),
                ValueRange = (TuningValueRange)this.ValueRange.Clone()
            };
        }

        /// <summary>
        /// Checks the four members in order and returns false at the first difference. Other must
        /// not be null, because its members are read directly.
        /// </summary>
        public bool Equals(WarningRangeParameter other)
        {
            bool bRes = false;

            if (this.DeviceUUID != other.DeviceUUID)
            {
                return bRes;
            }

            if (this.SelectingRangeType != other.SelectingRangeType)
            {
                return bRes;
            }

            if (!this.SelectionRange.Equals(other.SelectionRange))
            {
                return bRes;
            }

            if (!this.ValueRange.Equals(other.ValueRange))
            {
                return bRes;
            }

            bRes = true;

            return bRes;
        }
    }
}
