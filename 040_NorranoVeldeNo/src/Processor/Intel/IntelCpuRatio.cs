/*
 * Reads and writes per-core turbo ratio limits and the target ratio through model-specific
 * registers and a mapped physical memory word, and turns them into tuning entries or a ratio range
 * for callers of the CpuRatio base. Construction reads turbo support, the flex value, the maximum
 * non-turbo ratio and the core and thread counts once, and the later read and write paths depend
 * on them. Reads map the word at REALTIME_CHANGE_ADDRESS: 0xff there selects per-active-core
 * limits from MSR_TURBO_RATIO_LIMIT, and any other value is reported as one real-time ratio.
 * Writes that must reach each logical processor pin the process affinity to one processor at a
 * time and restore the original affinity in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Management;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Holds the easy setup table used for default values, plus the turbo figures read at
    /// construction. Each public override hands the work to a protected or private worker and
    /// rethrows its exceptions unchanged.
    /// </summary>
    class IntelCpuRatio : CpuRatio
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Constant variable definitions                                                                   //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        protected const uint MSR_CORE_THREAD_COUNT = 0x0035;
        protected const uint MSR_PLATFORM_INFO = 0x00CE;
        protected const uint MSR_FLEX_RATIO = 0x0194;
        protected const uint MSR_IA32_PERF_CTL = 0x0199;
        protected const uint MSR_TURBO_RATIO_LIMIT = 0x01AD;
        protected const uint MSR_TURBO_RATIO_LIMIT1 = 0x01AE;
        protected const uint MSR_TURBO_RATIO_LIMIT2 = 0x01AF;
        /// <summary>
        /// Physical address of a word that is mapped, read or written, and unmapped within a single
        /// call. The code compares it with 0xff to choose between per-core limits and a single
        /// real-time ratio.
        /// </summary>
        protected const uint REALTIME_CHANGE_ADDRESS = 0xFED15990;
        protected const uint MSR_RING_RATIO_LIMIT = 0x0620;
        protected const uint MSR_IA32_MISC_ENABLES = 0x01A0;

        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Class variable definitions                                                                      //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        protected EasySetupTable                        m_easySetupMgr;

        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Interface methods                                                                               //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        public IntelCpuRatio() : this(null)
        {
        }

        /// <summary>
        /// Model-specific registers are read during construction, so any failure from those reads
        /// propagates out of the constructor.
        /// </summary>
        public IntelCpuRatio(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }

        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch { throw; }
        }

        /// <summary>
        /// The reboot flag becomes true only after both the limit write and the per-processor
        /// PERF_CTL writes return.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                bRebootSystem = true;
            }
            catch { throw; }
        }

        /// <summary>
        /// Fills the caller's list with entries read from the CPU, then overwrites their defaults
        /// and maxima with values from the easy setup table.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch { throw; }
        }

        /// <summary>
        /// Both outputs are reset first, then set to the current ratio and a range taken from the
        /// limit, platform info and flex registers.
        /// </summary>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch { throw; }
        }

        /// <summary>
        /// A positive iMode puts 0x0C in the PERF_CTL target field. Zero or less copies the
        /// one-core turbo limit into it. The write is repeated on the first threadcount logical
        /// processors.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
            try
            {
                EnableSavingMode(iMode, threadcount);
            }
            catch { throw; }
        }

        /// <summary>
        /// Same as the overload above, except that the loop runs over the ThreadCount read at
        /// construction.
        /// </summary>
        public override void SetSavingMode(int iMode)
        {
            try
            {
                EnableSavingMode(iMode);
            }
            catch { throw; }
        }

        /// <summary>
        /// Uncore ratios are not handled here. Both uncore calls throw NotSupportedException.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Class property methods                                                                          //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool TurboModeSupport { get; protected set; }
        /// <summary>
        /// Bits 17–19 of MSR_FLEX_RATIO, so 0 to 7. Stays 0 when turbo is unsupported, because
        /// RetrieveFlexRatio returns early.
        /// </summary>
        public uint FlexRatio { get; protected set; }
        /// <summary>
        /// Bits 8–15 of MSR_PLATFORM_INFO, or 0 when the turbo bit is clear.
        /// </summary>
        public uint MaxNonTurboRatio { get; protected set; }

        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Protected class method                                                                          //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        protected virtual unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 uRatioValue = 0;
            int ratio = 0;
            int shiftValue = 0;
            UInt64 uMemAddress = 0;
            uint uChangeValue = 0;
            uint* pMemAddress = null;

            try
            {
                // The packed limits are read first. Byte 0 is the limit for one active core, byte
                // 1 for two, and so on, matching the entry titles built below.
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uRatioValue);
                // If mapping fails, uChangeValue stays 0. That takes the real-time branch and
                // reports a ratio of 0.
                uMemAddress = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                if (uMemAddress > 0)
                {
                    pMemAddress = (uint*)(UIntPtr)uMemAddress;
                    // Only the low byte is kept, so a word such as 0x000001FF still selects
                    // per-core mode.
                    uChangeValue = (*pMemAddress) & 0xff;
                    NativeYccMethods.UnMapMemEx(uMemAddress);
                }

                if (uChangeValue == 0xff)
                {
                    // Walks at most CoreCount bytes and stops at the first zero byte. For limits
                    // 0x002A2B2C with CoreCount 4, the entries are 44, 43 and 42, and byte 3 ends
                    // the loop.
                    for (int i = 0; i < CoreCount; i++)
                    {
                        ratio = 0;
                        shiftValue = 0;

                        if (i > 0)
                        {
                            shiftValue = 8 * i;
                            ratio = (int)((uRatioValue >> shiftValue) & 0xff);
                        }
                        else
                        {
                            ratio = (int)(uRatioValue & 0xff);
                        }

                        // No more valid value
                        if (ratio == 0) break;

                        TuningConfigData oConfigData = new TuningConfigData();

                        oConfigData.ValueRanges.Add(new TuningValueRange()
                        {
                            BaseValue = 0x10,           // 16
                            Increment = 0x01,           // Fixed value
                            MaximumValue = 0x40,        // 64
                            Precision = 0x00
                        });

                        // ApplicationId is 3 for one active core and rises by one per core. The
                        // real-time entry below uses 2, which UpdateTurboRatioLimitMsr checks for.
                        oConfigData.ApplicationId = i + 3;
                        oConfigData.Type = TuningConfigDataType.CpuCoreRatio;
                        oConfigData.Title = string.Format("{0} Active Core", i+1);
                        oConfigData.DefaultValue = (uint)ratio;
                        oConfigData.CurrentValue = (uint)ratio;
                        oConfigData.IsEditable = true;

                        pTunningConfigDatas.Add(oConfigData);
                    }
                }
                else
                {
                    // A single entry whose default and current values are the low byte of the
                    // mapped word.
                    TuningConfigData oConfigData = new TuningConfigData();

                    oConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = 0x10,           // 16
                        Increment = 0x01,           // Fixed value.
                        MaximumValue = 0x40,        // 64
                        Precision = 0x01

                    });

                    oConfigData.ApplicationId = 2;
                    oConfigData.Title = string.Format("Real Time Ratio");
                    oConfigData.DefaultValue = uChangeValue;
                    oConfigData.CurrentValue = uChangeValue;
                    oConfigData.IsEditable = true;

                    pTunningConfigDatas.Add(oConfigData);
                }

            }
            catch { throw; }
        }

        protected virtual unsafe void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            UInt64 uRatioValue = 0;
            uint uCurrRatio = 0;
            int shiftValue = 0;
            UInt64 uMemAddress = 0;
            uint uChangeValue = 0;
            uint* pMemAddress = null;
            List<uint> ratios = new List<uint>();

            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uRatioValue);
                uMemAddress = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                if (uMemAddress > 0)
                {
                    pMemAddress = (uint*)(UIntPtr)uMemAddress;
                    uChangeValue = (*pMemAddress);
                    NativeYccMethods.UnMapMemEx(uMemAddress);
                }

                if (uChangeValue == 0xff)
                {
                    for (int i = 0; i < CoreCount; i++)
                    {
                        uCurrRatio = 0;
                        shiftValue = 0;

                        if (i > 0)
                        {
                            shiftValue = 8 * i;
                            uCurrRatio = (uint)((uRatioValue >> shiftValue) & 0xff);
                        }
                        else
                        {
                            uCurrRatio = (uint)(uRatioValue & 0xff);
                        }

                        // No more valid value
                        if (uCurrRatio == 0) break;

                        ratios.Add(uCurrRatio);
                    }

                    // Min on an empty list throws InvalidOperationException. That happens when
                    // byte 0 of the limits is zero, and the exception reaches the caller. Limits
                    // 44, 43 and 42 give a value of 42 and a range of 42 to 44 before the
                    // overrides below.
                    pRatioValue = ratios.Min();
                    pRatioRange.RatioMin = ratios.Min();
                    pRatioRange.RatioMax = ratios.Max();
                    pRatioRange.Step = 1;
                }
                else
                {
                    // Here the full mapped word is reported, not only its low byte.
                    pRatioValue = uChangeValue;
                    pRatioRange.RatioMin = 16;              // 16
                    pRatioRange.RatioMax = 64;              // 64
                    pRatioRange.Step = 0x01;                // Fixed value
                }


                NativeYccMethods.ReadMSR(MSR_PLATFORM_INFO, out uRatioValue);
                // Bits 48–51 of platform info replace the minimum set by either branch above.
                pRatioRange.RatioMin = (uint)((uRatioValue & 0x000F000000000000) >> 48);

                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out uRatioValue);
                int uFlexRatio = 0;
                uFlexRatio = (int)((uRatioValue & 0xf0000) >> 17);

                // A value of 7 fixes the ceiling at 80, whatever ratio was reported above.
                if (uFlexRatio == 7)            // over 8
                {
                    pRatioRange.RatioMax = 80;
                }
                else if (uFlexRatio == 0)        // equal 0
                {
                    // With no flex bins the ceiling is the ratio reported above: the lowest
                    // per-core limit, or the real-time ratio.
                    pRatioRange.RatioMax = pRatioValue;
                }
                else
                {
                    // Otherwise the ceiling is that ratio plus the flex bins read at
                    // construction; for example, 40 plus 3 gives 43.
                    pRatioRange.RatioMax = pRatioValue + FlexRatio;
                }
            }
            catch { throw; }
        }

        protected virtual unsafe void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 uConfigMsrValue = 0;
            UInt64 uCurrMsrValue = 0;
            UInt64 uMemAddress = 0;
            uint* pMemAddress = null;
            int count = 0;

            UInt64 uMaxRatio = 0;
            UInt64 uPlatInfoVal = 0;
            UInt64 uMaxNonTurboRatio = 0;

            // An empty list leaves the registers and the mapped word unchanged.
            if (pSaveTunningConfigDatas.Count == 0) return;

            try
            {
                // A lone entry with ApplicationId 2 is the real-time ratio built by the reader.
                // Any other list is taken as per-active-core limits in order, with entry 0 going
                // to byte 0.
                if (pSaveTunningConfigDatas.Count == 1 && pSaveTunningConfigDatas[0].ApplicationId == 2)
                {
                    // Real Time Ratio changing value
                    var saveConfigData = pSaveTunningConfigDatas[0];

                    // If mapping fails, nothing is written, and PERF_CTL is not updated either.
                    uMemAddress = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                    if (uMemAddress == 0)
                    {
                        return;
                    }

                    pMemAddress = (uint*)(UIntPtr)uMemAddress;
                    *pMemAddress = saveConfigData.CurrentValue;     // Range : 0 ~ 255
                    NativeYccMethods.UnMapMemEx(uMemAddress);

                    // The same value then goes to PERF_CTL through UpdateFlexRatio. That method
                    // writes 0xFF into the field when the value reaches the maximum non-turbo
                    // ratio.
                    UpdateFlexRatio((int)saveConfigData.CurrentValue);
                }
                else
                {
                    // Active cores setting changing value
                    count = pSaveTunningConfigDatas.Count - 1;
                    // The value of the last entry decides the mode below. It is compared with bits
                    // 8–15 of platform info, which are read fresh here instead of taken from the
                    // stored property.
                    uMaxRatio = pSaveTunningConfigDatas[count].CurrentValue;

                    // Check if exceed the spec's max value
                    NativeYccMethods.ReadMSR(MSR_PLATFORM_INFO, out uPlatInfoVal);
                    uMaxNonTurboRatio = (uPlatInfoVal & 0xFF00) >> 8;

                    // The word is mapped once here and unmapped only inside whichever branch
                    // writes it.
                    uMemAddress = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);

                    // At or above the non-turbo ratio, each entry fills one byte of the limit
                    // value. For example, 40 and 39 with a non-turbo ratio of 36 give low bytes
                    // 0x2728. The mapped word is then set to 0xff, so the next read reports
                    // per-core mode.
                    if (uMaxRatio >= uMaxNonTurboRatio)
                    {
                        uConfigMsrValue = pSaveTunningConfigDatas[0].CurrentValue;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 1 ? ((UInt64)pSaveTunningConfigDatas[1].CurrentValue << 8) : uConfigMsrValue & 0x000000000000FF;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 2 ? ((UInt64)pSaveTunningConfigDatas[2].CurrentValue << 16) : uConfigMsrValue & 0x00000000FF00FF;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 3 ? ((UInt64)pSaveTunningConfigDatas[3].CurrentValue << 24) : uConfigMsrValue & 0x0000FF0000FF00FF;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 4 ? ((UInt64)pSaveTunningConfigDatas[4].CurrentValue << 32) : uConfigMsrValue & 0x000000FF000000FF;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 5 ? ((UInt64)pSaveTunningConfigDatas[5].CurrentValue << 40) : uConfigMsrValue & 0x0000FF00000000FF;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 6 ? ((UInt64)pSaveTunningConfigDatas[6].CurrentValue << 48) : 0;
                        uConfigMsrValue |= pSaveTunningConfigDatas.Count > 7 ? ((UInt64)pSaveTunningConfigDatas[7].CurrentValue << 56) : 0;

                        // Enable multiple core control
                        if (uMemAddress > 0)
                        {
                            pMemAddress = (uint*)(UIntPtr)uMemAddress;
                            *pMemAddress = 0xff;
                            NativeYccMethods.UnMapMemEx(uMemAddress);
                        }

                        NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uCurrMsrValue);

                        // Clear free fields which are not used.
                        for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                            uCurrMsrValue &= (0xFFFFFFFFFFFFFF00 << i*8);

                        // Mix with current value.
                        uConfigMsrValue |= uCurrMsrValue;

                        // Update current value to CPU.
                        NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uConfigMsrValue);
                    }
                    else
                    {
                        // Enable All Core control
                        if (uMemAddress > 0)
                        {
                            pMemAddress = (uint*)(UIntPtr)uMemAddress;
                            *pMemAddress = (uint)uMaxRatio;
                            NativeYccMethods.UnMapMemEx(uMemAddress);
                        }
                    }
                }
            }
            catch { throw; }
        }

        protected virtual void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            UInt64 uConfigMsrValue = 0;
            UInt64 uCurrMsrValue = 0;
            // Captured before any write so that the finally block can return the process to its
            // original processors.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // read current MSR_TURBO_RATIO_LIMIT
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uCurrMsrValue);
                
                // The byte is repeated into the four lowest fields, so 0x2A becomes 0x2A2A2A2A.
                // Every field above byte 3 is written as zero.
                uConfigMsrValue = ratioValue & (UInt64)0x000000ff;
                uConfigMsrValue |= (ratioValue & (UInt64)0x000000ff) << 8;
                uConfigMsrValue |= (ratioValue & (UInt64)0x000000ff) << 16;
                uConfigMsrValue |= (ratioValue & (UInt64)0x000000ff) << 24;

                uCurrMsrValue = uConfigMsrValue;

                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uConfigMsrValue);

                // Bits 8–15 of PERF_CTL take the requested ratio, or 0xFF when the ratio reaches
                // the MaximumNonTurboRatio set at construction. The other bits keep their current
                // values.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out uCurrMsrValue);
                uCurrMsrValue &= 0xFFFFFFFFFFFF00FF;

                if (ratioValue >= MaximumNonTurboRatio)
                {
                    uConfigMsrValue = 0xFF00;
                }
                else
                {
                    uConfigMsrValue = ((UInt64)ratioValue ) << 8;
                }
                
                uCurrMsrValue |= uConfigMsrValue;

                for (int tc = 0; tc < threadcount; tc++)
                {
                    // PERF_CTL is written only on the processor the thread runs on. Pinning the
                    // process to each bit in turn writes it on every logical processor. 1 << tc is
                    // an int shift, so it only reaches bit 31. The affinity is restored afterwards.
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << tc);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref uCurrMsrValue);
                }
                
            }
            catch { throw; }
            finally { Process.GetCurrentProcess().ProcessorAffinity = originalAffinity; }
        }

        protected virtual void UpdateDefaultValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            // If either list is empty, the destination is left unchanged.
            if (pSourceData.Count == 0) return;
            if (pDestinationData.Count == 0) return;

            // Enumerate and update data in easy setup table if CPU claim more Turbo ratios.
            if (pSourceData.Count < pDestinationData.Count)
            {
                // Add data to source list.
                TuningConfigData temp = new TuningConfigData();

                // When the table has fewer rows than the CPU reported, the last source row is
                // appended again for each missing index. While the source has under six rows,
                // ApplicationId goes up by one; after that it becomes 19 plus the index minus 6,
                // so index 7 gets 20.
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    temp = pSourceData[i - 1];

                    if (pSourceData.Count < 6) temp.ApplicationId += 1;
                    else temp.ApplicationId = 19 + (i - 6); 

                    pSourceData.Add(temp);
                    
                }
            }

            // Change default value to easy setup.
            for (int i = 0; i < pDestinationData.Count; i++)
            {
                // Rows are paired by index. Only DefaultValue and the first range's maximum are
                // copied, and CurrentValue keeps the CPU reading. Extra source rows beyond the
                // destination's count are ignored.
                TuningConfigData data1 = pSourceData[i], data2 = pDestinationData[i];

                data2.DefaultValue = data1.DefaultValue;
                data2.ValueRanges[0].MaximumValue = data1.ValueRanges[0].MaximumValue;
            }
        }

        protected void RetrieveCoreThreadCount(out int pCoreCount, out int pThreadCount)
        {            
            UInt64 uRegValue = 0;
            UInt64 uPSValue = 0;

            pCoreCount = 0;
            pThreadCount = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_CORE_THREAD_COUNT, out uRegValue);

                // The low 16 bits give the logical processor count and bits 16–31 the core count.
                // For example, 0x00080010 gives 8 cores and 16 threads.
                uPSValue = uRegValue & 0xFFFF;
                pThreadCount = (int)uPSValue;

                uPSValue = uRegValue & 0xFFFF0000;
                pCoreCount = (int)(uPSValue >> 16);
            }
            catch { throw; }
        }

        protected void RetrieveCoreThreadCountApi(out int pCoreCount, out int pThreadCount)
        {
            int coreCount = 0;

            pCoreCount = 0;
            pThreadCount = 0;

            try
            {
                // NumberOfCores is summed over every Win32_Processor instance, so several sockets
                // give a combined total. The thread count comes from Environment.ProcessorCount.
                ManagementObjectSearcher Search = new ManagementObjectSearcher("Select * from Win32_Processor");

                foreach (ManagementObject result in Search.Get())
                {
                    coreCount += int.Parse(result["NumberOfCores"].ToString());
                }

                pCoreCount = coreCount;
                pThreadCount = Environment.ProcessorCount;
            }
            catch { throw; }
            
        }

        protected void RetrieveFlexRatio(out bool pSupportTurboMode, out uint pFlexRatio, out uint pMaxNonTurboRatio)
        {
            UInt64 uRegValue = 0;
            UInt64 uPSValue = 0;
            UInt64 uMask = 0;
            int iFlexRatio = 0;

            pSupportTurboMode = false;
            pFlexRatio = 0;
            pMaxNonTurboRatio = 0;

            try
            {
                // Step 1 : Determine support for Turbo Mode : MSR_PLATFORM_INFO
                NativeYccMethods.ReadMSR(MSR_PLATFORM_INFO, out uRegValue);

                // When bit 28 is clear, turbo is treated as unsupported and all three outputs keep
                // their reset values.
                if ((uRegValue & 0x10000000) == 0)
                {
                    return;
                }

                pSupportTurboMode = true;
                // Bits 8–15 hold the maximum non-turbo ratio. A field value of 0x24 gives 36.
                pMaxNonTurboRatio = Convert.ToUInt32((uRegValue & 0xff00) >> 8);

                // Step 2 : Determine Flex Ratio
                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out uRegValue);
                uMask = 0xe0000;
                uPSValue = uRegValue & uMask;

                // Bits 17–19 shifted down, so the result is 0 to 7.
                iFlexRatio = (int)(uPSValue >> 17);
                pFlexRatio = Convert.ToUInt32(iFlexRatio);
            }
            catch { throw; }
        }

        protected virtual void UpdateFlexRatio(int flexRatio)
        {
            UInt64 uRegValue = 0;
            UInt64 uCurrValue = 0;
            UInt64 uMask = 0;
            UInt64 uResult = 0;

            try
            {
                // Step 1 : Check turbo feature was implement.
                NativeYccMethods.ReadMSR(MSR_PLATFORM_INFO, out uRegValue);

                // Returns without writing when the turbo bit is clear, so PERF_CTL keeps its
                // value.
                if ((uRegValue & 0x10000000) == 0)
                {
                    return;
                }

                // Step 2 : Update Performance Management Status Register.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out uRegValue);
                uMask = 0x0000FF00;
                // Clears bits 8–15 and keeps the rest, so only the target field changes.
                uCurrValue = uRegValue & ~(uMask);

                // A request at or above the non-turbo ratio writes 0xFF into the field. A lower
                // request writes the value itself, so 30 against 36 gives 0x1E00.
                if (MaximumNonTurboRatio <= flexRatio)
                {
                    uResult = uCurrValue | 0x0000FF00;
                }
                else
                {
                    uResult = uCurrValue | ((UInt64)flexRatio << 8);
                }

                // Written once, on whichever processor runs this call, without the affinity loop
                // used elsewhere.
                NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref uResult);
            }
            catch { throw; }
        }

        protected virtual void EnableSavingMode(int iMode,int threadcount)
        {
            UInt64 uRegValue = 0;
            UInt64 uCurrValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // Auto & Manual mode checked.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out uRegValue);
                // Clears bits 8–15 so that the new target can be placed there.
                uCurrValue = uRegValue & 0xFFFF00FF;

                if (iMode > 0)
                {
                    // A positive mode puts 0x0C in the target field.
                    uCurrValue |= 0xC00;
                }
                else
                {
                    // Otherwise byte 0 of the turbo limit register, the one-active-core limit,
                    // becomes the target. For example, 0x2C gives 0x2C00.
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uRegValue);
                    uRegValue &= 0xff;
                    uCurrValue |= uRegValue << 8;
                }

                // Every logical processor gets the same value. The pinning follows
                // UpdateTurboRatioLimitMsr, and the original mask is restored in finally.
                for (int tc = 0; tc < threadcount; tc++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << tc);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref uCurrValue);
                }

            }
            catch { throw; }
            finally { Process.GetCurrentProcess().ProcessorAffinity = originalAffinity; }
        }

        protected virtual void EnableSavingMode(int iMode)
        {
            UInt64 uRegValue = 0;
            UInt64 uCurrValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // Auto & Manual mode checked.
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out uRegValue);
                uCurrValue = uRegValue & 0xFFFF00FF;

                if (iMode > 0)
                {
                    uCurrValue |= 0xC00;
                }
                else
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uRegValue);
                    uRegValue &= 0xff;
                    uCurrValue |= uRegValue << 8;
                }
                // Bounded by ThreadCount from construction, not by a parameter.
                for (int tc = 0; tc < ThreadCount; tc++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << tc);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref uCurrValue);
                }

            }
            catch { throw; }
            finally { Process.GetCurrentProcess().ProcessorAffinity = originalAffinity; }
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////
        // Private class method                                                                            //
        /////////////////////////////////////////////////////////////////////////////////////////////////////
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {
            bool bSupportTurboMode = false;
            uint uFlexRatio = 0;
            uint uMaxNonTurboRatio = 0;
            int uCoreCount = 0;
            int uThreadCount = 0;

            try
            {
                // A null manager gets a fresh EasySetupTable, so after construction succeeds,
                // m_easySetupMgr is set for RetrieveTurboRatioLimit.
                if (oEasySetupTableManager == null)
                {
                    m_easySetupMgr = new EasySetupTable();
                }
                else
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                // Step 1 : Determine Turbo Mode Information
                RetrieveFlexRatio(out bSupportTurboMode, out uFlexRatio, out uMaxNonTurboRatio);

                TurboModeSupport = bSupportTurboMode;
                FlexRatio = uFlexRatio;
                MaxNonTurboRatio = uMaxNonTurboRatio;
                // Both properties hold the same non-turbo ratio. The write paths compare against
                // the base-class copy.
                MaximumNonTurboRatio = uMaxNonTurboRatio;

                RetrieveCoreThreadCount(out uCoreCount, out uThreadCount);

                // CoreCount bounds the per-core read loops, and ThreadCount bounds the loop in the
                // one-argument EnableSavingMode.
                CoreCount = (uint)uCoreCount;
                ThreadCount = (uint)uThreadCount;

            }
            catch { throw; }
        }

        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> oDataSource = new List<TuningConfigData>();

            try
            {
                // Step # : Get data from CPU.
                RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

                // Step # : Get default value from easy setup table.
                if (pTunningConfigDatas.Count == 1)
                {
                    // One entry means real-time mode, so defaults come from the Ratio table. Any
                    // other count, including zero, uses TurboRatio; with zero entries,
                    // UpdateDefaultValue then returns without changes.
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref oDataSource);
                }
                else
                {
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref oDataSource);
                }

                // Step # : Update default value to CPU data.
                UpdateDefaultValue(ref oDataSource, ref pTunningConfigDatas);
            }
            catch { throw; }
        }

        private void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
        }
    }
}
