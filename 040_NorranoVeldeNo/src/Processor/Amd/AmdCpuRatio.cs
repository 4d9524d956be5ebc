/*
 * Reads and writes AMD core clock ratios through model-specific registers, which come in two
 * groups: boost registers at consecutive addresses from MSR_PSTATE_CURRENT_BASE_ADDRESS, followed
 * directly by the P-state registers. The constructor reads the size of each group once, from
 * mapped memory and from an MSR, and every later register address is derived from those sizes. A
 * read decodes a register's low bits into a ratio and merges it into an entry taken from the setup
 * table. A write encodes a ratio back into the register and writes it on each logical processor in
 * turn. The public overrides catch every exception, while the saving-mode and uncore members throw
 * NotSupportedException.
 */
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;

using Norrano.ComputerSystemHardware.Processor;

namespace Norrano.VeldeNo.Processor.Amd
{
    /// <summary>
    /// AMD Cpu Ratio Implementation
    /// </summary>
    internal class AmdCpuRatio : CpuRatio
    {
        #region Constants

        /// <summary>
        /// Physical address of the block whose byte at offset 0x15C holds the boost-register count
        /// read by RetrieveCpbCount.
        /// </summary>
        protected const uint AMD_CPB_BASE_ADDRESS = 0xE00C4000;
        protected const uint MSR_PSTATE_CURRENT_LIMIT = 0xC0010061;
        /// <summary>
        /// First register of the ratio groups: boost register i sits at this address plus i, and
        /// P-state register i at this address plus CorePerformanceBoostCount plus i.
        /// </summary>
        protected const uint MSR_PSTATE_CURRENT_BASE_ADDRESS = 0xC0010064;
        /// <summary>
        /// Control register whose bit 0 UpdatePstateRatio sets briefly and then restores after
        /// writing a P-state ratio.
        /// </summary>
        protected const uint MSR_PSTATE_CONTROL = 0xC0010062;
        /// <summary>
        /// ApplicationId values that UpdateTurboRatioLimit uses to send a saved entry to the
        /// P-state writer or to the boost writer.
        /// </summary>
        protected const byte APPID_PSTATE_RATIO = 2;
        protected const byte APPID_CPB_RATIO = 3;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Setup Table instance
        /// </summary>
        protected EasySetupTable m_easySetupMgr;

        #endregion

        #region Public Methods

