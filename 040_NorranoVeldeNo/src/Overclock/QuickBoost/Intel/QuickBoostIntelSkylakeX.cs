/*
 * Picks and applies preset overclock levels for a processor. A four-entry level table holds a
 * ratio, graphics clock, memory value and XMP flag, built from easy-setup, core-ratio and
 * flex-ratio data. A level is applied either to the easy-setup table or live through ratio,
 * load-line, VID and VCCIN settings. PrepareQuickBoostDataConfigs fills the table and
 * D4Ratio/D4RatioIndex on first use by RetrievePrimaryFrequency, which both apply paths read.
 * RetrieveCurrentLevel reads the level back from the live ratio, load line and VID offset, and
 * records it in the registry.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.WinRegistry;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Overrides the level table, level detection and real-time apply steps of
    /// QuickBoostIntelKabylakeX; the managers, converter, lists and registry names used below are
    /// inherited.
    /// </summary>
    class QuickBoostIntelSkylakeX : QuickBoostIntelKabylakeX
    {
        /// <summary>
        /// ApplicationId values used to pick single items out of the easy-setup table, the voltage
        /// configuration and the power-protection voltage data.
        /// </summary>
        private const int ApplicationID_CpuRatio = 3;
        private const int ApplicationID_VCCIN = 5;
        private const int ApplicationID_VID = 6;
        private const int ApplicationID_XMP = 10;
        private const int ApplicationID_OnboardGFX = 11;
        private const int ApplicationID_LoadLine = 27;
        private const int ApplicationID_AutoOCV = 4352;
        private const int ApplicationID_VIDOffset = 4353;

        /// <summary>
        /// Passes null for both managers; methods below that find a manager null either return
        /// early or create one, as each one does.
        /// </summary>
        public QuickBoostIntelSkylakeX() : this(null, null)
        {

        }

        public QuickBoostIntelSkylakeX(OverclockBasicControl oOverclockBasicManager, 
            OverclockAdvancedControl oOverclockAdvancedManager) : 
            base(oOverclockBasicManager, oOverclockAdvancedManager)
        {

        }

        /// <summary>
        /// Default ratio of the chosen core-ratio item, set by PrepareQuickBoostDataConfigs and,
        /// while still zero, by RetrieveCurrentLevel; every level's ratio is measured from it.
        /// </summary>
        public uint D4Ratio { get; protected set; }

        /// <summary>
        /// Position of that item in the full Cores list, counting items of every type, so
        /// RetrieveCurrentLevel can read the live value at the same position; it keeps its old
        /// value (zero at first) when no item qualifies.
        /// </summary>
        public int D4RatioIndex { get; protected set; }

        /// <summary>
        /// Writes a level into the easy-setup table rather than the live settings: loads the table
        /// if empty, takes the level's BCLK, ratio, XMP, memory and graphics values from
        /// RetrievePrimaryFrequency, merges them in and writes the table back. A null table list,
        /// advanced manager or converter makes it return with nothing done; exceptions propagate
        /// unchanged.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            uint pBclk = 0;
            uint pRatio = 0;
            uint pXmp = 0;
            uint pMemory = 0;
            uint pGFX = 0;

            if (m_ezSetupDatas == null)
            {
                return;
            }

            if (m_overclockAdvancedMgr == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            try
            {
                if (m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                RetrievePrimaryFrequency(newLevel, out pBclk, out pRatio, out pXmp, out pMemory, out pGFX);
                UpdateEasySetupDatas(pBclk, pRatio, pXmp, pMemory, pGFX, ref m_ezSetupDatas);
                this.UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies a level live in a fixed order: reads the old level, drops the ratio around
        /// PowerSaving, waits, sets the load line, sets the ratio and voltages, then records the
        /// level in the registry. A null basic manager, registry manager or converter, or an Unknow
        /// level, makes it return with nothing written.
        /// </summary>
        protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            uint pBclk = 0;
            uint pRatio = 0;
            uint pXmp = 0;
            uint pMemory = 0;
            uint pGFX = 0;
            bool bRestart = false;

            QuickBoostLevels eOldLevel = 0;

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
                if (newlevel == QuickBoostLevels.Unknow)
                {
                    return;
                }

                // RetrieveCurrentLevel also stores the old level as the current level in the
                // registry; the enum order of old against new decides below whether voltages move
                // before or after the ratio.
                this.RetrieveCurrentLevel(out eOldLevel);

                // Any change into or out of PowerSaving first passes ratio 0 to SetProcessorRatio,
                // before the load line and the new ratio are set.
                if (eOldLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    m_overclockBasicMgr.SetProcessorRatio(0, out bRestart);
                }

                // 300 ms pause between the ratio step above and the load-line change below; it is
                // spent on every call, not only on PowerSaving changes.
                System.Threading.Thread.Sleep(300);
                AutoAdjustQuickBoost_LoadLine(newlevel);

                RetrievePrimaryFrequency(newlevel, out pBclk, out pRatio, out pXmp, out pMemory, out pGFX);

                List<TuningConfigData> pTcds = new List<TuningConfigData>();
                List<SaveTunningConfigData> pSavedConfigs = new List<SaveTunningConfigData>();

                // The first Frequency item is treated as BCLK: a zero BCLK from the level table
                // puts back its default value. An empty list makes the index throw, and that
                // exception propagates.
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref pTcds);

                if (pBclk == 0)
                {
                    pTcds[0].CurrentValue = pTcds[0].DefaultValue;
                }
                else
                {
                    pTcds[0].CurrentValue = pBclk;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref pTcds, ref pSavedConfigs);

                // A non-zero ratio comes from a level entry; zero comes for PowerSaving or for an
                // entry holding no ratio.
                if (pRatio > 0)  // If seting New CPU Ratio
                {
                    // Going up, VCCIN and VID are set before the ratio; going down, the ratio
                    // falls first and the voltages follow, so a higher ratio is only set once its
                    // voltages are in place.
                    if (eOldLevel < newlevel)
                    {
                        AutoAdjustQuickBoost_VRIN(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);

                        m_overclockBasicMgr.SetProcessorRatio(pRatio, out bRestart);
                    }
                    else  // level down
                    {
                        m_overclockBasicMgr.SetProcessorRatio(pRatio, out bRestart);

                        AutoAdjustQuickBoost_Voltage(newlevel);
                        AutoAdjustQuickBoost_VRIN(newlevel);
                    }
                }
                else  // restore CPU Ratio config
                {
                    pBclk = 0;
                    pMemory = 0;

                    // Without a ratio the Cores items are restored as a whole: levels above
                    // Default take each item's ActiveValue, others its DefaultValue. Here going up
                    // writes the Cores data first and voltages after, and going down does the
                    // reverse.
                    List<TuningConfigData> pTcdsTemp = new List<TuningConfigData>();
                    List<SaveTunningConfigData> pSavedConfigs2 = new List<SaveTunningConfigData>();

                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref pTcdsTemp);

                    foreach (TuningConfigData tcd in pTcdsTemp)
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

                    m_tcdConverter.ToSaveTunningConfigData(ref pTcdsTemp, ref pSavedConfigs2);

                    if (eOldLevel < newlevel)
                    {
                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref pSavedConfigs2, out bRestart);

                        AutoAdjustQuickBoost_VRIN(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                    else
                    {
                        AutoAdjustQuickBoost_VRIN(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);

                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref pSavedConfigs2, out bRestart);
                    }
                }

                // Both registry values get the new level only after every step above succeeded; an
                // exception skips them.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a level to one of the four table entries: One, Two and Three use entries 1 to 3,
        /// every other level uses entry 0. Example: Two yields entry 2's BCLK, ratio and graphics
        /// clock, entry 0's memory value and the live XMP value.
        /// </summary>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
        {
            int index = 0;

            uint dwXMP = 0;

            // The table is built once, on first use; PrepareQuickBoostDataConfigs appends, so it
            // must only run on an empty list.
            if (m_quickBoostConfigs.Count == 0)
            {
                this.PrepareQuickBoostDataConfigs();
            }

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
                default:
                    break;
            }

            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // pXMP is the CurrentValue of the last XMP item in the easy-setup table, or 0 if there
            // is none.
            foreach (TuningConfigData tcd in m_ezSetupDatas)
            {
                if (tcd.ApplicationId == ApplicationID_XMP)
                {
                    dwXMP = tcd.CurrentValue;
                }
            }

            // PowerSaving uses entry 0 for BCLK, the same entry its default index already selects.
            if (level == QuickBoostLevels.PowerSaving)
            {
                pBclk = m_quickBoostConfigs[0].BCLK;
            }
            else
            {
                pBclk = m_quickBoostConfigs[index].BCLK;
            }

            // Memory always comes from entry 0, whatever the level.
            pMemory = m_quickBoostConfigs[0].DDR;
            pXMP = dwXMP;

            // Levels 3, 4 and 5 each take the graphics clock of their own entry.
            pGFX = m_quickBoostConfigs[index].GFX;


            // Only PowerSaving is forced to ratio 0, which UpdateNewLevel_RealTime treats as
            // restoring the Cores items.
            if (level == QuickBoostLevels.PowerSaving)
            {
                pRatio = 0;
            }
            else
            {
                pRatio = m_quickBoostConfigs[index].Ratio;
            }
        }

        /// <summary>
        /// Appends four entries to m_quickBoostConfigs: entry 0 holds D4Ratio alone, entries 1 to 3
        /// add growing ratio steps, graphics clocks tiered by the onboard-graphics default, memory
        /// 0 and the XMP flag. The ratio base starts at the easy-setup CPU ratio default and is
        /// raised to the largest higher CpuCoreRatio default in the Cores list.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            if (m_overclockAdvancedMgr == null)
            {
                m_overclockAdvancedMgr = new OverclockAdvancedControl();
            }

            D4Ratio = 0;

            uint dwRatioBase = 0;
            uint dwEasySetupRatio = 0;
            uint dwFlexRatio = 0;
            uint nGFX = 0;
            uint dwDivisor = 1;
            int idx = 0;
            bool isXMP = false;

            List<TuningConfigData> cpuConfigs = new List<TuningConfigData>();  

            IntelQuickBoostDataConfig config1 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config2 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config3 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config4 = new IntelQuickBoostDataConfig();

            // Retrieve EasySetup, XMP, Ratio and GFX
            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // isXMP only records that an XMP item exists, not its value; for repeated ids the last
            // item wins.
            foreach (TuningConfigData tcd in m_ezSetupDatas)
            {
                if (tcd.ApplicationId == ApplicationID_XMP)
                {
                    isXMP = true;                   
                }

                if (tcd.ApplicationId == ApplicationID_OnboardGFX)
                {
                    nGFX = tcd.DefaultValue;
                }

                if (tcd.ApplicationId == ApplicationID_CpuRatio)
                {
                    dwEasySetupRatio = tcd.DefaultValue;
                    dwRatioBase = tcd.DefaultValue;
                }
            }

            // Retrieve Ratio and Index for Divisor4     
            m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref cpuConfigs);

            // Keeps the largest CpuCoreRatio default above the easy-setup ratio; idx counts every
            // item, so D4RatioIndex matches the Cores list RetrieveCurrentLevel reads. Example:
            // easy-setup 35 and defaults 36, 40, 38 give base 40 at index 1.
            foreach (TuningConfigData tcd in cpuConfigs)
            {
                if (dwEasySetupRatio < tcd.DefaultValue)
                {
                    if (tcd.Type == TuningConfigDataType.CpuCoreRatio)
                    {
                        dwRatioBase = tcd.DefaultValue;
                        dwEasySetupRatio = tcd.DefaultValue;
                        D4RatioIndex = idx;
                    }                   
                }
                idx++;
            }

            D4Ratio = dwEasySetupRatio;
            // FlexRatio sets the step size below; the value 7 switches to fixed steps of 2, 4 and
            // 6 divided by the divisor.
            dwFlexRatio = m_cpuRatioMgr.FlexRatio;

            // LEVEL 1 and LEVEL 2
            config1.Ratio = D4Ratio;
            m_quickBoostConfigs.Add(config1);

            // The divisor is looked up from the base ratio and only feeds the FlexRatio 7 steps;
            // with integer division, divisor 2 gives +1, +2, +3 and divisor 4 gives +0, +1, +1.
            RetrieveDivisor4CpuRatio(dwRatioBase, out dwDivisor);

            // LEVEL 3
            config2.DDR = 0;
            config2.XMPStatus = isXMP;

            // With IsIDT9FGP310 set, entries 1 and 2 keep the base ratio; entry 3 always adds its
            // step.
            if (IsIDT9FGP310)
            {
                config2.Ratio = dwRatioBase;
            }
            else
            {

                // 2 / dwDivisor is integer division done before the addition: base 40 with divisor
                // 1 gives 42.
                if (dwFlexRatio == 7)
                {
                    config2.Ratio = dwRatioBase + 2 / dwDivisor;
                }
                else
                {
                    // Otherwise the step is a third of FlexRatio, rounded down: base 40 with
                    // FlexRatio 6 gives 42, with FlexRatio 4 gives 41.
                    config2.Ratio = dwRatioBase + (dwFlexRatio / 3);
                }
            }
           
            // Graphics tiers from the onboard-graphics default: up to 900 gives 1100, 1350 or
            // above gives 1500, anything between gives 1350; the next two entries use the same
            // tiers with higher values.
            if (nGFX <= 900)
            {
                config2.GFX = 1100;
            }
            else if(nGFX >= 1350)
            {
                config2.GFX = 1500;
            }
            else
            {
                config2.GFX = 1350;
            }

            m_quickBoostConfigs.Add(config2);

            // LEVEL 4
            if (IsIDT9FGP310)
            {
                config3.Ratio = dwRatioBase;
            }
            else
            {
                if (dwFlexRatio == 7)
                {
                    config3.Ratio = dwRatioBase + (4 / dwDivisor);
                }
                else
                {
                    // Two thirds of FlexRatio, multiplied before dividing: FlexRatio 4 gives 8 / 3
                    // = 2, so base 40 becomes 42.
                    config3.Ratio = dwRatioBase + ((dwFlexRatio * 2) / 3);
                }
            }

            config3.DDR = 0;
            config3.XMPStatus = isXMP;
            // Tiers for this entry: 1200, 1650 or 1500.
            if (nGFX <= 900)
            {
                config3.GFX = 1200;
            }
            else if (nGFX >= 1350)
            {
                config3.GFX = 1650;
            }
            else
            {
                config3.GFX = 1500;
            }
            m_quickBoostConfigs.Add(config3);

            // LEVEL 5
            if (dwFlexRatio == 7)
            {
                // No IsIDT9FGP310 check here: the last entry adds 6 / dwDivisor or the whole
                // FlexRatio, so base 40 with FlexRatio 6 gives 46.
                config4.Ratio = dwRatioBase + (6 / dwDivisor);
            }
            else
            {
                config4.Ratio = dwRatioBase + dwFlexRatio;
            }

            config4.DDR = 0;
            config4.XMPStatus = isXMP;
            // Tiers for this entry: 1350, 1650 or 1600.
            if (nGFX <= 900)
            {
                config4.GFX = 1350;
            }
            else if (nGFX >= 1350)
            {
                config4.GFX = 1650;
            }
            else
            {
                config4.GFX = 1600;
            }

            m_quickBoostConfigs.Add(config4);
        }      

        /// <summary>
        /// Estimates a level's frequency as BCLK / 100 × ratio / 1000, rounded to two decimals with
        /// midpoints away from zero. Example: BCLK 10000 and ratio 40 give 100 × 40 / 1000 = 4.0.
        /// </summary>
        protected override void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint pBclk;
            uint pRatio;
            uint pXMP;
            uint pMemory;
            uint pGFX;

            pFrequency = 0;

            RetrievePrimaryFrequency(level, out pBclk, out pRatio, out pXMP, out pMemory, out pGFX);

            if (pBclk == 0 || pRatio == 0)
            {
                uint dValue = 0;
                List<TuningConfigData> cpuConfigs = new List<TuningConfigData>();

                // If Bclk is 0. Use the base frequency of 100
                if (pBclk == 0)
                {
                    // A zero BCLK is replaced by the fixed 10000, which the division below turns
                    // into the base of 100.
                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref cpuConfigs);
                    dValue = 10000;
                    pBclk = dValue;
                    cpuConfigs.Clear();
                }

                // If Ratio is 0. Need to get maximum value from CPU_RATIO_CONFIG
                if (pRatio == 0)
                {
                    dValue = 0;

                    // A zero ratio, as PowerSaving yields, takes the largest DefaultValue of any
                    // Cores item, whatever its type.
                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref cpuConfigs);

                    foreach (TuningConfigData tcd in cpuConfigs)
                    {
                        if (dValue <= tcd.DefaultValue)
                        {
                            dValue = tcd.DefaultValue;
                        }
                    }

                    pRatio = dValue;
                    cpuConfigs.Clear();
                }
            }

            float r = 0;
            // pBclk / 100f makes the arithmetic floating point, so nothing is lost to integer
            // division: 10050 and 36 give 100.5 × 36 / 1000 = 3.618, rounded to 3.62.
            r = pBclk / 100f * pRatio / 1000f;

            pFrequency = (float)Math.Round((double)r, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Detects the live level from the core ratio at D4RatioIndex plus the load-line and DVID
        /// checks, and stores it as the current level in the registry. An empty Cores or Frequency
        /// list returns Unknow without the registry write; an exception inside gives Unknow, which
        /// is still written.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint dwValue = (uint)QuickBoostLevels.Unknow;
            List<TuningConfigData> pTCDs, pTCDs2;
            QuickBoostLevels level1 = QuickBoostLevels.Unknow;
            QuickBoostLevels level2 = QuickBoostLevels.Unknow;
            pLevel = QuickBoostLevels.Unknow;
            if (m_overclockAdvancedMgr == null)
            {
                m_overclockAdvancedMgr = new OverclockAdvancedControl();
            }

            if (m_registryKeyManager == null)
            {
                m_registryKeyManager = new RegistryKeyHandle();
            }

            try
            {
                pTCDs = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref pTCDs);

                if (pTCDs.Count == 0)
                {
                    return;
                }

                // Fills D4Ratio when the table has not been built: the largest CpuCoreRatio
                // default, here without the easy-setup floor used by PrepareQuickBoostDataConfigs.
                if (D4Ratio == 0)
                {
                    int idx = 0;
                    foreach (TuningConfigData tcd in pTCDs)
                    {
                        if (tcd.DefaultValue > D4Ratio)
                        {
                            if (tcd.Type == TuningConfigDataType.CpuCoreRatio)
                            {
                                D4Ratio = tcd.DefaultValue;
                                D4RatioIndex = idx;
                            }                            
                        }
                        idx++;
                    }
                }

                pTCDs2 = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref pTCDs2);

                if (pTCDs2.Count == 0)
                {
                    return;
                }

                this.Check_CPULoadLine_Level(out level1);
                this.Check_DVID_Level(out level2);
                uint dwRatio = 0;

                // FlexRatio 7 is read as 3, giving steps +1, +2, +3; any other FlexRatio F gives F
                // / 3, 2F / 3 and F. Example: D4Ratio 40 and FlexRatio 6 make 42 One, 44 Two and
                // 46 Three.
                if (m_cpuRatioMgr.FlexRatio == 7)
                {
                    dwRatio = 3;
                } else
                {
                    dwRatio = m_cpuRatioMgr.FlexRatio;
                }

                // The ratio alone decides One to Three; Default also needs DVID at Default, and
                // PowerSaving needs both checks at PowerSaving with a ratio matching no step. With
                // FlexRatio below 3 the One step is +0, so an unchanged ratio with a non-default
                // DVID reads as One. An index past the list end throws and ends as Unknow.
                if (pTCDs[D4RatioIndex].CurrentValue == D4Ratio && level2 == QuickBoostLevels.Default)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (pTCDs[D4RatioIndex].CurrentValue == D4Ratio + (dwRatio / 3))
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if (pTCDs[D4RatioIndex].CurrentValue == D4Ratio + (dwRatio * 2) / 3)
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (pTCDs[D4RatioIndex].CurrentValue == D4Ratio + dwRatio)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (level1 == QuickBoostLevels.PowerSaving && level2 == QuickBoostLevels.PowerSaving)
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

            dwValue = (uint)pLevel;
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, dwValue);
        }

        /// <summary>
        /// Sets the VID or VID offset item for a level, only while the AutoOCV item is on, and
        /// resets AutoOCV to its default for Default and PowerSaving. Does nothing at MAXCORE_12
        /// cores or more, or with a null basic manager or converter; the result is written through
        /// SetVoltageConfig.
        /// </summary>
        protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            List<TuningConfigData> cpuTcds;
            ControlConfigDataCollection cpuCcds;
            List<SaveTunningConfigData> cpuSavedConfigs;

            bool isAutoOCV = false;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            // The same core-count limit ends the load-line work and makes both level checks report
            // Default.
            if (m_cpuRatioMgr.CoreCount >= PublicDefinition.MAXCORE_12)
            {
                return;
            }

            cpuTcds = new List<TuningConfigData>();
            cpuCcds = new ControlConfigDataCollection();

            if (m_tcdConverter == null)
            {
                m_tcdConverter = new TuningConfigDataConverter();
            }

            try
            {
                m_overclockBasicMgr.GetVoltageConfig(ref cpuTcds);

                if (cpuTcds.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref cpuTcds, ref cpuCcds);

                if (cpuCcds.Count == 0)
                {
                    return;
                }

                // The raw list is read at the control list's index, so both must stay aligned item
                // for item. isAutoOCV carries over between iterations, so only a VID or VID offset
                // item after the AutoOCV item is changed; the first one found ends the loop.
                for (int index = 0; index < cpuCcds.Count; index++)
                {

                    if (cpuTcds[index].ApplicationId == ApplicationID_AutoOCV)
                    {
                        // AutoOCV counts as on when its current value is at or above its default.
                        if (cpuTcds[index].CurrentValue < cpuTcds[index].DefaultValue)
                        {
                            isAutoOCV = false;
                        }
                        else
                        {
                            isAutoOCV = true;
                        }

                        if (pLevel == QuickBoostLevels.Default || pLevel == QuickBoostLevels.PowerSaving)
                        {
                            // This reset does not clear isAutoOCV, which was read from the value
                            // before the reset.
                            cpuCcds[index].CurrentIndex = cpuCcds[index].DefaultIndex;
                        }
                    }

                    if (isAutoOCV)
                    {
                        if (cpuTcds[index].ApplicationId == ApplicationID_VID || cpuTcds[index].ApplicationId == ApplicationID_VIDOffset)
                        {
                            int nIdx = 0;
                            TuningConfigData tcd = cpuTcds[index];
                            ControlConfigData ccd = cpuCcds[index];
                            // Copies are passed because list indexers cannot be passed by ref;
                            // only the returned index is used.
                            RetrieveCPUDVID(pLevel, ref tcd, ref ccd, out nIdx);
                            cpuCcds[index].CurrentIndex = nIdx;
                            cpuCcds[index].IsEditable = true;
                            break;
                        }
                    }
                }

                cpuSavedConfigs = new List<SaveTunningConfigData>();

                m_tcdConverter.ToSaveTunningConfigData(ref cpuTcds, ref cpuCcds, ref cpuSavedConfigs);

                if (cpuSavedConfigs.Count == 0)
                {
                    return;
                }

                m_overclockBasicMgr.SetVoltageConfig(ref cpuSavedConfigs);

                cpuTcds.Clear();
                cpuCcds.Clear();
                cpuSavedConfigs.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports Default when the load-line item sits at its default index, PowerSaving when it
        /// sits at the third-from-last parameter with more than three ranges or the last with three
        /// or fewer, and Unknow otherwise. At MAXCORE_12 cores or more it reports Default without
        /// reading; missing data or an exception leave Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> pTCDs = null;
            ControlConfigDataCollection pCCDs = null;
            int findIndex = 0; 
            int cIndex = 0; 
            pLevel = QuickBoostLevels.Unknow;

            if (m_tcdConverter == null)
            {
                m_tcdConverter = new TuningConfigDataConverter();
            }

            try
            {
                if (m_cpuRatioMgr.CoreCount >= PublicDefinition.MAXCORE_12)
                {
                    pLevel = QuickBoostLevels.Default;
                    return;
                }
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                pTCDs = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTCDs);

                if (pTCDs.Count == 0)
                {
                    return;
                }

                pCCDs = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref pTCDs, ref pCCDs);

                if (pCCDs.Count == 0)
                {
                    return;
                }

                // The item is looked up separately in the raw and control lists, so the two
                // indexes need not match.
                findIndex = FindData.IndexOf(ApplicationID_LoadLine, ref pTCDs);

                if (findIndex < 0)
                {
                    return;
                }

                if (pTCDs[findIndex].ValueRanges.Count == 0)
                {
                    return;
                }

                cIndex = FindData.IndexOf(ApplicationID_LoadLine, ref pCCDs);

                if (cIndex < 0)
                {
                    return;
                }

                if (pCCDs[cIndex].Parameters.Count == 0)
                {
                    return;
                }

                // Example: five ranges and eight parameters make index 5 PowerSaving; three ranges
                // and four parameters make it index 3.
                if (pCCDs[cIndex].CurrentIndex == pCCDs[cIndex].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((pTCDs[findIndex].ValueRanges.Count > 3 && pCCDs[cIndex].CurrentIndex == pCCDs[cIndex].Parameters.Count - 3) ||
                    (pTCDs[findIndex].ValueRanges.Count <= 3 && pCCDs[cIndex].CurrentIndex == pCCDs[cIndex].Parameters.Count - 1))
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
        /// Classifies the first VID item by its distance from the default: equal is Default, minus
        /// round(0.07 × Precision) is PowerSaving, plus round(0.1 × Precision) is Two. Any other
        /// value, no VID item or a zero Precision end as Default; only an exception leaves Unknow.
        /// Example: Precision 1000 and default 1200 give PowerSaving at 1130, Two at 1300.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                m_overclockBasicMgr = new OverclockBasicControl();
            }

            double voltOffset1 = 0.07;
            double voltOffset2 = 0.1;
            int offset1 = 0;
            int offset2 = 0;

            try
            {
                if (m_cpuRatioMgr.CoreCount >= PublicDefinition.MAXCORE_12)
                {
                    pLevel = QuickBoostLevels.Default;
                    return;
                }

                List<TuningConfigData> pTCDs = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref pTCDs);

                if (pTCDs.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData tcd in pTCDs)
                {
                    // Find DVID Overclocking Code
                    if (tcd.ApplicationId == ApplicationID_VID)
                    {
                        if (tcd.ValueRanges.Count == 0 || tcd.ValueRanges[0].Precision == 0)
                        {
                            break;
                        }

                        offset1 = (int)Math.Round(voltOffset1 * tcd.ValueRanges[0].Precision);
                        offset2 = (int)Math.Round(voltOffset2 * tcd.ValueRanges[0].Precision);

                        if (tcd.CurrentValue == tcd.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }
                        else if (tcd.CurrentValue == tcd.DefaultValue - offset1)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }
                        else if (tcd.CurrentValue == tcd.DefaultValue + offset2)
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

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

        /// <summary>
        /// Computes the VID control index: round(voltOffset × Precision) / Increment steps, taken
        /// below the default for PowerSaving, above it for other levels on more than MAXCORE_10
        /// cores, and none otherwise. Returns 0 when ranges, Precision or Increment are missing or
        /// zero, or on an exception.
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

            double voltOffset = 0.07;
            int nOffset = 0;

            try
            {
                // Two uses 0.1 whatever the core count; other levels use 0.08 above MAXCORE_10
                // cores and 0.07 otherwise. Example: 0.08, Precision 1000 and Increment 5 give 80
                // / 5 = 16 steps, so default index 30 becomes 46.
                if (targetLevel == QuickBoostLevels.Two)
                {
                    voltOffset = 0.1;
                }
                else if (m_cpuRatioMgr.CoreCount > PublicDefinition.MAXCORE_10)
                {
                    voltOffset = 0.08;
                }

                nOffset = (int)Math.Round(voltOffset * targetConfig.ValueRanges[0].Precision);
                // Integer division drops any remainder: 70 with Increment 20 gives 3 steps.
                nOffset = nOffset / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - nOffset;
                }
                else
                {
                    // On MAXCORE_10 cores or fewer every level but PowerSaving keeps the default
                    // index.
                    if (m_cpuRatioMgr.CoreCount <= PublicDefinition.MAXCORE_10)
                    {
                        newIndex = targetControlConfig.DefaultIndex;
                    }
                    else
                    {
                        newIndex = targetControlConfig.DefaultIndex + nOffset;
                    }
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Sets the first load-line item with value ranges: PowerSaving takes the index named by a
        /// "High" token in its SpecialString, else the third-from-last parameter with more than
        /// three ranges, else 0; other levels restore the default. Skips at MAXCORE_12 cores or
        /// more or with a null converter, and writes the whole list back even if no item matched.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            int index = 0;
            int findIndex = 0;

            if (m_tcdConverter == null)
            {
                return;
            }

            if (m_cpuRatioMgr.CoreCount >= PublicDefinition.MAXCORE_12)
            {
                return;
            }

            try
            {
                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> pTCD = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref pTCD);

                if (pTCD.Count == 0)
                {
                    return;
                }

                ControlConfigDataCollection pCCD = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref pTCD, ref pCCD);

                if (pCCD.Count == 0)
                {
                    return;
                }

                // index counts raw items to address the control list, so both lists must line up
                // one to one.
                foreach (TuningConfigData tcd in pTCD)
                {
                    if (tcd.ApplicationId == ApplicationID_LoadLine && tcd.ValueRanges.Count > 0)
                    {
                        if (newLevel == QuickBoostLevels.PowerSaving)
                        {
                            findIndex = this.FindIndexOfKeyword(tcd.SpecialString, "High");

                            if (findIndex >= 0)
                            {
                                pCCD[index].CurrentIndex = findIndex;
                            }
                            else
                            {
                                if (tcd.ValueRanges.Count > 3)
                                {
                                    pCCD[index].CurrentIndex = pCCD[index].Parameters.Count - 3;
                                }
                                else
                                {
                                    pCCD[index].CurrentIndex = 0;
                                }
                            }
                            
                        }
                        else
                        {
                            pCCD[index].CurrentIndex = pCCD[index].DefaultIndex;
                        }
                        break;
                    }
                    index++;
                }

                List<SaveTunningConfigData> pSavedConfigs = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref pTCD, ref pCCD, ref pSavedConfigs);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref pSavedConfigs);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the number before "=" in the first comma-separated token containing the keyword,
        /// ignoring case, or -1 when text or keyword is blank, no token matches, the token splits
        /// into fewer than two parts, or the number does not parse. Example:
        /// "0=Low,2=Medium,4=High" with "High" gives 4.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int findIndex = -1;
            int nIndex = 0;
            string keyText = String.Empty;
            string lowerToken = String.Empty;
            string matchedToken = String.Empty;
            string strIndex = String.Empty;

            if (String.IsNullOrEmpty(specialText) == true || String.IsNullOrWhiteSpace(specialText) == true)
            {
                return findIndex;
            }

            if (String.IsNullOrEmpty(keyword) == true || String.IsNullOrWhiteSpace(keyword) == true)
            {
                return findIndex;
            }

            keyText = keyword.ToLower();

            List<string> pTokens = new List<string>();
            Utilities.StringToken.Split(specialText, ",", ref pTokens);

            if (pTokens.Count == 0)
            {
                return findIndex;
            }

            foreach (string str in pTokens)
            {
                // Both sides are lowered, so "HIGH" matches "high"; the first token containing the
                // keyword anywhere wins, so "VeryHigh" also matches.
                lowerToken = str.ToLower();

                if (lowerToken.IndexOf(keyText) != -1)
                {
                    matchedToken = lowerToken;
                    break;
                }
            }

            if (String.IsNullOrEmpty(matchedToken) == true || String.IsNullOrWhiteSpace(matchedToken) == true)
            {
                return findIndex;
            }

            List<string> pTokens2 = new List<string>();
            Utilities.StringToken.Split(matchedToken, "=", ref pTokens2);

            if (pTokens2.Count < 2)
            {
                return findIndex;
            }

            // The part before "=" is parsed even when the keyword was found after it.
            strIndex = pTokens2[0];

            if (String.IsNullOrEmpty(strIndex) == true || String.IsNullOrWhiteSpace(strIndex) == true)
            {
                return findIndex;
            }

            // A part that is not a whole number leaves findIndex at -1.
            if (Int32.TryParse(strIndex, out nIndex) == true)
            {
                findIndex = nIndex;
            }

            return findIndex;
        }

        /// <summary>
        /// Sets the first VCCIN item ten control steps above its default index; the level passed
        /// does not change that index. Acts only above MAXCORE_10 cores with both basic manager and
        /// converter set, and writes through SetVoltageConfig.
        /// </summary>
        protected void AutoAdjustQuickBoost_VRIN(QuickBoostLevels pLevel)
        {
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            if (m_cpuRatioMgr.CoreCount <= PublicDefinition.MAXCORE_10)
            {
                return;
            }

            List<TuningConfigData> pTCDs = new List<TuningConfigData>();
            ControlConfigDataCollection pCCDs = new ControlConfigDataCollection();

            if (m_tcdConverter == null)
            {
                m_tcdConverter = new TuningConfigDataConverter();
            }

            try
            {
                m_overclockBasicMgr.GetVoltageConfig(ref pTCDs);

                if (pTCDs.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref pTCDs, ref pCCDs);

                if (pCCDs.Count == 0)
                {
                    return;
                }

                // Raw and control lists are read at the same index, so they must stay aligned.
                for (int index = 0; index < pCCDs.Count; index++)
                {
                    if (pTCDs[index].ApplicationId == ApplicationID_VCCIN)
                    {
                        pCCDs[index].CurrentIndex = pCCDs[index].DefaultIndex + 10;
                        break;
                    }
                }

                List<SaveTunningConfigData> pSavedConfigs = new List<SaveTunningConfigData>();

                m_tcdConverter.ToSaveTunningConfigData(ref pTCDs, ref pCCDs, ref pSavedConfigs);

                if (pSavedConfigs.Count == 0)
                {
                    return;
                }

                m_overclockBasicMgr.SetVoltageConfig(ref pSavedConfigs);

                pTCDs.Clear();
                pCCDs.Clear();
                pSavedConfigs.Clear();
            }
            catch
            {
                throw;
            }
        }
    }
}
