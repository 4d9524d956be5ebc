/*
 * Holds four byte settings of a special fan-control extra-vector register set, start limit, slope,
 * delta temperature and range selection, with copying and field-by-field equality.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    public class SpecialFanControlModeExtraVectorRegister : IEquatable<SpecialFanControlModeExtraVectorRegister>
    {
        #region Properties...
        public byte StartLimit { get; set; }
        public byte Slope { get; set; }
        public byte DeltaTemperature { get; set; }
        public byte RangeSelection { get; set; }
        #endregion

        #region Public methods...
        /// <summary>
        /// Returns a new instance with all four fields copied, typed as object so callers cast it
        /// back.
        /// </summary>
        public object Clone()
        {
            return new SpecialFanControlModeExtraVectorRegister()
            {
                StartLimit = this.StartLimit,
                Slope = this.Slope,
                DeltaTemperature = this.DeltaTemperature,
                RangeSelection = this.RangeSelection
            };
        }

        /// <summary>
        /// True only when all four fields match; checking stops at the first difference, and other
        /// must not be null since its properties are read without a check.
        /// </summary>
        public bool Equals(SpecialFanControlModeExtraVectorRegister other)
        {
            bool bResult = false;

            if (this.StartLimit != other.StartLimit)
            {
                return bResult;
            }

            if (this.Slope != other.Slope)
            {
                return bResult;
            }

            if (this.DeltaTemperature != other.DeltaTemperature)
            {
                return bResult;
            }

            if (this.RangeSelection != other.RangeSelection)
            {
                return bResult;
            }

            bResult = true;
            return bResult;
        }
        #endregion
    }
}
