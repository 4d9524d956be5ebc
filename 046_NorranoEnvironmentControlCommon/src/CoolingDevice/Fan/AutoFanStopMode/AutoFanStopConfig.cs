/*
 * Holds one fan header's automatic-stop setting and looks settings up in a list. AutoFanStopConfig
 * carries an index, a title, a mode number, an enable flag and a nested
 * AutoFanStopTemperatureInputConfig. Clone copies all of it, including a fresh copy of the nested
 * object, and Equals compares every field down into that nested object. AutoFanStopConfigFinder
 * returns a list position by index, by title or by value, and gives -1 whenever no single match is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    #region Class AutoFanStopConfig

    // Class AutoFanStopConfig
    [Serializable]
    public class AutoFanStopConfig : IEquatable<AutoFanStopConfig>
    {
        /// <summary>
        /// A new config holds Index -1, which the index lookup rejects, so it must be given a
        /// non-negative Index before it can be found that way.
        /// </summary>
        public AutoFanStopConfig()
        {
            this.Index = -1;
            this.Title = String.Empty;
            this.Mode = 0;
            this.IsEnabled = false;

            this.TemperatureInputConfig = new AutoFanStopTemperatureInputConfig();
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Mode :  need to see xml
        /// </summary>
        public int Mode { get; set; }   // FanConfigMode

        /// <summary>
        /// IsEnabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// TemperatureInputConfig
        /// </summary>
        public AutoFanStopTemperatureInputConfig TemperatureInputConfig { get; set; }

        /// <summary>
        /// Deep copy: the nested temperature settings are cloned, so changing the copy's
        /// MinimumValue or DebounceValue leaves the source untouched.
        /// </summary>
        public object Clone()
        {
            AutoFanStopConfig clonedAutoFanStopConfig = new AutoFanStopConfig()
            {
                Index = this.Index,
                Title = this.Title,
                Mode = this.Mode,
                IsEnabled = this.IsEnabled,

                TemperatureInputConfig = (AutoFanStopTemperatureInputConfig)this.TemperatureInputConfig.Clone()
            };

            return clonedAutoFanStopConfig;
        }

        /// <summary>
        /// Returns false at the first field that differs, in the order Index, Title, Mode,
        /// IsEnabled, nested settings. Title is compared case-insensitively under the invariant
        /// culture, so "CPU_FAN" and "cpu_fan" match, while every other field must be exactly
        /// equal. other must not be null, since its fields are read directly.
        /// </summary>
        public bool Equals(AutoFanStopConfig other)
        {
            bool bEquals = false;

            // Index
            if (this.Index != other.Index)
                return bEquals;

            // Title
            bEquals = String.Compare(this.Title, other.Title, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
            if (!bEquals)
                return bEquals;

            // The Title test leaves bEquals true, so it is set back to false before the remaining
            // early returns reuse it as the failure result.
            bEquals = false;

            // Mode
            if (this.Mode != other.Mode)
                return bEquals;

            // IsEnabled
            if (this.IsEnabled != other.IsEnabled)
                return bEquals;

            // TemperatureInputConfig
            if (!this.TemperatureInputConfig.Equals(other.TemperatureInputConfig))
                return bEquals;

            bEquals = true;

            return bEquals;
        }
    }

    #endregion


    #region Class AutoFanStopConfigFinder

    // Class AutoFanStopConfigFinder
    public static class AutoFanStopConfigFinder
    {
        /// <summary>
        /// An empty list or a negative target returns -1 at once. Single throws when no config or
        /// more than one config has that Index, and the catch turns both cases into -1. Example:
        /// Index values 0, 1, 2 with target 1 give 1; values 0, 1, 1 give -1. The list must not be
        /// null, because Count is read before the try.
        /// </summary>
        public static int IndexOf(List<AutoFanStopConfig> sourceConfigs, int targetFanControlIndex)
        {
            int result = -1;

            // The Search Target
            AutoFanStopConfig searchedConfig = null;

            // input Config 沒有細部內容，直接跳出
            if (sourceConfigs.Count == 0)
                return result;

            // 目標 Index 若是小於 0 直接跳出
            if (targetFanControlIndex < 0)
                return result;

            // 進行搜索
            try
            {
                searchedConfig = (from f in sourceConfigs where f.Index == targetFanControlIndex select f).Single();
                if (searchedConfig == null)
                    return result;

                // List.IndexOf matches through Equals, which needs the same Index, and Single
                // already proved only one element has it, so this is the matched element's own
                // position.
                result = sourceConfigs.IndexOf(searchedConfig);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Same search by Title, compared case-insensitively. A null, empty or whitespace-only
        /// target returns -1. A title shared by two configs, even in different case, also gives -1
        /// through the caught Single exception.
        /// </summary>
        public static int IndexOf(List<AutoFanStopConfig> sourceConfigs, String targetFanControlTitle)
        {
            int result = -1;

            // The Search Target
            AutoFanStopConfig searchedConfig = null;

            // input Config 沒有細部內容，直接跳出
            if (sourceConfigs.Count == 0)
                return result;

            // 目標 ControlTitle 若是空白直接跳出
            if (String.IsNullOrEmpty(targetFanControlTitle) || String.IsNullOrWhiteSpace(targetFanControlTitle))
                return result;

            // 進行搜索
            try
            {
                searchedConfig = (from f in sourceConfigs where String.Compare(f.Title, targetFanControlTitle, true, System.Globalization.CultureInfo.InvariantCulture) == 0 select f).Single();
                if (searchedConfig == null)
                    return result;

                result = sourceConfigs.IndexOf(searchedConfig);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Returns the first position whose element equals targetConfig by value, not necessarily
        /// the same instance, because List.IndexOf uses the class's Equals. An empty list gives -1.
        /// </summary>
        public static int IndexOf(List<AutoFanStopConfig> sourceConfigs, AutoFanStopConfig targetConfig)
        {
            int result = -1;

            // input Config 沒有細部內容，直接跳出
            if (sourceConfigs.Count == 0)
                return result;

            try
            {
                result = sourceConfigs.IndexOf(targetConfig);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

    }

    #endregion


}
