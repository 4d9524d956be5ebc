namespace Norrano.VeldeNo.Common
{
    // Using
    using System;

    /// <summary>
    /// This class defines the property for describing the value range for tuning config.
    /// </summary>
    [Serializable]
    public class TuningValueRange : IEquatable<TuningValueRange>, ICloneable
    {
        #region - Properties -
        /// <summary>
        /// Gets or sets the precision of this value range.
        /// </summary>
        public uint Precision { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of this value range.
        /// </summary>
        public uint BaseValue { get; set; }

        /// <summary>
        /// Gets or sets the increment of this value range.
        /// </summary>
        public uint Increment { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of this value range.
        /// </summary>
        public uint MaximumValue { get; set; }
        #endregion

        #region - ICloneable Interface Implementations -
        /// <summary>
        /// Creates a new<seealso cref="System.Object"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new <seealso cref="System.Object"/> that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Properties
            TuningValueRange cloned_instance = new TuningValueRange();

            // To new instance
            cloned_instance.Precision = Precision;
            // Every field is a uint, so this copy shares no references with the source.
            cloned_instance.BaseValue = BaseValue;
            cloned_instance.Increment = Increment;
            cloned_instance.MaximumValue = MaximumValue;

            // A change made to the clone never reaches the original range, and the reverse holds
            // too.
            return cloned_instance;
        }
        #endregion

        #region - IEquatable<T> Interface Implementations -
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name='other'>
        /// The object to compare with the current object.
        /// </param>
        /// <returns>
        /// True if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public bool Equals(TuningValueRange other)
        {
            // Properties
            bool result = false;

            // Precision
            if (Precision != other.Precision)
            {
                // All four fields must match exactly; a null other throws instead of returning
                // false.
                return result;
            }

            // BaseValue
            if (BaseValue != other.BaseValue)
            {
                return result;
            }

            // Increment
            if (Increment != other.Increment)
            {
                return result;
            }

            // MaximumValue
            if (MaximumValue != other.MaximumValue)
            {
                return result;
            }

            result = true;
            return result;
        }
        #endregion
    }
}
