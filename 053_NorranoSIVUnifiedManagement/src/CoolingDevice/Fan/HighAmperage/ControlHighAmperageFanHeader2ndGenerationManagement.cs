/*
 * Keeps a fan header's smart-fan multi-curve config above the minimum duty cycle reported by the
 * high-amperage header module. The constructor queries the module once and caches its title,
 * minimum percentage and support flag. IsQualify uses those cached values to decide whether a
 * config already meets the floor. ModifyProfile replaces a failing config's smart-mode curve with
 * a template built around that floor. WriteProfile runs the same check, calls ModifyProfile and
 * persists the result only when content changed; both of these return false on a negative fan
 * index or a caught exception.
 */
using System;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using SmartFanMultiCurveConfigProfileModulator = Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary.SmartFanMultiCurveConfigProfileModulator;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.HighAmperage
{
    /// <summary>
    /// High Amperage control object for 2nd Generation fan.
    /// </summary>
    public class ControlHighAmperageFanHeader2ndGenerationManagement :
        ControlHighAmperageFanHeaderBase<SmartFanMultiCurveConfig>
    {
        /// <summary>
        /// Shared instance behind Instance, created on the first read of Instance and reused
        /// afterward.
        /// </summary>
        private static ControlHighAmperageFanHeader2ndGenerationManagement m_instance;

        public static ControlHighAmperageFanHeader2ndGenerationManagement Instance
        {
            get { return m_instance ?? (m_instance = new ControlHighAmperageFanHeader2ndGenerationManagement()); }
        }

        /// <summary>
        /// Starts from an unsupported state with an empty title and a zero minimum, and sets
        /// IsSupported only after the module reports support and GetInfo succeeds. An exception at
        /// any step, including creating the module, leaves IsSupported false.
        /// </summary>
        public ControlHighAmperageFanHeader2ndGenerationManagement()
        {
            string title = string.Empty;
            int percentage = 0;

            this.FanControlTitle = string.Empty;
            this.MinimumDutyCyclePercentage = 0;
            this.IsSupported = false;
            this.IsDisposed = false;
            this.SmartFanControlGeneration = FanControlGenerations.Second;

            try
            {
                this.m_highAmperageFanHeaderManager = new HighAmperageFanHeaderManagementModule();
                if (!this.m_highAmperageFanHeaderManager.IsSupported) return;
                if (!this.m_highAmperageFanHeaderManager.GetInfo(out title, out percentage)) return;

                this.FanControlTitle = title;
                this.MinimumDutyCyclePercentage = percentage;
                this.IsSupported = true;
            }
            catch
            {
                this.IsSupported = false;
            }
        }

        /// <summary>
        /// Returns true when no change is needed: full-speed mode, an unsupported or disabled
        /// header, a title that is not a high-amperage header, or a zero minimum all count as
        /// compliant before any PWM comparison. Otherwise the minimum percentage is converted
        /// against a 255 scale and compared with the active mode's StartPWM; with a converted floor
        /// of 77, for example, a smart-mode StartPWM of 60 fails and 80 passes.
        /// </summary>
        public override bool IsQualify(SmartFanMultiCurveConfig targetSmartFanConfig)
        {
            bool result = false;
            float startPwmValue = 0;

            result = true;

            if (targetSmartFanConfig.Mode == FanConfigMode.FullSpeedMode) return result;
            if (!this.IsSupported) return result;
            if (!this.IsEnable()) return result;
            if (!this.IsHighAmperageFanTitle(targetSmartFanConfig.Title)) return result;
            if (this.MinimumDutyCyclePercentage == 0) return result;

            result = false;
            startPwmValue = SmartFanDutyCycleConverter.ToPwm(
                255f, MinimumDutyCyclePercentage);

            // Only smart and fixed modes carry a StartPWM to check here; any other mode is
            // accepted.
            switch (targetSmartFanConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    result = targetSmartFanConfig.SmartModeConfig.FanConfig.StartPWM >= startPwmValue;
                    break;

                case FanConfigMode.RpmFixedMode:
                    result = targetSmartFanConfig.FixedModeConfig.FanConfig.StartPWM >= startPwmValue;
                    break;

                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Rewrites a non-compliant config in place into smart-fan mode, using a template curve
        /// whose start PWM equals the floor. An already-qualifying config returns true with
        /// pbModifyContent false, so callers read pbModifyContent to learn whether anything
        /// changed.
        /// </summary>
        public override bool ModifyProfile(int targetFanControlIndex,
            SmartFanLevels targetFanLevel, ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            bool isCpuHeaderTitle = false;
            float startPwmValue = 0;
            SmartFanControlConfig targetFanControlConfig = null;
            SmartFanControlConfig currentFanControlConfig = null;
            int temperatureInputSelection = 0;

            pbModifyContent = false;

            if (targetFanControlIndex < 0) return result;
            if (this.IsQualify(targetSmartFanConfig))
            {
                result = true;
                return result;
            }

            try
            {
                // A title counts as a CPU header only when "CPU" appears at its very start,
                // ignoring case: "cpu_opt" matches, "SYS CPU" does not.
                isCpuHeaderTitle = targetSmartFanConfig.Title.IndexOf("CPU",
                    StringComparison.InvariantCultureIgnoreCase) == 0;

                startPwmValue = SmartFanDutyCycleConverter.ToPwm(
                    255f, MinimumDutyCyclePercentage);

                var fanSmartConfigManager = new SmartFanMultiCurveConfigProfileModulator();
                // Convert.ToInt32 rounds the float floor to the nearest integer, with halves going
                // to the even neighbour, before the template is requested; a null template returns
                // false before the config is touched.
                fanSmartConfigManager.GetProfile(targetFanLevel,
                    isCpuHeaderTitle, Convert.ToInt32(startPwmValue), out targetFanControlConfig);
                if (targetFanControlConfig == null) return result;

                // The mode is switched before the null check below, so a false return from that
                // check still leaves the config in smart-fan mode.
                targetSmartFanConfig.Mode = FanConfigMode.SmartFanMode;
                currentFanControlConfig = targetSmartFanConfig.SmartModeConfig;
                if (currentFanControlConfig == null) return result;

                // The temperature source of the first extra vector config is carried into the
                // copied curve; with no extra vectors it falls back to 0.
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
        /// Persists the config only when ModifyProfile actually changed it; a config that already
        /// qualifies returns true without anything being written.
        /// </summary>
        public override bool WriteProfile(int targetFanControlIndex,
            SmartFanLevels targetFanLevel, ref SmartFanMultiCurveConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            int groupNumber = 0;
            SmartFanMultiCurveConfigProfileManagement profileManagement = null;
            MotherboardGroupIdentificationBasicDescription motherboardGroupDescription = null;

            pbModifyContent = false;

            if (targetFanControlIndex < 0) return result;
            if (this.IsQualify(targetSmartFanConfig))
            {
                result = true;
                return result;
            }

            result = this.ModifyProfile(targetFanControlIndex,
                  targetFanLevel, ref targetSmartFanConfig, out pbModifyContent);
            if (!result) return result;

            if (!pbModifyContent) return result;
            try
            {
                // The group's fan-control count sizes the profile store, and a count of 0 falls
                // back to the store's own GetCount. IsQualify treats an unsupported header as
                // compliant, so this line is reached only when the constructor created the module
                // successfully.
                MotherboardGroupBasicParser.ToDescription(
                    this.m_highAmperageFanHeaderManager.GroupNumber, out motherboardGroupDescription);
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
    }
}
