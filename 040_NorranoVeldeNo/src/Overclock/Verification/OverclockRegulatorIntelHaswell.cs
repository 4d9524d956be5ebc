/*
 * Adjusts a saved overclock configuration for this processor family before it is applied.
 * AnalyzeConfig runs two passes over the caller's lists. The base-clock pass may raise the DRAM
 * voltage entry, and the core-ratio pass may then set an Auto CPU core voltage entry to a fixed
 * value. Both passes edit entries of the voltage list in place, so the caller sees the results.
 * The constructor must run InitObjects first, because the base-clock conversion divides by a
 * precision that InitObjects reads from the clock manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.ComputerSystemHardware;

namespace Norrano.VeldeNo.Overclock.Verification
{
    internal class OverclockRegulatorIntelHaswell : OverclockRegulatorBase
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
        /// Clock manager used for the base-clock ranges and for deciding whether a base clock needs
        /// more DRAM voltage; the constructor sets it either from its argument or to a newly
        /// created one.
        /// </summary>
        private Processor.Intel.IntelIccHaswell         m_iccMgr;
        /// <summary>
        /// Filled once by InitObjects; its Precision gives the number of decimal places in stored
        /// base-clock values.
        /// </summary>
        private Processor.IXTELIO_ICC_BASE_CLOCK_RANGES     m_iccclkRanges;

        #endregion

        #region Constructors
        public OverclockRegulatorIntelHaswell()
            : this( null )
        {
        }

        /// <summary>
        /// Passing null makes InitObjects create its own clock manager.
        /// </summary>
        public OverclockRegulatorIntelHaswell( Processor.Intel.IntelIccHaswell oIccManager)
        {
            InitObjects(oIccManager);
        }
        #endregion

        #region Public utilitys

        /// <summary>
        /// Runs the base-clock pass before the core-ratio pass; if the first throws
        /// ArgumentException for a mistyped list, the second does not run.
        /// </summary>
        public override void AnalyzeConfig(ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas, ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas, 
                                            ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, ref List<DataStructure.SaveTunningConfigData> pGraphicConfigDatas)
        {
            try
            {
                // Vertify BCLK and DRAM voltage
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);

                // Vertify Core1Ratio and Cpu1c voltage
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Runs the same two passes, in the same order, as the four-list overload.
        /// </summary>
        public override void AnalyzeConfig( ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas, ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, ref List<DataStructure.SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<DataStructure.SaveTunningConfigData> pPowerConfigs )
        {
            try
            {
                // Vertify BCLK and DRAM voltage
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);

                // Vertify Core1Ratio and Cpu1c voltage
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private utilitys
        private void InitObjects(Processor.Intel.IntelIccHaswell oIccManager)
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
                m_iccMgr = new Processor.Intel.IntelIccHaswell();
            }

            // The first out value is discarded; only the clock ranges are kept, for the
            // conversions in CheckRequireIncreaseDdrVoltage.
            m_iccMgr.GetBaseClock( out chkGetInfo, out m_iccclkRanges );
        }

        private void VerifyBclkFrequency( ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas, 
                                            ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas)
        {
            bool   chkRequired          = false;

            // An empty frequency or voltage list ends the pass with no change and no type check.
            if( pFrequencyConfigDatas.Count == 0 )
                return;

            if( pVoltageConfigDatas.Count == 0 )
                return;


            // Only the first element of each list is type-checked; a mismatch throws
            // ArgumentException out through AnalyzeConfig.
            if( pFrequencyConfigDatas[0].Type != DataStructure.TuningConfigDataType.OC_Frequency )
                throw new ArgumentException();

            if( pVoltageConfigDatas[0].Type != DataStructure.TuningConfigDataType.OC_Voltage )
                throw new ArgumentException();



            // Verify current BCLK frequency
            chkRequired = CheckRequireIncreaseDdrVoltage(ref pFrequencyConfigDatas);

            // Return ...
            if( chkRequired == false )
                return;

            // the BCLK frequency equal or up to 100MHz and 
            //      increase DRAM voltage if DRAM outside of XMP register values
            foreach (DataStructure.SaveTunningConfigData enumVoltageData in pVoltageConfigDatas)
            {
                // Only the first DRAM voltage entry is considered; the break stops the scan
                // whether or not that entry was changed.
                if (enumVoltageData.ApplicationId == APPID_DRAM_VOLTAGE_AB)
                {
                    // Acts as a floor: a value below 160000 is raised to it, and an equal or
                    // higher one is kept, so 135000 becomes 160000 while 170000 stays 170000.
                    if (enumVoltageData.CurrentValue < 160000)
                    {
                        enumVoltageData.CurrentValue = 160000;
                    }
                    break;
                }
            }
        }

        private void VerifyCoreRatio(   ref List<DataStructure.SaveTunningConfigData> pCoreConfigDatas,
                                        ref List<DataStructure.SaveTunningConfigData> pVoltageConfigDatas)

        {
            ComputerSystemHardware.Mainboard.SeriesChipsets    chipset     = ComputerSystemHardware.Mainboard.SeriesChipsets.Unknow;
            bool                        chkRequire  = false;

            // Return if the platform is Aylmer series due to
            //  the voltage control follow offset mode
            Mainboard.Motherboard.GetSeriesChipsets(ref chipset);
            // On this chipset the pass returns before reading either list, so Vcore is never
            // altered.
            if (chipset == ComputerSystemHardware.Mainboard.SeriesChipsets.Haswell_Aylmer)
                return;

            // An empty core list leaves Vcore as it is.
            if (pCoreConfigDatas.Count == 0)
                return;

            // Only the first core entry's value is compared against the turbo table default.
            chkRequire = CheckCoreOneRatioOverDefaultValue(pCoreConfigDatas[0].CurrentValue);
            if (chkRequire == false)
                return;

            foreach( DataStructure.SaveTunningConfigData enumVoltageData in pVoltageConfigDatas )
            {
                // Only the first CPU core voltage entry is touched; a value of 0 is replaced and
                // any other value is kept.
                if (enumVoltageData.ApplicationId == APPID_CPUVCORE)
                {
                    // if CPU core Voltage is Auto
                    if (enumVoltageData.CurrentValue == 0)
                    {
                        enumVoltageData.CurrentValue = 1229;    // 1.229 V
                    }
                    break;
                }
            }
        }

        
        /// <summary>
        /// Returns true when the first base-clock entry needs more DRAM voltage according to the
        /// clock manager, or otherwise when the stored Quick Boost level is One, Two or Three. The
        /// registry is read only when the base-clock check gives false, including when no
        /// base-clock entry exists.
        /// </summary>
        public bool CheckRequireIncreaseDdrVoltage( ref List<DataStructure.SaveTunningConfigData> pFrequencyConfigDatas )
        {
            bool    chkRequired     = false;
            float   frequencyValue  = 0;


            // Return if creating object fail alrealy
            if (m_iccMgr == null)
                return chkRequired;

            // Get BCLK frequency from frequency list
            foreach (DataStructure.SaveTunningConfigData enumFreqData in pFrequencyConfigDatas)
            {
                if (enumFreqData.ApplicationId == APPID_CPU_BCLK)
                {
                    // Finally, convert Dec value to Flaot value
                    frequencyValue = (float)( enumFreqData.CurrentValue / Math.Pow(10, (double)m_iccclkRanges.Precision)) ;

                    // Check whether this frequency value is required changing DDR voltage
                    chkRequired = m_iccMgr.IsRequireIncreaseDdrVoltage(frequencyValue);
                    break;
                }
            }
            if (chkRequired)
                return chkRequired;


            // Check DDR voltage if enable QB level
            uint    quickBoostLevel         = 0;
            VeldeNo.Overclock.QuickBoost.QuickBoostLevels curQBLevel   = Overclock.QuickBoost.QuickBoostLevels.Unknow;

            WinRegistry.RegistryKeyHandle   regMgr  = new WinRegistry.RegistryKeyHandle();

            // Reads the DWORD QBCurrentLevel under HKLM SOFTWARE\NORRANO\VeldeNo; the raw number
            // is cast straight to the enum, so any value other than One, Two or Three leaves the
            // result false.
            regMgr.ReadDwordValue(Microsoft.Win32.RegistryHive.LocalMachine, REG_SUBKEY_VELDENO, REG_QB_CURRENT_LEVEL, out quickBoostLevel);
            curQBLevel = (Overclock.QuickBoost.QuickBoostLevels)quickBoostLevel;

            if (curQBLevel == Overclock.QuickBoost.QuickBoostLevels.One
                || curQBLevel == Overclock.QuickBoost.QuickBoostLevels.Two
                || curQBLevel == Overclock.QuickBoost.QuickBoostLevels.Three
            )
            {
                chkRequired = true;
            }


            return chkRequired;
        }


        /// <summary>
        /// True only when the requested ratio exceeds the default of the first turbo-ratio entry;
        /// an empty table, or any exception from the lookup, gives false. For example, a default of
        /// 40 with a target of 42 gives true, and a target of 40 gives false.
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
        #endregion

    }
}
