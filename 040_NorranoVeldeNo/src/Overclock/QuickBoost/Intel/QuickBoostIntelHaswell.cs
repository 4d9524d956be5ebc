/*
 * Provides QuickBoost for Haswell processors on a set of Intel chipsets, building on the Intel
 * base class. The constructor detects the processor code name, and only for Haswell creates the
 * table, advanced-control and Haswell ratio managers. It then reads XMP details and decides
 * IsSupport and IsPentiumK from the chipset and the flex ratio. SetLevel and GetLevel are wired to
 * the base apply and registry-read paths. The preset builder is replaced with one whose ratio step
 * depends on the default ratio and which pins fixed ratios for Pentium K parts. The base level
 * paths rely on the managers and the table list that InitObjects creates, so it must have run
 * first.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.Processor.Intel.Voltage;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    internal class QuickBoostIntelHaswell : QuickBoostIntelBase
    {
        /// <summary>
        /// Created on the first preset build; only its IsH8Series flag is read here.
        /// </summary>
        private IntelCpuVoltageHaswell m_cpuVoltageMgr;

        /// <summary>
        /// Passes null so that InitObjects creates its own advanced-control manager.
        /// </summary>
        public QuickBoostIntelHaswell()
            : this(null)
        {
        }

        public QuickBoostIntelHaswell(OverclockAdvancedControl oOverclockMamager)
            : base()
        {
            Norrano.Processor.ProcessorVendors cpuVendors = Norrano.Processor.ProcessorVendors.Intel;
            uint uiManufacture = 0;
            Norrano.Processor.Intel.IntelCodeNames codeName = Norrano.Processor.Intel.IntelCodeNames.Unknown;

            try
            {
                Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendors, out uiManufacture);
                // Falls back to a second manufacturer query when the first one yields 0.
                if (uiManufacture == 0)
                {
                    Norrano.Processor.ProcessorInterpretor.GetManuature(out cpuVendors, out uiManufacture);
                }

                Norrano.Processor.Intel.IntelCPUParser.ToCodeName(uiManufacture, out codeName);

                // A non-Haswell code name returns before InitObjects, so no managers or table list
                // are created and IsSupport is not assigned here.
                if (!CheckSupportStatus(codeName))
                {
                    return;
                }

                InitObjects(oOverclockMamager);
            }
            catch
            {
                IsSupport = false;
                return;
            }
        }

        /// <summary>
        /// True only for two-core parts with flex ratio 7 on Z87 or Z97 chipsets, as decided by
        /// CheckPentiumK.
        /// </summary>
        public bool IsPentiumK
        {
            get;
            protected set;
        }

        #region IQuickBoostItem

        public override void SetLevel(QuickBoostLevels newLevel)
        {
            UpdateNewLevel(newLevel);
            return;
        }

        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            RetrieveCurrentLevel(out pLevel);
        }

        #endregion

        /// <summary>
        /// Keeps the base preset layout, with three differences. BCLK is not read from the table.
        /// The step divisor comes from the default 1C ratio. Pentium K parts with flex ratio 7 get
        /// fixed ratios.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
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

            if (m_cpuVoltageMgr == null)
            {
               m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
            }

            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            foreach (TuningConfigData item in m_ezSetupDatas)
            {
                if (item.ApplicationId == APPID_CPU_1C)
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
            cpu_ratio = m_cpuRatioMgr.FlexRatio;
            
            config0.Ratio = 0;
            config1.XMPStatus = false;
            m_quickBoostConfigs.Add(config0);

            // A default ratio of 44 or above halves the step. With flex ratio 7, ratio 44 gives
            // presets 45, 46 and 47, while ratio 40 gives 42, 44 and 46.
            if(uiRatio >= 44)
            {
                uiDivisor4CpuRatio = 2;
            }
            else
            {
                uiDivisor4CpuRatio = 1;
            }

            if (cpu_ratio == 7)
            {
                config1.Ratio = uiRatio + 2 / uiDivisor4CpuRatio;
                // Pentium K replaces the computed ratios with 40 and 42 for the first two presets.
                // The third becomes 44 or 46, depending on the voltage manager's H8 flag.
                if (IsPentiumK)
                {
                    config1.Ratio = 40;
                }
            }
            else
            {
                config1.Ratio = uiRatio + cpu_ratio / 3;
            }

            config1.DDR = 0;
            config1.XMPStatus = bXMPStatus;

            // Graphics tiers are the same as in the base class: default value up to 900, 1350 or
            // more, or in between.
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
                if (IsPentiumK)
                {
                    config2.Ratio = 42;
                }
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
                if (IsPentiumK)
                {
                    if (m_cpuVoltageMgr.IsH8Series)
                    {
                        config3.Ratio = 44;
                    }
                    else
                    {
                        config3.Ratio = 46;
                    }
                }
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
        /// The ratio manager is created before Unlocked and both chipset checks, because they read
        /// its FlexRatio. The table manager is the shared Instance, and it is also handed to a
        /// newly created advanced-control manager when none is supplied.
        /// </summary>
        private void InitObjects(OverclockAdvancedControl OverclockAdvancedManager)
        {
            Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets chipsetInfo = Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;
            int iXmpMode = 0;
            int iMemorySpeed = 0;

            m_ezSetupTableMgr = EasySetupTableManagement.Instance;

            if (OverclockAdvancedManager != null)
            {
                m_overclockAdvancedMgr = OverclockAdvancedManager;
            }
            else
            {
                m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
            }

            m_cpuRatioMgr = new IntelCpuRatioHaswell(m_ezSetupTableMgr);

            m_ezSetupDatas = new List<TuningConfigData>();
            // Unlocked is true only for flex ratio 7.
            Unlocked = (m_cpuRatioMgr.FlexRatio == 7);

            RetrieveXMPInfos(out iXmpMode, out iMemorySpeed);

            XmpMode = iXmpMode;
            MemorySpeed = iMemorySpeed;

            Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref chipsetInfo);

            IsSupport = CheckSupportStatus(chipsetInfo);
            IsPentiumK = CheckPentiumK(chipsetInfo);
        }

        /// <summary>
        /// The chipset must be Z87, Z97, H86 or Z100, and then the flex ratio must exceed 2. With
        /// no ratio manager, a supported chipset alone gives true.
        /// </summary>
        private bool CheckSupportStatus(Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets chipsetInfo)
        {
            bool bResult = false;

            switch (chipsetInfo)
            {
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z87Series:
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z97Series:
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_H86Series:
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z100Series:
                    {
                        bResult = true;
                    }
                    break;
                default:
                    {
                        bResult = false;
                    }
                    break;
            }

            if(bResult ==false)
            {
                return bResult;
            }

            if(m_cpuRatioMgr == null)
            {
                return bResult;
            }

            if(m_cpuRatioMgr.FlexRatio <= 2)
            {
                bResult = false;
            }
            else
            {
                bResult = true;
            }


            return bResult;
        }

        /// <summary>
        /// Only the Haswell code name passes.
        /// </summary>
        private bool CheckSupportStatus(Norrano.Processor.Intel.IntelCodeNames sourceCpuCodeName)
        {
            bool bResult = false;

            switch (sourceCpuCodeName)
            {
                case Norrano.Processor.Intel.IntelCodeNames.Haswell:
                    {
                        bResult = true;
                    }
                    break;
                default:
                    {
                        bResult = false;
                    }
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Requires a Z87 or Z97 chipset, exactly two cores and flex ratio 7. A missing ratio
        /// manager counts as flex ratio 0.
        /// </summary>
        private bool CheckPentiumK(Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets chipsetInfo)
        {
            bool bResult = false;
            bool bIsZChipset = false;
            int uiCores = 0;
            int uiThreads = 0;
            uint uiFlexRatio = 0;

            switch (chipsetInfo)
            {
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z87Series:
                case Norrano.ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z97Series:
                    {
                        bIsZChipset = true;
                    }
                    break;
                default:
                    {
                        bIsZChipset = false;
                    }
                    break;
            }

            if(bIsZChipset == false)
            {
                return bResult;
            }

            Norrano.Processor.ProcessorInterpretor.GetCoreThreadCount(out uiCores, out uiThreads);
            
            uiFlexRatio = (m_cpuRatioMgr != null) ? m_cpuRatioMgr.FlexRatio : 0;

            if(uiCores == 2 && uiFlexRatio == 7)
            {
                if (bIsZChipset)
                {
                    bResult = true;
                }
            }

            return bResult;
        }
    }
}
