/*
 * Holds the temperature thresholds of one auto fan stop entry: an index, a minimum value and a
 * debounce value, all integers that start at 0. Clone copies the three fields into a new object
 * and Equals compares them one by one; this is how AutoFanStopConfig deep-copies and compares its
 * nested settings.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    #region Class AutoFanStopTemperatureInputConfig

    // Class AutoFanStopTemperatureInputConfig
    [Serializable]
    public class AutoFanStopTemperatureInputConfig :IEquatable<AutoFanStopTemperatureInputConfig>
    {
        public AutoFanStopTemperatureInputConfig()
        {
            this.Index = 0;
            this.MinimumValue = 0;
            this.DebounceValue = 0;
        }

        #region Property Fileds

        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// MinimumValue
        /// </summary>
        public int MinimumValue { get; set; }

        /// <summary>
        /// DebounceValue
        /// </summary>
        public int DebounceValue { get; set; }

        #endregion
        #region Ineterface Implement - ICloneable

        public object Clone()
        {
            AutoFanStopTemperatureInputConfig clonedConfig = new AutoFanStopTemperatureInputConfig()
            {
                Index = this.Index,
                MinimumValue = this.MinimumValue,
                DebounceValue = this.DebounceValue
            };

            return clonedConfig;
        }

        #endregion

        #region Ineterface Implement - IEquatable<T>
        /// <summary>
        /// Returns false at the first of Index, MinimumValue or DebounceValue that differs. other
        /// must not be null, because its fields are read directly.
        /// </summary>
        public bool Equals(AutoFanStopTemperatureInputConfig other)
        {
            bool bEquals = false;

            // Index
            if (this.Index != other.Index)
                return bEquals;

            // MinimumValue
            if (this.MinimumValue != other.MinimumValue)
                return bEquals;

            // DebounceValue
            if (this.DebounceValue != other.DebounceValue)
                return bEquals;

            bEquals = true;

            return bEquals;
        }
        #endregion
    }
    #endregion
}
