/*
 * Converts a chosen smart fan level into per-fan smart-mode curve settings and saves them, and
 * works out the current level from the saved settings. The constructor takes the fan control
 * interface, copies its fan count and creates three helpers: a modulator that builds curves for a
 * level, optionally using calibration data; a profile store; and a calibration store. Write loops
 * over the fans, builds each curve from that fan's calibration data and writes it into the fan's
 * stored config, creating a default config first if reading fails. Read compares the stored curves
 * with the level curves, first without calibration and then with it. A fan titled "CPU OPT" is
 * left alone when the client preference for it is on.
 */
using System;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    public class SmartFanConfigProfileCreator : IDisposable
    {
        /// <summary>
        /// Set only by the constructor. When it is null, the helpers are never created, so Write,
        /// CreateNew and Read do nothing and leave the level unknown, and IsExist returns false.
        /// </summary>
        private IFanControlWrapper m_fanControlMgr = null;
        private SmartFanConfigProfileModulator m_smartFanConfigProfileMgr = null;
        private SmartFanConfigProfileManagement m_fanProfileMgr = null;
        private FanCalibrateDataManagement m_fanCalibrateDataManager = null;

        /// <summary>
        /// A null interface leaves FanControlCount at 0 and every helper null.
        /// </summary>
        public SmartFanConfigProfileCreator(IFanControlWrapper fanControlInterface)
        {
            FanControlCount = 0;
            
            if (fanControlInterface == null)
                return;

            m_fanControlMgr = fanControlInterface;

            // The count must be set before InitObjects, because both stores are built with it.
            FanControlCount = m_fanControlMgr.FanControlCount;

            InitObjects();
        }

        /// <summary>
        /// Write and GenerateNewProfile loop up to this value, while FindFanLevel loops up to the
        /// interface's own count. The stores get the count only once, at construction.
        /// </summary>
        public int FanControlCount { get; set; }

        /// <summary>
        /// Does nothing if any helper is missing or the fan count is zero.
        /// </summary>
        public void Write(SmartFanLevels newFanLevel)
        {
            if (m_fanControlMgr == null)
                return;

            if (m_fanProfileMgr == null)
                return;

            if (m_fanCalibrateDataManager == null)
                return;

            if (m_smartFanConfigProfileMgr == null)
                return;

            if (FanControlCount == 0)
                return;

            // One collection is reused for every fan and is cleared before each read, so
            // calibration points from one fan cannot leak into the next.
            FanSpeedDataCollection fanSpeedDataCalibrateCollection = new FanSpeedDataCollection();

            for (int i = 0; i < FanControlCount; i++)
            {
                SmartFanConfig smartFanConfig = new SmartFanConfig();
                SmartGuardianFanConfigCollection newconfig = new SmartGuardianFanConfigCollection();

                try
                {
                    if (fanSpeedDataCalibrateCollection.Count > 0)
                        fanSpeedDataCalibrateCollection.Clear();

                    m_fanCalibrateDataManager.Read(i, ref fanSpeedDataCalibrateCollection);
                }
                catch (Exception e)
                {
                    // A calibration read failure is only logged, and the curve is still built from
                    // whatever the collection then holds.
                    System.Console.WriteLine(e);
                }

                // Fills newconfig with the curve for the requested level, shaped by this fan's
                // calibration points.
                m_smartFanConfigProfileMgr.GetProfile(newFanLevel, ref fanSpeedDataCalibrateCollection, ref newconfig);

                try
                {
                    m_fanProfileMgr.Read(i, ref smartFanConfig);                
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e);
                    // If the stored config cannot be read, a default profile is created for this
                    // fan and read again. A second failure, or a failure while creating the
                    // profile, escapes from Write.
                    GenerateNewProfile(i);
                    m_fanProfileMgr.Read(i, ref smartFanConfig);
                }

                // A "CPU OPT" fan with the full-speed client preference on is skipped, so its
                // stored config is not rewritten.
                if (CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(smartFanConfig.Title) == false)
                {
                    // Forces smart mode and replaces all the old smart-mode points with the new
                    // curve, rather than merging them.
                    smartFanConfig.Mode = FanConfigMode.SmartFanMode;
                    smartFanConfig.SmartModeConfig.Clear();
                    foreach (SmartGuardianFanConfig config in newconfig)
                    {
                        smartFanConfig.SmartModeConfig.Add(config);
                    }

                    m_fanProfileMgr.Write(i, ref smartFanConfig);

                }
            }        
        }

        /// <summary>
        /// Both comparisons always run. The uncalibrated result wins if it is known, otherwise the
        /// calibrated one is used. For example, if the stored curves match Standard only when
        /// calibration is applied, the first gives Unknow and the second gives Standard.
        /// </summary>
        public void Read(out SmartFanLevels pFanLevel)
        {
            pFanLevel = SmartFanLevels.Unknow;

            SmartFanLevels fanLevel_1 = SmartFanLevels.Unknow;
            SmartFanLevels fanLevel_2 = SmartFanLevels.Unknow;

            fanLevel_1 = FindFanLevel(false);
            fanLevel_2 = FindFanLevel(true);

            if (fanLevel_1 != SmartFanLevels.Unknow)
            {
                pFanLevel = fanLevel_1;
                return;
            }

            if (fanLevel_2 != SmartFanLevels.Unknow)
            {
                pFanLevel = fanLevel_2;
                return;
            }
        }

        public bool IsExist()
        {
            if (m_fanProfileMgr == null)
                return false;

            return m_fanProfileMgr.IsExist();
        }

        public void CreateNew()
        {
            // A failure on one fan silently stops profile creation for the fans after it, because
            // GenerateNewProfile() swallows the exception.
            GenerateNewProfile();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the profile store is disposed; the modulator and calibration store are not.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fanProfileMgr != null)
                    m_fanProfileMgr.Dispose();
            }
        }

        /// <summary>
        /// The null checks mean a second call keeps the existing helpers instead of replacing them.
        /// </summary>
        private void InitObjects()
        {
            if (m_smartFanConfigProfileMgr == null)
                m_smartFanConfigProfileMgr = new SmartFanConfigProfileModulator();

            if (m_fanProfileMgr == null)
                m_fanProfileMgr = new SmartFanConfigProfileManagement(FanControlCount);

            if (m_fanCalibrateDataManager == null)
                m_fanCalibrateDataManager = new FanCalibrateDataManagement(FanControlCount);
        }

        /// <summary>
        /// Every fan that is checked must match the same level. For example, Silent and Silent
        /// gives Silent, but Silent and Standard gives Unknow. A manual-mode fan, or a fan that
        /// matches no level, also gives Unknow. "CPU OPT" fans under the preference are skipped, so
        /// if every fan is skipped or there are no fans, the result stays Unknow. Levels are tried
        /// in the order Silent, Standard, Performance, Extreme, and the first one that matches a
        /// fan is used for it.
        /// </summary>
        private SmartFanLevels FindFanLevel(bool bUsingCalibrateFile)
        {
            SmartFanLevels fanLevel = SmartFanLevels.Unknow;

            if (m_fanProfileMgr == null)
                return fanLevel;

            // m_fanControlMgr is never null here, because the constructor creates the profile
            // store only after setting it.
            for (int fanControlIndex=0; fanControlIndex < m_fanControlMgr.FanControlCount; fanControlIndex++)
            {
                SmartFanConfig fanConfig_ToBeCheck = new SmartFanConfig();

                // Unlike Write, any exception from this read goes straight to the caller.
                m_fanProfileMgr.Read(fanControlIndex, ref fanConfig_ToBeCheck);

                if (CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(fanConfig_ToBeCheck.Title))
                {
                    continue;
                }

                if (fanConfig_ToBeCheck.Mode == FanConfigMode.ManualMode)
                {
                    fanLevel = SmartFanLevels.Unknow;
                    break;
                }

                if (CheckSameProfile(SmartFanLevels.Silent, fanControlIndex, bUsingCalibrateFile, ref fanConfig_ToBeCheck))
                {
                    if (fanLevel == SmartFanLevels.Unknow)
                    {
                        fanLevel = SmartFanLevels.Silent;
                    }
                    else
                    {
                        if (fanLevel != SmartFanLevels.Silent)
                        {
                            fanLevel = SmartFanLevels.Unknow;
                            break;
                        }

                        continue;
                    }
                    
                }
                else if (CheckSameProfile(SmartFanLevels.Standard, fanControlIndex, bUsingCalibrateFile, ref fanConfig_ToBeCheck))
                {
                    if (fanLevel == SmartFanLevels.Unknow)
                    {
                        fanLevel = SmartFanLevels.Standard;
                    }
                    else
                    {
                        if (fanLevel != SmartFanLevels.Standard)
                        {
                            fanLevel = SmartFanLevels.Unknow;
                            break;
                        }

                        continue;
                    }
                }
                else if (CheckSameProfile(SmartFanLevels.Performance, fanControlIndex, bUsingCalibrateFile, ref fanConfig_ToBeCheck))
                {
                    if (fanLevel == SmartFanLevels.Unknow)
                    {
                        fanLevel = SmartFanLevels.Performance;
                    }
                    else
                    {
                        if (fanLevel != SmartFanLevels.Performance)
                        {
                            fanLevel = SmartFanLevels.Unknow;
                            break;
                        }

                        continue;
                    }
                }
                else if (CheckSameProfile(SmartFanLevels.Extreme, fanControlIndex, bUsingCalibrateFile, ref fanConfig_ToBeCheck))
                {
                    if (fanLevel == SmartFanLevels.Unknow)
                    {
                        fanLevel = SmartFanLevels.Extreme;
                    }
                    else
                    {
                        if (fanLevel != SmartFanLevels.Extreme)
                        {
                            fanLevel = SmartFanLevels.Unknow;
                            break;
                        }

                        continue;
                    }
                }
                else
                {
                    fanLevel = SmartFanLevels.Unknow;
                    break;
                }

            }

            return fanLevel;
        }

        /// <summary>
        /// Returns true only for a smart-mode config with exactly three points that equal, position
        /// by position, the curve generated for the given level. If calibration is requested but
        /// this fan has no calibration data, the uncalibrated curve is used, so both passes of Read
        /// then compare against the same curve.
        /// </summary>
        private bool CheckSameProfile(SmartFanLevels fanLevel, int fanControlIndex, bool bUsingValibrateFile, ref SmartFanConfig pFanConfig)
        {
            bool bIsSameProfile = false;

            if (pFanConfig.Mode == FanConfigMode.ManualMode)
                return bIsSameProfile;

            if(pFanConfig.SmartModeConfig.Count != 3)
                return bIsSameProfile;

            if (m_fanCalibrateDataManager == null)
                return bIsSameProfile;

            if (m_smartFanConfigProfileMgr == null)
                return bIsSameProfile;

            FanSpeedDataCollection fanSpeedDataCalibrateCollection = new FanSpeedDataCollection();
            SmartGuardianFanConfigCollection newconfig = new SmartGuardianFanConfigCollection();

            if (bUsingValibrateFile && m_fanCalibrateDataManager.IsExist(fanControlIndex))
            {
                m_fanCalibrateDataManager.Read(fanControlIndex, ref fanSpeedDataCalibrateCollection);

                m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref fanSpeedDataCalibrateCollection, ref newconfig);
            }
            else
            {
                m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref newconfig);
            }

            // Stops at the first point that differs, so true means all three points matched.
            for (int i = 0; i < pFanConfig.SmartModeConfig.Count; i++)
            {
                SmartGuardianFanConfig configFromRegistry = pFanConfig.SmartModeConfig.ElementAt(i);
                SmartGuardianFanConfig config = newconfig.ElementAt(i);

                bIsSameProfile = CheckSameFanConfig(ref configFromRegistry, ref config);
                if (bIsSameProfile == false)
                    break;
            }

            return bIsSameProfile;
        }

        /// <summary>
        /// Returns true only when all seven curve fields are exactly equal; the first difference
        /// returns false.
        /// </summary>
        private bool CheckSameFanConfig(ref SmartGuardianFanConfig src1, ref SmartGuardianFanConfig src2)
        {
            bool bIsSameConfig = false;

            if (src1.Slope != src2.Slope)
                return bIsSameConfig;

            if (src1.StartPWM != src2.StartPWM)
                return bIsSameConfig;

            if (src1.TemperatureLimitValueOfFanOff != src2.TemperatureLimitValueOfFanOff)
                return bIsSameConfig;

            if (src1.TemperatureLimitValueOfFanStart != src2.TemperatureLimitValueOfFanStart)
                return bIsSameConfig;

            if (src1.TemperatureLimitValueOfFanFullSpeed != src2.TemperatureLimitValueOfFanFullSpeed)
                return bIsSameConfig;

            if (src1.TargetZoneBoundary != src2.TargetZoneBoundary)
                return bIsSameConfig;

            if (src1.DeltaTemperature != src2.DeltaTemperature)
                return bIsSameConfig;

            bIsSameConfig = true;

            return bIsSameConfig;
        }

        /// <summary>
        /// Loops over every fan, but any exception ends the loop and is discarded.
        /// </summary>
        private void GenerateNewProfile()
        {
            if (FanControlCount == 0)
                return;

            try
            {
                for (int i = 0; i < FanControlCount; i++)
                {
                    GenerateNewProfile(i);
                }
            }
            catch { }
        }

        /// <summary>
        /// Collects the fan's protection curve, display name, temperature input, software-monitor
        /// requirement and speed control mode from the interface, and passes them to the store.
        /// Exceptions are rethrown to the caller.
        /// </summary>
        private void GenerateNewProfile(int fanControlIndex)
        {
            if (m_fanControlMgr == null)
                return;

            if (m_fanProfileMgr == null)
                return;

            bool bIsAutoDetectMode = false;
            string fanControlDisplayName = string.Empty;
            FanTemperatureInput tempInput = FanTemperatureInput.CPU;
            SmartGuardianFanConfigCollection configCollection = new SmartGuardianFanConfigCollection();
            FanSpeedControlModes fanSpeedControlModes = FanSpeedControlModes.Auto;

            try
            {
                m_fanControlMgr.GetProtectValue(fanControlIndex, ref configCollection);
                m_fanControlMgr.GetFanControlDisplayName(fanControlIndex, out fanControlDisplayName);
                m_fanControlMgr.GetTemperatureInputSelection(fanControlIndex, ref tempInput);
                bIsAutoDetectMode = m_fanControlMgr.IsRequireSoftwareMonitor(fanControlIndex);
                m_fanControlMgr.GetFanSpeedControlMode(fanControlIndex, out fanSpeedControlModes);

                // Normal fans are created with their protection values as the curve. A "CPU OPT"
                // fan under the preference gets the Extreme curve instead, or the protection
                // values if that curve comes back empty.
                if (CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(fanControlDisplayName) == false)
                {
                    m_fanProfileMgr.CreateNew(fanControlIndex,
                        bIsAutoDetectMode,
                        fanControlDisplayName,
                        fanSpeedControlModes,
                        tempInput,
                        ref configCollection);
                }
                else
                {
                    SmartGuardianFanConfigCollection newconfig = new SmartGuardianFanConfigCollection();

                    m_smartFanConfigProfileMgr.GetProfile(SmartFanLevels.Extreme, ref newconfig);
                    if (newconfig.Count > 0)
                    {
                        m_fanProfileMgr.CreateNew(fanControlIndex,
                            bIsAutoDetectMode,
                            fanControlDisplayName,
                            fanSpeedControlModes,
                            tempInput,
                            ref newconfig);
                    }
                    else 
                    {
                        m_fanProfileMgr.CreateNew(fanControlIndex,
                            bIsAutoDetectMode,
                            fanControlDisplayName,
                            fanSpeedControlModes,
                            tempInput,
                            ref configCollection);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True only when the title equals "CPU OPT", ignoring case under invariant culture, and
        /// the client preference reports it enabled. A null or empty title, a different title, or
        /// an exception while reading the preference all give false.
        /// </summary>
        private bool CheckEnable4CPUOPTFanAlwaysFullSpeed4ClientRequest(string fanControlTitle)
        {
            bool bEnable = false;

            if (string.IsNullOrEmpty(fanControlTitle) && string.IsNullOrWhiteSpace(fanControlTitle))
                return bEnable;

            if (string.Compare(fanControlTitle, "CPU OPT", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                return bEnable;

            try
            {
                // A new preference object is created on every call, so the setting is looked up
                // again each time rather than cached.
                Norrano.SIV.Profile.Preferences.AppClientRequest appClientRequest = new Norrano.SIV.Profile.Preferences.AppClientRequest();
                bEnable = appClientRequest.IsEnable4CPUOPTFanAlwaysFullSpeed();
            }
            catch 
            {
                bEnable = false;
            }

            return bEnable;
        }
    }
}
