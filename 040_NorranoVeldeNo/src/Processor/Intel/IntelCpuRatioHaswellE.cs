/*
 * Reads and writes model-specific registers through NativeYccMethods to show and change the
 * per-active-core turbo ratio limits and the uncore (ring) ratio. The retrieval methods decode one
 * 8-bit ratio per byte of MSR_TURBO_RATIO_LIMIT, then MSR_TURBO_RATIO_LIMIT1 and
 * MSR_TURBO_RATIO_LIMIT2 for higher core counts, and turn each ratio into a TuningConfigData
 * entry. The update methods write the same byte layout back, either from a SaveTunningConfigData
 * list or from one ratio. Ratio writes first go through the overclocking mailbox register, then
 * pin the process to each logical processor in turn for per-thread registers, and restore the
 * saved affinity in finally. Bit 16 of MSR_IA32_MISC_ENABLES is set before the per-thread
 * IA32_PERF_CTL writes and cleared after them.
 */
namespace Norrano.VeldeNo.Processor.Intel
{
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.EasyFunctions;
    using Norrano.NativeFunctions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Threading;

    /// <summary>
    /// Uses CoreCount, ThreadCount, FlexRatio, MaximumNonTurboRatio, m_easySetupMgr and the MSR_*
    /// register constants without declaring them, so they are inherited; only the three constants
    /// below are its own.
    /// </summary>
    internal class IntelCpuRatioHaswellE : IntelCpuRatio
    {
        /// <summary>
        /// Every mailbox write in this class sets bit 63 together with a command pattern in bits 32
        /// and up; ratio writes also put the ratio in the low byte.
        /// </summary>
        private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
        /// <summary>
        /// 0x10 shifted left by 32 equals 1UL &lt;&lt; 36, which is the word, together with bit 63,
        /// that the first mailbox write in both UpdateTurboRatioLimitMsr overloads sends.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        /// <summary>
        /// 0x11 shifted left by 32 sets bits 32 and 36; the single-ratio overload sets those two
        /// bits by hand, so both overloads send the same command bits.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        public IntelCpuRatioHaswellE()
        {
        }

        public IntelCpuRatioHaswellE(EasySetupTable oEasySetupTableManager) : base(oEasySetupTableManager)
        {
        }

