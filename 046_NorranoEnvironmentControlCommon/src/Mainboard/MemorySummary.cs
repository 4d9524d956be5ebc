using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// MemorySummary
    /// </summary>
    [Serializable]
    public class MemorySummary : IEquatable<MemorySummary>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MemorySummary" /> class.
        /// </summary>
        public MemorySummary()
        {
            // Starts with an empty type and zero size and speed, so ToString and Equals see
            // defined values on a new instance.
            MemoryType = string.Empty;
            Capacity = 0;
            Speed = 0;
        }

        /// <summary>
        /// Gets or sets the type of the memory.
        /// </summary>
        /// <value>
        /// The type of the memory.
        /// </value>
        public string MemoryType { get; set; }

        /// <summary>
        /// Gets or sets the unit: bytes
        /// </summary>
        /// <value>
        /// The capacity.
        /// </value>
        public ulong Capacity { get; set; }

        /// <summary>
        /// Gets or sets the unit: MHz
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public uint Speed { get; set; }

        /// <summary>
        /// Creates a deep copy of this <see cref="MemorySummary"/> instance.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Every field is a string or a value type, so copying them gives an independent
            // instance.
            return new MemorySummary { MemoryType = this.MemoryType, Capacity = this.Capacity, Speed = this.Speed };
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            ulong capacity = 0;

            if (Capacity > 0)
            {
                // Integer division by 2^30 truncates toward zero, so a size under one GiB shows as
                // 0 and 17179869184 bytes shows as 16. The constant multiplies as int, which still
                // fits.
                capacity = Capacity / (1024 * 1024 * 1024);
            }

            return string.Format("{0} {1}GB", this.MemoryType, capacity);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(MemorySummary other)
        {
            // All three fields must match; each check returns false as soon as one differs, so the
            // order only affects which field is compared first.
            bool result = false;

            if (other == null)
            {
                return result;
            }

            // Type names match ignoring case under the invariant culture, so "ddr4" equals "DDR4"
            // on any machine locale. A null type sorts before any non-null one and equals another
            // null.
            if (string.Compare(this.MemoryType, other.MemoryType, true, CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }

            if (this.Capacity != other.Capacity)
            {
                return result;
            }

            if (this.Speed != other.Speed)
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
