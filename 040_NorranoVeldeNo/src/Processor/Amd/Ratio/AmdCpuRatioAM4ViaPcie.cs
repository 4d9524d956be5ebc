/*
 * Sets and reads processor core ratios through a PCI configuration-space index/data register pair
 * and a P-state MSR. The constructor resolves the index and data addresses. UpdatePstateRatio
 * writes a ratio into the first P-state register, then copies that register's resulting low 22
 * bits into each later P-state register, which sit 8 apart. Each register write maps eight bytes
 * at the index address, writes the target register address into the first four bytes, and
 * read-modify-writes the data in the next four. That write is repeated for each bank chosen from
 * the core and thread counts. GetRatio rebuilds a list of tuning entries from the current ratio
 * and setup templates.
 */
using System;
using System.Collections.Generic;

using Norrano.Win32;
using Norrano.Win32.YCC;
using Norrano.Utilities;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Overclock;

using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4ViaPcie : AmdCpuRatio
    {
        #region Constants and Local Variables
        
        #region Constants

        /// <summary>
        /// Register address of the first P-state. UpdatePstateRatio adds 8 for each later P-state,
        /// so P-states 0, 1 and 2 are at 0x5A820, 0x5A828 and 0x5A830.
        /// </summary>
        private const UInt32 VAL_NB_SMN_CORE_PSTATE_ADDRESS = 0x5A820;

        #endregion // End of Constants

        #region Local Variables

        /// <summary>
        /// These load-line working objects are created on first use by
        /// AutoAdjustQuickBoost_LoadLine and kept across calls; each call refills them before use.
        /// </summary>
        private List<TuningConfigData> m_voltageConfigs;
        private ControlConfigDataCollection m_voltageControlConfigs;
        private List<SaveTunningConfigData> m_voltageSaveConfigs;
        private TuningConfigDataConverter m_tcdConverter;
        private PowerProtectionControl m_powerControl;

        #endregion // End of Local Variables

        #endregion // End of Constants and Local Variables

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AmdCpuRatioAM4ViaPcie()
            : this(null)
        {

        }
        public AmdCpuRatioAM4ViaPcie(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            #region Initialization
            PciDeviceAddressParser deviceAddressParser = null;
            deviceAddressParser = new PciDeviceAddressParser();
            // The index register is at offset 0x60 and the data register at 0x64. UpdateRatio_SMN
            // maps eight bytes from the index address and reaches the data register at +4, so it
            // relies on the two being adjacent.
            NB_SMNIndex0Address = deviceAddressParser.ToConfigAddressUInt64(0x0, 0x0, 0x0, 0x60);
            NB_SMNData0Address = deviceAddressParser.ToConfigAddressUInt64(0x0, 0x0, 0x0, 0x64);

            #endregion // End of Initialization

        }
        #endregion // End of Constructors

        #region Properties
        public UInt64 NB_SMNIndex0Address { get; protected set; }
        public UInt64 NB_SMNData0Address { get; protected set; }
        #endregion

        #region Methods


        #region override Methods from AmdCpuRatio

        /// <summary>
        /// Any exception from UpdateCPURatioMsr is swallowed and bRebootSystem stays false, so the
        /// caller sees no failure.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            #region Initialization
            bRebootSystem = false;
            #endregion // End of Initialization

            #region Tasks

            try
            {
                UpdateCPURatioMsr(ratioValue, threadcount);
            }
            catch (Exception)
            {
                bRebootSystem = false;
            }

            #endregion // End of Tasks
        }
        /// <summary>
        /// Exceptions are swallowed. The list may then be left cleared or only partly filled,
        /// depending on where RetrieveTurboRatioLimit stopped.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
            }
        }

        #endregion // End of override Methods from AmdCpuRatio

        #region override Methods
        protected override void RetrieveRatio(UInt32 msrAddress, out Single pRatioValue)
        {
            #region Initialization

            UInt64 ratio1Msr = 0;
            UInt64 ratio1 = 0;

            pRatioValue = 0f;
            // Addresses below the base P-state MSR are rejected before any MSR read is attempted.
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
            {
                throw (new System.ArgumentException());
            }

            #endregion // End of Initialization

            #region Tasks

            NativeYccMethodWrapper.ReadMSR(msrAddress, out ratio1Msr);

            // Only the low byte of the MSR is used, scaled by 25. A low byte of 0x90 (144) gives
            // 3600.
            ratio1 = ratio1Msr & 0xFF;
            pRatioValue = ratio1 * 25f;

            #endregion // End of Tasks
        }

        /// <summary>
        /// This override is empty, so core-performance-boost ratio updates have no effect on this
        /// path.
        /// </summary>
        protected override void UpdateCpbRatio(Int32 nRatioIndex, Single nRatioValue)
        {
        }

        protected override void UpdatePstateRatio(Int32 nRatioIndex, Single nRatioValue)
        {
            #region Initialization
            UInt32 pSettingValueb0to7 = 0;
            UInt32 pSettingValueb0to21 = 0;

            // Zero is rejected because it would produce a zero register field, and the lower
            // layers treat zero as invalid.
            if (nRatioValue == 0)
            {
                throw (new System.ArgumentException());
            }
            #endregion // End of Initialization

            #region Tasks

            // This converts back to the register unit used by RetrieveRatio: 3600 / 25 = 144.
            // Convert.ToUInt32 rounds a fractional quotient to the nearest integer (ties to even)
            // and throws OverflowException for negative values.
            pSettingValueb0to7 = Convert.ToUInt32(nRatioValue / 25);
            UInt32 coreAddress = VAL_NB_SMN_CORE_PSTATE_ADDRESS;
            for (int pstate = 0; pstate < PstateCount; pstate++)
            {
                // Only P-state 0 receives the new ratio by read-modify-write of its low byte. Its
                // resulting 22-bit field, taken from the last bank written, becomes the value
                // written into every later P-state.
                if (pstate == 0) {
                    //update the current PState address
                    coreAddress = VAL_NB_SMN_CORE_PSTATE_ADDRESS;
                    UpdateRatio(NB_SMNIndex0Address, coreAddress, pSettingValueb0to7, out pSettingValueb0to21);
                }
                else {
                    coreAddress += 0x8;
                    // If the P-state 0 write failed and left the captured field at zero, this
                    // overload rejects it. Later P-states then stay unchanged.
                    UpdateRatio(NB_SMNIndex0Address, coreAddress, pSettingValueb0to21);
                }
            }
            #endregion // End of Tasks
        }
        /// <summary>
        /// Rebuilds the list from scratch: one entry for P-state 0 when P-states exist, and one for
        /// core performance boost when that count is non-zero. Each entry is built by combining a
        /// setup template with the ratio just read.
        /// </summary>
        protected override void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            #region Initialization
            List<TuningConfigData> pVoltages = new List<TuningConfigData>();
            List<TuningConfigData> pPstateCurrents = new List<TuningConfigData>();
            TuningConfigData pPstateCurrent;
            TuningConfigData pTunningConfigData;
            Single pRatioValue = 0f;

            // Any entries from a previous call are discarded so the result holds only what this
            // call reads.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            #endregion // End of Initialization

            #region Tasks

            try
            {
                if (PstateCount > 0)
                {
                    #region Retrieve CPU PstateRatioLimit
                    RetrievePstateRatio(0, out pRatioValue);
                    // The first Ratio entry from the setup table serves as the template. If the
                    // table returns none, nothing is added for this ratio.
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref pPstateCurrents);
                    if (pPstateCurrents.Count > 0)
                    {
                        TuningConfigData pPstateCurrent0 = pPstateCurrents[0];
                        GenerateTuningConfigData(ref pPstateCurrent0, pRatioValue, out pPstateCurrent);
                        pTunningConfigDatas.Add(pPstateCurrent);
                    }
                    #endregion // End of Retrieve CPU PstateRatioLimit
                }

                if (CorePerformanceBoostCount > 0)
                {
                    #region Retrieve CPU CpbRatioLimit
                    RetrieveCpbRatio(0, out pRatioValue);
                    // The boost entry is built from the first entry of the same Ratio control type
                    // as the P-state entry, filled with the boost ratio instead.
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref pVoltages);
                    if (pVoltages.Count > 0)
                    {
                        TuningConfigData pVoltage = pVoltages[0];
                        GenerateTuningConfigData(ref pVoltage, pRatioValue, out pTunningConfigData);
                        pTunningConfigDatas.Add(pTunningConfigData);
                    }
                    #endregion // End of Retrieve CPU CpbRatioLimit
                }
            }
            catch (Exception)
            {
                // Rethrown so GetRatio, which swallows it, decides the outcome.
                throw;
            }
            #endregion
        }
        #endregion // End of override Methods

        #region Virtual Methods

        #region Virtual Common Methods

        /// <summary>
        /// Writes one ratio into the same register in up to four banks. Bank 0 is always written.
        /// Bank 1 is written when ThreadCount exceeds CoreCount. Bank 2 is written when CoreCount
        /// exceeds 16, and bank 3 when both hold.
        /// </summary>
        protected virtual bool UpdateRatio(UInt64 baseAddress4SMNIndex0, UInt32 corePStateAddress, UInt32 nRatioValue, out UInt32 pSettingValueb0to21)
        {
            #region Initialization
            bool bReturn = false;
            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bReturn;
            }

            if (corePStateAddress == 0)
            {
                return bReturn;
            }

            if (nRatioValue == 0)
            {
                return bReturn;
            }
            #endregion // End of Initialization

            #region Tasks

            try
            {
                // Example: 8 cores and 16 threads write banks 0 and 1; 24 cores and 48 threads
                // write all four. Both bReturn and the out field reflect only the last bank
                // written.
                bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 0);
                
                if (ThreadCount > CoreCount)
                    bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 1);
                if (CoreCount > 16)
                {
                    bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 2);
                    if (ThreadCount > CoreCount)
                        bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 3);
                }
            }
            catch (Exception)
            {
                bReturn = false;
            }

            #endregion // End of Tasks
            return bReturn;
        }

        /// <summary>
        /// Performs one bank's read-modify-write of the low byte of a register and reports the
        /// resulting low 22 bits. It returns false without writing on zero inputs or a failed
        /// mapping.
        /// </summary>
        protected virtual unsafe bool UpdateRatio_SMN(UInt64 baseAddress4SMNIndex0, UInt32 corePStateAddress, UInt32 nRatioValue, out UInt32 pSettingValueb0to21, UInt32 switchbank)
        {
            #region Initialization
            bool bReturn = false;

            System.IntPtr pMemoryVirtualAddress = System.IntPtr.Zero;
            UInt32 uSize = 0;
            UInt64 pMSR;
            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bReturn;
            }

            if (corePStateAddress == 0)
            {
                return bReturn;
            }

            if (nRatioValue == 0)
            {
                return bReturn;
            }
            #endregion // End of Initialization

            #region Tasks
            try
            {
                // Each bank is 0x200_0000 above the previous, so bank 2 starts 0x400_0000 above
                // bank 0. The sum is truncated to 32 bits by the cast to MapMem.
                baseAddress4SMNIndex0 += 0x200_0000 * switchbank;
                uSize = 8;
                pMemoryVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)baseAddress4SMNIndex0, uSize);
                if (pMemoryVirtualAddress == System.IntPtr.Zero)
                {
                    return bReturn;
                }
  
                // The register address must be written to the index word before the data word is
                // read, so that the read and write go to the selected register.
                uint* writeRegIndex = (UInt32*)pMemoryVirtualAddress.ToPointer();
                *writeRegIndex = corePStateAddress;
                UInt32* writeRegData = (UInt32*)(pMemoryVirtualAddress.ToInt64() + 4);
                // This keeps bits 8–31 of the current value and replaces bits 0–7 with the ratio.
                // Example: 0x1234_5678 with ratio 0x90 becomes 0x1234_5690. Its low 22 bits
                // (0x34_5690) are reported to the caller.
                pMSR = (*writeRegData) & 0xFFFFFF00;
                pMSR = pMSR | nRatioValue;
                *writeRegData = (UInt32)pMSR;

                //Update
                pSettingValueb0to21 = ((UInt32)pMSR) & 0x3FFFFF;
                bReturn = true;

            }
            catch (Exception)
            {
                bReturn = false;
            }
            finally
            {
                // The mapping is released on every path, including early returns inside the try
                // block.
                if (pMemoryVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryVirtualAddress, uSize);
                }
            }
            #endregion // End of Tasks

            return bReturn;
        }

        /// <summary>
        /// This overload writes a whole 22-bit field rather than a ratio byte. It uses the same
        /// bank selection as the overload above, and only the last bank's result is returned.
        /// </summary>
        protected virtual bool UpdateRatio(UInt64 baseAddress4SMNIndex0, UInt32 corePStateAddress, UInt32 settingValue0to21)
        {
            #region Initialization
            bool bReturn = false;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bReturn;
            }

            if (corePStateAddress == 0)
            {
                return bReturn;
            }

            if (settingValue0to21 == 0)
            {
                return bReturn;
            }
            #endregion // End of Initialization

            #region Tasks

            try
            {
                bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 0);
                if (ThreadCount > CoreCount)
                    bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 1);
                if (CoreCount > 16)
                {
                    bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 2);
                    if (ThreadCount > CoreCount)
                        bReturn = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 3);
                }
            }
            catch (Exception)
            {
                bReturn = false;
            }
            #endregion // End of Tasks

            return bReturn;
        }

        /// <summary>
        /// Same bank offset and index/data sequence as the ratio-byte variant. It keeps bits 22–31
        /// of the register and replaces bits 0–21, and reports nothing back.
        /// </summary>
        protected unsafe bool UpdateRatio_SMN(UInt64 baseAddress4SMNIndex0, UInt32 corePStateAddress, UInt32 settingValue0to21, UInt32 switchbank)
        {
            #region Initialization
            bool bReturn = false;

            System.IntPtr pMemoryVirtualAddress = System.IntPtr.Zero;
            UInt32 uSize = 0;
            UInt64 pMSR;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bReturn;
            }

            if (corePStateAddress == 0)
            {
                return bReturn;
            }

            if (settingValue0to21 == 0)
            {
                return bReturn;
            }
            #endregion // End of Initialization

            #region Tasks
            try
            {
                baseAddress4SMNIndex0 += 0x200_0000 * switchbank;
                uSize = 8;
                pMemoryVirtualAddress = NativeYccMethodWrapper.MapMem((UInt32)baseAddress4SMNIndex0, uSize);
                if (pMemoryVirtualAddress == System.IntPtr.Zero)
                {
                    return bReturn;
                }

                uint* writeRegIndex = (UInt32*)pMemoryVirtualAddress.ToPointer();
                *writeRegIndex = corePStateAddress;
                UInt32* writeRegData = (UInt32*)(pMemoryVirtualAddress.ToInt64() + 4);
                // Example: a current value of 0xABCD_1234 and a field of 0x34_5690 give
                // 0xAB40_0000 | 0x34_5690 = 0xAB74_5690.
                pMSR = (*writeRegData) & 0xFFC00000;
                pMSR = pMSR | settingValue0to21;
                *writeRegData = (UInt32)pMSR;

                //Update
                bReturn = true;

            }
            catch (Exception)
            {
                bReturn = false;
            }
            finally
            {
                if (pMemoryVirtualAddress != System.IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pMemoryVirtualAddress, uSize);
                }
            }
            #endregion // End of Tasks

            return bReturn;
        }

        /// <summary>
        /// Reads the load-line configs and converts them to control configs. It then sets the
        /// current option index of the first config with ApplicationId 27 and non-empty value
        /// ranges, and saves the result back through PowerProtectionControl. It returns early if
        /// either list comes back empty.
        /// </summary>
        private void AutoAdjustQuickBoost_LoadLine()
        {
            #region Initialization
            Int32 pIndex = 0;
            Int32 nPos = 0;
            #endregion

            #region Tasks
            try
            {
                if (m_tcdConverter == null)
                {
                    m_tcdConverter = new TuningConfigDataConverter();
                }

                if (m_powerControl == null)
                {
                    m_powerControl = new PowerProtectionControl();
                }

                //Step 1. Get Setup Runtime Value of the load line from Control
                if (m_voltageConfigs == null)
                {
                    m_voltageConfigs = new List<TuningConfigData>();
                }
                // m_voltageConfigs is passed by ref and refilled here on every call.
                m_powerControl.GetData(Common.Overclock.Voltage.PowerProtectionTypes.LoadLine, ref m_voltageConfigs);

                if (m_voltageConfigs.Count == 0)
                {
                    return;
                }

                if (m_voltageControlConfigs == null)
                {
                    m_voltageControlConfigs = new ControlConfigDataCollection();
                }
                // The control list must line up with m_voltageConfigs position by position,
                // because the loop below indexes it with the same counter.
                m_tcdConverter.ToControlConfigData(ref m_voltageConfigs, ref m_voltageControlConfigs);

                if (m_voltageControlConfigs.Count == 0)
                {
                    return;
                }

                #region GUI control handler
                // pIndex counts configs skipped so far, so it points at the control config
                // matching the current config when the break is taken.
                foreach (var pVoltageConfig in m_voltageConfigs)
                {
                    #region PowerProtection.LoadLine
                    if (pVoltageConfig.ApplicationId == 27)
                    {
                        if (pVoltageConfig.ValueRanges.Count > 0)
                        {
                            // If the special string names an "Extreme" option, the number before
                            // its "=" is used directly as the option index.
                            nPos = FindIndexOfKeyword(pVoltageConfig.SpecialString, "Extreme");

                            if (nPos >= 0)
                            {
                                m_voltageControlConfigs[pIndex].CurrentIndex = nPos; // For Dual Bios Compatible(This  DNASpecialString="150A=31,150A=31", ) or Single Supported (This will be DNASpecialString="150A=16")
                            }
                            else
                            {
                                // Without a keyword match, a config with more than three value
                                // ranges selects the control's parameter count minus 3 (for
                                // example, 6 parameters give index 3). Otherwise it selects index
                                // 0.
                                if (pVoltageConfig.ValueRanges.Count > 3)
                                {
                                    m_voltageControlConfigs[pIndex].CurrentIndex = (m_voltageControlConfigs[pIndex].Parameters.Count - 3); // For Fixed selection only
                                }
                                else
                                {
                                    m_voltageControlConfigs[pIndex].CurrentIndex = 0; // For Current Bios not suppoted
                                }
                            }
                            // Only the first matching config is adjusted; later ones keep their
                            // values.
                            break;
                        }
                    }

                    pIndex++;
                    #endregion
                }
                #endregion

                #region Step 3. Save the load line setting
                if (m_voltageSaveConfigs == null)
                {
                    m_voltageSaveConfigs = new List<SaveTunningConfigData>();
                }
                // Builds the save entries from both lists, which now hold the adjusted index, and
                // writes them through the same control that supplied them.
                m_tcdConverter.ToSaveTunningConfigData(ref m_voltageConfigs, ref m_voltageControlConfigs, ref m_voltageSaveConfigs);
                m_powerControl.SetData(Common.Overclock.Voltage.PowerProtectionTypes.LoadLine, ref m_voltageSaveConfigs);
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
            #endregion
        }

        /// <summary>
        /// Returns the integer before "=" in the first comma-separated token that contains the
        /// keyword, ignoring case, or -1. Example: "0=Normal,3=Extreme" gives 3 for "Extreme",
        /// while "Extreme=3" gives -1 because "extreme" does not parse as a number.
        /// </summary>
        private int FindIndexOfKeyword(string specialText, string keyword)
        {
            #region Initialization
            Int32 nReturnValue = -1;
            Int32 nValue = 0;
            string tempString = string.Empty;
            string equalToString = string.Empty;
            string equalToString2 = string.Empty;
            string positionString = string.Empty;

            // IsNullOrWhiteSpace also covers null and empty, so blank input yields -1 here.
            if ((string.IsNullOrEmpty(specialText)) || (string.IsNullOrWhiteSpace(specialText)))
            {
                return nReturnValue;
            }

            if ((string.IsNullOrEmpty(keyword)) || (string.IsNullOrWhiteSpace(keyword)))
            {
                return nReturnValue;
            }
            tempString = keyword.ToLower();
            List<string> pTokens = new List<string>();
            Norrano.Utilities.StringToken.Split(specialText, ",", ref pTokens);

            if (pTokens.Count == 0)
            {
                return nReturnValue;
            }
            #endregion

            #region Tasks
            foreach (var token in pTokens)
            {
                equalToString = token.ToLower();

                // This is a substring match on lowercased text, so "SuperExtreme" also matches
                // "extreme". Only the first matching token is considered.
                if (equalToString.IndexOf(tempString) != -1)
                {
                    equalToString2 = equalToString;
                    break;
                }
                else
                {
                    continue;
                }
            }

            if ((string.IsNullOrEmpty(equalToString2)) || (string.IsNullOrWhiteSpace(equalToString2)))
            {
                return nReturnValue;
            }

            List<string> pEqualToTokens = new List<string>();
            // Fewer than two parts, such as a token with no "=", gives -1.
            Norrano.Utilities.StringToken.Split(equalToString2, "=", ref pEqualToTokens);

            if (pEqualToTokens.Count < 2)
            {
                return nReturnValue;
            }

            positionString = pEqualToTokens[0];

            if ((string.IsNullOrEmpty(positionString)) || (string.IsNullOrWhiteSpace(positionString)))
            {
                return nReturnValue;
            }

            // A number that does not parse leaves the -1 result in place.
            if (Int32.TryParse(positionString, out nValue))
            {
                nReturnValue = nValue;
            }
            #endregion

            return nReturnValue;
        }
        #endregion // End of Virtual Common Methods

        #endregion // End of Virtual Methods

        #endregion
    }
}
