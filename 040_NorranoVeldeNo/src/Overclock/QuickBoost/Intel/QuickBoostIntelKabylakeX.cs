/*
 * Reports and applies a quick-boost level on boards whose chipset query returns the Z200 series,
 * and only when the processor's flex ratio exceeds 2. GetLevel and SetLevel_RealTime both run
 * their work between UnlockPowerManagement and LockPowerManagement, which temporarily unlock five
 * lock identifiers through IRPPasswordKeeper and then relock only those this call opened. The
 * current level is worked out from three readings: the first core-ratio entry compared against its
 * default plus fractions of the flex ratio, the CPU load-line index, and the offset of the V_VID
 * voltage entry from its default. The derived level is stored in the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.WinRegistry;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;


namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    internal class QuickBoostIntelKabylakeX : QuickBoostIntelSkylake
    {
        #region -   Data Member   -
        /// <summary>
        /// Turns the load-line TuningConfigData list into a ControlConfigDataCollection so its
        /// current and default indices can be compared; created lazily if still null.
        /// </summary>
        protected TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Source of the power-protection voltage entries used by the load-line check; created on
        /// first use there.
        /// </summary>
        protected PowerProtectionControl m_powerControl;

        /// <summary>
        /// Supplies the voltage configuration read by Check_DVID_Level; created with no arguments
        /// there if nothing set it earlier.
        /// </summary>
        protected OverclockBasicControl m_overclockBasicMgr;
        #endregion  //  -   Data Member   -

        #region -   Constructors   -
        /// <summary>
        /// Passes null managers to the base, so the base constructor decides which managers to
        /// create.
        /// </summary>
        public QuickBoostIntelKabylakeX() : this(null, null) { }

        /// <summary>
        /// After the base constructor has run, support is decided from the chipset series plus the
        /// flex ratio; see CheckSupportStatus.
        /// </summary>
        public QuickBoostIntelKabylakeX(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager) : base(oOverclockBasicManager, oOverclockAdvancedManager)
        {
            SeriesChipsets oChipset = 0;
            Motherboard.GetSeriesChipsets(ref oChipset);

            IsSupport = CheckSupportStatus(oChipset);
        }
        #endregion  //  -   Constructors   -

        #region -   Inherited Methods   -
        /// <summary>
        /// The return values of unlock and lock are ignored, so the level is read even if some
        /// identifiers stayed locked.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            bool bOriginalLockStatus74 = false;
            bool bOriginalLockStatus76 = false;
            bool bOriginalLockStatus78 = false;
            bool bOriginalLockStatus7A = false;
            bool bOriginalLockStatus7E = false;
            UnlockPowerManagement(out bOriginalLockStatus74, out bOriginalLockStatus76, out bOriginalLockStatus78, out bOriginalLockStatus7A, out bOriginalLockStatus7E);

            RetrieveCurrentLevel(out pLevel);

            // Receives the flags as Unlock adjusted them, so only identifiers this call actually
            // unlocked are relocked.
            LockPowerManagement(bOriginalLockStatus74, bOriginalLockStatus76, bOriginalLockStatus78, bOriginalLockStatus7A, bOriginalLockStatus7E);
        }

        /// <summary>
        /// Uses the same unlock, work, relock sequence as GetLevel, with the base class's
        /// UpdateNewLevel_RealTime as the work step.
        /// </summary>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            bool bOriginalLockStatus74 = false;
            bool bOriginalLockStatus76 = false;
            bool bOriginalLockStatus78 = false;
            bool bOriginalLockStatus7A = false;
            bool bOriginalLockStatus7E = false;
            UnlockPowerManagement(out bOriginalLockStatus74, out bOriginalLockStatus76, out bOriginalLockStatus78, out bOriginalLockStatus7A, out bOriginalLockStatus7E);

            UpdateNewLevel_RealTime(newLevel);

            LockPowerManagement(bOriginalLockStatus74, bOriginalLockStatus76, bOriginalLockStatus78, bOriginalLockStatus7A, bOriginalLockStatus7E);
        }
        #endregion  //  -   Inherited Methods   -

        #region -   Protected Methods   -
        /// <summary>
        /// Classifies the current tuning state into a QuickBoostLevels value and records it under
        /// REG_QB_CURRENT_LEVEL.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            Int32 nFromRegValue = 0;
            uint nCpuFlexRatio = 0;
            List<TuningConfigData> ezSetupConfigs_CpuRatio;
            List<TuningConfigData> ezSetupConfigs_CpuVcore;
            QuickBoostLevels nCpuLoadLinelLevel = 0;
            QuickBoostLevels nDVIDLevel = 0;

            pLevel = 0;

            if (this.m_overclockAdvancedMgr == null)
            {
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl();
            }
            
            if (this.m_registryKeyManager == null)
            {
                this.m_registryKeyManager = new RegistryKeyHandle();
            }

            try
            {
                ezSetupConfigs_CpuRatio = new List<TuningConfigData>();
                this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref ezSetupConfigs_CpuRatio);

                if (ezSetupConfigs_CpuRatio.Count == 0)
                {
                    // An early return here or below skips the registry write at the end, leaving
                    // pLevel at 0 and the stored value unchanged.
                    return;
                }

                ezSetupConfigs_CpuVcore = new List<TuningConfigData>();
                this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Voltage, ref ezSetupConfigs_CpuVcore);

                if (ezSetupConfigs_CpuVcore.Count == 0)
                {
                    return;
                }

                Check_CPULoadLine_Level(out nCpuLoadLinelLevel);
                Check_DVID_Level(out nDVIDLevel);

                // A flex ratio of exactly 7 is treated as a step span of 3; any other value is
                // used as is.
                if (this.m_cpuRatioMgr.FlexRatio == 7)
                {
                    nCpuFlexRatio = 3;
                }
                else
                {
                    nCpuFlexRatio = this.m_cpuRatioMgr.FlexRatio;
                }

                // Default needs both the ratio at its default and the DVID check reporting
                // Default; a default ratio with a non-default DVID falls through to the later
                // tests.
                if (ezSetupConfigs_CpuRatio[0].CurrentValue == ezSetupConfigs_CpuRatio[0].DefaultValue &&
                    nDVIDLevel == QuickBoostLevels.Default)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (ezSetupConfigs_CpuRatio[0].CurrentValue == ezSetupConfigs_CpuRatio[0].DefaultValue + (nCpuFlexRatio / 3))
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if (ezSetupConfigs_CpuRatio[0].CurrentValue == ezSetupConfigs_CpuRatio[0].DefaultValue + (nCpuFlexRatio * 2 / 3))
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (ezSetupConfigs_CpuRatio[0].CurrentValue == ezSetupConfigs_CpuRatio[0].DefaultValue + nCpuFlexRatio)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (nCpuLoadLinelLevel == QuickBoostLevels.PowerSaving &&
                    nDVIDLevel == QuickBoostLevels.PowerSaving)
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                else
                {
                    pLevel = QuickBoostLevels.Unknow;
                }
            }
            catch
            {
                // Any exception from the managers makes the level Unknow, and that value is still
                // written to the registry below.
                pLevel = QuickBoostLevels.Unknow;
            }

            nFromRegValue = (int)pLevel;
            this.m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)nFromRegValue);
        }

        /// <summary>
        /// Records the lock state of five identifiers and unlocks those that were locked. If an
        /// unlock fails, its flag is reset to false so LockPowerManagement will not try to relock
        /// it. Returns true when the keeper is absent or unsupported, true after the unlock
        /// attempts whatever their outcome, and false only when an exception is thrown.
        /// </summary>
        protected bool UnlockPowerManagement(out bool pbOriginalLockStatus74,
                                             out bool pbOriginalLockStatus76,
                                             out bool pbOriginalLockStatus78,
                                             out bool pbOriginalLockStatus7A,
                                             out bool pbOriginalLockStatus7E)
        {
            bool bResult = false;
            IRPPasswordKeeper irPPasswordKeeperInstance = null;

            pbOriginalLockStatus74 = false;
            pbOriginalLockStatus76 = false;
            pbOriginalLockStatus78 = false;
            pbOriginalLockStatus7A = false;
            pbOriginalLockStatus7E = false;

            try
            {
                irPPasswordKeeperInstance = IRPPasswordKeeper.Instance;
                if (irPPasswordKeeperInstance == null ||
                    !irPPasswordKeeperInstance.IsSupported)
                {
                    // With no keeper, every flag stays false, so the matching lock call does
                    // nothing.
                    bResult = true;
                    return bResult;
                }

                pbOriginalLockStatus74 = irPPasswordKeeperInstance.IsLock(0x74u);
                pbOriginalLockStatus76 = irPPasswordKeeperInstance.IsLock(0x76u);
                pbOriginalLockStatus78 = irPPasswordKeeperInstance.IsLock(0x78u);
                pbOriginalLockStatus7A = irPPasswordKeeperInstance.IsLock(0x7Au);
                pbOriginalLockStatus7E = irPPasswordKeeperInstance.IsLock(0x7Eu);

                if (pbOriginalLockStatus74)
                {
                    bResult = irPPasswordKeeperInstance.Unlock(0x74u);
                    if (!bResult)
                    {
                        pbOriginalLockStatus74 = false;
                    }
                }

                if (pbOriginalLockStatus76)
                {
                    bResult = irPPasswordKeeperInstance.Unlock(0x76u);
                    if (!bResult)
                    {
                        pbOriginalLockStatus76 = false;
                    }
                }

                if (pbOriginalLockStatus78)
                {
                    bResult = irPPasswordKeeperInstance.Unlock(0x78u);
                    if (!bResult)
                    {
                        pbOriginalLockStatus78 = false;
                    }
                }

                if (pbOriginalLockStatus7A)
                {
                    bResult = irPPasswordKeeperInstance.Unlock(0x7Au);
                    if (!bResult)
                    {
                        pbOriginalLockStatus7A = false;
                    }
                }

                if (pbOriginalLockStatus7E)
                {
                    bResult = irPPasswordKeeperInstance.Unlock(0x7Eu);
                    if (!bResult)
                    {
                        pbOriginalLockStatus7E = false;
                    }
                }

                // Individual unlock failures only affect the out flags; the overall result is
                // still true.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Relocks an identifier only when it was locked before and reads as unlocked now, so
        /// identifiers that were already unlocked, or are already locked again, are left alone.
        /// ReLock results are not checked.
        /// </summary>
        protected bool LockPowerManagement(bool bOriginalLockStatus74,
                                           bool bOriginalLockStatus76,
                                           bool bOriginalLockStatus78,
                                           bool bOriginalLockStatus7A,
                                           bool bOriginalLockStatus7E)
        {
            bool bResult = false;
            bool bStatus74 = false;
            bool bStatus76 = false;
            bool bStatus78 = false;
            bool bStatus7A = false;
            bool bStatus7E = false;
            IRPPasswordKeeper irPPasswordKeeperInstance = null;

            try
            {
                irPPasswordKeeperInstance = IRPPasswordKeeper.Instance;
                if (irPPasswordKeeperInstance == null ||
                    !irPPasswordKeeperInstance.IsSupported)
                {
                    bResult = true;
                    return bResult;
                }

                // The state is re-read here instead of trusting the flags alone, so a lock that is
                // already back in place is not relocked a second time.
                bStatus74 = irPPasswordKeeperInstance.IsLock(0x74u);
                bStatus76 = irPPasswordKeeperInstance.IsLock(0x76u);
                bStatus78 = irPPasswordKeeperInstance.IsLock(0x78u);
                bStatus7A = irPPasswordKeeperInstance.IsLock(0x7Au);
                bStatus7E = irPPasswordKeeperInstance.IsLock(0x7Eu);

                if (bOriginalLockStatus74 && !bStatus74)
                {
                    irPPasswordKeeperInstance.ReLock(0x74u);
                }

                if (bOriginalLockStatus76 && !bStatus76)
                {
                    irPPasswordKeeperInstance.ReLock(0x76u);
                }

                if (bOriginalLockStatus78 && !bStatus78)
                {
                    irPPasswordKeeperInstance.ReLock(0x78u);
                }

                if (bOriginalLockStatus7A && !bStatus7A)
                {
                    irPPasswordKeeperInstance.ReLock(0x7Au);
                }

                if (bOriginalLockStatus7E && !bStatus7E)
                {
                    irPPasswordKeeperInstance.ReLock(0x7Eu);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion  //  -   Protected Methods   -

        #region -   Private Methods   -
        /// <summary>
        /// Builds the managers from the shared EasySetupTableManagement instance, using
        /// caller-supplied managers when they are not null. It sets Unlocked when the flex ratio
        /// equals 7 and then recomputes IsSupport from the chipset.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            SeriesChipsets oChipset = 0;

            this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;

            if (oOverclockAdvancedManager != null)
            {
                this.m_overclockAdvancedMgr = oOverclockAdvancedManager;
            }
            else
            {
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl(this.m_ezSetupTableMgr);
            }

            this.m_cpuRatioMgr = new IntelCpuRatioSkylake(this.m_ezSetupTableMgr);
            this.m_ezSetupDatas = new List<TuningConfigData>();

            this.m_tcdConverter = new TuningConfigDataConverter();

            if (oOverclockBasicManager != null)
            {
                this.m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                this.m_overclockBasicMgr = new OverclockBasicControl(this.m_ezSetupTableMgr);
            }

            Unlocked = (this.m_cpuRatioMgr.FlexRatio == 7);

            Motherboard.GetSeriesChipsets(ref oChipset);

            IsSupport = CheckSupportStatus(oChipset);
        }

        /// <summary>
        /// Returns false for any chipset other than Intel_Z200Series, without touching the ratio
        /// manager. Otherwise, if m_cpuRatioMgr is still null it creates a plain IntelCpuRatio and
        /// requires FlexRatio above 2, so a flex ratio of 2 or less is unsupported.
        /// </summary>
        private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
        {
            bool bResult = false;

            if (chipsetInfo == SeriesChipsets.Intel_Z200Series)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            if (!bResult)
            {
                return bResult;
            }

            if (this.m_cpuRatioMgr == null)
            {
                this.m_cpuRatioMgr = new IntelCpuRatio();
            }

            bResult = (this.m_cpuRatioMgr.FlexRatio > 2);

            return bResult;
        }

        /// <summary>
        /// Reports Default when the load-line current index equals its default index and
        /// PowerSaving when it sits at a specific slot near the end of the parameter list. Every
        /// other outcome, including missing data, leaves Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> ezSetupDatas = null;
            ControlConfigDataCollection eSetupState = null;
            int iCpuLlcSettingIndex1 = 0;
            int iCpuLlcStateIndex2 = 0;

            pLevel = QuickBoostLevels.Unknow;

            // Created outside the try block, so a failure here is not caught by this method.
            if (this.m_tcdConverter == null)
            {
                this.m_tcdConverter = new TuningConfigDataConverter();
            }

            try
            {
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }

                ezSetupDatas = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref ezSetupDatas);
                if (ezSetupDatas.Count == 0)
                {
                    return;
                }

                eSetupState = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref ezSetupDatas, ref eSetupState);
                if (eSetupState.Count == 0)
                {
                    return;
                }

                // The same control ID is looked up twice: in the raw list to read the ValueRanges
                // count, and in the converted collection to read the indices.
                iCpuLlcSettingIndex1 = FindData.IndexOf((int)IrpCoreControlIDs.CPU_Load_Line, ref ezSetupDatas);
                if (iCpuLlcSettingIndex1 < 0)
                {
                    return;
                }

                if (ezSetupDatas[iCpuLlcSettingIndex1].ValueRanges.Count == 0)
                {
                    return;
                }

                iCpuLlcStateIndex2 = FindData.IndexOf((int)IrpCoreControlIDs.CPU_Load_Line, ref eSetupState);
                if (iCpuLlcStateIndex2 < 0)
                {
                    return;
                }

                if (eSetupState[iCpuLlcStateIndex2].Parameters.Count == 0)
                {
                    return;
                }

                if (eSetupState[iCpuLlcStateIndex2].CurrentIndex == eSetupState[iCpuLlcStateIndex2].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((ezSetupDatas[iCpuLlcSettingIndex1].ValueRanges.Count > 3 && eSetupState[iCpuLlcStateIndex2].CurrentIndex == eSetupState[iCpuLlcStateIndex2].Parameters.Count - 3) ||
                         (ezSetupDatas[iCpuLlcSettingIndex1].ValueRanges.Count <= 3 && eSetupState[iCpuLlcStateIndex2].CurrentIndex == eSetupState[iCpuLlcStateIndex2].Parameters.Count - 1))
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Looks at the first entry whose ApplicationId is V_VID and compares its current value
        /// with the default shifted by 0.12 or 0.1 times the range Precision. An empty voltage list
        /// or an exception yields Unknow; any other outcome that matches nothing yields Default.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (this.m_overclockBasicMgr == null)
            {
                this.m_overclockBasicMgr = new OverclockBasicControl();
            }

            const double TARGET_VALUE_1 = 0.12;
            const double TARGET_VALUE_2 = 0.1;
            int  iTargetValue_1 = 0;
            int iTargetValue_2 = 0;

            try
            {
                List<TuningConfigData> ezSetupDatas = new List<TuningConfigData>();
                this.m_overclockBasicMgr.GetVoltageConfig(ref ezSetupDatas);
                if (ezSetupDatas.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData tcData in ezSetupDatas)
                {
                    if (tcData.ApplicationId == (int)CoreControlIDs.V_VID)
                    {
                        if (tcData.ValueRanges.Count == 0 || tcData.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // Math.Round on the scaled offsets. With Precision 1000 the offsets are
                        // 120 and 100, so against a default of 1200 a value of 1080 means
                        // PowerSaving and 1300 means Two.
                        iTargetValue_1 = (int)Math.Round(TARGET_VALUE_1 * tcData.ValueRanges[0].Precision);
                        iTargetValue_2 = (int)Math.Round(TARGET_VALUE_2 * tcData.ValueRanges[0].Precision);

                        if (tcData.CurrentValue == tcData.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        if (tcData.CurrentValue == tcData.DefaultValue - iTargetValue_1)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        if (tcData.CurrentValue == tcData.DefaultValue + iTargetValue_2)
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                        // Only the first V_VID entry is examined; an unmatched value stops the
                        // search here.
                        break;
                    }
                }

                // This fallback also covers a missing V_VID entry, empty ranges, zero precision
                // and an unmatched offset, so RetrieveCurrentLevel sees Default in all those
                // cases.
                if (pLevel == QuickBoostLevels.Unknow)
                {
                    pLevel = QuickBoostLevels.Default;
                }

            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }
        #endregion  //  -   Private Methods   -
    }
}
