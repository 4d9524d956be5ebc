/*
 * Describes memory timings in raw integer form. Each MemoryTimingConfigData names a channel and
 * register, holds its raw CurrentValue and lists the MemoryTimingValueRange blocks that define the
 * allowed values. Clone builds a deep copy, cloning each range, and Equals compares field by
 * field, so a clone and its source compare equal. The converter turns these into pick lists and
 * back.
 */
namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// One block of allowed raw values from BaseValue to MaximumValue in steps of Increment; the
    /// converter shows each as value / Precision, treats Precision 0 as 1 and treats Increment 0 as
    /// a single BaseValue entry.
    /// </summary>
    [Serializable]
    public class MemoryTimingValueRange : IEquatable<MemoryTimingValueRange>
    {
        public int Precision { get; set; }

        public int BaseValue { get; set; }

        public int Increment { get; set; }

        public int MaximumValue { get; set; }

        /// <summary>
        /// Field-by-field copy; all four members are ints, so the copy shares nothing with the
        /// source.
        /// </summary>
        public object Clone()
        {
            return new MemoryTimingValueRange
            {
                Precision = this.Precision,
                BaseValue = this.BaseValue,
                Increment = this.Increment,
                MaximumValue = this.MaximumValue
            };
        }

        /// <summary>
        /// All four numbers must match; this is the comparison SequenceEqual uses for the range
        /// lists.
        /// </summary>
        public bool Equals(MemoryTimingValueRange other)
        {
            bool _result = false;

            if (this.Precision != other.Precision) { return _result; }
            if (this.BaseValue != other.BaseValue) { return _result; }
            if (this.Increment != other.Increment) { return _result; }
            if (this.MaximumValue != other.MaximumValue) { return _result; }

            _result = true;

            return _result;
        }
    }

    /// <summary>
    /// Memory timing and DRAM configuration data.
    /// </summary>
    [Serializable]
    public class MemoryTimingConfigData : IEquatable<MemoryTimingConfigData>
    {
        /// <summary>
        /// Starts with an empty range list that Clone and Equals iterate.
        /// </summary>
        public MemoryTimingConfigData()
        {
            this.Channel = MemoryChannel.ChannelA;
            this.Register = MemoryTimingParameters.tCL;
            this.Hint = string.Empty;
            this.ValueRanges = new List<MemoryTimingValueRange>();
            this.CurrentValue = 0;
            this.ChannelIndex = 0;
            this.IsEditable = false;
        }

        public MemoryChannel Channel { get; set; }

        public MemoryTimingParameters Register { get; set; }

        public string Hint { get; set; }

        public List<MemoryTimingValueRange> ValueRanges { get; set; }

        /// <summary>
        /// Raw value, not divided by Precision; the converter divides it by the first range's
        /// Precision to find the shown entry.
        /// </summary>
        public int CurrentValue { get; set; }

        public int ChannelIndex { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// Scalar fields are set in the initializer, and the ranges are cloned one by one into the
        /// list the constructor created.
        /// </summary>
        public object Clone()
        {
            MemoryTimingConfigData _result = new MemoryTimingConfigData
            {
                Channel = this.Channel,
                Register = this.Register,
                Hint = this.Hint,
                CurrentValue = this.CurrentValue,
                ChannelIndex = this.ChannelIndex,
                IsEditable = this.IsEditable
            };

            foreach (MemoryTimingValueRange valueRange in this.ValueRanges)
            {
                _result.ValueRanges.Add((MemoryTimingValueRange)valueRange.Clone());
            }

            return _result;
        }

        public bool Equals(MemoryTimingConfigData other)
        {
            bool _result = false;

            if (this.Channel != other.Channel) { return _result; }
            if (this.Register != other.Register) { return _result; }
            // Hint is compared ignoring case under the invariant culture.
            if (String.Compare(this.Hint, other.Hint, true, CultureInfo.InvariantCulture) != 0) { return _result; }
            // The range lists are compared range by range, so a Clone result equals its source.
            if (!this.ValueRanges.SequenceEqual(other.ValueRanges)) { return _result; }
            if (this.CurrentValue != other.CurrentValue) { return _result; }
            if (this.ChannelIndex != other.ChannelIndex) { return _result; }
            if (this.IsEditable != other.IsEditable) { return _result; }

            _result = true;

            return _result;
        }
    }
}
