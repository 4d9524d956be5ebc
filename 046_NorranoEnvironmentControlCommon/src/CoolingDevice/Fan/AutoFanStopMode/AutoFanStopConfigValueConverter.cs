/*
 * Supplies the default auto fan stop values and applies or tests them. The polling-time default is
 * 2. A config counts as default when it is disabled, its MinimumValue is 0 and its DebounceValue
 * equals GetDefaultDebounceValue for its title. Reset writes exactly those three values, so after
 * Reset a config passes IsDefaultValue. The list overloads run the single-config versions over
 * each element.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    #region Class AutoFanStopConfigValueConverter

    // Class AutoFanStopConfigValueConverter
    public static class AutoFanStopConfigValueConverter
    {
        //
        // *** NCT6798D-R ***
        //      Polling Time Default Value :  2 Sec
        //
        //      NON-CPU:
        //          Minimum Value : 0 ℃
        //          Debounce Time : 3 Sec
        //


        #region Polling Time Convert Value

        public static int GetDefaultPollingTime()
        {
            return 2;
        }

        public static bool IsDefaultPollingTime(int targetPollingTime)
        {
            return targetPollingTime == 2;
        }

       #endregion



        #region AutoFanStopConfig Convert Value

        /// <summary>
        /// Every title, including null or blank ones, yields 3, because the boolean overload
        /// returns 3 for either flag value.
        /// </summary>
        public static int GetDefaultDebounceValue(String fanControlTitle)
        {
            bool bProcessor = false;  // 是否是作用在 Cpu 上

            if ((!String.IsNullOrEmpty(fanControlTitle)) && (!String.IsNullOrWhiteSpace(fanControlTitle)))
                bProcessor = fanControlTitle.IndexOf("cpu", StringComparison.InvariantCultureIgnoreCase) != 0;

            return GetDefaultDebounceValue(bProcessor);
        }

        public static int GetDefaultDebounceValue(bool bProcessor)
        {
                return 3;   // Non-Cpu
        }


        /// <summary>
        /// A null or empty list counts as default. Otherwise the loop stops at the first config
        /// that isn't, so one changed config makes the whole list non-default. Elements must not be
        /// null, since the single-config check reads Title.
        /// </summary>
        public static bool IsDefaultValue(List<AutoFanStopConfig> sourceConfigs)
        {
            bool bDefault = true;

            if (sourceConfigs == null)
                return bDefault;

            if (sourceConfigs.Count == 0)
                return bDefault;

            // Is Reset
            for (int i = 0; i < sourceConfigs.Count; i++)
            {
                bDefault = IsDefaultValue(sourceConfigs[i]);
                if (!bDefault)
                {
                    bDefault = false;
                    break;
                }
            }

            return bDefault;
        }

        public static bool IsDefaultValue(AutoFanStopConfig sourceConfig)
        {
            bool bDefault = true;

            int defauleDebounceValue = 0;

            // Get Default Debounce Value.
            defauleDebounceValue = GetDefaultDebounceValue(sourceConfig.Title);

            if (sourceConfig.IsEnabled == false
                && sourceConfig.TemperatureInputConfig.MinimumValue == 0
                && sourceConfig.TemperatureInputConfig.DebounceValue == defauleDebounceValue)
                bDefault = true;
            else
                bDefault = false;

            return bDefault;
        }

        /// <summary>
        /// Changes the configs in place: each element is a reference, so resetting item changes the
        /// object held in the list and no element is replaced. A null or empty list returns false;
        /// otherwise the result is true whatever the per-item calls return.
        /// </summary>
        public static bool Reset(ref List<AutoFanStopConfig> sourceConfigs)
        {
            bool bSuccessful = false;

            AutoFanStopConfig item = null;  // AutoFanStopConfig 

            // Check Argument
            if (sourceConfigs == null)
                return bSuccessful;

            if (sourceConfigs.Count == 0)
                return bSuccessful;

            for (int i = 0; i < sourceConfigs.Count; i++)
            {
                item = sourceConfigs[i];

                Reset(ref item);

            }

            bSuccessful = true;

            return bSuccessful;
        }

        /// <summary>
        /// A null config returns false and changes nothing. Otherwise it disables the config, sets
        /// MinimumValue to 0 and sets the debounce to the title's default, leaving Index, Title and
        /// Mode untouched.
        /// </summary>
        public static bool Reset(ref AutoFanStopConfig sourceConfig)
        {
            bool bSuccessful = false;

            int defauleDebounceValue = 0;


            // Check Argument
            if (sourceConfig == null)
                return bSuccessful;

            sourceConfig.IsEnabled = false;
            sourceConfig.TemperatureInputConfig.MinimumValue = 0;

            // Get Default Debounce Value.
            defauleDebounceValue = GetDefaultDebounceValue(sourceConfig.Title);
            sourceConfig.TemperatureInputConfig.DebounceValue = defauleDebounceValue;

            bSuccessful = true;

            return bSuccessful;
        }


        #endregion
    }

    #endregion

}