        /// <summary>
        /// Class constructor
        /// </summary>
        public AmdCpuRatio()
            : this(null)
        {

        }
        /// <summary>
        /// Class constructor with Setup Table instance
        /// </summary>
        /// <param name="oEasySetupTableManager">Setup Table instance</param>
        public AmdCpuRatio(EasySetupTable oEasySetupTableManager)
        {
            // All hardware counts are read here, before any ratio call, because every register
            // address depends on them; a failure propagates out of the constructor.
            InitObjects(oEasySetupTableManager);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Return Core Performance Boost count
        /// </summary>
        public int CorePerformanceBoostCount
        {
            // Number of boost registers, 0 to 7 from a three-bit field, fixed at construction; it
            // also shifts where the P-state registers begin, so with a count of 1, P-state 0 is at
            // the base address plus 1.
            get;
            protected set;
        }

        /// <summary>
        /// Return Pstate count
        /// </summary>
        public int PstateCount
        {
            // Number of P-state registers, 0 to 7, fixed at construction; when it is 0, P-state
            // reads and writes return without touching hardware.
            get;
            protected set;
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
                // bRebootSystem comes out false on every path, including the catch below; a list
                // containing any entry of another type is ignored as a whole.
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
                // Writes the same ratio to whichever groups exist; a ratio below 8 in any existing
                // group raises ArgumentException inside, which is swallowed here.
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
                // On an exception the list stays as far as it was filled, because it is cleared
                // first and entries are then appended one at a time.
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
                // Exceptions are swallowed, so any output not yet assigned when the failure occurs
                // keeps the value the caller passed in.
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Neither saving-mode overload nor the uncore members are implemented for this processor
        /// family.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
            throw new NotSupportedException();
        }

        public override void SetSavingMode(int iMode)
        {
            throw new NotSupportedException();
        }

        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Retrieve Core Performance Boost count
        /// </summary>
        /// <param name="pCpbCount">Return Core Performance Boost count</param>
        protected virtual void RetrieveCpbCount(out int pCpbCount)
        {
            long AMD_CPU_PSTATE_CAP_ADDRESS = 0;
            ulong ulMemChunk = 0;
            
            unsafe
            {
                byte* pPstateCap = null;
                pCpbCount = 0;

                #region Map Memory
                // The count is read through a temporary mapping of physical memory; if the mapping
                // returns 0, the count stays 0 and nothing is unmapped.
                AMD_CPU_PSTATE_CAP_ADDRESS = AMD_CPB_BASE_ADDRESS + 0x15C;
                ulMemChunk = NativeYccMethods.MapMemEx(AMD_CPU_PSTATE_CAP_ADDRESS, 0x100);

                if (ulMemChunk == 0)
                {
                    return;
                }

                pPstateCap = (byte*)ulMemChunk;
                #endregion

                // The count is bits 2 to 4 of the first mapped byte; for example, a byte of 0x0C
                // gives (0x0C >> 2) & 7 = 3.
                pCpbCount = ((*pPstateCap) >> 2) & 0x7;

                #region Unmap Memory
                // The mapping is released as soon as the byte is read, so no pointer into it
                // outlives this call.
                NativeYccMethods.UnMapMemEx(ulMemChunk);
                ulMemChunk = 0;
                #endregion
            }
        }

        /// <summary>
        /// Retrieve PState count
        /// </summary>
        /// <param name="pPstateCount">Return PState count</param>
        protected virtual void RetrievePstateCount(out int pPstateCount)
        {
            ulong value = 0;
            ulong mask = 0;
            int mask2 = 0;

            pPstateCount = 0;

            NativeYccMethods.ReadMSR(MSR_PSTATE_CURRENT_LIMIT, out value);

            // Bits 4 to 6 of the register give the count; for example, 0x30 yields 0x30 >> 4 = 3.
            mask = value & 0x70;

            // conver to int for next
            mask2 = Convert.ToInt32(mask);

            pPstateCount = mask2 >> 4;
        }

        /// <summary>
        /// Retrieve murrent Core Performance Boost ratio
        /// </summary>
        /// <param name="pRatioValue">Return
        /// 
        /// urrent Core Performance Boost ratio</param>
        protected virtual void RetrieveCpbRatio(int nRatioIndex, out float pRatioValue)
        {
            uint current_cpb_base_address = 0;

            pRatioValue = 0.0f;

            // With no boost registers the ratio is 0 rather than an error; entry builders then
            // keep the table's own current value.
            if (CorePerformanceBoostCount == 0)
            {
                return;
            }

            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new IndexOutOfRangeException();
            }

            // Boost register n is read at the base address plus n, so index 0 reads the base
            // register itself.
            current_cpb_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(nRatioIndex);

            RetrieveRatio(current_cpb_base_address, out pRatioValue);
        }

        /// <summary>
        /// Retrieve murrent PState ratio
        /// </summary>
        /// <param name="pRatioValue">Return
        /// 
        /// urrent PState ratio</param>
        protected virtual void RetrievePstateRatio(int nRatioIndex, out float pRatioValue)
        {
            uint current_pstate_base_address = 0;

            pRatioValue = 0.0f;

            if (PstateCount == 0)
            {
                return;
            }

            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }

            // P-state registers follow the boost block: with 2 boost registers, P-state index 1 is
            // read at the base address plus 3.
            current_pstate_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + 
                                          Convert.ToUInt32(CorePerformanceBoostCount) +
                                          Convert.ToUInt32(nRatioIndex);

            RetrieveRatio(current_pstate_base_address, out pRatioValue);
        }

        /// <summary>
        /// Retrieve murrent Core Performance Boost/PState ratio
        /// </summary>
        /// <param name="pRatioValue">Return
        /// 
        /// urrent Core Performance Boost/PState ratio</param>
        /// <param name="msrAddress">MSR address</param>
        protected virtual void RetrieveRatio(uint msrAddress, out float pRatioValue)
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

