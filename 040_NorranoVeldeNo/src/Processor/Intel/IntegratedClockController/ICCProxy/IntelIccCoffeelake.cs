/*
 * Extends IntelIcc with two other routes for the base clock besides the ICC library: a
 * programmable SMBus clock (an IDT530ClockBuffer) and the BCLK entry in the easy setup table.
 * SetBaseClock compares the request with the table's BCLK. A gap of more than 5 MHz is written to
 * the table and reports that a reboot is needed. Otherwise UpdateBaseClock applies the value live,
 * through the clock buffer when one exists or else through the library's extended settings.
 * RetrieveBaseClock scales the library reading by the buffer's clock relative to 100. The table
 * manager falls back to EasySetupTableManagement.Instance when none was given.
 */
using System;
using Interop.IccProxy;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.Utilities;
using Norrano.Maths;
using Norrano.VeldeNo.Processor.Intel.Ratio;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy
{
    internal class IntelIccCoffeelake : IntelIcc
    {
        /// <summary>
        /// Null until it is passed in or the table is first used, when it becomes
        /// EasySetupTableManagement.Instance.
        /// </summary>
        EasySetupTableManagement m_easySetupMgr = null;
        /// <summary>
        /// Created on first use by RetrieveBaseClock or UpdateBaseClock and reused after that.
        /// </summary>
        ProgrammableClockViaSMBus m_programmableClockMgr = null;

        public IntelIccCoffeelake()
            : this(null)
        { }

        /// <summary>
        /// The base constructor runs first and sets ClockCount, Support and the ID. This one
        /// repeats the ID lookup and then ties IsClockDisabled to the chipset series.
        /// </summary>
        public IntelIccCoffeelake(EasySetupTableManagement oEasySetupTableManager)
            : base()
        {
            SeriesChipsets seriesChipsets = SeriesChipsets.Unknow;
            int tmpBClockClockID = -1;
            try
            {
                RetrieveClockId4BaseClock(out tmpBClockClockID);
                // Without a CPU clock ID, Support and IsClockDisabled stay as the base constructor
                // left them.
                if (tmpBClockClockID == -1)
                    return;

                BaseClockClockID = tmpBClockClockID;

                if (oEasySetupTableManager != null)
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                seriesChipsets = SeriesChipsets.Unknow;
                Motherboard.GetSeriesChipsets(ref seriesChipsets);
                // The clock is enabled only when the reported chipset series is Intel_Z300Series.
                IsClockDisabled = (seriesChipsets != SeriesChipsets.Intel_Z300Series &&
                    seriesChipsets != SeriesChipsets.Intel_Z300Series);

                // An ID is only found when ClockCount is non-zero, so reaching here means the base
                // library queries produced clocks.
                Support = true;
            }
            catch
            {
                ClockCount = 0;
                Support = false;
                IsClockDisabled = true;
            }
        }

        #region overriden methods


        /// <summary>
        /// Unlike the base class, this throws NotSupportedException when Support is false. A
        /// request more than 5 MHz from the table's BCLK is saved to the table and sets
        /// bRebootSystem true. Otherwise it is applied live and the flag stays false. Exceptions
        /// are swallowed and report false.
        /// </summary>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (false == Support)
            {
                throw new NotSupportedException();
            }

            if (IsClockDisabled)
            {
                return;
            }

            try
            {
                if (CheckBclkFrequencyWithEasySetupTabele(clockValue))
                {
                    UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                }
                else
                {
                    // The live path's own flag is discarded, so callers always see false on this
                    // branch.
                    bool bNotReboot = false;
                    UpdateBaseClock(clockValue, out bNotReboot);
                }
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// True only when the table's BCLK and clockValue differ by more than 5 MHz; a zero input
        /// or any table error gives false.
        /// </summary>
        public override bool IsCauseSystemInstability(
            float clockValue)
        {
            bool bIsNeedWarning = false;
            if (clockValue == 0)
                return bIsNeedWarning;

            bIsNeedWarning = CheckBclkFrequencyWithEasySetupTabele(clockValue);

            return bIsNeedWarning;
        }

        /// <summary>
        /// Compared in MHz: 107 and above gives true, while 106.99 gives false.
        /// </summary>
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            return clockValue >= 107;
        }

        /// <summary>
        /// Follows the base steps but uses the Ex settings calls and scales the current value by
        /// the clock buffer's reading over 100. For example, a library value of 125.00 and a buffer
        /// reading of 102 give 127.5. Without a buffer, valueSysBase stays 100 and no scaling
        /// happens.
        /// </summary>
        protected override void RetrieveBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            var pIccCs = new _ICC_CLOCK_SETTINGSEx();
            var pIccCurrentCs = new _ICC_CLOCK_SETTINGSEx();
            var clockRanges = new _ICC_CLOCK_RANGES();
            byte bClockID = 0;

            // default in unit MHz
            float valueClockFreq = 0.0f;

            // default
            float valueSysBase = 100.0f;
            float valueBclock = 100.0f;

            // valueBclock is reset to 0 here, so a zero library frequency reports 0 in spite of
            // the 100 default above.
            bClockID = 0;
            valueClockFreq = 0.0f;
            valueBclock = 0.0f;
            pClockValue = 0.0f;
            pClockRange = null;

            if (false == Support)
            {
                return;
            }

            if (ClockCount == 0)
            {
                return;
            }

            bClockID = Convert.ToByte(BaseClockClockID);

            pClockRange = new IccBaseClockRanges();

            try
            {

                if (m_programmableClockMgr == null)
                {
                    m_programmableClockMgr = new IDT530ClockBuffer();
                }

                // The buffer is initialised only once, and only when it exists.
                if (m_programmableClockMgr.IsExist())
                {
                    if (!m_programmableClockMgr.IsInitialize)
                    {
                        m_programmableClockMgr.Initialize();
                    }
                    m_programmableClockMgr.GetClock(out valueSysBase);
                }

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClockID, out pIccCurrentCs))
                {
                    return;
                }
                if (pIccCurrentCs.Frequency > 0)
                {
                    valueClockFreq = pIccCurrentCs.Frequency;
                    valueBclock = valueClockFreq / VAL_MEGA;
                }
                float currentValue = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                pClockValue = currentValue * valueSysBase / 100;

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetDefaultBootSettingsEx(bClockID, out pIccCs))
                {
                    return;
                }

                if (_ICC_LIB_STATUS.IClibSUCCESS !=
                    m_iccProxyClockManipulater.IccLibGetClockRanges(bClockID, out clockRanges))
                {
                    return;
                }

                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;
                if (clockRanges.FrequencyMax > 0)
                {
                    valueBclock = BasicMath.Division(clockRanges.FrequencyMax, VAL_MEGA);
                    pClockRange.FrequencyMax = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }

                if (clockRanges.FrequencyMin > 0)
                {
                    valueBclock = BasicMath.Division(clockRanges.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }

                if (pIccCs.Frequency > 0)
                {
                    valueBclock = BasicMath.Division(pIccCs.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (float)Math.Round((double)valueBclock, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch
            {
                // On an exception this reports 100 everywhere with precision 1 and step 0, not the
                // zeros the base class uses.
                pClockValue = 100.0f;
                pClockRange.FrequencyDefault = 100.0f;
                pClockRange.FrequencyMax = 100.0f;
                pClockRange.FrequencyMin = 100.0f;
                pClockRange.Precision = 1;
                pClockRange.StepSize = 0.0f;
            }
        }

        /// <summary>
        /// With the clock buffer present, this sets the buffer to the request as a percentage of
        /// the current library frequency. Otherwise it writes the library's UserFrequency through
        /// the Ex call. Exceptions are swallowed here, while the base version rethrows them.
        /// </summary>
        protected override void UpdateBaseClock(float clockValue, out bool bRebootSystem)
        {
            _ICC_CLOCK_SETTINGSEx pIccCs;
            UInt32 iccValue = 0;
            byte bClockID = 0;
            bRebootSystem = false;

            if (clockValue == 0)
                return;

            if (false == Support)
            {
                return;
            }

            if (ClockCount == 0)
            {
                return;
            }

            if (IsClockDisabled)
            {
                return;
            }

            bClockID = Convert.ToByte(BaseClockClockID);

            try
            {
                if (m_programmableClockMgr == null)
                {
                    m_programmableClockMgr = new IDT530ClockBuffer();
                }

                if (m_programmableClockMgr.IsExist())
                {
                    float clockValueMHz = 100.0f;
                    float newClockValueMHz = 100.0f;

                    if (_ICC_LIB_STATUS.IClibSUCCESS != m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClockID, out pIccCs))
                    {
                        return;
                    }

                    // A library frequency that is not positive leaves 100 as the divisor.
                    if (pIccCs.Frequency > 0)
                        clockValueMHz = pIccCs.Frequency / VAL_MEGA;

                    // This is the inverse of the scaling in RetrieveBaseClock: a request of 127.5
                    // against a library value of 125 sets the buffer to 102.
                    newClockValueMHz = clockValue / clockValueMHz * 100;
                    if (!m_programmableClockMgr.IsInitialize)
                    {
                        m_programmableClockMgr.Initialize();
                    }
                    m_programmableClockMgr.SetClock(newClockValueMHz);
                }
                else
                {
                    iccValue = Convert.ToUInt32(clockValue * VAL_MEGA);
                    
                    if (_ICC_LIB_STATUS.IClibSUCCESS !=
                        m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClockID, out pIccCs))
                    {
                        return;
                    }

                    // The comparison uses Frequency while the new value is stored in
                    // UserFrequency; equal values are not written.
                    if (pIccCs.Frequency == iccValue)
                    {
                        return;
                    }

                    pIccCs.UserFrequency = iccValue;

                    m_iccProxyClockManipulater.IccLibSetCurrentClockSettingsEx(bClockID, pIccCs);
                }
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        #endregion

        #region private methods

        #region Intel ICC Handle

        /// <summary>
        /// Warns only when three things hold: the request and the current BCLK differ by at least 5
        /// MHz, the request falls in a listed band and the current value is outside that band's
        /// allowed side, and IntelCpuRatio.FlexRatio equals 7. For example, a current value of 100
        /// with a request of 125 lands in the 120–130 band with current ≤ 105 and a difference of
        /// 25, so it warns if FlexRatio is 7. Requests outside the four bands never warn.
        /// </summary>
        private bool CheckBclkFrequencyWithIccHandle(float clockValue)
        {
            bool bIsWarning = false;
            float BclkValue = 0.0f;
            IccBaseClockRanges BclkRange = null;
            IntelCpuRatio cpuManagement = null;
            bool isIccHandleIssue = false;
            bool isSupportedAndDisableFLEX = false;

            if (false == Support)
            {
                return bIsWarning;
            }

            if (IsClockDisabled)
            {
                return bIsWarning;
            }

            cpuManagement = new IntelCpuRatio();

            RetrieveBaseClock(out BclkValue, out BclkRange);

            // A null range means RetrieveBaseClock returned early for lack of Support or clocks.
            if (BclkRange == null)
                return bIsWarning;

            float diff = Math.Abs(clockValue - BclkValue);

            // The bands are 95–105, 120–130, 161–171 and 245–255 MHz; each flags a current value
            // far from that band.
            if (clockValue >= 95 && clockValue <= 105)
            {
                // Disable FLEX
                if (BclkValue >= 120)
                {
                    isIccHandleIssue = true;
                }
            }
            else if (clockValue >= 120 && clockValue <= 130)
            {
                // 120 -130
                // Disable FLEX
                if (BclkValue <= 105 || BclkValue >= 161)
                {
                    isIccHandleIssue = true;
                }
            }
            else if (clockValue >= 161 && clockValue <= 171)
            {
                // 161 - 171
                // Disable FLEX
                if (BclkValue <= 130 || BclkValue >= 245)
                {
                    isIccHandleIssue = true;
                }
            }
            else if (clockValue >= 245 && clockValue <= 255)
            {
                if (BclkValue <= 171)
                {
                    isIccHandleIssue = true;
                }
            }

            isSupportedAndDisableFLEX = cpuManagement.FlexRatio == 7;
            bIsWarning = (diff >= 5.0f && isIccHandleIssue && isSupportedAndDisableFLEX);

            return bIsWarning;
        }

        #endregion

        /// <summary>
        /// Any error reads as no instability, so the live path
        /// is used.
        /// </summary>
        private bool CheckBclkFrequencyWithEasySetupTabele(float clockValue)
        {
            bool isCauseInstabilityIssue = false;
            float BclkValue = 0.0f;

            try
            {
                RetrieveBaseClockInEasySetupTable(out BclkValue);
                // The threshold is strictly above 5: with a table value of 100, a request of 105
                // gives false and 105.5 gives true.
                isCauseInstabilityIssue = Math.Abs(BclkValue - clockValue) > 5.0f;
            }
            catch
            {
                isCauseInstabilityIssue = false;
            }

            return isCauseInstabilityIssue;
        }

        /// <summary>
        /// Writes the request into the table in hundredths plus one. It copies the ID, editability
        /// and type from the first BCLK entry and reports a reboot once SetData returns. For
        /// example, 102.5 becomes 10250 and then 10251. An empty entry list throws at cfgItems[0],
        /// and the exception is passed on to SetBaseClock.
        /// </summary>
        private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            var cfgItems = new System.Collections.Generic.List<TuningConfigData>();
            var saveItems = new System.Collections.Generic.List<SaveTunningConfigData>();
            UInt32 iccValue = 0;
            if (m_easySetupMgr == null)
                m_easySetupMgr = EasySetupTableManagement.Instance;

            try
            {
                bRebootSystem = false;
                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref cfgItems);

                iccValue = Convert.ToUInt32(clockValue * 100);
                iccValue = iccValue + 1;
                TuningConfigData newSettingItem = cfgItems[0];
                var inputItem = new SaveTunningConfigData();
                inputItem.ApplicationId = newSettingItem.ApplicationId;
                inputItem.CurrentValue = iccValue;
                inputItem.IsEditable = newSettingItem.IsEditable;
                inputItem.Type = newSettingItem.Type;

                saveItems.Add(inputItem);
                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref saveItems);
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses CurrentValue when it is positive, otherwise DefaultValue, divided by the first
        /// range's Precision; for example, 10000 with Precision 100 gives 100. Errors propagate to
        /// CheckBclkFrequencyWithEasySetupTabele, which treats them as no instability.
        /// </summary>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            TuningConfigData ConfigData;
            float value = 0;
            float precise = 0;
            clockValue = 0.0f;

            try
            {
                if (m_easySetupMgr == null)
                    m_easySetupMgr = EasySetupTableManagement.Instance;
                m_easySetupMgr.GetBaseClock(out ConfigData);

                float rValue = ConfigData.CurrentValue > 0 ? ConfigData.CurrentValue : ConfigData.DefaultValue;
                precise = ConfigData.ValueRanges[0].Precision;
                value = rValue / precise;

                clockValue = value;
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
