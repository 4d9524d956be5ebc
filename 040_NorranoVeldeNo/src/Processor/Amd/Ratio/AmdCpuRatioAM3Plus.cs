using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    /// <summary>
    /// AMD ratio class based AM3+
    ///     (ratio values are scaled by 50)
    /// </summary>
    internal class AmdCpuRatioAM3Plus : AmdCpuRatio
	{
		#region Constructors
        public AmdCpuRatioAM3Plus()
            : this(null)
        {
        }

        public AmdCpuRatioAM3Plus(EasySetupTableManagement oEasySetupTableManager)
            :base(oEasySetupTableManager)
        {
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Sets the CPU ratio according to the values 
        /// contained in the list.
        /// </summary>
        /// <param name="pSaveTunningConfigData">
        /// container for the new ratio values to be set.
        /// </param>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Sets the CPU ratio according to the values 
        /// contained in the list.
        /// </summary>
        /// <param name="pSaveTunningConfigData">
        /// container for the new ratio values to be set.
        /// </param>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateCPURatioMsr(ratioValue, threadcount);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Retrieves the CPU ratio and updates the list's contents 
        /// accordingly.  New list items are created for each core 
        /// frequency type supported by the CPU.
        /// </summary>
        /// <param name="pTunningConfigData">
        /// reference for the list that will receive the CPU ratio values.
        /// </param>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Retrieves the CPU multiplier and updates the list's contents 
        /// accordingly.
        /// </summary>
        /// <param name="pTunningConfigData">
        /// Reference for the list that will receive the CPU multiplier values.
        /// </param>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }
        #endregion
        #region Method
        protected override void RetrieveRatio(uint msrAddress, out float pRatioValue)
        {
            ulong ulMSRValue = 0x00;
            ulong ulRatioValue = 0x00;
            ulong ulDivisorIDValue = 0x00;
            int nDivisorValue = 0x00;
            int nRatioValue = 0x00;

            pRatioValue = 0x00;
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
                throw new ArgumentException();
            NativeYccMethodWrapper.ReadMSR(msrAddress, out ulMSRValue);
            ulRatioValue = (ulMSRValue & 0x000000000000003F) + 0x10;
            ulDivisorIDValue = (ulMSRValue & 0x00000000000001C0) >> 0x06;
            if (ulDivisorIDValue == 0x00)
            {
                nDivisorValue = 0x01;
            }
            else
            {
                nRatioValue = Convert.ToInt32(ulDivisorIDValue);
                nDivisorValue = 0x01 << nRatioValue;
            }
            pRatioValue = CalcDivision(Convert.ToInt32(ulRatioValue), nDivisorValue);
            // On this platform values are kept in units of 1/50 of the multiplier, so a reading of
            // 20 becomes 1000.
            pRatioValue = pRatioValue * 50;
        }

        protected override void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
        {
            uint nRatioMsrAddress = 0x00;
            uint nRegValue = 0x00;

            if (CorePerformanceBoostCount == 0)
                return;
            if (nRatioValue == 0x00)
            {
                throw new ArgumentException();
            }
            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new System.IndexOutOfRangeException();
            }

            // Turns the stored value back into a multiplier; 1000 becomes 20. A value not a
            // multiple of 50 is rounded by Convert.ToUInt32.
            nRatioValue = nRatioValue / 50;

            if (nRatioValue >= 0x10)
            {
                nRegValue = Convert.ToUInt32(nRatioValue);
                nRegValue -= 0x10;
                for (int i = 0; i < CorePerformanceBoostCount; i++)
                {
                    nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);
                    UpdateRatio(nRatioMsrAddress, nRegValue, 0x00);
                }
            }
            else
            {
                // Below 16 this doubles the value and uses divisor ID 1, as in the base class;
                // under 8 cannot be encoded.
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                nRegValue = Convert.ToUInt32(nRatioValue * 0x02);
                nRegValue -= 0x10;
                for (int i = 0; i < CorePerformanceBoostCount; i++)
                {
                    nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);
                    UpdateRatio(nRatioMsrAddress, nRegValue, 0x40);
                }
            }
        }

        protected override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            uint nRatioMsrAddress = 0x00;
            uint nRegValue = 0x00;

            if (PstateCount == 0)
                return;
            if (nRatioIndex >= PstateCount)
            {
                throw new System.IndexOutOfRangeException();
            }
            // Same scaling as the boost path, applied before the register address and field are
            // worked out.
            nRatioValue = nRatioValue / 50;
            nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount) + Convert.ToUInt32(nRatioIndex);
            if (nRatioValue >= 0x10)
            {
                nRegValue = Convert.ToUInt32(nRatioValue);
                nRegValue -= 0x10;
                UpdateRatio(nRatioMsrAddress, nRegValue, 0x00);
            }
            else
            {
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                nRegValue = Convert.ToUInt32(nRatioValue * 0x02);
                nRegValue -= 0x10;
                UpdateRatio(nRatioMsrAddress, nRegValue, 0x40);
            }

            //update
            ulong oldMsrValue = 0x00, newMsrValue = 0x00;

            //store the value of MSR_PSTATE_CONTROL
            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CONTROL, out oldMsrValue);

            // After the P-state change is triggered, the saved control value is written back.
            newMsrValue = oldMsrValue;

            // This bit, when written to a 1, initiates a Pstate change.
            newMsrValue |= 0x00000001;

            // Write back to PState control register.
            NativeYccMethodWrapper.WriteMSR(MSR_PSTATE_CONTROL, ref newMsrValue);

            // Wait for 10ms
            System.Threading.Thread.Sleep(0xa);

            // Set back to previous PState (Hardware mode)
            NativeYccMethodWrapper.WriteMSR(MSR_PSTATE_CONTROL, ref oldMsrValue);
        }
        #endregion
    }
}
