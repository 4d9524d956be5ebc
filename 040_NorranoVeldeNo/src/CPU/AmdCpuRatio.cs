/*
 * Reads and writes AMD core ratios through model-specific registers, offering them both as
 * easy-setup tuning items and as one plain ratio with a range. The constructor reads two counts
 * once: the number of boost states, from a memory-mapped byte, and the number of P-states, from a
 * limit MSR. Every later read or write for a kind of state is skipped when its count is zero. The
 * register block starts at MSR_PSTATE_CURRENT_BASE_ADDRESS with the boost states first, so P-state
 * n sits at base + CorePerformanceBoostCount + n. Reads decode a register into a float ratio, and
 * writes encode the ratio and apply it on each logical processor in turn.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.DataStructure;
using Norrano.NativeAPI;

namespace Norrano.VeldeNo.CPU
{
    class AmdCpuRatio : CpuRatio
    {
        protected const UInt32 AMD_CPB_BASE_ADDRESS = 0xE00C4000;
        protected const UInt32 MSR_PSTATE_CURRENT_LIMIT = 0xc0010061;
        protected const UInt32 MSR_PSTATE_CURRENT_BASE_ADDRESS = 0xc0010064;
        protected const UInt32 MSR_PSTATE_CONTROL = 0xC0010062;
        /// <summary>
        /// Application ids that UpdateTurboRatioLimit checks on incoming saved items to decide
        /// whether a changed value goes to P-state 0 (2) or to the boost registers (3).
        /// </summary>
        protected const Byte APPID_PSTATE_RATIO = 2;
        protected const Byte APPID_CPB_RATIO = 3;

        /// <summary>
        /// Source of the Ratio and TurboRatio item templates; it is never null after construction,
        /// because InitObjects creates a fresh table when none is passed.
        /// </summary>
        protected EasySetupTable m_easySetupMgr;

        #region -Constructor-
        public AmdCpuRatio()
        {
            InitObjects(null);
        }

        public AmdCpuRatio(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }
        #endregion

        #region -Properties-
        /// <summary>
        /// Number of boost states, taken from bits 2..4 of a mapped byte at construction; 0 turns
        /// off every boost read and write.
        /// </summary>
        public int CorePerformanceBoostCount { get; protected set; }
        /// <summary>
        /// Number of ordinary P-states, taken from bits 4..6 of the current-limit MSR; 0 turns off
        /// every P-state read and write.
        /// </summary>
        public int PstateCount { get; protected set; }
        #endregion

        #region -Public Methods-
        /// <summary>
        /// Applies saved tuning items; the reboot flag always comes back false, because
        /// UpdateTurboRatioLimit never sets it true.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Writes the same whole ratio to every boost state and to P-state 0; bRebootSystem is
        /// always false.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                UpdateCPURatioMsr(ratioValue, threadcount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the list, then adds at most two items: the P-state ratio first and the boost
        /// ratio second.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Reports P-state 0's ratio and its allowed range; both outputs stay untouched when there
        /// are no P-states or no Ratio template.
        /// </summary>
        public override void GetRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Power-saving modes are not offered here; both overloads throw NotSupportedException.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
            throw new NotSupportedException();
        }

        public override void SetSavingMode(int iMode)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region -Protected Methods-
        /// <summary>
        /// Maps 0x100 bytes at a fixed physical address and reads the count from bits 2..4 of the
        /// first byte, e.g. 0x0C gives (0x0C &amp; 0x1C) &gt;&gt; 2 = 3. A failed mapping leaves
        /// the count at 0, which turns off boost handling.
        /// </summary>
        protected unsafe void RetrieveCpbCount(out int pCpbCount)
        {
            Int64 cpbAddress = 0;
            UInt64 iVirtualAddr = 0;
            byte* byteVal = null;
            pCpbCount = 0;

            cpbAddress = 0xE00C415C;
            iVirtualAddr = NativeYccMethods.MapMemEx(cpbAddress, 0x100);
            if (iVirtualAddr == 0)
                return;

            byteVal = (byte*)iVirtualAddr;
            pCpbCount = ((*byteVal) & 0x1c) >> 2;
            // Unmapping happens only on the success path; the early return comes before anything
            // is mapped.
            NativeYccMethods.UnMapMemEx(iVirtualAddr);
            iVirtualAddr = 0;
        }


        /// <summary>
        /// The count is bits 4..6 of the current-limit MSR, e.g. a value of 0x30 gives 0x30
        /// &gt;&gt; 4 = 3.
        /// </summary>
        protected void RetrievePstateCount(out int pPstateCount)
        {
            UInt64 eax = 0;
            UInt64 ecx;
            int nEcx;

            pPstateCount = 0;

            NativeYccMethods.ReadMSR(MSR_PSTATE_CURRENT_LIMIT, out eax);
            ecx = eax & 0x70;
            nEcx = Convert.ToInt32(ecx);
            pPstateCount = (nEcx) >> 4;
        }


        /// <summary>
        /// Decodes boost state nRatioIndex at base + index. It returns 0 when there are no boost
        /// states and throws IndexOutOfRangeException past the count; a negative index makes
        /// Convert.ToUInt32 throw OverflowException.
        /// </summary>
        protected void RetrieveCpbRatio(int nRatioIndex, out float pRatioValue)
        {
            UInt32 msrAddress = 0;

            pRatioValue = 0;

            if (CorePerformanceBoostCount == 0)
                return;

            if (nRatioIndex >= CorePerformanceBoostCount)
                throw new IndexOutOfRangeException();

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(nRatioIndex);

            RetrieveRatio(msrAddress, out pRatioValue);
        }

        /// <summary>
        /// Works like the boost read but skips past the boost states, e.g. with two boost states
        /// P-state 0 is MSR 0xC0010066.
        /// </summary>
        protected void RetrievePstateRatio(int nRatioIndex, out float pRatioValue)
        {
            UInt32 msrAddress = 0;

            pRatioValue = 0;

            if (PstateCount == 0)
                return;

            if (nRatioIndex >= PstateCount)
                throw new IndexOutOfRangeException();

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount) + Convert.ToUInt32(nRatioIndex);
            RetrieveRatio(msrAddress, out pRatioValue);
        }


        /// <summary>
        /// Throws ArgumentException for addresses below the P-state block, then decodes the
        /// numerator and the divisor and divides them.
        /// </summary>
        protected void RetrieveRatio(UInt32 msrAddress, out float pRatioValue)
        {
            UInt64 eax = 0;
            UInt64 cpuFid = 0;
            UInt64 cpuDid = 0;
            Int32 nCpuDid;
            Int32 nCpuDidDivisor = 0;

            pRatioValue = 0;

            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
                throw new ArgumentException();

            NativeYccMethods.ReadMSR(msrAddress, out eax);

            // The low six bits plus 16 give the numerator, and bits 6..8 pick the divisor: 0 gives
            // 1, otherwise 1 << did, so did = 1 divides by 2.
            cpuFid = (eax & 0x3f) + 0x10;
            // Example: a low byte of 0x50 gives fid 0x10 + 0x10 = 32 and did 1, so the divisor is
            // 2 and the ratio is 16.0; with did 0 the same fid would give 32.0.
            cpuDid = (eax & 0x1c0) >> 6;
            if (cpuDid == 0)
            {
                nCpuDidDivisor = 0x01;
            }
            else
            {
                nCpuDid = Convert.ToInt32(cpuDid);
                nCpuDidDivisor = 1 << nCpuDid;
            }
            // CalcDivision returns 0 only for a zero operand, which cannot occur here because fid
            // is at least 16 and the divisor at least 1.
            pRatioValue = CalcDivision(Convert.ToInt32(cpuFid), nCpuDidDivisor);
        }
        #endregion

        #region -Protected Methods for setting-
        /// <summary>
        /// Encodes a ratio for the boost registers. Values of 16 and above use divisor 1, values
        /// from 8 up to 16 are doubled and written with bit 6 set for divisor 2, and 0 or values
        /// below 8 throw ArgumentException. nRatioIndex is only range-checked, and each call
        /// rewrites every boost register.
        /// </summary>
        protected void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
        {
            UInt32 msrAddress = 0;
            UInt32 cpuFid = 0;

            if (CorePerformanceBoostCount == 0)
                return;

            if (nRatioValue == 0)
                throw new ArgumentException();

            if (nRatioIndex >= CorePerformanceBoostCount)
                throw new IndexOutOfRangeException();


            if (nRatioValue >= 16)
            {
                // Convert.ToUInt32 rounds the float, so fractional ratios are lost.
                cpuFid = Convert.ToUInt32(nRatioValue);
                // Example: 20 becomes fid 20 - 16 = 4, so the low byte written is 0x04, and
                // RetrieveRatio reads it back as (4 + 16) / 1 = 20.
                cpuFid -= 0x10;
                for (int count = 0; count < CorePerformanceBoostCount; count++)
                {
                    msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(count);
                    UpdateRatio(msrAddress, cpuFid, 0);
                }
            }
            else
            {
                if (nRatioValue < 8)
                    throw new ArgumentException();
                // Example: 12 becomes 24 - 16 = 8, and adding 0x40 for the divisor gives low byte
                // 0x48, which RetrieveRatio reads back as (8 + 16) / 2 = 12. Doubling first lets a
                // half step such as 12.5 survive as 25 - 16 = 9.
                cpuFid = Convert.ToUInt32(nRatioValue * 2);
                cpuFid -= 0x10;
                for (int count = 0; count < CorePerformanceBoostCount; count++)
                {
                    msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(count);
                    UpdateRatio(msrAddress, cpuFid, 0x40);
                }
            }
        }

        /// <summary>
        /// Encodes a ratio for one P-state with the same rules as UpdateCpbRatio, writes it at base
        /// + boost count + index, and then pulses bit 0 of the P-state control MSR. A value of 0 is
        /// not rejected up front here; it falls into the below-8 branch and throws
        /// ArgumentException.
        /// </summary>
        protected void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            UInt32 msrAddress = 0;
            UInt32 cpuFid = 0;

            if (PstateCount == 0)
                return;

            if (nRatioIndex >= PstateCount)
                throw new IndexOutOfRangeException();

            msrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount) + Convert.ToUInt32(nRatioIndex);

            if (nRatioValue >= 16)
            {

                cpuFid = Convert.ToUInt32(nRatioValue);
                cpuFid -= 0x10;

                UpdateRatio(msrAddress, cpuFid, 0);
            }
            else
            {
                if (nRatioValue < 8)
                    throw new ArgumentException();
                cpuFid = Convert.ToUInt32(nRatioValue * 2);
                cpuFid -= 0x10;

                UpdateRatio(msrAddress, cpuFid, 0x40);
            }

            //Notify SMU to take changing value
            UInt64 eax = 0;
            UInt64 original_eax = 0;

            // Setting bit 0, waiting 10 ms and then writing back the value first read leaves the
            // control register as it was, so only the brief pulse remains.
            NativeYccMethods.ReadMSR(MSR_PSTATE_CONTROL, out eax);

            original_eax = eax;

            eax |= 1;
            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref eax);

            System.Threading.Thread.Sleep(10);

            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref original_eax);
        }

        /// <summary>
        /// Replaces the low byte of an MSR with nRatioValue + nExtraValue and keeps the upper bits;
        /// 0x40 sets bit 6, the lowest divisor bit. Example: 0x12345678 with 4 + 0 becomes
        /// 0x12345604.
        /// </summary>
        protected void UpdateRatio(UInt32 msrAddress, UInt32 nRatioValue, UInt32 nExtraValue)
        {
            UInt64 msrValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // The MSR is written once on each logical processor by pinning the process to that
            // processor first; the affinity is restored afterwards, and ThreadCount above 31
            // overflows the int shift.
            for (int i = 0; i < ThreadCount; i++)
            {
                // The mask for processor i is 1 << i, e.g. i = 3 gives 0x8.
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L) << i);

                NativeYccMethods.ReadMSR(msrAddress, out msrValue);
                msrValue &= ~((ulong)0xFF);
                msrValue += nRatioValue + nExtraValue;
                NativeYccMethods.WriteMSR(msrAddress, ref msrValue);
            }
            // An exception inside the loop skips this line and leaves the process pinned to the
            // last processor tried.
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
        }
        #endregion


        #region -Helper-
        /// <summary>
        /// Divides as floats and returns 0 when either operand is 0, so a zero divisor never
        /// throws; e.g. 25 / 2 gives 12.5.
        /// </summary>
        protected float CalcDivision(int dividend, int divisor)
        {
            float ratioValue = 0;
            float ratioFrac = 0;
            float ratioFloat = 0;

            if (dividend == 0 || divisor == 0)
                return ratioValue;

            ratioFrac = Convert.ToSingle(dividend);
            ratioFloat = Convert.ToSingle(divisor);
            ratioValue = ratioFrac / ratioFloat;

            return ratioValue;
        }
        #endregion
        /// <summary>
        /// Picks the easy-setup table, reads both state counts, and takes the core and thread
        /// counts from a new AmdCPU object; the ThreadCount set here bounds the per-processor loop
        /// in UpdateRatio.
        /// </summary>
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            int cpbCount = 0;
            int pstateCount = 0;

            try
            {
                Norrano.ComputerSystemHardware.Processor.Amd.AmdCPU amdCpu = new Norrano.ComputerSystemHardware.Processor.Amd.AmdCPU();

                if (oEasySetupTableManager == null)
                    m_easySetupMgr = new EasySetupTable();
                else
                    m_easySetupMgr = oEasySetupTableManager;

                RetrieveCpbCount(out cpbCount);
                RetrievePstateCount(out pstateCount);

                CorePerformanceBoostCount = cpbCount;
                PstateCount = pstateCount;

                CoreCount = Convert.ToUInt32(amdCpu.CoreCount);
                ThreadCount = Convert.ToUInt32(amdCpu.ThreadCount);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Builds the current ratio items by copying the first easy-setup template of each kind and
        /// putting the live ratio of state 0 into it. A kind with no states or no template adds
        /// nothing.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> turboRatioLimitItems = new List<TuningConfigData>();
            List<TuningConfigData> ratioItems = new List<TuningConfigData>();

            TuningConfigData newTurboRatioLimit;
            TuningConfigData newRatio;
            float curRatio = 0;


            if (pTunningConfigDatas.Count > 0)
                pTunningConfigDatas.Clear();

            try
            {
                if (PstateCount > 0)
                {
                    RetrievePstateRatio(0, out curRatio);
                    m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.Ratio, ref ratioItems);
                    if (ratioItems.Count > 0)
                    {
                        TuningConfigData ratio = ratioItems[0];
                        GenerateTuningConfigData(ref ratio, curRatio, out newRatio);
                        pTunningConfigDatas.Add(newRatio);
                    }
                }

                if (CorePerformanceBoostCount > 0)
                {
                    RetrieveCpbRatio(0, out curRatio);
                    m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref turboRatioLimitItems);
                    if (turboRatioLimitItems.Count > 0)
                    {
                        TuningConfigData turboRatioLimit = turboRatioLimitItems[0];
                        GenerateTuningConfigData(ref turboRatioLimit, curRatio, out newTurboRatioLimit);
                        pTunningConfigDatas.Add(newTurboRatioLimit);
                    }
                }
            }
            catch (Exception) { throw; }
        }

        protected virtual void RetrieveTurboRatioLimitMsr(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            List<TuningConfigData> ratioItems = new List<TuningConfigData>();

            TuningConfigData newRatio;
            float curRatio = 0;

            try
            {
                if (PstateCount > 0)
                {
                    RetrievePstateRatio(0, out curRatio);

                    m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.Ratio, ref ratioItems);

                    if (ratioItems.Count > 0)
                    {
                        TuningConfigData ratio = ratioItems[0];
                        GenerateTuningConfigData(ref ratio, curRatio, out newRatio);

                        // When the template's increment is 5, the ratio and the range bounds are
                        // multiplied by 10 while the step stays 5, e.g. 12.5 becomes 125.
                        // Otherwise the cast truncates, e.g. 12.5 becomes 12.
                        if (newRatio.ValueRanges[0].Increment == 5)
                        {
                            pRatioValue = ((UInt32)(curRatio * 10));
                            pRatioRange.RatioMin = (newRatio.ValueRanges[0].BaseValue) * 10;
                            pRatioRange.RatioMax = (newRatio.ValueRanges[0].MaximumValue) * 10;
                            pRatioRange.Step = newRatio.ValueRanges[0].Increment;
                        }
                        else
                        {
                            pRatioValue = ((UInt32)curRatio);
                            pRatioRange.RatioMin = newRatio.ValueRanges[0].BaseValue;
                            pRatioRange.RatioMax = newRatio.ValueRanges[0].MaximumValue;
                            pRatioRange.Step = newRatio.ValueRanges[0].Increment;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the same whole ratio to every boost state and then to P-state 0; either part is
        /// skipped when its count is zero.
        /// </summary>
        protected void UpdateCPURatioMsr(UInt32 ratioValue, int threadcount)
        {
            if (CorePerformanceBoostCount > 0)
            {
                UpdateCpbRatioLimit(ratioValue);
            }

            if (PstateCount > 0)
            {
                UpdatePstateRatioLimit(ratioValue);
            }
        }

        /// <summary>
        /// Applies a batch only when every item has type OC_Cores; an empty list or any other type
        /// returns without changes. Each item is matched to the live items by ApplicationId and
        /// written only when its value differs: id 3 goes to all boost states and id 2 goes to
        /// P-state 0. Unmatched and other ids are ignored.
        /// </summary>
        private void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bIsRatio = false;

            List<TuningConfigData> turboRatioLimitItems;
            int iDataIndex = 0;

            bRebootSystem = false;

            foreach (SaveTunningConfigData tmpTunningConfigData in pSaveTunningConfigDatas)
            {
                if (tmpTunningConfigData.Type != TuningConfigDataType.OC_Cores)
                {
                    bIsRatio = false;
                    break;
                }

                bIsRatio = true;
            }

            if (!bIsRatio)
            {
                return;
            }

            turboRatioLimitItems = new List<TuningConfigData>();
            // Current values are read back from the registers, so items that did not change cause
            // no write.
            RetrieveTurboRatioLimit(ref turboRatioLimitItems);
            foreach (SaveTunningConfigData tmpTunningConfigData in pSaveTunningConfigDatas)
            {
                iDataIndex = FindData.IndexOf(tmpTunningConfigData.ApplicationId, ref turboRatioLimitItems);
                if (iDataIndex >= 0)
                {
                    TuningConfigData tmpfanSpeedItem = turboRatioLimitItems[iDataIndex];
                    if (tmpfanSpeedItem.CurrentValue != tmpTunningConfigData.CurrentValue)
                    {
                        //update by ui value
                        if (tmpTunningConfigData.ApplicationId == APPID_CPB_RATIO)
                        {
                            UpdateCpbRatioLimit(tmpTunningConfigData.CurrentValue);
                        }
                        else if (tmpTunningConfigData.ApplicationId == APPID_PSTATE_RATIO)
                        {
                            UpdatePstateRatioLimit(tmpTunningConfigData.CurrentValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the whole ratio to float and passes it to UpdateCpbRatio for each boost index;
        /// with zero boost states nothing is written.
        /// </summary>
        private void UpdateCpbRatioLimit(UInt32 newValue)
        {
            float ratio = 0;

            if (CorePerformanceBoostCount == 0)
                return;

            ratio = Convert.ToSingle(newValue);

            for (int index = 0; index < CorePerformanceBoostCount; index++)
                UpdateCpbRatio(index, ratio);
        }

        /// <summary>
        /// Only P-state 0 is changed; later P-states keep their values.
        /// </summary>
        private void UpdatePstateRatioLimit(UInt32 newValue)
        {
            float ratio = 0;

            if (PstateCount == 0)
                return;

            ratio = Convert.ToSingle(newValue);

            UpdatePstateRatio(0, ratio);
        }

        /// <summary>
        /// Copies the template field by field and replaces CurrentValue with the live ratio when it
        /// is positive, otherwise keeping the template's value. Convert.ToUInt32 rounds half to
        /// even, so 12.5 is stored as 12 and 13.5 as 14.
        /// </summary>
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
                pNewTuningConfigData.CurrentValue = ratioValue > 0 ? Convert.ToUInt32(ratioValue) : srcData.CurrentValue;
                pNewTuningConfigData.DefaultValue = srcData.DefaultValue;
                pNewTuningConfigData.ActiveValue = srcData.ActiveValue;
                pNewTuningConfigData.IsEditable = srcData.IsEditable;
                pNewTuningConfigData.IsUsingFormula = srcData.IsUsingFormula;
                pNewTuningConfigData.IsSpecialIndexBase33MHZ = srcData.IsSpecialIndexBase33MHZ;
                pNewTuningConfigData.IsAutoOption = srcData.IsAutoOption;
                pNewTuningConfigData.IsSignSymbol = srcData.IsSignSymbol;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
