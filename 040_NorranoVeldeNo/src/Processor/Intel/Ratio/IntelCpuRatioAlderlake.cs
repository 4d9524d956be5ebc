/*
 * Reads and writes CPU core ratio limits for a processor with two kinds of cores, using
 * model-specific registers through NativeYccMethodWrapper and an overclocking mailbox reached
 * through m_overclockingMailboxManager. The constructor probes per-core support, counts big and
 * small cores from ratio-limit registers and reads the minimum ratio, storing them in Layout,
 * which later methods depend on. GetRatio builds TuningConfigData entries: turbo entries from
 * MSR_TURBO_RATIO_LIMIT, range data merged from the setup table, then per-core entries with ids
 * from 64 and one small-core entry with id 96. The SetRatio overloads switch the power plan, tune
 * power settings, then send the request either to the per-core writers or to the turbo writers.
 * Because the registers are written per logical thread, the writers pin ProcessorAffinity to one
 * thread at a time, and the outer methods restore the saved mask in finally; mailbox sequences run
 * between Lock(false) and Unlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using System.Management;
using Norrano.Win32.YCC;
using Norrano.WinRegistry;
using Norrano.Processor;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.PowerManagement.Policy;
using Norrano.VeldeNo.PowerManagement.ComprehensiveManagement;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Ratio control for a processor with big and small cores, built on IntelCpuRatioSkylakeX.
    /// ThreadCount, CoreCount, smallCoreCount, the MSR_ constants and m_overclockingMailboxManager
    /// are used here but declared outside this class.
    /// </summary>
    class IntelCpuRatioAlderlake : IntelCpuRatioSkylakeX
    {
        private const ulong OC_COMMAND_ID_MASK = 0x8000000000000000; // the mailbox run/busy bit
        private const ulong PERCORE_RATIO_LIMIT_CAPABILITY = 0x2;
        /// <summary>
        /// Mailbox command ids. Each is shifted left by 32 and ORed with OC_COMMAND_ID_MASK to form
        /// a command word; for example 0x11 becomes 0x8000001100000000, and a ratio or sub-index is
        /// then ORed into the lower bits.
        /// </summary>
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        /// <summary>
        /// The D4 read takes a group index at bit 40 (group = core / 4) and replies with four ratio
        /// bytes, one for each core of that group; with bit 48 set it is used for the small cores.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_D4_COMMAND_READ = 0x2;
        /// <summary>
        /// In this class the per-core write carries the ratio in its low byte; the per-core read
        /// reply is used for its bits 8-15, which WriteOcMailBoxPerCoreRatio keeps when building
        /// its write.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x1C;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x1D;
        /// <summary>
        /// MSR indexes passed to ReadMSR and WriteMSR. When bit 0x40 of MISC_PWR_MGMT reads as set,
        /// the writers program HWP on each thread; otherwise they fall back to MSR_IA32_PERF_CTL.
        /// </summary>
        private const uint MISC_PWR_MGMT = 0x1AA;
        private const uint HWP = 0x774;

        /// <summary>
        /// Ids of the "n active cores" turbo entries. They are not contiguous: 1 to 6 cores map to
        /// 0x03-0x08, 7 and 8 to 0x1C-0x1D, and 9 to 22 to 0x27-0x34, so code that derives an id
        /// from a core index must branch at 6 and 8.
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

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE whose DWORD "Enabled" is read by
        /// IsCoreIsolationIsEnabled; that flag limits the small-core count and locks the small-core
        /// entry against editing.
        /// </summary>
        const string REG_COREISOLATION_KEY = @"SYSTEM\\CurrentControlSet\\Control\\DeviceGuard\\Scenarios\\HypervisorEnforcedCodeIntegrity";

        /// <summary>
        /// Passes a null setup table manager to the main constructor; GetRatio later falls back to
        /// EasySetupTableManagement.Instance when the manager is still null.
        /// </summary>
        public IntelCpuRatioAlderlake() : this(null)
        {
        }

        /// <summary>
        /// Order matters: the mailbox must exist before Check_IsPerCoreSupport writes to it, and
        /// CheckCoreCount must run before any read of smallCoreCount, since under core isolation it
        /// sets that count to 1.
        /// </summary>
        public IntelCpuRatioAlderlake(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            UInt32 pCoreCount = 0;
            UInt32 eCoreCount = 0;
            UInt32 cpu_min_ratio = 0;
            IsPerCoreSupported = false;

            // Creates the mailbox only when the base constructor left it null, so a manager it
            // already created is kept.
            if(m_overclockingMailboxManager == null)
                m_overclockingMailboxManager = new OverclockingMailbox();
            IsPerCoreSupported = Check_IsPerCoreSupport();

            // The bool result of CheckCoreCount is ignored; zero counts go into Layout as they are
            // and make the per-core loops run zero times.
            CheckCoreCount(out pCoreCount, out eCoreCount);
            RetrieveMinRatio(out cpu_min_ratio);

            // Layout must be set before any Get or Set call, since the retrieve and update methods
            // read BigCoreCount, SmallCoreCount and MinRatio from it.
            Layout = new IntelCpuCoreInfo
            {
                BigCoreCount = pCoreCount,
                SmallCoreCount = eCoreCount,
                MinRatio = cpu_min_ratio
            };
        }

        /// <summary>
        /// Core layout found at construction: big and small core counts and the minimum ratio,
        /// which is used as the BaseValue of every ratio range built here.
        /// </summary>
        public IntelCpuCoreInfo Layout
        {
            set;
            get;
        }

        /// <summary>
        /// Fills the list in three stages: turbo entries read from MSR_TURBO_RATIO_LIMIT, then
        /// their maximum and default values taken from the setup table, then, when per-core control
        /// is supported, one entry per big core plus one small-core entry appended after them.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> pDestTunningConfigDatas = null;

            // A null list yields nothing; a non-empty list is cleared, so the result replaces the
            // caller's earlier content.
            if (pTunningConfigDatas == null)
                return;

            if (pTunningConfigDatas.Count > 0)
                pTunningConfigDatas.Clear();

            // MSR
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            // The setup table manager is created on first use, so the parameterless constructor
            // still works here.
            if (m_easySetupMgr == null)
                m_easySetupMgr = EasySetupTableManagement.Instance;

            pDestTunningConfigDatas = new List<TuningConfigData>();
            // The setup table data becomes the source and the MSR-derived list the destination of
            // UpdateRangeValue, so ranges and defaults flow from the table into the entries that
            // are returned.
            m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref pDestTunningConfigDatas);

            // re-Update Range Value
            UpdateRangeValue(ref pDestTunningConfigDatas, ref pTunningConfigDatas);

            // Per Core
            if (IsPerCoreSupported)
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Applies a list of edited entries. Entries with ApplicationId 64 or higher are per-core
        /// entries (64 + core, 96 for the small cores); lower ids are the "n active cores" turbo
        /// entries. bRebootSystem is always returned false.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<SaveTunningConfigData> pP_CoreSaveTunningConfigDatas = null;
            List<SaveTunningConfigData> pSaveTunningConfigDataList = null;
            UInt32 changeCpuRatio = 0;

            bRebootSystem = false;
            if (pSaveTunningConfigDatas == null)
                return;

            if (pSaveTunningConfigDatas.Count == 0)
                return;

            try
            {
                // The power plan is switched before any register is written, and this happens even
                // when the list then leads to no write.
                ChangePowerPolicy2HighPerformance((int)PowerPolicyMode.HighPerformance);
                pP_CoreSaveTunningConfigDatas = new List<SaveTunningConfigData>();
                pSaveTunningConfigDataList = new List<SaveTunningConfigData>();
                foreach (SaveTunningConfigData pCurrentSaveTunningConfigData in pSaveTunningConfigDatas)
                {
                    // The split follows the id ranges produced by GetRatio: ids from 64 come from
                    // RetrievePerCoreRatioLimit, lower ids from RetrieveTurboRatioLimitMsr.
                    if (pCurrentSaveTunningConfigData.ApplicationId >= 64)
                        pSaveTunningConfigDataList.Add(pCurrentSaveTunningConfigData);
                    else
                        pP_CoreSaveTunningConfigDatas.Add(pCurrentSaveTunningConfigData);
                }

                // The per-core path is chosen only when support was detected and at least one
                // per-core entry is present; otherwise only the turbo entries are applied, and the
                // per-core entries are dropped.
                if (IsPerCoreSupported && pSaveTunningConfigDataList.Count > 0)
                {
                    // The power tuning uses the highest requested per-core ratio, the small-core
                    // entry included; for example values 50, 52 and 48 give 52.
                    changeCpuRatio = pSaveTunningConfigDataList.Max(r => r.CurrentValue);
                    OptimizePowerSetting(changeCpuRatio);

                    UpdatePerCoreRatioLimitMsr(ref pSaveTunningConfigDataList);
                }
                else
                    UpdateTurboRatioLimitMsr(ref pP_CoreSaveTunningConfigDatas);

                return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one ratio to all cores. A ratioValue of 0 means going back to defaults: the
        /// Balanced plan is chosen, and the writers below replace 0 with their own default ratio.
        /// threadcount is passed on to the writers.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // Any non-zero ratio selects the High Performance plan; the plan result is not
                // checked.
                if (ratioValue == 0)
                    ChangePowerPolicy2HighPerformance(0);  // setting back to default power profile...
                else
                    ChangePowerPolicy2HighPerformance(1);  // setting power profile...
                // OptimizePowerSetting gets the raw value, 0 included, and its bool result is
                // ignored.
                OptimizePowerSetting(ratioValue);

                // The same per-core support flag that drives GetRatio picks the writer:
                // UpdatePercoreRatio writes each core through the mailbox, UpdateTurboRatio writes
                // the turbo limits.
                if (IsPerCoreSupported)
                    UpdatePercoreRatio(ratioValue, threadcount);
                else
                    UpdateTurboRatioLimitMsr(ratioValue, threadcount);

                return;
            }
            catch
            {
                // Failures are passed on to the caller, which gets no reboot request.
                bRebootSystem = false;
                throw;
            }
        }
        /// <summary>
        /// Always takes the turbo path, whatever the per-core support flag says, and passes
        /// SCratioValue on to the turbo writer.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, UInt32 SCratioValue, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                if (ratioValue == 0)
                    ChangePowerPolicy2HighPerformance(0);  // setting back to default power profile...
                else
                    ChangePowerPolicy2HighPerformance(1);  // setting power profile...
                OptimizePowerSetting(ratioValue);

                UpdateTurboRatioLimitMsr(ratioValue, SCratioValue);

                return;
            }
            catch
            {
                bRebootSystem = false;
                throw;
            }
        }
        /// <summary>
        /// Appends one Ring Ratio entry without clearing the list first, unlike GetRatio.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Applies only the first entry that has both the UncoreRatioLimit id and the Uncore type;
        /// a null list throws from the foreach.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt32 newUncoreRatio = 0;
            Boolean bFindUncore = false;

            foreach (SaveTunningConfigData pCurrentSaveTunningConfigData in pSaveTunningConfigDatas)
            {
                if (pCurrentSaveTunningConfigData.ApplicationId == (UInt16)TuningConfigDataApplicationId.UncoreRatioLimit
                    && pCurrentSaveTunningConfigData.Type == TuningConfigDataType.Uncore)
                {
                    bFindUncore = true;
                    newUncoreRatio = pCurrentSaveTunningConfigData.CurrentValue;
                    break;
                }
            }
            // With no matching entry nothing is written to the mailbox.
            if (!bFindUncore)
                return;
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        public override void SetUncoreRatio(UInt32 newUncoreRatio)
        {
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        /// <summary>
        /// Builds one entry per big core (ids 64 + index) and one shared small-core entry (id 96).
        /// Each reading pins the process to a thread, so the original affinity mask is saved first
        /// and restored in finally, even when a read throws.
        /// </summary>
        protected override void RetrievePerCoreRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int cpu_ratio = 0;
            int cpu_baseratio = 0;
            int eCpu_ratio = 0;
            int eCpu_baseratio = 0;

            // The starting value of 8 is replaced by Layout.BigCoreCount before the first use.
            UInt32 cpu_big_core_cnt = 8;
            bool isCoreIsolation = false;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                cpu_big_core_cnt = Layout.BigCoreCount;

                for (int iCpu = 0; iCpu < cpu_big_core_cnt; iCpu++)
                {
                    // Returns the core's current turbo byte and its D4 mailbox ratio, which serves
                    // as the default; both are 0 when the mailbox read throws.
                    RetrievePerCoreRatioLimitMsr(iCpu, out cpu_ratio, out cpu_baseratio);
                    TuningConfigData configData = new TuningConfigData();
                    configData.ValueRanges.Add(new TuningValueRange
                    {
                        BaseValue = Layout.MinRatio,
                        Increment = (UInt32)DefaultIncrement.RatioLimits,
                        MaximumValue = 85,
                        Precision = (UInt32)DefaultPrecision.RatioLimits
                    });
                    // A current ratio of 0, or one at or above the range maximum of 85, is
                    // replaced by the D4 ratio. For example, when the lock fails the pair is 0 and
                    // 35, so the entry shows 35.
                    if (cpu_ratio >= configData.ValueRanges[0].MaximumValue || cpu_ratio == 0)
                        cpu_ratio = cpu_baseratio;
                    // Core 3 gets id 67; SetRatio relies on these ids being 64 or higher to send
                    // them to the per-core path.
                    configData.ApplicationId = (UInt16)(64 + iCpu);
                    configData.Type = TuningConfigDataType.CpuCoreRatio;           // Enum for define data type.
                    configData.Title = string.Format("Active Core {0}", iCpu);                    // The data title.
                    configData.DefaultValue = Convert.ToUInt32(cpu_baseratio);
                    configData.CurrentValue = Convert.ToUInt32(cpu_ratio);
                    configData.ActiveValue = Convert.ToUInt32(cpu_ratio);
                    configData.IsEditable = true;
                    pTunningConfigDatas.Add(configData);
                }

                cpu_big_core_cnt = Layout.SmallCoreCount;

                // The core isolation flag is read once here and applied to the small-core entry
                // below.
                isCoreIsolation = IsCoreIsolationIsEnabled();
                // The loop runs once, so all small cores share a single entry, whatever
                // SmallCoreCount holds.
                for (int iCpu = 0; iCpu < 1; iCpu++)
                {
                    RetrieveAtomRatioLimitMsr(iCpu, out eCpu_ratio, out eCpu_baseratio);

                    TuningConfigData configData = new TuningConfigData();
                    configData.ValueRanges.Add(new TuningValueRange
                    {
                        BaseValue = Layout.MinRatio,
                        Increment = (UInt32)DefaultIncrement.RatioLimits,
                        MaximumValue = 85,
                        Precision = (UInt32)DefaultPrecision.RatioLimits
                    });
                    // Same fallback as for the big cores; the small-core default is 30 when the
                    // lock fails.
                    if (eCpu_ratio >= configData.ValueRanges[0].MaximumValue || eCpu_ratio == 0)
                        eCpu_ratio = eCpu_baseratio;
                    // Id 96 marks the small-core entry; UpdatePerCoreRatioLimitMsr and
                    // WriteMsrTurboRatioLimit check for it.
                    configData.ApplicationId = (UInt16)(96 + iCpu);
                    configData.Type = TuningConfigDataType.CpuCoreRatio;           // Enum for define data type.
                    configData.Title = string.Format("Atom Cores");                    // The data title.
                    configData.DefaultValue = Convert.ToUInt32(eCpu_baseratio);
                    configData.CurrentValue = Convert.ToUInt32(eCpu_ratio);
                    configData.ActiveValue = Convert.ToUInt32(eCpu_ratio);
                    // With core isolation on, the small-core entry is shown but cannot be edited.
                    if (isCoreIsolation)
                        configData.IsEditable = false;
                    else
                        configData.IsEditable = true;
                    pTunningConfigDatas.Add(configData);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }
        /// <summary>
        /// Reads one big core's ratio and its D4 default. It pins the process to the core's first
        /// thread before the MSR read, and the caller restores the affinity. A failed Lock returns
        /// the defaults 0 and 35; an exception returns 0 and 0.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr(int CoreNumber, out int iPerCoreRatio, out int iPerCoreD4Ratio)
        {
            UInt64 result = 0;
            iPerCoreRatio = 0;
            iPerCoreD4Ratio = 35;

            UInt64 reg = 0;
            UInt32 hyperCnt = 1;
            int mbidx = 0;
            int b8idx = 0;

            UInt64 affinity = 0;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                // With hyper-threading each core has two logical threads, so core n's first thread
                // is 2n.
                if (ThreadCount > CoreCount)
                    hyperCnt = 2;
                // Process
                Process currentProcess = Process.GetCurrentProcess();

                // get CPU ratio
                if (CoreNumber > 0)
                    affinity = (((ulong)1) << (int)(CoreNumber * hyperCnt));
                else
                    affinity = 1;

                // For example, core 3 with hyper-threading is pinned to thread 6, mask 0x40;
                // without hyper-threading to thread 3, mask 0x8.
                currentProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                // Cores below CoreCount read their own byte; for a higher index the low byte of
                // the group-0 D4 reply is used for both outputs.
                if (CoreNumber < CoreCount)
                {
                    // MSR_TURBO_RATIO_LIMIT is read on the pinned thread, and byte n of it is
                    // taken as core n's ratio.
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out reg);

                    // Only the byte of this core is kept; cores beyond byte 7 stay 0.
                    if (CoreNumber < 8)
                        iPerCoreRatio = Convert.ToInt32((reg >> (8 * CoreNumber)) & 0xFF);

                    // Four cores share one D4 reply: core 5 is group 1, byte 1.
                    mbidx = CoreNumber / 4;
                    b8idx = CoreNumber % 4;

                    // Read D4 status
                    result = OC_COMMAND_ID_MASK;
                    // For group 1 the command word is 0x8000010200000000: run bit, D4 read id 0x2
                    // at bit 32, group at bit 40.
                    result |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                    result |= ((ulong)mbidx) << (4 + 4 + 32);
                    m_overclockingMailboxManager.Write(result);
                    m_overclockingMailboxManager.Read(out result);

                    // Takes this core's byte from the reply, e.g. bits 8-15 for byte index 1.
                    iPerCoreD4Ratio = Convert.ToInt32((result >> (8 * b8idx)) & 0xFF);
                }
                else
                {
                    result = OC_COMMAND_ID_MASK;
                    result |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                    result |= 0;
                    m_overclockingMailboxManager.Write(result);
                    m_overclockingMailboxManager.Read(out result);
                    iPerCoreRatio = iPerCoreD4Ratio = Convert.ToInt32((result & 0xFF));
                }

                return;
            }
            catch
            {
                // Any exception gives 0 for both values, so the caller's fallback also ends at 0.
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
                return;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }
        /// <summary>
        /// Reads the small-core ratio through the D4 mailbox read with bit 48 set and returns the
        /// low byte of the reply as both the current and the default ratio. A failed Lock returns 0
        /// and 30; an exception returns 0 and 0. No affinity is changed here.
        /// </summary>
        private void RetrieveAtomRatioLimitMsr(int CoreNumber, out int iAtomRatio, out int iAtomD4Ratio)
        {
            iAtomRatio = 0;
            iAtomD4Ratio = 30;

            UInt64 result = 0;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                // The read runs only when smallCoreCount is at most 8; otherwise the defaults 0
                // and 30 are returned.
                if (smallCoreCount <= 8)
                {
                    int mbidx = CoreNumber / 4;
                    int b8idx = CoreNumber % 4;

                    // Read
                    result = OC_COMMAND_ID_MASK;
                    result |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                    result |= 0;
                    // The command word is 0x8001000200000000: run bit, D4 read id at bit 32, group
                    // 0, and bit 48 set.
                    result |= (((ulong)1) << (16 + 32));
                    m_overclockingMailboxManager.Write(result);
                    m_overclockingMailboxManager.Read(out result);

                    iAtomRatio = iAtomD4Ratio = Convert.ToInt32((result & 0xFF));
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
                m_overclockingMailboxManager.Unlock();
            }
        }
        /// <summary>
        /// Applies per-core entries in four fixed steps: mailbox per-core ratios,
        /// MSR_TURBO_RATIO_LIMIT (plus the small-core MSR), MSR_IA32_PERF_CTL, then HWP or PERF_CTL
        /// with one ratio. Each step pins the process thread by thread, so the saved affinity is
        /// restored in finally.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            Process currentProcess = null;
            // The ratio used for the HWP refresh is at least 48; it becomes the first entry's
            // value only when that entry is a big-core entry (id below 96) with a higher value,
            // e.g. 52 gives 52 and 45 stays 48.
            UInt64 pcoreCpuRatio = 48;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if ((null == pSaveTunningConfigDatas) || (pSaveTunningConfigDatas.Count == 0))
                return;
            if (pSaveTunningConfigDatas[0].ApplicationId < 96 && pSaveTunningConfigDatas[0].CurrentValue > pcoreCpuRatio)
                pcoreCpuRatio = pSaveTunningConfigDatas[0].CurrentValue;

            try
            {
                currentProcess = Process.GetCurrentProcess();

                // The helpers share one Process object and do not restore affinity themselves;
                // this method's finally does.
                WriteOcMailBoxPerCoreRatio(currentProcess, ref pSaveTunningConfigDatas);
                WriteMsrTurboRatioLimit(currentProcess, ref pSaveTunningConfigDatas);
                WriteMsrIA32PerfCtrl(currentProcess);
                RefreshHwpSatae(currentProcess, pcoreCpuRatio);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// For each logical thread, pins the process to it, reads its per-core mailbox value, keeps
        /// bits 8-15 of the reply, and writes back the ratio of the matching entry. Returns without
        /// writing when the list is empty, the mailbox is null or Lock fails.
        /// </summary>
        private void WriteOcMailBoxPerCoreRatio(Process currentProcess, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 pluginInfo = 0;
            UInt64 affinity = 0;
            UInt64 ratioData = 0;
            Process pProcess = null;
            bool cpuThreadCountGreatThanCoreCount = false;
            UInt32 cpuBigCoreCount;
            uint cpuThreadCount;
            int mailboxOffset = 0;

            if ((null == pSaveTunningConfigDatas) || (pSaveTunningConfigDatas.Count == 0))
                return;
            if (null == m_overclockingMailboxManager)
                return;

            if (currentProcess != null)
                pProcess = currentProcess;
            else
                pProcess = Process.GetCurrentProcess();

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                affinity = 0x1;
                // The per-core read command word, 0x8000001C00000000, is built once and reused for
                // every thread.
                pluginInfo = (OVERCLOCKING_PERCORE_COMMAND_READ << 32) | OC_COMMAND_ID_MASK;
                cpuThreadCount = ThreadCount;
                // Only the hyper-threading flag from this call is used; it controls how threads
                // map to entries.
                RetrieveBigCoreCount(out cpuBigCoreCount, out cpuThreadCountGreatThanCoreCount);

                // ThreadCount covers both core types, so the threads past the big cores end up at
                // the last entry.
                for (int cpuid = 0; cpuid < cpuThreadCount; cpuid++)
                {
                    //we don't consider 32vCore CPU yet...
                    if (cpuid < 31)
                    {
                        // Thread indexes from 31 up are all pinned to thread 30.
                        affinity = (((ulong)1) << cpuid);
                    }
                    else
                    {
                        affinity = ((ulong)1) << 30;
                    }
                    pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                    // Read
                    ratioData = pluginInfo;
                    m_overclockingMailboxManager.Write(ratioData);
                    m_overclockingMailboxManager.Read(out ratioData);
                    // Only bits 8-15 of the reply are kept, and the new ratio is ORed into the
                    // cleared low byte.
                    ratioData &= 0x0000FF00;

                    mailboxOffset = 0;
                    // With hyper-threading two threads share one entry: threads 4 and 5 both use
                    // entry 2.
                    if (cpuThreadCountGreatThanCoreCount)
                        mailboxOffset = cpuid / 2;
                    else
                        mailboxOffset = cpuid;

                    // A thread mapped past the end of the list takes the last entry, which is the
                    // small-core entry when one is present. Its value then fills both the low byte
                    // and bits 8-15, replacing the kept reply bits; a value of 40 gives 0x2828.
                    if (mailboxOffset >= pSaveTunningConfigDatas.Count)
                    {
                        mailboxOffset = pSaveTunningConfigDatas.Count - 1;
                        ratioData = 0;
                        ratioData |= pSaveTunningConfigDatas[mailboxOffset].CurrentValue;
                        ratioData |= (((UInt64)pSaveTunningConfigDatas[mailboxOffset].CurrentValue) << 8);
                    }
                    else
                        ratioData |= pSaveTunningConfigDatas[mailboxOffset].CurrentValue;

                    // The final word is the run bit, the per-core write id 0x1D at bit 32, and the
                    // ratio bytes; for a ratio of 50 with zero kept bits it is 0x8000001D00000032.
                    ratioData |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    ratioData |= OC_COMMAND_ID_MASK;
                    m_overclockingMailboxManager.Write(ratioData);
                }
                return;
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
        /// Packs one byte per big core into MSR_TURBO_RATIO_LIMIT, then, when the last entry is the
        /// small-core entry, writes its ratio into MSR_ATOM_RATIO_LIMIT on every thread. The caller
        /// restores the affinity afterwards.
        /// </summary>
        private void WriteMsrTurboRatioLimit(Process currentProcess, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 reg = 0;
            UInt64 affinity = 0;
            Process processAffinity;
            UInt32 cpuBigCoreCount;
            uint cpuThreadCount;
            int atomIndex;

            if ((null == pSaveTunningConfigDatas) || (pSaveTunningConfigDatas.Count == 0))
                return;

            if (currentProcess != null)
                processAffinity = currentProcess;
            else
                processAffinity = Process.GetCurrentProcess();

            // The list must hold at least BigCoreCount entries, or the indexer below throws.
            cpuBigCoreCount = Layout.BigCoreCount;
            cpuThreadCount = ThreadCount;
            atomIndex = pSaveTunningConfigDatas.Count - 1;

            reg = 0;
            for (int iIndex = 0; iIndex < cpuBigCoreCount; iIndex++)
            {
                // Entry i fills byte i: for 8 big cores at 50 each the register becomes
                // 0x3232323232323232.
                reg |= Convert.ToUInt64(pSaveTunningConfigDatas[iIndex].CurrentValue) << (iIndex * 8);
            }
            NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref reg);

            // The small-core value is repeated in as many bytes as there are big cores, e.g. 4 big
            // cores at 40 give 0x28282828.
            if (pSaveTunningConfigDatas[atomIndex].ApplicationId == 96)
            {
                reg = 0;
                for (int iIndex = 0; iIndex < cpuBigCoreCount; iIndex++)
                {
                    reg |= Convert.ToUInt64(pSaveTunningConfigDatas[atomIndex].CurrentValue) << (iIndex * 8);
                }

                // The write is repeated on each logical thread; for threads from 31 up the
                // affinity is not changed, so those writes land on thread 30.
                for (int CurCore = 0; CurCore < cpuThreadCount; CurCore++)
                {
                    //we don't consider 32vCore CPU yet...
                    if (CurCore < 31)
                    {
                        affinity = (((ulong)1) << CurCore);
                        processAffinity.ProcessorAffinity = (IntPtr)(long)affinity;
                    }
                    NativeYccMethodWrapper.WriteMSR(MSR_ATOM_RATIO_LIMIT, ref reg);
                }
            }
        }
        /// <summary>
        /// Sets bits 8-15 of MSR_IA32_PERF_CTL to 0xFF on every logical thread, leaving the other
        /// bits as read. The caller restores the affinity.
        /// </summary>
        private void WriteMsrIA32PerfCtrl(Process currentProcess)
        {
            UInt64 reg = 0;
            UInt32 hyperCnt;
            Process processAffinity;
            UInt64 affinity = 0;


            if (currentProcess != null)
                processAffinity = currentProcess;
            else
                processAffinity = Process.GetCurrentProcess();

            // The register is read once, on whatever thread the process is on, and that value is
            // written to every thread.
            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out reg);
            reg &= ~(ulong)0xFF00;
            reg |= 0xFF00;
            hyperCnt = ThreadCount;

            for (int CurCore = 0; CurCore < hyperCnt; CurCore++)
            {
                //we don't consider 32vCore CPU yet...
                if (CurCore < 31)
                {
                    affinity = (((ulong)1) << CurCore);
                    processAffinity.ProcessorAffinity = (IntPtr)(long)affinity;
                }
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref reg);
            }
        }
        /// <summary>
        /// Writes maxCpuRatio into every thread's performance request: into HWP when bit 0x40 of
        /// MISC_PWR_MGMT is set, otherwise into bits 8-15 of MSR_IA32_PERF_CTL. The caller restores
        /// the affinity.
        /// </summary>
        private void RefreshHwpSatae(Process currentProcess, UInt64 maxCpuRatio)
        {
            Process processAffinity;
            UInt64 affinity = 0;
            UInt64 reg = 0;
            bool hwpEnableStatus = false;
            UInt32 cpuThreadCount;
            UInt64 fusedCpuRatio;

            if (currentProcess != null)
                processAffinity = currentProcess;
            else
                processAffinity = Process.GetCurrentProcess();

            fusedCpuRatio = maxCpuRatio;

            //Get HWP Support
            NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out reg);
            // Bit 0x40 is read on the current thread, and that single reading picks the path for
            // all threads.
            if ((reg & 0x40) == 0x40)
                hwpEnableStatus = true;

            reg = 0;
            cpuThreadCount = ThreadCount;
            if (hwpEnableStatus)
            {
                // 8995 is default apply
                NativeYccMethodWrapper.ReadMSR(HWP, out reg);

                // HWP is read once before the loop; its upper 48 bits are carried into every
                // thread's write.
                for (int iCore = 0; iCore < cpuThreadCount; iCore++)
                {
                    //we don't consider 32vCore CPU yet...
                    if (iCore < 31)
                    {
                        affinity = ((ulong)1) << iCore;
                        processAffinity.ProcessorAffinity = (IntPtr)(long)affinity;
                    }

                    // Each thread gets two writes: first 0x232B in the low 16 bits, then the ratio
                    // in both low bytes; a ratio of 50 gives 0x3232.
                    reg &= ~(ulong)0xFFFF;
                    reg |= 0x232B;
                    NativeYccMethodWrapper.WriteMSR(HWP, ref reg);

                    reg &= ~(ulong)0xFFFF;
                    reg |= ((fusedCpuRatio << 8) | fusedCpuRatio);
                    NativeYccMethodWrapper.WriteMSR(HWP, ref reg);
                }
            }
            else
            {
                // Without HWP only bits 8-15 change: a ratio of 50 sets that field to 0x32, i.e.
                // 0x3200.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out reg);
                reg &= ~(ulong)0xFF00;
                reg |= (fusedCpuRatio << 8);

                for (int iCore = 0; iCore < cpuThreadCount; iCore++)
                {
                    // This loop pins every thread index, with no cap at 31.
                    affinity = ((ulong)1) << iCore;
                    processAffinity.ProcessorAffinity = (IntPtr)(long)affinity;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref reg);
                }
            }
        }
        /// <summary>
        /// Returns the big-core count in logical threads: doubled when ThreadCount exceeds
        /// CoreCount, e.g. 8 big cores with hyper-threading give 16.
        /// </summary>
        private void RetrieveBigCoreCount(out uint cpuBigCoreCount, out bool bCpuThreadCountGreatThanCoreCount)
        {
            bCpuThreadCountGreatThanCoreCount = false;
            cpuBigCoreCount = 0;

            // Check Core/Thread
            if (ThreadCount > CoreCount)
            {
                bCpuThreadCountGreatThanCoreCount = true;
                cpuBigCoreCount = Layout.BigCoreCount * 2;
                return;
            }
            else
            {
                bCpuThreadCountGreatThanCoreCount = false;
                cpuBigCoreCount = Layout.BigCoreCount;
            }
        }

        /// <summary>
        /// Sets one ratio on every core: mailbox per-core writes, all eight MSR_TURBO_RATIO_LIMIT
        /// bytes, PERF_CTL at 0xFF, the ratio field of the mailbox voltage command, then HWP or
        /// PERF_CTL. A ratioValue of 0 stands for 48. Holds the mailbox lock for the whole sequence
        /// and restores affinity and lock in finally.
        /// </summary>
        private void UpdatePercoreRatio(uint ratioValue, int threadcount)
        {
            UInt64 pluginInfo = 0;
            UInt64 ratioData = 0;
            UInt64 cpuRatio = 48;
            UInt64 affinity = 0;

            bool hwpEnableStatus = false;
            Process pProcess = null;
            int iApid = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                //Reset the Per-Core...
                pProcess = Process.GetCurrentProcess();
                if (null == pProcess)
                    return;

                // Before the per-core loop a per-core write carrying 85, 0x0000001D00000055, is
                // sent once on the current thread.
                pluginInfo = 85 | (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                m_overclockingMailboxManager.Write(pluginInfo);

                // Process
                for (int iCore = 0; iCore < CoreCount; iCore++)
                {
                    // Set the affinity
                    affinity = FirstThreadAffinity(iCore, Layout.BigCoreCount);

                    // The mask comes from FirstThreadAffinity for this core and the big-core
                    // count.
                    pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                    ratioData = 0;
                    // 0 is replaced by 48 here, and the same rule is repeated at each later write.
                    if (ratioValue == 0)
                        ratioData = cpuRatio;
                    else
                        ratioData = ratioValue;


                    ratioData |= OC_COMMAND_ID_MASK;
                    ratioData |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    m_overclockingMailboxManager.Write(ratioData);

                    // Hyper-Thread turnning on
                    if (ThreadCount > CoreCount && iCore < Layout.BigCoreCount)
                    {
                        // With hyper-threading the sibling of big core 3 is thread 7, so the write
                        // is repeated there; small cores have no sibling write.
                        iApid = iCore * 2 + 1;
                        affinity = ((ulong)1) << (iApid);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        ratioData = 0;
                        if (ratioValue == 0)
                            ratioData = cpuRatio;
                        else
                            ratioData = ratioValue;

                        ratioData |= OC_COMMAND_ID_MASK;
                        ratioData |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                        m_overclockingMailboxManager.Write(ratioData);
                    }
                }

                //Update the CPU Ratio limit...
                ratioData = 0;
                // All eight bytes get the same ratio, whatever the core count: 50 gives
                // 0x3232323232323232.
                for (int iCore = 0; iCore < 8; iCore++)
                {
                    if (ratioValue == 0)
                        ratioData |= Convert.ToUInt64(cpuRatio) << (iCore * 8);
                    else
                        ratioData |= Convert.ToUInt64(ratioValue) << (iCore * 8);
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ratioData);

                // PERF_CTL bits 8-15 are set to 0xFF on every thread before the ratio is applied
                // below.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                ratioData &= ~(ulong)0xFF00;
                ratioData |= 0xFF00;
                for (int iCore = 0; iCore < ThreadCount; iCore++)
                {
                    affinity = ((ulong)1) << (iCore);
                    pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);
                }

                //Update the Plane 0 Ratio limit
                pluginInfo = (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32) | OC_COMMAND_ID_MASK;
                // Read-modify-write of the voltage command: the reply keeps bits 8-31, the low
                // byte takes the ratio, and the mask 0xFFFFFF00 also clears bits 32-63 before the
                // write id and run bit are ORed in.
                m_overclockingMailboxManager.Write(pluginInfo);
                m_overclockingMailboxManager.Read(out ratioData);
                ratioData &= 0xFFFFFF00;
                if (ratioValue == 0)
                    ratioData |= cpuRatio;
                else
                    ratioData |= ratioValue;
                ratioData |= (OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                ratioData |= OC_COMMAND_ID_MASK;
                m_overclockingMailboxManager.Write(ratioData);

                // Bit 0x40 of MISC_PWR_MGMT selects the HWP branch below.
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out ratioData);
                if ((ratioData & 0x40) == 0x40)
                    hwpEnableStatus = true;

                ratioData = 0;
                if (hwpEnableStatus)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out ratioData);
                    // HWP is written per core through FirstThreadAffinity, plus the sibling thread
                    // for big cores when hyper-threading is on; each gets 0x232B and then the
                    // ratio pair, 0x3030 for the default 48.
                    for (int CurCore = 0; CurCore < CoreCount; CurCore++)
                    {
                        // Set the affinity
                        affinity = FirstThreadAffinity(CurCore, Layout.BigCoreCount);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        // P core...
                        ratioData &= ~(ulong)0xFFFF;
                        ratioData |= 0x232B; // default value...
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        ratioData &= ~(ulong)0xFFFF;
                        if (ratioValue == 0)
                            ratioData |= ((cpuRatio << 8) | cpuRatio);
                        else
                            ratioData |= ((ratioValue << 8) | ratioValue);
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        // Hyper-Thread turning on
                        if (ThreadCount > CoreCount && CurCore < Layout.BigCoreCount)
                        {
                            // Set the affinity
                            affinity = ((ulong)1) << (CurCore * 2 + 1);
                            pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                            ratioData &= ~(ulong)0xFFFF;
                            ratioData |= 0x232B; // default value...
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                            ratioData &= ~(ulong)0xFFFF;
                            // As for the main core, a ratioValue of 0 gives the sibling 48.
                            if (ratioValue == 0)
                                ratioData |= ((cpuRatio << 8) | cpuRatio);
                            else
                                ratioData |= ((ratioValue << 8) | ratioValue);
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);
                        }
                    }
                }
                else
                {
                    // Without HWP, a ratio of 0 ORs 0x3030 into the register, so the low byte also
                    // takes 48, while a non-zero ratio only sets bits 8-15.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                    ratioData &= ~(ulong)0xFF00;
                    if (ratioValue == 0)
                        ratioData |= ((cpuRatio << 8) | cpuRatio);
                    else
                        ratioData |= (ratioValue << 8);

                    for (int CurCore = 0; CurCore < ThreadCount; CurCore++)
                    {
                        affinity = ((ulong)1) << (CurCore);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);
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
                // The affinity is restored before the lock is released, also when a step throws.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }
        /// <summary>
        /// Both overloads forward to the matching UpdateTurboRatio; the second is chosen when the
        /// second argument is a uint.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            UpdateTurboRatio(ratioValue, threadcount);
        }

        protected void UpdateTurboRatioLimitMsr(uint ratioValue, uint SCratioValue)
        {
            UpdateTurboRatio(ratioValue, SCratioValue);
        }

        /// <summary>
        /// Adds one "n Active Core" entry for each of the first eight big cores, taking the ratios
        /// from bytes of MSR_TURBO_RATIO_LIMIT. DefaultValue stays 0 here; GetRatio fills it
        /// afterwards through UpdateRangeValue.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint cpuMaxRatio = 0;
            uint cpuBaseMaxRatio = 0;
            uint cpu_big_core_cnt = 8;
            UInt64 systemProductId = 0;
            uint tmpRatio = 0;
            try
            {
                // At most eight entries are built, since the register holds eight ratio bytes.
                if (Layout.BigCoreCount > 8)
                    cpu_big_core_cnt = 8;
                else
                    cpu_big_core_cnt = Layout.BigCoreCount;

                // Read Turbo Limit Ratio of Cpu
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out systemProductId);

                //Get the MaxRatio...
                for (int iCpu = 0; iCpu < cpu_big_core_cnt; iCpu++)
                {
                    // Byte i holds the ratio for i + 1 active cores in this list.
                    tmpRatio = Convert.ToUInt32((systemProductId >> (iCpu * 8)) & 0xFF);
                    // A zero byte keeps the previous ratio: bytes 0x34, 0x00 give 52 for both
                    // entries, and a zero first byte gives 0.
                    if (tmpRatio > 0)
                        cpuMaxRatio = tmpRatio;

                    TuningConfigData configData = new TuningConfigData();
                    configData.ValueRanges.Add(new TuningValueRange
                    {
                        BaseValue = Layout.MinRatio,
                        Increment = (UInt32)DefaultIncrement.RatioLimits,
                        MaximumValue = 85,
                        Precision = (UInt32)DefaultPrecision.RatioLimits
                    });
                    // set AppId
                    if (iCpu < 6)
                        configData.ApplicationId = (UInt16)(APPID_CPU_1C + iCpu);
                    else if (iCpu >= 6 && iCpu < 8)
                        configData.ApplicationId = (UInt16)(APPID_CPU_7C + (iCpu - 6));
                    else
                        configData.ApplicationId = (UInt16)(APPID_CPU_9C + (iCpu - 8));

                    configData.Type = TuningConfigDataType.CpuCoreRatio;           // Enum for define data type.
                    configData.Title = string.Format("{0} Active Core", iCpu + 1);                    // The data title.
                    configData.DefaultValue = Convert.ToUInt32(cpuBaseMaxRatio);
                    configData.CurrentValue = Convert.ToUInt32(cpuMaxRatio);
                    configData.ActiveValue = Convert.ToUInt32(cpuMaxRatio);
                    configData.IsEditable = true;
                    pTunningConfigDatas.Add(configData);
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the turbo entries: the first entry's value becomes the all-core ratio for
        /// PERF_CTL, the per-core mailbox, the voltage command and HWP, and up to eight entries
        /// fill the bytes of MSR_TURBO_RATIO_LIMIT. A null list throws at Count; an empty list, a
        /// null mailbox or a failed Lock returns without writing.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 cpuRatio = 0;
            int atomRatioIndex = 0;
            UInt64 reg = 0;
            UInt64 affinity = 0;
            UInt64 ratioData = 0;
            bool hwpEnableStatus = false;
            Process pProcess = null;
            UInt64 fusedCpuRatio;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            if (pSaveTunningConfigDatas.Count == 0)
                return;

            if (null == m_overclockingMailboxManager)
                return;

            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                // The last entry is read as the small-core ratio and only decides the PERF_CTL
                // value below.
                atomRatioIndex = pSaveTunningConfigDatas.Count - 1;
                UInt64 atomCpuRatio = pSaveTunningConfigDatas[atomRatioIndex].CurrentValue;
                fusedCpuRatio = cpuRatio = pSaveTunningConfigDatas[0].CurrentValue;

                //set the max turbo for all available core...
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out reg);
                reg &= ~(ulong)0xFF00;

                // Below the default minimum CPU ratio, PERF_CTL bits 8-15 get 0xFF; otherwise they
                // get the first entry's ratio, e.g. 52 gives 0x3400.
                if (atomCpuRatio < (ulong)NorranoDefaultCpuRatio.MIN)
                {
                    //65280	=	0x0000FF00
                    reg |= 0xFF00;
                }
                else
                {
                    reg |= (cpuRatio << 8);
                }

                // Each thread gets the PERF_CTL write and a mailbox per-core write with the first
                // entry's ratio.
                for (int iCore = 0; iCore < ThreadCount; iCore++)
                {
                    // Set the affinity
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((ulong)1 << iCore);
                    // Write
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref reg);

                    // P0, P1
                    ratioData = 0;
                    ratioData |= OC_COMMAND_ID_MASK;
                    ratioData |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    ratioData |= cpuRatio;
                    m_overclockingMailboxManager.Write(ratioData);
                }

                // Read-modify-write keeps the bytes of cores not given in the list.
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out reg);

                //set the max turbo ratio to all P-cores...

                //do not apply the E-Core Ratio by MSR_TURBO_RATIO_LIMIT....
                for (int iCpu = 0; iCpu < CoreCount; iCpu++)
                {
                    // Stops after eight cores because the register has only eight ratio bytes,
                    // or at the end of the list, since entries are read by core index.
                    if (iCpu == 8 || iCpu >= pSaveTunningConfigDatas.Count)
                        break;
                    // Each byte is cleared before its new ratio is merged in; bytes of cores
                    // beyond the list length keep their current value.
                    reg &= ~(((UInt64)0xFF) << (8 * iCpu));
                    // The affinity variable is used here to collect the new bytes; entries 52, 52
                    // and 50 give 0x323434. It is set again by the HWP loop below.
                    affinity |= ((ulong)(pSaveTunningConfigDatas[iCpu].CurrentValue & 0xFF)) << (8 * iCpu);
                }

                reg |= affinity;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref reg);

                //Step 3 - write mailbox for update cpu plane 0 ratio
                // P1
                reg = 0;
                // Voltage command read, then write back with the low byte replaced by the first
                // entry's ratio.
                reg |= OC_COMMAND_ID_MASK | (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                m_overclockingMailboxManager.Write(reg);
                reg = 0;

                // P0, P1
                m_overclockingMailboxManager.Read(out reg);
                reg &= ~(ulong)0xFF;
                reg |= cpuRatio;
                reg |= OC_COMMAND_ID_MASK | (OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                m_overclockingMailboxManager.Write(reg);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out reg);
                if ((reg & 0x40) == 0x40)
                    hwpEnableStatus = true;

                pProcess = Process.GetCurrentProcess();
                reg = 0;
                // Unlike the other writers there is no PERF_CTL branch after this; PERF_CTL was
                // already set at the start.
                if (hwpEnableStatus)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out reg);
                    for (int CurCore = 0; CurCore < CoreCount; CurCore++)
                    {
                        affinity = FirstThreadAffinity(CurCore, Layout.BigCoreCount);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        reg &= ~(ulong)0xFFFF;
                        reg |= 0x232B; // default value...
                        NativeYccMethodWrapper.WriteMSR(HWP, ref reg);

                        reg &= ~(ulong)0xFFFF;
                        reg |= ((fusedCpuRatio << 8) | fusedCpuRatio);
                        NativeYccMethodWrapper.WriteMSR(HWP, ref reg);

                        // Hyper-Thread turning on
                        if (CoreCount != ThreadCount)
                        {
                            if (CurCore < Layout.BigCoreCount)
                            {
                                // Set the affinity
                                affinity = ((ulong)1) << (CurCore * 2 + 1);
                                pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                                reg &= ~(ulong)0xFFFF;
                                reg |= 0x232B; // default value...
                                NativeYccMethodWrapper.WriteMSR(HWP, ref reg);

                                reg &= ~(ulong)0xFFFF;
                                reg |= ((fusedCpuRatio << 8) | fusedCpuRatio);
                                NativeYccMethodWrapper.WriteMSR(HWP, ref reg);
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception)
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
        /// Applies one ratio as the turbo limit: PERF_CTL and per-core mailbox writes on every
        /// thread, then the D4 reply copied into MSR_TURBO_RATIO_LIMIT, the voltage command's ratio
        /// byte, and HWP or PERF_CTL. A ratio of 0 stands for 127. Affinity and lock are restored
        /// in finally.
        /// </summary>
        private void UpdateTurboRatio(uint ratioValue, int threadcount)
        {
            UInt64 pluginInfo = 0;
            int hyperCnt = 1;
            bool hwpEnableStatus = false;
            UInt64 ratioData = 0;
            Process pProcess = null;
            UInt64 affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                // Hyper Thread turn on
                if (ThreadCount > CoreCount)
                    hyperCnt = 2;

                // With 127 (0x7F) the PERF_CTL field becomes 0x7F00 and the per-core writes carry
                // 0x7F.
                if (ratioValue == 0)
                    ratioValue = 127;

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                ratioData &= ~(UInt64)0xFF00;
                ratioData |= (ratioValue << 8);

                for (int iCore = 0; iCore < ThreadCount; iCore++)
                {
                    // Set the affinity
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((ulong)1 << iCore);
                    // Write
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);

                    // P0, P1
                    pluginInfo = 0;
                    pluginInfo |= OC_COMMAND_ID_MASK;
                    pluginInfo |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    pluginInfo |= ratioValue;
                    m_overclockingMailboxManager.Write(pluginInfo);
                }

                // The D4 read is sent without a group index, and its whole reply is written as
                // MSR_TURBO_RATIO_LIMIT rather than a value built from ratioValue.
                pluginInfo = 0;
                pluginInfo |= OC_COMMAND_ID_MASK;
                pluginInfo |= (OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32);
                m_overclockingMailboxManager.Write(pluginInfo);

                // Read
                m_overclockingMailboxManager.Read(out pluginInfo);

                // Write
                ratioData = pluginInfo;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ratioData);

                // P1
                pluginInfo = 0;
                pluginInfo |= (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32) | OC_COMMAND_ID_MASK;
                m_overclockingMailboxManager.Write(pluginInfo);
                m_overclockingMailboxManager.Read(out pluginInfo);

                // P0, P1
                pluginInfo &= 0xFFFFFF00;
                // The voltage reply keeps bits 8-31, and its low byte takes the ratio.
                pluginInfo |= ratioValue;
                pluginInfo |= (OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32) | OC_COMMAND_ID_MASK;
                m_overclockingMailboxManager.Write(pluginInfo);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out ratioData);
                if ((ratioData & 0x40) == 0x40)
                    hwpEnableStatus = true;

                pProcess = Process.GetCurrentProcess();
                ratioData = 0;
                // With HWP each core gets 0x232B and then the ratio in both low bytes, e.g. 50
                // gives 0x3232, and with hyper-threading the big core's sibling thread gets the
                // same.
                if (hwpEnableStatus)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out ratioData);
                    for (int CurCore = 0; CurCore < CoreCount; CurCore++)
                    {
                        // set 0x824
                        // Set the affinity
                        affinity = FirstThreadAffinity(CurCore, Layout.BigCoreCount);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                        ratioData &= ~(ulong)0xFFFF;
                        ratioData |= 0x232B; // default value...
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        // set 0xff00
                        ratioData &= ~(ulong)0xFFFF;
                        ratioData |= ((ratioValue << 8) | ratioValue);
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        if (hyperCnt == 2 && CurCore < Layout.BigCoreCount)
                        {
                            // set 0x824
                            // Set the affinity
                            affinity = ((ulong)1) << (CurCore * hyperCnt + 1);
                            pProcess.ProcessorAffinity = (IntPtr)(long)affinity;

                            ratioData &= ~(ulong)0xFFFF;
                            ratioData |= 0x232B; // default value...
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                            // set 0xff00
                            ratioData &= ~(ulong)0xFFFF;
                            ratioData |= ((ratioValue << 8) | ratioValue);
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);
                        }
                    }
                }
                else
                {
                    // Without HWP, PERF_CTL bits 8-15 are set to 0xFF on every thread, replacing
                    // the ratio written at the start.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                    ratioData &= ~(UInt64)0xFF00;
                    ratioData |= 0xFF00;

                    for (int CurCore = 0; CurCore < ThreadCount; CurCore++)
                    {
                        affinity = ((ulong)1) << CurCore;
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);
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
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Takes bits 8-15 of MSR_PLATFORM_INFO; a register value of 0x0800 gives 8.
        /// </summary>
        private void RetrieveMinRatio(out UInt32 pCpuMinRatio)
        {
            UInt64 systemProductId = 0;
            pCpuMinRatio = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out systemProductId);

            // Get CPU Min Ratio
            systemProductId = systemProductId >> 8;
            systemProductId &= 0xFF;
            pCpuMinRatio = Convert.ToUInt32(systemProductId);
        }

        /// <summary>
        /// Copies range maximums and defaults from the setup table list (source) onto the
        /// MSR-derived list (destination), index by index. Null or empty lists leave everything
        /// unchanged.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            TuningConfigData pSource = null;
            TuningConfigData pDest = null;
            if (null == pSourceData || null == pDestinationData)
                return;

            if (pSourceData.Count == 0 || pDestinationData.Count == 0)
                return;

            // A shorter source is padded with its last entry until both lists have the same
            // length, so the index loop below stays in range.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData appendData = new TuningConfigData();
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    appendData = pSourceData[i - 1];  // get last one...
                    // The id branch follows the source count at the time, which grows by one with
                    // each append.
                    if (pSourceData.Count < 6)
                        appendData.ApplicationId += 1;
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                        appendData.ApplicationId = (ushort)(APPID_CPU_7C + (i - 7));
                    else
                        appendData.ApplicationId = (ushort)(APPID_CPU_9C + (i - 9));

                    pSourceData.Add(appendData);
                }
            }

            for (int i = 0; i < pDestinationData.Count; i++)
            {
                pSource = pSourceData[i];
                pDest = pDestinationData[i];

                pDest.ValueRanges[0].MaximumValue = pSource.ValueRanges[0].MaximumValue;
                // The first six entries take the table default; later entries use their own
                // current value as default.
                if (i < 6)
                    pDest.DefaultValue = pSource.DefaultValue;
                else
                    pDest.DefaultValue = pDest.CurrentValue;
            }
            return;
        }
        /// <summary>
        /// Adds one editable Ring Ratio entry whose default, current and active values all come
        /// from MSR_RING_RATIO_LIMIT, with the range taken from the default uncore ratio MIN and
        /// MAX.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 systemProductId = 0;
            UInt32 ringRatio = 0;

            try
            {
                TuningConfigData configData = new TuningConfigData();
                TuningValueRange valueRange = new TuningValueRange();

                configData.Type = TuningConfigDataType.Uncore;
                configData.IsUsingFormula = true;
                configData.IsEditable = true;
                configData.Unit = "";
                // Get Max Uncore Ratio
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out systemProductId);
                // Only the low 7 bits are used: a register value of 0x2A gives 42.
                ringRatio = Convert.ToUInt32((systemProductId & 0x7F));

                valueRange.BaseValue = (UInt32)NorranoDefaultUncoreRatio.MIN;
                valueRange.MaximumValue = (UInt32)NorranoDefaultUncoreRatio.MAX;
                valueRange.Precision = (UInt32)DefaultPrecision.RatioLimits;
                valueRange.Increment = (UInt32)DefaultIncrement.RatioLimits;
                configData.ValueRanges.Add(valueRange);
                configData.ApplicationId = (UInt16)TuningConfigDataApplicationId.UncoreRatioLimit;

                configData.Title = string.Format("Ring Ratio");
                configData.Hint = string.Format("{0} displayed for this element in the user interface", configData.Title);
                configData.IsAutoOption = false;

                configData.DefaultValue = ringRatio;
                configData.CurrentValue = ringRatio;
                configData.ActiveValue = ringRatio;
                pTunningConfigDatas.Add(configData);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Sets or clears bit 16 of MSR_IA32_MISC_ENABLES and writes it to every thread. The
        /// register is read once on the current thread, and the affinity is not restored, so the
        /// process stays pinned to the last thread.
        /// </summary>
        private void SwtichEIST_Status(Boolean bEnable)
        {
            UInt64 reg = 0;
            Process processAffinity;
            UInt64 affinity = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out reg);

            if (bEnable)
                reg |= 0x00010000;
            else
                reg &= ~(UInt64)0x00010000;

            processAffinity = Process.GetCurrentProcess();

            for (int iCore = 0; iCore < ThreadCount; iCore++)
            {
                affinity = (UInt64)1 << iCore;
                processAffinity.ProcessorAffinity = (IntPtr)(long)affinity;
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref reg);
            }
            return;
        }

        /// <summary>
        /// Sends a per-core read through the mailbox and reads the reply, but the result comes from
        /// CoreCount alone: any CoreCount above zero gives true.
        /// </summary>
        private Boolean Check_IsPerCoreSupport()
        {
            Boolean supportStatus = false;
            UInt64 result = 0;

            //CPU OC Mode "USER" MSR function check
            if (null == m_overclockingMailboxManager)
                m_overclockingMailboxManager = new OverclockingMailbox();
            supportStatus = false;

            // Write
            result = 0;
            result |= (OVERCLOCKING_PERCORE_COMMAND_READ << 32);
            result |= OC_COMMAND_ID_MASK;
            m_overclockingMailboxManager.Write(result);
            m_overclockingMailboxManager.Read(out result);
            Convert.ToUInt16(result & 0xFF);

            if (CoreCount > 0)
                supportStatus = true;

            return supportStatus;
        }

        /// <summary>
        /// Makes a power plan active when it is not already; returns true when it was already
        /// active, the SetActive result otherwise, and false when an exception occurs. Callers
        /// ignore the result.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance(int mode)
        {
            bool retStatus = false;
            PowerPolicyManagement pPowerPolicy = null;
            PowerPlans newPowerPolicy;
            // The automatic mode (0) selects Balanced; every other value selects High Performance.
            if (mode == (int)PowerPolicyMode.Automatic)
                newPowerPolicy = PowerPlans.Balanced;
            else
                newPowerPolicy = PowerPlans.HighPerformance;

            try
            {
                pPowerPolicy = new PowerPolicyManagement();
                // When the plan is already active, SetActive is skipped.
                if (pPowerPolicy.IsActive(newPowerPolicy))
                {
                    retStatus = true;
                    return retStatus;
                }
                retStatus = pPowerPolicy.SetActive(newPowerPolicy);
            }
            catch
            {
                retStatus = false;
            }
            return retStatus;
        }

        /// <summary>
        /// Passes the core count and the highest requested ratio to
        /// ProcessorFrequencyPowerManagement.Instance.Setup. Returns false instead of throwing when
        /// the setup fails.
        /// </summary>
        private bool OptimizePowerSetting(UInt32 sourceMaxCoreRatio)
        {
            bool retStatus = false;
            UInt32 coreCount = 0;
            UInt32 threadCount = 0;
            try
            {
                // When CoreCount is 0 the count is read through
                // ProcessorInterpretor.GetCoreThreadCountFromMsr; the thread count from that call
                // is not used.
                if (CoreCount > 0)
                    coreCount = CoreCount;
                else
                    ProcessorInterpretor.GetCoreThreadCountFromMsr(out coreCount, out threadCount);
                retStatus = ProcessorFrequencyPowerManagement.Instance.Setup(Convert.ToUInt32(coreCount), sourceMaxCoreRatio);
                return retStatus;
            }
            catch
            {
                retStatus = false;
                return retStatus;
            }
        }

        /// <summary>
        /// Counts big and small cores from which high bytes of the ratio-limit registers are
        /// non-zero. Returns false only when both counts are 0.
        /// </summary>
        private bool CheckCoreCount(out UInt32 pCupBigCores, out UInt32 pCupSmallCores)
        {
            bool retStatus = false;
            ulong reg = 0;

            pCupBigCores = 0;
            pCupSmallCores = 0;

            // Read Turbo Limit Ratio of Cpu
            NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out reg);

            // Checks bytes 7, 5 and 3 for 8, 6 and 4 cores: if byte 7 is zero and byte 5 is
            // non-zero, the count is 6; if all three are zero it is 0.
            for (int pCpu = 8; pCpu > 2; pCpu-=2)
            {
                // Get 1core ~ 8core
                if (Convert.ToInt32((reg >> (8 * (pCpu - 1))) & 0xFF) != 0)
                {
                    pCupBigCores = Convert.ToUInt32(pCpu);
                    break;
                }
            }

            // With core isolation on, smallCoreCount becomes 1 and MSR_ATOM_RATIO_LIMIT is not
            // read, so the scan below runs over the turbo ratio value still held in reg.
            if (IsCoreIsolationIsEnabled())
            {
                smallCoreCount = 1;
            }
            else
            {
                // Read Atom Ratio Limit of Cpu
                NativeYccMethodWrapper.ReadMSR(MSR_ATOM_RATIO_LIMIT, out reg);
            }

            // Checks bytes 7 down to 2 one by one: non-zero bytes 0-3 with bytes 4-7 zero give 4,
            // and fewer than three non-zero low bytes give 0.
            for (int pCpu = 8; pCpu > 2; pCpu--)
            {
                if (Convert.ToInt32((reg >> (8 * (pCpu - 1))) & 0xFF) != 0)
                {
                    pCupSmallCores = Convert.ToUInt32(pCpu);
                    break;
                }
            }

            if (pCupBigCores == 0 && pCupSmallCores == 0)
                retStatus = false;
            else
                retStatus = true;

            return retStatus;
        }

        /// <summary>
        /// Like the other UpdateTurboRatio, but PERF_CTL is first set to 0xFF, and
        /// MSR_TURBO_RATIO_LIMIT is built from ratioValue rather than from a D4 read. A ratio of 0
        /// stands for 127.
        /// </summary>
        private void UpdateTurboRatio(uint ratioValue, uint SCratioValue)
        {
            UInt64 pluginInfo = 0;
            int hyperCnt = 1;
            bool hwpEnableStatus = false;
            UInt64 ratioData = 0;
            Process pProcess = null;
            UInt64 affinity = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                if (!m_overclockingMailboxManager.Lock(false))
                    return;

                // Hyper Thread turn on
                if (ThreadCount > CoreCount)
                    hyperCnt = 2;

                if (ratioValue == 0)
                    ratioValue = 127;

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                ratioData &= ~(UInt64)0xFF00;
                ratioData |= 0xFF00;

                for (int iCore = 0; iCore < ThreadCount; iCore++)
                {
                    // Set the affinity
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((ulong)1 << iCore);
                    // Write
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);

                    // P0, P1
                    pluginInfo = 0;
                    pluginInfo |= OC_COMMAND_ID_MASK;
                    pluginInfo |= (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);
                    pluginInfo |= ratioValue;
                    m_overclockingMailboxManager.Write(pluginInfo);
                }

                // The ratio fills byte i for each core below CoreCount; 50 with 4 cores gives
                // 0x32323232.
                ratioData = ratioValue;
                for (int iCpu = 0; iCpu < CoreCount; iCpu++)
                    ratioData |= Convert.ToUInt64(ratioValue) << (8 * (iCpu));

                // P-Core Ratio...
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ratioData);

                // P1
                pluginInfo = 0;
                pluginInfo |= (OVERCLOCKING_VOLTAGE_COMMAND_READ << 32);
                pluginInfo |= OC_COMMAND_ID_MASK;
                m_overclockingMailboxManager.Write(pluginInfo);

                // P0, P1
                m_overclockingMailboxManager.Read(out pluginInfo);
                pluginInfo &= 0xFFFFFF00;
                pluginInfo |= ratioValue;
                pluginInfo |= (OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32);
                pluginInfo |= OC_COMMAND_ID_MASK;
                m_overclockingMailboxManager.Write(pluginInfo);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out ratioData);
                if ((ratioData & 0x40) == 0x40)
                    hwpEnableStatus = true;

                pProcess = Process.GetCurrentProcess();
                ratioData = 0;
                if (hwpEnableStatus)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out ratioData);

                    for (int CurCore = 0; CurCore < CoreCount; CurCore++)
                    {
                        // Set the affinity
                        affinity = FirstThreadAffinity(CurCore, Layout.BigCoreCount);
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        ratioData &= ~(ulong)0xFFFF;
                        ratioData |= 0x232B; // default value...
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        ratioData &= ~(ulong)0xFFFF;
                        ratioData |= ((ratioValue << 8) | ratioValue);
                        NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                        // Hyper-Thread turning on
                        if (hyperCnt == 2 && CurCore < Layout.BigCoreCount)
                        {
                            // Set the affinity
                            ulong per_core_affinity = ((ulong)1) << (CurCore * hyperCnt + 1);
                            pProcess.ProcessorAffinity = (IntPtr)(long)per_core_affinity;

                            ratioData &= ~(ulong)0xFFFF;
                            ratioData |= 0x232B; // default value...
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);

                            ratioData &= ~(ulong)0xFFFF;
                            ratioData |= ((ratioValue << 8) | ratioValue);
                            NativeYccMethodWrapper.WriteMSR(HWP, ref ratioData);
                        }
                    }
                }
                else
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ratioData);
                    ratioData &= ~(UInt64)0xFF00;
                    ratioData |= 0xFF00;

                    for (int CurCore = 0; CurCore < ThreadCount; CurCore++)
                    {
                        affinity = ((ulong)1) << CurCore;
                        pProcess.ProcessorAffinity = (IntPtr)(long)affinity;
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ratioData);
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
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reads the DWORD "Enabled" under REG_COREISOLATION_KEY in HKEY_LOCAL_MACHINE: a missing
        /// key or a failed read gives false, and any non-zero value gives true.
        /// </summary>
        private bool IsCoreIsolationIsEnabled()
        {
            bool isEnabled = false;
            RegistryKeyHandle registryHandle = new RegistryKeyHandle(RegistryView.Default);
            string subKey = REG_COREISOLATION_KEY;
            string valueName = "Enabled";
            UInt32 enabledValue = 0;

            if (!registryHandle.IsSubkeyExist(RegistryHive.LocalMachine, subKey))
                return isEnabled;

            try
            {
                registryHandle.ReadDwordValue(RegistryHive.LocalMachine, subKey, valueName, out enabledValue);
                isEnabled = enabledValue != 0;
            }
            catch (Exception)
            {
                isEnabled = false;
            }
            return isEnabled;
        }
    }
}
