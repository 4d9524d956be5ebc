/*
 * Holds four unsigned numbers for a tuning range: precision, base value, increment and maximum
 * value. It can make a copy of itself and compare itself to another range field by field. It is
 * marked serializable, and all four properties have public setters.
 */
namespace Norrano.SIV.Profile
{
    using System;

    [Serializable]
    public class TuningValueRange : IEquatable<TuningValueRange>
    {
        //
        // Summary:
        //     getter & setter 
        //
        public uint Precision { get; set; }
        public uint BaseValue { get; set; }
        public uint Increment { get; set; }
        public uint MaximumValue { get; set; }

        //
        // Summary:
        //     member functions 
        //
        //
        // Summary:
        //     Clone() 
        //
        public object Clone()
        {
            // Makes a new instance and copies all four uint properties into it; the result is
            // typed as object, so callers must cast it back to TuningValueRange.
            return new TuningValueRange()
            {
                Precision = this.Precision,
                BaseValue = this.BaseValue,
                Increment = this.Increment,
                MaximumValue = this.MaximumValue
            };
        }

        //
        // Summary:
        //     IEquatable interface - Equals() 
        //
        public bool Equals(TuningValueRange other)
        {
            // Checks the fields in order and stops at the first one that differs. Null gives
            // false, and two ranges are equal only when all four numbers match; for example,
            // ranges that differ only in MaximumValue are not equal.
            bool bReturnValue = false;

            if (other == null)
            {
                return bReturnValue;
            }
            if (this.Precision != other.Precision)
            {
                return bReturnValue;
            }
            if (this.BaseValue != other.BaseValue)
            {
                return bReturnValue;
            }
            if (this.Increment != other.Increment)
            {
                return bReturnValue;
            }
            if (this.MaximumValue != other.MaximumValue)
            {
                return bReturnValue;
            }

            bReturnValue = true;

            return bReturnValue;
        }

    }
}
