/*
 * Maps each QuickBoost preset level (Default, One to Three, PowerSaving) onto a CPU core ratio, a
 * graphics frequency, a CPU load-line index and a CPU voltage index, applies them, and later
 * infers the active level back from the live settings. The constructor reads the processor
 * identity and calls InitObjects, which builds the easy-setup, overclock and ratio managers and
 * decides IsSupport. PrepareQuickBoostDataConfigs fills m_quickBoostConfigs once, and
 * RetrievePrimaryFrequency hands out the per-level targets from it. SetLevel writes the easy-setup
 * table and core ratios, while SetLevel_RealTime applies ratio, load line and voltage in an order
 * chosen by the direction of the change. GetLevel rebuilds the level from core, frequency and
 * voltage data and records it in the registry, sharing m_ezSetupDatas, m_cpuRatioMgr.FlexRatio and
 * a lazily created m_powerControl with the other paths.
 */
#region

using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;

#endregion

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    internal class QuickBoostIntelRocketlake : QuickBoostIntelHaswellE
    {
        private const Int32 IDT310_BCLK = 10260;
        /// <summary>
        /// Created in InitObjects. SetLevel, SetLevel_RealTime, both AutoAdjust methods and
        /// Check_CPULoadLine_Level return early without changing anything while it is null.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter = null;
        /// <summary>
        /// Created lazily by the first load-line, OCP or load-line check call, then reused for
        /// every later power-protection voltage read and write.
        /// </summary>
        private PowerProtectionControl m_powerControl = null;
        /// <summary>
        /// Supplies processor ratio and voltage access. When it is null, the real-time path,
        /// voltage adjustment and DVID check all return without effect.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr = null;

        /// <summary>
        /// Passes nulls so that InitObjects creates its own advanced and basic overclock managers.
        /// </summary>
        public QuickBoostIntelRocketlake() : this(null, null)
        {
        }

        /// <summary>
        /// Any exception during detection or InitObjects, such as an empty BCLK list in a support
        /// check, lands in the catch and leaves IsSupport false.
        /// </summary>
        public QuickBoostIntelRocketlake(OverclockBasicControl oOverclockBasicManager,
            OverclockAdvancedControl oOverclockAdvancedManager)
        {
            var oProcessorVendor = ProcessorVendors.Unknown;
            uint uiManufacture = 0u;
            IntelCodeNames processorCodeName = default(IntelCodeNames);

            this.IsECOSupport = true;
            try
            {
                // When the prepared lookup yields a zero manufacture value, a second lookup
                // supplies it before the value is converted to a code name.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out oProcessorVendor, out uiManufacture);
                if (uiManufacture == 0)
                {
                    ProcessorInterpretor.GetManuature(out oProcessorVendor, out uiManufacture);
                }

                IntelCPUParser.ToCodeName(uiManufacture, out processorCodeName);

                this.InitObjects(oOverclockBasicManager, oOverclockAdvancedManager, processorCodeName);

                // InitObjects has already set IsSupport from the chipset check, so this CPU-side
                // check can only lower it to false, never raise it.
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
        /// Set current level
        /// </summary>
        /// <param name="newLevel">the new level</param>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            // Persists the level through the easy-setup table and core ratio data rather than
            // applying it live. SetLevel_RealTime is the immediate path.
            UpdateNewLevel(newLevel);
        }

        /// <summary>
        /// Get the current quickboost level
        /// </summary>
        /// <param name="pLevel">current level</param>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            // Besides returning the level, RetrieveCurrentLevel also writes it to the
            // REG_QB_CURRENT_LEVEL registry value.
            RetrieveCurrentLevel(out pLevel);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Infers the level from the first Cores entry's ratio offset above its default, the DVID
        /// check and the first Frequency entry. The registry value is written only when both
        /// managers exist and both lists are non-empty, and an exception records Unknow.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint uiStart = 0u;
            uint uiRatio = 0u;
            var checkDatas = new List<TuningConfigData>();
            var voltageConfigDatas = new List<TuningConfigData>();
            var basicVoltLevel = QuickBoostLevels.Unknow;
            var dvidLevel = QuickBoostLevels.Unknow;
            pLevel = QuickBoostLevels.Unknow;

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
                checkDatas = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref checkDatas);
                if (checkDatas.Count == 0)
                {
                    return;
                }

                voltageConfigDatas = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref voltageConfigDatas);
                if (voltageConfigDatas.Count == 0)
                {
                    return;
                }

                // basicVoltLevel is filled here but takes no part in the decision below. Only
                // dvidLevel does.
                Check_CPULoadLine_Level(out basicVoltLevel);
                Check_DVID_Level(out dvidLevel);

                // FlexRatio 7 is treated as a three-step span, which gives offsets of +1, +2 and
                // +3 for levels One to Three. Any other value is used as the full span, so
                // FlexRatio 6 with default 48 reads One at 50, Two at 52 and Three at 54.
                if (this.m_cpuRatioMgr.FlexRatio == 7)
                {
                    uiRatio = 3;
                }
                else
                {
                    uiRatio = this.m_cpuRatioMgr.FlexRatio;
                }

                // Default needs core ratio, DVID and frequency all at default. With a plain
                // default ratio but a changed DVID or frequency, the next test can still match One
                // when uiRatio/3 is 0, that is when FlexRatio is below 3.
                if (checkDatas[0].CurrentValue == checkDatas[0].DefaultValue && dvidLevel == QuickBoostLevels.Default &&
                    voltageConfigDatas[0].CurrentValue == voltageConfigDatas[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (checkDatas[0].CurrentValue == checkDatas[0].DefaultValue + (uiRatio / 3))
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if (checkDatas[0].CurrentValue == checkDatas[0].DefaultValue + (uiRatio * 2 / 3) &&
                         dvidLevel != QuickBoostLevels.PowerSaving &&
                         voltageConfigDatas[0].CurrentValue == voltageConfigDatas[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (checkDatas[0].CurrentValue == checkDatas[0].DefaultValue + uiRatio)
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else
                {
                    if (dvidLevel == QuickBoostLevels.PowerSaving)
                    {
                        pLevel = QuickBoostLevels.PowerSaving;
                    }
                    else if (checkDatas[0].CurrentValue == checkDatas[0].DefaultValue + 1 &&
                             checkDatas[0].DefaultValue > 0x34 &&
                             dvidLevel != QuickBoostLevels.PowerSaving &&
                             voltageConfigDatas[0].CurrentValue == voltageConfigDatas[0].DefaultValue)
                    {
                        pLevel = QuickBoostLevels.Two;
                    }
                    else
                    {
                        pLevel = QuickBoostLevels.Unknow;
                    }
                }
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }

            uiStart = (uint)pLevel;
            this.m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, uiStart);
        }

        /// <summary>
        /// Builds four entries in m_quickBoostConfigs in order: index 0 holds ratio 0, and indexes
        /// 1 to 3 hold rising ratio and graphics targets. The list is never cleared here, so
        /// callers invoke it only while the list is empty.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            uint uiBclk = 0u, uiDefaultRatio = 0u, uiMemory = 0u, uiDivisor = 1u;
            var bXMP = false;
            var oQuickBoostConfig_Level1 = new IntelQuickBoostDataConfig();
            var oQuickBoostConfig_Level2 = new IntelQuickBoostDataConfig();
            var oQuickBoostConfig_Level3 = new IntelQuickBoostDataConfig();
            var oQuickBoostConfig_Level4 = new IntelQuickBoostDataConfig();

            // When the table has not been loaded yet it is fetched first, so the scan below sees
            // the default ratio, XMP presence and graphics default.
            if (m_ezSetupDatas.Count == 0)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            foreach (var ezSetupData in m_ezSetupDatas)
            {
                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Ratio)
                {
                    uiDefaultRatio = ezSetupData.DefaultValue;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Frequency)
                {
                    var dCpu = ezSetupData.DefaultValue;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.UCTime)
                {
                    var dUC_Timing = ezSetupData.DefaultValue;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.XMP)
                {
                    // XMP status follows the mere presence of an XMP entry in the table, not its
                    // value.
                    bXMP = true;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)GraphicsFunctionTypes.GPUFrequency)
                {
                    // uiMemory holds the default graphics frequency, which selects the GFX tier
                    // for levels at indexes 1 to 3.
                    uiMemory = ezSetupData.DefaultValue;
                    continue;
                }
            }

            uint fixedRatio = m_cpuRatioMgr.FlexRatio;

            // A ratio of 0 here makes RetrievePrimaryFrequency report ratio 0 for Default, and
            // UpdateNewLevel then restores default core ratios.
            oQuickBoostConfig_Level1.Ratio = 0;
            oQuickBoostConfig_Level2.XMPStatus = false;
            m_quickBoostConfigs.Add(oQuickBoostConfig_Level1);

            // Calculate oQuickBoostConfig_Level2's Ratio
            RetrieveDivisor4CpuRatio(uiDefaultRatio, out uiDivisor);

            oQuickBoostConfig_Level2.DDR = 0;
            oQuickBoostConfig_Level2.XMPStatus = bXMP;

            // With FlexRatio 7 and the divisor fixed at 2, index 1 gets default + 2/2 = +1. A
            // default above 52 clamps this entry and the two after it to default + 1. With any
            // other FlexRatio the offset is FlexRatio/3, so 6 gives +2.
            if (fixedRatio == 7)
            {
                if (uiDefaultRatio > 52)
                {
                    oQuickBoostConfig_Level2.Ratio = uiDefaultRatio + 1;
                }
                else
                {
                    oQuickBoostConfig_Level2.Ratio = (uiDefaultRatio + (2 / uiDivisor));
                }
            }
            else
            {
                oQuickBoostConfig_Level2.Ratio = uiDefaultRatio + (fixedRatio / 3);
            }

            //Check GFX Frequency default value!!!
            if (uiMemory <= 900)
            {
                oQuickBoostConfig_Level2.GFX = 1100;
            }
            else if (uiMemory >= 1350)
            {
                oQuickBoostConfig_Level2.GFX = 1500;
            }
            else
            {
                oQuickBoostConfig_Level2.GFX = 1350;
            }

            m_quickBoostConfigs.Add(oQuickBoostConfig_Level2);

            // Calculate oQuickBoostConfig_Level3's Ratio
            if (fixedRatio == 7)
            {
                if (uiDefaultRatio > 52)
                {
                    oQuickBoostConfig_Level3.Ratio = uiDefaultRatio + 1;
                }
                else
                {
                    oQuickBoostConfig_Level3.Ratio = (uiDefaultRatio + (4 / uiDivisor));
                }
            }
            else
            {
                oQuickBoostConfig_Level3.Ratio = (uiDefaultRatio + (fixedRatio * 2 / 3));
            }

            oQuickBoostConfig_Level3.DDR = 0;
            oQuickBoostConfig_Level3.XMPStatus = bXMP;
            //Check GFX Frequency default value!!!
            if (uiMemory <= 900)
            {
                oQuickBoostConfig_Level3.GFX = 1200;
            }
            else if (uiMemory >= 1350)
            {
                oQuickBoostConfig_Level3.GFX = 1650;
            }
            else
            {
                oQuickBoostConfig_Level3.GFX = 1500;
            }

            m_quickBoostConfigs.Add(oQuickBoostConfig_Level3);

            // Calculate oQuickBoostConfig_Level4's Ratio
            if (fixedRatio == 7)
            {
                if (uiDefaultRatio > 52)
                {
                    oQuickBoostConfig_Level4.Ratio = uiDefaultRatio + 1;
                }
                else
                {
                    oQuickBoostConfig_Level4.Ratio = (uiDefaultRatio + (6 / uiDivisor));
                }
            }
            else
            {
                oQuickBoostConfig_Level4.Ratio = (uiDefaultRatio + fixedRatio);
            }

            oQuickBoostConfig_Level4.DDR = 0;
            oQuickBoostConfig_Level4.XMPStatus = bXMP;
            //Check GFX Frequency default value!!!
            if (uiMemory <= 900)
            {
                oQuickBoostConfig_Level4.GFX = 1350;
            }
            else if (uiMemory >= 1350)
            {
                oQuickBoostConfig_Level4.GFX = 1650;
            }
            else
            {
                oQuickBoostConfig_Level4.GFX = 1600;
            }

            m_quickBoostConfigs.Add(oQuickBoostConfig_Level4);
        }


        /// <summary>
        /// First resets every tracked easy-setup entry to 0 by passing all-zero targets, and writes
        /// that table back. It then sets each core ratio to the level's ratio, or to its default
        /// when that ratio is 0.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            var uiBclk = 0u;
            var uiRatio = 0u;
            var uiXMP = 0u;
            var uiMem = 0u;
            var uiGFX = 0u;
            var targetOverclockItems = new List<TuningConfigData>();
            var targetSaveOverclockItems = new List<SaveTunningConfigData>();

            var bRebootRequired = false;

            // m_ezSetupDatas is created in InitObjects, so this null check only guards use before
            // initialization.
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

                // The uiBclk to uiGFX values are still zero at this point, so this call clears the
                // table rather than applying the level. An empty table makes UpdateEasySetupDatas
                // throw ArgumentException, which the catch rethrows.
                this.UpdateEasySetupDatas(uiBclk, uiRatio, uiXMP, uiMem, uiGFX, ref m_ezSetupDatas);
                this.UpdateEasySetupTable(ref m_ezSetupDatas);

                // Default and PowerSaving both yield uiRatio 0 here, so the loop below restores
                // default core ratios for both.
                this.RetrievePrimaryFrequency(newlevel, out uiBclk, out uiRatio, out uiXMP, out uiMem, out uiGFX);

                targetOverclockItems = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref targetOverclockItems);

                foreach (var targetData in targetOverclockItems)
                {
                    if (uiRatio == 0)
                    {
                        targetData.CurrentValue = targetData.DefaultValue;
                        continue;
                    }

                    targetData.CurrentValue = uiRatio;
                }

                targetSaveOverclockItems = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref targetOverclockItems, ref targetSaveOverclockItems);

                m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref targetSaveOverclockItems,
                    out bRebootRequired);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the caller's list and refills it from seven easy-setup control groups, appended
        /// in the fixed order shown. With no table manager the list is left empty.
        /// </summary>
        protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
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
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Voltage, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.XMP, ref pEasySetupDatas);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Maps target values onto the easy-setup entries by ApplicationId. A value of 0 or a value
        /// equal to the entry's default is stored as 0, and all timing entries and TOP are always
        /// zeroed.
        /// </summary>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX,
            ref List<TuningConfigData> pDestDatas)
        {
            if (pDestDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            foreach (var ezSetupData in pDestDatas)
            {
                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.BusSpeed)
                {
                    if ((iBclk == 0) || (iBclk == ezSetupData.DefaultValue))
                    {
                        ezSetupData.CurrentValue = 0;
                    }
                    else
                    {
                        // Stores the bus speed as a step count from the range base. For example,
                        // iBclk 10100 with BaseValue 10000 and Precision 10 gives (10100 − 10000)
                        // / 10 = 10. Because the arithmetic is unsigned, the input is expected to
                        // be at least BaseValue.
                        ezSetupData.CurrentValue = (iBclk - ezSetupData.ValueRanges[0].BaseValue) /
                                                   ezSetupData.ValueRanges[0].Precision;
                    }
                }

                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.TOP)
                {
                    ezSetupData.CurrentValue = 0;
                }

                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Frequency ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Cooling_Unlock ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Cooling_Multipiler ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Ratio ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.WatchDog ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.CoreCount ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.BCLK ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.BCLK_Platform_Opti ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.CPU_Power_Fault_Tol ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIO_Load_Line ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIO_Load_Line ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCST_Load_Line ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCSA_Load_Line ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.DMI_Gen3 ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIN_AUX ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIN_AUX_Iccmax ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIO ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCIO_Iccmax ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCST ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCST_Iccmax ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCSA ||
                    ezSetupData.ApplicationId == (uint)CPUFunctionTypes.VCCSA_Iccmax
                )
                {
                    // Every CPU and rail entry in the list above receives the same iRatio value,
                    // and 0 stays 0.
                    ezSetupData.CurrentValue = (iRatio == 0) ? 0 : iRatio;
                }

                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.XMP)
                {
                    ezSetupData.CurrentValue = iXMP;
                }

                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.Memory_Frequency)
                {
                    if ((iMemory == 0) || (iMemory == ezSetupData.DefaultValue))
                    {
                        ezSetupData.CurrentValue = 0;
                    }
                    else
                    {
                        ezSetupData.CurrentValue = iMemory;
                    }
                }

                if (ezSetupData.ApplicationId == (uint)GraphicsFunctionTypes.GPUFrequency)
                {
                    if ((iGFX == 0) || (iGFX == ezSetupData.DefaultValue))
                    {
                        ezSetupData.CurrentValue = 0;
                    }
                    else
                    {
                        ezSetupData.CurrentValue = iGFX;
                    }
                }

                if (ezSetupData.ApplicationId == (uint)TweakerFunctionTypes.PrimaryTiming)
                {
                    ezSetupData.CurrentValue = 0;
                }

                if (ezSetupData.ApplicationId == (uint)TweakerFunctionTypes.SeconadaryTiming)
                {
                    ezSetupData.CurrentValue = 0;
                }

                if (ezSetupData.ApplicationId == (uint)TweakerFunctionTypes.TertiaryTiming)
                {
                    ezSetupData.CurrentValue = 0;
                }

                if (ezSetupData.ApplicationId == (uint)TweakerFunctionTypes.QuaternaryTiming)
                {
                    ezSetupData.CurrentValue = 0;
                }
            }
        }

        /// <summary>
        /// Returns 2 for any ratio, so the FlexRatio-7 branches of PrepareQuickBoostDataConfigs
        /// always add 1, 2 and 3.
        /// </summary>
        protected override void RetrieveDivisor4CpuRatio(uint cpuRatio, out uint pDivisor)
        {
            pDivisor = 2;
        }

        /// <summary>
        /// Sets the power-protection entry with ApplicationId 34 to its last range index for level
        /// Two and to its default index for other levels. PowerSaving leaves it untouched. The data
        /// is saved back even when no entry matches.
        /// </summary>
        protected override void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            const int CURRENT_CAPABILITY = 34;
            var index = 0;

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

                var powerProtectionDatas = new List<TuningConfigData>();
                var controlDataCollection = new ControlConfigDataCollection();
                var saveDatas = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref powerProtectionDatas);
                m_tcdConverter.ToControlConfigData(ref powerProtectionDatas, ref controlDataCollection);

                // index walks both collections in parallel. This relies on ToControlConfigData
                // producing one control entry per data entry, in the same order.
                foreach (var protectionData in powerProtectionDatas)
                {
                    if (protectionData.ApplicationId == CURRENT_CAPABILITY && protectionData.ValueRanges.Count > 0)
                    {
                        if (newLevel != QuickBoostLevels.Two)
                        {
                            controlDataCollection[index].CurrentIndex = controlDataCollection[index].DefaultIndex;
                            break;
                        }

                        controlDataCollection[index].CurrentIndex = protectionData.ValueRanges.Count - 1;
                        break;
                    }

                    index++;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref powerProtectionDatas, ref controlDataCollection, ref saveDatas);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The order matters here. The table manager must exist before the overclock controls and
        /// the ratio manager are built from it, and the ratio manager must exist before Unlocked
        /// and the support checks read it.
        /// </summary>
        private void InitObjects(OverclockBasicControl oOverclockBasicManager,
            OverclockAdvancedControl oOverclockAdvancedManager, IntelCodeNames processorCodeName)
        {
            if (m_ezSetupTableMgr == null)
            {
                m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            }

            if (oOverclockAdvancedManager != null)
            {
                m_overclockAdvancedMgr = oOverclockAdvancedManager;
            }
            else
            {
                m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);
            }

            m_cpuRatioMgr = new IntelCpuRatioCometlake(m_ezSetupTableMgr);

            m_ezSetupDatas = new List<TuningConfigData>();
            m_tcdConverter = new TuningConfigDataConverter();

            if (oOverclockBasicManager != null)
            {
                m_overclockBasicMgr = oOverclockBasicManager;
            }
            else
            {
                m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
            }

            // Unlocked uses the same FlexRatio-7 test that picks the three-step ratio offsets in
            // the level code.
            this.Unlocked = (m_cpuRatioMgr.FlexRatio == 7);

            SeriesChipsets mSeriesChipsets = default(SeriesChipsets);
            Motherboard.GetSeriesChipsets(ref mSeriesChipsets);
            this.IsSupport = CheckSupportStatus(mSeriesChipsets);
        }

        /// <summary>
        /// Only Z500 and Z600 series chipsets can pass. They pass when the first BCLK range maximum
        /// exceeds its default by more than 2. For example, default 100 with maximum 103 passes,
        /// and maximum 102 fails. An empty BCLK list throws.
        /// </summary>
        private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
        {
            var result = false;

            result = false;
            List<TuningConfigData> targetDatas = new List<TuningConfigData>();
            List<TuningConfigData> targetDatas_Ratio = new List<TuningConfigData>();
            if ((chipsetInfo == SeriesChipsets.Intel_Z500Series) || (chipsetInfo == SeriesChipsets.Intel_Z600Series))
            {
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref targetDatas);
                m_cpuRatioMgr.GetRatio(ref targetDatas_Ratio);
                if (targetDatas[0].ValueRanges[0].MaximumValue > (targetDatas[0].DefaultValue + 2))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Applies the same BCLK-headroom test as the chipset overload but ignores the code name.
        /// The constructor uses its result only to turn support off.
        /// </summary>
        private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
        {
            var result = false;
            var targetDatas = new List<TuningConfigData>();
            var targetDatas_Ratio = new List<TuningConfigData>();
            m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref targetDatas);
            m_cpuRatioMgr.GetRatio(ref targetDatas_Ratio);
            if (targetDatas[0].ValueRanges[0].MaximumValue > (targetDatas[0].DefaultValue + 2))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// True when the ratio manager reports at least 6 cores.
        /// </summary>
        private bool Check5GStatus()
        {
            const uint ROCKETLAKE_CORES = 6;
            bool result = false;
            if (m_cpuRatioMgr.CoreCount >= ROCKETLAKE_CORES)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Parses option text shaped as comma-separated "index=label" pairs. It picks the first
        /// pair whose lowercased text contains the lowercased keyword and returns the integer
        /// before '='. For example, "0=Auto,1=Low,2=High" with "High" returns 2. It returns -1 on
        /// blank input, no match, no '=', or a non-numeric index.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            const Char comma = ',';
            const Char equal = '=';
            var resultIndex = -1;
            var tempIndex = 0;
            var dataString = string.Empty;
            var tempString = string.Empty;
            var targetString = string.Empty;
            var indexString = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
            {
                return resultIndex;
            }

            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
            {
                return resultIndex;
            }

            dataString = keyword.ToLower();
            var specialTexts = new List<string>();
            StringToken.Split(specialText, comma.ToString(), ref specialTexts);
            if (specialTexts.Count == 0)
            {
                return resultIndex;
            }

            foreach (var specialTextItem in specialTexts)
            {
                tempString = specialTextItem.ToLower();
                // This is a substring match, so a keyword also matches longer labels, and an
                // earlier pair wins over a later exact one.
                if (tempString.IndexOf(dataString) != -1)
                {
                    targetString = tempString;
                    break;
                }
            }

            if (string.IsNullOrEmpty(targetString) || string.IsNullOrWhiteSpace(targetString))
            {
                return resultIndex;
            }

            var specialTextsEx = new List<string>();
            StringToken.Split(targetString, equal.ToString(), ref specialTextsEx);
            if (specialTextsEx.Count < 2)
            {
                return resultIndex;
            }

            indexString = specialTextsEx[0];
            if (string.IsNullOrEmpty(indexString) || string.IsNullOrWhiteSpace(indexString))
            {
                return resultIndex;
            }

            if (int.TryParse(indexString, out tempIndex))
            {
                resultIndex = tempIndex;
            }

            return resultIndex;
        }

        /// <summary>
        /// Translates a level into its targets from m_quickBoostConfigs. One, Two and Three use
        /// indexes 1 to 3, and every other level uses index 0. Memory always comes from index 0,
        /// and XMP comes from the table's current XMP value.
        /// </summary>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level,
            out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
        {
            var iLevel = 0;
            var dXMP = 0u;

            // Builds the level table on first use. Without it, the index lookups below would fail
            // on an empty list.
            if (m_quickBoostConfigs.Count == 0)
            {
                PrepareQuickBoostDataConfigs();
            }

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
            }

            if (m_ezSetupDatas.Count == 0)
            {
                this.RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            // Only the XMP entry affects the outputs. The other matches are read into locals that
            // are not used.
            foreach (var ezSetupData in m_ezSetupDatas)
            {
                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.XMP)
                {
                    dXMP = ezSetupData.CurrentValue;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)MemoryFunctionTypes.UCTime)
                {
                    var dUC_Timing = ezSetupData.CurrentValue;
                    continue;
                }

                if (ezSetupData.ApplicationId == (uint)CPUFunctionTypes.Frequency)
                {
                    var dDefaultCpu = ezSetupData.DefaultValue;
                    continue;
                }
            }

            if (level == QuickBoostLevels.PowerSaving)
            {
                pBclk = m_quickBoostConfigs[0].BCLK;
            }
            else
            {
                pBclk = m_quickBoostConfigs[iLevel].BCLK;
            }
            pMemory = m_quickBoostConfigs[0].DDR;
            pXMP = dXMP;
            // Every boosted level takes its graphics target from its own entry.
            pGFX = m_quickBoostConfigs[iLevel].GFX;

            // PowerSaving reports ratio 0, which makes UpdateNewLevel_RealTime take the core-data
            // path rather than setting a processor ratio.
            if (level == QuickBoostLevels.PowerSaving)
            {
                pRatio = 0;
                return;
            }
            pRatio = m_quickBoostConfigs[iLevel].Ratio;
        }


        /// <summary>
        /// Applies a level immediately, without a reboot-bound table write, and then records it as
        /// both the current and the new level in the registry. The order of ratio, load-line and
        /// voltage changes depends on whether the level rises or falls.
        /// </summary>
        protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            const int BASELINE_TO_SETMULTIPLIER = 300;

            var uiBclk = 0u;
            var uiRatio = 0u;
            var uiXMP = 0u;
            var uiMem = 0u;
            var uiGFX = 0u;
            var bRebootRequired = false;
            var oldLevel = QuickBoostLevels.Unknow;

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
                // An Unknow request changes nothing and writes nothing to the registry.
                if (newlevel == QuickBoostLevels.Unknow)
                {
                    return;
                }

                // Reading the old level also overwrites REG_QB_CURRENT_LEVEL before any change is
                // made.
                RetrieveCurrentLevel(out oldLevel);
                // Entering or leaving PowerSaving first sets the processor ratio to 0. The 300 ms
                // pause then separates that reset from the changes that follow.
                if (oldLevel == QuickBoostLevels.PowerSaving || newlevel == QuickBoostLevels.PowerSaving)
                {
                    this.m_overclockBasicMgr.SetProcessorRatio(0, out bRebootRequired);
                }

                System.Threading.Thread.Sleep(BASELINE_TO_SETMULTIPLIER);
                AutoAdjustQuickBoost_LoadLine(newlevel);
                RetrievePrimaryFrequency(newlevel, out uiBclk, out uiRatio, out uiXMP, out uiMem, out uiGFX);


                var checkDatas = new List<TuningConfigData>();
                var checkSaveDatas = new List<SaveTunningConfigData>();
                // The first Frequency entry's target is set to uiBclk, or to its default when
                // uiBclk is 0. An empty list throws, and the catch rethrows it.
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref checkDatas);
                if (uiBclk == 0)
                {
                    checkDatas[0].CurrentValue = checkDatas[0].DefaultValue;
                }
                else
                {
                    checkDatas[0].CurrentValue = uiBclk;
                }

                m_tcdConverter.ToSaveTunningConfigData(ref checkDatas, ref checkSaveDatas);

                if (uiRatio != 0u)
                {
                    // Direction is compared by the enum's numeric order. On a rise, load line and
                    // voltage are adjusted before the ratio goes up. On a fall, the ratio goes
                    // down before the voltage is adjusted.
                    if (oldLevel < newlevel)
                    {
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        this.m_overclockBasicMgr.SetProcessorRatio(uiRatio, out bRebootRequired);
                    }
                    else
                    {
                        this.m_overclockBasicMgr.SetProcessorRatio(uiRatio, out bRebootRequired);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    uiBclk = 0;
                    uiMem = 0;
                    var targetOverclockItems = new List<TuningConfigData>();
                    var targetSaveOverclockItems = new List<SaveTunningConfigData>();

                    m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref targetOverclockItems);
                    foreach (var targetData in targetOverclockItems)
                    {
                        // Without a level ratio, a level above Default puts each core at its
                        // ActiveValue, and Default or lower restores each core's DefaultValue.
                        if (newlevel > QuickBoostLevels.Default)
                        {
                            targetData.CurrentValue = targetData.ActiveValue;
                        }
                        else
                        {
                            targetData.CurrentValue = targetData.DefaultValue;
                        }
                    }

                    m_tcdConverter.ToSaveTunningConfigData(ref targetOverclockItems, ref targetSaveOverclockItems);

                    // The same rise and fall rule applies here. On a rise, core ratios are written
                    // before voltage and load line change. On a fall, voltage and load line change
                    // before the core ratios are written.
                    if (oldLevel < newlevel)
                    {
                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores,
                            ref targetSaveOverclockItems, out bRebootRequired);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                    }
                    else
                    {
                        AutoAdjustQuickBoost_LoadLine(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores,
                            ref targetSaveOverclockItems, out bRebootRequired);
                    }
                }

                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Chooses the CPU load-line index for ApplicationId 0x1B. Default and lower levels use the
        /// default index. Higher levels use the option labeled "High" if one exists, otherwise
        /// Parameters.Count − 3 when more than three ranges exist, otherwise index 0.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            const int CPU_LOAD_LINE = 0x1B;
            var index = 0;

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

                var powerProtectionDatas = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref powerProtectionDatas);
                if (powerProtectionDatas.Count == 0)
                {
                    return;
                }

                var controlDataCollection = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref powerProtectionDatas, ref controlDataCollection);
                if (controlDataCollection.Count == 0)
                {
                    return;
                }

                // index pairs each data entry with its control entry by position, so the two
                // collections must stay aligned in order.
                foreach (var protectionData in powerProtectionDatas)
                {
                    if (protectionData.ApplicationId == CPU_LOAD_LINE && protectionData.ValueRanges.Count > 0)
                    {
                        if (newLevel <= QuickBoostLevels.Default)
                        {
                            controlDataCollection[index].CurrentIndex = controlDataCollection[index].DefaultIndex;
                            break;
                        }

                        var iGetLoadLineIndex = FindIndexOfKeyword(protectionData.SpecialString, "High");
                        if (iGetLoadLineIndex >= 0)
                        {
                            controlDataCollection[index].CurrentIndex = iGetLoadLineIndex;
                            break;
                        }

                        if (protectionData.ValueRanges.Count > 3)
                        {
                            // For example, with five parameters this selects index 2, the third
                            // entry from the end.
                            controlDataCollection[index].CurrentIndex =
                                controlDataCollection[index].Parameters.Count - 3;
                            break;
                        }

                        controlDataCollection[index].CurrentIndex = 0;
                        break;
                    }

                    index++;
                }

                var saveDatas = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref powerProtectionDatas, ref controlDataCollection, ref saveDatas);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PowerSaving and Two move CPU_Vcore to the DVID offset from RetrieveCPUDVID and mark it
        /// editable. Any other level resets both CPU_Vcore and Processor_Graphics to their default
        /// indexes.
        /// </summary>
        protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (m_tcdConverter == null)
            {
                return;
            }

            var targetDatas = new List<TuningConfigData>();
            var targetControlDataCollection = new ControlConfigDataCollection();

            try
            {
                m_overclockBasicMgr.GetVoltageConfig(ref targetDatas);
                if (targetDatas.Count == 0)
                {
                    return;
                }

                m_tcdConverter.ToControlConfigData(ref targetDatas, ref targetControlDataCollection);
                if (targetControlDataCollection.Count == 0)
                {
                    return;
                }

                for (var iIndex = 0; iIndex < targetControlDataCollection.Count; iIndex++)
                {
                    if (pLevel == QuickBoostLevels.PowerSaving)
                    {
                        if (targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.CPU_Vcore)
                        {
                            var dNewIndex = 0;
                            var dTargetCpuDatas = targetDatas[iIndex];
                            var dTargetCpuControlData = targetControlDataCollection[iIndex];
                            this.RetrieveCPUDVID(pLevel, ref dTargetCpuDatas, ref dTargetCpuControlData, out dNewIndex);
                            targetControlDataCollection[iIndex].CurrentIndex = dNewIndex;
                            targetControlDataCollection[iIndex].IsEditable = true;
                            // The break ends the scan at CPU_Vcore. A Processor_Graphics entry is
                            // therefore set to index 1 only when it appears earlier in the list.
                            break;
                        }

                        if (targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.Processor_Graphics)
                        {
                            var dNewIndex = 1;
                            targetControlDataCollection[iIndex].CurrentIndex = dNewIndex;
                        }
                    }
                    else if (pLevel == QuickBoostLevels.Two)
                    {
                        if (targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.CPU_Vcore)
                        {
                            var dNewIndex = 0;
                            var dTargetCpuDatas = targetDatas[iIndex];
                            var dTargetCpuControlData = targetControlDataCollection[iIndex];
                            this.RetrieveCPUDVID(pLevel, ref dTargetCpuDatas, ref dTargetCpuControlData, out dNewIndex);
                            targetControlDataCollection[iIndex].CurrentIndex = dNewIndex;
                            targetControlDataCollection[iIndex].IsEditable = true;
                            break;
                        }

                        if (targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.Processor_Graphics)
                        {
                            var dNewIndex = 1;
                            targetControlDataCollection[iIndex].CurrentIndex = dNewIndex;
                        }
                    }
                    else
                    {
                        if (targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.CPU_Vcore ||
                            targetDatas[iIndex].ApplicationId == (uint)VoltageInfoFunctionTypes.Processor_Graphics)
                        {
                            targetControlDataCollection[iIndex].CurrentIndex =
                                targetControlDataCollection[iIndex].DefaultIndex;
                        }
                    }
                }

                var saveDatas = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref targetDatas,
                    ref targetControlDataCollection, ref saveDatas);
                // When conversion yields nothing, SetVoltageConfig is skipped entirely.
                if (saveDatas.Count == 0)
                {
                    return;
                }

                m_overclockBasicMgr.SetVoltageConfig(ref saveDatas);

                targetDatas.Clear();
                targetControlDataCollection.Clear();
                saveDatas.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports Default when the CPU load line sits at its default index, and PowerSaving when
        /// it sits at a specific position counted from the end of the parameter list. Any other
        /// position, missing data or an exception leaves Unknow.
        /// </summary>
        private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            List<TuningConfigData> targetDatas = null;
            ControlConfigDataCollection targetControlDataCollection = null;
            var index_CPU_Load_Line = -1; //CPU Load Line control index in the data list
            var index = 0;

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

                targetDatas = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref targetDatas);
                if (targetDatas.Count == 0)
                {
                    return;
                }

                targetControlDataCollection = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref targetDatas, ref targetControlDataCollection);
                if (targetControlDataCollection.Count == 0)
                {
                    return;
                }

                // The load line is located separately in the data list and in the control list,
                // because the two positions are checked independently.
                index_CPU_Load_Line = FindData.IndexOf((int)PowerProtectionFunctionTypes.CPULoadLine, ref targetDatas);
                if (index_CPU_Load_Line < 0)
                {
                    return;
                }

                if (targetDatas[index_CPU_Load_Line].ValueRanges.Count == 0)
                {
                    return;
                }

                index = FindData.IndexOf((int)PowerProtectionFunctionTypes.CPULoadLine, ref targetControlDataCollection);
                if (index < 0)
                {
                    return;
                }

                if (targetControlDataCollection[index].Parameters.Count == 0)
                {
                    return;
                }

                // The && parts bind before the ||. More than three ranges checks Parameters.Count
                // − 3, and three or fewer checks Parameters.Count − 2. For example, five
                // parameters with four ranges match at index 2.
                if (targetControlDataCollection[index].CurrentIndex ==
                    targetControlDataCollection[index].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (targetDatas[index_CPU_Load_Line].ValueRanges.Count > 3 &&
                         targetControlDataCollection[index].CurrentIndex ==
                         (targetControlDataCollection[index].Parameters.Count - 3) ||
                         targetDatas[index_CPU_Load_Line].ValueRanges.Count <= 3 &&
                         targetControlDataCollection[index].CurrentIndex ==
                         (targetControlDataCollection[index].Parameters.Count - 2))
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
        /// Classifies the CPU_Vcore setting by comparing its raw current value against its default
        /// and two fixed codes. Anything else, a missing Vcore entry, or a Vcore entry with no
        /// ranges or zero Precision counts as Default. Only an exception gives Unknow.
        /// </summary>
        private void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            var tar = 0d;
            var tarbase = 0d;
            const int VID_ADJUST = 0x45;

            pLevel = QuickBoostLevels.Default;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            tar = (69d) / 1000;
            tarbase = (0.1d);

            try
            {
                var voltagedata = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref voltagedata);
                if (voltagedata.Count == 0)
                {
                    return;
                }

                foreach (var vinfo in voltagedata)
                {
                    if (vinfo.ApplicationId == (uint)VoltageInfoFunctionTypes.CPU_Vcore)
                    {
                        if ((vinfo.ValueRanges.Count == 0) || (vinfo.ValueRanges[0].Precision == 0))
                        {
                            break;
                        }

                        tarbase *= vinfo.ValueRanges[0].Precision;
                        tar *= vinfo.ValueRanges[0].Precision;
                        if (vinfo.CurrentValue == vinfo.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        if (vinfo.CurrentValue == 0xFFFFFFB9)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                            break;
                        }

                        if (vinfo.CurrentValue == 0x66)
                        {
                            pLevel = QuickBoostLevels.Two;
                            break;
                        }

                        pLevel = QuickBoostLevels.Default;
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
        /// Looks for the GPUFrequency entry among the voltage settings. At its default it reports
        /// Default, and at default minus round(0.13 × Precision) it reports PowerSaving. For
        /// example, Precision 1000 gives a gap of 130. Every other case leaves Unknow.
        /// </summary>
        private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            pLevel = QuickBoostLevels.Unknow;

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            var tar = 0d;
            tar = (130d) / 1000;
            var gapfloor = 0;

            try
            {
                var voltagedata = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref voltagedata);
                if (voltagedata.Count == 0)
                {
                    return;
                }

                foreach (var vinfo in voltagedata)
                {
                    if (vinfo.ApplicationId == (uint)GraphicsFunctionTypes.GPUFrequency)
                    {
                        if ((vinfo.ValueRanges.Count == 0) || (vinfo.ValueRanges[0].Precision == 0))
                        {
                            break;
                        }

                        gapfloor = (int)(Math.Round(tar * vinfo.ValueRanges[0].Precision));
                        if (vinfo.CurrentValue == vinfo.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                            break;
                        }

                        if (vinfo.CurrentValue == vinfo.DefaultValue - gapfloor)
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
        /// Offsets the default index by a step count derived from 0.1 × Precision. Default keeps
        /// the default index, PowerSaving subtracts the steps and any other level adds them. For
        /// example, Precision 1000 with Increment 5 gives 100 / 5 = 20 steps. Missing ranges, a
        /// zero Precision or Increment, or no advanced manager give index 0.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig,
            ref ControlConfigData targetControlConfig, out int newIndex)
        {
            var adder = 0d;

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

            adder = 0d;
            var vcore = 0d;
            try
            {
                vcore = (100d) / 1000;
                vcore *= targetConfig.ValueRanges[0].Precision;
                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - (int)(vcore / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex + (int)(vcore / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Computes the CPU voltage index used by AutoAdjustQuickBoost_Voltage. Level Two adds
        /// round(0.1 × Precision) / Increment steps to the default index, and PowerSaving subtracts
        /// round(0.07 × Precision) / Increment. For example, Precision 1000 with Increment 5 gives
        /// +20 or −14. Other levels keep the default index.
        /// </summary>
        private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig,
            ref ControlConfigData targetControlConfig, out int newIndex)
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

            var vcore = 70d / 1000;
            var index = 0;
            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    vcore = 0.1d;
                }

                // Both divisor and dividend are truncated to int, so the step count rounds down. A
                // fractional Increment below 1 becomes 0 and throws DivideByZeroException, which
                // the catch turns into index 0.
                index = (int)(Math.Round(vcore * targetConfig.ValueRanges[0].Precision)) /
                        (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - index;
                }
                else if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + index;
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
        /// Lowers the default index by round(0.13 × Precision) / Increment steps for PowerSaving
        /// only, and keeps the default index for every other level. For example, Precision 1000
        /// with Increment 10 gives 13 steps down. Missing ranges or a zero Precision or Increment
        /// give index 0.
        /// </summary>
        private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig,
            ref ControlConfigData targetControlConfig, out int newIndex)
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

            var vaxgDvid = 130d / 1000;
            var index = 0;
            try
            {
                index = (int)(Math.Round(vaxgDvid * targetConfig.ValueRanges[0].Precision)) /
                        (int)targetConfig.ValueRanges[0].Increment;
                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - index;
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
    }
}
