/*
 * Turns per-fan SmartFanMultiCurveConfig settings into auto fan stop (zero-RPM) settings for
 * second-generation fan control, and pushes them to the auto fan stop manager held in the base
 * class. Each setup path first requires that manager to exist and report IsSupported. The list
 * paths then build a per-fan enable table from each fan's mode and calibration-test result, and
 * convert it with the configs into AutoFanStopConfig objects. Setup applies these through
 * BulkEnableAutoFanStop, while the SetupAsync overloads apply them through the base class's
 * EnableFanControlAsync. Any failed step makes the caller get false.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
    using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;

    /// <summary>
    /// The base class is closed over SmartFanMultiCurveConfig, so every Setup and SetupAsync
    /// override takes multi-curve fan configs paired with calibration-test results.
    /// </summary>
    public class ControlAutoFanStop2ndGenerationManagement : ControlAutoFanStopBase<SmartFanMultiCurveConfig>
    {
        #region member variables
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ControlAutoFanStop2ndGenerationManagement m_instance = null;
        #endregion

        #region constructor
        public ControlAutoFanStop2ndGenerationManagement()
        {
            // Marks this object as the second-generation handler, as opposed to the
            // first-generation and common variants.
            this.SmartFanControlGeneration = FanControlGenerations.Second;
        }
        #endregion

        #region properties

        /// <summary>Gets the only one this class instance.</summary>
        /// <value>The only one this class instance.</value>
        public static ControlAutoFanStop2ndGenerationManagement Instance
        {
            get
            {
                // Creates the instance on the first read and returns that same object on every
                // later read; the ?? check has no locking.
                return ControlAutoFanStop2ndGenerationManagement.m_instance = ControlAutoFanStop2ndGenerationManagement.m_instance ?? new ControlAutoFanStop2ndGenerationManagement();
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Requires targetSmartFanConfigs and the results list to be non-null and equally long,
        /// because entry i of one is paired with entry i of the other. An empty or mismatched list
        /// returns false before anything is written to hardware.
        /// </summary>
        public override bool Setup(List<SmartFanMultiCurveConfig> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults)
        {
            bool bRet = false;
            List<bool> pbEnableFanControlTable = null;
            List<AutoFanStopConfig> pNewAutoFanStopConfigs = null;

            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            pbEnableFanControlTable = new List<bool>();
            // A fan whose flag lookup fails still gets a false entry, because the helpers set
            // their out value to false before they can fail.
            bRet = this.RetrieveEnableFanControlTable(targetSmartFanConfigs, bAutoFanStop4CalibbrationTestResults, ref pbEnableFanControlTable);

            if (false == bRet)
            {
                return bRet;
            }

            // An empty table means there were no fans to configure, so nothing is sent.
            if (0 >= pbEnableFanControlTable.Count)
            {
                return bRet;
            }

            pNewAutoFanStopConfigs = new List<AutoFanStopConfig>();
            // The enable table and the configs are matched by index, so both must come from the
            // same targetSmartFanConfigs list.
            bRet = this.ToAutoFanStopConfigs(targetSmartFanConfigs, pbEnableFanControlTable, ref pNewAutoFanStopConfigs);

            if (false == bRet)
            {
                return bRet;
            }

            if (0 >= pNewAutoFanStopConfigs.Count)
            {
                return bRet;
            }

            // Sends all fans in one call, so the hardware never holds a half-applied set that was
            // built by this method.
            bRet = this.BulkEnableAutoFanStop(pNewAutoFanStopConfigs);

            return bRet;
        }
        #endregion


        #region Retrieving EnableFanControlTable

        /// <summary>
        /// Enables fan stop only when the smart-mode fan-off temperature limit is positive and the
        /// calibration test result is false. For example, a limit of 40 with a false result gives
        /// true, a limit of 0 gives false, and a true result gives false whatever the limit.
        /// </summary>
        private bool RetrieveEnableFanStopFlag4SetupSmartFanMode(SmartFanMultiCurveConfig newSmartFanMultiCurveConfig, bool bAutoFanStop4CalibbrationTestResult, out bool pbEnableFanStopControl)
        {
            bool bRet = false;
            pbEnableFanStopControl = false;

            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            try
            {
                // Reading the nested SmartModeConfig.FanConfig can throw, for example when a level
                // is null; the catch turns that into a false return.
                if (0 < newSmartFanMultiCurveConfig.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff && false == bAutoFanStop4CalibbrationTestResult)
                {
                    pbEnableFanStopControl = true;
                }

                bRet = true;
            }
            catch
            {
                // pbEnableFanStopControl keeps the false it was given at the top, so callers that
                // ignore the return value still see fan stop as disabled.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// In fixed-RPM mode fan stop is never enabled. The method still returns false when the
        /// manager is missing or unsupported, so callers can tell that case apart from a normal
        /// "off".
        /// </summary>
        private bool RetrieveEnableFanStopFlag4SetupRpmFixedMode(SmartFanMultiCurveConfig newSmartFanMultiCurveConfig, bool bAutoFanStop4CalibbrationTestResult, out bool pbEnableFanStopControl)
        {
            bool bRet = false;
            pbEnableFanStopControl = false;

            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            try
            {

                pbEnableFanStopControl = false;
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Fills the list with the saved profiles that GetSameTemperatureInputSelection returns for
        /// the target, and returns true only when that list ends up empty. A null list returns
        /// false at once.
        /// </summary>
        private bool CheckAllowDisableTemperatureTrigger(SmartFanMultiCurveConfig targetSmartFanMultiCurveConfig, ref List<SmartFanMultiCurveConfig> pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection)
        {
            bool bRet = false;
            int nFanControlCounts = 0;
            SmartFanMultiCurveConfigProfileManagement smartFanMultiCurveConfigProfileManager = null;
            List<SmartFanMultiCurveConfig> smartFanMultiCurveConfigs = null;

            if (null == pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection)
            {
                return bRet;
            }

            // Clears the caller's list first, so it only ever holds results from this call.
            if (0 < pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection.Count)
            {
                pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection.Clear();
            }

            // Uses the number of stored profiles, or 8 when that count is zero, and reads that
            // many entries by index from the profile store.
            nFanControlCounts = SmartFanMultiCurveConfigProfileManagement.GetCount();

            if (0 == nFanControlCounts)
            {
                nFanControlCounts = 8;
            }

            smartFanMultiCurveConfigs = new List<SmartFanMultiCurveConfig>();
            smartFanMultiCurveConfigProfileManager = new SmartFanMultiCurveConfigProfileManagement(nFanControlCounts);

            for (int i = 0; i < nFanControlCounts; ++i)
            {
                SmartFanMultiCurveConfig newFanControlConfig = new SmartFanMultiCurveConfig();
                smartFanMultiCurveConfigProfileManager.Read(i, ref newFanControlConfig);
                smartFanMultiCurveConfigs.Add(newFanControlConfig);
            }

            bRet = SmartFanMultiCurveConfigConverter.GetSameTemperatureInputSelection(targetSmartFanMultiCurveConfig, smartFanMultiCurveConfigs, ref pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection);

            // The return value depends only on whether the list is empty afterwards, not on the
            // converter's own bool.
            return (0 == pCurrentSmartFanMultiCurveConfig4SameTemperatureInSelection.Count);
        }

        /// <summary>
        /// Returns true only when none of the given fans, matched by Title, has an enabled entry in
        /// the manager's current auto fan stop settings. An empty input list, an unsupported class
        /// or manager, a failed Read, or an empty current list all return false.
        /// </summary>
        private bool CheckDisableFanStopControl(List<SmartFanMultiCurveConfig> sourceSmartFanMultiCurveConfigs)
        {
            bool bRet = false;
            int nIndex = 0;
            List<AutoFanStopConfig> autoFanStopConfigs = null;

            if (0 == sourceSmartFanMultiCurveConfigs.Count)
            {
                return bRet;
            }

            if (false == this.IsSupported)
            {
                return bRet;
            }

            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            autoFanStopConfigs = new List<AutoFanStopConfig>();
            
            // The current settings come from the manager each time, so the answer reflects the
            // hardware state and not the profile.
            if (false == this.m_autoFanStopManager.Read(ref autoFanStopConfigs))
            {
                return bRet;
            }

            if (0 == autoFanStopConfigs.Count)
            {
                return bRet;
            }

            bRet = true;

            // Fans with no matching title (IndexOf returns -1) do not count. The first enabled
            // match ends the loop with false.
            foreach (var it in sourceSmartFanMultiCurveConfigs)
            {
                nIndex = AutoFanStopConfigFinder.IndexOf(autoFanStopConfigs, it.Title);

                if (-1 != nIndex)
                {
                    if (autoFanStopConfigs[nIndex].IsEnabled)
                    {
                        bRet = false;
                        break;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Builds one bool per target config, in the same order, telling whether fan stop should be
        /// enabled for that fan. The output list is cleared first. A null input, or inputs of
        /// different lengths, return false with the output left empty.
        /// </summary>
        private bool RetrieveEnableFanControlTable(List<SmartFanMultiCurveConfig> targetSmartFanMultiCurveConfigs, List<bool> bAutoFanStop4CalibbrationTestResults, ref List<bool> pbEnableFanControlTable)
        {
            bool bRet = false;
            int nFanControlCount = 0;
            bool bEnableFanStopControl = false;

            // The output list must already exist; this method fills it in place and never replaces
            // it.
            if (null == pbEnableFanControlTable)
            {
                return bRet;
            }

            if (0 < pbEnableFanControlTable.Count)
            {
                pbEnableFanControlTable.Clear();
            }

            if (null == targetSmartFanMultiCurveConfigs)
            {
                return bRet;
            }

            if (null == bAutoFanStop4CalibbrationTestResults)
            {
                return bRet;
            }

            if (targetSmartFanMultiCurveConfigs.Count != bAutoFanStop4CalibbrationTestResults.Count)
            {
                return bRet;
            }

            nFanControlCount = targetSmartFanMultiCurveConfigs.Count;

            for (int i = 0; i < nFanControlCount; ++i)
            {
                // Each branch sets bEnableFanStopControl again, so no value carries over from the
                // previous fan.
                switch (targetSmartFanMultiCurveConfigs[i].Mode)
                {
                    case FanConfigMode.SmartFanMode:
                        bRet = this.RetrieveEnableFanStopFlag4SetupSmartFanMode(targetSmartFanMultiCurveConfigs[i], bAutoFanStop4CalibbrationTestResults[i], out bEnableFanStopControl);
                        break;
                    case FanConfigMode.RpmFixedMode:
                        bRet = this.RetrieveEnableFanStopFlag4SetupRpmFixedMode(targetSmartFanMultiCurveConfigs[i], bAutoFanStop4CalibbrationTestResults[i], out bEnableFanStopControl);
                        break;
                    // Multi-curve and any other mode never enable fan stop, and are treated as a
                    // success.
                    case FanConfigMode.MultiCurve:
                    default:
                        bRet = true;
                        bEnableFanStopControl = false;
                        break;
                }

                // An entry is added for every fan even if its helper returned false, which keeps
                // the table index-aligned with targetSmartFanMultiCurveConfigs.
                pbEnableFanControlTable.Add(bEnableFanStopControl);
            }

            // The per-fan bRet values are overwritten here, so the result is only whether at least
            // one entry was produced. Empty input gives false.
            bRet = 0 < pbEnableFanControlTable.Count;
            return bRet;
        }

        #endregion

        #region make auto fan stop configs
        /// <summary>
        /// Builds one AutoFanStopConfig per fan from its title, its enable flag, its temperature
        /// input selection, a default debounce value looked up by title, and a minimum temperature
        /// taken from the active mode. The output list is cleared first. Null inputs or lengths
        /// that differ return false.
        /// </summary>
        private bool ToAutoFanStopConfigs(List<SmartFanMultiCurveConfig> targetSmartFanMultiCurveConfigs, List<bool> bEnableFanControlTable, ref List<AutoFanStopConfig> pNewAutoFanStopConfigs)
        {
            bool bRet = false;
            int nFanControlCount = 0;
            int nDebounceValue = 0;

            if (null == pNewAutoFanStopConfigs)
            {
                return bRet;
            }

            if (0 < pNewAutoFanStopConfigs.Count)
            {
                pNewAutoFanStopConfigs.Clear();
            }

            if (null == targetSmartFanMultiCurveConfigs)
            {
                return bRet;
            }

            if (null == bEnableFanControlTable)
            {
                return bRet;
            }

            if (targetSmartFanMultiCurveConfigs.Count != bEnableFanControlTable.Count)
            {
                return bRet;
            }
            nFanControlCount = targetSmartFanMultiCurveConfigs.Count;

            for (int i = 0; i < nFanControlCount; ++i)
            {
                AutoFanStopConfig newAutoFanStopConfig = null;
                newAutoFanStopConfig = new AutoFanStopConfig();
                // The debounce value is not taken from the config; it comes from
                // AutoFanStopConfigValueConverter's default for this fan's title.
                nDebounceValue = AutoFanStopConfigValueConverter.GetDefaultDebounceValue(targetSmartFanMultiCurveConfigs[i].Title);

                newAutoFanStopConfig.Title = targetSmartFanMultiCurveConfigs[i].Title;
                newAutoFanStopConfig.IsEnabled = bEnableFanControlTable[i];

                newAutoFanStopConfig.TemperatureInputConfig.Index = targetSmartFanMultiCurveConfigs[i].TemperatureInputSelection;
                newAutoFanStopConfig.TemperatureInputConfig.DebounceValue = nDebounceValue;

                // The fan-off temperature limit is read from whichever sub-config matches the
                // mode. Multi-curve and other modes get a minimum of 0.
                switch (targetSmartFanMultiCurveConfigs[i].Mode)
                {
                    case FanConfigMode.SmartFanMode:
                        newAutoFanStopConfig.TemperatureInputConfig.MinimumValue = targetSmartFanMultiCurveConfigs[i].SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff;
                        break;
                    case FanConfigMode.RpmFixedMode:
                        newAutoFanStopConfig.TemperatureInputConfig.MinimumValue = targetSmartFanMultiCurveConfigs[i].FixedModeConfig.FanConfig.TemperatureLimitValueOfFanOff;
                        break;
                    default:
                        newAutoFanStopConfig.TemperatureInputConfig.MinimumValue = 0;
                        break;
                }
                pNewAutoFanStopConfigs.Add(newAutoFanStopConfig);
            }
            // True whenever at least one fan was converted; an empty input list gives false.
            bRet = 0 < pNewAutoFanStopConfigs.Count;
            return bRet;
        }
        #endregion


        /// <summary>
        /// Single-fan version of SetupAsync: it works out the flag with the same per-mode rules as
        /// the list path, then sends only this fan through the private EnableFanControlAsync.
        /// </summary>
        public override bool SetupAsync(SmartFanMultiCurveConfig targetSmartFanConfig, bool bAutoFanStop4CalibbrationTestResult)
        {
            bool bRet = false;
            bool bEnableFanStopControl = false;
            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            // As in RetrieveEnableFanControlTable, multi-curve and unknown modes count as a
            // success with fan stop off.
            switch (targetSmartFanConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    bRet = this.RetrieveEnableFanStopFlag4SetupSmartFanMode(targetSmartFanConfig, bAutoFanStop4CalibbrationTestResult, out bEnableFanStopControl);
                    break;
                case FanConfigMode.RpmFixedMode:
                    bRet = this.RetrieveEnableFanStopFlag4SetupRpmFixedMode(targetSmartFanConfig, bAutoFanStop4CalibbrationTestResult, out bEnableFanStopControl);
                    break;
                case FanConfigMode.MultiCurve:
                default:
                    bRet = true;
                    bEnableFanStopControl = false;
                    break;
            }

            // When the flag lookup fails, nothing is sent to the hardware.
            if (false == bRet)
            {
                return bRet;
            }

            // The call resolves to the private overload below, which adds the temperature input,
            // the fan-off limit and the debounce value.
            bRet = this.EnableFanControlAsync(targetSmartFanConfig, bEnableFanStopControl);

            return bRet;
        }

        /// <summary>
        /// Same validation and conversion as Setup, but the finished configs go to the base class's
        /// list EnableFanControlAsync instead of BulkEnableAutoFanStop.
        /// </summary>
        public override bool SetupAsync(List<SmartFanMultiCurveConfig> targetSmartFanConfigs, List<bool> bAutoFanStop4CalibbrationTestResults)
        {
            bool bRet = false;
            List<bool> pbEnableFanControlTable = null;
            List<AutoFanStopConfig> pNewAutoFanStopConfigs = null;

            if (null == this.m_autoFanStopManager)
            {
                return bRet;
            }

            if (false == this.m_autoFanStopManager.IsSupported)
            {
                return bRet;
            }

            pbEnableFanControlTable = new List<bool>();
            bRet = this.RetrieveEnableFanControlTable(targetSmartFanConfigs, bAutoFanStop4CalibbrationTestResults, ref pbEnableFanControlTable);

            if (false == bRet)
            {
                return bRet;
            }

            if (0 >= pbEnableFanControlTable.Count)
            {
                return bRet;
            }

            pNewAutoFanStopConfigs = new List<AutoFanStopConfig>();
            bRet = this.ToAutoFanStopConfigs(targetSmartFanConfigs, pbEnableFanControlTable, ref pNewAutoFanStopConfigs);

            if (false == bRet)
            {
                return bRet;
            }

            if (0 >= pNewAutoFanStopConfigs.Count)
            {
                return bRet;
            }

            // Only reached with a non-empty config list whose length matches the target configs.
            bRet = this.EnableFanControlAsync(pNewAutoFanStopConfigs);

            return bRet;
        }

        /// <summary>
        /// Expands one fan config into the arguments of the base class's five-argument
        /// EnableFanControlAsync: title, enable flag, temperature input selection, fan-off limit
        /// and default debounce value.
        /// </summary>
        private bool EnableFanControlAsync(SmartFanMultiCurveConfig targetSmartFanConfig, bool bEnableZeroRPMModeFanControl)
        {
            bool bRet = false;
            int nDebounceValue = 0;

            // Checks the class's own IsSupported, in addition to the manager checks the caller has
            // already made.
            if (false == this.IsSupported)
            {
                return bRet;
            }

            nDebounceValue = AutoFanStopConfigValueConverter.GetDefaultDebounceValue(targetSmartFanConfig.Title);

            switch (targetSmartFanConfig.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    bRet = this.EnableFanControlAsync(targetSmartFanConfig.Title, bEnableZeroRPMModeFanControl, targetSmartFanConfig.TemperatureInputSelection, targetSmartFanConfig.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff, nDebounceValue);
                    break;
                case FanConfigMode.RpmFixedMode:
                    bRet = this.EnableFanControlAsync(targetSmartFanConfig.Title, bEnableZeroRPMModeFanControl, targetSmartFanConfig.TemperatureInputSelection, targetSmartFanConfig.FixedModeConfig.FanConfig.TemperatureLimitValueOfFanOff, nDebounceValue);
                    break;
                // Multi-curve and unknown modes send 0 as the fan-off limit, the same as
                // ToAutoFanStopConfigs uses.
                default:
                    bRet = this.EnableFanControlAsync(targetSmartFanConfig.Title, bEnableZeroRPMModeFanControl, targetSmartFanConfig.TemperatureInputSelection, 0, nDebounceValue);
                    break;
            }

            return bRet;
        }
    }
}
