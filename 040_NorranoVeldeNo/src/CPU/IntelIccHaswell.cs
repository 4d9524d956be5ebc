using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

using Microsoft.Win32;

using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Mainboard;
using Norrano.VeldeNo.DataStructure;


namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Base clock control for the Haswell platform; the clock can only be changed on a Z87 series
    /// chipset, otherwise every setter returns without effect.
    /// </summary>
    internal class IntelIccHaswell : IntelIcc
    {
        /// <summary>
        /// The key is opened in the 32-bit registry view under LocalMachine, so the value lands in
        /// the same place for 32-bit and 64-bit callers.
        /// </summary>
        private const string REG_SUBKEY_VELDENO = "SOFTWARE\\NORRANO\\VeldeNo";
        private const string REG_REBOOT_DUETO_BCLK_OVER_125_FLAG = "ICCRebootDueToBclkOver125";
        private const int VAL_FLAG_ENABLE = 1;
        private const int VAL_FLAG_DISABLE = 0;
        private const float VAL_BASE_CLOCK_OVER_125 = 125f;

        /// <summary>
        /// Created lazily by the table accessors when no manager is passed to the constructor.
        /// </summary>
        private EasySetupTable m_easySetupMgr;

        // --------------------------------------------------------------------//
        #region PublicMethods

        public IntelIccHaswell()
        {
            InitObjects(null);
        }

        public IntelIccHaswell(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }

        /// <summary>
        /// For Haswell platform, client have to refer the 'Intel Example code.pdf' to avoid the system hang.
        /// To retrieve base clock flow:
        ///   a.) Retrieve from Easy Setup table first.
        ///   b.) If the value is not there, Use ICC handle to retrieve it.
        /// To update base clock flow:
        ///   a.) Update Easy Setup table
        ///   b.) If succeed, update New base clock to current OC Software
        ///   c.) If not, use ICC handle to update.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <param name="bRebootSystem">[Output] BCLK value.(after);
        /// true means that client must do reboot action to make new configuration work.
        /// It wil write a Flag into Registry, if Reboot Due to BCLK greater than 125</param>
        public override void SetCurrentBaseClock(float clockValue, out bool bRebootSystem)
        {
            // Stays false on every path except a successful write to the setup table.
            bRebootSystem = false;

            if (this.Support == false)
            {
                throw new System.NotSupportedException();
            }

            // A disabled clock is not an error: the call returns quietly and the reboot flag is
            // left unchanged.
            if(this.IsClockDisabled)
            {
                return;
            }

            try
            {
                // The flag is cleared before any change so that a failed attempt does not leave a
                // stale reboot request behind.
                UpdateFlagRegistry(REG_SUBKEY_VELDENO, REG_REBOOT_DUETO_BCLK_OVER_125_FLAG, VAL_FLAG_DISABLE);

                // A step of more than 3 from the stored value goes through the setup table and
                // needs a reboot; smaller steps are applied directly. For example, 100 to 104 uses
                // the table, while 100 to 102 is applied at once.
                if (CheckBclkFrequencyWithEasySetupTabele(clockValue))
                {
                    UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                }
                else
                {
                    UpdateCurrentBaseClock(clockValue);
                }
            }
            catch (Exception)
            {
                bRebootSystem = false;
                throw;
            }
            finally
            {
                // This runs even when the update throws, so the flag reflects the requested value
                // and not whether the change succeeded. For example, asking for 125.0 sets it to
                // 1.
                int flag = (clockValue >= VAL_BASE_CLOCK_OVER_125 ? VAL_FLAG_ENABLE : VAL_FLAG_DISABLE);
                UpdateFlagRegistry(REG_SUBKEY_VELDENO, REG_REBOOT_DUETO_BCLK_OVER_125_FLAG, flag);
            }
        }

        /// <summary>
        /// Something wrong will cause System hang.
        /// To avoid this problem we provide this method to check whether it will cause
        /// the system instability.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <returns></returns>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            bool bCauseSystemInstabilityChanged = false;

            // Zero is rejected. Any other value, negative ones included, goes on to the table
            // comparison.
            if(clockValue == 0)
            {
                throw new System.ArgumentException();
            }

            // True means the change is large enough to be routed through the setup table, the same
            // test SetCurrentBaseClock uses.
            bCauseSystemInstabilityChanged = CheckBclkFrequencyWithEasySetupTabele(clockValue);

            return bCauseSystemInstabilityChanged;
        }

        /// <summary>
        /// Change the BCLK.
        /// Some Mainboard need to change DDR Voltage
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <returns>true, required. false, not.</returns>
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            bool bRequired = false;

            // This is a fixed threshold with no platform check. At 107.0 and above, DDR voltage is
            // reported as needing an increase.
            if (clockValue >= 107.0f)
            {
                bRequired = true;
            }

            return bRequired;
        }

        #endregion

        #region InternalDefine
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            if (oEasySetupTableManager != null)
            {
                this.m_easySetupMgr = oEasySetupTableManager;
            }
            
            SeriesChipsets chipseries = SeriesChipsets.Unknow;
            Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref chipseries);
            // Only Z87 series boards allow clock changes. An unknown chipset disables the clock.
            this.IsClockDisabled = !(chipseries == SeriesChipsets.Intel_Z87Series);
        }

        /// <summary>
        /// For Intel Haswell platform, it's recommended to check BCLK or other
        /// CPU setting then decide whether this BCLK value could be set.
        /// Otherwise, it may cause system hang.
        /// Be careful this method to decide is useless, 
        /// because ICC handle only update current configuration.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <returns>true(BCLK value could be set), false(BCLK value couldn't be set)</returns>
        private bool CheckBclkFrequencyWithIccHandle(float clockValue)
        {
            bool bCheckResult = false;
            float orgClockVal = 0.0f;
            IXTELIO_ICC_BASE_CLOCK_RANGES orgClockRange;
            IntelCpuRatio cpuRatio;
            float diffVal = 0.0f;
            bool bStableCondition1 = false;
            bool bStableCondition2 = false;

            if (this.Support == false)
            { return bCheckResult; }

            if (this.IsClockDisabled)
            { return bCheckResult; }

            cpuRatio = new IntelCpuRatio();
            // The comparison uses the live clock read through the ICC handle, not the value stored
            // in the setup table.
            RetrieveCurrentBaseClock(out orgClockVal, out orgClockRange);
            diffVal = Math.Abs(clockValue - orgClockVal);

            // Each band allows a target within ±3 of 100, 125, 167 or 250, but only when the
            // current clock is outside the neighbouring bands. For example, a target of 167 is
            // accepted from 125 or from 250, but not from 140.
            if ((clockValue >= 97) && (clockValue <= 103)
                && (orgClockVal >= 122))
            {
                //embody in the manual.
                bStableCondition1 = true;
            }
            else if ((clockValue >= 122) && (clockValue <= 128)
                && ((orgClockVal <= 103) || (orgClockVal >= 163)))
            {
                //embody in the manual.
                bStableCondition1 = true;
            }
            else if ((clockValue >= 163) && (clockValue <= 169)
                && ((orgClockVal <= 128) || (orgClockVal >= 247)))
            {
                //embody in the manual.
                bStableCondition1 = true;
            }
            else if ((clockValue >= 247) && (clockValue <= 253)
                && (orgClockVal <= 169))
            {
                //embody in the manual.
                bStableCondition1 = true;
            }

            // The second condition requires the CPU flex ratio to read exactly 0x07, whatever the
            // clock values are.
            bStableCondition2 = (cpuRatio.FlexRatio == 0x07);
            // The minimum step here is inclusive (3 or more), while the table check uses a strict
            // greater-than 3.
            bCheckResult = (diffVal >= 3) && (bStableCondition1) && (bStableCondition2);

            return bCheckResult;
        }

        /// <summary>
        /// For Intel Haswell platform, it's recommended to check BCLK or other
        /// CPU setting then decide whether this BCLK value could be set.
        /// Otherwise, it may cause system hang.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <returns></returns>
        private bool CheckBclkFrequencyWithEasySetupTabele(float clockValue)
        {
            bool bCheckResult = false;
            float orgClockVal = 0.0f;
            float diffVal = 0.0f;

            try
            {
                //A. Retrieve the old configuration.
                RetrieveBaseClockInEasySetupTable(out orgClockVal);

                // B. check the percentage value.
                diffVal = Math.Abs((orgClockVal - clockValue));
                // A difference of exactly 3.0 does not count. For example, 100 to 103 is treated
                // as a small, direct change.
                bCheckResult = (diffVal > 3.0f);
            }
            catch (System.Exception)
            {
                throw;
            }

            return bCheckResult;
        }

        /// <summary>
        /// It operator the 'Easy Setup table module';
        /// which is created by CPU OC software, and is also shared to the Process OC software.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        /// <param name="bRebootSystem">[Output] BCLK value.(after);
        /// true means that client must do reboot action to make new configuration work.</param>
        private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            List<TuningConfigData> baseClockTableItems = new List<TuningConfigData>();
            List<SaveTunningConfigData> clockConfigItems = new List<SaveTunningConfigData>();            
            uint newClockAdvIndex = 0;

            if (this.m_easySetupMgr == null)
            {
                this.m_easySetupMgr = new EasySetupTable();
            }

            try
            {
                bRebootSystem = false;

                // A. retrieve old settings.
                m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref baseClockTableItems);
                // The table stores the clock scaled by 100 plus one. For example, 125.0 is written
                // as 12501. Convert.ToUInt32 rounds to the nearest value and throws
                // OverflowException for negative results.
                newClockAdvIndex = Convert.ToUInt32(clockValue * 100);
                newClockAdvIndex += 1; //advance index 1 rank.
                
                // B. Save new settings
                TuningConfigData oldClock = baseClockTableItems[0];
                SaveTunningConfigData clockConfig = new SaveTunningConfigData();
                {
                    clockConfig.ApplicationId = oldClock.ApplicationId;
                    clockConfig.CurrentValue = newClockAdvIndex;
                    clockConfig.IsEditable = oldClock.IsEditable;
                    clockConfig.Type = oldClock.Type;

                    clockConfigItems.Add(clockConfig);
                }
                // Only the first entry's id, editability and type are carried over; a single entry
                // is written back.
                m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref clockConfigItems);

                // C. Tell the CPU OC software to decide the DDR3 configuration.
                bRebootSystem = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It operator the 'Easy Setup table module';
        /// which is created by CPU OC software, and is also shared to the Process OC software.
        /// </summary>
        /// <param name="clockValue">[Input] BCLK value.</param>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            TuningConfigData baseClockInfo;
            float valNumerator = 0.0f;
            float valDenominator = 0.0f;
            float valDivide = 0.0f;
            clockValue = 0.0f;

            if (this.m_easySetupMgr == null)
            {
                this.m_easySetupMgr = new EasySetupTable();
            }

            try
            {
                //A. Retrieve the old
                m_easySetupMgr.GetBaseClock(out baseClockInfo);
                // A current value of zero or less falls back to the table default.
                valNumerator = baseClockInfo.CurrentValue > 0 ? baseClockInfo.CurrentValue : baseClockInfo.DefaultValue;
                // The value is divided by the first range's precision. For example, 12500 with a
                // precision of 100 gives 125.0.
                valDenominator = baseClockInfo.ValueRanges[0].Precision;
                valDivide = valNumerator / valDenominator;
                clockValue = valDivide;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        private void RetieveFlagRegistry(string subKey, string keyName, out int pValue)
        {
            RegistryKey appRoot = null, subRoot = null;
            string runKey = System.String.Empty;

            pValue = 0;
            if (keyName.Length == 0)
            { return; }

            runKey = keyName;
            try
            {
                appRoot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // CreateSubKey opens the key if it exists, so this creates the key on first use.
                subRoot = appRoot.CreateSubKey(subKey);
                bool found = false;
                string[] names = subRoot.GetValueNames();
                int itemCounts = 0;

                itemCounts = names.Count();
                if (itemCounts != 0)
                {
                    foreach (string val in names)
                    {
                        if (string.Compare(val, runKey, true) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                // A missing value is created as 0 so later reads find it.
                if (found == false)
                {
                    subRoot.SetValue(runKey, VAL_FLAG_DISABLE, RegistryValueKind.DWord);
                    pValue = VAL_FLAG_DISABLE;
                    return;
                }

                // The cast assumes the value is a DWORD; any other type throws
                // InvalidCastException.
                pValue = (int)subRoot.GetValue(runKey);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void UpdateFlagRegistry(string subKey, string keyName, int newValue)
        {
            string runKey = System.String.Empty;

            if (keyName.Length == 0)
            {
                return;
            }

            runKey = keyName;
            try
            {
                RegistryKey appRoot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey subRoot = appRoot.CreateSubKey(subKey);

                // The value is overwritten unconditionally and written as a DWORD.
                subRoot.SetValue(runKey, newValue, RegistryValueKind.DWord);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
