/*
 * Reads and writes CPU ratio limits for a processor with P-cores and Atom cores, through
 * model-specific registers and an overclocking mailbox. The constructor probes the hardware once:
 * per-core support, core counts, minimum ratio and the type of each core. The Get methods turn
 * register values into TuningConfigData entries whose ApplicationId tells later Set calls what
 * each entry is: turbo-limit IDs below 64, P-core IDs from 64, the Atom entry at 96 and the ring
 * ratio at 16384. The Set methods switch the power plan, hand the top ratio to the power manager,
 * then program the mailbox, TURBO_RATIO_LIMIT, PERF_CTL and HWP registers. Register accesses are
 * aimed at one logical processor at a time by setting the process ProcessorAffinity. The update
 * paths restore the original affinity in a finally block, and their mailbox sequences run between
 * Lock and Unlock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.PowerManagement.Policy;
using Norrano.Win32.YCC;
using Norrano.WinRegistry;
using Microsoft.Win32;
using Norrano.Processor;
using YCC = Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Overrides the ratio, uncore and per-core paths of IntelCpuRatioSkylakeX for a layout of
    /// P-cores plus Atom cores, which this class describes in Layout and CoreType.
    /// </summary>
    class IntelCpuRatioNovalake : IntelCpuRatioSkylakeX
    {
        /// <summary>
        /// Mailbox command codes go into bits 32 and up of a 64-bit mailbox word, normally together
        /// with bit 63, and any parameter goes at bit 40 and up. PERCORE_RATIO_LIMIT_CAPABILITY and
        /// OVERCLOCKING_PERCORE_D4_COMMAND_READ share the value 2.
        /// </summary>
        private const UInt64 PERCORE_RATIO_LIMIT_CAPABILITY = 0x00000002;
        private const UInt64 OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x00000010;
        private const UInt64 OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x00000011;
        private const UInt64 OVERCLOCKING_PERCORE_D4_COMMAND_READ = 0x00000002;
        private const UInt64 OVERCLOCKING_PERCORE_COMMAND_READ = 0x0000001C;
        private const UInt64 OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x0000001D;
        /// <summary>
        /// Bit 6 of MISC_PWR_MGMT picks between the two endings of the update methods: set means
        /// the two low bytes of the HWP register are rewritten, clear means the PERF_CTL ratio
        /// field is written instead.
        /// </summary>
        private const UInt32 MISC_PWR_MGMT = 0x000001AA;
        private const UInt32 HWP = 0x774;

        /// <summary>
        /// Built by the constructor from CheckCoreCount (P-core and Atom counts), RetrieveMinRatio
        /// (range floor) and the ThreadCount-versus-CoreCount test (IsMultiThread).
        /// </summary>
        public IntelCpuCoreInfo Layout { get; set; }
        /// <summary>
        /// Holds THREAD_TYPE values as UInt32 so they compare directly with the raw group value
        /// from GetCoreType and with the cases in WriteOcMailBoxPerCoreRatio.
        /// </summary>
        public List<UInt32> CoreType { get; set; }

        #region APP ID
        /// <summary>
        /// ApplicationIds for the turbo-limit entries, one per active-core count. Counts 1–6 use
        /// 0x03–0x08, 7–8 use 0x1C–0x1D and 9 onward start at 0x27, so the IDs are not contiguous
        /// and RetrieveTurboRatioLimitMsr and UpdateRangeValue choose a base per range. All of them
        /// stay below 64, which is how SetRatio tells them from per-core entries.
        /// </summary>
        private const byte APPID_CPU_1C = 0x03;
        private const byte APPID_CPU_2C = 0x04;
        private const byte APPID_CPU_3C = 0x05;
        private const byte APPID_CPU_4C = 0x06;
        private const byte APPID_CPU_5C = 0x07;
        private const byte APPID_CPU_6C = 0x08;
        private const byte APPID_CPU_7C = 0x1C;
        private const byte APPID_CPU_8C = 0x1D;
        private const byte APPID_CPU_9C = 0x27;
        private const byte APPID_CPU_10C = 0x28;
        private const byte APPID_CPU_11C = 0x29;
        private const byte APPID_CPU_12C = 0x2A;
        private const byte APPID_CPU_13C = 0x2B;
        private const byte APPID_CPU_14C = 0x2C;
        private const byte APPID_CPU_15C = 0x2D;
        private const byte APPID_CPU_16C = 0x2E;
        private const byte APPID_CPU_17C = 0x2F;
        private const byte APPID_CPU_18C = 0x30;
        private const byte APPID_CPU_19C = 0x31;
        private const byte APPID_CPU_20C = 0x32;
        private const byte APPID_CPU_21C = 0x33;
        private const byte APPID_CPU_22C = 0x34;
        #endregion

        /// <summary>
        /// Registry path read under HKEY_LOCAL_MACHINE by IsCoreIsolationIsEnabled, which checks
        /// its Enabled DWORD.
        /// </summary>
        private const string REG_COREISOLATION_KEY = "SYSTEM\\\\CurrentControlSet\\\\Control\\\\DeviceGuard\\\\Scenarios\\\\HypervisorEnforcedCodeIntegrity";

        /// <summary>
        /// Chains to the main constructor with no EasySetupTableManagement. GetRatio falls back to
        /// EasySetupTableManagement.Instance when no manager is held.
        /// </summary>
        public IntelCpuRatioNovalake()
            : this(null)
        { }

        /// <summary>
        /// Probes the hardware once and caches the results that later calls read:
        /// IsPerCoreSupported, Layout and CoreType. The order matters. Check_IsPerCoreSupport needs
        /// the mailbox object. SortingPCore needs both the CoreType list created here and
        /// Layout.IsMultiThread set just before it.
        /// </summary>
        public IntelCpuRatioNovalake(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            UInt32 BigCores = 0;
            UInt32 SmallCores = 0;
            UInt32 MinRatio = 0;

            IsPerCoreSupported = false;
            this.CoreType = new List<uint>();

            // Created here if the base constructor left it unset, because Check_IsPerCoreSupport
            // writes to it next.
            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }

            // Support depends on whether a per-core mailbox read returns a non-zero low byte; see
            // Check_IsPerCoreSupport.
            this.IsPerCoreSupported = Check_IsPerCoreSupport();
            CheckCoreCount(out BigCores, out SmallCores);
            // The minimum ratio becomes the range floor of every turbo-limit entry built by
            // RetrieveTurboRatioLimitMsr.
            RetrieveMinRatio(out MinRatio);
            Layout = new IntelCpuCoreInfo { BigCoreCount = BigCores, SmallCoreCount = SmallCores, MinRatio = MinRatio };
            // Hyper-threading is inferred from ThreadCount exceeding CoreCount. For example, 6
            // two-thread P-cores plus 8 Atom cores give 20 > 14, so the flag is true. It sets the
            // step of two in SortingPCore and the skip of odd threads in
            // WriteOcMailBoxPerCoreRatio.
            Layout.IsMultiThread = ThreadCount > CoreCount;
            SortingPCore(Layout.IsMultiThread);
        }

        /// <summary>
        /// Gets the ratio.
        /// </summary>
        /// <param name="pTunningConfigDatas">The tuning config data list.</param>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> oTunningConfigDatasTemp = null;

            // A null list gets nothing. An existing list is emptied so the turbo entries start at
            // index 0, which UpdateRangeValue relies on when it pairs entries by position.
            if (pTunningConfigDatas == null) return;

            if (pTunningConfigDatas.Count > 0) pTunningConfigDatas.Clear();

            // Turbo-limit entries come first, one per active-core count, up to eight.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            if (m_easySetupMgr == null) m_easySetupMgr = EasySetupTableManagement.Instance;

            oTunningConfigDatasTemp = new List<TuningConfigData>();
            // The setup table supplies the maximum and default values that UpdateRangeValue copies
            // onto the register-derived entries, matched by index.
            m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref oTunningConfigDatasTemp);

            UpdateRangeValue(ref oTunningConfigDatasTemp, ref pTunningConfigDatas);

            // With per-core support, per-core entries (IDs 64 and up, plus 96 for the Atom group)
            // are appended after the turbo entries. Without it, every entry, the turbo ones
            // included, is marked read-only.
            if (IsPerCoreSupported)
            {
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
            else
            {
                int iLoopIndex;
                for (iLoopIndex = 0; iLoopIndex < pTunningConfigDatas.Count; iLoopIndex++)
                {
                    pTunningConfigDatas[iLoopIndex].IsEditable = false;
                }
            }
        }
        
        /// <summary>
        /// Splits the saved entries by ApplicationId: turbo-limit IDs are below 64 and per-core IDs
        /// are 64 and up. With per-core support and at least one per-core entry, only the per-core
        /// path runs; otherwise only the general list is applied, so a mixed list never writes
        /// both. bRebootSystem stays false on every path.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out Boolean bRebootSystem)
        {
            List<SaveTunningConfigData> generalList = null;
            List<SaveTunningConfigData> percoreList = null;
            UInt32 sourceMaxCore = 0;
            bRebootSystem = false;

            try
            {
                // Null or empty input returns before the power plan is touched.
                if (null == pSaveTunningConfigDatas) return;
                if (0 == pSaveTunningConfigDatas.Count) return;

                // Mode 1 switches to the high-performance plan before any register is written.
                ChangePowerPolicy2HighPerformance(1);

                generalList = new List<SaveTunningConfigData>();
                percoreList = new List<SaveTunningConfigData>();

                foreach (var data in pSaveTunningConfigDatas)
                {
                    if (64 > data.ApplicationId)
                    {
                        generalList.Add(data);
                    }
                    else
                    {
                        percoreList.Add(data);
                    }
                }

                if (IsPerCoreSupported && 0 < percoreList.Count)
                {
                    // The highest requested per-core value, the Atom entry included, goes to the
                    // power manager. Entries 45, 52 and 40 give 52.
                    sourceMaxCore = percoreList.Max(r => r.CurrentValue);
                    OptimizePowerSetting(sourceMaxCore);
                    UpdatePerCoreRatioLimitMsr(ref percoreList);
                }
                else
                {
                    UpdateTurboRatioLimitMsr(ref generalList);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one ratio to all cores. A ratio of 0 selects the performance plan and any other
        /// value the high-performance plan. Unlike the list overload, any exception is swallowed,
        /// so the call returns normally with bRebootSystem false.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, Int32 threadcount, out Boolean bRebootSystem)
        {
            bRebootSystem = false;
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

                if (this.IsPerCoreSupported)
                {
                    this.UpdatePercoreRatio(ratioValue, threadcount);
                }
                else
                {
                    // Because threadcount is an Int32, this call resolves to
                    // UpdateTurboRatioLimitMsr(UInt32, Int32), which leads to
                    // UpdateTurboRatio(UInt32, Int32).
                    UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                }
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Same power-plan and power-manager steps as the Int32 overload, but with no per-core
        /// branch: the turbo path runs whether or not per-core control exists.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, UInt32 SCratioValue, out Boolean bRebootSystem)
        {
            bRebootSystem = false;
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

                // Both arguments are UInt32, so overload resolution picks
                // UpdateTurboRatioLimitMsr(UInt32, UInt32) and, through it,
                // UpdateTurboRatio(UInt32, UInt32) rather than the Int32 versions.
                UpdateTurboRatioLimitMsr(ratioValue, SCratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Adds the ring-ratio entry to the caller's list without clearing it first.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Takes the first entry with ApplicationId 16384 and type Uncore, the pair
        /// RetrieveUncorRatio produces, and writes its CurrentValue through the mailbox. A list
        /// without such an entry writes nothing. A null list throws from the foreach.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt32 newUncoreRatio = 0;
            bool bGetNewUncoreRatio = false;

            foreach (var value in pSaveTunningConfigDatas)
            {
                if (value.ApplicationId == 16384 && value.Type == TuningConfigDataType.Uncore)
                {
                    bGetNewUncoreRatio = true;
                    newUncoreRatio = value.CurrentValue;
                    break;
                }
            }
            if (false == bGetNewUncoreRatio) return;

            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        /// <summary>
        /// Appends per-core entries without clearing the list and without the IsPerCoreSupported
        /// check that GetRatio applies.
        /// </summary>
        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Writes per-core values directly. It skips the IsPerCoreSupported check and the
        /// power-plan and power-manager steps that SetRatio runs first.
        /// </summary>
        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePerCoreRatioLimitMsr(ref pSaveTunningConfigDatas);
        }

        /// <summary>
        /// Builds one entry per P-core, with ApplicationId 64 + index and title "Active Core n".
        /// When Atom cores exist, a single Atom-group entry with ApplicationId 96 follows. Each
        /// P-core value is read through the mailbox while pinned to that core, so the original
        /// affinity is restored in finally whether or not a read throws.
        /// </summary>
        protected override void RetrievePerCoreRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            Int32 PerCoreRatio = 0;
            Int32 AtomRatio = 0;
            Int32 PerCoreD4Ratio = 0;
            Int32 AtomD4Ratio = 0;
            // maxRatio holds the loop's core count: BigCoreCount for the P-core loop,
            // SmallCoreCount later.
            UInt32 maxRatio = 8;
            Boolean isolationEnabled;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                maxRatio = Layout.BigCoreCount;
                for (Int32 iLoopIndex = 0; iLoopIndex < maxRatio; iLoopIndex++)
                {
                    RetrievePerCoreRatioLimitMsr(iLoopIndex, out PerCoreRatio, out PerCoreD4Ratio);

                    var tuneConfig = new TuningConfigData();

                    // Every P-core entry uses the fixed range 8 to 85 in steps of 1.
                    tuneConfig.ValueRanges.Add(new TuningValueRange {  BaseValue = 8, Increment = 1, MaximumValue = 85, Precision = 1 });

                    // A current value at or above the range maximum, or a 0, is replaced by the
                    // default. If the mailbox lock fails, the pair arrives as 0 and 35, so the
                    // entry shows 35.
                    if (PerCoreRatio >= tuneConfig.ValueRanges[0].MaximumValue || PerCoreRatio == 0)
                    {
                        PerCoreRatio = PerCoreD4Ratio;
                    }

                    // ApplicationId 64 + index keeps up to 32 P-cores in 64–95, below the Atom ID
                    // 96. UpdatePerCoreRatioLimitMsr uses the bound 96 to tell the two apart.
                    tuneConfig.ApplicationId = iLoopIndex + 64;
                    tuneConfig.Type = TuningConfigDataType.CpuCoreRatio;
                    tuneConfig.Title = String.Format("Active Core {0}", iLoopIndex);
                    tuneConfig.DefaultValue = Convert.ToUInt32(PerCoreD4Ratio);
                    tuneConfig.CurrentValue = Convert.ToUInt32(PerCoreRatio);
                    tuneConfig.ActiveValue = Convert.ToUInt32(PerCoreRatio);
                    tuneConfig.IsEditable = true;

                    pTunningConfigDatas.Add(tuneConfig);
                }

                if (0 < Layout.SmallCoreCount)
                {
                    maxRatio = Layout.SmallCoreCount;

                    // Read once, before the Atom entry is built, to decide whether that entry can
                    // be edited.
                    isolationEnabled = IsCoreIsolationIsEnabled();

                    // Runs exactly once: all Atom cores share one entry, read for group index 0.
                    for (int j = 0; j < 1; j++)
                    {
                        RetrieveAtomRatioLimitMsr(j, out AtomRatio, out AtomD4Ratio);

                        var tuneConfig = new TuningConfigData();
                        tuneConfig.ValueRanges.Add(new TuningValueRange { BaseValue = 8, Increment = 1, MaximumValue = 85, Precision = 1 });
                  
                        // The range floor drops to the Atom default when that default is below 8.
                        // A default of 6 gives a range of 6 to 85, and a failed read (0) gives 0
                        // to 85.
                        if (tuneConfig.ValueRanges[0].BaseValue > AtomD4Ratio)
                        {
                            tuneConfig.ValueRanges[0].BaseValue = (UInt32)(AtomD4Ratio);
                        }

                        // RetrieveAtomRatioLimitMsr leaves the current Atom ratio at 0 on every
                        // path, so this fallback always applies and the entry's current value
                        // equals its default.
                        if (AtomRatio >= tuneConfig.ValueRanges[0].MaximumValue || AtomRatio == 0)
                        {
                            AtomRatio = AtomD4Ratio;
                        }

                        tuneConfig.ApplicationId = j + 96;
                        tuneConfig.Type = TuningConfigDataType.CpuCoreRatio;
                        tuneConfig.Title = "Atom Cores";
                        tuneConfig.DefaultValue = Convert.ToUInt32(AtomD4Ratio);
                        tuneConfig.CurrentValue = Convert.ToUInt32(AtomRatio);
                        tuneConfig.ActiveValue = Convert.ToUInt32(AtomRatio);

                        //Check core isolation enabled, and now the atomcore on P-Core
                        if (isolationEnabled)
                        {
                            tuneConfig.IsEditable = false;
                        }
                        else
                        {
                            tuneConfig.IsEditable = true;
                        }
                        pTunningConfigDatas.Add(tuneConfig);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Restored here because RetrievePerCoreRatioLimitMsr pins the process to each
                // P-core in turn and does not put the affinity back itself.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reads the default per-core ratio for one P-core through the mailbox read command 0x02.
        /// The core index is split into a group of four (bits 40 and up) and a byte within the
        /// returned value: core 6 gives group 1, byte 2, which is bits 16–23. iPerCoreRatio is the
        /// low byte of the per-core read command 0x1C on that core.
        /// When the lock cannot be taken, the method returns with the starting value of 35. When
        /// the read throws, both outputs are 0.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr(Int32 CoreNumber, out Int32 iPerCoreRatio, out Int32 iPerCoreD4Ratio)
        {
            UInt64 ullMsrValue = 0;
            iPerCoreRatio = 0;
            iPerCoreD4Ratio = 35;
            Int32 BitIncrement = 1;
            Int32 MpStepSize;
            Int32 BankSelection;
            UInt64 ThreadSelectionMask;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {   // Failed to lock, return now.
                    return;
                }

                // With two threads per core, a core's first thread sits at an even logical index,
                // so core 3 maps to processor 6; otherwise core 3 maps to processor 3.
                if (ThreadCount > CoreCount)
                {
                    BitIncrement = 2;
                }

                Process currentProcess = Process.GetCurrentProcess();

                if (CoreNumber > 0)
                {
                    ThreadSelectionMask = (UInt64)1 << (CoreNumber * BitIncrement);
                }
                else
                {
                    ThreadSelectionMask = 1;
                }
                // Pinning comes before both mailbox commands; done after them, the reads would
                // report whichever processor the thread happened to be on.
                currentProcess.ProcessorAffinity = (IntPtr)ThreadSelectionMask;

                MpStepSize = CoreNumber / 4;
                BankSelection = CoreNumber % 4;

                ullMsrValue = 0x8000000000000000;
                ullMsrValue |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                ullMsrValue |= ((ulong)MpStepSize << 40);

                m_overclockingMailboxManager.Write(ullMsrValue);
                m_overclockingMailboxManager.Read(out ullMsrValue);

                iPerCoreD4Ratio = iPerCoreD4Ratio = Convert.ToInt32((ullMsrValue >> (BankSelection * 8)) & 0xff);

                // Current per core ratio of the processor this thread runs on
                ullMsrValue = 0x8000000000000000;
                ullMsrValue |= (OVERCLOCKING_PERCORE_COMMAND_READ << 32);
                m_overclockingMailboxManager.Write(ullMsrValue);
                m_overclockingMailboxManager.Read(out ullMsrValue);
                iPerCoreRatio = Convert.ToInt32(ullMsrValue & 0xff);
            }
            catch
            {
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reads the Atom group's default ratio with the same mailbox command 0x02 as the P-core
        /// read, but also sets bit 48 in the word. The group and byte come from CoreNumber as in
        /// RetrievePerCoreRatioLimitMsr, and affinity is not changed. iAtomRatio is never read from
        /// hardware and stays 0. iAtomD4Ratio starts at 30, stays 30 when the lock fails or there
        /// are no Atom cores, and becomes 0 if a mailbox call throws.
        /// </summary>
        private void RetrieveAtomRatioLimitMsr(Int32 CoreNumber, out Int32 iAtomRatio, out Int32 iAtomD4Ratio)
        {
            UInt64 ullMsrValue = 0;
            iAtomRatio = 0;
            iAtomD4Ratio = 30;
            Int32 MpStepSize;
            Int32 BankSelection;

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {   // Failed to lock, return now.
                    return;
                }

                // With no Atom cores, it returns with the starting values 0 and 30 before any
                // mailbox access.
                if (0 == Layout.SmallCoreCount) return;

                MpStepSize = CoreNumber / 4;
                BankSelection = CoreNumber % 4;

                ullMsrValue = 0x8000000000000000;
                ullMsrValue |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                ullMsrValue |= ((ulong)MpStepSize << 40);
                ullMsrValue |= 0x1000000000000;

                m_overclockingMailboxManager.Write(ullMsrValue);
                m_overclockingMailboxManager.Read(out ullMsrValue);

                iAtomD4Ratio = Convert.ToInt32((ullMsrValue >> (BankSelection * 8)) & 0xff);
            }
            catch
            {
                iAtomRatio = 0;
                iAtomD4Ratio = 0;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Applies saved per-core entries in three steps: mailbox per-core ratios, then
        /// TURBO_RATIO_LIMIT and the Atom limit, then the PERF_CTL ratio field on every thread.
        /// Each step moves the affinity, and finally restores it.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            Process currentProcess = null;
            // The P-core turbo limit written later is the highest P-core value (IDs below 96), but
            // not less than 48. Values 45, 50 and 47 give 50; values 40 and 44 give 48.
            UInt64 maxCpuRatio = 48;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // Null or empty input returns before any register write.
            if (null == pSaveTunningConfigDatas || 0 == pSaveTunningConfigDatas.Count)
            {
                return;
            }

            foreach (var item1 in pSaveTunningConfigDatas)
            {
                if (item1.ApplicationId < 96)
                {
                    if (item1.CurrentValue > maxCpuRatio)
                    {
                        maxCpuRatio = item1.CurrentValue;
                    }
                }
            }

            try
            {
                currentProcess = Process.GetCurrentProcess();

                WriteOcMailBoxPerCoreRatio(currentProcess, ref pSaveTunningConfigDatas);

                WriteMsrTurboRatioLimit(currentProcess, maxCpuRatio, ref pSaveTunningConfigDatas);

                WriteMsrIA32PerfCtrl(currentProcess);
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
        /// Sets each P-core's ratio through a mailbox read-modify-write. The per-core read returns
        /// the current word, bits 8–15 are kept and the rest cleared, the new ratio goes into bits
        /// 0–7, and the result is sent back with command 0x1D and bit 63. Atom cores are skipped;
        /// in this path the Atom value reaches hardware only through the Atom limit in
        /// WriteMsrTurboRatioLimit.
        /// </summary>
        private void WriteOcMailBoxPerCoreRatio(Process currentProcess, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 msrValue = 0;
            UInt64 mask = 0;
            UInt64 threadSelection = 0;
            Process process = null;
            UInt32 i;
            var pValue = 0;
            UInt32 currentRatio = 0;

            if (null == pSaveTunningConfigDatas || 0 == pSaveTunningConfigDatas.Count)
            {
                return;
            }

            // Without a mailbox manager nothing is written and no exception is raised.
            if (null == m_overclockingMailboxManager)
            {
                return;
            }

            if (null != currentProcess)
            {
                process = currentProcess;
            }
            else
            {
                process = Process.GetCurrentProcess();
            }

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    //Failed to lock, return now.
                    return;
                }

                // mask is the per-core read command with bit 63. It is copied into msrValue for
                // every core because each read overwrites msrValue.
                threadSelection = 1;
                mask = 0;
                mask |= (OVERCLOCKING_PERCORE_COMMAND_READ << 32);
                mask |= 0x8000000000000000;

                i = ThreadCount;
                // Loops over ThreadCount logical processors. CoreType holds one entry per core, so
                // only the first thread of each core is visited when multithreading. The affinity
                // is moved before every mailbox access because the mailbox answers for whichever
                // processor the thread runs on.
                for (int j = 0; j < i; j++)
                {
                    if (Layout.IsMultiThread && (j % 2) != 0)
                    {
                        continue;
                    }
                    int coreIndex = Layout.IsMultiThread ? j / 2 : j;
                    // Affinity masks stop at processor 30: for j of 31 and above the mask is
                    // 0x40000000, which is 1 << 30, so those indexes all go to processor 30.
                    if (j < 31)
                    {
                        threadSelection = (UInt64)1 << j;
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                    }
                    else
                    {
                        threadSelection = 0x40000000;
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                    }
                    currentRatio = 0;
                    UInt32 threadType = CoreType[coreIndex];
                    switch (threadType)
                    {
                        // A PCORE_LOW thread takes the entry at index Layout.BigCoreCount, the single
                        // entry after the P-core list. A PCORE_HIGH thread takes the next
                        // unused entry, counting up from index 0 through pValue. The order of
                        // entries in the save list therefore has to follow the order in which
                        // PCORE_HIGH threads appear.
                        case (UInt32)THREAD_TYPE.PCORE_LOW:
                            currentRatio = pSaveTunningConfigDatas[(int)Layout.BigCoreCount].CurrentValue;
                            break;
                        case (UInt32)THREAD_TYPE.PCORE_HIGH:
                            currentRatio = pSaveTunningConfigDatas[pValue].CurrentValue;
                            pValue++;
                            break;
                        default:
                            break;
                    }

                    if (THREAD_TYPE.ATOM != (THREAD_TYPE)CoreType[coreIndex])
                    {
                        msrValue = mask;
                        m_overclockingMailboxManager.Write(msrValue);
                        m_overclockingMailboxManager.Read(out msrValue);
                        // Bits 8–15 of the current word survive and the ratio replaces bits 0–7. A
                        // current word 0x1A2B with ratio 50 (0x32) becomes 0x1A32.
                        msrValue &= 0xFF00;

                        msrValue |= currentRatio;

                        // Affinity is set again before the write so the write goes to the same
                        // processor that was just read.
                        if (j < 31)
                        {
                            threadSelection = (UInt64)1 << j;
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                        }
                        else
                        {
                            threadSelection = 0x40000000;
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                        }

                        // 0x1D00000000 is OVERCLOCKING_PERCORE_COMMAND_WRITE shifted into bits 32
                        // and up.
                        msrValue |= 0x1d00000000;
                        msrValue |= 0x8000000000000000;
                        m_overclockingMailboxManager.Write(msrValue);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Writes maxCpuRatio into each of the first BigCoreCount bytes of TURBO_RATIO_LIMIT, once,
        /// on whatever processor the thread is on. If the last saved entry is the Atom entry (ID
        /// 96), its value is packed the same way, into BigCoreCount bytes, and written to the Atom
        /// limit on each logical processor.
        /// </summary>
        private void WriteMsrTurboRatioLimit(Process currentProcess, UInt64 maxCpuRatio, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 msrValue = 0;
            UInt64 threadSelection = 0;
            Process process = null;
            UInt32 bigCores = 0;
            UInt32 threadCount = 0;
            Int32 listCount = 0;

            if (null == pSaveTunningConfigDatas || 0 == pSaveTunningConfigDatas.Count)
            {
                return;
            }

            if (null != currentProcess)
            {
                process = currentProcess;
            }
            else
            {
                process = Process.GetCurrentProcess();
            }

            bigCores = Layout.BigCoreCount;
            threadCount = ThreadCount;
            listCount = pSaveTunningConfigDatas.Count - 1;

            //Update P-Core MSR_TURBO_RATIO_LIMIT
            msrValue = 0;
            // For 6 P-cores and ratio 50 (0x32) the value is 0x0000323232323232; bytes past
            // BigCoreCount stay 0.
            for (int j = 0; j < bigCores; j++)
            {
                msrValue |= (Convert.ToUInt64(maxCpuRatio) << (j * 8));
            }
            YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref msrValue);

            //Update E-Core MSR_ATOM_RATIO_LIMIT
            if (pSaveTunningConfigDatas[listCount].ApplicationId == 96)
            {              
                // Only the last list entry is checked for the Atom ID, so the Atom entry has to be
                // at the end, where RetrievePerCoreRatioLimit puts it.
                msrValue = 0;
                for (int j = 0; j < bigCores; j++)
                {
                    msrValue |= (Convert.ToUInt64(pSaveTunningConfigDatas[listCount].CurrentValue) << (j * 8));
                }

                for (int j = 0; j < threadCount; j++)
                {
                    // Processors from 31 on keep the previous affinity, so for them the write
                    // repeats on processor 30.
                    if (j < 31)
                    {
                        threadSelection = (UInt64)1 << j;
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                    }

                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_ATOM_RATIO_LIMIT, ref msrValue);
                }
            }
        }

        /// <summary>
        /// Reads PERF_CTL once on the current processor, sets its ratio field (bits 8–15) to 0xFF
        /// while keeping the other bits, and writes that single value to each logical processor in
        /// turn. As elsewhere, indexes from 31 on reuse processor 30's affinity.
        /// </summary>
        private void WriteMsrIA32PerfCtrl(Process currentProcess)
        {
            UInt64 msrValue = 0;
            UInt32 threadCount = 0;
            Process process = null;
            UInt64 threadSelection = 0;

            if (null != currentProcess)
            {
                process = currentProcess;
            }
            else
            {
                process = Process.GetCurrentProcess();
            }

            YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrValue);
            msrValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
            msrValue |= (UInt64)0x0000000000000000 | 0xFF00;
            threadCount = ThreadCount;

            for (int i = 0; i < threadCount; i++)
            {
                if (i < 31)
                {
                    threadSelection = (UInt64)1 << i;
                    process.ProcessorAffinity = (IntPtr)threadSelection;
                }

                YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrValue);
            }
        }

        /// <summary>
        /// Starts from the HWP value read on the current processor and replaces its low byte with
        /// maxCpuRatio. It writes that value to each logical processor, and indexes from 31 on stay
        /// on processor 30.
        /// </summary>
        private void RefreshHwpSatae(Process currentProcess, UInt64 maxCpuRatio)
        {
            Process process = null;
            UInt64 msrValue = 0;
            UInt64 maskCpuRatio = 0;
            UInt32 i;
            UInt64 threadSelection = 0;

            if (null != currentProcess)
            {
                process = currentProcess;
            }
            else
            {
                process = Process.GetCurrentProcess();
            }

            maskCpuRatio = maxCpuRatio;

            YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out msrValue);
            var isEnabled = (msrValue & 1 << 6) == 1 << 6;

            isEnabled = true;
            msrValue = 0;
            i = ThreadCount;

            if (isEnabled)
            {
                YCC.NativeYccMethodWrapper.ReadMSR(HWP, out msrValue);
                for (int j = 0; j < i; j++)
                {
                    if (j < 31)
                    {
                        threadSelection = (UInt64)1 << j;
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                    }
                    msrValue &= 0xFFFFFFFFFFFFFF00;
                    msrValue |= maskCpuRatio;
                    YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);
                }
            }
            else
            {
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrValue);
                msrValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                msrValue |= maskCpuRatio << 8;

                for (int j = 0; j < i; j++)
                {
                    threadSelection = (UInt64)1 << j;
                    process.ProcessorAffinity = (IntPtr)threadSelection;
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrValue);
                }
            }
        }

        /// <summary>
        /// Sets one ratio on all cores when per-core control exists; a ratioValue of 0 is replaced
        /// by 48 in the ratio writes. The steps are: per-core mailbox writes for each core (and,
        /// with two threads per core, its odd thread); all eight TURBO_RATIO_LIMIT bytes; the
        /// PERF_CTL ratio field set to 0xFF on each thread; then either the two low HWP bytes or
        /// the PERF_CTL ratio, chosen by MISC_PWR_MGMT bit 6.
        /// </summary>
        private void UpdatePercoreRatio(UInt32 ratioValue, Int32 threadcount)
        {
            UInt64 msrValue = 0;
            UInt64 cpuRatio = 48;
            UInt64 Value = 0;
            Boolean hwpEnable = false;
            Process currentProcess = null;
            UInt64 threadSelection = 0;
            Int32 maxThreadCount;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    // Failed to lock, return now.
                    return;
                }
                currentProcess = Process.GetCurrentProcess();
                if (null == currentProcess)
                {
                    return;
                }

                msrValue = 85;
                msrValue |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                m_overclockingMailboxManager.Write(msrValue);

                // Core i is taken to be processor i, and with two threads per core its second
                // thread to processor 2i + 1.
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i > 0)
                    {
                        threadSelection = (UInt64)1 << i;
                    }
                    else
                    {
                        threadSelection = 1;
                    }

                    currentProcess.ProcessorAffinity = (IntPtr)threadSelection;

                    msrValue = 0;
                    if (ratioValue == 0)
                    {
                        msrValue = cpuRatio;
                    }
                    else
                    {
                        msrValue = ratioValue;
                    }
                    msrValue |= 0x8000000000000000;
                    msrValue |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    m_overclockingMailboxManager.Write(msrValue);

                    if (ThreadCount > CoreCount)
                    {
                        maxThreadCount = i * 2 + 1;
                        threadSelection = (UInt64)1 << maxThreadCount;
                        currentProcess.ProcessorAffinity = (IntPtr)threadSelection;
                        msrValue = 0;
                        if (ratioValue == 0)
                        {
                            msrValue = cpuRatio;
                        }
                        else
                        {
                            msrValue = ratioValue;
                        }
                        msrValue |= 0x8000000000000000;
                        msrValue |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                        m_overclockingMailboxManager.Write(msrValue);
                    }
                }

                msrValue = 0;
                // All eight bytes get the ratio whatever the core count: ratio 50 gives
                // 0x3232323232323232.
                for (int i = 0; i < 8; i++)
                {
                    if (ratioValue == 0)
                    {
                        msrValue |= Convert.ToUInt64(cpuRatio) << (i * 8);
                    }
                    else
                    {
                        msrValue |= Convert.ToUInt64(ratioValue) << (i * 8);
                    }
                }
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref msrValue);

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrValue);
                msrValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                msrValue |= 0xFF00;

                for (int i = 0; i < ThreadCount; i++)
                {
                    if (i < 31)
                    {
                        threadSelection = (UInt64)1 << i;
                        currentProcess.ProcessorAffinity = (IntPtr)threadSelection;
                    }

                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrValue);
                }

                YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out msrValue);
                if ((msrValue & (1 << 6)) == (1 << 6))
                {
                    hwpEnable = true;
                }
                 
                msrValue = 0;
                // On the HWP path, the low 16 bits are first set to 0x2323 and written, then set
                // to the ratio in both bytes and written again; ratio 50 gives 0x3232 in bits
                // 0–15. The value is read once and carried from core to core, so the upper bits
                // all come from that first read.
                if (hwpEnable)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(HWP, out msrValue);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        threadSelection = (UInt64)1 << i; 

                        currentProcess.ProcessorAffinity = (IntPtr)threadSelection;
                        msrValue &= 0xFFFFFFFFFFFF0000;
                        msrValue |= 0x0000000000002323;
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                        msrValue &= 0xFFFFFFFFFFFF0000;

                        if (ratioValue == 0)
                        {
                            msrValue |= (cpuRatio << 8) | cpuRatio;
                        }
                        else
                        {
                            msrValue |= (ratioValue << 8 | ratioValue);
                        }

                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                        if (ThreadCount > CoreCount)
                        {
                            threadSelection = (UInt64)1 << ((i * 2) + 1);
                            currentProcess.ProcessorAffinity = (IntPtr)threadSelection;

                            msrValue &= 0xFFFFFFFFFFFF0000;
                            msrValue |= 0x0000000000002323;
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                            msrValue &= 0xFFFFFFFFFFFF0000;
                            if (ratioValue == 0)
                            {
                                msrValue |= (cpuRatio << 8) | cpuRatio;
                            }
                            else
                            {
                                msrValue |= (ratioValue << 8 | ratioValue);
                            }
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);
                        }
                    }
                }
                else
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrValue);
                    msrValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                    // Without HWP, a ratioValue of 0 puts 48 into both bits 0–7 and bits 8–15. Any
                    // other value goes only into bits 8–15, leaving bits 0–7 as read.
                    if (ratioValue == 0)
                    {
                        msrValue |= Convert.ToUInt64(cpuRatio) << 8 | Convert.ToUInt64(cpuRatio);
                    }
                    else
                    {
                        msrValue |= (ratioValue << 8);
                    }
                    for (int i = 0; i < ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            threadSelection = (UInt64)1 << i;
                            currentProcess.ProcessorAffinity = (IntPtr)threadSelection;
                        }

                        YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrValue);
                    }
                }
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

        /// <summary>
        /// The two UpdateTurboRatioLimitMsr overloads differ only in the type of the second
        /// parameter. An Int32 argument reaches this one and UpdateTurboRatio(UInt32, Int32).
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(UInt32 ratioValue, Int32 threadcount)
        {
            UpdateTurboRatio(ratioValue, threadcount);
        }

        /// <summary>
        /// A UInt32 second argument reaches this overload, which forwards to
        /// UpdateTurboRatio(UInt32, UInt32).
        /// </summary>
        protected void UpdateTurboRatioLimitMsr(UInt32 ratioValue, UInt32 SCratioValue)
        {
            UpdateTurboRatio(ratioValue, SCratioValue);
        }

        /// <summary>
        /// Turns TURBO_RATIO_LIMIT into one entry per active-core count, at most eight, with byte i
        /// giving the limit for i + 1 active cores. A zero byte carries forward the last non-zero
        /// value: bytes 53, 53, 0, 51 give 53, 53, 53, 51. DefaultValue is left at 0 here;
        /// UpdateRangeValue in GetRatio replaces it when the setup table returns data.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt32 ratio1c = 0;
            UInt32 ratio4c = 0;
            UInt32 ratioFunc = 8;
            UInt64 msrTurboRationLimitValue = 0;
            UInt32 ratio;

            try
            {
                // Caps the count at the eight bytes the register holds.
                if (Layout.BigCoreCount > 8)
                {
                    ratioFunc = 8;
                }
                else
                {
                    ratioFunc = Layout.BigCoreCount;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRationLimitValue);

                for (int i = 0; i < ratioFunc; i++)
                {
                    ratio = (UInt32)((msrTurboRationLimitValue >> (i * 8)) & 0xFF);
                    if (ratio > 0)
                    {
                        ratio1c = ratio;
                    }
                    var tuneConfig = new TuningConfigData();
                    // The range floor is the minimum ratio taken from PLATFORM_INFO bits 8–15 by
                    // RetrieveMinRatio.
                    tuneConfig.ValueRanges.Add(new TuningValueRange { BaseValue = Layout.MinRatio, Increment = 1, MaximumValue = 85, Precision = 1 });
                    // Entries 0–5 get IDs 0x03–0x08 and entries 6–7 get 0x1C–0x1D.
                    if (i < 6)
                    {
                        tuneConfig.ApplicationId = i + APPID_CPU_1C;
                    }
                    else if (i >= 6 && i < 8)
                    {
                        tuneConfig.ApplicationId = (i - 6) + APPID_CPU_7C;
                    }
                    else
                    {
                        tuneConfig.ApplicationId = (i - 8) + APPID_CPU_9C;
                    }

                    tuneConfig.Type = TuningConfigDataType.CpuCoreRatio;
                    tuneConfig.Title = string.Format("{0} Active Core", i + 1);
                    tuneConfig.DefaultValue = Convert.ToUInt32(ratio4c);
                    tuneConfig.CurrentValue = Convert.ToUInt32(ratio1c);
                    tuneConfig.ActiveValue = Convert.ToUInt32(ratio1c);
                    tuneConfig.IsEditable = true;

                    pTunningConfigDatas.Add(tuneConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the general turbo-limit list. The PERF_CTL ratio field comes from the first
        /// entry. TURBO_RATIO_LIMIT is rebuilt from the list. movingAvgRatio then drives the
        /// per-core mailbox writes, the voltage read-and-write pair, and both low HWP bytes on the
        /// HWP path. Affinity and the mailbox lock are released in finally.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 msrValue = 0;
            Int32 listCount = 0;
            UInt64 maxCpuRatio = 0;
            UInt64 msrPerfCtlAvgRatio = 0;
            UInt64 msrValueTemp;
            UInt64 movingAvgRatio;
            bool bHwpEnable = false;
            Process process = null;
            UInt64 threadSelection = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // A null list throws here. An empty list, or no mailbox manager, returns without
            // writing.
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if (m_overclockingMailboxManager == null)
            {
                return;
            }
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                listCount = pSaveTunningConfigDatas.Count - 1;
                // maxCpuRatio is the last entry's value and is used only for the below-8 test.
                maxCpuRatio = pSaveTunningConfigDatas[listCount].CurrentValue;

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrValue);
                movingAvgRatio = pSaveTunningConfigDatas[0].CurrentValue;

                msrValue &= 0xFFFFFFFFFFFF00FF;
                // The PERF_CTL ratio field becomes 0xFF when the last entry is below 8, and entry
                // 0's value otherwise. Entries 45 … 5 give 0xFF; entries 45 … 40 give 45.
                if (maxCpuRatio < 8)
                {
                    msrValue |= 0xFF00;
                }
                else
                {
                    msrValue |= movingAvgRatio << 8;
                }

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrValueTemp);
                msrPerfCtlAvgRatio = msrValueTemp & 0xFF;

                // movingAvgRatio is the larger of entry 0 and byte 0 of the current turbo limit.
                // Entry 45 with byte 50 gives 50.
                if (msrPerfCtlAvgRatio > movingAvgRatio)
                {
                    movingAvgRatio = msrPerfCtlAvgRatio;
                }

                // Covers at most eight entries, and the list needs at least that many or the
                // indexing throws. Each pass ANDs the read value with a mask shifted left by 8·i,
                // which clears bytes 0 through i. Meanwhile msrPerfCtlAvgRatio keeps the old byte
                // 0 and gains entry i at byte i. The two are then ORed and written.
                for (int i = 0; i < (Int32)CoreCount; i++)
                {  
                    if (i == 8)
                    {
                        break;
                    }
                    msrValueTemp &= 0xFFFFFFFFFFFFFF00 << (i * 8);
                    msrPerfCtlAvgRatio |= ((UInt64)(pSaveTunningConfigDatas[i].CurrentValue & 0xFF) << 8 * i);
                }
                msrValueTemp |= msrPerfCtlAvgRatio;
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref msrValueTemp);

                // Each logical processor gets the PERF_CTL value built above, followed by a
                // mailbox per-core write of movingAvgRatio.
                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << i));
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrValue);

                    msrValueTemp = 0;
                    msrValueTemp |= 0x8000000000000000;
                    msrValueTemp |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    msrValueTemp |= movingAvgRatio;
                    m_overclockingMailboxManager.Write(msrValueTemp);
                }

                msrValue = 0;
                // 0x8000001000000000 is the OVERCLOCKING_VOLTAGE_COMMAND_READ value with bit 63.
                // Its reply has its low byte replaced by movingAvgRatio and goes back with command
                // 0x11, also with bit 63.
                msrValue |= 0x8000001000000000;
                m_overclockingMailboxManager.Write(msrValue);

                msrValue = 0;
                m_overclockingMailboxManager.Read(out msrValue);
                msrValue &= 0xFFFFFFFFFFFFFF00;
                msrValue |= movingAvgRatio;
                msrValue |= 0x8000001100000000;
                m_overclockingMailboxManager.Write(msrValue);

                YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out msrValue);
                if ((msrValue & (1 << 6)) == (1 << 6))
                {
                    bHwpEnable = true;
                }

                process = Process.GetCurrentProcess();
                msrValue = 0;

                // The HWP path writes 0x2323 and then movingAvgRatio into both low bytes for each
                // core. It does the same on processor 2i + 1 when CoreCount differs from
                // ThreadCount. Without HWP, nothing more is written.
                if (bHwpEnable)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(HWP, out msrValue);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        threadSelection = (UInt64)1 << (i);
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                        msrValue &= 0xFFFFFFFFFFFF0000;
                        msrValue |= 0x0000000000002323;
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                        msrValue &= 0xFFFFFFFFFFFF0000;
                        msrValue |= (movingAvgRatio << 8 | movingAvgRatio);
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                        if (CoreCount != ThreadCount)
                        {
                            threadSelection = (UInt64)1 << (i * 2 + 1);
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                            msrValue &= 0xFFFFFFFFFFFF0000;
                            msrValue |= 0x0000000000002323;
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);

                            msrValue &= 0xFFFFFFFFFFFF0000;
                            msrValue |= (movingAvgRatio << 8 | movingAvgRatio);
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref msrValue);
                        }
                    }
                }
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

        /// <summary>
        /// Sets one turbo ratio on all processors; a ratioValue of 0 becomes 0x7F. PERF_CTL's ratio
        /// field gets the ratio on processors 0–30, and a per-core mailbox write follows for each
        /// thread index. TURBO_RATIO_LIMIT is then replaced with the raw reply to mailbox command
        /// 0x02. The final HWP or PERF_CTL step follows MISC_PWR_MGMT bit 6.
        /// </summary>
        private void UpdateTurboRatio(UInt32 ratioValue, Int32 threadcount)
        {
            UInt64 msrValue = 0;
            UInt64 perfCtlValue = 0;
            Int32 bitIncrement = 1;
            Boolean hwpEnable = false;
            Process process = null;
            UInt64 threadSelection = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    // Failed to lock, return now.
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    bitIncrement = 2;
                }

                if (ratioValue == 0)
                {
                    ratioValue = 0x7f;
                }
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out perfCtlValue);
                perfCtlValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                perfCtlValue |= (UInt64)ratioValue << 8;

                // For indexes of 31 and above only the mailbox write runs, on the last selected
                // processor.
                for (int i = 0; i < ThreadCount; i++)
                {
                    if (i < 31)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                        YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtlValue);
                    }
                    msrValue = 0;
                    msrValue |= 0x8000000000000000;
                    msrValue |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    msrValue |= ratioValue;
                    m_overclockingMailboxManager.Write(msrValue);
                }

                msrValue = 0;
                msrValue |= 0x8000000000000000;
                // 0x0200000000 carries command value 2, the same as
                // OVERCLOCKING_PERCORE_D4_COMMAND_READ, with no group parameter.
                msrValue |= 0x0200000000;
                m_overclockingMailboxManager.Write(msrValue);
                m_overclockingMailboxManager.Read(out msrValue);
                perfCtlValue = msrValue;
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref perfCtlValue);

                YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out perfCtlValue);

                if ((perfCtlValue & (1 << 6)) == (1 << 6))
                {
                    hwpEnable = true;
                }

                process = Process.GetCurrentProcess();
                perfCtlValue = 0;

                if (hwpEnable)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(HWP, out perfCtlValue);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        threadSelection = (UInt64)1 << i;
                        process.ProcessorAffinity = (IntPtr)threadSelection;
                        perfCtlValue &= 0xFFFFFFFFFFFF0000;
                        perfCtlValue |= 0x0000000000002323;
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref perfCtlValue);

                        perfCtlValue &= 0xFFFFFFFFFFFF0000;
                        perfCtlValue |= (ratioValue << 8 | ratioValue);
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref perfCtlValue);

                        // The second thread, processor 2i + 1, is written only with two threads
                        // per core, and only for i up to BigCoreCount.
                        if (bitIncrement == 2 && i <= Layout.BigCoreCount)
                        {
                            threadSelection = (UInt64)1 << (i * bitIncrement + 1);
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                            perfCtlValue &= 0xFFFFFFFFFFFF0000;
                            perfCtlValue |= 0x0000000000002323;
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref perfCtlValue);

                            perfCtlValue &= 0xFFFFFFFFFFFF0000;
                            perfCtlValue |= (ratioValue << 8 | ratioValue);
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref perfCtlValue);
                        }
                    }
                }
                else
                {
                    // Without HWP, the PERF_CTL ratio field is set to 0xFF on each thread,
                    // replacing the ratio written in the first loop.
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out perfCtlValue);
                    perfCtlValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                    perfCtlValue |= 0xFF00;

                    for (int i = 0; i < ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            threadSelection = (UInt64)1 << i;
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                        }

                        YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref perfCtlValue);
                    }
                }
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

        /// <summary>
        /// Takes bits 8–15 of PLATFORM_INFO, read on whatever processor the thread is on, as the
        /// minimum ratio. A register value of 0x2C00 gives 44.
        /// </summary>
        private void RetrieveMinRatio(out UInt32 pCpuMinRatio)
        {
            UInt64 msrValue = 0;
            pCpuMinRatio = 0;

            //***  MSR_PLATFORM_INFO  ***
            NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out msrValue);
            msrValue = msrValue >> 8;
            msrValue = msrValue & 0xFF;

            pCpuMinRatio = (UInt32)msrValue;
        }

        /// <summary>
        /// Matches setup-table entries (source) with register entries (destination) by position and
        /// copies the table's maximum onto each destination range. DefaultValue comes from the
        /// table for the first six entries and from the entry's own CurrentValue after that. A null
        /// or empty list on either side returns with nothing changed.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (null == pSourceData || null == pDestinationData)
            {
                return;
            }
            if (0 == pSourceData.Count)
            {
                return;
            }
            if (0 == pDestinationData.Count)
            {
                return;
            }
            // A shorter source is padded one position at a time: the entry before the position
            // gets a new ApplicationId and is appended. The branch depends on the source count at
            // that moment, which grows by one per pass. With 4 source entries against 6, indexes 4
            // and 5 each raise the previous ID by one.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData tempData = new TuningConfigData();
                for (Int32 iLoopIndex = pSourceData.Count; iLoopIndex < pDestinationData.Count; iLoopIndex++)
                {
                    tempData = pSourceData[iLoopIndex - 1];
                    if (pSourceData.Count < 6)
                    {
                        tempData.ApplicationId++;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        tempData.ApplicationId = APPID_CPU_7C + (iLoopIndex - 7);
                    }
                    else
                    {
                        tempData.ApplicationId = APPID_CPU_9C + (iLoopIndex - 9);
                    }
                    pSourceData.Add(tempData);
                }
            }

            for (Int32 iLoopIndex = 0; iLoopIndex < pDestinationData.Count; iLoopIndex++)
            {
                TuningConfigData sourceData = pSourceData[iLoopIndex];
                TuningConfigData destinationData = pDestinationData[iLoopIndex];

                destinationData.ValueRanges[0].MaximumValue = sourceData.ValueRanges[0].MaximumValue;
                if (iLoopIndex < 6)
                {
                    destinationData.DefaultValue = sourceData.DefaultValue;
                }
                else
                {
                    destinationData.DefaultValue = destinationData.CurrentValue;
                }
            }
        }

        /// <summary>
        /// Adds a single ring-ratio entry, ApplicationId 16384 and type Uncore, the pair
        /// SetUncoreRatio looks for. Current, active and default all equal the register's low 7
        /// bits, shown in a fixed range of 12 to 80. A low byte of 0xAE gives 46, because bit 7 is
        /// dropped.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 msrRingRatioLimitValue = 0;
            UInt32 ring = 0;

            try
            {
                TuningConfigData tempData = new TuningConfigData();
                TuningValueRange tempValueRange = new TuningValueRange();

                tempData.Type = TuningConfigDataType.Uncore;
                tempData.IsUsingFormula = true;
                tempData.IsEditable = true;
                tempData.Unit = "";

                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrRingRatioLimitValue);

                //only need min ratio, and for display litte endian, so use low byte
                ring = (UInt32)(msrRingRatioLimitValue & 0x7F);

                tempValueRange.BaseValue = 12;
                tempValueRange.MaximumValue = 80;
                tempValueRange.Precision = 1;
                tempValueRange.Increment = 1;
                tempData.ValueRanges.Add(tempValueRange);
                tempData.ApplicationId = 16384;
                tempData.Title = String.Format("Ring Ratio");
                tempData.Hint = String.Format("{0} displayed for this element in the user interface", tempData.Title);
                tempData.IsAutoOption = false;
                tempData.DefaultValue = ring;
                tempData.CurrentValue = ring;
                tempData.ActiveValue = ring;

                pTunningConfigDatas.Add(tempData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads MISC_ENABLES once on the current processor, sets or clears bit 16 according to
        /// bEnable, and writes that one value to each logical processor. Indexes from 31 on reuse
        /// processor 30's affinity, and the affinity is not restored afterwards.
        /// </summary>
        private void SwtichEIST_Status(Boolean bEnable)
        {
            UInt64 msrValue = 0;
            Process currentProcess = null;
            UInt64 threadSelection = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out msrValue);
            if (bEnable)
            {
                msrValue |= (1 << 16);
            }
            else
            {
                msrValue &= 0xFFFFFFFFFFFEFFFF;
            }

            currentProcess = Process.GetCurrentProcess();

            for (int i = 0; i < ThreadCount; i++)
            {
                if (i < 31)
                {
                    threadSelection = (UInt64)1 << i;
                    currentProcess.ProcessorAffinity = (IntPtr)threadSelection;
                }

                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref msrValue);
            }
        }

        /// <summary>
        /// Runs one per-core mailbox read without taking the lock, on whatever processor the
        /// constructor is running on. It reports support when the reply's low byte is non-zero and
        /// CoreCount is above 0. An exception from the mailbox is not caught, so it leaves the
        /// constructor.
        /// </summary>
        private Boolean Check_IsPerCoreSupport()
        {
            Boolean IsSupported = false;
            UInt64 Value = 0;
            UInt32 Ratio = 0;

            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
            IsSupported = false;

            Value |= (OVERCLOCKING_PERCORE_COMMAND_READ << 32);
            Value |= 0x00000000;
            Value |= 0x8000000000000000;

            m_overclockingMailboxManager.Write(Value);
            m_overclockingMailboxManager.Read(out Value);

            Ratio = Convert.ToUInt16(Value & 0xFF);

            if (0 < CoreCount && 0 < Ratio)
            {
                IsSupported = true;
            }

            return IsSupported;
        }

        /// <summary>
        /// Mode 0 selects the performance plan and any other mode the high-performance plan. It
        /// returns true without switching when that plan is already active, the result of SetActive
        /// otherwise, and false if either call throws.
        /// </summary>
        private Boolean ChangePowerPolicy2HighPerformance(int mode)
        {
            Boolean retValue = false;
            PowerPolicyManagement iPowerPolicy = null;
            PowerPlans powerPlan;

            if (0 == mode)
            {
                powerPlan = PowerPlans.PerformancePowerPlanID;
            }
            else
            {
                powerPlan = PowerPlans.HighPerformancePowerPlanID;
            }

            try
            {
                iPowerPolicy = new PowerPolicyManagement();

                if (iPowerPolicy.IsActive(powerPlan))
                {
                    retValue = true;
                    return retValue;
                }

                retValue = iPowerPolicy.SetActive(powerPlan);
            }
            catch
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Passes the core count and the highest requested ratio to
        /// ProcessorFrequencyPowerManagement.Setup. When CoreCount is 0, the count is read from the
        /// MSR through ProcessorInterpretor instead. Any exception gives false rather than
        /// propagating.
        /// </summary>
        private Boolean OptimizePowerSetting(UInt32 sourceMaxCoreRatio)
        {
            Boolean retValue = false;
            UInt32 coreCount = 0;
            UInt32 threadCount = 0;

            try
            {
                if (0 < CoreCount)
                {
                    coreCount = CoreCount;
                }
                else
                {
                    ProcessorInterpretor.GetCoreThreadCountFromMsr(out coreCount, out threadCount);
                }

                retValue = Norrano.VeldeNo.PowerManagement.ComprehensiveManagement.ProcessorFrequencyPowerManagement.Instance.Setup(Convert.ToUInt32(coreCount), sourceMaxCoreRatio);
            }
            catch
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Estimates the P-core count from which upper TURBO_RATIO_LIMIT bytes are filled, then
        /// derives the Atom count from a total read from MSR_CORE_THREAD_COUNT. It returns false
        /// only when both counts end up 0.
        /// </summary>
        private Boolean CheckCoreCount(out UInt32 BigCores, out UInt32 SmallCores)
        {
            Boolean retValue = false;
            UInt64 MsrTurboRationValue = 0;
            BigCores = 0;
            SmallCores = 0;

            UInt32 threadCount = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MsrTurboRationValue);
            // Tests bytes 7, 5 and 3 in that order and takes the j (8, 6 or 4) of the first
            // non-zero one as the P-core count. Bytes 0–5 set with 6–7 zero give 6. If all three
            // bytes are zero, the count stays 0.
            for (int j = 8; j > 2; j -= 2)
            {
                if (0 != Convert.ToUInt32((MsrTurboRationValue >> ((j - 1) * 8)) & 0xff))
                {
                    BigCores = Convert.ToUInt32(j);
                    break;
                }
            }

            if (IsCoreIsolationIsEnabled())
            {
                smallCoreCount = 1;
            }
            else
            {
                NativeYccMethodWrapper.ReadMSR(MSR_ATOM_RATIO_LIMIT, out MsrTurboRationValue);
            }

            //MSR_CORE_THREAD_COUNT (0x35)
            NativeYccMethodWrapper.ReadMSR(MSR_CORE_THREAD_COUNT, out MsrTurboRationValue);

            // Bits 16–23 of MSR_CORE_THREAD_COUNT serve here as the total from which the Atom
            // count is derived.
            threadCount = (UInt32)((MsrTurboRationValue >> 16) & 0xff);

            // The amount above the P-core count becomes the Atom count: 6 P-cores and a total of
            // 14 give 8 Atom cores. If the total is not larger, all cores count as P-cores and
            // none as Atom.
            if (threadCount > BigCores)
            {
                SmallCores = threadCount - BigCores;
            }
            else
            {
                BigCores = threadCount;
                SmallCores = 0;
            }
            
            

            if (BigCores == 0 && SmallCores == 0)
            {
                retValue = false;
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Sets every thread's PERF_CTL ratio field to 0xFF and writes ratioValue to the per-core
        /// mailbox. With a non-zero ratio, the ratio goes into each of the CoreCount bytes of
        /// the turbo limit, which starts from zero. A ratioValue of 0 is turned
        /// into 0x7F before the branch that tests for 0, so the capability-read branch is never
        /// taken. SCratioValue is not used.
        /// </summary>
        private void UpdateTurboRatio(UInt32 ratioValue, UInt32 SCratioValue)
        {
            UInt64 MsrTurboRationValue = 0;
            UInt64 msrValue = 0;
            Int32 bitIncrement = 1;
            Boolean hwpEnable = false;
            Process process = null;
            UInt64 threadSelection = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    // Failed to lock, return now.
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    bitIncrement = 2;
                }

                if (ratioValue == 0)
                {
                    ratioValue = 0x7f;
                }

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out MsrTurboRationValue);
                MsrTurboRationValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                MsrTurboRationValue |= 0xFF00;

                //Update Performance State Control MSR for all Core.
                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = ((IntPtr)(1L << i));
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref MsrTurboRationValue);

                    //Write A OC Mailbox
                    msrValue = 0;
                    msrValue |= 0x8000000000000000;
                    msrValue |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    msrValue |= ratioValue;
                    m_overclockingMailboxManager.Write(msrValue);
                }

                msrValue = 0;

                if (ratioValue == 0)
                {
                    //Write OC Mailbox
                    //***  PERCORE_RATIO_LIMIT_CAPABILITY  ***
                    msrValue = 0;
                    msrValue |= 0x8000000000000000;
                    msrValue |= (PERCORE_RATIO_LIMIT_CAPABILITY << 32);
                    m_overclockingMailboxManager.Write(msrValue);
                    m_overclockingMailboxManager.Read(out msrValue);
                    MsrTurboRationValue = msrValue;

                    if (CoreCount > 4 && CoreCount <= 8)
                    {
                        msrValue = 0;
                        msrValue |= 0x8000000000000000;
                        msrValue |= (PERCORE_RATIO_LIMIT_CAPABILITY << 32);
                        msrValue |= 0x100;
                        m_overclockingMailboxManager.Write(msrValue);
                        m_overclockingMailboxManager.Read(out msrValue);
                        MsrTurboRationValue |= (msrValue << 32);
                    }
                }
                else
                {
                    msrValue = ratioValue;
                    MsrTurboRationValue = 0;
                    for (int i = 0; i < CoreCount; i++)
                    {
                        MsrTurboRationValue |= (msrValue << (8 * i));
                    }
                }

                // The turbo limit is written once, on the current processor. For ratio 50 and
                // CoreCount 4 it is 0x32323232.
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref MsrTurboRationValue);

                //Write A OC Mailbox
                msrValue = 0;
                msrValue = 0;
                msrValue |= (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                msrValue |= 0x00000000;
                msrValue |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(msrValue);
                m_overclockingMailboxManager.Read(out msrValue);

                YCC.NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out MsrTurboRationValue);

                if ((MsrTurboRationValue & (1 << 6)) == (1 << 6))
                {
                    hwpEnable = true;
                }

                process = Process.GetCurrentProcess();
                MsrTurboRationValue = 0;

                // With two threads per core, the HWP write repeats on processor 2i + 1 for every
                // core index, whereas the Int32 overload stops after BigCoreCount.
                if (hwpEnable)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(HWP, out MsrTurboRationValue);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        threadSelection = (UInt64)1 << i;

                        process.ProcessorAffinity = (IntPtr)threadSelection;
                        MsrTurboRationValue &= 0xFFFFFFFFFFFF0000;
                        MsrTurboRationValue |= 0x0000000000002323;
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref MsrTurboRationValue);

                        MsrTurboRationValue &= 0xFFFFFFFFFFFF0000;
                        MsrTurboRationValue |= (ratioValue << 8 | ratioValue);
                        YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref MsrTurboRationValue);

                        if (bitIncrement == 2)
                        {
                            threadSelection = (UInt64)1 << ((i * bitIncrement) + 1);
                            process.ProcessorAffinity = (IntPtr)threadSelection;

                            MsrTurboRationValue &= 0xFFFFFFFFFFFF0000;
                            MsrTurboRationValue |= 0x0000000000002323;
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref MsrTurboRationValue);

                            MsrTurboRationValue &= 0xFFFFFFFFFFFF0000;
                            MsrTurboRationValue |= (ratioValue << 8 | ratioValue);
                            YCC.NativeYccMethodWrapper.WriteMSR(HWP, ref MsrTurboRationValue);
                        }
                    }
                }
                else
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out MsrTurboRationValue);
                    MsrTurboRationValue &= unchecked((UInt64)(long)0xFFFFFFFFFFFF00FF);
                    MsrTurboRationValue |= 0xFF00;

                    for (int i = 0; i < ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            threadSelection = (UInt64)1 << i;
                            process.ProcessorAffinity = (IntPtr)threadSelection;
                        }

                        YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref MsrTurboRationValue);
                    }
                }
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

        /// <summary>
        /// Returns true only when the registry key exists under HKEY_LOCAL_MACHINE and its Enabled
        /// DWORD is non-zero. A missing key returns false before any read, and a read that throws
        /// also gives false. A true result makes the Atom entry read-only in
        /// RetrievePerCoreRatioLimit and changes the Atom branch taken in CheckCoreCount.
        /// </summary>
        private Boolean IsCoreIsolationIsEnabled()
        {
            Boolean retValue = false;

            RegistryKeyHandle keyHandle = new RegistryKeyHandle(RegistryView.Default);
            String subKeyPath = REG_COREISOLATION_KEY;
            String valueName = "Enabled";
            UInt32 value = 0;

            if (!keyHandle.IsSubkeyExist(RegistryHive.LocalMachine, subKeyPath))
            {
                return retValue;
            }
            try
            {
                keyHandle.ReadDwordValue(RegistryHive.LocalMachine, subKeyPath, valueName, out value);


                retValue = (0 != value);
            }
            catch (Exception)
            {
                retValue = false;
            }

            return retValue;
        }
        
        /// <summary>
        /// Fills CoreType with one entry per physical core, read in logical-processor order. With
        /// hyper-threading it steps two logical processors at a time, so entry k describes the core
        /// whose first thread is logical processor 2k. For example, with 8 two-thread P-cores
        /// followed by 16 E-cores and ThreadCount 32, it probes processors 0, 2, 4 … 30 and adds 16
        /// entries. WriteOcMailBoxPerCoreRatio indexes this list by core.
        /// </summary>
        private void SortingPCore(Boolean bMultiThread)
        {
            Int32 iincrement = 0;
            UInt32 threadGroup = 0;

            if (this.CoreType.Count > 0)
            {
                this.CoreType.Clear();
            }

            if (bMultiThread)
            {
                iincrement = 2;
            }
            else
            {
                iincrement = 1;
            }

            int i = 0;
            while (i < this.ThreadCount)
            {
                // GetCoreType is given a one-bit affinity mask for processor i. Any group value
                // other than the two P-core kinds is stored as ATOM.
                ProcessorInterpretor.GetCoreType((UInt64)1 << i, out threadGroup);
                if (threadGroup == (UInt32)THREAD_TYPE.PCORE_HIGH)
                {
                    this.CoreType.Add((UInt32)THREAD_TYPE.PCORE_HIGH);
                }
                else if (threadGroup == (UInt32)THREAD_TYPE.PCORE_LOW)
                {
                    this.CoreType.Add((UInt32)THREAD_TYPE.PCORE_LOW);
                }
                else
                {
                    this.CoreType.Add((UInt32)THREAD_TYPE.ATOM);
                }
                i += iincrement;
            }
        }
    }
}
