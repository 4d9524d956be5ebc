/*
 * Builds, applies and recognises per-fan smart-fan profiles for the fan controls behind an
 * ISmartGuardianFanControlWrapper. The constructor stores the wrapper and its fan count, then
 * creates the curve modulator, the profile store and the calibration-data store; a null wrapper
 * leaves the count at 0 and creates none of them, so Write, Read, IsExist and CreateNew return
 * early, report Unknow or report false. Write turns a SmartFanLevels value into reference curves
 * and copies them into each stored non-custom config. Read works the other way, comparing every
 * stored config with the reference curves of each level to find one level shared by all fans. When
 * the store is empty, profiles are first generated from the wrapper's current control settings and
 * written index by index.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    public class SmartFanMultiCurveConfigProfileCreator : SmartFanConfigProfileCreatorBase
    {
        /// <summary>
        /// Source of the fan count, fan titles, current control settings and board group number;
        /// stays null when the constructor got null, and several methods test for that before using
        /// it.
        /// </summary>
        private ISmartGuardianFanControlWrapper m_fanControlManager;
        /// <summary>
        /// Produces the reference SmartFanControlConfig for a level, from the CPU flag plus
        /// optional calibration data or minimum duty cycle; Write uses it to apply levels and
        /// CheckSameProfile uses it to recognise them.
        /// </summary>
        private SmartFanMultiCurveConfigProfileModulator m_smartFanProfileCreator;
        /// <summary>
        /// Per-index persistent store of SmartFanMultiCurveConfig; Dispose releases it.
        /// </summary>
        private SmartFanMultiCurveConfigProfileManagement m_fanConfigProfileManager;

        public SmartFanMultiCurveConfigProfileCreator(ISmartGuardianFanControlWrapper fanControlInterface) : base()
        {
            // Set before the null check so that a null wrapper leaves the count at 0, which makes
            // every per-fan loop in this class run zero times.
            FanControlCount = 0;

            if (fanControlInterface == null) return;

            m_fanControlManager = fanControlInterface;
            FanControlCount = m_fanControlManager.FanControlCount;
            InitObjects(FanControlCount);
        }

        /// <summary>
        /// Curves are applied only to fans whose stored mode is not CustomMode, and each changed
        /// config is written back under its own index. Missing collaborators or a zero fan count
        /// make the call a no-op.
        /// </summary>
        public override void Write(SmartFanLevels newFanLevel, List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes)
        {
            FanSpeedDataCollection lCurrentFanSpeedDataCollection = null;
            string lCurrentFanTitle = string.Empty;
            bool lIsCpu = false;

            if (m_fanConfigProfileManager == null) return;
            if (m_fanCalibrateDataManager == null) return;
            if (m_smartFanProfileCreator == null) return;
            if (FanControlCount == 0) return;

            lCurrentFanSpeedDataCollection = new FanSpeedDataCollection();

            for (int lIndex = 0; lIndex < FanControlCount; lIndex++)
            {
                // A type list shorter than the fan count filters only the indexes it covers; with
                // 4 fans and types [Fan, FlowIndicator], index 1 is skipped and indexes 0, 2 and 3
                // are processed.
                if ((sourceAllCoolingDeviceTypes.Count > 0) && (lIndex < sourceAllCoolingDeviceTypes.Count) && (sourceAllCoolingDeviceTypes[lIndex] == CoolingDeviceTypes.FlowIndicator)) continue;

                SmartFanMultiCurveConfig lNewFanConfig = new SmartFanMultiCurveConfig();
                SmartFanControlConfig lTargetFanConfig = null;

                try
                {
                    // The collection is reused across fans, so it is emptied before this index's
                    // calibration data is read into it.
                    if (lCurrentFanSpeedDataCollection.Count > 0) lCurrentFanSpeedDataCollection.Clear();
                    m_fanCalibrateDataManager.Read(lIndex, ref lCurrentFanSpeedDataCollection);

                    if (m_fanControlManager != null)
                    {
                        m_fanControlManager.GetFanControlTitle(lIndex, out lCurrentFanTitle);
                        if (!string.IsNullOrEmpty(lCurrentFanTitle) && !string.IsNullOrWhiteSpace(lCurrentFanTitle))
                        {
                            // A title containing "CPU" in any case counts as a CPU fan. An empty
                            // or whitespace title leaves lIsCpu at its value from the previous
                            // index, and without a wrapper every fan is treated as a CPU fan.
                            lIsCpu = (lCurrentFanTitle.IndexOf("CPU", StringComparison.InvariantCultureIgnoreCase) >= 0);
                        }
                    }
                    else
                    {
                        lIsCpu = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failure here is only printed; the loop carries on with whatever
                    // calibration data and CPU flag were obtained.
                    Console.WriteLine(ex);
                }

                m_smartFanProfileCreator.GetProfile(newFanLevel, lIsCpu, lCurrentFanSpeedDataCollection, out lTargetFanConfig);

                // When the store reports no profile, all stored multi-curve profiles are deleted
                // and rebuilt from the hardware settings before this index is read.
                if (!m_fanConfigProfileManager.IsExist())
                {
                    SmartFanMultiCurveConfigProfileManagement.DeleteAll();
                    CreateCustomProfilesFromSIO();
                }

                m_fanConfigProfileManager.Read(lIndex, ref lNewFanConfig);
                // Stored custom curves are kept as they are; any other mode gets the level's
                // curve.
                if (lNewFanConfig.Mode != FanConfigMode.CustomMode )
                {
                    // The mode becomes SilentMode whatever newFanLevel is, so the level is carried
                    // only by the curve values copied below.
                    lNewFanConfig.Mode = FanConfigMode.SilentMode;

                    lNewFanConfig.SmartModeConfig.TachometerClosedLoopMode = lTargetFanConfig.TachometerClosedLoopMode;
                    lNewFanConfig.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff = lTargetFanConfig.FanConfig.TemperatureLimitValueOfFanOff;
                    lNewFanConfig.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanStart = lTargetFanConfig.FanConfig.TemperatureLimitValueOfFanStart;
                    lNewFanConfig.SmartModeConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = lTargetFanConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed;
                    lNewFanConfig.SmartModeConfig.FanConfig.StartPWM = lTargetFanConfig.FanConfig.StartPWM;
                    lNewFanConfig.SmartModeConfig.FanConfig.Slope = lTargetFanConfig.FanConfig.Slope;
                    lNewFanConfig.SmartModeConfig.FanConfig.DeltaTemperature = lTargetFanConfig.FanConfig.DeltaTemperature;
                    lNewFanConfig.SmartModeConfig.FanConfig.TargetZoneBoundary = lTargetFanConfig.FanConfig.TargetZoneBoundary;
                    // The smart curve's FanSpeed is zeroed rather than copied from the reference
                    // curve.
                    lNewFanConfig.SmartModeConfig.FanConfig.FanSpeed = 0;

                    // The loop runs over the stored config's extra vectors and reads the reference
                    // config at the same positions, so the reference needs at least as many
                    // entries.
                    for (int lExtraIndex = 0; lExtraIndex < lNewFanConfig.SmartModeConfig.ExtraVectorConfigs.Count; lExtraIndex++)
                    {
                        lNewFanConfig.SmartModeConfig.ExtraVectorConfigs[lExtraIndex].StartLimit = lTargetFanConfig.ExtraVectorConfigs[lExtraIndex].StartLimit;
                        lNewFanConfig.SmartModeConfig.ExtraVectorConfigs[lExtraIndex].Slope = lTargetFanConfig.ExtraVectorConfigs[lExtraIndex].Slope;
                        lNewFanConfig.SmartModeConfig.ExtraVectorConfigs[lExtraIndex].RangeSelection = lTargetFanConfig.ExtraVectorConfigs[lExtraIndex].RangeSelection;
                        lNewFanConfig.SmartModeConfig.ExtraVectorConfigs[lExtraIndex].FullLimit = lTargetFanConfig.ExtraVectorConfigs[lExtraIndex].FullLimit;

                    }

                    // The fixed-mode FanSpeed is refreshed from calibration data by looking up the
                    // fixed mode's StartPWM; a result of 0 or less keeps the old value, and a
                    // found 37.6 is stored as 38 because Convert.ToInt32 rounds to the nearest
                    // integer.
                    if (lCurrentFanSpeedDataCollection.Count > 0)
                    {
                        float lFindFanSpeedValue = 0;

                        FanSpeedDataParser.FindFanSpeed(lCurrentFanSpeedDataCollection.ToList(), lNewFanConfig.FixedModeConfig.FanConfig.StartPWM, out lFindFanSpeedValue);
                        if (lFindFanSpeedValue > 0) lNewFanConfig.FixedModeConfig.FanConfig.FanSpeed = Convert.ToInt32(lFindFanSpeedValue);

                    }


                    m_fanConfigProfileManager.Write(lIndex, lNewFanConfig);
                }
            }
        }

        /// <summary>
        /// Both passes are always run; the one against reference curves without calibration data
        /// wins whenever it yields a level, and the calibration-based pass is used only when the
        /// first gives Unknow.
        /// </summary>
        public override void Read(List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList, out SmartFanLevels pFanLevel)
        {
            SmartFanLevels lCurrentFanLevel4Profile = SmartFanLevels.Unknow;
            SmartFanLevels lCurrentFanLevel4ProfileUsingCalibrate = SmartFanLevels.Unknow;

            pFanLevel = SmartFanLevels.Unknow;
            lCurrentFanLevel4Profile = FindFanLevel(false, sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList);
            lCurrentFanLevel4ProfileUsingCalibrate = FindFanLevel(true, sourceAllCoolingDeviceTypes, sourceFanControlMinDutyCycleArray, sourceSkipCheckFanControlTitleList);

            if (lCurrentFanLevel4Profile != SmartFanLevels.Unknow)
            {
                pFanLevel = lCurrentFanLevel4Profile;
            }
            else
            {
                if (lCurrentFanLevel4ProfileUsingCalibrate != SmartFanLevels.Unknow) pFanLevel = lCurrentFanLevel4ProfileUsingCalibrate;
            }
        }

        /// <summary>
        /// Reports false when no store was created, that is, when the wrapper was null.
        /// </summary>
        public override bool IsExist()
        {
            if (m_fanConfigProfileManager == null) return false;
            return m_fanConfigProfileManager.IsExist();
        }

        /// <summary>
        /// If a profile already exists this returns true without overwriting it.
        /// </summary>
        public override bool CreateNew()
        {
            return CreateCustomProfilesFromSIO();
        }

        /// <summary>
        /// Only the profile store is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fanConfigProfileManager != null) m_fanConfigProfileManager.Dispose();
            }
        }

        /// <summary>
        /// Each object is created only when still null, so repeated calls keep existing instances;
        /// the fan count fixes how many indexes both stores cover.
        /// </summary>
        private void InitObjects(int newFanControlCount)
        {
            if (m_smartFanProfileCreator == null) m_smartFanProfileCreator = new SmartFanMultiCurveConfigProfileModulator();
            if (m_fanConfigProfileManager == null) m_fanConfigProfileManager = new SmartFanMultiCurveConfigProfileManagement(newFanControlCount);
            if (m_fanCalibrateDataManager == null) m_fanCalibrateDataManager = new FanCalibrateDataManagement(newFanControlCount);
        }

        /// <summary>
        /// Returns a level only when every checked fan matches the same level. FlowIndicator fans
        /// and fans whose stored title is in the skip list are ignored; an RpmFixedMode fan, a fan
        /// matching no level, or fans matching different levels give Unknow, and so does having no
        /// checked fans. Levels are tried Silent, Standard, Performance, Extreme, so a curve equal
        /// to several counts as the first. Example: fans matching Standard, Standard, Performance
        /// give Standard after two fans, then Unknow at the third.
        /// </summary>
        private SmartFanLevels FindFanLevel(bool bUsingCalibrateFile, List<CoolingDeviceTypes> sourceAllCoolingDeviceTypes, Dictionary<string, int> sourceFanControlMinDutyCycleArray, List<string> sourceSkipCheckFanControlTitleList)
        {
            SmartFanLevels pFanLevel = SmartFanLevels.Unknow;

            int lCurrentFanTurnOnLevel = 0;

            if (m_fanConfigProfileManager == null) return pFanLevel;

            for (int lIndex = 0; lIndex < FanControlCount; lIndex++)
            {
                if ((sourceAllCoolingDeviceTypes.Count > 0) && (lIndex < sourceAllCoolingDeviceTypes.Count) && (sourceAllCoolingDeviceTypes[lIndex] == CoolingDeviceTypes.FlowIndicator)) continue;

                SmartFanMultiCurveConfig lCurrentFanConfig = null;

                lCurrentFanConfig = new SmartFanMultiCurveConfig();
                m_fanConfigProfileManager.Read(lIndex, ref lCurrentFanConfig);
                if (CheckContain(sourceSkipCheckFanControlTitleList, lCurrentFanConfig.Title)) continue;

                if (lCurrentFanConfig.Mode == FanConfigMode.RpmFixedMode)
                {
                    pFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                // The turn-on level is looked up by the stored title with the dictionary's own key
                // comparer; an empty map or a missing title gives -1, which CheckSameProfile takes
                // as no minimum duty cycle.
                if (sourceFanControlMinDutyCycleArray.Count > 0)
                {
                    if (sourceFanControlMinDutyCycleArray.ContainsKey(lCurrentFanConfig.Title))
                    {
                        lCurrentFanTurnOnLevel = sourceFanControlMinDutyCycleArray[lCurrentFanConfig.Title];
                    }
                    else
                    {
                        lCurrentFanTurnOnLevel = -1;
                    }
                }
                else
                {
                    lCurrentFanTurnOnLevel = -1;
                }

                if (CheckSameProfile(SmartFanLevels.Silent, lIndex, bUsingCalibrateFile, lCurrentFanTurnOnLevel, lCurrentFanConfig) == true)
                {
                    if (pFanLevel == SmartFanLevels.Unknow)
                    {
                        pFanLevel = SmartFanLevels.Silent;
                        continue;
                    }

                    if (pFanLevel == SmartFanLevels.Silent) continue;

                    pFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                if (CheckSameProfile(SmartFanLevels.Standard, lIndex, bUsingCalibrateFile, lCurrentFanTurnOnLevel, lCurrentFanConfig) == true)
                {
                    if (pFanLevel == SmartFanLevels.Unknow)
                    {
                        pFanLevel = SmartFanLevels.Standard;
                        continue;
                    }
                    if (pFanLevel == SmartFanLevels.Standard) continue;

                    pFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                if (CheckSameProfile(SmartFanLevels.Performance, lIndex, bUsingCalibrateFile, lCurrentFanTurnOnLevel, lCurrentFanConfig) == true)
                {
                    if (pFanLevel == SmartFanLevels.Unknow)
                    {
                        pFanLevel = SmartFanLevels.Performance;
                        continue;
                    }
                    if (pFanLevel == SmartFanLevels.Performance) continue;

                    pFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                if (CheckSameProfile(SmartFanLevels.Extreme, lIndex, bUsingCalibrateFile, lCurrentFanTurnOnLevel, lCurrentFanConfig) == true)
                {
                    if (pFanLevel == SmartFanLevels.Unknow)
                    {
                        pFanLevel = SmartFanLevels.Extreme;
                        continue;
                    }
                    if (pFanLevel == SmartFanLevels.Extreme) continue;

                    pFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                pFanLevel = SmartFanLevels.Unknow;
                break;
            }

            return pFanLevel;
        }

        /// <summary>
        /// Matching is case-insensitive under the invariant culture; an empty list, a blank target
        /// or blank list entries never produce a match.
        /// </summary>
        private bool CheckContain(List<string> sourceFanControlTitle, string targetFanControlTitle)
        {
            bool bRet = false;

            int lIndex = 0;


            if (sourceFanControlTitle.Count == 0) return bRet;

            if (string.IsNullOrEmpty(targetFanControlTitle) || string.IsNullOrWhiteSpace(targetFanControlTitle)) return bRet;

            for (lIndex = 0; lIndex < sourceFanControlTitle.Count; lIndex++)
            {
                if (string.IsNullOrEmpty(sourceFanControlTitle[lIndex]) || string.IsNullOrWhiteSpace(sourceFanControlTitle[lIndex])) continue;

                if (string.Compare(sourceFanControlTitle[lIndex], targetFanControlTitle, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Rebuilds the reference curve for fanLevel and compares it with the stored smart-mode
        /// config through Equals(..., true). Calibration data is used only when requested and
        /// present for this index; otherwise the minimum duty cycle is passed when it is 0 or more,
        /// else the modulator's defaults are used. Without a calibration file for an index, both
        /// FindFanLevel passes therefore compare that fan against the same curve.
        /// </summary>
        private bool CheckSameProfile(SmartFanLevels fanLevel, int fanControlIndex, bool bUsingCalibrateFile, int defaultMinimumDutyCycle, SmartFanMultiCurveConfig targetFanConfig)
        {
            bool blnRet = false;

            FanSpeedDataCollection lCurrentFanSpeedDataCollection = null;
            SmartFanControlConfig lTargetFanConfig = null;
            string lCurrentFanTitle = string.Empty;
            bool blnFanIsCpu = false;

            // A fan in RpmFixedMode never matches any level.
            if (targetFanConfig.Mode == FanConfigMode.RpmFixedMode) return false;
            if (m_fanCalibrateDataManager == null) return blnRet;
            if (m_smartFanProfileCreator == null) return blnRet;


            if (m_fanControlManager != null)
            {
                m_fanControlManager.GetFanControlTitle(fanControlIndex, out lCurrentFanTitle);
                if (!string.IsNullOrEmpty(lCurrentFanTitle) && !string.IsNullOrWhiteSpace(lCurrentFanTitle))
                {
                    blnFanIsCpu = (lCurrentFanTitle.IndexOf("CPU", StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
            }
            else
            {
                blnFanIsCpu = true;
            }

            if ((bUsingCalibrateFile == true) && (m_fanCalibrateDataManager.IsExist(fanControlIndex) == true))
            {
                lCurrentFanSpeedDataCollection = new FanSpeedDataCollection();
                m_fanCalibrateDataManager.Read(fanControlIndex, ref lCurrentFanSpeedDataCollection);

                m_smartFanProfileCreator.GetProfile(fanLevel, blnFanIsCpu, lCurrentFanSpeedDataCollection, defaultMinimumDutyCycle, out lTargetFanConfig);
            }
            else
            {
                if (defaultMinimumDutyCycle >= 0)
                {
                    m_smartFanProfileCreator.GetProfile(fanLevel, blnFanIsCpu, defaultMinimumDutyCycle, out lTargetFanConfig);
                }
                else
                {
                    m_smartFanProfileCreator.GetProfile(fanLevel, blnFanIsCpu, out lTargetFanConfig);
                }
            }

            blnRet = targetFanConfig.SmartModeConfig.Equals(lTargetFanConfig, true);

            return blnRet;
        }

        /// <summary>
        /// Exceptions from any index end the loop and are swallowed, so later indexes get no
        /// profile.
        /// </summary>
        private void GenerateNewProfile()
        {
            if (FanControlCount == 0) return;

            try
            {
                for (int lIndex = 0; lIndex < FanControlCount; lIndex++)
                {
                    GenerateNewProfile(lIndex);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads one fan's current settings from the wrapper and has the store create its profile,
        /// with the modulator's RPM-fixed config as the fixed-mode part; exceptions propagate to
        /// the caller.
        /// </summary>
        private void GenerateNewProfile(int fanControlIndex)
        {
            bool blnHasExtTemperatureData = false;
            string lCurrentFanControlTitle = string.Empty;
            int lCurrentTemperatureInputSelection = 0;
            SmartFanControlConfig lCurrentFanConfig = null;
            SmartFanControlConfig lCurrentFixedModeConfig = null;
            FanSpeedControlModes lCurrentFanSpeedControlMode = FanSpeedControlModes.Auto;

            if (m_fanControlManager == null) return;
            if (m_fanConfigProfileManager == null) return;
            if (m_smartFanProfileCreator == null) return;

            try
            {
                lCurrentFanConfig = new SmartFanControlConfig();
                m_fanControlManager.Get(fanControlIndex, ref lCurrentFanConfig);
                m_fanControlManager.GetFanControlTitle(fanControlIndex, out lCurrentFanControlTitle);
                m_fanControlManager.GetTemperatureInputSelection(fanControlIndex, out lCurrentTemperatureInputSelection);
                blnHasExtTemperatureData = m_fanControlManager.IsSoftwareOperationMode(fanControlIndex);
                m_fanControlManager.GetFanSpeedControlMode(fanControlIndex, out lCurrentFanSpeedControlMode);
                m_smartFanProfileCreator.GetRPMFixedModeProfile(out lCurrentFixedModeConfig);


                m_fanConfigProfileManager.Create(fanControlIndex, blnHasExtTemperatureData, lCurrentFanControlTitle, lCurrentFanSpeedControlMode, lCurrentTemperatureInputSelection, lCurrentFanConfig, lCurrentFixedModeConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true without writing when a profile already exists. Otherwise it builds one
        /// config per fan from the hardware, lets FanConfigModeSelection pick each index's mode
        /// from the board group number, which is 0 without a wrapper, writes every non-null config
        /// under its index and reports whether the store now exists. Any exception gives false.
        /// </summary>
        private bool CreateCustomProfilesFromSIO()
        {
            bool blnRet = false;
            List<SmartFanMultiCurveConfig> lCurrentSmartFanMultiCurveConfig = null;

            ulong lMBGroupNumber =  0;
            FanConfigMode lFanConfigMode = FanConfigMode.SilentMode;


            if (m_fanConfigProfileManager == null) return blnRet;

            if (m_fanConfigProfileManager.IsExist())
            {
                blnRet = true;
                return blnRet;
            }


            try
            {
                lCurrentSmartFanMultiCurveConfig = new List<SmartFanMultiCurveConfig>();

                RetrieveCustomProfilesFromSIO(ref lCurrentSmartFanMultiCurveConfig);
                // No generated configs means nothing is written and the result is false.
                if (lCurrentSmartFanMultiCurveConfig.Count == 0) return blnRet;

                 if (m_fanControlManager != null)
                 {
                     lMBGroupNumber = m_fanControlManager.GroupNumber;
                 }

                 for (int lIndex = 0; lIndex < lCurrentSmartFanMultiCurveConfig.Count; lIndex++)
                 {
                     if (lCurrentSmartFanMultiCurveConfig[lIndex] == null) continue;
                     FanConfigModeSelection.GetFanConfigMode(lMBGroupNumber, lIndex, out lFanConfigMode);
                     // A selected SilentMode keeps the mode that Generate already set.
                     if (lFanConfigMode != FanConfigMode.SilentMode)
                     {
                        lCurrentSmartFanMultiCurveConfig[lIndex].Mode = lFanConfigMode;
                     }

                     m_fanConfigProfileManager.Write(lIndex, lCurrentSmartFanMultiCurveConfig[lIndex]);

                 }


                blnRet = m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                blnRet = false;
            }

            return blnRet;
        }

        /// <summary>
        /// Builds one config per fan index with the static Generate, from the fan's
        /// software-operation flag, speed control mode, temperature input, title and current
        /// control config, all with SilentMode and one shared RPM-fixed config from a fresh
        /// modulator. After an exception the list can be partly filled while the result is false.
        /// </summary>
        private bool RetrieveCustomProfilesFromSIO(ref List<SmartFanMultiCurveConfig> pCurrentSmartFanMultiCurveConfig4BIOS)
        {
            bool blnRet = false;
            SmartFanControlConfig lCurrentFixedModeConfig = null;

            bool blnHasExtTemperatureData = false;
            FanSpeedControlModes lCurrentFanSpeedControlMode = FanSpeedControlModes.Auto;
            int lCurrentTemperatureInputSelection = 0;
            string localCurrentFanControlTitle = string.Empty;
            FanConfigMode localFanConfigMode = FanConfigMode.SilentMode;

            if (m_fanControlManager == null) return blnRet;
            if (m_fanControlManager.FanControlCount == 0) return blnRet;
            // The caller's list is cleared first, so it holds only this call's results. Headers
            // whose profile comes back null get a null entry, so positions stay equal to header
            // indexes.
            if (pCurrentSmartFanMultiCurveConfig4BIOS.Count > 0) pCurrentSmartFanMultiCurveConfig4BIOS.Clear();

            try
            {
                SmartFanMultiCurveConfigProfileModulator lCurrentSmartFanProfileCreator = new SmartFanMultiCurveConfigProfileModulator();
                lCurrentSmartFanProfileCreator.GetRPMFixedModeProfile(out lCurrentFixedModeConfig);


                for (int lIndex = 0; lIndex < m_fanControlManager.FanControlCount; lIndex++)
                {
                    SmartFanMultiCurveConfig lCurrentSmartFanMultiCurveConfig = null;
                    SmartFanControlConfig lCurrentSmartFanControlConfig = new SmartFanControlConfig();

                    blnHasExtTemperatureData = false;
                    lCurrentFanSpeedControlMode = FanSpeedControlModes.Auto;
                    lCurrentTemperatureInputSelection = 0;
                    localCurrentFanControlTitle = string.Empty;

                    blnHasExtTemperatureData = m_fanControlManager.IsSoftwareOperationMode(lIndex);
                    m_fanControlManager.GetFanSpeedControlMode(lIndex, out lCurrentFanSpeedControlMode);
                    m_fanControlManager.GetTemperatureInputSelection(lIndex, out lCurrentTemperatureInputSelection);
                    m_fanControlManager.GetFanControlTitle(lIndex, out localCurrentFanControlTitle);
                    m_fanControlManager.Get(lIndex, ref lCurrentSmartFanControlConfig);

                    SmartFanMultiCurveConfigProfileManagement.Generate(lIndex, blnHasExtTemperatureData, localCurrentFanControlTitle, lCurrentFanSpeedControlMode, localFanConfigMode, lCurrentTemperatureInputSelection, lCurrentSmartFanControlConfig, lCurrentFixedModeConfig, out lCurrentSmartFanMultiCurveConfig);
                    pCurrentSmartFanMultiCurveConfig4BIOS.Add(lCurrentSmartFanMultiCurveConfig);
                }

                // True when at least one fan produced a config, even if others are null.
                blnRet = pCurrentSmartFanMultiCurveConfig4BIOS.Any(p => p != null);
            }
            catch
            {
                blnRet = false;
            }

            return blnRet;
        }

    }
}
