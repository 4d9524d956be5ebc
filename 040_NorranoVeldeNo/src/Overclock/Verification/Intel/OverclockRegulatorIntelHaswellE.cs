namespace Norrano.VeldeNo.Overclock.Verification.Intel
{
    using ComputerSystemHardware.Mainboard;
    using Common;
    using Common.Overclock.QuickBoost;
    using EasyFunctions;
    using Microsoft.Win32;
    using Processor;
    using Processor.Intel.IntegratedClockController.ICCProxy;
    using Processor.Intel.Ratio;
    using System;
    using System.Collections.Generic;
    using WinRegistry;

    /// <summary>
    /// An implement class of overclock regualator for Intel processor.
    /// </summary>
    class OverclockRegulatorIntelHaswellE : OverclockRegulatorBase
    {
        #region - Constant -
        // PCIE BCLK AppID 
        private const uint APPID_CPU_BCLK = 0x00000001;

        // CPU Vcore AppID
        private const uint APPID_CPUVCORE = 0x00001100;
        private const uint APPID_DRAM_VOLTAGE_AB = 0x0000000F;
        
        private const string REG_SUBKEY_VELDENO = @"SOFTWARE\NORRANO\VeldeNo";
        private const string REG_QB_CURRENT_LEVEL = "QBCurrentLevel";
        #endregion

        #region - Members -
        private IntelIccHaswellE m_iccMgr = null;
        
        private IccBaseClockRanges m_iccclkRanges;
        #endregion

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public OverclockRegulatorIntelHaswellE()
            : this(null)
        {

        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="oIccManager"></param>
        public OverclockRegulatorIntelHaswellE(IntelIccHaswellE oIccManager)
            : base()
        {
            InitObjects(oIccManager);
        }

        #region - Methods -
        /// <summary>
        /// Analyzes configuration integrity.
        /// </summary>
        /// <param name="pVoltageConfigDatas"></param>
        /// <param name="pCoreConfigDatas"></param>
        /// <param name="pFrequencyConfigDatas"></param>
        /// <param name="pGraphicConfigDatas"></param>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                
                // If core1 ratio is over default and Vcore is auto, auto adjust Vcore
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                // Auto adjust ocp to its highest option
                AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                throw;
            }
        }

        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                
                // If core1 ratio is over default and Vcore is auto, auto adjust Vcore
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                // Auto adjust ocp to its highest option
                AutoAdjustQuickBoost_OCP();

            }
            catch
            {
                throw;
            }
        }

        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigs, ref List<SaveTunningConfigData> pUncoreConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                
                // If core1 ratio is over default and Vcore is auto, auto adjust Vcore
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                // Auto adjust ocp to its highest option
                AutoAdjustQuickBoost_OCP();

            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region - Internal -
        ///<summary>
        ///<para>Initializes its internal objects.</para>
        ///</summary>
        /// <param name="oIccManager"></param>
        private void InitObjects(IntelIccHaswellE oIccManager)
        {
            float fFrequnecy = 0.0f;

            // A passed-in manager is used as given, so callers can share one ICC instance;
            // otherwise a new one is made.
            if(oIccManager != null)
            {
                m_iccMgr = oIccManager;
            }
            else
            {
                m_iccMgr = new IntelIccHaswellE();
            }

            // Reserve
            m_iccMgr.GetBaseClock(out fFrequnecy, out m_iccclkRanges);
        }

        private void VerifyBclkFrequency(ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pVoltageConfigDatases)
        {
            // Check parameter integrity
            if(pFrequencyConfigDatas.Count == 0)
            {
                // If no data we will quit now
                return;
            }

            if (pVoltageConfigDatases.Count == 0)
            {
                // If no data we will quit now
                return;
            }

            // A non-empty frequency list must start with the base clock entry and a non-empty
            // voltage list with the DDR divider entry; any other first entry is an
            // ArgumentException that stops the whole analysis before the core ratio and OCP steps
            // run.
            if (pFrequencyConfigDatas[0].Type != Common.TuningConfigDataType.Frequency )
            {
                throw new ArgumentException();
            }
            if (pVoltageConfigDatases[0].Type != Common.TuningConfigDataType.OC_Memory)
            {
                throw new ArgumentException();
            }

            // NOTE: Haswell-E needn't to verify CPU Bclk and DDR ratio
        }

        /// <summary>
        /// Verify the cores' ratio setting.
        /// </summary>
        /// <param name="pCoreConfigDatas"></param>
        /// <param name="pVoltageConfigDatas"></param>
        private void VerifyCoreRatio(ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pVoltageConfigDatas)
        {
            // We only need to check core 1
            
            ComputerSystemHardware.Mainboard.SeriesChipsets chip = ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;
            // Boards reporting the Z87 chipset keep their Vcore untouched, whatever the core 1
            // ratio.
            ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref chip);
            if (chip == ComputerSystemHardware.Mainboard.SeriesChipsets.Intel_Z87Series)
                return;

            // Only the first entry of the core list is read, so this assumes it holds core 1;
            // an empty list leaves Vcore as it is.
            if (pCoreConfigDatas.Count == 0 || !CheckCoreOneRatioOverDefaultValue(pCoreConfigDatas[0].CurrentValue))
            {
                return;
            }

            // Get all core state
            foreach (SaveTunningConfigData item in pVoltageConfigDatas)
            {
                // Only the first Vcore entry is looked at; if the list has none, nothing is
                // changed.
                if (item.ApplicationId == APPID_CPUVCORE)
                {
                    // A non-zero Vcore is a user value and is left alone; zero means auto, and
                    // only then is a fixed value put in.
                    if (item.CurrentValue != 0)
                    {
                        return;
                    }
                    else
                    {
                        // The value is written into the shared item itself, so the change is
                        // carried back in the caller's voltage list.
                        item.CurrentValue = 1229;
                        return;
                    }
                    
                }
            }
        }

        public bool CheckRequireIncreaseDdrVoltage(ref List<SaveTunningConfigData> pFrequencyConfigDatas)
        {
            bool isRequireIncreaseDdrVoltage = false;

            //Set the check point of bclk frequency after overclock.
            float frequency = 0.0f;

            //If initializing iccMgr instance is successfully then make the verification.
            if (m_iccMgr == null)
            {
                return isRequireIncreaseDdrVoltage;
            }

            foreach (SaveTunningConfigData item in pFrequencyConfigDatas)
            {
                //Step1: Check the bclk frequency

                if (item.ApplicationId == APPID_CPU_BCLK)
                {
                    // The stored clock is an integer scaled by 10^Precision, so with Precision 2 a
                    // stored 10000 becomes 100.0.
                    frequency = (float)(item.CurrentValue / Math.Pow(10.0, m_iccclkRanges.Precision));
                    isRequireIncreaseDdrVoltage = m_iccMgr.IsRequireIncreaseDdrVoltage(frequency);
                    break;
                }
            }

            // A clock that already calls for more DDR voltage settles the answer, so the registry
            // is not read.
            if (isRequireIncreaseDdrVoltage)
            {
                //Check if the DDR voltage is need to increase, return directly
                return isRequireIncreaseDdrVoltage;
            }


            //Step2: check if the leve are xtreme mode or sub mode
            uint value = 0;
            QuickBoostLevels currentLevel = QuickBoostLevels.Normal;

            (new RegistryKeyHandle()).ReadDwordValue(RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_QB_CURRENT_LEVEL, out value);
            // The DWORD in the registry is cast straight to the enum; a missing or unknown number
            // gives a level that matches none of the three Xtreme levels below, so it does not ask
            // for more DDR voltage.
            currentLevel = (QuickBoostLevels)(int)value;
            //If the current level is xtreme, xtreme sub ratio or xtreme lower ratio, the DDR voltage needs to increase
            if (currentLevel == QuickBoostLevels.Xtreme || currentLevel == QuickBoostLevels.XtremeSubRatio || currentLevel == QuickBoostLevels.XtremeLowerRatio)
            {
                isRequireIncreaseDdrVoltage = true;
            }

            return isRequireIncreaseDdrVoltage;
        }

        private bool CheckCoreOneRatioOverDefaultValue(uint target1CRatio)
        {
            bool isOver = false;
            List<TuningConfigData> bclkRanges = null;

            // Any failure while reading the ratio table is swallowed and reported as not over the
            // default, so Vcore is then left as it is.
            try
            {
                bclkRanges = new List<TuningConfigData>();

                // Get cpu ratio infomation
                EasySetupTableManagement.Instance.GetData(EasySetupControlTypes.Ratio, ref bclkRanges);

                if (bclkRanges.Count == 0)
                {
                    return isOver;
                }
                // Only the first ratio entry's default is compared; the ratio must be strictly
                // greater, so a ratio equal to the default does not count as raised.
                isOver = target1CRatio > bclkRanges[0].DefaultValue;
            }
            catch
            {
            }

            return isOver;
        }
        private void AutoAdjustQuickBoost_OCP()
        {
            //Step1: refresh OCP option value
            int nIndex = 0;
            PowerProtectionControl protectionControl = new PowerProtectionControl();
            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            List<TuningConfigData> oTunningDatas = new List<TuningConfigData>();

            ControlConfigDataCollection oControlConfigs = new ControlConfigDataCollection();
            List<SaveTunningConfigData> pSaveTunningDatas = new List<SaveTunningConfigData>();

            protectionControl.GetData(Common.Overclock.Voltage.PowerProtectionTypes.CPU, ref oTunningDatas);

            // The control configs are built in the same order as oTunningDatas, so nIndex counts
            // along both lists at once.
            converter.ToControlConfigData(ref oTunningDatas, ref oControlConfigs);

            foreach (TuningConfigData tuningDatItem in oTunningDatas)
            {
                // Entries with application id 34 and no options are passed over, so the OCP
                // setting is then written back unchanged.
                if (tuningDatItem.ApplicationId == 34 && tuningDatItem.ValueRanges.Count > 0)
                {
                    //Set OCP option to its last value
                    oControlConfigs[nIndex].CurrentIndex = tuningDatItem.ValueRanges.Count - 1;
                    break;
                }

                nIndex++;
            }
            // Every CPU protection entry is written back, not only OCP, so the others go out with
            // the values just read.
            converter.ToSaveTunningConfigData(ref oTunningDatas, ref oControlConfigs, ref pSaveTunningDatas);

            protectionControl.SetData(Common.Overclock.Voltage.PowerProtectionTypes.CPU, ref pSaveTunningDatas);
        }

        #endregion
    }
}
