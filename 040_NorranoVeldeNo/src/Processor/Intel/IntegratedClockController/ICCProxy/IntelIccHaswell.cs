using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Interop.IccProxy;
using Norrano.Maths;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    /// <summary>
    /// Implements <see cref="IntelIccHaswell"/> class.
    /// </summary>
    internal class IntelIccHaswell : IntelIcc
    {
        /// <summary>
        /// Model-specific register read by RetrieveClockBufferMode; only its two low bits are used.
        /// </summary>
        const uint MSR_PCIE_PLL_RATIO = 0x61E;

        /// <summary>
        /// Easy setup table management object.
        /// </summary>
        private EasySetupTableManagement m_easySetupMgr = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHaswell"/> class.
        /// </summary>
        public IntelIccHaswell() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHaswell"/> class.
        /// </summary>
        /// <param name="oEasySetupTableManager">An ez setup table management.</param>
        public IntelIccHaswell(EasySetupTableManagement oEasySetupTableManager)
        {
            // Result of the DMI/PEG ratio probe; the clock buffer mode is read only when this is
            // true on Z97.
            Boolean bRet = false;
            Int32 iMode = 0;
            SeriesChipsets oSeriesChipsets = 0;

            try
            {
                // Start from the default buffer mode and Z97, so a throw before the real values
                // are read still leaves both set.
                this.ClockBufferMode = (Int32)GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_0;
                this.Chipset = SeriesChipsets.Intel_Z97Series;

                // Chipset must be known before the ratio probe, because TranslateClockSetting
                // branches on it.
                Motherboard.GetSeriesChipsets(ref oSeriesChipsets);

                this.Chipset = oSeriesChipsets;
                bRet = CheckDmiOrPegRatioSupportStatus();

                // Only Z97 boards scale the clock through the buffer mode; other chipsets keep
                // GB_CLOCKBUFFER_0 and are also marked disabled below.
                if (oSeriesChipsets == SeriesChipsets.Intel_Z97Series)
                {
                    if (bRet)
                    {
                        RetrieveClockBufferMode(out iMode);
                        this.ClockBufferMode = iMode;
                    }
                }
                
                // A null manager is replaced by EasySetupTableManagement.Instance when the table
                // is first read or written.
                if (oEasySetupTableManager != null)
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                // Every chipset other than Z97 is disabled but still reported as supported, so
                // reads work while SetBaseClock returns without a change.
                this.IsClockDisabled = !(oSeriesChipsets == SeriesChipsets.Intel_Z97Series);
                this.Support = true;
            }
            catch
            {
                // Any failure in detection leaves the object unsupported with no clocks, so later
                // reads and writes return early.
                this.ClockCount = 0;
                this.Support = false;
                IsClockDisabled = true;
            }
        }

        /// <summary>
        /// Gets the clock buffer mode.
        /// </summary>
        /// <value>The clock buffer mode.</value>
        public Int32 ClockBufferMode
        {
            get; protected set;
        }

        /// <summary>
        /// Gets the chipset.
        /// </summary>
        /// <value>The chipset.</value>
        public SeriesChipsets Chipset
        {
            get; protected set;
        }

        /// <summary>
        /// Sets the base clock.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bRebootSystem">True to reboot system.</param>
        public override void SetBaseClock(Single clockValue, out Boolean bRebootSystem)
        {
            // Stays false unless the firmware setup table is written.
            bRebootSystem = false;

            // Check this I/O is support or not.
            if (Support == false)
            {
                return;
            }

            // Check this I/O is disable or not.
            if (this.IsClockDisabled == true)
            {
                return;
            }
            
            try
            {
                // Check that this reboot required or not
                if (CheckBclkFrequencyWithEasySetupTabele(clockValue) == true)
                {
                    UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    return;
                }
                else
                {
                    Boolean bRetVal = false;
                    // The live path never asks for a reboot, so its out flag is discarded.
                    UpdateBaseClock(clockValue, out bRetVal);
                    return;
                }
            }
            catch
            {
                // The out flag is cleared before rethrowing, so callers never see a stale reboot
                // request.
                bRebootSystem = false;
                throw;
            }
        }
        
        /// <summary>
        /// Determines whether [is cause system instability] [the specified clock value].
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns><c>true</c> if [is cause system instability] [the specified clock value]; otherwise, <c>false</c>.</returns>
        public override Boolean IsCauseSystemInstability(Single clockValue)
        {
            // Zero is rejected here, while UpdateBaseClock treats zero as a silent no-op.
            if (clockValue == 0)
            {
                throw new ArgumentException();
            }

            // "Unstable" here means the same thing as "needs the setup table and a reboot".
            return CheckBclkFrequencyWithEasySetupTabele(clockValue);
        }

        /// <summary>
        /// Determines whether [is require increase DDR voltage] [the specified voltage value].
        /// </summary>
        /// <param name="clockValue">The voltage value.</param>
        /// <returns><c>true</c> if [is require increase DDR voltage] [the specified voltage value]; otherwise, <c>false</c>.</returns>
        public override Boolean IsRequireIncreaseDdrVoltage(Single clockValue)
        {
            // Fixed threshold, independent of chipset and buffer mode.
            return clockValue >= 107.00f;
        }

        /// <summary>
        /// Retrieves the current base clock value.
        /// </summary>
        /// <param name="pClockValue">The clock value.</param>
        /// <param name="pClockRange">The clock range.</param>
        protected override void RetrieveBaseClock(out Single pClockValue, out IccBaseClockRanges pClockRange)
        {
            Byte byClockId = 0;
            Single fFrequency = 0.0f;
            _ICC_CLOCK_SETTINGS oIccclkSetting, oOIccclkDefault;
            _ICC_CLOCK_RANGES oClockRanges;

            // Defaults returned when the object is unsupported or has no clocks: a value of 0 and
            // a null range.
            pClockValue = 0;
            pClockRange = null;

            // Check this I/O is support or not.
            if (Support == false)
            {
                return;
            }

            // Check that exist any clock or not.
            if (this.ClockCount == 0)
            {
                return;
            }

            // Convert.ToByte throws OverflowException if the id is outside 0-255; that throw
            // happens before the try block.
            byClockId = Convert.ToByte(BaseClockClockID);
            pClockRange = new IccBaseClockRanges();

            try
            {
                // Retrieve the settings of current boot of system.
                if (this.m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(byClockId, out oIccclkSetting) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    // If a library call fails, the values already filled in are kept and the rest
                    // stay at zero.
                    return;
                }
                
                // The library reports hertz; this overload turns that into megahertz and applies
                // the buffer-mode divisor.
                pClockValue = TranslateClockSetting(oIccclkSetting.Frequency);

                // Retrieve the default value of next boot of system.
                if (this.m_iccProxyClockManipulater.IccLibGetDefaultBootSettings(byClockId, out oOIccclkDefault) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }

                // Retrieve the clock ranges.
                if (this.m_iccProxyClockManipulater.IccLibGetClockRanges(byClockId, out oClockRanges) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }

                // Two decimal places in 0.01 MHz steps, matching the rounding below.
                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;

                // A limit that is zero or missing keeps its default of 0 rather than being
                // divided.
                if (oClockRanges.FrequencyMax > 0)
                {
                    fFrequency = BasicMath.Division(oClockRanges.FrequencyMax, VAL_MEGA);
                    // Example: 100004999 Hz / VAL_MEGA rounds to 100.00; 100005000 Hz rounds to
                    // 100.01.
                    pClockRange.FrequencyMax = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

                if (oClockRanges.FrequencyMin > 0)
                {
                    fFrequency = BasicMath.Division(oClockRanges.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

                // This default comes from the next-boot settings, not the current ones.
                if (oOIccclkDefault.Frequency > 0)
                {
                    fFrequency = BasicMath.Division(oOIccclkDefault.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

            }
            catch
            {
                // After an exception the range is returned with every field at zero, never null.
                pClockValue = 0;

                pClockRange.FrequencyDefault = 0;
                pClockRange.FrequencyMax = 0;
                pClockRange.FrequencyMin = 0;

                pClockRange.Precision = 0;
                pClockRange.StepSize = 0;

                return;
            }
        }

        /// <summary>
        /// Updates the base clock.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bRebootSystem">True to reboot system.</param>
        protected override void UpdateBaseClock(Single clockValue, out Boolean bRebootSystem)
        {
            uint _uiFrequency = 0;
            _ICC_CLOCK_SETTINGS oIccclkSetting;
            byte ClockId = 0;

            bRebootSystem = false;

            // Zero is ignored; TranslateClockSetting would also turn it into 0 Hz.
            if (clockValue == 0)
            {
                return;
            }

            ClockId = Convert.ToByte(this.BaseClockClockID);

            try
            {
                // Converted with the buffer-mode divisor, so the hertz value written can differ
                // from clockValue × 10^6.
                _uiFrequency = TranslateClockSetting(clockValue);

                // Retrieve the settings of current boot of system.
                if (this.m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(ClockId, out oIccclkSetting) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }
                
                // No write is made when the hardware already runs at the requested frequency.
                if (oIccclkSetting.Frequency == _uiFrequency)
                {
                    return;
                }

                // The other fields read from the current settings are sent back unchanged; only
                // the frequency is replaced.
                oIccclkSetting.Frequency = _uiFrequency;

                // The returned status is not checked, so a refused write is not reported to the
                // caller.
                m_iccProxyClockManipulater.IccLibSetCurrentClockSettings(ClockId, oIccclkSetting);
            }
            catch
            {
                bRebootSystem = false;
                throw;
            }
        }
        
        /// <summary>
        /// Check DMI/PEG ratio support status
        /// </summary>
        /// <returns>True if support, false otherwise</returns>
        private Boolean CheckDmiOrPegRatioSupportStatus()
        {
            Boolean _bRetVal = false;

            try
            {
                // The address must be written to the first port before the dword is read from the
                // second; another port access in between would change what is read.
                NativeYccMethodWrapper.gb_outpd(0xcf8, 0x800000e4);
                // The probe counts as supported only when this single bit reads as zero; any I/O
                // exception counts as unsupported.
                if ((NativeYccMethodWrapper.gb_inpd(0xcfc) & 0x00040000) == 0x00)
                {
                    _bRetVal = true;
                }
            }
            catch
            {
                _bRetVal = false;
            }

            return _bRetVal;
        }

        /// <summary>
        /// Retrieve the clock buffer mode status
        /// </summary>
        /// <param name="pMode">0 for default, 1 for x1.33 mode, 2 for x0.8 mode</param>
        private void RetrieveClockBufferMode(out Int32 pMode)
        {
            UInt64 ullMSRValue = 0, ullMSRValueInDMI_RC = 0, ullRatioInMsr = 0;

            try
            {
                // Compares the two-bit ratio in the MSR with the two-bit field read over the
                // ports; which value is larger selects the mode.
                NativeYccMethodWrapper.ReadMSR(MSR_PCIE_PLL_RATIO, out ullMSRValue);
                ullRatioInMsr = ullMSRValue & 0x00000003;

                // Same address-then-data order as in CheckDmiOrPegRatioSupportStatus.
                NativeYccMethodWrapper.gb_outpd(0xcf8, 0x8000b060);
                ullMSRValue = NativeYccMethodWrapper.gb_inpd(0xcfc);
                ullMSRValueInDMI_RC = ullMSRValue & 0x00000003;

                // Equal fields mean no scaling, a larger MSR value means mode 1, and a smaller one
                // means mode 2.
                if (ullRatioInMsr == ullMSRValueInDMI_RC)
                {
                    pMode = (Int32)GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_0;
                }
                else if (ullRatioInMsr > ullMSRValueInDMI_RC)
                {
                    pMode = (Int32)GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_1;
                }
                else
                {
                    pMode = (Int32)GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_2;
                }
            }
            catch
            {
                // Any read failure falls back to the unscaled mode.
                pMode = (Int32)GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_0;
                return;
            }
        }

        /// <summary>
        /// Translate the clock setting by parameter.
        /// </summary>
        /// <param name="sourceClockValue">The source clock value.</param>
        /// <returns>The result of translation.</returns>
        private UInt32 TranslateClockSetting(Single sourceClockValue)
        {
            UInt32 _uiRetVal = 0u;
            Double m_Value_1 = 0;

            // Zero maps to 0 Hz without any division.
            if (sourceClockValue == 0)
            {
                return _uiRetVal;
            }

            // On any chipset other than Z97, m_Value_1 stays 0, so every non-zero input turns into
            // 0 Hz.
            if (this.Chipset == SeriesChipsets.Intel_Z97Series)
            {
                switch ((GB_CLOCKBUFFER_MODE)this.ClockBufferMode)
                {
                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_0:
                        m_Value_1 = sourceClockValue;
                        break;

                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_1:
                        // Example in mode 1: 133 MHz / 1.33 = 100, which gives 100000000 Hz.
                        m_Value_1 = (Double)sourceClockValue / 1.33;
                        break;
                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_2:
                        // Example in mode 2: 80 MHz / 0.8 = 100, which gives 100000000 Hz.
                        m_Value_1 = (Double)sourceClockValue / 0.8;
                        break;
                    default:
                        m_Value_1 = sourceClockValue;
                        break;
                }
            }
            // Convert.ToUInt32 rounds to the nearest integer, with ties to even, and throws
            // OverflowException above about 4294 MHz or for a negative result.
            _uiRetVal = Convert.ToUInt32(m_Value_1 * 1000000.0);

            return _uiRetVal;
        }

        /// <summary>
        /// Translate the UInt32 clock value to Float clock value.
        /// </summary>
        /// <param name="sourceClockValue">The source clock value.</param>
        /// <returns>The result of translation.</returns>
        private Single TranslateClockSetting(UInt32 sourceClockValue)
        {
            Single _fRetVal = 0;
            Double _fMidVal_1 = 0, _fMidVal_2 = 0;

            if (sourceClockValue == 0)
            {
                return _fRetVal;
            }

            // The value is rounded to 0.01 MHz before the mode factor is applied, so a scaled
            // result can carry more decimals.
            _fMidVal_1 = (Single)Math.Round(Convert.ToSingle(sourceClockValue) / 1000000.0, 2, MidpointRounding.AwayFromZero);

            // Outside Z97 this always returns 0, because _fMidVal_2 is never assigned.
            if (this.Chipset == SeriesChipsets.Intel_Z97Series)
            {
                switch ((GB_CLOCKBUFFER_MODE)this.ClockBufferMode)
                {
                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_0:
                        _fMidVal_2 = _fMidVal_1;
                        break;

                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_1:
                        // This overload multiplies by the factor the one that converts to hertz
                        // divides by.
                        _fMidVal_2 = _fMidVal_1 * 1.33;
                        break;
                    case GB_CLOCKBUFFER_MODE.GB_CLOCKBUFFER_2:
                        _fMidVal_2 = _fMidVal_1 * 0.8;
                        break;
                    default:
                        _fMidVal_2 = _fMidVal_1;
                        break;
                }
            }
            _fRetVal = Convert.ToSingle(_fMidVal_2);
            return _fRetVal;
        }

        /// <summary>
        /// Check BCLK frequency that is well with current BCLK frequency or not by ICC handle .
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns>True when can be set.</returns>
        private Boolean CheckBclkFrequencyWithIccHandle(Single clockValue)
        {
            Boolean _bRetVal = false;

            Single _fClockValue = 0;
            IccBaseClockRanges _pIccBaseClockRanges = null;
            IntelCpuRatio _pIntelCpuRatio = null;

            Boolean _bFlag_1 = false;
            Boolean _bFlag_2 = false;

            // Check this I/O is support or not.
            if (Support == false)
            {
                return _bRetVal;
            }

            // Check this I/O is disable or not.
            if (this.IsClockDisabled == true)
            {
                return _bRetVal;
            }

            // New a intel CPU ratio.
            _pIntelCpuRatio = new IntelCpuRatio();

            // Retrieve the current CPU clock value.
            RetrieveBaseClock(out _fClockValue, out _pIccBaseClockRanges);

            // Calculate the value of differences.
            Single _fTmp = Math.Abs((Single)(clockValue - _fClockValue));

            // Each band is the target level ±3. A band counts only when the current clock lies in
            // a band that is not adjacent to it, or, for the middle levels, in the one above.
            if ((clockValue >= (VAL_BCLKLEVEL1 - 3)) && (clockValue <= (VAL_BCLKLEVEL1 + 3)))
            {
                if (_fClockValue >= (VAL_BCLKLEVEL2 - 3))
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL2 - 3)) && (clockValue <= (VAL_BCLKLEVEL2 + 3)))
            {
                if ((_fClockValue <= (VAL_BCLKLEVEL1 + 3)) || (_fClockValue >= (VAL_BCLKLEVEL3 - 3)))
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL3 - 3)) && (clockValue <= (VAL_BCLKLEVEL3 + 3)))
            {
                if (_fClockValue <= (VAL_BCLKLEVEL2 + 3) || (_fClockValue >= (VAL_BCLKLEVEL4 - 3)))
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL4 - 3)) && (clockValue <= (VAL_BCLKLEVEL4 + 3)))
            {
                if (_fClockValue <= (VAL_BCLKLEVEL3 + 3))
                {
                    _bFlag_1 = true;
                }
            }

            // Check flexible pcu ratio is 7.
            _bFlag_2 = ((_pIntelCpuRatio.FlexRatio == 7) ? true : false);

            // True only when the target is at least 3 away from the current clock, the band rule
            // holds, and the flex ratio is 7.
            _bRetVal = (((_fTmp >= 3) && (_bFlag_1)) ? _bFlag_2 : false);

            return _bRetVal;
        }

        /// <summary>
        /// Check BCLK frequency that is well with current BCLK frequency or not by the setting of easy setup table.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns>True when can be set.</returns>
        private Boolean CheckBclkFrequencyWithEasySetupTabele(Single clockValue)
        {
            Boolean bRetVal = false;
            Single _fDefVal = 0;
            try
            {
                // The stored value has to be decoded before comparing; if any step throws, the
                // method answers false and the live path is taken.
                RetrieveBaseClockInEasySetupTable(out _fDefVal);
                // The comparison is strict: a gap of exactly 3.00 counts as small and is applied
                // live.
                bRetVal = (((Math.Abs(_fDefVal - clockValue) > 3) )? true : false);
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Update the BCLK value
        /// </summary>
        /// <param name="clockValue">clock value.</param>
        /// <param name="bRebootSystem"><c>true</c> to reboot; otherwise.</param>
        private void UpdateBaseClockInEasySetupTable(Single clockValue, out Boolean bRebootSystem)
        {
            List<TuningConfigData> _tStructBaseClock = new List<TuningConfigData>();
            List<SaveTunningConfigData> _tSetData = new List<SaveTunningConfigData>();

            UInt32 _uiValue = 0;
            

            if (m_easySetupMgr == null)
            {
                // Lazily falls back to the shared instance when no manager was given.
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            try
            {
                bRebootSystem = false;
                
                // Get the data from easy setup table.
                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref _tStructBaseClock);

                // Stored in hundredths plus one. Example: 100.00 MHz → 10000 + 1 = 10001.
                // Convert.ToUInt32 throws for negative input.
                _uiValue = Convert.ToUInt32(clockValue * 100);
                _uiValue = _uiValue + 1;

                // Assumes GetData returned at least one entry; an empty list throws
                // ArgumentOutOfRangeException, which is rethrown.
                TuningConfigData _tStruct = _tStructBaseClock[0];
                SaveTunningConfigData _cTmpData = new SaveTunningConfigData();
                    // Only the value changes; the id, editability and type are copied from the
                    // entry that was read.
                    _cTmpData.ApplicationId = _tStruct.ApplicationId;
                    _cTmpData.CurrentValue = _uiValue;
                    _cTmpData.IsEditable = _tStruct.IsEditable;
                    _cTmpData.Type = _tStruct.Type;

                _tSetData.Add(_cTmpData);

                // Set the data to easy setup table.
                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref _tSetData);

                // Set only after SetData returns, so a failed write leaves it false.
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve the BCLK value in easy setup table
        /// </summary>
        /// <param name="clockValue">The clock value</param>
        private void RetrieveBaseClockInEasySetupTable(out Single clockValue)
        {
            TuningConfigData oStruct;
            Single _fRetVal = 0;
            Single _fMidVal = 0;
            Single _fPrecision = 0;

            clockValue = 0;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            try
            {
                // Get the configure table of BCLK.
                m_easySetupMgr.GetBaseClock(out oStruct);

                // Get the default value of BCLK.
                _fMidVal = oStruct.CurrentValue > 0 ? oStruct.CurrentValue : oStruct.DefaultValue;
                _fPrecision = oStruct.ValueRanges[0].Precision;
                // Example: a stored value of 10001 with a precision of 100 gives 100.01. Because
                // of the +1 on write, the value read back sits 0.01 above the value requested.
                _fRetVal = (Single)(_fMidVal / _fPrecision);

                clockValue = _fRetVal;
            }
            catch
            {
                throw;
            }
        }
    }
}
