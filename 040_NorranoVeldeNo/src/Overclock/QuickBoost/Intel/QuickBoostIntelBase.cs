/*
 * Computes and applies QuickBoost presets for Intel processors through the easy-setup tuning
 * table. Targets for BCLK, core ratio, memory and graphics are built once into a four-entry list
 * from the table's default values and the ratio manager's flex ratio. A level then picks one entry
 * by index. Applying a level copies that entry's targets into the cached table entries by
 * application id and writes the table back. Estimating a frequency multiplies the chosen BCLK and
 * ratio, with fallbacks for zeros. The cached table list and the managers are assigned by a
 * subclass, and must be set before any level or estimate method runs.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.Processor.Intel.Voltage;
using Norrano.Utilities;
using EasyUnsignedValueConvert = Norrano.Utilities.EasyUnsignedValueConvert;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Base QuickBoost item whose SetLevel and SetLevel_RealTime do nothing and whose GetLevel
    /// reports Unknow. Subclasses such as the Haswell one override these and supply the managers
    /// and the table list.
    /// </summary>
    internal class QuickBoostIntelBase : QuickBoostBase
    {
        /// <summary>
        /// Application ids that identify entries of the easy-setup table. The per-core ratio ids
        /// are not contiguous: 7C and 8C sit at 28–29, and 9C onward at 39–52. They are therefore
        /// matched one by one rather than by range.
        /// </summary>
        protected const int APPID_CPU_BCLK = 1;
        protected const int APPID_CPU_RATIO = 2;
        protected const int APPID_CPU_1C = 3;
        protected const int APPID_CPU_2C = 4;
        protected const int APPID_CPU_3C = 5;
        protected const int APPID_CPU_4C = 6;
        protected const int APPID_CPU_5C = 7;
        protected const int APPID_CPU_6C = 8;
        protected const int APPID_DDR_RATIO = 9;
        protected const int APPID_DDR_XMP = 10;
        protected const int APPID_GFX_RATIO = 11;
        protected const int APPID_PCH_SATA = 12;
        protected const int APPID_INTEL_RAPID_START = 13;
        protected const int APPID_SMART_CONNECT = 14;
        protected const int APPID_GFX_DVID = 15;
        protected const int APPID_VCORE_OVERRIDE = 16;
        protected const int APPID_GFX_OVERRIDE = 17;
        protected const int APPID_VCOR_DVID = 18;
        protected const int APPID_CPU_7C = 28;
        protected const int APPID_CPU_8C = 29;
        protected const int APPID_CPU_9C = 39;
        protected const int APPID_CPU_10C = 40;
        protected const int APPID_CPU_11C = 41;
        protected const int APPID_CPU_12C = 42;
        protected const int APPID_CPU_13C = 43;
        protected const int APPID_CPU_14C = 44;
        protected const int APPID_CPU_15C = 45;
        protected const int APPID_CPU_16C = 46;
        protected const int APPID_CPU_17C = 47;
        protected const int APPID_CPU_18C = 48;
        protected const int APPID_CPU_19C = 49;
        protected const int APPID_CPU_20C = 50;
        protected const int APPID_CPU_21C = 51;
        protected const int APPID_CPU_22C = 52;

        /// <summary>
        /// Written to an entry's CurrentValue when a target is zero or equal to the entry's
        /// default.
        /// </summary>
        private const int DISABLE_FLAG = 0;
        private const int DEFAULT_FLAG = 2;
        private const int IDT310_BCLK = 10270;

        protected OverclockAdvancedControl m_overclockAdvancedMgr;
        protected IntelCpuRatio m_cpuRatioMgr;
        protected EasySetupTableManagement m_ezSetupTableMgr;
        /// <summary>
        /// Cached easy-setup table entries. The list is refilled from the table manager whenever it
        /// is found empty, and edited in place when a level is applied.
        /// </summary>
        protected List<TuningConfigData> m_ezSetupDatas;
        protected QuickBoostIntelBclk m_intelBclk;
        /// <summary>
        /// Preset list indexed by level. Entry 0 serves Default and PowerSaving, and entries 1–3
        /// serve levels One to Three. It is built once by PrepareQuickBoostDataConfigs.
        /// </summary>
        protected List<IntelQuickBoostDataConfig> m_quickBoostConfigs;

        public QuickBoostIntelBase()
            : base()
        {
            m_quickBoostConfigs = new List<IntelQuickBoostDataConfig>();
        }

        /// <summary>
        /// XMP mode and memory speed; subclasses set them during setup.
        /// </summary>
        public int XmpMode
        {
            get;
            protected set;
        }

        public int MemorySpeed
        {
            get;
            protected set;
        }

        #region IQuickBoostItem

        public override void SetLevel(QuickBoostLevels newLevel)
        {
            return;
        }

        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow; return;
        }

        public override void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            RetrieveCpuFrequencyEstermation(level, out pFrequency);
        }

        /// <summary>
        /// Estimates the Default level rather than calling RetrieveOriginalCpuFrequency. Preset 0
        /// has ratio 0, so the estimate falls back to the first Cores entry's default ratio.
        /// </summary>
        public override void GetOriginalCpuFrequency(out float pFrequency)
        {
            RetrieveCpuFrequencyEstermation(QuickBoostLevels.Default, out pFrequency);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            return;
        }


        #endregion

        /// <summary>
        /// Applies a level in three steps: resolve its targets, patch the cached table entries,
        /// then write the table back. Does nothing when no advanced-control manager is set, and
        /// rethrows any failure.
        /// </summary>
        protected virtual void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint iBclk = 0;
            uint iRatio = 0;
            uint iXMP = 0;
            uint iMemory = 0;
            uint iGFX = 0;

            if (m_overclockAdvancedMgr == null)
            {
                return;
            }

            try
            {
                RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX);
                // XMP is cleared here, so applying any level writes 0 to the XMP entry, whatever
                // value was read from the table.
                iXMP = 0;

                // Reloads the table if it is empty, because UpdateEasySetupDatas throws on an
                // empty list.
                if (m_ezSetupDatas.Count == 0)
                {
                    RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                UpdateEasySetupDatas(iBclk, iRatio, iXMP, iMemory, iGFX, ref m_ezSetupDatas);

                UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves a level into targets. The preset index comes from the level, and BCLK, graphics
        /// and ratio come from that preset. Memory always comes from preset 0, and XMP from the
        /// table's current XMP entry.
        /// </summary>
        protected virtual void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
        {
            int iIndex = 0;
            uint uiTempXmp = 0;
            uint uiTempRatio = 0;

            // Builds the preset list on the first call; later calls reuse the same entries.
            if (m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }

            // Only One, Two and Three select presets 1–3. Default, PowerSaving and any other level
            // stay on index 0.
            switch (level)
            {
                case QuickBoostLevels.One:    //1: Graded_1
                    {
                        iIndex = 1;
                    }
                    break;
                case QuickBoostLevels.Two: //2:Graded_2
                    {
                        iIndex = 2;
                    }
                    break;
                case QuickBoostLevels.Three: //3: Graded_3
                    {
                        iIndex = 3;
                    }
                    break;
                default:break;
            }

            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // If several entries share an id, the last one wins. The 1C value taken is the base of
            // its first value range, and it is used only for PowerSaving.
            foreach (TuningConfigData item in m_ezSetupDatas)
            {
                if (item.ApplicationId == APPID_DDR_XMP)
                {
                    uiTempXmp = item.CurrentValue;
                }

                if(item.ApplicationId == APPID_CPU_1C)
                {
                    uiTempRatio = item.ValueRanges[0].BaseValue;
                }
            }

            if(level == QuickBoostLevels.PowerSaving)
            {
                pBclk = m_quickBoostConfigs[0].BCLK;
            }
            else
            {
                pBclk = m_quickBoostConfigs[iIndex].BCLK;
            }

            // The memory target comes from preset 0 for every level. The preparation methods set
            // DDR only on presets 1–3.
            pMemory = m_quickBoostConfigs[0].DDR;
            pXMP = uiTempXmp;

            // Every graded level uses the graphics target of its own index.
            pGFX = m_quickBoostConfigs[iIndex].GFX;

            // PowerSaving uses the first-range base of the 1C entry. Default gets preset 0's ratio
            // of 0, which the estimate replaces with a fallback and UpdateEasySetupDatas writes as
            // DISABLE_FLAG.
            if(level == QuickBoostLevels.PowerSaving)
            {
                pRatio = uiTempRatio;
            }
            else
            {
                 pRatio = m_quickBoostConfigs[iIndex].Ratio;
            }


        }

        /// <summary>
        /// Writes the same ratio to every logical thread index from 0 to ThreadCount − 1 through
        /// the ratio manager.
        /// </summary>
        protected virtual void SetRatio_RealTime(ref uint pRatio)
        {
            bool bResult = false;

            for (int i = 0; i < m_cpuRatioMgr.ThreadCount; i++)
            {
                m_cpuRatioMgr.SetRatio(pRatio, i, out bResult);
            }
        }

        /// <summary>
        /// Non-turbo frequency from a fixed base of 100. For example, MaximumNonTurboRatio 35 gives
        /// 100 × 35 / 1000 = 3.5.
        /// </summary>
        protected virtual void RetrieveOriginalCpuFrequency(out float pFrequency)
        {
            float fBase = 100.0f;

            pFrequency = fBase * m_cpuRatioMgr.MaximumNonTurboRatio / 1000.0f;
        }

        /// <summary>
        /// Multiplies the level's BCLK and ratio after scaling them down by 100 and 1000. A zero
        /// BCLK is replaced with 10000, and a zero ratio with the default of the first Cores entry
        /// from the advanced-control manager.
        /// </summary>
        protected virtual void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            uint uiBclk = 0;
            uint uiRatio = 0;
            uint uiXMP = 0;
            uint uiMemory = 0;
            uint uiGFX = 0;

            pFrequency = 0.0f;

            RetrievePrimaryFrequency(level, out uiBclk, out uiRatio, out uiXMP, out uiMemory, out uiGFX);

            if (uiBclk == 0 || uiRatio == 0)
            {
                uint uiValue = 0;
                List<TuningConfigData> dataList = new List<TuningConfigData>();

                if (uiBclk == 0)
                {
                    // The BCLK fallback is the constant 10000. The list is cleared afterwards so
                    // the Cores query starts from an empty list.
                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref dataList);
                    uiValue = 10000;
                    uiBclk = uiValue;
                    dataList.Clear();
                }

                if (uiRatio == 0)
                {
                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref dataList);

                    // Default and every other level take the first Cores entry's default value. An
                    // empty Cores list makes the List indexer throw ArgumentOutOfRangeException.
                    if (level == QuickBoostLevels.Default)
                    {
                        uiValue = dataList[0].DefaultValue;
                    }
                    else
                    {
                        uiValue = dataList[0].DefaultValue;
                    }

                    uiRatio = uiValue;
                    dataList.Clear();
                }
            }

            float fTempFrequency = 0.0f;

            // Example: BCLK 10000 and ratio 3500 give (10000 / 100) × (3500 / 1000) = 100 × 3.5 =
            // 350. The result is then rounded to two decimals, with midpoints rounded away from
            // zero.
            fTempFrequency = (uiBclk / 100.0f) * (uiRatio / 1000.0f);

            pFrequency = (float)Math.Round(fTempFrequency, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Reads the level stored as a registry DWORD and casts it directly. Any stored number
        /// becomes a QuickBoostLevels value, even one that names no member.
        /// </summary>
        protected virtual void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint uiLevel = 0;

            pLevel = QuickBoostLevels.Unknow;

            m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, out uiLevel);

            pLevel = (QuickBoostLevels)uiLevel;
        }

        /// <summary>
        /// Builds the four presets from table defaults. Preset 0 keeps ratio 0 and the default
        /// BCLK. Presets 1–3 raise the default 1C ratio by a step and pick graphics targets from
        /// three tiers of the default graphics value. Entries are appended in order 0–3, so the
        /// list index equals the level index.
        /// </summary>
        protected virtual void PrepareQuickBoostDataConfigs()
        {
            uint uiBclk = 0;
            uint uiRatio = 0;
            uint uiGFX = 0;
            uint uiDivisor4CpuRatio = 1;
            bool bXMPStatus = false;            
            IntelQuickBoostDataConfig config0 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config1 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config2 = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig config3 = new IntelQuickBoostDataConfig();

            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // XMP status only records that an XMP entry exists, not its value.
            foreach (TuningConfigData item in m_ezSetupDatas)
            {
                if (item.ApplicationId == APPID_CPU_BCLK)
                {
                    uiBclk = item.DefaultValue;
                }
                else if (item.ApplicationId == APPID_CPU_1C)    //APPID_CPU_1C
                {
                    uiRatio = item.DefaultValue;
                }
                else if (item.ApplicationId == APPID_DDR_XMP)
                {
                    bXMPStatus = true;
                }
                else if (item.ApplicationId == APPID_GFX_RATIO)
                {
                    uiGFX = item.DefaultValue;
                }
            }

            uint cpu_ratio;
            // Flex ratio 7 selects the fixed-step formulas below; any other value scales the step
            // by the flex ratio itself.
            cpu_ratio = m_cpuRatioMgr.FlexRatio;

            config0.Ratio = 0;
            config1.XMPStatus = false;
            m_quickBoostConfigs.Add(config0);

            // The base class always returns a divisor of 2.
            RetrieveDivisor4CpuRatio(uiRatio, out uiDivisor4CpuRatio);

            // Division binds before addition. With divisor 2 and default ratio 35, the presets get
            // 35 + 1, 35 + 2 and 35 + 3. Otherwise, with flex ratio 5, unsigned integer division
            // gives 35 + 5/3 = 36, 35 + 10/3 = 38 and 35 + 5 = 40.
            if (cpu_ratio == 7)
            {
                config1.Ratio = uiRatio + 2 / uiDivisor4CpuRatio;
            }
            else
            {
                config1.Ratio = uiRatio + cpu_ratio / 3;
            }

            config0.BCLK = uiBclk;
            config1.DDR = 0;
            config1.XMPStatus = bXMPStatus;

            // Graphics tiers by default value. Up to 900 gives 1100, 1200 and 1350 for presets
            // 1–3. Values of 1350 or more give 1500, 1650 and 1650. Anything in between gives
            // 1350, 1500 and 1600.
            if (uiGFX <= 900)
            {
                config1.GFX = 1100;
            }
            else if (uiGFX >= 1350)
            {
                config1.GFX = 1500;
            }
            else
            {
                config1.GFX = 1350;
            }

            m_quickBoostConfigs.Add(config1);

            if (cpu_ratio == 7)
            {
                config2.Ratio = uiRatio + 4 / uiDivisor4CpuRatio;
            }
            else
            {
                config2.Ratio = uiRatio + cpu_ratio * 2 / 3;
            }

            config2.DDR = 0;
            config2.XMPStatus = bXMPStatus;

            if (uiGFX <= 900)
            {
                config2.GFX = 1200;
            }
            else if (uiGFX >= 1350)
            {
                config2.GFX = 1650;
            }
            else
            {
                config2.GFX = 1500;
            }

            m_quickBoostConfigs.Add(config2);

            if (cpu_ratio == 7)
            {
                config3.Ratio = uiRatio + 6 / uiDivisor4CpuRatio;
            }
            else
            {
                config3.Ratio = uiRatio + cpu_ratio;
            }

            config3.DDR = 0;
            config3.XMPStatus = bXMPStatus;

            if (uiGFX <= 900)
            {
                config3.GFX = 1350;
            }
            else if (uiGFX >= 1350)
            {
                config3.GFX = 1650;
            }
            else
            {
                config3.GFX = 1600;
            }

            m_quickBoostConfigs.Add(config3);
        }

        /// <summary>
        /// Virtual hook for the ratio step divisor. The base returns 2 whatever the ratio is, while
        /// the Haswell class computes its divisor inline instead of calling this.
        /// </summary>
        protected virtual void RetrieveDivisor4CpuRatio(uint cpuRatio, out uint pDivisor)
        {
            pDivisor = 2;
        }

        /// <summary>
        /// Patches the cached entries in place by application id. A zero target, or one equal to
        /// the entry's default, becomes DISABLE_FLAG. Throws ArgumentException on an empty list.
        /// </summary>
        protected virtual void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, ref List<TuningConfigData> pDestDatas)
        {
            if (pDestDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            foreach (TuningConfigData item in pDestDatas)
            {
                if (item.ApplicationId == APPID_CPU_BCLK)
                {
                    if (iBclk == 0 || iBclk == item.DefaultValue)
                    {
                        item.CurrentValue = DISABLE_FLAG;
                    }
                    else
                    {
                        // BCLK is stored as a step index from the first range. A target of 10300
                        // with base 10000 and precision 50 becomes (10300 − 10000) / 50 = 6.
                        item.CurrentValue = (iBclk - item.ValueRanges[0].BaseValue) / item.ValueRanges[0].Precision;
                    }
                }
                else if (item.ApplicationId == APPID_CPU_RATIO)
                {
                    // The plain ratio entry is always written as DISABLE_FLAG; the ratio target
                    // goes to the per-core entries instead.
                    item.CurrentValue = DISABLE_FLAG;
                }
                else if (item.ApplicationId == APPID_CPU_1C ||
                         item.ApplicationId == APPID_CPU_2C ||
                         item.ApplicationId == APPID_CPU_3C ||
                         item.ApplicationId == APPID_CPU_4C ||
                         item.ApplicationId == APPID_CPU_5C ||
                         item.ApplicationId == APPID_CPU_6C ||
                         item.ApplicationId == APPID_CPU_7C ||
                         item.ApplicationId == APPID_CPU_8C ||
                         item.ApplicationId == APPID_CPU_9C ||
                         item.ApplicationId == APPID_CPU_10C ||
                         item.ApplicationId == APPID_CPU_11C ||
                         item.ApplicationId == APPID_CPU_12C ||
                         item.ApplicationId == APPID_CPU_13C ||
                         item.ApplicationId == APPID_CPU_14C ||
                         item.ApplicationId == APPID_CPU_15C ||
                         item.ApplicationId == APPID_CPU_16C ||
                         item.ApplicationId == APPID_CPU_17C ||
                         item.ApplicationId == APPID_CPU_18C ||
                         item.ApplicationId == APPID_CPU_19C ||
                         item.ApplicationId == APPID_CPU_20C ||
                         item.ApplicationId == APPID_CPU_21C ||
                         item.ApplicationId == APPID_CPU_22C)
                {
                    // Every per-core entry present gets the same ratio, so all listed cores share
                    // one target.
                    item.CurrentValue = (iRatio == 0) ? DISABLE_FLAG : iRatio;
                }
                else if (item.ApplicationId == APPID_DDR_XMP)
                {
                    item.CurrentValue = iXMP;
                }
                else if (item.ApplicationId == APPID_DDR_RATIO)
                {
                    if (iMemory == 0 || iMemory == item.DefaultValue)
                    {
                        item.CurrentValue = DISABLE_FLAG;
                    }
                    else
                    {
                        item.CurrentValue = iMemory;
                    }
                }
                else if (item.ApplicationId == APPID_GFX_RATIO)
                {
                    if (iGFX == 0 || iGFX == item.DefaultValue)
                    {
                        item.CurrentValue = DISABLE_FLAG;
                    }
                    else
                    {
                        item.CurrentValue = iGFX;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the list and refills it from six control groups, each call receiving the same
        /// list in this order. With no table manager, the list is left empty.
        /// </summary>
        protected virtual void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            if (pEasySetupDatas.Count > 0)
            {
                pEasySetupDatas.Clear();
            }

            if (m_ezSetupTableMgr == null)
            {
                return;
            }

            try
            {
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Voltage, ref pEasySetupDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts the entries to save records and writes five groups; TurboRatio, which
        /// RetrieveEasySetupTable reads, is not among them. Returns without writing when no table
        /// manager is set.
        /// </summary>
        protected virtual void UpdateEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            if (m_ezSetupTableMgr == null)
            {
                return;
            }

            List<SaveTunningConfigData> saveDatas = new List<SaveTunningConfigData>();

            TuningConfigDataConverter converter = new TuningConfigDataConverter();

            try
            {
                converter.ToSaveTunningConfigData(ref pEasySetupDatas, ref saveDatas);

                m_ezSetupTableMgr.SetData(EasySetupControlTypes.BCLK, ref saveDatas);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.Ratio, ref saveDatas);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.Memory, ref saveDatas);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.GFX, ref saveDatas);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.Voltage, ref saveDatas);
            }
            catch
            {
                throw;
            }
        }

        #region Privated

        /// <summary>
        /// Returns the value at a flat position across all ranges. A fixed range (increment 0, or
        /// base equal to maximum) counts as one value, and a stepped range contributes base, base +
        /// increment, and so on up to maximum. Example: ranges {5 fixed} and {10–20 step 5} with
        /// index 2 yield 15. An index past the end leaves 0.
        /// </summary>
        private void RetrieveCurrentValue(TuningConfigData dataSource, int currentValueIndex, ref uint pCurrentValue)
        {
            int iIndex = 0;
            bool bIsCurrentIndex = false;

            int iBase = 0;
            int iMax = 0;
            int iIncrese = 0;

            pCurrentValue = 0;

            foreach (TuningValueRange rangeValue in dataSource.ValueRanges)
            {
                if (rangeValue.Increment == 0 || rangeValue.BaseValue == rangeValue.MaximumValue)
                {
                    if (iIndex != currentValueIndex)
                    {
                        iIndex++;
                    }
                    else
                    {
                        pCurrentValue = rangeValue.BaseValue;
                        bIsCurrentIndex = true;
                    }
                }
                else
                {
                    iBase = EasyUnsignedValueConvert.ToInt32(rangeValue.BaseValue);
                    iMax = EasyUnsignedValueConvert.ToInt32(rangeValue.MaximumValue);
                    iIncrese = EasyUnsignedValueConvert.ToInt32(rangeValue.Increment);

                    for (int i = iBase; i <= iMax; i += iIncrese)
                    {
                        if (iIndex != currentValueIndex)
                        {
                            iIndex++;
                        }
                        else
                        {
                            pCurrentValue = (uint)i;
                            bIsCurrentIndex = true;
                            break;
                        }
                    }
                }

                if (bIsCurrentIndex)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Collects every value of all ranges with a nonzero maximum, skips duplicates, sorts them
        /// ascending and returns the one at the given index. With no ranges it returns 0. An index
        /// outside the collected list throws from the List indexer.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            List<uint> tempArray = new List<uint>();

            pCurrentValue = 0;

            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            foreach (TuningValueRange rangeValue in dataSource.ValueRanges)
            {
                if (rangeValue.MaximumValue != 0)
                {
                    for (uint i = rangeValue.BaseValue; i <= rangeValue.MaximumValue; i += rangeValue.Increment)
                    {
                        // With the 33 MHz flag, a value ending in 2, 6 or 9 is bumped by one,
                        // which also shifts the later steps. For example, base 100, maximum 110
                        // and step 3 collect 100, 103, 107 and 110.
                        if (bSpecialIndexBase33MHZ)
                        {
                            if (((i % 10) == 2) ||
                                ((i % 10) == 6) ||
                                ((i % 10) == 9))
                            {
                                i = i + 1;
                            }
                        }

                        if (tempArray.Count > 0)
                        {
                            if (tempArray.IndexOf(i) != -1)
                            {
                                continue;
                            }
                        }

                        tempArray.Add(i);
                    }
                }
            }

            tempArray.Sort();

            pCurrentValue = tempArray[currentValueIndex];

        }

        #endregion
    }

    /// <summary>
    /// Holds three BCLK pairs named K and NK for a given or detected Intel code name. Construction
    /// throws NotSupportedException for any code name other than SandyBridge, IvyBridge and
    /// Haswell, including a detected Unknown.
    /// </summary>
    internal class QuickBoostIntelBclk
    {
        public QuickBoostIntelBclk()
            : this(Norrano.Processor.Intel.IntelCodeNames.Unknown)
        {
        }

        public QuickBoostIntelBclk(Norrano.Processor.Intel.IntelCodeNames codeName)
        {
            Norrano.Processor.ProcessorVendors sourceCpuManufacture = Norrano.Processor.ProcessorVendors.Intel;
            uint uiManufacture = 0;
            Norrano.Processor.Intel.IntelCodeNames cpuCodeName = Norrano.Processor.Intel.IntelCodeNames.Unknown;

            // An explicit code name skips detection; Unknown triggers detection from the processor
            // manufacturer value.
            if (codeName != Norrano.Processor.Intel.IntelCodeNames.Unknown)
            {
                cpuCodeName = codeName;
            }
            else
            {
                Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out sourceCpuManufacture, out uiManufacture);

                Norrano.Processor.Intel.IntelCPUParser.ToCodeName(uiManufacture, out cpuCodeName);
            }

            Init(cpuCodeName);
        }

        public int FrequencyK1
        {
            get;
            set;
        }

        public int FrequencyNK1
        {
            get;
            set;
        }

        public int FrequencyK2
        {
            get;
            set;
        }

        public int FrequencyNK2
        {
            get;
            set;
        }

        public int FrequencyK3
        {
            get;
            set;
        }

        public int FrequencyNK3
        {
            get;
            set;
        }

        private void Init(Norrano.Processor.Intel.IntelCodeNames cpuArchitecture)
        {
            // SandyBridge and IvyBridge get the pairs 102/101, 103/102 and 104/103; Haswell gets
            // 100 for every value.
            switch (cpuArchitecture)
            {
                case Norrano.Processor.Intel.IntelCodeNames.SandyBridge:
                case Norrano.Processor.Intel.IntelCodeNames.IvyBridge:
                    {
                        FrequencyK1 = 102;
                        FrequencyNK1 = 101;

                        FrequencyK2 = 103;
                        FrequencyNK2 = 102;

                        FrequencyK3 = 104;
                        FrequencyNK3 = 103;
                    }
                    break;
                case Norrano.Processor.Intel.IntelCodeNames.Haswell:
                    {
                        FrequencyK1 = 100;
                        FrequencyNK1 = 100;

                        FrequencyK2 = 100;
                        FrequencyNK2 = 100;

                        FrequencyK3 = 100;
                        FrequencyNK3 = 100;
                    }
                    break;
                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

    }
}
