/*
 * Builds zero-RPM (auto fan stop) settings for third-generation fan control from smart fan data
 * point configs and sends them through the inherited auto fan stop manager. Setup and the list
 * form of SetupAsync run the same pipeline. RetrieveEnableFanControlTable first makes one enable
 * flag per config according to its mode. ToAutoFanStopConfigs then turns each config and its flag
 * into an AutoFanStopConfig, and BulkEnableAutoFanStop or the base EnableFanControlAsync applies
 * the list. The single-config SetupAsync chooses the flag itself and passes the title, input,
 * minimum and debounce values straight to the base call. A false result at any step ends the
 * sequence before anything is written.
 */
#region Type Aliases
using TSiSmartFanDataPointConfig = Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.SmartFanDataPointConfig;

using TSiSmartFanDataPointConfigProfileManagement = Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.SmartFanDataPointConfigProfileManagement;

using TSiSmartFanDataPointConfigConverter = Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.SmartFanDataPointConfigConverter;
#endregion

#region Using Directives
using System;
using System.Collections.Generic;

using IO = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using SmartFans = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
#endregion

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Third-generation auto fan stop controller. Fan stop can only be switched on for a smart fan
    /// curve whose first point has X above zero, and only when the calibration test result for that
    /// fan is false.
    /// </summary>
    public class ControlAutoFanStop3rdGenerationManagement
        : ControlAutoFanStopBase<TSiSmartFanDataPointConfig>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ControlAutoFanStop3rdGenerationManagement m_instance;

        public ControlAutoFanStop3rdGenerationManagement()
            : base()
        {
            // Marks this controller as third generation through the inherited
            // SmartFanControlGeneration property.
            this.SmartFanControlGeneration = SmartFans.FanControlGenerations.Third;
        }

        public static ControlAutoFanStop3rdGenerationManagement Instance
        {
            get
            {
                // The first read creates the object and stores it in m_instance, so later reads
                // return that same object.
                return (m_instance ?? (m_instance = new ControlAutoFanStop3rdGenerationManagement()));
            }
        }

        /// <summary>
        /// Pairs each config with the calibration test result at the same index, so both lists must
        /// have the same count. The method returns false if the manager is missing or unsupported,
        /// if the lists are null, empty or mismatched, or if the bulk write fails. Example: a
        /// SmartFanMode config whose first point X is 30 with result false, plus an RpmFixedMode
        /// config, gives the flag table [true, false].
        /// </summary>
        public override bool Setup(List<TSiSmartFanDataPointConfig> targetSmartFanConfigs,
                                   List<bool>                       bAutoFanStop4CalibbrationTestResults)
        {
            bool                 result                              = false;
            List<bool>           autoFanStopModeTable                = null;
            List<IO.AutoFanStopConfig> newAutoFanStopConfig              = null;

            // The manager comes from the base class, and every later step depends on it being
            // present and supported.
            if (m_autoFanStopManager == null) { return result; }
            if (m_autoFanStopManager.IsSupported == false) { return result; }

            autoFanStopModeTable = new List<bool>();

            result = this.RetrieveEnableFanControlTable(targetSmartFanConfigs,
                                                        bAutoFanStop4CalibbrationTestResults,
                                                        ref autoFanStopModeTable);
            if (result == false) { return result; }
            // Empty input lists end here with false, because no table entries are produced for
            // them.
            if (autoFanStopModeTable.Count == 0) { return result; }

            newAutoFanStopConfig = new List<IO.AutoFanStopConfig>();

            result = this.ToAutoFanStopConfigs(targetSmartFanConfigs,
                                               autoFanStopModeTable,
                                               ref newAutoFanStopConfig);
            if (result == false) { return result; }
            if (newAutoFanStopConfig.Count == 0) { return result; }
            // Only reached when every config produced an AutoFanStopConfig; the bulk call's own
            // result becomes the method's result.
            result = this.BulkEnableAutoFanStop(newAutoFanStopConfig);

            return result;
        }

        /// <summary>
        /// Success means the curve could be evaluated, not that fan stop is on. The method returns
        /// false if the controller is unsupported, if the config has no SmartFanMode setting, or if
        /// that setting has no points. The setting is always looked up under SmartFanMode, whatever
        /// the config's own Mode is.
        /// </summary>
        private bool RetrieveEnableFanStopFlag4SetupSmartFanMode(TSiSmartFanDataPointConfig newSmartFanConfig,
                                                                 bool bAutoFanStop4CalibbrationTestResult,
                                                                 out bool pbEnableFanStopControl)
        {
            bool                                      result                             = false;
            int                                       indexOfSmartFanMode                = 0;
            SmartFans.FanConfigMode                   newSmartFanMode                    = default(SmartFans.FanConfigMode);

            // The out flag must be assigned before any early return; it stays false on every
            // failure path.
            pbEnableFanStopControl = false;

            if (this.IsSupported == false) { return result; }

            //
            // Check smart fan mode settings.
            //
            newSmartFanMode    = SmartFans.FanConfigMode.SmartFanMode;
            indexOfSmartFanMode = newSmartFanConfig.IndexOfModeSettings(newSmartFanMode);
            // IndexOfModeSettings reports -1 when the config holds no setting for the requested
            // mode.
            if (indexOfSmartFanMode == -1) { return result; }

            //
            // Check Piecewise line with one or more data points.
            //
            if (newSmartFanConfig.ModeSettings[indexOfSmartFanMode].DataPoints.Count == 0) { return result; }

            //
            // Check do regression method.
            //
            if ((Convert.ToInt32(newSmartFanConfig.ModeSettings[indexOfSmartFanMode].DataPoints[0].X) > 0) && (bAutoFanStop4CalibbrationTestResult == false))
            {
                // Convert.ToInt32 rounds a floating X to the nearest integer, so an X of 0.4
                // becomes 0 and does not enable fan stop, while 25.6 becomes 26 and does, provided
                // the calibration result is false.
                pbEnableFanStopControl = true;
            }

            // Reached both when the flag was set and when the curve starts at or below zero, so
            // callers must read the flag separately from the return value.
            result = true;

            return result;
        }

        /// <summary>
        /// For a fixed-RPM config the flag is always false. The method returns false only when the
        /// manager is missing or unsupported; the config and calibration arguments are not read.
        /// </summary>
        private bool RetrieveEnableFanStopFlag4SetupRpmFixedMode(TSiSmartFanDataPointConfig newSmartFanConfig,
                                                                 bool               bAutoFanStop4CalibbrationTestResult,
                                                                 out bool           pbEnableFanStopControl)
        {
            bool result = false;

            //
            // NOTE: Reserve this function for unified software because
            //       the fixed value of fan control allows to run into zero-RPM mode.
            //

            pbEnableFanStopControl = false;

            // These guards check the manager, unlike the smart fan helper, which checks this
            // controller's IsSupported.
            if (m_autoFanStopManager == null) { return result; }
            if (m_autoFanStopManager.IsSupported == false) { return result; }

            try
            {
                //
                // Zero-RPM mode will only be enabled in putting   
                // unified software. AFC3 will never let zero-RPM mode be enabled.
                //
                pbEnableFanStopControl = false;

                // The flag was already set to false above, so success here leaves fan stop
                // disabled.
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Fills the caller's list with the stored profiles that share the target's temperature
        /// input selection. It returns true only when that list ends up empty. The caller's list
        /// must be non-null and is cleared first, so stale entries never survive a call.
        /// </summary>
        private bool CheckAllowDisableTemperatureTrigger(TSiSmartFanDataPointConfig targetSmartFanConfig,
                                                         ref List<TSiSmartFanDataPointConfig> pCurrentSmartFanConfig4SameTemperatureInSelection)
        {
            bool                        result                         = false;
            TSiSmartFanDataPointConfigProfileManagement profileManager                  = null;
            int                         totalSmartFanConfigsCount      = 0;
            List<TSiSmartFanDataPointConfig> currentSmartFanConfigs         = null;

            //
            // Clear the temporary collection.
            //
            if (pCurrentSmartFanConfig4SameTemperatureInSelection == null) { return result; }
            if (pCurrentSmartFanConfig4SameTemperatureInSelection.Count > 0)
            {
                pCurrentSmartFanConfig4SameTemperatureInSelection.Clear();
            }

            //
            // Check SmartFan profile count.
            //    1) Get count. 2) Use default count if no profile in existence
            //
            totalSmartFanConfigsCount = TSiSmartFanDataPointConfigProfileManagement.GetCount();
            // With no stored profiles, eight profile slots are read anyway.
            if (totalSmartFanConfigsCount == 0) { totalSmartFanConfigsCount = 8; }

            //
            // Initialize the temporary collections.
            //
            currentSmartFanConfigs   = new List<TSiSmartFanDataPointConfig>();
            // Each slot index from 0 to the count minus one is read into a fresh config object, so
            // the comparison sees every stored profile in order.
            profileManager           = new TSiSmartFanDataPointConfigProfileManagement(totalSmartFanConfigsCount);
            for(int i = 0; i < totalSmartFanConfigsCount; i++)
            {
                TSiSmartFanDataPointConfig newSmartFanConfig = new TSiSmartFanDataPointConfig();

                profileManager.Read(i, ref newSmartFanConfig);

                currentSmartFanConfigs.Add(newSmartFanConfig);
            }

            //
            // Find all instances which with the same selected temperature input selection.
            //
            result = TSiSmartFanDataPointConfigConverter.GetSameTemperatureInputSelection(targetSmartFanConfig,
                                                           currentSmartFanConfigs,
                                                           ref pCurrentSmartFanConfig4SameTemperatureInSelection);

            // The converter's return value is replaced here; the outcome depends only on whether
            // any profile matched.
            result = (pCurrentSmartFanConfig4SameTemperatureInSelection.Count == 0);

            return result;
        }

        /// <summary>
        /// Reads the fan stop configs now held by the manager and matches them to the given configs
        /// by Title. It returns true only when no matching entry is enabled. An empty source list,
        /// an unsupported controller or manager, a failed read or an empty stored list all give
        /// false.
        /// </summary>
        private bool CheckDisableFanStopControl(List<TSiSmartFanDataPointConfig> sourceSmartFanConfigs)
        {
            bool                            result                               = false;
            int                             indexOfAutoFanStopConfig             = 0;
            List<IO.AutoFanStopConfig> currentAutoFanStopConfigs            = null;

            //
            // Exit status.
            // 1) Has no source fan configs, return directly.
            // 2) Not supported, return directly. 
            // 3) Has no fanstop manager, return directly.
            //
            if (sourceSmartFanConfigs.Count == 0) { return result; }
            // Both this controller's support flag and the manager's support flag must be true
            // before the manager is read.
            if (this.IsSupported == false) { return result; }
            if (m_autoFanStopManager == null) { return result; }
            if (m_autoFanStopManager.IsSupported == false) { return result; }

            //
            // Step1. Initialize the data structure.
            //
            currentAutoFanStopConfigs = new List<IO.AutoFanStopConfig>();

            //
            // Step2. Update variable collection.
            //
            if (m_autoFanStopManager.Read(ref currentAutoFanStopConfigs) == false) { return result; }

            //
            // Step3. Use number of preivous  sourceSmartFanConfig as   outer loop, and
            //        use number of new        currentAutoFanStopConfig as inner
            //        loop for comparing each other.
            //
            if (currentAutoFanStopConfigs.Count == 0) { return result; }

            //
            // Step4. Set remaining variables.
            //        1) Avoid users to configure fan control with fan stop when
            //           "Zero Fan Mode" is enabled that will plot same temperature points in
            //           smart fan curve.
            //
            //        2) The case is limited to 
            //            a. Zero RPM mode is enabled.
            //            b. Two or more fan configs have the same temperature value in plot.
            //
            result = true;

            // Source configs whose Title has no stored entry (index -1) are skipped. The first
            // enabled match sets false and ends the loop. Example: with stored entries A (enabled)
            // and B (disabled), sources [B, A] give false once A is reached.
            foreach (TSiSmartFanDataPointConfig iterator in sourceSmartFanConfigs)
            {
                indexOfAutoFanStopConfig = SmartFans.AutoFanStopMode.AutoFanStopConfigFinder.IndexOf(currentAutoFanStopConfigs,
                                                                                    iterator.Title);
                if (indexOfAutoFanStopConfig != -1)
                {
                    if (currentAutoFanStopConfigs[indexOfAutoFanStopConfig].IsEnabled == true)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Produces one flag per config, in the same order, for ToAutoFanStopConfigs to use. A
        /// helper failing does not stop the loop; its flag is left false. The returned value only
        /// says whether the table is non-empty. ManualMode falls to the default branch here and
        /// gets false, unlike in the single-config SetupAsync.
        /// </summary>
        private bool RetrieveEnableFanControlTable(List<TSiSmartFanDataPointConfig> targetSmartFanConfigs,
                                                   List<bool>                       bAutoFanStop4CalibbrationTestResults,
                                                   ref List<bool>                   pbEnableFanControlTable)
        {
            bool result                        = false;
            int  numberOfSmartFanConfig        = 0;
            bool bEnableFanStopControl         = false;

            if (pbEnableFanControlTable == null) { return result; }
            // The output is cleared before the other checks, so the caller's table is empty after
            // any rejected input.
            if (pbEnableFanControlTable.Count > 0) { pbEnableFanControlTable.Clear(); }
            if (targetSmartFanConfigs == null) { return result; }
            if (bAutoFanStop4CalibbrationTestResults == null) { return result; }
            // Flags are taken by index from the calibration list, so mismatched counts would pair
            // results with the wrong fans.
            if (targetSmartFanConfigs.Count != bAutoFanStop4CalibbrationTestResults.Count) { return result; }

            numberOfSmartFanConfig = targetSmartFanConfigs.Count;
            for (int indexOfSmartFanConfig = 0; indexOfSmartFanConfig < numberOfSmartFanConfig; indexOfSmartFanConfig++)
            {
                switch (targetSmartFanConfigs[indexOfSmartFanConfig].Mode)
                {
                    case SmartFans.FanConfigMode.SmartFanMode:
                        result = this.RetrieveEnableFanStopFlag4SetupSmartFanMode(targetSmartFanConfigs[indexOfSmartFanConfig],
                                                                          bAutoFanStop4CalibbrationTestResults[indexOfSmartFanConfig],
                                                                          out bEnableFanStopControl);
                        break;

                    case SmartFans.FanConfigMode.RpmFixedMode:
                        result = this.RetrieveEnableFanStopFlag4SetupRpmFixedMode(targetSmartFanConfigs[indexOfSmartFanConfig],
                                                                          bAutoFanStop4CalibbrationTestResults[indexOfSmartFanConfig],
                                                                          out bEnableFanStopControl);
                        break;

                    case SmartFans.FanConfigMode.CustomMode:
                    default:
                        result = true;
                        bEnableFanStopControl = false;
                        break;
                }

                // Exactly one flag is added per config, keeping the table's indexes aligned with
                // targetSmartFanConfigs.
                pbEnableFanControlTable.Add(bEnableFanStopControl);
            }

            // The per-item results of the switch are discarded here; only the count decides the
            // outcome.
            result = (pbEnableFanControlTable.Count > 0);

            return result;
        }

        /// <summary>
        /// Builds one AutoFanStopConfig per source config, in the same order, using the flag at the
        /// same index. The debounce is the default for the config's Title, and the minimum
        /// temperature comes from the first curve point of the config's own mode. It returns false
        /// for a null output list, a null input, a count mismatch or an empty input.
        /// </summary>
        private bool ToAutoFanStopConfigs(List<TSiSmartFanDataPointConfig> targetSmartFanConfigs,
                                          List<bool>                       bEnableFanControlTable,
                                          ref List<IO.AutoFanStopConfig>   pNewAutoFanStopConfigs)
        {
            bool result                       = false;
            int  numberOfNewAutoFanStopConfig = 0;

            int  debounceValue                = 0;
            int  indexOfModeSettings          = 0;

            if (pNewAutoFanStopConfigs == null) { return result; }
            // Clearing before validation leaves the caller's list empty when the inputs are
            // rejected.
            if (pNewAutoFanStopConfigs.Count > 0) { pNewAutoFanStopConfigs.Clear(); }
            if (targetSmartFanConfigs == null) { return result; }
            if (bEnableFanControlTable == null) { return result; }
            if (targetSmartFanConfigs.Count != bEnableFanControlTable.Count) { return result; }

            numberOfNewAutoFanStopConfig = targetSmartFanConfigs.Count;
            for (int indexOfAutoFanStopConfig = 0; indexOfAutoFanStopConfig < numberOfNewAutoFanStopConfig; indexOfAutoFanStopConfig++)
            {
                IO.AutoFanStopConfig newAutoFanStopConfig = default(IO.AutoFanStopConfig);

                newAutoFanStopConfig = new IO.AutoFanStopConfig();

                // In this list path the debounce is always the title-based default; the
                // single-config path replaces it with the mode setting's DeltaTemperature.
                debounceValue = IO.AutoFanStopConfigValueConverter.GetDefaultDebounceValue(targetSmartFanConfigs[indexOfAutoFanStopConfig].Title);

                newAutoFanStopConfig.Title                           = targetSmartFanConfigs[indexOfAutoFanStopConfig].Title;
                newAutoFanStopConfig.IsEnabled                       = bEnableFanControlTable[indexOfAutoFanStopConfig];
                // The temperature input index is copied unchanged from the config's
                // TemperatureInputSelection.
                newAutoFanStopConfig.TemperatureInputConfig.Index    = targetSmartFanConfigs[indexOfAutoFanStopConfig].TemperatureInputSelection;
                newAutoFanStopConfig.TemperatureInputConfig.DebounceValue = debounceValue;

                SmartFans.FanConfigMode currentProfileMode = targetSmartFanConfigs[indexOfAutoFanStopConfig].Mode;
                // Only these three modes carry a curve whose first point supplies the fan stop
                // threshold.
                if ((currentProfileMode == SmartFans.FanConfigMode.RpmFixedMode) || (currentProfileMode == SmartFans.FanConfigMode.SmartFanMode) || (currentProfileMode == SmartFans.FanConfigMode.ManualMode))
                {
                    indexOfModeSettings = targetSmartFanConfigs[indexOfAutoFanStopConfig].IndexOfModeSettings(targetSmartFanConfigs[indexOfAutoFanStopConfig].Mode);
                    if (indexOfModeSettings >= 0)
                    {
                        if (targetSmartFanConfigs[indexOfAutoFanStopConfig].ModeSettings[indexOfModeSettings].DataPoints.Count > 0)
                        {
                            // If the mode has no setting or no points, this line is skipped and
                            // MinimumValue keeps whatever a new AutoFanStopConfig holds. Example:
                            // a first point at X 40 gives a minimum of 40.
                            newAutoFanStopConfig.TemperatureInputConfig.MinimumValue = Convert.ToInt32(targetSmartFanConfigs[indexOfAutoFanStopConfig].ModeSettings[indexOfModeSettings].DataPoints[0].X);
                        }
                    }
                }
                else
                {
                    // Modes outside the three curve modes get an explicit minimum of zero.
                    newAutoFanStopConfig.TemperatureInputConfig.MinimumValue = 0;
                }

                pNewAutoFanStopConfigs.Add(newAutoFanStopConfig);
            }

            // Since one entry is added per input, this is false only when the input list was
            // empty.
            result = (pNewAutoFanStopConfigs.Count > 0);

            return result;
        }

        /// <summary>
        /// Handles one config. SmartFanMode and ManualMode share the smart fan helper, which always
        /// reads the SmartFanMode setting, so a ManualMode config without one fails there. Fixed
        /// RPM always yields a disabled flag, and other modes succeed with the flag false.
        /// </summary>
        public override bool SetupAsync(TSiSmartFanDataPointConfig targetSmartFanConfig,
                                        bool                       bAutoFanStop4CalibbrationTestResult)
        {
            bool result               = false;
            bool bEnableFanStopControl = false;
            if (m_autoFanStopManager == null) { return result; }
            if (m_autoFanStopManager.IsSupported == false) { return result; }

            switch (targetSmartFanConfig.Mode)
            {
                case SmartFans.FanConfigMode.SmartFanMode:
                case SmartFans.FanConfigMode.ManualMode:
                    result = RetrieveEnableFanStopFlag4SetupSmartFanMode(targetSmartFanConfig,
                                                                    bAutoFanStop4CalibbrationTestResult,
                                                                    out bEnableFanStopControl);
                    break;

                case SmartFans.FanConfigMode.RpmFixedMode:
                    result = RetrieveEnableFanStopFlag4SetupRpmFixedMode(targetSmartFanConfig,
                                                                    bAutoFanStop4CalibbrationTestResult,
                                                                    out bEnableFanStopControl);
                    break;

                default:
                    result = true;
                    bEnableFanStopControl = false;                   
                    break;
            }

            // A false helper result stops here, so nothing is sent for a config whose curve could
            // not be evaluated.
            if (result == false) { return result; }

            // Hands off to the private overload below, which derives the input, minimum and
            // debounce values from the same config.
            result = EnableFanControlAsync(targetSmartFanConfig, bEnableFanStopControl);

            return result;
        }

        /// <summary>
        /// Runs the same pipeline as Setup: inputs paired by index, one flag per config, and one
        /// AutoFanStopConfig per flag. The finished list is then passed to the base list form of
        /// EnableFanControlAsync instead of BulkEnableAutoFanStop.
        /// </summary>
        public override bool SetupAsync(List<TSiSmartFanDataPointConfig> targetSmartFanConfigs,
                                        List<bool>                       bAutoFanStop4CalibbrationTestResults)
        {
            bool                        result = false;
            List<bool>                  autoFanStopModeTable = null;
            List<IO.AutoFanStopConfig>  newAutoFanStopConfig = null;

            if (m_autoFanStopManager == null) { return result; }
            if (m_autoFanStopManager.IsSupported == false) { return result; }

            autoFanStopModeTable = new List<bool>();

            result = this.RetrieveEnableFanControlTable(targetSmartFanConfigs,
                                                        bAutoFanStop4CalibbrationTestResults,
                                                        ref autoFanStopModeTable);
            if (result == false) { return result; }
            // Empty input lists stop here with false before any config is built.
            if (autoFanStopModeTable.Count == 0) { return result; }

            newAutoFanStopConfig = new List<IO.AutoFanStopConfig>();

            result = this.ToAutoFanStopConfigs(targetSmartFanConfigs,
                                               autoFanStopModeTable,
                                               ref newAutoFanStopConfig);
            if (result == false) { return result; }
            if (newAutoFanStopConfig.Count == 0) { return result; }

            // Reached only with a non-empty list whose entries match the input configs one to one.
            result = this.EnableFanControlAsync(newAutoFanStopConfig);

            return result;
        }

        /// <summary>
        /// Works out the minimum temperature and debounce for one config and forwards them with its
        /// title and input selection to the base overload. For the three curve modes a setting with
        /// at least one point is required; without one the result stays false and nothing is sent.
        /// Other modes are sent with a minimum of zero and the title-based default debounce.
        /// </summary>
        private bool EnableFanControlAsync(TSiSmartFanDataPointConfig targetSmartFanConfig,
                                           bool                       bEnableZeroRPMModeFanControl)
        {
            bool           result                    = false;
            int            debounceValue             = 0;
            int            inputSelection            = 0;
            int            minimumValue              = 0;
            int            indexOfModeSettings       = 0;

            if (this.IsSupported == false) { return result; }

            // This title-based default debounce is kept only for modes without a curve; curve
            // modes replace it below.
            debounceValue = IO.AutoFanStopConfigValueConverter.GetDefaultDebounceValue(targetSmartFanConfig.Title);
            inputSelection = targetSmartFanConfig.TemperatureInputSelection;

            SmartFans.FanConfigMode currentProfileMode = targetSmartFanConfig.Mode;
            if ((currentProfileMode == SmartFans.FanConfigMode.RpmFixedMode) || (currentProfileMode == SmartFans.FanConfigMode.SmartFanMode) || (currentProfileMode == SmartFans.FanConfigMode.ManualMode))
            {
                indexOfModeSettings = targetSmartFanConfig.IndexOfModeSettings(targetSmartFanConfig.Mode);
                if ((indexOfModeSettings >= 0) && (targetSmartFanConfig.ModeSettings[indexOfModeSettings].DataPoints.Count > 0))
                {
                    // DataPoints[0] is read only when the selected mode setting has data points;
                    // otherwise nothing is written and the method returns false.
                    minimumValue = Convert.ToInt32(targetSmartFanConfig.ModeSettings[indexOfModeSettings].DataPoints[0].X);
                    // Example: a setting whose first point has X 35 and whose DeltaTemperature is
                    // 3 sends a minimum of 35 and a debounce of 3.
                    debounceValue = targetSmartFanConfig.ModeSettings[indexOfModeSettings].DeltaTemperature;
                    result = EnableFanControlAsync(targetSmartFanConfig.Title,
                                                   bEnableZeroRPMModeFanControl,
                                                   inputSelection, minimumValue,
                                                   debounceValue);
                
                }
            }
            else
            {
                // minimumValue still holds its initial zero here, and debounceValue holds the
                // default for the title.
                result = EnableFanControlAsync(targetSmartFanConfig.Title,
                                               bEnableZeroRPMModeFanControl,
                                               inputSelection, minimumValue,
                                               debounceValue);

            }

            // The result is the base call's outcome, or false when a curve mode lacked usable
            // points.
            return result;
        }
    }
}
