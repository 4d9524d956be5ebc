/*
 * Reads and writes the processor's P-state multiplier through model-specific registers, and also
 * holds a helper that picks a load-line level from power-protection settings. GetRatio leads to
 * RetrieveTurboRatioLimit, which reads P-state 0 through the base class, pairs the value with the
 * first BCLK entry from the easy-setup table and returns one TuningConfigData. Writes go the other
 * way: the Update methods divide a value by 25 and pass the result to the base UpdateRatio for one
 * or more MSR addresses. The load-line helper creates its converter, power control and three lists
 * on first use, keeps them as fields and reuses them on later calls.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Overclock;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using YCCW = Norrano.Win32.YCC.NativeYccMethodWrapper;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Utilities;

namespace Norrano.VeldeNo.Processor.Amd.Ratio {
    internal class AmdCpuRatioAM4Msr : AmdCpuRatio {
        /// <summary>
        /// These three hold the load-line settings at three stages: as read, as converted to
        /// control entries, and as prepared for saving. AutoAdjustQuickBoost_LoadLine creates each
        /// one on first use and keeps it between calls.
        /// </summary>
        private List<TuningConfigData> voltCfgs;
        private ControlConfigDataCollection voltCtrlCfgs;
        private List<SaveTunningConfigData> voltSaveCfgs;

        private TuningConfigDataConverter m_tcdConverter;
        private PowerProtectionControl m_powerControl;

        public AmdCpuRatioAM4Msr() : this(null) { }

        public AmdCpuRatioAM4Msr(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager) {
        }

        /// <summary>
        /// Any exception from the read is swallowed. RetrieveTurboRatioLimit clears the list before
        /// the steps that can throw, so after a failure the caller gets an empty list.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas) {
            try {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch {
            }
        }

        protected override void RetrieveRatio(UInt32 msrAddress, out Single pRatioValue) {
            UInt64 nMSRValue = 0;
            UInt64 nMultiplierValue = 0;

            pRatioValue = 0;

            // Addresses below the current P-state base are rejected before any MSR is read.
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS) {
                throw new System.ArgumentException();
            }

            YCCW.ReadMSR(msrAddress, out nMSRValue);
            // Only the low 8 bits count as the multiplier. For example, a low byte of 0x90 (144)
            // gives 144 × 25 = 3600.
            nMultiplierValue = (nMSRValue & 0xFF);
            pRatioValue = nMultiplierValue * 25f;
        }

        protected override void UpdateCpbRatio(int nRatioIndex, Single nRatioValue) {
            UInt32 msrAddress = 0;
            UInt32 Integer = 0;

            // With no boost states nothing is written, and the zero-value and index checks are
            // never reached.
            if (CorePerformanceBoostCount == 0) {
                return;
            }

            if (nRatioValue == 0) {
                throw new System.ArgumentException();
            }

            if (nRatioIndex >= CorePerformanceBoostCount) {
                throw new System.IndexOutOfRangeException();
            }

            // The value is divided by 25 and then reduced by 16. For example, 3600 / 25 = 144, and
            // 144 - 16 = 128 is what each boost MSR receives. Convert.ToUInt32 rounds a fractional
            // quotient to the nearest integer.
            nRatioValue = nRatioValue / 25f;
            Integer = System.Convert.ToUInt32(nRatioValue);
            Integer = Integer - 16u;

            // Every boost MSR from the base address upward gets the same value; nRatioIndex is
            // only range-checked.
            for (int i = 0; i < CorePerformanceBoostCount; i++) {
                msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + System.Convert.ToUInt32(i);
                UpdateRatio(msrAddress, Integer, 0);
            }
        }

        protected override void UpdatePstateRatio(int nRatioIndex, Single nRatioValue) {
            UInt32 msrAddress = 0;
            UInt32 Integer = 0;

            if (nRatioValue == 0) {
                throw new System.ArgumentException();
            }

            // Here no offset is subtracted: 3600 becomes 144, and it is written only to the MSR at
            // MSR_PSTATE_CURRENT_BASE_ADDRESS.
            nRatioValue = nRatioValue / 25f;
            Integer = System.Convert.ToUInt32(nRatioValue);

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS;
            UpdateRatio(msrAddress, Integer, 0);

        }

        #region Protected Methods

        protected override void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas) {
            List<TuningConfigData> tunningConfigDatasMSR = new List<TuningConfigData>();
            TuningConfigData pConfigData;
            Single nRatioValue = 0;

            // The output list is emptied first, so a failure below never leaves stale entries for
            // the caller.
            if (pTunningConfigDatas.Count > 0)
                pTunningConfigDatas.Clear();

            try {
                // When PstateCount is zero the list stays empty.
                if (PstateCount > 0) {
                    //retrieve cpu ratio
                    RetrievePstateRatio(0, out nRatioValue);

                    //Get EasySetup Limit Configuration
                    m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref tunningConfigDatasMSR);
                    // Only the first BCLK entry is used as the template for the generated data.
                    if (tunningConfigDatasMSR.Count > 0) {
                        TuningConfigData tunningMsr = tunningConfigDatasMSR[0];
                        GenerateTuningConfigData(ref tunningMsr, nRatioValue, out pConfigData);
                        pTunningConfigDatas.Add(pConfigData);
                    }
                }
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Finds the first load-line entry that has the performance-leveling ApplicationId and at
        /// least one value range. It sets the matching control entry's CurrentIndex, then converts
        /// the whole set and saves it back through the power control.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine() {
            int nVidCfgIndex = 0;
            int nLoadLineValueIndx = 0;

            try {
                if (m_tcdConverter == null) {
                    m_tcdConverter = new TuningConfigDataConverter();
                }

                if (m_powerControl == null) {
                    m_powerControl = new PowerProtectionControl();
                }

                if (voltCfgs == null) {
                    voltCfgs = new List<TuningConfigData>();
                }
                // Get Load Line data
                m_powerControl.GetData(PowerProtectionTypes.LOADLINE,
                                       ref voltCfgs);

                // If the load-line data is empty, or the conversion yields no entries, the method
                // ends before anything is saved.
                if (voltCfgs.Count == 0) {
                    return;
                }

                if (voltCtrlCfgs == null) {
                    voltCtrlCfgs = new ControlConfigDataCollection();
                }
                // Convert TuningConfigData to ControlConfigData
                m_tcdConverter.ToControlConfigData(ref voltCfgs,
                                                   ref voltCtrlCfgs);

                if (voltCtrlCfgs.Count == 0) {
                    return;
                }

                // nVidCfgIndex counts the entries already passed so that it addresses the matching
                // control entry. This relies on voltCtrlCfgs holding its entries in the same order
                // as voltCfgs.
                foreach (TuningConfigData vidCfg in voltCfgs) {
                    if (vidCfg.ApplicationId == (int)LOADLINE_FEATURE_TYPE.AMD_CPU_PERFORMANCE_LEVELING && vidCfg.ValueRanges.Count > 0) {
                        // retrieve data on "Extreme" special string if possible
                        nLoadLineValueIndx = FindIndexOfKeyword(vidCfg.SpecialString, "Extreme");

                        // A numbered "Extreme" option in SpecialString takes priority; otherwise
                        // the index is chosen from the range count.
                        if (nLoadLineValueIndx >= 0) {
                            voltCtrlCfgs[nVidCfgIndex].CurrentIndex = nLoadLineValueIndx;
                            break;
                        }

                        // The fallback picks the third entry from the end of Parameters, so 5
                        // parameters give index 2. With three or fewer value ranges it uses index
                        // 0.
                        if (vidCfg.ValueRanges.Count > 3) {
                            voltCtrlCfgs[nVidCfgIndex].CurrentIndex = voltCtrlCfgs[nVidCfgIndex].Parameters.Count - 3;
                        }
                        else {
                            voltCtrlCfgs[nVidCfgIndex].CurrentIndex = 0;
                        }
                        break;
                    }

                    nVidCfgIndex++;
                }

                if (voltSaveCfgs == null) {
                    voltSaveCfgs = new List<SaveTunningConfigData>();
                }

                // Convert value from ControlConfigData to SaveTunningConfigData
                m_tcdConverter.ToSaveTunningConfigData(ref voltCfgs,
                                                       ref voltCtrlCfgs,
                                                       ref voltSaveCfgs);

                // Save Load Line modified values from SaveTunningConfigData
                m_powerControl.SetData(PowerProtectionTypes.LOADLINE,
                                       ref voltSaveCfgs);
            }
            catch {
                throw;
            }
        }

        /// <summary>
        /// Returns the number before '=' in the first comma-separated item that contains keyword,
        /// ignoring case. It returns -1 if any step fails. For example, with items "0=Auto" and
        /// "3=Extreme" and keyword "Extreme", the match is "3=extreme" and its first part "3"
        /// parses to 3.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword) {
            int nMode = -1;
            int nValue;

            string item = string.Empty;
            string matchedItem = string.Empty;
            string indexText = string.Empty;
            string modeText = string.Empty;

            // IsNullOrWhiteSpace already covers null and empty text, so either check ends in the
            // same -1.
            if ((string.IsNullOrEmpty(specialText)
                || string.IsNullOrWhiteSpace(specialText)))
            { return nMode; }

            if ((string.IsNullOrEmpty(keyword)
                || string.IsNullOrWhiteSpace(keyword)))
            { return nMode; }

            item = keyword.ToLower();

            List<string> items = new List<string>();
            Norrano.Utilities.StringToken.Split(specialText, ",", ref items);

            if (items.Count == 0) {
                return nMode;
            }

            foreach (var i in items) {
                matchedItem = i.ToLower();

                // This is a substring match, so the first item that merely contains the keyword is
                // taken.
                if (matchedItem.IndexOf(item) != -1) {
                    indexText = matchedItem;
                    break;
                }
            }

            if (string.IsNullOrEmpty(indexText)
                || string.IsNullOrWhiteSpace(indexText)) {
                return nMode;
            }

            List<string> itemNames = new List<string>();
            Norrano.Utilities.StringToken.Split(indexText, "=", ref itemNames);

            // An item with no part after '=' gives -1.
            if (itemNames.Count < 2) {
                return nMode;
            }

            modeText = itemNames[0];
            if ((string.IsNullOrEmpty(modeText)
                || string.IsNullOrWhiteSpace(modeText)))
            { return nMode; }

            // A leading part that is not numeric leaves the result at -1.
            if (Int32.TryParse(modeText, out nValue)) {
                nMode = nValue;
            }

            return nMode;
        }

        #endregion

    }
}
