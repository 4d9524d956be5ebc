/*
 * Implements the QuickBoost overclock presets for one Intel processor family on top of the
 * QuickBoostIntelHaswellE base. The constructor detects the processor, builds the managers and
 * decides support from the chipset and the headroom in the ratio table.
 * PrepareQuickBoostDataConfigs builds a four-slot preset table from the easy-setup table and the
 * CPU flex ratio, and slots 1 to 3 line up with levels One to Three. Applying a level reads its
 * slot through RetrievePrimaryFrequency, then writes core ratios, core and VCCSA voltage indexes
 * and the VCCIN load line through the control managers, in an order that depends on whether the
 * level goes up or down. RetrieveCurrentLevel works backwards: it compares current values against
 * defaults and preset offsets, then records the result in the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;
using Microsoft.Win32;
using System.Threading;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.Processor.Intel.Voltage;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Overrides the level hooks of the base class and works through base-class state:
    /// m_quickBoostConfigs, m_ezSetupDatas, m_cpuRatioMgr, m_overclockAdvancedMgr,
    /// m_ezSetupTableMgr and m_registryKeyManager. InitObjects fills the fields it owns.
    /// </summary>
    class QuickBoostIntelCometlake : QuickBoostIntelHaswellE
    {
        #region Attributes
        private const int IDT310_BCLK = 0x2814;					  // 10260
        /// <summary>
        /// Converts between three forms: raw TuningConfigData lists, the index-based
        /// ControlConfigDataCollection and the SaveTunningConfigData lists that the managers write.
        /// It is created in InitObjects, and most methods return early while it is null.
        /// </summary>
        private TuningConfigDataConverter m_tcdConverter;
        /// <summary>
        /// Created lazily by the first load-line, OCP or load-line check call, then reused for
        /// every later call.
        /// </summary>
        private PowerProtectionControl m_powerControl;
        /// <summary>
        /// Supplies processor-ratio and voltage-config access. It is either the instance the caller
        /// passes in or one built in InitObjects.
        /// </summary>
        private OverclockBasicControl m_overclockBasicMgr;
        #endregion
        /// <summary>
        /// Passing two nulls makes InitObjects build its own basic and advanced overclock managers.
        /// </summary>
        public QuickBoostIntelCometlake()
            : this(null, null)
        {
        }

        /// <summary>
        /// Detects the processor, builds the managers and decides support. IsSupport is first set
        /// from the chipset inside InitObjects and can then only be lowered by the ratio-table
        /// check. An exception anywhere here clears IsSupport rather than escaping the constructor.
        /// </summary>
        public QuickBoostIntelCometlake(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
        {
            ProcessorVendors    cpuVendor = ProcessorVendors.Unknow;
            uint                cupMaunture = 0;
            IntelCodeNames      cpuCode = IntelCodeNames.Unknow;

            IsECOSupport = true;
            try
            {
                //  Get the manufacture of the processor
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out cupMaunture);
                // A manufacture value of zero means the first query produced nothing usable, so a
                // second query method is tried before the code name is parsed.
                if (0 == cupMaunture)
                {
                    ProcessorInterpretor.GetManuature(out cpuVendor, out cupMaunture);
                }

                //  to parse code name from CPU manufacture
                IntelCPUParser.ToCodeName(cupMaunture, out cpuCode);
                //  to initialize objects of Class internal Members
                InitObjects(oOverclockBasicManager, oOverclockAdvancedManager, cpuCode);

                //  check if the cpu Architecture is unknown
                if (!CheckSupportStatus(cpuCode))
                {
                    // Support needs both the chipset check in InitObjects and this ratio check to
                    // pass. IsECOSupport stays true either way.
                    IsSupport   = false;
                    IsECOSupport = true;
                }
            }
            catch
            {
                // This also catches the exception thrown by an empty ratio table in the support
                // checks. The object is still constructed, but reports no support.
                IsSupport = false;
            }
        }

        #region Properties
        /// <summary>
        /// Gets the flag of Is OC to 5G.
        /// </summary>
        /// <value><c>true</c> if the system is OC to 5G; otherwise, <c>false</c>.</value>
        public bool IsOC5G { get; protected set; }
        #endregion Properties

        #region QuickBoost definitions and Operations

        /// <summary>
        /// Sets the level.
        /// </summary>
        /// <param name="newLevel">New level.</param>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
            // Applies the level through the easy-setup table and the advanced core-ratio settings
            // (UpdateNewLevel), not through the real-time path.
            UpdateNewLevel(newLevel);
        }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <param name="pLevel">P level.</param>
        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            //  get quickboost current level
            RetrieveCurrentLevel(out pLevel);
        }

        /// <summary>
        /// Sets the level_ real time.
        /// </summary>
        /// <param name="newLevel">New level.</param>
        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            // Applies the level immediately through the processor-ratio, voltage and load-line
            // controls.
            UpdateNewLevel_RealTime(newLevel);
        }

        /// <summary>
        /// Retrieves the current level.
        /// </summary>
        /// <param name="pLevel">Level of the current.</param>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint                            curDwordLevel   = 0;
            uint                            curRatio        = 0;
            List<TuningConfigData>          coreRatioList;
            List<TuningConfigData>          cpuVIDList;
            QuickBoostLevels                sRatioBoostLevel = QuickBoostLevels.Unknow;
            QuickBoostLevels                sVidBoostLevel = QuickBoostLevels.Unknow;

            // The level stays Unknow when a manager is missing or a list is empty. Those early
            // returns also skip the registry write at the end, so the stored level keeps its
            // previous value.
            pLevel = QuickBoostLevels.Unknow;

            if (null == m_overclockAdvancedMgr)
                return;

            if (null == m_registryKeyManager)
                return;

            try
            {
                coreRatioList = new List<TuningConfigData>();
                // Only the first core entry is compared below. It stands for all cores because
                // UpdateNewLevel writes the same ratio to every entry.
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref coreRatioList);
                if (0 == coreRatioList.Count)
                    return;
                cpuVIDList = new List<TuningConfigData>();
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref cpuVIDList);
                if (0 == cpuVIDList.Count)
                    return;
                
                Check_CPULoadLine_Level(out sRatioBoostLevel);
                // Reports Default, Two or PowerSaving depending on the CPU core voltage value.
                // This result decides the Default, Two and PowerSaving branches below.
                Check_DVID_Level(out sVidBoostLevel);

                // A flex ratio of 7 is treated as 3, so each level is one ratio step apart.
                // Example: default 37 with flex 7 gives One=38, Two=39, Three=40. With flex 6 the
                // levels are 39, 41 and 43.
                if (m_cpuRatioMgr.FlexRatio == 7)
                    curRatio = 3;
                else
                    curRatio = m_cpuRatioMgr.FlexRatio;

                // Branches are tried in order, so the first match wins. Default needs the ratio,
                // the voltage level and the first Frequency entry all at their defaults. When
                // curRatio is below 3, curRatio/3 is 0, so a default ratio with a non-default
                // voltage is reported as One. Two also needs the voltage level not to be
                // PowerSaving and the Frequency entry to be at its default.
                if ((coreRatioList[0].CurrentValue == coreRatioList[0].DefaultValue) && (sVidBoostLevel == QuickBoostLevels.Default) && (cpuVIDList[0].CurrentValue == cpuVIDList[0].DefaultValue))
                    pLevel = QuickBoostLevels.Default;
                else if (coreRatioList[0].CurrentValue == coreRatioList[0].DefaultValue + (curRatio / 3))
                    pLevel = QuickBoostLevels.One;
                else if ((coreRatioList[0].CurrentValue == coreRatioList[0].DefaultValue + (curRatio * 2 / 3)) && (sVidBoostLevel != QuickBoostLevels.PowerSaving && cpuVIDList[0].CurrentValue == cpuVIDList[0].DefaultValue))
                    pLevel = QuickBoostLevels.Two;
                else if (coreRatioList[0].CurrentValue == coreRatioList[0].DefaultValue + curRatio)
                    pLevel = QuickBoostLevels.Three;
                else if (sVidBoostLevel == QuickBoostLevels.PowerSaving)
                    pLevel = QuickBoostLevels.PowerSaving;
                else
                    pLevel = QuickBoostLevels.Unknow;
            }
            catch
            {
                // Any failure while reading the lists reports Unknow, and Unknow is still written
                // to the registry below.
                pLevel =  QuickBoostLevels.Unknow;
            }

            // The detected level, including Unknow, is stored as the current level every time the
            // lists were read.
            curDwordLevel = (uint)pLevel;
            m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, curDwordLevel);
        }
        
        /// <summary>
        /// Prepares the quick boost data configs.
        /// </summary>
        protected override void PrepareQuickBoostDataConfigs()
        {
            #region Define and Initialize Variables
            // Appends four presets to m_quickBoostConfigs: slot 0 is the auto preset with ratio 0,
            // and slots 1 to 3 add growing ratio offsets and graphics clocks. It does not clear
            // the list. Callers only invoke it while the list is empty, and slot order must match
            // the level numbers used by RetrievePrimaryFrequency.
            uint        veldeNoBaseClock = 0;
            uint        flexRatio = 0;
            uint        DisplayFreFlag = 0;
            uint        sModeValue = 1;
            bool        xmpStatus = false;
            IntelQuickBoostDataConfig    easyBoostConfig = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig    sCompBoostConfig = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig    sOCBoostConfig = new IntelQuickBoostDataConfig();
            IntelQuickBoostDataConfig    sOpBoostConfig = new IntelQuickBoostDataConfig();
            #endregion

            #region Retrieve Current Value (BCLK, Core Ratio, XMP & GFX)
            // The easy-setup table is loaded lazily. Later calls reuse the cached list.
            if (0 == m_ezSetupDatas.Count)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            foreach (TuningConfigData item in m_ezSetupDatas)
            {
                // The default value of the CoreRatio entry becomes the base that every slot's
                // ratio offset is added to. If no CoreRatio entry exists, the base stays 0.
                if ((int)EasySetupApplications.CoreRatio == item.ApplicationId)
                {
                    veldeNoBaseClock = item.DefaultValue;
                }

                // Only the presence of an 0x0A entry matters, not its value. It turns on XMPStatus
                // for slots 1 to 3.
                if (0x0A == item.ApplicationId)
                {
                    xmpStatus = true;
                }

                if (0x0B == item.ApplicationId)
                {
                    // The default value of the 0x0B entry picks the graphics tier. Without that
                    // entry, sModeValue stays 1, which selects the lowest tier.
                    sModeValue = item.DefaultValue;
                }
            }

            flexRatio = m_cpuRatioMgr.FlexRatio;
            #endregion
            #region Quick Boost - EZ Auto
            //  BIOS CORE
            easyBoostConfig.Ratio = 0;
            sCompBoostConfig.XMPStatus = false;
            // Slot 0 is read for Default, PowerSaving and any other level outside One to Three.
            m_quickBoostConfigs.Add(easyBoostConfig);
            #endregion
            #region Quick Boost - Compu Power
            //  Find Divisor value by CPU Core Ratio
            RetrieveDivisor4CpuRatio(veldeNoBaseClock, out DisplayFreFlag);

            // RetrieveDivisor4CpuRatio always yields 2 in this class, so the flex-7 offsets 2/2,
            // 4/2 and 6/2 come out as 1, 2 and 3.
            sCompBoostConfig.DDR = 0;
            sCompBoostConfig.XMPStatus = xmpStatus;
            // Example: base 37 with flex 7 gives 37 + 2/2 = 38. With flex 6 it gives 37 + 6/3 =
            // 39. Integer division drops fractions, so flex 2 adds 0.
            if (flexRatio == 7)
            {
                sCompBoostConfig.Ratio = veldeNoBaseClock + (2 / DisplayFreFlag);
            }
            else
            {
                sCompBoostConfig.Ratio = veldeNoBaseClock + (flexRatio / 3);
            }

            // Example tiers: a mode value of 900 or less gives 1100, 1350 or more gives 1500, and
            // anything in between (such as 1000) gives 1350.
            if (sModeValue <= 900)
            {
                sCompBoostConfig.GFX = 1100;
            }
            else if (sModeValue >= 1350)
            {
                sCompBoostConfig.GFX = 1500;
            }
            else
            {
                sCompBoostConfig.GFX = 1350;
            }

            // Slot 1, used for level One.
            m_quickBoostConfigs.Add(sCompBoostConfig);
            #endregion
            #region Quick Boost - OC+
            // Slot 2 uses twice the slot-1 offset. Example: flex 6 gives base + 12/3 = base + 4,
            // and flex 7 gives base + 2.
            if (flexRatio == 7)
            {
                sOCBoostConfig.Ratio = veldeNoBaseClock + (4 / DisplayFreFlag);
            }
            else
            {
                sOCBoostConfig.Ratio = veldeNoBaseClock + (flexRatio * 2 / 3);
            }

            sOCBoostConfig.DDR        = 0;
            sOCBoostConfig.XMPStatus  = xmpStatus;
            if (sModeValue <= 900)
            {
                sOCBoostConfig.GFX = 1200;
            }
            else if (sModeValue >= 1350)
            {
                sOCBoostConfig.GFX = 1650;
            }
            else
            {
                sOCBoostConfig.GFX = 1500;
            }
            // Slot 2, used for level Two.
            m_quickBoostConfigs.Add(sOCBoostConfig);
            #endregion
            #region Quick Boost - OP
            // Slot 3 adds the full flex ratio, or 3 when the flex ratio is 7.
            if (flexRatio == 7)
            {
                sOpBoostConfig.Ratio = veldeNoBaseClock + (6 / DisplayFreFlag);
            }
            else
            {
                sOpBoostConfig.Ratio = veldeNoBaseClock + flexRatio;
            }

            sOpBoostConfig.DDR        = 0;
            sOpBoostConfig.XMPStatus  = xmpStatus;
            if (sModeValue <= 900)
            {
                sOpBoostConfig.GFX = 1350;
            }
            else if (sModeValue >= 1350)
            {
                sOpBoostConfig.GFX = 1650;
            }
            else
            {
                sOpBoostConfig.GFX = 1600;
            }

            // Slot 3, used for level Three. After this, the list holds exactly four entries when
            // it started empty.
            m_quickBoostConfigs.Add(sOpBoostConfig);
            #endregion
        }

        /// <summary>
        /// Updates the new level.
        /// </summary>
        /// <param name="newlevel">The newlevel.</param>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {

            // Rewrites the easy-setup table, then sets every advanced core-ratio entry to the
            // level's ratio. A ratio of 0, which comes from Default and PowerSaving, restores each
            // core's default. Any failure is rethrown to the caller.
            uint    dwBclk      = 0;
            uint    dwRatio     = 0;
            uint    dwXMP       = 0;
            uint    dwMemory    = 0;
            uint    dwGFX       = 0;
            bool    isShow      = false;
            if (null == m_ezSetupDatas)
                return;
            if (null == m_overclockAdvancedMgr)
                return;

            if (null == m_tcdConverter)
                return;

            try
            {
                if (0 == m_ezSetupDatas.Count)
                {
                    RetrieveEasySetupTable(ref m_ezSetupDatas);
                }

                // Every dw value is still 0 at this point, so this writes the table back in its
                // auto form: BCLK, ratios, XMP, memory and graphics all become 0, and the advanced
                // clock entries are cleared.
                UpdateEasySetupDatas(dwBclk, dwRatio, dwXMP, dwMemory, dwGFX, ref m_ezSetupDatas);

                UpdateEasySetupTable(ref m_ezSetupDatas);
               
                // The level's values are read only after the table is written, so they affect the
                // core-ratio settings below but not the easy-setup table.
                RetrievePrimaryFrequency(newlevel, out dwBclk, out dwRatio, out dwXMP, out dwMemory, out dwGFX);

                List<TuningConfigData> allConfigs;
                allConfigs = new List<TuningConfigData>();                
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref allConfigs);
    		    // Every core entry receives the same ratio, which keeps all cores in step.
    		    foreach (TuningConfigData config in allConfigs)
                {
                    if (0 == dwRatio)
                    {
                        config.CurrentValue = config.DefaultValue;
                    }
                    else
                    {
                        config.CurrentValue = dwRatio;
                    }
                }
                List<SaveTunningConfigData> tuningConfigs;
                tuningConfigs = new List<SaveTunningConfigData>();
                m_tcdConverter.ToSaveTunningConfigData(ref allConfigs, ref tuningConfigs);
                // The whole converted core list is written in one SetData call.
                m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref tuningConfigs, out isShow);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the easy setup table.
        /// </summary>
        /// <param name="pEasySetupDatas">The p easy setup datas.</param>
        protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
        {
            // Clears the list first so the seven GetData calls below rebuild it from scratch
            // rather than appending to stale entries.
            if (pEasySetupDatas.Count > 0)
            {
                pEasySetupDatas.Clear();
            }

            // Without a table manager the list is left empty. Callers then see a count of 0.
            if (null == m_ezSetupTableMgr)
                return;

            try
            {
                // Each GetData call appends its entries, so the list holds them in the order of
                // these calls, from BCLK through Memory.
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);                         //  Filter_OnlySupportClockDevices         
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Voltage, ref pEasySetupDatas);                       //  Filter_OnlySupportVoltageDevices
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.CPBStatus, ref pEasySetupDatas);                      //  Filter_GraphicsCompatibleChipset
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupDatas);                      //  Filter_EasySetupLoadV0017
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);     //  Filter_OnlySupportMouatingBracket
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);                      //  Filter_GFX
                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the easy setup datas.
        /// </summary>
        /// <param name="iBclk">The i BCLK.</param>
        /// <param name="iRatio">The i ratio.</param>
        /// <param name="iXMP">The i XMP.</param>
        /// <param name="iMemory">The i memory.</param>
        /// <param name="iGFX">The i GFX.</param>
        /// <param name="pDestDatas">The p dest datas.</param>
        protected override void UpdateEasySetupDatas(uint iBclk, uint iRatio, uint iXMP, uint iMemory, uint iGFX, ref List<TuningConfigData> pDestDatas)
        {
            // An empty table is rejected with an exception, which UpdateNewLevel passes on to its
            // caller.
            if (0 == pDestDatas.Count)
                throw new ArgumentException();

            foreach (TuningConfigData config in pDestDatas)
            {
                if ((ushort)EasySetupApplications.BCLK == config.ApplicationId)
                {
                    // A BCLK of 0 or the default value is stored as 0. Otherwise the value becomes
                    // a step index from the first range. Example: BCLK 10300, BaseValue 10000 and
                    // Precision 100 give (10300 - 10000) / 100 = 3.
                    if (iBclk == 0 || iBclk == config.DefaultValue)
                        config.CurrentValue = 0;
                    else
                        config.CurrentValue = (iBclk - config.ValueRanges[0].BaseValue) / config.ValueRanges[0].Precision;
                }

                if ((ushort)EasySetupApplications.PCIE == config.ApplicationId)
                {
                    config.CurrentValue = 0;
                }

                if ((ushort)EasySetupApplications.CoreRatio == config.ApplicationId ||
                    (ushort)EasySetupApplications.TurboRatio == config.ApplicationId ||
                    (ushort)EasySetupApplications.ThermalVelocity == config.ApplicationId ||
                    (ushort)EasySetupApplications.CPURatio == config.ApplicationId ||
                    (ushort)EasySetupApplications.IAPowerSetting == config.ApplicationId ||
                    (ushort)EasySetupApplications.TurboPowerSetting == config.ApplicationId ||
                    (ushort)EasySetupApplications.ClockSpreadSpectrum == config.ApplicationId ||
                    0x1D == config.ApplicationId ||
                    0x27 == config.ApplicationId ||
                    0x29 == config.ApplicationId ||
                    0x29 == config.ApplicationId ||
                    0x2A == config.ApplicationId ||
                    0x2B == config.ApplicationId ||
                    0x2C == config.ApplicationId ||
                    0x2D == config.ApplicationId ||
                    0x2E == config.ApplicationId ||
                    0x2F == config.ApplicationId ||
                    0x30 == config.ApplicationId ||
                    0x31 == config.ApplicationId ||
                    0x32 == config.ApplicationId ||
                    0x33 == config.ApplicationId ||
                    0x34 == config.ApplicationId)
                {
                    // Every entry in this ratio-related group receives the same ratio, and 0
                    // passes through unchanged.
                    config.CurrentValue = (0 == iRatio) ? 0 : iRatio;
                }

                if ((ushort)EasySetupApplications.XMPSUPPORT == config.ApplicationId)
                {
                    config.CurrentValue = iXMP;
                }

                if ((ushort)EasySetupApplications.DRAMFrequency == config.ApplicationId)
                {
                    // Memory and graphics follow the same rule: 0 or the default value is stored
                    // as 0. Any other value is stored as given.
                    if (iMemory == 0 || iMemory == config.DefaultValue)
                        config.CurrentValue = 0;
                    else
                        config.CurrentValue = iMemory;
                }

                if ((ushort)EasySetupApplications.GraphicsCore == config.ApplicationId)
                {
                    if (iGFX == 0 || iGFX == config.DefaultValue)
                        config.CurrentValue = 0;
                    else
                        config.CurrentValue = iGFX;
                }

                # region Advanced Clocking (OverClocking)
                // The advanced clocking entries are always reset to 0, whatever values are passed
                // in. Entries whose id matches none of these checks keep their current value.
                if ((ushort)EasySetupApplications.OverBLCK == config.ApplicationId)
                {
                    config.CurrentValue = 0;
                }

                if ((ushort)EasySetupApplications.BClk == config.ApplicationId)
                {
                    config.CurrentValue = 0;
                }
                if ((ushort)EasySetupApplications.DRAMBootfrequency == config.ApplicationId)
                {
                    config.CurrentValue = 0;
                }

                if ((ushort)EasySetupApplications.CPUFrequency == config.ApplicationId)
                {
                    config.CurrentValue = 0;
                }
                #endregion
            }
        }

        /// <summary>
        /// Retrieves the divisor4 cpu ratio.
        /// </summary>
        /// <param name="cpuRatio">The cpu ratio.</param>
        /// <param name="pDivisor">The p divisor.</param>
        protected override void RetrieveDivisor4CpuRatio(uint cpuRatio, out uint pDivisor)
        {
            // The divisor is always 2 in this class, whatever the ratio passed in.
            pDivisor = 2;
        }

        /// <summary>
        /// Automatics the adjust quick boost_ ocp.
        /// </summary>
        /// <param name="newLevel">New level.</param>
        protected override void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            // Finds the protection-voltage entry with id 34 and sets its index: the last index of
            // its ranges for level Two, its default index for any other level. PowerSaving is left
            // untouched. The whole list is written back even when no such entry exists.
            int             indexOfOCPSetting = 0;

            if (QuickBoostLevels.PowerSaving == newLevel)
            {
                return;
            }

            if (null == m_tcdConverter)
            {
                return;
            }

            try
            {                
                // The power control is created on first use and then kept for later calls.
                if (null == m_powerControl)
                {
                    m_powerControl = new PowerProtectionControl();
                }
                List<TuningConfigData>                  eConfigDatas        = new List<TuningConfigData>();
                ControlConfigDataCollection             eConfigCollection   = new ControlConfigDataCollection();
                List<SaveTunningConfigData>             saveConfigList      = new List<SaveTunningConfigData>();

                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref eConfigDatas);

                // The collection is assumed to keep the same order as eConfigDatas, so a list
                // position doubles as the collection index.
                m_tcdConverter.ToControlConfigData(ref eConfigDatas, ref eConfigCollection);

                foreach (TuningConfigData configData in eConfigDatas)
                {
                    // The entry also needs at least one range, because level Two uses the last
                    // range index.
                    if (34 == configData.ApplicationId && configData.ValueRanges.Count > 0)
                    {
                        if (newLevel != QuickBoostLevels.Two)
                        {
                            eConfigCollection[indexOfOCPSetting].CurrentIndex = eConfigCollection[indexOfOCPSetting].DefaultIndex;
                        }
                        else
                        {
                            eConfigCollection[indexOfOCPSetting].CurrentIndex = configData.ValueRanges.Count - 1;
                        }
                        break;
                    }
                    // Counts list positions until the matching entry is found, so the same
                    // position can be used in the collection.
                    ++indexOfOCPSetting;
                }

                // The converter takes both the raw list and the edited index collection to produce
                // the entries to save.
                m_tcdConverter.ToSaveTunningConfigData(ref eConfigDatas, ref eConfigCollection, ref saveConfigList);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveConfigList);

            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Helpers
        private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager, IntelCodeNames processorCodeName)
        {
            // The shared easy-setup singleton is taken only when no table manager is set yet.
            if (null == m_ezSetupTableMgr)
                m_ezSetupTableMgr = EasySetupTableManagement.Instance;

            if (null != oOverclockAdvancedManager)
                m_overclockAdvancedMgr = oOverclockAdvancedManager;
            else
                m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);

            // m_cpuRatioMgr must exist before the support checks below and before Unlocked is set,
            // because both read from it.
            m_cpuRatioMgr   = new IntelCpuRatioCometlake(m_ezSetupTableMgr);

            m_ezSetupDatas  = new List<TuningConfigData>();
            m_tcdConverter  = new TuningConfigDataConverter();

            if (null != oOverclockBasicManager)
                m_overclockBasicMgr = oOverclockBasicManager;
            else
                m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
           

            // The processor counts as unlocked only when the flex ratio is exactly 7.
            this.Unlocked = ((m_cpuRatioMgr.FlexRatio == 0x07) ? true : false);

            SeriesChipsets chipsetInfo = SeriesChipsets.Unknow;
            Motherboard.GetSeriesChipsets(ref chipsetInfo);
            // This chipset-based result can still be overridden to false by the constructor's
            // processor check.
            IsSupport = CheckSupportStatus(chipsetInfo);
        }

        /// <summary>
        /// check if the chipset supports the quick boost.
        /// </summary>
        /// <param name="chipsetInfo">Series chipset of the mainboard.</param>
        /// <returns>The result status.</returns>
        private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
        {
            // Only the Z400 and Z500 series can pass. For those, the first entry of the Ratio
            // table must have a maximum more than 2 above its default. Example: default 37 with
            // maximum 40 passes, maximum 39 fails. An empty table throws, and the constructor's
            // catch turns that into no support.
            bool   bRet = false;

            bRet = false;
            List<TuningConfigData> ezSetupDatas;
            List<TuningConfigData> cpuRatios;

            if (SeriesChipsets.Intel_Z400Series == chipsetInfo || SeriesChipsets.Intel_Z500Series == chipsetInfo)
            {
                ezSetupDatas = new List<TuningConfigData>();
                cpuRatios = new List<TuningConfigData>();

                m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref ezSetupDatas);
                m_cpuRatioMgr.GetRatio(ref cpuRatios);

                // Both sides come from the first entry and its first range only.
                if (ezSetupDatas[0].ValueRanges[0].MaximumValue > (ezSetupDatas[0].DefaultValue + 2))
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

            return bRet;
        }

        /// <summary>
        /// check if the cpu Architecture is unknown.
        /// </summary>
        /// <param name="sourceCpuCodeName">CPU Architecture (ex: Broadwell, Sky lake,..)</param>
        /// <returns>The result status.</returns>
        private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
        {
            // Applies the same ratio-headroom rule as the chipset check, without a chipset filter.
            // The result depends only on the Ratio table.
            bool   bRet = false;

            List<TuningConfigData> ezSetupDatas;
            List<TuningConfigData> cpuRatios;

            ezSetupDatas = new List<TuningConfigData>();
            cpuRatios = new List<TuningConfigData>();

            m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref ezSetupDatas);
            m_cpuRatioMgr.GetRatio(ref cpuRatios);

            // Example: default 37 with maximum 40 gives true. Maximum 39 or less gives false.
            if (ezSetupDatas[0].ValueRanges[0].MaximumValue > (ezSetupDatas[0].DefaultValue + 2))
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
        /// True when the ratio manager reports at least 6 cores.
        /// </summary>
        private bool Check5GStatus()
        {
            bool bRet = false;

            if (m_cpuRatioMgr.CoreCount >= 0x6)
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Parses an index out of a comma-separated list of "index=label" pairs. Example:
        /// "0=Auto,1=Low,2=High" searched for "High" finds "2=high" and returns 2. Null, blank or
        /// unmatched input, or a left side that does not parse, returns -1.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            int                     result          = -1;
            int                     ctrlDefaultIndex = 0;
            string                  keyword_fmt     = string.Empty;
            string                  line_fmt        = string.Empty;
            string                  strtoken_fmt    = string.Empty;
            string                  text_fmt        = string.Empty;

            if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
                return result;

            if (string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
                return result;

            keyword_fmt = keyword.ToLower();
            List<string> stringTokens = new List<string>();
            // Splits on commas. If no token comes back, the search stops with -1.
            StringToken.Split(specialText, ",", ref stringTokens);
            if (0 == stringTokens.Count)
                return result;

            foreach (string token in stringTokens)
            {
                strtoken_fmt = token.ToLower();

                // The match is a case-insensitive substring test, so a keyword can also match
                // inside a longer label or on the index side. Only the first matching token is
                // used.
                if (-1 != strtoken_fmt.IndexOf(keyword_fmt))
                {
                    line_fmt = strtoken_fmt;
                    break;
                }
            }

            if (string.IsNullOrEmpty(line_fmt) || string.IsNullOrWhiteSpace(line_fmt))
                return result;

            List<string> values = new List<string>();
            // The token is split on "=", and only the part before it is taken as the index.
            StringToken.Split(line_fmt, "=", ref values);
            if (values.Count < 2)
                return result;

            text_fmt = values[0];
            if (string.IsNullOrEmpty(text_fmt) || string.IsNullOrWhiteSpace(text_fmt))
                return result;

            // int.TryParse accepts surrounding spaces, so " 2" still yields 2. A non-number yields
            // -1.
            if (int.TryParse(text_fmt, out ctrlDefaultIndex))
                result = ctrlDefaultIndex;

            return result;
        }
        
        /// <summary>
        /// Retrieves the primary frequency.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="pBclk">The p BCLK.</param>
        /// <param name="pRatio">The p ratio.</param>
        /// <param name="pXMP">The p XMP.</param>
        /// <param name="pMemory">The p memory.</param>
        /// <param name="pGFX">The p GFX.</param>
        protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
        {
            // Reads the preset slot for a level: One to Three map to slots 1 to 3, and every other
            // level maps to slot 0. Presets and the easy-setup table are loaded first if they are
            // empty. XMP is taken from the table, not from the slot.
            int     sLevel = 0;
            uint    dwXMP = 0;

            if (0 == m_quickBoostConfigs.Count)
            {
                PrepareQuickBoostDataConfigs();
            }

            // Default, PowerSaving and Unknow all leave sLevel at 0, so they read the auto preset.
            switch (level)
            {
                case QuickBoostLevels.One:
                    sLevel = 1;
                    break;
                case QuickBoostLevels.Two:
                    sLevel = 2;
                    break;
                case QuickBoostLevels.Three:
                    sLevel = 3;
                    break;
                default:
                    break;
            }

            if (0 == m_ezSetupDatas.Count)
            {
                RetrieveEasySetupTable(ref m_ezSetupDatas);
            }

            
            // If several XMPSUPPORT entries exist, the last one wins. With none, XMP is 0.
            foreach (TuningConfigData item in m_ezSetupDatas)
            {
                if ((int)EasySetupApplications.XMPSUPPORT == item.ApplicationId)
                {
                    dwXMP = item.CurrentValue;
                }
            }
            
            // PowerSaving reads slot 0 explicitly, which is the same slot sLevel already gives it.
            if (level == QuickBoostLevels.PowerSaving)
            {
                pBclk       = m_quickBoostConfigs[0].BCLK;
            }
            else
            {
              
                pBclk          = m_quickBoostConfigs[sLevel].BCLK;
            }

            {
                // Memory always comes from slot 0, whatever the level.
                pMemory     = m_quickBoostConfigs[0].DDR;
                pXMP        = dwXMP;

                // Every level above slot 0 takes the GFX value of its own slot.
                pGFX    = m_quickBoostConfigs[sLevel].GFX;
                
                // PowerSaving returns a ratio of 0, which callers treat as "restore defaults".
                // Default also yields 0 because the ratio of slot 0 is 0.
                if (level == QuickBoostLevels.PowerSaving)
                {
                    pRatio      = 0;
                }
                else
                {
                    pRatio = m_quickBoostConfigs[sLevel].Ratio;
                }
            }
        }

        /// <summary>
        /// Updates the new level_ real time.
        /// </summary>
        /// <param name="newlevel">The newlevel.</param>
        protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            // Changes the level on the running system. The steps are: read the old level, set the
            // load line, apply BCLK, then apply ratio and voltage in an order chosen by the
            // direction of the change. The new level is then written as both current and new level
            // in the registry. Any failure is rethrown after some settings may already have been
            // written.
            uint                        dwBclk      = 0;
            uint                        dwRatio     = 0;
            uint                        dwXMP       = 0;
            uint                        dwMemory    = 0;
            uint                        dwGFX       = 0;
            bool                        isShow      = false;
            QuickBoostLevels            oldLevel    = QuickBoostLevels.Unknow;

            if (null == m_overclockBasicMgr)
                return;

            if (null == m_registryKeyManager)
                return;

            if (null == m_tcdConverter)
                return;
            try
            {
                // An Unknow request does nothing and writes nothing to the registry.
                if (QuickBoostLevels.Unknow == newlevel)
                {
                    return;
                }

                // Reading the old level also writes it to the registry as the current level,
                // before the new level overwrites it at the end.
                RetrieveCurrentLevel(out oldLevel);
                // Entering or leaving PowerSaving first puts the processor ratio back to automatic
                // (0).
                if (QuickBoostLevels.PowerSaving == oldLevel || QuickBoostLevels.PowerSaving == newlevel)
                {
                    // Set auto CPU ratio.
                    m_overclockBasicMgr.SetProcessorRatio(0, out isShow);
                }

                // Sleep 300 ms to avoid CPU Ratio is Segment fault.
                Thread.Sleep(300);

                // The load line is set before the frequency values are read. The ratio branch
                // below may set it again.
                AutoAdjustQuickBoost_LoadLine(newlevel);
                // A ratio of 0 here, which comes from Default and PowerSaving, sends the flow to
                // the core-defaults branch below.
                RetrievePrimaryFrequency(newlevel, out dwBclk, out dwRatio, out dwXMP, out dwMemory, out dwGFX);
                List<TuningConfigData>         tunningConfigDatas;
                List<SaveTunningConfigData>    saveConfigList;
                tunningConfigDatas = new List<TuningConfigData>();
                saveConfigList = new List<SaveTunningConfigData>();

                // Read BCLK config.
                m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref tunningConfigDatas);
                // Only the first Frequency entry is changed: a BCLK of 0 restores its default, and
                // any other value is set directly. An empty list throws here.
                if (dwBclk == 0)
                {
                    tunningConfigDatas[0].CurrentValue = tunningConfigDatas[0].DefaultValue;
                }
                else
                {
                    tunningConfigDatas[0].CurrentValue = dwBclk;
                }
                // Convert BCLK config.
                m_tcdConverter.ToSaveTunningConfigData(ref tunningConfigDatas, ref saveConfigList);
                // The direction test compares the enum values of QuickBoostLevels. Raising applies
                // load line and voltage before the ratio, and lowering applies the ratio before
                // the voltage.
                if (dwRatio != 0)
                {
                    // Higher level.
                    if (oldLevel < newlevel)
                    {
                        // Adjust ratio after load line / voltage adjust.
		                AutoAdjustQuickBoost_LoadLine(newlevel);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                        m_overclockBasicMgr.SetProcessorRatio(dwRatio, out isShow);
                        
                    }
                    else
                    {
                        // Adjust ratio before voltage adjust.
                        m_overclockBasicMgr.SetProcessorRatio(dwRatio, out isShow);
                        AutoAdjustQuickBoost_Voltage(newlevel);
                    }
                }
                else
                {
                    // These two locals are reset before the core settings are rebuilt in this
                    // branch.
                    dwBclk = 0;
                    dwMemory = 0;
                    // Adjust OC+ Ratio.
                    {
                        List<TuningConfigData>        allConfigsOCP;
                        List<SaveTunningConfigData>   tuningConfigsOCP;
                        allConfigsOCP = new List<TuningConfigData>();
                        tuningConfigsOCP = new List<SaveTunningConfigData>();

                        m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref allConfigsOCP);
                        foreach (TuningConfigData configOCP in allConfigsOCP)
                        {
                            // Levels above Default take each core's ActiveValue. Default and lower
                            // take each core's DefaultValue.
                            if (newlevel > QuickBoostLevels.Default)
                            {
                                configOCP.CurrentValue = configOCP.ActiveValue;
                            }
                            else
                            {
                                configOCP.CurrentValue = configOCP.DefaultValue;
                            }
                        }
                        m_tcdConverter.ToSaveTunningConfigData(ref allConfigsOCP, ref tuningConfigsOCP);

                        // Raising writes the cores first, then voltage and load line. Lowering
                        // does the reverse, so cores are changed last.
                        if (oldLevel < newlevel)
                        {
                            m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref tuningConfigsOCP, out isShow);
                            AutoAdjustQuickBoost_Voltage(newlevel);
                            AutoAdjustQuickBoost_LoadLine(newlevel);
                        }
                        else
                        {
                            AutoAdjustQuickBoost_LoadLine(newlevel);
                            AutoAdjustQuickBoost_Voltage(newlevel);
                            m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref tuningConfigsOCP, out isShow);
                        }
                    }
                }

                // Write to registry.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
                // Both registry values are set to the requested level only after every setting
                // succeeded.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (uint)newlevel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// QuickBoost auto adjust Load line level.
        /// </summary>
        /// <param name="newLevel">QuickBoost level.</param>
        void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
        {
            // Sets the VCCIN load line in the protection voltage list. Levels at or below Default
            // get the default index. Higher levels get the index labelled "High" in SpecialString,
            // or Parameters.Count - 3 when there are more than 3 ranges, or 0 otherwise. The whole
            // list is then saved.
            int vccin_LoadLine_Index = 0;      //  Default : CPU VCCSA LoadLine
            int sFoundIndex = 0;

            if (null == m_tcdConverter)
            {
                return;
            }

            try
            {

                // CPU / GFX LoadLine adjust.
                if (null == m_powerControl)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                List<TuningConfigData> lstP_CPULoadLineV      = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref lstP_CPULoadLineV);
                // An empty protection list, or an empty converted collection, ends the method
                // without saving anything.
                if (lstP_CPULoadLineV.Count == 0)
                {
                    return;
                }


                ControlConfigDataCollection   lstI_CPULoadLine    = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref lstP_CPULoadLineV, ref lstI_CPULoadLine);
                if (lstI_CPULoadLine.Count == 0)
                {
                    return;
                }

                foreach (TuningConfigData cpu_ll_config in lstP_CPULoadLineV)
                {
                    // Only the first VCCIN entry with at least one range is changed. The loop
                    // counter serves as its collection index, which relies on both lists having
                    // the same order.
                    if ((cpu_ll_config.ApplicationId == (int)EasySetupApplications.VCCInLoadLine)
                        && (cpu_ll_config.ValueRanges.Count > 0))
                    {
                        // For levels at or below Default, the default index from the converted
                        // collection is restored.
                        if (newLevel <= QuickBoostLevels.Default)
                        {
                            lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex = lstI_CPULoadLine[vccin_LoadLine_Index].DefaultIndex;
                        }
                        else
                        {
                            // Example: SpecialString "0=Auto,1=Low,2=High" gives index 2. A label
                            // without "High" falls back to the range-count rule.
                            sFoundIndex = FindIndexOfKeyword(cpu_ll_config.SpecialString, "High");
                            if (sFoundIndex >= 0)
                            {
                                lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex = sFoundIndex;
                            }
                            else if (cpu_ll_config.ValueRanges.Count > 3)
                            {
                                // Example: 5 parameters with more than 3 ranges gives index 2.
                                lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex = lstI_CPULoadLine[vccin_LoadLine_Index].Parameters.Count - 3;
                            }
                            else
                            {
                                lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex = 0;
                            }
                        }

                        break;
                    }

                    // Counts positions for entries that are not the VCCIN entry, so the collection
                    // index stays in step with the list.
                    ++vccin_LoadLine_Index;
                }

                List<SaveTunningConfigData> saveConfigList = new List<SaveTunningConfigData>();
                // Every entry is saved, including unchanged ones, even when no VCCIN entry was
                // found.
                m_tcdConverter.ToSaveTunningConfigData(ref lstP_CPULoadLineV, ref lstI_CPULoadLine, ref saveConfigList);
                m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveConfigList);
                //  CPU & GFX LoadLine adjust.(end)
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Check_CPULoadLine_Level
        /// </summary>
        /// <param name="pLevel"></param>
        void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
        {
            // Reads the VCCIN load-line index back as a level. The default index means Default.
            // Parameters.Count - 3 (with more than 3 ranges) or Parameters.Count - 2 (with 3 or
            // fewer) means PowerSaving. Anything else, or a missing entry, leaves Unknow.
            int              vccin_LoadLine_Index = 0;      //  Default : CPU VCCSA LoadLine
            int              sFoundIndex = 0;
            List<TuningConfigData>        lstP_CPULoadLineV = null;
            ControlConfigDataCollection   lstI_CPULoadLine = null;

            pLevel = QuickBoostLevels.Unknow;
            
            if (null == m_tcdConverter)
            {
                return;
            }

            try
            {
                // CPU / GFX LoadLine adjust.
                if (null == m_powerControl)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                lstP_CPULoadLineV = new List<TuningConfigData>();
                m_powerControl.GetData(PowerProtectionTypes.Voltage, ref lstP_CPULoadLineV);
                if (lstP_CPULoadLineV.Count == 0)
                {
                    return;
                }

                lstI_CPULoadLine = new ControlConfigDataCollection();
                m_tcdConverter.ToControlConfigData(ref lstP_CPULoadLineV, ref lstI_CPULoadLine);
                if (lstI_CPULoadLine.Count == 0)
                {
                    return;
                }

                // Looks the entry up by id in the raw list to read its range count.
                sFoundIndex = FindData.IndexOf((int)EasySetupApplications.VCCInLoadLine, ref lstP_CPULoadLineV);
                if (sFoundIndex < 0)
                    return;
                if (lstP_CPULoadLineV[sFoundIndex].ValueRanges.Count == 0)
                    return;

                // Looks the same id up separately in the converted collection, so its index does
                // not depend on the two lists having the same order.
                vccin_LoadLine_Index = FindData.IndexOf((int)EasySetupApplications.VCCInLoadLine, ref lstI_CPULoadLine);
                if (vccin_LoadLine_Index < 0)
                    return;
                if (lstI_CPULoadLine[vccin_LoadLine_Index].Parameters.Count == 0)
                    return;

                // Default is tested first, so a default index that also equals a PowerSaving
                // position still reports Default.
                if (lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex == lstI_CPULoadLine[vccin_LoadLine_Index].DefaultIndex)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if ((lstP_CPULoadLineV[sFoundIndex].ValueRanges.Count > 3
                       && lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex == (lstI_CPULoadLine[vccin_LoadLine_Index].Parameters.Count - 3))
                       || (lstP_CPULoadLineV[sFoundIndex].ValueRanges.Count <= 3
                           && lstI_CPULoadLine[vccin_LoadLine_Index].CurrentIndex == (lstI_CPULoadLine[vccin_LoadLine_Index].Parameters.Count - 2)))
                    {
                    // Example: 5 ranges and 5 parameters give PowerSaving at index 2. 3 ranges and
                    // 3 parameters give index 1.
                    pLevel = QuickBoostLevels.PowerSaving;
                    }

                //  CPU & GFX LoadLine adjust.(end)
            }
            catch
            {
                pLevel = QuickBoostLevels.Unknow;
            }
        }
        
        /// <summary>
        /// QuickBoost auto adjust voltage.
        /// </summary>
        /// <param name="pLevel">QuickBoost level.</param>
        protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            // Sets voltage indexes for a level. PowerSaving and Two set VCCSA to index 1 and move
            // CPU core voltage by a level-dependent offset from its default, marking it editable.
            // Every other level restores the default index of both entries. The whole list is then
            // saved through the basic manager.
            if (null == m_overclockBasicMgr)
                return;

            if (null == m_tcdConverter)
                return;

            List<TuningConfigData> lstVoltages;
            lstVoltages = new List<TuningConfigData>();
            ControlConfigDataCollection lstControlVoltages;
            lstControlVoltages = new ControlConfigDataCollection();
            try
            {
                

                m_overclockBasicMgr.GetVoltageConfig(ref lstVoltages);
                if (0 == lstVoltages.Count)
                {
                    return;
                }

                // List position item is used in both lstVoltages and lstControlVoltages, which
                // relies on the converter keeping the order.
                m_tcdConverter.ToControlConfigData(ref lstVoltages, ref lstControlVoltages);
                if (lstControlVoltages.Count == 0)
                {
                    return;
                }

                //  CPU CORE Voltage Override
                for (int item = 0; item < lstControlVoltages.Count; item++)
                {
                    // PowerSaving and Two run the same steps. Only the offset direction and size
                    // differ, and RetrieveCPUDVID chooses them.
                    if (pLevel == QuickBoostLevels.PowerSaving)
                    {

                        if (lstVoltages[item].ApplicationId == (int)EasySetupApplications.VCCSA)
                        {
                            int vid_OverrideIndex = 0;
                            // VCCSA is set to index 1 for both adjusted levels.
                            vid_OverrideIndex = 1;
                            lstControlVoltages[item].CurrentIndex               = vid_OverrideIndex;
                        }
                        if (lstVoltages[item].ApplicationId == (int)EasySetupApplications.CPUCoreVoltage)
                        {
                            int vid_OverrideIndex = 0;
                            TuningConfigData vid_cfg = lstVoltages[item];
                            ControlConfigData vid_control_cfg = lstControlVoltages[item];
                                // Example: precision 1000 and increment 5 put PowerSaving 14 steps
                                // below the default index.
                                RetrieveCPUDVID(pLevel, ref vid_cfg, ref vid_control_cfg, out vid_OverrideIndex);
                                lstControlVoltages[item].CurrentIndex = vid_OverrideIndex;
                                lstControlVoltages[item].IsEditable = true;
                            // The scan stops at the core-voltage entry, so a VCCSA entry listed
                            // after it keeps its current index.
                            break;
                        }
                    }
                    else if (pLevel == QuickBoostLevels.Two)
                    {
                        if (lstVoltages[item].ApplicationId == (int)EasySetupApplications.VCCSA)
                        {
                            int vid_OverrideIndex = 0;
                            vid_OverrideIndex = 1;
                            lstControlVoltages[item].CurrentIndex               = vid_OverrideIndex;
                        }
                        if (lstVoltages[item].ApplicationId == (int)EasySetupApplications.CPUCoreVoltage)
                        {
                            int vid_OverrideIndex = 0;
                            TuningConfigData vid_cfg = lstVoltages[item];
                            ControlConfigData vid_control_cfg = lstControlVoltages[item];
                                RetrieveCPUDVID(pLevel, ref vid_cfg, ref vid_control_cfg, out vid_OverrideIndex);
                                lstControlVoltages[item].CurrentIndex = vid_OverrideIndex;
                                lstControlVoltages[item].IsEditable = true;
                            break;
                        }
                    }
                    else
                    {
                        // For levels other than PowerSaving and Two, both entries go back to their
                        // default index and the scan covers the whole list.
                        if (lstVoltages[item].ApplicationId == (int)EasySetupApplications.CPUCoreVoltage
                           || lstVoltages[item].ApplicationId == (int)EasySetupApplications.VCCSA)
                        {
                            lstControlVoltages[item].CurrentIndex = lstControlVoltages[item].DefaultIndex;
                        }
                    }
                }

                // Save the Override values
                List<SaveTunningConfigData> saveTunningConfigDatas;
                saveTunningConfigDatas = new List<SaveTunningConfigData>();
                // Nothing is written when the conversion produces no entries.
                m_tcdConverter.ToSaveTunningConfigData(ref lstVoltages, ref lstControlVoltages, ref saveTunningConfigDatas);

                //  If saveTunningConfigDatas.Count == 0, return & do nothing.
                if (0 == saveTunningConfigDatas.Count)
                    return;

                m_overclockBasicMgr.SetVoltageConfig(ref saveTunningConfigDatas);

                // Refresh
                lstVoltages.Clear();
                // The lists are cleared after saving. They are local and are rebuilt on the next
                // call.
                lstControlVoltages.Clear();
                saveTunningConfigDatas.Clear();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Check_DVID_Level
        /// </summary>
        /// <param name="pLevel"></param>
        void Check_DVID_Level(out QuickBoostLevels pLevel)
        {
            // Maps the CPU core voltage value to a level: the default value gives Default,
            // 0xFFFFFFB9 gives PowerSaving, 102 gives Two, and any other value gives Default. A
            // missing entry, no ranges or a zero precision also leave Default. Only an exception
            // gives Unknow.
            pLevel = QuickBoostLevels.Default;
            if (null == m_overclockBasicMgr)
                return;
            try
            {
                List<TuningConfigData> lstVoltages = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref lstVoltages);
                if (0 == lstVoltages.Count)
                {
                    return;
                }
                foreach (TuningConfigData config in lstVoltages)
                {
                    if (config.ApplicationId == (int)EasySetupApplications.CPUCoreVoltage)
                    {
                        // The first core-voltage entry decides the result, even when it is skipped
                        // for having no ranges or a zero precision.
                        if (config.ValueRanges.Count == 0)
                            break;
                        if (config.ValueRanges[0].Precision == 0)
                            break;

                        // The default comparison comes first, so a default of 102 reports Default
                        // rather than Two.
                        if (config.CurrentValue == config.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                        }
                        else if (config.CurrentValue == 0xFFFFFFB9)
                        {
                            pLevel = QuickBoostLevels.PowerSaving;
                        }
                        else if (config.CurrentValue == 102)
                        {
                            pLevel = QuickBoostLevels.Two;
                        }
                        else
                        {
                            pLevel = QuickBoostLevels.Default;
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
        /// Check_VAXGDVID_Level
        /// </summary>
        /// <param name="pLevel"></param>
        void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
        {
            // Reads the graphics-core voltage as a level: the default value gives Default, default
            // minus round(0.13 × precision) gives PowerSaving, and anything else leaves Unknow.
            // Example: precision 1000 gives an offset of 130.
            pLevel = QuickBoostLevels.Unknow;
            if (null == m_overclockBasicMgr)
                return;
            double GFX_OFFSET = 0.013 * 10;
            int offset = 0;

            try
            {
                List<TuningConfigData> lstVoltages = new List<TuningConfigData>();
                m_overclockBasicMgr.GetVoltageConfig(ref lstVoltages);
                if (0 == lstVoltages.Count)
                {
                    return;
                }

                foreach (TuningConfigData config in lstVoltages)
                {
                    if ((config.ApplicationId == (int)EasySetupApplications.GraphicsCore))
                    {
                        if (config.ValueRanges.Count == 0)
                            break;
                        if (config.ValueRanges[0].Precision == 0)
                            break;

                        
                        // GFX_OFFSET is 0.13, so the offset is scaled by the first range's
                        // precision and rounded to a whole value.
                        offset = (int)Math.Round(GFX_OFFSET * config.ValueRanges[0].Precision);

                        if (config.CurrentValue == config.DefaultValue)
                        {
                            pLevel = QuickBoostLevels.Default;
                        }
                        else if (config.CurrentValue == config.DefaultValue - offset)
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
        /// Retrieve VAX CPU DVID.
        /// </summary>    
        void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Computes an index 0.1 × precision away from the default: Default keeps the default
            // index, PowerSaving goes below it and any other level goes above it. Example:
            // precision 1000 and increment 5 give 100 / 5 = 20 steps. Returns 0 when the advanced
            // manager is missing or the first range has a zero count, precision or increment.
            newIndex = 0;

            if (null == m_overclockAdvancedMgr)
                return;

            if (0 == targetConfig.ValueRanges.Count)
                return;
            if (0 == targetConfig.ValueRanges[0].Precision)
                return;
            if (0 == targetConfig.ValueRanges[0].Increment)
                return;

            double offset = 0;
            try
            {
                offset = 0.1;
                offset *= targetConfig.ValueRanges[0].Precision;

                if (targetLevel == QuickBoostLevels.Default)
                {
                    newIndex = targetControlConfig.DefaultIndex;
                }
                else if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    // The cast truncates, so a step count such as 100 / 30 gives 3.
                    newIndex = targetControlConfig.DefaultIndex - (int)(offset / targetConfig.ValueRanges[0].Increment);
                }
                else
                {
                    newIndex = targetControlConfig.DefaultIndex + (int)(offset / targetConfig.ValueRanges[0].Increment);
                }
            }
            catch
            {
                newIndex = 0;
            }
        }

        /// <summary>
        /// Retrieve CPU DVID.
        /// </summary>    
        void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Computes the CPU core voltage index: PowerSaving goes 0.07 × precision below the
            // default, Two goes 0.1 × precision above it, and any other level keeps the default.
            // Invalid ranges return 0.
            newIndex = 0;

            if (0 == targetConfig.ValueRanges.Count)
                return;
            if (0 == targetConfig.ValueRanges[0].Precision)
                return;
            if (0 == targetConfig.ValueRanges[0].Increment)
                return;
            double offset = 0.07;
            int OffsetLevel = 0;

            try
            {
                if (targetLevel == QuickBoostLevels.Two)
                {
                    offset = 0.1;
                }

                // The offset is rounded, then divided by the increment with integer division.
                // Example: precision 1000 and increment 5 give 70 / 5 = 14 for PowerSaving and 100
                // / 5 = 20 for Two. An increment of 3 gives 70 / 3 = 23.
                OffsetLevel = ((int)Math.Round(offset * targetConfig.ValueRanges[0].Precision)) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - OffsetLevel;
                }
                else if (targetLevel == QuickBoostLevels.Two)
                {
                    newIndex = targetControlConfig.DefaultIndex + OffsetLevel;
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
        /// Retrieve GA_XG DVID.
        /// </summary>    
        void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
        {
            // Computes the graphics voltage index: PowerSaving goes 0.13 × precision below the
            // default index, and every other level keeps the default. Invalid ranges return 0.
            newIndex = 0;

            if (0 == targetConfig.ValueRanges.Count)
                return;
            if (0 == targetConfig.ValueRanges[0].Precision)
                return;
            if (0 == targetConfig.ValueRanges[0].Increment)
                return;
            double offset = 0.13;
            int OffsetLevel = 0;

            try
            {      
                   // Example: precision 1000 and increment 10 give round(130) / 10 = 13 steps
                   // below the default for PowerSaving.
                   OffsetLevel = ((int)Math.Round(offset * targetConfig.ValueRanges[0].Precision)) / (int)targetConfig.ValueRanges[0].Increment;

                if (targetLevel == QuickBoostLevels.PowerSaving)
                {
                    newIndex = targetControlConfig.DefaultIndex - OffsetLevel;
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

        #endregion       
    }
}
