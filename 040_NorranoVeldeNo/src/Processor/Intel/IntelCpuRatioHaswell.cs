/*
 * Reads and writes CPU ratio settings for one processor generation through model-specific
 * registers, a single memory-mapped word at a fixed physical address, and the firmware setup
 * table. GetRatio reads the per-core turbo limits from the registers and then merges in the setup
 * table's TurboRatio data. SetRatio either sends the list to the setup table and asks for a
 * reboot, or writes the registers at once. The mapped word acts as a mode switch: 0xFF means
 * per-core limits, and any other value is shown as one real-time ratio. Writes to
 * MSR_IA32_PERF_CTL move the process affinity across logical CPUs and restore it in a finally
 * block.
 */
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// The uncore ratio lives in the two low 7-bit fields of MSR_RING_RATIO_LIMIT. In the tuning
    /// lists it is marked by ApplicationId 16384 and type Uncore. The turbo entries use ids 2 or 3
    /// and up.
    /// </summary>
    class IntelCpuRatioHaswell : IntelCpuRatio
    {
        /// <summary>
        /// Filled by CheckRatioWithEasySetupTabele from Motherboard.GetSeriesChipsets on each call.
        /// No other member here reads it.
        /// </summary>
        protected SeriesChipsets scInfo;

        public IntelCpuRatioHaswell() { }

        /// <summary>
        /// Hands the setup-table manager to the base class. The read paths below call
        /// m_easySetupMgr directly, while UpdateRatioInEasySetupTable creates one when it is null.
        /// </summary>
        public IntelCpuRatioHaswell(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager) { }

        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // The check is true when a requested ratio is above a table entry that is 0 or
                // still at its default. In that case the whole list goes to the setup table and a
                // reboot is flagged. Otherwise the registers are written at once and no reboot is
                // needed.
                if (CheckRatioWithEasySetupTabele(ref pSaveTunningConfigDatas))
                {
                    UpdateRatioInEasySetupTable(ref pSaveTunningConfigDatas, out bRebootSystem);
                }
                else
                {
                    UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
                    bRebootSystem = false;
                }
            }
            catch
            {
                throw;
            }
        }
        

        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // Goes straight to the inherited register-writing overload, so bRebootSystem is
                // always false here.
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch
            {
                throw;
            }
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // The list gets the register values first, and the setup-table data is merged in
                // afterwards.
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // Appends exactly one Uncore entry, built from the ring ratio register and MSR
                // 0xCE.
                RetrieveUncorRatio(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                // The value is the 7-bit field read by RetrieveUncorRatioMsr, so it lies between 0
                // and 127 whatever range is reported.
                RetrieveUncorRatioMsr(ref pRatioValue);
                // The fixed range of 8 to 80 in steps of 1 matches the ValueRanges entry that
                // RetrieveUncorRatio builds, so both read paths offer the same limits.
                pRatioRange.RatioMax = 80;
                pRatioRange.RatioMin = 8;
                pRatioRange.Step = 1;
            }
            catch
            {
                throw;
            }
        }

        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                var isUncoreActived = false;
                var uncoreRatio = 0u;
                // Each matching entry overwrites uncoreRatio, so if there are duplicates the last
                // one in the list wins. 16384 is the id that RetrieveUncorRatio gives the Uncore
                // entry.
                foreach (var item in pSaveTunningConfigDatas)
                {
                    if (item.ApplicationId == 16384 &&
                        item.Type == TuningConfigDataType.Uncore)
                    {
                        isUncoreActived = true;
                        uncoreRatio = item.CurrentValue;
                    }
                }

                // When no entry matches, the register is left untouched.
                if (isUncoreActived)
                {
                    UpdateUncorRatio(ref uncoreRatio);
                }
            }
            catch
            {
                throw;
            }
        }

        public void SetProcessorUncoreRatio(ref uint pRatioValue)
        {
            try
            {
                // Same read-modify-write as SetUncoreRatio, but the value is given directly
                // instead of being looked up in a list.
                UpdateUncorRatioMsr(ref pRatioValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The list is ordered by active-core count: entry j is the limit for j+1 active cores and
        /// fills byte j of MSR_TURBO_RATIO_LIMIT. Up to eight entries are packed into the value.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 value = 0;
            UInt64 StatusValue = 0;
            UInt64 lowmem = 0;
            unsafe
            {
                uint* memmap = null;
                int iIndex = 0;
                UInt64 ldValue = 0;
                UInt64 CpuTdp = 0;
                // Captured before any affinity change, so the finally block can put the process
                // back, including after an exception from a register write.
                IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
                // An empty list returns here, before anything is mapped or written.
                if (0 == pSaveTunningConfigDatas.Count)
                {
                    return;
                }
                try
                {
                    // A single entry with ApplicationId 2 is the "Real Time Ratio" form that
                    // RetrieveTurboRatioLimitMsr produces when the mapped word is not 0xFF. Its
                    // value is stored in the mapped word and passed to UpdateFlexRatio, and
                    // MSR_TURBO_RATIO_LIMIT is not touched.
                    if (pSaveTunningConfigDatas.Count == 1 && pSaveTunningConfigDatas[0].ApplicationId == 2)
                    {
                        SaveTunningConfigData oSaveData = pSaveTunningConfigDatas[0];
                        lowmem = NativeYccMethods.MapMemEx(0xFED15990L, 1);
                        // If mapping fails, the method returns without calling UpdateFlexRatio.
                        // The finally block still restores affinity.
                        if (0 == lowmem)
                        {
                            return;
                        }
                        memmap = (uint*)lowmem;
                        *memmap = oSaveData.CurrentValue;
                        NativeYccMethods.UnMapMemEx(lowmem);
                        UpdateFlexRatio((int)oSaveData.CurrentValue);
                    }
                    else
                    {
                        // The last entry, the limit for the most active cores, decides the mode.
                        // It is compared with bits 8 to 15 of MSR 0xCE.
                        iIndex = pSaveTunningConfigDatas.Count - 1;
                        ldValue = pSaveTunningConfigDatas[iIndex].CurrentValue;
                        NativeYccMethods.ReadMSR(0xCE, out value);
                        CpuTdp = (value & 0xFF00) >> 8;
                        // For example, with CpuTdp 36 a list ending in 38 takes this branch, and a
                        // list ending in 34 takes the other.
                        if (ldValue >= CpuTdp)
                        {
                            //enable unlimited mode
                            lowmem = NativeYccMethods.MapMemEx(0xFED15990L, 1);
                            // A failed map skips only the mode word. The register writes below
                            // still happen.
                            if (0 != lowmem)
                            {
                                memmap = (uint*)lowmem;
                                *memmap = 0xff;
                                NativeYccMethods.UnMapMemEx(lowmem);
                            }
                            // Bits 8 to 15 of MSR_IA32_PERF_CTL receive the first entry's ratio,
                            // the limit for one active core. All other bits keep the values just
                            // read.
                            NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out StatusValue);
                            StatusValue &= 0xFFFFFFFFFFFF00FF;
                            StatusValue |= (pSaveTunningConfigDatas[0].CurrentValue << 8);
                            // Each MSR write acts only on the CPU the thread runs on, so affinity
                            // is moved to each logical CPU in turn.
                            for (int j = 0; j < ThreadCount; j++)
                            {
                                Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << j);
                                NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref StatusValue);
                            }
                            // From here on, value is rebuilt as the packed turbo limits, with
                            // entry j in byte j. For example, 40, 39, 38 give 0x262728. Entries
                            // past the eighth are not packed.
                            StatusValue = 0;
                            value = pSaveTunningConfigDatas[0].CurrentValue;
                            if (pSaveTunningConfigDatas.Count > 1)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[1].CurrentValue << 8);
                            }
                            if (pSaveTunningConfigDatas.Count > 2)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[2].CurrentValue << 16);
                            }
                            if (pSaveTunningConfigDatas.Count > 3)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[3].CurrentValue << 24);
                            }
                            if (pSaveTunningConfigDatas.Count > 4)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[4].CurrentValue << 32);
                            }
                            if (pSaveTunningConfigDatas.Count > 5)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[5].CurrentValue << 40);
                            }
                            if (pSaveTunningConfigDatas.Count > 6)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[6].CurrentValue << 48);
                            }
                            if (pSaveTunningConfigDatas.Count > 7)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[7].CurrentValue << 56);
                            }
                            // Each pass shifts the mask one more byte to the left, so after n
                            // entries bytes 0 to n-1 are cleared and the higher bytes keep the
                            // register's values. With three entries the combined mask is
                            // 0xFFFFFFFFFF000000.
                            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out StatusValue);
                            for (int j = 0; j < pSaveTunningConfigDatas.Count; j++)
                            {
                                StatusValue &= 0xFFFFFFFFFFFFFF00 << (j * 8);
                            }
                            value |= StatusValue;
                            NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);
                        }
                        else
                        {
                            //disable unlimited mode
                            lowmem = NativeYccMethods.MapMemEx(0xFED15990L, 1);
                            // The mapped word gets the last entry's ratio instead of 0xFF.
                            // RetrieveTurboRatioLimitMsr later reads this back as a single
                            // real-time ratio.
                            if (0 != lowmem)
                            {
                                memmap = (uint*)lowmem;
                                *memmap = (uint)ldValue;
                                NativeYccMethods.UnMapMemEx(lowmem);
                            }
                            // In this branch PERF_CTL takes ldValue, not the first entry's value.
                            NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out StatusValue);
                            StatusValue &= 0xFFFFFFFFFFFF00FF;
                            StatusValue |= (ldValue << 8);
                            for (int j = 0; j < ThreadCount; j++)
                            {
                                Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << j);
                                NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref StatusValue);
                            }
                            StatusValue = 0;
                            // Every entry is set to ldValue, so all active-core limits become
                            // equal. The caller's list items are changed too. For example, 45, 44,
                            // 40 with CpuTdp 42 become 40, 40, 40, packed as 0x282828.
                            for (int j = 0; j < pSaveTunningConfigDatas.Count; j++)
                            {
                                pSaveTunningConfigDatas[j].CurrentValue = (uint)ldValue;
                            }
                            value = pSaveTunningConfigDatas[0].CurrentValue;
                            if (pSaveTunningConfigDatas.Count > 1)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[1].CurrentValue << 8);
                            }
                            if (pSaveTunningConfigDatas.Count > 2)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[2].CurrentValue << 16);
                            }
                            if (pSaveTunningConfigDatas.Count > 3)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[3].CurrentValue << 24);
                            }
                            if (pSaveTunningConfigDatas.Count > 4)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[4].CurrentValue << 32);
                            }
                            if (pSaveTunningConfigDatas.Count > 5)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[5].CurrentValue << 40);
                            }
                            if (pSaveTunningConfigDatas.Count > 6)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[6].CurrentValue << 48);
                            }
                            if (pSaveTunningConfigDatas.Count > 7)
                            {
                                // type is 32 bit, so value must be type casted as UInt64, at least
                                value |= ((UInt64)pSaveTunningConfigDatas[7].CurrentValue << 56);
                            }
                            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out StatusValue);
                            for (int j = 0; j < pSaveTunningConfigDatas.Count; j++)
                            {
                                StatusValue &= 0xFFFFFFFFFFFFFF00 << (j * 8);
                            }
                            value |= StatusValue;
                            NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Runs on every exit from the try, including the return after a failed map.
                    Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                }
            }
        }

        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 value = 0;
            int iRatio = 0;
            int iShift = 0;
            // Stays 0 if mapping fails, and 0 selects the real-time branch below.
            UInt32 var32 = 0;
            unsafe
            {
                uint* memmap = null;
                UInt64 lowmem = 0;
                try
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                    lowmem = NativeYccMethods.MapMemEx(0xFED15990L, 1);
                    if (lowmem > 0)
                    {
                        memmap = (uint*)lowmem;
                        var32 = *memmap;
                        NativeYccMethods.UnMapMemEx(lowmem);
                    }
                    // 0xFF in the mapped word, the value written in unlimited mode, means one
                    // entry per active-core count, each taken from a register byte.
                    if (0xFF == var32)
                    {
                        for (int j = 0; j < CoreCount; j++)
                        {
                            iRatio = 0;
                            iShift = 0;
                            // The j > 0 test only skips a zero shift. Both branches take byte j of
                            // the register.
                            if (j > 0)
                            {
                                iShift = 8 * j;
                                iRatio = (int)((value >> iShift) & 0xFF);
                            }
                            else
                            {
                                iRatio = (int)(value & 0xFF);
                            }
                            // The first zero byte ends the list, so fewer than CoreCount entries
                            // can be returned. With bytes 0x28, 0x27, 0x00, only two entries are
                            // added.
                            if (0 == iRatio)
                            {
                                break;
                            }
                            TuningConfigData oData = new TuningConfigData();
                            oData.ValueRanges.Add(new TuningValueRange()
                            {
                                BaseValue = 8,
                                Increment = 1,
                                MaximumValue = 64,
                                Precision = 1
                            });
                            // Ids start at 3 for one active core, which keeps them apart from the
                            // real-time id 2.
                            oData.ApplicationId = j + 3;
                            oData.Type = TuningConfigDataType.CpuCoreRatio;
                            oData.Title = string.Format("{0} Active Core", j + 1);
                            // Default, current and active values all start as the register byte.
                            // RetrieveTurboRatioLimit then passes the list to UpdateDefaultValue.
                            oData.DefaultValue = Convert.ToUInt32(iRatio);
                            oData.CurrentValue = Convert.ToUInt32(iRatio);
                            oData.ActiveValue = Convert.ToUInt32(iRatio);
                            oData.IsEditable = true;
                            pTunningConfigDatas.Add(oData);
                        }
                    }
                    else
                    {
                        // Otherwise CoreCount identical entries are added, each with ApplicationId
                        // 2 and the mapped word as its value. UpdateTurboRatioLimitMsr takes its
                        // mapped-word-only path only when it gets back exactly one entry with this
                        // id.
                        for (int j = 0; j < CoreCount; j++)
                        {
                            TuningConfigData oData = new TuningConfigData();
                            oData.ValueRanges.Add(new TuningValueRange()
                            {
                                BaseValue = 8,
                                Increment = 1,
                                MaximumValue = 64,
                                Precision = 1
                            });
                            oData.ApplicationId = 2;
                            oData.Type = TuningConfigDataType.CpuCoreRatio;
                            oData.Title = string.Format("Real Time Ratio");
                            oData.DefaultValue = var32;
                            oData.CurrentValue = var32;
                            oData.ActiveValue = var32;
                            oData.IsEditable = true;
                            pTunningConfigDatas.Add(oData);
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            UInt64 value = 0;
            unsafe
            {
                uint* memmap = null;
                UInt64 lowmem = 0;
                try
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                    lowmem = NativeYccMethods.MapMemEx(0xFED15990L, 1);
                    // A failed map returns without any write.
                    if (0 == lowmem)
                    {
                        return;
                    }
                    memmap = (uint*)lowmem;
                    // Only the mapped word changes. A positive iMode stores 8; zero or a negative
                    // value stores 0xFF, which RetrieveTurboRatioLimitMsr treats as per-core mode.
                    if (iMode > 0)
                    {
                        *memmap = 8;
                    }
                    else
                    {
                        *memmap = 0xff;
                    }
                    NativeYccMethods.UnMapMemEx(lowmem);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// This is never true on INTEL100 or INTEL100F chipsets. Otherwise it is true when some
        /// requested ratio is above the table value and that table value is 0 or still the default.
        /// Only the entries that both the request list and the table hold are compared.
        /// </summary>
        private bool CheckRatioWithEasySetupTabele(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            // Starts false, so an empty list on either side leaves the result false.
            bool bResult = false;
            try
            {
                scInfo = 0;
                Motherboard.GetSeriesChipsets(ref scInfo);
                if (scInfo != SeriesChipsets.Intel_Z100Series && scInfo != SeriesChipsets.Intel_Z100Series)
                {
                    List<TuningConfigData> tuningDatas = new List<TuningConfigData>();
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref tuningDatas);
                    // Entries are paired by index, so entry i of the request is compared only with
                    // entry i of the table.
                    for (int i = 0; i < tuningDatas.Count && i < pSaveTunningConfigDatas.Count; ++i)
                    {
                        // For example, a request of 45 against a table value of 42 whose default
                        // is also 42 sets the result. Against 44 with default 42 it does not,
                        // since that entry was already changed. Once true, later entries cannot
                        // clear it.
                        if (pSaveTunningConfigDatas[i].CurrentValue > tuningDatas[i].CurrentValue)
                        {
                            if ((tuningDatas[i].CurrentValue == 0) || (tuningDatas[i].CurrentValue == tuningDatas[i].DefaultValue))
                            {
                                bResult = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return bResult;
        }

        private void UpdateRatioInEasySetupTable(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<TuningConfigData> bclkDatas = new List<TuningConfigData>();
            // A missing manager is created here, so this path also works when the parameterless
            // constructor was used.
            if (null == m_easySetupMgr)
            {
                m_easySetupMgr = new EasySetupTable();
            }
            try
            {
                // The flag becomes true only after SetData returns. If SetData throws, the
                // exception goes to the caller.
                bRebootSystem = false;
                m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref pSaveTunningConfigDatas);
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        protected void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 value = 0;
            UInt32 uncoreRatio = 0;
            try
            {
                TuningConfigData oData = new TuningConfigData();
                TuningValueRange oTuningValueRange = new TuningValueRange();
                oData.Type = TuningConfigDataType.Uncore;
                oData.IsUsingFormula = true;
                oData.IsEditable = true;
                oData.Unit = string.Empty;
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                // Bits 0 to 6 of MSR_RING_RATIO_LIMIT. For example, a low word of 0x2A2A gives 42.
                uncoreRatio = (uint)(value & 0x7F);
                oTuningValueRange.BaseValue = 8;
                oTuningValueRange.MaximumValue = 80;
                oTuningValueRange.Precision = 1;
                oTuningValueRange.Increment = 1;
                oData.ValueRanges.Add(oTuningValueRange);
                // 16384 is the id that SetUncoreRatio looks for when the list comes back.
                oData.ApplicationId = 16384;
                oData.Title = string.Format("Uncore");
                oData.Hint = string.Format("{0} displayed for this element in the user interface", oData.Title);
                oData.IsAutoOption = false;
                // The default comes from bits 8 to 15 of MSR 0xCE, the same field
                // UpdateTurboRatioLimitMsr compares against, not from the ring ratio register.
                NativeYccMethods.ReadMSR(0xCE, out value);
                oData.DefaultValue = Convert.ToUInt32((value & 0xFF00) >> 8);
                oData.CurrentValue = uncoreRatio;
                oData.ActiveValue = uncoreRatio;
                pTunningConfigDatas.Add(oData);
            }
            catch
            {
                throw;
            }
        }

        protected void RetrieveUncorRatioMsr(ref uint UncoreRatio)
        {
            UInt64 value = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                // Same 7-bit field as RetrieveUncorRatio, without building a list entry.
                UncoreRatio = (uint)(value & 0x7F);
            }
            catch
            {
                throw;
            }
        }

        protected void UpdateUncorRatio(ref uint UncoreRatio)
        {
            UInt64 value = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                // The mask clears bits 0 to 6 and 8 to 14, and keeps bit 7, bit 15 and everything
                // above. The ratio then goes into both 7-bit fields; 35 (0x23) gives a low word of
                // 0x2323 plus any kept bits. Nothing checks the range, so a value above 127 also
                // reaches bit 7 or bit 15.
                value &= 0xFFFFFFFFFFFF8080;
                value |= ((UInt64)UncoreRatio << 8) | UncoreRatio;
                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref value);
            }
            catch
            {
                throw;
            }
        }

        protected void UpdateUncorRatioMsr(ref uint UncoreRatio)
        {
            UInt64 value = 0;
            try
            {
                // Same bit layout and steps as UpdateUncorRatio. This copy is reached through
                // SetProcessorUncoreRatio.
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                value &= 0xFFFFFFFFFFFF8080;
                value |= ((UInt64)UncoreRatio << 8) | UncoreRatio;
                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref value);
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> tmpTuningDatas = new List<TuningConfigData>();
            // Register values are added first. The setup table's TurboRatio data goes into a
            // separate list, and both lists are handed to UpdateDefaultValue.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref tmpTuningDatas);
            UpdateDefaultValue(ref tmpTuningDatas, ref pTunningConfigDatas);
        }
    }
}
