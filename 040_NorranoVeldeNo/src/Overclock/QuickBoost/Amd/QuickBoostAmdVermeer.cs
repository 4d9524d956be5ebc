/*
 * Picks and applies one of several CPU performance levels on AMD platforms by rewriting the core
 * ratio, voltage entries and a shared easy-setup table through injected or self-created overclock
 * managers. Construction probes the CPU code name to choose a ratio manager, and probes the board
 * group to decide whether the feature is supported at all. The level table (m_quickBoostConfigs)
 * is built lazily from the easy-setup defaults and then read by position: 0 for the default level
 * and 1 to 3 for the numbered levels. Setting a level first reads the current level, then writes
 * the ratio and voltage in an order that depends on direction, and finally records the level in
 * the registry. Reading a level compares the live core ratio with the table.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.SystemInformation.Mainboard;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;


namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    /// <summary>
    /// Define the Cpu AMD Vermeer Quick Boost Manager
    /// </summary>
    internal class QuickBoostAmdVermeer : QuickBoostAmdBase
    {
        #region Members

        /// <summary>
        /// Converter shared by the real-time path and by the voltage and load-line helpers. Those
        /// methods return without doing anything while it is null, which is the case when
        /// InitObjects threw before assigning it.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Created on first use by the load-line, OCP and load-line-level helpers rather than in
        /// InitObjects, so it stays null until one of them runs.
        /// </summary>
        private PowerProtectionControl m_powerControl;
        /// <summary>
        /// Used for the direct ratio write on power-saving transitions and for reading and writing
        /// the voltage configuration. InitObjects takes the injected instance or builds one over
        /// the shared easy-setup table manager.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;
        /// <summary>
        /// Default-level entry of the level table, stored at position 0 of m_quickBoostConfigs. It
        /// is replaced together with Level1 to Level3 on every PrepareQuickBoostDataConfigs call.
        /// </summary>
        private AmdQuickBoostDataConfig LevelD4;
        /// <summary>
        /// Levels one to three, stored at positions 1 to 3. RetrieveCurrentLevel reads Level2
        /// directly, so it must not run its comparisons before the table has been prepared once; it
        /// prepares the table itself when the table is empty.
        /// </summary>
        private AmdQuickBoostDataConfig Level1, Level2, Level3;

        /// <summary>
        /// Set in InitObjects from the board group, and false when InitObjects threw before
        /// reaching that step. PrepareQuickBoostDataConfigs picks its fixed P-state ratios from it,
        /// and IsSupport can only become true when it is set. Because the table is built lazily,
        /// the flag is already decided when the table is first built.
        /// </summary>
        private bool bIs500Series;
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initialize the new instance of class QuickBoostAmdVermeer.
        /// </summary>
        public QuickBoostAmdVermeer()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initialize the new instance of class QuickBoostAmdVermeer with providing the AdvancedControl instance.
        /// </summary>
        /// <param name="oOverclockAdvancedManager">OverclockAdvancedControl instance.</param>
        public QuickBoostAmdVermeer(OverclockAdvancedControl oOverclockAdvancedManager)
            : this(null, oOverclockAdvancedManager)
        {
        }

        /// <summary>
        /// Initialize the new instance of class QuickBoostAmdVermeer with providing the BasicControl instance and AdvancedControl instance.
        /// </summary>
        /// <param name="oOverclockBasicManager">OverclockBasicControl instance.</param>
        /// <param name="oOverclockAdvancedManager">OverclockAdvancedControl instance.</param>
        public QuickBoostAmdVermeer(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            // Any exception while probing the CPU, the board or the managers is swallowed and only
            // marks the instance unsupported. Fields that InitObjects had not reached yet stay
            // null, and the guarded methods below then return early.
            try
            {
                this.InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                this.IsSupport = false;
            }
        }

        #endregion

        /// <summary>
        /// Get the current QuickBoost Level
        /// </summary>
        /// <param name="pLevel">The retrieved result.</param>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            // Unknow is assigned first so the out parameter has a value even if the call below
            // throws before setting it. No exception escapes this method.
            pLevel = QuickBoostLevels.Unknow;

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
        /// Update the new QuickBoost level
        /// </summary>
        /// <param name="newLevel">The new QuickBoost level for update.</param>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            // SetLevel and SetLevel_RealTime share the same real-time path, so the new level is
            // applied to the live ratio and voltage settings at once and recorded in the registry.
            this.UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Update the new QuickBoost level and active it immediately.
        /// </summary>
        /// <param name="newLevel">The new QuickBoost level for update.</param>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            // Identical to SetLevel, because both delegate to UpdateNewLevel_RealTime.
            this.UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Update the new level
        /// </summary>
        /// <param name="newlevel">The new level for update.</param>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint uBCLK = 0;
            uint uRatio = 0;
            uint uXMP = 0;
            uint uMemory = 0;
            uint uGFX = 0;
            uint iCPBStatus = 0;
            uint iStateRatio = 0;

            try
            {
                // Fills the targets from the level table. The memory target is then cleared for
                // every level, and the default level also drops BCLK, ratio and XMP to zero.
                // UpdateEasySetupDatas writes those as zeros, and a zero BCLK additionally forces
                // the ratio entries to zero.
                this.RetrievePrimaryFrequency(newlevel, out uBCLK, out uRatio, out uXMP, out uMemory, out uGFX, out iCPBStatus, out iStateRatio);

               
                uMemory = 0;

                if (newlevel == QuickBoostLevels.Default)
                {
                    uBCLK = 0;
                    uRatio = 0;
                    uXMP = 0;
                }

               

                // The table is loaded only when the cache is empty, so repeated calls reuse and
                // edit the same cached list. The edited list is then written back as a whole.
                if (m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                this.UpdateEasySetupDatas(uBCLK, uRatio, uXMP, uMemory, uGFX, iCPBStatus, iStateRatio, ref m_ezSetupDatas);

                this.UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch
            {
                // Rethrows without an operand, so the caller receives the original exception and
                // stack trace from the failed table update.
                throw;
            }
        }

        /// <summary>
        /// Retrieve the primary frequency for all quickboost level
        /// </summary>
        /// <param name="level">The performance level of quickboost.</param>
        /// <param name="pBclk">The out put bclk result of system</param>
        /// <param name="pRatio">The out put ratio result of system</param>
        /// <param name="pXMP">The out put xmp result of system</param>
        /// <param name="pMemory">The out put memory result of system</param>
        /// <param name="pGFX">The out put graphic result of system</param>
        /// <param name ="pCPBStatus">The out put CPB status.</param>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
        {
            int iLevel = 0;
            uint iXMP = 0;
            uint iGFX = 0;

            // Starting values kept when the table lookup below fails. The XMP and GFX values read
            // from the easy-setup table are kept even then, because they are assigned before the
            // lookup.
            pBclk = 100;
            pRatio = 8; //Base Ratio
            pXMP = 0;
            pMemory = 0;
            pGFX = 0;
            pCPBStatus = 0;


            // Maps the level to a table position: One to Three give 1 to 3, and every other level,
            // including Default and PowerSaving, reads position 0, the default entry.
            switch (level)
            {
                case QuickBoostLevels.One:
                    iLevel = 1;
                    break;
                case QuickBoostLevels.Two:
                    iLevel = 2;
                    break;
                case QuickBoostLevels.Three:
                    iLevel = 3;
                    break;
                default:
                    break;
            }

            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // Scans the cached easy-setup table by ApplicationId for the values returned as XMP
            // (10) and GFX (11). If an id is missing, its output stays 0; if it appears more than
            // once, the last occurrence wins.
            foreach (TuningConfigData ezData in m_ezSetupDatas)
            {
                if (ezData.ApplicationId == 10)
                {
                    iXMP = ezData.CurrentValue;
                }

                if (ezData.ApplicationId == 11)
                {
                    iGFX = ezData.CurrentValue;
                }

                if (ezData.ApplicationId == 2)
                {
                    uint iDataMin = ezData.ValueRanges[0].BaseValue;
                }
            }

            pXMP = iXMP;
            pGFX = iGFX;

            // Built lazily and only when empty, because PrepareQuickBoostDataConfigs appends four
            // entries each time it runs and a second run would duplicate them.
            if (m_quickBoostConfigs.Count == 0)
            {
                this.PrepareQuickBoostDataConfigs();
            }

            // Failures are swallowed. For example, when the table is empty because m_overclockMgr
            // was null during preparation, indexing throws and the outputs keep their starting
            // values (BCLK 100, ratio 8), so a caller cannot tell a failed lookup from real
            // values.
            try
            {
                pBclk = m_quickBoostConfigs[iLevel].BCLK;
                pMemory = m_quickBoostConfigs[iLevel].DDR;
                pCPBStatus = m_quickBoostConfigs[iLevel].CPBStatus;
                // A non-zero CPB ratio takes precedence over the P-state ratio.
                // PrepareQuickBoostDataConfigs gives the default entry CPBRatio 0, so position 0
                // yields its P-state ratio, which is the easy-setup default ratio.
                if (m_quickBoostConfigs[iLevel].CPBRatio == 0)
                {
                    pRatio = m_quickBoostConfigs[iLevel].PStateRatio;
                }
                else
                {
                    pRatio = m_quickBoostConfigs[iLevel].CPBRatio;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update the new level with real time system changing
        /// </summary>
        /// <param name="newlevel">The new level for update.</param>
        protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            uint uBCLK = 0;
            uint uRatio = 0;
            uint uXMP = 0;
            uint uMemory = 0;
            uint uGFX, uCPBStatus;
            bool bBoolRet = false;
            uGFX = 0;
            uint iStateRatio = 0;

            QuickBoostLevels curLevel = QuickBoostLevels.Unknow;

            // All three collaborators must exist. If InitObjects failed early, the call is a
            // silent no-op and no registry level is written.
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
                // power-saving ratio reset and the order of the voltage and ratio writes below.
                this.RetrieveCurrentLevel(out curLevel);

      
                // Entering or leaving PowerSaving first writes ratio 0 through the basic manager.
                // The 300 ms pause that follows runs on every call, not only after that write.
                if (curLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    m_overclockBasicMgr.SetProcessorRatio(0, out bBoolRet);                 
                }
                System.Threading.Thread.Sleep(300);
                // Targets for the new level come from the level table; see
                // RetrievePrimaryFrequency for the position mapping and its fallbacks.
                this.RetrievePrimaryFrequency(newlevel, out uBCLK, out uRatio, out uXMP, out uMemory, out uGFX, out uCPBStatus, out iStateRatio);

                List<TuningConfigData> listSourceBCLK;
                List<SaveTunningConfigData> listSaveBCLK;

                List<TuningConfigData> listSourceRatio = new List<TuningConfigData>();
                List<SaveTunningConfigData> listSaveRatio = new List<SaveTunningConfigData>();

                //-- BCLK / DDR
                listSourceBCLK = new List<TuningConfigData>();
                listSaveBCLK = new List<SaveTunningConfigData>();
                // Index 0 of the frequency list is edited in place, and a zero BCLK target means
                // the list's default value is used. An empty list throws here, and the exception
                // reaches the caller through the rethrow below.
                m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref listSourceBCLK);

                if (uBCLK == 0)
                {
                    listSourceBCLK[0].CurrentValue = listSourceBCLK[0].DefaultValue;
                }
                else
                {
                    listSourceBCLK[0].CurrentValue = uBCLK;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref listSourceBCLK, ref listSaveBCLK);

                //-- Ratio/CPB/XMP
                m_overclockMgr.GetData(OverClockControlTypes.Cores, ref listSourceRatio);

                // Only the first core entry receives the target ratio, and a zero target restores
                // that entry's default. For example, level Two on a 500-series board with default
                // ratio 3700 sets CurrentValue to 4500.
                if (uRatio == 0)
                {
                    listSourceRatio[0].CurrentValue = listSourceRatio[0].DefaultValue;
                }
                else
                {
                    listSourceRatio[0].CurrentValue = uRatio;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref listSourceRatio, ref listSaveRatio);

                // With a non-zero ratio, the write order depends on direction, comparing the
                // levels by their numeric enum values. Moving to a higher level adjusts voltage
                // before writing the ratio; moving to the same or a lower level writes the ratio
                // first and adjusts voltage afterwards.
                if (uRatio != 0)
                {
                    if (curLevel < newlevel)
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref listSaveRatio, out bBoolRet);
                        
                    }
                    else
                    {
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref listSaveRatio, out bBoolRet);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    //-- Remove BCLK/Ratio/XMP Settings, Reset data to Default
                    uBCLK = 0;
                    uGFX = 0;
                    // The core list is fetched again so that every entry is reset, not just the
                    // first. Levels numerically above Default take each entry's ActiveValue, and
                    // the others take DefaultValue.
                    listSourceRatio = new List<TuningConfigData>();
                    listSaveRatio = new List<SaveTunningConfigData>();

                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref listSourceRatio);

                    foreach (TuningConfigData source in listSourceRatio)
                    {
                        if (newlevel > QuickBoostLevels.Default)
                        {
                            source.CurrentValue = source.ActiveValue;
                        }
                        else
                        {
                            source.CurrentValue = source.DefaultValue;
                        }
                    }
                    m_tcdConverter.ToSaveTunningConfigData(ref listSourceRatio, ref listSaveRatio);

                    // In this branch the order is the reverse of the one above: moving up writes
                    // the ratio first and then adjusts voltage, while moving down or staying on
                    // the same level adjusts voltage first.
                    if (curLevel < newlevel)
                    {
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref listSaveRatio, out bBoolRet);
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                    else
                    {
                        this.AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref listSaveRatio, out bBoolRet);
                    }
                }

                // The current-level and new-level registry values both receive the new level, and
                // only after every write above has succeeded. An exception leaves both values
                // untouched.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve the current quickboost level
        /// </summary>
        /// <param name="pLevel">The retrieved result.</param>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> listSourceRatio;
            QuickBoostLevels cpuVLlevel, cpuDVIDLevel;
            cpuVLlevel = QuickBoostLevels.Unknow;
            cpuDVIDLevel = QuickBoostLevels.Unknow;

            pLevel = QuickBoostLevels.Unknow;

            // Without the overclock manager or the registry manager, the method returns Unknow and
            // writes nothing to the registry.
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
              

                // Only the first core entry's ratio is compared, and an empty list returns Unknow
                // without a registry write. Example: default ratio 3700 on a 500-series board
                // gives Level2 4500 and Level3 4600, so a current ratio of 4600 reads as Three; on
                // other boards both are 4200, and the Two check matches first. Level One is never
                // reported, because no branch compares against its ratio.
                listSourceRatio = new List<TuningConfigData>();
                m_overclockMgr.GetData(OverClockControlTypes.Cores, ref listSourceRatio);

                if (listSourceRatio.Count == 0)
                {
                    return;
                }

                if (m_quickBoostConfigs.Count == 0)
                {
                    this.PrepareQuickBoostDataConfigs();
                }

                // Level checks run in order, and the first match wins. A ratio equal to the
                // default always reads as Level2, even when it also matches a level's P-state
                // ratio. The configs list is prepared first when it is still empty.
                if (listSourceRatio[0].CurrentValue == listSourceRatio[0].DefaultValue)
                {
                    // Base For CPU
                    pLevel = QuickBoostLevels.Default;
                }
                else if (listSourceRatio[0].CurrentValue == Level2.PStateRatio && cpuDVIDLevel != QuickBoostLevels.PowerSaving)
                {
                    //OC For CPU
                    pLevel = QuickBoostLevels.Two;
                }
                else if (listSourceRatio[0].CurrentValue == m_quickBoostConfigs[3].PStateRatio)
                {
                    //OC Turbo mode For CPU
                    pLevel = QuickBoostLevels.Three;
                }
                else if(cpuVLlevel == QuickBoostLevels.PowerSaving && cpuDVIDLevel == QuickBoostLevels.PowerSaving)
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
                // A failure while reading or comparing still reaches the registry write below,
                // which then stores Unknow.
                pLevel = QuickBoostLevels.Unknow;
            }

            // The detected level, Unknow included, is stored under REG_QB_ENABLE_NAME on every
            // path that gets past the guards and the empty-list check. This is a different value
            // from the two that UpdateNewLevel_RealTime writes.
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, (uint)pLevel);
        }

        /// <summary>
        /// Prepare the quickboost data based on the cpu configuration
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            // *************  CPU Spec ***************// 
            uint bclk = 0;
            // Fallbacks for when the easy-setup table lacks the ratio entry: curr_ratio 0 and a
            // step of 100. With these, the numbered levels get ratio 0 + 2 * 100 = 200, and BCLK
            // stays 0 when the id 1 entry is missing.
            uint curr_ratio = 0;
            uint ratio_increent = 100;
            uint cpb_ratio_inc = 0;

            List<TuningConfigData> listSourceBCLK = new List<TuningConfigData>();
            ControlConfigDataCollection dataControls = new ControlConfigDataCollection();
            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            // All four level objects are replaced on every call and then appended, so the method
            // must only run while m_quickBoostConfigs is empty, as each caller checks.
            LevelD4 = new AmdQuickBoostDataConfig();
            Level1 = new AmdQuickBoostDataConfig();
            Level2 = new AmdQuickBoostDataConfig();
            Level3 = new AmdQuickBoostDataConfig();

            // Empty Level.Level D4.DefaultBCLK
            //
            if (m_overclockMgr == null)
            {
                // Returning here leaves the table empty while the level fields are already new
                // objects with unset ratios. Later lookups by position then throw and fall back.
                return;
            }
            m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref listSourceBCLK);
            converter.ToControlConfigData(ref listSourceBCLK, ref dataControls);

            if (this.m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }
            // The default BCLK comes from ApplicationId 1, and the default ratio and its step come
            // from the first range of ApplicationId 2. A missing id keeps the fallback, and a
            // repeated id lets the last occurrence win.
            foreach (TuningConfigData ezData in m_ezSetupDatas)
            {
                if (ezData.ApplicationId == 1)
                {
                    bclk = ezData.DefaultValue;
                }

                if (ezData.ApplicationId == 2)
                {
                    curr_ratio = ezData.DefaultValue;
                    ratio_increent = ezData.ValueRanges[0].Increment;
                }

            }

            // The default entry mirrors the stock settings: CPB ratio 0, so lookups use
            // PStateRatio, with every DDR field and the CPB status cleared.
            LevelD4.BCLK = bclk;
            LevelD4.CPBRatio = cpb_ratio_inc;
            LevelD4.PStateRatio = curr_ratio;
            LevelD4.DDR = 0;
            LevelD4.DDR_1 = 0;
            LevelD4.DDR_2 = 0;
            LevelD4.CPBStatus = 0;

            m_quickBoostConfigs.Add(LevelD4);

            //
            // Level 1
            //
            Level1.BCLK = bclk;

            // Level1 uses fixed ratios for default ratios 3400, 3700 and 3800, chosen by board
            // series, and two steps above the default otherwise. For example, a default of 3600
            // with step 100 gives 3800, and a default of 3800 on a 500-series board gives 4700.
            if ((curr_ratio == 3400 || curr_ratio == 3700))
            {
                if (this.bIs500Series)
                {
                    Level1.PStateRatio = 4600;
                }
                else
                {
                    Level1.PStateRatio = 4200;
                }
            }
            else if (curr_ratio == 3800)
            {
                if (this.bIs500Series)
                {
                    Level1.PStateRatio = 4700;
                }
                else
                {
                    Level1.PStateRatio = 4200;
                }
            }
            else
            {
                Level1.PStateRatio = curr_ratio + 2 * ratio_increent;
            }
            Level1.DDR = 0;
            Level1.CPBStatus = 0;
            m_quickBoostConfigs.Add(Level1);

            //
            // Level 2
            //
            Level2.BCLK = bclk;
            // Level2 has its own table: 3800 and 3900 map to 4600 or 4200, and 3400, 3500 and 3700
            // map to 4500 or 4200, depending on the series flag. Other defaults again add two
            // steps. For 3800 on a 500-series board, Level2 is therefore 4600 while Level1 and
            // Level3 are 4700.
            switch (curr_ratio)
            {
                case 3800:
                case 3900:
                    if (this.bIs500Series)
                    {
                        Level2.PStateRatio = 4600;
                    }
                    else
                    {
                        Level2.PStateRatio = 4200;
                    }
                    break;
                case 3400:
                case 3500:
                case 3700:
                    if (this.bIs500Series)
                    {
                        Level2.PStateRatio = 4500;
                    }
                    else
                    {
                        Level2.PStateRatio = 4200;
                    }
                    break;

                default:
                    Level2.PStateRatio = curr_ratio + 2 * ratio_increent;
                    break;
            }

            Level2.DDR = 0;
            Level2.CPBStatus = 0;
            m_quickBoostConfigs.Add(Level2);

            //
            // Level 3
            //
            Level3.BCLK = bclk;
            // Level3 repeats Level1's mapping exactly, so both always hold the same ratio and
            // BCLK. RetrieveCurrentLevel can report Three only where Level2 differs from this
            // value, because it checks Level2 first.
            if ((curr_ratio == 3400 || curr_ratio == 3700))
            {
                if (this.bIs500Series)
                {
                    Level3.PStateRatio = 4600;
                }
                else
                {
                    Level3.PStateRatio = 4200;
                }
            }
            else if (curr_ratio == 3800)
            {
                if (this.bIs500Series)
                {
                    Level3.PStateRatio = 4700;
                }
                else
                {
                    Level3.PStateRatio = 4200;
                }
            }
            else
            {
                Level3.PStateRatio = curr_ratio + 2 * ratio_increent;
            }
            Level3.DDR = 0;
            Level3.CPBStatus = 0;
            m_quickBoostConfigs.Add(Level3);
        }

        /// <summary>
        /// Update the easysetup table for quickboost level changing.
        /// </summary>
        /// <param name="iBclk">The BCLK speed.</param>
        /// <param name="iRatio">The CPU Ratio.</param>
        /// <param name="iXMP">The XMP function setting.</param>
        /// <param name="iMemory">The Memory OC Speed.</param>
        /// <param name="iGFX">The GFX/GAVG DVID</param>
        /// <param name="iCPBStatus">The CPU CPB Status</param>
        /// <param name="pDestDatas">The easysetup table.</param>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {
            bool bBCLKReset = false;
            // An empty table is left alone. Entries are matched by ApplicationId, and an id may
            // appear more than once; each occurrence is rewritten.
            if (pDestDatas.Count == 0)
            {
                return;
            }


            foreach (TuningConfigData ezData in pDestDatas)
            {
                if (ezData.ApplicationId == 1)
                {
                    // A BCLK of zero or equal to the entry's default is stored as 0 and sets
                    // bBCLKReset. Any other BCLK is stored as a step count from the first range;
                    // for example, 10500 with base 10000 and precision 100 gives 5. The
                    // subtraction is unsigned, so iBclk is expected to be at least BaseValue, and
                    // a precision of 0 throws DivideByZeroException.
                    if (iBclk == 0 || iBclk == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0;
                        bBCLKReset = true;
                    }
                    else
                    {
                        ezData.CurrentValue = (iBclk - ezData.ValueRanges[0].BaseValue) / ezData.ValueRanges[0].Precision;
                    }
                }

                // The ratio entries (ids 2 and 3) are zeroed when the BCLK was reset. The flag is
                // only set once the id 1 entry has been visited, so this depends on id 1 coming
                // earlier in the list; otherwise both entries receive iRatio.
                if (ezData.ApplicationId == 2)
                {
                    ezData.CurrentValue = (bBCLKReset == true) ? 0 : iRatio;
                }

                if (ezData.ApplicationId == 3)
                {
                    ezData.CurrentValue = (bBCLKReset == true) ? 0 : iRatio;
                }

                // Id 4 is cleared for every level, and id 10 takes the XMP value unchanged, with
                // no comparison to its default.
                if (ezData.ApplicationId == 4)
                {
                    ezData.CurrentValue = 0;
                }

                if (ezData.ApplicationId == 10)
                {
                    ezData.CurrentValue = iXMP;
                }

                // Memory and GFX follow the same rule: zero or the entry's default is stored as 0,
                // and anything else is stored as given. The memory value is zero whenever
                // UpdateNewLevel calls this.
                if (ezData.ApplicationId == 9)
                {
                    if (iMemory == 0 || iMemory == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0;
                    }
                    else
                    {
                        ezData.CurrentValue = (iMemory);
                    }
                }

                if (ezData.ApplicationId == 11)
                {
                    if (iGFX == 0 || iGFX == ezData.DefaultValue)
                    {
                        ezData.CurrentValue = 0; //Default
                    }
                    else
                    {
                        ezData.CurrentValue = (iGFX);
                    }
                }
            }
        }

        /// <summary>
        /// Get the estimated frequency for additional using
        /// </summary>
        /// <param name="level">The target level.</param>
        /// <param name="pFrequency">The estimated frequency result.</param>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint bclk = 0;
            uint ratio = 0;
            uint xmp = 0;
            uint memory = 0;
            uint gfx = 0;
            uint cpbStatus = 0;

            float result = 0;

            pFrequency = 0;

            // The level's BCLK and ratio come from the table. Zero values are replaced below: BCLK
            // with 10000, and the ratio with the first core entry's default for the Default level
            // or its current value otherwise.
            this.RetrievePrimaryFrequency(level, out bclk, out ratio, out xmp, out memory, out gfx, out cpbStatus);

            if (bclk == 0 || ratio == 0)
            {
                uint value = 0;

                List<TuningConfigData> listSources = new List<TuningConfigData>();

                if (bclk == 0)
                {
                    value = 10000;
                    bclk = value;

                    listSources.Clear();
                }

                if (ratio == 0)
                {
                    // Needs at least one core entry. An empty list throws, and this method has no
                    // catch, so the exception reaches the caller.
                    this.m_overclockMgr.GetData(OverClockControlTypes.Cores, ref listSources);
                    if (level == QuickBoostLevels.Default)
                    {
                        value = listSources[0].DefaultValue;
                    }
                    else
                    {
                        value = listSources[0].CurrentValue;
                    }

                    ratio = value;
                    listSources.Clear();
                }
            }

            // Worked example: bclk 10000 and ratio 4600 give (10000 / 100) * (4600 / 1000) = 460.
            // Since the ratio is at least 1000, this is divided by 100 to give 4.6, which is then
            // rounded to two decimals with midpoints away from zero; a ratio below 1000 skips the
            // division.
            result = (float)((float)bclk / 100) * ((float)ratio / 1000);

            if (ratio >= 1000)
            {
                result = result / 100;
            }

            pFrequency = (float)Math.Round(result, 2, MidpointRounding.AwayFromZero);
        }

        #region Private Methods

        /// <summary>
        /// Initialize all objects for this class
        /// </summary>
        /// <param name="oOverclockBasicManager">OverclockBasicControl instance.</param>
        /// <param name="oOverclockAdvancedManager">OverclockAdvancedControl instance.</param>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            AmdCodeNames amdCodeName;
            AmdSocketTypes amdSocketCpu;
            ProcessorVendors amdVendor;
            uint cupFamily;
            amdCodeName = AmdCodeNames.Unknown;
            amdSocketCpu = AmdSocketTypes.Unknown;
            amdVendor = ProcessorVendors.Amd;
            cupFamily = 0;

            // The easy-setup table manager is a shared singleton instance. When no manager is
            // injected, both managers are built over that same instance, and the easy-setup cache
            // starts empty and is filled lazily.
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            m_overclockMgr = (oOverclockAdvancedManager != null) ? oOverclockAdvancedManager : new OverclockAdvancedControl(m_ezSetupTableMgr);
            m_ezSetupDatas = new List<TuningConfigData>();
            m_tcdConverter = new TuningConfigDataConverter();

            m_overclockBasicMgr = (oOverclockBasicManager != null) ? oOverclockBasicManager : new OverclockBasicControl(m_ezSetupTableMgr);

            if (oOverclockBasicManager != null)
            {
                this.m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                this.m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            // The CPU family from the processor probe drives the code-name lookup. The code name
            // only selects which ratio manager is created; it does not affect IsSupport.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out amdVendor, out cupFamily);
            AmdCPUParser.ToCodeName(cupFamily, out amdCodeName, out amdSocketCpu);

            switch (amdCodeName)
            {
                // SummitRidge gets no ratio manager. Renoir with MatisseGoldenPin, Matisse with
                // MatisseViaPcie, Picasso, and the Raven and Pinnacle group each get their own
                // manager, and any code name outside the listed cases gets the generic AM4
                // manager.
                case AmdCodeNames.SummitRidge:
                    this.m_cpuRatioMgr = null;
                    break;
                case AmdCodeNames.Picasso:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.PinnacleRidge:
                case AmdCodeNames.Matisse:
                case AmdCodeNames.RavenRidge2:
                case AmdCodeNames.Renoir:
                case AmdCodeNames.MatisseViaPcie:
                case AmdCodeNames.MatisseGoldenPin:
                  
                    if (amdCodeName == AmdCodeNames.Renoir || amdCodeName == AmdCodeNames.MatisseGoldenPin)
                    {
                        this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4Renoir(m_ezSetupTableMgr);
                    }
                    else if (amdCodeName == AmdCodeNames.Matisse || amdCodeName == AmdCodeNames.MatisseViaPcie)
                    {
                        this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4Matisse(m_ezSetupTableMgr);
                    }
                    else if (amdCodeName == AmdCodeNames.Picasso)
                    {
                        this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4ViaPcie(m_ezSetupTableMgr);
                    }
                    else if (amdCodeName == AmdCodeNames.RavenRidge2 || amdCodeName == AmdCodeNames.PinnacleRidge || amdCodeName == AmdCodeNames.RavenRidge)
                    {
                        this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4Raven(m_ezSetupTableMgr);
                    }
                    else
                    {
                        this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4(m_ezSetupTableMgr);
                    }
                    break;
                default:
                    this.m_cpuRatioMgr = new Norrano.VeldeNo.Processor.Amd.Ratio.AmdCpuRatioAM4(m_ezSetupTableMgr);
                    break;
            }

            // Unlocked is set, and the XMP mode and memory speed are cleared, for every CPU before
            // the board checks run.
            this.Unlocked = true;

            this.XmpMode = 0;
            this.MemorySpeed = 0;

            // Support requires a board in the X570, B550 or TRX40 groups and must then pass
            // CheckSupportStatus. Any other board is unsupported regardless of the CPU.
            this.bIs500Series = this.CheckIs500Series();

            if (this.bIs500Series)
            {
                this.IsSupport = this.CheckSupportStatus();
            }
            else
            {
                this.IsSupport = false;
            }
        }

        /// <summary>
        /// Reports support when the shared table manager exists, the board group is not ZPlatform
        /// and the voltage configuration contains an entry with ApplicationId 6. It also loads the
        /// easy-setup cache when that cache is empty, and any exception yields false.
        /// </summary>
        private bool CheckSupportStatus()
        {
            bool bSupport = false;
            UInt64 uGroupNumber = 0;
            MotherboardPlatformIDs boardPlatform = MotherboardPlatformIDs.Unknown;

            if (this.m_ezSetupTableMgr == null)
            {
                return bSupport;
            }

            try
            {
                 if (m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                MotherboardGroupNumber.Instance.GetGroupNumber(out uGroupNumber);
                MotherboardGroupConverter.To(uGroupNumber, out boardPlatform);

                if (boardPlatform == MotherboardPlatformIDs.ZPlatform)
                {
                    return bSupport;
                }

                if (this.Check_DVID_IsExist())
                {
                    bSupport = true;
                }
            }
            catch
            {
                bSupport = false;
            }

            return bSupport;
        }

        /// <summary>
        /// Reads the board group number, converts it to a platform id and returns true only for
        /// X570Series, B550Series or TRX40Series. A missing table manager or any exception returns
        /// false.
        /// </summary>
        private bool CheckIs500Series()
        {
            bool Is500Series = false;
            UInt64 uGroupNumber = 0;
            MotherboardPlatformIDs boardPlatform = MotherboardPlatformIDs.Unknown;

            if (this.m_ezSetupTableMgr == null)
            {
                return Is500Series;
            }

            try
            {
                MotherboardGroupNumber.Instance.GetGroupNumber(out uGroupNumber);
                MotherboardGroupConverter.To(uGroupNumber, out boardPlatform);

                if (boardPlatform == MotherboardPlatformIDs.X570Series || boardPlatform == MotherboardPlatformIDs.B550Series || boardPlatform == MotherboardPlatformIDs.TRX40Series)
                {
                    Is500Series = true;
                }
                return Is500Series;
            }
            catch
            {
                Is500Series = false;
            }

            return Is500Series;
        }

        /// <summary>
        /// Retrieve the optimized current value by sorting the range values.
        /// </summary>
        /// <param name="dataSource">The target TuningConfigData instance.</param>
        /// <param name="currentValueIndex">The special index retrieved from memory library.</param>
        /// <param name="bSpecialIndexBase33MHZ">Indicator of the special aspect of the index retrieved from memory library.</param>
        /// <param name="pCurrentValue">The optimized value.</param>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            // Expands every range with a non-zero maximum into its individual values, drops
            // duplicates, sorts them ascending and returns the value at currentValueIndex. A
            // source with no ranges returns 0, and an index outside the list throws
            // ArgumentOutOfRangeException.
            pCurrentValue = 0;
            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            List<uint> value_list = new List<uint>();
            foreach (TuningValueRange range in dataSource.ValueRanges)
            {
                if (range.MaximumValue != 0)
                {
                    for (uint value = range.BaseValue; value <= range.MaximumValue; value += range.Increment)
                    {
                        // With the flag set, a value ending in 2, 6 or 9 is bumped by one, and the
                        // bump carries into the loop variable. For example, base 1000 with step 33
                        // yields 1000, 1033, 1067 and then 1100, because 1066 became 1067 before
                        // the next step.
                        if (bSpecialIndexBase33MHZ)
                        {
                            if ((value % 10) == 2 || (value % 10) == 6 || (value % 10) == 9)
                            {
                                value++;
                            }
                        }

                        // Overlapping ranges contribute each value only once, because a value
                        // already in the list is skipped.
                        if (value_list.Count > 0 && value_list.IndexOf(value) != -1)
                        {
                            continue;
                        }

                        value_list.Add(value);
                    }
                }
            }
            value_list.Sort();

            pCurrentValue = value_list[currentValueIndex];
        }

        /// <summary>
        /// Auto configure the specail value for ocp media.
        /// </summary>
        /// <param name="newLevel">The new target quickboost level.</param>
        private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int oItem;
            oItem = 0;

            // PowerSaving leaves the setting unchanged. For other levels, the entry with
            // ApplicationId 34 moves to its last range index for level Two and back to its default
            // index for every other level.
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

                List<TuningConfigData> listSource = new List<TuningConfigData>();
                ControlConfigDataCollection dataControls = new ControlConfigDataCollection();
                List<SaveTunningConfigData> listSave = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref listSource);
                m_tcdConverter.ToControlConfigData(ref listSource, ref dataControls);

                // oItem counts positions in listSource and is used to index dataControls, so the
                // two collections are expected to line up entry for entry. Only the first matching
                // entry is changed.
                foreach (TuningConfigData configData in listSource)
                {
                    if (configData.ApplicationId == 34 && configData.ValueRanges.Count > 0)
                    {
                        if (newLevel == QuickBoostLevels.Two)
                        {
                            dataControls[oItem].CurrentIndex = configData.ValueRanges.Count - 1;
                            break;
                        }
                        dataControls[oItem].CurrentIndex = dataControls[oItem].DefaultIndex;
                        break;
                    }

                    oItem++;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref listSave);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Moves the entry with ApplicationId 27 of the voltage list to an index that depends on
        /// the level, then writes the list back through the power-protection manager. An empty
        /// source list or an empty control collection leaves everything unchanged.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            int oItem;
            int oLoadLineIndex;
            oItem = 0;
            oLoadLineIndex = 0;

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

                List<TuningConfigData> listSource = new List<TuningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref listSource);

                if (listSource.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection dataControls = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref listSource, ref dataControls);

                if (dataControls.Count == 0)
                {
                    return;
                }

                //-- 27: CPU LoadLine
                foreach (TuningConfigData configData in listSource)
                {
                    if (configData.ApplicationId == 27 && configData.ValueRanges.Count > 0)
                    {
                        // Levels numerically at or above One look for the option whose label
                        // contains "Extreme". Without one, they use the third index from the end
                        // when there are more than three ranges (for example, 7 parameters give
                        // index 4), and index 0 otherwise.
                        if (newLevel >= QuickBoostLevels.One)
                        {
                            int iExtremeIndex = this.FindIndexOfKeyword(configData.SpecialString, "Extreme");
                            if (iExtremeIndex >= 0)
                            {
                                dataControls[oItem].CurrentIndex = iExtremeIndex;
                                break;
                            }

                            if (configData.ValueRanges.Count > 3)
                            {
                                dataControls[oItem].CurrentIndex = dataControls[oItem].Parameters.Count - 3;
                                break;
                            }

                            dataControls[oItem].CurrentIndex = 0;
                            break;


                        }
                        else if (newLevel == QuickBoostLevels.PowerSaving)
                        {
                            // A PowerSaving level that fails the first test does the same with the
                            // "High" label and the same fallbacks. Every remaining level, such as
                            // Default, returns to the default index.
                            int iHighIndex = this.FindIndexOfKeyword(configData.SpecialString, "High");
                            if (iHighIndex >= 0)
                            {
                                dataControls[oItem].CurrentIndex = iHighIndex;
                                break;
                            }

                            if (configData.ValueRanges.Count > 3)
                            {
                                dataControls[oItem].CurrentIndex = dataControls[oItem].Parameters.Count - 3;
                                break;
                            }

                            dataControls[oItem].CurrentIndex = 0;
                            break;
                        }
                        else
                        {
                            dataControls[oItem].CurrentIndex = dataControls[oItem].DefaultIndex;
                            break;
                        }
                    }

                    oItem++;
                }
                
                // If no entry has id 27, the list is still converted and saved with no index
                // changed.
                List<SaveTunningConfigData> listSave = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref listSave);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Auto configure the related settings for high level quickboost
        /// </summary>
        /// <param name="newLevel">The new target quickboost level.</param>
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


            List<TuningConfigData> listSource = new List<TuningConfigData>();
            ControlConfigDataCollection dataControls = new ControlConfigDataCollection();
            try
            {
                // The voltage list and its control collection are paired by position throughout.
                // The method returns quietly if either one is empty.
                m_overclockBasicMgr.GetVoltageConfig(ref listSource);
                if (listSource.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref listSource, ref dataControls);

                if (dataControls.Count == 0)
                {
                    return;
                }

                List<SaveTunningConfigData> listSave;

                // The default level first restores the entry with ApplicationId 6 to its default
                // index and saves, then restores the entry with ApplicationId 32773 and saves
                // again. The second save is built from the same control collection, so it also
                // carries the first change.
                if (newLevel == QuickBoostLevels.Default)
                {
                    //V15C BIOS FIX, DVID base on quick boost performance high mode
                    for (int itemIndex = 0; itemIndex < dataControls.Count; itemIndex++)
                    {
                        if (listSource[itemIndex].ApplicationId == 6)
                        {
                            dataControls[itemIndex].CurrentIndex = dataControls[itemIndex].DefaultIndex;
                            dataControls[itemIndex].IsEditable = true;
                            break;
                        }
                    }

                    listSave = new List<SaveTunningConfigData>();
                    m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                    // An empty converted list stops the sequence here, so the later write is
                    // skipped as well.
                    if (listSave.Count == 0)
                    {
                        return;
                    }

                    m_overclockBasicMgr.SetVoltageConfig(ref listSave);

                    for (int itemIndex = 0; itemIndex < dataControls.Count; itemIndex++)
                    {
                        if (listSource[itemIndex].ApplicationId == 32773)
                        {
                            dataControls[itemIndex].CurrentIndex = dataControls[itemIndex].DefaultIndex;
                            break;
                        }
                    }

                    listSave = new List<SaveTunningConfigData>();
                    m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                    if (listSave.Count == 0)
                    {
                        return;
                    }

                    m_overclockBasicMgr.SetVoltageConfig(ref listSave);

                }
                else //V15C BIOS FIX, DVID base on quick boost performance boost mode
                {
                    // Other levels reverse the order: the 32773 entry is set to index 1 and saved
                    // first, then the ApplicationId 6 entry takes the index from RetrieveCPUDVID
                    // and is saved. For any level other than Two, that index is the default index.
                    for (int itemIndex = 0; itemIndex < dataControls.Count; itemIndex++)
                    {
                        if (listSource[itemIndex].ApplicationId == 32773)
                        {
                            dataControls[itemIndex].CurrentIndex = 1;
                            break;
                        }
                    }

                    listSave = new List<SaveTunningConfigData>();
                    m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                    if (listSave.Count == 0)
                    {
                        return;
                    }

                    m_overclockBasicMgr.SetVoltageConfig(ref listSave);

                    for (int itemIndex = 0; itemIndex < dataControls.Count; itemIndex++)
                    {
                        if (listSource[itemIndex].ApplicationId == 6)
                        {
                            int index = 0;
                            TuningConfigData source = listSource[itemIndex];
                            ControlConfigData data = dataControls[itemIndex];
                            // Copies into locals because ref arguments cannot be indexer results.
                            // The computed index is then written back into the collection itself.
                            this.RetrieveCPUDVID(newLevel, ref source, ref data, out index);
                            dataControls[itemIndex].CurrentIndex = index;
                            dataControls[itemIndex].IsEditable = true;
                            break;
                        }
                    }

                    listSave = new List<SaveTunningConfigData>();
                    m_tcdConverter.ToSaveTunningConfigData(ref listSource, ref dataControls, ref listSave);

                    if (listSave.Count == 0)
                    {
                        return;
                    }

                    m_overclockBasicMgr.SetVoltageConfig(ref listSave);
                }

                listSource.Clear();
                dataControls.Clear();
                listSave.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Classifies the entry with ApplicationId 27 of the voltage list. It reads Default when
        /// the control sits on its default index; PowerSaving when it sits on the third index from
        /// the end (more than three ranges) or on the last index (three or fewer ranges); and
        /// Unknow otherwise or on any failure.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> listSources = null;
            ControlConfigDataCollection dataControls = null;
            int oSourceOCPIndex, oControlOCPIndex;
            oSourceOCPIndex = oControlOCPIndex = 0;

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

                listSources = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref listSources);
                if (listSources.Count == 0)
                {
                    return;
                }

                dataControls = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref listSources, ref dataControls);
                if (dataControls.Count == 0)
                {
                    return;
                }

                // The entry is located in the source list and the control collection
                // independently, and either lookup failing leaves the level at Unknow.
                oSourceOCPIndex = FindData.IndexOf(27, ref listSources);

                if (oSourceOCPIndex < 0)
                {
                    return;
                }

                if (listSources[oSourceOCPIndex].ValueRanges.Count == 0)
                {
                    return;
                }

                oControlOCPIndex = FindData.IndexOf(27, ref dataControls);

                if (oControlOCPIndex < 0)
                {
                    return;
                }

                if (dataControls[oControlOCPIndex].Parameters.Count == 0)
                {
                    return;
                }


                // Example: with five ranges and seven parameters, CurrentIndex 4 reads as
                // PowerSaving; with three ranges and four parameters, CurrentIndex 3 does. The &&
                // operators bind before ||, which forms the two alternatives.
                if (dataControls[oControlOCPIndex].CurrentIndex == dataControls[oControlOCPIndex].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (listSources[oSourceOCPIndex].ValueRanges.Count > 3 && dataControls[oControlOCPIndex].CurrentIndex == dataControls[oControlOCPIndex].Parameters.Count - 3 || ((listSources[oSourceOCPIndex].ValueRanges.Count <= 3 && dataControls[oControlOCPIndex].CurrentIndex == dataControls[oControlOCPIndex].Parameters.Count - 1)))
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
        /// Check the status of the dvid of the current quickboost and return the related performance level.
        /// </summary>
        /// <param name="pLevel">The current level.</param>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            double ddCPULLBaseOffset, ddCPULLBaseMinusOffset;
            ddCPULLBaseOffset = 0.12;    //120mV
            ddCPULLBaseMinusOffset = 0.10; //100mV

            int iCPULLBaseOffset, iCPULLBaseMinusOffset;
            iCPULLBaseOffset = 0;
            iCPULLBaseMinusOffset = 0;

            try
            {
                List<TuningConfigData> listVoltageConfig = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref listVoltageConfig);
                if (listVoltageConfig.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData item in listVoltageConfig)
                {
                    if (item.ApplicationId == 6)
                    {
                        if (item.ValueRanges.Count == 0 || item.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // The 0.12 and 0.10 offsets are scaled by the first range's precision and
                        // rounded, so precision 1000 gives 120 and 100. The entry then reads
                        // Default at its default value, PowerSaving at default minus 120, Two at
                        // default plus 100, and Unknow otherwise. Missing ranges or a zero
                        // precision also leave it at Unknow.
                        iCPULLBaseOffset = (int)System.Math.Round(ddCPULLBaseOffset * item.ValueRanges[0].Precision);
                        iCPULLBaseMinusOffset = (int)System.Math.Round(ddCPULLBaseMinusOffset * item.ValueRanges[0].Precision);

                        if (item.CurrentValue == item.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                        }
                        else if (item.CurrentValue == (item.DefaultValue - iCPULLBaseOffset))
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                        }
                        else if (item.CurrentValue == (item.DefaultValue + iCPULLBaseMinusOffset))
                        {
                            pLevel = QuickBoostLevels.Two;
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
        /// Returns true when the basic manager's voltage list contains at least one entry with
        /// ApplicationId 6. A missing manager, an empty list or an exception returns false.
        /// </summary>
        private bool Check_DVID_IsExist()
        {
            if (this.m_overclockBasicMgr == null)
            {
                return false;
            }

            bool bSupport = false;

            try
            {
                List<TuningConfigData> listVoltageConfig = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref listVoltageConfig);
                if (listVoltageConfig.Count == 0)
                {
                    return bSupport;
                }

                foreach (TuningConfigData item in listVoltageConfig)
                {
                    if (item.ApplicationId == 6)
                    {
                        bSupport = true;
                        break;
                    }
                }
            }
            catch
            {
                bSupport = false;
            }

            return bSupport;
        }

        /// <summary>
        /// Uses the same scheme as Check_DVID_Level, applied to the entry with ApplicationId 11 and
        /// a single 0.13 offset. Precision 1000 gives 130, so a value 130 below the default reads
        /// PowerSaving, the default value reads Default, and anything else reads Unknow.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            double ddGLLBaseOffset = 0.13;   //130mV
            int iGLLBaseOffset = 0;

            try
            {
                List<TuningConfigData> listVoltageConfig = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref listVoltageConfig);
                if (listVoltageConfig.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData item in listVoltageConfig)
                {
                    if (item.ApplicationId == 11)
                    {
                        if (item.ValueRanges.Count == 0 || item.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        iGLLBaseOffset = (int)System.Math.Round(ddGLLBaseOffset * item.ValueRanges[0].Precision);

                        if (item.CurrentValue == item.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                        }
                        else if (item.CurrentValue == (item.DefaultValue - iGLLBaseOffset))
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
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
        /// Retrieve the VCore Index by quickboost level
        /// </summary>
        /// <param name="targetLevel">The target quickboost level.</param>
        /// <param name="targetConfig">The target TuningConfigData instance.</param>
        /// <param name="targetControlConfig">The control instance for indexing usage.</param>
        /// <param name="newIndex">The new Index value.</param>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Counts the increments between the default value and 1.4 times the precision. For
            // example, precision 1000, default 1100 and increment 5 give (1400 - 1100) / 5 = 60,
            // which level Two adds to the default index; any other level gets the default index.
            // Missing ranges, a zero precision or a zero increment return 0.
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

            int CPUOCPMaxIndex = 0;

            try
            {
                // Convert.ToInt16 throws OverflowException for results outside the Int16 range,
                // and the catch turns that into index 0.
                CPUOCPMaxIndex = Convert.ToInt16(((uint)Math.Round(1.4 * targetConfig.ValueRanges[0].Precision) - targetConfig.DefaultValue) / targetConfig.ValueRanges[0].Increment);

                if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + CPUOCPMaxIndex;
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
        /// Retrieve the CPU DVID Index by quickboost level
        /// </summary>
        /// <param name="targetLevel">The target quickboost level.</param>
        /// <param name="targetConfig">The target TuningConfigData instance.</param>
        /// <param name="targetControlConfig">The control instance for indexing usage.</param>
        /// <param name="newIndex">The new Index value.</param>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Only level Two gets a non-zero offset: 0.15 times the precision, rounded, then
            // divided by the increment with integer division. Precision 1000 and increment 5 give
            // 150 / 5 = 30 steps above the default index, and every other level ends at the
            // default index.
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

            double ddM = 0;
            if (targetLevel == QuickBoostLevels.Two)
            {
                ddM = 0.15;   //150mV
            }

            int iM = 0;
            try
            {
                iM = (int)System.Math.Round(ddM * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - iM;
                }

                if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + iM;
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
        /// Retrieve the GAX+ GDVID Index by quickboost level
        /// </summary>
        /// <param name="targetLevel">The target quickboost level.</param>
        /// <param name="targetConfig">The target TuningConfigData instance.</param>
        /// <param name="targetControlConfig">The control instance for indexing usage.</param>
        /// <param name="newIndex">The new Index value.</param>
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // PowerSaving moves down by 0.13 times the precision, counted in increments. Precision
            // 1000 and increment 5 give 130 / 5 = 26 steps below the default index, and every
            // other level uses the default index.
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

            double ddM = 0.13; //130mV

            int iM = 0;
            try
            {
                iM = (int)System.Math.Round(ddM * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - iM;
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
        /// Looks up an option index in a comma-separated list of index=label items. The first item
        /// containing the keyword, compared in lower case, is split on '=' and its left part parsed
        /// as the index; for example, "Extreme" in "0=Auto,3=Extreme" returns 3. Blank input, no
        /// matching item, a missing '=' or a non-numeric left part all return -1.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int index = -1;
            int result = 0;
            string checksum = string.Empty;
            string key1 = string.Empty;
            string key2 = string.Empty;
            string finalKeyword = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return index;
            }

            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return index;
            }

            checksum = keyword.ToLower();

            List<string> listTemps = new List<string>();
            StringToken.Split(specialText, ",", ref listTemps);

            if (listTemps.Count == 0)
            {
                return index;
            }

            foreach (string subSplit in listTemps)
            {
                key1 = subSplit.ToLower();

                // Matching is by containment rather than equality, so the first item whose text
                // includes the keyword anywhere is taken, even if a later item matches it exactly.
                if (key1.IndexOf(checksum) != -1)
                {
                    finalKeyword = key1;
                    break;
                }
            }

            if (string.IsNullOrEmpty(finalKeyword) || string.IsNullOrWhiteSpace(finalKeyword))
            {
                return index;
            }

            List<string> listFinalTemps = new List<string>();
            StringToken.Split(finalKeyword, "=", ref listFinalTemps);

            // Fewer than two parts means the matched item had no '=' separator, so there is no
            // index to read.
            if (listFinalTemps.Count < 2)
            {
                return index;
            }

            key2 = listFinalTemps[0];

            if (string.IsNullOrEmpty(key2) || string.IsNullOrWhiteSpace(key2))
            {
                return index;
            }

            if (int.TryParse(key2, out result))
            {
                index = result;
            }

            return index;
        }

        #endregion
    }
}
