/*
 * Handles base-clock changes on X99 chipsets, choosing between a live update through the ICC
 * library and a change stored in the setup table that needs a reboot. The constructor runs after
 * IntelIcc's, keeps a given EasySetupTable and replaces the Support and IsClockDisabled values set
 * there. SetBaseClock and IsCauseSystemInstability both call
 * CheckBclkFrequencyWithEasySetupTabele, which compares the request with the clock stored in the
 * setup table. A difference of more than 3 goes to the table; a smaller one goes to
 * UpdateBaseClock.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;
using Norrano.Utilities;
using Interop.IccProxy;

namespace Norrano.VeldeNo.Processor.Intel
{
    internal class IntelIccHaswellE : IntelIcc
    {
        /// <summary>
        /// Stays null until a constructor receives one, or until a check or table update creates
        /// one.
        /// </summary>
        private EasySetupTable m_easySetupMgr = null;

        public IntelIccHaswellE() : this(null)
        {

        }

        public IntelIccHaswellE(EasySetupTable oEasySetupTableManager)
        {
            if (oEasySetupTableManager != null)
            {
                m_easySetupMgr = oEasySetupTableManager;
            }

            try
            {
                SeriesChipsets eChipset = 0;

                Motherboard.GetSeriesChipsets(ref eChipset);

                // Any chipset other than Intel_X99Series disables the clock, and Support is true
                // whenever the chipset query does not throw.
                IsClockDisabled = !(eChipset == SeriesChipsets.Intel_X99Series);
                Support = true;
            }
            catch
            {
                Support = false;
                IsClockDisabled = true;
            }
        }

        #region Public Methodes

        #region Override

        /// <summary>
        /// Throws NotSupportedException when unsupported and returns with no reboot when the clock
        /// is disabled. With 100.00 stored in the table, a request of 104 differs by 4, so it is
        /// written to the table with bRebootSystem true. A request of 102.5 differs by 2.5 and is
        /// applied live with no reboot.
        /// </summary>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (Support == false)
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
                    //Need to Reboot Flag

                    UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                }
                else
                {
                    //No Need to reboot after update
                    bool bCurrentRebootFlag = false;
                    UpdateBaseClock(clockValue, out bCurrentRebootFlag);
                }
            }
            catch
            {
                bRebootSystem = false;
                throw;
            }
        }

        /// <summary>
        /// Reports whether the change would go through the setup table; a value of 0 throws
        /// ArgumentException.
        /// </summary>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            bool bShouldReboot = false;

            if (clockValue == 0.0f)
            {
                throw new ArgumentException();
            }

            bShouldReboot = CheckBclkFrequencyWithEasySetupTabele(clockValue);

            return bShouldReboot;
        }

        /// <summary>
        /// For example, 107.0 and above report true, while 106.99 reports false.
        /// </summary>
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            return clockValue >= 107.0f;
        }

        #endregion

        #endregion

        #region Private Methodes

        /// <summary>
        /// Reports a reboot only when three things hold: the change from the live clock is at least
        /// 3, the old clock lies outside the band allowed for the requested one, and FlexRatio
        /// equals 0x07. Requests outside the bands 97–103, 122–128, 163–169 and 247–253 are never
        /// out of band, so they return false.
        /// </summary>
        private bool CheckBclkFrequencyWithIccHandle(float clockValue)
        {
            bool bShouldReboot = false;
            float fOldBclk = 0;
            IccBaseClockRanges pClockRange;

            float fDelta = 0;
            bool bIsBclkOutOfBandrage = false;
            bool bIsFlexRatioEnabled = false;
            IntelCpuRatio oCpuRatio;

            if (Support == false)
            {
                return bShouldReboot;
            }
            if (IsClockDisabled)
            {
                return bShouldReboot;
            }

            oCpuRatio = new IntelCpuRatio();

            RetrieveBaseClock(out fOldBclk, out pClockRange);

            fDelta = Math.Abs(clockValue - fOldBclk);

            if (clockValue >= 97.0f && clockValue <= 103.0f)
            {
                if (fOldBclk >= 122.0f)
                {
                    bIsBclkOutOfBandrage = true;
                }
            }
            else if (clockValue >= 122.0f && clockValue <= 128.0f)
            {
                // For example, moving from 100 to 125 is out of band, since 100 is at or below
                // 103, and the delta of 25 passes the check of 3.
                if (fOldBclk <= 103.0f || fOldBclk >= 163.0f)
                {
                    bIsBclkOutOfBandrage = true;
                }
            }
            else if (clockValue >= 163.0f && clockValue <= 169.0f)
            {
                if (fOldBclk <= 128.0f || fOldBclk >= 247.0f)
                {
                    bIsBclkOutOfBandrage = true;
                }
            }
            else if (clockValue >= 247.0f && clockValue <= 253.0f)
            {
                if (fOldBclk <= 169.0f)
                {
                    bIsBclkOutOfBandrage = true;
                }
            }

            bIsFlexRatioEnabled = oCpuRatio.FlexRatio == 0x07;

            if (fDelta >= 3.0f && bIsBclkOutOfBandrage && bIsFlexRatioEnabled)
            {
                bShouldReboot = true;
            }

            return bShouldReboot;
        }

        /// <summary>
        /// Returns true when the stored clock and the request differ by more than 3; a difference
        /// of exactly 3 stays a live update.
        /// </summary>
        private bool CheckBclkFrequencyWithEasySetupTabele(float clockValue)
        {
            bool bShouldReboot = false;
            float fOldBclk = 0;
            float fDelta = 0;

            try
            {
                // Creates the setup-table manager when none exists yet. A throw from the setup
                // table is caught below and gives false, which means a live update.
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = new EasySetupTable();
                }
                RetrieveBaseClockInEasySetupTable(out fOldBclk);

                fDelta = Math.Abs(fOldBclk - clockValue);

                if (fDelta > 3.0f)
                {
                    bShouldReboot = true;
                }
            }
            catch
            {
                bShouldReboot = false;
            }

            return bShouldReboot;
        }

        /// <summary>
        /// Writes the request into the first BCLK entry of the setup table, copying that entry's
        /// id, editability and type. The value is the clock times 100 plus 1, so 125.0 becomes
        /// 12501. bRebootSystem turns true only after SetData returns. An empty BCLK list makes
        /// pTuningConfigDatas[0] throw, and the catch rethrows it.
        /// </summary>
        private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            List<TuningConfigData> pTuningConfigDatas = new List<TuningConfigData>();
            List<SaveTunningConfigData> pSaveTuningConfigDatas = new List<SaveTunningConfigData>();
            UInt32 ui32NewValue = 0;

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = new EasySetupTable();
            }

            try
            {
                bRebootSystem = false;

                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref pTuningConfigDatas);

                ui32NewValue = Convert.ToUInt32(clockValue * 100.0f);
                ui32NewValue += 1;

                TuningConfigData oTuningConfigData = pTuningConfigDatas[0];
                SaveTunningConfigData oSaveTuningConfigData = new SaveTunningConfigData();
                oSaveTuningConfigData.ApplicationId = oTuningConfigData.ApplicationId;
                oSaveTuningConfigData.CurrentValue = ui32NewValue;
                oSaveTuningConfigData.IsEditable = oTuningConfigData.IsEditable;
                oSaveTuningConfigData.Type = oTuningConfigData.Type;

                pSaveTuningConfigDatas.Add(oSaveTuningConfigData);

                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref pSaveTuningConfigDatas);

                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the stored clock as CurrentValue, or as DefaultValue when CurrentValue is 0,
        /// divided by the first range's Precision; 10000 with Precision 100 gives 100.0.
        /// m_easySetupMgr must be set before this call, and errors are rethrown.
        /// </summary>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            TuningConfigData oTuningConfigData;
            float fValue = 0.0f;
            float fPrecision = 0.0f;
            float fTemp = 0.0f;

            clockValue = 0.0f;

            try
            {
                m_easySetupMgr.GetBaseClock(out oTuningConfigData);

                fValue = oTuningConfigData.CurrentValue > 0 ? oTuningConfigData.CurrentValue : oTuningConfigData.DefaultValue;
                fPrecision = oTuningConfigData.ValueRanges[0].Precision;

                fTemp = fValue / fPrecision;

                clockValue = fTemp;
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
