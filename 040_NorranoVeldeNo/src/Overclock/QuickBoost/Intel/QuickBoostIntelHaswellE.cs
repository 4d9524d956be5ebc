/*
 * Applies and reads back QuickBoost levels for HaswellE and BroadwellE processors by changing the
 * core ratio table, the voltage table and the over-clocking protection settings. The constructor
 * identifies the processor. Only a supported code name leads to InitObjects, which creates the
 * managers that every other method shares. SetLevel rewrites the whole core table through the
 * advanced manager. SetLevel_RealTime first sets the processor ratio to zero, then adjusts
 * voltages and protection for the level, then applies the level's ratio through the basic manager
 * and records the level in the REG_QB_CURRENT_LEVEL registry value. GetLevel infers the level by
 * comparing the first core entry's current value with its default plus fractions of the flex
 * ratio, and stores the result in the same registry value.
 */
using System;
using System.Collections.Generic;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using System.Threading;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    class QuickBoostIntelHaswellE : QuickBoostIntelBase
    {
        //Look up IntelCpuRatioHaswell.cs to check the initial Vcore.
        public float VoltagePrecision { get; set; }
        /// <summary>
        /// Base voltage for the Vcore index formula in RetrieveVCore: index = (VoltageVcoreBase +
        /// steps × voltageVcoreIncreament) × VoltagePrecision.
        /// </summary>
        public float VoltageVcoreBase { get; set; }
        public float voltageVcoreIncreament { get; set; }
        /// <summary>
        /// Null until InitObjects runs, and the level methods check for these managers before using
        /// them.
        /// </summary>
        private PowerProtectionControl m_powerControl = null;
        private TuningConfigDataConverter m_tcdConverter=null;
        private OverclockBasicControl m_overclockBasicMgr = null;

        /// <summary>
        /// Chains with null, so InitObjects builds its own OverclockAdvancedControl on the shared
        /// setup-table instance.
        /// </summary>
        public QuickBoostIntelHaswellE()
            :
            this(null)
        {
        }

        /// <summary>
        /// Any exception during detection or initialization sets IsSupport to false instead of
        /// escaping the constructor. An unsupported code name returns before InitObjects, which
        /// leaves every manager null.
        /// </summary>
        public QuickBoostIntelHaswellE(OverclockAdvancedControl oOverclockMamager)
        {
            ProcessorVendors CPUVendor = ProcessorVendors.Intel;
            UInt32 CPUManuSig = 0x00;
            IntelCodeNames CPUCodeName = IntelCodeNames.Unknown;
            // With these defaults the Vcore index works out to (1.1 + steps × 0.025) × 1024.
            VoltagePrecision = 1024F;
            VoltageVcoreBase = 1.1F;
            voltageVcoreIncreament = 0.025F;

            try
            {
                //Retrieve processor manufacturer;
                //Look up TuningProcessorControl.cs to check the method-GetProcessorManufacturerByPreparation.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out CPUVendor, out CPUManuSig);
                // A zero signature triggers a second lookup before the signature is mapped to a
                // code name.
                if (CPUManuSig == 0x0)
                { ProcessorInterpretor.GetManuature(out CPUVendor, out CPUManuSig); }
                //Retrieve target CPU codename
                IntelCPUParser.ToCodeName(CPUManuSig, out CPUCodeName);
                //Check QucikBoost support status;
                if (!this.CheckSupportStatus(CPUCodeName))
                {
                    return;
                }

                this.InitObjects(oOverclockMamager, CPUCodeName);
            }//try
            catch
            {
                this.IsSupport = false;
            }
        }

        /// <summary>
        /// Normal mode rewrites only the core ratio table. Unlike the real-time path, it neither
        /// adjusts voltages nor stores the level in the registry.
        /// </summary>
        public override void SetLevel(QuickBoostLevels newLevel)
        {
           this.UpdateNewLevel(newLevel);
        }

        public override void GetLevel(out QuickBoostLevels pLevel)
        {
           this.RetrieveCurrentLevel(out pLevel);
        }

        public override void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel_RealTime(newLevel);
        }

        #region "Common Methods"
        /// <summary>
        /// Reads only the first core entry. An empty core list throws at the index, and the
        /// rethrown exception skips the registry write.
        /// </summary>
        protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
        {
            uint MaximumRatio = 0;
            pLevel = QuickBoostLevels.Default;

            
            // This manager is null when InitObjects never ran, so the method reports Default and
            // writes nothing.
            if (m_overclockBasicMgr == null)
            {
                return;
            }
            try
            {
                //Get the target cpu core Ratio;
                List<TuningConfigData> sourceResults = new List<TuningConfigData>();
                this.m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref sourceResults);
               
                uint cpuFlexRatio;
                // Flex ratio 7 is treated as 3, so each boost level adds one ratio step. Example:
                // default 35 with flex 7 gives One = 36, Two = 37, Three = 38. With flex 6 the
                // levels are 37, 39 and 41.
                if (this.m_cpuRatioMgr.FlexRatio == 7) //factory default
                {
                    cpuFlexRatio = 3;//3:8-->2:7 ;use the lowest ;
                }
                else
                {
                    cpuFlexRatio = this.m_cpuRatioMgr.FlexRatio;
                }

                // The checks run in this order, so when the flex ratio is below 3 the One step is
                // zero and a value equal to the default still reports Default. Integer division
                // applies: flex 4 gives steps of 1, 2 and 4.
                if (sourceResults[0].CurrentValue == sourceResults[0].DefaultValue)
                {
                    pLevel = QuickBoostLevels.Default;
                }
                else if (sourceResults[0].CurrentValue == (sourceResults[0].DefaultValue + (cpuFlexRatio / 3)))
                {
                    pLevel = QuickBoostLevels.One;
                }
                else if (sourceResults[0].CurrentValue == (sourceResults[0].DefaultValue + (2 * cpuFlexRatio / 3)))
                {
                    pLevel = QuickBoostLevels.Two;
                }
                else if (sourceResults[0].CurrentValue == (sourceResults[0].DefaultValue + (cpuFlexRatio)))
                {
                    pLevel = QuickBoostLevels.Three;
                }
                else if (sourceResults[0].CurrentValue == sourceResults[0].ValueRanges[0].BaseValue)
                {
                    pLevel = QuickBoostLevels.PowerSaving;
                }
                else
                {
                    pLevel = QuickBoostLevels.Default;
                }
            }//try
            catch
            {
                throw;
            }
           
            // The stored value is the level's numeric value, not a ratio, despite the variable's
            // name.
            MaximumRatio = (uint)pLevel;
             m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, MaximumRatio);
        }
        #endregion //Common Methods

        #region "Real-time mode level setting"
        /// <summary>
        /// The method was created for (bug number 19562)
        /// When the end user tried to set QucikBoost in real  time mode,EZ Setup will reset the OC table to default setting
        /// in the normal mode,So QucikBoost value would be overwritte by the value of OC table. To avoid the problem
        /// customer suggested that EZ Setup shoud use SetProcessorRatio API to set the value in the real  time mode 
        /// </summary>
        /// <param name="newlevel"></param>
        protected virtual void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
        {
            uint MaximumRatio = 0;
            uint BCLK100frequency = 0;
            uint dramSpeed = 0;
            uint primaryFrequency = 0;
            uint dramRatio = 0;
            bool isReboot = false;

            if (m_overclockBasicMgr == null)
            {
                return;
            }
            try
            {
                // The ratio is set to 0 first. After a 300 ms pause, voltages and over-clocking
                // protection are adjusted for the new level. The level's own ratio is applied only
                // after those two steps.
                this.m_overclockBasicMgr.SetProcessorRatio(0, out isReboot);
                Thread.Sleep(300);

                AutoAdjustQuickBoost_Voltage(newlevel);
                AutoAdjustQuickBoost_OCP(newlevel);

                // RetrievePrimaryFrequency returns the level's ratio in BCLK100frequency. A zero
                // result selects the fallback below, which resets every core entry to its default
                // and writes the table through the advanced manager.
                RetrievePrimaryFrequency(newlevel, out MaximumRatio, out BCLK100frequency, out dramSpeed, out primaryFrequency, out dramRatio);

                if (BCLK100frequency != 0)
                {
                    this.m_overclockBasicMgr.SetProcessorRatio(BCLK100frequency, out isReboot);
                }
                else
                {
                    MaximumRatio = 0;
                    primaryFrequency = 0;

                    List<TuningConfigData> sourceResults = new List<TuningConfigData>();
                    List<SaveTunningConfigData> saveResults = new List<SaveTunningConfigData>();
                    TuningConfigDataConverter oTuningCofDataConverter = new TuningConfigDataConverter();
                    this.m_overclockAdvancedMgr.GetData(Common.Overclock.OverClockControlTypes.Cores, ref sourceResults);
                    foreach (TuningConfigData data in sourceResults)
                    {
                        data.CurrentValue = data.DefaultValue;
                    }
                   oTuningCofDataConverter.ToSaveTunningConfigData(ref sourceResults, ref saveResults);
                    this.m_overclockAdvancedMgr.SetData(Common.Overclock.OverClockControlTypes.Cores, ref saveResults, out isReboot);
                }

                // The requested level is recorded even when the fallback reset the table to
                // defaults. An exception in any earlier step skips this write.
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (uint)newlevel);
            }//try
            catch
            {
                throw;
            }
        }

        //Optimize the ORSC/OCP setting to avoid re-calculate (Bug number 5824)
        protected virtual void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
        {
            // OverClockProtectionId counts the entries before the match and serves as the index
            // into controlConfigData, so the converted collection must line up one-to-one with
            // tempTunningDatas.
            int OverClockProtectionId = 0;
            // PowerSaving leaves over-clocking protection unchanged.
            if (newLevel == QuickBoostLevels.PowerSaving)
            {
                return;
            }

            // m_tcdConverter is created together with m_powerControl in InitObjects, so this check
            // covers it as well.
            if (m_powerControl == null)
            {
                return;
            }

            List<TuningConfigData> tempTunningDatas = new List<TuningConfigData>();
            ControlConfigDataCollection controlConfigData = new ControlConfigDataCollection();
            List<SaveTunningConfigData> saveTunningConfigDatas = new List<SaveTunningConfigData>();
            
            m_powerControl.GetData(PowerProtectionTypes.Voltage, ref tempTunningDatas);
            m_tcdConverter.ToControlConfigData(ref tempTunningDatas, ref controlConfigData);

            foreach (TuningConfigData vals in tempTunningDatas)
            {
                // Over Clocking Protection id is 34;
                if (vals.ApplicationId == 34 && vals.ValueRanges.Count > 0)
                {
                    // Level Two selects the last value in the entry's range. Every other level
                    // that reaches here restores the default index.
                    if (newLevel == QuickBoostLevels.Two)
                    {
                        controlConfigData[OverClockProtectionId].CurrentIndex = vals.ValueRanges.Count - 1;
                    }
                    else
                    {
                        controlConfigData[OverClockProtectionId].CurrentIndex = controlConfigData[OverClockProtectionId].DefaultIndex;
                    }
                    break;
                }

                OverClockProtectionId++;
            }

            // The table is written back even when no entry has id 34 and a nonempty range. In that
            // case it carries the values just read.
            m_tcdConverter.ToSaveTunningConfigData(ref tempTunningDatas, ref controlConfigData, ref saveTunningConfigDatas);
            this.m_powerControl.SetData(PowerProtectionTypes.Voltage, ref saveTunningConfigDatas);
        }

        /// <summary>
        /// Works in two writes. The first restores the defaults on ids 4353, 4355 and 4357 and
        /// clears the editable flag on 0x1000, 4354 and 4356. The second sets the level's Vcore
        /// index on 0x1000, puts 4354 and 4356 at index 0, and moves 0x5D one index past its
        /// default.
        /// </summary>
        protected virtual void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
        {
            if (pLevel == QuickBoostLevels.PowerSaving)
            {
                return;
            }

            if (m_overclockBasicMgr == null)
            {
                return;
            }

            if (this.m_tcdConverter == null)
            {
                return;
            }

            List<TuningConfigData> tempTunningDatas = new List<TuningConfigData>();
            ControlConfigDataCollection controlConfigData = new ControlConfigDataCollection();
            List<SaveTunningConfigData> saveTunningConfigData = new List<SaveTunningConfigData>();
            try
            {
                // Both loops index the two collections with the same i, so the converter must
                // produce one control entry per tuning entry, in the same order.
                this.m_overclockBasicMgr.GetVoltageConfig(ref tempTunningDatas);

                if (tempTunningDatas.Count > 0)
                {
                    this.m_tcdConverter.ToControlConfigData(ref tempTunningDatas, ref controlConfigData);
                }

                if (tempTunningDatas.Count == 0) { return; }
                // Nothing is written when the voltage table is empty or the conversion produced no
                // entries.
                if ((controlConfigData == null) || (controlConfigData.Count == 0)) { return; }

                for (int i = 0; i < controlConfigData.Count; i++)
                {
                    //  VccIo        = 4353,  // VCCIO
                    //  VccSa        = 4355,  // VCCSA
                    //  VCCMemory    = 4357,  // VCCS (VCCMemory)
                    if (tempTunningDatas[i].ApplicationId == 4353 || tempTunningDatas[i].ApplicationId == 4355 ||
                        tempTunningDatas[i].ApplicationId == 4357)
                    {
                        if (controlConfigData[i].CurrentIndex != controlConfigData[i].DefaultIndex)
                        {
                            controlConfigData[i].CurrentIndex = controlConfigData[i].DefaultIndex;
                            controlConfigData[i].IsEditable = true;
                        }
                    }

                    if (tempTunningDatas[i].ApplicationId == 0x1000 || // CPU Core
                        tempTunningDatas[i].ApplicationId == 4354 || // VCCIO
                        tempTunningDatas[i].ApplicationId == 4356 ) // VCCSA
                    {
                        int newIndex = 0;
                        RetrieveVCore(pLevel, out newIndex);
                        // If any of ids 0x1000, 4354 or 4356 is already at or above the level's
                        // nonzero Vcore index, the whole adjustment stops and nothing is written.
                        // For levels at or below 2 the index is 0, so the defaults are restored.
                        if (newIndex != 0 && controlConfigData[i].CurrentIndex >= newIndex)
                        {
                            return;
                        }
                        // These entries are marked read-only for the first write, and the second
                        // pass below makes them editable again.
                        controlConfigData[i].IsEditable = false;
                    }
                }

                this.m_tcdConverter.ToSaveTunningConfigData(ref tempTunningDatas, ref controlConfigData, ref saveTunningConfigData);
                // An empty save list stops the method before either write.
                if (saveTunningConfigData.Count == 0) { return; }
                this.m_overclockBasicMgr.SetVoltageConfig(ref saveTunningConfigData);

                for (int i = 0; i < controlConfigData.Count; i++)
                {
                    if (tempTunningDatas[i].ApplicationId == 4353 || tempTunningDatas[i].ApplicationId == 4355 ||
                        tempTunningDatas[i].ApplicationId == 4357)  
                    {
                        controlConfigData[i].IsEditable = false;
                    }
                    if (tempTunningDatas[i].ApplicationId == 4354 || tempTunningDatas[i].ApplicationId == 4356)  
                    {
                        // Ids 4354 and 4356 go to index 0 regardless of the level.
                        controlConfigData[i].CurrentIndex = 0;
                        controlConfigData[i].IsEditable = true;
                    }
                    //CPU Vcore Voltage
                    if (tempTunningDatas[i].ApplicationId == 0x1000)  
                    {
                        int newIndex = 0;
                        RetrieveVCore(pLevel, out newIndex);
                        // An index of 0 from RetrieveVCore means the level has no Vcore of its
                        // own, so the default index is used.
                        if (newIndex != 0)
                        {
                            controlConfigData[i].CurrentIndex = newIndex;
                        }
                        else
                        {
                            controlConfigData[i].CurrentIndex = controlConfigData[i].DefaultIndex;
                        }

                        controlConfigData[i].IsEditable = true;
                    }
                    //PCIE ID index  
                    if (tempTunningDatas[i].ApplicationId == 0x5D)
                    {
                        // Id 0x5D is set one index past its default for every level that reaches
                        // this point.
                        controlConfigData[i].CurrentIndex = controlConfigData[i].DefaultIndex + 1;
                    }
                }

                // The second conversion starts from the same collections, so it carries the first
                // pass's changes plus the ones above.
                this.m_tcdConverter.ToSaveTunningConfigData(ref tempTunningDatas, ref controlConfigData, ref saveTunningConfigData);
                if (saveTunningConfigData.Count == 0) { return; }
                this.m_overclockBasicMgr.SetVoltageConfig(ref saveTunningConfigData);
            }//try
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts a level into a Vcore index using the first core entry's default ratio. The
        /// steps are: ratio = default + (level − 2) × 2; steps = round((ratio / 10 − 3.7) / 0.1);
        /// index = (VoltageVcoreBase + steps × voltageVcoreIncreament) × VoltagePrecision,
        /// truncated. Example with default 35: level value 3 gives ratio 37, steps 0 and index
        /// 1126. Level value 4 gives ratio 39, steps 2 and index 1177.
        /// </summary>
        private void RetrieveVCore(QuickBoostLevels pLevel, out int newIndex)
        {
            float baseVCore = 3.7f;
            double CpuRatio = 1;

            // Levels whose numeric value is 2 or less get index 0, which the callers treat as "use
            // the default index".
            if ((int)pLevel <= 2)
            {
                newIndex = 0;
                return;
            }

            List<TuningConfigData> sourceResults = new List<TuningConfigData>();
            this.m_overclockAdvancedMgr.GetData(Common.Overclock.OverClockControlTypes.Cores, ref sourceResults);
            // A computed ratio below 37 makes the step count negative. For example, default 33 at
            // level value 3 gives ratio 35, steps −2 and index 1.05 × 1024, truncated to 1075.
            CpuRatio = Math.Round(((sourceResults[0].DefaultValue + ((int)pLevel - 2) * 2) / 10f - baseVCore) / 0.1);

            //In HSW-E,VCore increases per index,so the original BCLK calculation method needs to be changed.
            newIndex = (int)((this.VoltageVcoreBase + (CpuRatio * this.voltageVcoreIncreament))* VoltagePrecision);
        }
        #endregion //Real -time mode  setting method

        #region "Normal mode level setting"
        /// <summary>
        /// Refreshes the cached setup table, then writes every core entry with the level's ratio.
        /// When the level yields ratio 0, each entry gets its default instead.
        /// </summary>
        protected override void UpdateNewLevel(QuickBoostLevels newlevel)
        {
            uint MaximumRatio = 0;
            uint BCLK100frequency = 0;
            uint dramSpeed = 0;
            uint primaryFrequency = 0;
            uint dramRatio = 0;
            bool isReboot = false;

            if (this.m_overclockAdvancedMgr == null)
            {
                return;
            }

            try
            {
                MaximumRatio = 0;
                BCLK100frequency = 0;
                dramSpeed = 0;
                dramRatio = 0;

                // The setup table is read once into m_ezSetupDatas, and later calls reuse that
                // list.
                if (this.m_ezSetupDatas.Count == 0)
                {
                    this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
                }

                // The cached table is updated with all-zero ratio, clock and memory values and
                // written back before the level's values are computed.
                this.UpdateEasySetupDatas(MaximumRatio, BCLK100frequency, dramSpeed, primaryFrequency, dramRatio, ref this.m_ezSetupDatas);
                
                this.UpdateEasySetupTable(ref this.m_ezSetupDatas);

                this.RetrievePrimaryFrequency(newlevel, out MaximumRatio, out BCLK100frequency, out dramSpeed, out primaryFrequency, out dramRatio);

                List<TuningConfigData> oResultsConfigData = new List<TuningConfigData>();
                this.m_overclockAdvancedMgr.GetData(Common.Overclock.OverClockControlTypes.Cores, ref oResultsConfigData);
                // Every core entry receives the same value, so per-core ratios collapse to one.
                foreach (TuningConfigData data in oResultsConfigData)
                {
                    if (BCLK100frequency == 0)
                    {
                        data.CurrentValue = data.DefaultValue;
                    }
                    else
                    {
                        data.CurrentValue = BCLK100frequency;
                    }
                }
                List<SaveTunningConfigData> oSaveDatas = new List<SaveTunningConfigData>();
                TuningConfigDataConverter TunningDataConverter = new TuningConfigDataConverter();
                TunningDataConverter.ToSaveTunningConfigData(ref oResultsConfigData, ref oSaveDatas);
                this.m_overclockAdvancedMgr.SetData(Common.Overclock.OverClockControlTypes.Cores, ref oSaveDatas, out isReboot);
            }//try
            catch
            {
                throw;
            }
        }
        #endregion //Noraml mode level Setting method

        #region "Initialization"
        /// <summary>
        /// Creates every manager this class uses, sharing the singleton setup-table manager among
        /// them, then sets Unlocked, the XMP data and IsSupport. m_cpuRatioMgr must exist before
        /// the Unlocked line and the chipset check, because both read FlexRatio.
        /// </summary>
        private void InitObjects(OverclockAdvancedControl OverclockAdvancedManager, IntelCodeNames processorCodeName)
        {
            int memoryMode = 0;
            int memorySpeed = 0;
            this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;
            if (OverclockAdvancedManager != null)
            {
                this.m_overclockAdvancedMgr = OverclockAdvancedManager;
            }
            else
            {
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl(this.m_ezSetupTableMgr);
            }
            this.m_cpuRatioMgr = new IntelCpuRatioHaswellE(this.m_ezSetupTableMgr);
            this.m_ezSetupDatas = new List<TuningConfigData>();
            this.m_powerControl = new PowerProtectionControl();
            this.m_tcdConverter = new TuningConfigDataConverter();
            this.m_overclockBasicMgr = new OverclockBasicControl(this.m_ezSetupTableMgr);

            // A flex ratio of 7 marks the processor as unlocked.
            this.Unlocked = (this.m_cpuRatioMgr.FlexRatio == 7) ? true : false;

            //Retrieve XMP In IntelHaswellE,Base Clk is certain,So memory bus will change with XMP.
            if (processorCodeName == IntelCodeNames.HaswellE)
            {
                this.XmpMode = 0;
                this.MemorySpeed = 0;
            }
            else
            {
                this.RetrieveXMPInfos(out memoryMode, out memorySpeed);
                this.XmpMode = memoryMode;
                this.MemorySpeed = memorySpeed;
            }
            // Check Quick Boost supported.
            SeriesChipsets currentChipsetInfo = SeriesChipsets.Intel_Z87Series;
            // currentChipsetInfo starts as Z87Series. If the call leaves it unchanged, the check
            // fails, because only Z97Series passes.
            Motherboard.GetSeriesChipsets(ref currentChipsetInfo);
            this.IsSupport =  CheckSupportStatus(currentChipsetInfo);
        }

        /// <summary>
        /// Precondition: Motherboard with Intel Series 9X chipset supports QucikBoost  
        /// </summary>
        /// <param name="chipsetInfo"></param>
        /// <returns>Return true when the chipset and the processor ratio support QucikBoost</returns>
        private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
        {
            // Passes only Z97Series boards whose flex ratio exceeds 2; for example, 7 passes and 2
            // fails. Without a ratio manager, the chipset result alone decides.
            bool blSupport = false;

            if (chipsetInfo == SeriesChipsets.Intel_Z97Series)
            {
                blSupport = true;
            }
            else
            {
                blSupport = false;
            }

            if (!blSupport)
            {
                return blSupport;
            }

            if (this.m_cpuRatioMgr == null)
            {
                return blSupport;
            }

            blSupport = (this.m_cpuRatioMgr.FlexRatio > 0x02);//7 means unlocked.And for QuickBoost,result must be > 2.

            return blSupport;
        }

        //Check CPU codename
        private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
        {
            // Only HaswellE and BroadwellE pass. Any other code name makes the constructor skip
            // InitObjects.
            bool blSupport = false;

            if ((sourceCpuCodeName == IntelCodeNames.HaswellE) ||
                (sourceCpuCodeName == IntelCodeNames.BroadwellE))
            {
                blSupport = true;
            }
            else
            {
                blSupport = false;
            }

            return blSupport;
        }
        #endregion //Initialization
    }
}
