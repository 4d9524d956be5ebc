namespace Norrano.VeldeNo.Common
{
    // Using
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// This class defines the tuning recommended config data.
    /// </summary>
    public class TuningRecommendedConfigData : TuningConfigData, IEquatable<TuningRecommendedConfigData>
    {
        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the <see cref="TuningRecommendedConfigData"/> class.
        /// </summary>
        public TuningRecommendedConfigData()
        {
            // Datas
            RecommendedValue = 0;
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Gets or sets the recommended value of this tuning config.
        /// </summary>
        public uint RecommendedValue { get; set; }
        #endregion

        #region - Public Functions -
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name='other'>
        /// The object to compare with the current object.
        /// </param>
        /// <returns>
        /// True if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public bool Equals(TuningRecommendedConfigData other)
        {
            // Properties
            bool result = false;

            // Title
            if (string.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
            {
                // Fields are compared in a fixed order and the first mismatch returns false; a
                // null other throws when its first member is read rather than returning false.
                return result;
            }

            // Hint
            if (string.Compare(Hint, other.Hint, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            // Basic function id
            if (ApplicationId != other.ApplicationId)
            {
                return result;
            }

            // Relative function id
            if (ApplicationId4Relative != other.ApplicationId4Relative)
            {
                return result;
            }

            // Type
            if (Type != other.Type)
            {
                return result;
            }

            // Value range
            if (!ReferenceEquals(ValueRanges, other.ValueRanges) &&
                (ValueRanges == null || other.ValueRanges == null || !ValueRanges.SequenceEqual(other.ValueRanges)))
            {
                // ValueRanges is compared element by element, so two lists holding equal ranges
                // in the same order count as the same.
                return result;
            }

            // Current Value
            if (CurrentValue != other.CurrentValue)
            {
                return result;
            }

            // Default Value
            if (DefaultValue != other.DefaultValue)
            {
                return result;
            }

            // Active Value
            if (ActiveValue != other.ActiveValue)
            {
                return result;
            }

            // Unit
            if (string.Compare(Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            // Special String
            if (string.Compare(SpecialString, other.SpecialString, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            // Is editable
            if (IsEditable != other.IsEditable)
            {
                return result;
            }

            // Is using formula
            if (IsUsingFormula != other.IsUsingFormula)
            {
                return result;
            }

            // Is special index base 33MHz
            if (IsSpecialIndexBase33MHZ != other.IsSpecialIndexBase33MHZ)
            {
                return result;
            }

            // Is Dvid base value exists
            if (IsDVIDBaseValueExists != other.IsDVIDBaseValueExists)
            {
                return result;
            }

            // Is auto option
            if (IsAutoOption != other.IsAutoOption)
            {
                return result;
            }

            // Is sign symbol
            if (IsSignSymbol != other.IsSignSymbol)
            {
                return result;
            }

            // Recommended Value
            if (RecommendedValue != other.RecommendedValue)
            {
                // RecommendedValue is the only field this class adds, so it is checked after every
                // inherited member.
                return result;
            }

            // Reached only when every inherited field and the recommended value match; text fields
            // match ignoring case.
            result = true;
            return result;
        }
        #endregion
    }
}
