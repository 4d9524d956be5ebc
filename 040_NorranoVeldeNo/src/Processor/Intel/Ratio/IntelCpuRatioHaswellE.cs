/*
 * Reads and writes core turbo ratios, the uncore ring ratio and the per-processor target ratio by
 * direct MSR access through the YCC native wrapper, and sets an overclocking ratio through a
 * mailbox. The readers turn each byte of the turbo ratio limit MSRs into a TuningConfigData entry,
 * one per active-core count. The writers take SaveTunningConfigData entries or a single ratio and
 * patch those same bytes back. Every write to per-processor registers pins the process to one
 * logical processor at a time and restores the saved affinity in a finally block. The two mailbox
 * writers must win the mailbox lock first, release it in finally, and enable SpeedStep before the
 * IA32_PERF_CTL writes and disable it after them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32;
using YCC = Norrano.Win32.YCC;


namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Relies on inherited members CoreCount, ThreadCount, FlexRatio, MaximumNonTurboRatio and the
    /// MSR address constants. m_overclockingMailboxManager is the mailbox shared by both turbo
    /// writers.
    /// </summary>
    internal class IntelCpuRatioHaswellE : IntelCpuRatio
    {
        // Mailbox Commands
        const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;   // Mailbox "Read" command (Overclocking Voltage Mbox command)
        const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;  // Mailbox "Write" command (Overclocking Voltage Mbox command)

        public IntelCpuRatioHaswellE()
        {
        }

        /// <summary>
        /// Creates a mailbox only when the base constructor left none. The parameterless
        /// constructor makes no such check, and both turbo writers return early when the mailbox is
        /// null.
        /// </summary>
        public IntelCpuRatioHaswellE(EasySetupTableManagement oEasySetupTableManager):base(oEasySetupTableManager)
        {
            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
        }
        #region Interface Implementation
        /// <summary>
        /// Exceptions from the update are swallowed, and bRebootSystem stays false on every path of
        /// this overload.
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

        public override void SetRatio(uint ratioValue,int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue,threadcount);
                // This becomes true whenever the update returns without throwing, including its
                // early returns when there is no mailbox or the lock is refused.
                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Appends one Uncore entry read from the ring ratio MSR. See RetrieveUncorRatio for how it
        /// is built.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint uUncoreRatioValue = 0;
            bool bHasUncorRatio = false;

            // Only entries with the ring-ratio ID and the Uncore type count, and if several match,
            // the last one's value wins.
            foreach (var oConfigData in pSaveTunningConfigDatas)
            {
                if ((oConfigData.ApplicationId == (int)EasySetup_HardwareLiteItemID.EasySetup_RING_RATIO_LIMIT) && (oConfigData.Type == TuningConfigDataType.Uncore))
                {
                    bHasUncorRatio = true;
                    uUncoreRatioValue = oConfigData.CurrentValue;
                }
            }

            // With no matching entry, the ring ratio MSR is left untouched.
            if(bHasUncorRatio==true)
            {
                UpdateUncorRatio(ref uUncoreRatioValue);
            }

        }

        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
        }

        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
        }

        #endregion Interface Implementation

        /// <summary>
        /// Expects the list ordered by active-core count, as the per-core reader builds it. Entry 0
        /// supplies the mailbox ratio, the target ratio and turbo byte 0, and entry i supplies byte
        /// i of the turbo limit MSRs. With more than 8 cores, entries up to index CoreCount-1 are
        /// read, so a shorter list throws ArgumentOutOfRangeException, which propagates after
        /// finally has run.
        /// </summary>
        override protected void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {

             UInt64 _uMailboxCommand = 0;
             int _iCoreActiveIndex = 0;
             UInt64 uTurboRatioLimit = 0;     // MSR 0x1AD
             UInt64 uTurboRatioLimit1 = 0;    // MSR 0x1AE
             UInt64 uTurboRatioLimit2 = 0;    // MSR 0x1AF
             UInt64 uValue = 0;
             UInt64 uPerfStatus = 0;
             IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
        
             // These two returns come before the try block, so no lock, affinity change or Unlock
             // happens.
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

                 // If Lock(false) returns false, nothing is written. Returning from inside try
                 // still runs finally, which restores affinity and calls Unlock.
                 if (!m_overclockingMailboxManager.Lock(false))
                 {
                     return;
                 }

                 // SwtichEIST_Status leaves the process pinned to the last logical processor, so
                 // the mailbox and MSR reads that follow run there.
                 SwtichEIST_Status(true);

                 _iCoreActiveIndex = pSaveTunningConfigDatas.Count-1;


                 YCC.NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uPerfStatus);


                 // The read request has command 0x10 from bit 32 up, bit 63 set and the low 32
                 // bits zero.
                 _uMailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;    // Mailbox read command
                 _uMailboxCommand |= (UInt64)0 << 33;
                 _uMailboxCommand |= (UInt64)1 << 63;        // Lock Bit

                 m_overclockingMailboxManager.Write(_uMailboxCommand);

                 // The 10 ms wait separates issuing the read request from collecting the reply.
                 System.Threading.Thread.Sleep(10);

                 m_overclockingMailboxManager.Read(out _uMailboxCommand);

                 // Keeps the rest of the reply but replaces its low byte with entry 0's ratio.
                 // Example: a reply with low byte 0x24 and CurrentValue 45 ends up with low byte
                 // 0x2D.
                 _uMailboxCommand &= ~(UInt64)0xFF;                  //Clear the original overcloclitng ratio bit
                 _uMailboxCommand |= pSaveTunningConfigDatas[0].CurrentValue;       //Write the new overcloclitng ratio bit to the MSR


                 // The write command 0x11 and bit 63 are ORed onto the same word, so high bits
                 // from the reply stay set.
                 _uMailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;   // Mailbox write command
                 _uMailboxCommand |= (UInt64)0 << 33;
                 _uMailboxCommand |= (UInt64)1 << 63;          // Lock Bit


                 m_overclockingMailboxManager.Write(_uMailboxCommand);

                 //handle CPU calculation delay.
                 System.Threading.Thread.Sleep(500);



                 // IA32_PERF_CTL bits 8-15 hold the target ratio, and entry 0's value goes there;
                 // for example, 45 becomes 0x2D00.
                 YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uValue);

                 uValue &= ~(UInt64)0xFF00;                  //Clear the original overcloclitng ratio bit
                 uValue |= pSaveTunningConfigDatas[0].CurrentValue << 8;      //Write the new overcloclitng ratio bit to the MSR



                 // Writing once per logical processor requires pinning this process to each one in
                 // turn; the affinity is restored in finally.
                 for (int iIdx = 0; iIdx < ThreadCount; iIdx++)
                 {
                     Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iIdx);
                     YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uValue);
                 }

                 SwtichEIST_Status(false);


                 // Bytes 0 to 7 of MSR_TURBO_RATIO_LIMIT take entries 0 to 7, capped at 8 bytes.
                 // Example: 6 cores with ratios 45,45,44,43,42,42 give 0x2A2A2B2C2D2D in the low
                 // six bytes, and the top two bytes keep their read values.
                 YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uValue);

                 for (int iIdx = 0; iIdx < CoreCount; iIdx++)
                 {
                     if (iIdx == 8)
                     {
                         break;
                     }
                     uValue &= ~((UInt64)0xFF << (iIdx * 8));

                     uTurboRatioLimit |= (UInt64)pSaveTunningConfigDatas[iIdx].CurrentValue << (8 * iIdx);
                 }

                 uValue |= uTurboRatioLimit;


                 YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uValue);


                 // write MSR (0x1AE) to N on the the system having more than 8 cores, meanwhile N is the new Turbo 
                 if (CoreCount > 8)
                 {
                     // With more than 8 cores, entry 8+i goes into byte i of
                     // MSR_TURBO_RATIO_LIMIT1. The other bits keep their read values.
                     uValue = 0;
                     uTurboRatioLimit1 = 0;

                     YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out uValue);



                     for (int iIdx = 0; iIdx < CoreCount - 8; iIdx++)
                     {
                        uValue &= ~((UInt64)0xFF << (iIdx * 8));

                        uTurboRatioLimit1 |= (UInt64)pSaveTunningConfigDatas[iIdx + 8].CurrentValue << (8 * iIdx);

                     }


                     uValue |= uTurboRatioLimit1;

                     YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref uValue);
                 }


                 // write MSR (0x1AF) to n-1 on the the system having more than 16 cores, meantime n-1 is the new Turbo+1 

                 uValue  = 0;

                 if (CoreCount > 16)
                 {
                     // With more than 16 cores, entry 16+i goes into byte i of
                     // MSR_TURBO_RATIO_LIMIT2 the same way.
                     uValue = 0;
                     uTurboRatioLimit2 = 0;

                     YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uValue);


                     for (int iIdx = 0; iIdx < CoreCount - 16; iIdx++)
                     {

                         uValue &= ~((UInt64)0xFF << (iIdx * 8));
                         uTurboRatioLimit2 |= (UInt64)pSaveTunningConfigDatas[iIdx + 16].CurrentValue << (8 * iIdx);
                     }


                     uValue |= uTurboRatioLimit2;

                     YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uValue);
                 }

                 // Whatever the core count, bit 63 of MSR_TURBO_RATIO_LIMIT2 is then set by a
                 // read-modify-write that keeps its other bits.
                 uValue = 0;
                 YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uValue);
                 uValue |= (UInt64)0x01 << 63;
                 YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uValue);


                 return;
             }
             catch
             {
                 throw;
             }
             finally
             {
                 // Runs on every exit from try, including the early returns and rethrown
                 // exceptions. It undoes the pinning done by the loops and by SwtichEIST_Status,
                 // and it releases the mailbox.
                 Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                 m_overclockingMailboxManager.Unlock();
             }

        }


        /// <summary>
        /// Reports the all-core turbo ratio and its allowed range. The value is the byte for
        /// min(CoreCount,8) active cores, RatioMin comes from MSR_PLATFORM_INFO and RatioMax from a
        /// 3-bit field of MSR_FLEX_RATIO. The 12 and 64 written first are replaced at both ends
        /// once those reads succeed, and Step stays 1.
        /// </summary>
        override protected void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {

            UInt64 uValue = 0;
            UInt64 uMask = 0xFF;
            UInt64 uRatioInfo = 0;
            Int32 iShift = 0;
            uint uRatio = 0;

            // Outputs are zeroed first, so if the first MSR read throws, value, range and step are
            // all 0 when the exception propagates.
            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;


            try
            {

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uValue);


                iShift = 0;
                if (CoreCount > 1)
                {
                    // The byte for the highest active-core count; example: 6 cores use shift 40,
                    // bits 40-47. From 8 cores on, the last byte (shift 56) is read.
                    iShift = ((int)Math.Min(CoreCount, 8) - 1) * 8;
                }

                // With one core, iShift stays 0 and byte 0 is masked directly.
                if (iShift > 0)
                {
                    uMask <<= iShift;
                    uRatio = (uint)((uValue & uMask) >> iShift);
                }
                else
                {
                    uRatio = (uint)(uValue & uMask);
                }



                pRatioValue = uRatio;
                pRatioRange.RatioMin = 12;
                pRatioRange.RatioMax = 64;
                pRatioRange.Step = 1;



                YCC.NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uValue);

                // Mask 0xF0000000000 selects bits 40-43, so RatioMin is 0-15; for example, 0xC in
                // those bits gives 12.
                pRatioRange.RatioMin = (uint)((uValue & 0xF0000000000UL) >> 40);




                YCC.NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out uValue);

                int iExtraBclkSettings = 0;

                // Mask 0xF0000 keeps bits 16-19, and the shift by 17 drops bit 16, leaving bits
                // 17-19 as a value from 0 to 7.
                iExtraBclkSettings = (int)((uValue & 0xF0000) >> 17);
                // A value of 7 allows up to 80, 0 caps RatioMax at the current all-core ratio, and
                // any other value adds FlexRatio. Example: uRatio 40 with FlexRatio 4 gives
                // RatioMax 44.
                if (iExtraBclkSettings == 7)
                {
                    pRatioRange.RatioMax = 80;
                }
                else if (iExtraBclkSettings == 0)
                {
                    pRatioRange.RatioMax = uRatio;
                }
                else
                {
                    pRatioRange.RatioMax = uRatio + FlexRatio;
                }



            }
            catch
            {
                throw;
            }

        }


        /// <summary>
        /// Appends one editable CpuCoreRatio entry per active-core count, at most 8 per MSR. Byte i
        /// of MSR_TURBO_RATIO_LIMIT covers counts 1-8, LIMIT1 covers 9-16 and LIMIT2 covers 17 and
        /// up. Default, current and active values all start as the read ratio, with a fixed range
        /// of 12-80 in steps of 1.
        /// </summary>
        override protected unsafe void RetrieveTurboRatioLimitMsr(ref System.Collections.Generic.List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ullValue = 0;
            int iRatio = 0;
            int iShift = 0;
            uint* puiRatio = null;

            try
            {
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullValue);
                for (int iIdx = 0; iIdx < CoreCount; iIdx++)
                {



                    if (iIdx == 8)
                    {
                        break;
                    }
                    iRatio = 0;
                    iShift = 0;
                    if (iIdx > 0)
                    {
                        iShift = 8 * iIdx;
                        iRatio = (int)(ullValue >> iShift) & 0xFF;
                    }
                    else
                    {
                        iRatio = (int)(ullValue & 0xFF);
                    }

                    // A zero byte ends the walk of this MSR only; the LIMIT1 and LIMIT2 blocks
                    // below still run on their own core-count tests.
                    if (iRatio == 0)
                    {
                        break;
                    }
                    TuningConfigData oData = new TuningConfigData();
                    oData.ValueRanges.Add(
                                                            new TuningValueRange
                                                            {
                                                                BaseValue = 12,
                                                                Increment = 1,
                                                                MaximumValue = 80,
                                                                Precision = 1
                                                            }
                                                           );

                    if (iIdx < 6)        // to avoid CPU Core number 7,8,9 got the same ID for CPU Core number 0,1,2
                    {
                        oData.ApplicationId = iIdx + (int)EasySetup_SaveApplicationDataItem.EasySetup_PER_CORE_Ratio;
                    }
                    else
                    {
                        // The offset stays iIdx after the base changes. Example: index 2 gets
                        // PER_CORE_Ratio+2 and index 7 gets PER_CORE_RatioX+7.
                        oData.ApplicationId = iIdx + (int)EasySetup_SaveApplicationDataItemX.EasySetup_PER_CORE_RatioX;
                    }
                    oData.Type = TuningConfigDataType.CpuCoreRatio;
                    oData.Title = String.Format("{0} Active Core", iIdx + 1);
                    oData.DefaultValue = Convert.ToUInt32(iRatio);
                    oData.CurrentValue = Convert.ToUInt32(iRatio);
                    oData.ActiveValue = Convert.ToUInt32(iRatio);
                    oData.IsEditable = true;

                    pTunningConfigDatas.Add(oData);
                }


                // read MSR (0x1AE) if the system with more than 8 cores, mean while N is the new Turbo of loaded CPU
                if (CoreCount > 8)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out ullValue);
                    for (int iIdx = 0; iIdx < CoreCount - 8; iIdx++)
                    {



                        if (iIdx == 8)
                        {
                            break;
                        }
                        iRatio = 0;
                        iShift = 0;
                        if (iIdx > 0)
                        {
                            iShift = 8 * iIdx;
                            iRatio = (int)(ullValue >> iShift) & 0xFF;
                        }
                        else
                        {
                            iRatio = (int)(ullValue & 0xFF);
                        }

                        if (iRatio == 0)
                        {
                            break;
                        }
                        TuningConfigData oData = new TuningConfigData();
                        oData.ValueRanges.Add(
                                                                new TuningValueRange
                                                                {
                                                                    BaseValue = 12,
                                                                    Increment = 1,
                                                                    MaximumValue = 80,
                                                                    Precision = 1
                                                                }
                                                               );

                        // LIMIT1 entries use the RatioX1 base plus the byte index, and their
                        // titles start at "9 Active Core".
                        oData.ApplicationId = iIdx + (int)EasySetup_SaveApplicationDataItemX1.EasySetup_PER_CORE_RatioX1;

                        oData.Type = TuningConfigDataType.CpuCoreRatio;
                        oData.Title = String.Format("{0} Active Core", iIdx + 9);
                        oData.DefaultValue = Convert.ToUInt32(iRatio);
                        oData.CurrentValue = Convert.ToUInt32(iRatio);
                        oData.ActiveValue = Convert.ToUInt32(iRatio);
                        oData.IsEditable = true;

                        pTunningConfigDatas.Add(oData);
                    }
                }

                // read MSR (0x1AF) if the system with more than 16 cores, mean while the number of core is n-1. 
                if (CoreCount > 16)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ullValue);
                    for (int iIdx = 0; iIdx < CoreCount - 16; iIdx++)
                    {



                        if (iIdx == 8)
                        {
                            break;
                        }
                        iRatio = 0;
                        iShift = 0;
                        if (iIdx > 0)
                        {
                            iShift = 8 * iIdx;
                            iRatio = (int)(ullValue >> iShift) & 0xFF;
                        }
                        else
                        {
                            iRatio = (int)(ullValue & 0xFF);
                        }

                        if (iRatio == 0)
                        {
                            break;
                        }
                        TuningConfigData oData = new TuningConfigData();
                        oData.ValueRanges.Add(
                                                                new TuningValueRange
                                                                {
                                                                    BaseValue = 12,
                                                                    Increment = 1,
                                                                    MaximumValue = 80,
                                                                    Precision = 1
                                                                }
                                                               );

                        // LIMIT2 entries use the RatioX2 base plus the byte index, and their
                        // titles start at "17 Active Core".
                        oData.ApplicationId = iIdx + (int)EasySetup_SaveApplicationDataItemX2.EasySetup_PER_CORE_RatioX2;

                        oData.Type = TuningConfigDataType.CpuCoreRatio;
                        oData.Title = String.Format("{0} Active Core", iIdx + 17);
                        oData.DefaultValue = Convert.ToUInt32(iRatio);
                        oData.CurrentValue = Convert.ToUInt32(iRatio);
                        oData.ActiveValue = Convert.ToUInt32(iRatio);
                        oData.IsEditable = true;

                        pTunningConfigDatas.Add(oData);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Sets the IA32_PERF_CTL target ratio on each logical processor. A mode above 0 picks
        /// ratio 12; otherwise it picks byte 0 of MSR_TURBO_RATIO_LIMIT, the one-active-core turbo
        /// ratio. The loop count comes from the ThreadCount member rather than the threadcount
        /// argument, and affinity is restored in finally.
        /// </summary>
        override protected void EnableSavingMode(int iMode, int threadcount)
        {
            ulong ullValue = 0;
            ulong ullTurboRatio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ullValue);
                // Clears bits 8-15, the target ratio field, before the new ratio is ORed in; mode
                // 1, for example, leaves 0x0C00 there.
                ullValue &= ~(ulong)(0xFF << 8);
                if (iMode > 0)
                {
                    ullValue |= 12 << 8;   //As Haswell E is belongs to Server Range CPU, we recommand lowest value to 1200 
                }
                else
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullTurboRatio);
                    ullTurboRatio &= 0xFF;
                    ullValue |= ullTurboRatio << 8;
                }

                for (int iIdx = 0; iIdx < ThreadCount; iIdx++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << iIdx);
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ullValue);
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
        /// Applies one ratio everywhere: the mailbox overclocking ratio, every turbo limit byte for
        /// the core count, and the IA32_PERF_CTL target of the first threadcount logical
        /// processors. Here the mailbox step runs before SpeedStep is enabled, the reverse of the
        /// list overload.
        /// </summary>
        override protected void UpdateTurboRatioLimitMsr(uint ratioValue,int threadcount)
        {

                UInt64 uMailboxCommand = 0;
                UInt64 uTurboRatioLimit = 0;
                UInt64 uValue = 0;
                IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;



            if (m_overclockingMailboxManager == null)
            {
                 return;
            }

            try
            {

                // A refused lock returns through finally, which still calls Unlock and restores
                // affinity.
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }
            

                //Write Mailbox Information

                 uMailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_READ << 32;    // Mailbox read command
                 uMailboxCommand |= (UInt64)0 << 33;
                 uMailboxCommand |= (UInt64)1 << 63;        // Lock Bit

                m_overclockingMailboxManager.Write(uMailboxCommand);

                System.Threading.Thread.Sleep(10);

                m_overclockingMailboxManager.Read(out uMailboxCommand);

                uMailboxCommand &= ~(UInt64)0xFF;                       //Clear the original overcloclitng ratio bit
                // The low byte of the reply is replaced by ratioValue, and then the write command
                // and bit 63 are ORed on.
                uMailboxCommand |= ratioValue;              //Write the new overcloclitng ratio bit to the MSR

                uMailboxCommand |= (UInt64)OVERCLOCKING_VOLTAGE_COMMAND_WRITE << 32;   // Mailbox write command
                uMailboxCommand |= (UInt64)0 << 33;
                uMailboxCommand |= (UInt64)1 << 63;        // Lock Bit


                m_overclockingMailboxManager.Write(uMailboxCommand);

                //handle CPU calculation delay.
                System.Threading.Thread.Sleep(500);

                SwtichEIST_Status(true);

                // A ratio of 0 is replaced by bits 8-15 of MSR_PLATFORM_INFO. The mailbox was
                // already written with 0, so only the MSR writes below use the substituted value.
                // Example: bits 8-15 equal to 0x23 give ratio 35.
                if (ratioValue == 0)
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uValue);
                    uValue &= 0xFF00;
                    uValue >>= 8;
                    ratioValue = (uint)uValue;
                }

                // Byte i of MSR_TURBO_RATIO_LIMIT gets the ratio for each i below
                // min(CoreCount,8). Example: ratio 40 on 4 cores sets the low 32 bits to
                // 0x28282828.
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uValue);

                // write MSR (0x1AD) on the system having less than 8 cores
                for (int iIdx = 0; iIdx < CoreCount; iIdx++)
                {
                    if (iIdx == 8)
                    {
                        break;
                    }
                    uValue &= ~((UInt64)0xFF << (iIdx * 8));      //Clear the original ratio in the core

                    uTurboRatioLimit |= (UInt64)(ratioValue & 0xFF) << (8 * iIdx);       //Write the new Overclocking value to the next core
                }

                uValue |= uTurboRatioLimit;

                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uValue);


                uValue = 0;


                // write MSR (0x1AE) to N on the the system having more than 8 cores, meanwhile N is the new Turbo 
                if ((CoreCount > 8) && (CoreCount <= 16))
                {
                 

                    // LIMIT1 is written only for 9 to 16 cores and LIMIT2 only for 17 or 18, so
                    // other core counts leave those MSRs as read.
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out uValue);

                    for (int iIdx = 0; iIdx < CoreCount - 8; iIdx++)
                    {
                            uValue &= ~((UInt64)0xFF << (iIdx * 8));      //Clear the original ratio in the core

                            uTurboRatioLimit |= (UInt64)(ratioValue & 0xFF) << (8 * iIdx);       //Write the new Overclocking value to the next core
                    }

                    uValue |= uTurboRatioLimit;

                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref uValue);
                
                }

                // write MSR (0x1AF) to n-1 on the the system having more than 16 cores, meantime n-1 is the new Turbo+1 
               
                uValue = 0;

                if ((CoreCount > 16) && (CoreCount <= 18))
                {

                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uValue);


                    for (int iIdx = 0; iIdx < CoreCount - 16; iIdx++)
                    {
                        uValue &= ~((UInt64)0xFF << (iIdx * 8));      //Clear the original ratio in the core

                        uTurboRatioLimit |= (UInt64)(ratioValue & 0xFF) << (8 * iIdx);       //Write the new Overclocking value to the next core
                    }

                    uValue |= uTurboRatioLimit;

                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uValue);

                }
                // Set TURBO_RATIO_LIMIT2 bit 63 lock on 
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out uValue);
                uValue |= (UInt64)0x01 << 63;
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref uValue);



                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uValue);
                uValue &= ~(UInt64)0xFF00;
                // Ratios at or above MaximumNonTurboRatio request 0xFF in the target field, and
                // lower ratios request the ratio itself. Example: with MaximumNonTurboRatio 35,
                // ratio 30 gives 0x1E00 and ratio 40 gives 0xFF00. uMailboxCommand serves here
                // only as scratch.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    uMailboxCommand = 0xFF00;
                }
                else
                {
                    uMailboxCommand = ratioValue << 8;
                }
                uValue |= uMailboxCommand;

                // This loop uses the threadcount argument, while SwtichEIST_Status loops over the
                // ThreadCount member.
                for (int iIdx = 0; iIdx < threadcount; iIdx++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << iIdx);
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uValue);
                }

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out uValue);
                SwtichEIST_Status(false);




                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Undoes the per-processor pinning and releases the mailbox on every exit from
                // try.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }

        }



     /// <summary>
     /// Reports the uncore ratio as the low 7 bits of MSR_RING_RATIO_LIMIT, with a range of 12-80
     /// in steps of 1. Default, current and active values all equal the read value. The entry
     /// carries the ring-ratio ID and Uncore type that SetUncoreRatio matches when it comes back.
     /// </summary>
     protected virtual void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 uValue = 0;
            uint uUncoreRatio = 0;
            try
            {

                TuningConfigData oConfigData = new TuningConfigData();
                TuningValueRange oRange = new TuningValueRange();

                oConfigData.Type = TuningConfigDataType.Uncore;
                oConfigData.IsUsingFormula = true;
                oConfigData.IsEditable = true;
                oConfigData.Unit = "";



                YCC.NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out uValue);
                uUncoreRatio = (uint)(uValue & 0x7F);

                oRange.BaseValue = 12;
                oRange.MaximumValue = 80;
                oRange.Precision = 1;
                oRange.Increment = 1;
                oConfigData.ValueRanges.Add(oRange);


                oConfigData.ApplicationId = (int)EasySetup_HardwareLiteItemID.EasySetup_RING_RATIO_LIMIT;
                oConfigData.Title = String.Format("Uncore");
                oConfigData.Hint = String.Format("{0} displayed for this element in the user interface", oConfigData.Title);
                oConfigData.IsAutoOption = false;

                oConfigData.DefaultValue = uUncoreRatio;
                oConfigData.CurrentValue = uUncoreRatio;
                oConfigData.ActiveValue = uUncoreRatio;
                


                pTunningConfigDatas.Add(oConfigData);

            }
            catch
            {
                throw;
            }

        }


        protected void UpdateUncorRatio(ref uint UncoreRatio)
        {
            UInt64 uValue = 0;
            try
            {
                
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out uValue);
                // Clears bits 0-6 and 8-14 and writes the same ratio into both bytes. Example: 30
                // (0x1E) gives 0x1E1E in the low 16 bits. RetrieveUncorRatio reads back only the
                // low 7 bits.
                uValue &= ~(UInt64)0x7F7F;
                uValue = uValue | UncoreRatio << 8 | (UncoreRatio); 

                YCC.NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref uValue);

            }

            catch
            {
                throw;
            }
        }


        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> oDefaultConfigData = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            //get the default and limited value for tuning item
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            oDefaultConfigData = new List<TuningConfigData>();
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref oDefaultConfigData);
            UpdateDefaultValue(ref oDefaultConfigData, ref pTunningConfigDatas);

        }

        //The method is used to switch the Enhanced Intel Speedstep
        private void SwtichEIST_Status(bool bEnable)
        {
            // Reads IA32_MISC_ENABLE once on the current processor, sets or clears bit 16, and
            // writes that one value to every logical processor. It changes affinity without
            // restoring it, so its callers restore affinity in their finally blocks.
            UInt64 uValue = 0;

            YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out uValue);
            if (bEnable)
                uValue |= (UInt64)1 << 16;
            else
                uValue &= ~((UInt64)1 << 16);

            for (int iIdx = 0; iIdx < ThreadCount; iIdx++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iIdx);
                YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref uValue);
            }

        }

    }

}
