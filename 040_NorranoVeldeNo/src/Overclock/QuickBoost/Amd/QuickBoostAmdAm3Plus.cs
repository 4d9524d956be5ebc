/*
 * Maps AMD quick-boost levels onto base clock, P-state ratio and core ratio values held in
 * easy-setup tuning data. Construction loads that data and decides support from the ratio's
 * headroom. A four-entry level table is built lazily from the data's default values, and an
 * entry's position in the list is its level: 0 is Default, 1 to 3 are One to Three. Reading the
 * level matches current values against that table and records the enabled state in the registry.
 * Setting a level takes the entry's values, writes them into m_ezSetupDatas and then pushes that
 * list to the easy-setup table.
 */
using System;
using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Amd
{
    internal class QuickBoostAmdAm3Plus : QuickBoostAmdBase
    {
        #region Constructor
        /// <summary>
        /// Passing null makes InitObjects create its own OverclockAdvancedControl.
        /// </summary>
        public QuickBoostAmdAm3Plus() : this(null) { }

        public QuickBoostAmdAm3Plus(OverclockAdvancedControl oOverclockMamager)
        {
            try
            {
                InitObjects(oOverclockMamager);
            }
            catch
            {
                // Any failure while loading the table or the XMP information marks the instance
                // unsupported instead of letting the constructor throw, so GetLevel then reports
                // Unknow.
                IsSupport = false;
            }
        }
        #endregion

        #region [Public] Method
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;
            // Unsupported instances never touch the table or the registry here.
            if (!IsSupport) return;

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

        #region Protected Method
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint iBclk, iRatio, iXMP, iCPBStatus, iMem, iGFX, iReserved;
            iBclk = iRatio = iXMP = iCPBStatus = iMem = iGFX = iReserved = 0u;

            // Gets the target values for the level, overrides some of them, writes them into
            // m_ezSetupDatas and then writes that list to the table; the table update depends on
            // the list having been updated first.
            try
            {
                //Get target data(BCLK,Ratio)-By Level
                RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iCPBStatus, out iMem, out iGFX, out iReserved);
                iCPBStatus = 0u;

                if (newlevel == QuickBoostLevels.Default)
                {
                    // Zeroing base clock, XMP and ratio for Default makes the data update write 0
                    // to those entries instead of explicit values.
                    iBclk = 0u; iXMP = 0u; iRatio = 0u;
                }

                //Update m_ezSetupDatas
                UpdateEasySetupDatas(iBclk, iRatio, iXMP, iCPBStatus, iMem, iGFX, iReserved, ref m_ezSetupDatas);

                //Update EasySetupTable
                UpdateEasySetupTable(ref m_ezSetupDatas);
            }
            catch
            {
                throw;
            }
        }


        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX, out uint pCPBStatus)
        {
            // The base clock of 100 and ratio of 8 set below stay in place when the level lookup
            // in the try block fails.
            int qsIndex = 0;
            uint xmpVal, gfxVal;
            xmpVal = gfxVal = 0u;

            //Default
            pBclk = 100u;
            pRatio = 8u;
            pXMP = 0u;
            pMemory = 0u;
            pGFX = 0u;
            pCPBStatus = 0u;

            // Default and any level not listed keep qsIndex 0, which selects the first table
            // entry, built from the default values.
            switch (level)
            {
                case QuickBoostLevels.One: qsIndex = 1; break;
                case QuickBoostLevels.Two: qsIndex = 2; break;
                case QuickBoostLevels.Three: qsIndex = 3; break;
            }

            //Retrieve XMP mode, GraphicsCoreFrequency from m_ezSetupDatas
            foreach (TuningConfigData data in m_ezSetupDatas)
            {
                // XMP and graphics frequency are not level-dependent, so the current values are
                // carried over; if several entries match, the last one wins.
                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.XMP_Mode)
                {
                    xmpVal = data.CurrentValue;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Gfx_Freqency)
                {
                    gfxVal = data.CurrentValue;
                }
            }

            pXMP = xmpVal;
            pGFX = gfxVal;

            //Retrieve by level
            if (m_quickBoostConfigs.Count == 0)
                PrepareQuickBoostDataConfigs();

            // The table is built only when it is empty because PrepareQuickBoostDataConfigs
            // appends; an index past its end throws, is caught, and leaves the earlier defaults in
            // the outputs.
            try
            {
                pBclk = m_quickBoostConfigs[qsIndex].BCLK;
                pMemory = m_quickBoostConfigs[qsIndex].DDR;
                pCPBStatus = m_quickBoostConfigs[qsIndex].CPBStatus;
                // A zero core ratio means the entry has no separate boost ratio, so the P-state
                // ratio is used; for example, CPBRatio 0 and PStateRatio 200 yield 200.
                if (0u == m_quickBoostConfigs[qsIndex].CPBRatio)
                    pRatio = m_quickBoostConfigs[qsIndex].PStateRatio;
                else
                    pRatio = m_quickBoostConfigs[qsIndex].CPBRatio;
            }
            catch { }
        }

        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            int iQBEnableStatus = 0;
            uint iBclk = 0;
            uint iGivenRatio = 0;
            uint iGivenCPBRatio = 0;
            int iLevel = 0;

            pLevel = QuickBoostLevels.Unknow;
            // With no tuning data there is nothing to compare, so the level stays Unknow and the
            // registry is not written.
            if (m_ezSetupDatas.Count == 0)
                return;

            if (m_quickBoostConfigs.Count == 0)
                PrepareQuickBoostDataConfigs();

            //Retrieve BCLK,Ratio
            foreach (TuningConfigData data in m_ezSetupDatas)
            {
                // Reads the current base clock, core ratio and P-state ratio; later duplicates
                // overwrite earlier ones.
                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Base_Freq)
                {
                    iBclk = data.CurrentValue;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.CPU_CORE_RATIO)
                {
                    iGivenCPBRatio = data.CurrentValue;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Display_Core_Ratio)
                {
                    iGivenRatio = data.CurrentValue;
                }
            }

            //Retrieve by level
            foreach (AmdQuickBoostDataConfig oneConfig in m_quickBoostConfigs)
            {
                // Base clocks are compared after integer division by 100, so 200 and 250 both give
                // 2 and match, while all ratios must match exactly.
                if (((oneConfig.BCLK / 100) == (iBclk / 100)) &&
                    (oneConfig.PStateRatio == iGivenRatio) &&
                    (oneConfig.CPBRatio == iGivenCPBRatio))
                {
                    break;
                }

                // iLevel ends as the index of the first matching entry; with no match it equals
                // the table size, 4 after a single build, which no case handles, leaving Unknow.
                iLevel++;
            }

            switch (iLevel)
            {
                case 0: pLevel = QuickBoostLevels.Default; break;
                case 1: pLevel = QuickBoostLevels.One; break;
                case 2: pLevel = QuickBoostLevels.Two; break;
                case 3: pLevel = QuickBoostLevels.Three; break;
            }

            if ((QuickBoostLevels.One == pLevel) || (QuickBoostLevels.Two == pLevel) || (QuickBoostLevels.Three == pLevel))
            {
                iQBEnableStatus = 0x1;
            }

            if (QuickBoostLevels.Default == pLevel)
            {
                iQBEnableStatus = 0x0;
            }

            // Unknow keeps the status at 0, so the registry records disabled for both Default and
            // an unmatched state.
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_ENABLE_NAME, (uint)iQBEnableStatus);

        }

        /// <summary>
        /// Appends four entries in level order, Default, One, Two and Three, all derived from the
        /// tuning data's default values; memory and CPB status are always 0.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            uint iBCLK = 0u;
            uint iPSateRatio = 0u;
            uint iCPBRatio = 0u;

            List<TuningConfigData> cpuDatas = new List<TuningConfigData>();
            ControlConfigDataCollection controlData = new ControlConfigDataCollection();
            TuningConfigDataConverter converter = new TuningConfigDataConverter();

            AmdQuickBoostDataConfig tmpCustom = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig tmpBoost = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig tmpBoostPlus = new AmdQuickBoostDataConfig();
            AmdQuickBoostDataConfig tmpBoostMax = new AmdQuickBoostDataConfig();

            //Retrieve datas
            m_overclockMgr.GetData(OverClockControlTypes.Cores, ref cpuDatas);
            converter.ToControlConfigData(ref cpuDatas, ref controlData);

            // Default values, not current ones, form the basis so the table does not shift after a
            // level has been applied.
            foreach (TuningConfigData oneCfgData in m_ezSetupDatas)
            {
                if (oneCfgData.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Base_Freq)
                {
                    iBCLK = oneCfgData.DefaultValue;
                }

                if (oneCfgData.ApplicationId == (uint)VeldeNoApplications.CpuFunction.CPU_CORE_RATIO)
                {
                    iCPBRatio = oneCfgData.DefaultValue;
                }

                if (oneCfgData.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Display_Core_Ratio)
                {
                    iPSateRatio = oneCfgData.DefaultValue;
                }
            }
            //base
            tmpCustom.BCLK = iBCLK;
            // Entry 0 copies the defaults unchanged, which is what RetrieveCurrentLevel must match
            // to report Default.
            tmpCustom.CPBRatio = iCPBRatio;
            tmpCustom.PStateRatio = iPSateRatio;
            tmpCustom.DDR = 0u;
            tmpCustom.DDR_1 = 0u;
            tmpCustom.DDR_2 = 0u;
            tmpCustom.CPBStatus = 0u;
            m_quickBoostConfigs.Add(tmpCustom);

            //plus 50 frequency
            tmpBoost.BCLK = iBCLK;
            // The core ratio is raised only when it has a nonzero default; a zero stays zero so
            // RetrievePrimaryFrequency falls back to the P-state ratio.
            if (iCPBRatio > 0)
            {
                tmpBoost.CPBRatio = iCPBRatio + 50;
            }
            else
            {
                tmpBoost.CPBRatio = iCPBRatio;
            }
            // Each level adds 50 more to the P-state ratio, so a default of 150 gives 200, 250 and
            // 300 for levels One to Three.
            tmpBoost.PStateRatio = iPSateRatio + 50;
            tmpBoost.DDR = 0u;
            tmpBoost.CPBStatus = 0u;
            m_quickBoostConfigs.Add(tmpBoost);

            //plus 100 frequency
            tmpBoostPlus.BCLK = iBCLK;
            if (iCPBRatio > 0)
            {
                tmpBoostPlus.CPBRatio = iCPBRatio + 100;
            }
            else
            {
                tmpBoostPlus.CPBRatio = iCPBRatio;
            }
            tmpBoostPlus.PStateRatio = iPSateRatio + 100;
            tmpBoostPlus.DDR = 0u;
            tmpBoostPlus.CPBStatus = 0u;
            m_quickBoostConfigs.Add(tmpBoostPlus);

            //plus 150 frequency
            tmpBoostMax.BCLK = iBCLK;
            if (iCPBRatio > 0)
            {
                tmpBoostMax.CPBRatio = iCPBRatio + 150;
            }
            else
            {
                tmpBoostMax.CPBRatio = iCPBRatio;
            }
            tmpBoostMax.PStateRatio = iPSateRatio + 150;
            tmpBoostMax.DDR = 0u;
            tmpBoostMax.CPBStatus = 0u;
            m_quickBoostConfigs.Add(tmpBoostMax);
        }

        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, uint iCPBStatus, ref List<TuningConfigData> pDestDatas)
        {
            bool bIsUMA = false;

            // An empty list is left as is.
            if (pDestDatas.Count == 0)
                return;

            foreach (TuningConfigData data in pDestDatas)
            {
                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Base_Freq)
                {
                    // A base clock of 0 or one equal to the default is stored as 0 and sets
                    // bIsUMA, which zeroes the ratio entries visited after this one; ratio entries
                    // earlier in the list still receive iRatio.
                    if ((0 == iBclk) || (iBclk == data.DefaultValue))//UMA
                    {
                        data.CurrentValue = 0u;
                        bIsUMA = true;
                    }
                    else
                    {
                        // Other base clocks are stored as a step count in the first value range;
                        // for example, iBclk 110, BaseValue 100 and Precision 2 give 5.
                        data.CurrentValue = (iBclk - data.ValueRanges[0].BaseValue) / data.ValueRanges[0].Precision;
                    }

                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Display_Core_Ratio)//P-State0
                {
                    // The P-state ratio and the core ratio entries both receive the same iRatio.
                    data.CurrentValue = (bIsUMA) ? 0 : iRatio;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.CPU_CORE_RATIO)//Core Ratio
                {
                    data.CurrentValue = (bIsUMA) ? 0 : iRatio;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.CpuPerformanceBoost)
                {
                    // The performance boost entry is always cleared, whatever the arguments.
                    data.CurrentValue = 0u;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.XMP_Mode)
                {
                    data.CurrentValue = iXMP;
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Display_DDR_Speed)//Memory
                {
                    // Memory and graphics follow the same rule: 0 or the default value is stored
                    // as 0, and anything else is stored as given.
                    if ((0 == iMemory) || (iMemory == data.DefaultValue))
                    {
                        data.CurrentValue = 0u;
                    }
                    else
                    {
                        data.CurrentValue = iMemory;
                    }
                }

                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Gfx_Freqency)
                {
                    if ((0 == iGFX) || (iGFX == data.DefaultValue))
                    {
                        data.CurrentValue = 0u;
                    }
                    else
                    {
                        data.CurrentValue = iGFX;
                    }
                }
            }

        }
        #endregion

        #region Private Method
        private void InitObjects(OverclockAdvancedControl oOverclockMamager)
        {
            int iXMPMode = 0;
            int iMemorySpeed = 0;

            // The order matters: the tuning list must be filled before CheckSupportStatus reads
            // it, and an exception anywhere here ends in the constructor's catch.
            m_overclockMgr = (null != oOverclockMamager) ? oOverclockMamager : new OverclockAdvancedControl();
            m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            m_cpuRatioMgr = new AmdCpuRatio(m_ezSetupTableMgr);
            m_ezSetupDatas = new List<TuningConfigData>();

            Unlocked = true;

            RetrieveEasySetupTable(ref m_ezSetupDatas);

            RetrieveXMPInfos(out iXMPMode, out iMemorySpeed);

            XmpMode = iXMPMode;
            MemorySpeed = iMemorySpeed;

            IsSupport = CheckSupportStatus();
        }

        private bool CheckSupportStatus()
        {
            bool isSupport = false;

            foreach (TuningConfigData data in m_ezSetupDatas)
            {
                if (data.ApplicationId == (uint)VeldeNoApplications.CpuFunction.Display_Core_Ratio)
                {
                    // Support requires the first range of the P-state ratio to reach at least 3
                    // above its default; for example, default 20 needs a maximum of 23 or more.
                    if (data.ValueRanges[0].MaximumValue >= data.DefaultValue + 3)
                        isSupport = true;
                }
            }

            return isSupport;
        }

        /// <summary>
        /// Returns the value at currentValueIndex in the sorted, de-duplicated list of every value
        /// the ranges allow, or 0 when there are no ranges; an index outside the list throws.
        /// </summary>
        private void RetrieveCurrentValueBySorting( TuningConfigData dataSource, int currentValueIndex,
                                                    bool bSpecialIndexBase33MHZ, ref uint pCurrentValue)
        {
            pCurrentValue = 0u;
            if (0 == dataSource.ValueRanges.Count) return;

            List<uint> lstSortItems = new List<uint>();
            foreach (TuningValueRange vr in dataSource.ValueRanges)
            {
                // Ranges with a maximum of 0 contribute no values.
                if (vr.MaximumValue != 0)
                {
                    for (uint i = vr.BaseValue; i <= vr.MaximumValue; i += vr.Increment)
                    {
                        // With the flag set, values ending in 2, 6 or 9 are bumped by one, which
                        // also moves the loop counter; for example, base 100, increment 1 and
                        // maximum 103 yield 100, 101 and 103.
                        if(bSpecialIndexBase33MHZ && ((2 == (i % 10)) || (6 == i % 10) || (9 == (i % 10))))
                            ++i;

                        // Values produced by overlapping ranges are added once.
                        if ((0 == lstSortItems.Count) || (-1 == lstSortItems.IndexOf(i)))
                            lstSortItems.Add(i);
                    }
                }
            }
            lstSortItems.Sort();

            pCurrentValue = lstSortItems[currentValueIndex];
        }
        #endregion
    }
}
