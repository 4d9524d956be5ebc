/*
 * Builds smart-fan profiles for every fan control reported by an IFanControlWrapper, and works out
 * which level the stored profiles currently match. The constructor copies the fan count from the
 * wrapper and then creates three helpers sized by that count: a modulator that turns a level (plus
 * optional calibration speed data) into smart-mode entries, a per-fan profile store, and a per-fan
 * calibration-data store. Write regenerates each fan's smart-mode entries for a chosen level and
 * saves them. Read recovers the level by regenerating each level's entries and comparing them with
 * what is stored. A fan titled "CPU OPT" is left alone whenever the client request enables full
 * speed for it. With a null wrapper the helpers stay null and most calls return without effect.
 */
using System;

using Norrano.EnvironmentControl.Common.Preferences;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Event data carrying the integer Index of a changed profile; the parameterless constructor
    /// leaves Index at zero.
    /// </summary>
    public class SmartFanConfigProfileChangedEventArgs : EventArgs
    {
        #region Properties Definition...

        public int Index { get; set; }
        #endregion

        #region Constructor and Destructor Processing Function...

        public SmartFanConfigProfileChangedEventArgs()
            : base()
        {

        }

        #endregion
    }

    public class SmartFanConfigProfileCreator : IDisposable
    {
        #region Private Member...
        
        /// <summary>
        /// Source of the fan count and of per-fan hardware details used when a default profile is
        /// generated; it stays null when the constructor is given null.
        /// </summary>
        private IFanControlWrapper m_fanControlMgr = null;
        /// <summary>
        /// Produces the expected smart-mode entries for a level, either from calibration speed data
        /// or without it.
        /// </summary>
        private SmartFanConfigProfileModulator m_smartFanConfigProfileMgr = null;
        /// <summary>
        /// Per-fan stored SmartFanConfig read and written by index; it is the only helper released
        /// in Dispose.
        /// </summary>
        private SmartFanConfigProfileManagement m_fanProfileMgr = null;
        /// <summary>
        /// Per-fan calibration speed data, read by fan index and checked for existence per fan.
        /// </summary>
        private FanCalibrateDataManagement m_fanCalibrateDataManager = null;
        #endregion

        #region Properties Definition...

        /// <summary>
        /// Copied from the wrapper once at construction and used to size both stores in
        /// InitObjects, so setting it later does not change the sizes those stores were created
        /// with.
        /// </summary>
        public int FanControlCount { get; set; }

        #endregion

        #region Constructor and Destructor Processing Function...
        
        public SmartFanConfigProfileCreator(IFanControlWrapper fanControlInterface)
            : base()
        {
            // A null wrapper leaves the count at zero and every helper null, so IsExist returns
            // false and Write and CreateNew do nothing.
            this.FanControlCount = 0;

            if (fanControlInterface == null)
            {
                return;
            }

            this.m_fanControlMgr = fanControlInterface;
            this.FanControlCount = m_fanControlMgr.FanControlCount;

            // Must come after FanControlCount is set, because the profile and calibration stores
            // are constructed with that count.
            this.InitObjects();
        }

        #endregion

        #region External Request...

        /// <summary>
        /// For each fan: load its calibration data, build smart-mode entries for newFanLevel, load
        /// the stored profile (regenerating it if loading throws), switch it to SmartFanMode with
        /// the new entries, and save it back. Returns early if any helper is missing or the count
        /// is zero.
        /// </summary>
        public void Write(SmartFanLevels newFanLevel)
        {
            if (m_fanControlMgr == null)
            {
                return;
            }

            if (m_fanProfileMgr == null)
            {
                return;
            }

            if (m_fanCalibrateDataManager == null)
            {
                return;
            }

            if (m_smartFanConfigProfileMgr == null)
            {
                return;
            }

            if (this.FanControlCount == 0)
            {
                return;
            }

            // One collection is reused for every fan; it is cleared before each read so fan i
            // never keeps speed data left over from fan i-1.
            FanSpeedDataCollection fanSpeedDatas = new FanSpeedDataCollection();

            for (int i = 0; i < this.FanControlCount; i++)
            {
                SmartFanConfig newFanConfig = new SmartFanConfig();
                SmartGuardianFanConfigCollection newSmartFanProfiles = new SmartGuardianFanConfigCollection();

                #region Retrieve Fan Speed Data from Calibrate file

                try
                {
                    if (fanSpeedDatas.Count > 0)
                    {
                        fanSpeedDatas.Clear();
                    }

                    // A failed calibration read is only logged; GetProfile still runs below with
                    // the collection as the failed read left it.
                    m_fanCalibrateDataManager.Read(i, ref fanSpeedDatas);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                #endregion

                #region Create Smart fan configured profiles

                m_smartFanConfigProfileMgr.GetProfile(newFanLevel, ref fanSpeedDatas, ref newSmartFanProfiles);

                #endregion

                #region Record a New Profile in relative fan mode

                try
                {
                    // If the stored profile for fan i cannot be read, a default one is generated
                    // and the read is retried; an exception from the retry leaves Write with the
                    // remaining fans unprocessed.
                    m_fanProfileMgr.Read(i, ref newFanConfig);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);

                    this.GenerateNewProfile(i);
                    m_fanProfileMgr.Read(i, ref newFanConfig);
                }

                // A "CPU OPT" fan with full speed enabled keeps its stored profile untouched;
                // every other fan has its mode and entries overwritten.
                if (this.CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(newFanConfig.Title) == false)
                {
                    newFanConfig.Mode = FanConfigMode.SmartFanMode;
                    // Cleared first so the new entries replace the stored ones instead of being
                    // appended to them.
                    newFanConfig.SmartModeConfig.Clear();

                    foreach (SmartGuardianFanConfig item in newSmartFanProfiles)
                    {
                        newFanConfig.SmartModeConfig.Add(item);
                    }

                    m_fanProfileMgr.Write(i, ref newFanConfig);
                }

                #endregion
            }
        }

        /// <summary>
        /// Tries a match against profiles built without calibration data first, then against
        /// profiles built from calibration data; the first result that is not Unknow wins. For
        /// example, if every stored fan matches Standard built without calibration data, Standard
        /// is returned and the second result is ignored; if neither pass matches, pLevel stays
        /// Unknow.
        /// </summary>
        public void Read(out SmartFanLevels pFanLevel)
        {
            SmartFanLevels tmpFanLevel_1 = SmartFanLevels.Unknow;
            SmartFanLevels tmpFanLevel_2 = SmartFanLevels.Unknow;

            pFanLevel = SmartFanLevels.Unknow;

            #region Check the Same Profile setting between Calibrate Data and Current File

            tmpFanLevel_1 = this.FindFanLevel(false);
            tmpFanLevel_2 = this.FindFanLevel(true);

            #endregion

            if (tmpFanLevel_1 != SmartFanLevels.Unknow)
            {
                pFanLevel = tmpFanLevel_1;
            }
            else if (tmpFanLevel_2 != SmartFanLevels.Unknow)
            {
                pFanLevel = tmpFanLevel_2;
            }
        }

        public bool IsExist()
        {
            if (m_fanProfileMgr == null)
            {
                return false;
            }

            return m_fanProfileMgr.IsExist();
        }

        /// <summary>
        /// Regenerates default profiles for all fans; any exception is swallowed by
        /// GenerateNewProfile().
        /// </summary>
        public void CreateNew()
        {
            this.GenerateNewProfile();
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Implement destructor function and initial function...

        /// <summary>
        /// Dispose(false) does nothing; with true only the profile store is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == false)
            {
                return;
            }

            if (this.m_fanProfileMgr != null)
            {
                this.m_fanProfileMgr.Dispose();
            }
        }

        /// <summary>
        /// Each helper is created only if it is still null, so calling this again keeps the
        /// existing instances.
        /// </summary>
        private void InitObjects()
        {
            if (this.m_smartFanConfigProfileMgr == null)
            {
                this.m_smartFanConfigProfileMgr = new SmartFanConfigProfileModulator();
            }

            if (this.m_fanProfileMgr == null)
            {
                this.m_fanProfileMgr = new SmartFanConfigProfileManagement(this.FanControlCount);
            }

            if (this.m_fanCalibrateDataManager == null)
            {
                this.m_fanCalibrateDataManager = new FanCalibrateDataManagement(this.FanControlCount);
            }
        }

        #endregion

        #region Internal Function...

        /// <summary>
        /// Returns a level only if every checked fan matches that same level, testing Silent,
        /// Standard, Performance, then Extreme and taking the first that matches. A fan in
        /// RpmFixedMode, a fan that matches no level, or a fan that matches a different level than
        /// earlier fans ends the scan with Unknow. For example, fan 0 matching Silent and fan 1
        /// matching Standard gives Unknow. Skipped "CPU OPT" fans do not count, so if every fan is
        /// skipped the result is Unknow.
        /// </summary>
        private SmartFanLevels FindFanLevel(bool bUsingCalibrateFile)
        {
            SmartFanLevels eLevel = SmartFanLevels.Unknow;

            if (this.m_fanProfileMgr == null)
            {
                return eLevel;
            }

            #region Check the same fan profile setting between Calibrate Data and Current File
            // Iterates over the wrapper's current count rather than the FanControlCount property.
            for (int i = 0; i < m_fanControlMgr.FanControlCount; i++)
            {
                SmartFanConfig tmpConfig = new SmartFanConfig();

                // Not wrapped in a try, so a read failure here propagates out of Read.
                m_fanProfileMgr.Read(i, ref tmpConfig);

                if (this.CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(tmpConfig.Title) == false)
                {
                    #region Only Check 2~3 Fan Control Setting and Ignore P.FAN that fan control setting is fixed in extreme mode

                    if (tmpConfig.Mode == FanConfigMode.RpmFixedMode)
                    {
                        #region RPM Fixed Mode doesn't need to check design standard of fans

                        eLevel = SmartFanLevels.Unknow;

                        break;

                        #endregion
                    }

                    if (this.CheckSameProfile(SmartFanLevels.Silent, i, bUsingCalibrateFile, ref tmpConfig))
                    {
                        if (eLevel == SmartFanLevels.Unknow)
                        {
                            eLevel = SmartFanLevels.Silent;
                        }
                        else if (eLevel == SmartFanLevels.Silent)
                        {
                            // Same level as earlier fans: keep it and move to the next fan.
                            continue;
                        }
                        else
                        {
                            eLevel = SmartFanLevels.Unknow;
                            break;
                        }
                    }
                    else if (this.CheckSameProfile(SmartFanLevels.Standard, i, bUsingCalibrateFile, ref tmpConfig))
                    {
                        if (eLevel == SmartFanLevels.Unknow)
                        {
                            eLevel = SmartFanLevels.Standard;
                        }
                        else if (eLevel == SmartFanLevels.Standard)
                        {
                            continue;
                        }
                        else
                        {
                            eLevel = SmartFanLevels.Unknow;
                            break;
                        }
                    }
                    else if (this.CheckSameProfile(SmartFanLevels.Performance, i, bUsingCalibrateFile, ref tmpConfig))
                    {
                        if (eLevel == SmartFanLevels.Unknow)
                        {
                            eLevel = SmartFanLevels.Performance;
                        }
                        else if (eLevel == SmartFanLevels.Performance)
                        {
                            continue;
                        }
                        else
                        {
                            eLevel = SmartFanLevels.Unknow;
                            break;
                        }
                    }
                    else if (this.CheckSameProfile(SmartFanLevels.Extreme, i, bUsingCalibrateFile, ref tmpConfig))
                    {
                        if (eLevel == SmartFanLevels.Unknow)
                        {
                            eLevel = SmartFanLevels.Extreme;
                        }
                        else if (eLevel == SmartFanLevels.Extreme)
                        {
                            continue;
                        }
                        else
                        {
                            eLevel = SmartFanLevels.Unknow;
                            break;
                        }
                    }
                    else
                    {
                        eLevel = SmartFanLevels.Unknow;
                        break;
                    }

                    #endregion
                }
            }
            #endregion

            return eLevel;
        }

        /// <summary>
        /// Builds the entries that fanLevel would produce for this fan, from calibration data when
        /// bUsingValibrateFile is set and that fan's calibration data exists, otherwise without
        /// data. It then compares those entries position by position with the stored ones. A stored
        /// profile needs exactly three entries, and the result is true only if all three match.
        /// </summary>
        private bool CheckSameProfile(SmartFanLevels fanLevel,
                                      int fanControlIndex,
                                      bool bUsingValibrateFile,
                                      ref SmartFanConfig pFanConfig)
        {
            bool bPassed = false;

            if (pFanConfig.Mode == FanConfigMode.RpmFixedMode)
            {
                return bPassed;
            }

            if (pFanConfig.SmartModeConfig.Count != 3)
            {
                return bPassed;
            }

            if (this.m_fanCalibrateDataManager == null)
            {
                return bPassed;
            }

            if (this.m_smartFanConfigProfileMgr == null)
            {
                return bPassed;
            }

            FanSpeedDataCollection tmpFanSpeedDatas = new FanSpeedDataCollection();
            SmartGuardianFanConfigCollection newFanProfiles = new SmartGuardianFanConfigCollection();

            if (bUsingValibrateFile && m_fanCalibrateDataManager.IsExist(fanControlIndex))
            {
                m_fanCalibrateDataManager.Read(fanControlIndex, ref tmpFanSpeedDatas);
                m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref tmpFanSpeedDatas, ref newFanProfiles);
            }
            else
            {
                m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref newFanProfiles);
            }

            // newFanProfiles[i] is read for i from 0 to 2, so the generated list must hold at
            // least three entries or indexing throws.
            for (int i = 0; i < pFanConfig.SmartModeConfig.Count; i++)
            {
                SmartGuardianFanConfig set1 = newFanProfiles[i];
                SmartGuardianFanConfig set2 = pFanConfig.SmartModeConfig[i];

                bPassed = this.CheckSameFanConfig(ref set2, ref set1);

                if (bPassed == false)
                {
                    break;
                }
            }

            return bPassed;
        }

        /// <summary>
        /// Exact equality on Slope, StartPWM, the three temperature limits, TargetZoneBoundary and
        /// DeltaTemperature; Slope is compared as a float with no tolerance, so values differing in
        /// the last digit do not match.
        /// </summary>
        private bool CheckSameFanConfig(ref SmartGuardianFanConfig src1, ref SmartGuardianFanConfig src2)
        {
            bool bPassed = false;

            if (src1.Slope != src2.Slope)
            {
                return bPassed;
            }

            if (src1.StartPWM != src2.StartPWM)
            {
                return bPassed;
            }

            if (src1.TemperatureLimitValueOfFanOff != src2.TemperatureLimitValueOfFanOff)
            {
                return bPassed;
            }

            if (src1.TemperatureLimitValueOfFanStart != src2.TemperatureLimitValueOfFanStart)
            {
                return bPassed;
            }

            if (src1.TemperatureLimitValueOfFanFullSpeed != src2.TemperatureLimitValueOfFanFullSpeed)
            {
                return bPassed;
            }

            if (src1.TargetZoneBoundary != src2.TargetZoneBoundary)
            {
                return bPassed;
            }

            if (src1.DeltaTemperature != src2.DeltaTemperature)
            {
                return bPassed;
            }

            bPassed = true;

            return bPassed;
        }

        /// <summary>
        /// The first fan that throws stops the loop and the exception is swallowed, so fans after
        /// it keep whatever profile they had.
        /// </summary>
        private void GenerateNewProfile()
        {
            if (this.FanControlCount == 0)
            {
                return;
            }

            try
            {
                for (int i = 0; i < this.FanControlCount; i++)
                {
                    this.GenerateNewProfile(i);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gathers protect values, display name, temperature input, the software-monitor flag and
        /// the speed-control mode from the wrapper, then has the store create fan i's profile from
        /// them. For a "CPU OPT" fan with full speed enabled, the Extreme-level entries from the
        /// modulator are used instead, falling back to the wrapper's protect values if Extreme
        /// yields none. Wrapper or store exceptions are rethrown to the caller.
        /// </summary>
        private void GenerateNewProfile(int fanControlIndex)
        {
            if (this.m_fanControlMgr == null)
            {
                return;
            }

            if (this.m_fanProfileMgr == null)
            {
                return;
            }

            bool bUsingPercentage_rangeBy255 = false;
            string newDisplayName = string.Empty;
            FanTemperatureInput newInput = FanTemperatureInput.Unknown;

            SmartGuardianFanConfigCollection newProtectValue = new SmartGuardianFanConfigCollection();
            FanSpeedControlModes newInterface = FanSpeedControlModes.Voltage;

            try
            {
                m_fanControlMgr.GetProtectValue(fanControlIndex, ref newProtectValue);
                m_fanControlMgr.GetFanControlDisplayName(fanControlIndex, out newDisplayName);
                m_fanControlMgr.GetTemperatureInputSelection(fanControlIndex, ref newInput);
                // The wrapper's software-monitor answer is what CreateNew receives as the
                // percentage/255-range flag.
                bUsingPercentage_rangeBy255 = m_fanControlMgr.IsRequireSoftwareMonitor(fanControlIndex);
                m_fanControlMgr.GetFanSpeedControlMode(fanControlIndex, out newInterface);

                #region Create a New Profile that it depends on the product design

                if (this.CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(newDisplayName) == false)
                {
                    m_fanProfileMgr.CreateNew(fanControlIndex, bUsingPercentage_rangeBy255, newDisplayName, newInterface, newInput, ref newProtectValue);
                }
                else
                {
                    SmartGuardianFanConfigCollection protectValue = new SmartGuardianFanConfigCollection();

                    m_smartFanConfigProfileMgr.GetProfile(SmartFanLevels.Extreme, ref protectValue);

                    if (protectValue.Count > 0)
                    {
                        m_fanProfileMgr.CreateNew(fanControlIndex,
                            bUsingPercentage_rangeBy255,
                            newDisplayName,
                            newInterface,
                            newInput,
                            ref protectValue);
                    }
                    else
                    {
                        m_fanProfileMgr.CreateNew(fanControlIndex,
                            bUsingPercentage_rangeBy255,
                            newDisplayName,
                            newInterface,
                            newInput,
                            ref newProtectValue);
                    }
                }

                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True only when the title equals "CPU OPT" ignoring case (invariant culture) and
        /// AppClientRequest reports the option enabled. A null or empty title returns false at
        /// once, a whitespace title fails the comparison, and any AppClientRequest exception also
        /// gives false.
        /// </summary>
        private bool CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(string fanControlTitle)
        {
            bool bEnable = false;
            
            if (string.IsNullOrEmpty(fanControlTitle) && string.IsNullOrWhiteSpace(fanControlTitle))
            {
                return bEnable;
            }

            if (string.Compare(fanControlTitle, "CPU OPT", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return bEnable;
            }
            
            try
            {
                AppClientRequest appClientRequest = new AppClientRequest();
                bEnable = appClientRequest.IsEnable4CPUOPTFanAlwaysFullSpeed();
            }
            catch
            {
                bEnable = false;
            }

            return bEnable;
        }

        #endregion
    }
}
