/*
 * Reads and writes processor ratio limits through model-specific registers and a locked
 * overclocking mailbox, and presents them as TuningConfigData lists for editing. The constructor
 * must run first: it probes per-core support, derives big and small core counts and the minimum
 * ratio into Layout, and fills CoreType, which the per-core writers index later. GetRatio builds
 * turbo-limit items, merges ranges from the easy-setup table, then either appends per-core items
 * or locks everything. The SetRatio overloads choose a power plan, call OptimizePowerSetting, then
 * take the per-core path or the turbo-limit path. The methods behind the public entry points pin
 * the process to single processors, save the affinity first and restore it in a finally block.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

using Norrano.Processor;
using Microsoft.Win32;
using Norrano.VeldeNo.Common;
using Norrano.WinRegistry;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.PowerManagement.Policy;
using static Norrano.Win32.YCC.NativeYccMethodWrapper;

namespace
Norrano.VeldeNo.Processor.Intel.Ratio
{
    internal class IntelCpuRatioArrowlake : IntelCpuRatioSkylakeX
    {
        /// <summary>
        /// Capability constant; nothing in this class reads it.
        /// </summary>
        private const ulong PERCORE_RATIO_LIMIT_CAPABILITY = 2;
        #region Overclocking Mod
        // Voltage
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        /// <summary>
        /// The mailbox command constants are shifted left by 32 before use, so they occupy bits
        /// 32..39 of the 64-bit mailbox word, next to the start flag in bit 63.
        /// </summary>
        private const ulong OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        // Per Core Ratio
        private const ulong OVERCLOCKING_PERCORE_D4_COMMAND_READ = 0x02;
        /// <summary>
        /// Per-core read and write commands. A read returns the current per-core ratio in the low
        /// byte of the reply, and a write carries the new ratio in the low byte.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x1C;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x1D;

        #endregion

        #region Read/Write MSR address
        /// <summary>
        /// Bit 6 (0x40) of this register is the only part read here; when set, the HWP path is used
        /// instead of the performance-control path.
        /// </summary>
        private const uint MISC_PWR_MGMT = 0x1AA;
        /// <summary>
        /// Only the low two bytes of this register are rewritten: the same ratio goes into byte 0
        /// and byte 1, as in 0x3030 for ratio 0x30.
        /// </summary>
        private const uint HWP = 0x774;
        #endregion MSR address

        #region IA Cores AppId
        // IA Non-Overclock cores
        private const byte APPID_CPU_1C = 0x03;
        /// <summary>
        /// Application IDs 0x03..0x08 are the ones RetrieveTurboRatioLimitMsr assigns to turbo
        /// bytes 0..5 (i + 0x03), and 0x1C and 0x1D are the ones it assigns to bytes 6 and 7 (i +
        /// 0x16).
        /// </summary>
        private const byte APPID_CPU_2C = 0x04;
        private const byte APPID_CPU_3C = 0x05;
        private const byte APPID_CPU_4C = 0x06;
        private const byte APPID_CPU_5C = 0x07;
        private const byte APPID_CPU_6C = 0x08;
        private const byte APPID_CPU_7C = 0x1C;
        private const byte APPID_CPU_8C = 0x1D;

        // IA Overclock cores
        private const byte APPID_CPU_9C = 0x27;
        /// <summary>
        /// APPID_CPU_9C is the threshold in SetRatio: lower IDs go to the turbo-limit list, IDs
        /// from 0x27 up (including per-core IDs 0x40+ and 0x60) go to the per-core list.
        /// </summary>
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
        #endregion //  IA Cores AppId

        /// <summary>
        /// Registry path checked by IsCoreIsolationIsEnabled; its DWORD value named Enabled decides
        /// whether the small-core item is editable and how CheckCoreCount proceeds.
        /// </summary>
        private const string REG_COREISOLATION_KEY = @"SYSTEM\\CurrentControlSet\\Control\\DeviceGuard\\Scenarios\\HypervisorEnforcedCodeIntegrity";
        #region Constructors
        /// <summary>
        /// Chains to the table-manager constructor with null; GetRatio later falls back to
        /// EasySetupTableManagement.Instance when the manager is null.
        /// </summary>
        public IntelCpuRatioArrowlake()
            : this(null)
        {
        }

        /// <summary>
        /// Every step here reads hardware, so constructing the object touches registers and the
        /// mailbox. Order matters: CoreType must exist before SortingPCore, and Layout must be set
        /// before its IsMultiThread flag is read.
        /// </summary>
        public IntelCpuRatioArrowlake(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            uint BigCores = 0;
            uint SmallCores = 0;
            uint CoreRatio = 0;
            IsPerCoreSupported = false;
            this.CoreType = new List<uint>();
            // The mailbox must exist before Check_IsPerCoreSupport and every later mailbox call;
            // the base constructor may already have created one.
            if (this.m_overclockingMailboxManager == null)
            {
                this.m_overclockingMailboxManager = new OverclockingMailbox();
            }
            // Per-core support decides, for the life of the object, whether GetRatio adds per-core
            // items and which write path the SetRatio overloads use.
            IsPerCoreSupported = Check_IsPerCoreSupport();
            CheckCoreCount(out BigCores, out SmallCores);
            // The minimum ratio becomes BaseValue of every turbo-limit item's range in
            // RetrieveTurboRatioLimitMsr.
            this.RetrieveMinRatio(out CoreRatio);
            this.Layout = new IntelCpuCoreInfo { BigCoreCount = BigCores, SmallCoreCount = SmallCores, MinRatio = CoreRatio };
            // More threads than cores is taken to mean two threads per core; for example 16
            // threads over 8 cores gives true.
            Layout.IsMultiThread = (ThreadCount > CoreCount) ? true : false;
            // Builds CoreType with one entry per core when multithreaded, per thread otherwise;
            // WriteOcMailBoxPerCoreRatio indexes it by core.
            SortingPCore(Layout.IsMultiThread);
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Filled once by the constructor; BigCoreCount and SmallCoreCount bound the read and write
        /// loops, and IsMultiThread decides how CoreType is stepped.
        /// </summary>
        public IntelCpuCoreInfo Layout { get; set; }
        /// <summary>
        /// Values are 2, 1 or 0, as recorded by SortingPCore from the processor core type query; 0
        /// marks a processor that is never written.
        /// </summary>
        public List<UInt32> CoreType { get; set; }


        #endregion // Properties

        #region Public Functions
        /// <summary>
        /// Builds the ratio list in place. The list is cleared first, so it ends up holding
        /// turbo-limit items, followed by per-core items when per-core control is supported.
        /// </summary>
        public override void
        GetRatio(
            ref List<TuningConfigData> pTunningConfigDatas
        )
        {
            List<TuningConfigData> EasyFuntionConfig = null;
            if (pTunningConfigDatas == null)
                return;

            // Existing entries are discarded; a null list returns without change, while an empty
            // one is filled.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
            // Adds up to eight turbo-limit items, one per register byte, with DefaultValue 0 that
            // UpdateRangeValue overwrites below.
            RetrieveTurboRatioLimitMsr(
                ref pTunningConfigDatas
                );
            if (this.m_easySetupMgr == null)
            {
                this.m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            EasyFuntionConfig = new List<TuningConfigData>();
            // The table data supplies the maximum values and, for the first six items, the default
            // values copied into the hardware-derived list.
            this.m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref EasyFuntionConfig);

            this.UpdateRangeValue(ref EasyFuntionConfig, ref pTunningConfigDatas);

            // With per-core support, per-core items are appended after the turbo items and all
            // stay editable; otherwise every turbo item is made read-only, so the user cannot edit
            // limits this class will not apply per core.
            if(IsPerCoreSupported)
            {
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
            else
            {
                for(int i = 0; i < pTunningConfigDatas.Count; i ++)
                {
                    pTunningConfigDatas[i].IsEditable = false;
                }
            }
        }

        /// <summary>
        /// Splits the saved items by application ID and applies one group: per-core items when
        /// per-core control is supported and any exist, otherwise the turbo-limit items.
        /// bRebootSystem is set false on every path.
        /// </summary>
        public override void
        SetRatio(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas,
            out bool bRebootSystem
        )
        {
            List<SaveTunningConfigData> BigCoreConfig = null;
            List<SaveTunningConfigData> PcoreConfig = null;
            uint maxCPURatioForPower = 0;
            bRebootSystem = false;
            // A null or empty list returns before any power plan change or hardware access.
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
                // Mode 1 selects the maximum-performance plan before any ratio is written; its
                // result is not checked.
                ChangePowerPolicy2HighPerformance(1);
                BigCoreConfig = new List<SaveTunningConfigData>();
                PcoreConfig = new List<SaveTunningConfigData>();
                foreach (SaveTunningConfigData tunningData in pSaveTunningConfigDatas)
                {
                    // Turbo-limit IDs (0x03..0x08, 0x1C, 0x1D) fall below 0x27; per-core IDs 0x40
                    // + core and the small-core ID 0x60 are above it.
                    if (tunningData.ApplicationId < APPID_CPU_9C)
                    {
                        BigCoreConfig.Add(tunningData);
                    }
                    else
                    {
                        PcoreConfig.Add(tunningData);
                    }
                }
                if (IsPerCoreSupported && PcoreConfig.Count > 0)
                {
                    // The highest requested per-core ratio sizes the power setup; for values 0x2E,
                    // 0x34 and 0x28 it passes 0x34.
                    maxCPURatioForPower = PcoreConfig.Max(r => r.CurrentValue);
                    OptimizePowerSetting(maxCPURatioForPower);
                    UpdatePerCoreRatioLimitMsr(
                        ref PcoreConfig
                    );
                }
                else
                {
                    // Taken when per-core control is unsupported or no per-core items were saved,
                    // even if BigCoreConfig is empty.
                    UpdateTurboRatioLimitMsr(
                        ref BigCoreConfig
                        );
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one ratio to all cores. Zero selects the power-efficiency plan and is passed on
        /// to the writers, which turn it into their own defaults (0x30 on the per-core path, 0x7F
        /// on the turbo path).
        /// </summary>
        public override void
        SetRatio(
            uint ratioValue,
            int threadcount,
            out bool bRebootSystem
        )
        {
            bRebootSystem = false;

            try
            {
                if (ratioValue == 0)
                {
                    this.ChangePowerPolicy2HighPerformance(0);
                }
                else
                {
                    this.ChangePowerPolicy2HighPerformance(1);
                    // Force power policy to be maximum ratio
                }

                // Runs with the raw value, including 0, before any register is written.
                OptimizePowerSetting(ratioValue);

                // The per-core path writes mailbox per-core ratios and an eight-byte turbo limit;
                // the other path writes per-thread mailbox ratios and copies the D4 reply into the
                // turbo limit.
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
                bRebootSystem = false;
                return;
            }
        }

        /// <summary>
        /// Same plan selection as the (uint, int) overload, but it always takes the turbo path and
        /// passes both ratios to the two-ratio UpdateTurboRatio.
        /// </summary>
        public override void
        SetRatio(
uint ratioValue,
uint SCratioValue,
out bool bRebootSystem
)
        {

            // bRebootSystem stays false whether the writes succeed or throw.
            bRebootSystem = false;

            try
            {
                if (ratioValue == 0)
                {
                    this.ChangePowerPolicy2HighPerformance(0);
                }
                else
                {
                    this.ChangePowerPolicy2HighPerformance(1);
                    // Force power policy to be maximum ratio
                }

                // Zero is passed through here as well; the turbo writer replaces a zero ratio with
                // 0x7F.
                OptimizePowerSetting(ratioValue);
                UpdateTurboRatioLimitMsr(ratioValue, SCratioValue);
            }
            catch
            {
                bRebootSystem = false;
                return;
            }
        }

        /// <summary>
        /// Adds one ring-ratio item to the caller's list without clearing it first.
        /// </summary>
        public override void
        GetUncoreRatio(
            ref List<TuningConfigData> pTunningConfigDatas
            )
        {
            RetrieveUncorRatio(
                ref pTunningConfigDatas
                );
        }

        /// <summary>
        /// Uses the first item whose ID is 0x04000 and type is Uncore, the pair RetrieveUncorRatio
        /// produces; other items are ignored.
        /// </summary>
        public override void
        SetUncoreRatio(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas
        )
        {
            uint UncoreRatio = 0;
            bool bIsUncorRatio = false;

            // A null list throws here, since foreach reads its enumerator; an empty list or one
            // without a match returns without any write.
            foreach (SaveTunningConfigData tunningData in pSaveTunningConfigDatas)
            {
                if (tunningData.ApplicationId == 0x04000 && tunningData.Type == TuningConfigDataType.Uncore)
                {
                    bIsUncorRatio = true;
                    UncoreRatio = tunningData.CurrentValue;
                    break;
                }
            }
            if (!bIsUncorRatio)
                return;

            // Only CurrentValue of the matched item is written; its range is not checked here.
            UpdateUncorRatioOCMailBox(UncoreRatio);
        }

        public override void
        SetUncoreRatio(
            uint newUncoreRatio
            )
        {
            UpdateUncorRatioOCMailBox(
                newUncoreRatio
                );
        }
        /// <summary>
        /// Appends per-core items to the caller's list; unlike GetRatio it neither clears the list
        /// nor checks per-core support.
        /// </summary>
        public override void
        GetPerCoresRatio(
            ref List<TuningConfigData> pTunningConfigDatas
        )
        {
            RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Writes the items straight through the per-core path, without the power plan change and
        /// power setup that SetRatio performs.
        /// </summary>
        public override void
        SetPerCoresRatio(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas
            )
        {
            UpdatePerCoreRatioLimitMsr(
                ref pSaveTunningConfigDatas
                );
        }

        #endregion // Public Functions

        #region Private Functions
        /// <summary>
        /// Adds one item per big core, then a single shared item for all small cores when any
        /// exist. Each read pins the process to one processor, so the original affinity is restored
        /// in finally.
        /// </summary>
        protected override void
        RetrievePerCoreRatioLimit(
            ref List<TuningConfigData> pTunningConfigDatas
        )
        {
            int iPerCoreRatio = 0;
            int iPerCoreD4Ratio = 0;
            int iAtomRatio = 0;
            int iAtomD4Ratio = 0;

            // The initial 8 is replaced by Layout.BigCoreCount before the loop.
            uint CpuCoreCount = 8;

            bool bInCoreIsolation = false;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                CpuCoreCount = Layout.BigCoreCount;

                for (int i = 0; i < CpuCoreCount; i++)
                {
                    // On lock failure this leaves ratio 0 and D4 35, and after an exception both
                    // are 0, so the fallback below still yields an item.
                    this.RetrievePerCoreRatioLimitMsr(i, out iPerCoreRatio, out iPerCoreD4Ratio);
                    TuningConfigData item = new TuningConfigData();
                    item.ValueRanges.Add(new TuningValueRange { BaseValue = 0x08, Increment = 0x01, MaximumValue = 0x55, Precision = 0x01 });

                    // A current ratio at or above the range maximum (0x55), or 0, is replaced by
                    // the D4 value; for example a reading of 0 with D4 0x2A gives CurrentValue
                    // 0x2A.
                    if (iPerCoreRatio >= item.ValueRanges[0].MaximumValue || (iPerCoreRatio == 0))
                    {
                        iPerCoreRatio = iPerCoreD4Ratio;
                    }
                    // Big core i gets ID 0x40 + i, so core 3 is 0x43; all of these are above the
                    // SetRatio split threshold.
                    item.ApplicationId = 0x40 + i;
                    item.Type = TuningConfigDataType.CpuCoreRatio;
                    item.Title = string.Format("Active Core {0}", i);
                    item.DefaultValue = Convert.ToUInt32(iPerCoreD4Ratio);
                    item.CurrentValue = Convert.ToUInt32(iPerCoreRatio);
                    item.ActiveValue = Convert.ToUInt32(iPerCoreRatio);
                    item.IsEditable = true;
                    pTunningConfigDatas.Add(item);
                }

                //if Atom Core exist
                if (Layout.SmallCoreCount > 0)
                {
                    CpuCoreCount = Layout.SmallCoreCount;
                    
                    // Read once for the small-core item; with isolation on the item is shown but
                    // not editable.
                    bInCoreIsolation = IsCoreIsolationIsEnabled();

                    // One pass only: all small cores share one item, read through group 0, byte 0.
                    for (int i = 0; i < 1; i++)
                    {
                        this.RetrieveAtomRatioLimitMsr(i, out iAtomRatio, out iAtomD4Ratio);
                        TuningConfigData item = new TuningConfigData();
                        item.ValueRanges.Add(new TuningValueRange { BaseValue = 0x08, Increment = 0x01, MaximumValue = 0x55, Precision = 0x01 });

                        // The range floor drops to the D4 value when that is below 8, so the
                        // default never falls outside the range.
                        if (item.ValueRanges[0].BaseValue > (uint)iAtomD4Ratio)
                        {
                            item.ValueRanges[0].BaseValue = (uint)iAtomD4Ratio;
                        }
                        if (iAtomRatio >= item.ValueRanges[0].MaximumValue || (iAtomRatio == 0))
                        {
                            iAtomRatio = iAtomD4Ratio;
                        }

                        // ID 0x60; WriteMsrTurboRatioLimit detects the small-core entry by this
                        // value (96) in the last list position.
                        item.ApplicationId = 0x60 + i;
                        item.Type = TuningConfigDataType.CpuCoreRatio;
                        item.Title = string.Format("{0} {1}", "Atom", "Cores");
                        item.DefaultValue = Convert.ToUInt32(iAtomD4Ratio);
                        item.CurrentValue = Convert.ToUInt32(iAtomRatio);
                        item.ActiveValue = Convert.ToUInt32(iAtomRatio);
                        if (bInCoreIsolation == true)
                        {
                            item.IsEditable = false;
                        }
                        else
                        {
                            item.IsEditable = true;
                        }
                        pTunningConfigDatas.Add(item);
                    }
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
            return;
        }


        /// <summary>
        /// Returns the D4 ratio and current per-core ratio of one big core through the mailbox
        /// while the process is pinned to that core's first thread. A failed lock returns ratio 0
        /// and D4 35; an exception returns both as 0.
        /// </summary>
        protected override void
        RetrievePerCoreRatioLimitMsr(
            int CoreNumber,
            out int iPerCoreRatio,
            out int iPerCoreD4Ratio
        )
        {
            UInt64 u64RegValue = 0;
            iPerCoreRatio = 0;
            iPerCoreD4Ratio = 35;   //Make sure D4 ratio is 35.

            int hTCount = 1;
            int byte_index = 0;
            int byte_Shift = 0;
            UInt64 ulCore = 0;
            try
            {
                // Lock(false) is tried once; if it fails no command is sent and the out values
                // keep their defaults.
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                // With two threads per core, the core's first thread sits at an even processor
                // index.
                if (ThreadCount > CoreCount)
                {
                    hTCount = 2;
                }

                System.Diagnostics.Process currentProcess = Process.GetCurrentProcess();
                if (CoreNumber > 0)
                {
                    // Multiplication binds before the shift, so core 3 with two threads per core
                    // gives 1 << 6, processor 6.
                    ulCore = 1ul << CoreNumber * hTCount;
                }
                else
                {
                    ulCore = 1;
                }
                // The affinity set here is not restored in this method; RetrievePerCoreRatioLimit
                // restores it once every core has been read.
                currentProcess.ProcessorAffinity = (IntPtr)ulCore;

                // Each D4 reply carries four cores, one byte each: core 5 reads group 1 and takes
                // bits 8..15 of the reply.
                byte_index = CoreNumber / 4;
                byte_Shift = CoreNumber % 4;

                u64RegValue = 0;
                u64RegValue |= (UInt64)0x1 << 63;
                // 1 << 33 equals OVERCLOCKING_PERCORE_D4_COMMAND_READ (0x02) shifted by 32, so
                // this is the D4 read command; the group index goes into bits 40 and up, and bit
                // 63 starts the command.
                u64RegValue |= ((UInt64)0x1 << 33);
                u64RegValue |= Convert.ToUInt64(byte_index) << 40;

                // Write then Read is the mailbox round trip; the reply replaces u64RegValue.
                m_overclockingMailboxManager.Write(u64RegValue);
                m_overclockingMailboxManager.Read(out u64RegValue);

                // Per core ratio D4
                iPerCoreD4Ratio = iPerCoreD4Ratio = Convert.ToInt32(u64RegValue >> (byte_Shift * 8) & 0xff);

                // Current per core ratio of the processor this thread runs on
                u64RegValue = 0;
                // 0x1C << 32 with bit 63 gives 0x8000001C00000000; the reply's low byte is the
                // ratio of the processor the process is pinned to.
                u64RegValue |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
                u64RegValue |= (UInt64)0x1 << 63;
                m_overclockingMailboxManager.Write(u64RegValue);
                m_overclockingMailboxManager.Read(out u64RegValue);
                iPerCoreRatio = Convert.ToInt32(u64RegValue & 0xff);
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
                // Unlock runs on every path that enters the try, including the early return after
                // a failed Lock.
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reads the small-core D4 ratio through the mailbox without pinning the process. Defaults
        /// are ratio 0 and D4 30; an exception returns both as 0.
        /// </summary>
        private void
        RetrieveAtomRatioLimitMsr(
            int CoreNumber,
            out int iAtomRatio,
            out int iAtomD4Ratio
        )
        {
            iAtomRatio = 0;
            iAtomD4Ratio = 30;
            int byte_index = 0;
            int byte_Shift = 0;
            UInt64 u64RegValue = 0;
            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }
                // With no small cores no command is sent and D4 stays 30.
                if(Layout.SmallCoreCount == 0) 
                {
                    return;
                }

                byte_index = CoreNumber / 4;
                byte_Shift = CoreNumber % 4;

                u64RegValue = 0;
                u64RegValue |= ((UInt64)0x01 << 63);
                u64RegValue |= ((UInt64)0x01 << 33);
                u64RegValue |= Convert.ToUInt64(byte_index) << 40;
                // Same D4 read and grouping as the big-core request, plus bit 48, which is the
                // only difference between the two requests.
                u64RegValue |= (UInt64)0x01 << 48;

                m_overclockingMailboxManager.Write(u64RegValue);
                m_overclockingMailboxManager.Read(out u64RegValue);
                // Core 0 gives shift 0, so the low byte of the reply is the D4 ratio.
                iAtomD4Ratio = Convert.ToInt32(u64RegValue >> (byte_Shift * 8) & 0xff);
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
        /// Applies saved per-core items in three steps, in this order: mailbox per-core ratios on
        /// each processor, the turbo ratio limit registers, then the performance-control ratio
        /// field on every processor.
        /// </summary>
        protected override void
        UpdatePerCoreRatioLimitMsr(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas
        )
        {
            System.Diagnostics.Process currentProcess = null;
            // Starts at 0x30, so the big-core turbo bytes never go below 0x30 even when every
            // saved ratio is lower.
            UInt64 maxCpuRatio = 0x30;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            if(pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0) 
            {
                return;
            }
            // Only IDs below 0x60 count, which keeps the small-core entry out; values 0x2E, 0x34
            // and a small-core 0x40 give 0x34.
            foreach(SaveTunningConfigData units in pSaveTunningConfigDatas) 
            {    
                // Retrieve BIG core ratio for chagning power policy
                if(units.ApplicationId < 0x60 && units.CurrentValue > maxCpuRatio)
                {
                    maxCpuRatio = units.CurrentValue;
                }
            }

            try
            {
                currentProcess = Process.GetCurrentProcess();

                // The same process object is passed to all three writers so they pin the same
                // process; any exception propagates after affinity is restored.
                WriteOcMailBoxPerCoreRatio(currentProcess, ref pSaveTunningConfigDatas);
                WriteMsrTurboRatioLimit(currentProcess, maxCpuRatio, ref pSaveTunningConfigDatas);
                WriteMsrIA32PerfCtrl(currentProcess);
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
        /// For each core that has a nonzero CoreType, reads its current per-core word, replaces the
        /// ratio byte with the saved value and writes it back, while pinned to that core's
        /// processor.
        /// </summary>
        private void
        WriteOcMailBoxPerCoreRatio(
            Process currentProcess,
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas
        )
        {
            UInt64 u64MsrValue = 0;
            UInt64 u64ReadCommand = 0;
            UInt64 ulCore = 1;
            Process procShed = null;

            uint threadCount = 0;
            int iParseIndex = 0;
            uint SetRatioValue = 0;

            // Null or empty input, or no mailbox, returns before locking.
            if(pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if (m_overclockingMailboxManager == null)
            {
                return;
            }

            // When assigned processor thread to a single processor then write MSR, the new value
            // will apply on that processor
            if (currentProcess != null)
            {
                procShed = currentProcess;
            }
            else
            {
                procShed = Process.GetCurrentProcess();
            }

            try
            {
                // A failed lock returns without writing any core; the finally block still calls
                // Unlock.
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                ulCore = 1;
                u64ReadCommand = 0;
                u64ReadCommand |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
                u64ReadCommand |= ((UInt64)0x1 << 63);

                threadCount = ThreadCount;

                // The loop runs over thread indices so pinning matches processor numbering; core
                // indices come from dividing by 2 when multithreaded.
                for (int i = 0; i < threadCount; i++)
                {
                    // CoreType holds one entry per core, so only the first thread of each core is
                    // visited when multithreading.
                    if (Layout.IsMultiThread && (i % 2) != 0)
                    {
                        continue;
                    }
                    int iCoreIndex = Layout.IsMultiThread ? i / 2 : i;
                    // Every processor will retrieve the OC MSR in its own mode.
                    if (i < 31)
                    {
                        // Indices 31 and above are all pinned to processor 30.
                        ulCore = (ulong)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }
                    else
                    {
                        ulCore = (ulong)1 << 30;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }

                    SetRatioValue = 0;

                    // CoreType comes from SortingPCore and has one entry per core, or per thread
                    // pair when multithreading is on. It is indexed here by core.
                    switch (CoreType[iCoreIndex])
                    {
                        case 0x1:
                            // Every type-1 processor takes its value from the entry at position
                            // Layout.BigCoreCount, which is the single small-core entry after the
                            // big-core list. Type-2 processors take the per-core entries in order.
                            SetRatioValue = pSaveTunningConfigDatas[(int)Layout.BigCoreCount].CurrentValue;
                            break;
                        case 0x2:
                            // Type-2 cores consume entries 0, 1, 2 and so on in processor order,
                            // so the list must hold at least as many entries as there are type-2
                            // cores, or the indexer throws and the exception propagates.
                            SetRatioValue = pSaveTunningConfigDatas[iParseIndex].CurrentValue;
                            iParseIndex += 1;
                            break;
                    }


                    if(CoreType[iCoreIndex] != 0)
                    {
                        u64MsrValue = u64ReadCommand;
                        m_overclockingMailboxManager.Write(u64MsrValue);
                        m_overclockingMailboxManager.Read(out u64MsrValue);

                        // Keeps bits 8..15 of the reply and clears the rest before the new ratio
                        // goes into the low byte: reply 0x1234 with ratio 0x30 becomes 0x1230.
                        u64MsrValue &= 0xff00;

                        u64MsrValue |= SetRatioValue;

                        // Pinning is repeated before the write so the write reaches the same
                        // processor the read did.
                        if (i < 31)
                        {
                            ulCore = (ulong)1 << i;
                            procShed.ProcessorAffinity = (IntPtr)ulCore;
                        }
                        else
                        {
                            ulCore = (ulong)1 << 30;
                            procShed.ProcessorAffinity = (IntPtr)ulCore;
                        }

                        // 0x1D << 32 plus bit 63 turns 0x1230 into 0x8000001D00001230.
                        u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                        u64MsrValue |= ((UInt64)0x1 << 63);
                        m_overclockingMailboxManager.Write(u64MsrValue);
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
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Writes the big-core turbo limit with every byte equal to maxCpuRatio, then, if the last
        /// saved item is the small-core entry, writes the small-core limit on each processor.
        /// </summary>
        private void
WriteMsrTurboRatioLimit(
    Process currentProcess,
    ulong maxCpuRatio,
    ref List<SaveTunningConfigData> pSaveTunningConfigDatas
)
        {
            UInt64 u64MsrValue = 0;
            UInt64 ulCore = 0;
            System.Diagnostics.Process procShed = null;
            uint cpuBigCoreCount = 0;
            uint threadCount = 0;
            int pCoreCfgIdx = 0;
            if (pSaveTunningConfigDatas == null || pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }
            // When assigned processor thread to a single processor then write MSR, the new value
            // will apply on that processor
            if (currentProcess != null)
            {
                procShed = currentProcess;
            }
            else
            {
                procShed = Process.GetCurrentProcess();
            }

            // Write BIG cores MSR

            cpuBigCoreCount = Layout.BigCoreCount;
            // The last index is where RetrievePerCoreRatioLimit puts the small-core item when
            // small cores exist.
            threadCount = ThreadCount;
            pCoreCfgIdx = pSaveTunningConfigDatas.Count - 1;

            // 1c ~ 8c
            u64MsrValue = 0;
            // One byte per big core: 8 cores at 0x30 give 0x3030303030303030. This write is not
            // pinned, so it goes to whichever processor the process currently runs on.
            for (int i = 0; i < cpuBigCoreCount; i++)
            {
                u64MsrValue |= Convert.ToUInt64(maxCpuRatio) << (i * Convert.ToInt32(8));
            }

            WriteMSR(
                MSR_TURBO_RATIO_LIMIT,
                ref u64MsrValue
                );

            // Without a small-core entry at the end, only the big-core limit is written.
            if(pSaveTunningConfigDatas[pCoreCfgIdx].ApplicationId == 96)     // Atom exist
            {
                u64MsrValue = 0;
                for (int i = 0; i < cpuBigCoreCount; i++)
                {
                    // The small-core limit takes its bytes from the small-core entry's value.
                    u64MsrValue |= Convert.ToUInt64(pSaveTunningConfigDatas[pCoreCfgIdx].CurrentValue) << (i * Convert.ToInt32(8));
                }

                // Processors 31 and above keep the affinity of processor 30, so the write is
                // repeated there.
                for (int i = 0; i < threadCount; i++)
                {
                    // Every processor will retrieve the OC MSR in its own mode.
                    if (i < 31)
                    {
                        ulCore = (ulong)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }
                    WriteMSR(
                        MSR_ATOM_RATIO_LIMIT,
                        ref u64MsrValue
                        );
                }
            }
        }

        /// <summary>
        /// Reads the performance-control register once, sets its bits 8..15 to 0xFF, and writes
        /// that same value to each processor in turn.
        /// </summary>
        private void
    WriteMsrIA32PerfCtrl(
        Process currentProcess
    )
        {
            UInt64 u64MsrValue = 0;
            uint threadCount = 0;

            UInt64 ulCore = 1;
            System.Diagnostics.Process procShed = null;
            if (currentProcess != null)
            {
                procShed = currentProcess;
            }
            else
            {
                procShed = Process.GetCurrentProcess();
            }
            // The value is read from whichever processor the process is on; for example 0x1C00
            // becomes 0xFF00 after the mask and OR below.
            ReadMSR(
                MSR_IA32_PERF_CTL,
                out u64MsrValue
                );

            //MSR_IA32_PERF_CTL Performance Control
            u64MsrValue &= 0xFFFFFFFFFFFF00FF;
            u64MsrValue |= 0x0000FF00;

            threadCount = ThreadCount;

            // Affinity is changed but not restored here; UpdatePerCoreRatioLimitMsr restores it
            // afterwards.
            for (int i = 0; i < threadCount; i++)
            {
                // Every processor will retrieve the OC MSR in its own mode.
                if (i < 31)
                {
                    ulCore = (ulong)1 << i;
                    procShed.ProcessorAffinity = (IntPtr)ulCore;
                }
                WriteMSR(MSR_IA32_PERF_CTL, ref u64MsrValue);
            }
        }
        /// <summary>
        /// Sets the low byte of the HWP register to maxCpuRatio on each processor, or writes the
        /// ratio into bits 8..15 of the performance-control register when HWP is treated as off.
        /// </summary>
        private void
        RefreshHwpSatae(
            Process currentProcess,
            UInt64 maxCpuRatio
        )
        {
            Process procShed = null;
            UInt64 ulCore = 1;

            if (currentProcess != null)
            {
                procShed = currentProcess;
            }
            else
            {
                procShed = Process.GetCurrentProcess();
            }

            uint threadCount = 0;
            UInt64 ulHwp = 0;
            UInt64 ulPowerManager = 0;

            // ulPowerManager is read but does not decide the branch; hwp_enable is fixed at 1
            // below.
            ReadMSR(MISC_PWR_MGMT, out ulPowerManager);

            var hwp_enable = 1;

            ulHwp = 0;
            threadCount = ThreadCount;
            if (hwp_enable != 0)
            {
                ReadMSR(HWP, out ulHwp);

                for (int i = 0; i < threadCount; i++)
                {
                    if (i < 31)
                    {
                        ulCore = (ulong)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }

                    // Clears byte 0 and ORs the ratio in: 0x2A30 with ratio 0x34 becomes 0x2A34.
                    ulHwp &= ~(ulong)(0xFF << 0);
                    ulHwp |= maxCpuRatio;

                    WriteMSR(HWP, ref ulHwp);
                }
            }
            else
            {
                ReadMSR(
                    MSR_IA32_PERF_CTL,
                    out ulHwp
                    );

                //MSR_IA32_PERF_CTL Performance Control
                ulHwp &= ~(ulong)0xFF00;
                // Ratio 0x34 lands in bits 8..15 as 0x3400.
                ulHwp |= maxCpuRatio << 8;

                for (int i = 0; i < threadCount; i++)
                {
                    ulCore = (ulong)1 << i;
                    procShed.ProcessorAffinity = (IntPtr)ulCore;
                    WriteMSR(MSR_IA32_PERF_CTL, ref ulHwp);
                }
            }
        }

        /// <summary>
        /// Applies one ratio to every core through the per-core mailbox, an eight-byte turbo limit,
        /// the performance-control field and either HWP or performance control. Zero means 0x30
        /// throughout.
        /// </summary>
        private void
        UpdatePercoreRatio(
            uint ratioValue,
            int threadcount
        )
        {
            UInt64 u64MsrValue = 0x0;
            // 0x30 is the value used in place of a zero ratio in both the turbo bytes and the HWP
            // bytes.
            UInt64 u64TrlMsrValue = 0x30;
            UInt64 ulCore = 0;

            uint threadCount = 0;
            UInt64 ulOCMbx = 0;
            UInt64 ulPowerManager = 0;

            bool hwp_enable = false;
            System.Diagnostics.Process procShed = null;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // Lock failure returns before any write; the finally block still restores affinity
                // and unlocks.
                if (this.m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                procShed = Process.GetCurrentProcess();

                if (procShed == null)
                {
                    return;
                }

                // Core and Processor Graphics Ratio Limit
                u64MsrValue = 0x55;   // Reset per core ratio
                // The first write goes out before any pinning, to whichever processor the process
                // is on.
                u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                this.m_overclockingMailboxManager.Write(u64MsrValue);

                // Core i is pinned at processor i; when multithreaded, the second write below goes
                // to processor 2i + 1.
                for (int i = 0; i < CoreCount; i++)
                {
                    // Every processor will retrieve the OC MSR in its own mode.
                    if (i > 0)
                    {
                        ulCore = (ulong)1 << i;
                    }
                    else
                    {
                        ulCore = 1;
                    }

                    procShed.ProcessorAffinity = (IntPtr)ulCore;

                    // Core and Processor Graphics Ratio Limit
                    u64MsrValue = 0;
                    // Ratio 0x34 gives 0x800000 1D00000034 once the command and start bit are
                    // added; 0 gives ratio byte 0x30.
                    if (ratioValue == 0)
                    {
                        u64MsrValue = 0x30;
                    }
                    else
                    {
                        u64MsrValue = ratioValue;
                    }
                    u64MsrValue |= (UInt64)0x01 << 63;
                    u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                    this.m_overclockingMailboxManager.Write(u64MsrValue);

                    // Two threads per core: core 2 also writes from processor 5.
                    if (ThreadCount > CoreCount)
                    {
                        int iThreadIndex = (i * 2) + 1;

                        ulCore = (UInt64)0x01 << iThreadIndex;

                        procShed.ProcessorAffinity = (IntPtr)ulCore;

                        u64MsrValue = 0;
                        // Core and Processor Graphics Ratio Limit
                        if (ratioValue == 0)
                        {
                            u64MsrValue = 0x30;
                        }
                        else
                        {
                            u64MsrValue = ratioValue;
                        }

                        u64MsrValue |= (UInt64)0x01 << 63;
                        u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                        this.m_overclockingMailboxManager.Write(u64MsrValue);
                    }
                }

                ulOCMbx = 0;
                // Eight bytes regardless of core count: ratio 0 gives 0x3030303030303030, ratio
                // 0x34 gives 0x3434343434343434.
                for (int i = 0; i < 8; i++)
                {
                    if (ratioValue == 0)
                    {
                        ulOCMbx |= Convert.ToUInt64(u64TrlMsrValue) << (i * Convert.ToInt32(8));
                    }
                    else
                    {
                        ulOCMbx |= Convert.ToUInt64(ratioValue) << (i * Convert.ToInt32(8));
                    }
                }

                WriteMSR(
                    MSR_TURBO_RATIO_LIMIT,
                    ref ulOCMbx
                    );

                // Read from the current processor, then bits 8..15 forced to 0xFF and written to
                // each processor.
                ReadMSR(
                    MSR_IA32_PERF_CTL,
                    out ulOCMbx
                    );

                //MSR_IA32_PERF_CTL Performance Control
                ulOCMbx &= ~(UInt64)(0x0000FF00);
                ulOCMbx |= 0x0000FF00;

                // Force to BUS Ratio default value (FF)

                for (int i = 0; i < ThreadCount; i++)
                {
                    // Every processor will retrieve the OC MSR in its own mode.
                    if (i < 31)
                    {
                        ulCore = (UInt64)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }

                    WriteMSR(MSR_IA32_PERF_CTL, ref ulOCMbx);
                }

                // Bit 6 (0x40) of MISC_PWR_MGMT picks the HWP branch; otherwise the
                // performance-control branch runs.
                ReadMSR(MISC_PWR_MGMT, out ulPowerManager);

                if ((ulPowerManager & 0x40) == 0x40) hwp_enable = true;

                // Maximun CPU Ratio Limit

                ulPowerManager = 0;


                if (hwp_enable)
                {
                    // The HWP value is read once and rewritten in place for every processor, so
                    // all processors receive the same upper bytes.
                    ReadMSR(HWP, out ulPowerManager);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        ulCore = (UInt64)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;

                        // Request
                        ulPowerManager &= ~(UInt64)0xFFFF;
                        // Each processor first gets 35 in both low bytes (0x2323), then the target
                        // ratio in both; the int expression is promoted before the OR.
                        ulPowerManager |= 35 << 8 | 35;


                        WriteMSR(HWP, ref ulPowerManager);


                        // Ratio 0 gives 0x3030 and ratio 0x34 gives 0x3434 in the low two bytes.
                        ulPowerManager &= ~(UInt64)0xFFFF;

                        if (ratioValue == 0)
                        {
                            ulPowerManager |= u64TrlMsrValue << (1 * 8) | u64TrlMsrValue << (0 * 8);
                        }
                        else
                        {
                            ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);
                        }

                        WriteMSR(HWP, ref ulPowerManager);

                        if (ThreadCount > CoreCount)    // HT support
                        {
                            // This is 1 << (2i+1), the second thread of core i.
                            ulCore = (UInt64)1 << ((i * 2) + 1);
                            procShed.ProcessorAffinity = (IntPtr)ulCore;

                            ulPowerManager &= ~(UInt64)0xFFFF;

                            ulPowerManager |= 35 << 8 | 35;


                            WriteMSR(HWP, ref ulPowerManager);


                            ulPowerManager &= ~(UInt64)0xFFFF;

                            if (ratioValue == 0)
                            {
                                ulPowerManager |= u64TrlMsrValue << (1 * 8) | u64TrlMsrValue << (0 * 8);
                            }
                            else
                            {
                                ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);
                            }

                            WriteMSR(HWP, ref ulPowerManager);
                        }
                    }
                }
                else
                {
                    // Without HWP, ratio 0 writes 0x3030 into the low two bytes, while a nonzero
                    // ratio writes only bits 8..15, for example 0x3400.
                    ReadMSR(
                        MSR_IA32_PERF_CTL,
                        out ulPowerManager
                    );

                    //MSR_IA32_PERF_CTL Performance Control
                    ulPowerManager &= ~(UInt64)(0x0000FF00);
                    if (ratioValue == 0)
                    {
                        ulPowerManager |= u64TrlMsrValue << 8 | u64TrlMsrValue;
                    }
                    else
                    {
                        ulPowerManager |= ratioValue << 8;
                    }

                    threadCount = ThreadCount;

                    for (int i = 0; i < threadCount; i++)
                    {
                        // Every processor will retrieve the OC MSR in its own mode.
                        if (i < 31)
                        {
                            ulCore = 1u << i;
                            procShed.ProcessorAffinity = (IntPtr)ulCore;
                        }
                        WriteMSR(MSR_IA32_PERF_CTL, ref ulPowerManager);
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
        /// Single-ratio turbo path used when per-core control is unsupported; threadcount is passed
        /// through unchanged.
        /// </summary>
        protected override void
        UpdateTurboRatioLimitMsr(
            uint ratioValue,
            int threadcount
        )
        {
            UpdateTurboRatio(ratioValue, threadcount);
        }

        /// <summary>
        /// Two-ratio form called only by the two-ratio SetRatio.
        /// </summary>
        protected void
UpdateTurboRatioLimitMsr(
    uint ratioValue,
    uint SCratioValue
 )
        {
            UpdateTurboRatio(ratioValue, SCratioValue);
        }

        /// <summary>
        /// Reads the turbo ratio limit register and adds one item per byte, up to eight, in byte
        /// order.
        /// </summary>
        protected override
        void RetrieveTurboRatioLimitMsr(
            ref List<TuningConfigData> pTunningConfigDatas
        )
        {
            UInt32 cpuRatio = 0;
            UInt32 cpuDefaultRatio = 0;
            uint cpuBigCoreCount = 8;
            UInt64 u64MsrValue = 0;
            UInt32 ulPCoreCfgByte = 0;

            try
            {
                // The register holds eight bytes, so counts above 8 are capped.
                if (Layout.BigCoreCount > 8)
                {
                    cpuBigCoreCount = 8;
                }
                else
                {
                    cpuBigCoreCount = Layout.BigCoreCount;
                }
                ReadMSR(
                    MSR_TURBO_RATIO_LIMIT,
                    out u64MsrValue
                    );
                for (int i = 0; i < cpuBigCoreCount; i++)
                {
                    ulPCoreCfgByte = (UInt32)((u64MsrValue >> (i * Convert.ToInt32(8))) & 0xFF);
                    // A zero byte keeps the ratio from the previous byte: bytes 0x30, 0x30, 0x00
                    // give three items at 0x30.
                    if (ulPCoreCfgByte > 0)
                    {
                        cpuRatio = ulPCoreCfgByte;
                    }

                    TuningConfigData item = new TuningConfigData();

                    // The floor is the platform minimum ratio from the constructor; the maximum is
                    // 0x55 until UpdateRangeValue replaces it.
                    item.ValueRanges.Add(new TuningValueRange { BaseValue = Layout.MinRatio, Increment = 0x01, MaximumValue = 0x55, Precision = 0x1 });
                    // Bytes 0..5 get 0x03..0x08 and bytes 6..7 get 0x1C and 0x1D, matching the IA
                    // AppId constants.
                    if (i < 6)
                    {
                        item.ApplicationId = i + 0x03;
                    }
                    else if (i >= 6 && i < 8)
                    {
                        item.ApplicationId = i + 0x16;
                    }
                    else
                    {
                        item.ApplicationId = i + 0x1F;
                    }

                    item.Type = TuningConfigDataType.CpuCoreRatio;
                    item.Title = string.Format("{0} Active {1}", i + 1, "Core");
                    // cpuDefaultRatio is 0 here; GetRatio's UpdateRangeValue then sets the default
                    // from the table for items 0..5 and from CurrentValue for the rest.
                    item.DefaultValue = Convert.ToUInt32(cpuDefaultRatio);
                    item.CurrentValue = Convert.ToUInt32(cpuRatio);
                    item.ActiveValue = Convert.ToUInt32(cpuRatio);
                    item.IsEditable = true;
                    pTunningConfigDatas.Add(item);
                }
            }
            catch
            {
                throw;
            }
            return;
        }


        /// <summary>
        /// Applies saved turbo-limit items: sets performance control from the first item, rewrites
        /// the turbo bytes, sends a per-core mailbox write on each processor, updates the voltage
        /// word's low byte and, with HWP, the HWP request.
        /// </summary>
        protected override void
        UpdateTurboRatioLimitMsr(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas
        )
        {
            UInt64 u64MsrValue = 0x0;
            int pCoreCfgIdx = 0;
            UInt64 ulCpuRatio = 0x00;
            UInt64 ulInitRatio = 0x00;
            UInt64 ulPCoreCfgByte = 0;
            UInt64 ulEventTrig = 0x0;

            bool hwp_enable = false;
            System.Diagnostics.Process procShed = null;
            UInt64 ulCore = 1;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            // A null list throws here; an empty list returns without locking.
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
                if (this.m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                pCoreCfgIdx = pSaveTunningConfigDatas.Count - 1;

                // The last item is tested against 8 below and the first item seeds the ratio used
                // everywhere else.
                var maxCpuRatio = pSaveTunningConfigDatas[pCoreCfgIdx].CurrentValue;
                ulInitRatio = pSaveTunningConfigDatas[0].CurrentValue;
                ReadMSR(
                    MSR_IA32_PERF_CTL,
                    out u64MsrValue
                );

                u64MsrValue &= ~(UInt64)(0x0000FF00);

                // A last-item ratio below 8 sets bits 8..15 to 0xFF; otherwise the first item goes
                // there, for example 0x2A gives 0x2A00.
                if (maxCpuRatio < 0x08)
                {
                    u64MsrValue |= 0x0000FF00;
                }
                else
                {
                    u64MsrValue |= ulInitRatio << (1 * 8);
                }

                // If byte 0 of the current turbo limit is higher, it replaces the seed: byte 0x2E
                // over a first item of 0x2A gives 0x2E.
                ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulEventTrig);

                ulPCoreCfgByte = ulEventTrig & 0xff;
                if (ulPCoreCfgByte > ulInitRatio)
                {
                    ulInitRatio = ulPCoreCfgByte;
                }

                for (int i = 0; i < CoreCount; i++)
                {
                    // Only the eight register bytes exist. With more than 8 cores, or more cores
                    // than save entries, the rest are skipped.
                    if (i == 8) break;   //max 8 BIG core support when TB3 OC feature.
                    if (i >= pSaveTunningConfigDatas.Count) break;
                    // Clears byte i and inserts the item's low byte: item 1 at 0x2C replaces bits
                    // 8..15 with 0x2C00.
                    ulCpuRatio = (UInt64)0xff << (i * Convert.ToInt32(8));
                    ulEventTrig &= ~ulCpuRatio;
                    ulCpuRatio = ((pSaveTunningConfigDatas[i].CurrentValue & (UInt64)0xff) << (8 * i));
                    ulEventTrig |= ulCpuRatio;
                }
                // Bytes for cores with no item keep their previous value.
                WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulEventTrig);

                // Each processor gets the performance-control value, then a per-core write
                // carrying the seed ratio, in that order.
                for (int i = 0; i < ThreadCount; i++)
                {
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(((UInt64)0x1 << i));
                    WriteMSR(MSR_IA32_PERF_CTL, ref u64MsrValue);

                    ulEventTrig = 0;

                    // This mailbox word is built from scratch each time, so the turbo value held
                    // in ulEventTrig is not reused after the register write.
                    ulEventTrig = (UInt64)0x1 << 63;
                    ulEventTrig |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    ulEventTrig |= ulInitRatio;

                    this.m_overclockingMailboxManager.Write(ulEventTrig);
                }

                // Reads the voltage word so that only its low byte changes when it is written
                // back.
                u64MsrValue = 0;
                u64MsrValue |= (UInt64)0x1 << 63;
                u64MsrValue |= OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;

                this.m_overclockingMailboxManager.Write(u64MsrValue);

                u64MsrValue = 0;
                this.m_overclockingMailboxManager.Read(out u64MsrValue);

                // With reply 0x...1200 and seed 0x2E, the low byte becomes 0x2E and the command
                // and start bit are added.
                u64MsrValue &= ~(UInt64)0xFF;
                u64MsrValue |= ulInitRatio;
                u64MsrValue |= (UInt64)0x1 << 63;
                u64MsrValue |= OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;

                this.m_overclockingMailboxManager.Write(u64MsrValue);

                // Bit 6 selects HWP; without it, no ratio step follows here.
                ReadMSR(MISC_PWR_MGMT, out u64MsrValue);

                if ((u64MsrValue & 0x40) == 0x40) hwp_enable = true;

                // Maximun CPU Ratio Limit


                procShed = Process.GetCurrentProcess();
                u64MsrValue = 0;

                if (hwp_enable)
                {
                    ReadMSR(HWP, out u64MsrValue);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        ulCore = (UInt64)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;

                        // Request
                        u64MsrValue &= ~(UInt64)0xFFFF;
                        // Same two-step HWP write as the per-core path: 0x2323 first, then the
                        // seed in both low bytes.
                        u64MsrValue |= 35 << 8 | 35;


                        WriteMSR(HWP, ref u64MsrValue);


                        u64MsrValue &= ~(UInt64)0xFFFF;
                        u64MsrValue |= ulInitRatio << (1 * 8) | ulInitRatio << (0 * 8);

                        WriteMSR(HWP, ref u64MsrValue);

                        // Any difference between threads and cores counts as two threads per core
                        // here, so core i's second write goes to processor 2i + 1.
                        if (ThreadCount != CoreCount)    // HT support
                        {
                            ulCore = (UInt64)1 << ((i * 2) + 1);
                            procShed.ProcessorAffinity = (IntPtr)ulCore;

                            u64MsrValue &= ~(UInt64)0xFFFF;
                            u64MsrValue |= 35 << 8 | 35;


                            WriteMSR(HWP, ref u64MsrValue);


                            u64MsrValue &= ~(UInt64)0xFFFF;
                            u64MsrValue |= ulInitRatio << (1 * 8) | ulInitRatio << (0 * 8);

                            WriteMSR(HWP, ref u64MsrValue);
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
        /// Writes one ratio to every processor through performance control and the per-core
        /// mailbox, copies the D4 reply into the turbo limit, then updates HWP or performance
        /// control.
        /// </summary>
        private void
        UpdateTurboRatio(
            uint ratioValue,
            int threadcount
        )
        {
            UInt64 u64MsrValue = 0x0;
            UInt64 ulCore = 0;

            int hTCount = 1;
            UInt64 ulPowerManager = 0;

            bool hwp_enable = false;
            System.Diagnostics.Process procShed = null;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (this.m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    hTCount = 2;
                }

                // Zero becomes 0x7F, so every later write carries a nonzero ratio.
                if (ratioValue == 0)
                {
                    ratioValue = 0x7f;
                }

                // Bits 8..15 take the ratio: 0x7F gives 0x7F00 in that field.
                ReadMSR(MSR_IA32_PERF_CTL, out ulPowerManager);

                ulPowerManager &= ~(UInt64)0xFF00;
                ulPowerManager |= ratioValue << 8;

                // The performance-control write is skipped from index 31 on, but the mailbox write
                // still runs there, on the last pinned processor.
                for (int i = 0; i < ThreadCount; i++)
                {
                    if (i < 31)
                    {
                        System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((UInt64)0x1 << i);

                        WriteMSR(MSR_IA32_PERF_CTL, ref ulPowerManager);
                    }

                    // Step2.2: Write Core Ratio CPU Ratio = Turbo Ratio
                    u64MsrValue = 0;
                    // 0x30 gives 0x8000001D00000030.
                    u64MsrValue |= (UInt64)0x01 << 63;
                    u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    u64MsrValue |= ratioValue;

                    this.m_overclockingMailboxManager.Write(u64MsrValue);
                }

                // The D4 read without a group index returns the group-0 bytes, which are written
                // whole into the turbo limit.
                u64MsrValue = 0;
                u64MsrValue |= (UInt64)0x01 << 63;
                u64MsrValue |= OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32;

                this.m_overclockingMailboxManager.Write(u64MsrValue);

                this.m_overclockingMailboxManager.Read(out u64MsrValue);

                ulPowerManager = u64MsrValue;

                WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulPowerManager);

                // Bit 6 (0x40) of MISC_PWR_MGMT picks the HWP branch.
                ReadMSR(MISC_PWR_MGMT, out ulPowerManager);

                if ((ulPowerManager & 0x40) == 0x40)
                {
                    hwp_enable = true;
                }

                procShed = Process.GetCurrentProcess();
                ulPowerManager = 0;
                // The HWP value read from one processor is reused for every processor, with only
                // its low two bytes replaced.
                if (hwp_enable)
                {
                    ReadMSR(HWP, out ulPowerManager);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        ulCore = (UInt64)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;

                        // Request
                        ulPowerManager &= ~(UInt64)0xFFFF;
                        ulPowerManager |= 35 << 8 | 35;


                        WriteMSR(HWP, ref ulPowerManager);


                        ulPowerManager &= ~(UInt64)0xFFFF;
                        ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);

                        WriteMSR(HWP, ref ulPowerManager);

                        // Only cores below BigCoreCount get the second-thread write, at processor
                        // 2i + 1.
                        if (hTCount == 2 && i < Layout.BigCoreCount)    // HT support
                        {
                            ulCore = (UInt64)1 << ((i * hTCount) + 1);
                            procShed.ProcessorAffinity = (IntPtr)ulCore;

                            ulPowerManager &= ~(UInt64)0xFFFF;
                            ulPowerManager |= 35 << 8 | 35;


                            WriteMSR(HWP, ref ulPowerManager);


                            ulPowerManager &= ~(UInt64)0xFFFF;
                            ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);

                            WriteMSR(HWP, ref ulPowerManager);
                        }
                    }
                }
                else
                {
                    // Without HWP, bits 8..15 of performance control are set to 0xFF on each
                    // processor rather than to the ratio.
                    ReadMSR(
                        MSR_IA32_PERF_CTL,
                        out ulPowerManager
                    );

                    //MSR_IA32_PERF_CTL Performance Control
                    ulPowerManager &= ~(UInt64)(0x0000FF00);
                    ulPowerManager |= 0x0000FF00;

                    for (int i = 0; i < ThreadCount; i++)
                    {
                        // Every processor will retrieve the OC MSR in its own mode.
                        if (i < 31)
                        {
                            ulCore = 1u << i;
                            procShed.ProcessorAffinity = (IntPtr)ulCore;
                        }
                        WriteMSR(MSR_IA32_PERF_CTL, ref ulPowerManager);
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
        /// Bits 8..15 of the platform-info register become the minimum ratio: a value ending in
        /// 0x0800 gives 8.
        /// </summary>
        private void
        RetrieveMinRatio(
            out UInt32 pCpuMinRatio
        )
        {
            UInt64 u64MsrValue = 0;
            pCpuMinRatio = 0;
            ReadMSR(MSR_PLATFORM_INFO, out u64MsrValue);

            u64MsrValue >>= 8;
            u64MsrValue &= 0xFFu;
            pCpuMinRatio = (UInt32)u64MsrValue;
        }


        /// <summary>
        /// Copies range maximums and defaults from the table data into the hardware-derived items,
        /// matched by position. The source is padded up to the destination's length first so the
        /// copy loop can index every position.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            // Null or empty lists on either side leave the destination unchanged.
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

            // Padding adds destination.Count minus source.Count entries, each built from the entry
            // before it with its ApplicationId moved to the next slot.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData item = new TuningConfigData();
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    item = pSourceData[i - 1];

                    if (pSourceData.Count < 6)
                    {
                        item.ApplicationId += 1;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        item.ApplicationId = (APPID_CPU_7C) + (i - 7);
                    }
                    else
                    {
                        item.ApplicationId = APPID_CPU_9C + (i - 9);
                    }

                    pSourceData.Add(item);
                }
            }
            // Every destination item must have at least one value range, since index 0 is read and
            // written.
            for (int i = 0; i < pDestinationData.Count; i++)
            {
                TuningConfigData oData;

                oData = pSourceData[i];
                TuningConfigData pData = pDestinationData[i];
                pData.ValueRanges[0].MaximumValue = oData.ValueRanges[0].MaximumValue;
                // Items 0..5 take the table default; from item 6 on the default equals the current
                // hardware value, so with eight items the last two default to what is set now.
                if (i < 6)
                {
                    pData.DefaultValue = oData.DefaultValue;
                }
                else
                {
                    pData.DefaultValue = pData.CurrentValue;
                }
            }
        }
        /// <summary>
        /// Adds one ring-ratio item from the low seven bits of the ring ratio limit register: 0x2A
        /// gives 42. Default, current and active values are all that reading.
        /// </summary>
        protected override void
RetrieveUncorRatio(
    ref List<TuningConfigData> pTunningConfigDatas
)
        {
            UInt64 u64MsrValue = 0;
            UInt32 cpuDefaultRatio = 0;
            try
            {
                TuningConfigData item = new TuningConfigData();
                TuningValueRange tmpVauleRatio;
                item.Type = TuningConfigDataType.Uncore;
                item.IsUsingFormula = true;
                item.IsEditable = true;
                item.Unit = "";
                ReadMSR(
                    MSR_RING_RATIO_LIMIT,
                    out u64MsrValue
                    );

                cpuDefaultRatio = (UInt32)(u64MsrValue & 0x7F);

                // The editable range is 12..80 in steps of 1, whatever the register holds.
                tmpVauleRatio = new TuningValueRange { BaseValue = 12, MaximumValue = 80, Precision = 1, Increment = 1 };
                item.ValueRanges.Add(tmpVauleRatio);

                // ID 0x04000 is the one SetUncoreRatio looks for.
                item.ApplicationId = 0x04000;
                item.Title = string.Format("Ring Ratio");
                item.Hint = string.Format("{0} displayed for this element in the user interface", item.Title);
                item.IsAutoOption = false;
                item.DefaultValue = cpuDefaultRatio;
                item.CurrentValue = cpuDefaultRatio;
                item.ActiveValue = cpuDefaultRatio;
                pTunningConfigDatas.Add(item);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets or clears bit 16 of the misc-enable register and writes the result to each
        /// processor; the value is read once, from the current processor.
        /// </summary>
        private void
               SwtichEIST_Status(
                   bool bEnable
               )
        {
            UInt64 ulMsrValue = 0;
            System.Diagnostics.Process procShed = null;

            ulong ulCore = 0;

            // Read MSR_IA32_MISC_ENABLES
            // RingRatio is affected by EIST
            ReadMSR(
                MSR_IA32_MISC_ENABLES,
                out ulMsrValue
                );

            {
                // true sets bit 16 and false clears it; the other bits keep what was read.
                if (bEnable == true)
                {
                    ulMsrValue |= (UInt64)1 << 16;
                }
                else
                {
                    ulMsrValue &= ~((UInt64)1 << 16);
                }

                procShed = System.Diagnostics.Process.GetCurrentProcess();
                // Processors 31 and above are written with the affinity left at processor 30;
                // affinity is not restored here.
                for (int i = 0; i < ThreadCount; i++)
                {
                    if (i < 31)
                    {
                        ulCore = (ulong)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;
                    }

                    WriteMSR(
                        MSR_IA32_MISC_ENABLES,
                        ref ulMsrValue
                        );
                }
            }
        }

        /// <summary>
        /// Sends one per-core read and reports support when the low byte of the reply is nonzero
        /// and CoreCount is positive; the mailbox is created if needed.
        /// </summary>
        private bool
        Check_IsPerCoreSupport()
        {
            bool bResult = false;

            UInt32 perCore = 0;
            UInt64 ulOCMbx = 0;
            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
            bResult = false;

            ulOCMbx = 0;
            // With the start bit this gives 0x8000001C00000000, the same read
            // RetrievePerCoreRatioLimitMsr uses.
            ulOCMbx |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;//COMMAND_READ

            ulOCMbx |= 0x00 << 24;//probe

            ulOCMbx |= (UInt64)0x01 << 63;//start

            m_overclockingMailboxManager.Write(ulOCMbx);
            m_overclockingMailboxManager.Read(out ulOCMbx);//READ

            // Only the low byte counts; a reply of 0x0100 gives 0 and so no support.
            perCore = Convert.ToUInt16(ulOCMbx & 0xff);

            if (CoreCount > 0 && perCore > 0)
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Mode 0 picks the maximum-efficiency plan, any other value the maximum-performance plan.
        /// Returns true if that plan is already active or activation succeeds, false if an
        /// exception occurs.
        /// </summary>
        private bool
ChangePowerPolicy2HighPerformance(
    int mode
)
        {
            bool _IsSled = false;
            PowerPolicyManagement _powerManager = null;
            PowerPlans _plans;

            if (mode == 0)
            {
                _plans = PowerPlans.MaximumPowerEfficiency;
            }
            else
            {
                _plans = PowerPlans.MaximumPerformance;
            }
            try
            {
                _powerManager = new PowerPolicyManagement();
                // An already active plan is not set again.
                if (_powerManager.IsActive(_plans) == true)
                {
                    _IsSled = true;
                    return _IsSled;
                }
                _IsSled = _powerManager.SetActive(_plans);
            }
            catch
            {
                _IsSled = false;
            }
            return _IsSled;
        }

        /// <summary>
        /// Passes the core count and a target ratio to the processor-frequency power setup; returns
        /// its result, or false if anything throws.
        /// </summary>
        private bool
        OptimizePowerSetting(
            UInt32 sourceMaxCoreRatio
        )
        {
            bool bResult = false;
            uint iCoreCount = 0;
            uint iThreadCount = 0;

            // CoreCount is used when positive; otherwise counts are queried, and only the core
            // count is passed on.
            try
            {
                // Get CPU basic information
                if (CoreCount > 0)
                {
                    iCoreCount = CoreCount;
                }
                else
                {
                    // Get CPU core and thread number via inline asm.
                    ProcessorInterpretor.GetCoreThreadCountFromMsr(
                        out iCoreCount,
                        out iThreadCount);
                }

                // Dynamic change power policy in order to fitting maximum cpu frequency when OC
                bResult = Norrano.VeldeNo.PowerManagement.ComprehensiveManagement.ProcessorFrequencyPowerManagement.Instance.Setup(
                    Convert.ToUInt32(iCoreCount),
                    sourceMaxCoreRatio);
            }
            catch
            {
                bResult = false;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Derives big cores from the turbo limit bytes and the rest from the total core count;
        /// returns false only when both end up 0.
        /// </summary>
        private bool
            CheckCoreCount(
                out UInt32 BigCores,
                out uint SmallCores
            )
        {
            bool bResult = false;
            UInt64 u64MsrValue = 0;
            BigCores = 0;
            SmallCores = 0;
            UInt32 msrCoreCount = 0;
            ReadMSR(
                MSR_TURBO_RATIO_LIMIT,
                out u64MsrValue
                );

            // Checks bytes 7, 5 and 3 in that order; the first nonzero one sets BigCores to 8, 6
            // or 4. If all three are zero, BigCores stays 0.
            for (int i = 8; i > 2; i = i - 2)
            {
                if (Convert.ToInt32((u64MsrValue >> (i - 1) * Convert.ToInt32(8)) & 0xFF) != 0)
                {
                    BigCores = Convert.ToUInt32(i);
                    break;
                }
            }

            if (IsCoreIsolationIsEnabled())
            {
                this.smallCoreCount = 0x01;
            }
            else
            {
                ReadMSR(
                    MSR_ATOM_RATIO_LIMIT,
                   out u64MsrValue
                   );
            }

            // Bits 16..23 of the core/thread count register give the total core count.
            ReadMSR(
                MSR_CORE_THREAD_COUNT,
                out u64MsrValue
                );

            msrCoreCount = ((uint)u64MsrValue >> 16) & 0xFF;

            // With BigCores 6 and a total of 14, SmallCores is 8. A total at or below BigCores
            // makes every core a big core: total 4 against 6 gives 4 and 0.
            if (msrCoreCount > BigCores)
            {
                SmallCores = msrCoreCount - BigCores;
            }
            else
            {
                BigCores = msrCoreCount;
                SmallCores = 0;
            }

            if (BigCores == 0 && SmallCores == 0)
            {
                bResult = false;
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Two-ratio turbo write: performance control forced to 0xFF on each processor, per-core
        /// mailbox writes with ratioValue, a turbo limit built from ratioValue, then HWP or
        /// performance control. SCratioValue is not read.
        /// </summary>
        private void
UpdateTurboRatio(
    uint ratioValue,
    uint SCratioValue
)
        {
            UInt64 u64MsrValue = 0x0;
            UInt64 ulCore = 0;

            int hTCount = 1;
            UInt64 ulPowerManager = 0;

            bool hwp_enable = false;
            System.Diagnostics.Process procShed = null;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (this.m_overclockingMailboxManager.Lock(false) == false)
                {
                    // Try to lock for 1 round robin, if it still can't lock, return
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    hTCount = 2;
                }

                // Zero becomes 0x7F before any write.
                if (ratioValue == 0)
                {
                    ratioValue = 0x7f;
                }
                ReadMSR(MSR_IA32_PERF_CTL, out ulPowerManager);

                // Bits 8..15 are set to 0xFF here rather than to the ratio.
                ulPowerManager &= ~(UInt64)0xFF00;
                ulPowerManager |= 0xFF00;

                // There is no index-31 limit here; each thread index is pinned and written.
                for (int i = 0; i < ThreadCount; i++)
                {
                    System.Diagnostics.Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((UInt64)0x1 << i);

                    WriteMSR(MSR_IA32_PERF_CTL, ref ulPowerManager);

                    // Step2.2: Write Core Ratio CPU Ratio = Turbo Ratio
                    u64MsrValue = 0;
                    u64MsrValue |= (UInt64)0x01 << 63;
                    u64MsrValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    u64MsrValue |= ratioValue;

                    this.m_overclockingMailboxManager.Write(u64MsrValue);
                }

                u64MsrValue = 0;
                if (ratioValue == 0)
                {
                    u64MsrValue = 0;
                    u64MsrValue |= (UInt64)0x01 << 63;
                    u64MsrValue |= OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32;

                    this.m_overclockingMailboxManager.Write(u64MsrValue);

                    this.m_overclockingMailboxManager.Read(out u64MsrValue);

                    ulPowerManager = u64MsrValue;
                    //Turbo-X
                    if (CoreCount > 4 && CoreCount <= 8)
                    {
                        u64MsrValue = 0;
                        u64MsrValue |= (UInt64)0x01 << 63;
                        u64MsrValue |= OVERCLOCKING_PERCORE_D4_COMMAND_READ << 32;
                        u64MsrValue |= 0x1 << 8;

                        this.m_overclockingMailboxManager.Write(u64MsrValue);

                        this.m_overclockingMailboxManager.Read(out u64MsrValue);

                        ulPowerManager |= u64MsrValue << 32;
                    }
                }
                else
                {
                    // One byte per core: CoreCount 8 with ratio 0x30 gives 0x3030303030303030.
                    u64MsrValue = ratioValue;
                    ulPowerManager = 0;
                    for (int i = 0; i < CoreCount; i++)
                    {
                        // One ratio byte per core.
                        ulPowerManager |= u64MsrValue << (i * 8);
                    }
                }
                // Written on whichever processor the loop above left the process pinned to.
                WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulPowerManager);

                u64MsrValue = 0;
                u64MsrValue |= OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;
                u64MsrValue |= (UInt64)0x01 << 63;

                this.m_overclockingMailboxManager.Write(u64MsrValue);
                this.m_overclockingMailboxManager.Read(out u64MsrValue);

                ReadMSR(MISC_PWR_MGMT, out ulPowerManager);

                if ((ulPowerManager & 0x40) == 0x40)
                {
                    hwp_enable = true;
                }

                procShed = Process.GetCurrentProcess();
                ulPowerManager = 0;
                // Bit 6 of MISC_PWR_MGMT picks HWP: 0x2323 then the ratio in both low bytes per
                // core, and per second thread of big cores.
                if (hwp_enable)
                {
                    ReadMSR(HWP, out ulPowerManager);

                    for (int i = 0; i < CoreCount; i++)
                    {
                        ulCore = (UInt64)1 << i;
                        procShed.ProcessorAffinity = (IntPtr)ulCore;

                        // Request
                        ulPowerManager &= ~(UInt64)0xFFFF;
                        ulPowerManager |= 35 << 8 | 35;


                        WriteMSR(HWP, ref ulPowerManager);


                        ulPowerManager &= ~(UInt64)0xFFFF;
                        ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);

                        WriteMSR(HWP, ref ulPowerManager);

                        if (hTCount == 2 && i < Layout.BigCoreCount)    // HT support
                        {
                            ulCore = (UInt64)1 << ((i * hTCount) + 1);
                            procShed.ProcessorAffinity = (IntPtr)ulCore;

                            ulPowerManager &= ~(UInt64)0xFFFF;
                            ulPowerManager |= 35 << 8 | 35;


                            WriteMSR(HWP, ref ulPowerManager);


                            ulPowerManager &= ~(UInt64)0xFFFF;
                            ulPowerManager |= ratioValue << (1 * 8) | ratioValue << (0 * 8);

                            WriteMSR(HWP, ref ulPowerManager);
                        }
                    }
                }
                else
                {
                    // Without HWP, performance control bits 8..15 are set to 0xFF on each
                    // processor.
                    ReadMSR(
                        MSR_IA32_PERF_CTL,
                        out ulPowerManager
                    );

                    //MSR_IA32_PERF_CTL Performance Control
                    ulPowerManager &= ~(UInt64)(0x0000FF00);
                    ulPowerManager |= 0x0000FF00;

                    for (int i = 0; i < ThreadCount; i++)
                    {
                        // Every processor will retrieve the OC MSR in its own mode.
                        if (i < 31)
                        {
                            ulCore = 1u << i;
                            procShed.ProcessorAffinity = (IntPtr)ulCore;
                        }
                        WriteMSR(MSR_IA32_PERF_CTL, ref ulPowerManager);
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
        /// Reads the DWORD named Enabled under the core-isolation key in the local machine hive;
        /// true only when the key exists and the value is nonzero.
        /// </summary>
        private bool
IsCoreIsolationIsEnabled()
        {
            bool bResult = false;
            RegistryKeyHandle regKeyHandle = new RegistryKeyHandle(RegistryView.Default);
            string coreIsolationKey = REG_COREISOLATION_KEY;
            string coreIsoJey = @"Enabled";
            UInt32 u32Value = 0;
            // A missing key counts as disabled without attempting the read.
            if (regKeyHandle.IsSubkeyExist(RegistryHive.LocalMachine, coreIsolationKey) == false)
            {
                return bResult;
            }
            try
            {
                // A read failure throws into the catch below and also counts as disabled.
                regKeyHandle.ReadDwordValue(
                    RegistryHive.LocalMachine,
                    coreIsolationKey,
                    coreIsoJey,
                    out u32Value
                    );
                bResult = (u32Value != 0);
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Fills CoreType by asking the core type of each processor mask 1 &lt;&lt; i, stepping by
        /// 2 when multithreaded so there is one entry per core.
        /// </summary>
        private void
        SortingPCore(
            bool bMultiThread

        )
        {
            int delta = 0;
            UInt32 coreType = 0;
            // Cleared first so a repeated call rebuilds the list instead of appending.
            if (CoreType.Count > 0)
            {
                CoreType.Clear();
            }
            if (bMultiThread)
            {
                delta = 2;
            }
            else
            {
                delta = 1;
            }
            // With 16 threads and multithreading, processors 0, 2, ..., 14 are queried, giving 8
            // entries.
            for (int i = 0; i < ThreadCount; i += delta)
            {
                // Only types 2 and 1 are kept as such; any other reported value is stored as 0,
                // and WriteOcMailBoxPerCoreRatio skips those processors.
                ProcessorInterpretor.GetCoreType((UInt64)1 << i, out coreType);
                if (coreType == 2)
                {
                    CoreType.Add(2);
                }
                else if (coreType == 1)
                {
                    CoreType.Add(1);
                }
                else
                {
                    CoreType.Add(0);
                }
            }
        }
        #endregion // Private Functions
    }
}
