/*
 * Maps quick-boost levels onto processor tuning settings and reads the active level back from
 * them. Construction takes or creates the overclock managers, picks a ratio manager by processor
 * code name and sets IsSupport from the ratio headroom in the easy setup table. Setting a level
 * runs through UpdateNewLevel_RealTime, which takes per-level targets from
 * RetrievePrimaryFrequency (built by PrepareQuickBoostDataConfigs from the table) and writes
 * ratio, P-state and voltage in an order that depends on the direction of the change. The level is
 * then stored in the registry. Reading a level compares the first core setting with its default
 * plus fixed offsets. The easy setup list and the per-level config list are filled on first use
 * and shared by these methods.
 */
using System;
using System.Collections.Generic;

using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.SystemInformation;
using Norrano.SystemInformation.Mainboard;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using static Norrano.VeldeNo.Overclock.QuickBoost.Amd.Am4ApplicationIDs;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    /// <summary>
    /// Works on the inherited m_ezSetupDatas and m_quickBoostConfigs lists, which its methods fill
    /// only when they are empty and otherwise reuse as they are.
    /// </summary>
    internal class QuickBoostAmdAm4 : QuickBoostAmdBase
    {
        /// <summary>
        /// Converts between tuning data, index-based control data and save data; the real-time and
        /// power-protection paths return early when it is null.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Created on first use by the over-current, load-line and load-line check methods, then
        /// kept and reused.
        /// </summary>
        private PowerProtectionControl    m_powerControl;
        /// <summary>
        /// Sets the processor ratio and reads and writes the voltage config; taken from the
        /// constructor or created in InitObjects.
        /// </summary>
        private OverclockBasicControl     m_overclockBasicMgr;

        /// <summary>
        /// Passing two nulls makes InitObjects create both the basic and the advanced manager
        /// itself.
        /// </summary>
        public QuickBoostAmdAm4()
            : this(null, null)
        {
        }

        /// <summary>
        /// Only the advanced manager is supplied; InitObjects creates the basic one.
        /// </summary>
        public QuickBoostAmdAm4(OverclockAdvancedControl oOverclockAdvancedManager)
            : this(null, oOverclockAdvancedManager)
        {
        }

        /// <summary>
        /// Either manager may be null, and InitObjects then builds one that shares the easy setup
        /// table singleton.
        /// </summary>
        public QuickBoostAmdAm4(
            OverclockBasicControl     oOverclockBasicManager,
            OverclockAdvancedControl  oOverclockAdvancedManager )
        {
            try
            {
                this.InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                // Any failure during setup marks the instance unsupported; fields assigned before
                // the failure keep their values, and the later methods check for null themselves.
                this.IsSupport = false;
            }

        }

        /// <summary>
        /// Reports Unknow without touching the managers when unsupported.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {

            pLevel = QuickBoostLevels.Unknow;
            if (this.IsSupport == false)
                return;

            try
            {
                RetrieveCurrentLevel(out pLevel);
            }
            catch
            {
                // An exception from RetrieveCurrentLevel becomes Unknow instead of reaching the
                // caller.
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Both public setters apply the level at once through UpdateNewLevel_RealTime, not through
        /// the easy setup table path in UpdateNewLevel.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            UpdateNewLevel_RealTime(newLevel);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Writes the level through the easy setup table: look up targets, edit the cached table
        /// list, then push the whole list back.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint iBclk      = 0;
            uint iRatio     = 0;
            uint iXMP       = 0;
            uint iGFX       = 0;
            uint iMemory    = 0;

            uint iCPBStatus = 0;
            uint iPStateRatio = 0;


            try
            {
                this.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iCPBStatus, out iMemory, out iGFX, out iPStateRatio);

                // CPB status is forced to 0 whatever the lookup returned.
                iCPBStatus = 0;
                // For Default the table receives zero for base clock, XMP and ratio.
                if (newlevel == QuickBoostLevels.Default)
                {
                    iBclk   = 0;
                    iXMP    = 0;
                    iRatio  = 0;
                }

                // The table is loaded on first use; after that the cached list is edited in place.
                if (this.m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
                }

                // The order matters: UpdateEasySetupTable sends the values that
                // UpdateEasySetupDatas has just written into the same list.
                this.UpdateEasySetupDatas(iBclk, iRatio, iXMP, iCPBStatus, iMemory, iGFX, iPStateRatio, ref this.m_ezSetupDatas);
                this.UpdateEasySetupTable(ref this.m_ezSetupDatas);
            }
            catch
            {
                // Exceptions pass to the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Gives the base clock, ratio, memory and CPB targets for a level from
        /// m_quickBoostConfigs, plus the current XMP and GFX values taken from the easy setup
        /// table.
        /// </summary>
        protected override void RetrievePrimaryFrequency(
            QuickBoostLevels    level,
            out uint            pBclk,
            out uint            pRatio,
            out uint            pXMP,
            out uint            pMemory,
            out uint            pGFX,
            out uint            pCPBStatus)
        {
            int       index         = 0;
            uint      iBClkFromTable = 0;
            uint      iXMPFromTable  = 0;
            uint      iGFXFromTable  = 0;

            // init result
            pBclk       = 100;
            // These start values stay in place if the config lookup below fails; XMP and GFX are
            // overwritten from the table before that lookup.
            pRatio      = 8;
            pXMP        = 0;
            pMemory     = 0;
            pGFX        = 0;
            pCPBStatus  = 0;

            // One to Three select entries 1 to 3; Default and any other level leave index 0, the
            // base entry.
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
            }

            if (this.m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
            }

            // Every matching entry is visited, so if an id repeats the last one wins.
            foreach (var data in this.m_ezSetupDatas)
            {
                if (data.ApplicationId == OC_XMP)
                {
                    iXMPFromTable = data.CurrentValue;
                }
                if (data.ApplicationId == OC_GFX)
                {
                    iGFXFromTable = data.CurrentValue;
                }
                if (data.ApplicationId == OC_PtotaCPU)
                {
                    iBClkFromTable = data.ValueRanges[0].BaseValue;
                }
            }

            pXMP = iXMPFromTable;
            pGFX = iGFXFromTable;

            // The config list is built once and then reused.
            if (this.m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }


            // A missing entry, for example when PrepareQuickBoostDataConfigs returned before
            // adding anything, throws and is swallowed here, leaving base clock 100, ratio 8,
            // memory 0 and CPB 0.
            try
            {
                pBclk = this.m_quickBoostConfigs[index].BCLK;
                pMemory = this.m_quickBoostConfigs[index].DDR;
                pCPBStatus = this.m_quickBoostConfigs[index].CPBStatus;

                // A CPBRatio of 0 means the P-state ratio is used; the configs built in this class
                // keep CPBRatio at 0, so their PStateRatio is the one returned.
                if (m_quickBoostConfigs[index].CPBRatio == 0)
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
        /// Applies a level at once: optional ratio reset, base-clock data, then either a direct
        /// ratio write or P-state plus voltage, and finally the registry level values.
        /// </summary>
        protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            bool    bReboot             = false;
            uint    iBclk               = 0;
            uint    iRatio              = 0;
            uint    iXMP                = 0;
            uint    iGFX                = 0;
            uint    iMemory             = 0;
            uint    iCPBStatus          = 0;
            uint    iPStateRatio        = 0;

            var     aCurrentAmdLevel    = QuickBoostLevels.Unknow;

            // If any required manager is missing the method returns quietly and writes nothing to
            // the registry.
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
                // Reading the current level also writes it to the registry as a side effect of
                // RetrieveCurrentLevel.
                RetrieveCurrentLevel(out aCurrentAmdLevel);
                // When the change involves PowerSaving on either side, the processor ratio is set
                // to 0 first; its success flag is ignored.
                if (aCurrentAmdLevel==QuickBoostLevels.PowerSaving || newlevel==QuickBoostLevels.PowerSaving)
                {
                    var bSuccess = false;
                    this.m_overclockBasicMgr.SetProcessorRatio(0, out bSuccess);
                }

                // Waits 300 milliseconds between that ratio write and the reads that follow.
                System.Threading.Thread.Sleep(300);

                this.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iCPBStatus, out iMemory, out iGFX, out iPStateRatio); 

                // Overwrite default data.
                var tcdInputFsbRegistryDatas = new List<TuningConfigData>();
                var cdcInputFsbRegistryDatas = new List<SaveTunningConfigData>();


                // Collect base clock (FSB).
                m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref tcdInputFsbRegistryDatas);

                // Only the first frequency entry is changed; a base clock of 0 selects its
                // default. An empty list throws here, and the exception leaves through the
                // rethrow.
                if (iBclk == 0)
                {
                    tcdInputFsbRegistryDatas[0].CurrentValue = tcdInputFsbRegistryDatas[0].DefaultValue;
                }
                else
                {
                    tcdInputFsbRegistryDatas[0].CurrentValue = iBclk;
                }
                // The edited frequency data is converted into save form in a separate list.
                m_tcdConverter.ToSaveTunningConfigData(ref tcdInputFsbRegistryDatas, ref cdcInputFsbRegistryDatas);


                // Collect cpu ratio.
                if (iRatio != 0)
                {
                    // The enum values are compared numerically; both directions make the same
                    // SetProcessorRatio call, and bReboot receives its flag.
                    if (aCurrentAmdLevel < newlevel)
                    {
                        this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bReboot);
                    }
                    else
                    {
                       
                        this.m_overclockBasicMgr.SetProcessorRatio(iRatio, out bReboot);
                    }
                }
                else
                {
                    // A ratio of 0 selects the P-state path instead of a direct ratio write.
                    iBclk = 0;
                    iMemory = 0;

                    List<TuningConfigData>       tcdInputPstateRegistryDatas = new List<TuningConfigData>();
                    List<SaveTunningConfigData>  stcdPstateRegistryDatas = new List<SaveTunningConfigData> ();

                    this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref tcdInputPstateRegistryDatas);
                    // Every core entry is reset, not just the first one.
                    foreach (var item in tcdInputPstateRegistryDatas)
                    {
                        // Use the active pstate ratio for the higher levels.
                        if (newlevel >= QuickBoostLevels.One)
                        {
                            item.CurrentValue = item.ActiveValue;
                        }
                        else                  // Restore to default value for pstate ratio for the lower levels.
                        {
                            item.CurrentValue = item.DefaultValue;
                        }
                    }
                    // The converter turns the edited core entries into the save list that SetData
                    // takes.
                    m_tcdConverter.ToSaveTunningConfigData(ref tcdInputPstateRegistryDatas, ref stcdPstateRegistryDatas);


                    // Apply cpu ratio
                    if (aCurrentAmdLevel < newlevel)    // Apply pstate then voltage if switch level from low to high.
                    {
                        // Only bReboot from the last SetData call is kept.
                        this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref stcdPstateRegistryDatas, out bReboot);

                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                    else                                // Apply voltage then pstate if switch level from high to low.
                    {
                        AutoAdjustQuickBoost_Voltage(newlevel);

                        this.m_overclockMgr.SetData(OverClockControlTypes.Cores, ref stcdPstateRegistryDatas, out bReboot);
                    }
                }
                // These registry writes are reached only when every earlier step succeeded; both
                // the current and the new level entries receive the same value.
                this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, QuickBoostAmdBase.REG_QB_CURRENT_LEVEL, (uint) newlevel);
                this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, QuickBoostAmdBase.REG_QB_NEW_LEVEL, (uint) newlevel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Decides the level from the first core entry only, by its distance above the default
        /// value, and writes the result to the registry.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            // With uint arithmetic the three offsets are 300 / 3 = 100, 300 * 2 / 3 = 200 and 300.
            uint nPidRange      = 300;

            List<TuningConfigData>       currentSettings;

            var nOriginalLevelStatus =  QuickBoostLevels.Unknow;
            var nPidStatus =            QuickBoostLevels.Unknow;

            pLevel = QuickBoostLevels.Unknow;

            // Without a manager it returns Unknow and skips the registry write.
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
                currentSettings = new List<TuningConfigData>();

                this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref currentSettings);
               
                // This return is inside the try, so an empty core list also skips the registry
                // write at the end.
                if (currentSettings.Count == 0)
                {
                    return;
                }


                // Worked example: with a default of 3600, a current value of 3600 gives Default,
                // 3700 One, 3800 Two, 3900 Three; any other value falls through to Unknow.
                if (currentSettings[0].CurrentValue == currentSettings[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (currentSettings[0].CurrentValue == currentSettings[0].DefaultValue + nPidRange / 3) 
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if (currentSettings[0].CurrentValue == currentSettings[0].DefaultValue + nPidRange * 2 / 3 && nPidStatus!=QuickBoostLevels.PowerSaving)
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (currentSettings[0].CurrentValue == currentSettings[0].DefaultValue + nPidRange)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (nOriginalLevelStatus == QuickBoostLevels.PowerSaving && nPidStatus == QuickBoostLevels.PowerSaving)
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
            // Runs after any decided value, Unknow and caught exceptions included, so the stored
            // value follows every completed read.
            this.m_registryKeyManager.WriteDwordValue(base.BaseKey, base.Subkey, QuickBoostAmdBase.REG_QB_ENABLE_NAME, (uint)pLevel);
        }

        /// <summary>
        /// Builds the four per-level configs in list order base, One, Two, Three, which matches the
        /// index used by RetrievePrimaryFrequency.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            uint iBclkValue = 0;
            uint nRatioFromVeldeNoTable = 0;
            uint nRatioSpecificIndex = 0;
            // A step of 1 is used if the table has no ratio entry to supply one.
            uint nRatioStepIncrement = 1;


            List<TuningConfigData> tdcConfigValues = new List<TuningConfigData>();
            ControlConfigDataCollection cdcConfigValues = new ControlConfigDataCollection();
            TuningConfigDataConverter tcdConverter = new TuningConfigDataConverter();

            AmdQuickBoostDataConfig dataConfigLevel1 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig dataConfigLevel2 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig dataConfigLevel3 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig dataConfigLevel4 = new AmdQuickBoostDataConfig();

            // Returning here adds nothing, so the list stays empty and the next caller tries
            // again.
            if (this.m_overclockMgr == null)
            {
                return;
            }

            this.m_overclockMgr.GetData(OverClockControlTypes.Memory, ref tdcConfigValues);
            tcdConverter.ToControlConfigData(ref tdcConfigValues, ref cdcConfigValues);

            if (this.m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
            }

            // The base clock default, the ratio default and the first range's increment all come
            // from the easy setup table.
            foreach (var data in this.m_ezSetupDatas)
            {
                if (data.ApplicationId == OC_BASE_CLOCK)
                {
                    iBclkValue = data.DefaultValue;
                }
                if (data.ApplicationId == OC_PtotaCPU)
                {
                    nRatioFromVeldeNoTable = data.DefaultValue;
                    nRatioStepIncrement = data.ValueRanges[0].Increment;

                }
               
            }

            //////////////////////////////////////////
            // #1 Basic Level
            dataConfigLevel1.BCLK = iBclkValue;
            // nRatioSpecificIndex is still 0, so CPBRatio is 0 here and in each later level.
            dataConfigLevel1.CPBRatio = nRatioSpecificIndex;
            dataConfigLevel1.PStateRatio = nRatioFromVeldeNoTable;
            dataConfigLevel1.DDR = 0;
            dataConfigLevel1.DDR_1 = 0;
            dataConfigLevel1.DDR_2 = 0;
            dataConfigLevel1.CPBStatus = 0;
            // Entries are appended without clearing; callers in this class call this only when the
            // list is empty.
            this.m_quickBoostConfigs.Add(dataConfigLevel1);

            //////////////////////////////////////////
            // #2 Level 1
            dataConfigLevel2.BCLK = iBclkValue;
            if (nRatioSpecificIndex > 0)
            {
                // An increment of 25 moves four steps per level, otherwise one step. Example:
                // default 3600 with increment 25 gives 3700, 3800, 3900 for levels One to Three;
                // default 36 with increment 1 gives 37, 38, 39.
                if (nRatioStepIncrement == 25)
                    dataConfigLevel2.CPBRatio = (nRatioSpecificIndex) + (4 * nRatioStepIncrement);
                else
                    dataConfigLevel2.CPBRatio = nRatioSpecificIndex + nRatioStepIncrement;
            }
            else
                dataConfigLevel2.CPBRatio = nRatioSpecificIndex;

            // With increment 25 the P-state ratio adds 4 steps, as for the other levels.
            if (nRatioStepIncrement == 25)
                dataConfigLevel2.PStateRatio = (nRatioFromVeldeNoTable) + (4 * nRatioStepIncrement);
            else
                dataConfigLevel2.PStateRatio = nRatioFromVeldeNoTable + nRatioStepIncrement;

 
            // Memory and CPB status stay 0 for each level, so RetrievePrimaryFrequency returns 0
            // for both.
            dataConfigLevel2.DDR = 0;
            dataConfigLevel2.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(dataConfigLevel2);

            //////////////////////////////////////////
            // #3 Level 2
            dataConfigLevel3.BCLK = iBclkValue;
            if (nRatioSpecificIndex > 0)
            {
                if (nRatioStepIncrement == 25)
                    dataConfigLevel3.CPBRatio = (nRatioSpecificIndex) + (8 * nRatioStepIncrement);
                else
                    dataConfigLevel3.CPBRatio = nRatioSpecificIndex + (2 * nRatioStepIncrement);
            }
            else
            {
                dataConfigLevel3.CPBRatio = 0;
            }
            // Two steps of the increment, or eight when it is 25: 3600 becomes 3800 in the example
            // above.
            if (nRatioStepIncrement == 25)
                dataConfigLevel3.PStateRatio = (nRatioFromVeldeNoTable) + (8 * nRatioStepIncrement);
            else
                dataConfigLevel3.PStateRatio = nRatioFromVeldeNoTable + (2 * nRatioStepIncrement);
            dataConfigLevel3.DDR = 0;
            dataConfigLevel3.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(dataConfigLevel3);

            //////////////////////////////////////////
            // #4 Level 3
            dataConfigLevel4.BCLK = iBclkValue;
            if (nRatioSpecificIndex > 0)
            {
                if (nRatioStepIncrement == 25)
                    dataConfigLevel4.CPBRatio = (nRatioSpecificIndex) + (12 * nRatioStepIncrement);
                else
                   dataConfigLevel4.CPBRatio = nRatioSpecificIndex + (3 * nRatioStepIncrement);
            }
            else
            {
                dataConfigLevel4.CPBRatio = 0;
            }

            // Three steps, or twelve when the increment is 25: 3600 becomes 3900.
            if (nRatioStepIncrement == 25)
                dataConfigLevel4.PStateRatio = (nRatioFromVeldeNoTable) + (12 * nRatioStepIncrement);
            else
               dataConfigLevel4.PStateRatio = nRatioFromVeldeNoTable + (3 * nRatioStepIncrement);
            dataConfigLevel4.DDR = 0;
            dataConfigLevel4.CPBStatus = 0;
            this.m_quickBoostConfigs.Add(dataConfigLevel4);
        }

        /// <summary>
        /// Writes the targets into the matching easy setup entries in place; entries with other ids
        /// are left as they are.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {

            // The flag is set by the base-clock entry and read by the ratio entries, so it takes
            // effect only for ratio entries that come after the base clock in the list.
            var   bUpdateCoreAndPllRatio =    false;
            // An empty list is left as it is.
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (var data in pDestDatas)
            {
                if (data.ApplicationId == OC_BASE_CLOCK)
                {
                    // A base clock of 0 or equal to the default is stored as 0 and forces both
                    // ratio entries to 0 as well.
                    if (iBclk == 0 || iBclk == data.DefaultValue)
                    {
                        data.CurrentValue = 0;
                        bUpdateCoreAndPllRatio = true;
                    }
                    else
                    {
                        // Other base clocks are stored as a step count from the range base: base
                        // 10000 and precision 50 turn 10500 into 10.
                        data.CurrentValue = (iBclk - data.ValueRanges[0].BaseValue) / data.ValueRanges[0].Precision;
                    }
                }
                if (data.ApplicationId == OC_PtotaCPU)
                {
                    data.CurrentValue = bUpdateCoreAndPllRatio ? 0 : iRatio; 
                }

                if (data.ApplicationId == OC_PtotaCPU_boost)
                {
                    data.CurrentValue = bUpdateCoreAndPllRatio ? 0 : iRatio; 
                }
                // The core-to-PLL ratio is reset to 0 for every level.
                if (data.ApplicationId == OC_CORE_TO_PLL_RATIO)
                {

                    data.CurrentValue = 0;

                }
                if (data.ApplicationId == OC_XMP)
                {
                    data.CurrentValue = iXMP;
                }
                // For memory and GFX, 0 or the default value is stored as 0; any other value is
                // stored as given.
                if (data.ApplicationId == OC_MEMORY_SPEED)
                {
                    if ( iMemory == 0 || iMemory == data.DefaultValue )
                    {
                        data.CurrentValue = 0;
                    }
                    else
                    {
                        data.CurrentValue = iMemory;
                    }
                }
                if (data.ApplicationId == OC_GFX)
                {
                    if (iGFX == 0 || iGFX == data.DefaultValue)
                    {
                        data.CurrentValue = 0;
                    }
                    else
                    {
                        data.CurrentValue = iGFX;
                    }
                }
            }
        }

        /// <summary>
        /// Estimates the CPU frequency for a level from the base clock and ratio targets, using
        /// fallbacks when either is 0.
        /// </summary>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            var bclkValue = 0u;
            var ratioValue = 0u;

            var genericFrequency = 0f;

            var xmpValue = 0u;
            var memoryValue = 0u;
            var gfxValue = 0u;
            var cpbStatusValue = 0u;


            pFrequency          = 0f;

            this.RetrievePrimaryFrequency(
                level, 
                out bclkValue, 
                out ratioValue,
                out xmpValue, 
                out memoryValue, 
                out gfxValue,
                out cpbStatusValue);

            // RetrievePrimaryFrequency starts from 100 and 8, so a zero here comes from the config
            // list itself, for example a base clock that stayed 0 because the table had no
            // base-clock entry.
            if (bclkValue == 0 || ratioValue == 0)
            {
                var iFreqValue = 0u;
                var tdcConfigValues = new List<TuningConfigData>();

                if ( bclkValue == 0 )
                { 
                    // The base-clock fallback is 10000.
                    iFreqValue = 10000u;
                    bclkValue = iFreqValue;
                    tdcConfigValues.Clear();
                }
                if (ratioValue == 0)
                {
                    // The ratio fallback is the first core entry: its default for Default, its
                    // current value otherwise. An empty core list throws out of this method.
                    this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref tdcConfigValues);
                    if (level == QuickBoostLevels.Default)
                    {
                        iFreqValue = tdcConfigValues[0].DefaultValue;
                    }
                    else
                    {
                        iFreqValue = tdcConfigValues[0].CurrentValue;
                    }
                    ratioValue = iFreqValue;
                    tdcConfigValues.Clear();
                }
            }

            // Worked example: base clock 10000 and ratio 3600 give 100 * 3.6 = 360; because the
            // ratio is at least 1000 this is divided by 100, giving 3.6.
            genericFrequency = (bclkValue / 100.00f) * (ratioValue / 1000.0f);
            
            if (ratioValue >= 1000u)
            {
                genericFrequency = (float)genericFrequency / 100f;
            }

            // Rounded to two decimals, with midpoints rounded away from zero.
            pFrequency = (float)Math.Round((double)genericFrequency, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Sets up the managers, the caches and the ratio manager, then decides support;
        /// CheckSupportStatus runs last because it needs the table manager and the data list.
        /// </summary>
        private void InitObjects(
            OverclockBasicControl     oOverclockBasicManager,
            OverclockAdvancedControl  oOverclockAdvancedManager )
        {
            AmdCodeNames        cachedCpuCodeName   = AmdCodeNames.Unknown;
            AmdSocketTypes      cachedAmdSockType   = AmdSocketTypes.Unknown;
            ProcessorVendors    cachedVendor        = ProcessorVendors.Amd;
            

            // Both managers built below share this table manager instance.
            this.m_ezSetupTableMgr      = EasySetupTableManagement.Instance;

            this.m_overclockMgr         = (oOverclockAdvancedManager != null) ? oOverclockAdvancedManager : new OverclockAdvancedControl(m_ezSetupTableMgr);
            this.m_ezSetupDatas         = new List<TuningConfigData>();
            this.m_tcdConverter         = new TuningConfigDataConverter();
            this.m_overclockBasicMgr    = (oOverclockBasicManager != null) ? oOverclockBasicManager : new OverclockBasicControl(m_ezSetupTableMgr);


            uint cachedAmdSignature   = 0;
            // The processor signature is turned into a code name and socket type, and the switch
            // below uses only the code name.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cachedVendor, out cachedAmdSignature);
            AmdCPUParser.ToCodeName(cachedAmdSignature, out cachedCpuCodeName, out cachedAmdSockType);

            // According EasySetup table as the exception list 
            switch (cachedCpuCodeName)
            {
                // This code name gets no ratio manager.
                case AmdCodeNames.Kaveri:
                    {
                        this.m_cpuRatioMgr = null;
                    }
                    break;
                // The listed code names are split into groups, each with its own ratio manager
                // class.
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.BristolRidge:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.MatisseViaPcie:
                case AmdCodeNames.RavenRidge2:
                case AmdCodeNames.Picasso:
                case AmdCodeNames.Renoir:
                case AmdCodeNames.Matisse:
                {
                    if (cachedCpuCodeName == AmdCodeNames.Picasso || cachedCpuCodeName == AmdCodeNames.Renoir)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Renoir(this.m_ezSetupTableMgr);
                    }
                    else if (cachedCpuCodeName == AmdCodeNames.Matisse || cachedCpuCodeName == AmdCodeNames.MatisseViaPcie)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(this.m_ezSetupTableMgr);
                    }
                    else if (cachedCpuCodeName == AmdCodeNames.PinnacleRidge)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4ViaPcie(this.m_ezSetupTableMgr);
                    }
                    else if (cachedCpuCodeName == AmdCodeNames.RavenRidge || cachedCpuCodeName == AmdCodeNames.RavenRidge2 || cachedCpuCodeName == AmdCodeNames.BristolRidge)
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4Raven(this.m_ezSetupTableMgr);
                    }
                    else
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    }
                    break;
                }
                // Code names not listed use the general ratio manager.
                default:
                    {
                        this.m_cpuRatioMgr = new AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    }
                    break;
            }

            // These three values are fixed at setup whatever the hardware reports.
            this.Unlocked   = true;
            this.XmpMode    = 0;
            this.MemorySpeed = 0;

            this.IsSupport  = CheckSupportStatus();
        }

        /// <summary>
        /// Reports support only when the board group is not the excluded one and the table's ratio
        /// entry can go a fixed number of steps above its default.
        /// </summary>
        private bool CheckSupportStatus()
        {
            bool    result = false;
            uint    basedValue = 0;

            UInt64              cachedGroupNumber   = 0;
            MotherboardPlatformIDs  cachedGroupType =  MotherboardPlatformIDs.Unknown;


            // Without a table manager, or after any exception, the result is false.
            if (this.m_ezSetupTableMgr == null)
            {
                return result;
            }

            try
            {
                if (this.m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                // This board group is reported unsupported before the table is inspected.
                MotherboardGroupNumber.Instance.GetGroupNumber(out cachedGroupNumber);
                MotherboardGroupConverter.To(cachedGroupNumber, out cachedGroupType);
                if (cachedGroupType == MotherboardPlatformIDs.Roquat_PRO_NVIDIA_AMD)
                    return result;

                foreach (var data in this.m_ezSetupDatas)
                {
                    if (data.ApplicationId == OC_PtotaCPU)
                    {
                        // The headroom scales with precision: 5000 at 1000 or more, 500 from 100
                        // to 999, 5 below 100. Example: precision 100 and default 3600 need a
                        // maximum of at least 4100.
                        if (data.ValueRanges[0].Precision >= 1000)
                        {
                            basedValue = data.DefaultValue + 5000;
                        }
                        else if (data.ValueRanges[0].Precision >= 100 && data.ValueRanges[0].Precision < 1000)
                        {
                            basedValue = data.DefaultValue + 500;
                        }
                        else
                        {
                            basedValue = data.DefaultValue + 5;
                        }

                        if (data.ValueRanges[0].MaximumValue >= basedValue)
                        {
                            result = true;
                        }
                        // Only the first ratio entry is checked; if the table has none, the result
                        // stays false.
                        break;
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Lists every value from the ranges with a nonzero maximum, stepping by Increment, removes
        /// duplicates, sorts them and returns the entry at currentValueIndex; an index past the end
        /// throws.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            pCurrentValue = 0;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            var itemList = new List<uint>();
            foreach (var item in dataSource.ValueRanges)
            {
                if (item.MaximumValue != 0)
                {
                    for (var value = item.BaseValue; value <= item.MaximumValue; value += item.Increment)
                    {
                        if (bSpecialIndexBase33MHZ)
                        {
                            // With the flag set, a value ending in 2, 6 or 9 is raised by one, and
                            // stepping continues from the raised value. Example: base 30, maximum
                            // 40, increment 3 gives 30, 33, 37, 40.
                            if (value % 10 == 2 || value % 10 == 6 || value % 10 == 9)
                            {
                                value += 1;
                            }
                        }
                        if (itemList.Count <= 0 || itemList.IndexOf(value) == -1)
                        {
                            itemList.Add(value);
                        }
                    }
                }
            }
            itemList.Sort();
            pCurrentValue = itemList[currentValueIndex];
        }
        /// <summary>
        /// Sets the CPU over-current protection to its highest range index for level Two and to its
        /// default for other levels; PowerSaving leaves it untouched.
        /// </summary>
        private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int i = 0;
            if ( newLevel == QuickBoostLevels.PowerSaving )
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
                List<TuningConfigData> pTdConfigValues = new List<TuningConfigData>();
                ControlConfigDataCollection pCdConfigValue = new ControlConfigDataCollection();
                List<SaveTunningConfigData> pStdConfigValue = new List<SaveTunningConfigData>();

                // The voltage protection group is read, converted to index form, edited and
                // written back as a whole.
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTdConfigValues);
                this.m_tcdConverter.ToControlConfigData(ref pTdConfigValues, ref pCdConfigValue);

                foreach (var data in pTdConfigValues)
                {
                    // The counter i indexes both lists, so the code expects the converter to keep
                    // entries in the same order.
                    if (data.ApplicationId == Power.CpuOverCurrentProtection && data.ValueRanges.Count > 0)
                    {
                        if (newLevel != QuickBoostLevels.Two)
                        {
                            pCdConfigValue[i].CurrentIndex = pCdConfigValue[i].DefaultIndex;
                            break;
                        }
                        pCdConfigValue[i].CurrentIndex = data.ValueRanges.Count - 1;
                        break;
                    }
                    i++;
                }
                // The save list is built from both the tuning and the index lists before being
                // written.
                this.m_tcdConverter.ToSaveTunningConfigData(ref pTdConfigValues, ref pCdConfigValue, ref pStdConfigValue);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref pStdConfigValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Picks a load-line calibration index for the level, by keyword from the entry's special
        /// text, falling back to fixed positions.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        { 
            int i = 0;
            int axValueIndex = 0;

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
                List<TuningConfigData> pTdConfigValues = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTdConfigValues);
                // An empty group or an empty conversion ends the method without writing anything.
                if ( pTdConfigValues.Count == 0 )
                {
                    return;
                }

                ControlConfigDataCollection pCdConfigValue = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref pTdConfigValues, ref pCdConfigValue);
                if (pCdConfigValue.Count == 0)
                {
                    return;
                }

                foreach (var data in pTdConfigValues)
                {
                    if (data.ApplicationId == Power.CpuLoadLineCalibration && data.ValueRanges.Count > 0)
                    {
                        // The enum values are compared numerically. A keyword hit gives the index
                        // parsed from the text; otherwise more than three ranges gives the
                        // third-from-last parameter, and three or fewer give index 0.
                        if (newLevel >= QuickBoostLevels.One)
                        {
                            axValueIndex = FindIndexOfKeyword(data.SpecialString, "Extreme"); //for Xtreme mode index

                            if (axValueIndex >= 0)
                            {
                                pCdConfigValue[i].CurrentIndex = axValueIndex;
                                break;
                            }
                            else
                            {
                                if (data.ValueRanges.Count > 3)
                                {
                                    pCdConfigValue[i].CurrentIndex = pCdConfigValue[i].Parameters.Count - 3;
                                    break;
                                }
                                else
                                {
                                    pCdConfigValue[i].CurrentIndex =0; // Manual
                                    break;
                                }
                            }
                        }

                        // PowerSaving uses the same fallback order, keyed on the other keyword.
                        if (newLevel == QuickBoostLevels.PowerSaving)
                        {
                            axValueIndex = FindIndexOfKeyword(data.SpecialString, "High"); //for High mode index
                            if (axValueIndex >= 0)
                            {
                                pCdConfigValue[i].CurrentIndex = axValueIndex;
                                break;
                            }
                            else
                            {
                                if (data.ValueRanges.Count > 3)
                                {
                                    pCdConfigValue[i].CurrentIndex = pCdConfigValue[i].Parameters.Count - 3;
                                    break;
                                }
                                else
                                {
                                    pCdConfigValue[i].CurrentIndex = 0; // Manual
                                    break;
                                }
                            }
                        }
                        // A level that matches neither branch goes back to the default index.
                        pCdConfigValue[i].CurrentIndex = pCdConfigValue[i].DefaultIndex;
                        break;
                    }
                    i++;
                }

                var tdcConfigValue = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref pTdConfigValues, ref pCdConfigValue, ref tdcConfigValue);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref tdcConfigValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lowers the CPU voltage index for PowerSaving when the DRAM voltage is not below its
        /// default, then writes the voltage config back.
        /// </summary>
        private void AutoAdjustQuickBoost_Voltage(QuickBoostLevels newLevel)
        {
            List<TuningConfigData> tdcConfigValues;
            ControlConfigDataCollection cdcConfigValues;
            List<SaveTunningConfigData> stcConfigValue;

                var p = false;

                if (this.m_overclockBasicMgr == null)
                {
                    return;
                }

                if (this.m_tcdConverter == null)
                {
                    return;
                }

                tdcConfigValues = new List<TuningConfigData>();
                cdcConfigValues = new ControlConfigDataCollection();

            try
                {
                this.m_overclockBasicMgr.GetVoltageConfig(ref tdcConfigValues);

                if (tdcConfigValues.Count == 0)
                {
                    return;
                }

                this.m_tcdConverter.ToControlConfigData(ref tdcConfigValues, ref cdcConfigValues);
                if (cdcConfigValues.Count == 0)
                {
                    return;
                }

                for (int i = 0; i < cdcConfigValues.Count; i++)
                {
                    // p keeps its value across iterations, so the CPU voltage entry is changed
                    // only when a DRAM voltage entry earlier in the list is at or above its
                    // default.
                    if (tdcConfigValues[i].ApplicationId == OC_DRAM_VOLTAGE)
                    {
                        if (tdcConfigValues[i].CurrentValue < tdcConfigValues[i].DefaultValue)
                        {
                            p = false;
                        }
                        else
                        {
                            p = true;
                        }
                    }
                    // If the CPU entry comes first, or the DRAM entry is below default, no index
                    // is changed before the config is saved and written.
                    if (p == true && tdcConfigValues[i].ApplicationId == OC_CPU_VOLTAGE)
                    {
                        int refValueIndex = 0;

                        var t = tdcConfigValues[i];
                        var c = cdcConfigValues[i];

                        if ( tdcConfigValues[i].ApplicationId == OC_CPU_VOLTAGE )
                        {
                            // according to BIOS request, change default calculation from 0.1v to 0.12v
                            RetrieveCPUDVID(newLevel, ref t, ref c, out refValueIndex);
                        }
                        // The index from RetrieveCPUDVID is stored and the entry is marked
                        // editable before the loop stops.
                        cdcConfigValues[i].CurrentIndex = refValueIndex;
                        cdcConfigValues[i].IsEditable = true;
                        break;
                    }
                }

                stcConfigValue = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref tdcConfigValues, ref cdcConfigValues, ref stcConfigValue);


                // Nothing is written when the conversion produced no save data.
                if (stcConfigValue.Count == 0)
                {
                    return;
                }

                this.m_overclockBasicMgr.SetVoltageConfig(ref stcConfigValue);
               
                // Last
                tdcConfigValues.Clear();
                cdcConfigValues.Clear();
                stcConfigValue.Clear();
            }
            catch
            {
                throw;
            }    
        }

        /// <summary>
        /// Reads the load-line calibration index and reports Default or PowerSaving when it matches
        /// the positions LoadLine uses; any other index gives Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> pTdConfigValues = null;
            ControlConfigDataCollection pCdConfigValues = null;
            int index = 0;
            int addIndex = 0;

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

                pTdConfigValues = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTdConfigValues);
                if (pTdConfigValues.Count == 0)
                {
                    return;
                }

                pCdConfigValues = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref pTdConfigValues, ref pCdConfigValues);
                if (pCdConfigValues.Count == 0)
                {
                    return;
                }

                // The entry is looked up separately in the tuning list and in the index list, so
                // the two lists may hold it at different positions.
                index = FindData.IndexOf(Power.CpuLoadLineCalibration, ref pTdConfigValues);
                if (index < 0)
                {
                    return;
                }

                if (pTdConfigValues[index].ValueRanges.Count == 0)
                {
                    return;
                }

                addIndex = FindData.IndexOf(Power.CpuLoadLineCalibration, ref pCdConfigValues);
                if (addIndex < 0)
                {
                    return;
                }
                if (pCdConfigValues[addIndex].Parameters.Count == 0)
                {
                    return;
                }

                if (pCdConfigValues[addIndex].CurrentIndex == pCdConfigValues[addIndex].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (
                    (pTdConfigValues[index].ValueRanges.Count > 3 && pCdConfigValues[addIndex].CurrentIndex == pCdConfigValues[addIndex].Parameters.Count - 3) ||
                    (pTdConfigValues[index].ValueRanges.Count <= 3 && pCdConfigValues[addIndex].CurrentIndex == pCdConfigValues[addIndex].Parameters.Count - 1))
                {
                    // PowerSaving is matched against the third-from-last parameter when there are
                    // more than three ranges, and against the last parameter otherwise.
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
        }

        /// <summary>
        /// Classifies the CPU voltage from its offset to the default: none is Default, below by one
        /// offset is PowerSaving, above by the other is Two.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (this.m_overclockBasicMgr == null)
            {
                return;
            }
            double dVid = 0.12;
            double dVid2 = 0.1;

            int iVid = 0;
            int iVid2 = 0;
            try
            {
                List<TuningConfigData> pTdConfigValues = new List<TuningConfigData>();
                this.m_overclockBasicMgr.GetVoltageConfig(ref pTdConfigValues);
                if (pTdConfigValues.Count == 0)
                {
                    return;
                }

                foreach (var data in pTdConfigValues)
                {
                    if (data.ApplicationId == OC_CPU_VOLTAGE)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // Offsets scale with the first range's precision: at 1000, 0.12 gives 120
                        // and 0.1 gives 100.
                        iVid = (int)Math.Round(dVid * data.ValueRanges[0].Precision);
                        iVid2 = (int)Math.Round(dVid2 * data.ValueRanges[0].Precision);
                        
                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (data.CurrentValue == data.DefaultValue - iVid)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        else if (data.CurrentValue == data.DefaultValue + iVid2)
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                        break;
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }
        /// <summary>
        /// Classifies the GFX voltage: equal to the default is Default, and the default minus
        /// round(0.13 * precision) is PowerSaving; precision 1000 gives an offset of 130.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (this.m_overclockBasicMgr == null)
            {
                return;
            }

            double dXvMax = 0.13;

            int iXvMax = 0;

            try
            {
                List<TuningConfigData> pTdConfigValues = new List<TuningConfigData>();
                this.m_overclockBasicMgr.GetVoltageConfig(ref pTdConfigValues);
                if (pTdConfigValues.Count == 0)
                {
                    return;
                }

                foreach (var data in pTdConfigValues)
                {
                    if (data.ApplicationId == OC_GFX_VOLTAGE)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        iXvMax = (int)Math.Round(dXvMax * data.ValueRanges[0].Precision);

                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (data.CurrentValue == data.DefaultValue - iXvMax)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        break;
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Turns a 0.1 * precision offset into a number of index steps around the default index.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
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
                double dXvMax = 0.1;

                    // Example: precision 1000 and increment 5 give 100 / 5 = 20 steps; an
                    // increment of 3 gives 33, because the cast truncates.
                    dXvMax *= targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // PowerSaving moves down by the step count, Default stays, and any other level
                    // moves up.
                    newIndex = targetControlConfig.DefaultIndex - (int)(dXvMax / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex + (int)(dXvMax / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Only PowerSaving moves the CPU voltage index below the default; every other level keeps
        /// the default index.
        /// </summary>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;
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

            double dVid = 0.12;

            int iXvMax = 0;
            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    dVid = 0.1; 
                }

                // The rounded offset is divided as integers. Example: precision 1000 and increment
                // 5 give 120 / 5 = 24, and an increment of 7 gives 17.
                iXvMax = (int)Math.Round(dVid * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - iXvMax;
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
        /// Same scheme for the GFX voltage with 0.13: precision 1000 and increment 5 give 130 / 5 =
        /// 26 steps below the default for PowerSaving.
        /// </summary>
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;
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

            double dGaxMax = 0.13;
            int iGaxMax;

            try
            {
                iGaxMax = (int)Math.Round(dGaxMax * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel != QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex - iGaxMax;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }
        /// <summary>
        /// Returns the number written before the first = in the first comma-separated token that
        /// contains the keyword, ignoring case; any failure gives -1.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int result = -1;
            int refValue = 0;
            string comparisonString = string.Empty;
            string fetchString = string.Empty;
            string foundedString = string.Empty;
            string conversionString = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return result;
            }
            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return result;
            }

            // Both the keyword and each token are lower-cased, so the match ignores case and finds
            // the keyword anywhere in the token.
            comparisonString = keyword.ToLower();
            var tokenList = new List<string>();
            StringToken.Split(specialText, ",", ref tokenList);
            if (tokenList.Count == 0)
            {
                return result;
            }

            foreach (var token in tokenList)
            {
                fetchString = token.ToLower();
                if (fetchString.IndexOf(comparisonString) != -1)
                {
                    foundedString = fetchString;
                    break;
                }
            }

            if (string.IsNullOrEmpty(foundedString) || string.IsNullOrWhiteSpace(foundedString))
            {
                return result;
            }

            var refTokenList = new List<string>();
            // For a token such as 3=Extreme the part before = is parsed, giving 3; a token without
            // = gives -1.
            StringToken.Split(foundedString, "=", ref refTokenList);
            if (refTokenList.Count < 2)
            {
                return result;
            }

            conversionString = refTokenList[0];
            if (string.IsNullOrEmpty(conversionString) || string.IsNullOrWhiteSpace(conversionString))
            {
                return result;
            }

            // A part before = that is not an integer gives -1.
            if (
                int.TryParse(conversionString, out refValue) == false)
            {
                return result;
            }

            result = refValue;
            return result;
        }
    }
}
