/*
 * Applies core-ratio and uncore-ratio overclocking settings. Core ratios follow a nine-step
 * sequence in both UpdateTurboRatioLimitMsr overloads. The ratio goes into bits 15:8 of the
 * performance control MSR on each logical processor, and per-core turbo limits are packed into one
 * register. The IA core ratio is then read and rewritten through the overclocking mailbox, and
 * bits are set in the four MSRs declared here on each logical processor. Uncore ratios take a
 * separate path: both SetUncoreRatio overloads hand a single value to the inherited
 * UpdateUncorRatioOCMailBox. The mailbox manager inherited from IntelCpuRatioSkylake is locked for
 * the whole core sequence, and affinity changed per write is restored in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.Common;
using DateTime = System.DateTime;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{

    /// <summary>
    /// Reuses IntelCpuRatioSkylake, replacing both SetUncoreRatio overloads and both
    /// UpdateTurboRatioLimitMsr overloads.
    /// </summary>
    class IntelCpuRatioKabylakeX : IntelCpuRatioSkylake
    {
        /// <summary>
        /// Step 9 sets bit 7 of this register on each logical processor, keeping all other bits as
        /// read.
        /// </summary>
        private const uint MSR_PWR_MGMT = 0x1AA;

        /// <summary>
        /// Step 6 sets bit 0 of this register; in Intel's architectural MSR layout 0x770 is
        /// IA32_PM_ENABLE, where bit 0 turns on hardware-controlled P-states.
        /// </summary>
        private const uint MSR_PM_ENABLE = 0x770;

        /// <summary>
        /// Step 7 sets bit 0 of this register on each logical processor.
        /// </summary>
        private const uint MSR_HWP_INTERRUPT = 0x773;

        /// <summary>
        /// Step 8 writes the ratio into bits 15:8 of this register, the maximum performance field
        /// of IA32_HWP_REQUEST.
        /// </summary>
        private const uint MSR_HWP_REQUEST = 0x774;

        #region Constructor

        /// <summary>
        /// Passes null to the base and creates no mailbox manager, so unless the base supplies one,
        /// both core-ratio overrides return without writing.
        /// </summary>
        public IntelCpuRatioKabylakeX()
            : base(null)
        {

        }

        /// <summary>
        /// Makes sure a mailbox manager exists after the base constructor; the core-ratio overrides
        /// return early when it is null.
        /// </summary>
        public IntelCpuRatioKabylakeX(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            //For KBL-Kaby Lake X OC MailBox enable update for OverClock

            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
        }

        #endregion

        #region Override Function
        /// <summary>
        /// Uses the CurrentValue of the first entry whose ApplicationId is 16384 and whose Type is
        /// Uncore; later matches are ignored because of the break. With no such entry, including an
        /// empty list, nothing is sent.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint uncoreRatio = 0;
            bool bAvailableUncore = false;
            foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
            {
                if (data.ApplicationId == 16384 && data.Type == TuningConfigDataType.Uncore)
                {
                    bAvailableUncore = true;
                    uncoreRatio = data.CurrentValue;
                    break;
                }
            }
            if (!bAvailableUncore)
            {
                return;
            }

            //Send Mail Box to set uncore ratio for KBL-X chip
            UpdateUncorRatioOCMailBox(uncoreRatio);
        }
        /// <summary>
        /// Forwards the value as given, with no lookup and no path that skips the mailbox call.
        /// </summary>
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            UpdateUncorRatioOCMailBox(newUncoreRatio);
        }
        /// <summary>
        /// Applies per-core ratios from the list. Entry 0 drives the performance control MSR, the
        /// mailbox and the HWP request. Entry i fills byte i of the turbo limit, and the last entry
        /// decides whether the performance control field becomes 0xFF. The list needs at least
        /// min(CoreCount, 8) entries, or the indexer throws and the exception is rethrown after
        /// finally.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong msrData = 0;
            int indexValue = 0;
            ulong ratio = 0;
            ulong msrData2 = 0;
            ulong ratioLimit = 0;
            // Saved before any change so finally can restore the caller's mask whichever step
            // fails.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            // An empty list or a missing mailbox manager ends the call before any register is
            // touched.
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
                // When Lock fails, the call ends with no register written.
                if (!m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }
                indexValue = pSaveTunningConfigDatas.Count - 1;
                // maxRatio only selects the branch below and is never written itself.
                ulong maxRatio = pSaveTunningConfigDatas[indexValue].CurrentValue;
                ratio = pSaveTunningConfigDatas[0].CurrentValue;
                // 1. write the base Clock
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrData);
                // Clears bits 15:8 so the OR replaces the ratio field; a read of 0x2400 with ratio
                // 40 becomes 0x2800.
                msrData &= 0xFFFFFFFFFFFF00FF;
                // A last entry below 8 forces 0xFF into the field; otherwise entry 0 goes there.
                if (maxRatio < 8)
                {
                    msrData |= 0xff00;
                }
                else
                {
                    msrData |= ratio << 8; // applying 1C ratio to all threads

                }  
              
                // The affinity is restored in finally.
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    // An MSR write lands on the thread that runs it, so each write is pinned to
                    // logical processor i through the single-bit mask 1 << i.
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrData);
                }

                // 2. write the turbo ratio limit
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrData2);
                // Packs one byte per core from list entries, stopping at 8 because a 64-bit
                // register holds eight byte fields. Example: entries 45, 44, 43, 42 with CoreCount
                // 4 give ratioLimit 0x2A2B2C2D, each value cut to its low byte.
                for (int i = 0; i < (int)CoreCount; i++)
                {
                    if (i == 8)
                    {
                        break;
                    }
                    msrData2 &= 0xFFFFFFFFFFFFFF00 << (i * 8);
                    ratioLimit |= ((ulong)(pSaveTunningConfigDatas[i].CurrentValue & byte.MaxValue) << (8 * i));
                }
                msrData2 |= ratioLimit;
                // Written once, on whichever processor the last affinity loop left pinned.
                Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref msrData2);
                // 3. read IA core ratio OC mailbox, cmd 8000_0010
                msrData2 = 0;
                // Bit 63 with command byte 0x10 in bits 39:32 requests the current IA core ratio
                // data.
                msrData2 |= 0x8000001000000000;
                m_overclockingMailboxManager.Write(msrData2);
                // 4. read  in cmd 0000_0000, 
                msrData2 = 0;
                // The reply's upper fields are kept and sent back in step 5.
                m_overclockingMailboxManager.Read(out msrData2);
                // 5. write the IA core ratio OC mailbox, cmd 8000_0011
                msrData2 &= 0xFFFFFFFFFFFFFF00;
                msrData2 |= ratio;      // add new ratio
                msrData2 |= 0x8000001100000000; //RUN_BUSY, write command
                m_overclockingMailboxManager.Write(msrData2);

                //6. Bit0 = 1
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_PM_ENABLE, out msrData);
                // Steps 6 to 9 each read their register once and write that value, with the bit
                // added, to every logical processor up to ThreadCount-1.
                msrData |= 0x00000001;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_PM_ENABLE, ref msrData);
                }

                //7. Bit0 = 1    
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_HWP_INTERRUPT, out msrData);
                msrData |= 0x00000001;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_HWP_INTERRUPT, ref msrData);
                }

                //8. Bit15:8 = Ratio (Real Ratio)                              
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_HWP_REQUEST, out msrData);
                // Same clear-then-OR as step 1, with entry 0's ratio in bits 15:8.
                msrData &= 0xFFFFFFFFFFFF00FF;
                msrData |= ratio << 8;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_HWP_REQUEST, ref msrData);
                }

                //9. Bit7 = 1     
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_PWR_MGMT, out msrData);
                msrData |= 0x80;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_PWR_MGMT, ref msrData);
                }
                return;
            }
            catch
            {
                // Rethrows unchanged; finally still runs.
                throw;
            }
            finally
            {
                // Restores the affinity saved at entry, then releases the mailbox lock.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }

        /// <summary>
        /// Applies one ratio to every core; a ratio below 8 is replaced by bits 15:8 of
        /// MSR_PLATFORM_INFO before any write, and that value feeds all nine steps.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            ulong value = 0;
            ulong ratioLimit = 0;
            ulong temp = 0;
            ulong defaultratioValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (m_overclockingMailboxManager == null)
            {
                return;
            }
            try
            {
                if (!m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }
                // 1. write the base Clock
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out temp);
                // Fallback ratio from bits 15:8; for example, a read of 0x2400 yields 36.
                defaultratioValue = (temp & 0xFF00) >> 8;

                // read back msrData, current 
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                value &= 0xFFFFFFFFFFFF00FF;

                // Example: a request of 5 with the fallback above becomes 36 everywhere below,
                // including the mailbox and the HWP request.
                if (ratioValue < 8)
                {
                    ratioValue = (uint)defaultratioValue;
                }
                value |= ratioValue << 8; // applying 1C ratio to all threads

                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                }

                // 2. write the turbo ratio limit
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out temp);
                // Every core byte gets the same ratio, up to eight; ratio 40 (0x28) with CoreCount
                // 6 gives ratioLimit 0x282828282828.
                for (int i = 0; i < (int)CoreCount; i++)
                {
                    //KBLX platform only retrun 8 core support. 
                    if (i == 8)
                    {
                        break;
                    }
                    temp &= 0xFFFFFFFFFFFFFF00 << (i * 8);
                    ratioLimit |= ((ulong)(ratioValue & byte.MaxValue) << (8 * i));
                }
                temp |= ratioLimit;
                Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref temp);
                // 3. read IA core ratio OC mailbox, cmd 8000_0010
                temp = 0;
                temp |= 0x8000001000000000;
                m_overclockingMailboxManager.Write(temp);
                // 4. read  in cmd 0000_0000, 
                temp = 0;
                m_overclockingMailboxManager.Read(out temp);
                // 5. write the IA core ratio OC mailbox, cmd 8000_0011
                temp &= 0xFFFFFFFFFFFFFF00;
                temp |= ratioValue;      // add new ratio
                temp |= 0x8000001100000000; //RUN_BUSY, write command
                m_overclockingMailboxManager.Write(temp);

                //6. Bit0 = 1
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_PM_ENABLE, out value);
                // Steps 6 to 9 match the list overload, with ratioValue in place of entry 0.
                value |= 0x00000001;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_PM_ENABLE, ref value);
                }

                //7. Bit0 = 1    
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_HWP_INTERRUPT, out value);
                value |= 0x00000001;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_HWP_INTERRUPT, ref value);
                }

                //8. Bit15:8 = Ratio (Real Ratio)                              
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_HWP_REQUEST, out value);
                value &= 0xFFFFFFFFFFFF00FF;
                value |= ratioValue << 8;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_HWP_REQUEST, ref value);
                }

                //9. Bit7 = 1     
                Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_PWR_MGMT, out value);
                value |= 0x80;
                for (int i = 0; i < (int)ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_PWR_MGMT, ref value);
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Undoes the per-processor pinning and releases the lock taken before step 1.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }
        #endregion
    }
}