            // The low six bits hold the multiplier less 16, so a field of 0 means 16 and the
            // largest field, 63, means 79.
            integer = (value & 0x3F) + 0x10;
            // Bits 6 to 8 select the divisor, and 0 means no division.
            divisor = (value & 0x1C0) >> 6;

            if (divisor == 0)
            {
                divisor2 = 1;
            }
            else
            {
                // conver to int for next
                integer2 = Convert.ToInt32(divisor);

                // A non-zero field n gives a divisor of 1 << n. For example, field 1 gives 2, so
                // 0x48 decodes to 24 / 2 = 12.0.
                divisor2 = 1 << integer2;
            }

            // With divisor field 0, for example, 0x0E decodes to (14 + 16) / 1 = 30.0; the
            // dividend is never below 16, so CalcDivision's zero check never applies here.
            pRatioValue = CalcDivision(Convert.ToInt32(integer), divisor2);
        }

        /// <summary>
        /// Update Core Performance Boost ratio
        /// </summary>
        /// <param name="pRatioValue">New Core Performance Boost ratio value</param>
        protected virtual void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
        {
            uint current_cpb_base_address = 0;
            uint temp = 0;

            if (CorePerformanceBoostCount == 0)
            {
                return;
            }

            // A zero ratio throws, but only after the empty-group return above, so with no boost
            // registers any value is accepted silently.
            if (nRatioValue == 0)
            {
                throw new ArgumentException();
            }

            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new IndexOutOfRangeException();
            }

            // Ratios of 16 and above use divisor field 0: a ratio of 30 is stored as 30 - 16 = 14,
            // and fractions round to the nearest whole number, ties to even.
            if (nRatioValue >= 16)
            {
                temp = Convert.ToUInt32(nRatioValue);
                temp -= 0x10;

                // The index is only bounds-checked: every boost register receives the same encoded
                // value, whatever index was given.
                for (int i = 0; i < CorePerformanceBoostCount ; i++)
                {
                    current_cpb_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(i);

                    UpdateRatio(current_cpb_base_address, temp, 0);
                }
            }
            else
            {
                // Ratios below 8 cannot be encoded, because half of the smallest multiplier, 16,
                // is 8.
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                // Ratios from 8 up to just below 16 are doubled and stored with extra value 64,
                // which sets divisor field 1: a ratio of 12 gives 24 - 16 = 8, plus 64, a low byte
                // of 0x48 that RetrieveRatio reads back as 12.0.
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
        protected virtual void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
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

            current_pstate_base_address = MSR_PSTATE_CURRENT_BASE_ADDRESS + 
                                          Convert.ToUInt32(CorePerformanceBoostCount) +
                                          Convert.ToUInt32(nRatioIndex);

            // Uses the same encoding as the boost writer, but only the single register at the
            // requested index is written.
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

            ulong oldPState = 0;
            ulong newPState = 0;
            // After the write, bit 0 of the control register is set for 10 ms and the register is
            // then restored; the read must come first so the restore has the original value.
            NativeYccMethods.ReadMSR(MSR_PSTATE_CONTROL, out oldPState);
            newPState = oldPState;
            newPState |= 0x1;
            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref newPState);
            Thread.Sleep(10);
            NativeYccMethods.WriteMSR(MSR_PSTATE_CONTROL, ref oldPState);
        }

        /// <summary>
        /// Update Core Performance Boost/PState ratio
        /// </summary>
        /// <param name="msrAddress">MSR address</param>
        /// <param name="nRatioValue">New Core Performance Boost/PState ratio value</param>
        protected virtual void UpdateRatio(uint msrAddress, uint nRatioValue, uint nExtraValue)
        {
            ulong value = 0;
            ulong tempShare = 0;
            bool bShare = false;
            // Captured before any pinning, so the loop below can put back the caller's affinity.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // Testing if the MSR address is within PState/Core Performance Boost address
            if ((msrAddress > MSR_PSTATE_CURRENT_BASE_ADDRESS) && (msrAddress < (MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount)))
            {
                // Boost registers after the first take bits 8 to 15 from the first boost register,
                // while the first keeps its own.
                bShare = true;
                NativeYccMethods.ReadMSR(MSR_PSTATE_CURRENT_BASE_ADDRESS, out value);
            }
            // The same applies to the P-state group, whose first register is at the base address
            // plus CorePerformanceBoostCount.
            if ((msrAddress > (MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount)) && (msrAddress < (MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount + PstateCount)))
            {
                bShare = true;
                NativeYccMethods.ReadMSR((uint)(MSR_PSTATE_CURRENT_BASE_ADDRESS + CorePerformanceBoostCount), out value);
            }

            if (bShare)
            {
                //Get Share Value
                tempShare = value & 0xFF00;
            }

            // All bits of the target register except the low byte are kept as read; the low byte
            // becomes the ratio field plus the extra value.
            NativeYccMethods.ReadMSR(msrAddress, out value);
            value &= 0xFFFFFFFFFFFFFF00;
            value += (nRatioValue + (ulong)nExtraValue);

            if (bShare)
            {
                // Byte 1 is then overwritten with the shared value taken from the group's first
                // register.
                value &= 0xFFFFFFFFFFFF00FF;
                value += tempShare;
            }

            // Each logical processor has its own copy of the register, so the process is pinned to
            // each one in turn and the same value is written. Afterwards, affinity is restored.
            for (int i = 0; i < ThreadCount; i++)
            {
                // Sets one bit per logical processor index, so index 3 gives mask 0x8; the loop
                // runs ThreadCount times, as set in InitObjects.
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                NativeYccMethods.WriteMSR(msrAddress, ref value);
            }
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
        }

        /// <summary>
        /// Divisor calculation
        /// </summary>
        /// <param name="dividend">Dividend</param>
        /// <param name="divisor">Divisor</param>
        /// <returns>Division result</returns>
        protected virtual float CalcDivision(int dividend, int divisor)
        {
            float value = 0.0f;

            float dd = 0;
            float dv = 0;

            // If either operand is 0 the result is 0 and no division happens; otherwise the result
            // is the float quotient, so 24 and 2 give 12.0.
            if ((dividend == 0) || (divisor == 0))
            {
                return value;
            }

            dd = Convert.ToSingle(dividend);
            dv = Convert.ToSingle(divisor);
            value = dd / dv;

            return value;
        }

        protected virtual void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            TuningConfigData tmpPstateDatas;
            List<TuningConfigData> PstateDatas = new List<TuningConfigData>();
            float ratioValue = 0.0f;

            try
            {
                // Only P-state register 0 is reported; with no P-state registers or no table
                // entry, the outputs are left unchanged.
                if (PstateCount > 0)
                {
                    RetrievePstateRatio(0, out ratioValue);

                    // Get PState data
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref PstateDatas);

                    if (PstateDatas.Count > 0)
                    {
                        TuningConfigData sourceData = PstateDatas[0];
                        GenerateTuningConfigData(ref sourceData, ratioValue, out tmpPstateDatas);
                        // When the table's first range steps by 5, values are reported in tenths:
                        // a ratio of 12.5 becomes 125 and a range of 8 to 30 becomes 80 to 300,
                        // while Step stays 5.
                        if (tmpPstateDatas.ValueRanges[0].Increment == 5)
                        {
                            pRatioValue = (uint)(ratioValue * 10.0);
                            pRatioRange.RatioMin = tmpPstateDatas.ValueRanges[0].BaseValue * 10;
                            pRatioRange.RatioMax = tmpPstateDatas.ValueRanges[0].MaximumValue * 10;
                            pRatioRange.Step = tmpPstateDatas.ValueRanges[0].Increment;
                        }
                        else
                        {
                            // Otherwise the cast truncates, so a ratio of 12.5 is reported as 12.
                            pRatioValue = (uint)ratioValue;
                            pRatioRange.RatioMin = tmpPstateDatas.ValueRanges[0].BaseValue;
                            pRatioRange.RatioMax = tmpPstateDatas.ValueRanges[0].MaximumValue;
                            pRatioRange.Step = tmpPstateDatas.ValueRanges[0].Increment;
                        }
                        
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        protected virtual void UpdateCPURatioMsr(uint ratioValue, int threadcount)
        {
            // Each existing group gets the same ratio, boost group first; a throw from the boost
            // write skips the P-state write.
            if (CorePerformanceBoostCount > 0)
            {
                UpdateCpbRatioLimit(ratioValue);
            }
            if (PstateCount > 0)
            {
                UpdatePstateRatioLimit(ratioValue);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Initialize internal objects
        /// </summary>
        /// <param name="oEasySetupTableManager">Setup Table instance</param>
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            int cpbCount = 0;
            int pstateCount = 0;

            ProcessorVendors pVendor = ProcessorVendors.AMD;
            uint pFamily = 0;
            int pCoreCount = 0;
            int pThreadCount = 0;

            try
            {
                //proc info  
                ProcessorInterpretor.GetManuature(out pVendor, out pFamily, out pCoreCount, out pThreadCount);

                // Setup Table object
                if (null == oEasySetupTableManager)
                {
                    m_easySetupMgr = new EasySetupTable(pVendor, pFamily);
                }
                else
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }
                // Counts are read into locals and assigned only after both reads succeed.
                RetrieveCpbCount(out cpbCount);
                RetrievePstateCount(out pstateCount);

                CorePerformanceBoostCount = cpbCount;
                PstateCount = pstateCount;

                CoreCount = (Convert.ToUInt32(pCoreCount));
                ThreadCount = (Convert.ToUInt32(pThreadCount));
            }
            catch
            {
                throw;
            }
        }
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

            // The output is rebuilt from scratch: at most one P-state entry, then at most one
            // boost entry, each added only when its group exists and the table supplies a
            // template.
            if (pTunningConfigDatas.Count > 0) { pTunningConfigDatas.Clear(); }

            try
            {
                if (PstateCount > 0)
                {
                    // Only register 0 of each group is read; its ratio replaces the template's
                    // CurrentValue when above 0.
                    RetrievePstateRatio(0, out ratioValue);
                    
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref PstateDatas);

                    if (PstateDatas.Count > 0)
                    {
                        TuningConfigData sourceData = PstateDatas[0];
                        GenerateTuningConfigData(ref sourceData, ratioValue, out PstateData);

                        pTunningConfigDatas.Add(PstateData);
                    }
                }
                if (CorePerformanceBoostCount > 0)
                {
                    RetrieveCpbRatio(0, out ratioValue);
                    // Boost entries come from the TurboRatio control type, and P-state entries
                    // from Ratio.
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref OemDatas);

                    if (OemDatas.Count > 0)
                    {
                        TuningConfigData sourceData = OemDatas[0];
                        GenerateTuningConfigData(ref sourceData, ratioValue, out CpbData);

                        pTunningConfigDatas.Add(CpbData);
                    }
                }
            }
            catch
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
            // Every entry must be a core-ratio entry; an empty list, or any entry of another type,
            // makes the whole call return without writing.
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
            // Current values are re-read from hardware so that only entries that actually differ
            // are written.
            RetrieveTurboRatioLimit(ref pCurrentRatioDatas);

            foreach (SaveTunningConfigData saveData in pSaveTunningConfigDatas)
            {
                // Entries are matched by ApplicationId; an entry with no match, shown by a
                // negative index, is skipped.
                index = FindData.IndexOf(saveData.ApplicationId, ref pCurrentRatioDatas);
                if (index >= 0)
                {
                    TuningConfigData ratioData = pCurrentRatioDatas[index];
                    if (ratioData.CurrentValue != saveData.CurrentValue)
                    {
                        // Matched IDs other than the two constants are never written.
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
            // This always targets index 0, but UpdateCpbRatio writes the value to every boost
            // register.
            ratioValue = Convert.ToSingle(newValue);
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
            // Only P-state index 0 is changed.
            ratioValue = Convert.ToSingle(newValue);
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
                // Every field except CurrentValue is taken from the template as is.
                pNewTuningConfigData = new TuningConfigData();
                pNewTuningConfigData.ApplicationId = srcData.ApplicationId;
                pNewTuningConfigData.Title = srcData.Title;
                pNewTuningConfigData.Type = srcData.Type;
                pNewTuningConfigData.ValueRanges = srcData.ValueRanges;
                // The hardware ratio is rounded to the nearest whole number, ties to even, so 12.5
                // becomes 12 and 13.5 becomes 14; a ratio of 0 keeps the template's value.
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
