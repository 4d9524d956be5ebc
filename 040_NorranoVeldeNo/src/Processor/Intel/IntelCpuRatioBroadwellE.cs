/*
 * Reads and writes processor turbo ratio limits through model-specific registers (MSRs), as a
 * subclass of the Haswell-E ratio class. Reading walks every core. It pins the process to that
 * core's logical processor, asks the overclocking mailbox for the core's ratio, falls back to the
 * turbo ratio limit registers when the reply is 0, and returns one editable entry per core whose
 * maximum comes from the setup table. Writing takes either one ratio for all cores or a list of
 * per-core entries, and each path branches on CoreCount (10 or fewer versus more). Each path goes
 * through the mailbox, IA32_PERF_CTL, the turbo ratio limit registers and the semaphore, setting
 * bit 16 of MSR_IA32_MISC_ENABLES before the work and clearing it afterwards. Many steps move the
 * process affinity one logical processor at a time, and the overriding read and write methods
 * restore the saved affinity in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Management;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Extends IntelCpuRatioHaswellE. CoreCount, ThreadCount, FlexRatio, MaximumNonTurboRatio,
    /// m_easySetupMgr and every MSR_* address except the mailbox and the semaphore are inherited
    /// rather than declared here.
    /// </summary>
    class IntelCpuRatioBroadwellE : IntelCpuRatioHaswellE
    {
        #region Micro-code Mailbox definitions

        #region For 12 Cores

        /// <summary>
        /// Every mailbox request in this class sets bit 63, puts a command byte at bit 32 and data
        /// in the low bytes. Read requests are followed by a ReadMSR of this same register to fetch
        /// the reply.
        /// </summary>
        private const uint MSR_OVERCLOCKING_MAILBOX     = 0x00000150;

        /// <summary>
        /// The voltage commands are not named where they are used. The literals 0x1000000000 and 1
        /// &lt;&lt; 36 both equal OVERCLOCKING_VOLTAGE_COMMAND_READ &lt;&lt; 32, and 0x1100000000
        /// equals OVERCLOCKING_VOLTAGE_COMMAND_WRITE &lt;&lt; 32.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ   = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE  = 0x11;
        /// <summary>
        /// These are declared ulong so that "&lt;&lt; 32" shifts within 64 bits. On a uint, C#
        /// masks the shift count to five bits, so a shift by 32 would leave the value unchanged.
        /// </summary>
        private const ulong OVERCLOCKING_PERCORE_COMMAND_READ   = 0x1C;
        private const ulong OVERCLOCKING_PERCORE_COMMAND_WRITE  = 0x1D;

        #endregion


        #region For 14/16 Cores

        /// <summary>
        /// ApplicationIds for the per-core entries fall in three contiguous runs: 1-6 cores at
        /// 0x03-0x08, 7-8 at 0x1C-0x1D, and 9-22 at 0x27-0x34. RetrieveTurboRatioLimitMsr produces
        /// the same ids (core index + 3, + 22 or + 31), and UpdatePerCoreRatioLimitMsr maps them
        /// back to an affinity bit.
        /// </summary>
        private const byte APPID_CPU_1C  = 0x03;
        private const byte APPID_CPU_2C = 0x04;
        private const byte APPID_CPU_3C = 0x05;
        private const byte APPID_CPU_4C  = 0x06;
        private const byte APPID_CPU_5C  = 0x07;
        private const byte APPID_CPU_6C  = 0x08;

        private const byte APPID_CPU_7C  = 0x1C;
        private const byte APPID_CPU_8C  = 0x1D;

        private const byte APPID_CPU_9C  = 0x27;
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

        #region For All Core

        /// <summary>
        /// The update methods read this register, set bit 63 and write it back after rewriting the
        /// turbo ratio limit registers.
        /// </summary>
        protected const uint MSR_TURBO_RATIO_SEMAPHORE = 0x000001AC;

        #endregion;


        #endregion

        public IntelCpuRatioBroadwellE()
            : base()
        {

        }

        public IntelCpuRatioBroadwellE(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            
        }

        #region Broadwell-E 8/16 Cores

        /// <summary>
        /// Fills the list from the registers first, so that UpdateRangeValue finds destination
        /// entries to pair with the setup-table entries by index.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> listAux = new List<TuningConfigData>();

            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            // The TurboRatio entries from the setup table supply only the first range's
            // MaximumValue. An empty result leaves the MSR-derived entries with the 80 maximum set
            // while reading.
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref listAux);

            UpdateRangeValue(ref listAux, ref pTunningConfigDatas);

        }


        #endregion

        #region Broadwell-E 10/12 Cores

        /// <summary>
        /// Writes each entry's CurrentValue into the per-core overclocking mailbox of the core
        /// chosen by its ApplicationId. The process affinity changes as a side effect and is not
        /// restored here; UpdateTurboRatioLimitMsr restores it.
        /// </summary>
        protected void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {

            ulong mailboxData = 0;
            // Spacing between the affinity bits of consecutive cores: 1 with one thread per core,
            // 2 otherwise. The entry for n cores then pins to bit (n - 1) * iIncrement; for
            // example, the 5-core entry with two threads per core gives 1 << 8 = 0x100.
            int iIncrement = 1;

            #region Set Per Core Ratio Limit

            try
            {
                // Any ThreadCount above CoreCount is treated as exactly two threads per core.
                if (ThreadCount > CoreCount)
                {
                    iIncrement = 2;
                }
               

                foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
                {
                    // An ApplicationId outside the 22 constants leaves the affinity wherever the
                    // previous entry or the caller put it, so the mailbox writes below reach that
                    // processor instead.
                    switch (item.ApplicationId)
                    {
                        case APPID_CPU_1C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 0);
                            break;
                        case APPID_CPU_2C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 1 * iIncrement);
                            break;
                        case APPID_CPU_3C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 2 * iIncrement);
                            break;
                        case APPID_CPU_4C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 3 * iIncrement);
                            break;
                        case APPID_CPU_5C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 4 * iIncrement);
                            break;     
                        case APPID_CPU_6C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 5 * iIncrement);
                            break; 
                        case APPID_CPU_7C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 6 * iIncrement);
                            break; 
                        case APPID_CPU_8C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 7 * iIncrement);
                            break;
                        case APPID_CPU_9C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 8 * iIncrement);
                            break;
                        case APPID_CPU_10C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 9 * iIncrement);
                            break;
                        case APPID_CPU_11C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 10 * iIncrement);
                            break;
                        case APPID_CPU_12C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 11 * iIncrement);
                            break;
                        case APPID_CPU_13C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 12 * iIncrement);
                            break;
                        case APPID_CPU_14C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 13 * iIncrement);
                            break;
                        case APPID_CPU_15C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 14 * iIncrement);
                            break;
                        case APPID_CPU_16C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 15 * iIncrement);
                            break;
                        case APPID_CPU_17C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 16 * iIncrement);
                            break;
                        case APPID_CPU_18C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 17 * iIncrement);
                            break;
                        case APPID_CPU_19C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 18 * iIncrement);
                            break;
                        case APPID_CPU_20C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 19 * iIncrement);
                            break;
                        case APPID_CPU_21C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 20 * iIncrement);
                            break;
                        case APPID_CPU_22C:
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << 21 * iIncrement);
                            break;
                        default:
                            break;
                    }


                    // Per-core read request: bit 63 and command 0x1C in bits 32-39, with nothing
                    // in the data bytes.
                    mailboxData = (ulong)1 << 63;
                    mailboxData |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);

                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxData);

                    // The write request is built from scratch rather than from the reply: bit 63,
                    // command 0x1D, and CurrentValue in both bits 0-7 and bits 8-15. For example,
                    // CurrentValue 0x2C gives 0x8000001D00002C2C.
                    mailboxData = (ulong)1 << 63;
                    mailboxData |= OVERCLOCKING_PERCORE_COMMAND_WRITE << 32;
                    mailboxData &= ~((ulong)0xFFFF);
                    mailboxData |= ((ulong)item.CurrentValue << 8);
                    mailboxData |= item.CurrentValue;

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);


                    
                    // With more threads than cores, the request is written a second time from
                    // another affinity mask: the core's second thread, the bit after the core's.
                    // For example, the 3-core entry gives 1 << 5 = 0x20.
                    if (iIncrement == 2)
                    {
                        switch (item.ApplicationId)
                        {
                            case APPID_CPU_1C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << 0) + 1);
                                break;
                            case APPID_CPU_2C:
                                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (1 * iIncrement + 1));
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
                            default:
                                break;
                        }
                        // The second write sends the same request value again, without a fresh
                        // read request, now from the core's second thread.
                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);
                    }
                    
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Rethrowing keeps the original exception. No finally exists here, so after a
                // failure the affinity stays wherever the failed step left it.
                throw;
            }
            #endregion
        }

        /// <summary>
        /// Reads one core's two ratio bytes through the mailbox: it pins the process to the core's
        /// first logical processor, sends the per-core read command and splits the reply. The low
        /// byte becomes iPerCoreRatio (used by the caller as CurrentValue) and the next byte
        /// becomes iPerCoreD4Ratio (used as DefaultValue). The affinity is left changed for the
        /// caller to restore.
        /// </summary>
        protected void RetrievePerCoreRatioLimitMsr(int CoreNumber,out int iPerCoreRatio,out int iPerCoreD4Ratio)
        {

            ulong mailboxData = 0;
            int iIncrement = 1;
            Process clusterProcess = null;
            // Out parameters must be assigned before any exit; both values are overwritten
            // afterwards, either by the reply or by the catch.
            iPerCoreRatio = 35;
            iPerCoreD4Ratio = 35;
            #region Get Per Core Ratio Limit

            try
            {
               
                #region Update Percore into single thread cpu
                // Chooses the affinity bit for core CoreNumber: CoreNumber itself with one thread
                // per core, CoreNumber * 2 when threads outnumber cores. For example, core 3 with
                // two threads per core gives bit 6, mask 0x40.
                if (ThreadCount == CoreCount)
                {
                    iIncrement = CoreNumber;
                }
                else
                {
                    iIncrement = CoreNumber * 2; 
                }
                #endregion

                clusterProcess = Process.GetCurrentProcess();

                if (clusterProcess != null)
                {
                    // The ReadMSR and WriteMSR calls that follow run while the process can only be
                    // scheduled on the selected logical processor.
                    clusterProcess.ProcessorAffinity = (IntPtr)(1L << iIncrement);
                }

                mailboxData = (ulong)1 << 63;
                mailboxData |= OVERCLOCKING_PERCORE_COMMAND_READ << 32;
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);

                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxData);

                // For example, a reply whose low 16 bits are 0x2A2C gives iPerCoreRatio 0x2C (44)
                // and iPerCoreD4Ratio 0x2A (42).
                iPerCoreRatio = (int)(mailboxData & 0xFF);

                iPerCoreD4Ratio = (int)((mailboxData & 0xFF00) >> 8);

            }
            catch
            {
                // A bare catch swallows every failure, including one from setting the affinity.
                // Zero ratios make RetrieveTurboRatioLimitMsr take CurrentValue from the turbo
                // ratio limit byte, while DefaultValue becomes 0.
                iPerCoreRatio = 0;
                iPerCoreD4Ratio = 0;
            }
            #endregion

        }

        /// <summary>
        /// Writes a list of per-core ratios, with entry i going to turbo ratio byte i. An empty
        /// list returns before anything is touched. With 10 or fewer cores all the work goes to
        /// UpdatePercoreRatio. Otherwise the first entry's value goes to the mailbox and to
        /// IA32_PERF_CTL on every thread, entries 0-23 fill the bytes of the three turbo ratio
        /// limit registers, and the semaphore's bit 63 is set last.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            #region Read/Write Turbo Ratio Limit 

            ulong mailboxData = 0;
            int iMaximum = 0;
            ulong ulMaximum = 0;
            ulong ulOldEax = 0;

            ulong ulMsrDataSetting = 0;
            ulong ultmp = 0;
            // The affinity is captured before any step moves the process so that finally can
            // restore it. The early return below comes before try and never changes the affinity.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                #region For 8/10 Cores TDP
                // The branch depends on CoreCount alone; ThreadCount only shapes the affinity
                // masks.
                if (CoreCount <= 10)
                {
                    UpdatePercoreRatio(ref pSaveTunningConfigDatas);
                }
              #endregion
                #region For 12/14 Cores TDP
                else
                {
                    // Bit 16 of MSR_IA32_MISC_ENABLES is set on every thread before the mailbox
                    // and IA32_PERF_CTL writes, and cleared again once IA32_PERF_CTL has been
                    // written everywhere.
                    SwtichEIST_Status(true);
                    
                    #region Get Maximum Values

                    iMaximum = pSaveTunningConfigDatas.Count - 1;
                    ulMaximum = pSaveTunningConfigDatas[iMaximum].CurrentValue;

                    #endregion

                    #region Turn Off EIST and Deep C-State


                    NativeYccMethods.ReadMSR(0xCE, out ulOldEax);

                    // Mailbox read request with command 0x10 at bit 32 and bit 63 set. After 10 ms
                    // the reply is read back and reused as the base of the write request.
                    ulMsrDataSetting = 0x1000000000;
                    ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                    Thread.Sleep(10);
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMsrDataSetting);
                    // The write request is the reply with bits 0-7 replaced by the first entry's
                    // value, and with 0x11 at bit 32 and bit 63 ORed in. Other reply bits,
                    // including bits 8-31, pass through unchanged.
                    ulMsrDataSetting = ulMsrDataSetting & 0xFFFFFFFFFFFFFF00;
                    ulMsrDataSetting = ulMsrDataSetting | pSaveTunningConfigDatas[0].CurrentValue;
                    ulMsrDataSetting = ulMsrDataSetting | 0x1100000000;
                    ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);
                                 
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                    #endregion

                    #region Update Turbo Ratio For Single Thread

                    Thread.Sleep(500);

                    // The value is read on whichever processor the process currently runs on, then
                    // written unchanged to every logical processor. Bits 8-15 take the first
                    // entry's value and all other bits keep what that one read returned. For
                    // example, entry 0x2C with a read of 0x1F00 gives 0x2C00.
                    NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out mailboxData);
                    mailboxData &= ~((ulong)0xFF00);
                    mailboxData |= (pSaveTunningConfigDatas[0].CurrentValue << 8);


                    #region Update Thread Affinity

                    // Each iteration pins the process to one logical processor (mask 1 << index)
                    // before writing, so the loop runs over ThreadCount rather than CoreCount.
                    for (int iThreadIndex = 0; iThreadIndex < ThreadCount; iThreadIndex++)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iThreadIndex);
                        NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref mailboxData);
                    }
                    #endregion

                    SwtichEIST_Status(false);

                    #endregion

                    #region Update Turbo Ratio For multi Total Ratio LImit

                    //read turbo ratio limit config value
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);
                    // Builds ultmp byte by byte from entries 0-7 (eight bytes fill one register)
                    // and ORs it into the value read from MSR_TURBO_RATIO_LIMIT; for example,
                    // entries 0x2C, 0x2B give ultmp 0x2B2C. The list needs at least min(CoreCount,
                    // 8) entries, otherwise the indexer throws ArgumentOutOfRangeException, which
                    // only the finally sees.
                    for (int iIndex = 0; iIndex < CoreCount; iIndex++)
                    {
                        if (iIndex == 8)
                        {
                            break;
                        }
                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= ((ulong)(pSaveTunningConfigDatas[iIndex].CurrentValue & 0xFF) << 8 * iIndex);
                        
                    }
                    mailboxData |= ultmp;
                    #region Update  Total Ratio Limit 

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref mailboxData);

                    #endregion

                    // Cores 9-16 use MSR_TURBO_RATIO_LIMIT1, with byte iIndex taking entry iIndex
                    // + 8. ultmp is cleared first so that the first register's bytes are not
                    // merged in; for example, 12 cores write entries 8-11 into bytes 0-3.
                    if (CoreCount > 8)
                    {
                        mailboxData = 0;
                        ultmp = 0;
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out mailboxData);

                        for (int iIndex = 0; iIndex < CoreCount - 8; iIndex++)
                        {
                            if ((iIndex + 8) >= CoreCount || (iIndex+8) > 16)
                            {
                                break;
                            }
                            mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                            ultmp |= ((ulong)pSaveTunningConfigDatas[iIndex+8].CurrentValue) << 8 * iIndex;
                        }

                        mailboxData |= ultmp;
                        //- MSR_TURBO_RATIO_LIMIT1

                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref mailboxData);
                    }
                   mailboxData = 0;
                    // Cores 17 and up use MSR_TURBO_RATIO_LIMIT2 the same way, with entry iIndex +
                    // 16 going into byte iIndex.
                    if (CoreCount > 16)
                    {
                        mailboxData = 0;
                        ultmp = 0;
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out mailboxData);

                        for (int iIndex = 0; iIndex < CoreCount - 16; iIndex++)
                        {
                            if ((iIndex + 16) >= CoreCount || (iIndex + 16) > 24)
                            {
                                break;
                            }
                            mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                            ultmp |= ((ulong)pSaveTunningConfigDatas[iIndex+16].CurrentValue) << 8 * iIndex;
                        }

                        mailboxData |= ultmp;
                        //- MSR_TURBO_RATIO_LIMIT2

                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref mailboxData);
                    }
                    #endregion

                    #region Clear Turbo Ratio Limit Semaphore
                     
                    // The semaphore is written after all three limit registers hold their new
                    // bytes: read, set bit 63, write back.
                    mailboxData = 0;
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out mailboxData);
                    mailboxData |= 0x8000000000000000;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref mailboxData);
                    #endregion
                   
                }
                #endregion
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
            finally
            {
                // Runs on success and on any exception, including the ArgumentOutOfRangeException
                // from a short list, so the caller gets its affinity back even though the steps
                // above re-pin the process.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
            #endregion

        }

        /// <summary>
        /// Path for 10 or fewer cores. It finds the largest CurrentValue and writes it as a uniform
        /// ratio: into the mailbox write request, into bits 8-15 of IA32_PERF_CTL on every thread,
        /// and into the turbo ratio limit bytes. UpdatePerCoreRatioLimitMsr then sends each entry's
        /// own value through the per-core mailbox command. No affinity is saved or restored here;
        /// the list overload of UpdateTurboRatioLimitMsr restores it in its finally.
        /// </summary>
        protected void UpdatePercoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            #region Read/Write Turbo Ratio Limit 

            ulong mailboxData = 0;
            ulong PerCoredata = 0;
            ulong ulOldEax = 0;

            ulong ulMsrDataSetting = 0;
            ulong ultmp = 0;
            ulong MaxValue = 0;
            ulong MinValue = 0;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {

                SwtichEIST_Status(true);

                int iMaximum = pSaveTunningConfigDatas.Count;

                // Single pass for the largest CurrentValue; values 40, 42, 41 leave MaxValue at 42
                // (0x2A).
                for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                {
                    if(MinValue > pSaveTunningConfigDatas[i].CurrentValue)
                    {
                        MinValue = pSaveTunningConfigDatas[i].CurrentValue;
                    }
                    if (MaxValue < pSaveTunningConfigDatas[i].CurrentValue)
                    {
                        MaxValue = pSaveTunningConfigDatas[i].CurrentValue;
                    }
                }
                NativeYccMethods.ReadMSR(0xCE, out ulOldEax);

                // Same mailbox exchange as the larger-core path, but with MaxValue in bits 0-7
                // instead of the first entry's value.
                ulMsrDataSetting = 0x1000000000;
                ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                Thread.Sleep(10);
                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMsrDataSetting);
                ulMsrDataSetting = ulMsrDataSetting & 0xFFFFFFFFFFFFFF00;
                ulMsrDataSetting = ulMsrDataSetting | MaxValue;
                ulMsrDataSetting = ulMsrDataSetting | 0x1100000000;

                ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);

                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                #region Update Turbo Ratio For Single Thread
                Thread.Sleep(500);

                // Bits 8-15 of IA32_PERF_CTL take MaxValue, so MaxValue 0x2A makes that field
                // 0x2A00 in the value written to every thread.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out PerCoredata);
                PerCoredata &= ~((ulong)0xFF00);
                PerCoredata |= MaxValue << 8;

                #region Update Thread Affinity

                for (int iThreadIndex = 0; iThreadIndex < ThreadCount; iThreadIndex++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iThreadIndex);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref PerCoredata);
                }
                #endregion

                SwtichEIST_Status(false);
                #endregion

                #region Update Turbo Ratio For multi Total Ratio LImit

                //read turbo ratio limit config value
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);
                // Every byte for cores 1-8 receives MaxValue; with 6 cores and MaxValue 0x2A,
                // ultmp becomes 0x2A2A2A2A2A2A.
                for (int iIndex = 0; iIndex < CoreCount; iIndex++)
                {

                  
                    if (iIndex == 8)
                    {
                        break;
                    }

                    mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                    ultmp |= (MaxValue << 8 * iIndex);

                }
                mailboxData |= ultmp;
                #region Update  Total Ratio Limit 

                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref mailboxData);

                #endregion

                // With more than 8 cores the fill continues into MSR_TURBO_RATIO_LIMIT1, where
                // byte iIndex stands for core iIndex + 9.
                if (CoreCount > 8)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out mailboxData);

                    for (int iIndex = 0; iIndex < CoreCount - 8; iIndex++)
                    {
                        if ((iIndex + 8) >= CoreCount || (iIndex + 8) > 16)
                        {
                            break;
                        }

                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= (MaxValue << 8 * iIndex);

                    }

                    mailboxData |= ultmp;
                    //- MSR_TURBO_RATIO_LIMIT1

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref mailboxData);

                }
                PerCoredata = 0;
                if (CoreCount > 16)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out mailboxData);

                    for (int iIndex = 0; iIndex < CoreCount - 16; iIndex++)
                    {
                        if ((iIndex + 16) >= CoreCount || (iIndex + 16) > 16)
                        {
                            break;
                        }

                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= (MaxValue << 8 * iIndex);
                    }

                    mailboxData |= ultmp;
                    //- MSR_TURBO_RATIO_LIMIT2

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref mailboxData);

                }
                #endregion

                #region Clear Turbo Ratio Limit Semaphore

                // The semaphore is set after the uniform values and before the per-core pass.
                mailboxData = 0;
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out mailboxData);
                mailboxData |= 0x8000000000000000;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref mailboxData);
                #endregion

                // Per-core mailbox writes come last, each entry with its own value. They leave the
                // process pinned to the last entry's processor until the caller's finally restores
                // it.
                UpdatePerCoreRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
            #endregion

        }

        #endregion


        #region Broadwell-E Non Core
        /// <summary>
        /// Reports a single all-core ratio and its range. The ratio is the MSR_TURBO_RATIO_LIMIT
        /// byte for CoreCount cores, the minimum comes from bits 40-43 of MSR 0xCE, and the maximum
        /// depends on a three-bit field of MSR_FLEX_RATIO. Outputs are zeroed first, so a thrown
        /// Win32Exception leaves each at 0 or at whatever was set before the failure.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            ulong mailboxData = 0;
            int iValidCoreBytes = 0;
            uint uiOverclockingOption = 0;
            List<uint> PerCoreTotalActiveValue = new List<uint>();
            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            try
            {
                #region Get Turbo Ratio Limit Setup

                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);

                // Bit offset of the byte for the last core. For example, 8 cores give (8 - 1) * 8
                // = 56, so the top byte of the register is read.
                iValidCoreBytes = (int)(CoreCount - 1)*8;

                uiOverclockingOption = (uint)((mailboxData & ((ulong)0xFF << iValidCoreBytes)) >> iValidCoreBytes);

                pRatioValue = uiOverclockingOption;                
                // RatioMin and RatioMax are both replaced below on every path that does not throw;
                // Step stays 1.
                pRatioRange.RatioMin = 12;
                pRatioRange.RatioMax = 80;
                pRatioRange.Step = 1;
                NativeYccMethods.ReadMSR(0xCE, out mailboxData);
                // The mask keeps four bits, 40 to 43, so RatioMin lies in 0-15.
                pRatioRange.RatioMin = (uint)((mailboxData & 0x00000F0000000000) >> 40);
                
                #endregion

                #region Check/Update Ratio Maximum Value

                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out mailboxData);

                int FlexRatioOf = 0;

                // The mask keeps bits 16-19 and the shift by 17 drops bit 16, leaving 0-7. A value
                // of 7 lets the maximum reach 80, 0 caps it at the all-core ratio, and anything
                // else adds FlexRatio to that ratio; for example, ratio 40 with FlexRatio 4 gives
                // 44.
                FlexRatioOf = (int)((mailboxData & 0xF0000) >> 17);

                if (FlexRatioOf == 7)
                {
                    pRatioRange.RatioMax = 80;
                }
                else if (FlexRatioOf == 0)
                {

                    pRatioRange.RatioMax = uiOverclockingOption;
                }
                else
                {
                    pRatioRange.RatioMax = uiOverclockingOption + FlexRatio;
                }

                #endregion

            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends one TuningConfigData per core index, CoreCount entries in all, each with a
        /// single 12-80 step-1 range. CurrentValue and ActiveValue come from the per-core mailbox
        /// reply, or from the core's turbo ratio limit byte when the reply is 0. DefaultValue is
        /// the reply's second byte. Entries are appended after whatever the list already holds,
        /// which shifts the index pairing used later by UpdateRangeValue.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            #region Construct Tuning Config Data List

            int iPerCoreRatio = 0;
            int iPerCoreD4Ratio = 0;
            int iPerCoreData = 0;
            int iValidCoreByte = 0;
            ulong mailboxData = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                #region Read Turbo Ratio 

               

                for (int iCoreIndex = 0; iCoreIndex < CoreCount; iCoreIndex++)
                {
                    //Read Ratio for Percore
                    iPerCoreRatio = 0;
                    
                    // This changes the process affinity to the core being read. The affinity is
                    // restored in finally.
                    RetrievePerCoreRatioLimitMsr(iCoreIndex, out iPerCoreRatio, out iPerCoreD4Ratio);

                    // The core index selects the register and byte: 0-7 in MSR_TURBO_RATIO_LIMIT,
                    // 8-15 in LIMIT1, 16-23 in LIMIT2, using byte index modulo 8. For example,
                    // core index 10 reads byte 2 of LIMIT1, bits 16-23. For index 24 or more no
                    // branch matches and iPerCoreData keeps the previous core's value.
                    if (iCoreIndex < 8)
                    {
                        //MSR_TURBO_RATIO_LIMIT(0x1AD)
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);
                        iValidCoreByte = 0;
                        if (iCoreIndex > 0)
                        {
                            iValidCoreByte = 8 * iCoreIndex;
                            iPerCoreData = (int)(mailboxData >> iValidCoreByte) & 0xFF;
                        }
                        else
                        {
                            iPerCoreData = (int)(mailboxData & 0xFF);
                        }

                    }
                    else if (iCoreIndex > 7 && iCoreIndex < 16)
                    {
                        //MSR_TURBO_RATIO_LIMIT1(0x1AE)
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out mailboxData);
                        iValidCoreByte = 0;

                        iValidCoreByte = 8 * (iCoreIndex - 8);
                        iPerCoreData = (int)(mailboxData >> iValidCoreByte) & 0xFF;
                    }
                    else if (iCoreIndex > 15 && iCoreIndex < 24)
                    {
                        //MSR_TURBO_RATIO_LIMIT2(0x1AF)
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out mailboxData);
                        iValidCoreByte = 0;

                        iValidCoreByte = 8 * (iCoreIndex - 16);
                        iPerCoreData = (int)(mailboxData >> iValidCoreByte) & 0xFF;
                    }


                    // A zero ratio, whether a genuine reply or the catch in
                    // RetrievePerCoreRatioLimitMsr, falls back to the turbo ratio limit byte read
                    // above.
                    if (iPerCoreRatio == 0)
                    {
                        iPerCoreRatio = iPerCoreData;
                    }

                    TuningConfigData tuningConfigData = new TuningConfigData();
                    List<TuningValueRange> lstRange = tuningConfigData.ValueRanges;

                    lstRange.Add(new TuningValueRange() { BaseValue = 12, Increment = 1, MaximumValue = 80, Precision = 1 });

                    // The ids match the APPID_CPU_* constants: index 0-5 gives 3-8, index 6-7
                    // gives 28-29 (0x1C-0x1D), and index 8 upward gives 39 (0x27) onward. For
                    // example, index 9 gives 40 = 0x28, which is APPID_CPU_10C.
                    if (iCoreIndex < 6)
                    {
                        tuningConfigData.ApplicationId = iCoreIndex + 3;
                    }
                    else if (iCoreIndex >= 6 && iCoreIndex < 8)
                    {
                        tuningConfigData.ApplicationId = iCoreIndex + 22;
                    }
                    else
                    {
                        tuningConfigData.ApplicationId = iCoreIndex + 31;
                    }

                    tuningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
                    tuningConfigData.Title = string.Format("{0} Active Core", iCoreIndex + 1);
                    tuningConfigData.DefaultValue = Convert.ToUInt32(iPerCoreD4Ratio);
                    tuningConfigData.CurrentValue = Convert.ToUInt32(iPerCoreRatio);
                    tuningConfigData.ActiveValue = Convert.ToUInt32(iPerCoreRatio);
                    tuningConfigData.IsEditable = true;
                    pTunningConfigDatas.Add(tuningConfigData);
                    
                }

                #endregion
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
            finally
            {
                // Restores the affinity saved before the first per-core read moved it, on success
                // or exception.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
            #endregion
        }

        /// <summary>
        /// Applies one ratio to all cores, with UpdatePercoreRatio handling 10 or fewer cores.
        /// Otherwise it sends ratioValue to the mailbox and sets bit 16 of MSR_IA32_MISC_ENABLES.
        /// It then fills every turbo ratio limit byte, sets semaphore bit 63 and writes
        /// IA32_PERF_CTL on threadcount logical processors before clearing bit 16. After the
        /// mailbox write, a ratioValue of 0 is replaced by bits 8-15 of MSR 0xCE. Both branches
        /// restore the saved affinity in finally.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            ulong mailboxData = 0;
            ulong PerCoredata = 0;
            ulong ulOldEax = 0;
            ulong ulMsrDataSetting = 0;
            ulong ultmp = 0;
            ulong ulCoreratio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (CoreCount <= 10)
                {
                    UpdatePercoreRatio(ratioValue, threadcount);
                }
                else
                {
                    // 1 << 36 is command 0x10 at bit 32, the same request as 0x1000000000 in the
                    // list path.
                    ulMsrDataSetting |= ((ulong)1 << 36);
                    ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                    Thread.Sleep(10);
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMsrDataSetting);
                     // Only bits 0-7 of the reply change. This happens before the 0 fallback
                     // below, so a 0 request puts 0 in this field.
                     ulMsrDataSetting = ulMsrDataSetting & ~((ulong)0xFF);
                     ulMsrDataSetting |= ratioValue;
                     
                    ulMsrDataSetting = ulMsrDataSetting | 0x1100000000;
                    ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                    Thread.Sleep(500);
                    SwtichEIST_Status(true);

                    // Zero takes bits 8-15 of MSR 0xCE instead; for example, a read of 0x2300
                    // gives ratio 0x23 (35) for all later steps.
                    if(ratioValue == 0)
                    {
                        NativeYccMethods.ReadMSR(0xCE, out ulMsrDataSetting);
                        ulMsrDataSetting &= 0xFF00;
                        ulMsrDataSetting >>= 8;
                        ratioValue = (uint)ulMsrDataSetting;
                    }
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);

                    // ratioValue & 0xFF goes into byte iIndex of ultmp for up to eight cores;
                    // ratio 0x28 on 8 cores gives 0x2828282828282828.
                    for (int iIndex = 0; iIndex < CoreCount; iIndex++)
                    {
                        if (iIndex == 8)
                        {
                            break;
                        }
                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= (((ulong)ratioValue & 0xFF) << 8 * iIndex);

                    }
                    mailboxData |= ultmp;
                    #region Update  Total Ratio Limit 

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref mailboxData);

                    #endregion
                    mailboxData = 0;
                    // Cores 9 and up continue into MSR_TURBO_RATIO_LIMIT1, and below, cores 17 and
                    // up into MSR_TURBO_RATIO_LIMIT2, each byte carrying the same ratio.
                    if (CoreCount > 8)
                    {
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out mailboxData);

                        for (int iIndex = 0; iIndex < CoreCount - 8; iIndex++)
                        {
                        
                            mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                            ultmp |= (((ulong)ratioValue &0xFF) << 8 * iIndex);

                        }

                        mailboxData |= ultmp;
                        //- MSR_TURBO_RATIO_LIMIT1

                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref mailboxData);

                    }
                    mailboxData = 0;
                    if (CoreCount > 16)
                    {
                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out mailboxData);

                        for (int iIndex = 0; iIndex < CoreCount - 16; iIndex++)
                        {
                            mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                            ultmp |= (((ulong)ratioValue &0xFF) << 8 * iIndex);
                        }

                        mailboxData |= ultmp;
                        //- MSR_TURBO_RATIO_LIMIT2

                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref mailboxData);
                    }


                    #region Clear Turbo Ratio Limit Semaphore

                    // Unlike the list path, the semaphore is set before IA32_PERF_CTL is written
                    // and while bit 16 of MSR_IA32_MISC_ENABLES is still set.
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out PerCoredata);
                    PerCoredata |= 0x8000000000000000;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref PerCoredata);
                    #endregion

                    #region Update Turbo Ratio For Single Thread

                 
                    NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out PerCoredata);
                    PerCoredata &= ~((ulong)0xFF00);
                    // At or above MaximumNonTurboRatio, the bits 8-15 field is set to 0xFF instead
                    // of the ratio. For example, with MaximumNonTurboRatio 35, ratio 40 writes
                    // 0xFF00 and ratio 30 writes 0x1E00.
                    if (ratioValue >= MaximumNonTurboRatio)
                    {
                        ulCoreratio |= 0xFF00;
                    }
                    else
                    {
                        ulCoreratio |= (ratioValue << 8);
                    }

                    PerCoredata |= ulCoreratio;

                    #region Update Thread Affinity

                    // Uses the threadcount argument rather than ThreadCount, so the caller decides
                    // how many logical processors (masks from 1 << 0 upward) receive the value.
                    for (int iThreadIndex = 0; iThreadIndex < threadcount; iThreadIndex++)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iThreadIndex);
                        NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref PerCoredata);
                    }
                    #endregion

                    NativeYccMethods.ReadMSR(0xCE, out ulMsrDataSetting);
                    SwtichEIST_Status(false);
                    #endregion
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
            finally
            {
                // Restores the caller's affinity on both branches, including after
                // UpdatePercoreRatio, which does not restore it itself.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Path for 10 or fewer cores when one ratio applies to all. It follows the sequence of the
        /// larger-core branch of UpdateTurboRatioLimitMsr. It then sends the ratio through the
        /// per-core mailbox command on each core, and also on the second thread of each core when
        /// ThreadCount exceeds CoreCount. No affinity is saved or restored here;
        /// UpdateTurboRatioLimitMsr does that.
        /// </summary>
        protected void UpdatePercoreRatio(uint ratioValue, int threadcount)
        {

            ulong mailboxData = 0;
            ulong PerCoredata = 0;
            ulong ulOldEax = 0;
            ulong ulMsrDataSetting = 0;
            ulong ultmp = 0;
            ulong ulCoreratio = 0;

            try
            {
                ulMsrDataSetting |= ((ulong)1 << 36);
                ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);

                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

                Thread.Sleep(10);
                NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMsrDataSetting);
               
              
                
                ulMsrDataSetting = ulMsrDataSetting & ~((ulong)0xFF);
                // In the mailbox request, a 0 ratio becomes the literal 0x50. The MSR 0xCE
                // fallback further down only affects the later steps.
                if (ratioValue == 0)
                {
                    ulMsrDataSetting |= 0x50;
                }
                else
                {
                     ulMsrDataSetting |= ratioValue;
                }
                // Unlike the larger-core branch, the reply's upper 32 bits are cleared before
                // command 0x11 and bit 63 are set, so only the reply's low 32 bits pass through.
                // For example, reply 0x8000001000001234 with ratio 0x2C gives 0x800000110000122C.
                ulMsrDataSetting = ulMsrDataSetting & ~0xFFFFFFFF00000000;
                ulMsrDataSetting |= 0x1100000000;
                ulMsrDataSetting = ulMsrDataSetting | ((ulong)1 << 63);
                NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMsrDataSetting);

              
                Thread.Sleep(500);
                SwtichEIST_Status(true);


                if (ratioValue == 0)
                {
                    NativeYccMethods.ReadMSR(0xCE, out ulMsrDataSetting);
                    ulMsrDataSetting &= 0xFF00;
                    ulMsrDataSetting >>= 8;
                    ratioValue = (uint)ulMsrDataSetting;
                }
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out mailboxData);

                for (int iIndex = 0; iIndex < CoreCount; iIndex++)
                {
                    if (iIndex == 8)
                    {
                        break;
                    }
                    mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                    ultmp |= (((ulong)ratioValue & 0xFF) << 8 * iIndex);

                }
                mailboxData |= ultmp;
                #region Update  Total Ratio Limit 

                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref mailboxData);

                #endregion

                mailboxData = 0;
                // The register ranges are bounded here: MSR_TURBO_RATIO_LIMIT1 is written only for
                // 9-16 cores and MSR_TURBO_RATIO_LIMIT2 only for 17-18 cores.
                if (CoreCount > 8 && CoreCount <= 16)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out mailboxData);

                    for (int iIndex = 0; iIndex < CoreCount - 8; iIndex++)
                    {

                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= (((ulong)ratioValue & 0xFF) << 8 * iIndex);

                    }

                    mailboxData |= ultmp;
                    //- MSR_TURBO_RATIO_LIMIT1

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref mailboxData);

                }
                mailboxData = 0;
                if (CoreCount > 16 && CoreCount <=18)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out mailboxData);

                    for (int iIndex = 0; iIndex < CoreCount - 16; iIndex++)
                    {
                        mailboxData &= ~((ulong)0xFF) << (8 * iIndex);
                        ultmp |= (((ulong)ratioValue & 0xFF) << 8 * iIndex);
                    }

                    mailboxData |= ultmp;
                    //- MSR_TURBO_RATIO_LIMIT2

                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref mailboxData);
                }


                #region Clear Turbo Ratio Limit Semaphore

                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_SEMAPHORE, out PerCoredata);
                PerCoredata |= 0x8000000000000000;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_SEMAPHORE, ref PerCoredata);
                #endregion

                #region Update Turbo Ratio For Single Thread


                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out PerCoredata);
                PerCoredata &= ~((ulong)0xFF00);
                // Same 0xFF rule as in UpdateTurboRatioLimitMsr: a ratio at or above
                // MaximumNonTurboRatio writes 0xFF00, a lower one writes ratio << 8.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    ulCoreratio |= 0xFF00;
                }
                else
                {
                    ulCoreratio |= (ratioValue << 8);
                }

                PerCoredata |= ulCoreratio;

                #region Update Thread Affinity

                for (int iThreadIndex = 0; iThreadIndex < threadcount; iThreadIndex++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iThreadIndex);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref PerCoredata);
                }
                #endregion

                #endregion

                #region Update Turbo Ratio For Single Thread

              
                // Per-core pass over every core index. It pins to logical processor iIndex, sends
                // the read command, reads the reply, then sends a fresh write request with command
                // 0x1D, bit 63 and the ratio in bits 0-7 only. Bits 8-15 stay 0, unlike
                // UpdatePerCoreRatioLimitMsr; for example, ratio 0x2C gives 0x8000001D0000002C.
                for (int iIndex = 0; iIndex < CoreCount; iIndex++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iIndex);

                    mailboxData = ((ulong)1 << 63) | (OVERCLOCKING_PERCORE_COMMAND_READ << 32);

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);

                  
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxData);
                    mailboxData = ((ulong)1 << 63) | (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);


                    mailboxData &= ~((ulong)0xFF);
                    // ratioValue was already replaced by the MSR 0xCE byte if it arrived as 0, so
                    // 0x50 is used here only when that byte was also 0.
                    if (ratioValue == 0)
                    {
                        mailboxData |= 0x50;
                    }
                    else
                    {
                        mailboxData |= ratioValue;
                    }

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);
                    if (ThreadCount > CoreCount)
                    {
                        // The second pass uses the bit after the doubled index. For example, core 2
                        // gives 1 << 5 = 0x20.
                        Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << (iIndex * 2 + 1));

                        mailboxData = ((ulong)1 << 63) | (OVERCLOCKING_PERCORE_COMMAND_READ << 32);

                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);

                        NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out mailboxData);
                        mailboxData = ((ulong)1 << 63) | (OVERCLOCKING_PERCORE_COMMAND_WRITE << 32);


                        mailboxData &= ~((ulong)0xFF);
                        if (ratioValue == 0)
                        {
                            mailboxData |= 0x50;
                        }
                        else
                        {
                            mailboxData |= ratioValue;
                        }

                        NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref mailboxData);
                    }
                   
                }



                NativeYccMethods.ReadMSR(0xCE, out ulOldEax);


                // Bit 16 is cleared only after the per-core pass, so it stays set through every
                // mailbox and register write of this method.
                SwtichEIST_Status(false);
               
                #endregion
            }
            catch (System.ComponentModel.Win32Exception)
            {
                throw;
            }
        }

     
        /// <summary>
        /// Copies the MaximumValue of each source entry's first range onto the destination entry at
        /// the same index, touching only ValueRanges[0]. If either list is empty, nothing changes.
        /// When the source is shorter, lstRangeDatas names pSourceData itself, so the padding below
        /// grows the caller's source list until both counts match.
        /// </summary>
        protected virtual void UpdateRangeValue(ref System.Collections.Generic.List<TuningConfigData> pSourceData,
                                                    ref System.Collections.Generic.List<TuningConfigData> pDestinationData)
        {
            if (pSourceData.Count == 0)
            {
                return;
            }
            System.Collections.Generic.List<TuningConfigData> lstRangeDatas = pSourceData;

            if (pDestinationData.Count == 0)
            {
                return;
            }
            System.Collections.Generic.List<TuningConfigData> lstConfigDatas = pDestinationData;
            if (lstRangeDatas.Count < lstConfigDatas.Count)
            {
                // Generate Default Config Data

                TuningConfigData tmpDefaultData = new TuningConfigData();

                for (int count = lstRangeDatas.Count; count < lstConfigDatas.Count; count++)
                {
                    
                    tmpDefaultData = lstRangeDatas[count - 1];

                    // The id rule depends on the source count at that moment. Below 6 it adds 1 to
                    // the id of the entry taken from index count - 1. At 7 or 8 it counts from
                    // APPID_CPU_7C by count - 7, and otherwise from APPID_CPU_9C by count - 9; for
                    // example, count 10 gives 0x27 + 1 = 0x28.
                    if (lstRangeDatas.Count < 6)
                    {
                        tmpDefaultData.ApplicationId += 1;
                    }                 
                    else if( lstRangeDatas.Count >= 7 && lstRangeDatas.Count <= 8)
                    {
                        tmpDefaultData.ApplicationId = APPID_CPU_7C + (count - 7);
                    }
                    else
                    {
                        tmpDefaultData.ApplicationId = APPID_CPU_9C + (count - 9);
                    }

                    lstRangeDatas.Add(tmpDefaultData);
                }
            }

            // Pairs by index, and the source is at least as long as the destination by now; each
            // destination entry needs at least one range.
            for (int iCount = 0; iCount < lstConfigDatas.Count; iCount++)
            {
                TuningConfigData tmpRangeDatas = lstRangeDatas[iCount];
                TuningConfigData tmpConfigData = lstConfigDatas[iCount];
                tmpConfigData.ValueRanges[0].MaximumValue = tmpRangeDatas.ValueRanges[0].MaximumValue;
            }
        }

        //Enable Disable EIST
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong ulData = 0;
            // The value is read once, on whichever processor the process runs on. That same value,
            // with bit 16 (0x10000) set or cleared and every other bit copied from the single
            // read, is written to each logical processor. The affinity is left on the last one,
            // ThreadCount - 1, for the caller to restore.
            NativeYccMethods.ReadMSR(MSR_IA32_MISC_ENABLES, out ulData);

            if (bEnable)
            {
                ulData |= 0x10000;
            }
            else
            {
                ulData &= 0xFFFFFFFFFFFEFFFF;
            }
            for (int iThreadIndex = 0; iThreadIndex < ThreadCount; iThreadIndex++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << iThreadIndex);
                NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLES, ref ulData);
            }
        }
        #endregion

    }
}
