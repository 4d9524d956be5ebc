/*
 * Checks a tuning configuration and then adjusts one power-protection setting. Each AnalyzeConfig
 * overload first runs the base-clock and core-ratio checks. These only return early on empty or
 * mistyped lists and leave the lists as passed. After the checks, AutoAdjustQuickBoost_OCP sets
 * one PCIe power-protection entry to its last range item and writes the data back. InitObjects
 * fixes the ICC manager and clock ranges at construction, and CheckRequireIncreaseDdrVoltage uses
 * them alongside the quick-boost level stored in the registry.
 */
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
    class OverclockRegulatorIntelSkylake : OverclockRegulatorBase
    {
        /// <summary>
        /// Application IDs matched against entry ApplicationId values when looking up BCLK, Vcore
        /// and DRAM voltage entries.
        /// </summary>
        private const uint APPID_CPU_BCLK = 0x1;
        private const uint APPID_CPUVCORE = 0x1100;
        private const uint APPID_DRAM_VOLTAGE_AB = 0xf;

        /// <summary>
        /// Location under HKEY_LOCAL_MACHINE holding the current quick-boost level as a DWORD.
        /// </summary>
        private const string REG_SUBKEY_VELDENO = @"SOFTWARE\NORRANO\VeldeNo";
        private const string REG_QB_CURRENT_LEVEL = @"QBCurrentLevel";

        /// <summary>
        /// Any IccBase is accepted; the parameterless path falls back to IntelIccSkylake.
        /// </summary>
        private IccBase m_iccMgr = null;
        /// <summary>
        /// Filled at construction; Precision is the power of ten dividing stored BCLK values.
        /// </summary>
        private IccBaseClockRanges m_iccclkRanges;

        public OverclockRegulatorIntelSkylake()
            : this(null)
        {
        }

        public OverclockRegulatorIntelSkylake(IccBase oIccManager)
        {
            this.InitObjects(oIccManager);
        }

        /// <summary>
        /// AutoAdjustQuickBoost_OCP runs only after both checks return normally; the graphics list
        /// is never read.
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

                this.AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                // Rethrows unchanged, so a failure before the power-protection try block reaches
                // the caller.
                throw;
            }
        }

        /// <summary>
        /// Same sequence as the four-list overload; the power list is ignored.
        /// </summary>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                        ref List<SaveTunningConfigData> pCoreConfigDatas,
                                        ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                        ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                        ref List<SaveTunningConfigData> pPowerConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                this.AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same sequence again; the power and uncore lists are ignored.
        /// </summary>
        public override void AnalyzeConfig(ref List<SaveTunningConfigData> pVoltageConfigDatas,
                                            ref List<SaveTunningConfigData> pCoreConfigDatas,
                                            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
                                            ref List<SaveTunningConfigData> pGraphicConfigDatas,
                                            ref List<SaveTunningConfigData> pPowerConfigDatas,
											ref List<SaveTunningConfigData> pUncoreConfigDatas)
        {
            try
            {
                VerifyBclkFrequency(ref pFrequencyConfigDatas, ref pVoltageConfigDatas);
                VerifyCoreRatio(ref pCoreConfigDatas, ref pVoltageConfigDatas);

                this.AutoAdjustQuickBoost_OCP();
            }
            catch
            {
                throw;
            }
        }

        private void InitObjects(IccBase oIccManager)
        {
            float fGetBaseClock = 0;

            if (oIccManager != null)
            {
                this.m_iccMgr = oIccManager;
            }
            else
            {
                this.m_iccMgr = new IntelIccSkylake();
            }

            // Must run before CheckRequireIncreaseDdrVoltage, which divides by a power of
            // m_iccclkRanges.Precision; the base clock value is discarded.
            this.m_iccMgr.GetBaseClock(out fGetBaseClock,
                                out this.m_iccclkRanges);
        }

        /// <summary>
        /// Returns in every case without editing either list; a mistyped first entry ends the check
        /// silently rather than throwing.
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

            if (pFrequencyConfigDatas[0].Type != TuningConfigDataType.Frequency)
            {
                return;
            }

            if (pVoltageConfigDatas[0].Type != TuningConfigDataType.Voltage)
            {
                return;
            }
        }

        /// <summary>
        /// Only tests both lists for emptiness and returns; neither list is changed.
        /// </summary>
        private void VerifyCoreRatio(ref List<SaveTunningConfigData> pCoreConfigDatas,
                                        ref List<SaveTunningConfigData> pVoltageConfigDatas)
        {
            if (pCoreConfigDatas.Count == 0)
            {
                return;
            }

            if (pVoltageConfigDatas.Count == 0)
            {
                return;
            }
        }

        /// <summary>
        /// True when the manager reports that the BCLK value needs more DRAM voltage, or the stored
        /// quick-boost level is Turbo35, Turbo40 or Turbo45.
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
                    // Example: a CurrentValue of 12500 with Precision 2 gives 125.0. Only the
                    // first BCLK entry counts; with none, the result comes from the registry
                    // alone.
                    fCurrentDdrReferenceFrequency = (float)(stcd.CurrentValue / Math.Pow(10, this.m_iccclkRanges.Precision));
                    bCurrentDdrReferenceFrequencyOver1600 = this.m_iccMgr.IsRequireIncreaseDdrVoltage(fCurrentDdrReferenceFrequency);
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

            // Cast without a range check, so any unrecognised level simply leaves the result
            // false.
            enQBCurrentLevel = (QuickBoostLevels)uiCurrentLevel;

            if (enQBCurrentLevel == QuickBoostLevels.Turbo35 ||
                enQBCurrentLevel == QuickBoostLevels.Turbo40 ||
                enQBCurrentLevel == QuickBoostLevels.Turbo45)
                bCurrentDdrReferenceFrequencyOver1600 = true;

            return bCurrentDdrReferenceFrequencyOver1600;
        }

        /// <summary>
        /// Strict comparison with the first BCLK table row's default: 41 against 40 is true, 40
        /// against 40 is false. An empty table or any exception yields false.
        /// </summary>
        private bool CheckCoreOneRatioOverDefaultValue(uint target1CRatio)
        {
            bool bResult = false;
            List<TuningConfigData> ltcd = null;

            try
            {
                ltcd = new List<TuningConfigData>();

                EasySetupTableManagement.Instance.GetData(EasySetupControlTypes.BCLK,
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

        /// <summary>
        /// Reads the PCIe power-protection data, pushes the entry with ApplicationId 0x22 to its
        /// last value and saves everything back.
        /// </summary>
        private void AutoAdjustQuickBoost_OCP()
        {
            int index = 0;
            PowerProtectionControl pcpw = new PowerProtectionControl();
            TuningConfigDataConverter tcdc = new TuningConfigDataConverter();
            List<TuningConfigData> ltcd = new List<TuningConfigData>();
            ControlConfigDataCollection ccdc = new ControlConfigDataCollection();
            List<SaveTunningConfigData> lSTCD = new List<SaveTunningConfigData>();

            pcpw.GetData(Common.Overclock.Voltage.PowerProtectionTypes.PCIe, ref ltcd);
            // The converted collection is indexed in step with ltcd, which lets the loop position
            // address the matching control entry.
            tcdc.ToControlConfigData(ref ltcd, ref ccdc);

            foreach (TuningConfigData tcd in ltcd)
            {
                // Only the first matching entry with at least one range item is changed; if none
                // matches, the data is still converted and saved unchanged.
                if (tcd.ApplicationId == 0x22 &&
                    tcd.ValueRanges.Count > 0)
                {
                    // Example: with 5 range items the index becomes 4.
                    ccdc[index].CurrentIndex = tcd.ValueRanges.Count - 1; // last item in value range
                    break;
                }

                index++;
            }

            // Only conversion back and saving are guarded; a failure there is swallowed, while
            // failures while reading above propagate to AnalyzeConfig.
            try
            {
                tcdc.ToSaveTunningConfigData(ref ltcd, ref ccdc, ref lSTCD);
                pcpw.SetData(Common.Overclock.Voltage.PowerProtectionTypes.PCIe, ref lSTCD);
            }
            catch
            {
                return;
            }
        }
    }
}