        /// <summary>
        /// Applies per-core ratios from the list; bRebootSystem stays false on this path, unlike
        /// the single-ratio overload.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                this.UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// bRebootSystem becomes true only after the update returns without throwing; an exception
        /// leaves it false and propagates.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                this.UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Appends one Uncore entry to the caller's list; see RetrieveUncorRatio for how its values
        /// are read.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                this.RetrieveUncorRatio(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports the low 7 bits of MSR_RING_RATIO_LIMIT with a fixed range of 8 to 80 in steps of
        /// 1, which is a wider floor than the 12 to 80 range RetrieveUncorRatio advertises.
        /// </summary>
        public void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                this.RetrieveUncorRatioMsr(ref pRatioValue);
                pRatioRange.RatioMax = 80;
                pRatioRange.RatioMin = 8;
                pRatioRange.Step = 1;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Matches on ApplicationId 0x4000 with type Uncore, the pair RetrieveUncorRatio produces.
        /// If several entries match, the last one wins; if none match, no register is written.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                uint rValue = 0;
                bool bRetrieved = false;
                foreach (SaveTunningConfigData pData in pSaveTunningConfigDatas)
                {
                    if (pData.ApplicationId == 0x4000 && pData.Type == TuningConfigDataType.Uncore)
                    {
                        bRetrieved = true;
                        rValue = pData.CurrentValue;
                    }
                }
                if (bRetrieved)
                {
                    this.UpdateUncorRatio(ref rValue);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the given ratio straight to the ring ratio register with no list lookup.
        /// </summary>
        public void SetProcessorUncoreRatio(ref uint pRatioValue)
        {
            try
            {
                UpdateUncorRatioMsr(ref pRatioValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Expects the list in the order RetrieveTurboRatioLimitMsr builds it: index i holds the
        /// ratio for i+1 active cores, up to CoreCount entries. Index 0 also feeds the mailbox and
        /// IA32_PERF_CTL. An empty list returns before any register or affinity is touched.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            int workIndex = 0;
            ulong currentFlexRatio = 0;
            ulong perff = 0;
            ulong ratiovalue = 0;
            // Saved before any pinning so finally can restore it whichever step throws.
            IntPtr originalAffinity = System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
                return;

            try
            {
                // Sets bit 16 of MSR_IA32_MISC_ENABLES on every logical processor ahead of the
                // IA32_PERF_CTL writes below.
                this.SwtichEIST_Status(true);

                workIndex = pSaveTunningConfigDatas.Count - 1;
                uint newFlexRatio = pSaveTunningConfigDatas[workIndex].CurrentValue;
                NativeYccMethods.ReadMSR(0xCE, out currentFlexRatio);

                // First mailbox command is bit 36 plus bit 63; the read-back below follows a 10 ms
                // pause.
                perff |= (1ul << 36);
                perff |= (1ul << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref perff);
                Thread.Sleep(10);

                // Reuses the read-back word: its low byte is replaced by the first entry's ratio
                // and the write command and bit 63 are ORed on top, while other bits read back are
                // kept. Example: ratio 40 puts 0x28 in the low byte with bits 32, 36 and 63 set.
                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out perff);
                perff &= ~0xffUL;
                perff |= pSaveTunningConfigDatas[0].CurrentValue;       //- CPU Ratio
                perff |= ((ulong)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                perff |= (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref perff);
                // A 500 ms pause separates the mailbox write from the per-thread register writes.
                Thread.Sleep(500);

                // Replaces bits 8 to 15 of IA32_PERF_CTL with the first entry's ratio, so ratio 40
                // becomes 0x2800. The word read on the current processor is then written to every
                // logical processor.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out perff);
                perff &= ~0xff00UL;
                perff |= (pSaveTunningConfigDatas[0].CurrentValue) << 8;

                for (int i = 0; i < ThreadCount; i++)
                {
                    // 1 << i is a 32-bit int shift, so the mask is only correct for thread indexes
                    // below 31. Affinity is restored in finally.
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity =
                            (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref perff);
                }

                // Clears bit 16 again on every logical processor once all IA32_PERF_CTL writes are
                // done.
                SwtichEIST_Status(false);

                //1: Core Ratio
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out perff);
                // Byte i of MSR_TURBO_RATIO_LIMIT holds the ratio for i+1 active cores, and the
                // loop stops at eight bytes. Bytes at or above CoreCount keep their read value:
                // CoreCount 6 rewrites bytes 0 to 5 and leaves bytes 6 and 7 as read.
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i == 8)
                        break;
                    perff = perff & ~(0xffUL << (i * 8));
                    ratiovalue |= ((ulong)pSaveTunningConfigDatas[i].CurrentValue) << (8 * i);
                }
                perff |= ratiovalue;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref perff);

                // List entries from index 8 go to MSR_TURBO_RATIO_LIMIT1, with entry i+8 in byte
                // i.
                if (CoreCount > 8)
                {
                    perff = 0;
                    ratiovalue = 0;
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out perff);
                    for (int i = 0; i < (CoreCount - 8); i++)
                    {
                        perff = perff & ~(0xffUL << (i * 8));
                        ratiovalue |= ((ulong)pSaveTunningConfigDatas[i + 8].CurrentValue) << (8 * i);
                    }
                    perff |= ratiovalue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref perff);
                }

