/*
 * Reads and writes processor ratio settings through model-specific registers and one 32-bit word
 * of mapped physical memory at 0xFED15990. GetRatio builds tuning entries from
 * MSR_TURBO_RATIO_LIMIT, and the mapped word decides their shape: when it holds 0xFF there is one
 * entry per active-core count, otherwise there are CoreCount copies of that word's value. The
 * easy-setup table then adjusts the entries' defaults. SetRatio takes such a list back and writes
 * it to the overclocking mailbox, to MSR_IA32_PERF_CTL on ThreadCount logical processors and to
 * MSR_TURBO_RATIO_LIMIT, and it sets the mapped word so the next read returns the matching shape.
 * The uncore pair reads and writes the two 7-bit ratio fields of MSR_RING_RATIO_LIMIT.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.NativeAPI;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatioHaswell : IntelCpuRatio
    {
        private const uint MSR_OVERCLOCKING_MAILBOX = 0x150;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        protected SeriesChipsets scInfo;

        public IntelCpuRatioHaswell():base()
        {
        }

        public IntelCpuRatioHaswell(EasySetupTable oEasySetupTableManager):base(oEasySetupTableManager)
        {
        }

        /// <summary>
        /// CheckRatioWithEasySetupTabele returns false, so the list always goes to
        /// UpdateTurboRatioLimitMsr and no reboot is requested. The catch blocks here and below
        /// only rethrow, so exceptions from the MSR and mapping calls reach the caller unchanged.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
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
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards to the inherited two-argument UpdateTurboRatioLimitMsr, and bRebootSystem stays
        /// false on this path.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds entries to the caller's list instead of replacing it, so passing a non-empty list
        /// leaves the old entries in front.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The ratio comes from bits 6:0 of MSR_RING_RATIO_LIMIT. The range of 8 to 80 in steps of
        /// 1 is fixed here and not read from hardware. It is filled only after the read succeeds,
        /// so a failing read leaves the range untouched.
        /// </summary>
        public void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveUncorRatioMsr(ref pRatioValue);

                pRatioRange.RatioMax = 80;
                pRatioRange.RatioMin = 8;
                pRatioRange.Step = 1;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public void SetUncoreRatio(ref uint pRatioValue)
        {
            try
            {
                UpdateUncorRatioMsr(ref pRatioValue);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// An empty list returns before anything is touched. The affinity captured at the start is
        /// restored in finally, because the PERF_CTL loops below pin the process to one logical
        /// processor at a time.
        /// </summary>
        protected override unsafe void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong ullValue64 = 0;
            ulong ullEDX = 0;
            ulong ullVirtualAddress = 0;
            uint* puiBuffer;
            int iIndex = 0;
            ulong ullRatioValue = 0;
            ulong ullMaxRatio = 0;
            ulong ullRatioValue2 = 0;
            ulong ullValue = 0;
            IntPtr originalAffinity = System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                // ApplicationId 2 is the id RetrieveTurboRatioLimitMsr gives its first "Real Time
                // Ratio" entry. A lone entry with that id writes its value straight to the mapped
                // word and UpdateFlexRatio, and skips the mailbox and every MSR.
                if (pSaveTunningConfigDatas.Count == 1 && pSaveTunningConfigDatas[0].ApplicationId == 2)
                {
                    SaveTunningConfigData saveData = pSaveTunningConfigDatas[0];

                    ullVirtualAddress = NativeYccMethods.MapMemEx(0xFED15990, 1);
                    if (ullVirtualAddress == 0)
                    {
                        // If the mapping fails, nothing is written, and this includes the flex
                        // ratio.
                        return;
                    }
                    puiBuffer = (uint*)ullVirtualAddress;
                    puiBuffer[0] = saveData.CurrentValue;
                    NativeYccMethods.UnMapMemEx(ullVirtualAddress);
                    UpdateFlexRatio((int)saveData.CurrentValue);
                }
                else
                {
                    //Send 0x150(overclocking mail box) command
                    ullEDX |= (1ul << 36);
                    // The first mailbox command has only bits 36 and 63 set. After 10 ms the
                    // register is read back, and that reply is the base for the second command.
                    ullEDX |= (1ul << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ullEDX);
                    Thread.Sleep(10);
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ullEDX);

                    //Update max turbo ratio and type            
                    ullEDX &= ~0xFFul;
                    // Entry 0's value is ORed into the cleared bits 7:0. Bits 32 and 36 are added,
                    // and bit 63 is set again before the write.
                    ullEDX |= pSaveTunningConfigDatas[0].CurrentValue;

                    ullEDX |= (1ul << 32) | (1ul << 36);

                    ullEDX |= (1ul << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ullEDX);
                    Thread.Sleep(500);

                    // The last entry is compared with bits 15:8 of MSR 0xCE. For example, if that
                    // byte reads 35, a last entry of 40 takes the first branch and a last entry of
                    // 30 takes the second.
                    iIndex = pSaveTunningConfigDatas.Count - 1;
                    ullRatioValue = pSaveTunningConfigDatas[iIndex].CurrentValue;
                    NativeYccMethods.ReadMSR(0xCE, out ullValue64);
                    ullMaxRatio = (ullValue64 & 0x0000FF00) >> 8;

                    if (ullRatioValue >= ullMaxRatio)
                    {
                        // Storing 0xFF in the mapped word makes the next
                        // RetrieveTurboRatioLimitMsr list one entry per active-core count. A
                        // failed mapping skips only this store.
                        ullVirtualAddress = NativeYccMethods.MapMemEx(0xFED15990, 1);
                        if (ullVirtualAddress != 0)
                        {
                            puiBuffer = (uint*)ullVirtualAddress;
                            puiBuffer[0] = 0xFF;
                            NativeYccMethods.UnMapMemEx(ullVirtualAddress);
                        }

                        // PERF_CTL is read once on whichever processor runs this line, and its
                        // bits 15:8 are replaced with entry 0's value. That same 64-bit value is
                        // then written on each of ThreadCount logical processors, with the
                        // affinity moved to a single bit each pass.
                        NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ullValue);
                        ullValue &= 0xFFFFFFFFFFFF00FF;
                        ullValue |= ((pSaveTunningConfigDatas[0].CurrentValue << 8));
                        for (int i = 0; i < ThreadCount; i++)
                        {
                            System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(0x1L << i);
                            NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ullValue);
                        }

                        //ratio=1
                        ullValue = 0;
                        // Packs one byte per entry: entry 0 in bits 7:0, entry 1 in 15:8, and so
                        // on up to entry 7 in 63:56. For example, 40, 39 and 38 pack to 0x262728.
                        ullRatioValue2 = pSaveTunningConfigDatas[0].CurrentValue;
                        if (pSaveTunningConfigDatas.Count > 1)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[1].CurrentValue << 8);
                        }

                        //ratio=2
                        if (pSaveTunningConfigDatas.Count > 2)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[2].CurrentValue << 16);
                        }

                        //ratio=3
                        if (pSaveTunningConfigDatas.Count > 3)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[3].CurrentValue << 24);
                        }

                        //ratio=4
                        if (pSaveTunningConfigDatas.Count > 4)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[4].CurrentValue << 32);
                        }

                        //ratio=5
                        if (pSaveTunningConfigDatas.Count > 5)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[5].CurrentValue << 40);
                        }

                        //ratio=6
                        if (pSaveTunningConfigDatas.Count > 6)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[6].CurrentValue << 48);
                        }

                        //ratio=7
                        if (pSaveTunningConfigDatas.Count > 7)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[7].CurrentValue << 56);
                        }

                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullEDX);
                        // The mask from each pass replaces the last, so the register keeps its
                        // high bytes and its low Count bytes are cleared. With 3 entries the mask
                        // ends as 0xFFFFFFFFFF000000, and with 8 entries all bytes are cleared.
                        for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                        {
                            ullEDX &= (0xFFFFFFFFFFFFFF00) << (i * 8);
                        }
                        // ORing the packed bytes with the masked register keeps the hardware
                        // limits for active-core counts past the end of the list.
                        ullRatioValue2 |= ullEDX;
                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ullRatioValue2);
                    }
                    else
                    {
                        // Below the limit read from MSR 0xCE, the last entry's value goes into the
                        // mapped word, so the next read reports it as the "Real Time Ratio".
                        ullVirtualAddress = NativeYccMethods.MapMemEx(0xFED15990, 1);
                        if (ullVirtualAddress != 0)
                        {
                            puiBuffer = (uint*)ullVirtualAddress;
                            puiBuffer[0] = (uint)ullRatioValue;
                            NativeYccMethods.UnMapMemEx(ullVirtualAddress);
                        }

                        // This branch writes the last entry's value, not entry 0's, into PERF_CTL
                        // bits 15:8 on each logical processor.
                        NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ullValue);
                        ullValue &= 0xFFFFFFFFFFFF00FF;
                        ullValue |= ((ullRatioValue << 8));
                        for (int i = 0; i < ThreadCount; i++)
                        {
                            System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(0x1L << i);
                            NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ullValue);
                        }

                        ullValue = 0;
                        // Each entry's CurrentValue is overwritten with the last entry's value,
                        // and the caller sees this change in its own objects. For example, with 3
                        // entries ending in 30, the packed value becomes 0x1E1E1E.
                        for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                        {
                            pSaveTunningConfigDatas[i].CurrentValue = (uint)ullRatioValue;
                        }

                        ullRatioValue2 = pSaveTunningConfigDatas[0].CurrentValue;
                        if (pSaveTunningConfigDatas.Count > 1)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[1].CurrentValue << 8);
                        }

                        //ratio=2
                        if (pSaveTunningConfigDatas.Count > 2)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[2].CurrentValue << 16);
                        }

                        //ratio=3
                        if (pSaveTunningConfigDatas.Count > 3)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[3].CurrentValue << 24);
                        }

                        //ratio=4
                        if (pSaveTunningConfigDatas.Count > 4)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[4].CurrentValue << 32);
                        }

                        //ratio=5
                        if (pSaveTunningConfigDatas.Count > 5)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[5].CurrentValue << 40);
                        }

                        //ratio=6
                        if (pSaveTunningConfigDatas.Count > 6)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[6].CurrentValue << 48);
                        }

                        //ratio=7
                        if (pSaveTunningConfigDatas.Count > 7)
                        {
                            ullRatioValue2 |= ((ulong)pSaveTunningConfigDatas[7].CurrentValue << 56);
                        }

                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullEDX);
                        for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                        {
                            ullEDX &= (0xFFFFFFFFFFFFFF00) << (i * 8);
                        }
                        ullRatioValue2 |= ullEDX;
                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ullRatioValue2);
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed mapping and any
                // rethrown exception.
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reads the turbo limit MSR and the mapped word, then appends entries whose shape depends
        /// on that word. UpdateTurboRatioLimitMsr and EnableSavingMode set the word.
        /// </summary>
        protected override unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ullEDX = 0;
            int iCoreValue = 0;
            int iOffset = 0;
            ulong ullVirtualAddress = 0;
            uint uiValue = 0;
            uint* puiBuffer;
            TuningConfigData oTuningConfigData;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullEDX);

                //Temporary Solution for haswell ratio detect
                ullVirtualAddress = NativeYccMethods.MapMemEx(0xFED15990,1);
                // If the mapping fails, uiValue stays 0, so the else branch reports CoreCount
                // entries of 0.
                if (ullVirtualAddress > 0)
                {
                    puiBuffer = (uint*)ullVirtualAddress;
                    uiValue = puiBuffer[0];
                    NativeYccMethods.UnMapMemEx(ullVirtualAddress);
                }

                if (uiValue == 0xFF)
                {
                    // Byte i of MSR_TURBO_RATIO_LIMIT holds the ratio for i+1 active cores. The
                    // loop stops at CoreCount or at the first zero byte. For example, with
                    // 0x2A2B2C and CoreCount 4, it yields 44, 43 and 42 with ids 3, 4 and 5.
                    for (int i = 0; i < CoreCount; i++)
                    {
                        iCoreValue = 0;
                        iOffset = 0;

                        // Both branches take the same byte, since for i equal to 0 a shift by 0
                        // would give the same result as the mask alone.
                        if (i > 0)
                        {
                            iOffset = 8 * i;
                            iCoreValue = (int)((ullEDX >> iOffset) & 0xFF);
                        }
                        else
                        {
                            iCoreValue = (int)(ullEDX & 0xFF);
                        }

                        if (iCoreValue == 0)
                        {
                            break;
                        }

                        oTuningConfigData = new TuningConfigData();
                        // Each entry offers ratios from 8 to 64 in steps of 1, and default,
                        // current and active all start at the byte read.
                        oTuningConfigData.ValueRanges.Add(new TuningValueRange { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });
                        oTuningConfigData.ApplicationId = i + 3;
                        oTuningConfigData.Type = TuningConfigDataType.OC_Cores;
                        
                        oTuningConfigData.Title = string.Format("{0} Active Core", i + 1);
                        oTuningConfigData.DefaultValue = System.Convert.ToUInt32(iCoreValue);
                        oTuningConfigData.CurrentValue = System.Convert.ToUInt32(iCoreValue);
                        oTuningConfigData.ActiveValue = System.Convert.ToUInt32(iCoreValue);
                        oTuningConfigData.IsEditable = true;
                        pTunningConfigDatas.Add(oTuningConfigData);
                    }
                }
                else
                {
                    // Every entry here carries the mapped word's value, and ids start at 2. That
                    // is the id UpdateTurboRatioLimitMsr checks for its single-entry flex-ratio
                    // path.
                    for (int i = 0; i < CoreCount; i++)
                    {
                        oTuningConfigData = new TuningConfigData();
                        oTuningConfigData.ValueRanges.Add(new TuningValueRange { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });
                        oTuningConfigData.ApplicationId = 2 + i;
                        oTuningConfigData.Type = TuningConfigDataType.OC_Cores;
                        oTuningConfigData.Title = string.Format("Real Time Ratio");
                        oTuningConfigData.DefaultValue = uiValue;
                        oTuningConfigData.CurrentValue = uiValue;
                        oTuningConfigData.ActiveValue = uiValue;
                        oTuningConfigData.IsEditable = true;
                        pTunningConfigDatas.Add(oTuningConfigData);
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes only the mapped word. A positive mode stores 8, so later reads show a "Real Time
        /// Ratio" of 8. Zero or a negative mode stores 0xFF, which brings back the per-core list.
        /// If the mapping fails, it returns without writing.
        /// </summary>
        protected unsafe override void EnableSavingMode(int iMode, int threadcount)
        {
            ulong ullValue64 = 0;
            ulong ullVirtualAddress = 0;
            uint* puiBuffer;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullValue64);

                ullVirtualAddress = NativeYccMethods.MapMemEx(0xFED15990, 1);
                if (ullVirtualAddress == 0)
                {
                    return;
                }
                puiBuffer = (uint*)ullVirtualAddress;

                if (iMode > 0)
                {
                    puiBuffer[0] = 8;
                }
                else
                {
                    puiBuffer[0] = 0xFF;
                }

                NativeYccMethods.UnMapMemEx(ullVirtualAddress);

            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Always returns false, so SetRatio never reaches UpdateRatioInEasySetupTable.
        /// </summary>
        private bool CheckRatioWithEasySetupTabele(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            try
            {
                return false;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the easy-setup table on first use and hands the whole list to it under the BCLK
        /// control type. The reboot flag becomes true only after SetData returns.
        /// </summary>
        private void UpdateRatioInEasySetupTable(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<TuningConfigData> pTuningConfigDatas = new List<TuningConfigData>(); 
            if (m_easySetupMgr == null)
            {
               m_easySetupMgr = new EasySetupTable();
            }

            try
            {
                bRebootSystem = false;
                m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.BCLK, ref pSaveTunningConfigDatas);
                
                bRebootSystem = true;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reports only bits 6:0. Bits 14:8, which UpdateUncorRatioMsr also writes, are not
        /// returned.
        /// </summary>
        protected void RetrieveUncorRatioMsr(ref uint UncoreRatio)
        {
            ulong ullValue64 = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out ullValue64);

                UncoreRatio = (uint)(ullValue64 & 0x7F);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The mask 0xFFFFFFFFFFFF8080 clears bits 6:0 and 14:8 and keeps bits 7 and 15. The ratio
        /// is written into both fields, so 35 gives 0x2323 in the low 16 bits, plus whatever bits 7
        /// and 15 already held.
        /// </summary>
        protected void UpdateUncorRatioMsr(ref uint UncoreRatio)
        {
            ulong ullValue64 = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out ullValue64);

                ullValue64 &= 0xFFFFFFFFFFFF8080;
                ullValue64 |= ((ulong)UncoreRatio << 8 | UncoreRatio);
                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref ullValue64);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The MSR read runs outside the try. The easy-setup table's TurboRatio data is fetched
        /// into a separate list, and UpdateDefaultValue uses it to adjust the entries just added.
        /// m_easySetupMgr is used here without the lazy creation that UpdateRatioInEasySetupTable
        /// performs.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> pAVXConfigDatas = new List<TuningConfigData>();
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            try
            {
                m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref pAVXConfigDatas);
                UpdateDefaultValue(ref pAVXConfigDatas, ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets or clears bit 16 of MSR_IA32_MISC_ENABLES, using a value read once on the current
        /// processor, and writes it on each of ThreadCount logical processors. The affinity set by
        /// the last pass stays in place after the method returns.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong ullValue64 = 0;

            NativeYccMethods.ReadMSR(MSR_IA32_MISC_ENABLES, out ullValue64);

            if (bEnable)
            {
                ullValue64 |= 0x10000;
            }
            else
            {
                ullValue64 &= (~(ulong)0x10000);
            }

            for (int i = 0; i < ThreadCount; i++)
            {
                System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(0x1L << i);                
                NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLES, ref ullValue64);                
            }
        }
    }
}
