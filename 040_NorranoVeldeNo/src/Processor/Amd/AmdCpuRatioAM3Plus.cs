/*
 * Handles AM3+ processors with the same register layout as AmdCpuRatio, except that every ratio
 * crossing the public API is 50 times the register ratio. RetrieveRatio multiplies the decoded
 * ratio by 50, and the two update overrides divide by 50 before the base encoding. A value that
 * lands on an encodable step therefore reads back unchanged. The list-based get and set run
 * through private copies of the base helpers, which reach the hardware through these virtual
 * overrides; the single-value path uses the base UpdateCPURatioMsr, which reaches them too. Here
 * the saving-mode overloads do nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;

using Norrano.ComputerSystemHardware;  

namespace Norrano.VeldeNo.Processor.Amd
{
    /// <summary>
    /// AMD Cpu Ratio AM3+ Implementation
    /// </summary>
    internal class AmdCpuRatioAM3Plus : AmdCpuRatio
    {
        #region Public Methods

        /// <summary>
        /// Class constructor
        /// </summary>
        public AmdCpuRatioAM3Plus()
        {

        }

        /// <summary>
        /// Class constructor with Setup Table instance
        /// </summary>
        /// <param name="oEasySetupTableManager">Setup Table instance</param>
        public AmdCpuRatioAM3Plus(EasySetupTable oEasySetupTableManager)
        {

        }
        #endregion

        #region Publisher API

        /// <summary>
        /// Set Cpu Ratio - method
        /// </summary>
        /// <param name="pSaveTunningConfigDatas">TurningConfigurationData list instance</param>
        /// <param name="bRebootSystem">True - Action complete and system will reboot system, otherwise action complete and will not reboot system</param>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                // Calls this class's own UpdateTurboRatioLimit, which compares entries against
                // values read through the scaled RetrieveRatio, so saved values must be in the
                // same 50-times units.
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
                
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // Inherited path: the value passed in is in 50-times units and reaches the
                // overridden update methods, so 1500 sets a register ratio of 30.
                UpdateCPURatioMsr(ratioValue, threadcount);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Get Cpu Ratio - method
        /// </summary>
        /// <param name="pTuningConfigDatas">Return TurningConfigurationData list instance</param>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // Entries come back with CurrentValue in 50-times units, so a register ratio of 12
                // is reported as 600.
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
            }
        }

        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                // The base method reads through the scaled RetrieveRatio, so pRatioValue is 50
                // times the ratio, or 500 times when the range steps by 5.
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both saving-mode overloads accept the call and change nothing.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
        }

        public override void SetSavingMode(int iMode)
        {
        }

        #endregion

        #region Protected Methods

        protected override void RetrieveRatio(uint msrAddress, out float pRatioValue)
        {
            ulong value = 0;
            ulong integer = 0;
            ulong divisor = 0;

            int integer2 = 0;
            int divisor2 = 0;

            pRatioValue = 0.0f;

            // Testing if the MSR address is within PState/Core Performance Boost address
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
            {
                throw new ArgumentException();
            }

            NativeYccMethods.ReadMSR(msrAddress, out value);

            integer = (value & 0x3F) + 0x10;
            divisor = (value & 0x1C0) >> 6;

            if (divisor == 0)
            {
                divisor2 = 1;
            }
            else
            {
                // conver to int for next
                integer2 = Convert.ToInt32(divisor);

                divisor2 = 1 << integer2;
            }

            pRatioValue = CalcDivision(Convert.ToInt32(integer), divisor2);
            // Scaling happens after the division: a low byte of 0x48 gives 12.0 and then 600.0,
            // while 0x0E, with divisor field 0, gives 30 and then 1500.
            pRatioValue = pRatioValue * 50;
        }

        /// <summary>
        /// Update Core Performance Boost ratio
        /// </summary>
        /// <param name="pRatioValue">New Core Performance Boost ratio value</param>
        protected override void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
        {
            uint current_cpb_base_address = 0;
            uint temp = 0;

            if (CorePerformanceBoostCount == 0)
            {
                return;
            }

            // Zero is rejected before the division by 50; small non-zero values fail the lower
            // bound instead, since for example 350 / 50 = 7 is below 8.
            if (nRatioValue == 0)
            {
                throw new ArgumentException();
            }

            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new IndexOutOfRangeException();
            }
            // From here on the value is a register ratio: 1500 becomes 30, which is stored as
            // field 14 with no divisor.
            nRatioValue = nRatioValue / 50;
            if (nRatioValue >= 16)
            {
                temp = Convert.ToUInt32(nRatioValue);
                temp -= 0x10;

                for (int i = 0; i < CorePerformanceBoostCount ; i++)
                {
                    current_cpb_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);

                    UpdateRatio(current_cpb_base_address, temp, 0);
                }
            }
            else
            {
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                // A value of 625 gives 625 / 50 = 12.5, which doubles to exactly 25 and is stored
                // as 9 plus 64; it reads back as 25 / 2 = 12.5 and then 625.
                temp = Convert.ToUInt32(nRatioValue * 2);
                temp -= 0x10;

                for (int i = 0; i < CorePerformanceBoostCount; i++)
                {
                    current_cpb_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);

                    UpdateRatio(current_cpb_base_address, temp, 64);
                }
            }
        }

        /// <summary>
        /// Update PState ratio
        /// </summary>
        /// <param name="pRatioValue">New PState ratio value</param>
        protected override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            uint current_pstate_base_address = 0;
            uint temp = 0;

            if (PstateCount == 0)
            {
                return;
            }

            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }
            // The P-state writer scales the same way, then writes only the register at the
            // requested index.
            nRatioValue = nRatioValue / 50;
            current_pstate_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + 
                                          Convert.ToUInt32(CorePerformanceBoostCount) +
                                          Convert.ToUInt32(nRatioIndex);

            if (nRatioValue >= 16)
            {
                temp = Convert.ToUInt32(nRatioValue);
                temp -= 0x10;

                UpdateRatio(current_pstate_base_address, temp, 0);
            }
            else
            {
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                temp = Convert.ToUInt32(nRatioValue * 2);
                temp -= 0x10;

                UpdateRatio(current_pstate_base_address, temp, 64);
            }

            // Same control-register pulse as in the base class: bit 0 is set for 10 ms, then the
            // value read here is restored.
            ulong oldPState = 0;
            ulong newPState = 0;
            NativeYccMethods.ReadMSR(MSR_PSTATE_CONTROL, out oldPState);
            newPState = oldPState;
            newPState |= 0x1;
            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref newPState);
            Thread.Sleep(10);
            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref oldPState);
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Retrieve CPB or PState ratio
        /// </summary>
        /// <param name="pTunningConfigDatas">Return TurningConfigurationData list instance</param>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> OemDatas = new List<TuningConfigData>();
            List<TuningConfigData> PstateDatas = new List<TuningConfigData>();
            TuningConfigData CpbData, PstateData;
            float ratioValue = 0.0f;

            // Same order as in AmdCpuRatio, with the P-state entry first and then the boost entry;
            // each ratio read passes through the 50-times RetrieveRatio.
            if (pTunningConfigDatas.Count > 0) { pTunningConfigDatas.Clear(); }

            try
            {
                if (PstateCount > 0)
                {
                    RetrievePstateRatio(0, out ratioValue);
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref PstateDatas);

                    if (PstateDatas.Count > 0)
                    {
                        TuningConfigData sourceData = PstateDatas[0];
                        // CurrentValue is the scaled ratio rounded by GenerateTuningConfigData, so
                        // 600.0 becomes 600.
                        GenerateTuningConfigData(ref sourceData, ratioValue, out PstateData);
                        pTunningConfigDatas.Add(PstateData);
                    }
                }
                if (CorePerformanceBoostCount > 0)
                {
                    RetrieveCpbRatio(0, out ratioValue);

                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref OemDatas);

                    if (OemDatas.Count > 0)
                    {
                        TuningConfigData sourceData = OemDatas[0];
                        GenerateTuningConfigData(ref sourceData, ratioValue, out CpbData);

                        pTunningConfigDatas.Add(CpbData);
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update CPB or PState ratio
        /// </summary>
        /// <param name="pRatioValue">New CPB or PState ratio value</param>
        private void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bResult = false;
            List<TuningConfigData> pCurrentRatioDatas;
            int index = 0;

            bRebootSystem = false;

            #region Check the Datasource Incorrect Issue
            // An empty list, or any entry that is not a core ratio, leaves the hardware untouched.
            foreach (SaveTunningConfigData saveData in pSaveTunningConfigDatas)
            {
                if (saveData.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    bResult = false;
                    break;
                }
                else
                {
                    bResult = true;
                }
            }
            if (!bResult)
            {
                return;
            }
            #endregion

            pCurrentRatioDatas = new List<TuningConfigData>();
            RetrieveTurboRatioLimit(ref pCurrentRatioDatas);

            foreach (SaveTunningConfigData saveData in pSaveTunningConfigDatas)
            {
                index = FindData.IndexOf(saveData.ApplicationId, ref pCurrentRatioDatas);
                if (index >= 0)
                {
                    TuningConfigData ratioData = pCurrentRatioDatas[index];
                    // Both sides are in 50-times units, so a saved 1500 compared with a current
                    // 1500 writes nothing.
                    if (ratioData.CurrentValue != saveData.CurrentValue)
                    {
                        // ID 3 goes to the boost group and ID 2 to the P-state group; other IDs
                        // are skipped.
                        if (saveData.ApplicationId == APPID_CPB_RATIO)
                        {
                            UpdateCpbRatioLimit(saveData.CurrentValue);
                        }
                        else if (saveData.ApplicationId == APPID_PSTATE_RATIO)
                        {
                            UpdatePstateRatioLimit(saveData.CurrentValue);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Update CPB ratio
        /// </summary>
        private void UpdateCpbRatioLimit(uint newValue)
        {
            float ratioValue = 0.0f;
            if (CorePerformanceBoostCount == 0)
            {
                return;
            }
            ratioValue = Convert.ToSingle(newValue);
            // The float keeps the 50-times value and UpdateCpbRatio divides it, so 1525 becomes
            // 30.5 and rounds to 30, ties to even.
            UpdateCpbRatio(0, ratioValue);
        }

        /// <summary>
        /// Update PState ratio
        /// </summary>
        private void UpdatePstateRatioLimit(uint newValue)
        {
            float ratioValue = 0.0f;
            if (PstateCount == 0)
            {
                return;
            }
            ratioValue = Convert.ToSingle(newValue);
            // Only P-state index 0 is changed; the division by 50 happens in UpdatePstateRatio.
            UpdatePstateRatio(0, ratioValue);
        }

        /// <summary>
        /// Create New TuningConfigurationData instance
        /// </summary>
        /// <param name="srcData">TuningConfigurationData instance for source data</param>
        /// <param name="ratioValue">Specific PState ratio</param>
        /// <param name="pNewTuningConfigData">Return new TuningConfigurationData instance</param>
        private void GenerateTuningConfigData(ref TuningConfigData srcData, float ratioValue, out TuningConfigData pNewTuningConfigData)
        {
            pNewTuningConfigData = null;
            try
            {
                pNewTuningConfigData = new TuningConfigData();
                pNewTuningConfigData.ApplicationId = srcData.ApplicationId;
                pNewTuningConfigData.Title = srcData.Title;
                pNewTuningConfigData.Type = srcData.Type;
                pNewTuningConfigData.ValueRanges = srcData.ValueRanges;
                // A scaled ratio of 0 keeps the template's value; any other ratio is rounded to a
                // whole number.
                pNewTuningConfigData.CurrentValue = ratioValue > 0.0 ? Convert.ToUInt32(ratioValue) : srcData.CurrentValue;
                pNewTuningConfigData.DefaultValue = srcData.DefaultValue;
                pNewTuningConfigData.ActiveValue = srcData.ActiveValue;
                pNewTuningConfigData.IsEditable = srcData.IsEditable;
                pNewTuningConfigData.IsUsingFormula = srcData.IsUsingFormula;
                pNewTuningConfigData.IsSpecialIndexBase33MHZ = srcData.IsSpecialIndexBase33MHZ;
                pNewTuningConfigData.IsAutoOption = srcData.IsAutoOption;
                pNewTuningConfigData.IsSignSymbol = srcData.IsSignSymbol;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