                perff = 0;
                // List entries from index 16 go to MSR_TURBO_RATIO_LIMIT2 in the same way; above
                // 16 cores both extra registers are written.
                if (CoreCount > 16)
                {
                    perff = 0;
                    ratiovalue = 0;
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out perff);
                    for (int i = 0; i < (CoreCount - 16); i++)
                    {
                        perff = perff & ~(0xffUL << (i * 8));
                        ratiovalue |= ((ulong)pSaveTunningConfigDatas[i + 16].CurrentValue) << (8 * i);
                    }
                    perff |= ratiovalue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref perff);
                }

                // Runs for every core count: MSR_TURBO_RATIO_LIMIT2 is re-read and written back
                // with bit 63 set, as the last register write.
                perff = 0;
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out perff);
                perff |= (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref perff);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Restores the affinity saved on entry, also when a read or write has thrown.
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reports the all-cores-active ratio from byte CoreCount-1 of MSR_TURBO_RATIO_LIMIT;
        /// CoreCount 6 shifts by 40 and reads bits 40 to 47. The range starts at 12 to 64 step 1,
        /// then its minimum is replaced by bits 40 to 43 of register 0xCE and its maximum is chosen
        /// from the flex ratio field.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            ulong perff = 0;
            int workIndex = 0;
            uint ratioValue = 0;
            List<uint> ratioValues = new List<uint>();

            // Outputs are zeroed first, so a caller sees zeros if the first read throws.
            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out perff);
                workIndex = (int)(CoreCount - 1) * 8;
                ratioValue = (uint)((perff & ((ulong)0xff << workIndex)) >> workIndex);
                pRatioValue = ratioValue;
                pRatioRange.RatioMin = 12;
                pRatioRange.RatioMax = 64;
                pRatioRange.Step = 1;

                NativeYccMethods.ReadMSR(0xCE, out perff);
                pRatioRange.RatioMin = (uint)(((perff & 0xF0000000000UL) >> 40));


                // (perff & 0xF0000) >> 17 keeps bits 17 to 19, giving 0 to 7. A value of 7 sets
                // the maximum to 80, 0 caps it at the all-cores ratio read above, and any other
                // value adds FlexRatio to that ratio.
                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out perff);
                int maxRatio = 0;
                maxRatio = (int)((perff & 0xF0000) >> 17);
                if (maxRatio == 7)
                {
                    pRatioRange.RatioMax = 80;
                }
                else if (maxRatio == 0)
                {
                    pRatioRange.RatioMax = ratioValue;
                }
                else
                {
                    pRatioRange.RatioMax = ratioValue + FlexRatio;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Appends one editable CpuCoreRatio entry per active-core count, in core order, from the
        /// three turbo ratio registers. Each entry gets a range of 12 to 80 step 1, and its
        /// default, current and active values are all set to the byte read.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong perff = 0;
            int ratioValue = 0;
            int mask;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out perff);
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i == 8)
                        break;
                    ratioValue = 0;
                    mask = 0;
                    // Shifting right by 8*i and masking with 0xff extracts byte i; for i = 0 the
                    // mask alone is enough. Example: a register ending in 0x2A2B2C gives 0x2C for
                    // one core and 0x2B for two.
                    if (i > 0)
                    {
                        mask = 0x08 * i;
                        ratioValue = (int)(perff >> mask) & 0xff;
                    }
                    else
                    {
                        ratioValue = (int)(perff & 0xff);
                    }

                    // A zero byte ends this register's loop, so no entries are produced for later
                    // bytes even if they hold ratios.
                    if (ratioValue == 0)
                        break;

                    TuningConfigData pData = new TuningConfigData();
                    pData.ValueRanges.Add(
                        new TuningValueRange()
                        {
                            BaseValue = 12,
                            Increment = 1,
                            MaximumValue = 80,
                            Precision = 1
                        }
                    );
                    // ApplicationId runs 3 to 8 for one to six active cores and 19 to 20 for seven
                    // and eight; the title counts cores from 1.
                    if (i < 6)
                    {
                        pData.ApplicationId = i + 3;
                    }
                    else
                    {
                        pData.ApplicationId = i + 13;
                    }
                    pData.Type = TuningConfigDataType.CpuCoreRatio;
                    pData.Title = string.Format("{0} Active Core", i + 1);
                    pData.DefaultValue = Convert.ToUInt32(ratioValue);
                    pData.CurrentValue = Convert.ToUInt32(ratioValue);
                    pData.ActiveValue = Convert.ToUInt32(ratioValue);
                    pData.IsEditable = true;
                    pTunningConfigDatas.Add(pData);
                }

                //- 获得8 ~ 16 个核心 
                if (CoreCount > 8)
                {
                    // Bytes of MSR_TURBO_RATIO_LIMIT1 become entries with ids from 21 and titles
                    // from 9 active cores; at most eight bytes are read.
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out perff);
                    for (int i = 0; i < (CoreCount - 8); i++)
                    {
                        if (i == 8)
                            break;
                        ratioValue = 0;
                        mask = 0;
                        if (i > 0)
                        {
                            mask = 0x08 * i;
                            ratioValue = (int)(perff >> mask) & 0xff;
                        }
                        else
                        {
                            ratioValue = (int)(perff & 0xff);
                        }
                        if (ratioValue == 0)
                            break;

                        TuningConfigData pData = new TuningConfigData();
                        pData.ValueRanges.Add(
                            new TuningValueRange()
                            {
                                BaseValue = 12,
                                Increment = 1,
                                MaximumValue = 80,
                                Precision = 1
                            }
                            );
                        pData.ApplicationId = i + 21;
                        pData.Type = TuningConfigDataType.CpuCoreRatio;
                        pData.Title = string.Format("{0} Active Core", i + 9);
                        pData.DefaultValue = Convert.ToUInt32(ratioValue);
                        pData.CurrentValue = Convert.ToUInt32(ratioValue);
                        pData.ActiveValue = Convert.ToUInt32(ratioValue);
                        pData.IsEditable = true;
                        pTunningConfigDatas.Add(pData);
                    }
                }

                //- 获得16 ~ 18 个核心 
                if (CoreCount > 16)
                {
                    // Bytes of MSR_TURBO_RATIO_LIMIT2 get ids from 29 and titles from 17 active
                    // cores.
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out perff);
                    for (int i = 0; i < (CoreCount - 16); i++)
                    {
                        if (i == 8)
                            break;
                        ratioValue = 0;
                        mask = 0;
                        if (i > 0)
                        {
                            mask = 0x08 * i;
                            ratioValue = (int)(perff >> mask) & 0xff;
                        }
                        else
                        {
                            ratioValue = (int)(perff & 0xff);
                        }
                        if (ratioValue == 0)
                            break;

                        TuningConfigData pData = new TuningConfigData();
                        pData.ValueRanges.Add(
                            new TuningValueRange()
                            {
                                BaseValue = 12,
                                Increment = 1,
                                MaximumValue = 80,
                                Precision = 1
                            }
                            );
                        pData.ApplicationId = i + 29;
                        pData.Type = TuningConfigDataType.CpuCoreRatio;
                        pData.Title = string.Format("{0} Active Core", i + 17);
                        pData.DefaultValue = Convert.ToUInt32(ratioValue);
                        pData.CurrentValue = Convert.ToUInt32(ratioValue);
                        pData.ActiveValue = Convert.ToUInt32(ratioValue);
                        pData.IsEditable = true;
                        pTunningConfigDatas.Add(pData);
                    }
                }


            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Rewrites bits 8 to 15 of IA32_PERF_CTL and copies the word read on the current processor
        /// to each of ThreadCount logical processors, one pin at a time, restoring affinity in
        /// finally. A zero or negative iMode uses the turbo limit byte instead of the fixed
        /// minimum.
        /// </summary>
        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            ulong perff = 0, uMaximumNonTurboRatio;
            IntPtr originalAffinity = System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                //- Read IA32_PERF_CTL
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out perff);

                perff &= ~0xff00UL;
                if (iMode > 0)
                {
                    //- min available ratio = 12 = 0x0C , that's the value of shift left 8
                    perff |= (0xCUL << 8);
                }
                else
                {
                    //- Read Turbo Ratio Limit Value
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uMaximumNonTurboRatio);
                    // Byte 0 is the ratio for one active core; for example 0x2C gives 44, written
                    // as 0x2C00.
                    uMaximumNonTurboRatio &= 0xFF;
                    perff |= uMaximumNonTurboRatio << 8;
                }
                //- All Cores
                for (int i = 0; i < ThreadCount; ++i)
                {
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity =
                        (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref perff);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }
        /// <summary>
        /// Sets one ratio for all cores. It writes the mailbox, sets bit 16 of
        /// MSR_IA32_MISC_ENABLES, fills every turbo limit byte, writes IA32_PERF_CTL on threadcount
        /// logical processors, then clears bit 16.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            ulong perff = 0;
            ulong MSR_Ratiovalue = 0;
            ulong cacheratio = 0;
            ulong currentFlexRatio;
            IntPtr originalAffinity = System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // Same mailbox sequence as the list overload: bits 36 and 63, a 10 ms pause, then
                // the read-back gets ratioValue in its low byte plus bits 32, 36 and 63, followed
                // by a 500 ms pause.
                perff |= (1UL << 36);
                perff |= (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref perff);

                Thread.Sleep(10);

                perff = 0;
                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out perff);
                perff &= ~0xffUL;
                perff |= ratioValue;
                //- Set Bit 32
                perff |= (1UL << 32);
                perff |= (1UL << 36);

                perff |= (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref perff);

                Thread.Sleep(500);

                SwtichEIST_Status(true);

                // A zero ratio is replaced by bits 8 to 15 of register 0xCE. Only the turbo limit
                // and IA32_PERF_CTL writes below see the replaced value; the mailbox write above
                // has already used the caller's zero.
                if (ratioValue == 0)
                {
                    NativeYccMethods.ReadMSR(0xCE, out MSR_Ratiovalue);
                    MSR_Ratiovalue = MSR_Ratiovalue & 0xFF00;
                    MSR_Ratiovalue >>= 8;
                    ratioValue = (uint)MSR_Ratiovalue;
                }

                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSR_Ratiovalue);
                // Writes the same ratio into bytes 0 to min(CoreCount, 8) - 1 and keeps the other
                // bytes as read; ratio 45 with CoreCount 4 ORs in 0x2D2D2D2D.
                for (int i = 0; i < (CoreCount); i++)
                {
                    if (i == 8)
                        break;

                    MSR_Ratiovalue = MSR_Ratiovalue & ~(0xffUL << (i * 8));
                    cacheratio |= (ratioValue & 0xffUL) << (8 * i);
                }
                MSR_Ratiovalue |= cacheratio;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref MSR_Ratiovalue);
                MSR_Ratiovalue = 0;

                // Only counts of 9 to 16 write MSR_TURBO_RATIO_LIMIT1 here, and only 17 or 18
                // write MSR_TURBO_RATIO_LIMIT2, whereas the list overload writes both registers
                // above 16 cores.
                if (CoreCount > 8 && CoreCount <= 16)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out MSR_Ratiovalue);
                    for (int i = 0; i < (CoreCount - 8); i++)
                    {
                        MSR_Ratiovalue = MSR_Ratiovalue & ~(0xffUL << (i * 8));
                        cacheratio |= (ratioValue & 0xffUL) << (8 * i);
                    }
                    MSR_Ratiovalue |= cacheratio;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref MSR_Ratiovalue);
                }

                MSR_Ratiovalue = 0;
                if (CoreCount > 16 && CoreCount <= 18)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out MSR_Ratiovalue);
                    for (int i = 0; i < (CoreCount - 16); i++)
                    {
                        MSR_Ratiovalue = MSR_Ratiovalue & ~(0xffUL << (i * 8));
                        cacheratio |= (ratioValue & 0xffUL) << (8 * i);
                    }
                    MSR_Ratiovalue |= cacheratio;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref MSR_Ratiovalue);
                }

                // As in the list overload, bit 63 of MSR_TURBO_RATIO_LIMIT2 is set by the last
                // turbo write for every core count; cacheratio serves only as a scratch word here.
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out cacheratio);
                cacheratio |= (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref cacheratio);

                //- Write MSR IA32_PERF_CTL
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out MSR_Ratiovalue);
                MSR_Ratiovalue &= ~0xff00UL;
                // At or above MaximumNonTurboRatio the field gets 0xFF instead of the ratio; below
                // it, ratio 30 gives 0x1E00.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    perff = 0xFF00;
                }
                else
                {
                    perff = (ulong)ratioValue << 8;
                }
                MSR_Ratiovalue |= perff;

                // Loops over the threadcount argument rather than ThreadCount, so the caller
                // decides how many logical processors receive the write.
                for (int i = 0; i < threadcount; ++i)
                {
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity =
                        (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref MSR_Ratiovalue);
                }
                NativeYccMethods.ReadMSR(0xCE, out currentFlexRatio);

                // Clears bit 16 after the IA32_PERF_CTL writes, pairing with the set made after
                // the mailbox write.
                SwtichEIST_Status(false);
            }
            catch 
            {
                throw;
            }
            finally
            {
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }

        }
        /// <summary>
        /// Builds the one Uncore entry. Current and active values come from the low 7 bits of
        /// MSR_RING_RATIO_LIMIT, the default from bits 8 to 15 of register 0xCE, and the range is
        /// 12 to 80 step 1. ApplicationId 0x4000 is the key SetUncoreRatio looks for.
        /// </summary>
        protected void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong perff = 0;
            uint ratioValue = 0;

            try
            {
                TuningConfigData tempTunning = new TuningConfigData();
                TuningValueRange tempValueRange = new TuningValueRange();

                tempTunning.Type = TuningConfigDataType.Uncore;
                tempTunning.IsUsingFormula = true;
                tempTunning.IsEditable = true;
                tempTunning.Unit = "";

                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out perff);
                ratioValue = (uint)((perff) & 0x7F);
                tempValueRange.BaseValue = 12;
                tempValueRange.MaximumValue = 80;
                tempValueRange.Precision = 1;
                tempValueRange.Increment = 1;
                tempTunning.ValueRanges.Add(tempValueRange);
                tempTunning.ApplicationId = 0x4000;
                tempTunning.Title = string.Format("Uncore");
                tempTunning.Hint = string.Format("{0} displayed for this element in the user interface",
                                    tempTunning.Title);
                tempTunning.IsAutoOption = false;
                NativeYccMethods.ReadMSR(0xCE, out perff);
                tempTunning.DefaultValue = Convert.ToUInt32((perff & 0xff00) >> 8);
                tempTunning.CurrentValue = ratioValue;
                tempTunning.ActiveValue = ratioValue;

                pTunningConfigDatas.Add(tempTunning);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Same low-7-bit decode as RetrieveUncorRatio, returned as a bare value; a low byte of
        /// 0xA8 yields 0x28, which is 40.
        /// </summary>
        protected void RetrieveUncorRatioMsr(ref uint UncoreRatio)
        {
            ulong perff = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out perff);
                UncoreRatio = (uint)((perff) & 0x7F);
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Clears bits 0 to 14, then writes the ratio into both 7-bit fields at bits 0 to 6 and 8
        /// to 14, so 40 (0x28) gives 0x2828. Bit 7 ends up cleared and bits from 15 up are kept.
        /// </summary>
        protected void UpdateUncorRatio(ref uint UncoreRatio)
        {
            ulong perff = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out perff);
                perff &= ~0x7fffUL;
                perff |= (((ulong)UncoreRatio) << 8) | (UncoreRatio);
                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref perff);
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Same body as UpdateUncorRatio; SetProcessorUncoreRatio calls this one, while
        /// SetUncoreRatio calls the other.
        /// </summary>
        protected void UpdateUncorRatioMsr(ref uint UncoreRatio)
        {
            ulong perff = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out perff);
                perff &= ~0x7fffUL;
                perff |= (((ulong)UncoreRatio) << 8) | (UncoreRatio);
                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref perff);
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// 获取当前 MSR 数值 -> 从 XML 获取数据 -> 更新当前 Default 数值
        /// </summary>
        /// <param name="pTunningConfigDatas"></param>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Register values are put into the caller's list before UpdateDefaultValue receives
            // it, together with the TurboRatio data loaded from the setup table into a separate
            // list.
            List<TuningConfigData> rTunningConfigData = new List<TuningConfigData>();
            this.RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            //- Retrieve data from XML
            this.m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref rTunningConfigData);
            //- Update the default Value
            this.UpdateDefaultValue(ref rTunningConfigData, ref pTunningConfigDatas);
        }
        /// <summary>
        /// Reads MSR_IA32_MISC_ENABLES once on the current processor, sets or clears bit 16 in that
        /// word, and writes it to each of ThreadCount logical processors by pinning to one at a
        /// time. Affinity is left on the last processor; both callers restore it in their finally
        /// blocks.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong perff = 0;

            NativeYccMethods.ReadMSR(MSR_IA32_MISC_ENABLES, out perff);

            if (bEnable)
            {
                perff |= (1UL << 16);
            }
            else
            {
                perff = perff & ~(1UL << 16);
            }
            for (int i = 0; i < ThreadCount; ++i)
            {
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity =
                    (IntPtr)(1L << i);
                NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLES, ref perff);
            }
        }
    }
}
