/*
 * Maps QuickBoost levels onto core ratio, load-line and CPU voltage settings for one processor
 * family, and reads those settings back to work out which level is active. The constructor
 * identifies the processor, creates the shared managers in InitObjects and sets IsSupport from
 * chipset and base-clock range checks. PrepareQuickBoostDataConfigs builds a four-entry ratio
 * table from the default ratios and FlexRatio. RetrievePrimaryFrequency indexes that table by
 * level for UpdateNewLevel and UpdateNewLevel_RealTime. The real-time path reads the current level
 * first and orders its load-line, voltage and ratio writes by whether the level rises or falls,
 * and both it and RetrieveCurrentLevel record the level through the registry manager.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;

using Mainboard = Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Derives from QuickBoostIntelHaswellE and overrides its level get and set entry points, the
    /// current-level detection, the ratio table, the easy-setup mapping and the voltage and power
    /// adjustment hooks.
    /// </summary>
    class QuickBoostIntelAlderlake : QuickBoostIntelHaswellE
    {
        private const int IDT310_BCLK = 10260;

        /// <summary>
        /// Passes nulls for both managers, so InitObjects builds its own basic and advanced
        /// overclock managers from the easy-setup table manager.
        /// </summary>
        public QuickBoostIntelAlderlake()
            : this(null, null)
        {

        }

        /// <summary>
        /// Identifies the processor, builds the managers and then narrows IsSupport. InitObjects
        /// first sets IsSupport from the chipset check; the check below can only clear it, so
        /// support needs both checks to pass. Any exception thrown during detection or setup lands
        /// in the catch, which sets IsSupport to false.
        /// </summary>
        public QuickBoostIntelAlderlake(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            Norrano.Processor.ProcessorVendors processorVendor = Norrano.Processor.ProcessorVendors.GenuineIntel;
            UInt32 uiProcessorId = 0;
            Norrano.Processor.Intel.IntelCodeNames processorCodeName = Norrano.Processor.Intel.IntelCodeNames.None;

            this.IsECOSupport = true;
            try
            {
                Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor, out uiProcessorId);

                // A zero id means the preparation-based lookup found nothing, so the second lookup
                // is tried as a fallback.
                if (uiProcessorId == 0)
                {
                    Norrano.Processor.ProcessorInterpretor.GetManuature(out processorVendor, out uiProcessorId);
                }

                Norrano.Processor.Intel.IntelCPUParser.ToCodeName(uiProcessorId, out processorCodeName);

                // Must run before CheckSupportStatus, because that check reads m_ezSetupTableMgr
                // and m_cpuRatioMgr, which are only set up inside InitObjects.
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager, processorCodeName);


                // This overload tests only the base-clock range, so a narrow range clears
                // IsSupport even when the chipset check passed.
                if (!CheckSupportStatus(processorCodeName))
                {
                    this.IsSupport = false;
                    this.IsECOSupport = true;
                }
            }
            catch
            {
                this.IsSupport = false;
            }
        }

        public bool IsOC5G { get; protected set; }


        /// <summary>
        /// Delegates to UpdateNewLevel, which rewrites the core ratio entries of the advanced
        /// manager in one save.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            UpdateNewLevel(newLevel);
        }

        /// <summary>
        /// Delegates to RetrieveCurrentLevel, which also stores the detected level under
        /// REG_QB_CURRENT_LEVEL as a side effect.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            RetrieveCurrentLevel(out pLevel);
        }


        /// <summary>
        /// Delegates to UpdateNewLevel_RealTime, which changes load line, voltage and ratio live
        /// and records the new level in the registry.
        /// </summary>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Infers the active level from the first Cores entry, the first Frequency entry and the
        /// DVID state of the 4353 voltage entry, then stores it under REG_QB_CURRENT_LEVEL.
        /// Exceptions become Undefined and are still written. Any early return, whether from a
        /// missing manager or from an empty list, leaves pLevel Undefined and skips the registry
        /// write.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            UInt32 uiQBControlData = 0;
            UInt32 uiCurrentRatio = 0;
            List<TuningConfigData> listOCConfigInfo, listVcore;
            QuickBoostLevels qbOCPLevel = QuickBoostLevels.Undefined;
            QuickBoostLevels qbLoadLine = QuickBoostLevels.Undefined;

            // Set before the guards so that every early return hands back Undefined.
            pLevel = QuickBoostLevels.Undefined;
            if (m_overclockAdvancedMgr == null)
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            try
            {
                // Only element 0 of the Cores list is compared below, so the level is judged from
                // the first core entry alone.
                listOCConfigInfo = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref listOCConfigInfo);

                if (listOCConfigInfo.Count == 0)
                {
                    return;
                }

                // This list holds the Frequency entries. Its first entry must be at default for
                // the Default level and for both ways of reaching Two.
                listVcore = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref listVcore);

                if (listVcore.Count == 0)
                {
                    return;
                }

                Check_CPULoadLine_Level(out qbOCPLevel);
                // qbLoadLine receives the level inferred from the 4353 entry's raw DVID value; it
                // is the one that takes part in the decisions below.
                Check_DVID_Level(out qbLoadLine);

                // A FlexRatio of 7 is treated as unlocked and counted as a headroom of 3, so the
                // EZOC, DalberoOC and PerformanceOC offsets become +1, +2 and +3. Otherwise
                // FlexRatio is used as is. For example, with FlexRatio 6 the offsets are +2, +4
                // and +6, since unsigned division truncates.
                if (m_cpuRatioMgr.FlexRatio == 7)
                {
                    uiCurrentRatio = 3;
                }
                else
                {
                    uiCurrentRatio = m_cpuRatioMgr.FlexRatio;
                }

                // The tests run in order and the first match wins. With FlexRatio 0 every offset
                // is 0, so a ratio at default combined with a changed DVID or frequency fails this
                // test and is reported as One by the next one.
                if (listOCConfigInfo[0].CurrentValue == listOCConfigInfo[0].DefaultValue
                    && qbLoadLine == QuickBoostLevels.Default
                    && listVcore[0].CurrentValue == listVcore[0].DefaultValue)
                {
                    // Default needs all three at their defaults: the core ratio, the DVID state
                    // and the first frequency entry.
                    pLevel = QuickBoostLevels.Default;
                }
                else if (listOCConfigInfo[0].CurrentValue == listOCConfigInfo[0].DefaultValue + (uiCurrentRatio / 3))
                {
                    // One compares only the ratio, so it also matches when the DVID or frequency
                    // differs from default.
                    pLevel = QuickBoostLevels.One;
                }
                else if (listOCConfigInfo[0].CurrentValue == listOCConfigInfo[0].DefaultValue + (uiCurrentRatio * 2 / 3)
                    && qbLoadLine != QuickBoostLevels.PowerSaving
                    && listVcore[0].CurrentValue == listVcore[0].DefaultValue)
                {
                    // With FlexRatio 2 the offsets are 0, 1 and 2, so a ratio of default+1 lands
                    // here as Two if DVID and frequency allow it.
                    pLevel = QuickBoostLevels.Two;
                }
                else if (listOCConfigInfo[0].CurrentValue == listOCConfigInfo[0].DefaultValue + uiCurrentRatio)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (qbLoadLine == QuickBoostLevels.PowerSaving)
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                else if (listOCConfigInfo[0].CurrentValue == listOCConfigInfo[0].DefaultValue + 1
                    && listOCConfigInfo[0].DefaultValue > 52
                    && qbLoadLine != QuickBoostLevels.PowerSaving
                    && listVcore[0].CurrentValue == listVcore[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else
                {
                    pLevel = QuickBoostLevels.Undefined;
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Undefined;
            }

            // The enum value itself is stored as the DWORD, including Undefined after a failed
            // detection.
            uiQBControlData = (UInt32)pLevel;
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, uiQBControlData);
        }

        /// <summary>
        /// Appends four entries to m_quickBoostConfigs in the order standard, EzOC, DalberoOC,
        /// PerformanceOC. RetrievePrimaryFrequency reads index 0 for Default and indexes 1 to 3 for
        /// levels One to Three. Nothing is cleared first, and RetrievePrimaryFrequency calls this
        /// only while the list is empty.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            UInt32 uiCurrentRatio = 0;
            UInt32 uiCurrentBigRatio = 0;
            UInt32 uiCurrentSmallRatio = 0;
            UInt32 uiCurrentFlexRatio = 0;

            IntelQuickBoostDataConfig idc_standard = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig idc_EzOC = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig idc_DalberoOC = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig idc_PerformanceOC = new IntelQuickBoostDataConfig();

            List<TuningConfigData> tcdRatios;
            tcdRatios = new List<TuningConfigData>();
            m_cpuRatioMgr.GetRatio(ref tcdRatios);
            // Picks default ratios by application id: 64 fills both uiCurrentRatio and
            // uiCurrentBigRatio, and 96 fills the small-core ratio. Other ids are skipped, a
            // repeated id keeps the last value seen, and a missing id leaves its ratio at 0.
            foreach (TuningConfigData tcd in tcdRatios)
            {
                switch (tcd.ApplicationId)
                {
                    case 64: 
                        {
                            uiCurrentRatio = tcd.DefaultValue;
                            uiCurrentBigRatio = tcd.DefaultValue;
                        }
                        break;
                    case 96:
                        {
                            uiCurrentSmallRatio = tcd.DefaultValue;
                        }
                        break;
                    default:
                        continue;
                }
            }
            uiCurrentFlexRatio = m_cpuRatioMgr.FlexRatio;
            // Standard
            idc_standard.Ratio = 0;
            idc_standard.SmallCoreRatio = 0;
            idc_EzOC.XMPStatus = false;
            this.m_quickBoostConfigs.Add(idc_standard);

            // EzOC
            idc_EzOC.DDR = 0;
            idc_EzOC.XMPStatus = false;
            // When FlexRatio is 7, EzOC uses default+1 for both core types, and the DalberoOC and
            // PerformanceOC levels use default+2 and default+3.
            // Otherwise the ratio is the default plus FlexRatio/3; for example, a default of 50
            // with FlexRatio 6 gives 52. The small-core ratio stays 0, which here means the
            // default.
            if (uiCurrentFlexRatio == 7)
            {
                idc_EzOC.Ratio = uiCurrentBigRatio + 1;
                idc_EzOC.SmallCoreRatio = uiCurrentSmallRatio + 1;
            }
            else
            {
                idc_EzOC.Ratio = uiCurrentRatio + (uiCurrentFlexRatio / 3);
            }
            idc_EzOC.GFX = 0;
            this.m_quickBoostConfigs.Add(idc_EzOC);


            // Dalbero OC
            idc_DalberoOC.DDR = 0;
            idc_DalberoOC.XMPStatus = false;
            if (uiCurrentFlexRatio == 7)
            {
                idc_DalberoOC.Ratio = uiCurrentBigRatio + 2;
                idc_DalberoOC.SmallCoreRatio = uiCurrentSmallRatio + 2;
            }
            else
            {
                // Multiplication comes before the unsigned division. For example, a default of 50
                // with FlexRatio 6 gives 54, and FlexRatio 5 gives 5*2/3 = 3, so 53.
                idc_DalberoOC.Ratio = uiCurrentRatio + (uiCurrentFlexRatio * 2 / 3);
            }
            idc_DalberoOC.GFX = 0;
            this.m_quickBoostConfigs.Add(idc_DalberoOC);


            // Performance OC  
            idc_PerformanceOC.DDR = 0;
            idc_PerformanceOC.XMPStatus = false;
            if (uiCurrentFlexRatio == 7)
            {
                idc_PerformanceOC.Ratio = uiCurrentBigRatio + 3;
                idc_PerformanceOC.SmallCoreRatio = uiCurrentSmallRatio + 3;
            }
            else
            {
                // Adds the full FlexRatio, so a default of 50 with FlexRatio 6 gives 56. The
                // small-core ratio stays 0 outside the FlexRatio 7 case.
                idc_PerformanceOC.Ratio = uiCurrentRatio + uiCurrentFlexRatio;
            }
            idc_PerformanceOC.GFX = 0;
            this.m_quickBoostConfigs.Add(idc_PerformanceOC);
        }

        /// <summary>
        /// Sets every Cores entry of the advanced manager to the level's target ratio, or back to
        /// each entry's default when the target ratio is 0. It then converts the entries and saves
        /// them with a single SetData call. It returns silently when the setup list, the advanced
        /// manager or the converter was never created.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            UInt32 uiBclk = 0;
            UInt32 uiTargetRatio = 0;
            UInt32 uiTargetSmallCoreRatio = 0;
            UInt32 uiXMPStatus = 0;
            UInt32 uiGFXRatio = 0;
            bool bResult = false;

            if (m_ezSetupDatas == null)
            {
                return;
            }

            if (this.m_overclockAdvancedMgr == null)
            {
                return;
            }

            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                RetrievePrimaryFrequency(newlevel, out uiBclk, out uiTargetRatio, out uiTargetSmallCoreRatio, out uiXMPStatus, out uiGFXRatio);

                List<TuningConfigData> tcdSource = new List<TuningConfigData>();
                this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref tcdSource);

                // The same target ratio goes to every core entry, so any per-core differences are
                // replaced by one value.
                foreach (TuningConfigData tcd in tcdSource)
                {
                    if (uiTargetRatio == 0)
                    {
                        tcd.CurrentValue = tcd.DefaultValue;
                    }
                    else
                    {
                        tcd.CurrentValue = uiTargetRatio;
                    }
                }

                List<SaveTunningConfigData> stcd = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref tcdSource, ref stcd);
                this.m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref stcd, out bResult);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Empties the caller's list, then fills it with the Ratio, Memory and GFX rows of the
        /// easy-setup table, in that order. The list must not be null, because Count is read before
        /// any other check. If the table manager is missing, the list is left empty.
        /// </summary>
        protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            if (pEasySetupDatas.Count > 0)
            {
                pEasySetupDatas.Clear();
            }

            if (this.m_ezSetupTableMgr == null)
            {
                return;
            }

            try
            {
                this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
                this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);
                this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Rewrites CurrentValue in place by application id. Id 1 receives a base-clock index, ids
        /// 2 and 15 to 18 are reset to 0, and the long id group receives the ratio. Id 10 receives
        /// XMP, 9 the memory value and 11 the graphics value. Base clock, memory and graphics
        /// inputs that are 0 or equal to the row's default are stored as 0. Rows with any other id
        /// are left unchanged, and an empty list throws ArgumentException.
        /// </summary>
        protected override void UpdateEasySetupDatas(UInt32 iBclk, UInt32 iRatio, UInt32 iXMP, UInt32 iMemory, UInt32 iGFX, ref List<TuningConfigData> pDestDatas)
        {
            if (pDestDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            foreach (TuningConfigData tcdData in pDestDatas)
            {
                if (tcdData.ApplicationId == 1)
                {
                    if (iBclk == 0 || iBclk == tcdData.DefaultValue)
                    {
                        tcdData.CurrentValue = 0;
                    }
                    else
                    {
                        // Converts an absolute base clock to a position in the first range as
                        // (value - BaseValue) / Precision. For example, 10300 with BaseValue 10000
                        // and Precision 100 gives 3.
                        tcdData.CurrentValue = (iBclk - tcdData.ValueRanges[0].BaseValue) / tcdData.ValueRanges[0].Precision;
                    }
                }

                // This is a separate if rather than an else-if, so an id-1 row also runs through
                // the chain below, where none of the branches match id 1.
                if (tcdData.ApplicationId == 2)
                {
                    tcdData.CurrentValue = 0;
                }
                else if (tcdData.ApplicationId == 3
                    || tcdData.ApplicationId == 4
                    || tcdData.ApplicationId == 5
                    || tcdData.ApplicationId == 6
                    || tcdData.ApplicationId == 7
                    || tcdData.ApplicationId == 8
                    || tcdData.ApplicationId == 28
                    || tcdData.ApplicationId == 29
                    || tcdData.ApplicationId == 39
                    || tcdData.ApplicationId == 41
                    || tcdData.ApplicationId == 42
                    || tcdData.ApplicationId == 43
                    || tcdData.ApplicationId == 44
                    || tcdData.ApplicationId == 45
                    || tcdData.ApplicationId == 46
                    || tcdData.ApplicationId == 47
                    || tcdData.ApplicationId == 48
                    || tcdData.ApplicationId == 49
                    || tcdData.ApplicationId == 50
                    || tcdData.ApplicationId == 51
                    || tcdData.ApplicationId == 52
                    )
                {
                    tcdData.CurrentValue = iRatio == 0 ? 0 : iRatio;
                }
                else if (tcdData.ApplicationId == 10)
                {
                    tcdData.CurrentValue = iXMP;
                }
                else if (tcdData.ApplicationId == 9)
                {
                    if (iMemory == 0 || iMemory == tcdData.DefaultValue)
                    {
                        tcdData.CurrentValue = 0;
                    }
                    else
                    {
                        tcdData.CurrentValue = iMemory;
                    }
                }
                else if (tcdData.ApplicationId == 11)
                {
                    if (iGFX == 0 || iGFX == tcdData.DefaultValue)
                    {
                        tcdData.CurrentValue = 0;
                    }
                    else
                    {
                        tcdData.CurrentValue = iGFX;
                    }
                }
                else if (tcdData.ApplicationId == 16
                    || tcdData.ApplicationId == 18
                    || tcdData.ApplicationId == 17
                    || tcdData.ApplicationId == 15)
                {
                    tcdData.CurrentValue = 0;
                }
            }
        }

        /// <summary>
        /// Creates the power-protection control on first use, reads its Voltage entries and
        /// converts them to index-based control entries. It adjusts at most one entry and saves the
        /// whole set back, even when no id-34 entry is found. PowerSaving returns before anything
        /// is read or written.
        /// </summary>
        protected override void AutoAdjustQuickBoost_OCP( QuickBoostLevels newLevel)
        {
            Int32 indexItem = 0;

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
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> source = new List<TuningConfigData>();
                ControlConfigDataCollection target = new ControlConfigDataCollection();
                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();

                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref source);
                this.m_tcdConverter.ToControlConfigData(ref source, ref target);

                // indexItem advances once per skipped source entry, so target[indexItem] is
                // assumed to be the control entry at the same position as the source entry.
                foreach (TuningConfigData tcd in source)
                {
                    // Only the first entry with id 34 and a non-empty range is changed. DalberoOC
                    // sets it to the last range index, and other levels except Extreme restore its
                    // default index.
                    if (tcd.ApplicationId == 34
                        && tcd.ValueRanges.Count > 0)
                    {
                        if (newLevel == QuickBoostLevels.Two)
                        {
                            // The last range index is ValueRanges.Count - 1, so four ranges give
                            // index 3.
                            target[indexItem].CurrentIndex = tcd.ValueRanges.Count - 1;
                        }
                        else
                        {
                            target[indexItem].CurrentIndex = target[indexItem].DefaultIndex;
                        }
                        break;
                    }
                    else
                    {
                        indexItem++;
                    }
                }
                
                this.m_tcdConverter.ToSaveTunningConfigData(ref source, ref target, ref save);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref save);
            }
            catch
            {
                throw;
            }
        }

        #region helper methods

        /// <summary>
        /// Creates or adopts the managers that the other methods share. The easy-setup table
        /// manager must exist first, because the advanced, basic and ratio managers are built from
        /// it. The ratio manager, the setup list and the converter are created fresh on every call,
        /// replacing any earlier ones.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager, Norrano.Processor.Intel.IntelCodeNames processorCodeName)
        {
            if (this.m_ezSetupTableMgr == null)
            {
                this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            }

            if (oOverclockAdvancedManager != null)
            {
                this.m_overclockAdvancedMgr = oOverclockAdvancedManager;
            }
            else
            {
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
            }

            this.m_cpuRatioMgr = new IntelCpuRatioAlderlake(m_ezSetupTableMgr);
            this.m_ezSetupDatas = new List<TuningConfigData>();
            this.m_tcdConverter = new TuningConfigDataConverter();

            if (oOverclockBasicManager != null)
            {
                this.m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                this.m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            #region OCProcessor Unlock
            // FlexRatio 7 is the same value that switches PrepareQuickBoostDataConfigs and
            // RetrieveCurrentLevel to fixed steps of +1, +2 and +3.
            this.Unlocked = (this.m_cpuRatioMgr.FlexRatio == 7);
            #endregion

            #region Chipset support

            ComputerSystemHardware.Mainboard.SeriesChipsets chipsetInfo = ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;
            Mainboard.Motherboard.GetSeriesChipsets(ref chipsetInfo);
            // The constructor may later clear this flag, but it never sets it back to true.
            this.IsSupport = CheckSupportStatus(chipsetInfo);
            #endregion
        }

        /// <summary>
        /// Returns true only for the Intel_Z500Series chipset, and only when the first base-clock
        /// row allows a maximum more than 2 above its default. For example, default 100 with
        /// maximum 103 passes and maximum 102 fails. An empty BCLK list or range list throws, and
        /// the constructor's catch turns that into IsSupport false.
        /// </summary>
        private bool CheckSupportStatus(ComputerSystemHardware.Mainboard.SeriesChipsets chipsetInfo)
        {
            bool bRet = false;
            {
                bRet = false;

                List<TuningConfigData> oConfigs = new List<TuningConfigData>();
                List<TuningConfigData> oRatioConfigs = new List<TuningConfigData>();
                if (chipsetInfo == ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z500Series)
                {
                    this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref oConfigs);
                    this.m_cpuRatioMgr.GetRatio(ref oRatioConfigs);
                    if ((oConfigs[0].ValueRanges[0].MaximumValue > (oConfigs[0].DefaultValue + 2)))
                    {
                        bRet = true;
                    }
                    else
                    {
                        bRet = false;
                    }
                }
                else
                {
                    bRet = false;
                }

            }

            return bRet;
        }

        /// <summary>
        /// Returns true when the first base-clock row's maximum exceeds its default by more than 2,
        /// whichever code name is passed. An empty list throws to the caller.
        /// </summary>
        private bool CheckSupportStatus(Norrano.Processor.Intel.IntelCodeNames sourceCpuCodeName)
        {
            bool bRet = false;

            List<TuningConfigData> oConfigs = new List<TuningConfigData>();
            List<TuningConfigData> oRatioConfigs = new List<TuningConfigData>();
            this.m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref oConfigs);
            this.m_cpuRatioMgr.GetRatio(ref oRatioConfigs);
            if ((oConfigs[0].ValueRanges[0].MaximumValue > (oConfigs[0].DefaultValue + 2)))
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }


            return bRet;
        }

        /// <summary>
        /// True when the ratio manager reports at least 6 cores, so 6 or 8 cores pass and 4 do not.
        /// </summary>
        private bool Check5GStatus()
        {
            bool result = false;
            if (this.m_cpuRatioMgr.CoreCount >= 6)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Splits a comma-separated list of index=label tokens and returns the number before '=' in
        /// the first token that contains keyword, compared in lower case. For example,
        /// "0=Auto,3=High,4=Low" with keyword "High" gives 3. It returns -1 for blank inputs, for
        /// no match, for a matched token without '=' and for a non-numeric index.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int iResult = -1;
            int iParsedIndex = 0;
            string strKeyword = string.Empty;
            string strToken = string.Empty;
            string strMatched = string.Empty;
            string strIndex = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return iResult;
            }

            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return iResult;
            }

            strKeyword = keyword.ToLower();

            List<string> listTokens = new List<string>();
            Norrano.Utilities.StringToken.Split(specialText, ",", ref listTokens);

            if (listTokens.Count == 0)
            {
                return iResult;
            }

            foreach (string token in listTokens)
            {
                strToken = token.ToLower();
                // A substring test over the whole token, so "high" also matches a label such as
                // "Higher", and a keyword could match the digits on the left of '='.
                if (strToken.IndexOf(strKeyword) != -1)
                {
                    strMatched = strToken;
                    break;
                }
            }

            if (string.IsNullOrEmpty(strMatched) || string.IsNullOrWhiteSpace(strMatched))
            {
                return iResult;
            }

            List<string> listPair = new List<string>();
            Norrano.Utilities.StringToken.Split(strMatched, "=", ref listPair);

            if (listPair.Count < 2)
            {
                return iResult;
            }

            // The number is taken from the left of '='; int.TryParse accepts surrounding spaces
            // but rejects anything else, which leaves -1.
            strIndex = listPair[0];
            if (string.IsNullOrEmpty(strIndex) || string.IsNullOrWhiteSpace(strIndex))
            {
                return iResult;
            }

            if (int.TryParse(strIndex, out iParsedIndex))
            {
                iResult = iParsedIndex;
            }

            return iResult;
        }

        /// <summary>
        /// Returns the base clock, ratio and small-core ratio stored for a level, building the
        /// table first when it is empty. Levels One to Three map to entries 1 to 3. Any other level
        /// above Default keeps configIndex 0 and gets the standard entry, whose ratios are 0.
        /// </summary>
        private void RetrievePrimaryFrequency(QuickBoostLevels level, out UInt32 pBclk, out UInt32 pRatio, out UInt32 pSmallCoreRatio)
        {
            int configIndex = 0;

            if (m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }

            switch (level)
            {
                case QuickBoostLevels.One:
                    configIndex = 1;
                    break;
                case QuickBoostLevels.Two:
                    configIndex = 2;
                    break;
                case QuickBoostLevels.Three:
                    configIndex = 3;
                    break;
            }

            // Relies on the enum order: Default, and any level ordered before it, returns the
            // standard entry's base clock with zero ratios.
            if (level <= QuickBoostLevels.Default)
            {
                pBclk = m_quickBoostConfigs[0].BCLK;
                pRatio = 0;
                pSmallCoreRatio = 0;
                return;
            }

            pBclk = m_quickBoostConfigs[configIndex].BCLK;
            pRatio = m_quickBoostConfigs[configIndex].Ratio;
            pSmallCoreRatio = m_quickBoostConfigs[configIndex].SmallCoreRatio;
        }

        /// <summary>
        /// Applies a level to the running system and records it under both REG_QB_CURRENT_LEVEL and
        /// REG_QB_NEW_LEVEL. Undefined is ignored, and a missing basic manager, registry manager or
        /// converter also returns without change. Exceptions are rethrown unchanged.
        /// </summary>
        protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            UInt32 uiBclk = 0;
            UInt32 uiTargetRatio = 0;
            UInt32 uiTargetSmallCoreRatio = 0;
            bool bResult = false;
            QuickBoostLevels current = QuickBoostLevels.Undefined;
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (this.m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (newlevel == QuickBoostLevels.Undefined)
                {
                    return;
                }

                // Reads the current level first, which also rewrites REG_QB_CURRENT_LEVEL, because
                // the order of the later writes depends on whether the level goes up or down.
                RetrieveCurrentLevel(out current);
                if (current == QuickBoostLevels.PowerSaving
                    || newlevel == QuickBoostLevels.PowerSaving)
                {
                    // Resets the processor ratio with 0 whenever PowerSaving is being entered or
                    // left, before any other setting changes.
                    m_overclockBasicMgr.SetProcessorRatio(0, out bResult);
                }

                // This 300 ms pause runs on every call, whether or not the reset above happened.
                Thread.Sleep(300);

                {
                    // The load line is applied here for every level; on the rising non-zero-ratio
                    // path it is applied a second time below.
                    AutoAdjustQuickBoost_LoadLine(newlevel);

                    RetrievePrimaryFrequency(newlevel, out uiBclk, out uiTargetRatio, out uiTargetSmallCoreRatio);

                    List<TuningConfigData> listBCLK = new List<TuningConfigData>();
                    List<SaveTunningConfigData> listSaveBCLK = new List<SaveTunningConfigData>();

                    //
                    // Missing BCLK Setting
                    // 
                    this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref listBCLK);
                    // listBCLK must hold at least one entry; indexing [0] on an empty list throws
                    // out of this method, and the registry writes are skipped.
                    if (uiBclk == 0)
                    {
                        listBCLK[0].CurrentValue = listBCLK[0].DefaultValue;
                    }
                    else
                    {
                        listBCLK[0].CurrentValue = uiBclk;
                    }
                    this.m_tcdConverter.ToSaveTunningConfigData(ref listBCLK, ref listSaveBCLK);

                    // A non-zero target ratio means one of the boost entries. When the level
                    // rises, load line and voltage are raised before the ratio. Otherwise the
                    // ratio is lowered first and the voltage follows.
                    if (uiTargetRatio != 0)
                    {
                        if (current < newlevel)
                        {
                            AutoAdjustQuickBoost_LoadLine(newlevel);
                            AutoAdjustQuickBoost_Voltage(newlevel);

                            // Only this rising path passes the small-core ratio, which is 0 unless
                            // FlexRatio is 7.
                            this.m_overclockBasicMgr.SetProcessorRatio(uiTargetRatio, uiTargetSmallCoreRatio, out bResult);
                        }
                        else
                        {
                            this.m_overclockBasicMgr.SetProcessorRatio(uiTargetRatio, out bResult);
                            AutoAdjustQuickBoost_Voltage(newlevel);
                        }
                    }
                    else
                    {
                        // 
                        // Be sure CPU Frequency is default.
                        // 
                        uiBclk = 0;
                        var cpu = new List<TuningConfigData>();
                        var newCPU = new List<SaveTunningConfigData>();

                        this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref cpu);
                        // With a zero target ratio each Cores entry goes to its ActiveValue for
                        // levels above Default, or to its DefaultValue otherwise.
                        foreach (TuningConfigData tcd in cpu)
                        {
                            if (newlevel > QuickBoostLevels.Default)
                            {
                                tcd.CurrentValue = tcd.ActiveValue;
                            }
                            else
                            {
                                tcd.CurrentValue = tcd.DefaultValue;
                            }
                        }
                        this.m_tcdConverter.ToSaveTunningConfigData(ref cpu, ref newCPU);
                        // Same ordering rule: when rising, the cores are written before voltage
                        // and load line; otherwise load line and voltage change first and the
                        // cores are written last.
                        if (current < newlevel)
                        {
                            this.m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref newCPU, out bResult);
                            AutoAdjustQuickBoost_Voltage(newlevel);
                            AutoAdjustQuickBoost_LoadLine(newlevel);
                        }
                        else
                        {
                            AutoAdjustQuickBoost_LoadLine(newlevel);
                            AutoAdjustQuickBoost_Voltage(newlevel);
                            this.m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref newCPU, out bResult);
                        }                        
                    }
                }

                // Both registry values receive the requested level only after every step above has
                // completed; a rethrown exception skips these writes.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (UInt32)newlevel);
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (UInt32)newlevel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adjusts the first voltage-protection entry with id 27 and at least one range. Levels
        /// above Default take the option labelled "High" from SpecialString. Without such a label
        /// they take Parameters.Count - 3 when there are more than 3 ranges, or index 0 otherwise.
        /// Other levels restore the default index, and the whole set is saved back.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            Int32 indexItem = 0;
            Int32 highIndexOfCPUVLoadline = 0;

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (this.m_powerControl == null)
                {
                    this.m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> source = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref source);

                if (source.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection target = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref source, ref target);

                if (target.Count == 0)
                {
                    return;
                }


                // As in AutoAdjustQuickBoost_OCP, indexItem counts the skipped source entries and
                // addresses target at the same position.
                foreach (TuningConfigData tcd in source)
                {
                    if (tcd.ApplicationId == 27 && tcd.ValueRanges.Count > 0)
                    {
                        if (newLevel > QuickBoostLevels.Default)
                        {
                            highIndexOfCPUVLoadline = FindIndexOfKeyword(tcd.SpecialString, "High");
                            if (highIndexOfCPUVLoadline >= 0)
                            {
                                target[indexItem].CurrentIndex = highIndexOfCPUVLoadline;
                            }
                            else
                            {
                                if (tcd.ValueRanges.Count > 3)
                                {
                                    // For example, six parameters give index 3;
                                    // Check_CPULoadLine_Level reads this same position,
                                    // Parameters.Count - 3 with more than 3 ranges, as
                                    // PowerSaving.
                                    target[indexItem].CurrentIndex = target[indexItem].Parameters.Count - 3;
                                }
                                else
                                {
                                    target[indexItem].CurrentIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            target[indexItem].CurrentIndex = target[indexItem].DefaultIndex;
                        }
                        break;
                    }
                    else
                    {
                        indexItem++;
                    }
                }

                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref source, ref target, ref save);
                this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref save);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the basic manager's voltage entries 33040 and 4353 for a level. PowerSaving and Two
        /// put 33040 at index 1 and move 4353 by the step from RetrieveCPUDVID. Every other level
        /// returns both ids to their default index. The set is saved only when conversion produced
        /// entries, and the working lists are cleared afterwards.
        /// </summary>
        protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            if (m_overclockBasicMgr == null)
            {
                return;
            }


            if (this.m_tcdConverter == null)
            {
                return;
            }

            List<TuningConfigData> source = new List<TuningConfigData>();
            ControlConfigDataCollection target = new ControlConfigDataCollection();
            try
            {
                m_overclockBasicMgr.GetVoltageConfig(ref source);
                if (source.Count == 0)
                {
                    return;
                }

                this.m_tcdConverter.ToControlConfigData(ref source, ref target);

                if (target.Count == 0)
                {
                    return;
                }

                // The same index i addresses source and target, so the two lists are assumed to
                // line up entry for entry.
                for (int i = 0; i < target.Count; i++)
                {
                    if (pLevel == QuickBoostLevels.PowerSaving)
                    {
                        // For Extreme and DalberoOC, entry 33040 is forced to index 1. The loop
                        // then stops at the first 4353 entry, so any 33040 entry after it is not
                        // changed.
                        if (source[i].ApplicationId == 33040)
                        {
                            int newIndex = 1;
                            target[i].CurrentIndex = newIndex;
                        }

                        if (source[i].ApplicationId == 4353)
                        {

                            int newIndex = 0;
                            var src = source[i];
                            var dest = target[i];
                            // The DVID index is derived from the 4353 entry's range: 70 mV below
                            // default for Extreme and 100 mV above it for DalberoOC.
                            RetrieveCPUDVID(pLevel, ref src, ref dest, out newIndex);
                            target[i].CurrentIndex = newIndex;
                            dest.IsEditable = true;
                            break;
                        }
                    }
                    else if (pLevel == QuickBoostLevels.Two)
                    {
                        if (source[i].ApplicationId == 33040)
                        {
                            int newIndex = 1;
                            target[i].CurrentIndex = newIndex;
                        }
                        if (source[i].ApplicationId == 4353)
                        {

                            int newIndex = 0;
                            var src = source[i];
                            var dest = target[i];
                            RetrieveCPUDVID(pLevel, ref src, ref dest, out newIndex);
                            target[i].CurrentIndex = newIndex;
                            dest.IsEditable = true;
                            break;
                        }
                    }
                    else// Not Extreme nor Dalberooc - set all Vcore to default
                    {

                        if (source[i].ApplicationId == 33040
                            || source[i].ApplicationId == 4353)
                        {
                            target[i].CurrentIndex = target[i].DefaultIndex;
                        }

                    }
                }


                List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();
                this.m_tcdConverter.ToSaveTunningConfigData(ref source, ref target, ref save);

                // An empty save list skips the write, so the voltage settings stay as they were.
                if (save.Count == 0)
                {
                    return;
                }

                this.m_overclockBasicMgr.SetVoltageConfig(ref save);

                source.Clear();
                target.Clear();
                save.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports Default when the id-27 voltage-protection entry sits at its default index. It
        /// reports PowerSaving at Parameters.Count - 3 with more than 3 ranges, or at
        /// Parameters.Count - 2 with 3 or fewer. For example, 5 ranges and 5 parameters give
        /// PowerSaving at index 2. Any other index, missing data or an exception gives Undefined.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> source = null;
            ControlConfigDataCollection target = null;
            int index1 = 0;
            int index2 = 0;

            pLevel = QuickBoostLevels.Undefined;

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

                source = new List<TuningConfigData>();
                this.m_powerControl.GetData(PowerProtectionTypes.Voltage, ref source);

                if (source.Count == 0)
                {
                    return;
                }

                target = new ControlConfigDataCollection();
                this.m_tcdConverter.ToControlConfigData(ref source, ref target);

                if (target.Count == 0)
                {
                    return;
                }

                index1 = FindData.IndexOf(27, ref source);

                if (index1 < 0)
                {
                    return;
                }

                if (source[index1].ValueRanges.Count == 0)
                {
                    return;
                }

                // Looked up separately in target, so the source and target positions of id 27 need
                // not match here.
                index2 = FindData.IndexOf(27, ref target);
                
                if (index2 < 0)
                {
                    return;
                }

                if (target[index2].Parameters.Count == 0)
                {
                    return;
                }

                if (target[index2].CurrentIndex == target[index2].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((source[index1].ValueRanges.Count > 3 && target[index2].CurrentIndex == target[index2].Parameters.Count - 3) ||
                   (source[index1].ValueRanges.Count <= 3 && target[index2].CurrentIndex == target[index2].Parameters.Count - 2))
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Undefined;
            }
        }

        /// <summary>
        /// Classifies the first 4353 voltage entry by its raw CurrentValue: its default gives
        /// Default, 4294967225 gives PowerSaving, 102 gives Two and any other value gives Default.
        /// Default is also returned when the manager, the list or the entry is missing, or when the
        /// entry has no usable range. Only an exception yields Undefined.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {         
            pLevel = QuickBoostLevels.Default;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            try
            {
                
                List<TuningConfigData> config = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref config);

                if (config.Count == 0)
                {
                    return;
                }

                //
                // Base on VIN
                //
                foreach (TuningConfigData tcd in config)
                {
                    if (tcd.ApplicationId == 4353)
                    {
                        // A missing range or zero precision ends the search and keeps Default.
                        if (tcd.ValueRanges.Count == 0 || tcd.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        if (tcd.CurrentValue == tcd.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (tcd.CurrentValue == 4294967225) // FFFFFFB9 - VIN next value down
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        else if (tcd.CurrentValue == 102) // 0066 - VIN next value up
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                        else
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Undefined;
            }
        }

        /// <summary>
        /// Looks at the first voltage entry with id 11. Its default value gives Default, default
        /// minus round(0.13 × Precision) gives PowerSaving, and any other value leaves Undefined. A
        /// missing manager, list or entry, or an unusable range, also leaves Undefined.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Undefined;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            int iNextLevelStep = 0;

            double levelPrecision = 0.13;

            try
            {
                List<TuningConfigData> config = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref config);

                if (config.Count == 0)
                {
                    return;
                }

                //
                // Base on Vcore
                //
                foreach (TuningConfigData tcd in config)
                {
                    if (tcd.ApplicationId == 11)
                    {
                        if (tcd.ValueRanges.Count == 0 || tcd.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        // Calculate Dalbero/voltage step size
                        levelPrecision = levelPrecision * tcd.ValueRanges[0].Precision;
                        // Math.Round rounds to nearest with ties to even by default, so Precision
                        // 100 gives a step of 13 and Precision 1000 gives 130.
                        iNextLevelStep = (int)Math.Round(levelPrecision);

                        if (tcd.CurrentValue == tcd.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (tcd.CurrentValue == tcd.DefaultValue - iNextLevelStep)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Undefined;
            }
        }

        /// <summary>
        /// Turns a 100 mV step into an index offset of 0.1 × Precision / Increment, truncated by
        /// the cast; Precision 1000 with Increment 5 gives 20. Default keeps DefaultIndex,
        /// PowerSaving subtracts the offset and every other level adds it. Guards leave index 0
        /// when the advanced manager is missing or the first range is absent or has zero precision
        /// or increment.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            newIndex = 0;

            if (m_overclockAdvancedMgr == null)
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

            double vIncrementStep = 0;
            try
            {
                vIncrementStep = 0.1; // 100mV step

                vIncrementStep = vIncrementStep * targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex -
                        (int)(vIncrementStep / targetConfig.ValueRanges[0].Increment);
                }
                else 
                {
                    newIndex = targetControlConfig.DefaultIndex +
                        (int)(vIncrementStep / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Computes the 4353 entry's index for a level. The guards return index 0 when the first
        /// range is missing or has zero precision or increment. Levels other than PowerSaving and
        /// Two get the default index.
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

            double vLevelStep = 0.07; // 70mV by default, 100mV for the DalberoOC level
            int vOffsetStep = 0;

            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    vLevelStep = 0.1;
                }

                // The rounding happens before the integer division. For example, with Precision
                // 1000 and Increment 5: Extreme and Standard use 70 mV, so 70/5 = 14 steps, and
                // DalberoOC uses 100 mV, so 100/5 = 20 steps. An Increment below 1 casts to 0 and
                // throws, which leaves newIndex at 0.
                vOffsetStep = (int)Math.Round(vLevelStep * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // Extreme moves the index down and DalberoOC moves it up. The result is not
                    // clamped, so a DefaultIndex smaller than the step gives a negative index.
                    newIndex = targetControlConfig.DefaultIndex - vOffsetStep;
                }
                else if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + vOffsetStep;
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
        /// Uses a fixed 130 mV step, rounded before the integer division. Only PowerSaving moves
        /// the index, down by that many positions; Precision 1000 with Increment 10 gives 13. Every
        /// other level returns DefaultIndex, and the guards leave 0 for a missing or zero range.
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

            double vLevelStep = 0.13; // 130mV step
            int vOffsetStep = 0;

            try
            {
                vOffsetStep = (int)Math.Round(vLevelStep * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel != QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex - vOffsetStep;
                }
            }
            catch
            {
                newIndex = 0;
            }
        }
        #endregion
        #region Variables
        /// <summary>
        /// Converts between raw tuning entries, index-based control entries and save entries;
        /// created in InitObjects, and each method here that uses it returns early while it is
        /// null.
        /// </summary>
        Common.TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Power-protection control, created on first use by the OCP, load-line and load-line check
        /// methods and reused after that.
        /// </summary>
        PowerProtectionControl m_powerControl;
        /// <summary>
        /// Basic overclock manager for ratio and voltage changes, taken from the constructor
        /// argument or built from the easy-setup table manager in InitObjects.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;
        #endregion
    }
}
