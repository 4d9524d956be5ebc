using Norrano;
using Norrano.Win32;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.PowerManagement.Policy;
using Norrano.VeldeNo.PowerManagement.ComprehensiveManagement;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Processor;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Overrides the ratio getters and setters of IntelCpuRatioBroadwellE; CoreCount, ThreadCount,
    /// the MSR address constants, m_easySetupMgr and m_overclockingMailboxManager are inherited
    /// rather than declared here.
    /// </summary>
    internal class IntelCpuRatioSkylakeX : IntelCpuRatioBroadwellE
    {
        #region Constant

        // Overclocking Mailbox command
        // The number of efficient (Atom) cores the hybrid managers derived from this one find.
        protected uint smallCoreCount;

        /// <summary>
        /// Mailbox command codes. Every request word built below has bit 63 set and the command in
        /// bits 32 and up; results are taken from the low bytes of the reply, and replies are sent
        /// back with the low byte changed.
        /// </summary>
        const ulong OVERCLOCKING_VOLTAGE_COMMAND_READ               = 0x10;
        const ulong OVERCLOCKING_VOLTAGE_COMMAND_WRITE              = 0x11;
        /// <summary>
        /// 0x1C reads and 0x1D writes the per-core word; callers pin the process to the target
        /// logical processor before sending them, and the literal 0x1C and 0x1D used further down
        /// are these same codes.
        /// </summary>
        const ulong OVERCLOCKING_PERCORE_COMMAND_READ               = 0x1C;
        const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE              = 0x1D;

        // MSR
        const uint MISC_PWR_MGMT                                    = 0x1AA;
        /// <summary>
        /// IA32_PM_ENABLE bit 0 and MISC_PWR_MGMT bit 6 (0x40) must both be set before the HWP
        /// register is written; if either is clear, MSR_IA32_PERF_CTL is written instead.
        /// </summary>
        const uint IA32_PM_ENABLE                                   = 0x770;
        const uint HWP                                              = 0x774;

        // Application Id
        const byte APPID_CPU_1C                                     = 0x03;
        const byte APPID_CPU_2C                                     = 0x04;
        const byte APPID_CPU_3C                                     = 0x05;
        const byte APPID_CPU_4C                                     = 0x06;
        const byte APPID_CPU_5C                                     = 0x07;
        const byte APPID_CPU_6C                                     = 0x08;
        /// <summary>
        /// The turbo ids are not contiguous: 1C–6C are 3–8, 7C and 8C are 0x1C–0x1D, and 9C onward
        /// start at 0x27, all below APPID_MULTI_CORE_RATIO.
        /// </summary>
        const byte APPID_CPU_7C                                     = 0x1C;
        const byte APPID_CPU_8C                                     = 0x1D;
        const byte APPID_CPU_9C                                     = 0x27;
        const byte APPID_CPU_10C                                    = 0x28;
        const byte APPID_CPU_11C                                    = 0x29;
        const byte APPID_CPU_12C                                    = 0x2A;
        const byte APPID_CPU_13C                                    = 0x2B;
        const byte APPID_CPU_14C                                    = 0x2C;
        const byte APPID_CPU_15C                                    = 0x2D;
        const byte APPID_CPU_16C                                    = 0x2E;
        const byte APPID_CPU_17C                                    = 0x2F;
        const byte APPID_CPU_18C                                    = 0x30;
        const byte APPID_CPU_19C                                    = 0x31;
        const byte APPID_CPU_20C                                    = 0x32;
        const byte APPID_CPU_21C                                    = 0x33;
        const byte APPID_CPU_22C                                    = 0x34;
        // The per-core "Active Core i" entries: 0x40 + core index, above every turbo id (as Comet Lake numbers them).
        const byte APPID_MULTI_CORE_RATIO                           = 0x40;

        #endregion

        #region Configuration

        /// <summary>
        /// Passes a null table manager on, so if the base leaves m_easySetupMgr null, GetRatio
        /// later falls back to EasySetupTableManagement.Instance.
        /// </summary>
        public IntelCpuRatioSkylakeX()
            : this(null)
        {
        }

        /// <summary>
        /// Creates the mailbox only if the base did not, then probes per-core support through it,
        /// so building this object already performs a mailbox write and read.
        /// </summary>
        public IntelCpuRatioSkylakeX(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            IsPerCoreSupported = false;

            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }

            IsPerCoreSupported = Check_IsPerCoreSupport();
        }

        /// <summary>
        /// Set in the constructor; GetRatio uses it to decide whether to append per-core entries,
        /// and SetRatio uses it to choose between the per-core group and the turbo group.
        /// </summary>
        public bool IsPerCoreSupported
        {
            get;
            protected set;
        }

        #endregion

        #region Method

        /// <summary>
        /// Rebuilds the list in place. It clears it, adds one "N Active Core" entry per core from
        /// MSR_TURBO_RATIO_LIMIT, and overwrites their maximum and default by index from the
        /// easy-setup TurboRatio data. If per-core is supported, it then appends one "Active Core
        /// i" entry per core. A null list is left as it is and nothing is read.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> valueRangeData = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Must run before UpdateRangeValue, which only changes entries already in the
            // destination list and returns at once on an empty one.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            // If GetData yields no entries, UpdateRangeValue returns at once and the turbo entries
            // keep the 12–80 range and the zero default set by RetrieveTurboRatioLimitMsr.
            valueRangeData = new List<TuningConfigData>();
            // Try to obtain configurable value range
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref valueRangeData);
            UpdateRangeValue(ref valueRangeData, ref pTunningConfigDatas);

            // Per-core entries come after the turbo entries; their ids (0x40 + core) are what
            // SetRatio uses to tell the two groups apart.
            if (IsPerCoreSupported)
            {
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
        }

        /// <summary>
        /// Returns early on a null or empty list. Otherwise it switches the plan, splits the
        /// entries by ApplicationId and writes one group; the per-core path first tunes power
        /// settings for the highest requested ratio. The write helpers move the process affinity
        /// without restoring it, so the affinity captured here is put back in finally, also when an
        /// exception propagates. bRebootSystem is always false.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<SaveTunningConfigData> normalRatios = null;
            List<SaveTunningConfigData> perCoreRatios = null;
            uint maximumRatio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            bRebootSystem = false;

            if (pSaveTunningConfigDatas == null)
            {
                return;
            }
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                // Plan mode 1 is used for every list write, whereas the single-ratio SetRatio
                // picks mode 0 for a zero ratio.
                ChangePowerPolicy2HighPerformance(1);

                normalRatios = new List<SaveTunningConfigData>();
                perCoreRatios = new List<SaveTunningConfigData>();

                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    // Ids below APPID_MULTI_CORE_RATIO are the "N Active Core" turbo entries and
                    // ids at or above it are the per-core "Active Core i" entries; only one of the
                    // two groups is written, depending on IsPerCoreSupported and on whether any
                    // per-core entries were given.
                    if (item.ApplicationId < APPID_MULTI_CORE_RATIO)
                    {
                        normalRatios.Add(item);
                    }
                    else
                    {
                        perCoreRatios.Add(item);
                    }
                }

                // Example: with IsPerCoreSupported and entries 3, 4, 0x40 and 0x41, only 0x40 and
                // 0x41 are written and the turbo entries 3 and 4 are dropped; without per-core
                // support the 0x40 and 0x41 entries are the ones dropped.
                if (IsPerCoreSupported && perCoreRatios.Count > 0)
                {
                    // At least one item has an ApplicationId at or above APPID_MULTI_CORE_RATIO
                    // here, so Max has values to compare.
                    maximumRatio = perCoreRatios.Max(r => r.CurrentValue);
                    // Power settings are tuned before the per-core values are written; the result
                    // is ignored, so a failed Setup does not stop the write.
                    OptimizePowerSetting(maximumRatio);
                    UpdatePerCoreRatioLimitMsr(ref perCoreRatios);
                }
                else
                {
                    UpdateTurboRatioLimitMsr(ref normalRatios);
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
        /// Applies one ratio to every core, in this order: power plan, power setting, per-core
        /// mailbox words, then the turbo limit and 0x10/0x11 word through UpdateTurboRatio. A zero
        /// ratio selects plan mode 0 and makes UpdatePercoreRatio write each core's own second
        /// ratio byte back; any other value selects mode 1. The two update helpers each take and
        /// release the mailbox lock themselves. Exceptions raised inside the try are swallowed, so
        /// the caller sees no failure, and the affinity is restored in finally.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (ratioValue == 0)
                {
                    ChangePowerPolicy2HighPerformance(0);
                }
                else
                {
                    ChangePowerPolicy2HighPerformance(1);
                }

                OptimizePowerSetting(ratioValue);
                UpdatePercoreRatio(ratioValue, threadcount);
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch
            {
                bRebootSystem = false;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Appends one uncore entry without clearing the list first, unlike GetRatio.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Writes only the first entry whose ApplicationId is 16384 (0x4000, the id
        /// RetrieveUncorRatio assigns) and whose Type is Uncore; later matches are ignored, and a
        /// list without one writes nothing. The list must not be null, since foreach dereferences
        /// it.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint newRatio = 0;
            bool bGotUncoreRatio = false;

            foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
            {
                if (item.ApplicationId == 16384 && item.Type == TuningConfigDataType.Uncore)
                {
                    bGotUncoreRatio = true;
                    newRatio = item.CurrentValue;
                    break;
                }
            }
            if (!bGotUncoreRatio)
            {
                return;
            }

            UpdateUncorRatioOCMailBox(newRatio);
        }

        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {

        }

        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {

        }

        #endregion

        #region Internal Method

        /// <summary>
        /// Adds one "Active Core i" entry per physical core, with id 0x40 + i. Each read pins the
        /// process to that core's first logical processor and leaves it there, so the affinity
        /// captured here is restored in finally, once the loop ends or throws.
        /// </summary>
        protected virtual void RetrievePerCoreRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int iCoreRatio = 0;
            int iCoreD4Ratio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                for (int coreIndex = 0; coreIndex < CoreCount; coreIndex++)
                {
                    RetrievePerCoreRatioLimitMsr(coreIndex, out iCoreRatio, out iCoreD4Ratio);

                    TuningConfigData item = new TuningConfigData();
                    // The range is 12–80 in steps of 1. A current ratio at or above the 80 maximum
                    // is replaced by the second byte the mailbox returned, which is also the
                    // default; e.g. a read of 0xFF with a second byte of 40 is shown as 40.
                    item.ValueRanges.Add(new TuningValueRange() { BaseValue = 0x0C, Increment = 0x01, MaximumValue = 0x50, Precision = 0x01 });
                    if (iCoreRatio >= item.ValueRanges[0].MaximumValue)
                    {
                        iCoreRatio = iCoreD4Ratio;
                    }

                    item.ApplicationId = coreIndex + APPID_MULTI_CORE_RATIO;
                    item.Type = TuningConfigDataType.CpuCoreRatio;
                    item.Title = string.Format("Active Core {0}", coreIndex);
                    item.DefaultValue = Convert.ToUInt32(iCoreD4Ratio);
                    item.CurrentValue = Convert.ToUInt32(iCoreRatio);
                    item.ActiveValue = Convert.ToUInt32(iCoreRatio);
                    item.IsEditable = true;

                    pTunningConfigDatas.Add(item);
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
        /// Returns one core's per-core word: the low byte of the 0x1C reply as the current ratio
        /// and the next byte as the second ratio. Both start at 35 and stay there if the mailbox
        /// lock cannot be taken, and any exception sets both to 0. A zero byte in the reply is
        /// replaced by the lowest byte of MSR_TURBO_RATIO_LIMIT.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr(int CoreNumber, out int iPerCoreRatio, out int iPerCoreD4Ratio)
        {
            ulong value = 0UL;
            iPerCoreRatio = 35;
            iPerCoreD4Ratio = 35;
            ulong D4Value = 0UL;
            int threadStep = 1;
            bool bLocked = false;

            ulong affinityMask = 0;

            try
            {
                // The shared mailbox is locked for the whole command sequence; if the lock fails
                // the method returns with the defaults, and every exit after a successful lock
                // unlocks it in finally.
                bLocked = m_overclockingMailboxManager.Lock(false);
                if (!bLocked)
                {
                    return;
                }

                // With more logical processors than cores, core c is taken to start at logical
                // processor 2c; e.g. core 3 gives mask 1 << 6 = 0x40. Otherwise core c is logical
                // processor c.
                if (ThreadCount > CoreCount)
                {
                    threadStep = 2;
                }

                Process process = Process.GetCurrentProcess();
                // For core 0 both branches give mask 1.
                if (CoreNumber > 0)
                {
                    affinityMask = 1UL << (CoreNumber * threadStep);
                }
                else
                {
                    affinityMask = 0x01;
                }
                // The process affinity is changed here and not restored in this method;
                // RetrievePerCoreRatioLimit restores it once every core has been read.
                process.ProcessorAffinity = (IntPtr)((long)affinityMask);

                value = 0x8000000000000000;
                // The request carries no core index; its only per-core input is the affinity set
                // just above, so the pin must come before this write.
                value |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
                
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);
                // Bits 0–7 are the current ratio and bits 8–15 the second ratio; e.g. a reply
                // ending in 0x2A2D gives 45 and 42.
                iPerCoreRatio = (int)(value & 0xFF);
                iPerCoreD4Ratio = (int)((value & 0xFF00) >> 8);

                if (iPerCoreRatio == 0)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out D4Value);
                    iPerCoreRatio = Convert.ToInt16((D4Value & 0xFF));
                }
                if (iPerCoreD4Ratio == 0)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out D4Value);
                    iPerCoreD4Ratio = Convert.ToInt16((D4Value & 0xFF));
                }

                return;
            }
            catch
            {
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
                return;
            }
            finally
            {
                if (bLocked)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        /// <summary>
        /// Writes each entry with id 0x40 + core into that core's mailbox word, then raises the
        /// package to the highest requested ratio. That ratio goes into every byte of
        /// MSR_TURBO_RATIO_LIMIT, the low byte of the 0x10/0x11 mailbox word, and either HWP or the
        /// bits 8–15 field of MSR_IA32_PERF_CTL on each logical processor. Entries below 0x40 are
        /// skipped in the per-core loop but still count toward the maximum. The process is left
        /// pinned to the last processor touched; SetRatio restores it.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong value = 0UL;
            ulong mailboxValue = 0UL;
            int threadStep = 1;
            ulong maximumRatio = 00;
            bool bLocked = false;

            bool bHWP = false;
            bool bHWPPkgControl = false;

            int coreNumber = 0;
            int affinityStep = 0;
            Process process = null;

            ulong affinityMask = 0;

            // For safety check. Just do nothing if the save parameter is empty
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                bLocked = m_overclockingMailboxManager.Lock(false);
                if (!bLocked)
                {
                    return;
                }

                for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                {
                    if(maximumRatio < pSaveTunningConfigDatas[i].CurrentValue)
                    {
                        // Keep the maximum of per core ratio
                        maximumRatio = pSaveTunningConfigDatas[i].CurrentValue;
                    }
                }

                // Same core-to-thread rule as RetrievePerCoreRatioLimitMsr: core c starts at
                // logical processor 2c when threads outnumber cores.
                if (ThreadCount > CoreCount)
                {
                    threadStep = 2;
                }

                process = Process.GetCurrentProcess();

                coreNumber = 0;
                affinityStep = 0;
                affinityMask = 1;

                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    if (item.ApplicationId >= APPID_MULTI_CORE_RATIO)
                    {
                        // Example: id 0x43 is core 3; with two threads per core it is pinned to
                        // logical processor 6 (mask 0x40), otherwise to processor 3.
                        coreNumber = item.ApplicationId - APPID_MULTI_CORE_RATIO;
                        if (coreNumber > 0)
                        {
                            affinityStep = coreNumber * threadStep;
                        }
                        if (affinityStep > 0)
                        {
                            affinityMask = (ulong)(1L << affinityStep);
                        }
                        else
                        {
                            affinityMask = 0x01;
                        }
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);

                        // Read
                        mailboxValue = 0UL;
                        mailboxValue |= 0x1CUL << 32;
                        mailboxValue |= 0x00UL << 37;
                        mailboxValue |= 0x8000000000000000UL;
                        m_overclockingMailboxManager.Write(mailboxValue);
                        m_overclockingMailboxManager.Read(out mailboxValue);

                        // Update
                        mailboxValue &= 0xFFFFFF00;
                        // The mask just before kept only bits 8–31 of the reply, dropping its top
                        // bit and command field and clearing the low byte; the new ratio fills
                        // that byte, and the second ratio in bits 8–15 is sent back unchanged.
                        mailboxValue |= item.CurrentValue;
                        mailboxValue |= 0x1DUL << 32;
                        mailboxValue |= 0x00UL << 37;
                        mailboxValue |= 0x8000000000000000UL;
                        m_overclockingMailboxManager.Write(mailboxValue);

                        // The sibling thread (2c + 1) gets the same low 32 bits just written for
                        // the first thread, without a read of its own; mask 0xFFFFFFFF keeps those
                        // bits and drops the command field before 0x1D and bit 63 are set again.
                        if (threadStep == 2)
                        {
                            if (coreNumber > 0)
                            {
                                affinityStep = (coreNumber * threadStep + 1);
                            }
                            else
                            {
                                affinityStep = 1;
                            }

                            if (affinityStep > 0)
                            {
                                affinityMask = (ulong)(1L << affinityStep);
                            }
                            else
                            {
                                affinityMask = 0x01;
                            }
                            process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                            mailboxValue &= 0xFFFFFFFF;
                            mailboxValue |= 0x1DUL << 32;
                            mailboxValue |= 0x00UL << 37;
                            mailboxValue |= 0x8000000000000000UL;
                            m_overclockingMailboxManager.Write(mailboxValue);
                        }
                    }
                }

                // For all Turbo ratio
                value = 0;
                // Every byte gets the maximum, so any number of active cores may reach it; e.g. a
                // maximum of 45 (0x2D) writes 0x2D2D2D2D2D2D2D2D. It is written once, from the
                // processor pinned last.
                for (int shiftValue = 0; shiftValue < 8; shiftValue++)
                {
                    value |= maximumRatio << (shiftValue*8);
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);

                // Bits 8–15 of MSR_IA32_PERF_CTL are set to 0xFF in a word read once on the
                // current processor, and that word is copied to every logical processor; the
                // non-HWP branch below later puts the maximum ratio into this field.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                value &= 0xFFFFFFFFFFFF00FF;
                value |= 0xFF00;
                for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                {
                    affinityMask = 1UL << coreIndex;
                    process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                }


                //====================================================================
                mailboxValue = 0UL;
                // Reads the 0x10 word and writes it back through 0x11 with the low byte replaced
                // by the maximum ratio; bits 8–31 of the reply are kept and the rest rebuilt, as
                // in the per-core update above.
                mailboxValue |= 0x10UL << 32;
                mailboxValue |= 0x00UL << 37;
                mailboxValue |= 0x8000000000000000UL;
                m_overclockingMailboxManager.Write(mailboxValue);
                m_overclockingMailboxManager.Read(out mailboxValue);
                mailboxValue &= 0xFFFFFF00;
                mailboxValue |= maximumRatio;
                mailboxValue |= 0x11UL << 32;
                mailboxValue |= 0x00UL << 37;
                mailboxValue |= 0x8000000000000000UL;
                m_overclockingMailboxManager.Write(mailboxValue);

                // The HWP word is read once, so every logical processor gets the same upper 48
                // bits.
                NativeYccMethodWrapper.ReadMSR(IA32_PM_ENABLE, out value);
                if ((value & 0x01) == 0x01) { bHWP = true; }
                
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out value);
                if ((value & 0x40) == 0x40) { bHWPPkgControl = true; }

                value = 0;
                // Each processor gets two HWP writes: first the low 16 bits set to 0x2323, then
                // both low bytes set to the maximum ratio, e.g. 0x2D2D for 45.
                if (bHWP && bHWPPkgControl)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out value);
                    for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                    {
                        affinityMask = 1UL << coreIndex;
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= maximumRatio << 8 | maximumRatio;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                    }
                }
                else
                {
                    // Without HWP, the maximum ratio goes into bits 8–15 of MSR_IA32_PERF_CTL on
                    // every logical processor; for 45 that field becomes 0x2D and the low byte is
                    // kept.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                    value &= 0xFFFFFFFFFFFF00FF;
                    value |= maximumRatio << 8;
                    for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                    {
                        affinityMask = 1UL << coreIndex;
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                    }
                }
                
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (bLocked)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        /// <summary>
        /// The first logical processor of a core. With Hyper-Threading P-core c runs on logical
        /// processors 2c and 2c+1, and the E-cores (from bigCoreCount on) follow all P-core threads.
        /// </summary>
        protected ulong FirstThreadAffinity(int core, uint bigCoreCount)
        {
            // Example: with two threads per core and bigCoreCount 8, core 3 maps to logical
            // processor 6 and core 10 to 10 + 8 = 18; with one thread per core, core 10 is logical
            // processor 10.
            if (ThreadCount > CoreCount)
                return ((ulong)1) << (core < bigCoreCount ? core * 2 : core + (int)bigCoreCount);
            return ((ulong)1) << core;
        }

        /// <summary>
        /// Sets every core's per-core word to ratioValue, or, when ratioValue is 0, to the second
        /// ratio byte read from that core's first thread. It then writes ratioValue to all turbo
        /// bytes, to the 0x10/0x11 mailbox word, and to HWP or MSR_IA32_PERF_CTL, as
        /// UpdatePerCoreRatioLimitMsr does. It returns without writing if the lock cannot be taken.
        /// The process stays pinned to the last processor touched; SetRatio restores it.
        /// </summary>
        private void UpdatePercoreRatio(uint ratioValue, int threadcount)
        {
            ulong value = 0UL;
            ulong ratio = 0UL;
            ulong targetRatio = 0UL;
            bool bLocked = false;
            bool bHWP = false;
            bool bHWPPkgControl = false;

            Process process = null;
            ulong affinityMask = 0UL;

            try
            {
                bLocked = m_overclockingMailboxManager.Lock(false);
                if (!bLocked)
                {
                    return;
                }

                process = Process.GetCurrentProcess();
                if (process == null)
                {
                    return;
                }

                for (int coreIndex = 0; coreIndex < CoreCount; coreIndex++)
                {
                    if (coreIndex > 0)
                    {
                        // Core c maps to logical processor 2c when there are more threads than
                        // cores, otherwise to c; core 0 gets mask 1 either way.
                        affinityMask = 1UL << ((ThreadCount > CoreCount) ? coreIndex * 2 : coreIndex);
                    }
                    else
                    {
                        affinityMask = 0x01;
                    }
                    process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                    // Read
                    value = 0UL;
                    value = 0x8000000000000000;
                    value |= 0x1CUL << 32;
                    m_overclockingMailboxManager.Write(value);

                    m_overclockingMailboxManager.Read(out value);
                    // Bits 8–15 of the reply are saved; with ratioValue 0 they become the new low
                    // byte, so a reply ending in 0x2A2D writes 42 in place of 45.
                    ratio = (value & 0xFF00) >> 8;

                    // Update
                    value &= 0xFFFFFF00;
                    value |= 0x8000000000000000;
                    value |= 0x1DUL << 32;
                    if (ratioValue == 0)
                    {
                        value |= ratio;
                    }
                    else
                    {
                        value |= ratioValue;
                    }
                    m_overclockingMailboxManager.Write(value);

                    // The sibling thread does its own 0x1C read, but when ratioValue is 0 it
                    // receives the first thread's saved byte, not its own.
                    if (ThreadCount > CoreCount)
                    {
                        // The sibling of core i is logical processor 2i+1: for core 2 the mask is
                        // 0x20.
                        process.ProcessorAffinity = (IntPtr)(1L << (coreIndex * 2 + 1));

                        // Read
                        value = 0UL;
                        value |= 0x8000000000000000;
                        value |= 0x1CUL << 32;
                        m_overclockingMailboxManager.Write(value);

                        m_overclockingMailboxManager.Read(out value);

                        // Update
                        value &= 0xFFFFFF00;
                        value |= 0x8000000000000000;
                        value |= 0x1DUL << 32;
                        if (ratioValue == 0)
                        {
                            value |= ratio;
                        }
                        else
                        {
                            value |= ratioValue;
                        }
                        m_overclockingMailboxManager.Write(value);
                    }
                }

                // All eight bytes get ratioValue; e.g. 40 (0x28) gives 0x2828282828282828.
                targetRatio = 0;
                for (int index = 0; index < 8; index++)
                {
                    targetRatio |= Convert.ToUInt64(ratioValue) << (index * 8);
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref targetRatio);

                // As in UpdatePerCoreRatioLimitMsr, bits 8–15 of MSR_IA32_PERF_CTL are first set
                // to 0xFF on every logical processor, and the non-HWP branch below later writes
                // ratioValue there.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out targetRatio);
                targetRatio &= 0xFFFFFFFFFFFF00FF;
                targetRatio |= 0xFF00;
                for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                {
                    affinityMask = 1UL << coreIndex;
                    process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref targetRatio);
                }

                //====================================================================
                value = 0UL;
                value |= 0x10UL << 32;
                // The << 37 term is zero and adds no bits; the low byte of the reply is replaced
                // by ratioValue before the 0x11 write.
                value |= 0x00 << 37;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);

                value &= 0xFFFFFF00;
                value |= ratioValue;
                value |= ((ulong)0x11 << 32);
                value |= 0x00 << 37;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);

                NativeYccMethodWrapper.ReadMSR(IA32_PM_ENABLE, out targetRatio);
                if ((targetRatio & 0x01) == 0x01) { bHWP = true; }

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out targetRatio);
                if ((targetRatio & 0x40) == 0x40) { bHWPPkgControl = true; }

                targetRatio = 0;
                // The HWP loop walks cores, writing each core's first thread and, when threads
                // outnumber cores, its sibling 2c + 1; the fallback loop walks every logical
                // processor by index.
                if (bHWP && bHWPPkgControl)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out targetRatio);
                    for (int coreIndex = 0; coreIndex < CoreCount; coreIndex++)
                    {
                        affinityMask = 1UL << ((ThreadCount > CoreCount) ? coreIndex * 2 : coreIndex);
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        targetRatio &= 0xFFFFFFFFFFFF0000;
                        targetRatio |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref targetRatio);
                        targetRatio &= 0xFFFFFFFFFFFF0000;
                        targetRatio |= ratioValue << 8 | ratioValue;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref targetRatio);

                        if (ThreadCount > CoreCount)
                        {
                            // The sibling of core i is logical processor 2i+1.
                            affinityMask = 1UL << (coreIndex * 2 + 1);
                            process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                            targetRatio &= 0xFFFFFFFFFFFF0000;
                            targetRatio |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref targetRatio);
                            targetRatio &= 0xFFFFFFFFFFFF0000;
                            targetRatio |= (Convert.ToUInt64(ratioValue) << 8) | Convert.ToUInt64(ratioValue);
                            NativeYccMethodWrapper.WriteMSR(HWP, ref targetRatio);
                        }
                    }
                }
                else
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out targetRatio);
                    targetRatio &= 0xFFFFFFFFFFFF00FF;
                    targetRatio |= (Convert.ToUInt64(ratioValue) << 8);
                    for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                    {
                        affinityMask = 1UL << coreIndex;
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref targetRatio);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (bLocked)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        // Update All Core Turbo Ratio Limit
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            // Delegates entirely to UpdateTurboRatio, which takes its own lock and restores the
            // affinity itself.
            UpdateTurboRatio(ratioValue, threadcount);
        }

        /// <summary>
        /// Builds one "N Active Core" entry per core, with N = index + 1, from one read of
        /// MSR_TURBO_RATIO_LIMIT. A zero byte, and every index from 8 up, repeats the last nonzero
        /// ratio; e.g. with ten cores and bytes 45, 45, 44, 44, 43, 43, 42, 42, the ninth and tenth
        /// entries also show 42. DefaultValue stays 0 here and is filled in by UpdateRangeValue
        /// during GetRatio when the setup table has data. The list is appended to, not cleared.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint iPerCoreRatio = 0;
            uint iD4Ratio = 0;
            // The 8 is overwritten with CoreCount. The MSR has only eight ratio bytes, so from
            // index 8 up no byte is read and the previous ratio is kept.
            uint iMaxCoreNumber = 8;
            ulong value = 0;
            uint coreRatio = 0;

            try
            {
                iMaxCoreNumber = CoreCount;

                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                for (int coreIndex = 0; coreIndex < iMaxCoreNumber; coreIndex++)
                {
                    coreRatio = coreIndex < 8 ? Convert.ToUInt32((value >> (coreIndex * 0x08)) & 0x00000000000000FF) : 0;
                    if (coreRatio > 0)
                    {
                        iPerCoreRatio = coreRatio;
                    }

                    TuningConfigData item = new TuningConfigData();
                    item.ValueRanges.Add(new TuningValueRange() { BaseValue = 0x0C, Increment = 0x01, MaximumValue = 0x50, Precision = 0x01 });

                    // Offsets 3, 22 and 31 reproduce the three APPID_CPU_nC runs; e.g. index 9
                    // gives 40, which is APPID_CPU_10C (0x28).
                    if (coreIndex < 6)
                    {
                        item.ApplicationId = coreIndex+3;
                    }
                    else if(coreIndex >= 6 && coreIndex < 8)
                    {
                        item.ApplicationId = coreIndex + 22;
                    }
                    else
                    {
                        item.ApplicationId = coreIndex + 31;
                    }
                    
                    item.Type = TuningConfigDataType.CpuCoreRatio;
                    item.Title = string.Format("{0} Active Core", coreIndex + 1);
                    item.DefaultValue = Convert.ToUInt32(iD4Ratio);
                    item.CurrentValue = Convert.ToUInt32(iPerCoreRatio);
                    item.ActiveValue = Convert.ToUInt32(iPerCoreRatio);
                    item.IsEditable = true;

                    pTunningConfigDatas.Add(item);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the "N Active Core" entries. Each change of ratio along the list starts a new
        /// byte of MSR_TURBO_RATIO_LIMIT, the remaining bytes repeat the last recorded ratio, and
        /// the highest ratio goes to the 0x10/0x11 mailbox word and to HWP or MSR_IA32_PERF_CTL. It
        /// needs at least one entry with a nonzero ratio, since the padding reads the last recorded
        /// ratio. The process is pinned per processor and not restored here; SetRatio does that.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong value = 0UL;
            ulong mailboxValue = 0UL;

            ulong maximumRatio = 0;
            ulong ratio = 0;
            int threadStep = 1;

            bool bHWP = false;
            bool bHWPPkgControl = false;

            List<byte> threadCount = new List<byte>();
            List<byte> coreRatios = new List<byte>();

            uint coreRatio = 0;
            byte threadIndex = 0;
            bool bLocked = false;

            Process process = null;

            ulong affinityMask = 0;

            try
            {
                bLocked = m_overclockingMailboxManager.Lock(false);
                if (!bLocked)
                {
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    threadStep = 2;
                }

                // Example: ratios 45, 45, 44, 44, 43 record 45, 44 and 43 at positions 1, 3 and 5,
                // so the register becomes 0x2B2B2B2B2B2B2C2D and the maximum is 45. Since
                // coreRatio starts at 0, the first nonzero ratio is always recorded.
                for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                {
                    if (maximumRatio < pSaveTunningConfigDatas[i].CurrentValue)
                    {
                        maximumRatio = pSaveTunningConfigDatas[i].CurrentValue;
                    }

                    threadIndex++;
                    if (coreRatio != pSaveTunningConfigDatas[i].CurrentValue)
                    {
                        coreRatio = pSaveTunningConfigDatas[i].CurrentValue;
                        threadCount.Add(threadIndex);
                        coreRatios.Add(Convert.ToByte(coreRatio));
                    }
                }

                // Set All Core Turbo Ratio Limit
                value = 0;
                ratio = 0;
                for (int shiftValue = 0; shiftValue < 8; shiftValue++)
                {
                    // Only the first eight ratio changes fit; any later ones are left out of the
                    // register.
                    if(shiftValue < coreRatios.Count)
                    {
                        value |= Convert.ToUInt64(coreRatios[shiftValue]) << (shiftValue * 8);
                        ratio |= Convert.ToUInt64(threadCount[shiftValue]) << (shiftValue * 8);
                    }
                    else
                    {
                        value |= Convert.ToUInt64(coreRatios[coreRatios.Count-1]) << (shiftValue * 8);
                        ratio |= Convert.ToUInt64(0xFF) << (shiftValue * 8);
                    }
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);

                // Same read-modify-write of the 0x10 word as elsewhere, with the highest entry
                // ratio in the low byte.
                mailboxValue = 0;
                mailboxValue = 0x8000000000000000;
                mailboxValue |= (ulong)0x10 << 32;
                m_overclockingMailboxManager.Write(mailboxValue);

                m_overclockingMailboxManager.Read(out mailboxValue);
                mailboxValue &= 0xFFFFFF00;
                mailboxValue |= 0x8000000000000000;
                mailboxValue |= (ulong)0x11 << 32;
                mailboxValue |= maximumRatio;
                m_overclockingMailboxManager.Write(mailboxValue);

                NativeYccMethodWrapper.ReadMSR(IA32_PM_ENABLE, out value);
                if ((value & 0x01) == 0x01) { bHWP = true; }
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out value);
                if ((value & 0x40) == 0x40) { bHWPPkgControl = true; }
                process = Process.GetCurrentProcess();
                value = 0;
                // The HWP branch pins each core's first thread and, with two threads per core, its
                // sibling; the other branch covers every logical processor by index.
                if (bHWP && bHWPPkgControl)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out value);
                    for (int coreIndex = 0; coreIndex < CoreCount; coreIndex++)
                    {
                        affinityMask = 1UL << (coreIndex * threadStep);
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= maximumRatio << 8 | maximumRatio;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);

                        if (threadStep == 2)
                        {
                            affinityMask = Convert.ToUInt64(1L << (coreIndex * threadStep + 1));
                            process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                            value &= 0xFFFFFFFFFFFF0000;
                            value |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                            value &= 0xFFFFFFFFFFFF0000;
                            value |= maximumRatio << 8 | maximumRatio;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        }
                    }
                }
                else
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                    value &= 0xFFFFFFFFFFFF00FF;
                    value |= maximumRatio << 8;
                    for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                    {
                        affinityMask = 1UL << coreIndex;
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                    }
                }

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (bLocked)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        /// <summary>
        /// Sets the low CoreCount bytes of MSR_TURBO_RATIO_LIMIT to ratioValue and keeps the higher
        /// bytes. It then writes ratioValue to the 0x10/0x11 mailbox word and, when HWP is on, to
        /// both low HWP bytes of each thread; without HWP it sets bits 8–15 of MSR_IA32_PERF_CTL to
        /// 0xFF on every logical processor. It restores its own starting affinity and unlocks in
        /// finally.
        /// </summary>
        private void UpdateTurboRatio(uint ratioValue, int threadcount)
        {
            ulong value = 0UL;

            int threadStep = 1;

            bool bHWP = false;
            bool bHWPPkgControl = false;

            Process process = null;

            ulong affinityMask = 0;

            int bitShift = 0;
            ulong andMask = 0xFFFFFFFFFFFFFF00;
            bool bLocked = false;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                bLocked = m_overclockingMailboxManager.Lock(false);
                if (!bLocked)
                {
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    threadStep = 2;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);

                // Keeps the turbo bytes at and above CoreCount and replaces the lower ones. With
                // eight or more cores every byte is replaced.
                bitShift = 0;
                if (CoreCount > 0)
                {
                    bitShift = Convert.ToInt32(Math.Min(CoreCount, 8) * 8);
                }
                // Example: CoreCount 4 gives bitShift 32 and mask andMask << 24 =
                // 0xFFFFFFFF00000000, which clears bytes 0–3 for the new ratio and keeps bytes
                // 4–7. bitShift is 0 only when CoreCount is 0; then only byte 0 is cleared and the
                // loop below adds nothing.
                if (bitShift > 0)
                {
                    value &= (andMask << (bitShift - 8));
                }
                else
                {
                    value &= andMask;
                }
                
                // For more than eight cores the shift count reaches 64 or more, and C# uses only
                // its low six bits, so the same ratio is ORed again into bytes already set.
                for (int shiftValue = 0; shiftValue < CoreCount; shiftValue++)
                {
                    value |= Convert.ToUInt64(ratioValue) << (shiftValue * 8);
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);

                value = 0UL;
                // Read-modify-write through the voltage command constants: bits 8–31 of the reply
                // are kept and the low byte becomes ratioValue.
                value = 0x8000000000000000 | (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);
                value &= 0xFFFFFF00;
                value |= ratioValue;
                value |= 0x8000000000000000 | OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;
                m_overclockingMailboxManager.Write(value);

                NativeYccMethodWrapper.ReadMSR(IA32_PM_ENABLE, out value);
                if ((value & 0x01) == 0x01) { bHWP = true; }
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out value);
                if ((value & 0x40) == 0x40) { bHWPPkgControl = true; }

                process = Process.GetCurrentProcess();
                value = 0;
                if (bHWP && bHWPPkgControl)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out value);
                    for (int coreIndex = 0; coreIndex < CoreCount; coreIndex++)
                    {
                        affinityMask = Convert.ToUInt64(1L << (coreIndex * threadStep));
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        value &= 0xFFFFFFFFFFFF0000;
                        value |= (Convert.ToUInt64(ratioValue) << 8) | Convert.ToUInt64(ratioValue);
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        
                        if (threadStep == 2)
                        {
                            affinityMask = Convert.ToUInt64(1L << (coreIndex * threadStep + 1));
                            process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                            value &= 0xFFFFFFFFFFFF0000;
                            value |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                            value &= 0xFFFFFFFFFFFF0000;
                            value |= (Convert.ToUInt64(ratioValue) << 8) | Convert.ToUInt64(ratioValue);
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        }
                    }
                }
                else
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                    value &= 0xFFFFFFFFFFFF00FF;
                    value |= 0xFF00;
                    for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
                    {
                        affinityMask = 1UL << coreIndex;
                        process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                    }
                }

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Affinity is restored before the lock is released, and the bLocked flag keeps a
                // return after a failed Lock from calling Unlock.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                if (bLocked)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        /// <summary>
        /// Copies the first range's MaximumValue and the DefaultValue from each source entry to the
        /// destination entry at the same index. Null lists, or an empty source or destination,
        /// leave the destination unchanged. A shorter source is first extended by adding its
        /// current last entry again until it is as long as the destination, so extra cores reuse
        /// the last known limits.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (pSourceData == null || pDestinationData == null)
            {
                return;
            }
            if (pSourceData.Count == 0)
            {
                return;
            }
            if (pDestinationData.Count == 0)
            {
                return;
            }

            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData extItem = new TuningConfigData();
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    extItem = pSourceData[i - 1];
                    if (pSourceData.Count < 6)
                    {
                        extItem.ApplicationId++;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        extItem.ApplicationId = APPID_CPU_7C + (i - 7);
                    }
                    else
                    {
                        extItem.ApplicationId = APPID_CPU_9C + (i - 9);
                    }
                    pSourceData.Add(extItem);
                }
            }

            for (int i = 0; i < pDestinationData.Count; i++)
            {
                // Example: a source entry with maximum 52 and default 40 gives the destination
                // entry at that index maximum 52 and default 40; its current value stays as read
                // from the register.
                TuningConfigData source = pSourceData[i];
                TuningConfigData destination = pDestinationData[i];

                destination.ValueRanges[0].MaximumValue = source.ValueRanges[0].MaximumValue;
                destination.DefaultValue = source.DefaultValue;
            }
        }

        /// <summary>
        /// Appends one uncore entry whose current, active and default values are all bits 0–6 of
        /// MSR_RING_RATIO_LIMIT, with range 12–80 in steps of 1 and id 0x4000, the id
        /// SetUncoreRatio looks for. E.g. a register value ending in 0x1E gives 30.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong value = 0UL;
            uint ratio = 0;

            try
            {
                TuningConfigData tuningConfigData = new TuningConfigData();
                TuningValueRange valueRange = new TuningValueRange();

                tuningConfigData.Type = TuningConfigDataType.Uncore;
                tuningConfigData.IsUsingFormula = true;
                tuningConfigData.IsEditable = true;
                tuningConfigData.Unit = "";

                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                ratio = Convert.ToUInt32(value & 0x7F);

                valueRange.BaseValue = 12;
                valueRange.MaximumValue = 80;
                valueRange.Precision = 1;
                valueRange.Increment = 1;
                tuningConfigData.ValueRanges.Add(valueRange);
                tuningConfigData.ApplicationId = 0x4000;
                tuningConfigData.Title = string.Format("CLR (MESH) Ratio");
                tuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tuningConfigData.Title);
                tuningConfigData.IsAutoOption = false;
                tuningConfigData.DefaultValue = ratio;
                tuningConfigData.CurrentValue = ratio;
                tuningConfigData.ActiveValue = ratio;

                pTunningConfigDatas.Add(tuningConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets or clears bit 16 of MSR_IA32_MISC_ENABLES. The register is read once on the current
        /// processor, and the result is written to every logical processor in turn, leaving the
        /// process pinned to the last one.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong value = 0UL;
            Process process = null;
            ulong affinityMask = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out value);

            if (bEnable)
            {
                value |= Convert.ToUInt64(1 << 16);
            }
            else
            {
                value &= ~Convert.ToUInt64(1 << 16);
            }

            process = Process.GetCurrentProcess();
            for (int coreIndex = 0; coreIndex < ThreadCount; coreIndex++)
            {
                affinityMask = 1UL << coreIndex;
                process.ProcessorAffinity = (IntPtr)((long)affinityMask);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref value);
            }
        }

        #endregion

        #region External Method
        /// <summary>
        /// Sends command 0x1C and treats a nonzero low byte in the reply as per-core support. It
        /// takes no mailbox lock and sets no affinity first, and an exception from Write or Read
        /// propagates to the constructor.
        /// </summary>
        private bool Check_IsPerCoreSupport()
        {
            bool bResult = false;
            ulong value = 0;

            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
            bResult = false;
            value |= 0x0000001CUL << 32;
            value |= 0x000000 << 37;
            value |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(value);
            m_overclockingMailboxManager.Read(out value);
            if (Convert.ToUInt16(value & 0xFF) > 0)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Mode 0 selects POWERPLAN2 and any other mode POWERPLAN3. Returns true when that plan is
        /// already active, otherwise the result of SetActive; any exception gives false. Callers in
        /// this class ignore the result.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance(int mode)
        {
            bool bResult = false;

            PowerPolicyManagement pwr = null;
            PowerPlans currentMode;

            if (mode == 0)
            {
                currentMode = PowerPlans.POWERPLAN2;
            }
            else
            {
                currentMode = PowerPlans.POWERPLAN3;
            }

            try
            {
                pwr = new PowerPolicyManagement();

                if (pwr.IsActive(currentMode))
                {
                    bResult = true;
                    return bResult;
                }

                bResult = pwr.SetActive(currentMode);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Passes the core count and the highest requested ratio to
        /// ProcessorFrequencyPowerManagement.Instance.Setup. A CoreCount of 0 falls back to the
        /// count from ProcessorInterpretor.GetCoreThreadCountFromMsr, whose thread count goes
        /// unused. Any exception gives false, and callers ignore the result.
        /// </summary>
        private bool OptimizePowerSetting(uint sourceMaxCoreRatio)
        {
            bool bResult = false;
            uint maxCoreCount = 0;
            uint maxThreadCount = 0;

            try
            {
                if (CoreCount > 0)
                {
                    maxCoreCount = CoreCount;
                }
                else
                {
                    ProcessorInterpretor.GetCoreThreadCountFromMsr(out maxCoreCount, out maxThreadCount);
                }
                bResult = ProcessorFrequencyPowerManagement.Instance.Setup(Convert.ToUInt32(maxCoreCount), sourceMaxCoreRatio);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion
    }
}
