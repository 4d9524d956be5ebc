/*
 * Switches an AMD processor between QuickBoost levels (Default, One, Two, Three, PowerSaving) by
 * rewriting frequency, core-ratio and voltage settings through the overclock managers, and reads
 * the active level back from those settings. Construction picks a CPU ratio manager from the
 * processor code name and decides support from the mainboard platform and the range of the
 * ApplicationId 2 table row. A per-level list of AmdQuickBoostDataConfig entries supplies the
 * clock and ratio for each level; it is built lazily from the cached EZ-Setup table rows and read
 * by position 0 to 3. Setting a level first reads the current one, so voltage and ratio changes
 * are applied in an order that depends on the direction of the change, and then records the new
 * level in the registry. Helper methods turn voltage offsets into list indexes and find option
 * indexes by keyword.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.SystemInformation.Mainboard;
using Norrano.VeldeNo.Overclock.QuickBoost.Amd;
using Norrano.VeldeNo.PowerManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    /// <summary>
    /// Several m_ fields used here, such as m_ezSetupDatas, m_quickBoostConfigs, m_overclockMgr and
    /// m_registryKeyManager, are not declared in this class; InitObjects assigns the table manager,
    /// the overclock managers and the row cache.
    /// </summary>
    internal class QuickBoostAmdMatisse : QuickBoostAmdBase
    {

        #region "Class variables"

        /// <summary>
        /// Converts between TuningConfigData lists, ControlConfigData collections and
        /// SaveTunningConfigData lists; created in InitObjects, and the real-time and voltage paths
        /// return early while it is null.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Created on first use by the OCP, load-line and load-line check methods, then kept for
        /// later calls.
        /// </summary>
        private PowerProtectionControl m_powerControl;
        /// <summary>
        /// Either the manager passed to the constructor or a new one built on the EZ-Setup table
        /// manager; UpdateNewLevel_RealTime and the voltage methods do nothing while it is null.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;

        /// <summary>
        /// Filled from ProcessorInterpretor in InitObjects after being reset to zero, so they stay
        /// zero if that lookup throws.
        /// </summary>
        private uint cpuCoreCount = 0;
        private uint cpuThreadCount = 0;

        /// <summary>
        /// Built by PrepareQuickBoostDataConfigs and added to m_quickBoostConfigs in this order, so
        /// LevelD4 sits at position 0 and Level1 to Level3 at positions 1 to 3;
        /// RetrieveCurrentLevel reads Level2 directly, so it stays null until that method has run.
        /// </summary>
        AmdQuickBoostDataConfig LevelD4;
        AmdQuickBoostDataConfig Level1;
        AmdQuickBoostDataConfig Level2;
        AmdQuickBoostDataConfig Level3;

        #endregion "Class variables"


        #region "Constructors/Destructors"

        /// <summary>
        /// Both shorter constructors pass null, which makes InitObjects build its own manager for
        /// each missing argument.
        /// </summary>
        public QuickBoostAmdMatisse() : this(null, null) { }

        public QuickBoostAmdMatisse(OverclockAdvancedControl oOverclockAdvancedManager) : this(null, oOverclockAdvancedManager) { }

        public QuickBoostAmdMatisse(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            // Any exception during setup, including from the processor and table lookups, leaves
            // the object constructed but marked unsupported instead of propagating.
            try
            {
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                this.IsSupport = false;
            }
        }

        #endregion "Constructors/Destructors"


        #region "Override members"



        /// <summary>
        /// Reports Unknow instead of throwing, both when the platform is unsupported and when
        /// reading the settings fails.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (this.IsSupport == false)
            {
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
        /// Both setters take the same real-time path, so the table-based UpdateNewLevel is not
        /// reached through them.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel_RealTime(newLevel);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel_RealTime(newLevel);
        }

        #endregion "Override members"


        #region "Class Protected methods"

        /// <summary>
        /// Writes a level into the EZ-Setup table rows instead of the live settings: looks up the
        /// level's values, blanks the ones that must stay at their table defaults, updates the
        /// cached rows and saves them back. Exceptions are passed on to the caller.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint iBclk = 0;
            uint iRatio = 0;
            uint iXMP = 0;
            uint iMemory = 0;
            uint iGFX = 0;
            uint iCPBStatus = 0;
            uint iGear = 0;

            try
            {
                this.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iGear);

                // Memory is always left at the table default, whatever the level config holds.
                iMemory = 0; 
                if (newlevel == QuickBoostLevels.Default)
                {
                    //Re-apply default setting for Base Clock and Processor Ratio for "Disabled" level
                    // so skip configurations for Base Clock and CPU Ratio
                    iBclk = 0; 
                    iXMP = 0;
                    iRatio = 0;
                }

                // The row cache is loaded only while empty and is reused afterwards.
                if (m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }
                
                this.UpdateEasySetupDatas(iBclk, iRatio, iXMP, iMemory, iGFX, iCPBStatus, iGear, ref m_ezSetupDatas);

                this.UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Picks the level's config by position (One=1, Two=2, Three=3, any other level including
        /// Default and PowerSaving=0) and returns its clock, ratio and CPB status, while XMP and
        /// GFX come from the current values in the cached table rows. Outputs start at 100 for the
        /// clock and 8 for the ratio; if the config list is shorter than the position, the
        /// exception is swallowed and the outputs assigned so far remain.
        /// </summary>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
        {
            int currentLevel = 0;
            uint currentXMP = 0;
            uint currentGFX = 0;

            pBclk = 100;
            pRatio = 8;
            pXMP = 0;
            pMemory = 0;
            pGFX = 0;
            pCPBStatus = 0; //default is disabled!!!

            switch (level)
            {
                case QuickBoostLevels.One:
                    currentLevel = 1;
                    break;
                case QuickBoostLevels.Two:
                    currentLevel = 2;
                    break;
                case QuickBoostLevels.Three:
                    currentLevel = 3;
                    break;
            }

            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }
            // Only the last row with each ApplicationId counts; without rows 10 or 11, XMP and GFX
            // stay 0. A row with ApplicationId 2 must have at least one value range, since its
            // first range is read outside the try block.
            foreach (TuningConfigData manager in m_ezSetupDatas)
            {
                if (manager.ApplicationId == 10)
                {
                    currentXMP = manager.CurrentValue;
                }
                if (manager.ApplicationId == 11)
                {
                    currentGFX = manager.CurrentValue;
                }
                if (manager.ApplicationId == 2)
                {
                    uint tempDRam = manager.ValueRanges[0].BaseValue;
                }
            }
            pXMP = currentXMP;
            pGFX = currentGFX;

            // The config list must be built before it is indexed by level position.
            if (m_quickBoostConfigs.Count == 0)
            {
                this.PrepareQuickBoostDataConfigs();
            }
            try
            {
                pBclk = m_quickBoostConfigs[currentLevel].BCLK;
                pMemory = m_quickBoostConfigs[currentLevel].DDR;
                pCPBStatus = m_quickBoostConfigs[currentLevel].CPBStatus;
                // A nonzero CPBRatio takes precedence over the P-state ratio; LevelD4 has CPBRatio
                // 0, so Default uses its PStateRatio.
                if (m_quickBoostConfigs[currentLevel].CPBRatio == 0)
                {
                    pRatio = m_quickBoostConfigs[currentLevel].PStateRatio;
                }
                else
                {
                    pRatio = m_quickBoostConfigs[currentLevel].CPBRatio;
                }
            }
            catch
            {}
        }


        /// <summary>
        /// Applies a level directly to the live settings. It needs the basic manager, the registry
        /// manager and the converter, and silently does nothing if any is null. The steps run in a
        /// fixed order: read the current level, drop the processor ratio to 0 when leaving or
        /// entering PowerSaving, wait, fetch the target values, change ratio or core rows and
        /// voltage in an order set by the direction of the change, and finally store the new level
        /// in the registry. Exceptions propagate, and then no registry value is written.
        /// </summary>
        protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            uint iBclk = 0;
            uint iRatio = 0;
            uint iXMP = 0;
            uint iMemory = 0;
            uint iGFX = 0;
            uint iCPBStatus = 0;

            uint iGear = 0;

            bool result = false;
            QuickBoostLevels pCurrentLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                return;
            }
            if (m_registryKeyManager == null)
            {
                return;
            }
            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                // The current level is read before anything changes, because it decides both the
                // ratio reset and the order of the later steps.
                this.RetrieveCurrentLevel(out pCurrentLevel);
                if (pCurrentLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {                    
                    m_overclockBasicMgr.SetProcessorRatio(0, out result);
                }
                // The 300 ms pause runs on every call, whether or not the ratio was reset, so the
                // call always blocks at least that long.
                Thread.Sleep(300);
                
                this.RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX, out iCPBStatus, out iGear);
                List<TuningConfigData> currentDatas = new List<TuningConfigData>();
                List<SaveTunningConfigData> newDatas = new List<SaveTunningConfigData>();
                m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref currentDatas);
                // Frequency row 0 gets its default when the level clock is 0, else the level
                // clock; the list must hold at least one row or indexing throws.
                if (iBclk == 0)
                {//Default
                    currentDatas[0].CurrentValue = currentDatas[0].DefaultValue;
                }
                else
                {
                    currentDatas[0].CurrentValue = iBclk;
                }
                
                m_tcdConverter.ToSaveTunningConfigData(ref currentDatas, ref newDatas);
                
                // A nonzero ratio is set through the basic manager. The level comparison uses the
                // enum's numeric values: moving to a higher-numbered level changes the voltage
                // before the ratio, moving to a lower or equal one changes the ratio first.
                if (iRatio != 0)
                {                    
                    if ((int)pCurrentLevel < (int)newlevel)
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockBasicMgr.SetProcessorRatio(iRatio, out result);
                    }
                    else
                    {
                        m_overclockBasicMgr.SetProcessorRatio(iRatio, out result);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    // With a zero ratio the core rows are written instead: every row takes its
                    // ActiveValue for levels above Default and its DefaultValue otherwise. The
                    // order is the reverse of the ratio branch: going up writes the core rows
                    // before the voltage, going down writes the voltage first.
                    iBclk = 0;
                    iGFX = 0;
                    
                    List<TuningConfigData> currentGearDatas = new List<TuningConfigData>();
                    List<SaveTunningConfigData> newGearDatas = new List<SaveTunningConfigData>();

                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref currentGearDatas);
                    foreach (TuningConfigData data in currentGearDatas)
                    {
                        if (newlevel > QuickBoostLevels.Default)
                        {
                            data.CurrentValue = data.ActiveValue;
                        }
                        else
                        {
                            data.CurrentValue = data.DefaultValue;
                        }
                    }
                    m_tcdConverter.ToSaveTunningConfigData(ref currentGearDatas, ref newGearDatas);
                    if ((int)pCurrentLevel < (int)newlevel)
                    {
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref newGearDatas, out result);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                    else
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref newGearDatas, out result);
                    }
                }

                // Both registry values are written only after every earlier step has succeeded,
                // and both get the same level.
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);

            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Derives the level from the first core row: its default value means Default, the Level2
        /// P-state ratio means Two, default plus 300 means Three, anything else Unknow. Level1 and
        /// Level3 share Level2's ratio, so a matching value is always reported as Two. The result
        /// is written to REG_QB_ENABLE_NAME even when it is Unknow after an exception; the early
        /// returns for missing managers or an empty core list skip that write.
        /// </summary>
        protected override void RetrieveCurrentLevel(out  QuickBoostLevels pLevel)
        {
            // Added to the default value: with a default of 3600, a current value of 3900 is read
            // as Three.
            uint setExtremeLevelA = 300;

            List<TuningConfigData> tuningDatas;
            QuickBoostLevels pLoadLineLevel = QuickBoostLevels.Unknow;
            QuickBoostLevels pDVID_Level = QuickBoostLevels.Unknow;

            pLevel = QuickBoostLevels.Unknow;

            if (m_overclockMgr == null)
            {
                return;
            }
            if (m_registryKeyManager == null)
            {
                return;
            }
            try
            {
                tuningDatas = new List<TuningConfigData>();
                m_overclockMgr.GetData(OverClockControlTypes.Cores, ref tuningDatas);
                if (tuningDatas.Count == 0)
                {
                    return;
                }
                // Level2 is only assigned by PrepareQuickBoostDataConfigs, so this must run before
                // Level2.PStateRatio is read.
                if (m_quickBoostConfigs.Count == 0)
                {
                    this.PrepareQuickBoostDataConfigs();
                }
                if (tuningDatas[0].CurrentValue == tuningDatas[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (tuningDatas[0].CurrentValue == Level2.PStateRatio && pDVID_Level != QuickBoostLevels.PowerSaving)
                {                    
                    pLevel = QuickBoostLevels.Two;
                }
                else if (tuningDatas[0].CurrentValue == tuningDatas[0].DefaultValue + setExtremeLevelA)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (pLoadLineLevel == QuickBoostLevels.PowerSaving && pDVID_Level == QuickBoostLevels.PowerSaving)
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
            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_ENABLE_NAME, (uint)pLevel);
        }


        /// <summary>
        /// Builds the four per-level configs from the cached table rows: the clock from the
        /// ApplicationId 1 row's default, and the base ratio and step from the ApplicationId 2 row.
        /// Entries are appended, so callers run it only while m_quickBoostConfigs is empty;
        /// positions 0 to 3 must hold these four configs. When m_overclockMgr is null it returns
        /// after creating the Level objects but before adding any, which leaves the list empty.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            // iIncrement starts at 100 and stays the step when no ApplicationId 2 row exists; bclk
            // and the base ratio then stay 0.
            uint bclk = 0, iMinPstateRatio = 0, iIncrement = 100, CPBRatio=0;
            List<TuningConfigData> recordAll = new List<TuningConfigData>();
            ControlConfigDataCollection collectionAll = new ControlConfigDataCollection();
            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            
            LevelD4 = new AmdQuickBoostDataConfig();
            Level1 = new AmdQuickBoostDataConfig();
            Level2 = new AmdQuickBoostDataConfig();
            Level3 = new AmdQuickBoostDataConfig();

            if (m_overclockMgr == null)
            {
                return;
            }
            m_overclockMgr.GetData(OverClockControlTypes.Memory, ref recordAll);
            converter.ToControlConfigData(ref recordAll, ref collectionAll);
            
            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }
            // If several rows share an id the last one wins; the ApplicationId 2 row must have a
            // first range, because its Increment is read.
            foreach (TuningConfigData tcd in m_ezSetupDatas)
            {
                if (tcd.ApplicationId == 1)
                {
                    bclk = tcd.DefaultValue;
                }
                if (tcd.ApplicationId == 2)
                {
                    iMinPstateRatio = tcd.DefaultValue;
                    iIncrement = tcd.ValueRanges[0].Increment;
                }
            }

            //Disabled - The system configuration is default setting from EZ-Setup table
            // Provide this predefined data configuration to make whole program easy understanding.
            LevelD4.BCLK = bclk;
            LevelD4.CPBRatio = CPBRatio;
            LevelD4.PStateRatio = iMinPstateRatio;
            LevelD4.DDR = 0; //0 means default settings in EZ-Setup table
            LevelD4.DDR_1 = 0;
            LevelD4.DDR_2 = 0;
            LevelD4.CPBStatus = 0; //0 means disabled
            m_quickBoostConfigs.Add(LevelD4);

            Level1.BCLK = bclk;
            // Levels One to Three all get the same ratio, 16 steps above the default: a default of
            // 3600 with an increment of 25 gives 3600 + 16 × 25 = 4000.
            Level1.PStateRatio = iMinPstateRatio + 16 * iIncrement;
            Level1.DDR = 0; //0 means default settings in EZ-Setup table
            Level1.CPBStatus = 0; //0 means disabled
            m_quickBoostConfigs.Add(Level1);

            Level2.BCLK = bclk;
            Level2.PStateRatio = iMinPstateRatio + 16 * iIncrement;
            Level2.DDR = 0; //0 means default settings in EZ-Setup table
            Level2.CPBStatus = 0; //0 means disabled
            m_quickBoostConfigs.Add(Level2);

            Level3.BCLK = bclk;
            Level3.PStateRatio = iMinPstateRatio + 16 * iIncrement;
            Level3.DDR = 0; //0 means default settings in EZ-Setup table
            Level3.CPBStatus = 0; //0 means disabled
            m_quickBoostConfigs.Add(Level3);
        }

        /// <summary>
        /// Copies one level's values into the table rows by ApplicationId. A clock of 0, or one
        /// equal to the row default, is stored as 0 and also forces rows 2 and 3 to 0, but only
        /// when those rows come after row 1 in the list, because the flag is set during the loop.
        /// Other clocks are stored as a step count from the first range. Row 4 is always cleared,
        /// and rows 9 and 11 store 0 for a value of 0 or their default. An empty list leaves
        /// everything unchanged.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {
            bool bSetGearTo0 = false;
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (TuningConfigData tcd in pDestDatas)
            {
                if (tcd.ApplicationId == 1)
                {
                    if (iBclk == 0 || iBclk == tcd.DefaultValue)
                    {
                        //0 means default
                        tcd.CurrentValue = 0;
                        bSetGearTo0 = true;
                    }
                    else
                    {
                        // A clock of 10500 with BaseValue 10000 and Precision 100 is stored as
                        // (10500 − 10000) / 100 = 5; integer division drops any remainder.
                        tcd.CurrentValue = (iBclk - tcd.ValueRanges[0].BaseValue) / tcd.ValueRanges[0].Precision;
                    }
                }
                if (tcd.ApplicationId == 2)
                {
                    tcd.CurrentValue = bSetGearTo0 ? 0 : iRatio;
                }
                if (tcd.ApplicationId == 3)
                {
                    tcd.CurrentValue = bSetGearTo0 ? 0 : iRatio;
                }
                if (tcd.ApplicationId == 4)
                {
                    tcd.CurrentValue = 0;
                }
                if (tcd.ApplicationId == 10) //X.M.P.
                {
                    tcd.CurrentValue = iXMP;
                }
                if (tcd.ApplicationId == 9) //DRAM Frequency
                {
                    if (iMemory == 0 || iMemory == tcd.DefaultValue)
                    {
                        tcd.CurrentValue = 0;
                    }
                    else
                    {
                        tcd.CurrentValue = iMemory;
                    }
                }
                if (tcd.ApplicationId == 11) //CPU iGPU frequency
                {
                    if (iGFX == 0 || iGFX == tcd.DefaultValue)
                    {
                        tcd.CurrentValue = 0;
                    }
                    else
                    {
                        tcd.CurrentValue = iGFX;
                    }
                }
            }
        }
        /// <summary>
        /// Estimates the CPU frequency of a level from the clock and ratio of its config. A missing
        /// clock becomes 10000 and a missing ratio becomes the first core row's default value (for
        /// Default) or current value (for other levels). The product is scaled as clock / 100 ×
        /// ratio / 1000, divided by a further 100 when the ratio is 1000 or more, then rounded to
        /// two decimals with midpoints rounded away from zero.
        /// </summary>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint bclk = 0;
            uint ratio = 0;
            uint xmp = 0;
            uint memory = 0;
            uint pGFX = 0;
            uint pCPBStatus = 0;

            float cpuFrequency = 0;
            pFrequency = 0;

            this.RetrievePrimaryFrequency(level, out bclk, out ratio, out xmp, out memory, out pGFX, out pCPBStatus);
            if (bclk == 0 || ratio == 0)
            {
                uint currentValue = 0;
                List<TuningConfigData> currentGearDatas = new List<TuningConfigData>();
                if (bclk == 0)
                {
                    currentValue = 10000;
                    bclk = currentValue;
                    currentGearDatas.Clear();
                }
                if (ratio == 0)
                {
                    // An empty core list makes the index below throw, and this method does not
                    // catch it.
                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref currentGearDatas);
                    if (level == QuickBoostLevels.Default)
                    {
                        currentValue = currentGearDatas[0].DefaultValue;
                    }
                    else
                    {
                        currentValue = currentGearDatas[0].CurrentValue;
                    }
                    ratio = currentValue;
                    currentGearDatas.Clear();
                }
            }
            // Clock 10000 and ratio 3600 give 10000 / 100 × 3600 / 1000 = 360, and the ratio of at
            // least 1000 then divides by 100 to give 3.6; clock 100 and ratio 36 give 1 × 36 /
            // 1000 = 0.036, rounded to 0.04.
            cpuFrequency = (float)bclk / 100 * ratio / 1000;
            if (ratio >= 1000)
            {
                cpuFrequency /= 100;
            }

            pFrequency = (float)Math.Round(cpuFrequency, 2, MidpointRounding.AwayFromZero);
        }

        #endregion "Class Protected methods"


        #region "Class private methods"

        /// <summary>
        /// Sets up the managers, the CPU ratio manager and the support flag. The order matters: the
        /// table manager and the row cache must exist before CheckSupportStatus, which runs last
        /// and may load the rows.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            AmdCodeNames codeName = new AmdCodeNames();
            AmdSocketTypes socket = new AmdSocketTypes();
            ProcessorVendors oProcessorVendor = ProcessorVendors.None;
            uint oDisplayModel = 0;

            this.cpuCoreCount = 0;
            this.cpuThreadCount = 0;

            // The EZ-Setup table manager comes from a shared instance, and each overclock manager
            // not supplied by the caller is built on it.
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
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendor, out oDisplayModel);
            ProcessorInterpretor.GetCoreThreadCount(out int coreCount, out int threadCount); cpuCoreCount = (uint)coreCount; cpuThreadCount = (uint)threadCount;
            

            // The display model from the vendor lookup is mapped to a code name and socket; only
            // the code name is used below.
            AmdCPUParser.ToCodeName(oDisplayModel, out codeName, out socket);
            
            // SummitRidge leaves no ratio manager, Renoir and MatisseGoldenPin get the Renoir
            // variant, Matisse and MatisseViaPcie the Matisse variant, PinnacleRidge the ViaPcie
            // variant, Picasso and both RavenRidge names the Raven variant, and any code name not
            // listed gets the plain AM4 manager.
            switch (codeName)
            {
                case AmdCodeNames.SummitRidge:
                    this.m_cpuRatioMgr = null;
                    break;
                case AmdCodeNames.Matisse:
                case AmdCodeNames.MatisseViaPcie:
                case AmdCodeNames.Picasso:
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.RavenRidge2:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.Renoir:
                case AmdCodeNames.MatisseGoldenPin:
                    if (codeName == AmdCodeNames.Renoir || codeName == AmdCodeNames.MatisseGoldenPin)
                        this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4Renoir(this.m_ezSetupTableMgr);
                    else if (codeName == AmdCodeNames.Matisse || codeName == AmdCodeNames.MatisseViaPcie)
                        this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4Matisse(this.m_ezSetupTableMgr);
                    else if (codeName == AmdCodeNames.PinnacleRidge)
                        this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4ViaPcie(this.m_ezSetupTableMgr);
                    else if (codeName == AmdCodeNames.Picasso || codeName == AmdCodeNames.RavenRidge2 || codeName == AmdCodeNames.RavenRidge)
                        this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4Raven(this.m_ezSetupTableMgr);
                    else
                        this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    break;
                default:
                    this.m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM4(this.m_ezSetupTableMgr);
                    break;
            }

            // Unlocked, XmpMode and MemorySpeed are reset on each initialisation, whatever the
            // support result.
            this.Unlocked = true;
            this.XmpMode = 0;
            this.MemorySpeed = 0;
            this.IsSupport = CheckSupportStatus();
        }

        /// <summary>
        /// Reports support only when the mainboard is not an AM4 X570 platform and the
        /// ApplicationId 2 row can be raised by a margin scaled to its precision: default + 5000
        /// for a precision of 1000 or more, + 500 for 100 to 999, + 5 below 100. The first range's
        /// maximum must reach that value. Only the first ApplicationId 2 row is checked; no such
        /// row, a null table manager or any exception gives false.
        /// </summary>
        private bool CheckSupportStatus()
        {
            bool bReturn = false;

            uint CpbIncreaseBaseMhz = 0;
            MotherboardPlatformIDs mbPlatformId = 0;
            ulong mbGroupNumber;

            if (m_ezSetupTableMgr == null)
            {
                return bReturn;
            }
            try
            {
                // The rows are loaded before the platform check, so they are cached even when X570
                // ends the check early.
                if (m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                //Help X570 mainboard to disable quick boost mechanism
                MotherboardGroupNumber.Instance.GetGroupNumber(out mbGroupNumber);
                MotherboardGroupConverter.To(mbGroupNumber, out mbPlatformId);
                if (mbPlatformId == MotherboardPlatformIDs.AM4_X570)
                {
                    return bReturn;
                }

                foreach (TuningConfigData tcd in m_ezSetupDatas)
                {
                    if (tcd.ApplicationId == 2)
                    {
                        if (tcd.ValueRanges[0].Precision >= 1000)
                        {
                            CpbIncreaseBaseMhz = tcd.DefaultValue + 5000;
                        }
                        else if (tcd.ValueRanges[0].Precision >= 100 && tcd.ValueRanges[0].Precision < 1000)
                        {
                            CpbIncreaseBaseMhz = tcd.DefaultValue + 500;
                        }
                        else
                        {
                            CpbIncreaseBaseMhz = tcd.DefaultValue + 5;
                        }
                        // Precision 100 and default 3600 give 4100; a maximum of 4000 means
                        // unsupported, a maximum of 4200 supported.
                        if (tcd.ValueRanges[0].MaximumValue < CpbIncreaseBaseMhz)
                        {
                            break;
                        }
                        else
                        {
                            bReturn = true;
                        }
                        break;
                    }
                }
            }
            catch 
            {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Expands every value range with a nonzero maximum into its values, stepping by Increment,
        /// drops duplicates, sorts them ascending and returns the one at currentValueIndex. With no
        /// ranges it returns 0; an index outside the built list throws.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            pCurrentValue = 0;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            List<uint> dataList = new List<uint>();
            foreach (TuningValueRange value in dataSource.ValueRanges)
            {
                if (value.MaximumValue != 0)
                {
                    for (uint i = value.BaseValue; i <= value.MaximumValue; i = i + value.Increment)
                    {
                        // With the flag set, a value whose last decimal digit is 2, 6 or 9 is
                        // raised by one, and the loop then steps on from the raised value: base
                        // 100, increment 33 and maximum 200 yield 100, 133, 167, 200.
                        if (bSpecialIndexBase33MHZ)
                        {
                            if (i % 10 == 0x02 ||
                                i % 10 == 0x06 ||
                                i % 10 == 0x09 )
                            {
                                i = i + 1;
                            }
                        }
                        if (dataList.Count > 0)
                        {
                            if (dataList.IndexOf(i) == -1)
                            {
                                dataList.Add(i);
                            }
                        }
                        else
                        {
                            dataList.Add(i);
                        }
                    }
                }
            }
            dataList.Sort();
            pCurrentValue = dataList[currentValueIndex];
        }



        /// <summary>
        /// Sets the voltage protection row with ApplicationId 34 to its last option for level Two
        /// and to its default option for other levels; PowerSaving returns without any change. The
        /// position counter assumes the converted collection lists the rows in the same order as
        /// retrieveDatas. If no row matches, the unchanged collection is still saved back.
        /// Exceptions propagate.
        /// </summary>
        private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int protectionIndex = 0;
            if (newLevel == QuickBoostLevels.PowerSaving)
            {
                return;
            }
            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> retrieveDatas = new List<TuningConfigData>();
                ControlConfigDataCollection collection = new ControlConfigDataCollection();
                List<SaveTunningConfigData> saveDatas = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref retrieveDatas);
                m_tcdConverter.ToControlConfigData(ref retrieveDatas, ref collection);

                foreach (TuningConfigData tcd in retrieveDatas)
                {
                    if ( tcd.ApplicationId == 34 &&
                         tcd.ValueRanges.Count > 0 )
                    {
                        if ( newLevel == QuickBoostLevels.Two )
                        {
                            // With 4 ranges the index becomes 3; the count comes from the raw row,
                            // while the default index comes from the collection entry.
                            collection[protectionIndex].CurrentIndex = tcd.ValueRanges.Count - 1; //Force set to MAX - Extreme
                        }
                        else
                        {
                            collection[protectionIndex].CurrentIndex = collection[protectionIndex].DefaultIndex;
                        }
                        break;
                    }
                    protectionIndex++;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref retrieveDatas, ref collection ,ref saveDatas);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveDatas);

            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the ApplicationId 27 row of the voltage protection data. Levels from One upward
        /// select the option whose label contains "Extreme", PowerSaving the one containing "High",
        /// other levels the default; without a labelled match it falls back to the third-last
        /// parameter when there are more than three ranges, and to index 0 otherwise. The tests run
        /// in the enum's numeric order. Like the OCP method, it relies on matching positions
        /// between rows and collection entries.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            int protectionIndex = 0;
            int selectedIndex = 0;            
            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> retrieveDatas = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref retrieveDatas);
                if (retrieveDatas.Count == 0)
                {
                    return;
                }

                var collection = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref retrieveDatas, ref collection);
                if (collection.Count == 0)
                {
                    return;
                }
                List<SaveTunningConfigData> saveDatas;

                foreach (TuningConfigData tcd in retrieveDatas)
                {
                    if (tcd.ApplicationId == 27 && tcd.ValueRanges.Count > 0)
                    {
                        if (newLevel >= QuickBoostLevels.One)
                        {
                            selectedIndex = this.FindIndexOfKeyword(tcd.SpecialString, "Extreme");
                            if (selectedIndex >= 0)
                            {
                                collection[protectionIndex].CurrentIndex = selectedIndex;
                            } else
                            {
                                if (tcd.ValueRanges.Count > 3)
                                {
                                    // With 5 parameters the fallback index is 5 − 3 = 2, although
                                    // the test above counts ranges, not parameters.
                                    collection[protectionIndex].CurrentIndex = collection[protectionIndex].Parameters.Count - 3; //Force set to third-Last -- Ultra/Extreme
                                }
                                else
                                {
                                    collection[protectionIndex].CurrentIndex = 0;
                                }
                            }
                        }
                        else if (newLevel == QuickBoostLevels.PowerSaving)
                        {
                            selectedIndex = this.FindIndexOfKeyword(tcd.SpecialString, "High");
                            if (selectedIndex >= 0)
                            {
                                collection[protectionIndex].CurrentIndex = selectedIndex;
                            }
                            else
                            {
                                if (tcd.ValueRanges.Count > 3)
                                {
                                    collection[protectionIndex].CurrentIndex = collection[protectionIndex].Parameters.Count - 3; //Force set to third-Last -- High
                                }
                                else
                                {
                                    collection[protectionIndex].CurrentIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            collection[protectionIndex].CurrentIndex = collection[protectionIndex].DefaultIndex;
                        }
                        break;
                    }
                    protectionIndex++;
                }

                saveDatas = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref retrieveDatas, ref collection, ref saveDatas);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveDatas);
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Adjusts two voltage rows from the basic manager, ApplicationId 0x8005 and 6. For level
        /// Two the 0x8005 row goes to index 1, the 6 row is shifted by RetrieveCPUDVID and made
        /// editable, and the loop stops at that row, so later rows keep their values. For other
        /// levels both rows return to their default index. The loop bound is the collection count
        /// and rows are read by the same index, so both lists must line up. Nothing is written when
        /// conversion yields no save data.
        /// </summary>
        private void AutoAdjustQuickBoost_Voltage(QuickBoostLevels newLevel)
        {
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            if (m_tcdConverter == null)
            {
                return;
            }

            var retrieveDatas = new List<TuningConfigData>();
            var collection = new ControlConfigDataCollection();

            try
            {
                m_overclockBasicMgr.GetVoltageConfig(ref retrieveDatas);
                if (retrieveDatas.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref retrieveDatas, ref collection);
                if (collection.Count == 0)
                {
                    return;
                }

                for (int index = 0; index < collection.Count; index++)
                {
                    // For Default this test and the else branch below both reset the 0x8005 row,
                    // so the outcome is the default index either way.
                    if (newLevel == QuickBoostLevels.Default && retrieveDatas[index].ApplicationId == 0x8005)
                    {
                        collection[index].CurrentIndex = collection[index].DefaultIndex;
                    }
                    if (newLevel == QuickBoostLevels.Two)
                    {
                        if (retrieveDatas[index].ApplicationId == 0x8005)
                        {
                            collection[index].CurrentIndex = 1;
                        }
                        if (retrieveDatas[index].ApplicationId == 6)
                        {
                            int cpuDvidShift = 0;
                            TuningConfigData data = retrieveDatas[index];
                            ControlConfigData controlData = collection[index];
                            // The returned index replaces the entry's current index, and the entry
                            // is then marked editable.
                            this.RetrieveCPUDVID(newLevel, ref data, ref controlData, out cpuDvidShift);
                            collection[index].CurrentIndex = cpuDvidShift;
                            collection[index].IsEditable = true;
                            break;
                        }
                    }
                    else
                    {
                        if (retrieveDatas[index].ApplicationId == 0x8005 || retrieveDatas[index].ApplicationId == 6)
                        {
                            collection[index].CurrentIndex = collection[index].DefaultIndex;
                        }
                    }
                }

                var saveDatas = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref retrieveDatas, ref collection, ref saveDatas);
                if (saveDatas.Count == 0)
                {
                    return;
                }
                m_overclockBasicMgr.SetVoltageConfig(ref saveDatas);

                retrieveDatas.Clear();
                collection.Clear();
                saveDatas.Clear();
            }
            catch 
            {
                throw;
            }
        }


        /// <summary>
        /// Reads the ApplicationId 27 voltage protection row and reports Default when its current
        /// option is the default one, and PowerSaving when it is the third-last option (more than
        /// three ranges) or the last option (three or fewer). Any other option, a missing row,
        /// empty parameters or an exception leave Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> retrieveDatas = null;
            ControlConfigDataCollection collection = null;
            int loadLineIndex = 0;
            int currentIndexValue = 0;

            pLevel = QuickBoostLevels.Unknow;
            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {

                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                retrieveDatas = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref retrieveDatas);
                if (retrieveDatas.Count == 0)
                {
                    return;
                }

                collection = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref retrieveDatas, ref collection);
                if (collection.Count == 0)
                {
                    return;
                }

                // The row is located separately in the raw list and in the converted collection,
                // so the two indexes need not match.
                loadLineIndex = FindData.IndexOf(27, ref retrieveDatas);
                if (loadLineIndex < 0)
                {
                    return;
                }
                if (retrieveDatas[loadLineIndex].ValueRanges.Count == 0)
                {
                    return;
                }

                currentIndexValue = FindData.IndexOf(27, ref collection);
                if (currentIndexValue < 0)
                {
                    return;
                }
                if (collection[currentIndexValue].Parameters.Count == 0)
                {
                    return;
                }

                if (collection[currentIndexValue].CurrentIndex == collection[currentIndexValue].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((retrieveDatas[loadLineIndex].ValueRanges.Count > 3 && collection[currentIndexValue].CurrentIndex == collection[currentIndexValue].Parameters.Count - 3) ||
                         (retrieveDatas[loadLineIndex].ValueRanges.Count <= 3  && collection[currentIndexValue].CurrentIndex == collection[currentIndexValue].Parameters.Count - 1))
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
        /// Classifies the first ApplicationId 6 voltage row by comparing its current value with its
        /// default: equal means Default, Round(0.120 × Precision) below means PowerSaving,
        /// Round(0.100 × Precision) above means Two. For Precision 1000 that is 120 below or 100
        /// above; any other value, a missing range or a zero precision leaves Unknow.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            double preciseVoltage = 0.120;
            double preciseVoltageOffset = 0.100;
            int cpuDvidShift = 0;
            int offsetCpuDvidShift = 0;

            try
            {
                List<TuningConfigData> readVoltageDatas = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref readVoltageDatas);
                if (readVoltageDatas.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData data in readVoltageDatas)
                {
                    if (data.ApplicationId == 6)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        cpuDvidShift = (int)Math.Round(preciseVoltage * data.ValueRanges[0].Precision);
                        offsetCpuDvidShift = (int)Math.Round(preciseVoltageOffset * data.ValueRanges[0].Precision);

                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (data.CurrentValue == (data.DefaultValue - cpuDvidShift))
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        else if (data.CurrentValue == (data.DefaultValue + offsetCpuDvidShift))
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
        /// Classifies the first ApplicationId 11 voltage row with a single offset of Round(0.130 ×
        /// Precision) below the default for PowerSaving, e.g. 130 for Precision 1000; it reports
        /// only Default, PowerSaving or Unknow.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            double preciseVoltage = 0.130;
            int gaxgDVidShift = 0;

            try
            {
                List<TuningConfigData> readVoltageDatas = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref readVoltageDatas);
                if (readVoltageDatas.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData data in readVoltageDatas)
                {
                    if (data.ApplicationId == 11)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }
                        gaxgDVidShift = (int)Math.Round(preciseVoltage * data.ValueRanges[0].Precision);

                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (data.CurrentValue == (data.DefaultValue - gaxgDVidShift))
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
        /// Turns a voltage offset of 0.10 × Precision into a number of Increment steps from the
        /// default index: PowerSaving subtracts them, Default keeps DefaultIndex, every other level
        /// adds them. Precision 1000 and Increment 5 give 100 / 5 = 20 steps. Returns 0 when
        /// m_overclockMgr is null or the first range is missing or has a zero precision or
        /// increment.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;
            if (m_overclockMgr == null)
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
            double cpuVcorePreciseVoltageOffset = 0;

            try
            {
                cpuVcorePreciseVoltageOffset = 0.10;
                cpuVcorePreciseVoltageOffset = cpuVcorePreciseVoltageOffset * targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // The cast truncates, so a fractional step count is cut toward zero: 100 / 30
                    // gives 3 steps.
                    newIndex = targetControlConfig.DefaultIndex - (int)(cpuVcorePreciseVoltageOffset / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex + (int)(cpuVcorePreciseVoltageOffset / targetConfig.ValueRanges[0].Increment);
                }

            }
            catch
            {
                newIndex = 0;
            }
        }
        /// <summary>
        /// Computes the index for the ApplicationId 6 row used by AutoAdjustQuickBoost_Voltage. The
        /// offset is 0.15 × Precision for level Two and 0.08 × Precision otherwise, turned into
        /// whole Increment steps. The final result is DefaultIndex plus the steps for Two and
        /// DefaultIndex for every other level, since the Two test and its else branch run after the
        /// PowerSaving assignment.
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
            double preciseVoltageOffset;
            if (targetLevel == QuickBoostLevels.Two)
            {
                preciseVoltageOffset = 0.10;
            }
            else
            {
                preciseVoltageOffset = 0.08;  //This adoption is come from AMD QA
            }
            int cpuDvidShift = 0;


            try
            {
                // This replaces the 0.10 chosen above, so level Two uses 0.15.
                if (targetLevel == QuickBoostLevels.Two)
                {
                    preciseVoltageOffset = 0.15;  //This adoption is come from AMD QA
                }
                // The rounded offset is divided by the increment with integer division: Precision
                // 1000 and Increment 5 give Round(150) / 5 = 30 steps for Two and Round(80) / 5 =
                // 16 for other levels.
                cpuDvidShift = (int)Math.Round(preciseVoltageOffset * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - cpuDvidShift;
                }
                if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + cpuDvidShift;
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
        /// Only PowerSaving moves the index, by Round(0.13 × Precision) / Increment steps below the
        /// default: Precision 1000 and Increment 5 give 130 / 5 = 26. Every other level keeps the
        /// default index; a missing first range or a zero precision or increment gives 0.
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
            double preciseVoltageOperation = 0.13;  //Measurement error (Temperature 25~40 'C)
            int gaxgDVidShift = 0;


            try
            {
                gaxgDVidShift = (int)Math.Round(preciseVoltageOperation * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel != QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex - gaxgDVidShift;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Finds an option index in a comma-separated list of number=label entries: the first entry
        /// that contains the keyword in lower case is split on "=" and the part before it is parsed
        /// as an int. "0=Normal,3=Extreme" with "Extreme" gives 3. Returns -1 for empty or blank
        /// arguments, no matching entry, an entry without "=", or a non-numeric number part.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int targetIndex = -1;
            int searchIndex = 0;

            string lowerkey = string.Empty;
            string loweritem = string.Empty;
            string targetitem = string.Empty;
            string targetString = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return targetIndex;
            }
            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return targetIndex;
            }
            lowerkey = keyword.ToLower();

            List<string> WordList = new List<string>();
            StringToken.Split(specialText, ",", ref WordList);
            if (WordList.Count == 0)
            {
                return targetIndex;
            }

            foreach (string item in WordList)
            {
                loweritem = item.ToLower();
                // The match is a substring test over the whole entry, so the first entry with the
                // keyword anywhere wins: "High" also matches an entry labelled "Very High".
                if (loweritem.IndexOf(lowerkey) != -1)
                {
                    targetitem = loweritem;
                    break;
                }
            }
            if (string.IsNullOrEmpty(targetitem) || string.IsNullOrWhiteSpace(targetitem))
            {
                return targetIndex;
            }

            List<string> wordList2 = new List<string>();
            StringToken.Split(targetitem, "=", ref wordList2);
            if (wordList2.Count < 2)
            {
                return targetIndex;
            }
            targetString = wordList2[0];
            if (string.IsNullOrEmpty(targetString) || string.IsNullOrWhiteSpace(targetString))
            {
                return targetIndex;
            }
            if (int.TryParse(targetString, out searchIndex))
            {
                targetIndex = searchIndex;
            }
            return targetIndex;
        }

        #endregion "Class private methods"
    }
}
