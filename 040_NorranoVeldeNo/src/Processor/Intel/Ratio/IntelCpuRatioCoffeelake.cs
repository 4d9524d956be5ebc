/*
 * Reads and writes CPU core, turbo and uncore ratios through model-specific registers and an
 * overclocking mailbox. Per-core turbo limits are read one byte per active-core count from
 * MSR_TURBO_RATIO_LIMIT and then merged with the setup table's ratio items. Writes pin the process
 * to each logical processor in turn to set IA32_PERF_CTL, rewrite the low bytes of the turbo
 * limit, and post a read-modify-write through the mailbox between Lock and Unlock. The
 * turbo-update and saving-mode methods restore process affinity in their finally blocks. Speed
 * Shift status comes from two power-management MSRs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    class IntelCpuRatioCoffeelake : IntelCpuRatio
    {
        /// <summary>
        /// Register read by CheckSpeedShiftStatus, which tests its bit 6 (mask 64).
        /// </summary>
        private const uint MISC_PWR_MGMT = 0x1AA;

        /// <summary>
        /// Register read by CheckSpeedShiftStatus, which tests its bit 0.
        /// </summary>
        private const uint IA32_PM_ENABLE = 0x770;

        #region #####   CONSTRUCTOR   #####
        /// <summary>
        /// Passes no setup manager and creates no mailbox manager, so the update methods, which
        /// return early on a null manager, have nothing to write through unless the base provides
        /// one.
        /// </summary>
        public IntelCpuRatioCoffeelake()
            : base(null) { }
        /// <summary>
        /// Marks Speed Shift as supported and creates the mailbox that both
        /// UpdateTurboRatioLimitMsr overloads lock and write through.
        /// </summary>
        public IntelCpuRatioCoffeelake(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            IsSpeedShiftSupported = true;
            m_overclockingMailboxManager = new OverclockingMailbox();
        }
        #endregion


        #region #####   PUBLIC METHOD -- RATIO   #####
        /// <summary>
        /// bRebootSystem stays false on every path, and any exception from the update is swallowed
        /// here.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Reports a reboot whenever the update returns without throwing, including when it returns
        /// early; an exception is swallowed and reported as false.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// The per-core list is built first, through the MSR read and the setup-table merge, so
        /// that its first entry's maximum can replace RatioMax afterwards.
        /// </summary>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            List<TuningConfigData> tunningConfigDatas = null;
            tunningConfigDatas = new List<TuningConfigData>();

            RetrieveTurboRatioLimit(ref tunningConfigDatas);

            // This call zeroes and refills pRatioValue and the range, so the RatioMax override
            // must come after it.
            RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            if (tunningConfigDatas.Count == 0)
                return;

            if (tunningConfigDatas[0].ValueRanges.Count == 0)
                return;

            pRatioRange.RatioMax = tunningConfigDatas[0].ValueRanges[0].MaximumValue;
        }
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveUncorRatio(ref pTunningConfigDatas);
        }
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint newUcRatio = 0;
            bool bFound = false;
            foreach (SaveTunningConfigData saveData in pSaveTunningConfigDatas)
            {
                // 16384 is the ApplicationId that RetrieveUncorRatio gives the uncore item; only
                // the first match is used.
                if (saveData.ApplicationId == 16384 && saveData.Type == TuningConfigDataType.Uncore)
                {
                    bFound = true;
                    newUcRatio = saveData.CurrentValue;
                    break;
                }
            }

            if (!bFound)
                return;

            UpdateUncorRatioOCMailBox(newUcRatio);
        }
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }
        public override bool IsSpeedShiftEnabled()
        {
            return CheckSpeedShiftStatus();
        }
        #endregion


        #region #####   PROTECTED METHOD -- RATIO   #####
        /// <summary>
        /// The first entry's value becomes the PERF_CTL ratio and the last entry decides whether to
        /// request 0xFF instead. For example, first = 45 and last = 40 put 0x2D in bits 8-15; a
        /// last value below 8 puts 0xFF there. The list needs at least min(CoreCount, 8) entries,
        /// or indexing throws and the exception is rethrown.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong turboRatioMsrValue64 = 0;
            int ratioIndex = 0;
            ulong freq = 0;
            ulong turboLimit = 0;
            ulong coreratios = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // An empty list returns before the mailbox is locked or affinity is changed.
            if (pSaveTunningConfigDatas.Count == 0)
                return;
            if (m_overclockingMailboxManager == null)
                return;

            try
            {
                if (m_overclockingMailboxManager.Lock(true) == false)
                    return;

                // The last entry sets the threshold test, and the first entry gives the ratio that
                // is written.
                ratioIndex = pSaveTunningConfigDatas.Count - 1;
                ulong curratio = pSaveTunningConfigDatas[ratioIndex].CurrentValue;
                freq = pSaveTunningConfigDatas[0].CurrentValue;

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out turboRatioMsrValue64);
                turboRatioMsrValue64 &= ~(UInt64)0xff00;  //clear bit 8~15

                if (curratio < 0x08)
                {
                    turboRatioMsrValue64 |= 0xff00;
                }
                else
                {
                    turboRatioMsrValue64 |= ((freq << 8));
                }

                // PERF_CTL is written on each logical processor, from bit 0 up to ThreadCount - 1.
                for (int ii = 0; ii < ThreadCount; ii++)
                {
                    // Each write lands on one logical processor, so affinity is pinned to each
                    // thread in turn. Affinity is restored afterwards.
                    Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << ii));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref turboRatioMsrValue64);
                }

                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboLimit);
                // The MSR holds eight one-byte fields, so at most eight cores are written.
                for (int coreIdx = 0; coreIdx < CoreCount; coreIdx++)
                {
                    if (coreIdx == 8)
                        break;

                    // The shifted mask clears bytes 0 to coreIdx, so after n passes the low n
                    // bytes are zero and the upper bytes keep their MSR values. For example, with
                    // CoreCount 6, bytes 0-5 come from the list and bytes 6-7 are kept.
                    turboLimit &= (0xffffffffffffff00 << (coreIdx * 8));
                    coreratios |= ((UInt64)(pSaveTunningConfigDatas[coreIdx].CurrentValue & 0xff) << (8 * coreIdx));
                }
                turboLimit = turboLimit | coreratios;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turboLimit);

                turboLimit = 0;
                // One command word is posted and its reply is read back; the reply's low byte is
                // then replaced with the ratio and posted with a second command word.
                turboLimit |= 0x8000001000000000;
                m_overclockingMailboxManager.Write(turboLimit);
                turboLimit = 0;
                m_overclockingMailboxManager.Read(out turboLimit);
                turboLimit &= 0xffffffffffffff00;
                turboLimit |= freq;
                turboLimit |= 0x8000001100000000;
                m_overclockingMailboxManager.Write(turboLimit);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Affinity is restored and the mailbox unlocked on every exit from the try,
                // including the early return when Lock fails.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }
        /// <summary>
        /// The outputs are zeroed first. RatioMin comes from PLATFORM_INFO bits 40-43, and RatioMax
        /// comes from the flex-ratio field applied to the one-core turbo byte.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            ulong turboLimitValue = 0;
            UInt32 turboRatioValue = 0;

            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            try
            {
                //--> Turbo Ratio Limit
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboLimitValue);
                // Byte 0 is the ratio for one active core.
                turboRatioValue = (UInt32)(turboLimitValue & 0xff);
                pRatioValue = turboRatioValue;

                // Get the min ratio 
                pRatioRange.RatioMin = 8;
                // Both defaults are overwritten below, and they remain only if a later read
                // throws, in which case the exception is rethrown.
                pRatioRange.RatioMax = 83;
                pRatioRange.Step = 1;

                //--> Ratio MIN
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out turboLimitValue);
                pRatioRange.RatioMin = ((UInt32)((turboLimitValue & 0xF0000000000) >> 40));

                //--> MSR_FLEX_RATIO
                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out turboLimitValue);
                int selFlexRatio = 0;
                // The mask keeps bits 16-19 and the shift by 17 drops bit 16, giving 0-7. For
                // example, bits 16-19 = 0xE gives 7, so RatioMax is 83; bits 16-19 = 0x2 gives 1,
                // so RatioMax is the turbo byte plus FlexRatio.
                selFlexRatio = (int)((turboLimitValue & 0xF0000) >> 17);
                if (selFlexRatio == 7)
                    pRatioRange.RatioMax = 83;
                else if (selFlexRatio == 0)
                    pRatioRange.RatioMax = turboRatioValue;
                else
                    pRatioRange.RatioMax = turboRatioValue + FlexRatio;

                return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns each non-zero byte of MSR_TURBO_RATIO_LIMIT into an editable item titled "n Active
        /// Core", with range 8-83 in steps of 1. Reading stops at CoreCount, at eight bytes, or at
        /// the first zero byte, whichever comes first.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong turboLimitValue = 0;
            int unsignedCoreRatio = 0;
            int shiftCount = 0;
            unsafe
            {
                uint* pCoreRatio = null;

                try
                {
                    //--> Turbo Ratio Limit
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboLimitValue);

                    for (int coreIdx = 0; coreIdx < CoreCount; coreIdx++)
                    {
                        if (coreIdx == 8)
                            break;

                        // Bit 0 - 7
                        unsignedCoreRatio = 0;
                        shiftCount = 0;
                        if (coreIdx > 0)
                        {
                            shiftCount = (8 * coreIdx);
                            unsignedCoreRatio = (int)(turboLimitValue >> shiftCount) & 0xff;
                        }
                        else
                        {
                            unsignedCoreRatio = (int)(turboLimitValue & 0xff);
                        }

                        // A zero byte ends the list, so any non-zero bytes after it are not
                        // reported.
                        if (unsignedCoreRatio == 0)
                            break;
                        
                        TuningConfigData coreRatio = new TuningConfigData();
                        coreRatio.ValueRanges.Add(new TuningValueRange()
                            {
                                BaseValue = (uint)8,
                                Increment = (uint)1,
                                MaximumValue = (uint)83,
                                Precision = (uint)1
                            });
                        // Indices 0-5 get ApplicationIds 3-8, and indices 6 and 7 get 19 and 20.
                        // UpdateDefaultValue uses the same numbering when it pads the source list.
                        if (coreIdx < 6)
                        {
                            coreRatio.ApplicationId = coreIdx + 3;
                        }
                        else
                        {
                            coreRatio.ApplicationId = coreIdx + 13;
                        }
                        coreRatio.Type = TuningConfigDataType.CpuCoreRatio;
                        coreRatio.Title = string.Format("{0} Active Core", (coreIdx + 1));
                        coreRatio.DefaultValue = Convert.ToUInt32(unsignedCoreRatio);
                        coreRatio.CurrentValue = Convert.ToUInt32(unsignedCoreRatio);
                        coreRatio.ActiveValue = Convert.ToUInt32(unsignedCoreRatio);
                        coreRatio.IsEditable = true;

                        pTunningConfigDatas.Add(coreRatio);
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// A positive mode writes ratio 0x0C into PERF_CTL bits 8-15. Otherwise the one-core turbo
        /// byte is written there, so a turbo byte of 0x2D gives 0x2D00. The same value goes to
        /// every logical processor, and affinity is restored afterwards.
        /// </summary>
        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            ulong turboLimitValue = 0;
            ulong turboRatioMsrValue64 = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                //--> PERF_CTL
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out turboRatioMsrValue64);
                turboRatioMsrValue64 &= ~(UInt64)0xff00;  //clear bit 8~15

                if (iMode > 0)
                {
                    turboRatioMsrValue64 |= 0xC00;
                }
                else
                {
                    //--> Turbo Ratio Limit
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboLimitValue);
                    turboLimitValue &= 0xff;
                    turboRatioMsrValue64 |= (turboLimitValue << 8);
                }
                for (int ii = 0; ii < ThreadCount; ii++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << ii));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref turboRatioMsrValue64);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reports the low 7 bits of MSR_RING_RATIO_LIMIT as a single uncore item with range 8-80.
        /// For example, a low byte of 0xAA gives 0x2A (42). Its ApplicationId 16384 is the key
        /// SetUncoreRatio looks for.
        /// </summary>
        protected virtual void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ringLimit = 0;
            UInt32 uncoreRatio = 0;
            try
            {
                TuningConfigData ringRatio = new TuningConfigData();
                TuningValueRange valRange = new TuningValueRange();

                ringRatio.Type = TuningConfigDataType.Uncore;
                ringRatio.IsUsingFormula = true;
                ringRatio.IsEditable = true;
                ringRatio.Unit = "";

                //--> read MSR_RING_RATIO_LIMIT
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out ringLimit);
                uncoreRatio = (UInt32)(ringLimit & 0x7f);

                valRange.BaseValue = 8;
                valRange.MaximumValue = 80;
                valRange.Precision = 1;
                valRange.Increment = 1;
                ringRatio.ValueRanges.Add(valRange);
                ringRatio.ApplicationId = 16384;
                ringRatio.Title = string.Format("Uncore");
                ringRatio.Hint = string.Format("{0} displayed for this element in the user interface",
                    ringRatio.Title);

                ringRatio.IsAutoOption = false;
                ringRatio.DefaultValue = uncoreRatio;
                ringRatio.CurrentValue = uncoreRatio;
                ringRatio.ActiveValue = uncoreRatio;
                pTunningConfigDatas.Add(ringRatio);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// A ratio below 8 is replaced by PLATFORM_INFO bits 8-15; for example, ratioValue 0 with
        /// 0x24 in those bits writes 36. That ratio then goes into PERF_CTL, into every turbo byte
        /// up to min(CoreCount, 8), and into the mailbox reply's low byte.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            ulong turboLimitValue = 0;
            ulong coreRatio = 0;
            ulong maxTurboRatio = 0;
            ulong pTurboLimitValue = 0;
            ulong perfCtrlValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (m_overclockingMailboxManager == null)
                return;

            try
            {
                if (m_overclockingMailboxManager.Lock(true) == false)
                    return;

                //--> Turbo Ratio Limit
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out pTurboLimitValue);
                maxTurboRatio = ((pTurboLimitValue & 0xff00) >> 8);
                
                //--> PERF_CTL
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out perfCtrlValue);
                perfCtrlValue &= ~(UInt64)0xff00;  //clear bit 8~15

                // The threshold of 8 matches the range minimum used elsewhere in this class.
                if (ratioValue < 8)
                {
                    ratioValue = (uint)maxTurboRatio;
                }

                perfCtrlValue |= (ratioValue << 8);
                for (int ii = 0; ii < ThreadCount; ii++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << ii));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtrlValue);
                }

                //--> Turbo Ratio Limit
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboLimitValue);
                for (int coreIdx = 0; coreIdx < CoreCount; coreIdx++)
                {
                    if (coreIdx == 8)
                        break;

                    // Same cumulative clearing as the list overload, but each byte gets the same
                    // ratio. For example, 47 with four cores gives low bytes 0x2F2F2F2F.
                    turboLimitValue &= (0xffffffffffffff00 << (coreIdx * 8));
                    coreRatio |= ((UInt64)(ratioValue & 0xff) << (8 * coreIdx));
                }

                turboLimitValue = turboLimitValue | coreRatio;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turboLimitValue);

                turboLimitValue = 0;
                turboLimitValue |= 0x8000001000000000;
                m_overclockingMailboxManager.Write(turboLimitValue);
                turboLimitValue = 0;
                m_overclockingMailboxManager.Read(out turboLimitValue);
                turboLimitValue &= 0xffffffffffffff00;
                turboLimitValue |= (ratioValue);
                turboLimitValue |= 0x8000001100000000;
                m_overclockingMailboxManager.Write(turboLimitValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }
        #endregion

        /// <summary>
        /// A null list returns without reading anything. The MSR items are read first, then the
        /// setup table's Ratio items are fetched, lazily taking the singleton manager if none was
        /// given, and the two are merged.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> normalDatas = null;

            if (pTunningConfigDatas == null)
                return;

            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            normalDatas = new List<TuningConfigData>();
            m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref normalDatas);

            UpdateDefaultValue(ref normalDatas, ref pTunningConfigDatas);
        }
        /// <summary>
        /// Sets or clears bit 16 of IA32_MISC_ENABLES. The value read on whichever processor runs
        /// the read is then written to each logical processor in turn.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong flagValue = 0;
            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out flagValue);

            if (bEnable)
                flagValue |= 0x10000;      // Bit 16
            else
                flagValue &= ~(ulong)0x10000;      // Bit 16

            for (int ii = 0; ii < ThreadCount; ii++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << ii));
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref flagValue);
            }
        }
        /// <summary>
        /// Returns true only when IA32_PM_ENABLE bit 0 and MISC_PWR_MGMT bit 6 are both set.
        /// </summary>
        private bool CheckSpeedShiftStatus()
        {
            ulong flagValue = 0;
            bool bHWP_EN = false;
            bool bHWP_NB = false;
            bool bResult = false;

            NativeYccMethodWrapper.ReadMSR(IA32_PM_ENABLE, out flagValue);

            if ((flagValue & 1) == 1)
                bHWP_EN = true;

            NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out flagValue);
            if ((flagValue & 64) == 64)
                bHWP_NB = true;

            if (bHWP_EN)
            {
                if (bHWP_NB == true)
                    bResult = true;
            }

            return bResult;
        }
        /// <summary>
        /// Coffee Lake sets its ratios live in the MSRs, never in the setup table: the table's items give
        /// each entry its default and range (the base merge), and the current and active values stay the
        /// ones just read from the MSR.
        /// </summary>
        protected override void UpdateDefaultValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            // The snapshot is positional, so restoring it relies on the merge keeping the
            // destination list's order.
            List<uint> live = pDestinationData.ConvertAll(d => d.CurrentValue);
            base.UpdateDefaultValue(ref pSourceData, ref pDestinationData);
            for (int ii = 0; ii < live.Count; ii++)
            {
                pDestinationData[ii].CurrentValue = live[ii];
                pDestinationData[ii].ActiveValue = live[ii];
            }
        }
        /// <summary>
        /// Either list being empty leaves the destination unchanged. When the source is shorter,
        /// each missing index is filled with the previous source entry, with its ApplicationId
        /// adjusted: +1 while the source has fewer than six entries, otherwise 19 + (index - 6).
        /// Because the source grows inside the loop, with four source and six destination entries
        /// both added indices take the +1 branch.
        /// </summary>
        protected override void UpdateDefaultValue(uint baseValue, ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (pSourceData.Count == 0)
                return;
            if (pDestinationData.Count == 0)
                return;

            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData sourceData = new TuningConfigData();
                for (int ii = pSourceData.Count; ii < pDestinationData.Count; ii++)
                {
                    sourceData = pSourceData[(ii - 1)];

                    if (pSourceData.Count < 6)
                    {
                        //Core 4 to Core 5
                        sourceData.ApplicationId = sourceData.ApplicationId + 1;
                    }
                    else
                    {
                        sourceData.ApplicationId = 19 + (ii - 6);
                    }

                    pSourceData.Add(sourceData);
                }
            }

            for (int ii = 0; ii < pDestinationData.Count; ii++)
            {
                TuningConfigData sourceData = pSourceData[ii];
                TuningConfigData destData = pDestinationData[ii];

                //Update destination (Factory)
                bool bOverclocking = destData.DefaultValue == sourceData.DefaultValue ? false : true;
                if (bOverclocking == true && sourceData.CurrentValue != 0)
                {
                    destData.DefaultValue = sourceData.CurrentValue;
                    destData.ActiveValue = sourceData.CurrentValue;
                    destData.CurrentValue = sourceData.CurrentValue;
                }
                else
                {
                    destData.DefaultValue = sourceData.DefaultValue;
                    // Zero active or current values in the source fall back to its default.
                    destData.ActiveValue = sourceData.ActiveValue > 0 ? sourceData.ActiveValue : sourceData.DefaultValue;
                    destData.CurrentValue = sourceData.CurrentValue > 0 ? sourceData.CurrentValue : sourceData.DefaultValue;
                }

                // Each item in both lists must carry at least one value range; the MSR-built items
                // always have exactly one.
                destData.ValueRanges[0].MaximumValue = sourceData.ValueRanges[0].MaximumValue;
                destData.ValueRanges[0].BaseValue = sourceData.ValueRanges[0].BaseValue;
            }
        }
    }
}
