/*
 * Adjusts a saved overclock configuration for this processor family before it is applied, and
 * retunes one power-protection phase setting. AnalyzeConfig runs three steps in order. The
 * base-clock step only validates the frequency and voltage lists. The core-ratio pass may set an
 * Auto CPU core voltage entry to a fixed value in place. The over-current step reads the phase
 * settings, moves one of them to its last range choice and writes them back. An exception in an
 * earlier step stops the later ones. The constructor runs InitObjects, which loads the clock
 * ranges that CheckRequireIncreaseDdrVoltage needs for its conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.ComputerSystemHardware;

namespace Norrano.VeldeNo.Overclock.Verification
{
    internal class OverclockRegulatorIntelHaswellE : OverclockRegulatorBase
    {
        #region CONSTANT / DEFINE...
        private const uint      APPID_CPU_BCLK          = 1;
        private const uint      APPID_CPUVCORE          = 0x1100;
        private const uint      APPID_DRAM_VOLTAGE_AB   = 0x0F;

        private const string    REG_SUBKEY_VELDENO     = @"SOFTWARE\NORRANO\VeldeNo";
        private const string    REG_QB_CURRENT_LEVEL    = "QBCurrentLevel";
        #endregion

        #region Class field

        /// <summary>
        /// Clock manager for this family; the constructor sets it from its argument or to a new
        /// instance when the argument is null.
        /// </summary>
        private Processor.Intel.IntelIccHaswellE    m_iccMgr;
        /// <summary>
        /// Filled once by InitObjects; its Precision is the number of decimal places in stored
        /// base-clock values.
        /// </summary>
        private Processor.IXTELIO_ICC_BASE_CLOCK_RANGES m_iccclkRanges;

        #endregion

        #region Constructors
        public OverclockRegulatorIntelHaswellE()
            : this( null )
        {
        }

        public OverclockRegulatorIntelHaswellE(Processor.Intel.IntelIccHaswellE oIccManager)
        {
            InitObjects(oIccManager);
        }
        #endregion

        #region Public utilitys

        /// <summary>
        /// The phase update runs last, and only if neither voltage step threw.
        /// </summary>
        public override void AnalyzeConfig(     ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas, ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas, 
                                                ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, ref List<DataStructure.SaveTunningConfigData> pGraphicConfigDatas)
        {
            try
            {
                // Vertify BCLK and DRAM voltage
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);

                // Vertify Core1Ratio and Cpu1c voltage
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                // Auto adjust QB level OCP threshold
                AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Runs the same three steps, in the same order, as the four-list overload.
        /// </summary>
        public override void AnalyzeConfig( ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas,    
                                            ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, 
                                            ref List<DataStructure.SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<DataStructure.SaveTunningConfigData> pPowerConfigDatas )
        {
            try
            {
                // Vertify BCLK and DRAM voltage
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);

                // Vertify Core1Ratio and Cpu1c voltage
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                // Auto adjust QB level OCP threshold
                AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private utilitys
        private void InitObjects(Processor.Intel.IntelIccHaswellE oIccManager)
        {
            float chkGetInfo = 0.0f;

            // Check params 
            if ( oIccManager != null )
            {
                // Assign from parameters
                m_iccMgr = oIccManager;
            }
            else // Default operation
            {
                // Allocate object
                m_iccMgr = new Processor.Intel.IntelIccHaswellE();
            }

            // Only the clock ranges are kept from this call; the first out value is discarded.
            m_iccMgr.GetBaseClock( out chkGetInfo, out m_iccclkRanges );
        }

        /// <summary>
        /// Checks only that non-empty lists begin with entries of the expected types. It changes no
        /// value and does not call CheckRequireIncreaseDdrVoltage, so the DRAM voltage entry is
        /// left as given.
        /// </summary>
        private void VerifyBclkFrequency( ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, 
                                            ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas)
        {
            if( pFrequencyConfigDatas.Count == 0 )
                return;

            if( pVoltageConfigDatas.Count == 0 )
                return;


            // A mismatched first element throws ArgumentException, which stops AnalyzeConfig
            // before the core-ratio and phase steps.
            if( pFrequencyConfigDatas[0].Type != DataStructure.TuningConfigDataType.OC_Frequency )
                throw new ArgumentException();

            if( pVoltageConfigDatas[0].Type != DataStructure.TuningConfigDataType.OC_Voltage )
                throw new ArgumentException();
        }

        private void VerifyCoreRatio(   ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas,
                                        ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas)

        {
            ComputerSystemHardware.Mainboard.SeriesChipsets    chipset     = ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;
            bool                        chkRequire  = false;

            // Return if the platform is Aylmer series due to
            //  the voltage control follow offset mode
            Mainboard.Motherboard.GetSeriesChipsets(ref chipset);
            // On this chipset the pass returns before reading either list, so Vcore stays as
            // saved.
            if ( chipset == ComputerSystemHardware.Mainboard.SeriesChipsets.Haswell_Aylmer )
                return;

            // An empty core list leaves Vcore as it is.
            if (pCoreConfigDatas.Count == 0)
                return;

            // Only the first core entry's value is compared with the turbo table default; if it
            // does not exceed that default, the voltage list is left alone.
            chkRequire = CheckCoreOneRatioOverDefaultValue(pCoreConfigDatas[0].CurrentValue);
            if (chkRequire == false)
                return;

            foreach( DataStructure.SaveTunningConfigData enumVoltageData in pVoltageConfigDatas )
            {
                // Only the first CPU core voltage entry is examined; 0 is replaced and any other
                // value is kept.
                if (enumVoltageData.ApplicationId == APPID_CPUVCORE)
                {
                    // if CPU core Voltage is Auto
                    if( enumVoltageData.CurrentValue == 0 )
                    {
                        enumVoltageData.CurrentValue = 1229;    // 1.229 V
                    }
                    break;
                }
            }
        }

        
        /// <summary>
        /// True when the first base-clock entry needs more DRAM voltage according to the clock
        /// manager, or else when the registry Quick Boost level is One, Two or Three. A true
        /// base-clock result returns before the registry is read.
        /// </summary>
        public bool CheckRequireIncreaseDdrVoltage( ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas )
        {
            bool    chkRequired     = false;
            float   frequencyValue  = 0;


            // Return if creating object fail alrealy
            if( m_iccMgr == null )
                return chkRequired;


            // Get BCLK frequency from frequency list
            foreach( DataStructure.SaveTunningConfigData enumFreqData in pFrequencyConfigDatas )
            {
                if( enumFreqData.ApplicationId == APPID_CPU_BCLK )
                {
                    // Finally, convert Dec value to Flaot value
                    frequencyValue = (float)( enumFreqData.CurrentValue / Math.Pow(10, (double)m_iccclkRanges.Precision)) ;

                    // Check whether this frequency value is required changing DDR voltage
                    chkRequired = m_iccMgr.IsRequireIncreaseDdrVoltage( frequencyValue );
                    break;
                }
            }
            if( chkRequired )
                return chkRequired;


            // Check DDR voltage if enable QB level
            uint    quickBoostLevel         = 0;
            VeldeNo.Overclock.QuickBoost.QuickBoostLevels  curQBLevel   = Overclock.QuickBoost.QuickBoostLevels.Unknow;

            WinRegistry.RegistryKeyHandle regMgr = new WinRegistry.RegistryKeyHandle();

            // The DWORD is cast straight to the enum, so any number outside One to Three keeps the
            // result false.
            regMgr.ReadDwordValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_QB_CURRENT_LEVEL, out quickBoostLevel);
            curQBLevel = (Overclock.QuickBoost.QuickBoostLevels)quickBoostLevel;

            if( curQBLevel == Overclock.QuickBoost.QuickBoostLevels.One 
                || curQBLevel == Overclock.QuickBoost.QuickBoostLevels.Two 
                || curQBLevel == Overclock.QuickBoost.QuickBoostLevels.Three
            )
            {
                chkRequired = true;
            }


            return chkRequired;
        }


        /// <summary>
        /// A target ratio of 42 against a first turbo-ratio default of 40 gives true, while an
        /// equal value gives false. An empty table, or an exception from GetData, gives false.
        /// </summary>
        private bool CheckCoreOneRatioOverDefaultValue(uint target1CRatio)
        {
            bool    chkRequired     = false;

            List<DataStructure.TuningConfigData>        dataList        = new List<DataStructure.TuningConfigData>();
            VeldeNo.EasyFunctions.EasySetupTable      turboTableMgr    = new EasyFunctions.EasySetupTable();


            try
            {
                turboTableMgr.GetData( EasyFunctions.EasySetupControlTypes.TurboRatio, ref dataList );
                if (dataList.Count == 0)
                    return chkRequired;

                chkRequired = target1CRatio > dataList[0].DefaultValue;
            }
            catch { }

            return chkRequired;
        }


        /// <summary>
        /// Reads all phase power-protection entries and converts them to an indexed control
        /// collection. It selects the last range choice of the first entry with ApplicationId 34
        /// that has ranges, then converts back and writes the whole set. If no entry matches, the
        /// set is still converted and written back without any selection changed here.
        /// </summary>
        private void AutoAdjustQuickBoost_OCP()
        {
            int chkIndex = 0;

            PowerProtectionControl mainCtrl = new PowerProtectionControl();
            DataStructure.TuningConfigDataConverter dataConverter = new DataStructure.TuningConfigDataConverter();

            List<DataStructure.TuningConfigData> phaseConfigDatas = new List<DataStructure.TuningConfigData>();
            DataStructure.ControlConfigDataCollection controlConfig = new DataStructure.ControlConfigDataCollection();
            List<DataStructure.SaveTunningConfigData> newConfigDatas = new List<DataStructure.SaveTunningConfigData>();

            mainCtrl.GetData(PowerProtectionTypes.Phase, ref phaseConfigDatas);
            dataConverter.ToControlConfigData(ref phaseConfigDatas, ref controlConfig);

            // chkIndex counts the entries passed over, so controlConfig must list its controls in
            // the same order as phaseConfigDatas for the index to land on the matching control.
            foreach (DataStructure.TuningConfigData enumPhaseData in phaseConfigDatas)
            {
                if (enumPhaseData.ApplicationId == 34 && enumPhaseData.ValueRanges.Count > 0)
                {
                    // CurrentIndex is zero-based, so with four ranges it becomes 3, the last
                    // choice.
                    controlConfig[chkIndex].CurrentIndex = enumPhaseData.ValueRanges.Count - 1;
                    break;
                }
                chkIndex++;
            }
            // Builds newConfigDatas from the entries and the edited control collection; SetData
            // then writes that list for the Phase type.
            dataConverter.ToSaveTunningConfigData(ref phaseConfigDatas, ref controlConfig, ref newConfigDatas);
            mainCtrl.SetData(PowerProtectionTypes.Phase, ref newConfigDatas);
        }
        #endregion

    }
}
