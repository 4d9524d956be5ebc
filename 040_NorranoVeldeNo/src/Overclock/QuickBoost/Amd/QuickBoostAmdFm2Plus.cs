/*
 * Implements quick boost levels for FM2+ boards by deriving four fixed configurations from the
 * setup table's default BCLK, CPU ratio, cache multiplier and memory speed steps. The four
 * configurations are Default plus three boost levels. RetrieveCurrentLevel compares the current
 * setup values against these configurations to report which level is active. It also records an
 * enable flag in the registry and reports Default whenever the ratio manager still shows a base
 * value. UpdateEasySetupDatas converts a chosen level's numbers back into setup item values. The
 * inherited fields m_ezSetupDatas and m_quickBoostConfigs are shared state: the configuration list
 * is built lazily, once, and its order is the level index.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    internal class QuickBoostAmdFm2Plus : QuickBoostAmdBase
    {
        #region Public methods
        public QuickBoostAmdFm2Plus()
            : this(null)
        {
        }

        /// <summary>
        /// Failures during setup are caught so the object reports IsSupport false instead of
        /// throwing from the constructor.
        /// </summary>
        public QuickBoostAmdFm2Plus(OverclockAdvancedControl oOverclockMamager)
        {
            try
            {
                InitObjects(oOverclockMamager);
            }
            catch
            {
                IsSupport = false;
            }
        }

        /// <summary>
        /// Wraps RetrieveCurrentLevel so that any exception, including one from building the level
        /// configurations, is reported as Unknow instead of propagating.
        /// </summary>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            try
            {
                RetrieveCurrentLevel(out pLevel);
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }
        #endregion

        #region For internal use by class QuickBoostAmdBase
        /// <summary>
        /// Matches current setup values against the prepared configurations by position. Index 0 is
        /// Default and indexes 1 to 3 are levels One to Three. When nothing matches, the index ends
        /// equal to the list count (4), the switch sets nothing, and the level stays Unknow.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            int iEnable = 0;
            uint iDDR = 0;
            uint iBclk = 0;
            uint iCpbRatio = 0;
            uint iCpbStatus = 0;

            int iIndex = 0;
            pLevel = QuickBoostLevels.Unknow;

            // Without a loaded setup table there is nothing to compare, so the level is left
            // Unknow and the registry is not written.
            if (m_ezSetupDatas.Count == 0)
            {
                return;
            }

            if (m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }

            // If an application ID appears more than once, the last entry's current value wins.
            foreach (TuningConfigData tcdData in m_ezSetupDatas)
            {
                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.BCLKFrequency)
                {
                    iBclk = tcdData.CurrentValue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.CPURatio)
                {
                    iCpbRatio = tcdData.CurrentValue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.TargetSpeed)
                {
                    iDDR = tcdData.CurrentValue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.CPBStatus)
                {
                    iCpbStatus = tcdData.CurrentValue;
                }
            }

            foreach (AmdQuickBoostDataConfig qbcConfig in m_quickBoostConfigs)
            {
                // BCLK is compared in units of 100 by integer division, so for example 11480 and
                // 11450 both give 114 and match. The loop breaks only when the DDR also matches or
                // the configuration's DDR is 0. A configuration that matches on BCLK, ratio and
                // CPB status but has a different non-zero DDR still advances the index.
                if ((((qbcConfig.BCLK / 100) == (iBclk / 100))) && (qbcConfig.PStateRatio == iCpbRatio) && (qbcConfig.CPBStatus == iCpbStatus))
                {                   
                    if (qbcConfig.DDR == iDDR)
                    {
                        break;
                    }
                    if (qbcConfig.DDR == 0)
                    {
                        break;
                    }
                }

                iIndex++;
            }
           
            switch (iIndex)
            {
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


            // Unknow leaves iEnable at its initial 0, the same value written for Default.
            if (pLevel == QuickBoostLevels.One || 
                pLevel == QuickBoostLevels.Two || 
                pLevel == QuickBoostLevels.Three)
            {
                iEnable = 1;
            }

            if (pLevel == QuickBoostLevels.Default)
            {
                iEnable = 0;
            }

            // The registry flag is written from the matched level before the ratio check below, so
            // the flag can be 1 while the method still returns Default.
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, (uint)iEnable);

            //Solve OC level Insane and High resolution
            List<TuningConfigData> tsDatasRatio = new List<TuningConfigData>();
            m_cpuRatioMgr.GetRatio(ref tsDatasRatio);
            bool bFindDefValueInRatio = false;
            foreach (TuningConfigData tcdInfo in tsDatasRatio)
            {
                if (tcdInfo.CurrentValue == tcdInfo.ValueRanges[0].BaseValue)
                {
                    bFindDefValueInRatio = true;
                    break;
                }
            }

            // Any ratio entry whose current value equals its first range's base value forces the
            // reported level to Default, overriding the configuration match.
            if (bFindDefValueInRatio)
            {
                pLevel = QuickBoostLevels.Default;
            }
        }

        /// <summary>
        /// Appends four configurations in level order, so it must run only while
        /// m_quickBoostConfigs is empty. All numbers come from default values, not current ones.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            uint iCpuFrequency = 0;
            uint iBclk = 0;
            uint iCpuRatio = 0;
            uint iCpuCache = 0;
            uint iTargetSpeed = 0;
            uint iDDR_1 = 0;
            uint iDDR_2 = 0;
            float fDDR = 0.0f;
            List<TuningConfigData> tempDatas = new List<TuningConfigData>();
            ControlConfigDataCollection ccdcData = new ControlConfigDataCollection();
            TuningConfigDataConverter tcdConverter = new TuningConfigDataConverter();

            AmdQuickBoostDataConfig QbConfigLevel1 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig QbConfigLevel2 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig QbConfigLevel3 = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig QbConfigLevel4 = new AmdQuickBoostDataConfig();


            //For current status
            m_overclockMgr.GetData(OverClockControlTypes.Memory, ref tempDatas);
            // The memory control data supplies DefaultIndex, the position of the default memory
            // speed among the sorted TargetSpeed values.
            tcdConverter.ToControlConfigData(ref tempDatas, ref ccdcData);

            foreach (TuningConfigData tcd in m_ezSetupDatas)
            {
                if (tcd.ApplicationId == (uint)SetupItemApplicationIDs.BCLKFrequency)
                {
                    iBclk = tcd.DefaultValue;
                }

                if (tcd.ApplicationId == (uint)SetupItemApplicationIDs.CPUCacheMultiplier)
                {
                    iCpuCache = tcd.DefaultValue;
                }

                if (tcd.ApplicationId == (uint)SetupItemApplicationIDs.CPURatio)
                {
                    iCpuRatio = tcd.DefaultValue;
                }
               
                if (tcd.ApplicationId == (uint)SetupItemApplicationIDs.TargetSpeed)
                {
                    foreach (ControlConfigData ccd in ccdcData)
                    {
                        if (ccd.ApplicationId == (uint)SetupItemApplicationIDs.TargetSpeed)
                        {
                            // The default speed sits at DefaultIndex, and DDR_1 and DDR_2 are the
                            // values one and two positions below it. DDR_2 is read only when the
                            // default speed exceeds 1067, otherwise it stays 0. An index below
                            // zero throws, which GetLevel turns into Unknow.
                            RetrieveCurrentValueBySorting(tcd, ccd.DefaultIndex, tcd.IsSpecialIndexBase33MHZ, out iTargetSpeed);
                            RetrieveCurrentValueBySorting(tcd, ccd.DefaultIndex - 1, tcd.IsSpecialIndexBase33MHZ, out iDDR_1);
                            if (iTargetSpeed > 1067)
                            {
                                RetrieveCurrentValueBySorting(tcd, ccd.DefaultIndex - 2, tcd.IsSpecialIndexBase33MHZ, out iDDR_2);
                            }

                        }
                    }
                }
            }

            // The reference CPU frequency uses the CPU ratio alone, or the integer average of
            // ratio and cache multiplier. For example, BCLK 10000 with ratio 38 and cache 0 gives
            // 380000. With cache 36 the average is (38+36)/2 = 37, giving 370000.
            if (iCpuCache == 0)
            {
                iCpuFrequency = iBclk * iCpuRatio;
            }
            else
            {
                iCpuFrequency = iBclk * ((iCpuRatio + iCpuCache) / 2);
            }

            QbConfigLevel1.BCLK = iBclk;
            QbConfigLevel1.CPBRatio = iCpuRatio;
            QbConfigLevel1.PStateRatio = iCpuRatio;
            QbConfigLevel1.DDR = iTargetSpeed;
            QbConfigLevel1.DDR_1 = iDDR_1;
            QbConfigLevel1.DDR_2 = iDDR_2;
            // CPBStatus 0 marks the Default configuration. Every boost level below sets it to 1,
            // and RetrieveCurrentLevel also compares it.
            QbConfigLevel1.CPBStatus = 0;
            m_quickBoostConfigs.Add(QbConfigLevel1);

            //For Boost level configurations
            if (iTargetSpeed >= 1866)
            {
                // Raising BCLK by the ratio of adjacent memory speeds keeps memory at the next
                // lower step. For example, with 2133 over 1866 the ratio is about 1.1431, plus
                // 0.005 gives 1.1481, so BCLK 10000 becomes 11480. The CPU ratio is then
                // floor(380000/11480) = 33, which holds the CPU frequency at or below the default.
                fDDR = (float)(iTargetSpeed / (float)iDDR_1 + 0.005);
                QbConfigLevel2.BCLK = (uint)(iBclk * fDDR);
                QbConfigLevel2.CPBRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel2.BCLK);
                QbConfigLevel2.PStateRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel2.BCLK);
                QbConfigLevel2.DDR = iDDR_1;
            }
            else
            {
                // Below 1866 the second level only adds 500 to BCLK and keeps the default memory
                // speed. It uses the cache multiplier as the CPB ratio.
                QbConfigLevel2.BCLK = iBclk + 500;
                QbConfigLevel2.CPBRatio = iCpuCache;
                QbConfigLevel2.PStateRatio = iCpuRatio;
                QbConfigLevel2.DDR = iTargetSpeed;
            }
            QbConfigLevel2.CPBStatus = 1;
            m_quickBoostConfigs.Add(QbConfigLevel2);

            //For Xtreme level configurations  
            if (iTargetSpeed >= 1866)
            {
                fDDR = (float)(iTargetSpeed / (float)iDDR_2 + 0.005);
                // This level uses the two-step memory ratio but subtracts 600 from BCLK, giving a
                // milder BCLK than the fourth level's.
                QbConfigLevel3.BCLK = (uint)(iBclk * fDDR) - 600;
                QbConfigLevel3.CPBRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel3.BCLK);
                QbConfigLevel3.PStateRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel3.BCLK);
                QbConfigLevel3.DDR = iDDR_2;
            }
            else
            {
                fDDR = (float)(iTargetSpeed / (float)iDDR_1 + 0.005);
                // The BCLK is rounded down to a multiple of 100 and the ratio raised by one. For
                // example, with 1600 over 1333 (about 1.2003, plus 0.005 gives 1.2053), BCLK 10000
                // becomes 12053, then 12000. The ratio is floor(380000/12000) + 1 = 32.
                QbConfigLevel3.BCLK = (uint)(iBclk * fDDR / 100f) * 100;
                QbConfigLevel3.CPBRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel3.BCLK) + 1;
                QbConfigLevel3.PStateRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel3.BCLK) + 1;
                QbConfigLevel3.DDR = iDDR_1;
            }
            QbConfigLevel3.CPBStatus = 1;
            m_quickBoostConfigs.Add(QbConfigLevel3);

            //For Insane level configurations  
            if (iTargetSpeed >= 1866)
            {
                fDDR = (float)(iTargetSpeed / (float)iDDR_2 + 0.005);
                QbConfigLevel4.BCLK = (uint)(iBclk * fDDR);
                QbConfigLevel4.CPBRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel4.BCLK);
                QbConfigLevel4.PStateRatio = (uint)System.Math.Floor(iCpuFrequency / (float)QbConfigLevel4.BCLK);
                QbConfigLevel4.DDR = iDDR_2;
            }
            else
            {
                // The fourth level is built from the third: 600 more BCLK and one ratio step less.
                // For example, 12000 and 32 become 12600 and 31.
                QbConfigLevel4.BCLK = QbConfigLevel3.BCLK + 600;
                QbConfigLevel4.CPBRatio = QbConfigLevel3.CPBRatio - 1;
                QbConfigLevel4.PStateRatio = QbConfigLevel3.PStateRatio - 1;
                QbConfigLevel4.DDR = iDDR_1;
            }
            QbConfigLevel4.CPBStatus = 1;
            m_quickBoostConfigs.Add(QbConfigLevel4);
        }

        /// <summary>
        /// Writes a level's values into the given setup items, matching each item by application
        /// ID. Each matched item ends its iteration with continue, so it is set at most once per
        /// pass.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk,
                                                    uint iRatio,
                                                    uint iXMP,
                                                    uint iMemory,
                                                    uint iGFX,
                                                    uint iCPBStatus,
                                                    ref List<TuningConfigData> pDestDatas)
        {
            bool bIsNoneLevel = false;
            if (pDestDatas.Count == 0)
            {
                return;
            }

            foreach (TuningConfigData tcdData in pDestDatas)
            {
                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.BCLKFrequency)
                {
                    // A BCLK of 0 or equal to the default is stored as 0 and marks the call as the
                    // Default level. Otherwise the value becomes a step index, for example (11480
                    // - 10000) / 100 = 14 with integer truncation.
                    if ((iBclk == 0) || (iBclk == tcdData.DefaultValue))
                    {
                        tcdData.CurrentValue = 0;
                        bIsNoneLevel = true;
                    }
                    else
                    {
                        tcdData.CurrentValue = (iBclk - tcdData.ValueRanges[0].BaseValue) / tcdData.ValueRanges[0].Precision;
                    }

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.CPUCacheMultiplier)
                {
                    // The Default-level flag only affects ratio items that come after the BCLK
                    // item in the list. Earlier ones already received iRatio.
                    tcdData.CurrentValue = bIsNoneLevel ? 0 : iRatio;

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.CPURatio)
                {
                    tcdData.CurrentValue = bIsNoneLevel ? 0 : iRatio;

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.TurboMode)
                {
                    tcdData.CurrentValue = 0;

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.Memory_SPDSelection)
                {
                    tcdData.CurrentValue = iXMP;
                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.TargetSpeed)
                {
                    // Memory speed and timing mode follow the same rule as BCLK: 0 or the default
                    // value is written as 0, and anything else is written unchanged.
                    if ((iMemory == 0) || (iMemory == tcdData.DefaultValue))
                    {
                        tcdData.CurrentValue = 0;
                    }
                    else
                    {
                        tcdData.CurrentValue = iMemory;
                    }

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.Memory_TimingMode)
                {
                    if ((iGFX == 0) || (iGFX == tcdData.DefaultValue))
                    {
                        tcdData.CurrentValue = 0;
                    }
                    else
                    {
                        tcdData.CurrentValue = iGFX;
                    }

                    continue;
                }

                if (tcdData.ApplicationId == (uint)SetupItemApplicationIDs.CPBStatus)
                {
                    tcdData.CurrentValue = iCPBStatus;
                    continue;
                }
            }
        }
        #endregion      
        
        
        #region Private methods
        /// <summary>
        /// The setup table is loaded and the XMP information read during construction. So
        /// m_ezSetupDatas is normally filled before RetrieveCurrentLevel runs, and IsSupport is
        /// always true unless something here throws.
        /// </summary>
        private void InitObjects(OverclockAdvancedControl oOverclockMamager)
        {
            int iXmpMode = 0;
            int iMemorySpeed = 0;

            m_overclockMgr = ((oOverclockMamager != null) ? oOverclockMamager : new OverclockAdvancedControl());
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatio(m_ezSetupTableMgr);
            m_ezSetupDatas = new List<TuningConfigData>();

            Unlocked = true;

            RetrieveEasySetupTable(ref m_ezSetupDatas);
            RetrieveXMPInfos(out iXmpMode, out iMemorySpeed);
            XmpMode = iXmpMode;
            MemorySpeed = iMemorySpeed;

            IsSupport = CheckSupportStatus();
        }

        private bool CheckSupportStatus()
        {
            return true;
        }

        /// <summary>
        /// Expands every range with a non-zero maximum into its individual values, merges them
        /// without duplicates, sorts them ascending and returns the element at the given index. An
        /// index outside the list throws instead of returning 0. Only an empty ValueRanges list
        /// leaves the result 0.
        /// </summary>
        private void RetrieveCurrentValueBySorting(TuningConfigData dataSource, int currentValueIndex, bool bSpecialIndexBase33MHZ, out uint pCurrentValue)
        {
            pCurrentValue = 0;
            if (dataSource.ValueRanges.Count == 0)
            {
                return;
            }

            List<uint> arrIndex = new List<uint>();
            foreach (TuningValueRange tvrRange in dataSource.ValueRanges)
            {
                if (tvrRange.MaximumValue != 0)
                {
                    for (uint iIndex = tvrRange.BaseValue; iIndex <= tvrRange.MaximumValue; iIndex += tvrRange.Increment)
                    {
                        if (bSpecialIndexBase33MHZ)
                        {
                            // create value 133,333,633,666 etc
                            if (iIndex % 10 == 2 || iIndex % 10 == 6 || iIndex % 10 == 9)
                            {
                                ++iIndex;
                            }
                        }

                        if ((arrIndex.Count <= 0) || (arrIndex.IndexOf(iIndex) == -1))
                        {
                            arrIndex.Add(iIndex);
                        }

                        // A zero-increment range gives a single value.
                        if (tvrRange.Increment == 0)
                        {
                            break;
                        }
                    }
                }
            }

            arrIndex.Sort();
            // The index is a position in the merged and sorted list, not within any single range.
            pCurrentValue = arrIndex[currentValueIndex];
        }
        #endregion
    }
}
