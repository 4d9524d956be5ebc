using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Relies on m_overclockingMailboxManager, m_easySetupMgr, CoreCount, ThreadCount, FlexRatio,
    /// MaximumNonTurboRatio and the MSR_ address constants other than MSR_TURBO_RATIO_SEMAPHORE,
    /// all inherited rather than declared here.
    /// </summary>
    internal class IntelCpuRatioBroadwellE : IntelCpuRatioHaswellE
    {
        /// <summary>
        /// Mailbox command numbers for the all-core ratio limit exchange. Each request places the
        /// command in bits 32-39, sets bit 63 and carries the ratio in bits 0-7, so a read request
        /// is 0x8000001000000000. These are uint, so every use casts them to UInt64 before &lt;&lt;
        /// 32, because a uint shift count of 32 is taken modulo 32 and would leave the value
        /// unshifted.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;
        /// <summary>
        /// Per-core mailbox commands, sent after the process has been pinned to one logical
        /// processor. Being ulong, &lt;&lt; 32 shifts them in 64 bits, and 0x1D &lt;&lt; 32 with
        /// bit 63 gives 0x8000001D00000000.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ = 0x1C;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE = 0x1D;

        /// <summary>
        /// ApplicationId of the entry for n active cores. RetrieveTurboRatioLimitMsr assigns them
        /// by core index: indexes 0-5 get 3-8, indexes 6-7 get 28-29, and index 8 onward gets index
        /// + 31, so index 8 gives 39 (APPID_CPU_9C) and index 21 gives 52 (APPID_CPU_22C).
        /// </summary>
        private const byte APPID_CPU_1C = 3;
        private const byte APPID_CPU_2C = 4;
        private const byte APPID_CPU_3C = 5;
        private const byte APPID_CPU_4C = 6;
        private const byte APPID_CPU_5C = 7;
        private const byte APPID_CPU_6C = 8;
        private const byte APPID_CPU_7C = 28;
        private const byte APPID_CPU_8C = 29;
        private const byte APPID_CPU_9C = 39;
        private const byte APPID_CPU_10C = 40;
        private const byte APPID_CPU_11C = 41;
        private const byte APPID_CPU_12C = 42;
        private const byte APPID_CPU_13C = 43;
        private const byte APPID_CPU_14C = 44;
        private const byte APPID_CPU_15C = 45;
        private const byte APPID_CPU_16C = 46;
        private const byte APPID_CPU_17C = 47;
        private const byte APPID_CPU_18C = 48;
        private const byte APPID_CPU_19C = 49;
        private const byte APPID_CPU_20C = 50;
        private const byte APPID_CPU_21C = 51;
        private const byte APPID_CPU_22C = 52;

        /// <summary>
        /// Written after the turbo limit MSRs, with bit 63 set on top of the value read from it.
        /// </summary>
        protected const uint MSR_TURBO_RATIO_SEMAPHORE = 0x1AC;

        /// <summary>
        /// Creates no mailbox itself; the methods that use m_overclockingMailboxManager check it
        /// for null and return early when it is missing.
        /// </summary>
        public IntelCpuRatioBroadwellE()
        {
        }

        /// <summary>
        /// Hands the EasySetup manager to the base constructor, then creates an OverclockingMailbox
        /// only if m_overclockingMailboxManager is still null, so an instance already set is kept.
        /// </summary>
        public IntelCpuRatioBroadwellE(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
        }

        #region [ ===== public function ===== ]
        /// <summary>
        /// Appends one entry per core to pTunningConfigDatas, then loads the EasySetup TurboRatio
        /// entries and copies their maximum values onto the list by index. Items already in the
        /// list are not cleared, so they stay at the front and are paired with the first source
        /// entries.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> pSourceData = null;

            // A null list returns before any MSR or mailbox access.
            if (pTunningConfigDatas == null)
            {
                return;
            }

            // 获取ＣＰＵＲａｔｉｏ限制ＭＳＲ
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            // Falls back to the EasySetupTableManagement singleton when no manager has been set.
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            // A fresh list on each call; GetData fills it through the ref parameter.
            pSourceData = new List<TuningConfigData>();
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref pSourceData);

            // pSourceData may grow inside UpdateRangeValue when it holds fewer entries than the
            // destination list.
            UpdateRangeValue(ref pSourceData, ref pTunningConfigDatas);
        }

        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
        }

        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }
        #endregion


        #region [ ===== protected function ===== ]
        /// <summary>
        /// Sends each item's ratio to the mailbox on the logical processor chosen by its
        /// ApplicationId, and on hyper-threaded parts repeats the write on the sibling thread. It
        /// pins affinity without restoring it; UpdatePercoreRatio, its caller here, restores the
        /// saved affinity in its own finally block.
        /// </summary>
        protected virtual void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 uLowValue = 0;
            int iIncrement = 1;

            if (m_overclockingMailboxManager == null)
            {
                return;
            }

            try
            {
                // A return from inside try still runs finally, so Unlock is called even when
                // Lock(false) failed.
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                // With more threads than cores, the code treats each core as owning two adjacent
                // logical processors, so the first thread of core n is bit n*2. With 8 cores and
                // 16 threads, APPID_CPU_4C pins to 1 << 6, which is logical processor 6.
                if (ThreadCount > CoreCount)
                {
                    iIncrement = 2;
                }
                foreach (SaveTunningConfigData dataItem in pSaveTunningConfigDatas)
                {
                    switch (dataItem.ApplicationId)
                    {
                        case APPID_CPU_1C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1));
                            break;
                        case APPID_CPU_2C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << iIncrement));
                            break;
                        case APPID_CPU_3C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (2 * iIncrement)));
                            break;
                        case APPID_CPU_4C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (3 * iIncrement)));
                            break;
                        case APPID_CPU_5C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (4 * iIncrement)));
                            break;
                        case APPID_CPU_6C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (5 * iIncrement)));
                            break;
                        case APPID_CPU_7C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (6 * iIncrement)));
                            break;
                        case APPID_CPU_8C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (7 * iIncrement)));
                            break;
                        case APPID_CPU_9C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (8 * iIncrement)));
                            break;
                        case APPID_CPU_10C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (9 * iIncrement)));
                            break;
                        case APPID_CPU_11C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (10 * iIncrement)));
                            break;
                        case APPID_CPU_12C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (11 * iIncrement)));
                            break;
                        case APPID_CPU_13C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (12 * iIncrement)));
                            break;
                        case APPID_CPU_14C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (13 * iIncrement)));
                            break;
                        case APPID_CPU_15C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (14 * iIncrement)));
                            break;
                        case APPID_CPU_16C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (15 * iIncrement)));
                            break;
                        case APPID_CPU_17C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (16 * iIncrement)));
                            break;
                        case APPID_CPU_18C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (17 * iIncrement)));
                            break;
                        case APPID_CPU_19C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (18 * iIncrement)));
                            break;
                        case APPID_CPU_20C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (19 * iIncrement)));
                            break;
                        case APPID_CPU_21C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (20 * iIncrement)));
                            break;
                        case APPID_CPU_22C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (21 * iIncrement)));
                            break;
                        // Ids 30 to 38, and any id not listed, change no affinity, so that item's
                        // mailbox requests go to whichever processor the previous item or the
                        // caller left pinned.
                        case 30:
                            break;
                        case 31:
                            break;
                        case 32:
                            break;
                        case 33:
                            break;
                        case 34:
                            break;
                        case 35:
                            break;
                        case 36:
                            break;
                        case 37:
                            break;
                        case 38:
                            break;
                    }

                    // Per-core read request 0x8000001C00000000, sent and answered before the write
                    // request below.
                    uLowValue = 0x8000000000000000;
                    uLowValue |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;

                    m_overclockingMailboxManager.Write(uLowValue);
                    m_overclockingMailboxManager.Read(out uLowValue);

                    // Write request carrying the item's ratio in both bits 0-7 and bits 8-15; for
                    // CurrentValue 40 (0x28) the word is 0x8000001D00002828.
                    uLowValue = 0x8000000000000000;
                    uLowValue |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;

                    uLowValue &= 0xFFFFFFFFFFFF0000;
                    uLowValue |= (dataItem.CurrentValue << 8);
                    uLowValue |= dataItem.CurrentValue;
                    m_overclockingMailboxManager.Write(uLowValue);

                    #region [ ===== 更新多线程 ===== ]
                    // The same request is written again on the core's second thread, the bit after
                    // the core's. For example, ApplicationId 5 gives 1 << 5 = 0x20, which is
                    // logical processor 5.
                    if (iIncrement == 2)
                    {
                        switch (dataItem.ApplicationId)
                        {
                            case APPID_CPU_1C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1 + 1));
                                break;
                            case APPID_CPU_2C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (iIncrement + 1));
                                break;
                            case APPID_CPU_3C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (2 * iIncrement + 1));
                                break;
                            case APPID_CPU_4C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (3 * iIncrement + 1));
                                break;
                            case APPID_CPU_5C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (4 * iIncrement + 1));
                                break;
                            case APPID_CPU_6C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (5 * iIncrement + 1));
                                break;
                            case APPID_CPU_7C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (6 * iIncrement + 1));
                                break;
                            case APPID_CPU_8C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (7 * iIncrement + 1));
                                break;
                            case APPID_CPU_9C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (8 * iIncrement + 1));
                                break;
                            case APPID_CPU_10C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (9 * iIncrement + 1));
                                break;
                            case APPID_CPU_11C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (10 * iIncrement + 1));
                                break;
                            case APPID_CPU_12C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (11 * iIncrement + 1));
                                break;
                            case APPID_CPU_13C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (12 * iIncrement + 1));
                                break;
                            case APPID_CPU_14C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (13 * iIncrement + 1));
                                break;
                            case APPID_CPU_15C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (14 * iIncrement + 1));
                                break;
                            case APPID_CPU_16C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (15 * iIncrement + 1));
                                break;
                            case APPID_CPU_17C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (16 * iIncrement + 1));
                                break;
                            case APPID_CPU_18C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (17 * iIncrement + 1));
                                break;
                            case APPID_CPU_19C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (18 * iIncrement + 1));
                                break;
                            case APPID_CPU_20C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (19 * iIncrement + 1));
                                break;
                            case APPID_CPU_21C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (20 * iIncrement + 1));
                                break;
                            case APPID_CPU_22C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (21 * iIncrement + 1));
                                break;
                            case 30:
                                break;
                            case 31:
                                break;
                            case 32:
                                break;
                            case 33:
                                break;
                            case 34:
                                break;
                            case 35:
                                break;
                            case 36:
                                break;
                            case 37:
                                break;
                            case 38:
                                break;
                        }
                        // uLowValue still holds the write request built for the first thread, so
                        // both threads of the core receive the same ratio bytes.
                        m_overclockingMailboxManager.Write(uLowValue);
                    }
                    #endregion
                }
            }
            catch
            {
                // The exception passes to the caller after finally unlocks the mailbox; affinity
                // stays wherever the switch last pinned it.
                throw;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Reads one core's two mailbox ratio bytes by pinning the process to that core's first
        /// logical processor and sending the per-core read request. Affinity is left pinned, and
        /// the caller restores it.
        /// </summary>
        protected virtual void RetrievePerCoreRatioLimitMsr(int CoreNumber, out int iPerCoreRatio, out int iPerCoreD4Ratio)
        {
            UInt64 uLowValue = 0;
            int iIncrement = 1;
            Process processCurrent = null;
            // These 35s are what the caller gets when there is no mailbox or the lock is refused,
            // since both cases return before the read.
            iPerCoreRatio = 35;
            iPerCoreD4Ratio = 35;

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

                // Maps a core number to its first logical processor. With hyper-threading, core 3
                // is processor 6 (mask 0x40); without it, core 3 is processor 3 (mask 0x8).
                if (ThreadCount == CoreCount)
                {
                    iIncrement = CoreNumber;
                }
                else
                {
                    iIncrement = CoreNumber * 2;
                }

                processCurrent = Process.GetCurrentProcess();
                if (processCurrent != null)
                {
                    processCurrent.ProcessorAffinity = (IntPtr)((1L << iIncrement));
                }

                // Per-core read request 0x8000001C00000000; the reply replaces uLowValue.
                uLowValue = 0x8000000000000000;
                uLowValue |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;

                m_overclockingMailboxManager.Write(uLowValue);
                m_overclockingMailboxManager.Read(out uLowValue);
                // Bits 0-7 become iPerCoreRatio and bits 8-15 become iPerCoreD4Ratio; a reply
                // ending in 0x2A2D gives 45 and 42.
                iPerCoreRatio = (int)(uLowValue & 0x00000000000000FF);
                iPerCoreD4Ratio = (int)((uLowValue & 0x000000000000FF00) >> 8);
            }
            catch
            {
                // Any exception yields 0 for both values without being rethrown, and
                // RetrieveTurboRatioLimitMsr treats a 0 ratio as the cue to use the MSR byte
                // instead.
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Splits on CoreCount. Ten or fewer cores get the highest requested ratio in every byte
        /// plus per-core mailbox writes, while more cores get each item's own ratio in its MSR
        /// byte; for example, 8 cores take UpdatePercoreRatio and 12 take UpdatePercoreRatioOver10.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (CoreCount <= 10)
            {
                UpdatePercoreRatio(ref pSaveTunningConfigDatas);
            }
            else
            {
                UpdatePercoreRatioOver10(ref pSaveTunningConfigDatas);
            }
        }

        /// <summary>
        /// Programs one all-core ratio, the largest CurrentValue in the list, into the mailbox,
        /// IA32_PERF_CTL and the turbo limit MSRs. It then passes the list to
        /// UpdatePerCoreRatioLimitMsr for the per-core mailbox values.
        /// </summary>
        private void UpdatePercoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 uLowValue = 0;       //MSR
            UInt64 uEIST_value = 0;
            UInt64 uPerfCTlValue = 0;
            UInt64 ratios = 0;
            UInt64 max_raio = 0;
            // Saved before any pinning and restored in finally, including when a return or an
            // exception leaves the try block.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // An empty list returns before the lock is taken, so nothing is written.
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

                // Sets the EIST bit on every logical processor before the mailbox and
                // IA32_PERF_CTL writes; it is cleared again once they are done.
                SwtichEIST_Status(true);

                // Items {38, 45, 42} give max_raio 45, and every byte written below uses this one
                // value.
                for (int index = 0; index < pSaveTunningConfigDatas.Count; index++)
                {
                    if (max_raio < pSaveTunningConfigDatas[index].CurrentValue)
                    {
                        max_raio = pSaveTunningConfigDatas[index].CurrentValue;
                    }
                }

                #region[ read perf MSR ]

                //read perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uEIST_value);

                #endregion[ read perf MSR ]

                #region[ close ]

                // Builds the mailbox read request 0x8000001000000000, with command 0x10 in bits
                // 32-39 and bit 63 set, and waits 10 ms before reading the reply.
                uLowValue |= 0x1000000000;//0 to 1
                uLowValue |= 0x000000;
                uLowValue |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(uLowValue);
                Thread.Sleep(10);

                #endregion[ close ]

                #region[ read Mailbox ratio & update ]

                //read Mailbox ratio
                m_overclockingMailboxManager.Read(out uLowValue);

                // Replaces the reply's low byte with max_raio while bits 8-31 keep what the
                // mailbox returned, then ORs in 0x11 at bits 32-39 and bit 63 to make the write
                // request. With max_raio 45 and zeros elsewhere, the word is 0x800000110000002D.
                uLowValue &= 0xFFFFFFFFFFFFFF00;
                uLowValue |= max_raio;

                uLowValue |= 0x1100000000;
                uLowValue |= 0x000000;
                uLowValue |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(uLowValue);
                // The mailbox write is given 500 ms before the IA32_PERF_CTL writes follow.
                Thread.Sleep(500);

                #endregion[ read Mailbox ratio & update ]

                #region[ update to IA32_PERF_CTl ]

                //update to perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uPerfCTlValue);
                // IA32_PERF_CTL carries the requested ratio in bits 8-15. Only that byte of the
                // value read from the current processor is replaced, so max_raio 45 puts 0x2D00
                // there, and the same value is then written to logical processors 0 to
                // ThreadCount-1.
                uPerfCTlValue &= 0xFFFFFFFFFFFF00FF;
                uPerfCTlValue |= (max_raio << 8);

                for (int threadItem = 0; threadItem < ThreadCount; threadItem++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << threadItem));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uPerfCTlValue);
                }

                // Clears the EIST bit and leaves the process pinned to logical processor
                // ThreadCount-1, where the MSR reads and writes below run.
                SwtichEIST_Status(false);

                #endregion[ update to IA32_PERF_CTl ]

                #region[ update MSR_TURBO_RATIO_LIMIT ]

                //read perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uLowValue);

                // Fills one byte per core, for up to 8 cores. Each pass widens the clear mask
                // (index 0 clears byte 0, index 2 clears bytes 0-2), so bytes 0 to n-1 are zeroed
                // while the higher bytes keep their read value. With 6 cores and a maximum of 45,
                // ratios is 0x00002D2D2D2D2D2D.
                for (int index1 = 0; index1 < CoreCount; index1++)
                {
                    if (index1 == 8)
                    {
                        break;
                    }
                    else
                    {
                        uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                        ratios |= max_raio << (8 * index1);
                    }
                }

                uLowValue |= ratios;

                //update perf MSR 
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uLowValue);
                #endregion[ update MSR_TURBO_RATIO_LIMIT ]

                #region[ update MSR_TURBO_RATIO_LIMIT1 ]
                // MSR_TURBO_RATIO_LIMIT1 holds the bytes for cores 9 to 16; with at most 10 cores
                // on this path, the loop runs once or twice.
                if (CoreCount > 8)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out uLowValue);

                    for (int index1 = 0; index1 < (CoreCount - 8); index1++)
                    {
                        if (((index1 + 8) >= CoreCount) || ((index1 + 8) > 16)) // arrary size is 16
                        {
                            break;
                        }
                        else
                        {
                            uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                            ratios |= max_raio << (8 * index1);
                        }
                    }

                    uLowValue |= ratios;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref uLowValue);
                }
                #endregion[ update MSR_TURBO_RATIO_LIMIT1 ]

                #region[ update MSR_TURBO_RATIO_LIMIT2 ]
                uPerfCTlValue = 0;
                if (CoreCount > 16)    // LC3/2011A+ CPU CC
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uLowValue);

                    for (int index1 = 0; index1 < (CoreCount - 16); index1++)
                    {
                        if ((((index1 + 16) >= CoreCount) || ((index1 + 16) > 16)))
                        {
                            break;
                        }
                        else
                        {
                            uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                            ratios |= max_raio << (8 * (index1));
                        }
                    }

                    uLowValue |= ratios;
                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uLowValue);
                }
                #endregion[ update MSR_TURBO_RATIO_LIMIT2 ]

                // After the limit MSRs are written, bit 63 of the semaphore register is set while
                // its other bits keep their read value.
                uLowValue = 0;
                // Found a error on Intel Core i5-4690K processor that it can"t detect user-configured ratio limit after updating.
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out uLowValue);
                uLowValue |= 0x8000000000000000;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref uLowValue);

                // The per-core mailbox writes run while this method still holds the mailbox lock.
                // UpdatePerCoreRatioLimitMsr calls Lock and Unlock itself, and its finally runs
                // before the Unlock below.
                UpdatePerCoreRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Restores the affinity saved on entry before releasing the mailbox lock,
                // including when an exception is propagating.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Variant for more than 10 cores. The mailbox limit and IA32_PERF_CTL get the first item's
        /// ratio, each turbo limit byte gets its own item's ratio, and no per-core mailbox writes
        /// are made.
        /// </summary>
        private void UpdatePercoreRatioOver10(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 uLowValue = 0;       //MSR
            UInt64 uRatioLimitValue = 0;
            UInt64 uEIST_value = 0;
            UInt64 uPerfCTlValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            // Nothing is written for an empty list; the check comes before the lock.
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

                SwtichEIST_Status(true);

                #region[ read perf MSR ]

                //read perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uEIST_value);

                #endregion[ read perf MSR ]

                #region[ close ]

                uLowValue |= 0x1000000000;//0 to 1
                uLowValue |= 0x000000;
                uLowValue |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(uLowValue);
                Thread.Sleep(10);

                #endregion[ close ]

                #region[ read Mailbox ratio & update ]

                //read Mailbox ratio
                m_overclockingMailboxManager.Read(out uLowValue);

                uLowValue &= 0xFFFFFFFFFFFFFF00;
                // pSaveTunningConfigDatas[0] supplies the all-core ratio here rather than the list
                // maximum, so items {45, 44, 43} send 45 to the mailbox and IA32_PERF_CTL.
                uLowValue |= pSaveTunningConfigDatas[0].CurrentValue;

                uLowValue |= 0x1100000000;
                uLowValue |= 0x000000;
                uLowValue |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(uLowValue);
                Thread.Sleep(500);

                #endregion[ read Mailbox ratio & update ]

                #region[ update to IA32_PERF_CTl ]

                //update to perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uPerfCTlValue);
                uPerfCTlValue &= 0xFFFFFFFFFFFF00FF;
                uPerfCTlValue |= (pSaveTunningConfigDatas[0].CurrentValue << 8);

                for (int threadItem = 0; threadItem < ThreadCount; threadItem++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << threadItem));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uPerfCTlValue);
                }

                SwtichEIST_Status(false);

                #endregion[ update to IA32_PERF_CTl ]

                #region[ update MSR_TURBO_RATIO_LIMIT ]

                //read perf MSR
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uLowValue);

                // Byte i of MSR_TURBO_RATIO_LIMIT takes the low byte of item i, so items 45 and 44
                // at indexes 0 and 1 give 0x2C2D in the low 16 bits. The list must hold an entry
                // for every core index read here; otherwise the ArgumentOutOfRangeException is
                // rethrown after finally restores affinity and unlocks.
                for (int index1 = 0; index1 < CoreCount; index1++)
                {
                    if (index1 == 8)
                    {
                        break;
                    }
                    else
                    {
                        uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                        uRatioLimitValue |= ((UInt64)(pSaveTunningConfigDatas[index1].CurrentValue & 0xFF) << (8 * index1));
                    }
                }

                uLowValue |= uRatioLimitValue;

                //update perf MSR 
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uLowValue);
                #endregion[ update MSR_TURBO_RATIO_LIMIT ]

                #region[ update MSR_TURBO_RATIO_LIMIT1 ]
                // Byte i of MSR_TURBO_RATIO_LIMIT1 takes item i + 8, so with 12 cores, items 8-11
                // fill bytes 0-3. Both accumulators are reset first, so nothing from the previous
                // register is carried in.
                if (CoreCount > 8)
                {
                    uLowValue = 0;
                    uRatioLimitValue = 0;

                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out uLowValue);

                    for (int index1 = 0; index1 < (CoreCount - 8); index1++)
                    {
                        if (((index1 + 8) >= CoreCount) || ((index1 + 8) > 16)) // arrary size is 16
                        {
                            break;
                        }
                        else
                        {
                            uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                            uRatioLimitValue |= ((UInt64)pSaveTunningConfigDatas[index1 + 8].CurrentValue << (8 * index1));
                        }
                    }

                    uLowValue |= uRatioLimitValue;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref uLowValue);
                }
                #endregion[ update MSR_TURBO_RATIO_LIMIT1 ]

                #region[ update MSR_TURBO_RATIO_LIMIT2 ]
                uPerfCTlValue = 0;
                // With more than 16 cores, byte i of MSR_TURBO_RATIO_LIMIT2 takes item i + 16, so
                // 18 cores fill bytes 0 and 1 from items 16 and 17.
                if (CoreCount > 16)    // LC3/2011A+ CPU CC
                {
                    uLowValue = 0;

                    uRatioLimitValue = 0;
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uLowValue);

                    for (int index1 = 0; index1 < (CoreCount - 16); index1++)
                    {
                        if ((((index1 + 16) >= CoreCount) || ((index1 + 16) > 24)))
                        {
                            break;
                        }
                        else
                        {
                            uLowValue &= 0xFFFFFFFFFFFFFF00UL << (8 * index1);
                            uRatioLimitValue |= ((UInt64)pSaveTunningConfigDatas[index1 + 16].CurrentValue << (8 * (index1)));
                        }
                    }

                    uLowValue |= uRatioLimitValue;
                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uLowValue);
                }
                #endregion[ update MSR_TURBO_RATIO_LIMIT2 ]

                // Sets bit 63 of the semaphore register after the limit writes, in the same way as
                // UpdatePercoreRatio.
                uLowValue = 0;
                // Found a error on Intel Core i5-4690K processor that it can"t detect user-configured ratio limit after updating.
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out uLowValue);
                uLowValue |= 0x8000000000000000;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref uLowValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Restores the saved affinity, then releases the mailbox lock.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Returns the all-core turbo ratio and its allowed range. The ratio is the byte for
        /// CoreCount active cores, at bit offset (CoreCount-1)*8, and the last byte (bits 56-63)
        /// for 8 or more cores. For example, 8 or 10 cores read bits 56-63. A single core reads
        /// bits 0-7.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            UInt64 lpWriteBuffer = 0;
            UInt64 mask = 0xff;
            UInt64 bit = 0;
            int shiftRatio = 0;
            UInt32 ratio = 0;

            // The outputs are zeroed first; because they are ref parameters, the zeros stay with
            // the caller if a later read throws.
            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out lpWriteBuffer);

            shiftRatio = 0;
            if (CoreCount > 1)
            {
                shiftRatio = (int)(Math.Min(CoreCount, 8) - 1) * 8;
            }
            if (shiftRatio > 0)
            {
                bit = mask << shiftRatio;
                ratio = (UInt32)((lpWriteBuffer & bit) >> shiftRatio);
            }
            else
            {
                ratio = (UInt32)(lpWriteBuffer & mask);
            }

            pRatioValue = ratio;

            // The 12-80 range is only a starting point: RatioMin is replaced from
            // MSR_PLATFORM_INFO and RatioMax by the flex checks below.
            pRatioRange.RatioMin = 0xC;
            pRatioRange.RatioMax = 0x50;

            pRatioRange.Step = 0x1;
            NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out lpWriteBuffer);
            // RatioMin is bits 40-43 of MSR_PLATFORM_INFO, so a value of 0x00000C0000000000 yields
            // 12.
            pRatioRange.RatioMin = (UInt32)((lpWriteBuffer & 0xF0000000000) >> 40);

            #region [ ===== 获取锁超频倍频 ===== ]
            NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out lpWriteBuffer);
            UInt64 valueFlexRatioEn = 0;
            // Takes bits 17-19 of MSR_FLEX_RATIO as a number from 0 to 7; with all three bits set
            // it is 7.
            valueFlexRatioEn = (((lpWriteBuffer & 0xF0000) >> 16) >> 1);
            // A value of 7 gives the full maximum of 80, 0 caps RatioMax at the ratio just read,
            // and 1-6 allow ratio + FlexRatio. For example, ratio 40 with FlexRatio 4 gives a cap
            // of 44.
            if (valueFlexRatioEn == 7)
            {
                pRatioRange.RatioMax = 0x50;
            }
            else
            {
                if (valueFlexRatioEn == 0)
                {
                    pRatioRange.RatioMax = ratio;
                }
                else
                {
                    pRatioRange.RatioMax = ratio + FlexRatio;
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds one TuningConfigData per core with range 12-80 in steps of 1. Each core's current
        /// value is the mailbox per-core ratio read on that core, or that core's byte from the
        /// turbo limit MSRs when the mailbox gives 0; the second mailbox byte becomes the default.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int iMaxValue = 0;
            int iDefaulValue = 0;
            int iResult = 0;
            int iIncrement = 0;
            UInt64 lpWriteBuffer = 0;
            // Saved here because RetrievePerCoreRatioLimitMsr pins the process for each core and
            // does not restore it.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                for (int index = 0; index < CoreCount; index++)
                {
                    iMaxValue = 0;
                    // Leaves the process pinned to this core's first logical processor, so the MSR
                    // reads that follow run there.
                    RetrievePerCoreRatioLimitMsr(index, out iMaxValue, out iDefaulValue);

                    // Core index i reads byte i % 8 of MSR_TURBO_RATIO_LIMIT (indexes 0-7),
                    // MSR_TURBO_RATIO_LIMIT1 (8-15) or MSR_TURBO_RATIO_LIMIT2 (16-23); index 10
                    // takes bits 16-23 of LIMIT1. An index of 24 or above matches no branch and
                    // keeps the previous core's iResult.
                    if (index < 8)
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out lpWriteBuffer);
                        iIncrement = 0;
                        if (index > 0)
                        {
                            iIncrement = 8 * index;
                            iResult = (int)(lpWriteBuffer >> iIncrement) & 0xFF;
                        }
                        else
                        {
                            iResult = (int)(lpWriteBuffer & 0xFF);
                        }
                    }
                    else if (index > 7 && index < 16)
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out lpWriteBuffer);
                        iIncrement = 0;
                        iIncrement = 8 * (index - 8);
                        iResult = (int)(lpWriteBuffer >> iIncrement) & 0xFF;
                    }
                    else if (index > 15 && index < 24)
                    {
                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out lpWriteBuffer);
                        iIncrement = 0;
                        iIncrement = 8 * (index - 16);
                        iResult = (int)(lpWriteBuffer >> iIncrement) & 0xFF;
                    }

                    // Falls back to the MSR byte only when the mailbox gave 0, which includes the
                    // exception path; the 35 returned when there is no mailbox is kept.
                    if (iMaxValue == 0)
                    {
                        iMaxValue = iResult;
                    }

                    TuningConfigData dataItem = new TuningConfigData();

                    // Every entry gets exactly one range, which is the ValueRanges[0] that
                    // UpdateRangeValue overwrites.
                    dataItem.ValueRanges.Add(new TuningValueRange
                    {
                        BaseValue = 12,
                        Increment = 1,
                        MaximumValue = 80,
                        Precision = 1
                    });

                    // Add more items for core8011
                    if (index < 6)
                    {
                        // Index 0 gets 3 (APPID_CPU_1C), index 6 gets 28 (APPID_CPU_7C) and index
                        // 8 gets 39 (APPID_CPU_9C), so ids 30-38 are never produced here.
                        dataItem.ApplicationId = index + 3;
                    }
                    else if (index >= 6 && index < 8)
                    {
                        dataItem.ApplicationId = index + 22;
                    }
                    else
                    {
                        dataItem.ApplicationId = index + 31;
                    }

                    dataItem.Type = TuningConfigDataType.CpuCoreRatio;
                    dataItem.Title = string.Format("{0} Active Core", index + 1);
                    // DefaultValue is the mailbox's second byte, while CurrentValue and
                    // ActiveValue share the chosen ratio; all come from masked bytes or the 35
                    // default, so none is negative.
                    dataItem.DefaultValue = Convert.ToUInt32(iDefaulValue);
                    dataItem.CurrentValue = Convert.ToUInt32(iMaxValue);
                    dataItem.ActiveValue = Convert.ToUInt32(iMaxValue);
                    dataItem.IsEditable = true;

                    // Appends without clearing the list.
                    pTunningConfigDatas.Add(dataItem);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Restores the affinity changed by RetrievePerCoreRatioLimitMsr, including when an
                // exception propagates.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Uses the same CoreCount split as the list overload. threadcount bounds only the
        /// IA32_PERF_CTL loop, while the EIST toggles use ThreadCount.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(UInt32 ratioValue, int threadcount)
        {
            if (CoreCount <= 10)
            {
                UpdatePercoreRatio(ratioValue, threadcount);
            }
            else
            {
                UpdatePercoreRatioOver10(ratioValue, threadcount);
            }
        }

        /// <summary>
        /// Programs one ratio on every core. A ratioValue of 0 is sent to the mailbox as 80 (0x50)
        /// and to the MSRs as the MSR_PLATFORM_INFO bits 8-15 value. After the MSRs it sends
        /// per-core mailbox requests on each core, and on a second processor mask when ThreadCount
        /// exceeds CoreCount.
        /// </summary>
        private void UpdatePercoreRatio(UInt32 ratioValue, int threadcount)
        {
            UInt64 lpWriteBuffer = 0;
            UInt64 bit = 0;
            UInt64 lps = 0;
            UInt64 lpRead = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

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

                #region [ ===== 关闭平台超频 ===== ]
                // Mailbox read request 0x8000001000000000; the reply read after 10 ms is the base
                // for the write request.
                lpWriteBuffer |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;     // 开启平台超频的命令	                    
                lpWriteBuffer |= 0x000000;                              // CMD Addr 
                lpWriteBuffer |= 0x8000000000000000;                    // set run_busy bit
                m_overclockingMailboxManager.Write(lpWriteBuffer);

                Thread.Sleep(10);

                m_overclockingMailboxManager.Read(out lpWriteBuffer);
                #endregion

                #region [ ===== 开启平台超频 ===== ]
                // Mailbox Limit Ratio[7:0]
                lpWriteBuffer &= 0xFFFFFFFFFFFFFF00;                    // clear bit

                // A zero ratio is sent to the mailbox as 80 (0x50).
                if (ratioValue == 0)
                {
                    lpWriteBuffer |= 0x50;
                }
                else
                {
                    lpWriteBuffer |= ratioValue;
                }

                // Keeps only bits 0-31 of the reply, with the new ratio in bits 0-7, then adds
                // command 0x11 and bit 63; ratio 42 with zeros elsewhere gives 0x800000110000002A.
                lpWriteBuffer &= 0xFFFFFFFF;                    // clear bit
                lpWriteBuffer |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;    // 开启平台超频的命令
                lpWriteBuffer |= 0x000000;                              // CMD Addr 
                lpWriteBuffer |= 0x8000000000000000;                    // set run_busy bit

                m_overclockingMailboxManager.Write(lpWriteBuffer);

                // The mailbox write is given 500 ms before the EIST bit is set.
                Thread.Sleep(500);
                #endregion

                SwtichEIST_Status(true);

                // For the MSRs, a zero ratio becomes bits 8-15 of MSR_PLATFORM_INFO, so a read
                // ending in 0x2300 gives 35. This happens after the mailbox write, which has
                // already gone out as 80.
                if (ratioValue == 0)
                {
                    //获取倍频
                    NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out lpWriteBuffer);
                    lpWriteBuffer &= 0xFF00;
                    lpWriteBuffer >>= 8;
                    ratioValue = (uint)lpWriteBuffer;
                }

                #region [ ===== 写入0x1AD 倍频 ===== ]
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out lpWriteBuffer);

                // Uses the same widening-mask byte fill as the list overload, for up to 8 cores.
                // ratioValue & 0xFF keeps a single byte, so 300 (0x12C) would be stored as 44
                // (0x2C).
                for (int index = 0; index < CoreCount; index++)
                {
                    if (index == 8)
                    {
                        break;
                    }

                    //MSR
                    lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                    //Mask bit
                    bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                }

                lpWriteBuffer |= bit;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref lpWriteBuffer);
                #endregion
                lpWriteBuffer = 0;
                #region [ ===== 写入0x1AE 倍频 (8c)===== ]
                // MSR_TURBO_RATIO_LIMIT1 gets CoreCount - 8 bytes, for 9 to 16 cores.
                if (CoreCount > 8 && CoreCount <= 16)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out lpWriteBuffer);

                    for (int index = 0; index < CoreCount - 8; index++)
                    {
                        //MSR
                        lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                        //Mask bit
                        bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                    }

                    lpWriteBuffer |= bit;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref lpWriteBuffer);
                }
                #endregion
                lpWriteBuffer = 0;
                #region [ ===== 写入0x1AF 倍频 ===== ]
                if (CoreCount > 16 && CoreCount <= 18)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out lpWriteBuffer);

                    for (int index = 0; index < (CoreCount - 16); index++)
                    {
                        //MSR
                        lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                        //Mask bit
                        bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                    }

                    lpWriteBuffer |= bit;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref lpWriteBuffer);
                }
                #endregion

                //更新倍频
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out lps);
                // Sets bit 63 of the semaphore register after the limit MSRs are written.
                lps |= 0x8000000000000000;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref lps);

                #region [ ===== 写进Processor ===== ]
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out lpWriteBuffer);
                lpWriteBuffer &= 0xFFFFFFFFFFFF00FF;
                // A ratio at or above MaximumNonTurboRatio requests 0xFF in IA32_PERF_CTL bits
                // 8-15, and a lower ratio is written as itself. If MaximumNonTurboRatio were 35,
                // ratio 42 would give 0xFF00 and ratio 30 would give 0x1E00.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    bit = 0xFF00;
                }
                else
                {
                    bit = ratioValue << 8;
                }
                lpWriteBuffer |= bit;

                // Writes the same value to logical processors 0 to threadcount-1, pinning the
                // process to each in turn.
                for (int index = 0; index < threadcount; index++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << index));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref lpWriteBuffer);
                }
                #endregion

                // For each core index, pins to logical processor index and sends a per-core read
                // followed by a write carrying only bits 0-7; ratio 42 gives 0x8000001D0000002A.
                // ratioValue was already replaced from MSR_PLATFORM_INFO when it was 0, so the
                // 0x50 branch applies only if that byte was also 0.
                for (int index = 0; index < CoreCount; index++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << index));

                    lpWriteBuffer = 0x8000000000000000;
                    lpWriteBuffer |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;

                    m_overclockingMailboxManager.Write(lpWriteBuffer);
                    m_overclockingMailboxManager.Read(out lpWriteBuffer);

                    lpWriteBuffer = 0x8000000000000000;
                    lpWriteBuffer |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    lpWriteBuffer &= 0xFFFFFFFFFFFFFF00;

                    if (ratioValue == 0)
                    {
                        lpWriteBuffer |= 0x50;
                    }
                    else
                    {
                        lpWriteBuffer |= ratioValue;
                    }

                    m_overclockingMailboxManager.Write(lpWriteBuffer);

                    #region [ ===== 更新多线程 ===== ]
                    if (ThreadCount > CoreCount)
                    {
                        // The mask is (1 << index*2) + 1, so index 0 gives 0x2 (processor 1) and
                        // index 2 gives 0x11 (processors 0 and 4).
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << (index * 2)) + 1);

                        lpWriteBuffer = 0x8000000000000000;
                        lpWriteBuffer |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;

                        m_overclockingMailboxManager.Write(lpWriteBuffer);
                        m_overclockingMailboxManager.Read(out lpWriteBuffer);

                        lpWriteBuffer = 0x8000000000000000;
                        lpWriteBuffer |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                        lpWriteBuffer &= 0xFFFFFFFFFFFFFF00;
                        if (ratioValue == 0)
                        {
                            lpWriteBuffer |= 0x50;
                        }
                        else
                        {
                            lpWriteBuffer |= ratioValue;
                        }

                        m_overclockingMailboxManager.Write(lpWriteBuffer);
                    }
                    #endregion
                }

                //获取锁超频倍频
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out lpRead);
                // Clears the EIST bit on logical processors 0 to ThreadCount-1 after all the
                // writes.
                SwtichEIST_Status(false);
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
        /// Variant for more than 10 cores. Unlike UpdatePercoreRatio, a zero ratio goes to the
        /// mailbox as 0, the reply's bits 32-63 stay under the new command bits, the limit MSRs
        /// have no 16- or 18-core upper bound, and no per-core mailbox writes follow.
        /// </summary>
        private void UpdatePercoreRatioOver10(UInt32 ratioValue, int threadcount)
        {
            UInt64 lpWriteBuffer = 0;
            UInt64 bit = 0;
            UInt64 lps = 0;
            UInt64 lpRead = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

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

                #region [ ===== 关闭平台超频 ===== ]
                lpWriteBuffer |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;     // 开启平台超频的命令	                    
                lpWriteBuffer |= 0x000000;                              // CMD Addr 
                lpWriteBuffer |= 0x8000000000000000;                    // set run_busy bit
                m_overclockingMailboxManager.Write(lpWriteBuffer);

                Thread.Sleep(10);

                m_overclockingMailboxManager.Read(out lpWriteBuffer);
                #endregion

                #region [ ===== 开启平台超频 ===== ]
                // Mailbox Limit Ratio[7:0]
                lpWriteBuffer &= 0xFFFFFFFFFFFFFF00;                    // clear bit
                // ratioValue goes in as given, 0 included, with no substitution of 80.
                lpWriteBuffer |= ratioValue;
                lpWriteBuffer |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;    // 开启平台超频的命令
                lpWriteBuffer |= 0x000000;                              // CMD Addr 
                lpWriteBuffer |= 0x8000000000000000;                    // set run_busy bit

                m_overclockingMailboxManager.Write(lpWriteBuffer);

                Thread.Sleep(500);
                #endregion

                SwtichEIST_Status(true);

                // Zero is replaced from MSR_PLATFORM_INFO bits 8-15 only for the MSR writes; the
                // mailbox has already received 0.
                if (ratioValue == 0)
                {
                    //获取倍频
                    NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out lpWriteBuffer);
                    lpWriteBuffer &= 0xFF00;
                    lpWriteBuffer >>= 8;
                    ratioValue = (uint)lpWriteBuffer;
                }

                #region [ ===== 写入0x1AD 倍频 ===== ]
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out lpWriteBuffer);

                for (int index = 0; index < CoreCount; index++)
                {
                    if (index == 8)
                    {
                        break;
                    }

                    //MSR
                    lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                    //Mask bit
                    bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                }

                lpWriteBuffer |= bit;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref lpWriteBuffer);
                #endregion
                lpWriteBuffer = 0;
                #region [ ===== 写入0x1AE 倍频 (8c)===== ]
                // Every core above 8 gets a LIMIT1 byte, so with 12 cores the loop runs 4 times.
                if (CoreCount > 8)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out lpWriteBuffer);

                    for (int index = 0; index < CoreCount - 8; index++)
                    {
                        //MSR
                        lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                        //Mask bit
                        bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                    }

                    lpWriteBuffer |= bit;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref lpWriteBuffer);
                }
                #endregion
                lpWriteBuffer = 0;
                #region [ ===== 写入0x1AF 倍频 ===== ]
                // Cores above 16 get LIMIT2 bytes, so 18 cores give 2 passes.
                if (CoreCount > 16)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out lpWriteBuffer);

                    for (int index = 0; index < (CoreCount - 16); index++)
                    {
                        //MSR
                        lpWriteBuffer &= 0xFFFFFFFFFFFFFF00UL << (8 * index);
                        //Mask bit
                        bit |= (UInt64)(ratioValue & 0xFF) << (8 * index);
                    }

                    lpWriteBuffer |= bit;

                    NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref lpWriteBuffer);
                }
                #endregion

                //更新倍频
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out lps);
                lps |= 0x8000000000000000;
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref lps);

                #region [ ===== 写进Processor ===== ]
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out lpWriteBuffer);

                lpWriteBuffer &= 0xFFFFFFFFFFFF00FF;
                // Same 0xFF rule as in UpdatePercoreRatio.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    bit = 0xFF00;
                }
                else
                {
                    bit = ratioValue << 8;
                }
                lpWriteBuffer |= bit;

                for (int index = 0; index < threadcount; index++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << index));
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref lpWriteBuffer);
                }
                #endregion

                //获取锁超频倍频
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out lpRead);
                // Clears the EIST bit once the IA32_PERF_CTL writes are done.
                SwtichEIST_Status(false);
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
        /// Copies ValueRanges[0].MaximumValue from source to destination by index, first padding
        /// pSourceData to the destination's length. If either list is empty, the method returns
        /// with nothing changed.
        /// </summary>
        protected virtual void UpdateRangeValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (pSourceData.Count == 0)
            {
                return;
            }

            if (pDestinationData.Count == 0)
            {
                return;
            }

            // Padding re-adds the entry at index - 1 after changing its ApplicationId. The branch
            // depends on pSourceData.Count, which grows with each Add, so starting from 4 entries
            // with 6 destinations, indexes 4 and 5 each take the previous ApplicationId plus 1.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData sourceData = new TuningConfigData();
                for (int index = pSourceData.Count; index < pDestinationData.Count; index++)
                {
                    sourceData = pSourceData[index - 1];
                    // Counts below 6 add 1. A count of 7 or 8 maps index 7 to 28 (APPID_CPU_7C)
                    // and index 8 to 29. A count of exactly 6, or above 8, uses 39 + (index - 9),
                    // so index 9 gets 39 (APPID_CPU_9C).
                    if (pSourceData.Count < 6)
                    {
                        sourceData.ApplicationId += 1;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        sourceData.ApplicationId = APPID_CPU_7C + (index - 7);
                    }
                    else
                    {
                        sourceData.ApplicationId = APPID_CPU_9C + (index - 9);
                    }
                    pSourceData.Add(sourceData);
                }
            }

            // Each source and destination entry needs at least one ValueRange. Only MaximumValue
            // is overwritten, so BaseValue 12 and the other range fields stay as built.
            for (int index = 0; index < pDestinationData.Count; index++)
            {
                TuningConfigData tuningData = pSourceData[index];
                pDestinationData[index].ValueRanges[0].MaximumValue = tuningData.ValueRanges[0].MaximumValue;
            }
        }
        #endregion

        #region [ ===== private function ===== ]

        /// <summary>
        /// Sets (true) or clears (false) bit 16 of IA32_MISC_ENABLE, the Enhanced Intel SpeedStep
        /// enable bit, on logical processors 0 to ThreadCount-1. The register is read once on the
        /// current processor, and that same 64-bit value is written to each processor.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            UInt64 uLowValue = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out uLowValue);
            if (bEnable)
            {
                // (uint)1 << 16 is widened to 64 bits for the OR, so bits above 31 of the read
                // value are kept.
                uLowValue |= (((uint)1) << 16);
            }
            else
            {
                uLowValue &= ~(((UInt64)1) << 16);
            }

            // Leaves the process pinned to processor ThreadCount-1; the callers restore affinity
            // in their finally blocks.
            for (int index = 0; index < ThreadCount; index++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << index));
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref uLowValue);
            }
        }
        #endregion

    }
}
