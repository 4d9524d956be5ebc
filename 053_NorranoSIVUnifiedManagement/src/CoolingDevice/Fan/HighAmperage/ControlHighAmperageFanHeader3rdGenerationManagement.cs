/*
 * Keeps a fan header's data-point config above the minimum duty cycle reported by the
 * high-amperage header module, working on per-mode lists of data points rather than on a single
 * curve config. The constructor caches the module's title, minimum percentage and support flag.
 * IsQualify compares the first data point of the active mode's settings with the floor.
 * ModifyProfile swaps the smart-mode data point set for a template built around that floor.
 * WriteProfile checks the config, modifies it and stores it only when ModifyProfile reports a
 * change.
 */
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using System;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.HighAmperage
{
    /// <summary>
    /// High Amperage control object for 3rd Generation fan.
    /// </summary>
    public class ControlHighAmperageFanHeader3rdGenerationManagement :
        ControlHighAmperageFanHeaderBase<SmartFanDataPointConfig>
    {
        /// <summary>
        /// Shared instance behind Instance, created on the first read of Instance and reused
        /// afterward.
        /// </summary>
        private static ControlHighAmperageFanHeader3rdGenerationManagement m_instance;

        public static ControlHighAmperageFanHeader3rdGenerationManagement Instance
        {
            get { return m_instance ?? (m_instance = new ControlHighAmperageFanHeader3rdGenerationManagement()); }
        }

        /// <summary>
        /// Leaves the header unsupported unless the module reports support and GetInfo returns its
        /// title and minimum percentage; any exception keeps IsSupported false.
        /// </summary>
        public ControlHighAmperageFanHeader3rdGenerationManagement()
        {
            string title = string.Empty;
            int percentage = 0;

            this.FanControlTitle = string.Empty;
            this.MinimumDutyCyclePercentage = 0;
            this.IsSupported = false;
            this.IsDisposed = false;
            this.SmartFanControlGeneration = FanControlGenerations.Third;

            try
            {
                this.m_highAmperageFanHeaderManager = new HighAmperageFanHeaderManagementModule();
                if (!this.m_highAmperageFanHeaderManager.IsSupported) return;
                if (!this.m_highAmperageFanHeaderManager.GetInfo(out title, out percentage)) return;

                this.FanControlTitle  = title;
                this.MinimumDutyCyclePercentage = percentage;
                this.IsSupported = true;
            }
            catch
            {
                this.IsSupported = false;
            }
        }

        /// <summary>
        /// Answers true for configs that need no change, taking the same early exits as the
        /// multi-curve check. For smart, fixed and VRM/MOS modes, the Y value of the first data
        /// point in that mode's settings is compared with the floor converted against 255; with a
        /// floor of 77, for example, a first point at Y 70 fails.
        /// </summary>
        public override bool IsQualify(SmartFanDataPointConfig targetSmartFanConfig)
        {
            bool result = false;
            float startPwmValue = 0;
            int index = 0;

            result = true;

            if (targetSmartFanConfig.Mode == FanConfigMode.FullSpeedMode) return result;
            if (!this.IsSupported) return result;
            if (!this.IsEnable()) return result;
            if (!this.IsHighAmperageFanTitle(targetSmartFanConfig.Title)) return result;
            if (this.MinimumDutyCyclePercentage == 0) return result;

            result = false;
            startPwmValue = SmartFanDutyCycleConverter.ToPwm(255f, 
                this.MinimumDutyCyclePercentage);

            // Any mode outside the three listed is accepted without a comparison.
            switch (targetSmartFanConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                case FanConfigMode.RpmFixedMode:
                case FanConfigMode.VrmMos:
                    index = targetSmartFanConfig.IndexOfModeSettings(targetSmartFanConfig.Mode);
                    // A config whose active mode has no stored settings or no data points stays
                    // non-compliant.
                    if ((index >= 0) && (targetSmartFanConfig.ModeSettings[index].DataPoints.Count > 0))
                        result = targetSmartFanConfig.ModeSettings[index].DataPoints[0].Y >= startPwmValue;
                    break;

                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Replaces the smart-mode data point set with a template whose start value is the floor,
        /// and forces the config into smart-fan mode. Already-compliant configs return true with
        /// pbModifyContent false, and exceptions return false.
        /// </summary>
        public override bool ModifyProfile(int targetFanControlIndex,
           SmartFanLevels targetFanLevel, ref SmartFanDataPointConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            bool isCpuHeaderTitle = false;
            float startPwmValue = 0;
            SmartFanDataPointSet targetFanDatapointSet = null;
            int index = 0;

            pbModifyContent = false;

            if (targetFanControlIndex < 0) return result;
            if (this.IsQualify(targetSmartFanConfig))
            {
                result = true;
                return result;
            }

            try
            {
                // The test matches only titles that begin with "CPU", ignoring case.
                isCpuHeaderTitle = targetSmartFanConfig.Title.IndexOf("CPU",
                    StringComparison.InvariantCultureIgnoreCase) == 0;

                startPwmValue = SmartFanDutyCycleConverter.ToPwm(255f, 
                    this.MinimumDutyCyclePercentage);

                var fanCoordinateSystemManager = new SmartFanCoordinateSystemProfileModulator();
                // The template is requested with the floor rounded to an int; a null result
                // returns false before the config is touched.
                fanCoordinateSystemManager.GetProfile(
                                        targetFanLevel, isCpuHeaderTitle, Convert.ToInt32(startPwmValue), out targetFanDatapointSet);
                if ((targetFanDatapointSet == null)) return result;

                targetSmartFanConfig.Mode = FanConfigMode.SmartFanMode;
                // Only the entry at the index found for smart-fan mode is removed, and the
                // template is appended at the end of ModeSettings, so the list order can change
                // rather than the old slot being reused.
                index = targetSmartFanConfig.IndexOfModeSettings(FanConfigMode.SmartFanMode);
                if (index >= 0) targetSmartFanConfig.ModeSettings.RemoveAt(index);

                targetSmartFanConfig.ModeSettings.Add(targetFanDatapointSet);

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
        /// Stores the config only after ModifyProfile returns true and reports a change; a
        /// compliant config returns true with nothing written.
        /// </summary>
        public override bool WriteProfile(int targetFanControlIndex,
            SmartFanLevels targetFanLevel, ref SmartFanDataPointConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            int groupNumber = 0;
            SmartFanDataPointConfigProfileManagement profileManagement = null;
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
                // The group's fan-control count sizes the profile store, with 0 falling back to
                // GetCount. IsQualify returns true for unsupported headers, so the module field
                // read here was created in the constructor.
                MotherboardGroupBasicParser.ToDescription(
                    this.m_highAmperageFanHeaderManager.GroupNumber, out motherboardGroupDescription);
                groupNumber = motherboardGroupDescription.FanControlCount;
                if (groupNumber == 0) groupNumber = SmartFanDataPointConfigProfileManagement.GetCount();
                profileManagement = new SmartFanDataPointConfigProfileManagement(groupNumber);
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
