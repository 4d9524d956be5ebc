/*
 * Checks a tuning configuration and raises voltages that the requested settings need.
 * AnalyzeConfig runs the base-clock check and then the core-ratio check, and both edit entries of
 * the voltage list in place. The base-clock check relies on CheckRequireIncreaseDdrVoltage. That
 * method scales the BCLK value by the clock ranges read once at construction and also consults the
 * quick-boost level stored in the registry. The core-ratio check compares the first core value
 * with a default from the easy-setup table. InitObjects must set the ICC manager and clock ranges
 * before any check runs.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy;
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Norrano.VeldeNo.Overclock.Verification.Intel
{
    class OverclockRegulatorIntelHaswell:OverclockRegulatorBase
    {
        /// <summary>
        /// Application IDs matched against each entry's ApplicationId to find the BCLK frequency,
        /// CPU Vcore and DRAM voltage entries.
        /// </summary>
        private const uint APPID_CPU_BCLK = 0x1;
        private const uint APPID_CPUVCORE = 0x1100;
        private const uint APPID_DRAM_VOLTAGE_AB = 0xf;

        /// <summary>
        /// Location under HKEY_LOCAL_MACHINE where the current quick-boost level is read as a
        /// DWORD.
        /// </summary>
        private const string REG_SUBKEY_VELDENO = @"SOFTWARE\NORRANO\VeldeNo";
        private const string REG_QB_CURRENT_LEVEL = @"QBCurrentLevel";

        private IntelIccHaswell m_iccMgr = null;
        /// <summary>
        /// Filled by InitObjects; its Precision is the power of ten that stored BCLK values are
        /// divided by.
        /// </summary>
        private IccBaseClockRanges m_iccclkRanges;

        /// <summary>
        /// Passing null makes InitObjects create its own IntelIccHaswell.
        /// </summary>
        public OverclockRegulatorIntelHaswell()
            : this(null)
        {
        }

        public OverclockRegulatorIntelHaswell(IntelIccHaswell oIccManager)
        {
            this.InitObjects(oIccManager);
        }

        /// <summary>
        /// The graphics list is never read; only the frequency, core and voltage lists take part,
        /// and the voltage list may be edited.
        /// </summary>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);
            }
            catch
            {
                // Rethrows with the original stack, so an ArgumentException from the base-clock
                // check reaches the caller and the core-ratio check does not run.
                throw;
            }
        }

        /// <summary>
        /// Same two checks as the four-list overload; the power list is ignored.
        /// </summary>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<SaveTunningConfigData> pPowerConfigs)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same two checks again; the power and uncore lists are ignored.
        /// </summary>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                                    ref List<SaveTunningConfigData> pCoreConfigDatas,
                                                    ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                                    ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                                    ref List<SaveTunningConfigData> pPowerConfigs,
                                                    ref List<SaveTunningConfigData> pUncoreConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the supplied manager if there is one, otherwise a new IntelIccHaswell.
        /// </summary>
        private void InitObjects(IntelIccHaswell oIccManager)
        {
            float fGetBaseClock = 0;

            if (oIccManager != null)
            {
                this.m_iccMgr = oIccManager;
            }
            else
            {
                this.m_iccMgr = new IntelIccHaswell();
            }

            // Runs at construction so that the clock ranges exist before
            // CheckRequireIncreaseDdrVoltage scales a BCLK value; the base clock itself is
            // discarded.
            this.m_iccMgr.GetBaseClock(out fGetBaseClock,
                                out this.m_iccclkRanges);
        }

        /// <summary>
        /// Either list being empty ends the check quietly, with no validation and no change.
        /// </summary>
        private void VerifyBclkFrequency(ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                        ref List<SaveTunningConfigData> pVoltageConfigDatas)
        {
            if (pFrequencyConfigDatas.Count == 0)
            {
                return;
            }

            if (pVoltageConfigDatas.Count == 0)
            {
                return;
            }

            // Only the first entry of each list has its Type checked, and a mismatch throws
            // instead of being skipped.
            if (pFrequencyConfigDatas[0].Type != TuningConfigDataType.Frequency)
            {
                throw new ArgumentException();
            }

            if (pVoltageConfigDatas[0].Type !=  TuningConfigDataType.Voltage)
            {
                throw new ArgumentException();
            }

            if (!CheckRequireIncreaseDdrVoltage(ref pFrequencyConfigDatas))
                return;

            // Only the first DRAM voltage entry is considered, and it is raised to 160000 but
            // never lowered. For example, 150000 becomes 160000 while 170000 stays. The edit
            // reaches the caller's list because the loop variable refers to the list's own entry
            // object.
            foreach (SaveTunningConfigData stcd in pVoltageConfigDatas)
            {
                if (stcd.ApplicationId == APPID_DRAM_VOLTAGE_AB)
                {
                    if (stcd.CurrentValue >= 160000)
                        break;

                    stcd.CurrentValue = 160000;
                    break;
                }
            }
        }

        private void VerifyCoreRatio(ref List<SaveTunningConfigData> pCoreConfigDatas,
                                        ref List<SaveTunningConfigData> pVoltageConfigDatas)
        {
            // The chipset is read first; a Z97-series board skips the whole core-ratio check.
            SeriesChipsets sereis = SeriesChipsets.Unknow;
            Motherboard.GetSeriesChipsets(ref sereis);
            if (sereis == SeriesChipsets.Intel_Z97Series)
            {
                return;
            }

            if (pCoreConfigDatas.Count == 0)
                return;

            // Only the first core entry's value is compared.
            if (CheckCoreOneRatioOverDefaultValue(pCoreConfigDatas[0].CurrentValue) == false)
                return;
            #region // add for no voltage zero
            // A nonzero Vcore entry is left as the user set it, and only a zero value is replaced
            // by 0x4CD. If no Vcore entry exists, nothing changes.
            foreach (SaveTunningConfigData stcd in pVoltageConfigDatas)
            {
                if (stcd.ApplicationId == APPID_CPUVCORE)
                {
                    if (stcd.CurrentValue != 0)
                        return;

                    stcd.CurrentValue = 0x4CD;
                    break;

                }
            }
            #endregion
        }

        /// <summary>
        /// Returns true when the ICC manager says the BCLK value needs more DRAM voltage, or when
        /// the stored quick-boost level is Turbo35, Turbo40 or Turbo45.
        /// </summary>
        public bool CheckRequireIncreaseDdrVoltage(ref List<SaveTunningConfigData> pFrequencyConfigDatas)
        {
            bool bCurrentDdrReferenceFrequencyOver1600 = false;
            float fCurrentDdrReferenceFrequency = 0;

            if (this.m_iccMgr == null)
                return bCurrentDdrReferenceFrequencyOver1600;

            foreach (SaveTunningConfigData stcd in pFrequencyConfigDatas)
            {
                if (stcd.ApplicationId == APPID_CPU_BCLK)
                {
                    // Example: a CurrentValue of 10000 with Precision 2 gives 100.0. Only the
                    // first BCLK entry is used; with none, the result rests on the registry level.
                    fCurrentDdrReferenceFrequency = (float)(stcd.CurrentValue / Math.Pow(10, this.m_iccclkRanges.Precision));
                    bCurrentDdrReferenceFrequencyOver1600 = this.m_iccMgr.IsRequireIncreaseDdrVoltage( fCurrentDdrReferenceFrequency);
                    break;
                }
            }

            if (bCurrentDdrReferenceFrequencyOver1600)
                return bCurrentDdrReferenceFrequencyOver1600;

            // check lastest level of quickboost for additional voltage
            uint uiCurrentLevel = 0;
            QuickBoostLevels enQBCurrentLevel = 0;
            RegistryKeyHandle rkHandle = new RegistryKeyHandle();

            rkHandle.ReadDwordValue(RegistryHive.LocalMachine,
                REG_SUBKEY_VELDENO,
                REG_QB_CURRENT_LEVEL,
                out uiCurrentLevel);

            // The raw DWORD is cast without a range check, and any value other than the three
            // turbo levels leaves the result false.
            enQBCurrentLevel = (QuickBoostLevels)uiCurrentLevel;

            if (enQBCurrentLevel == QuickBoostLevels.Turbo35 ||
                enQBCurrentLevel == QuickBoostLevels.Turbo40 ||
                enQBCurrentLevel == QuickBoostLevels.Turbo45)
                bCurrentDdrReferenceFrequencyOver1600 = true;

            return bCurrentDdrReferenceFrequencyOver1600;
        }

        /// <summary>
        /// True only when the ratio is strictly above the first BCLK table row's default: 45
        /// against 40 is true, 40 against 40 is false. An empty table or any exception yields
        /// false.
        /// </summary>
        private bool CheckCoreOneRatioOverDefaultValue(uint target1CRatio)
        {
            bool bResult = false;
            List<TuningConfigData> ltcd = null;

            try
            {
                ltcd = new List<TuningConfigData>();

                EasySetupTableManagement.Instance.GetData( EasySetupControlTypes.BCLK,
                    ref  ltcd);

                if (ltcd.Count == 0)
                    return bResult;

                bResult = target1CRatio > ltcd[0].DefaultValue;

            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
    }

}
