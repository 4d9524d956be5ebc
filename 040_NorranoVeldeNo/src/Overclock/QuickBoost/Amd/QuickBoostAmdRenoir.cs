/*
 * Switches an AMD board between Quick Boost levels and reads back which level is active, working
 * through the basic and advanced overclock managers, the easy setup table and the registry. The
 * constructor picks a CPU ratio manager from the processor code name and sets IsSupport only when
 * the motherboard group passes CheckIs500Series and the ratio range passes CheckSupportStatus.
 * SetLevel and SetLevel_RealTime both run UpdateNewLevel_RealTime. That method reads the current
 * level, takes the target BCLK and ratio from the per-level table, writes either the processor
 * ratio or the Cores data, applies voltage changes in an order that depends on whether the level
 * goes up or down, and then stores the level in the registry. The easy setup list (m_ezSetupDatas)
 * and the level table (m_quickBoostConfigs) are shared state, filled on first use whenever they
 * are empty. Entries 0 to 3 of the level table line up with Default, One, Two and Three.
 */
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.Processor;
using Norrano.Processor.Amd;
using System.Collections.Generic;
using System.Threading;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using System;
using Norrano.SystemInformation.Mainboard;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    /// <summary>
    /// Class to hold the interface for changing the current Quick Boost level.
    /// </summary>
	class QuickBoostAmdRenoir : QuickBoostAmdBase
	{
        /// <summary>
        /// Holds the object to the TuningConfigDataConverter object.
        /// </summary>
		private TuningConfigDataConverter m_tcdConverter;

        /// <summary>
        /// Holds the object to the PowerProtectionControl object.
        /// </summary>
        private PowerProtectionControl m_powerControl;
		
        /// <summary>
        /// Holds the object to the OverclockBasicControl object.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;

        /// <summary>
        /// Holds the default Quick Boost level data configuration.
        /// </summary>
        private AmdQuickBoostDataConfig LevelD4;

        /// <summary>
        /// Holds a Quick Boost level data configuration.
        /// </summary>
        private AmdQuickBoostDataConfig Level1;

        /// <summary>
        /// Holds a Quick Boost level data configuration.
        /// </summary>
        private AmdQuickBoostDataConfig Level2;

        /// <summary>
        /// Holds a Quick Boost level data configuration.
        /// </summary>
        private AmdQuickBoostDataConfig Level3;

        /// <summary>
        /// Indicates whether the motherboard belongs to the supported 500 series groups.
        /// </summary>
        private bool bIs500Series;

        #region > Construction and Destruction <

        /// <summary>
        /// Default constructor.
        /// </summary>
        public QuickBoostAmdRenoir() : this(null, null)
        {
        }

        /// <summary>
        /// Used when an existing OverclockAdvancedControl object needs to be shared
        /// and only the QuickBoost functionality is to be exposed.
        /// </summary>
        /// <param name="oOverclockAdvancedManager">An existing OverclockAdvancedControl object.</param>
        public QuickBoostAmdRenoir(OverclockAdvancedControl oOverclockAdvancedManager) : this(null, oOverclockAdvancedManager)
        {
        }

        /// <summary>
        /// Used when an existing OverclockBasicControl and OverclockAdvancedControl objects need to 
        /// be shared and only the QuickBoost functionality is to be exposed.
        /// </summary>
        /// <param name="oOverclockBasicManager">An existing OverclockBasicControl object.</param>
        /// <param name="oOverclockAdvancedManager">An existing OverclockAdvancedControl object.</param>
        public QuickBoostAmdRenoir(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            // Any exception from InitObjects is caught here, so construction never fails on
            // hardware or table errors; callers must check IsSupport before using the object.
            try
            {
                // Sets up the managers, the CPU ratio manager and the support flags; see
                // InitObjects.
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
            }
            catch
            {
                // A failed setup leaves the object in place but marks it unsupported.
                IsSupport = false;
            }
        }

        #endregion

        #region > Methods <

        /// <summary>
        /// Gets the current Quick Boost level.
        /// </summary>
        /// <param name="pLevel">Out value holding the current Quick Boost level.</param>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            // Set before the call so the out value is defined even if RetrieveCurrentLevel throws
            // before it assigns anything.
            pLevel = QuickBoostLevels.Unknow;

            try
            {                
                // RetrieveCurrentLevel compares the Cores data with the level table and also
                // writes its result to the registry.
                RetrieveCurrentLevel(out pLevel);
            }
            catch
            {
                // Any failure in detection is reported as Unknow rather than passed on to the
                // caller.
                pLevel = QuickBoostLevels.Unknow;
            }
		}

        /// <summary>
        /// Sets the current Quick Boost level (Realtime or Non-Realtime).
        /// </summary>
        /// <param name="newLevel">The requested Quick Boost level.</param>
		public override void SetLevel(QuickBoostLevels newLevel)
		{
            // Both public setters go through the real-time path; the non-real-time UpdateNewLevel
            // is not called from either of them.
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Sets the current Quick Boost level (Realtime).
        /// </summary>
        /// <param name="newLevel">The requested Quick Boost level.</param>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            // Same path as SetLevel, so the two calls behave the same for every level.
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Sets the current Quick Boost level (Non-Realtime).
        /// </summary>
        /// <param name="newlevel">The requested Quick Boost level.</param>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            // Outputs of the level lookup; each is overwritten by RetrievePrimaryFrequency before
            // use.
            uint uBclk = 0;
            uint uRatio = 0;

            uint uXMP = 0;
            uint uMemory = 0;
            uint uGFX = 0;            

            uint uCPBStatus = 0;
            uint uCPBMultiFactor = 0;

            try
            {
                // Uses the overload with eight outputs, which also returns a CPB multiplier that
                // is passed on to the easy setup update.
                RetrievePrimaryFrequency(newlevel, out uBclk, out uRatio, out uXMP, out uMemory, out uCPBMultiFactor, out uGFX, out uCPBStatus);

                // variable initialization
                uMemory = 0;

                // For Default the base clock, XMP and ratio are forced to zero whatever the level
                // table returned, so the easy setup update gets zeros for all three.
                if (newlevel == QuickBoostLevels.Default) 
                {
                    // Level 2
                    // Y-Clock & X-Clock is auto. do not setting value
                    uBclk = 0;
                    uXMP = 0;
                    uRatio = 0;
                }
                                
                // The easy setup list is loaded only on first use; after that the cached entries
                // are changed in place and written back.
                if (m_ezSetupDatas.Count == 0)
                {
                    // Fills m_ezSetupDatas by reference from the easy setup table manager.
                    RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                // update to easy setup data
                UpdateEasySetupDatas(uBclk, uRatio, uXMP, uMemory, uCPBMultiFactor, uGFX, uCPBStatus, ref m_ezSetupDatas);

                // update to easy setup table
                UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch
            {
                // Rethrows without resetting the stack trace, so the caller sees the original
                // failure from the table update.
                throw;
            }
        }

        /// <summary>
        /// Retrieves the Easy Setup table modification values related to Quick Boost Level.
        /// </summary>
        /// <param name="pBclk">Out value holding the BCLK modification value.</param>
        /// <param name="pRatio">Out value holding the Ratio modification value.</param>
        /// <param name="pXMP">Out value holding the XMP modification value.</param>
        /// <param name="pMemory">Out value holding the Memory modification value.</param>
        /// <param name="pGFX">Out value holding the Integrate GFX modification value.</param>
        /// <param name="pCPBStatus">Out value holding the Core Performance Bosst modification status.</param>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
        {
            // Index into m_quickBoostConfigs; it stays 0 (the default entry) for any level the
            // switch below does not list.
            int index = 0;
            uint uXMP = 0;
            uint uGFX = 0;

            // Fallback outputs. They reach the caller only if the level table lookup below throws,
            // for example when the table is still empty.
            pBclk = 100;
            pRatio = 8;
            pXMP = 0;
            pMemory = 0;
            pGFX = 0;
            pCPBStatus = 0;

            // Maps One, Two and Three to entries 1 to 3. Default, PowerSaving and Unknow all use
            // entry 0, so they get the board's default values.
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

            // Loads the easy setup entries on first use so that the XMP and GFX values below can
            // be read.
            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // retrieve primary values from veldeno settings.            
            foreach (TuningConfigData data in m_ezSetupDatas)
            {
                // Application id for XMP
                if (data.ApplicationId == 10)
                {
                    // If several entries share an ApplicationId, the last one in the list wins.
                    uXMP = data.CurrentValue;
                }

                // Application id for Integrate GFX
                if (data.ApplicationId == 11)
                {
                    uGFX = data.CurrentValue;
                }

                // CPB Status
                if (data.ApplicationId == 2)
                {
                    uint pDft = data.ValueRanges[0].BaseValue;
                }
            }

            // XMP and GFX come from the current easy setup state, not from the level table, so a
            // level change carries them over unchanged.
            pXMP = uXMP;
            pGFX = uGFX;

            // retrieve configs from quickbost
            if (m_quickBoostConfigs.Count == 0)
            {
                // Builds the four level entries in order Default, One, Two, Three. If
                // m_overclockMgr is null it adds nothing, and the indexing below throws into the
                // catch.
                PrepareQuickBoostDataConfigs();
            }

            // An empty table or a missing entry leaves the fallback outputs (BCLK 100, ratio 8) in
            // place; nothing is thrown.
            try
            {
                // retrieve additional information from quickboost configs
                pBclk = m_quickBoostConfigs[index].BCLK;
                // PrepareQuickBoostDataConfigs sets DDR to 0 for every level, so the memory output
                // is always 0 when the table was built here.
                pMemory = m_quickBoostConfigs[index].DDR;                
                pCPBStatus = m_quickBoostConfigs[index].CPBStatus;

                // calculate Ratio factor
                if (m_quickBoostConfigs[index].CPBRatio == 0)
                {
                    // With no CPB ratio in the entry, the P-state ratio is used. For example, with
                    // a default ratio of 3600, level Two gives index 2 and returns Level2's 4400.
                    // The default entry always has CPBRatio 0, so index 0 returns its PStateRatio.
                    pRatio = m_quickBoostConfigs[index].PStateRatio;                
                }
                else
                {
                    // A nonzero CPB ratio takes priority over the P-state ratio.
                    pRatio = m_quickBoostConfigs[index].CPBRatio;
                }
            }
            catch
            {
                /* do nothing */
            }
        }

        /// <summary>
        /// Sets the current Quick Boost level (for RealTime setting).
        /// </summary>
        /// <param name="newlevel">The requested Quick Boost level.</param>
        protected void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            // Working values for the target level; all of them are filled by
            // RetrievePrimaryFrequency.
            uint uBclk = 0;
            uint uRatio = 0;

            uint uXMP = 0;
            uint uMemory = 0, uGFX = 0;
            
            uint uCPBMultiFactor = 0;
            uint uCPBStatus = 0;

            // Receives the restart flag from every ratio and core write; this method neither reads
            // nor returns it.
            bool bRestart = false;
            QuickBoostLevels QBCurrentLevel = QuickBoostLevels.Unknow;

            // Each of these guards returns quietly without changing hardware or the registry, so a
            // missing manager looks like success to the caller.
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

            // Any failure inside the block is rethrown, and the registry is then not updated, so
            // the stored level keeps matching the last completed change.
            try
            {
                // get current quick load
                RetrieveCurrentLevel(out QBCurrentLevel);

                // if current level is level 1 and switch to the other level, reset CPU ratio to default
                if (QBCurrentLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    // A ratio of 0 is written whenever PowerSaving is the current or the target
                    // level, before any other change is made.
                    m_overclockBasicMgr.SetProcessorRatio(0, out bRestart);
                }

				// Pauses 300 ms after the optional ratio reset, before the level values and
				// control data are read.
				Thread.Sleep(300);

                // Takes the target BCLK and ratio for the new level; see RetrievePrimaryFrequency
                // for how the entry is chosen.
                RetrievePrimaryFrequency(newlevel, out uBclk, out uRatio, out uXMP, out uMemory, out uCPBMultiFactor, out uGFX, out uCPBStatus);
                
                // Update bclk
                List<TuningConfigData> BCLK_Data = new List<TuningConfigData>();
                List<SaveTunningConfigData> SaveBCLK_Data = new List<SaveTunningConfigData>();
                // Reads the frequency controls. The first entry is assumed to be the base clock;
                // an empty list makes the indexing below throw, and the caller gets that
                // exception.
                m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref BCLK_Data);

                // restore back to default base clock if result is zero
                if (uBclk == 0 )
                {
                    // A base clock of zero from the table means the control goes back to its own
                    // default value.
                    BCLK_Data[0].CurrentValue = BCLK_Data[0].DefaultValue;
                }
                else
                {
                    // Otherwise the level's BCLK is used directly as the control's current value.
                    BCLK_Data[0].CurrentValue = uBclk;
                }
                this.m_tcdConverter.ToSaveTunningConfigData(ref BCLK_Data, ref SaveBCLK_Data);

                // A nonzero ratio is applied through the basic manager; a zero ratio instead
                // switches the Cores data between its active and default values.
                if (uRatio != 0)
                {
                    // Going to a level with a higher numeric value, voltage is adjusted before the
                    // ratio is raised. Going down or staying level, the ratio is changed first and
                    // voltage after it.
                    if ((int)QBCurrentLevel < (int)newlevel)
                    {
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockBasicMgr.SetProcessorRatio(uRatio, out bRestart);
                    }
                    else
                    {
                        m_overclockBasicMgr.SetProcessorRatio(uRatio, out bRestart);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    // The zero-ratio path uses the Cores control data instead of a direct
                    // processor ratio write.
                    uBclk = 0;
                    uCPBMultiFactor = 0;

                    // Update CPB 
                    List<TuningConfigData> CPB_Data = new List<TuningConfigData>();
                    List<SaveTunningConfigData> SaveCPB_Data = new List<SaveTunningConfigData>();
                    // Reads every Cores entry so that each one can be set to its active or default
                    // value.
                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref CPB_Data);

                    foreach (TuningConfigData conf in CPB_Data)
                    {
                        // Any level numerically above Default takes each entry's ActiveValue;
                        // Default and anything below it get DefaultValue.
                        if ((int)newlevel > (int)QuickBoostLevels.Default)
                        {
                            conf.CurrentValue = conf.ActiveValue;
                        }
                        else
                        {
                            conf.CurrentValue = conf.DefaultValue;
                        }
                    }

                    // Converts the edited entries into the save format expected by SetData.
                    this.m_tcdConverter.ToSaveTunningConfigData(ref CPB_Data, ref SaveCPB_Data);

                    // Same rule as the ratio path: on the way up, cores are written before
                    // voltage; on the way down, voltage is written before cores.
                    if ((int)QBCurrentLevel < (int)newlevel)
                    {
                        m_overclockMgr.SetData(OverClockControlTypes.Cores, ref SaveCPB_Data, out bRestart);
                        AutoAdjustQuickBoost_Voltage(newlevel);                       
                    }
                    else
					{
						AutoAdjustQuickBoost_Voltage(newlevel);
						m_overclockMgr.SetData(OverClockControlTypes.Cores, ref SaveCPB_Data, out bRestart);
					}
				}		

                // Both current and new level are recorded as the requested level, and only after
                // every hardware write has succeeded.
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, QuickBoostAmdBase.REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, QuickBoostAmdBase.REG_QB_NEW_LEVEL, (uint)newlevel);

            }
			catch
			{
				throw;
			}
		}

        /// <summary>
        /// Retrieves the QuickBoost level (for RealTime setting)
        /// </summary>
        /// <param name="pLevel">Out value holding the current Quick Boost level.</param>
        protected override void RetrieveCurrentLevel(out Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels pLevel)
        {
            // Step used to recognise level Three: a Cores value exactly 300 above the default. For
            // example, default 3600 and current 3900 give Three.
            uint uStepping = 300;
            List<TuningConfigData> data;
			QuickBoostLevels LoadLock_Status = QuickBoostLevels.Unknow;
			QuickBoostLevels VCore_Status = QuickBoostLevels.Unknow;

			// Every early return below leaves Unknow and also skips the registry write at the end.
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
                data = new List<TuningConfigData>();

                // Only the first Cores entry is compared below; any other entries do not affect
                // the result.
                m_overclockMgr.GetData(OverClockControlTypes.Cores, ref data);

                if (data.Count == 0)
                {
                    return;
                }

                // retrieve configs from quickbost
                if (m_quickBoostConfigs.Count == 0)
                {
                    // Builds the level table if needed, so that Level2 is assigned before its
                    // ratio is compared.
                    PrepareQuickBoostDataConfigs();
                }

                // The order of the tests matters. Default is checked first, so if Level2's ratio
                // equals the default ratio, the level reads as Default. For example, with default
                // 3600, a current 4400 reads as Two and 3900 reads as Three. No branch returns
                // One.
                if (data[0].CurrentValue == data[0].DefaultValue)
				{
					pLevel = QuickBoostLevels.Default;
				}
                else if (data[0].CurrentValue == Level2.PStateRatio && VCore_Status != QuickBoostLevels.PowerSaving)
				{
					pLevel = QuickBoostLevels.Two;
				}
                else if (data[0].CurrentValue == data[0].DefaultValue + uStepping)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (LoadLock_Status == QuickBoostLevels.PowerSaving && VCore_Status == QuickBoostLevels.PowerSaving)
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                else
				{
					// A core value that matches none of the known patterns is reported as Unknow.
					pLevel = QuickBoostLevels.Unknow;
				}
			}
			catch
			{
				// Errors while reading also give Unknow, and that value is still written to the
				// registry below.
				pLevel = QuickBoostLevels.Unknow;
			}

            // Stores the detected level under the enable value name on every path that reaches the
            // end, including the error path.
            m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, QuickBoostAmdBase.REG_QB_ENABLE_NAME, (uint)pLevel);
        }

        /// <summary>
        /// Prepares the Quick Boost levels.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            // Defaults used when the easy setup table has no base clock or ratio entry; without a
            // ratio entry the step stays 1.
            uint uBclk = 0, uRatio = 0;
            uint uCPBRatio = 0;
            uint uStep = 1;

            List<TuningConfigData> m_config_Collection = new List<TuningConfigData>();
            ControlConfigDataCollection m_control_Collection = new ControlConfigDataCollection();
            // A local converter, separate from m_tcdConverter.
            TuningConfigDataConverter Converter = new TuningConfigDataConverter();


            // All four fields are replaced before the null check, so they are never null after
            // this call, even when the table stays empty.
            LevelD4 = new AmdQuickBoostDataConfig();
            Level1 = new AmdQuickBoostDataConfig();
            Level2 = new AmdQuickBoostDataConfig();
            Level3 = new AmdQuickBoostDataConfig();

            // With no advanced manager, nothing is added and m_quickBoostConfigs keeps its
            // previous contents.
            if (m_overclockMgr == null)
            {
                return;
            }

            m_overclockMgr.GetData(OverClockControlTypes.Memory, ref m_config_Collection);

            // convert to control data
            Converter.ToControlConfigData(ref m_config_Collection, ref m_control_Collection);

            // Makes sure the easy setup entries are loaded before the defaults are read from them.
            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // ApplicationId 1 supplies the default base clock, and ApplicationId 2 supplies the
            // default ratio plus the step of its first value range. The last matching entry wins.
            foreach (TuningConfigData data in m_ezSetupDatas)
            {
                if (data.ApplicationId == 1)
                {
                    uBclk = data.DefaultValue;
                }

                if (data.ApplicationId == 2)
                {
                    uRatio = data.DefaultValue;
                    uStep = data.ValueRanges[0].Increment;
                }
            }

            // The default entry keeps the board's own base clock and ratio, and its CPB ratio is
            // 0, so lookups always use its PStateRatio.
            LevelD4.BCLK = uBclk;
            LevelD4.CPBRatio = uCPBRatio;
            LevelD4.PStateRatio = uRatio;
            LevelD4.DDR = 0;
            LevelD4.DDR_1 = 0;
            LevelD4.DDR_2 = 0;
            LevelD4.CPBStatus = 0;

            // The order of Add calls sets the table index (0 Default, 1 One, 2 Two, 3 Three).
            // Callers only run this when the list is empty; running it again would append a second
            // set.
            m_quickBoostConfigs.Add(LevelD4);

            Level1.BCLK = uBclk;
            // Known default ratios map to fixed target ratios. Any other default ratio goes up by
            // two steps, for example 3400 with step 100 gives 3600. A default of 3900 is not
            // listed here, so it also takes the two-step rule.
            switch (uRatio)
            {
                case 3100:
                    Level1.PStateRatio = 4300;
                    break;

                case 3300:
                case 3700:
                    Level1.PStateRatio = 4200;
                    break;

                case 3500:
                case 3800:
                    Level1.PStateRatio = 4000;
                    break;

                case 3600:
                    Level1.PStateRatio = 4400;
                    break;
                default:
                    Level1.PStateRatio = uRatio + 2 * uStep;
                    break;
            }
            // match Level 2 value
            Level1.DDR = 0;

            // Each level writes a CPB status of 0.
            Level1.CPBStatus = 0;

            m_quickBoostConfigs.Add(Level1);

            Level2.BCLK = uBclk;
            // Same mapping as Level1 except that 3900 also maps to 4400, and unlisted ratios are
            // kept unchanged rather than raised.
            switch (uRatio)
            {
                case 3100:
                    Level2.PStateRatio = 4300;
                    break;

                case 3300:
                case 3700:
                    Level2.PStateRatio = 4200;
                    break;

                case 3500:
                case 3800:
                    Level2.PStateRatio = 4000;
                    break;

                case 3600:
                case 3900:
                    Level2.PStateRatio = 4400;
                    break;

                default:
                    Level2.PStateRatio = uRatio;
                    break;
            }            
            
            Level2.DDR = 0;
            Level2.CPBStatus = 0;

            m_quickBoostConfigs.Add(Level2);

            Level3.BCLK = uBclk;
            // Same fixed targets as Level1 for the listed ratios, but unlisted ratios stay at the
            // default instead of going up by two steps.
            switch (uRatio)
            {
                case 3100:
                    Level3.PStateRatio = 4300;
                    break;

                case 3300:
                case 3700:
                    Level3.PStateRatio = 4200;
                    break;

                case 3500:
                case 3800:
                    Level3.PStateRatio = 4000;
                    break;

                case 3600:
                    Level3.PStateRatio = 4400;
                    break;

                default:
                    Level3.PStateRatio = uRatio;
                    break;                    
            }
            Level3.DDR = 0;
            Level3.CPBStatus = 0;            

            // The fourth entry, reached through index 3 for level Three.
            m_quickBoostConfigs.Add(Level3);
        }

        /// <summary>
        /// Updates new quick boost settings to the easy setup data.
        /// </summary>
        /// <param name="iBclk">New Bclk value.</param>
        /// <param name="iRatio">New Ratio value.</param>
        /// <param name="iXMP">New XMP status value.</param>
        /// <param name="iMemory">New memory value.</param>
        /// <param name="iGFX">New iGFX value.</param>
        /// <param name="iCPBStatus">New CPB status value.</param>
        /// <param name="pDestDatas">Out value holding the easy setup data.</param>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {
            // Set when the base clock entry is written as 0; it then forces the ratio entries that
            // come after it in the list to 0 too.
            bool bIsLoadLine = false;
            
            // An empty list is left as it is.
            if (pDestDatas.Count == 0)
            {
                return;
            }

            // Single pass in list order, so the base clock entry (ApplicationId 1) has to come
            // before entries 2 and 3 for its zero flag to reach them.
            foreach (TuningConfigData m_data in pDestDatas)
            {
                if (m_data.ApplicationId == 1)
                {
                    // A zero base clock, or one equal to the control's default, is stored as 0.
                    // Any other value is turned into a step count from the first range: for
                    // example, BaseValue 10000, Precision 25 and iBclk 10500 give 20.
                    if (iBclk == 0 || iBclk == m_data.DefaultValue)
                    {
						// set Base clock to default value
						m_data.CurrentValue = 0;
                        
                        // indicate that line value was the default value
                        bIsLoadLine = true;
                    }
                    else
                    {
						// set Base clock to target value
						m_data.CurrentValue = (iBclk - m_data.ValueRanges[0].BaseValue) / m_data.ValueRanges[0].Precision;
					}
				}

                // Entries 2 and 3 both get the requested ratio, unless the base clock was stored
                // as 0 earlier in the pass.
                if (m_data.ApplicationId == 2)
                {
                    // If BaseClock value is 0, force Core Ratio to be 00
                    m_data.CurrentValue = (bIsLoadLine ? 0 : iRatio);
                }

                if (m_data.ApplicationId == 3)
                {
                         // If BaseClock value is 0, force Core Ratio to be 00
                        m_data.CurrentValue = (bIsLoadLine ? 0 : iRatio);
                }

				// ApplicationId 4 is always cleared, whatever the level.
				if (m_data.ApplicationId == 4)
				{
					m_data.CurrentValue = 0;
				}

				// Update XMP/AXMP status value
				if (m_data.ApplicationId == 10)
                {
                    // The XMP value is copied as given, with no default check.
                    m_data.CurrentValue = iXMP;
                }

                // Update Memory Speed
                if (m_data.ApplicationId == 9)
                {
                    // A memory value of zero or equal to the default is stored as 0; any other
                    // value is stored as given.
                    if (iMemory == 0 || iMemory == m_data.DefaultValue)
                    {
                        m_data.CurrentValue = 0;
                    }
                    else
                    {
                        m_data.CurrentValue = iMemory;
                    }
                }

                // Update iGPU Status value
                if (m_data.ApplicationId == 11)
                {
                    // Same rule for the GFX entry: zero or the default value becomes 0.
                    if (iGFX == 0 || iGFX == m_data.DefaultValue)
                    {
                        m_data.CurrentValue = 0;
                    }
                    else
                    {
                        m_data.CurrentValue = iGFX;
                    }
                }
            }
        }


        /// <summary>
        /// Retrieves the estimated CPU frequency.
        /// </summary>
        /// <param name="level">The Quick Boost level to check.</param>
        /// <param name="pFrequency">Out value holding the estimated frequency.</param>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint uBclk = 0;
            uint uRatio = 0;

            uint uXMP = 0;
            uint uMemory = 0, uGFX = 0;
            
            uint uCPBStatus = 0;

            float fEstimated = 0;

            pFrequency = 0;
            // Uses the seven-output lookup shown above, so the BCLK and ratio come from the level
            // table or its fallbacks.
            RetrievePrimaryFrequency(level, out uBclk, out uRatio, out uXMP, out uMemory, out uGFX, out uCPBStatus);

            // Fills in a zero base clock or ratio before the estimate is made; the shown lookup
            // gives zeros only when the table itself holds them.
            if (uBclk == 0 || uRatio == 0)
            {
                uint uDefaultRatio = 0;
                List<TuningConfigData> CPU_Data = new List<TuningConfigData>();

                if (uBclk == 0)
                {
                    // A zero base clock is replaced by 10000, the scale the formula below divides
                    // by 100.
                    uDefaultRatio = 10000;                    
                    uBclk = uDefaultRatio;
                    CPU_Data.Clear();
                }

                if (uRatio == 0)
                {
                    // A zero ratio is read from the first Cores entry: its default value for the
                    // Default level, its current value for any other level.
                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref CPU_Data);

                    // special handling
                    if (level == QuickBoostLevels.Default)
                    {
                        uDefaultRatio = CPU_Data[0].DefaultValue;
                    }
                    else
                    {
                        uDefaultRatio = CPU_Data[0].CurrentValue;
                    }

                    uRatio = uDefaultRatio;
                    CPU_Data.Clear();

                }
            }

            // Example: base clock 10000 and ratio 3600 give 100 × 3600 / 1000 = 360, and the
            // division below brings that to 3.6. A ratio of 36 gives 3.6 directly, since it is
            // under 1000.
            fEstimated = ((float)uBclk / 100) * uRatio / 1000;

            // Ratios of 1000 and above are taken to be scaled by 100, so the result is divided
            // down once more.
            if (uRatio >= 1000)
            {
                fEstimated /= 100;
            }

            // Rounded to two decimals, with midpoint values rounded away from zero.
            pFrequency = (float)Math.Round(fEstimated, 2, MidpointRounding.AwayFromZero);
        }


        #endregion



        #region > Private Functions <

        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            AmdCodeNames codeName = AmdCodeNames.Unknown;
            AmdSocketTypes socketType = AmdSocketTypes.Unknown;

            ProcessorVendors vendor = ProcessorVendors.AMD;

            uint uSignature = 0;

            // Both managers below are built on this same easy setup table manager instance.
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;

            // Reuses the caller's advanced manager when one is given, so several features can
            // share one instance.
            if (oOverclockAdvancedManager != null)
            {
                m_overclockMgr = oOverclockAdvancedManager;
            }
            else
            {
                m_overclockMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
            }

            // Starts empty; every method that needs the easy setup entries fills this list on
            // first use.
            m_ezSetupDatas = new List<TuningConfigData>();

            m_tcdConverter = new TuningConfigDataConverter();

            // The basic manager is either the shared one or a new one on the same table manager.
            m_overclockBasicMgr = oOverclockBasicManager != null ? oOverclockBasicManager : new OverclockBasicControl(m_ezSetupTableMgr);
            if (oOverclockBasicManager != null)
            {
                m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            // The processor signature gives the AMD code name, and the code name selects the ratio
            // manager.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out uSignature);
            AmdCPUParser.ToCodeName(uSignature, out codeName, out socketType);
            // SummitRidge gets no ratio manager. Renoir and MatisseGoldenPin use the Renoir
            // variant, Matisse and MatisseViaPcie the Matisse variant, PinnacleRidge the ViaPcie
            // variant, and the Raven and Picasso names the Raven variant. Any other code name uses
            // the generic AM4 one.
            switch (codeName)
            {
                case AmdCodeNames.SummitRidge:
                    m_cpuRatioMgr = null;
                    break;
				case AmdCodeNames.Renoir:
				case AmdCodeNames.MatisseGoldenPin:
				case AmdCodeNames.PinnacleRidge:
				case AmdCodeNames.RavenRidge:
				case AmdCodeNames.Picasso:
				case AmdCodeNames.RavenRidge2:
				case AmdCodeNames.MatisseViaPcie:
				case AmdCodeNames.Matisse:
                    if (codeName == AmdCodeNames.Renoir || codeName == AmdCodeNames.MatisseGoldenPin)
                    {
                        m_cpuRatioMgr = new AmdCpuRatioAM4Renoir(m_ezSetupTableMgr);
                    }
                    else if (codeName == AmdCodeNames.Matisse || codeName == AmdCodeNames.MatisseViaPcie)
                    {
                        m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(m_ezSetupTableMgr);
                    }
                    else if (codeName == AmdCodeNames.PinnacleRidge)
                    {
                        m_cpuRatioMgr = new AmdCpuRatioAM4ViaPcie(m_ezSetupTableMgr);
                    }
                    else if (codeName == AmdCodeNames.RavenRidge || codeName == AmdCodeNames.RavenRidge2 || codeName == AmdCodeNames.Picasso)
                    {
                        m_cpuRatioMgr = new AmdCpuRatioAM4Raven(m_ezSetupTableMgr);
                    }
                    else
                    {
                        m_cpuRatioMgr = new AmdCpuRatioAM4(m_ezSetupTableMgr);
                    }

                    break;
                default:
                    m_cpuRatioMgr = new AmdCpuRatioAM4(m_ezSetupTableMgr);
                    break;
            }

            // Fixed starting flags; XMP mode and memory speed start at 0.
            Unlocked = true;
            XmpMode = 0;
            MemorySpeed = 0;

            // Support needs both checks: the board group first, then enough ratio headroom in the
            // easy setup table.
            bIs500Series = CheckIs500Series();

            if (bIs500Series)
            {
                IsSupport = CheckSupportStatus();
            }
            else
            {
                // Boards outside the listed groups are never supported, whatever their ratio
                // range.
                IsSupport = false;
            }
        }

        /// <summary>
        /// Check the Supporting Status
        /// </summary>
        /// <returns>(bool) The status of support status.</returns>
        private bool CheckSupportStatus()
        {
            bool bSupport = false;
            uint uTest = 0;

            ulong uGroupNumber = 0;

			MotherboardPlatformIDs Group = MotherboardPlatformIDs.Unknown;

			// Without a table manager, support is false.
			if (m_ezSetupTableMgr == null)
            {
                return bSupport;
            }

            try
            {
                // Loads the easy setup entries so the ratio range can be checked.
                if (m_ezSetupDatas.Count == 0)
                {
                    RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                // The group number is converted to a platform ID before it is compared.
                MotherboardGroupNumber.Instance.GetGroupNumber(out uGroupNumber);
                MotherboardGroupConverter.To(uGroupNumber, out Group);

                // Unsupport on Norrano Series
                if ((int)Group == 65543)
                {
                    // This group is excluded even when its ratio range would pass.
                    return bSupport;
                }

                // Only the first ratio entry (ApplicationId 2) is checked; if there is none, the
                // result stays false.
                foreach (TuningConfigData m_ezSetup in m_ezSetupDatas)
                {
                    // Application id for CPU Ratio
                    if (m_ezSetup.ApplicationId == 2)
                    {
                        // The required headroom scales with precision: default + 5000 for
                        // precision 1000 or more, + 500 for 100 to 999, and + 5 below 100. For
                        // example, a default of 3600 with precision 100 needs a maximum of at
                        // least 4100.
                        if (m_ezSetup.ValueRanges[0].Precision >= 1000)
                        {
                            uTest = m_ezSetup.DefaultValue + 5000;
                        }
                        else if (m_ezSetup.ValueRanges[0].Precision >= 100 && m_ezSetup.ValueRanges[0].Precision < 1000)
                        {
                            uTest = m_ezSetup.DefaultValue + 500;
                        }
                        else
                        {
                            uTest = m_ezSetup.DefaultValue + 5;
                        }

                        // Support only means the first value range reaches the test value; other
                        // ranges are ignored.
                        if (m_ezSetup.ValueRanges[0].MaximumValue >= uTest)
                        {
                            bSupport = true;
                        }

                        // terminate from this scope
                        break;
                    }
                }
            }
            catch
            {
                // Any failure while reading the table or the group number means unsupported.
                bSupport = false;
            }

            return bSupport;
        }

        /// <summary>
        /// Check the Supporting Status
        /// </summary>
        /// <returns>(bool) The status of support status.</returns>
        private bool CheckIs500Series()
        {
            bool bSupport = false;

            ulong uGroupNumber = 0;

			MotherboardPlatformIDs Group = MotherboardPlatformIDs.Unknown;

			// Returns false when no table manager exists, even though the group check below does
			// not use it.
			if (m_ezSetupTableMgr == null)
            {
                return bSupport;
            }

            try
            {
                MotherboardGroupNumber.Instance.GetGroupNumber(out uGroupNumber);
                
                MotherboardGroupConverter.To(uGroupNumber, out Group);


                // In 500 series Norrano motherboards
                if ((int)Group == 65542 || (int)Group == 65540 || (int)Group == 65544)
                {
                    bSupport = true;
                }

                return bSupport;
            }
            catch
            {
                // A failure in the group lookup or conversion is treated as not in the group.
                bSupport = false;
            }

            return bSupport;
        }

        /// <summary>
        /// Re-sortion and retrieve the step index value.
        /// </summary>
        /// <param name="dataSource">The source value.</param>
        /// <param name="currentValueIndex">The index of current value.</param>
        /// <param name="bSpecialIndexBase33MHZ">True if special index for 33MHZ, otherwise false.</param>
        /// <param name="pCurrentValue">Out value holding the updated value.</param>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            List<uint> pSorted = new List<uint>();

            // Stays 0 when there are no value ranges.
            pCurrentValue = 0;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            // Verify the value range exist
            foreach (TuningValueRange m_data in dataSource.ValueRanges)
            {
                // Ranges with a maximum of 0 are skipped.
                if (m_data.MaximumValue == 0)
                {
                    continue;
                }

                // Lists every value from BaseValue to MaximumValue in Increment steps.
                for (uint i = m_data.BaseValue; i <= m_data.MaximumValue; i += m_data.Increment)
                {
                    if (bSpecialIndexBase33MHZ)
                    {
                        // Special hanlding for Option ROM adjustment
                        if (i % 10 == 2 || i % 10 == 6 || i % 10 == 9)
                        {
                            // Values ending in 2, 6 or 9 are moved up by one. Because the loop
                            // variable itself changes, later values shift too: with base 100 and
                            // step 1, 102 becomes 103 and the next value is 104.
                            i++;
                        }
                    }

                    // Duplicates from overlapping ranges are added only once.
                    if (pSorted.Count > 0 && pSorted.IndexOf(i) != -1)
                    {
                        continue;
                    }

                    pSorted.Add(i);
                }
            }

            // The value is taken from the sorted list by position; an index outside the list
            // throws ArgumentOutOfRangeException.
            pSorted.Sort();

            // Retrieve current value data by Index
            pCurrentValue = pSorted[currentValueIndex];
        }

        /// <summary>
        /// Retrieve and adjust the Turbo mode status.
        /// </summary>
        /// <param name="newLevel">Target quickboost level.</param>
        private void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            int iIndex = 0;

            // PowerSaving leaves this setting untouched.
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
                    // The power protection control is created on first use and kept for later
                    // calls.
                    m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> conf = new List<TuningConfigData>();
                ControlConfigDataCollection control = new ControlConfigDataCollection();
                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref conf);

                // The control collection is assumed to run parallel to conf, so iIndex picks the
                // matching control.
                this.m_tcdConverter.ToControlConfigData(ref conf, ref control);

                // indicate the application id =34 index
                foreach (TuningConfigData data in conf)
                {
                    // Only the first entry with ApplicationId 34 and at least one value range is
                    // changed: Two selects its last range index, and every other level selects its
                    // default index.
                    if (data.ApplicationId == 34 && data.ValueRanges.Count > 0)
                    {
                        // define the Option ROM for "Turbo" (initialize to default setting)
                        if (newLevel == QuickBoostLevels.Two)
                        {
                            // auto select highest value
                            control[iIndex].CurrentIndex = data.ValueRanges.Count - 1;
                        }
                        else
                        {
                            control[iIndex].CurrentIndex = control[iIndex].DefaultIndex;
                        }

                        // terminated from this scope.
                        break;
                    }

                    // next increment
                    iIndex++;
                }

                // The three-argument conversion combines the edited indexes with the data before
                // it is saved.
                this.m_tcdConverter.ToSaveTunningConfigData(ref conf, ref control, ref save);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref save);
            }
			catch
			{
				throw;
			}
		}

        /// <summary>
        /// Retrieve and adjust the load-line calibration status.
        /// </summary>
        /// <param name="newLevel">Target quickboost level.</param>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            int uIndex = 0;
            int iIndex = 0;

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

                List<TuningConfigData> conf = new List<TuningConfigData>();


                // Reads the voltage protection entries; an empty list or an empty control
                // collection returns without saving anything.
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref conf);

                if (conf.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection control = new ControlConfigDataCollection();

                this.m_tcdConverter.ToControlConfigData(ref conf, ref control);

                if (control.Count == 0)
                {
                    return;
                }

                // indicate the application id =27 index
                foreach (TuningConfigData data in conf)
                {
                    // Acts on the first entry with ApplicationId 27 and value ranges; uIndex
                    // counts entries so it points at the matching control.
                    if (data.ApplicationId == 27 && data.ValueRanges.Count > 0)
                    {
                        // The test uses the enum's numeric order, so every level from One upward
                        // selects the "Extreme" option.
                        if (newLevel >= QuickBoostLevels.One)
                        {
                            // FindIndexOfKeyword returns the number in front of the matching
                            // option text, or -1.
                            iIndex = FindIndexOfKeyword(data.SpecialString, "Extreme");

                            if (iIndex >= 0)
                            {
                                control[uIndex].CurrentIndex = iIndex;
                            }
                            else
                            {
                                if (data.ValueRanges.Count > 3)
                                {
                                    // Without that option text, more than three ranges selects the
                                    // parameter three from the end, and fewer selects index 0.
                                    control[uIndex].CurrentIndex = (control[uIndex].Parameters.Count - 3);
                                }
                                else
                                {
                                    control[uIndex].CurrentIndex = 0;
                                }
                            }

                            break;
                        }
                        else
                        {
                            if (newLevel == QuickBoostLevels.PowerSaving)
                            {
                                // Levels below One: PowerSaving looks for "High" with the same
                                // fallback, and any other level goes back to the default index.
                                iIndex = FindIndexOfKeyword(data.SpecialString, "High");

                                if (iIndex >= 0)
                                {
                                    control[uIndex].CurrentIndex = iIndex;
                                }
                                else
                                {
                                    if (data.ValueRanges.Count > 3)
                                    {
                                        control[uIndex].CurrentIndex = (control[uIndex].Parameters.Count - 3);
                                    }
                                    else
                                    {
                                        control[uIndex].CurrentIndex = 0;
                                    }
                                }
                            }
                            else
                            {
                                control[uIndex].CurrentIndex = control[uIndex].DefaultIndex;
                            }
                        }

                        break;
                    }

                    uIndex++;
                }

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();

                // Changes are saved only when the loop has run to the end or a break; an exception
                // from the manager is rethrown.
                this.m_tcdConverter.ToSaveTunningConfigData(ref conf, ref control, ref save);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref save);
            }
            catch
            {
                throw;
            }
        }

		/// <summary>
		/// Sets voltage controls for the target level. Every level except Two returns ApplicationId
		/// 32773 and 6 to their default index. Two sets 32773 to index 1 and moves 6 up by the DVID
		/// offset, and the loop stops at entry 6, so any later entries keep their read values. The
		/// changes are then saved through the basic manager.
		/// </summary>
		private void AutoAdjustQuickBoost_Voltage(QuickBoostLevels newLevel)
		{
			// Missing managers skip the voltage change quietly, so the ratio and core writes still
			// go ahead in the caller.
			if (m_overclockBasicMgr == null)
            {
				return;
            }

			if (m_tcdConverter == null)
			{
				return;
			}

			List<TuningConfigData> voltageConfigs = new List<TuningConfigData>();
			ControlConfigDataCollection controlConfigDataCollection = new ControlConfigDataCollection();

			try
			{
				// An empty config or control collection returns before anything is saved.
				m_overclockBasicMgr.GetVoltageConfig(ref voltageConfigs);
				if (voltageConfigs.Count == 0)
				{
					return;
				}
				this.m_tcdConverter.ToControlConfigData(ref voltageConfigs, ref controlConfigDataCollection);
				if (controlConfigDataCollection.Count == 0)
				{
					return;
				}
				// voltageConfigs and the control collection are indexed in parallel, so the converter must
				// keep one control per data entry in the same order.
				for (int i = 0; i < controlConfigDataCollection.Count; i++)
				{
					// LLC
					if (newLevel == QuickBoostLevels.Default && voltageConfigs[i].ApplicationId == 32773)
					{
						controlConfigDataCollection[i].CurrentIndex = controlConfigDataCollection[i].DefaultIndex;
					}
					// For Two, entry 32773 is set to index 1 whatever its default is.
					if (newLevel == QuickBoostLevels.Two)
					{
						if (voltageConfigs[i].ApplicationId == 32773)
						{
							controlConfigDataCollection[i].CurrentIndex = 1;
						}
						if (voltageConfigs[i].ApplicationId == 6)
						{
							// List indexers cannot be passed by ref, so the entry and its control
							// are copied to locals first.
							int currentIndex = 0;
							TuningConfigData data = voltageConfigs[i];
							ControlConfigData controlData = controlConfigDataCollection[i];

							// Adds a fixed 150 mV offset, expressed as index steps, to the default
							// index.
							RetrieveCPUDVID(newLevel, ref data, ref controlData, out currentIndex);

							controlConfigDataCollection[i].CurrentIndex = currentIndex;
                            controlConfigDataCollection[i].IsEditable = true;
                            // Leaving the loop here means entries after the DVID entry are not
                            // visited for level Two.
                            break;
						}
					}
					else if (voltageConfigs[i].ApplicationId == 32773 || voltageConfigs[i].ApplicationId == 6)
					{
						// Every level except Two sends both controls back to their default index,
						// Default included.
						controlConfigDataCollection[i].CurrentIndex = controlConfigDataCollection[i].DefaultIndex;
					}
				}

				List<SaveTunningConfigData> saveTunningConfigDatas = new List<SaveTunningConfigData>();
				this.m_tcdConverter.ToSaveTunningConfigData(ref voltageConfigs, ref controlConfigDataCollection, ref saveTunningConfigDatas);
				// Nothing is written when the conversion produces no save entries.
				if (saveTunningConfigDatas.Count == 0)
				{
					return;
				}
				// Applies the edited indexes; the lists are cleared afterwards because they are
				// not reused.
				this.m_overclockBasicMgr.SetVoltageConfig(ref saveTunningConfigDatas);
				voltageConfigs.Clear();
				controlConfigDataCollection.Clear();
				saveTunningConfigDatas.Clear();
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Check for the CPU load-line calibration level.
		/// </summary>
		/// <param name="pLevel">Out value holding the detected possible quickboost level.</param>
		private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> data = null;
            ControlConfigDataCollection control = null;

            int iOCPIdx = 0, iOCPNewIdx = 0;

            pLevel = QuickBoostLevels.Unknow;

            // Every early return below leaves Unknow.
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

                data = new List<TuningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref data);

                if (data.Count == 0)
                {
                    return;
                }

                control = new ControlConfigDataCollection();

                m_tcdConverter.ToControlConfigData(ref data, ref control);

                if (control.Count == 0)
                {
                    return;
                }

                // retrieve the configuration data
                iOCPIdx = FindData.IndexOf(27, ref data);
                if (iOCPIdx < 0)
                {
                    return;
                }

                if (data[iOCPIdx].ValueRanges.Count == 0)
                {
                    return;
                }

                // retrieve the control object
                iOCPNewIdx = FindData.IndexOf(27, ref control);
                if (iOCPNewIdx < 0)
                {
                    return;
                }

                if (control[iOCPNewIdx].Parameters.Count == 0)
                {
                    return;
                }

                // confirm the detected mode for level
                if (control[iOCPNewIdx].CurrentIndex == control[iOCPNewIdx].DefaultIndex)
                {
                    // normal load-line calibration mode
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((data[iOCPIdx].ValueRanges.Count > 3 && control[iOCPNewIdx].CurrentIndex == (control[iOCPNewIdx].Parameters.Count - 3)) ||
                    (data[iOCPIdx].ValueRanges.Count <= 3 && control[iOCPNewIdx].CurrentIndex == (control[iOCPNewIdx].Parameters.Count - 1)))
                {
                    // high load-line calibration mode
                    pLevel = QuickBoostLevels.PowerSaving;
                }

                // unknown mode, return none
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }

        /// <summary>
        /// Check for the DVID/VAXG DVID offset level.
        /// </summary>
        /// <param name="pLevel">Out value holding the detected possible quickboost level.</param>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            // Only the first entry with ApplicationId 6 is examined; any other value gives Unknow.
            pLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            // 120 / 1000 = 0.12
            double buffer = 0.12;

            // 100 / 1000 = 0.1
            double dfDVID_Buffer = 0.1;

            int iLevel_1_Offset = 0, iLevel_4_Offset = 0;

            try
            {
                List<TuningConfigData> voltageConfigs = new List<TuningConfigData>();

                m_overclockBasicMgr.GetVoltageConfig(ref voltageConfigs);

                if (voltageConfigs.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData data in voltageConfigs)
                {
                    if (data.ApplicationId == 6)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // The offsets are 0.12 × Precision below and 0.1 × Precision above the
                        // default, rounded. For example, with Precision 1000 and default 500, a
                        // value of 380 reads as PowerSaving and 600 reads as Two.
                        iLevel_1_Offset = (int)Math.Round(buffer * data.ValueRanges[0].Precision);
                        iLevel_4_Offset = (int)Math.Round(dfDVID_Buffer * data.ValueRanges[0].Precision);

                        // An unchanged value means Default; the offset tests only run when it
                        // differs.
                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        if (data.CurrentValue == data.DefaultValue - iLevel_1_Offset)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }

                        if (data.CurrentValue == data.DefaultValue + iLevel_4_Offset)
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }

                        // terminated from this loop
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
        /// Check for the DVID/VAXG DVID offset level.
        /// </summary>
        /// <param name="pLevel">Out value holding the detected possible quickboost level.</param>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            // Same approach as the DVID check, but for ApplicationId 11 and only a downward
            // offset.
            pLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            // 130 / 1000 = 0.13
            double buffer = 0.13;

            int iLevel_1_Offset = 0;

            try
            {
                List<TuningConfigData> voltageConfigs = new List<TuningConfigData>();

                m_overclockBasicMgr.GetVoltageConfig(ref voltageConfigs);

                if (voltageConfigs.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData data in voltageConfigs)
                {

                    if (data.ApplicationId == 11)
                    {
                        if (data.ValueRanges.Count == 0 || data.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // Offset of 0.13 × Precision, rounded. For example, with Precision 1000
                        // and default 500, a value of 370 reads as PowerSaving.
                        iLevel_1_Offset = (int)Math.Round(buffer * data.ValueRanges[0].Precision);

                        if (data.CurrentValue == data.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        if (data.CurrentValue == data.DefaultValue - iLevel_1_Offset)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }

                        // terminated from this loop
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
        /// Retrieve the VCore voltage like DVID Offset or VAXG DVID Offset value.
		/// Offset is a physical value
        /// </summary>
        /// <param name="targetLevel">The detected targeted quickboost level.</param>
        /// <param name="targetConfig">The detected targeted data configuration.</param>
        /// <param name="targetControlConfig">The detected targeted control configuration.</param>
        /// <param name="newIndex">Out value holding the retrieved data index.</param>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Stays 0 on each guard below; the guards also avoid dividing by a zero increment.
            newIndex = 0;

			if(m_overclockMgr == null)
            {
				return;
            }
            // All three guards must pass before any index arithmetic runs.
            if(targetConfig.ValueRanges.Count < 1)
			{
                return;
            }
            if(targetConfig.ValueRanges[0].Precision == 0)
            {
                return;
            }
            if(targetConfig.ValueRanges[0].Increment == 0)
            {
                return;
            }


            double buffer = 0;

            try
            {
                // 100 / 1000 = 0.1
                buffer = 0.1;

                // Convert to 0.1 volt (1000/10)
                // Like (100/1000) * (1000/10) = 10 is equal to 0.1
                buffer *= targetConfig.ValueRanges[0].Precision;

                // Default keeps the default index.
                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // Subtract 100mV as low voltage
                    newIndex = targetControlConfig.DefaultIndex - (int)(buffer / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    // Add 100mV as Turbo voltage
                    newIndex = targetControlConfig.DefaultIndex + (int)(buffer / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Retrieve the CPU DVID voltage offset value.
		/// Offset is a physical value
        /// </summary>
        /// <param name="targetLevel">The detected targeted quickboost level.</param>
        /// <param name="targetConfig">The detected targeted data configuration.</param>
        /// <param name="targetControlConfig">The detected targeted control configuration.</param>
        /// <param name="newIndex">Out value holding the retrieved data index.</param>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Any failed guard leaves index 0, not the default index.
            newIndex = 0;

            if (targetConfig.ValueRanges.Count < 1)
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

            // 150 / 1000 = 0.15
            double buffer = 0.15;
            int iSteping = 0;

            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    buffer = 0.15;
                }

                // Steps = round(0.15 × Precision) divided by Increment as an integer. For example,
                // Precision 1000 and Increment 5 give 30, while Increment 40 gives 3 (150 / 40,
                // truncated). The result is not clamped to the parameter count here.
                iSteping = (int)Math.Round(buffer * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.Two)
                {
                    // Add 150mV as Turbo voltage
                    newIndex = targetControlConfig.DefaultIndex + iSteping;
                }
                else
                {
                    // Every level except Two keeps the default index.
                    newIndex = targetControlConfig.DefaultIndex;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Retrieve the iGPU DVID voltage offset value.
		/// Offset is a physical value
        /// </summary>
        /// <param name="targetLevel">The detected targeted quickboost level.</param>
        /// <param name="targetConfig">The detected targeted data configuration.</param>
        /// <param name="targetControlConfig">The detected targeted control configuration.</param>
        /// <param name="newIndex">Out value holding the retrieved data index.</param>
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;

            if (targetConfig.ValueRanges.Count < 1)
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

            // 130 / 1000 = 0.13
            double buffer = 0.13;
            int iSteping = 0;

            try
            {
                // Steps = round(0.13 × Precision) / Increment in integer division. For example,
                // Precision 1000 and Increment 10 give 13.
                iSteping = (int)Math.Round(buffer * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // Only PowerSaving moves below the default index.
                    newIndex = targetControlConfig.DefaultIndex - iSteping;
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
        /// Getting the value from CPU/Memory Extreme text.  
        /// Due to BIOS DXE is not supporting a way to check the current Memory speed.
        /// </summary>
        /// <param name="specialText">The original text to search.</param>
        /// <param name="keyword">The keyword to be comparison.</param>
        /// <returns>The matched index, otherwise -1 for not found.</returns>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int iFound = -1;
            int iValue = 0;

            string strKeyword = string.Empty;
            string strInText = string.Empty;
            string strSegment = string.Empty;
            string strTest = string.Empty;

            // Empty or blank input returns -1.
            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return iFound;
            }

            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return iFound;
            }

            // to lower
            strKeyword = keyword.ToLower();

            // tokenize
            List<string> arrSegments = new List<string>();
            // SpecialString is treated as a comma-separated list of options, each of the form
            // number=label.
            StringToken.Split(specialText, ",", ref arrSegments);

            if (arrSegments.Count == 0)
            {
                return iFound;
            }

            // The keyword is matched case-insensitively anywhere in a segment, and the first
            // matching segment is used.
            foreach (string each in arrSegments)
            {
                // to lower
                strSegment = each.ToLower();

                // scan the user input which contained the Memory speed keyword
                if (strSegment.IndexOf(strKeyword) != -1)
                {
                    strTest = strSegment;

                    // no need to scan other parameters
                    // because they all are contain inside the same keyword.
                    break;
                }
            }

            if (string.IsNullOrEmpty(strTest) || string.IsNullOrWhiteSpace(strTest))
            {
                return iFound;
            }

            // tokenize
            List<string> arrSeg = new List<string>();
            // The text before the first "=" is the result. For example, "0=Auto,3=Extreme" with
            // keyword "Extreme" gives the segment "3=extreme", so the result is 3.
            StringToken.Split(strTest, "=", ref arrSeg);

            // at least 2 segments we could expected
            if (arrSeg.Count < 2)
            {
                return iFound;
            }

            // retrieve the value
            strInText = arrSeg[0];

            if (string.IsNullOrEmpty(strInText) || string.IsNullOrWhiteSpace(strInText))
            {
                return iFound;
            }

            // convert to int
            if (int.TryParse(strInText, out iValue))
            {
                iFound = iValue;
            }

            return iFound;
        }

		#endregion
	}

}
