/*
 * Maps Quick Boost levels (default plus three boost steps) onto an AMD easy-setup table of tuning
 * entries, each tagged by an application ID. The first time a level is resolved,
 * PrepareQuickBoostDataConfigs derives four boot states from the table defaults and the DDR value
 * list: BCLK, P-state ratio, CPB ratio, DDR and CPB status, with index 0 as the default state.
 * SetLevel looks up the state for the requested level, rewrites the matching entries in
 * m_ezSetupDatas and pushes the whole list back through the table manager. GetLevel reads the
 * current table values, matches them against the four states, writes a 1/0 boost-enable flag
 * through m_registryKeyManager, and reports PowerSaving when a CPU ratio sits at its range base.
 * Every path reads m_ezSetupDatas, so it must already hold the table entries.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.Utilities;
using EasyUnsignedValueConvert = Norrano.Utilities.EasyUnsignedValueConvert;

using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd {
    /// <summary>
    /// Shared AMD Quick Boost logic; the methods are virtual so a derived class can replace how
    /// states are built, matched or written.
    /// </summary>
    class QuickBoostAmdBase : QuickBoostBase {
        /// <summary>
        /// Application IDs that tag TuningConfigData entries in the easy-setup list; every read or
        /// write here selects entries by comparing ApplicationId against these values.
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
        protected const int APPID_CPB_STATUS = 20;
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
        /// Supplies the core-ratio and frequency data used to build boot states and to fill in zero
        /// values in frequency estimates.
        /// </summary>
        protected OverclockAdvancedControl m_overclockMgr;
        /// <summary>
        /// Source of the per-core ratio entries that GetLevel checks to detect the PowerSaving
        /// case.
        /// </summary>
        protected AmdCpuRatio m_cpuRatioMgr;

        protected EasySetupTableManagement m_ezSetupTableMgr;
        /// <summary>
        /// Working copy of the easy-setup entries; it is read to resolve levels and changed in
        /// place before being written back to the table.
        /// </summary>
        protected List<TuningConfigData> m_ezSetupDatas;

        /// <summary>
        /// Boot states indexed by level number: 0 is default and 1 to 3 are the boost levels; it is
        /// built lazily whenever it is found empty.
        /// </summary>
        protected List<AmdQuickBoostDataConfig> m_quickBoostConfigs = null;

        public QuickBoostAmdBase()
            : base() {
            m_quickBoostConfigs = new List<AmdQuickBoostDataConfig>();
        }

        public int XmpMode {
            get;
            protected set;
        }

        public int MemorySpeed {
            get;
            protected set;
        }

        // Set new Quick Boost level.
        public override void SetLevel(QuickBoostLevels newLevel) {
            // Does nothing when Quick Boost is unsupported; any exception from building or writing
            // the new state reaches the caller.
            if (!IsSupport) {
                return;
            }

            try {
                UpdateNewLevel(newLevel);
            }
            catch {
                throw;
            }
        }

        // Get current Quick Boost level.
        public override void GetLevel(out QuickBoostLevels pLevel) {
            // Undefined is preset so an unsupported platform, or any exception during matching
            // (including an empty m_ezSetupDatas), yields Undefined rather than a throw.
            pLevel = QuickBoostLevels.Undefined;
            if (!IsSupport) {
                return;
            }

            try {
                RetrieveCurrentLevel(out pLevel);
            }
            catch {
                pLevel = QuickBoostLevels.Undefined;
            }
        }

        // Get targeted CPU frequency estimation.
        public override void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency) {
            // Any failure, such as a missing core-ratio entry in the fallback path, is reported as
            // 0 instead of an exception.
            pFrequency = 0f;

            try {
                RetrieveCpuFrequencyEstermation(level, out pFrequency);
            }
            catch {
                pFrequency = 0f;
            }
        }

        // Get original CPU frequency estimation.
        public override void GetOriginalCpuFrequency(out float pFrequency) {
            // The Default level resolves to boot state 0, and its ratio fallback uses the
            // core-ratio default rather than the current value.
            pFrequency = 0f;

            try {
                RetrieveCpuFrequencyEstermation(QuickBoostLevels.Default, out pFrequency);
            }
            catch {
                pFrequency = 0f;
            }
        }

        // Set new Quick Boost level in run-time.
        // This function does not support in AMD projects.
        public override void SetLevel_RealTime(QuickBoostLevels newLevel) {
            ;
        }
        #region Protected fucntions
        /// <summary>
        /// Resolves the target state for the level, adjusts it, stores it in m_ezSetupDatas, and
        /// then writes the whole list to the table; the store must come first because the table
        /// write converts that list.
        /// </summary>
        protected virtual void UpdateNewLevel(QuickBoostLevels newlevel) {
            uint uiBclk = 0, uiRatio = 0, uiXMP = 0, uiMemory = 0, uiGFX = 0, uiCPBStatus = 0;

            try {
                RetrievePrimaryFrequency(newlevel, out uiBclk, out uiRatio, out uiXMP, out uiMemory, out uiGFX, out uiCPBStatus);

                // The XMP value read from the table is discarded, so every level write sends XMP
                // 0.
                uiXMP = 0;

                // A ratio of 0 makes UpdateEasySetupDatas write 0 to the ratio and per-core
                // entries, which is how the Default level is expressed.
                if (newlevel == QuickBoostLevels.Default) {
                    uiRatio = 0;
                }

                // This six-value overload writes the single P-state ratio into every per-core
                // entry; the separate CPB ratio is not passed on.
                UpdateEasySetupDatas(uiBclk, uiRatio, uiXMP, uiMemory, uiGFX, uiCPBStatus, ref m_ezSetupDatas);
                UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Convenience form that resolves a level but drops the CPB ratio.
        /// </summary>
        protected virtual void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus) {
            uint pCPBRatio = 0;

            RetrievePrimaryFrequency(level, out pBclk, out pRatio, out pCPBRatio, out pXMP, out pMemory, out pGFX, out pCPBStatus);
        }

        /// <summary>
        /// Core lookup from level to boot state; the outputs start at 100, 8 and 8 for BCLK and
        /// ratios, and keep those values if the state lookup throws.
        /// </summary>
        protected virtual void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pCPBRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus) {
            int iQuickboostLevel = 0;
            uint uiXMP = 0, uiGFX = 0;

            pBclk = 100;
            pRatio = 8;
            pCPBRatio = 8;
            pXMP = 0;
            pMemory = 0;
            pGFX = 0;
            pCPBStatus = 0;

            // Levels other than One, Two and Three (Default, PowerSaving, Undefined) all map to
            // boot state 0.
            switch (level) {
                case QuickBoostLevels.One:
                    iQuickboostLevel = 1;
                    break;
                case QuickBoostLevels.Two:
                    iQuickboostLevel = 2;
                    break;
                case QuickBoostLevels.Three:
                    iQuickboostLevel = 3;
                    break;
                default:
                    break;
            }

            // retrieve XMP and GFX
            foreach (TuningConfigData data in m_ezSetupDatas) {
                if (data.ApplicationId == APPID_DDR_XMP) {
                    uiXMP = data.CurrentValue;
                }

                if (data.ApplicationId == APPID_GFX_RATIO) {
                    uiGFX = data.CurrentValue;
                }
            }

            pXMP = uiXMP;
            pGFX = uiGFX;

            // Builds the boot states on first use; this requires m_ezSetupDatas to already hold
            // the default BCLK, ratio and DDR entries.
            if (m_quickBoostConfigs.Count == 0) {
                PrepareQuickBoostDataConfigs();
            }

            // Indexing past the end of the list throws on the first access, so the preset values
            // above all stay in place when that happens.
            try {
                pBclk = m_quickBoostConfigs[iQuickboostLevel].BCLK;
                pMemory = m_quickBoostConfigs[iQuickboostLevel].DDR;
                pCPBStatus = m_quickBoostConfigs[iQuickboostLevel].CPBStatus;

                pRatio = m_quickBoostConfigs[iQuickboostLevel].PStateRatio;
                pCPBRatio = m_quickBoostConfigs[iQuickboostLevel].CPBRatio;
            }
            catch {
            }
        }

        /// <summary>
        /// Estimates the target frequency from the boot state's BCLK and P-state ratio, replacing
        /// any zero input before applying the formula below.
        /// </summary>
        protected virtual void RetrieveCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency) {
            uint uiBclk = 0, uiRatio = 0, uiXMP = 0, uiMemory = 0, uiGFX = 0, uiCPBStatus = 0;
            float fStep = 0;

            pFrequency = 0;

            RetrievePrimaryFrequency(level, out uiBclk, out uiRatio, out uiXMP, out uiMemory, out uiGFX, out uiCPBStatus);

            if (0 == uiBclk || 0 == uiRatio) {
                uint uiTmp = 0;
                List<TuningConfigData> dataStored = new List<TuningConfigData>();

                // A zero BCLK is replaced with a fixed 10000.
                if (0 == uiBclk) {
                    m_overclockMgr.GetData(OverClockControlTypes.Frequency, ref dataStored);

                    uiTmp = 10000;
                    uiBclk = uiTmp;

                    dataStored.Clear();
                }

                // A zero ratio falls back to the first core-ratio entry: its default value for the
                // Default level and its current value otherwise. At least one entry must exist, or
                // the index access throws.
                if (0 == uiRatio) {
                    m_overclockMgr.GetData(OverClockControlTypes.Cores, ref dataStored);

                    if (QuickBoostLevels.Default == level) {
                        uiTmp = dataStored[0].DefaultValue;
                    }
                    else {
                        uiTmp = dataStored[0].CurrentValue;
                    }

                    uiRatio = uiTmp;

                    dataStored.Clear();
                }
            }

            // Scales BCLK down by 100 and the product by 1000; for example, BCLK 10000 and ratio
            // 35 give 10000/100 × 35 / 1000 = 3.5.
            fStep = uiBclk / 100f * uiRatio / 1000f;

            // Ratios of 1000 or more need a further division by 100: ratio 3500 gives 350, which
            // becomes 3.5, the same result as ratio 35.
            if (uiRatio >= 1000) {
                fStep /= 100;
            }

            // Rounded to two decimals, with halves moving away from zero.
            pFrequency = (float)Math.Round(fStep, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Works out which boot state the table currently holds and then refines the answer; it
        /// throws ArgumentException when m_ezSetupDatas is empty, which GetLevel turns into
        /// Undefined.
        /// </summary>
        protected virtual void RetrieveCurrentLevel(out QuickBoostLevels pLevel) {
            uint uiQBState;
            uint uiRatio = 0, uiBCLK = 0, uiCPBRatio = 0;
            uint uiDDR = 0;
            int iLevel = 0;

            pLevel = QuickBoostLevels.Undefined;

            if (0 == m_ezSetupDatas.Count) {
                throw (new ArgumentException());
            }

            if (m_quickBoostConfigs.Count == 0) {
                PrepareQuickBoostDataConfigs();
            }

            // The literals 1 and 9 match APPID_CPU_BCLK and APPID_DDR_RATIO; the core-1 entry
            // supplies the CPB ratio and the general ratio entry supplies the P-state ratio.
            foreach (TuningConfigData tmpData in m_ezSetupDatas) {
                if (1 == tmpData.ApplicationId) {
                    uiBCLK = tmpData.CurrentValue;
                }

                if (9 == tmpData.ApplicationId) {
                    uiDDR = tmpData.CurrentValue;
                }

                if (APPID_CPU_1C == tmpData.ApplicationId) {
                    uiCPBRatio = tmpData.CurrentValue;
                }

                if (APPID_CPU_RATIO == tmpData.ApplicationId) {
                    uiRatio = tmpData.CurrentValue;
                }
            }

            foreach (AmdQuickBoostDataConfig tmpConfig in m_quickBoostConfigs) {
                // BCLK is compared after integer division by 100, so 10050 and 10099 both match a
                // state BCLK between 10000 and 10099; the ratios and DDR must match exactly, and
                // the first matching state wins.
                if (tmpConfig.BCLK / 100 == uiBCLK / 100 && tmpConfig.PStateRatio == uiRatio && tmpConfig.CPBRatio == uiCPBRatio && tmpConfig.DDR == uiDDR) {
                    break;
                }

                iLevel++;
            }

            // When no state matches, iLevel ends equal to the list count (4 after a normal build),
            // so no case fires and pLevel stays Undefined.
            switch (iLevel) {
                case 0:
                    pLevel = QuickBoostLevels.Default;
                    break;

                case 1:
                    pLevel = QuickBoostLevels.One;
                    break;

                case 2:
                    pLevel = QuickBoostLevels.Two;
                    break;

                case 3:
                    pLevel = QuickBoostLevels.Three;
                    break;
            }

            // Only the three boost levels set the enable flag to 1; Default and Undefined both
            // write 0.
            if (pLevel == QuickBoostLevels.One || pLevel == QuickBoostLevels.Two || pLevel == QuickBoostLevels.Three) {
                uiQBState = 1;
            }
            else if (pLevel == QuickBoostLevels.Default)  {
                uiQBState = 0;
            }
            else {
                uiQBState = 0;
            }

            // The flag is written before the PowerSaving check, so it reflects the matched boot
            // state even when PowerSaving is reported.
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, uiQBState);

            List<TuningConfigData> ratioDates = new List<TuningConfigData>();

            m_cpuRatioMgr.GetRatio(ref ratioDates);

            bool bOverclockMode = false;
            // If any per-core ratio's current value equals the base of its first range,
            // PowerSaving overrides the matched level; each entry needs at least one range.
            foreach (TuningConfigData tmpData in ratioDates) {
                if (tmpData.CurrentValue == tmpData.ValueRanges[0].BaseValue) {
                    bOverclockMode = true;
                    break;
                }
            }

            if (bOverclockMode) {
                pLevel = QuickBoostLevels.PowerSaving;
            }
        }

        /// <summary>
        /// Builds the four boot states from table defaults and appends them in order 0 to 3, so
        /// list positions match level numbers; it does not clear the list first, so it runs only
        /// when the list is empty.
        /// </summary>
        protected virtual void PrepareQuickBoostDataConfigs() {
            uint uiPBusTarget = 0;
            uint BCLK = 0, PStateRatio = 0, CPBRatio = 0;
            uint DDR = 0, DDR_1 = 0, DDR_2 = 0, CPBStatus = 0;
            float fActualBCLK = 0;
            List<TuningConfigData> cpuCoreRatios = new List<TuningConfigData>();
            ControlConfigDataCollection tunningConfigs = new ControlConfigDataCollection();
            TuningConfigDataConverter tunningConfigsConverter = new TuningConfigDataConverter();
            AmdQuickBoostDataConfig bootState_0 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig bootState_1 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig bootState_2 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig bootState_3 = new AmdQuickBoostDataConfig();

            // Get control config datas
            m_overclockMgr.GetData(OverClockControlTypes.Cores, ref cpuCoreRatios);
            tunningConfigsConverter.ToControlConfigData(ref cpuCoreRatios, ref tunningConfigs);

            // Retrieve default values
            foreach (TuningConfigData data in m_ezSetupDatas) {
                if (APPID_CPU_BCLK == data.ApplicationId) {
                    BCLK = data.DefaultValue;
                }

                if (APPID_CPU_RATIO == data.ApplicationId) {
                    PStateRatio = data.DefaultValue;
                }

                if (APPID_CPU_1C == data.ApplicationId) {
                    CPBRatio = data.DefaultValue;
                }

                // DDR, DDR_1 and DDR_2 are the sorted DDR values at the default index and at one
                // and two steps below it. DefaultIndex must be at least 1, or at least 2 when DDR
                // exceeds 1067, since the sorted list is indexed directly.
                if (APPID_DDR_RATIO == data.ApplicationId) {
                    foreach (ControlConfigData configData in tunningConfigs) {
                        if (APPID_DDR_RATIO == configData.ApplicationId) {
                            RetrieveCurrentValueBySorting(data, configData.DefaultIndex, data.IsSpecialIndexBase33MHZ, ref DDR);
                            RetrieveCurrentValueBySorting(data, (configData.DefaultIndex - 1), data.IsSpecialIndexBase33MHZ, ref DDR_1);

                            // DDR_2 is filled only when DDR exceeds 1067; otherwise it stays 0.
                            // The boot-state branches that divide by DDR_2 run only for DDR of
                            // 1866 or more.
                            if (DDR > 1067) {
                                RetrieveCurrentValueBySorting(data, (configData.DefaultIndex - 2), data.IsSpecialIndexBase33MHZ, ref DDR_2);
                            }
                        }
                    }
                }
            }

            // Calculate upstream bus speed target.
            if (0 == CPBRatio) {
                uiPBusTarget = BCLK * PStateRatio;
            }
            else {
                uiPBusTarget = BCLK * ((PStateRatio + CPBRatio) / 2);
            }

            // State 0 is the unchanged default configuration with CPB status 0.
            bootState_0.BCLK = BCLK;
            bootState_0.CPBRatio = CPBRatio;
            bootState_0.PStateRatio = PStateRatio;
            bootState_0.DDR = DDR;
            bootState_0.DDR_1 = DDR_1;
            bootState_0.DDR_2 = DDR_2;
            bootState_0.CPBStatus = 0;
            m_quickBoostConfigs.Add(bootState_0);

            // At high DDR, the memory step moves down one notch and BCLK rises by the DDR/DDR_1
            // ratio plus 0.005. Example: 1866/1600 + 0.005 = 1.17125, which gives BCLK 11712 after
            // truncation, and both ratios become ceil(370000/11712) = 32.
            if (DDR >= 1866) {
                fActualBCLK = (float)(DDR / (float)DDR_1 + 0.005);
                bootState_1.BCLK = (uint)(BCLK * fActualBCLK);
                bootState_1.CPBRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_1.BCLK);
                bootState_1.PStateRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_1.BCLK);
                bootState_1.DDR = DDR_1;
            }
            else {
                // At lower DDR, state 1 adds only 500 to BCLK and keeps the default ratios and
                // DDR.
                bootState_1.BCLK = BCLK + 500;
                bootState_1.CPBRatio = CPBRatio;
                bootState_1.PStateRatio = PStateRatio;
                bootState_1.DDR = DDR;
            }
            bootState_1.CPBStatus = 1;
            m_quickBoostConfigs.Add(bootState_1);

            if (DDR >= 1866) {
                fActualBCLK = (float)(DDR / (float)DDR_2 + 0.005);
                // State 2 uses the two-step DDR ratio but takes 600 off BCLK and adds 1 to the
                // ceiling ratio, so it stays below state 3, which uses the same scale without
                // either adjustment.
                bootState_2.BCLK = (uint)(BCLK * fActualBCLK) - 600;
                bootState_2.CPBRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_2.BCLK) + 1;
                bootState_2.PStateRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_2.BCLK) + 1;
                bootState_2.DDR = DDR_2;
            }
            else {
                // Below 1866, BCLK scales by DDR/DDR_1 and is floored to a multiple of 100.
                // Example: 1600/1333 + 0.005 ≈ 1.2053, which makes 12053 and then 12000.
                fActualBCLK = (float)(DDR / (float)DDR_1 + 0.005);
                bootState_2.BCLK = (uint)((BCLK * fActualBCLK) / 100) * 100;
                bootState_2.CPBRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_2.BCLK);
                bootState_2.PStateRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_2.BCLK);
                bootState_2.DDR = DDR_1;
            }
            bootState_2.CPBStatus = 1;
            m_quickBoostConfigs.Add(bootState_2);

            if (DDR >= 1866) {
                fActualBCLK = (float)(DDR / (float)DDR_2 + 0.005);
                bootState_3.BCLK = (uint)(BCLK * fActualBCLK);
                bootState_3.CPBRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_3.BCLK);
                bootState_3.PStateRatio = (uint)Math.Ceiling(uiPBusTarget / (float)bootState_3.BCLK);
                bootState_3.DDR = DDR_2;
            }
            else {
                // State 3 at lower DDR builds on state 2: 600 more BCLK and one less on each
                // ratio, with the same DDR_1.
                bootState_3.BCLK = bootState_2.BCLK + 600;
                bootState_3.CPBRatio = bootState_2.CPBRatio - 1;
                bootState_3.PStateRatio = bootState_2.PStateRatio - 1;
                bootState_3.DDR = DDR_1;
            }
            bootState_3.CPBStatus = 1;
            m_quickBoostConfigs.Add(bootState_3);
        }

        /// <summary>
        /// Writes a resolved state into the entries in place. BCLK, ratio, DDR and GFX become 0
        /// when the value is 0 or equals the entry's default; XMP and CPB status are copied as
        /// given. Per-core entries 1 to 18 receive the P-state ratio.
        /// </summary>
        protected virtual void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas) {
            if (0 == pDestDatas.Count) {
                return;
            }

            foreach (TuningConfigData tmpData in pDestDatas) {
                if (APPID_CPU_BCLK == tmpData.ApplicationId) {
                    if (0 == iBclk || tmpData.DefaultValue == iBclk) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        // BCLK is stored as a step count from the first range's base. Example:
                        // 10500 with base 10000 and precision 100 stores 5. The entry needs at
                        // least one range.
                        tmpData.CurrentValue = (iBclk - tmpData.ValueRanges[0].BaseValue) / tmpData.ValueRanges[0].Precision;
                    }
                }

                if (APPID_CPU_RATIO == tmpData.ApplicationId) {
                    tmpData.CurrentValue = (0 == iRatio || iRatio == tmpData.DefaultValue) ? 0 : iRatio;
                }

                if ((APPID_CPU_1C == tmpData.ApplicationId) ||
                    (APPID_CPU_2C == tmpData.ApplicationId) ||
                    (APPID_CPU_3C == tmpData.ApplicationId) ||
                    (APPID_CPU_4C == tmpData.ApplicationId) ||
                    (APPID_CPU_5C == tmpData.ApplicationId) ||
                    (APPID_CPU_6C == tmpData.ApplicationId) ||
                    (APPID_CPU_7C == tmpData.ApplicationId) ||
                    (APPID_CPU_8C == tmpData.ApplicationId) ||
                    (APPID_CPU_9C == tmpData.ApplicationId) ||
                    (APPID_CPU_10C == tmpData.ApplicationId) ||
                    (APPID_CPU_11C == tmpData.ApplicationId) ||
                    (APPID_CPU_12C == tmpData.ApplicationId) ||
                    (APPID_CPU_13C == tmpData.ApplicationId) ||
                    (APPID_CPU_14C == tmpData.ApplicationId) ||
                    (APPID_CPU_15C == tmpData.ApplicationId) ||
                    (APPID_CPU_16C == tmpData.ApplicationId) ||
                    (APPID_CPU_17C == tmpData.ApplicationId) ||
                    (APPID_CPU_18C == tmpData.ApplicationId)) {
                    tmpData.CurrentValue = (0 == iRatio) ? 0 : iRatio;
                }

                if (APPID_DDR_XMP == tmpData.ApplicationId) {
                    tmpData.CurrentValue = iXMP;
                }

                if (APPID_DDR_RATIO == tmpData.ApplicationId) {
                    if (0 == iMemory || tmpData.DefaultValue == iMemory) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        tmpData.CurrentValue = iMemory;
                    }
                }

                if (APPID_GFX_RATIO == tmpData.ApplicationId) {
                    if (0 == iGFX || tmpData.DefaultValue == iGFX) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        tmpData.CurrentValue = iGFX;
                    }
                }

                if (APPID_CPB_STATUS == tmpData.ApplicationId) {
                    tmpData.CurrentValue = iCPBStatus;
                }
            }
        }

        /// <summary>
        /// Same as the six-value overload, except that the per-core entries receive the separate
        /// CPB ratio instead of the P-state ratio.
        /// </summary>
        protected virtual void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iCPBRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas) {
            if (0 == pDestDatas.Count) {
                return;
            }

            foreach (TuningConfigData tmpData in pDestDatas) {
                if (APPID_CPU_BCLK == tmpData.ApplicationId) {
                    if (0 == iBclk || tmpData.DefaultValue == iBclk) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        tmpData.CurrentValue = (iBclk - tmpData.ValueRanges[0].BaseValue) / tmpData.ValueRanges[0].Precision;
                    }
                }

                if (APPID_CPU_RATIO == tmpData.ApplicationId) {
                    tmpData.CurrentValue = (0 == iRatio || iRatio == tmpData.DefaultValue) ? 0 : iRatio;
                }

                if ((APPID_CPU_1C == tmpData.ApplicationId) ||
                    (APPID_CPU_2C == tmpData.ApplicationId) ||
                    (APPID_CPU_3C == tmpData.ApplicationId) ||
                    (APPID_CPU_4C == tmpData.ApplicationId) ||
                    (APPID_CPU_5C == tmpData.ApplicationId) ||
                    (APPID_CPU_6C == tmpData.ApplicationId) ||
                    (APPID_CPU_7C == tmpData.ApplicationId) ||
                    (APPID_CPU_8C == tmpData.ApplicationId) ||
                    (APPID_CPU_9C == tmpData.ApplicationId) ||
                    (APPID_CPU_10C == tmpData.ApplicationId) ||
                    (APPID_CPU_11C == tmpData.ApplicationId) ||
                    (APPID_CPU_12C == tmpData.ApplicationId) ||
                    (APPID_CPU_13C == tmpData.ApplicationId) ||
                    (APPID_CPU_14C == tmpData.ApplicationId) ||
                    (APPID_CPU_15C == tmpData.ApplicationId) ||
                    (APPID_CPU_16C == tmpData.ApplicationId) ||
                    (APPID_CPU_17C == tmpData.ApplicationId) ||
                    (APPID_CPU_18C == tmpData.ApplicationId)) {
                    tmpData.CurrentValue = (0 == iCPBRatio) ? 0 : iCPBRatio;
                }

                if (APPID_DDR_XMP == tmpData.ApplicationId) {
                    tmpData.CurrentValue = iXMP;
                }

                if (APPID_DDR_RATIO == tmpData.ApplicationId) {
                    if (0 == iMemory || tmpData.DefaultValue == iMemory) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        tmpData.CurrentValue = iMemory;
                    }
                }

                if (APPID_GFX_RATIO == tmpData.ApplicationId) {
                    if (0 == iGFX || tmpData.DefaultValue == iGFX) {
                        tmpData.CurrentValue = 0;
                    }
                    else {
                        tmpData.CurrentValue = iGFX;
                    }
                }

                if (APPID_CPB_STATUS == tmpData.ApplicationId) {
                    tmpData.CurrentValue = iCPBStatus;
                }
            }
        }

        /// <summary>
        /// Reloads the list by appending each control group in turn; on any failure the list is
        /// emptied, so callers see either all groups or none.
        /// </summary>
        protected virtual void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas) {
            if (pEasySetupDatas.Count > 0) {
                pEasySetupDatas.Clear();
            }

            try {
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.CPBStatus, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);

                m_ezSetupTableMgr.GetData(EasySetupControlTypes.XMP, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);

                m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);
            }
            catch {
                if (pEasySetupDatas.Count > 0) {
                    pEasySetupDatas.Clear();
                }
            }
        }

        /// <summary>
        /// The same converted list is passed for every control type; any exception reaches
        /// SetLevel's caller, possibly after some types have already been written.
        /// </summary>
        protected virtual void UpdateEasySetupTable(ref List<TuningConfigData> pEasySetupDatas) {
            try {
                // Prepare input data to match driver's data structure
                List<SaveTunningConfigData> saveSetupData = new List<SaveTunningConfigData>();
                TuningConfigDataConverter converter = new TuningConfigDataConverter();

                converter.ToSaveTunningConfigData(ref pEasySetupDatas, ref saveSetupData);

                // Apply data to EZ Setup table
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.Ratio, ref saveSetupData);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.CPBStatus, ref saveSetupData);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.BCLK, ref saveSetupData);

                m_ezSetupTableMgr.SetData(EasySetupControlTypes.XMP, ref saveSetupData);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.Voltage, ref saveSetupData);
                m_ezSetupTableMgr.SetData(EasySetupControlTypes.GFX, ref saveSetupData);
            }
            catch {
                throw;
            }
        }
        #endregion

        #region Sub functions
        /// <summary>
        /// Returns the value at a flat index across all ranges. A range with increment 0, or with
        /// base equal to maximum, counts as one value; other ranges are stepped from base to
        /// maximum. Example: a fixed 5 followed by 10..20 step 5 gives index 0 = 5, 2 = 15 and 4 =
        /// 0, since an index past the end leaves the 0 preset.
        /// </summary>
        private void RetrieveCurrentValue(TuningConfigData dataSource, int currentValueIndex, ref uint pCurrentValue) {
            int iCurrentIndex = 0;
            bool bAppointedValue = false;
            int iMax = 0, iIncrement = 0;

            pCurrentValue = 0;

            foreach (TuningValueRange range in dataSource.ValueRanges) {
                if (0 == range.Increment || range.BaseValue == range.MaximumValue) {
                    if (iCurrentIndex != currentValueIndex) {
                        ++iCurrentIndex;
                    }
                    else {
                        pCurrentValue = range.BaseValue;
                        bAppointedValue = true;
                    }
                }
                else {
                    int iBase = EasyUnsignedValueConvert.ToInt32(range.BaseValue);
                    iMax = EasyUnsignedValueConvert.ToInt32(range.MaximumValue);
                    iIncrement = EasyUnsignedValueConvert.ToInt32(range.Increment);

                    for (int iLoop = iBase; iLoop <= iMax; iLoop += iIncrement) {
                        if (iCurrentIndex != currentValueIndex) {
                            ++iCurrentIndex;
                        }
                        else {
                            pCurrentValue = (uint)iLoop;
                            bAppointedValue = true;
                            break;
                        }
                    }
                }

                if (bAppointedValue) {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the value at an index in the ascending list of distinct values from all ranges
        /// that have a nonzero maximum. Empty ranges yield 0; an index outside the list throws.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, ref uint pCurrentValue) {
            pCurrentValue = 0;

            if (0 == dataSource.ValueRanges.Count) {
                return;
            }

            List<uint> identityData = new List<uint>();
            foreach (TuningValueRange range in dataSource.ValueRanges) {
                if (0 != range.MaximumValue) {
                    for (uint iValue = range.BaseValue; iValue <= range.MaximumValue; iValue += range.Increment) {
                        if (bSpecialIndexBase33MHZ) {
                            // With the special flag, a value ending in 2, 6 or 9 is raised by 1
                            // (for example 32 becomes 33). Because the loop variable itself is
                            // changed, later steps continue from the raised value.
                            if ((iValue % 10 == 2) || (iValue % 10 == 6) || (iValue % 10 == 9)) {
                                iValue += 1;
                            }
                        }

                        // Only values not already present are added, so overlapping ranges add
                        // each value once.
                        if ((identityData.Count <= 0 || identityData.IndexOf(iValue) == -1)) {
                            identityData.Add(iValue);
                        }

                        // An increment of 0 would loop forever, so such a range adds just its base
                        // value.
                        if (0 == range.Increment) {
                            break;
                        }
                    }
                }
            }

            // Retrieve current value index after sorting list.
            identityData.Sort();

            pCurrentValue = identityData[currentValueIndex];
        }
        #endregion
    }
}
