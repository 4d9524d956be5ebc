using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    /// <summary>
    /// AMD ratio class based FM1
    ///     (include frame-cpb and cpb)
    /// </summary>
    internal class AmdCpuRatio : CpuRatio
    {
        #region Constants

        protected const uint AMD_CPB_BASE_ADDRESS = 0x000C4000;
        protected const uint MSR_PSTATE_CURRENT_LIMIT = 0xC0010061;
        protected const uint MSR_PSTATE_CURRENT_BASE_ADDRESS = 0xC0010064;
        protected const uint MSR_PSTATE_CURRENT_PSTATE_ADDRESS = 0xC0010293;
        protected const uint MSR_PSTATE_CONTROL = 0xC0010062;
        protected const byte  APPID_PSTATE_RATIO = 2;
        protected const byte  APPID_CPB_RATIO    = 3;

        #endregion

        #region Private fields

        protected EasySetupTableManagement m_easySetupMgr;
        
        #endregion

        #region Public objects and properties

        public  int CorePerformanceBoostCount { get; protected set;}
        public  int PstateCount { get; protected set; }
        
        #endregion

        #region Constructors

        public AmdCpuRatio()
            : this(null)
        {
        }
        public AmdCpuRatio(EasySetupTableManagement oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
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

        public override void SetRatio(uint ratioValue, uint cpbratioValue, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateCpbRatioLimit(cpbratioValue);
                if (PstateCount > 0x00)
                {
                    UpdatePstateRatioLimit(ratioValue);
                }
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

        public override void SetSavingMode(int iMode, int threadcount)
        {

        }
        public override void SetSavingMode(int iMode)
        {

        }
        /// <summary>
        /// Retrieves the uncore ratio and updates the list's contents 
        /// accordingly.  New list items are created for each core 
        /// frequency type supported by the CPU.
        /// </summary>
        /// <param name="pTunningConfigData">
        /// reference for the list that will receive the uncore ratio values.
        /// </param>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Sets the uncore ratio according to the values 
        /// contained in the list.
        /// </summary>
        /// <param name="pSaveTunningConfigData">
        /// Reference for the list container for the new ratio values to be set.
        /// </param>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Retrieves the uncore ratio; not supported, all values are reset to zero.
        /// </summary>
        /// <param name="pRatioValue">
        /// Reference that will receive the uncore ratio value.
        /// </param>
        public override void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            pRatioValue = 0x00;
            pRatioRange.RatioMax = 0x00;
            pRatioRange.RatioMin = 0x00;
            pRatioRange.Step = 0x00;
        }
        /// <summary>
        /// Sets the uncore ratio.
        /// </summary>
        /// <param name="newUncoreRatio">new uncore ratio value to set</param>
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Retrieves the per-core ratios and updates the list's contents 
        /// accordingly.
        /// </summary>
        /// <param name="pTunningConfigData">
        /// reference for the list that will receive the per-core ratio values.
        /// </param>
        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Sets the per-core ratios according to the values 
        /// contained in the list.
        /// </summary>
        /// <param name="pSaveTunningConfigData">
        /// Reference for the list container for the new ratio values to be set.
        /// </param>
        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Method

        protected virtual void RetrieveCpbCount(out int pCpbCount)
        {
            IntPtr pMapMem = IntPtr.Zero;
            uint nMapMemAddr = 0x0;
            uint nMemLength = 0x0;
            unsafe
            {
                byte* pCpbCntAddr0Reg = null;

                pCpbCount = 0x0;
                // The register sits at offset 0x15C within the CPB block, ORed onto the PCI
                // Express configuration base; a base of 0xE0000000 gives 0xE00C415C.
                nMapMemAddr = Convert.ToUInt32(new PciDeviceAddressParser().BaseAddress4PciE) | (AMD_CPB_BASE_ADDRESS + 0x15C);
                nMemLength = 0x100;
                // A zero pointer means the mapping failed, and the count then stays 0, which turns
                // off every boost read and write.
                pMapMem = NativeYccMethodWrapper.MapMem(nMapMemAddr, nMemLength);
                if (pMapMem == IntPtr.Zero)
                {
                    return;
                }
                pCpbCntAddr0Reg = (byte*)pMapMem.ToPointer();

                // Bits 2 to 4 hold the count, so a byte of 0x0C gives (0x0C & 0x1C) >> 2 = 3.
                pCpbCount = (*pCpbCntAddr0Reg & 0x1C) >> 0x02;
                // The same 0x100 length must be passed back as was used to map.
                NativeYccMethodWrapper.UnMapMem(pMapMem, nMemLength);
            }
        }

        protected virtual void RetrievePstateCount(out int pPstateCount)
        {
            ulong ulMSRValue = 0x00;
            int nRegVal = 0x00;

            pPstateCount = 0x00;
            NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_LIMIT, out ulMSRValue);
            // Bits 4 to 6 of the limit register give the P-state count, so 0x30 gives 3.
            nRegVal = Convert.ToInt32(ulMSRValue & 0x00000070);
            pPstateCount = nRegVal >> 4;
        }

        protected virtual void RetrieveCpbRatio(int nRatioIndex, out float pRatioValue)
        {
            uint nRatioMsrAddress = 0x00;

            pRatioValue = 0x00;
            if (CorePerformanceBoostCount == 0)
                return;
            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new IndexOutOfRangeException();
            }
            // Boost states take the first registers from the base address, one per index.
            nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(nRatioIndex);
            RetrieveRatio(nRatioMsrAddress, out pRatioValue);
        }
        
        protected virtual void RetrievePstateRatio(int nRatioIndex, out float pRatioValue)
        {
            uint nRatioMsrAddress = 0x00;

            pRatioValue = 0x00;
            if (PstateCount == 0)
                return;
            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }
            // Ordinary P-states follow the boost states, so with 2 boost states, P-state 0 is at
            // base + 2.
            nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount)+ Convert.ToUInt32(nRatioIndex);
            RetrieveRatio(nRatioMsrAddress, out pRatioValue);
        }

        protected virtual void RetrieveRatio(uint msrAddress,out float pRatioValue)
        {
            ulong ulMSRValue = 0x00;
            ulong ulRatioValue = 0x00;
            ulong ulDivisorIDValue = 0x00;
            int nDivisorValue =0x00;
            int nRatioValue = 0x00;

            pRatioValue = 0x00;
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
                throw new ArgumentException();
            NativeYccMethodWrapper.ReadMSR(msrAddress, out ulMSRValue);
            // The low 6 bits store the multiplier minus 16, so a field of 0x14 means 36.
            ulRatioValue = (ulMSRValue & 0x000000000000003F) + 0x10;
            ulDivisorIDValue = (ulMSRValue & 0x00000000000001C0) >> 0x06;
            if (ulDivisorIDValue == 0x00)
            {
                nDivisorValue = 0x01;
            }
            else
            {
                nRatioValue = Convert.ToInt32(ulDivisorIDValue);
                // A divisor ID of 0 divides by 1 and ID n divides by 1 << n, so ID 1 gives 2 and a
                // field of 0x14 reads as 18.
                nDivisorValue = 0x01 << nRatioValue;
            }
            // CalcDivision returns 0 on a zero operand, but the dividend here is always at least
            // 16.
            pRatioValue = CalcDivision(Convert.ToInt32(ulRatioValue), nDivisorValue);
        }

        protected virtual void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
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
            // Ratios of 16 or more are stored with divisor ID 0; 20 becomes field 4.
            if (nRatioValue >= 0x10)
            {
                // Convert.ToUInt32 rounds to nearest, so 20.5 is written as 20.
                nRegValue = Convert.ToUInt32(nRatioValue);
                nRegValue -= 0x10;
                // nRatioIndex is only checked; the same value goes to every boost register.
                for (int i = 0; i < CorePerformanceBoostCount; i++)
                {
                    nRatioMsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);
                    UpdateRatio(nRatioMsrAddress, nRegValue, 0x00);
                }
            }
            else
            {
                // Below 16 the value is doubled and 0x40 selects divisor ID 1. A ratio of 10 gives
                // 20 - 16 = 4 with ID 1; a ratio under 8 cannot be encoded.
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

        protected virtual void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            uint nRatioMsrAddress = 0x00;
            uint nRegValue = 0x00;

            if (PstateCount == 0)
                return;
            if (nRatioIndex >= PstateCount)
            {
                throw new System.IndexOutOfRangeException();
            }
            // Same layout as RetrievePstateRatio, so reads and writes address the same register.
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

            // The old value is kept so that control can be handed back once the change is
            // triggered.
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

        /// <summary>
        /// Replaces the low byte with ratio plus extra. For boost and P-state registers other than
        /// the first of each group, bits 8 to 15 are copied from that first register, so those
        /// fields match within the group.
        /// </summary>
        protected virtual void UpdateRatio(uint msrAddress, uint nRatioValue, uint nExtraValue)
        {
            ulong ulMSRValue = 0x00;
            ulong ulRatioValue = 0x00;
            bool  bBoostState = false;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // The comparisons are strict, so the first register of each group keeps its own bits 8
            // to 15.
            if (msrAddress > MSR_PSTATE_CURRENT_BASE_ADDRESS && msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount)
            {
                bBoostState = true;
                NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out ulMSRValue);
            }
            if (msrAddress > MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount && msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount + PstateCount)
            {
                bBoostState = true;
                NativeYccMethodWrapper.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount), out ulMSRValue);                
            }

            if (bBoostState)
            {
                ulRatioValue = ulMSRValue & 0x000000000000FF00;
            }
            NativeYccMethodWrapper.ReadMSR(msrAddress, out ulMSRValue);
            // Clears only the multiplier and divisor bits 0 to 7; the higher bits keep the value
            // just read.
            ulMSRValue &= 0xFFFFFFFFFFFFFF00;
            ulMSRValue += nRatioValue + nExtraValue;
            if (bBoostState)
            {
                ulMSRValue &= 0xFFFFFFFFFFFF00FF;
                ulMSRValue += ulRatioValue;
            }
            
            // Each thread in turn is pinned so every logical processor gets its own copy of the
            // register. The affinity is restored afterwards, and 0x01 << threadid is a 32-bit
            // int, so thread 31 and above would give a wrong mask.
            for (int threadid = 0x00; threadid < ThreadCount; threadid++)
            {
                //to fixed by thread of processor
                Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(0x01L << threadid);
                NativeYccMethodWrapper.WriteMSR(msrAddress, ref ulMSRValue);
            }
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;

        }

        protected virtual float CalcDivision(int dividend, int divisor)
        {
            float fRetValue = 0x00;
            float fDividend = 0x00;
            float fDivisor = 0x00;

            // Returns 0 rather than throwing on a zero divisor.
            if (dividend == 0x00 || divisor == 0x00)
                return fRetValue;
            fDividend = Convert.ToSingle(dividend);
            fDivisor = Convert.ToSingle(divisor);
            fRetValue = fDividend / fDivisor;
            return fRetValue;
        }

        protected virtual void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            List<TuningConfigData> oRetriveConfigData = null;
            TuningConfigData oTmpTuningData = null;
            float ratioValue = 0.0f;

            try
            {
                //retrieve pstate
                if (PstateCount > 0)
                {
                    oRetriveConfigData = new List<TuningConfigData>();
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref oRetriveConfigData);
                    // An empty setup table leaves the value and range unchanged.
                    if (oRetriveConfigData.Count == 0)
                        return;
                    //explain retrieve data
                    RetrievePstateRatio(0, out ratioValue);
                    TuningConfigData firstData = oRetriveConfigData[0];
                    GenerateTuningConfigData(ref firstData, ratioValue, out oTmpTuningData);
                    // An increment of 5 means half-step ratios, so everything is scaled by 10 to
                    // stay whole; 9.5 becomes 95.
                    if (oTmpTuningData.ValueRanges[0].Increment == 5)  // for export command line
                    {
                        pRatioValue = (uint)(ratioValue * 10.0f);
                        pRatioRange.RatioMin = (oTmpTuningData.ValueRanges[0].BaseValue) * 10;
                        pRatioRange.RatioMax = (oTmpTuningData.ValueRanges[0].MaximumValue) * 10;
                        pRatioRange.Step = oTmpTuningData.ValueRanges[0].Increment;
                    }
                    else
                    {
                        pRatioValue = (uint)(ratioValue);
                        pRatioRange.RatioMin = oTmpTuningData.ValueRanges[0].BaseValue;
                        pRatioRange.RatioMax = oTmpTuningData.ValueRanges[0].MaximumValue;
                        pRatioRange.Step = oTmpTuningData.ValueRanges[0].Increment;
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the public GetRatio swallows it.
                throw;
            }
        }

        /// <summary>
        /// threadcount is not used here; UpdateRatio loops over the ThreadCount property.
        /// </summary>
        protected virtual void UpdateCPURatioMsr(uint ratioValue, int threadcount)
        {
            if (CorePerformanceBoostCount > 0x00)
            {
                // The same value is written as both the boost and the P-state ratio.
                UpdateCpbRatioLimit(ratioValue);
            }

            if (PstateCount > 0x00)
            {
                UpdatePstateRatioLimit(ratioValue);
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
        protected virtual void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> oPstateRetriveConfigDatas = null;
            List<TuningConfigData> oCpbRetriveConfigDatas = null;
            TuningConfigData oPstateTmpTuningData = null;
            TuningConfigData oCpbTmpTuningData = null;
            float ratioValue = 0x00;
            
            // A null list is left null and an existing one is cleared first, so output holds only
            // this read.
            if(pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
            oPstateRetriveConfigDatas = new List<TuningConfigData>();
            oCpbRetriveConfigDatas = new List<TuningConfigData>();

            try
            {
                //retrieve pstate
                if (PstateCount > 0)
                {
                    // Only index 0 of each group is reported, and only when the setup table has a
                    // matching template.
                    RetrievePstateRatio(0, out ratioValue);
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref oPstateRetriveConfigDatas);
                    if (oPstateRetriveConfigDatas.Count > 0)
                    {
                        TuningConfigData oPstateData = oPstateRetriveConfigDatas[0];
                        GenerateTuningConfigData(ref oPstateData, ratioValue, out oPstateTmpTuningData);
                        pTunningConfigDatas.Add(oPstateTmpTuningData);
                    }
                }

                //retrieve cpb
                if (CorePerformanceBoostCount > 0)
                {
                    RetrieveCpbRatio(0, out ratioValue);
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref oCpbRetriveConfigDatas);
                    if (oCpbRetriveConfigDatas.Count > 0)
                    {
                        TuningConfigData oCpbData = oCpbRetriveConfigDatas[0];
                        GenerateTuningConfigData(ref oCpbData, ratioValue, out oCpbTmpTuningData);
                        pTunningConfigDatas.Add(oCpbTmpTuningData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the CPU ratio according to the values 
        /// contained in the list.
        /// </summary>
        /// <param name="pSaveTunningConfigData">
        /// container for the new ratio values to be set.
        /// </param>
        protected virtual void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bTurboRatioLimit = false;
            List<TuningConfigData> oRetriveConfigDatas = null;
            int nIndex = 0x00;

            bRebootSystem = false;
            // Continues only if every entry is an EasyCurrentValue entry; an empty list also
            // returns without change.
            foreach (SaveTunningConfigData oRetSaveTunningConfigData in pSaveTunningConfigDatas)
            {
                if (oRetSaveTunningConfigData.Type == TuningConfigDataType.CpuCoreRatio)
                    bTurboRatioLimit = true;
                else
                {
                    bTurboRatioLimit = false;
                    break;
                }
            }
            if (!bTurboRatioLimit)
                return;
            oRetriveConfigDatas = new List<TuningConfigData>();
            // Fresh hardware values are read so that only entries that changed are written.
            RetrieveTurboRatioLimit(ref oRetriveConfigDatas);

            foreach (SaveTunningConfigData saveData in pSaveTunningConfigDatas)
            {
                // Entries with no matching ApplicationId give a negative index and are skipped.
                nIndex = FindData.IndexOf(saveData.ApplicationId, ref oRetriveConfigDatas);
                if (nIndex >= 0x00 && oRetriveConfigDatas[nIndex].CurrentValue != saveData.CurrentValue)
                {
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
        /// <summary>
        /// Updates the core performance boost ratio.
        /// </summary>
        /// <param name="newValue">
        /// The new ratio value.
        /// </param>
        protected virtual void UpdateCpbRatioLimit(uint newValue)
        {
            float fRatioValue = 0x00;
            
            if (CorePerformanceBoostCount == 0)
                return;
            fRatioValue = Convert.ToSingle(newValue);
            UpdateCpbRatio(0x00, fRatioValue);
        }

        /// <summary>
        /// Unlike the boost version this does not check the count here, because UpdatePstateRatio
        /// returns on its own when the count is 0.
        /// </summary>
        protected virtual void UpdatePstateRatioLimit(uint newValue)
        {
            float fRatioValue = 0x00;
            
            fRatioValue = Convert.ToSingle(newValue);
            UpdatePstateRatio(0x00, fRatioValue);
        }

        /// <summary>
        /// Generates the TuningConfigData for a particular type of 
        /// core frequency value.
        /// </summary>
        /// <param name="srcData">
        /// Reference to the TuningConfigData representing the processor.
        /// </param>
        /// <param name="ratioValue">
        /// The ratio value; zero or less keeps the original value
        /// </param>        
        /// <param name="pNewTuningConfigData">
        /// A TuningConfigData created for a particular type of 
        /// core frequency value.
        /// </param>
        protected virtual void GenerateTuningConfigData(ref TuningConfigData srcData, float ratioValue, out TuningConfigData pNewTuningConfigData)
        {
            pNewTuningConfigData = null; 
            pNewTuningConfigData = new TuningConfigData();
            pNewTuningConfigData.ApplicationId = srcData.ApplicationId;
            pNewTuningConfigData.Title = srcData.Title;
            pNewTuningConfigData.Type = srcData.Type;
            // The range object is shared with the source, not copied.
            pNewTuningConfigData.ValueRanges = srcData.ValueRanges;
            // Convert.ToUInt32 rounds, so a fractional ratio such as 9.5 is shown as a whole
            // number.
            pNewTuningConfigData.CurrentValue = ratioValue > 0x00 ? Convert.ToUInt32(ratioValue) : srcData.CurrentValue;
            pNewTuningConfigData.DefaultValue = srcData.DefaultValue;
            pNewTuningConfigData.ActiveValue = ratioValue > 0x00 ? Convert.ToUInt32(ratioValue) : srcData.ActiveValue;
            pNewTuningConfigData.IsEditable = srcData.IsEditable;
            pNewTuningConfigData.IsUsingFormula = srcData.IsUsingFormula;
            pNewTuningConfigData.IsSpecialIndexBase33MHZ = srcData.IsSpecialIndexBase33MHZ;
            pNewTuningConfigData.IsAutoOption = srcData.IsAutoOption;
            pNewTuningConfigData.IsSignSymbol = srcData.IsSignSymbol;
        }

        private void InitObjects(EasySetupTableManagement oEasySetupTableManager)
        {
            int cpbCount = 0x00;
            int pStateCount = 0x00;
            ProcessorVendors cpuVendor = ProcessorVendors.Amd;
            uint uiFamily = 0; int uiType = 0, uiModel = 0;

            // Type and model output are used as the core and thread counts.
            ProcessorInterpretor.GetManuature(out cpuVendor, out uiFamily, out uiType, out uiModel);

            if (oEasySetupTableManager == null)
            {
                // With no manager given, the shared instance is used.
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }
            else
            {
                m_easySetupMgr = oEasySetupTableManager;
            }
            // Boost count must be set before any register address is computed, because P-state
            // addresses are offset by it.
            RetrieveCpbCount(out cpbCount);
            RetrievePstateCount(out pStateCount);
            CorePerformanceBoostCount = cpbCount;
            PstateCount = pStateCount;
            CoreCount = (uint)uiType;
            ThreadCount = (uint)uiModel;
        }
        #endregion
    }
}
