using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Overclock.Rules.AMD
{
    /// <summary>
    /// Supported overclocking data filter parser when the CPU attributed is AMD generation.
    /// <remarks>Its caller OverclockDataFilter's ParseRule gives AMD the General rule, so no filter
    /// rules are passed here. It runs the checks of its Intel sibling without the Intel Turbo
    /// Boost 2.0/3.0 core-ratio rules, so every
    /// CPU ratio entry is kept, the cache ratio (0x4000) is dropped, and of the voltages only CPU
    /// Vcore mode, Vcore and Vcore offset are kept.</remarks>
    /// </summary>
    internal static class AmdOverclockDataFilter
    {
        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE = 0x8110;

        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE = 0x1100;

        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET = 0x1101;

        /// <summary>
        /// CPU Cache Ratio
        /// </summary>
        public const int VAL_APPID_OC_UNCORE_RATIO = 0x4000;

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <param name="bNoMemoryData">True for overclock through memory RT, else False in general.</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData(TuningConfigData targetData, bool bNoMemoryData)
        {
            if (targetData == null) return true;

            return IsIgnoreFrequencyData(targetData.Type, targetData.ApplicationId);
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData4File(OverclockProfileData targetData)
        {
            if (targetData == null) return true;

            return IsIgnoreFrequencyData(targetData.Type, targetData.ApplicationId);
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnoreFrequencyData4File(SaveTunningConfigData targetData)
        {
            if (targetData == null) return true;

            return IsIgnoreFrequencyData(targetData.Type, targetData.ApplicationId);
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            if (targetData == null) return true;

            return IsIgnorePowerAndVoltageData(targetData.Type, targetData.ApplicationId);
        }

        /// <summary>
        /// To indicate the specified setting data is target or not
        /// </summary>
        /// <param name="targetData">The data</param>
        /// <returns>true: the specified setting data is ignored. false: otherwise.</returns>
        public static bool IsIgnorePowerAndVoltageData4File(OverclockProfileData targetData)
        {
            if (targetData == null) return true;

            return IsIgnorePowerAndVoltageData(targetData.Type, targetData.ApplicationId);
        }

        private static bool IsIgnoreFrequencyData(TuningConfigDataType targetType, int targetApplicationId)
        {
            return targetType == TuningConfigDataType.OC_Uncore && targetApplicationId == VAL_APPID_OC_UNCORE_RATIO;
        }

        private static bool IsIgnorePowerAndVoltageData(TuningConfigDataType targetType, int targetApplicationId)
        {
            if (targetType != TuningConfigDataType.OC_Voltage) return true;

            switch (targetApplicationId)
            {
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE:
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE:
                case VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET:
                    return false;

                default:
                    return true;
            }
        }
    }
}
