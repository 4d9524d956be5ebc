/*
 * Switches an AMD processor between quick-boost levels by turning each level into a bus-clock and
 * ratio pair plus voltage and load-line choices, and reads the active level back from live tuning
 * data. InitObjects wires the basic and advanced overclock managers, the shared easy-setup table
 * and a ratio manager chosen from the CPUID code name. PrepareQuickBoostDataConfigs fills
 * m_quickBoostConfigs once with four entries, indexed 0 to 3 for Default through Three, which
 * RetrievePrimaryFrequency reads and RetrieveCurrentLevel matches against. UpdateNewLevel_RealTime
 * reads the current level, applies ratio, core and voltage changes in an order set by whether the
 * level rises or falls, then records the new level in the registry.
 */
using System;
using System.Threading;

using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using Norrano.Processor;
using Norrano.Processor.Amd;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;

using Norrano.VeldeNo.EasyFunctions;

using Norrano.VeldeNo.Processor.Amd.Ratio;

using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    /// <summary>
    /// State is set up once in the constructor. m_quickBoostConfigs and m_ezSetupDatas are filled
    /// lazily on first use and then reused, because every caller refills them only while they are
    /// empty. Later changes to the easy-setup defaults therefore do not reach the level configs
    /// built from them.
    /// </summary>
    internal class QuickBoostAmdAM5 : QuickBoostAmdBase
    {
        /// <summary>
        /// Shared converter between TuningConfigData lists, ControlConfigData collections and save
        /// lists; the real-time, voltage and load-line paths return early when it is null.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Created lazily on first use by the OCP, load-line and load-line check methods, then
        /// reused for later calls.
        /// </summary>
        private PowerProtectionControl m_powerControl;
        /// <summary>
        /// Sets the processor ratio and reads and writes the basic voltage table; when null,
        /// UpdateNewLevel_RealTime and the voltage and DVID helpers do nothing.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;

        /// <summary>
        /// Physical core count from ProcessorInterpretor. Above 8, every boost level keeps the
        /// default ratio and CheckSupportStatus reports false.
        /// </summary>
        private uint cpuCoreCount;
        private uint cpuThreadCount;

        /// <summary>
        /// The four level configs are added to m_quickBoostConfigs in the order LevelD4, Level1,
        /// Level2, Level3, so each one's list index matches its level index; RetrieveCurrentLevel
        /// also reads Level2 directly.
        /// </summary>
        private AmdQuickBoostDataConfig LevelD4;
        private AmdQuickBoostDataConfig Level1;
        private AmdQuickBoostDataConfig Level2;
        private AmdQuickBoostDataConfig Level3;

        /// <summary>
        /// Passes nulls so that InitObjects creates both managers itself.
        /// </summary>
        public QuickBoostAmdAM5()
            : this(null, null)
        {
        }
        public QuickBoostAmdAM5(OverclockAdvancedControl oOverclockAdvancedManager)
            : this(null, oOverclockAdvancedManager)
        {
        }

        /// <summary>
        /// Any exception from InitObjects, such as one from CPUID detection, leaves IsSupport false
        /// instead of failing construction; fields assigned before the throw stay set.
        /// </summary>
        public QuickBoostAmdAM5(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
            : base()
        {
            try
            {
                this.InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                this.IsSupport = false;
            }
        }

        #region Public Method
        /// <summary>
        /// The out value is set on every path. With IsSupport false the level reports as Default
        /// without reading hardware data. Any exception from RetrieveCurrentLevel, including its
        /// registry write, becomes Unknow.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (!this.IsSupport)
            {
                pLevel = QuickBoostLevels.Default;
                return;
            }

            try
            {
                this.RetrieveCurrentLevel(out pLevel);
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Both setters route to the real-time path, so the UpdateNewLevel override is not reached
        /// through them.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel_RealTime(newLevel);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Builds easy-setup values for the level and writes them back as a table. The memory value
        /// is always dropped to 0, and for Default the bus clock, ratio and XMP values are also
        /// zeroed before they are passed on.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint iBckl = 0;
            uint iRatio = 0;
            uint iXMP = 0;
            uint iMemory = 0;
            uint iGFX = 0;
            uint iCPBStatus = 0;
            uint iDynamicAC = 0;

            try
            {
                this.RetrievePrimaryFrequency(newlevel, out iBckl, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iDynamicAC);

                iMemory = 0;

                if (newlevel == QuickBoostLevels.Default)
                {
                    iBckl = 0;
                    iRatio = 0;
                    iXMP = 0;
                }


                // The table is fetched only when the cached list is empty, so an earlier retrieval
                // is reused.
                if (this.m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
                }
                this.UpdateEasySetupDatas(iBckl, iRatio, iXMP, iMemory, iGFX, iCPBStatus, iDynamicAC, ref this.m_ezSetupDatas);
                this.UpdateEasySetupTable(ref this.m_ezSetupDatas);
            }
            catch
            {
                // A bare throw rethrows the exception with its original stack trace for the
                // caller.
                throw;
            }
        }
        /// <summary>
        /// Outputs start at fallback values of 100 for the bus clock and 8 for the ratio, which
        /// stay in place if the config lookup below throws. Levels other than One, Two and Three
        /// use index 0, the Default config.
        /// </summary>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk,
            out uint pRatio, out uint pXMP,
            out uint pMemory, out uint pGFX, out uint pCPBStatus)
        {
            int index = 0;
            uint processorDefault = 0;
            uint processorOC = 0;

            pBclk = 100;
            pRatio = 8;
            pXMP = 0;
            pMemory = 0;
            pGFX = 0;
            pCPBStatus = 0;

            switch (level)
            {
                case QuickBoostLevels.One:
                    index = 1;
                    break;
                case QuickBoostLevels.Two:
                    index = 2;
                    break;
                case QuickBoostLevels.Three:
                    index = 3;
                    break;
                case QuickBoostLevels.Default:
                default:
                    break;
            }

            if (this.m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
            }
            // The current values of ApplicationId 10 and 11 are passed through as the XMP and GFX
            // outputs.
            foreach (TuningConfigData ezData in this.m_ezSetupDatas)
            {
                if (ezData.ApplicationId == 10)
                {
                    processorDefault = ezData.CurrentValue;
                }

                if (ezData.ApplicationId == 11)
                {
                    processorOC = ezData.CurrentValue;
                }
                if (ezData.ApplicationId == 2)
                {
                    uint iVal = ezData.ValueRanges[0].BaseValue;
                }
            }

            pXMP = processorDefault;
            pGFX = processorOC;

            // The list is filled once; afterwards indexes 0 to 3 map to Default, One, Two and
            // Three. If PrepareQuickBoostDataConfigs exits early because m_overclockMgr is null,
            // the list stays empty, the indexer throws, and the empty catch keeps the fallback
            // values.
            if (this.m_quickBoostConfigs.Count == 0)
            {
                this.PrepareQuickBoostDataConfigs();
            }

            try
            {
                pBclk = this.m_quickBoostConfigs[index].BCLK;
                pMemory = this.m_quickBoostConfigs[index].DDR;
                pCPBStatus = this.m_quickBoostConfigs[index].CPBStatus;
                // A nonzero CPB ratio takes precedence over the P-state ratio. LevelD4 sets
                // CPBRatio to 0, so the Default level yields the default P-state ratio.
                if (this.m_quickBoostConfigs[index].CPBRatio == 0)
                {
                    pRatio = this.m_quickBoostConfigs[index].PStateRatio;
                }
                else
                {
                    pRatio = this.m_quickBoostConfigs[index].CPBRatio;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies a level to hardware immediately. It needs the basic manager, the registry
        /// manager and the converter, and returns silently if any of them is null. Exceptions are
        /// rethrown, and the registry is updated only after every step has succeeded.
        /// </summary>
        protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            uint iBclk = 0;
            uint iRatio = 0;
            uint iXMP;
            uint iMemory = 0;
            uint iGFX = 0;
            uint iCPBStatus = 0;
            uint iDynamicAC = 0;
            bool bAssert = false;
            QuickBoostLevels curLevel = QuickBoostLevels.Unknow;

            iXMP = 0;
            if (this.m_overclockBasicMgr == null)
            {
                return;
            }
            if (this.m_registryKeyManager == null)
            {
                return;
            }
            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                // The current level decides both the PowerSaving pre-step and the order of the
                // ratio and voltage changes below; level comparisons use the enum's underlying
                // order.
                this.RetrieveCurrentLevel(out curLevel);
                if (curLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    // Entering or leaving PowerSaving first sets the ratio to 0, before the 300 ms
                    // pause and the new settings.
                    this.m_overclockBasicMgr.SetProcessorRatio(0, out bAssert);
                }
                Thread.Sleep(300);
                this.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iDynamicAC);

                List<TuningConfigData> CPUFamily = new List<TuningConfigData>();
                List<SaveTunningConfigData> saveCPUFamily = new List<SaveTunningConfigData>();

                // The first Frequency entry carries the bus clock; a bclk of 0 restores that
                // entry's default value.
                this.m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref CPUFamily);
                if (iBclk == 0)
                {
                    CPUFamily[0].CurrentValue = CPUFamily[0].DefaultValue;
                }
                else
                {
                    CPUFamily[0].CurrentValue = iBclk;
                }

                this.m_tcdConverter.ToSaveTunningConfigData(ref CPUFamily, ref saveCPUFamily);

                // With a nonzero ratio, a rising level adjusts voltage before setting the ratio,
                // and a falling level sets the ratio first. The voltage change therefore comes
                // before a ratio increase and after a ratio decrease.
                if (iRatio != 0)
                {
                    if (curLevel < newlevel)
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bAssert);
                    }
                    else
                    {
                        this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bAssert);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    // Ratio-0 path: each Cores entry takes its ActiveValue for levels above
                    // Default and its DefaultValue otherwise, then is saved in an order that again
                    // depends on the direction of the level change.
                    iBclk = 0;
                    iGFX = 0;
                    List<TuningConfigData> overclockSources = new List<TuningConfigData>();
                    List<SaveTunningConfigData> saveoverclockSources = new List<SaveTunningConfigData>();

                    this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref overclockSources);
                    foreach (TuningConfigData ezData in overclockSources)
                    {
                        if (newlevel > QuickBoostLevels.Default)
                        {
                            ezData.CurrentValue = ezData.ActiveValue;
                        }
                        else
                        {
                            ezData.CurrentValue = ezData.DefaultValue;
                        }
                    }
                    this.m_tcdConverter.ToSaveTunningConfigData(ref overclockSources, ref saveoverclockSources);

                    // Here a rising level writes the core values before adjusting voltage, and a
                    // falling level adjusts voltage first.
                    if (curLevel < newlevel)
                    {
                        this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref saveoverclockSources, out bAssert);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                    else
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref saveoverclockSources, out bAssert);
                    }


                }
                // The current and pending registry values both get the new level, and only when
                // every step above completed without throwing.
                this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Classifies the first Cores entry's current value against known targets and records the
        /// result under REG_QB_ENABLE_NAME. Returns Unknow without writing the registry when either
        /// manager is null or the Cores list is empty.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint iConstVIDOffset = 300;
            List<TuningConfigData> CPUOverclockSources;
            QuickBoostLevels VidOffset_Level = QuickBoostLevels.Unknow;
            QuickBoostLevels LoadLine_Level = QuickBoostLevels.Unknow;

            pLevel = QuickBoostLevels.Unknow;
            if (this.m_overclockMgr == null)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }
            try
            {
                CPUOverclockSources = new List<TuningConfigData>();
                this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref CPUOverclockSources);

                if (CPUOverclockSources.Count == 0)
                {
                    return;
                }

                // Ensures Level2 has been built before its ratio is compared.
                if (this.m_quickBoostConfigs.Count == 0)
                {
                    this.PrepareQuickBoostDataConfigs();
                }

                // The tests run in order, so a value equal to the default wins even when it also
                // equals Level2's ratio. That happens when a CPU with more than 8 cores keeps
                // Level2 at the default ratio.
                if (CPUOverclockSources[0].CurrentValue == CPUOverclockSources[0].DefaultValue)
                {
                    //Non OC
                    pLevel = QuickBoostLevels.Default;
                }
                else if (CPUOverclockSources[0].CurrentValue == Level2.PStateRatio && LoadLine_Level != QuickBoostLevels.PowerSaving)
                {
                    // Both level locals keep their initial Unknow here, so reaching Two depends
                    // only on the value matching Level2's P-state ratio.
                    pLevel = QuickBoostLevels.Two;
                }
                else if (CPUOverclockSources[0].CurrentValue == (CPUOverclockSources[0].DefaultValue + iConstVIDOffset))
                {
                    // Three is recognised as the default plus a fixed 300: a default of 3600 reads
                    // as Three at 3900.
                    pLevel = QuickBoostLevels.Three;
                }
                else if (VidOffset_Level == QuickBoostLevels.PowerSaving && LoadLine_Level == QuickBoostLevels.PowerSaving)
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
                pLevel = QuickBoostLevels.Unknow;
            }
            // This write sits outside the try, so a registry failure propagates to the caller, and
            // GetLevel then reports Unknow.
            this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, REG_QB_ENABLE_NAME, (uint)pLevel);
        }

        /// <summary>
        /// Builds the four level configs from the easy-setup table. ApplicationId 1 gives the
        /// default bus clock; ApplicationId 2 gives the default ratio and, from its first range,
        /// the ratio step. Each call appends four entries, so callers invoke it only while the list
        /// is empty.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            uint iDefaultBCLK = 0;
            uint iDefaultRadio = 0;
            uint iOCRadio = 0;
            uint iRatioDif = 100;
            iOCRadio = 0;

            List<TuningConfigData> configDataAMD = new List<TuningConfigData>();
            ControlConfigDataCollection ccDataAMD = new ControlConfigDataCollection();
            TuningConfigDataConverter TCDataConverter = new TuningConfigDataConverter();

            //OC level D4
            LevelD4 = new AmdQuickBoostDataConfig();

            //OC level 1
            this.Level1 = new AmdQuickBoostDataConfig();

            //OC level 2
            this.Level2 = new AmdQuickBoostDataConfig();

            //OC level 3
            this.Level3 = new AmdQuickBoostDataConfig();

            // The four objects exist before this check, so RetrieveCurrentLevel can read Level2
            // even when the manager is missing and the list stays empty.
            if (this.m_overclockMgr == null)
            {
                return;
            }
            #region Get EasySetup Data

            this.m_overclockMgr.GetData(OverClockControlTypes.Memory, ref configDataAMD);

            TCDataConverter.ToControlConfigData(ref configDataAMD, ref ccDataAMD);

            if (this.m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
            }

            // If there is no ApplicationId 2 entry, the ratio step stays at 100 and the default
            // ratio at 0. When several entries match, a later one overrides an earlier one.
            foreach (TuningConfigData ezData in this.m_ezSetupDatas)
            {
                if (ezData.ApplicationId == 1)
                {
                    iDefaultBCLK = ezData.DefaultValue;
                }
                if (ezData.ApplicationId == 2)
                {
                    iDefaultRadio = ezData.DefaultValue;
                    iRatioDif = ezData.ValueRanges[0].Increment;
                }
            }

            #endregion
            // Default level: default bus clock and ratio with a CPB ratio of 0, so
            // RetrievePrimaryFrequency falls back to the P-state ratio.
            this.LevelD4.BCLK = iDefaultBCLK;
            this.LevelD4.CPBRatio = iOCRadio;
            this.LevelD4.PStateRatio = iDefaultRadio;
            this.LevelD4.DDR = 0;
            this.LevelD4.DDR_1 = 0;
            this.LevelD4.DDR_2 = 0;
            this.LevelD4.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(this.LevelD4);

            this.Level1.BCLK = iDefaultBCLK;
            // With at most 8 cores, level 1 raises the ratio by 32 steps: a default of 1000 with a
            // step of 25 gives 1000 + 32 × 25 = 1800. Above 8 cores the ratio stays at the
            // default.
            if (cpuCoreCount > 8)
            {
                this.Level1.PStateRatio = iDefaultRadio;
            }
            else
            {
                this.Level1.PStateRatio = iDefaultRadio + 32 * iRatioDif;
            }
            this.Level1.DDR = 0;
            this.Level1.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(this.Level1);

            // Levels 2 and 3 use the same bus clock and ratio formula as level 1, so all three
            // boost levels share one ratio value.
            this.Level2.BCLK = iDefaultBCLK;
            if (cpuCoreCount > 8)
            {
                this.Level2.PStateRatio = iDefaultRadio;
            }
            else
            {
                this.Level2.PStateRatio = iDefaultRadio + 32 * iRatioDif;
            }
            this.Level2.DDR = 0;
            this.Level2.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(this.Level2);

            this.Level3.BCLK = iDefaultBCLK;
            if (cpuCoreCount > 8)
            {
                this.Level3.PStateRatio = iDefaultRadio;
            }
            else
            {
                this.Level3.PStateRatio = iDefaultRadio + 32 * iRatioDif;
            }
            this.Level3.DDR = 0;
            this.Level3.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(this.Level3);
        }

        /// <summary>
        /// Writes target values into easy-setup entries by ApplicationId. A bus clock of 0, or one
        /// equal to the default, sets entry 1 to 0 and raises a flag that zeroes ratio entries 2
        /// and 3 appearing after it in list order. Otherwise entry 1 stores a step index: with base
        /// 10000 and precision 100, (10500 − 10000) / 100 = 5.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {
            bool bResetMulti = false;
            if (pDestDatas.Count == 0)
            {
                return;
            }
            foreach(TuningConfigData ezData in pDestDatas)
            {
                if (ezData.ApplicationId == 1)
                {
                    if (iBclk == 0 || iBclk == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0;
                        bResetMulti = true;
                        // continue skips the remaining id checks for this entry only; the flag
                        // persists for later entries.
                        continue;
                    }
                    else
                    {
                        ezData.CurrentValue = (iBclk - ezData.ValueRanges[0].BaseValue) / ezData.ValueRanges[0].Precision;
                    }
                }
                if (ezData.ApplicationId == 2)
                {
                    ezData.CurrentValue = bResetMulti ? 0 : iRatio;
                }
                if (ezData.ApplicationId == 3)
                {
                    ezData.CurrentValue = bResetMulti ? 0 : iRatio;
                }
                // ApplicationId 4 is always cleared.
                if (ezData.ApplicationId == 4)
                {
                    ezData.CurrentValue = 0;
                }
                if (ezData.ApplicationId == 10)
                {
                    ezData.CurrentValue = iXMP;
                }
                // Memory and GFX entries store 0 when the value is 0 or equals their default, so
                // the table records only a change from default.
                if (ezData.ApplicationId == 9)
                {
                    if (iMemory == 0 || iMemory == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0;
                    }
                    else
                    {
                        ezData.CurrentValue = iMemory;
                    }
                }
                if (ezData.ApplicationId == 11)
                {
                    if (iGFX == 0 || iGFX == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0;
                    }
                    else
                    {
                        ezData.CurrentValue = iGFX;
                    }
                }
            }
        }

        /// <summary>
        /// Estimates the clock for a level from its bus clock and ratio, filling zeros from
        /// defaults. A bclk of 0 becomes 10000. A ratio of 0 takes the first Cores entry's default
        /// value for Default and its current value for other levels.
        /// </summary>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint iBCKL = 0;
            uint iRatio = 0;
            uint iXMP = 0;
            uint iMemory = 0;
            uint iGFX = 0;
            uint iCPBStatus = 0;
            float forumula = 0;

            pFrequency = 0;
            // RetrievePrimaryFrequency's fallback bclk of 100 is nonzero, so the 10000 default
            // applies only when the chosen config itself stores 0.
            this.RetrievePrimaryFrequency(level, out iBCKL, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus);

            if (iBCKL == 0 || iRatio == 0)
            {
                uint defaultValue = 0;
                List<TuningConfigData> CPUOverclockSources = new List<TuningConfigData>();

                if (iBCKL == 0)
                {
                    defaultValue = 10000;
                    iBCKL = defaultValue;

                    CPUOverclockSources.Clear();
                }
                if (iRatio == 0)
                {
                    // An empty Cores list makes the [0] access throw; this method has no catch, so
                    // the exception reaches the caller.
                    this.m_overclockMgr.GetData(OverClockControlTypes.Cores,
                        ref CPUOverclockSources);
                    if (level == QuickBoostLevels.Default)
                    {
                        defaultValue = CPUOverclockSources[0].DefaultValue;
                    }
                    else
                    {
                        defaultValue = CPUOverclockSources[0].CurrentValue;
                    }
                    iRatio = defaultValue;

                    CPUOverclockSources.Clear();
                }
            }

            // The bus clock is scaled by 1/100 and the ratio by 1/1000, with a further 1/100 when
            // the ratio is 1000 or more. For example, bclk 10000 and ratio 4400 give 100 × 4.4 =
            // 440, then 4.4. The result is rounded to two decimals with midpoints away from zero.
            forumula = ((float)iBCKL / 100) * ((float)iRatio / 1000);
            if (iRatio >= 1000)
            {
                forumula = forumula / 100;
            }
            pFrequency = (float)Math.Round((double)forumula, 2, MidpointRounding.AwayFromZero);
        }

        #endregion Implement
        #region Private Method
        /// <summary>
        /// Wires the managers and picks a ratio manager from the CPUID code name. Supplied managers
        /// are used as given; otherwise new ones are created on the singleton easy-setup table.
        /// Ends with IsSupport false, Unlocked true, and XMP and memory speed cleared.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            ProcessorVendors cpuVendor = ProcessorVendors.AMD;
            uint iTempCPUID = 0;

            AmdCodeNames cpuCodeName = AmdCodeNames.Unknown;
            AmdSocketTypes cpuSocketTypes = AmdSocketTypes.Unknown;

            this.cpuCoreCount = 0;
            this.cpuThreadCount = 0;

            this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            this.m_overclockMgr = (oOverclockAdvancedManager != null) ? oOverclockAdvancedManager : new OverclockAdvancedControl(this.m_ezSetupTableMgr);
            this.m_ezSetupDatas = new List<TuningConfigData>();

            this.m_tcdConverter = new TuningConfigDataConverter();
            this.m_overclockBasicMgr = (oOverclockBasicManager != null) ? oOverclockBasicManager : new OverclockBasicControl(this.m_ezSetupTableMgr);

            if (oOverclockBasicManager != null)
            {
                this.m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                this.m_overclockBasicMgr = new OverclockBasicControl(this.m_ezSetupTableMgr);
            }

            // Vendor detection supplies the raw CPUID that ToCodeName maps to a code name; core
            // and thread counts are cached for the ratio and support decisions.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out iTempCPUID);
            ProcessorInterpretor.GetCoreThreadCount(out int coreCount, out int threadCount); this.cpuCoreCount = (uint)coreCount; this.cpuThreadCount = (uint)threadCount;
            AmdCPUParser.ToCodeName(iTempCPUID, out cpuCodeName, out cpuSocketTypes);
            // Each listed code name maps to one ratio manager class. One code name leaves the
            // ratio manager null, and any unlisted code name falls back to the AM4 class.
            switch (cpuCodeName)
            {
                #region AMD FX
                case AmdCodeNames.Zambezi:
                    // not support this code name cpu
                    this.m_cpuRatioMgr = null;
                    break;
                #endregion
                #region AMD Ryzen
                case AmdCodeNames.SummitRidge:
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.Picasso:
                case AmdCodeNames.MatisseGoldenPin:
                case AmdCodeNames.Renoir:
                case AmdCodeNames.Vermeer:
                case AmdCodeNames.Matisse:
                    if (cpuCodeName == AmdCodeNames.Renoir || cpuCodeName == AmdCodeNames.MatisseGoldenPin)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Renoir(this.m_ezSetupTableMgr);
                    }
                    else if (cpuCodeName == AmdCodeNames.Vermeer || cpuCodeName == AmdCodeNames.Matisse)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(this.m_ezSetupTableMgr);
                    }
                    else if (cpuCodeName == AmdCodeNames.SummitRidge)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4ViaPcie(this.m_ezSetupTableMgr);
                    }
                    else if (cpuCodeName == AmdCodeNames.RavenRidge || cpuCodeName == AmdCodeNames.Picasso || cpuCodeName == AmdCodeNames.PinnacleRidge)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Raven(this.m_ezSetupTableMgr);
                    }
                    else
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    }
                    break;
                #endregion

                #region AMD Ryzen 7000
                // Only these three code names get the AM5 ratio manager.
                case AmdCodeNames.Raphael:
                case AmdCodeNames.GraniteRidge:
                case AmdCodeNames.StormPeak:
                    this.m_cpuRatioMgr = new AmdCpuRatioAM5(this.m_ezSetupTableMgr);
                    break;
                #endregion

                default:
                    this.m_cpuRatioMgr = new AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    break;
            }

            this.Unlocked = true;
            this.XmpMode = 0;
            this.MemorySpeed = 0;

            // Support is left off here; GetLevel reports Default for as long as IsSupport stays
            // false.
            this.IsSupport = false;
        }

        /// <summary>
        /// Reports support from the easy-setup table: true only when an ApplicationId 2 entry
        /// exists and the CPU has at most 8 cores. The last such entry decides. A missing table
        /// manager or any exception gives false.
        /// </summary>
        private bool CheckSupportStatus()
        {
            bool bStatus = false;

            if (this.m_ezSetupTableMgr == null)
            {
                return bStatus;
            }

            try
            {
                if (this.m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
                }
                foreach (TuningConfigData ezData in this.m_ezSetupDatas)
                {
                    if (ezData.ApplicationId == 2)
                    {
                        if (this.cpuCoreCount > 8)//For 3900, don't show Cpu Ratio
                        {
                            bStatus = false;
                        }
                        else
                        {
                            bStatus = true;
                        }
                    }
                }
            }
            catch
            {
                bStatus = false;
            }
            return bStatus;
        }

        /// <summary>
        /// Expands every range with a nonzero MaximumValue into values stepping by Increment,
        /// merges them without duplicates, sorts them ascending and returns the one at
        /// currentValueIndex. An index beyond the list throws ArgumentOutOfRangeException, as does
        /// any index when every range has MaximumValue 0 and the list is empty. Increment must be
        /// nonzero for the loop to advance.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            List<uint> specialList = new List<uint>();

            pCurrentValue = 0;
            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            foreach (TuningValueRange tuningRange in dataSource.ValueRanges)
            {
                if (tuningRange.MaximumValue != 0)
                {
                    for (uint iBCLK = tuningRange.BaseValue; iBCLK <= tuningRange.MaximumValue; iBCLK += tuningRange.Increment)
                    {
                        // With the special flag, values ending in 2, 6 or 9 are bumped by one and
                        // stepping continues from the bumped value: range 100 to 110 with step 2
                        // yields 100, 103, 105, 107, 110.
                        if (bSpecialIndexBase33MHZ)
                        {
                            if ((iBCLK % 10 == 2) || (iBCLK % 10 == 6) || (iBCLK % 10 == 9))
                            {
                                iBCLK++;
                            }
                        }
                        // The IndexOf check keeps the list free of duplicates when ranges overlap.
                        if (specialList.Count > 0)
                        {
                            if (specialList.IndexOf(iBCLK) == -1)
                            {
                                specialList.Add(iBCLK);
                            }
                        }
                        else
                        {
                            specialList.Add(iBCLK);
                        }
                    }
                }
            }
            specialList.Sort();
            pCurrentValue = specialList[currentValueIndex];
        }

        /// <summary>
        /// Sets the voltage-protection entry with ApplicationId 34 to its last range index for
        /// level Two and to its default index for other levels; PowerSaving returns without writing
        /// anything.
        /// </summary>
        private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int iIndex = 0;

            if (newLevel == QuickBoostLevels.PowerSaving)
            {
                return;
            }
            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }
                List<TuningConfigData> configDataOCP = new List<TuningConfigData>();
                ControlConfigDataCollection ccDataOCP = new ControlConfigDataCollection();
                List<SaveTunningConfigData> savedataOCP = new List<SaveTunningConfigData>();

                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref configDataOCP);
                this.m_tcdConverter.ToControlConfigData(ref configDataOCP, ref ccDataOCP);
                // iIndex pairs each source entry with the converted entry at the same position,
                // which relies on the converter keeping order and count. Only the first matching
                // entry that has ranges is changed.
                foreach (TuningConfigData ezData in configDataOCP)
                {
                    if (ezData.ApplicationId == 34 && (ezData.ValueRanges.Count > 0))
                    {
                        if (newLevel == QuickBoostLevels.Two)
                        {
                            ccDataOCP[iIndex].CurrentIndex = ezData.ValueRanges.Count - 1;
                        }
                        else
                        {
                            ccDataOCP[iIndex].CurrentIndex = ccDataOCP[iIndex].DefaultIndex;
                        }
                        break;
                    }
                    iIndex++;
                }
                this.m_tcdConverter.ToSaveTunningConfigData(ref configDataOCP, ref ccDataOCP, ref savedataOCP);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref savedataOCP);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Chooses a load-line index for ApplicationId 27. Levels from One up use the index
        /// labelled Extreme in its SpecialString, PowerSaving uses the one labelled High, and any
        /// other level uses the default index. Nothing is written when the voltage list or its
        /// converted form is empty.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            int iIndex = 0;
            int iKeywordIndex = 0;

            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }
                List<TuningConfigData> configDataLoadLine = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref configDataLoadLine);
                if (configDataLoadLine.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection ccDataLoadLine = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref configDataLoadLine, ref ccDataLoadLine);
                if (ccDataLoadLine.Count == 0)
                {
                    return;
                }
                foreach (TuningConfigData ezData in configDataLoadLine)
                {
                    if (ezData.ApplicationId == 27 && (ezData.ValueRanges.Count > 0))
                    {
                        if (newLevel >= QuickBoostLevels.One)
                        {
                            iKeywordIndex = this.FindIndexOfKeyword(ezData.SpecialString, "Extreme");
                            if (iKeywordIndex >= 0)
                            {
                                ccDataLoadLine[iIndex].CurrentIndex = iKeywordIndex;
                            }
                            else
                            {
                                // Without the keyword, more than 3 ranges pick the third-from-last
                                // parameter, so 5 parameters give index 2; otherwise index 0 is
                                // used.
                                if (ezData.ValueRanges.Count > 3)
                                {
                                    ccDataLoadLine[iIndex].CurrentIndex = ccDataLoadLine[iIndex].Parameters.Count - 3;
                                }
                                else
                                {
                                    ccDataLoadLine[iIndex].CurrentIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            // This branch runs only for levels that compare below One, so
                            // PowerSaving gets the High index only when its enum value is below
                            // One.
                            if (newLevel == QuickBoostLevels.PowerSaving)
                            {
                                iKeywordIndex = this.FindIndexOfKeyword(ezData.SpecialString, "High");
                                if (iKeywordIndex >= 0)
                                {
                                    ccDataLoadLine[iIndex].CurrentIndex = iKeywordIndex;
                                }
                                else
                                {
                                    if (ezData.ValueRanges.Count > 3)
                                    {
                                        ccDataLoadLine[iIndex].CurrentIndex = ccDataLoadLine[iIndex].Parameters.Count - 3;
                                    }
                                    else
                                    {
                                        ccDataLoadLine[iIndex].CurrentIndex = 0;
                                    }
                                }
                            }
                            else
                            {
                                ccDataLoadLine[iIndex].CurrentIndex = ccDataLoadLine[iIndex].DefaultIndex;
                            }
                        }
                        break;
                    }
                    iIndex++;
                }
                // The collection is saved even when no ApplicationId 27 entry was found, writing
                // the values back as they were read.
                List<SaveTunningConfigData> savedataLoadLine = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref configDataLoadLine, ref ccDataLoadLine, ref savedataLoadLine);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref savedataLoadLine);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adjusts basic voltage entries by ApplicationId. For Two, entry 32773 goes to index 1,
        /// and entry 6 takes the offset from RetrieveCPUDVID and becomes editable. For other levels
        /// both entries return to their default index. Returns without writing when any list ends
        /// up empty.
        /// </summary>
        private void AutoAdjustQuickBoost_Voltage(QuickBoostLevels newLevel)
        {
            if (this.m_overclockBasicMgr == null)
            {
                return;
            }
            if (this.m_tcdConverter == null)
            {
                return;
            }

            List<TuningConfigData> configBasicVoltage = new List<TuningConfigData>();
            ControlConfigDataCollection ccDataBasicVol = new ControlConfigDataCollection();
            try
            {
                this.m_overclockBasicMgr.GetVoltageConfig(ref configBasicVoltage);
                if (configBasicVoltage.Count == 0)
                {
                    return;
                }

                this.m_tcdConverter.ToControlConfigData(ref configBasicVoltage, ref ccDataBasicVol);
                if (ccDataBasicVol.Count == 0)
                {
                    return;
                }

                // Config and control entries are paired by position, so the converted collection
                // must not be longer than the source list.
                for (int iIndex = 0; iIndex < ccDataBasicVol.Count; iIndex++)
                {
                    if (newLevel == QuickBoostLevels.Default)
                    {
                        if (configBasicVoltage[iIndex].ApplicationId == 32773)
                        {
                            ccDataBasicVol[iIndex].CurrentIndex = ccDataBasicVol[iIndex].DefaultIndex;
                        }
                    }
                    if (newLevel == QuickBoostLevels.Two)
                    {
                        if (configBasicVoltage[iIndex].ApplicationId == 32773)
                        {
                            ccDataBasicVol[iIndex].CurrentIndex = 1;
                        }

                        if (configBasicVoltage[iIndex].ApplicationId == 6)
                        {
                            int tmpNewIndex = 0;
                            TuningConfigData tmpTuningConfigData = configBasicVoltage[iIndex];
                            ControlConfigData tmpCtrlConfigData = ccDataBasicVol[iIndex];
                            this.RetrieveCPUDVID(newLevel, ref tmpTuningConfigData, ref tmpCtrlConfigData, out tmpNewIndex);

                            ccDataBasicVol[iIndex].CurrentIndex = tmpNewIndex;
                            ccDataBasicVol[iIndex].IsEditable = true;
                            // Breaking here leaves every entry after the ApplicationId 6 entry
                            // untouched for level Two, so a 32773 entry placed after it keeps its
                            // old value.
                            break;
                        }
                    }
                    else
                    {
                        // Default also reaches this branch, so its 32773 reset above is repeated
                        // and entry 6 returns to its default index as well.
                        if (configBasicVoltage[iIndex].ApplicationId == 32773 || configBasicVoltage[iIndex].ApplicationId == 6)
                        {
                            ccDataBasicVol[iIndex].CurrentIndex = ccDataBasicVol[iIndex].DefaultIndex;
                        }
                    }
                }

                List<SaveTunningConfigData> bascVolSources = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref configBasicVoltage, ref ccDataBasicVol, ref bascVolSources);
                if (bascVolSources.Count == 0)
                {
                    return;
                }
                this.m_overclockBasicMgr.SetVoltageConfig(ref bascVolSources);

                configBasicVoltage.Clear();
                ccDataBasicVol.Clear();
                bascVolSources.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the load line and classifies it. The default index gives Default. The
        /// third-from-last parameter with more than 3 ranges, or the last parameter with 3 or
        /// fewer, gives PowerSaving. Anything else, a missing entry or an exception gives Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> configLoadLine = null;
            ControlConfigDataCollection ccDataLoadLine = null;
            int iCfgIndex = 0;
            int iCtrlIndex = 0;

            pLevel = QuickBoostLevels.Unknow;

            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }

                configLoadLine = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref configLoadLine);
                if (configLoadLine.Count == 0)
                {
                    return;
                }
                ccDataLoadLine = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref configLoadLine, ref ccDataLoadLine);
                if (ccDataLoadLine.Count == 0)
                {
                    return;
                }
                // Unlike the setter, the entry is located by ApplicationId separately in each
                // collection, so the two need not share an order.
                iCfgIndex = FindData.IndexOf(27, ref configLoadLine);
                if (iCfgIndex < 0)
                {
                    return;
                }
                if (configLoadLine[iCfgIndex].ValueRanges.Count == 0)
                {
                    return;
                }

                iCtrlIndex = FindData.IndexOf(27, ref ccDataLoadLine);
                if (iCtrlIndex < 0)
                {
                    return;
                }

                if (ccDataLoadLine[iCtrlIndex].Parameters.Count == 0)
                {
                    return;
                }

                // Any index other than the default and the PowerSaving positions leaves Unknow, so
                // boost levels are never identified here.
                if (ccDataLoadLine[iCtrlIndex].CurrentIndex == ccDataLoadLine[iCtrlIndex].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else
                {
                    // With 6 parameters and 4 ranges, index 3 reads as PowerSaving; with 3 ranges
                    // and 4 parameters, index 3 does too.
                    if ((configLoadLine[iCfgIndex].ValueRanges.Count > 3 && (ccDataLoadLine[iCtrlIndex].CurrentIndex == ccDataLoadLine[iCtrlIndex].Parameters.Count - 3)) ||
                        (configLoadLine[iCfgIndex].ValueRanges.Count <= 3 && (ccDataLoadLine[iCtrlIndex].CurrentIndex == ccDataLoadLine[iCtrlIndex].Parameters.Count - 1)))
                    {
                        pLevel = QuickBoostLevels.PowerSaving;
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Classifies the ApplicationId 6 voltage by its offset from default, measured in units of
        /// the first range's precision. With precision 1000 the offsets are round(0.120 × 1000) =
        /// 120 and round(0.100 × 1000) = 100, so default − 120 is PowerSaving and default + 100 is
        /// Two.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (this.m_overclockBasicMgr == null)
            {
                return;
            }

            double dAIPowerCorrect = 0.120;
            double dTurboPowerCorrect = 0.100;
            int iAIOffset = 0;
            int iTurboOffset = 0;

            try
            {
                List<TuningConfigData> configVoltage = new List<TuningConfigData>();

                this.m_overclockBasicMgr.GetVoltageConfig(ref configVoltage);
                if (configVoltage.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData basicCfgData in configVoltage)
                {
                    if (basicCfgData.ApplicationId == 6)
                    {
                        // An empty range list or zero precision stops the scan with Unknow; a
                        // valid entry that matches nothing lets the loop try later ApplicationId 6
                        // entries.
                        if ((basicCfgData.ValueRanges.Count == 0) || (basicCfgData.ValueRanges[0].Precision == 0))
                        {
                            break;
                        }

                        iAIOffset = (int)Math.Round(dAIPowerCorrect * basicCfgData.ValueRanges[0].Precision);
                        iTurboOffset = (int)Math.Round(dTurboPowerCorrect * basicCfgData.ValueRanges[0].Precision);

                        if (basicCfgData.CurrentValue == basicCfgData.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        // Mixing uint and int promotes the arithmetic to long, so a default below
                        // the offset gives a negative target that matches no value instead of
                        // wrapping.
                        if (basicCfgData.CurrentValue == (basicCfgData.DefaultValue - iAIOffset))
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }

                        if (basicCfgData.CurrentValue == (basicCfgData.DefaultValue + iTurboOffset))
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Uses the same scheme for ApplicationId 11 with a single 0.130 offset: precision 1000
        /// makes default − 130 PowerSaving, and there is no boost match.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (this.m_overclockBasicMgr == null)
            {
                return;
            }

            double dAIPowerCorrect = 0.130;
            int iAIOffset = 0;

            try
            {
                List<TuningConfigData> configVoltage = new List<TuningConfigData>();

                this.m_overclockBasicMgr.GetVoltageConfig(ref configVoltage);
                if (configVoltage.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData basicCfgData in configVoltage)
                {
                    if (basicCfgData.ApplicationId == 11)
                    {
                        if ((basicCfgData.ValueRanges.Count == 0) || (basicCfgData.ValueRanges[0].Precision == 0))
                        {
                            break;
                        }

                        iAIOffset = (int)Math.Round(dAIPowerCorrect * basicCfgData.ValueRanges[0].Precision);

                        if (basicCfgData.CurrentValue == basicCfgData.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        if (basicCfgData.CurrentValue == (basicCfgData.DefaultValue - iAIOffset))
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Converts a 0.100 correction into index steps: precision 1000 and increment 5 give 100 /
        /// 5 = 20, so PowerSaving is default − 20, Default is the default index and any other level
        /// is default + 20. A missing manager, ranges, precision or increment leaves index 0.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            double powerCorrect = 0;
            newIndex = 0;
            if (this.m_overclockMgr == null)
            {
                return;
            }
            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }

            try
            {
                powerCorrect = 0.100;
                powerCorrect = powerCorrect * targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else
                {
                    if (targetLevel == QuickBoostLevels.PowerSaving)
                    {
                        newIndex = targetControlConfig.DefaultIndex - (int)(powerCorrect / targetConfig.ValueRanges[0].Increment);
                    }
                    else
                    {
                        newIndex = targetControlConfig.DefaultIndex + (int)(powerCorrect / targetConfig.ValueRanges[0].Increment);
                    }
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Computes the index for the ApplicationId 6 voltage. Levels above Default use a 0.150
        /// correction, rounded and then integer-divided by the increment: precision 1000 and
        /// increment 5 give 150 / 5 = 30 steps, so Two lands at default + 30. Invalid ranges leave
        /// index 0.
        /// </summary>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            double powerCorrect;
            int modConfig = 0;
            newIndex = 0;

            #region Verify
            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }
            #endregion

            if (targetLevel > QuickBoostLevels.Default)
            {
                powerCorrect = 0.1500;
            }
            else
            {
                powerCorrect = 0;
            }

            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    powerCorrect = 0.150;
                }

                modConfig = (int)Math.Round(powerCorrect * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - modConfig;
                }

                if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + modConfig;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Uses the same conversion with a 0.13 correction: precision 1000 and increment 10 give
        /// 130 / 10 = 13, so PowerSaving lands 13 steps below default and other levels on the
        /// default index.
        /// </summary>
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            double powerCorrect = 0.13;
            int modConfig = 0;
            newIndex = 0;

            #region Verify
            if (targetConfig.ValueRanges.Count == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }
            if (targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }
            #endregion

            try
            {
                modConfig = (int)Math.Round(powerCorrect * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - modConfig;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Finds the comma-separated item whose lowercase text contains the keyword and returns the
        /// integer before its '='. For text "0=Auto,3=Extreme" and keyword "extreme", the item
        /// "3=extreme" yields 3. Returns -1 when either string is blank, nothing matches, the item
        /// has no second part after '=', or the left part is not an integer.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int iResult = -1;
            int iIndex = 0;
            string lowerCase = string.Empty;
            string splitResult = string.Empty;
            string[] tmpResult = new string[] { string.Empty, string.Empty };

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return iResult;
            }
            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return iResult;
            }
            lowerCase = keyword.ToLower();

            List<string> strList = new List<string>();
            StringToken.Split(specialText, ",", ref strList);
            if (strList.Count == 0)
            {
                return iResult;
            }
            // Only the first matching item is used, even if a later one also contains the keyword.
            foreach (string strVal in strList)
            {
                tmpResult[0] = strVal.ToLower();
                if (tmpResult[0].IndexOf(lowerCase) != -1)
                {
                    splitResult = tmpResult[0];
                    break;
                }
            }

            if (string.IsNullOrEmpty(splitResult) || string.IsNullOrWhiteSpace(splitResult))
            {
                return iResult;
            }

            List<string> strRegList = new List<string>();
            StringToken.Split(splitResult, "=", ref strRegList);
            if (strRegList.Count < 2)
            {
                return iResult;
            }
            tmpResult[0] = strRegList[0];
            if (string.IsNullOrEmpty(tmpResult[0]) || string.IsNullOrWhiteSpace(tmpResult[0]))
            {
                return iResult;
            }

            if (int.TryParse(tmpResult[0], out iIndex))
            {
                iResult = iIndex;
            }

            return iResult;
        }
        #endregion Private Method
    }
}
