/*
 * Holds four unsigned numbers that describe a tuning scale. It can be copied with Clone and
 * compared field by field with Equals, and it is marked Serializable.
 */
using System;

namespace Norrano.EnvironmentControl.Common
{
    [Serializable]
    public class TuningValueRange : IEquatable<TuningValueRange>
    {
        public UInt32 Precision { get; set; }
        public UInt32 BaseValue { get; set; }
        public UInt32 Increment { get; set; }
        public UInt32 MaximumValue { get; set; }
        
        /// <summary>
        /// Builds a new instance with the same four values; because the return type is object,
        /// callers must cast the result.
        /// </summary>
        public object Clone()
        {
            return new TuningValueRange()
            {
                Precision = this.Precision,
                BaseValue = this.BaseValue,
                Increment = this.Increment,
                MaximumValue = this.MaximumValue
            };
        }


        //IEquatable.Methods
        public bool Equals(TuningValueRange other)
        {
            // Returns false for null or as soon as any one of the four values differs. For
            // example, two ranges that match except for Increment values of 5 and 10 are not
            // equal.
            bool bEqual = false;

            if (other == null) return bEqual;
            if (this.Precision != other.Precision) return bEqual;
            if (this.BaseValue != other.BaseValue) return bEqual;
            if (this.Increment != other.Increment) return bEqual;
            if (this.MaximumValue != other.MaximumValue) return bEqual;

            bEqual = true;
            return bEqual;
        }
    }
}
