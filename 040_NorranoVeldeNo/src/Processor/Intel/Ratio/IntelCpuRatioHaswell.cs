/*
 * Reads and writes Intel CPU core and uncore ratios through model-specific registers, a mapped
 * physical memory word and the easy setup table. IntelCpuRatioFind is a lazily created single
 * instance. It reads core and thread counts when constructed, resolves the processor code name
 * once, and returns a SkylakeX ratio object chosen by the running process name and bitness, or
 * null for any other code name. IntelCpuRatioHaswell decides per request whether to store ratios
 * in the easy setup table and ask for a reboot, or to write them straight to the turbo ratio limit
 * and performance control registers. The mapped word at REALTIME_CHANGE_ADDRESS is shared state:
 * writers store either a value or the 0xff marker in it, and the reader uses it to choose how to
 * report ratios.
 */
using Norrano;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Win32;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    class IntelCpuRatioFind
    {
        /// <summary>
        /// Created on the first read of Instance and held in this static field; nothing shown here
        /// resets it.
        /// </summary>
        private static IntelCpuRatioFind m_instance;
        /// <summary>
        /// These names are matched as case-insensitive substrings of the current process file name,
        /// not as exact names, so any image name that contains one selects the same branch.
        /// </summary>
        private const string TXT_EXE_VELDENO_ENGINE_SERVICE = "VeldeNoEngineService.exe";
        private const string TXT_EXE_CPUMSRCMD = "CpuMsrCmd.exe";
        private const string TXT_EXE_CPUMSRCMD_VSHOST = "CpuMsrCmd.vshost.exe";

        /// <summary>
        /// The first access runs the constructor, which reads the core and thread counts from the
        /// processor at that moment.
        /// </summary>
        public static IntelCpuRatioFind Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance =  new IntelCpuRatioFind();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Starts as Unknown; the parameterless Initialize fills it on its first call and reuses it
        /// on later calls.
        /// </summary>
        public IntelCodeNames ProcessorCodeName { get; set; }

        public uint CoreCount { get; set; }

        public uint ThreadCount { get; set; }

        /// <summary>
        /// The counts are read once here; the ThreadCount read here later decides which SkylakeX
        /// variant the engine service gets in Initialize.
        /// </summary>
        public IntelCpuRatioFind()
        {
            uint procCoreCount = 0;
            uint procThreadCount = 0;

            ProcessorCodeName = IntelCodeNames.Unknown;
            CoreCount = 0;
            ThreadCount = 0;

            ProcessorInterpretor.GetCoreThreadCountFromMsr(out procCoreCount, out procThreadCount);
            CoreCount = procCoreCount;
            ThreadCount = procThreadCount;

        }

        /// <summary>
        /// The code name is resolved from the family id only while it is still Unknown. A value set
        /// through the property beforehand, or found on an earlier call, is used as is, and the
        /// vendor returned by GetManuature is not consulted.
        /// </summary>
        public void Initialize(out IntelCpuRatio pNewIntelCpuRatioManager)
        {
            ProcessorVendors procVendor = ProcessorVendors.Intel;
            uint procFamilyId = 0;
            IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

            if (ProcessorCodeName == IntelCodeNames.Unknown)
            {
                ProcessorInterpretor.GetManuature(out procVendor, out procFamilyId);
                IntelCPUParser.ToCodeName(procFamilyId, out intelCodeName);

                ProcessorCodeName = intelCodeName;
            }

            Initialize(ProcessorCodeName, out pNewIntelCpuRatioManager);
        }


        public void Initialize(IntelCodeNames targetProcessorCodeName, out IntelCpuRatio pNewIntelCpuRatioManager)
        {
            bool isOs64Bit = false;
            string processDailName = string.Empty;
            string processFullName = string.Empty;

            // return value
            pNewIntelCpuRatioManager = null;

            // IntPtr.Size gives the bitness of the running process, so a 32-bit process on 64-bit
            // Windows also takes the isOs64Bit == false path.
            isOs64Bit = (IntPtr.Size == 8) ? true : false;
            processFullName = Process.GetCurrentProcess().MainModule.FileName;
            processDailName = Path.GetFileName(processFullName);

            // Only SkylakeX yields an object; for any other code name the out value stays the null
            // set above, so callers must check it before use.
            if (targetProcessorCodeName == IntelCodeNames.SkylakeX)
            {
                if (processDailName.IndexOf(TXT_EXE_VELDENO_ENGINE_SERVICE, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // In the engine service, a 32-bit process on a processor with 32 or more
                    // threads gets the ByCmd variant. For example, ThreadCount 36 in a 32-bit
                    // service picks it, while the same service as a 64-bit process, or with 28
                    // threads, gets IntelCpuRatioSkylakeX.
                    if (isOs64Bit == false && this.ThreadCount >= 32)
                    {
                        pNewIntelCpuRatioManager = new IntelCpuRatioSkylakeXByCmd();
                    }
                    else
                    {
                        pNewIntelCpuRatioManager = new IntelCpuRatioSkylakeX();
                    }
                }
                else
                if (  (processDailName.IndexOf(TXT_EXE_CPUMSRCMD, StringComparison.InvariantCultureIgnoreCase) >= 0)
                   || (processDailName.IndexOf(TXT_EXE_CPUMSRCMD_VSHOST, StringComparison.InvariantCultureIgnoreCase) >= 0)
                   )
                {
                    // The CpuMsrCmd names and every other process name end up with the plain
                    // SkylakeX object; only the engine service branch can differ.
                    pNewIntelCpuRatioManager = new IntelCpuRatioSkylakeX();
                }
                else
                {
                    pNewIntelCpuRatioManager = new IntelCpuRatioSkylakeX();
                }
            }
        }
    }

    /// <summary>
    /// Haswell ratio handler: turbo ratios go either to the easy setup table or to registers, and
    /// the uncore ratio is read and written in MSR_RING_RATIO_LIMIT.
    /// </summary>
    class IntelCpuRatioHaswell : IntelCpuRatio
    {
        /// <summary>
        /// Filled from the mainboard chipset query on each call of CheckRatioWithEasySetupTabele.
        /// </summary>
        protected SeriesChipsets scInfo;
        public IntelCpuRatioHaswell()
        {
        }

        /// <summary>
        /// Passes the table manager to the base; the methods below fetch
        /// EasySetupTableManagement.Instance whenever m_easySetupMgr is null.
        /// </summary>
        public IntelCpuRatioHaswell(EasySetupTableManagement oEasySetupTableManager)
            : base (oEasySetupTableManager)
        {
        }

        /// <summary>
        /// A reboot is requested only when the easy setup table took the values. Any exception from
        /// the check or the MSR write is swallowed and leaves bRebootSystem false, so the caller
        /// cannot tell a failed write from a direct one.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {

            bRebootSystem = false;

            try
            {
                if (this.CheckRatioWithEasySetupTabele(ref pSaveTunningConfigDatas))
                {
                    /// if the core ratio is raised above an unset or default setup value, save in EST then reboot OS
                    this.UpdateRatioInEasySetupTable(ref pSaveTunningConfigDatas, out bRebootSystem);
                }
                else
                {
                    /// otherwise just write in MSR then no need to reboot OS
                    this.UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
                    bRebootSystem = false;
                }

            }
            catch
            {
                bRebootSystem = false;

            }
        }

        /// <summary>
        /// Writes one ratio through the UpdateTurboRatioLimitMsr overload that takes a value and a
        /// thread count; this path never asks for a reboot and swallows exceptions.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                this.UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Fills the list from the registers and then hands it, with the easy setup table's turbo
        /// data, to UpdateDefaultValue; a null list adds nothing.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {

            this.RetrieveTurboRatioLimit(ref pTunningConfigDatas);
        }

        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {

            this.RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Applies only entries with ApplicationId 16384 and type Uncore, the id that
        /// RetrieveUncorRatio gives its entry. If several entries match, the last one wins; if none
        /// match, the register is left untouched.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            uint UncoreRatio = 0;
            bool fSet = false;
            foreach (SaveTunningConfigData sSaveTuningConfigData in pSaveTunningConfigDatas)
            {
                if (sSaveTuningConfigData.ApplicationId == 16384 && sSaveTuningConfigData.Type == TuningConfigDataType.Uncore)
                {
                    fSet = true;
                    UncoreRatio = sSaveTuningConfigData.CurrentValue;
                }
            }

            if (fSet)
            {
                this.UpdateUncorRatio(ref UncoreRatio);
            }
        }

        /// <summary>
        /// Writes a batch of turbo ratios in one of three ways chosen by the list. A single entry
        /// with ApplicationId 2 goes to the mapped word. Otherwise the last entry is compared with
        /// the platform ratio to choose between per-core limits taken from the entries and one flat
        /// ratio copied to every entry. Both multi-entry branches rewrite bits 15:8 of
        /// MSR_IA32_PERF_CTL on every logical processor before merging the packed bytes into
        /// MSR_TURBO_RATIO_LIMIT.
        /// </summary>
        protected override unsafe void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        { // Dynamic Mode
            ulong MSRvalue = 0;
            ulong ulValue = 0;
            IntPtr pVirtualAddress = IntPtr.Zero;
            uint mSize = 0;
            uint* ptrCtrl = default(uint*);
            int iLength = 0;
            ulong Read_MSR_1AD_Value = 0;

            ulong MaxCoreCount = 0;
            // Captured before the try so the finally can return the process to its original
            // processors after the loops below pin it to one logical processor at a time.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // An empty list returns before anything is read or mapped.
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return ;
            }

            try
            {

                // action value, no need to write MSR
                if (pSaveTunningConfigDatas.Count == 1
                 && pSaveTunningConfigDatas[0].ApplicationId == 2)
                { // Realtime Mode

                    // The single entry is written as is into the mapped word and passed to
                    // UpdateFlexRatio; MSR_TURBO_RATIO_LIMIT is not touched on this path.
                    SaveTunningConfigData RealTimeRatio = null;
                    mSize = 8;
                    // If the mapping fails, the method returns without writing anything.
                    pVirtualAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mSize);
                    if (pVirtualAddress == IntPtr.Zero)
                    {
                        return;
                    }
                    else
                    {
                        RealTimeRatio = pSaveTunningConfigDatas[0];
                        ptrCtrl = (uint*)pVirtualAddress.ToPointer();
                        *ptrCtrl = RealTimeRatio.CurrentValue;
                        NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                        // Cleared after unmapping so the finally does not unmap the same address a
                        // second time.
                        pVirtualAddress = IntPtr.Zero;

                        UpdateFlexRatio((int)RealTimeRatio.CurrentValue);
                    }
                }
                else
                {
                    // last count
                    iLength = pSaveTunningConfigDatas.Count - 1;
                    // The last entry's value is the one compared against the platform ratio; for
                    // example, entries 40, 39, 38 give 38.
                    MaxCoreCount = pSaveTunningConfigDatas[iLength].CurrentValue;

                    // Read 0xCE
                    NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out Read_MSR_1AD_Value);
                    // read ratio
                    Read_MSR_1AD_Value = (Read_MSR_1AD_Value & 0xFF00) >> 8;
                    // Only bits 15:8 of MSR_PLATFORM_INFO are kept. For example, a read of 0x2400
                    // gives 0x24, which is 36, so a last entry of 38 takes this branch and a last
                    // entry of 30 takes the other.
                    if (MaxCoreCount >= Read_MSR_1AD_Value)
                    {
                        mSize = 8;
                        // This branch stores the 0xff marker, which RetrieveTurboRatioLimitMsr
                        // reads back as the per-core reporting mode.
                        pVirtualAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mSize);
                        if (pVirtualAddress == IntPtr.Zero)
                        {
                            return;
                        }
                        else
                        {
                            ptrCtrl = ((uint*)pVirtualAddress.ToPointer());
                            *(ptrCtrl) = 0x000000ff;
                            NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                            pVirtualAddress = IntPtr.Zero;
                        }


                        NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ulValue);
                        // Clears bits 15:8 and puts the first entry's ratio there; for example, 40
                        // (0x28) turns a read of 0x1F00 into 0x2800.
                        ulValue &= 0xFFFF_FFFF_FFFF_00FF;
                        ulValue = ulValue | ((pSaveTunningConfigDatas[0].CurrentValue) << 8);
                        // Pinning the process to one processor at a time makes each WriteMSR land
                        // on that processor; 1L << CoreNo is the affinity mask for processor
                        // CoreNo.
                        for (int CoreNo = 0; CoreNo < (int)ThreadCount; CoreNo++)
                        {
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << CoreNo);
                            NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulValue);
                        }

                        ulValue = 0;

                        // Packs entry n into byte n of the value, for up to eight entries; for
                        // example, 40, 39, 38 give 0x262728. Bytes for entries that are not
                        // present stay zero here.
                        MSRvalue = pSaveTunningConfigDatas[0].CurrentValue;

                        if (pSaveTunningConfigDatas.Count > 1)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[1].CurrentValue) << 8);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 2)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[2].CurrentValue) << 16);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 3)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[3].CurrentValue) << 24);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 4)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[4].CurrentValue) << 32);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 5)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[5].CurrentValue) << 40);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 6)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[6].CurrentValue) << 48);
                        }

                        if (pSaveTunningConfigDatas.Count > 7)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[7].CurrentValue) << 56);
                        }

                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);
                        // Each pass clears one more low byte, so a list of n entries clears bytes
                        // 0 to n-1 of the value read and keeps the rest. For example, three
                        // entries leave the mask at 0xFFFF_FFFF_FF00_0000, so the packed 0x262728
                        // is merged with bytes 3 to 7 as read.
                        for (int nIndex = 0; nIndex < pSaveTunningConfigDatas.Count; nIndex++)
                        {
                            ulValue &= (0xFFFF_FFFF_FFFF_FF00UL << (8 * nIndex));
                        }

                        MSRvalue |= ulValue;


                        NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref MSRvalue);

                    }
                    else
                    {

                        // Below the platform ratio, the last entry's value is written to the
                        // mapped word instead of the marker, and that one value is used for every
                        // core.
                        mSize = 8;
                        pVirtualAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mSize);
                        if (pVirtualAddress == IntPtr.Zero)
                        {
                            return;
                        }
                        else
                        {
                            ptrCtrl = ((uint*)pVirtualAddress.ToPointer());
                            *(ptrCtrl) = (uint)MaxCoreCount;
                            NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                            pVirtualAddress = IntPtr.Zero;
                        }


                        NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ulValue);
                        ulValue &= 0xFFFF_FFFF_FFFF_00FF;
                        // In this branch, bits 15:8 get the last entry's value, not the first
                        // entry's.
                        ulValue = ulValue | ((MaxCoreCount) << 8);
                        for (int CoreNo = 0; CoreNo < (int)ThreadCount; CoreNo++)
                        {
                            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << CoreNo);
                            NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulValue);
                        }

                        ulValue = 0;

                        // This overwrites CurrentValue on the caller's entries, so after the call
                        // the list holds the value that was actually written. For example, 30, 29,
                        // 28 with a platform ratio of 36 all become 28 and are packed as 0x1C1C1C.
                        for (int nIndex = 0; nIndex < pSaveTunningConfigDatas.Count; nIndex++)
                        {
                            pSaveTunningConfigDatas[nIndex].CurrentValue = (uint)MaxCoreCount;
                        }
                        MSRvalue = pSaveTunningConfigDatas[0].CurrentValue;

                        if (pSaveTunningConfigDatas.Count > 1)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[1].CurrentValue) << 8);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 2)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[2].CurrentValue) << 16);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 3)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[3].CurrentValue) << 24);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 4)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[4].CurrentValue) << 32);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 5)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[5].CurrentValue) << 40);
                        }
                        else
                        {
                            MSRvalue = MSRvalue | 0x00000000_00000000;
                        }

                        if (pSaveTunningConfigDatas.Count > 6)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[6].CurrentValue) << 48);
                        }

                        if (pSaveTunningConfigDatas.Count > 7)
                        {
                            MSRvalue = MSRvalue | (((ulong)pSaveTunningConfigDatas[7].CurrentValue) << 56);
                        }

                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);
                        for (int nIndex = 0; nIndex < pSaveTunningConfigDatas.Count ; nIndex++)
                        {
                            ulValue &= ( 0xFFFF_FFFF_FFFF_FF00UL << (8 * nIndex));
                        }

                        MSRvalue |= ulValue;


                        NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref MSRvalue);
                    }
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns after a failed
                // mapping, so the process affinity is put back.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                if (pVirtualAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                }
            }
        }

        /// <summary>
        /// Builds the turbo ratio entries from MSR_TURBO_RATIO_LIMIT and the mapped word, which
        /// decides between per-core entries and CoreCount copies of one real-time entry.
        /// </summary>
        protected override unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Dynamic Mode
            ulong MSRvalue = 0;
            int nTurboRatio = 0;
            int iShift = 0;

            IntPtr pVirtualAddress = IntPtr.Zero;
            uint mSize = 0;
            uint RealTimeModeValue = 0;
            uint* ptrCtrl = default(uint*);

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSRvalue);

                mSize = 8;
                pVirtualAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mSize);
                // When the mapping fails, the word stays 0, which takes the second branch below.
                if (pVirtualAddress != IntPtr.Zero)
                {
                    ptrCtrl = ((uint*)pVirtualAddress.ToPointer());
                    RealTimeModeValue = *(ptrCtrl);
                    NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                    pVirtualAddress = IntPtr.Zero;
                }

                // 0xff is the marker written by the first multi-entry branch of
                // UpdateTurboRatioLimitMsr and by EnableSavingMode when called with a mode of 0 or
                // less.
                if (RealTimeModeValue == 0x000000ff)
                { // Real time mode
                    for (int nIndex = 0; nIndex < CoreCount; nIndex++)
                    {
                        nTurboRatio = 0;
                        iShift = 0;

                        // Byte nIndex of the register is taken as the ratio for nIndex + 1 active
                        // cores; for example, 0x262728 gives 40 for one core, 39 for two and 38
                        // for three.
                        if (nIndex > 0)
                        {
                            iShift = 8 * nIndex;
                            nTurboRatio = (int)((MSRvalue) >> iShift) & 0xff;
                        }
                        else
                        {
                            nTurboRatio = (int)(MSRvalue) & 0xff;
                        }

                        // according to the request, if current ratio is 0, then ignore it.
                        if (nTurboRatio == 0)
                        {
                            // Stopping at the first zero byte also drops every later byte, even a
                            // nonzero one, so 0x26002728 yields only two entries.
                            break;
                        }

                        TuningConfigData SaveTurboBoostRatioValues = new TuningConfigData();
                        SaveTurboBoostRatioValues.ValueRanges.Add(new TuningValueRange() { BaseValue = 0x08, Increment = 1, MaximumValue = 64, Precision = 1});

                        // Ids start at 3 for one active core, so they never collide with the id 2
                        // used for the real-time entry.
                        SaveTurboBoostRatioValues.ApplicationId = nIndex + 3;
                        SaveTurboBoostRatioValues.Type = TuningConfigDataType.CpuCoreRatio;
                        SaveTurboBoostRatioValues.Title = string.Format("{0} Active Core", nIndex +1);
                        SaveTurboBoostRatioValues.DefaultValue = Convert.ToUInt32(nTurboRatio);
                        SaveTurboBoostRatioValues.CurrentValue = Convert.ToUInt32(nTurboRatio);
                        SaveTurboBoostRatioValues.ActiveValue = Convert.ToUInt32(nTurboRatio);

                        SaveTurboBoostRatioValues.IsEditable = true;

                        pTunningConfigDatas.Add(SaveTurboBoostRatioValues);


                    }
                }
                else
                { // static mode

                    // Each of the CoreCount entries here carries ApplicationId 2 and the mapped
                    // word's value; only a list of exactly one such entry matches the real-time
                    // check in UpdateTurboRatioLimitMsr.
                    for (int nIndex = 0; nIndex < CoreCount; nIndex++)
                    {
                        TuningConfigData SaveTurboBoostRatioValues = new TuningConfigData();
                        SaveTurboBoostRatioValues.ValueRanges.Add(new TuningValueRange() { BaseValue = 0x08, Increment = 1, MaximumValue = 64, Precision = 1 }); 

                        SaveTurboBoostRatioValues.ApplicationId = 2;
                        SaveTurboBoostRatioValues.Type = TuningConfigDataType.CpuCoreRatio;
                        SaveTurboBoostRatioValues.Title = string.Format("Real Time Ratio", Array.Empty<object>());
                        SaveTurboBoostRatioValues.DefaultValue = RealTimeModeValue;
                        SaveTurboBoostRatioValues.CurrentValue = RealTimeModeValue;
                        SaveTurboBoostRatioValues.ActiveValue = RealTimeModeValue;
                        SaveTurboBoostRatioValues.IsEditable = true;

                        pTunningConfigDatas.Add(SaveTurboBoostRatioValues);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (pVirtualAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                }
            }
        }

        /// <summary>
        /// Writes only the mapped word and never a register. A positive mode stores 8; any other
        /// mode stores the 0xff marker that switches RetrieveTurboRatioLimitMsr to per-core
        /// reporting. A failed mapping returns without any change, and the finally unmaps the 0x10
        /// bytes mapped here.
        /// </summary>
        protected override unsafe void EnableSavingMode(int iMode,int threadcount)
        {

            ulong MSRvalue = 0;
            IntPtr pVirtualAddress = IntPtr.Zero;
            uint mSize = 0x10;
            uint* ptrCtrl = default(uint*);
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSRvalue);
                pVirtualAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mSize);

                if (pVirtualAddress == IntPtr.Zero)
                {
                    return;
                }

                ptrCtrl = (uint*)pVirtualAddress.ToPointer();

                if (iMode > 0)
                {
                    *(ptrCtrl) = 8;
                }
                else
                {
                    *(ptrCtrl) = 0x000000ff;
                 }
                }

            catch
            {
                throw;
            }
            finally
            {
                if (pVirtualAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pVirtualAddress, mSize);
                }
            }
        }

        /// <summary>
        /// Returns true, which sends SetRatio to the easy setup table and a reboot, when any
        /// requested ratio exceeds the table's current turbo ratio at the same index and that table
        /// value is 0 or equal to its default. For example, a table value of 36 with default 36 and
        /// a request of 40 gives true, while a table value of 38 with default 36 gives false.
        /// Boards that report the C612 or C610 Haswell chipset get false and so take the MSR path.
        /// </summary>
        private bool CheckRatioWithEasySetupTabele(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            bool RetValue = false;

            List<TuningConfigData> TunningConfigDatas = null;

            try
            {
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = EasySetupTableManagement.Instance;
                }
                scInfo = 0;
                Motherboard.GetSeriesChipsets(ref scInfo);

                if ((scInfo != SeriesChipsets.Intel_C612_Haswell)&&(scInfo != SeriesChipsets.Intel_C610_Haswell))
                {
                    TunningConfigDatas = new List<TuningConfigData>();
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref TunningConfigDatas);

                    for (int nIndex = 0; nIndex < TunningConfigDatas.Count && nIndex < pSaveTunningConfigDatas.Count; nIndex++)
                    {
                        // Only the entries that both the request and the table hold are compared.
                        if (pSaveTunningConfigDatas[nIndex].CurrentValue > TunningConfigDatas[nIndex].CurrentValue)
                        {
                            if ((TunningConfigDatas[nIndex].CurrentValue == 0)
                            || (TunningConfigDatas[nIndex].CurrentValue == TunningConfigDatas[nIndex].DefaultValue))
                            {
                                RetValue = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }

            return RetValue;
        }

        /// <summary>
        /// Stores the batch under EasySetupControlTypes.Ratio; a reboot is requested only if
        /// SetData returns without throwing.
        /// </summary>
        private void UpdateRatioInEasySetupTable(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                if (m_easySetupMgr == null)
                {
                    m_easySetupMgr = EasySetupTableManagement.Instance;
                }

                m_easySetupMgr.SetData(EasySetupControlTypes.Ratio, ref pSaveTunningConfigDatas);
                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Reports one uncore entry: the current value from bits 6:0 of MSR_RING_RATIO_LIMIT and
        /// the default from bits 15:8 of MSR_PLATFORM_INFO, with a range of 8 to 80 in steps of 1.
        /// </summary>
        protected void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong MSRvalue = 0;
            uint RetioValue_1 = 0;

            try
            {
                // Uncore
                TuningConfigData UncoreRatio = new TuningConfigData();
                TuningValueRange AutoValueRange = new TuningValueRange();
                UncoreRatio.Type = TuningConfigDataType.Uncore;
                UncoreRatio.IsUsingFormula = true;
                UncoreRatio.IsEditable = true;
                UncoreRatio.Unit = "";

                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out MSRvalue);

                // For example, a register read of 0x2222 gives 0x22, which is 34.
                RetioValue_1 = (uint)(((MSRvalue) & 0x0000_0000_0000_007f));


                AutoValueRange.BaseValue = 0x08;
                AutoValueRange.MaximumValue = 80;
                AutoValueRange.Precision = 1;
                AutoValueRange.Increment = 1;
                UncoreRatio.ValueRanges.Add(AutoValueRange);

                UncoreRatio.ApplicationId = 16384;
                UncoreRatio.Title = string.Format("Uncore", Array.Empty<object>());
                UncoreRatio.Hint = string.Format("{0} displayed for this element in the user interface", UncoreRatio.Title);
                UncoreRatio.IsAutoOption = false;

                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out MSRvalue);

                UncoreRatio.DefaultValue = Convert.ToUInt32(((MSRvalue) & 0x0000_0000_0000_ff00) >> 8);

                UncoreRatio.CurrentValue = RetioValue_1;
                UncoreRatio.ActiveValue = RetioValue_1;



                pTunningConfigDatas.Add(UncoreRatio);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the same ratio into bits 6:0 and 14:8 of MSR_RING_RATIO_LIMIT and keeps all other
        /// bits as read; for example, 30 (0x1E) with a read of 0x2828 gives 0x1E1E. Values up to
        /// 80, the maximum that RetrieveUncorRatio offers, fit in the seven-bit fields.
        /// </summary>
        protected void UpdateUncorRatio(ref uint UncoreRatio)
        {
            ulong MSRvalue = 0;

         try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out MSRvalue);

                MSRvalue = MSRvalue & 0xFFFF_FFFF_FFFF_8080UL;
                MSRvalue = MSRvalue | ((ulong)UncoreRatio << 8) | UncoreRatio;

                NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref MSRvalue);
            }
            catch
            {
                throw;
            }

            return;
        }

       /// <summary>
       /// Fills entries from the registers first and then reads the table, so UpdateDefaultValue
       /// sees both; a null list returns before any hardware access.
       /// </summary>
       private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> TunningConfigDatas = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            // Real time and stytic mode
            this.RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            // Auto-set function
            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            TunningConfigDatas = new List<TuningConfigData>();
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref TunningConfigDatas);

            UpdateDefaultValue(ref TunningConfigDatas, ref pTunningConfigDatas);

        }

    }
}
