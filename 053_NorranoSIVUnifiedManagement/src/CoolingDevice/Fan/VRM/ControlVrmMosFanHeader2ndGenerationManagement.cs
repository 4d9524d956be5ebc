/*
 * Rewrites and stores the smart-fan multi-curve config of VRM/MOS fan headers, using a template
 * curve built from fan speed data instead of a duty-cycle floor. ModifyProfile and WriteProfile
 * each have an overload without speed data that passes an empty FanSpeedDataCollection to the full
 * overload. Configs whose title IsFanControlTitle rejects for the source group are left untouched
 * and reported as success. WriteProfile calls ModifyProfile and, only when content changed,
 * persists the config into a store sized for the source group.
 */
using System;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using SmartFanMultiCurveConfigProfileModulator = Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary.SmartFanMultiCurveConfigProfileModulator;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.VRM
{
    /// <summary>
    /// Control VRM/MOSFET Fan Header 2nd-generation smart fan.
    /// </summary>
    public class ControlVrmMosFanHeader2ndGenerationManagement : 
        ControlVrmMosFanHeaderBase<SmartFanMultiCurveConfig>
    {
        /// <summary>
        /// Shared instance behind Instance, created on the first read of Instance and reused
        /// afterward.
        /// </summary>
        private static ControlVrmMosFanHeader2ndGenerationManagement m_instance;

        public static ControlVrmMosFanHeader2ndGenerationManagement Instance
        {
            get { return m_instance ?? (m_instance = new ControlVrmMosFanHeader2ndGenerationManagement()); }
        }

        /// <summary>
        /// Sets only the title and the generation; unlike the high-amperage classes, it queries no
        /// hardware module and no support flag here.
        /// </summary>
        public ControlVrmMosFanHeader2ndGenerationManagement()
        {
            this.FanControlTitle = string.Empty;
            this.SmartFanControlGeneration = FanControlGenerations.Second;
        }


        /// <summary>
        /// Convenience overload that supplies an empty speed data collection to the full overload.
        /// </summary>
        public override bool ModifyProfile(ulong sourceGroupNumber, int targetFanControlIndex,
            SmartFanLevels targetFanLevel, ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            FanSpeedDataCollection fanSpeedDatas = null;
            fanSpeedDatas = new FanSpeedDataCollection();

            return this.ModifyProfile(sourceGroupNumber, targetFanControlIndex,
                targetFanLevel, fanSpeedDatas, ref targetSmartFanConfig, out pbModifyContent);
        }

        /// <summary>
        /// Returns false on a negative index or a null config. Returns true with pbModifyContent
        /// false when the title is not a fan-control title of the source group. Otherwise it
        /// rebuilds the smart-mode curve in place. There is no compliance check as on the
        /// high-amperage path, so a matching config is rewritten on every call that gets a template
        /// back.
        /// </summary>
        public override bool ModifyProfile(ulong sourceGroupNumber, int targetFanControlIndex,
            SmartFanLevels targetFanLevel, FanSpeedDataCollection fanSpeedDatas, 
            ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            bool isCpuHeaderTitle = false;
            int temperatureInputSelection = 0;
            SmartFanControlConfig targetFanControlConfig = null;
            SmartFanControlConfig currentFanControlConfig = null;
            string configTitle = string.Empty;

            pbModifyContent = false;
            if (targetFanControlIndex < 0) return result;
            if (targetSmartFanConfig == null) return result;

            result = true;
            configTitle = targetSmartFanConfig.Title;

            if (!this.IsFanControlTitle(sourceGroupNumber, configTitle))
            {
                return result;
            }

            try
            {
                // Reset to false so that any early return inside the try, such as a missing
                // template, reports failure.
                result = false;
                // Same start-of-title, case-insensitive test as the high-amperage classes: only
                // titles beginning with "CPU" match.
                isCpuHeaderTitle = configTitle.IndexOf("CPU",StringComparison.InvariantCultureIgnoreCase) == 0;

                var fanSmartConfigManager = new SmartFanMultiCurveConfigProfileModulator();
                // The template comes from targetFanLevel, the CPU flag and the supplied speed
                // data; the shorter overload passes an empty collection, so it supplies no speed
                // samples.
                fanSmartConfigManager.GetVrmMosProfile(targetFanLevel,
                    isCpuHeaderTitle, fanSpeedDatas, out targetFanControlConfig);
                if (targetFanControlConfig == null) return result;

                // The mode is switched before the null check below, so a false return from that
                // check still leaves the config in smart-fan mode.
                targetSmartFanConfig.Mode = FanConfigMode.SmartFanMode;
                currentFanControlConfig = targetSmartFanConfig.SmartModeConfig;
                if (currentFanControlConfig == null) return result;

                // The temperature source of the first extra vector config is kept in the copied
                // curve; with no extra vectors it falls back to 0.
                if (currentFanControlConfig.ExtraVectorConfigs.Count > 0)
                    temperatureInputSelection = currentFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection;
                SmartFanControlConfigConverter.Copy(targetFanControlConfig,
                    temperatureInputSelection, ref currentFanControlConfig);

                result = true;
                pbModifyContent = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Convenience overload that supplies an empty speed data collection to the full overload.
        /// </summary>
        public override bool WriteProfile(ulong sourceGroupNumber, int targetFanControlIndex,
             SmartFanLevels targetFanLevel, ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            FanSpeedDataCollection fanSpeedDatas = null;
            fanSpeedDatas = new FanSpeedDataCollection();

            return this.WriteProfile(sourceGroupNumber, targetFanControlIndex,
                targetFanLevel, fanSpeedDatas, ref targetSmartFanConfig, out pbModifyContent);
        }

        /// <summary>
        /// Repeats the argument and title checks so that non-matching titles return true without
        /// touching the store, then persists only when ModifyProfile reports a change.
        /// </summary>
        public override bool WriteProfile(ulong sourceGroupNumber, int targetFanControlIndex,
            SmartFanLevels targetFanLevel, FanSpeedDataCollection fanSpeedDatas, 
            ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            int groupNumber = 0;
            SmartFanMultiCurveConfigProfileManagement profileManagement = null;
            MotherboardGroupIdentificationBasicDescription motherboardGroupDescription = null;
            string configTitle = string.Empty;

            pbModifyContent = false;
            if (targetFanControlIndex < 0) return result;
            if (targetSmartFanConfig == null) return result;

            result = true;
            configTitle = targetSmartFanConfig.Title;
            if (!this.IsFanControlTitle(sourceGroupNumber, configTitle))
            {
                return result;
            }

            result = this.ModifyProfile(sourceGroupNumber, targetFanControlIndex,
                targetFanLevel, fanSpeedDatas, ref targetSmartFanConfig, out pbModifyContent);

            if (!result) return result;
            if (!pbModifyContent) return result;
            try
            {
                // The source group number sizes the profile store, not a hardware module's group;
                // a fan-control count of 0 falls back to GetCount.
                MotherboardGroupBasicParser.ToDescription(sourceGroupNumber, out motherboardGroupDescription);
                groupNumber = motherboardGroupDescription.FanControlCount;
                if (groupNumber == 0) groupNumber = SmartFanMultiCurveConfigProfileManagement.GetCount();

                profileManagement = new SmartFanMultiCurveConfigProfileManagement(groupNumber);
                profileManagement.Write(targetFanControlIndex, targetSmartFanConfig);

                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                // The profile store is disposed whether Write succeeded or threw.
                if (profileManagement != null) profileManagement.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns true when the target's active-mode StartPWM is below the source config's
        /// StartPWM. Only smart and fixed modes are compared, and every other mode yields false.
        /// For example, a target smart-mode StartPWM of 40 against a source of 60 gives true.
        /// </summary>
        private bool CheckStartPwmLow(SmartFanControlConfig sourceSmartFanControlConfig,
            SmartFanMultiCurveConfig targetSmartFanMultiCurveConfig)
        {
            bool result = false;

            switch (targetSmartFanMultiCurveConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    result = targetSmartFanMultiCurveConfig.SmartModeConfig.FanConfig.StartPWM <
                        sourceSmartFanControlConfig.FanConfig.StartPWM;
                    break;

                case FanConfigMode.RpmFixedMode:
                    result = targetSmartFanMultiCurveConfig.FixedModeConfig.FanConfig.StartPWM <
                        sourceSmartFanControlConfig.FanConfig.StartPWM;
                    break;

                default:
                    result = false;
                    break;
            }
            return result;
        }

    }
}
