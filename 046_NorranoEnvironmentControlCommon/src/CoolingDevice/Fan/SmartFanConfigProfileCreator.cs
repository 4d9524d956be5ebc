/*
 * Writes per-fan smart fan profiles for a chosen fan level and works out which level the stored
 * profiles currently match. The hardware wrapper supplies the fan count and the per-fan defaults.
 * The modulator turns a level, optionally with calibration speed data, into the expected curve
 * entries, and the profile manager reads, writes and creates the stored per-fan configurations.
 * Write puts the level's entries into every fan's stored profile, while Read rebuilds each level's
 * entries and compares them with what is stored. With a null wrapper no helpers are created, so
 * the public methods return early or report Unknow.
 */
using System;
using Norrano.EnvironmentControl.Common;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanConfigProfileChangedEventArgs :
        EventArgs
    {
        public int Index
        {
            get;
            set;
        }
    }

    public class SmartFanConfigProfileCreator
        : IDisposable
    {
        /// <summary>
        /// Null only when the constructor got no wrapper, and then the three helpers below also
        /// stay null because InitObjects is skipped.
        /// </summary>
        private IFanControlWrapper m_fanControlMgr;
        private SmartFanConfigProfileModulator m_smartFanConfigProfileMgr;
        private SmartFanConfigProfileManager m_fanProfileMgr;
        private FanCalibrateDataManager m_fanCalibrateDataMgr;

        public SmartFanConfigProfileCreator(IFanControlWrapper fanControlInterface)
        {
            // Set before the null check so that a creator built without a wrapper reports zero
            // fans.
            this.FanControlCount = 0;

            if (fanControlInterface == null)
            {
                return;
            }

            this.m_fanControlMgr = fanControlInterface;
            this.FanControlCount = this.m_fanControlMgr.FanControlCount;
            this.InitObjects();
        }

        public int FanControlCount
        {
            get;
            set;
        }

        /// <summary>
        /// Applies the curve entries of newFanLevel to every fan and saves each fan's profile in
        /// smart mode. Nothing is written unless all helpers exist and at least one fan is known.
        /// </summary>
        public void Write(SmartFanLevels newFanLevel)
        {
            if (this.m_fanControlMgr == null)
            {
                return;
            }
            if (this.m_fanProfileMgr == null)
            {
                return;
            }
            if (this.m_fanCalibrateDataMgr == null)
            {
                return;
            }
            if (this.m_smartFanConfigProfileMgr == null)
            {
                return;
            }
            if (this.FanControlCount == 0)
            {
                return;
            }

            // One collection serves all fans and is cleared before each calibration read, so one
            // fan's speed data is not carried into the next fan's profile.
            FanSpeedDataCollection fanDynamicData = new FanSpeedDataCollection();

            for (int i = 0; i < this.FanControlCount; i++)
            {
                SmartFanConfig modeConfig = new SmartFanConfig();
                SmartGuardianFanConfigCollection profileForWrite = new SmartGuardianFanConfigCollection();

                try
                {
                    if (fanDynamicData.Count > 0)
                    {
                        fanDynamicData.Clear();
                    }

                    // A failed calibration read is only logged, and the profile is then built from
                    // whatever the collection holds, which may be nothing.
                    this.m_fanCalibrateDataMgr.Read(i, ref fanDynamicData);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                this.m_smartFanConfigProfileMgr.GetProfile(newFanLevel, ref fanDynamicData, ref profileForWrite);
            
                // If the stored profile cannot be read, a fresh one is generated from the hardware
                // defaults and read again. An exception during that retry is not caught and leaves
                // Write.
                try
                {
                    this.m_fanProfileMgr.Read(i, ref modeConfig);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);

                    this.GenerateNewProfile(i);
                    this.m_fanProfileMgr.Read(i, ref modeConfig);
                }
                
                // Only the mode and the smart entries change; the mode is set to smart mode and
                // the old smart entries are replaced in full. The other settings read from the
                // stored profile are written back as they were.
                modeConfig.Mode = FanConfigMode.SmartFanMode;
                modeConfig.SmartModeConfig.Clear();

                foreach (var smartModeConfig in profileForWrite)
                {
                    modeConfig.SmartModeConfig.Add(smartModeConfig);
                }
                
                this.m_fanProfileMgr.Write(i, ref modeConfig);
            }
        }

        /// <summary>
        /// Prefers a match against the built-in level curves and falls back to curves derived from
        /// each fan's calibration data. pFanLevel stays Unknow when neither matches.
        /// </summary>
        public void Read(out SmartFanLevels pFanLevel)
        {
            pFanLevel = SmartFanLevels.Unknow;

            SmartFanLevels NorranoFanLevel = SmartFanLevels.Unknow;
            SmartFanLevels RealTimeLevel = SmartFanLevels.Unknow;

            NorranoFanLevel = this.FindFanLevel(false);
            RealTimeLevel = this.FindFanLevel(true);

            if (NorranoFanLevel != SmartFanLevels.Unknow)
            {
                pFanLevel = NorranoFanLevel;
            }
            else if (RealTimeLevel != SmartFanLevels.Unknow)
            {
                pFanLevel = RealTimeLevel;
            }
            else
            {
                return;
            }
        }

        public bool IsExist()
        {
            if (this.m_fanProfileMgr == null)
            {
                return false;
            }

            return this.m_fanProfileMgr.IsExist();
        }

        public void CreateNew()
        {
            this.GenerateNewProfile();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Private Methods

        /// <summary>
        /// Only the profile manager is disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_fanProfileMgr != null)
                {
                    this.m_fanProfileMgr.Dispose();
                }
            }
        }

        /// <summary>
        /// Each helper is created only if it is still null. The two managers are sized by
        /// FanControlCount, so the count must be set before this runs.
        /// </summary>
        private void InitObjects()
        {
            if (this.m_smartFanConfigProfileMgr == null)
            {
                this.m_smartFanConfigProfileMgr = new SmartFanConfigProfileModulator();
            }
            if (this.m_fanProfileMgr == null)
            {
                this.m_fanProfileMgr = new SmartFanConfigProfileManager(this.FanControlCount);
            }
            if (this.m_fanCalibrateDataMgr == null)
            {
                this.m_fanCalibrateDataMgr = new FanCalibrateDataManager(this.FanControlCount);
            }
        }

        /// <summary>
        /// Returns the single level that every fan's stored profile matches. Each fan is tested
        /// against Silent, Standard, Performance and Extreme in that order and takes the first
        /// match. The result is Unknow when a fan is in fixed mode, matches no level, or matches a
        /// different level from an earlier fan, and also when there are no fans. Example: fans
        /// matching Standard and Standard give Standard, while Standard then Silent give Unknow.
        /// </summary>
        private SmartFanLevels FindFanLevel(bool bUsingCalibrateFile)
        {
            SmartFanLevels currentFanLevel = SmartFanLevels.Unknow;

            if (this.m_fanProfileMgr == null)
            {
                return currentFanLevel;
            }

            // Exceptions from reading a stored profile are not caught here, so they reach the
            // caller of Read.
            for (int i = 0; i < this.m_fanControlMgr.FanControlCount; i++)
            {
                SmartFanConfig fanConfig = new SmartFanConfig();

                this.m_fanProfileMgr.Read(i, ref fanConfig);

                if (fanConfig.Mode == FanConfigMode.RpmFixedMode)
                {
                    currentFanLevel = SmartFanLevels.Unknow;
                    break;
                }

                if (this.CheckSameProfile(SmartFanLevels.Silent, i, bUsingCalibrateFile, ref fanConfig))
                {
                    if (currentFanLevel == SmartFanLevels.Unknow)
                    {
                        currentFanLevel = SmartFanLevels.Silent;
                    }
                    else if (currentFanLevel == SmartFanLevels.Silent)
                    {
                        continue;
                    }
                    else
                    {
                        currentFanLevel = SmartFanLevels.Unknow;
                        break;
                    }

                    continue;
                }
                if (this.CheckSameProfile(SmartFanLevels.Standard, i, bUsingCalibrateFile, ref fanConfig))
                {
                    if (currentFanLevel == SmartFanLevels.Unknow)
                    {
                        currentFanLevel = SmartFanLevels.Standard;
                    }
                    else if (currentFanLevel == SmartFanLevels.Standard)
                    {
                        continue;
                    }
                    else
                    {
                        currentFanLevel = SmartFanLevels.Unknow;
                        break;
                    }

                    continue;
                }
                if (this.CheckSameProfile(SmartFanLevels.Performance, i, bUsingCalibrateFile, ref fanConfig))
                {
                    if (currentFanLevel == SmartFanLevels.Unknow)
                    {
                        currentFanLevel = SmartFanLevels.Performance;
                    }
                    else if (currentFanLevel == SmartFanLevels.Performance)
                    {
                        continue;
                    }
                    else
                    {
                        currentFanLevel = SmartFanLevels.Unknow;
                        break;
                    }

                    continue;

                }
                if (this.CheckSameProfile(SmartFanLevels.Extreme, i, bUsingCalibrateFile, ref fanConfig))
                {
                    if (currentFanLevel == SmartFanLevels.Unknow)
                    {
                        currentFanLevel = SmartFanLevels.Extreme;
                    }
                    else if (currentFanLevel == SmartFanLevels.Extreme)
                    {
                        continue;
                    }
                    else
                    {
                        currentFanLevel = SmartFanLevels.Unknow;
                        break;
                    }

                    continue;
                }

                currentFanLevel = SmartFanLevels.Unknow;
                break;
            }

            return currentFanLevel;
        }

        /// <summary>
        /// Rebuilds the expected entries for fanLevel and compares them by position with the stored
        /// smart entries. The stored profile must have exactly three entries. The calibrated curve
        /// is the reference only when it is requested and a calibration file exists for this fan;
        /// otherwise the level's built-in curve is used.
        /// </summary>
        private bool CheckSameProfile(SmartFanLevels fanLevel, int fanControlIndex, bool bUsingValibrateFile, ref SmartFanConfig pFanConfig)
        {
            bool bResult = false;

            if (pFanConfig.Mode == FanConfigMode.RpmFixedMode)
            {
                return bResult;
            }
            if (pFanConfig.SmartModeConfig.Count != 3)
            {
                return bResult;
            }
            if (this.m_fanCalibrateDataMgr == null)
            {
                return bResult;
            }
            if (this.m_smartFanConfigProfileMgr == null)
            {
                return bResult;
            }

            FanSpeedDataCollection fanDynamicData = new FanSpeedDataCollection();
            SmartGuardianFanConfigCollection profileForWrite = new SmartGuardianFanConfigCollection();

            if (bUsingValibrateFile && this.m_fanCalibrateDataMgr.IsExist(fanControlIndex))
            {
                this.m_fanCalibrateDataMgr.Read(fanControlIndex, ref fanDynamicData);
                this.m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref fanDynamicData, ref profileForWrite);
            }
            else
            {
                this.m_smartFanConfigProfileMgr.GetProfile(fanLevel, ref profileForWrite);
            }

            SmartGuardianFanConfig src1;
            SmartGuardianFanConfig src2;

            // Stops at the first mismatch; each stored entry is compared only with the reference
            // entry at the same index.
            for (int i = 0; i < pFanConfig.SmartModeConfig.Count; i++)
            {
                src1 = profileForWrite[i];
                src2 = pFanConfig.SmartModeConfig[i];

                bResult = this.CheckSameFanConfig(ref src2, ref src1);

                if (bResult == false)
                {
                    break;
                }
            }

            return bResult;
        }
        
        /// <summary>
        /// Compares seven curve fields with exact equality; FanSpeed is not part of this
        /// comparison.
        /// </summary>
        private bool CheckSameFanConfig(ref SmartGuardianFanConfig src1, ref SmartGuardianFanConfig src2)
        {
            bool bResult = false;

            if (src1.Slope != src2.Slope)
            {
                return bResult;
            }
            if (src1.StartPWM != src2.StartPWM)
            {
                return bResult;
            }
            if (src1.TemperatureLimitValueOfFanOff != src2.TemperatureLimitValueOfFanOff)
            {
                return bResult;
            }
            if (src1.TemperatureLimitValueOfFanStart != src2.TemperatureLimitValueOfFanStart)
            {
                return bResult;
            }
            if (src1.TemperatureLimitValueOfFanFullSpeed != src2.TemperatureLimitValueOfFanFullSpeed)
            {
                return bResult;
            }
            if (src1.TargetZoneBoundary != src2.TargetZoneBoundary)
            {
                return bResult;
            }
            if (src1.DeltaTemperature != src2.DeltaTemperature)
            {
                return bResult;
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Creates default profiles for the fans in index order. Any exception ends the loop and is
        /// swallowed, so fans after a failing one get no new profile and CreateNew reports nothing.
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
        /// Collects the fan's protect values, display name, temperature input, software-monitor
        /// flag and speed control mode from the wrapper. The profile manager then creates the
        /// stored profile from them. Exceptions from any of these calls reach the caller.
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

            bool bIsRequireSwMonitor = false;
            string displayName = string.Empty;
            FanTemperatureInput tempInputSelection = FanTemperatureInput.Unknown;
            SmartGuardianFanConfigCollection quiteConfig = new SmartGuardianFanConfigCollection();
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.Voltage;

            try
            {
                this.m_fanControlMgr.GetProtectValue(fanControlIndex, ref quiteConfig);
                this.m_fanControlMgr.GetFanControlDisplayName(fanControlIndex, out displayName);
                this.m_fanControlMgr.GetTemperatureInputSelection(fanControlIndex, ref tempInputSelection);
                bIsRequireSwMonitor = this.m_fanControlMgr.IsRequireSoftwareMonitor(fanControlIndex);
                this.m_fanControlMgr.GetFanSpeedControlMode(fanControlIndex, out fanSpeedControlMode);

                this.m_fanProfileMgr.CreateNew(fanControlIndex, bIsRequireSwMonitor, displayName, fanSpeedControlMode, tempInputSelection, ref quiteConfig);
            }
            catch
            {
                throw;
            }
        }
        
        #endregion
    }
}
