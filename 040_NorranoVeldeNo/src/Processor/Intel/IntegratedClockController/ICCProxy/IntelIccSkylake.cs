using System;
using System.Collections.Generic;
using System.ComponentModel;

using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.ClockGenerators;

using Interop.IccProxy;
using Norrano.Maths;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    /// <summary>
    /// Implements <see cref="IntelIccSkylake"/> class.
    /// </summary>
    internal class IntelIccSkylake : IntelIcc
    {
        /// <summary>
        /// Easy setup table management object.
        /// </summary>
        private EasySetupTableManagement m_easySetupMgr = null;

        /// <summary>
        /// Programmable clock buffer management object.
        /// </summary>
        private ProgrammableClockViaSMBus m_programmableClockMgr = null;


        #region 0.公共方法

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccSkylake"/> class.
        /// </summary>
        public IntelIccSkylake() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccSkylake"/> class.
        /// </summary>
        /// <param name="oEasySetupTableManager">An ez setup table management.</param>
        public IntelIccSkylake(EasySetupTableManagement oEasySetupTableManager)
        {
            // The constructor returns early, leaving Support at its default, when no clock id for
            // the base clock is found.
            SeriesChipsets oSeriesChipsets = 0;
            Int32 iClockId = -1;

            try
            {
                RetrieveClockId4BaseClock(out iClockId);

                // With no usable clock id, the object is left without Support or a disabled flag
                // being set here.
                if (iClockId == -1)
                {
                    return;
                }

                // The clock id must be set before any ICC call, because every read and write uses
                // it.
                this.BaseClockClockID = iClockId;

                if (oEasySetupTableManager != null)
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                oSeriesChipsets = 0;
                Motherboard.GetSeriesChipsets(ref oSeriesChipsets);

                // Only H170 and Q170 are enabled; all other chipsets are supported but disabled.
                this.IsClockDisabled = ((oSeriesChipsets == SeriesChipsets.Intel_H100Series) || (oSeriesChipsets == SeriesChipsets.Q170) ? false : true);
                Support = true;
                return;
            }
            catch
            {
                // Any failure clears the clock count, so later reads return early.
                this.ClockCount = 0;
                Support = false;
                IsClockDisabled = true;

                return;
            }
        }

        /// <summary>
        /// Sets the base clock.
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <param name="bRebootSystem">True to reboot system.</param>
        public override void SetBaseClock(Single clockValue, out Boolean bRebootSystem)
        {
            bRebootSystem = false;

            // Check this I/O is support or not.
            if (Support == false)
            {
                // An unsupported object throws, matching the X99 class.
                throw new NotSupportedException();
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
                    UpdateBaseClock(clockValue, out bRetVal);
                    return;
                }
            }
            catch
            {
                // Exceptions are swallowed here, so the caller only sees bRebootSystem as false.
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Determines whether [is cause system instability] [the specified clock value].
        /// </summary>
        /// <param name="clockValue">The clock value.</param>
        /// <returns><c>true</c> if [is cause system instability] [the specified clock value]; otherwise, <c>false</c>.</returns>
        public override Boolean IsCauseSystemInstability(Single clockValue)
        {
            Boolean bRetVal = false;

            // Zero returns false here instead of throwing as the other classes do.
            if (clockValue == 0)
            {
                return bRetVal;
            }

            bRetVal = CheckBclkFrequencyWithEasySetupTabele(clockValue);

            return bRetVal;
        }

        /// <summary>
        /// Determines whether [is require increase DDR voltage] [the specified voltage value].
        /// </summary>
        /// <param name="clockValue">The voltage value.</param>
        /// <returns><c>true</c> if [is require increase DDR voltage] [the specified voltage value]; otherwise, <c>false</c>.</returns>
        public override Boolean IsRequireIncreaseDdrVoltage(Single clockValue)
        {
            // Same threshold as the other classes.
            return clockValue >= 107.00f;
        }
        #endregion

        #region 1.局部操作方法

        /// <summary>
        /// Retrieves the current base clock value.
        /// </summary>
        /// <param name="pClockValue">The clock value.</param>
        /// <param name="pClockRange">The clock range.</param>
        protected override void RetrieveBaseClock(out Single pClockValue, out IccBaseClockRanges pClockRange)
        {
            Byte byClockId = 0;
            Single fFrequency = 0.0f;
            // 100 means a 1:1 ratio; it stays 100 when no external clock buffer is found.
            Single m_BaseClockRatio = 100.00f;
            Single m_Base_1 = 100.00f;

            _ICC_CLOCK_SETTINGSEx oIccclkSetting, oOIccclkDefault;
            _ICC_CLOCK_RANGES oClockRanges;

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

            byClockId = Convert.ToByte(this.BaseClockClockID);

            pClockRange = new IccBaseClockRanges();

            try
            {
                // The clock buffer object is created once and reused by both reading and writing.
                if (m_programmableClockMgr == null)
                {
                    m_programmableClockMgr = new Norrano.VeldeNo.ClockGenerators.IDT.IDT530ClockBuffer();
                }

                if (m_programmableClockMgr.IsExist() == true)
                {
                    if (!m_programmableClockMgr.IsInitialize)
                    {
                        m_programmableClockMgr.Initialize();
                    }

                    // The ratio is a percentage of the ICC clock. Example: ICC at 100.00 MHz with
                    // a ratio of 105 gives 105.00 MHz.
                    m_programmableClockMgr.GetClock(out m_BaseClockRatio);
                }

                // Retrieve the settings of current boot of system.
                if (this.m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(byClockId, out oIccclkSetting) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }
                
                // A zero frequency leaves fFrequency at 0, so the reported value is 0.
                if (oIccclkSetting.Frequency > 0)
                {
                    m_Base_1 = oIccclkSetting.Frequency;
                    fFrequency = m_Base_1 / VAL_MEGA;
                }

                m_Base_1 = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                // The value is reported before the default and range calls, so a later failure
                // still returns it.
                pClockValue = ((m_Base_1 * m_BaseClockRatio) / 100);

                // Retrieve the default value of next boot of system.
                if (this.m_iccProxyClockManipulater.IccLibGetDefaultBootSettingsEx(byClockId, out oOIccclkDefault) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }

                // Retrieve the clock ranges.
                if (this.m_iccProxyClockManipulater.IccLibGetClockRanges(byClockId, out oClockRanges) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                {
                    return;
                }

                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;

                if (oClockRanges.FrequencyMax > 0)
                {
                    fFrequency = BasicMath.Division(oClockRanges.FrequencyMax, VAL_MEGA);
                    pClockRange.FrequencyMax = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

                if (oClockRanges.FrequencyMin > 0)
                {
                    fFrequency = BasicMath.Division(oClockRanges.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

                if (oOIccclkDefault.Frequency > 0)
                {
                    fFrequency = BasicMath.Division(oOIccclkDefault.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (Single)Math.Round(fFrequency, 2, MidpointRounding.AwayFromZero);
                }

            }
            catch
            {
                // After an exception, everything reports a flat 100 MHz with a precision of 1
                // instead of zeros.
                pClockValue = 100;

                pClockRange.FrequencyDefault = 100;
                pClockRange.FrequencyMax = 100;
                pClockRange.FrequencyMin = 100;

                pClockRange.Precision = 1;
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
            UInt32 _uiFrequency = 0;
            _ICC_CLOCK_SETTINGSEx oIccclkSetting;
            byte ClockId = 0;

            bRebootSystem = false;

            if (clockValue == 0)
            {
                return;
            }

            // Rechecked here because, unlike the older classes, this method is also protected
            // against being called directly.
            if (Support == false) 
            { 
                return;
            }

            if (this.ClockCount == 0)
            {
                return;
            }

            if (this.IsClockDisabled == true)
            {
                return;
            }


            ClockId = Convert.ToByte(this.BaseClockClockID);

            try
            {
                if (m_programmableClockMgr == null)
                {
                    m_programmableClockMgr = new Norrano.VeldeNo.ClockGenerators.IDT.IDT530ClockBuffer();
                }

                // With an external buffer present, the ICC clock stays untouched and only the
                // buffer ratio changes.
                if (m_programmableClockMgr.IsExist() == true)
                {
                    Single m_BaseClockHz = 100.00f;
                    Single m_BaseClockRatio = 100.00f;

                    // Retrieve the settings of current boot of system.
                    if (this.m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(ClockId, out oIccclkSetting) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                    {
                        return;
                    }
                    if (oIccclkSetting.Frequency > 0)
                    {
                        // Falls back to 100 MHz when the ICC reports zero, so the division below
                        // never divides by zero.
                        m_BaseClockHz = oIccclkSetting.Frequency / VAL_MEGA;
                    }

                    // Example: a 105 MHz target on a 100 MHz ICC clock gives a ratio of 105.
                    m_BaseClockRatio = (clockValue / m_BaseClockHz) * 100;

                    if (!m_programmableClockMgr.IsInitialize)
                    {
                        m_programmableClockMgr.Initialize();
                    }

                    m_programmableClockMgr.SetClock(m_BaseClockRatio);
                }
                else
                {
                    // No buffer-mode scaling applies on this path. Convert.ToUInt32 throws for
                    // negative or oversized values, and that throw is swallowed below.
                    _uiFrequency = Convert.ToUInt32(clockValue * VAL_MEGA);

                    // Retrieve the settings of current boot of system.
                    if (this.m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(ClockId, out oIccclkSetting) != _ICC_LIB_STATUS.ICC_LIB_SUCCESS)
                    {
                        return;
                    }

                    // Compares against Frequency but writes UserFrequency, so the two fields are
                    // treated separately.
                    if (oIccclkSetting.Frequency == _uiFrequency)
                    {
                        return;
                    }

                    oIccclkSetting.UserFrequency = _uiFrequency;

                    // The returned status is ignored.
                    m_iccProxyClockManipulater.IccLibSetCurrentClockSettingsEx(ClockId, oIccclkSetting);
                }
            }
            catch
            {
                // Every failure, including a throw from the clock buffer, is swallowed and nothing
                // reaches the caller.
                bRebootSystem = false;
            }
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

            if (_pIccBaseClockRanges == null)
            {
                return _bRetVal;
            }

            // Calculate the value of differences.
            Single _fTmp = Math.Abs((Single)(clockValue - _fClockValue));

            // Bands here are the level ±5, wider than on the older chipsets.
            if ((clockValue >= (VAL_BCLKLEVEL1 - 5)) && (clockValue <= (VAL_BCLKLEVEL1 + 5)))//95-105
            {
                if (_fClockValue >= (VAL_BCLKLEVEL2 - 5))//120
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL2 - 5)) && (clockValue <= (VAL_BCLKLEVEL2 + 5)))//120/130
            {
                if (_fClockValue <= (VAL_BCLKLEVEL1 + 5) || (_fClockValue >= (VAL_BCLKLEVEL3 - 5)))//105 161
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL3 - 5)) && (clockValue <= (VAL_BCLKLEVEL3 + 5)))//161/171
            {
                if (_fClockValue <= (VAL_BCLKLEVEL2 + 5) || (_fClockValue >= (VAL_BCLKLEVEL4 - 5)))//130 245
                {
                    _bFlag_1 = true;
                }
            }
            else if ((clockValue >= (VAL_BCLKLEVEL4 - 5)) && (clockValue <= (VAL_BCLKLEVEL4 + 5)))//245/255
            {
                if (_fClockValue <= (VAL_BCLKLEVEL3 + 5))//171
                {
                    _bFlag_1 = true;
                }
            }


            // Check flexible pcu ratio is 7.
            _bFlag_2 = ((_pIntelCpuRatio.FlexRatio == 7) ? true : false);

            // A change needs to be at least 5 away, meet the band rule, and have a flex ratio of
            // 7.
            _bRetVal = (((_fTmp >= 5) && (_bFlag_1)) ? _bFlag_2 : false);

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
                RetrieveBaseClockInEasySetupTable(out _fDefVal);
                // A gap of more than 5 goes to the setup table and needs a reboot; a gap of
                // exactly 5 is applied live.
                bRetVal = ((Math.Abs(_fDefVal - clockValue) > 5) ? true : false);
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
            List<TuningConfigData> _tStructList = new List<TuningConfigData>();
            List<SaveTunningConfigData> _tSetData = new List<SaveTunningConfigData>();


            UInt32 _uiValue = 0;


            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            try
            {
                bRebootSystem = false;

                // Get the data from easy setup table.
                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref _tStructList);

                // Hundredths plus one. Example: 100.00 → 10001.
                _uiValue = Convert.ToUInt32(clockValue * 100);

                _uiValue = _uiValue + 1;

                // Assumes at least one entry; an empty list throws, and SetBaseClock swallows it.
                TuningConfigData _tStruct = _tStructList[0];
                SaveTunningConfigData _cTmpData = new SaveTunningConfigData();
                    _cTmpData.ApplicationId = _tStruct.ApplicationId;
                    _cTmpData.CurrentValue = _uiValue;
                    _cTmpData.IsEditable = _tStruct.IsEditable;
                    _cTmpData.Type = _tStruct.Type;

                _tSetData.Add(_cTmpData);

                // Set the data to easy setup table.
                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref _tSetData);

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

            try
            {
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = EasySetupTableManagement.Instance;
                }

                // Get the configure table of BCLK.
                m_easySetupMgr.GetBaseClock(out oStruct);

                // Get the default value of BCLK.
                _fMidVal = oStruct.CurrentValue > 0 ? oStruct.CurrentValue : oStruct.DefaultValue;
                _fPrecision = oStruct.ValueRanges[0].Precision;
                // Example: 10501 with a precision of 100 gives 105.01 MHz.
                _fRetVal = (Single)(_fMidVal / _fPrecision);

                clockValue = _fRetVal;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
