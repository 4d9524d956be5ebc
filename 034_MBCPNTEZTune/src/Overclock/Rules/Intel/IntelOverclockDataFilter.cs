using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MB.CPNT.EZTune.Overclock.Rules.Intel
{
    /// <summary>
    /// Supported overclocking data filter parser when the CPU attributed is Intel generation.
    /// To parser the capacity setting data configured which was reading from overclock data engine.
    /// </summary>
    internal static class IntelOverclockDataFilter
    {
        /// <summary>
        /// Vcore mode, Vcore and Vcore offset are the only CPU voltage ids the power and voltage
        /// filters keep.
        /// </summary>
        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE = 0x8110;

        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE = 0x1100;

        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET = 0x1101;

        public const int VAL_APPID_OC_TURBO2_1C = 0x0003;
        public const int VAL_APPID_OC_TURBO2_7C = 0x001c;
        public const int VAL_APPID_OC_TURBO2_8C = 0x001d;
        /// <summary>
        /// Under the Turbo 3.0 rule every core ratio id from 0x0040 up is kept and everything below
        /// it is dropped.
        /// </summary>
        public const int VAL_APPID_OC_TURBO3_1C = 0x0040;

        /// <summary>
        /// CPU Cache Ratio
        /// </summary>
        public const int VAL_APPID_OC_UNCORE_RATIO = 0x4000;

        /// <summary>
        /// Parse the overclock rules
        ///
        /// <remarks>The value of parsed return will depends on parsing source data.</remarks>
        /// </summary>
        /// <param name="targetConfigs">The source configurations of the setting data.</param>
        /// <returns>An overclock rule type depends on the parsing source data type.</returns>
        public static OverclockDataFilterRules ParseRule(List<TuningConfigData> targetConfigs)
        {
            // Null or empty input, or input without CPURATIO entries, yields None.
            var overClockingRule = OverclockDataFilterRules.None;
            List<TuningConfigData> targetList = null;

            if (targetConfigs == null || targetConfigs.Count == 0)
                return overClockingRule;

            targetList = new List<TuningConfigData>();

            foreach (var cfgData in targetConfigs)
            {
                if (cfgData.Type == TuningConfigDataType.OC_Cores)
                    targetList.Add(cfgData);
            }

            if (targetList.Count == 0)
                return overClockingRule;

            // Both flags can be set when the list holds both ids.
            // CheckIgnoreFrequencyData4OC_Cores then applies only the Turbo 3.0 rule.
            if (FindData.IndexOf(VAL_APPID_OC_TURBO3_1C, ref targetList) >= 0)
                overClockingRule |= OverclockDataFilterRules.IntelTurboBoost3dot0;

            if (FindData.IndexOf(VAL_APPID_OC_TURBO2_1C, ref targetList) >= 0)
                overClockingRule |= OverclockDataFilterRules.IntelTurboBoost2dot0;

            return overClockingRule;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <param name="bNoMemoryData">True for overclock through memory RT, else False in general.</param>
        /// <param name="filterRules">The rule to other filtering overclocking data applied.</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData(TuningConfigData targetData, bool bNoMemoryData, OverclockDataFilterRules filterRules)
        {
            // Null data is ignored. Cache entries are kept except the uncore ratio 0x4000, and
            // OC_FREQUENCY and types not listed are kept.
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Cores:
                    isIgnore = CheckIgnoreFrequencyData4OC_Cores(targetData.ApplicationId, filterRules);
                    break;

                case TuningConfigDataType.OC_Uncore:
                    if (targetData.ApplicationId == VAL_APPID_OC_UNCORE_RATIO)
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Frequency:
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <param name="filterRules">The rule to other filtering overclocking data applied.</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData4File(OverclockProfileData targetData, OverclockDataFilterRules filterRules)
        {
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Cores:
                    isIgnore = CheckIgnoreFrequencyData4OC_Cores(targetData.ApplicationId, filterRules);
                    break;

                case TuningConfigDataType.OC_Uncore:
                    if (targetData.ApplicationId == VAL_APPID_OC_UNCORE_RATIO)
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Frequency:
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData4File(SaveTunningConfigData targetData)
        {
            // Applies the Turbo 3.0 threshold whatever rules are in force. For example, 0x001c is
            // dropped and 0x0041 is kept.
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            isIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.OC_Cores:
                    if (targetData.ApplicationId >= VAL_APPID_OC_TURBO3_1C)
                        isIgnore = false;
                    else
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Uncore:
                    if (targetData.ApplicationId == VAL_APPID_OC_UNCORE_RATIO)
                        isIgnore = true;
                    break;

                case TuningConfigDataType.OC_Frequency:
                    break;
            }

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            // Only CPUVOLTAGE entries can be kept; every other type is ignored.
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            if (targetData.Type == TuningConfigDataType.OC_Voltage)
                isIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);

            return isIgnore;
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnorePowerAndVoltageData4File(OverclockProfileData targetData)
        {
            bool isIgnore = true;

            if (targetData == null) return isIgnore;

            if (targetData.Type == TuningConfigDataType.OC_Voltage)
                isIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);

            return isIgnore;
        }

        private static bool CheckIgnorePowerAndVoltageData(int targetApplicationId)
        {
            bool isIgnore = true;

            switch (targetApplicationId)
            {
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE:
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE:
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET:
                    isIgnore = false;
                    break;

                default:
                    isIgnore = true;
                    break;
            }

            return isIgnore;
        }

        private static bool CheckIgnoreFrequencyData4OC_Cores(int targetApplicationID, OverclockDataFilterRules currentFilterRules)
        {
            bool isIgnore = true;

            // Turbo 3.0 is tested first, so it wins when both flags are set. With neither flag
            // every id is ignored.
            if (currentFilterRules.HasFlag(OverclockDataFilterRules.IntelTurboBoost3dot0))
            {
                //Only accept XOC program.

                if (targetApplicationID >= VAL_APPID_OC_TURBO3_1C)
                    isIgnore = false;
                else
                    isIgnore = true;
            }
            else if (currentFilterRules.HasFlag(OverclockDataFilterRules.IntelTurboBoost2dot0))
            {
                // This is the end of the contiguous Turbo 2.0 range. With the start at 0x0003 it
                // keeps ids 3 to 8. Ids 9 to 0x001b are dropped, and 0x001c and 0x001d are kept by
                // the next test.
                int VAL_APPID_OC_TURBO2_END = 8;

                //Accept Application ID:
                //For basic and performance mode, accept from: 1c ~ 8c
                if (targetApplicationID >= VAL_APPID_OC_TURBO2_1C && targetApplicationID <= VAL_APPID_OC_TURBO2_END)
                    isIgnore = false;

                //For XOC program that supports Application ID: 7c & 8c
                else if (targetApplicationID == VAL_APPID_OC_TURBO2_7C || targetApplicationID == VAL_APPID_OC_TURBO2_8C)
                    isIgnore = false;
                else
                    isIgnore = true;
            }

            return isIgnore;
        }
    }
}
