using System;
using System.Collections.Generic;
using System.ComponentModel;

using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Ratio;

using Interop.IccProxy;
using Norrano.Maths;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    /// <summary>
    /// Implements <see cref="IntelIccHaswellE"/> class.
    /// </summary>
    internal class IntelIccHaswellE : IntelIcc
    {
        /// <summary>
        /// Easy setup table management object.
        /// </summary>
        private EasySetupTableManagement m_easySetupMgr = null;


        #region 0.公共方法

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHaswellE"/> class.
        /// </summary>
        public IntelIccHaswellE() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIccHaswellE"/> class.
        /// </summary>
        /// <param name="oEasySetupTableManager">An ez setup table management.</param>
        public IntelIccHaswellE(EasySetupTableManagement oEasySetupTableManager)
        {
            // The manager may stay null; UpdateBaseClockInEasySetupTable and
            // RetrieveBaseClockInEasySetupTable fall back to the shared instance.
            if (oEasySetupTableManager != null)
            {
                m_easySetupMgr = oEasySetupTableManager;
            }

            try
            {
                SeriesChipsets oSeriesChipsets = 0;

                Motherboard.GetSeriesChipsets(ref oSeriesChipsets);
                // Only X99 is enabled; other chipsets stay supported but every set is skipped.
                this.IsClockDisabled = !((oSeriesChipsets == SeriesChipsets.Intel_X99Series) ? true : false);
                Support = true;
                return;
            }
            catch
            {
                // Detection failure makes SetBaseClock throw NotSupportedException.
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
                // Unlike the Z97 class, an unsupported object throws here instead of returning
                // quietly.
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
                // Cleared before rethrowing, so a failed table write never requests a reboot.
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
            if (clockValue == 0)
            {
                // Zero is rejected before the table lookup.
                throw new ArgumentException();
            }

            return CheckBclkFrequencyWithEasySetupTabele(clockValue);
        }

        /// <summary>
        /// Determines whether [is require increase DDR voltage] [the specified voltage value].
        /// </summary>
        /// <param name="clockValue">The voltage value.</param>
        /// <returns><c>true</c> if [is require increase DDR voltage] [the specified voltage value]; otherwise, <c>false</c>.</returns>
        public override Boolean IsRequireIncreaseDdrVoltage(Single clockValue)
        {
            // Same fixed threshold as the other chipset classes.
            return clockValue >= 107.00f;
        }
        #endregion

        #region 1.局部操作方法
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

            // The range is null only when the object is unsupported or has no clocks, and in that
            // case no comparison is possible.
            if (_pIccBaseClockRanges == null)
            {
                return _bRetVal;
            }

            // Calculate the value of differences.
            Single _fTmp = Math.Abs((Single)(clockValue - _fClockValue));

            // Bands are the level ±3, and a neighbouring-band move does not count, the same rule
            // as in the Z97 class.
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

            // A change is flagged only when it is at least 3 away, the band rule holds, and the
            // flex ratio is 7.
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
                RetrieveBaseClockInEasySetupTable(out _fDefVal);
                // A gap of exactly 3 stays on the live path; a failed lookup also returns false.
                bRetVal = ((Math.Abs(_fDefVal - clockValue) > 3) ? true : false);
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
            List<TuningConfigData> _tStruct = new List<TuningConfigData>();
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
                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref _tStruct);

                // Hundredths plus one. Example: 102.50 → 10250 + 1 = 10251.
                _uiValue = Convert.ToUInt32(clockValue * 100);

                _uiValue = _uiValue + 1;

                // Throws if GetData returned an empty list; the exception reaches the caller.
                TuningConfigData _tIterm = _tStruct[0];
                SaveTunningConfigData _cTmpData = new SaveTunningConfigData();
                _cTmpData.ApplicationId = _tIterm.ApplicationId;
                _cTmpData.CurrentValue = _uiValue;
                _cTmpData.IsEditable = _tIterm.IsEditable;
                _cTmpData.Type = _tIterm.Type;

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
                // Divides by the precision of the first range entry; if that entry is missing, the
                // call throws and the caller treats the change as live.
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
