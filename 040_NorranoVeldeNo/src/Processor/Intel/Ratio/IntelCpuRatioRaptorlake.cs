/*
 * Reads and writes CPU core ratio limits through model-specific registers and an overclocking
 * mailbox, for a processor with big and small cores, and turns them into TuningConfigData entries
 * and back. The constructor probes per-core support, counts big and small cores and reads the
 * minimum ratio into Layout, which the later read and write paths rely on. GetRatio builds turbo
 * entries keyed by active-core application ids, merges their ranges from the EasySetup table, then
 * appends per-core entries with ids 64 and up; SetRatio splits incoming entries at id 64 and sends
 * them to the per-core or the turbo write path. Register writes land on the CPU the thread runs
 * on, so the loops pin the process to one logical CPU at a time through ProcessorAffinity, and the
 * top-level routines save the original mask and restore it in finally. Mailbox exchanges are
 * bracketed by Lock and Unlock on m_overclockingMailboxManager, and a failed Lock makes those
 * routines return without writing.
 */
using Norrano.WinRegistry;
using Microsoft.Win32;
using System;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.PowerManagement.Policy;
using Norrano.VeldeNo.PowerManagement.ComprehensiveManagement;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.AccessControl;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Builds on IntelCpuRatioSkylakeX, using its ThreadCount, CoreCount, smallCoreCount, MSR
    /// address constants, m_easySetupMgr and mailbox field, and overrides its ratio read and write
    /// hooks.
    /// </summary>
    class IntelCpuRatioRaptorlake : IntelCpuRatioSkylakeX
    {
        const ulong PERCORE_RATIO_LIMIT_CAPABILITY = 0x0002;
        /// <summary>
        /// Mailbox command numbers; a request places the command at bit 32 and up and sets bit 63,
        /// so command 0x10 becomes 0x8000001000000000 and 0x1D becomes 0x1D00000000 plus bit 63,
        /// the literal form most methods below use.
        /// </summary>
        const ulong OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        const ulong OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        const ulong OVERCLOCKING_PERCORE_D4_COMMAND_READ = 0x2;
        const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x1C;
        const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x1D;

        /// <summary>
        /// Register addresses passed to ReadMSR and WriteMSR; bit 6 (mask 0x40) of MISC_PWR_MGMT is
        /// tested everywhere as the HWP-enabled flag, and the low 16 bits of HWP are rewritten per
        /// CPU when it is set.
        /// </summary>
        const uint MISC_PWR_MGMT = 0x1AA;
        const uint HWP = 0x774;
        /// <summary>
        /// Application ids for the "N active cores" turbo entries; RetrieveTurboRatioLimitMsr hands
        /// out 3 to 8 and then 28 and 29 in this order, and UpdateRangeValue uses APPID_CPU_7C and
        /// APPID_CPU_9C to renumber padded entries.
        /// </summary>
        const byte APPID_CPU_1C = 3;
        const byte APPID_CPU_2C = 4;
        const byte APPID_CPU_3C = 5;
        const byte APPID_CPU_4C = 6;
        const byte APPID_CPU_5C = 7;
        const byte APPID_CPU_6C = 8;
        const byte APPID_CPU_7C = 28;
        const byte APPID_CPU_8C = 29;
        const byte APPID_CPU_9C = 39;
        const byte APPID_CPU_10C = 40;
        const byte APPID_CPU_11C = 41;
        const byte APPID_CPU_12C = 42;
        const byte APPID_CPU_13C = 43;
        const byte APPID_CPU_14C = 44;
        const byte APPID_CPU_15C = 45;
        const byte APPID_CPU_16C = 46;
        const byte APPID_CPU_17C = 47;
        const byte APPID_CPU_18C = 48;
        const byte APPID_CPU_19C = 49;
        const byte APPID_CPU_20C = 50;
        const byte APPID_CPU_21C = 51;
        const byte APPID_CPU_22C = 52;
		/// <summary>
		/// Subkey under HKEY_LOCAL_MACHINE whose DWORD value "Enabled" IsCoreIsolationIsEnabled
		/// reads; a nonzero value makes the atom entry read-only and sets smallCoreCount to 1.
		/// </summary>
		const string REG_COREISOLATION_KEY = @"SYSTEM\\CurrentControlSet\\Control\\DeviceGuard\\Scenarios\\HypervisorEnforcedCodeIntegrity";

		/// <summary>
		/// Passes null as the table manager; GetRatio falls back to
		/// EasySetupTableManagement.Instance when m_easySetupMgr is still null at that point.
		/// </summary>
		public IntelCpuRatioRaptorlake() : this(null)
        {
        }

        /// <summary>
        /// The steps run in a fixed order: make sure a mailbox exists, decide per-core support,
        /// count cores, read the minimum ratio, then publish all three counts at once through
        /// Layout.
        /// </summary>
        public IntelCpuRatioRaptorlake(EasySetupTableManagement oEasySetupTableManager) : base(oEasySetupTableManager)
        {
            uint uCpuBigCores = 0;
            uint uCpuSmallCores = 0;
            uint uCpuMinRatio = 0;

            IsPerCoreSupported = false;

            // Check_IsPerCoreSupport writes to the mailbox straight away, so the manager must
            // exist before that call.
            if (null == this.m_overclockingMailboxManager)
            {
                this.m_overclockingMailboxManager = new OverclockingMailbox();
            }
            IsPerCoreSupported = this.Check_IsPerCoreSupport();
            // The bool result is ignored; when nothing is found both counts stay 0 and the
            // per-core loops in RetrievePerCoreRatioLimit produce no entries.
            CheckCoreCount(out uCpuBigCores, out uCpuSmallCores);
            RetrieveMinRatio(out uCpuMinRatio);

            // Layout is assigned last, so any code that reads Layout during the calls above would
            // still see null.
            Layout = new IntelCpuCoreInfo()
            {
                BigCoreCount = uCpuBigCores,
                SmallCoreCount = uCpuSmallCores,
                MinRatio = uCpuMinRatio
            };
        }

        /// <summary>
        /// Big core count, small core count and minimum ratio captured at construction; the
        /// per-core read, turbo read and HWP loops size their work and value ranges from it.
        /// </summary>
        public IntelCpuCoreInfo Layout { get; set; }

        /// <summary>
        /// Refills the caller's list in place: turbo entries first, their maximum and default
        /// values merged from the EasySetup ratio table, then per-core entries if per-core support
        /// was detected.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> pSourceData = null;

            // A null list is left alone and nothing is read.
            if (pTunningConfigDatas == null)
            {
                return;
            }

            // Existing entries are dropped so the list holds only freshly read values.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            // Turbo entries must be in the list before UpdateRangeValue, which copies ranges onto
            // them by position.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            if (null == this.m_easySetupMgr)
            {
                this.m_easySetupMgr = EasySetupTableManagement.Instance;
            }
            pSourceData = new List<TuningConfigData>();
            // The table's ratio rows become the source whose maximum and default values are copied
            // onto the turbo entries just read.
            this.m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref pSourceData);
            this.UpdateRangeValue(ref pSourceData, ref pTunningConfigDatas);

            // Per-core entries are appended after the range merge, so UpdateRangeValue only
            // touches the turbo entries.
            if (this.IsPerCoreSupported)
            {
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
        }

        /// <summary>
        /// Splits the saved entries at application id 64: below that are turbo entries, from 64 up
        /// are per-core entries (64 plus core index, 96 for the atom group).
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<SaveTunningConfigData> pTunningConfigDatas = null;
            List<SaveTunningConfigData> pPercoreConfigDatas = null;

            uint maxPercoreRatio = 0;

            // bRebootSystem is set false here and nothing in this overload sets it true; the other
            // two overloads do the same.
            bRebootSystem = false;
            if (pSaveTunningConfigDatas == null)
            {
                return;
            }

            // An empty list returns before the power plan is switched.
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                // Switches to the performance plan before any ratio is written; the bool result is
                // not checked.
                this.ChangePowerPolicy2HighPerformance(1);
                pTunningConfigDatas = new List<SaveTunningConfigData>();
                pPercoreConfigDatas = new List<SaveTunningConfigData>();

                // Each entry goes to exactly one of the two lists, keeping its original order.
                foreach (SaveTunningConfigData r in pSaveTunningConfigDatas)
                {
                    if (r.ApplicationId < 64)
                    {
                        pTunningConfigDatas.Add(r);
                    }
                    else
                    {
                        pPercoreConfigDatas.Add(r);
                    }
                }

                // The per-core path runs only when support was detected and at least one per-core
                // entry arrived; otherwise only the turbo entries are written, and per-core
                // entries are dropped.
                if (this.IsPerCoreSupported && pPercoreConfigDatas.Count > 0)
                {
                    // The highest requested per-core ratio sizes the power setting, e.g. entries
                    // 52, 55 and 48 pass 55 to OptimizePowerSetting.
                    maxPercoreRatio = pPercoreConfigDatas.Max(r => r.CurrentValue);
                    OptimizePowerSetting(maxPercoreRatio);
                    UpdatePerCoreRatioLimitMsr(ref pPercoreConfigDatas);
                }
                else
                {
                    UpdateTurboRatioLimitMsr(ref pTunningConfigDatas);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one ratio to all cores; a ratio of 0 selects the balanced plan, and the write
        /// routines then replace 0 with their own default ratio.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // 0 means the balanced plan, any other value the performance plan.
                if (ratioValue == 0)
                {
                    ChangePowerPolicy2HighPerformance(0);
                }
                else
                {
                    ChangePowerPolicy2HighPerformance(1);
                }

                // Passes the raw ratio, including 0, to the frequency power setup before any
                // register is touched.
                OptimizePowerSetting(ratioValue);

                // With per-core support every core is written through the per-core mailbox
                // command; without it the turbo ratio path is used.
                if (IsPerCoreSupported)
                {
                    UpdatePercoreRatio(ratioValue, threadcount);
                }
                else
                {
                    UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                }
            }
            catch
            {
                // Any exception is swallowed here, so the caller gets no sign that a write failed.
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Like the overload above but always takes the turbo path, passing SCratioValue as the
        /// value packed into every byte of the turbo ratio limit.
        /// </summary>
        public override void SetRatio(uint ratioValue, uint SCratioValue, out bool bRebootSystem)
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

                // Resolves to the protected (uint, uint) overload, which forwards to
                // UpdateTurboRatio(uint, uint).
                UpdateTurboRatioLimitMsr(ratioValue, SCratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }

        }

        /// <summary>
        /// Appends one ring ratio entry to the caller's list; the list is neither cleared nor
        /// checked for null.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
          RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Finds the first uncore ratio entry and writes its value through the base mailbox
        /// routine; the rest of the list is ignored.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint ulNewUncorRatio = 0;
            bool bRetrieveNewRatio = false;

            // The entry must match both the uncore application id and the Uncore type; the loop
            // stops at the first match.
            foreach (SaveTunningConfigData o in pSaveTunningConfigDatas)
            {
                if (o.ApplicationId == (int)AppIDType.APPID_CPU_RATIO_UNCORE && o.Type == TuningConfigDataType.Uncore)
                {
                    bRetrieveNewRatio = true;
                    ulNewUncorRatio = o.CurrentValue;
                    break;
                }
            }

            // Without a matching entry no mailbox write happens.
            if (!bRetrieveNewRatio)
            {
                return;
            }

            UpdateUncorRatioOCMailBox(ulNewUncorRatio);

            return;
        }

        /// <summary>
        /// Writes the given value directly, with no range check here.
        /// </summary>
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
             UpdateUncorRatioOCMailBox(newUncoreRatio);
        }
        /// <summary>
        /// Appends one entry per big core (ids 64 and up) and, when small cores exist, one shared
        /// entry for all atom cores (id 96), with values read core by core through the mailbox.
        /// </summary>
        protected override void RetrievePerCoreRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int perCoreRatio = 0;
            int perCoreD4Ratio = 0;
            int atomRatio = 0;
            int atomD4Ratio = 0;

            uint cores = 8;
            bool bHasETCore = false;
            // RetrievePerCoreRatioLimitMsr pins the process to each core in turn, so the original
            // mask is kept here and put back in finally even when a read throws.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // The initial value of 8 is replaced by the big core count from Layout before the
                // loop starts.
                cores = this.Layout.BigCoreCount;
                for (int i = 0; i < cores; i++)
                {
                    RetrievePerCoreRatioLimitMsr(i, out perCoreRatio, out perCoreD4Ratio);
                    TuningConfigData o = new TuningConfigData();
                    // The range runs from the platform minimum ratio up to 85 in steps of 1.
                    o.ValueRanges.Add(new TuningValueRange() { BaseValue = this.Layout.MinRatio, MaximumValue = 85, Increment = 1, Precision = 1 });
                    // A read at or above the maximum, or a zero read (failed lock or exception),
                    // falls back to the default ratio, e.g. 0 becomes the D4 value of 0x23 when
                    // the lock fails.
                    if (perCoreRatio >= o.ValueRanges[0].MaximumValue || perCoreRatio == 0)
                    {
                        perCoreRatio = perCoreD4Ratio;
                    }
                    // Core 0 gets id 64, core 3 gets 67; SetRatio relies on these ids being 64 or
                    // higher.
                    o.ApplicationId = i + 64;
                    o.Type = TuningConfigDataType.CpuCoreRatio;
                    o.Title = String.Format("Active Core {0}", i);
                    o.DefaultValue = Convert.ToUInt32(perCoreD4Ratio);
                    o.CurrentValue = Convert.ToUInt32(perCoreRatio);
                    o.ActiveValue = Convert.ToUInt32(perCoreRatio);
                    o.IsEditable = true;

                    pTunningConfigDatas.Add(o);
                }

                // The atom entry exists only when the core count check found small cores.
                if (this.Layout.SmallCoreCount > 0)
                {
                    cores = this.Layout.SmallCoreCount;
                    // Core isolation being on later makes the atom entry read-only.
                    bHasETCore = IsCoreIsolationIsEnabled();
                    // The loop runs once, so all atom cores share a single entry read from atom
                    // group 0.
                    for (int i = 0; i < 1; i++)
                    {
                        RetrieveAtomRatioLimitMsr(i, out atomRatio, out atomD4Ratio);
                        TuningConfigData o = new TuningConfigData();
                        o.ValueRanges.Add(new TuningValueRange() { BaseValue = this.Layout.MinRatio, MaximumValue = 85, Increment = 1, Precision = 1 });
                        // The lower bound drops to the atom default when that is smaller, e.g. a
                        // minimum ratio of 8 with an atom default of 6 gives a base of 6.
                        if (o.ValueRanges[0].BaseValue > atomD4Ratio)
                        {
                            o.ValueRanges[0].BaseValue = (uint)atomD4Ratio;
                        }
                        if (atomRatio >= o.ValueRanges[0].MaximumValue || atomRatio == 0)
                        {
                            atomRatio = atomD4Ratio;
                        }
                        // Id 96 is the marker WriteMsrTurboRatioLimit looks for on the last entry
                        // to decide whether to write the atom ratio limit.
                        o.ApplicationId = i + 96;
                        o.Type = TuningConfigDataType.CpuCoreRatio;
                        o.Title = String.Format("Atom Cores");
                        o.DefaultValue = Convert.ToUInt32(atomD4Ratio);
                        o.CurrentValue = Convert.ToUInt32(atomRatio);
                        o.ActiveValue = Convert.ToUInt32(atomRatio);
                        // With core isolation on, the atom ratio is shown but cannot be edited.
                        if (bHasETCore)
                        {
                            o.IsEditable = false;
                        }
                        else
                        {
                            o.IsEditable = true;
                        }

                        pTunningConfigDatas.Add(o);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Restores the affinity saved on entry, undoing the per-core pinning.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reads two ratios for one big core: its default from the per-group D4 read (four cores
        /// per reply) and its current value from a per-core read on the CPU the process is pinned
        /// to.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr(int CoreNumber, out int iPerCoreRatio, out int iPerCoreD4Ratio)
        {
            ulong regValue = 0;
            iPerCoreRatio = 0;
            // These are what the caller gets if the lock fails: current 0 and default 0x23, which
            // RetrievePerCoreRatioLimit then shows as the current value too.
            iPerCoreD4Ratio = 0x23;

            int d_threadCount = 1;
            int mailboxIndex = 0;
            int offset = 0;
            ulong affinity = 0;
            try
            {
                // Returning inside try still runs the finally block, so Unlock is called on this
                // path as well.
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                // More logical CPUs than cores means two threads per core, so the first thread of
                // core n is logical CPU 2n.
                if (this.ThreadCount > this.CoreCount)
                {
                    d_threadCount = 2;
                }
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                // Core 3 with two threads per core pins to bit 6 (CPU 6); without hyperthreading
                // it pins to bit 3; core 0 always uses CPU 0.
                if (CoreNumber > 0)
                {
                    affinity = 1UL << (CoreNumber * d_threadCount);
                }
                else
                {
                    affinity = 0x01;
                }
                currentProcess.ProcessorAffinity = (IntPtr)affinity;

                // Each D4 reply packs four cores, one byte each; core 5 reads group 1 (placed at
                // bit 40) and takes byte 1 (bits 8 to 15).
                mailboxIndex = CoreNumber / 4;
                offset = CoreNumber % 4;
                // Bit 63 plus command 2 (bit 33) plus the group number at bit 40 forms the D4 read
                // request.
                regValue = (0x01UL << 63) | (0x01UL << 33) | ((ulong)mailboxIndex << 40);
                this.m_overclockingMailboxManager.Write((regValue));
                this.m_overclockingMailboxManager.Read(out regValue);

                // Shifts the wanted byte down and masks it, e.g. reply 0x2F302E31 with offset 2
                // yields 0x30.
                iPerCoreD4Ratio = iPerCoreD4Ratio = Convert.ToInt32((regValue >> (8 * offset)) & 0xFF);

                // Current per core ratio of the processor this thread runs on
                regValue = (0x01UL << 63) | (OVERCLOCKING_PERCORE_COMMAND_READ << 32);
                this.m_overclockingMailboxManager.Write((regValue));
                this.m_overclockingMailboxManager.Read(out regValue);
                // Only the low byte of the per-core reply is kept as the core's current ratio.
                iPerCoreRatio = Convert.ToInt32(regValue & 0xFF);
                return;
            }
            catch
            {
                // Any failure reports 0 for both values, so the caller's range check falls back to
                // a default of 0.
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
                return;
            }
            finally
            {
                // Unlock runs on every exit from the try block, including the early return after a
                // failed lock.
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reads the atom group ratio from the mailbox; the same byte is returned as both the
        /// current and the default value.
        /// </summary>
        void RetrieveAtomRatioLimitMsr(int CoreNumber, out int iAtomRatio, out int iAtomD4Ratio)
        {
            iAtomRatio = 0;
            // When the lock fails, there are no small cores or there are more than 8, the caller
            // gets current 0 and default 0x1E.
            iAtomD4Ratio = 0x1E;

            ulong regValue = 0;
            try
            {
                int mailboxIndex = 0;
                int offset = 0;

                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                // smallCoreCount is the base class field, which CheckCoreCount sets to 1 when core
                // isolation is on.
                if (this.smallCoreCount == 0)
                {
                    return;
                }
                
                // Only 8 or fewer small cores lead to a mailbox read here; with more, the defaults
                // above are kept.
                if (this.smallCoreCount <= 8)
                {
                    mailboxIndex = CoreNumber / 4;
                    offset = CoreNumber % 4;
                    // Bit 63 plus command 2 (bit 33), group 0, plus bit 48 forms the request; the
                    // reply's low byte is the ratio.
                    regValue = (0x01UL << 63) | (0x01UL << 33) | ((0x01UL << 40) * 0) | 0x1000000000000UL;
                    this.m_overclockingMailboxManager.Write((regValue));
                    this.m_overclockingMailboxManager.Read(out regValue);

                    // The low byte of the reply becomes both outputs.
                    iAtomRatio = iAtomD4Ratio = Convert.ToInt32(regValue & 0xFF);
                }
                return;
            }
            catch
            {
                iAtomRatio = 0;
                iAtomD4Ratio = 0;
                return;
            }
            finally
            {
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Applies per-core entries in four steps, in this order: mailbox per-core ratios, turbo
        /// and atom ratio limit registers, the performance control register, then HWP or
        /// performance control with the highest big-core ratio.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            Process currentProcess = null;
            UInt64 finalCpuRatio = 0x30;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            // Only a big-core first entry can raise the ratio, e.g. a first entry of 55 gives 55,
            // while 40 leaves the default 0x30; an atom first entry (id 96) is ignored.
            if (pSaveTunningConfigDatas[0].ApplicationId < 96 && pSaveTunningConfigDatas[0].CurrentValue > finalCpuRatio)
            {
                finalCpuRatio = pSaveTunningConfigDatas[0].CurrentValue;
            }

            try
            {
                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                // Each step below pins the process on its own; the saved affinity is restored in
                // finally once all four have run or one throws.
                WriteOcMailBoxPerCoreRatio(currentProcess, ref pSaveTunningConfigDatas);
                WriteMsrTurboRatioLimit(currentProcess, ref pSaveTunningConfigDatas);
                WriteMsrIA32PerfCtrl(currentProcess);
                RefreshHwpSatae(currentProcess, finalCpuRatio);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // The original affinity is restored even when a step throws.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Walks every logical CPU, reads its current per-core mailbox value, keeps byte 1 of the
        /// reply and puts the requested ratio of the matching entry into byte 0 before writing it
        /// back with command 0x1D.
        /// </summary>
        void WriteOcMailBoxPerCoreRatio(Process currentProcess, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong regValue = 0;
            ulong regCpuRatio = 0;
            ulong affinity = 0;
            Process p = null;
            bool bCpuThreadCountGreatThanCoreCount = false;
            uint cpuBigCore = 0, cpuSmallCore = 0;
            int index = 0;

            if (pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
            if (this.m_overclockingMailboxManager == null)
            {
                return;
            }

            // Uses the caller's process object when one is given, otherwise the current process.
            if (currentProcess != null)
            {
                p = currentProcess;
            }
            else
            {
                p = System.Diagnostics.Process.GetCurrentProcess();
            }
            
            try
            {
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                
                // Affinity starts at CPU 0 and the read request is bit 63 plus command 0x1C, the
                // per-core read.
                affinity = 0x01;
                regCpuRatio = 0x1C00000000;
                regCpuRatio |= 0x8000000000000000;

                // cpuSmallCore holds the logical thread count, so the loop below visits every
                // logical CPU, not only small cores.
                cpuSmallCore = ThreadCount;

                RetrieveBigCoreCount(out cpuBigCore, out bCpuThreadCountGreatThanCoreCount);
                
                for (int i = 0; i < cpuSmallCore; i++)
                {
                    // CPUs 0 to 30 are pinned one by one; every later index pins to bit 30, CPU
                    // 30.
                    if (i < 31)
                    {
                        affinity = (ulong)(1L << i);
                        p.ProcessorAffinity = (IntPtr)(long)affinity;
                    }
                    else
                    {
                        affinity = 0x40000000;
                        p.ProcessorAffinity = (IntPtr)(long)affinity;
                    }

                    regValue = regCpuRatio;
                    this.m_overclockingMailboxManager.Write((regValue));
                    this.m_overclockingMailboxManager.Read(out regValue);

                    // Byte 1 of the read reply is carried over into the write; the other bytes are
                    // cleared.
                    regValue &= 0xFF00;
                    index = 0;
                    // With two threads per core, CPUs 2n and 2n+1 both use entry n, e.g. CPU 5
                    // takes entry 2.
                    if (bCpuThreadCountGreatThanCoreCount)
                    {
                        index = i / 2;
                    }
                    else
                    {
                        index = i;
                    }

                    // CPUs past the end of the list take the last entry in both bytes 0 and 1,
                    // e.g. 16 CPUs without hyperthreading and 9 entries send CPUs 9 to 15 the
                    // ninth entry, which is the atom entry when present.
                    if (index >= pSaveTunningConfigDatas.Count)
                    {
                        index = pSaveTunningConfigDatas.Count - 1;
                        regValue = 0;
                        regValue |= pSaveTunningConfigDatas[index].CurrentValue;
                        regValue |= (pSaveTunningConfigDatas[index].CurrentValue << 8);
                    }
                    else
                    {
                        regValue |= pSaveTunningConfigDatas[index].CurrentValue;
                    }
                    // Turns the value into a per-core write request: command 0x1D at bit 32 and
                    // bit 63 set.
                    regValue |= 0x1D00000000;
                    regValue |= 0x8000000000000000;

                    this.m_overclockingMailboxManager.Write((regValue));
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Packs one byte per big core from the first entries into the turbo ratio limit and, when
        /// the last entry is the atom entry, repeats its value into the atom ratio limit on each
        /// logical CPU.
        /// </summary>
        void WriteMsrTurboRatioLimit(Process currentProcess, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong regValue = 0;
            ulong affinity = 0;
            Process p = null;
            uint bigCores = 0, cpuThreadCount = 0;
            int endPoint = 0;
            if (pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
            if (currentProcess != null)
            {
                p = currentProcess;
            }
            else
            {
                p = System.Diagnostics.Process.GetCurrentProcess();
            }

            bigCores = this.Layout.BigCoreCount;
            cpuThreadCount = this.ThreadCount;
            endPoint = pSaveTunningConfigDatas.Count - 1;

            regValue = 0;
            // Byte i holds entry i's ratio, e.g. entries 55 then 54 give 0x3637; the list must
            // hold at least BigCoreCount entries or indexing throws.
            for (int i = 0; i < bigCores; i++)
            {
                regValue |= (Convert.ToUInt64(pSaveTunningConfigDatas[i].CurrentValue) << (i * 8));
            }
            // This write goes to whichever CPU the process is currently allowed to run on.
            NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref regValue);

            // Id 96 marks the atom entry, appended last by RetrievePerCoreRatioLimit.
            if (pSaveTunningConfigDatas[endPoint].ApplicationId == 96)
            {
                regValue = 0;
                for (int i = 0; i < bigCores; i++)
                {
                    regValue |= (Convert.ToUInt64(pSaveTunningConfigDatas[endPoint].CurrentValue) << (i * 8));
                }
                // CPUs 0 to 30 are pinned one by one; at higher indexes the write repeats on the
                // CPU last pinned.
                for (int i = 0; i < cpuThreadCount; i++)
                {
                    if (i < 31)
                    {
                        affinity = (ulong)(1L << i);
                        p.ProcessorAffinity = (IntPtr)(long)affinity;
                    }

                    NativeYccMethodWrapper.WriteMSR(MSR_ATOM_RATIO_LIMIT, ref regValue);
                }
            }           
        }

        /// <summary>
        /// Sets bits 8 to 15 of the performance control register to 0xFF and writes the same value
        /// on each logical CPU.
        /// </summary>
        void WriteMsrIA32PerfCtrl(Process currentProcess)
        {
            UInt64 regValue = 0;
            uint cpuThreadCount = 0;
            UInt64 affinity = 0;
            Process p = null;

            if (currentProcess != null)
            {
                p = currentProcess;
            }
            else
            {
                p = System.Diagnostics.Process.GetCurrentProcess();
            }

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regValue);
            // Clears bits 8 to 15 and fills them with 0xFF, e.g. 0x1A00 becomes 0xFF00, leaving
            // every other bit as read.
            regValue &= 0xFFFFFFFFFFFF00FF;
            regValue |= 0xFF << 8;
            cpuThreadCount = this.ThreadCount;
            for (int i = 0; i < cpuThreadCount; i++)
            {
                if (i < 31)
                {
                    affinity = (ulong)(1L << i);
                    p.ProcessorAffinity = (IntPtr)(long)affinity;
                }
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regValue);
            }
        }

        /// <summary>
        /// Applies the given ratio on each logical CPU: through the HWP register when HWP is
        /// enabled, otherwise through bits 8 to 15 of the performance control register.
        /// </summary>
        void RefreshHwpSatae(Process currentProcess, UInt64 maxCpuRatio)
        {
            Process p = null;
            UInt64 affinity = 0;
            UInt64 regValue = 0;
            bool isHwpEnabled = false;
            uint cpuThreadCount = 0;
            UInt64 cpuRatio = 0;

            if (currentProcess != null)
            {
                p = currentProcess;
            }
            else
            {
                p = System.Diagnostics.Process.GetCurrentProcess();
            }

            cpuRatio = maxCpuRatio;

            NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out regValue);

            // Bit 6 of MISC_PWR_MGMT decides which register carries the ratio.
            if ((regValue & 0x40) == 0x40)
            {
                isHwpEnabled = true;
            }
            regValue = 0;
            cpuThreadCount = this.ThreadCount;
            if (isHwpEnabled)
            {
                // The HWP value read once from the current CPU is the base for every CPU's write;
                // only its low 16 bits change.
                NativeYccMethodWrapper.ReadMSR(HWP, out regValue);
                for (int i = 0; i < cpuThreadCount; i++)
                {
                    if (i < 31)
                    {
                        affinity = (ulong)(1L << i);
                        p.ProcessorAffinity = (IntPtr)(long)affinity;
                    }

                    // Each CPU gets two writes: first the fixed low word 0x2313, then the ratio in
                    // both low bytes.
                    regValue &= 0xFFFFFFFFFFFF0000;
                    regValue |= 0x2313;
                    NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);

                    regValue &= 0xFFFFFFFFFFFF0000;
                    // Ratio 0x30 gives a low word of 0x3030.
                    regValue |= cpuRatio << 8 | cpuRatio;
                    NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);
                }
            }
            else
            {
                // Without HWP only bits 8 to 15 of performance control carry the ratio, e.g. 0x30
                // yields 0x3000 there.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regValue);
                regValue &= 0xffffffffffff00ff;
                regValue |= (cpuRatio << 8);
                for (int i = 0; i < cpuThreadCount; i++)
                {
                    // This loop shifts by the CPU index with no cap at 31, unlike the loops above.
                    affinity = 1UL << i;
                    p.ProcessorAffinity = (IntPtr)(long)affinity;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regValue);
                }
            }
        }

        /// <summary>
        /// Writes one ratio to every core through the per-core mailbox command, fills all 8 bytes
        /// of the turbo ratio limit with it, then applies it through HWP or performance control; a
        /// ratio of 0 is replaced by 0x30 throughout.
        /// </summary>
        void UpdatePercoreRatio(uint ratioValue, int threadcount)
        {
            UInt64 regValue = 0;
            // 0x30 replaces a requested ratio of 0 in every write below.
            UInt64 defaultRatioValue = 0x30;
            UInt64 ulCpuRatio = 0;
            bool isHwpEnabled = false;
            Process currentProcess = null;
            ulong affinity = 0;
            int cpuIndex = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess == null)
                {
                    return;
                }
                regValue = 0x1D00000055;
                this.m_overclockingMailboxManager.Write((regValue));

                //for p-core updating
                for (int i = 0; i < CoreCount; i++)
                {
                    // Pins to the first thread of core i as FirstThreadAffinity computes it from
                    // the big core count, then sends the per-core write request.
                    affinity = FirstThreadAffinity(i, this.Layout.BigCoreCount);
                    currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                    regValue = 0;
                    // A ratio of 0 writes the default 0x30; any other value is written as given.
                    if (ratioValue == 0)
                    {
                        regValue = defaultRatioValue;
                    }
                    else
                    {
                        regValue = ratioValue;
                    }
                    regValue |= 0x8000000000000000; //write command
                    regValue |= 0x1D00000000; // p-core per core 

                    this.m_overclockingMailboxManager.Write((regValue));

                    // With hyperthreading, big core i also has a second thread at CPU 2i+1 (core 2
                    // uses CPU 5), which gets the same write.
                    if (ThreadCount > CoreCount && i < this.Layout.BigCoreCount)
                    {
                        cpuIndex = (i * 2) + 1;
                        affinity = 1UL << cpuIndex;
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        regValue = 0;
                        if (ratioValue == 0)
                        {
                            regValue = defaultRatioValue;
                        }
                        else
                        {
                            regValue = ratioValue;
                        }
                        regValue |= 0x8000000000000000; //write command
                        regValue |= 0x1D00000000; // p-core per core 

                        this.m_overclockingMailboxManager.Write((regValue));
                    }
                }
                //for p-core updating

                ulCpuRatio = 0;
                // Repeats the ratio in all 8 bytes, e.g. 50 gives 0x3232323232323232 and 0 gives
                // 0x3030303030303030.
                for (int i = 0; i < 8; i++)
                {
                    if (ratioValue == 0)
                    {
                        ulCpuRatio |= (Convert.ToUInt64(defaultRatioValue) << (i * 8));
                    }
                    else
                    {
                        ulCpuRatio |= (Convert.ToUInt64(ratioValue) << (i * 8));
                    }
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulCpuRatio);

                // Performance control bits 8 to 15 are set to 0xFF on every logical CPU before the
                // HWP check.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ulCpuRatio);
                ulCpuRatio &= 0xFFFFFFFFFFFF00FF;
                ulCpuRatio |= 0xFF << 8;
                //Using for loop to access all cpu number & enable the feature.
                for (int i = 0; i < ThreadCount; i++)
                {
                    if (i < 31)
                    {
                        affinity = (ulong)(1L << i);
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                    }
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulCpuRatio);
                }

                //for p-core hwp
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out ulCpuRatio);

                // Bit 6 of MISC_PWR_MGMT selects the HWP branch below.
                if ((ulCpuRatio & 0x40) == 0x40)
                {
                    isHwpEnabled = true;
                }
                ulCpuRatio = 0;
                // Each core's first thread, and the second thread of big cores under
                // hyperthreading, gets the low word 0x2313 followed by the ratio in both low
                // bytes.
                if (isHwpEnabled)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out ulCpuRatio);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        affinity = FirstThreadAffinity(i, this.Layout.BigCoreCount);
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        ulCpuRatio &= 0xFFFFFFFFFFFF0000;
                        ulCpuRatio |= 0x2313;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ulCpuRatio);

                        ulCpuRatio &= 0xFFFFFFFFFFFF0000;
                        if (ratioValue == 0)
                        {
                            ulCpuRatio |= (defaultRatioValue << 8 | defaultRatioValue);
                        }
                        else
                        {
                            ulCpuRatio |= (ratioValue << 8 | ratioValue);
                        }
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ulCpuRatio);

                        // Same condition as the per-core write above, so HWP reaches the same set
                        // of CPUs.
                        if (ThreadCount > CoreCount && i < this.Layout.BigCoreCount)
                        {
                            affinity = 1UL << (i * 2 + 1);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                            ulCpuRatio &= 0xFFFFFFFFFFFF0000;
                            ulCpuRatio |= 0x2313;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ulCpuRatio);

                            ulCpuRatio &= 0xFFFFFFFFFFFF0000;
                            if (ratioValue == 0)
                            {
                                ulCpuRatio |= (defaultRatioValue << 8 | defaultRatioValue);
                            }
                            else
                            {
                                ulCpuRatio |= (ratioValue << 8 | ratioValue);
                            }
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ulCpuRatio);
                        }
                    }
                }
                else
                {
                    // Without HWP the ratio goes into performance control on each logical CPU.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ulCpuRatio);
                    ulCpuRatio &= 0xffffffffffff00ff;
                    // A ratio of 0 writes 0x30 into both bytes 0 and 1 (0x3030); any other ratio
                    // fills only bits 8 to 15, e.g. 45 gives 0x2D00.
                    if (ratioValue == 0)
                    {
                        ulCpuRatio |= (defaultRatioValue << 8 | defaultRatioValue);
                    }
                    else
                    {
                        ulCpuRatio |= (ratioValue << 8);
                    }

                    for (int i = 0; i < ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            affinity = (ulong)(1L << i);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        }
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulCpuRatio);
                    }
                }
                //for p-core hwp

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Gives the number of big-core logical CPUs: twice BigCoreCount under hyperthreading,
        /// otherwise BigCoreCount, e.g. 8 big cores with 2 threads each give 16.
        /// </summary>
        void RetrieveBigCoreCount(out uint cpuBigCoreCount, out bool bCpuThreadCountGreatThanCoreCount)
        {
            bCpuThreadCountGreatThanCoreCount = false;
            cpuBigCoreCount = 0;
            if (ThreadCount > CoreCount)
            {
                bCpuThreadCountGreatThanCoreCount = true;
                cpuBigCoreCount = this.Layout.BigCoreCount * 2;
            }
            else
            {
                bCpuThreadCountGreatThanCoreCount = false;
                cpuBigCoreCount = this.Layout.BigCoreCount;
            }
        }

        /// <summary>
        /// The threadcount argument is passed on to UpdateTurboRatio(uint, int).
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            UpdateTurboRatio(ratioValue, threadcount);
        }

        /// <summary>
        /// New overload for a single-core ratio alongside the main ratio, forwarding to
        /// UpdateTurboRatio(uint, uint).
        /// </summary>
        protected void UpdateTurboRatioLimitMsr(uint ratioValue, uint SCratioValue)
        {
            UpdateTurboRatio(ratioValue, SCratioValue);
        }

        /// <summary>
        /// Turns each byte of the turbo ratio limit register, up to 8 or the big core count, into
        /// one "N Active Core" entry.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint ul4CoreRatioLimit = 0;
            uint uiCoreRatioLimit = 0;
            uint endPointCalc = 0x08;
            UInt64 regValue = 0;
            uint cpuRatio = 0;
            try
            {
                // The entry count is the smaller of BigCoreCount and 8, e.g. 6 big cores give 6
                // entries.
                if (this.Layout.BigCoreCount > endPointCalc)
                {
                    endPointCalc = endPointCalc;
                }
                else
                {
                    endPointCalc = this.Layout.BigCoreCount;
                }

                // The register is read on whichever CPU the process runs on at the time.
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out regValue);
                for (int i = 0; i < endPointCalc; i++)
                {
                    cpuRatio = (uint)((regValue >> (i * 8)) & 0xff);
                    // A zero byte repeats the last nonzero ratio, e.g. bytes 58, 57, 0 give
                    // entries 58, 57, 57; a leading zero stays 0.
                    if (cpuRatio > 0)
                    {
                        ul4CoreRatioLimit = cpuRatio;
                    }

                    TuningConfigData o = new TuningConfigData();
                    o.ValueRanges.Add(new TuningValueRange() { BaseValue = this.Layout.MinRatio, MaximumValue = 85, Increment = 1, Precision = 1 });
                    // Indexes 0 to 5 map to ids 3 to 8 and indexes 6 and 7 to 28 and 29, matching
                    // APPID_CPU_1C through APPID_CPU_8C.
                    if (i < 6)
                    {
                        o.ApplicationId = i + 3;
                    }
                    else if (i >= 6 && i < 8)
                    {
                        o.ApplicationId = (i + 22);
                    }
                    else
                    {
                        o.ApplicationId = (i + 31);
                    }
                    o.Type = TuningConfigDataType.CpuCoreRatio;
                    o.Title = String.Format("{0} Active Core", i + 1); ;
                    // DefaultValue starts at 0 here; GetRatio fills it in afterwards through
                    // UpdateRangeValue.
                    o.DefaultValue = Convert.ToUInt32(uiCoreRatioLimit);
                    o.CurrentValue = Convert.ToUInt32(ul4CoreRatioLimit);
                    o.ActiveValue = Convert.ToUInt32(ul4CoreRatioLimit);
                    o.IsEditable = true;

                    pTunningConfigDatas.Add(o);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes turbo entries: merges their ratios into the turbo ratio limit, sends the first
        /// entry's ratio (or a higher existing one) through the per-core command on each CPU and
        /// the group-one mailbox value, then rewrites HWP when enabled.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong regValue = 0;
            int endPoint = 0;
            ulong start_MultiCoreRatio = 0;
            ulong turboRatioLimit = 0;
            ulong start_4CoreRatio = 0;
            bool isHwpEnabled = false;
            Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if (this.m_overclockingMailboxManager == null)
            {
                return;
            }

            try
            {
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
                // The last entry decides the performance control value below; the first entry
                // supplies the multi-core ratio.
                endPoint = pSaveTunningConfigDatas.Count - 1;
                UInt64 newCpuRatio = pSaveTunningConfigDatas[endPoint].CurrentValue;
                start_MultiCoreRatio = pSaveTunningConfigDatas[0].CurrentValue;

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regValue);
                regValue &= 0xFFFFFFFFFFFF00FF;
                // A last entry below 8 sets bits 8 to 15 to 0xFF; otherwise the first entry goes
                // there, e.g. a first entry of 45 gives 0x2D00.
                if (newCpuRatio < 0x08)
                {
                    regValue |= (0xFF << 8);
                }
                else
                {

                    regValue |= start_MultiCoreRatio << 8;
                }

                //ReadRatioLimit
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboRatioLimit);
                // Byte 0 of the current limit can raise the multi-core ratio, e.g. a first entry
                // of 50 with an existing byte 0 of 55 uses 55.
                start_4CoreRatio = turboRatioLimit & 0xff;
                if (start_4CoreRatio > start_MultiCoreRatio)
                {
                    start_MultiCoreRatio = start_4CoreRatio;
                }

                // Entries are merged one byte per core index, stopping at 8 entries, at the end of
                // the list or at CoreCount.
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i == 8 || i >= pSaveTunningConfigDatas.Count)
                    {
                        break;
                    }
                    turboRatioLimit &= 0xFFFFFFFFFFFFFF00 << (8 * i);
                    start_4CoreRatio |= ((ulong)(pSaveTunningConfigDatas[i].CurrentValue & 0xff)) << (8 * i);
                }
                turboRatioLimit |= start_4CoreRatio;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref turboRatioLimit);

                // Each logical CPU is pinned, gets the performance control value and then a
                // per-core write of the multi-core ratio; this shift has no cap at 31.
                for (int i = 0; i < ThreadCount; i++)
                {
                    affinity = (ulong)(1L << i);
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)affinity;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regValue);

                    turboRatioLimit = 0;
                    turboRatioLimit = 0x8000000000000000;
                    turboRatioLimit |= 0x1D00000000;
                    turboRatioLimit |= start_MultiCoreRatio;
                    this.m_overclockingMailboxManager.Write((turboRatioLimit));
                }

                turboRatioLimit = 0;
                // Requests the current group-one value with mailbox command 0x10 so only its low
                // byte changes below.
                turboRatioLimit |= 0x8000001000000000; //P-Core maximum ratio accross the active core factor = (group one)
                this.m_overclockingMailboxManager.Write((turboRatioLimit));

                turboRatioLimit = 0;
                // Read, modify, write: the reply keeps its upper bytes, takes the multi-core ratio
                // in byte 0 and goes back with command 0x11.
                this.m_overclockingMailboxManager.Read(out turboRatioLimit);
                turboRatioLimit &= 0xFFFFFFFFFFFFFF00;
                turboRatioLimit |= start_MultiCoreRatio;
                turboRatioLimit |= 0x8000001100000000;
                this.m_overclockingMailboxManager.Write((turboRatioLimit));
                //::ReadRatioLimit
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out regValue);
                // Bit 6 of MISC_PWR_MGMT enables the HWP loop; this method has no branch for HWP
                // being off, since performance control was already written per CPU above.
                if ((regValue & 0x40) == 0x40)
                {
                    isHwpEnabled = true;
                }
                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                regValue = 0;
                if (isHwpEnabled)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out regValue);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        affinity = FirstThreadAffinity(i, this.Layout.BigCoreCount);
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        regValue &= 0xFFFFFFFFFFFF0000;
                        regValue |= 0x2313;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);

                        regValue &= 0xFFFFFFFFFFFF0000;
                        regValue |= start_MultiCoreRatio << 8 | start_MultiCoreRatio;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);

                        // Unlike the other routines, the second thread is targeted whenever the
                        // core and thread counts differ.
                        if (CoreCount != ThreadCount && i < this.Layout.BigCoreCount)
                        {
                            affinity = 1UL << (i * 2 + 1);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                            regValue &= 0xFFFFFFFFFFFF0000;
                            regValue |= 0x2313;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);

                            regValue &= 0xFFFFFFFFFFFF0000;
                            regValue |= start_MultiCoreRatio << 8 | start_MultiCoreRatio;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref regValue);
                        }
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
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Writes one ratio through performance control and the per-core mailbox command on each
        /// CPU, copies the mailbox's D4 group-0 reply into the turbo ratio limit, then applies the
        /// ratio through HWP or sets performance control to 0xFF.
        /// </summary>
        void UpdateTurboRatio(uint ratioValue, int threadcount)
        {
            UInt64 regValue = 0;
            UInt64 regPerfCtrl = 0;
            int d_threadCount = 1;
            bool isHwpEnabled = false;
            Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                if (this.ThreadCount > this.CoreCount)
                {
                    d_threadCount = 2;
                }
                // A ratio of 0 becomes 0x7F before any register is touched.
                if (ratioValue == 0)
                {
                    ratioValue = 0x7F;
                }
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regPerfCtrl);
                regPerfCtrl &= 0xFFFFFFFFFFFF00FF;
                // Bits 8 to 15 of performance control get the ratio, e.g. 0x7F gives 0x7F00.
                regPerfCtrl |= (Convert.ToUInt64(ratioValue) << 8);

                //Using for loop to access all cpu number & enable the feature.
                for (int i = 0; i < this.ThreadCount; i++)
                {
                    // Only CPUs 0 to 30 are pinned and get the performance control write; the
                    // mailbox write below runs for every index.
                    if (i < 31)
                    {
                        System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regPerfCtrl);
                    }
                    // Builds the per-core write request: bit 63, command 0x1D and the ratio in the
                    // low byte.
                    regValue = 0;
                    regValue |= 0x8000000000000000;
                    regValue |= 0x1D00000000;
                    regValue |= ratioValue;
                    this.m_overclockingMailboxManager.Write((regValue));
                }

                regValue = 0;
                // Command 2 for group 0 returns four default ratios packed as bytes; that reply is
                // written as is into the turbo ratio limit.
                regValue |= 0x8000000200000000;
                this.m_overclockingMailboxManager.Write((regValue));
                this.m_overclockingMailboxManager.Read(out regValue);
                regPerfCtrl = regValue;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref regPerfCtrl);

                //for p-core hwp
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out regPerfCtrl);

                if ((regPerfCtrl & 0x40) == 0x40)
                {
                    isHwpEnabled = true;
                }
                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                regPerfCtrl = 0;
                // With HWP, each core's first thread, and each big core's second thread under
                // hyperthreading, gets 0x2313 then the ratio in both low bytes.
                if (isHwpEnabled)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out regPerfCtrl);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        affinity = FirstThreadAffinity(i, this.Layout.BigCoreCount);
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                        regPerfCtrl |= 0x2313;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                        regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                        regPerfCtrl |= ratioValue << 8 | ratioValue;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                        // d_threadCount of 2 means hyperthreading was detected at the start of
                        // this method.
                        if (d_threadCount == 2)
                        {

                            if (i < this.Layout.BigCoreCount)
                            {
                                affinity = 1UL << (i * d_threadCount + 1);
                                currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                                regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                                regPerfCtrl |= 0x2313;
                                NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                                regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                                regPerfCtrl |= ratioValue << 8 | ratioValue;
                                NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);
                            }
                        }
                    }
                }
                else
                {
                    // Without HWP, performance control bits 8 to 15 are set to 0xFF on CPUs 0 to
                    // 30, replacing the ratio written there earlier.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regPerfCtrl);
                    regPerfCtrl &= 0xffffffffffff00ff;
                    regPerfCtrl |= 0xFF << 8;
                    //Using for loop to access all cpu number & enable the feature.
                    for (int i = 0; i < this.ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            affinity = (ulong)(1L << i);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        }
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regPerfCtrl);
                    }
                }
                //for p-core hwp
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Takes bits 8 to 15 of the platform info register as the minimum ratio.
        /// </summary>
        void RetrieveMinRatio(out uint pCpuMinRatio)
        {
            UInt64 regValue = 0;
            pCpuMinRatio = 0;
            NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out regValue);

            // A register value of 0x0C00 yields a minimum ratio of 12.
            regValue >>= 8;
            regValue &= 0xFF;
            pCpuMinRatio = (uint)regValue;
        }

        /// <summary>
        /// Copies maximum values and, for the first six entries, default values from the table rows
        /// onto the entries read from hardware, matching them by position.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            // Null or empty lists leave the destination unchanged.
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

            // When the table has fewer rows than there are read entries, it is padded by appending
            // the row at i-1 with a new id until both counts match.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData o = new TuningConfigData();
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    o = pSourceData[i - 1];
                    // For fewer than 6 rows the id goes up by one per added row, e.g. 2 rows
                    // padded to 4 append ids one and two above the second row's.
                    if (pSourceData.Count < 6)
                    {
                        o.ApplicationId++;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        // For 7 or 8 rows the id is set from APPID_CPU_7C, e.g. with 8 rows index
                        // 8 gets 29; the count then reaches 9 and later indexes take the next
                        // branch.
                        o.ApplicationId = APPID_CPU_7C + (i - 7);
                    }
                    else
                    {
                        // Otherwise the id is set from APPID_CPU_9C, e.g. index 9 gets 39 and
                        // index 10 gets 40.
                        o.ApplicationId = APPID_CPU_9C + (i - 9);
                    }
                    pSourceData.Add(o);
                }
            }

            // Every destination entry takes the maximum value of its table row by position.
            for (int i = 0; i < pDestinationData.Count; i++)
            {
                TuningConfigData o1 = pSourceData[i];
                TuningConfigData o2 = pDestinationData[i];

                o2.ValueRanges[0].MaximumValue = o1.ValueRanges[0].MaximumValue;
                // The first six entries take the table's default; later entries use their own
                // current value as the default.
                if (i < 6)
                {
                    o2.DefaultValue = o1.DefaultValue;
                }
                else
                {
                    o2.DefaultValue = o2.CurrentValue;
                }
            }
        }

        /// <summary>
        /// Builds a single ring ratio entry from the low 7 bits of the ring ratio limit register,
        /// with a fixed range of 12 to 80.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 regvalue = 0;
            uint regRingRatio = 0;

            try
            {
                //Uncore ratio
                TuningConfigData UncoreRatioData = new TuningConfigData();
                TuningValueRange sourceUncoreRatioRange = new TuningValueRange();

                UncoreRatioData.Type = TuningConfigDataType.Uncore;
                UncoreRatioData.IsUsingFormula = true;
                UncoreRatioData.IsEditable = true;
                UncoreRatioData.Unit = "";

                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out regvalue);
                // Only bits 0 to 6 are kept, e.g. a low byte of 0xA5 gives 0x25, which is 37.
                regRingRatio = (uint)(regvalue & 0x7F);

                // The range is fixed here and does not come from the hardware read.
                sourceUncoreRatioRange.BaseValue = 12;
                sourceUncoreRatioRange.MaximumValue = 80;
                sourceUncoreRatioRange.Precision = 1;
                sourceUncoreRatioRange.Increment = 1;
                UncoreRatioData.ValueRanges.Add(sourceUncoreRatioRange);

                // SetUncoreRatio looks for this id together with the Uncore type.
                UncoreRatioData.ApplicationId = (int)VeldeNo.Common.AppIDType.APPID_CPU_RATIO_UNCORE;
                UncoreRatioData.Title = String.Format("Ring Ratio");
                UncoreRatioData.Hint = String.Format("{0} displayed for this element in the user interface", UncoreRatioData.Title);
                UncoreRatioData.IsAutoOption = false;
                // Default, current and active all start at the value read from the register.
                UncoreRatioData.DefaultValue = regRingRatio;
                UncoreRatioData.CurrentValue = regRingRatio;
                UncoreRatioData.ActiveValue = regRingRatio;

                pTunningConfigDatas.Add(UncoreRatioData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets or clears bit 16 (0x10000) of the misc enables register, reading it once and
        /// writing the same value on each logical CPU.
        /// </summary>
        void SwtichEIST_Status(bool bEnable)
        {
            UInt64 regValue = 0;
            Process currentProcess = null;
            UInt64 affinity = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out regValue);
            if (bEnable)
            {
                // Enabling ORs in bit 16; disabling masks it out and keeps every other bit as
                // read.
                regValue |= 0x10000;
            }
            else
            {
                regValue &= 0xFFFFFFFFFFFEFFFF;
            }
            currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            // CPUs 0 to 30 are pinned one by one; the process affinity is not restored afterwards.
            for (int i = 0; i < ThreadCount; i++)
            {
                if (i < 31)
                {
                    affinity = (ulong)(1L << i);
                    currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                }
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref regValue);
            }

            return;
        }

        /// <summary>
        /// Sends a per-core read request through the mailbox, then reports support whenever
        /// CoreCount is positive.
        /// </summary>
        bool Check_IsPerCoreSupport()
        {
            bool isPerCoreSupported = false;
            UInt64 ulCpuRatio = 0;

            if (null == this.m_overclockingMailboxManager)
            {
                this.m_overclockingMailboxManager = new OverclockingMailbox();
            }
            isPerCoreSupported = false;
            // Builds the per-core read request: command 0x1C at bit 32 with bit 63 set and a zero
            // low part.
            ulCpuRatio |= (0x1cUL << 32);
            ulCpuRatio |= 0;
            ulCpuRatio |= 0x8000000000000000;
            this.m_overclockingMailboxManager.Write((ulCpuRatio));
            this.m_overclockingMailboxManager.Read(out ulCpuRatio);
            Convert.ToUInt16(ulCpuRatio & 0xFF);
            // CoreCount from the base class is the only input to the result.
            if (CoreCount > 0)
            {
                isPerCoreSupported = true;
            }
            return isPerCoreSupported;
        }

        /// <summary>
        /// Makes the balanced plan (mode 0) or the performance plan (any other mode) active,
        /// returning true when it already was or the switch succeeded.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance(int mode)
        {
            bool bRet = false;
            PowerPolicyManagement m_PowerPolicy = null;
            VeldeNo.PowerManagement.Policy.PowerPlans plan = VeldeNo.PowerManagement.Policy.PowerPlans.PowerPlanPowerSaver;
            // The initial power saver value is always replaced, since both branches assign a plan.
            if (mode == 0)
            {
                plan = VeldeNo.PowerManagement.Policy.PowerPlans.PowerPlanBalanced;
            }
            else
            {
                plan = VeldeNo.PowerManagement.Policy.PowerPlans.PowerPlanPerformance;
            }
            try
            {
                m_PowerPolicy = new PowerPolicyManagement();
                // Calls SetActive only when the plan is not already active.
                if (m_PowerPolicy.IsActive(plan))
                {
                    bRet = true;
                }
                else
                {
                    bRet = m_PowerPolicy.SetActive(plan);
                }
            }
            catch
            {
                // Exceptions from the power plan calls become a false result; callers in this
                // class ignore it.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Passes the core count and the highest ratio to the processor frequency power setup and
        /// returns whether that setup succeeded.
        /// </summary>
        private bool OptimizePowerSetting(UInt32 sourceMaxCoreRatio)
        {
            bool bRet = false;
            UInt32 cpuCoreCount = 0;
            UInt32 cpuThreadCount = 0;
            try
            {
                // CoreCount from the base class is used when positive; otherwise the count is read
                // through ProcessorInterpretor, and its thread count output is not used.
                if (CoreCount > 0)
                {
                    cpuCoreCount = CoreCount;
                }
                else
                {
                    Norrano.Processor.ProcessorInterpretor.GetCoreThreadCountFromMsr(out cpuCoreCount, out cpuThreadCount);
                }
                // Any exception from the setup becomes false.
                bRet = ProcessorFrequencyPowerManagement.Instance.Setup(Convert.ToUInt32(cpuCoreCount), sourceMaxCoreRatio);
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Finds the big core count from the highest nonzero odd byte of the turbo ratio limit,
        /// then takes the small core count as the total core count minus that number.
        /// </summary>
        bool CheckCoreCount(out uint BigCores, out uint SmallCores)
        {
            bool bRet = false;
            UInt64 ulCpuRatio = 0;
            BigCores = 0;
            SmallCores = 0;
            uint coreCount = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulCpuRatio); //for p-core
            // Checks bytes 7, 5 and 3 in that order; e.g. byte 7 zero and byte 5 nonzero gives 6
            // big cores, and all three zero leaves 0.
            for (int i = 8; i > 2; i -= 2)
            {
                if (Convert.ToInt32((ulCpuRatio >> (8 * (i - 1)) & 0xFF)) != 0)
                {
                    BigCores = Convert.ToUInt32(i);
                    break;
                }
            }
            // With core isolation on, the base field smallCoreCount is set to 1, which
            // RetrieveAtomRatioLimitMsr checks; SmallCores here still comes from the count below.
            if (this.IsCoreIsolationIsEnabled())
            {
                smallCoreCount = 1;
            }
            else
            {
                NativeYccMethodWrapper.ReadMSR(MSR_ATOM_RATIO_LIMIT, out ulCpuRatio);

            }
            // Bits 16 to 23 give the total core count, e.g. 0x180020 yields 0x18, which is 24.
            NativeYccMethodWrapper.ReadMSR(MSR_CORE_THREAD_COUNT, out ulCpuRatio);
            coreCount = ((uint)(ulCpuRatio >> 16) & 0xFF);

            // 24 cores with 8 big ones give 16 small; if the total is not larger, e.g. 6 against
            // 8, big becomes 6 and small 0.
            if (coreCount > BigCores)
            {
                SmallCores = coreCount - BigCores;
            }
            else
            {
                BigCores = coreCount;
                SmallCores = 0;
            }

            // False only when both counts end up 0.
            if (BigCores == 0 && SmallCores == 0)
            {
                bRet = false;
            }
            else
            {
                bRet = true;
            }
            return bRet;
        }


        /// <summary>
        /// Like UpdateTurboRatio(uint, int), but fills the turbo ratio limit with SCratioValue in
        /// every core byte and leaves performance control at 0xFF instead of the ratio.
        /// </summary>
        void UpdateTurboRatio(uint ratioValue, uint SCratioValue)
        {
            UInt64 regValue = 0;
            UInt64 regPerfCtrl = 0;
            int d_threadCount = 1;
            bool isHwpEnabled = false;
            Process currentProcess = null;
            ulong affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (!this.m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                if (this.ThreadCount > this.CoreCount)
                {
                    d_threadCount = 2;
                }
                // A ratio of 0 becomes 0x7F before anything is written.
                if (ratioValue == 0)
                {
                    ratioValue = 0x7F;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regPerfCtrl);
                regPerfCtrl &= 0xFFFFFFFFFFFF00FF;
                // Performance control bits 8 to 15 are set to 0xFF for every CPU in the loop
                // below.
                regPerfCtrl |= (0xFF << 8);

                //Using for loop to access all cpu number & enable the feature.
                for (int i = 0; i < this.ThreadCount; i++)
                {
                    // This loop pins every logical CPU with no cap at 31 and sends the per-core
                    // write request after each performance control write.
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regPerfCtrl);

                    regValue = 0;
                    regValue |= 0x8000000000000000;
                    regValue |= 0x1D00000000;
                    regValue |= ratioValue;
                    //::00000000_000n_00nn
                    //n/nn-> Ratio value
                    this.m_overclockingMailboxManager.Write((regValue));
                }

                regValue = 0;

                if (ratioValue == 0)
                {
                    regValue = 0;
                    regValue |= 0x8000000000000000;
                    regValue |= 0x200000000;
                    this.m_overclockingMailboxManager.Write((regValue));
                    this.m_overclockingMailboxManager.Read(out regValue);
                    regPerfCtrl = regValue;
                    if (CoreCount > 4 && CoreCount <= 8)
                    {
                        regValue = 0;
                        regValue |= 0x8000000000000000;
                        regValue |= 0x200000000;
                        regValue |= 0x100;
                        this.m_overclockingMailboxManager.Write((regValue));
                        this.m_overclockingMailboxManager.Read(out regValue);
                        regPerfCtrl |= (regValue << 32);
                    }
                }
                else
                {
                    // SCratioValue is repeated once per core, e.g. 4 cores with 40 (0x28) give
                    // 0x28282828.
                    regValue = SCratioValue;
                    regPerfCtrl = 0;
                    for (int i = 0; i < this.CoreCount; i++)
                    {
                        regPerfCtrl |= (regValue << (8 * i));
                    }
                }

                // The packed value goes to whichever CPU the process last ran on after the loop
                // above.
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref regPerfCtrl);
                regValue = 0;

                /* for HWP */
                regValue = 0;
                // Sends mailbox command 0x10 for group one and reads the reply before the HWP
                // check.
                regValue |= (0x10UL << 32);
                regValue |= 0x00UL; //P-Core maximum ratio accross the active core factor = (group one)
                regValue |= 0x8000000000000000;
                this.m_overclockingMailboxManager.Write(regValue);
                this.m_overclockingMailboxManager.Read(out regValue);

                // Bit 6 of MISC_PWR_MGMT selects between the HWP loop and the performance control
                // loop.
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out regPerfCtrl);
                if ((regPerfCtrl & 0x40) == 0x40)
                {
                    isHwpEnabled = true;
                }

                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                regPerfCtrl = 0;
                // HWP gets 0x2313 then the ratio in both low bytes, on each core's first thread
                // and on each big core's second thread under hyperthreading.
                if (isHwpEnabled)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out regPerfCtrl);
                    for (int i = 0; i < CoreCount; i++)
                    {
                        affinity = FirstThreadAffinity(i, this.Layout.BigCoreCount);
                        currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                        regPerfCtrl |= 0x2313;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                        regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                        regPerfCtrl |= ratioValue << 8 | ratioValue;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                        // d_threadCount of 2 means hyperthreading; core i's second thread is CPU
                        // 2i+1.
                        if (d_threadCount == 2 && i < this.Layout.BigCoreCount)
                        {
                            affinity = 1UL << (i * d_threadCount + 1);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                            regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                            regPerfCtrl |= 0x2313;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);

                            regPerfCtrl &= 0xFFFFFFFFFFFF0000;
                            regPerfCtrl |= ratioValue << 8 | ratioValue;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref regPerfCtrl);
                        }
                    }
                }
                else
                {
                    // Without HWP, performance control bits 8 to 15 are set to 0xFF on CPUs 0 to
                    // 30.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out regPerfCtrl);
                    regPerfCtrl &= 0xffffffffffff00ff;
                    regPerfCtrl |= 0xFF << 8;
                    //Using for loop to access all cpu number & enable the feature.
                    for (int i = 0; i < this.ThreadCount; i++)
                    {
                        if (i < 31)
                        {
                            affinity = (ulong)(1L << i);
                            currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        }
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref regPerfCtrl);
                    }
                }
                //::for HWP
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Restores the saved affinity and releases the mailbox, even when a write throws.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                this.m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reports core isolation as on when the "Enabled" DWORD under the subkey exists and is
        /// nonzero.
        /// </summary>
        private bool IsCoreIsolationIsEnabled()
        {
            bool r = false;
            RegistryKeyHandle myPCRegKey = new RegistryKeyHandle(RegistryView.Default);
            string subKey = REG_COREISOLATION_KEY;
            string keyName = "Enabled";
            uint EnabledValue = 0;

            // A missing subkey counts as off, and no value read is attempted.
            if (!myPCRegKey.IsSubkeyExist(RegistryHive.LocalMachine, subKey))
            {
                return r;
            }

            try
            {
                // A read that throws also counts as off; a value of 0 leaves the result false.
                myPCRegKey.ReadDwordValue(RegistryHive.LocalMachine, subKey, keyName, out EnabledValue);
                if (EnabledValue != 0)
                {
                    r = true;
                }
            }
            catch (Exception)
            {
                r = false;
            }

            return r;
        }
    }
}
