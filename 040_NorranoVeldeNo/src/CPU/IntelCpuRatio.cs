/*
 * Reads and writes processor ratio settings through model-specific registers and a memory-mapped
 * word, turning them into TuningConfigData entries for display and applying edited values back.
 * The constructors run InitObjects, which fills the turbo flag, flex ratio, maximum non-turbo
 * ratio and the core and thread counts that the later reads and writes rely on. GetRatio reads
 * MSR_TURBO_RATIO_LIMIT and the real-time word. A word of 0xff yields one entry per active-core
 * count, and any other value yields a single real-time entry. Defaults and maxima are then copied
 * in from the easy-setup table, while the ratio-only and saving-mode writers rewrite bits 8-15 of
 * MSR_IA32_PERF_CTL on each logical processor in turn under temporary process affinity.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using System;
using System.Diagnostics;
using System.Management;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeAPI;

namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatio :CpuRatio
    {
        /// <summary>
        /// Register indexes passed to ReadMSR and WriteMSR; REALTIME_CHANGE_ADDRESS differs in
        /// being a memory address mapped with MapMemEx and accessed as one 32-bit word.
        /// </summary>
        protected const uint MSR_CORE_THREAD_COUNT               = 0x00000035;
        protected const uint MSR_PLATFORM_INFO                   = 0x000000CE;
        protected const uint MSR_FLEX_RATIO                      = 0x00000194;
        protected const uint MSR_IA32_PERF_CTL                   = 0x00000199;
        protected const uint MSR_TURBO_RATIO_LIMIT               = 0x000001AD;
        protected const uint MSR_TURBO_RATIO_LIMIT1              = 0x000001AE;
        protected const uint MSR_TURBO_RATIO_LIMIT2              = 0x000001AF;
        protected const uint REALTIME_CHANGE_ADDRESS             = 0xFED15990;
        protected const uint MSR_RING_RATIO_LIMIT                = 0x00000620;
        protected const uint MSR_IA32_MISC_ENABLES               = 0x000001A0;
        /// <summary>
        /// Easy-setup table that supplies default values and maxima for the ratio entries;
        /// InitObjects creates one when the constructor gets null, so it is non-null after
        /// construction.
        /// </summary>
        protected EasySetupTable m_easySetupMgr                  = null;

        /// <summary>
        /// Set once by InitObjects from RetrieveFlexRatio; on a processor whose MSR_PLATFORM_INFO
        /// lacks bit 28, all three stay false or 0.
        /// </summary>
        public bool TurboModeSupport { get; protected set; }
        public uint FlexRatio { get; protected set; }
        public  uint MaxNonTurboRatio { get; protected set; }

        #region constructor & destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public IntelCpuRatio()
        {
            // Passing null makes InitObjects build its own EasySetupTable; either constructor
            // reads the MSRs immediately, so construction throws if a read fails.
            InitObjects(null);
        }
        public IntelCpuRatio(EasySetupTable oEasySetupTableManager)
        {
            InitObjects(oEasySetupTableManager);
        }
        #endregion

        #region public virtual
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public override void SetRatio(uint ratioValue, int threadcount,out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue,threadcount);

                // Only reached when every MSR write succeeded; on an exception the caller gets the
                // rethrown error instead of a reboot flag.
                bRebootSystem = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                // Fills the list from the registers and then overlays defaults from the easy-setup
                // table; entries are appended, not cleared first, so the caller should pass an
                // empty list.
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);

            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The threadcount overload writes to logical processors 0 to threadcount-1; the overload
        /// without it uses the ThreadCount read at construction.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
            try
            {
                EnableSavingMode(iMode, threadcount);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public override void SetSavingMode(int iMode)
        {
            try
            {
                EnableSavingMode(iMode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds display entries from MSR_TURBO_RATIO_LIMIT and the low byte of the mapped
        /// real-time word. When that byte is 0xff, byte i of the MSR becomes the entry titled "i+1
        /// Active Core" with ApplicationId i+3, stopping at CoreCount entries or the first zero
        /// byte; otherwise one "Real Time Ratio" entry with ApplicationId 2 carries the byte.
        /// Example: MSR value 0x2A2B2C2D gives 45, 44, 43 and 42 for 1 to 4 active cores.
        /// </summary>
        protected virtual void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ullRatioLimit = 0x000000000;
            int RatioLimit = 0x0;
            int ShiftSize = 0x0;
            ulong RealTime_Address = 0;
            uint ulRealTime_Ratio = 0;

            try
            {
                unsafe {
                    NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);

                    // If mapping returns 0 the ratio stays 0, which is not 0xff, so a single Real
                    // Time Ratio entry with value 0 is produced.
                    RealTime_Address = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                    if (RealTime_Address > 0)
                    {
                        uint* pbuffer = (uint*)RealTime_Address;
                        // Only the low byte is kept, so upper bits of the word do not affect the
                        // 0xff test.
                        ulRealTime_Ratio = *pbuffer & 0xff;
                        NativeYccMethods.UnMapMemEx(RealTime_Address);
                    }

                    if (ulRealTime_Ratio == 0xff)
                    {
                        for (int index = 0; index < CoreCount; ++index)
                        {
                            RatioLimit = 0x0;
                            ShiftSize = 0x0;
                            if (index > 0)
                            {
                                ShiftSize = 8*index;
                                RatioLimit = (int)(ullRatioLimit >> ShiftSize) & 0xff;
                            }
                            else
                            {
                                RatioLimit = (int)(ullRatioLimit & 0xff);
                            }
                            // A zero byte ends the list, so fewer than CoreCount entries come back
                            // when upper bytes are unset, and a zero first byte yields an empty
                            // list.
                            if (RatioLimit == 0)
                                break;
                            TuningConfigData oTuningConfigData = new TuningConfigData();
                            // Each entry gets one value range; UpdateDefaultValue later overwrites
                            // its MaximumValue from the easy-setup table.
                            oTuningConfigData.ValueRanges.Add(new TuningValueRange { BaseValue = 0x10, Increment = 1, MaximumValue = 64, Precision = 0 });

                            oTuningConfigData.ApplicationId = index + 3;
                            oTuningConfigData.Type = TuningConfigDataType.OC_Cores;
                            oTuningConfigData.Title = string.Format("{0} Active Core", index + 1);
                            oTuningConfigData.DefaultValue = (uint)RatioLimit;
                            oTuningConfigData.CurrentValue = (uint)RatioLimit;
                            oTuningConfigData.IsEditable = true;
                            pTunningConfigDatas.Add(oTuningConfigData);
                        }
                    }
                    else
                    {
                        TuningConfigData oTuningConfigData = new TuningConfigData();
                        oTuningConfigData.ValueRanges.Add(new TuningValueRange { BaseValue = 0x10, Increment = 1, MaximumValue = 64, Precision = 1 });
                        // ApplicationId 2 is the value UpdateTurboRatioLimitMsr(list) checks to
                        // route a single entry to the mapped word.
                        oTuningConfigData.ApplicationId = 2;
                        oTuningConfigData.Title = string.Format("Real Time Ratio");
                        oTuningConfigData.DefaultValue = ulRealTime_Ratio;
                        oTuningConfigData.CurrentValue = ulRealTime_Ratio;

                        oTuningConfigData.IsEditable = true;
                        pTunningConfigDatas.Add(oTuningConfigData);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Reduces the same sources to one current ratio and a range. The 0xff branch takes the
        /// smallest and largest nonzero per-core bytes, and the other branch takes the real-time
        /// word. The later region then replaces RatioMin and RatioMax from MSR_PLATFORM_INFO and
        /// MSR_FLEX_RATIO, so only pRatioValue and Step survive from the first part. Outputs are
        /// zeroed up front, so they read as zeros if a read throws.
        /// </summary>
        protected virtual void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            ulong ullRatioLimit = 0x000000000;
            uint Ratio = 0;
            int ShiftSize = 0x0;
            ulong RealTime_Address = 0;
            uint ulRealTime_Ratio = 0;
            List<uint> ulCoreRatios = new List<uint>();

            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;
            try
            {
                unsafe
                {
                    NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);

                    RealTime_Address = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                    if (RealTime_Address > 0)
                    {
                        uint* pbuffer = (uint*)RealTime_Address;
                        // Unlike the list overload, the whole 32-bit word is kept, so the 0xff
                        // branch is taken only when the entire word equals 0xff.
                        ulRealTime_Ratio = *pbuffer ;
                        NativeYccMethods.UnMapMemEx(RealTime_Address);
                    }
                   
                    if (ulRealTime_Ratio == 0xff)
                    {
                        for (int index = 0; index < CoreCount; ++index)
                        {
                            Ratio = 0;
                            ShiftSize = 0x0;
                            if (index > 0)
                            {
                                ShiftSize = 8 * index;

                                Ratio = (uint)((ullRatioLimit >> ShiftSize) & 0xff);
                            }
                            else
                            {
                                Ratio = (uint)(ullRatioLimit & 0xff);
                            }
                            if (Ratio == 0)
                                break;
                            ulCoreRatios.Add(Ratio);
                        }
                        // Min and Max throw InvalidOperationException on an empty list, which
                        // happens when the lowest MSR byte is zero; the catch rethrows it.
                        pRatioValue = ulCoreRatios.Min();
                        pRatioRange.RatioMin = ulCoreRatios.Min();
                        pRatioRange.RatioMax = ulCoreRatios.Max();
                        pRatioRange.Step = 1;
                    }
                    else
                    {
                        pRatioValue = ulRealTime_Ratio;
                        pRatioRange.RatioMin = 0x10;
                        pRatioRange.RatioMax = 64;
                        pRatioRange.Step = 1;
                    }
                }
                #region get pRatioRange
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_PLATFORM_INFO, out ullRatioLimit);
                // Bits 48-51 of MSR_PLATFORM_INFO, giving a minimum between 0 and 15.
                pRatioRange.RatioMin = (uint)((ullRatioLimit & 0x000F000000000000) >> 48);

                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_FLEX_RATIO, out ullRatioLimit);
                int RatioFlag = 0;
                // The mask covers bits 16-19 and the shift drops bit 16, leaving bits 17-19 as 0
                // to 7. Example: 0x0E0000 gives 7 and a maximum of 80, while 0x020000 gives 1 and
                // a maximum of pRatioValue plus FlexRatio.
                RatioFlag =(int) ((ullRatioLimit & 0x0F0000) >> 17);
                if (RatioFlag ==  7)
                    pRatioRange.RatioMax = 80;
                else if (RatioFlag == 0)
                    pRatioRange.RatioMax = pRatioValue;
                else
                {
                    pRatioRange.RatioMax = pRatioValue + FlexRatio;
                }
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies edited entries. A single entry with ApplicationId 2 is written to the mapped
        /// real-time word and then passed to UpdateFlexRatio. Otherwise the last entry's value
        /// decides. At or above the maximum non-turbo ratio from MSR_PLATFORM_INFO bits 8-15, all
        /// entries are packed into MSR_TURBO_RATIO_LIMIT and the real-time word is set to 0xff,
        /// which makes the read paths list per-core entries; below it, only that value goes to the
        /// real-time word. An empty list returns without touching anything.
        /// </summary>
        protected virtual void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong ullRatioLimit1 = 0x000000000;
            ulong ullRatioLimit =  0x000000000;
            ulong RealTime_Address = 0;
            ulong plantform = 0;
            ulong Ratio = 0;
            ulong MaxRatio = 0;
            unsafe
            {
                if (pSaveTunningConfigDatas.Count == 0)
                    return;
                try
                {
                    if (pSaveTunningConfigDatas.Count == 1 && pSaveTunningConfigDatas[0].ApplicationId == 0x02)
                    {
                        SaveTunningConfigData oSaveTunningConfigData = pSaveTunningConfigDatas[0];
                        RealTime_Address = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                        // If the mapping fails, nothing is written and UpdateFlexRatio is skipped.
                        if (RealTime_Address == 0)
                            return;
                        uint* pbuffer = (uint*)RealTime_Address;
                        *pbuffer = oSaveTunningConfigData.CurrentValue;
                        NativeYccMethods.UnMapMemEx(RealTime_Address);
                        //////BIOS need to reset flex satio after Real Time ratio change
                        UpdateFlexRatio((int)oSaveTunningConfigData.CurrentValue);

                    }
                    else
                    {
                        int Count = pSaveTunningConfigDatas.Count - 1;
                        Ratio = pSaveTunningConfigDatas[Count].CurrentValue;
                        NativeYccMethods.ReadMSR(IntelCpuRatio.MSR_PLATFORM_INFO, out plantform);
                        // Example: platform info with 0x2400 in bits 8-15 gives MaxRatio 36, so a
                        // last entry of 36 or more takes the MSR branch.
                        MaxRatio = (plantform & 0xFF00) >> 8;
                        RealTime_Address = NativeYccMethods.MapMemEx(REALTIME_CHANGE_ADDRESS, 1);
                        // The word is mapped before the branch, so each branch unmaps it itself
                        // when the mapping succeeded.
                        if (Ratio >= MaxRatio)
                        {
                            // Entry i goes into byte i, so entry 2 with value 45 becomes
                            // 0x2D << 16.
                            ullRatioLimit1 = pSaveTunningConfigDatas[0].CurrentValue;
                            // Only indexes 0 to 7 are packed, since the register holds eight
                            // bytes; entries beyond index 7 are not placed.
                            if (pSaveTunningConfigDatas.Count > 1)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[1].CurrentValue << 8;
                            if (pSaveTunningConfigDatas.Count > 2)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[2].CurrentValue << 16;
                            if (pSaveTunningConfigDatas.Count > 3)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[3].CurrentValue << 24;
                            if (pSaveTunningConfigDatas.Count > 4)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[4].CurrentValue << 32;
                            if (pSaveTunningConfigDatas.Count > 5)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[5].CurrentValue << 40;
                            if (pSaveTunningConfigDatas.Count > 6)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[6].CurrentValue << 48;
                            if (pSaveTunningConfigDatas.Count > 7)
                                ullRatioLimit1 |= (ulong)pSaveTunningConfigDatas[7].CurrentValue << 56;
                            // Setting the word to 0xff before the MSR write makes later reads take
                            // the per-core path.
                            if (RealTime_Address > 0)
                            {
                                uint* pbuffer = (uint*)RealTime_Address;
                                *pbuffer = 0xff;
                                NativeYccMethods.UnMapMemEx(RealTime_Address);
                            }
                            // The existing value is read so that bytes beyond the supplied entries
                            // keep their current ratios; one byte is cleared per entry before the
                            // new bytes are ORed in. Example: with three entries, bytes 0-2 are
                            // cleared and bytes 3-7 are kept.
                            NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);
                            for (int i = 0; i < pSaveTunningConfigDatas.Count; i++)
                                ullRatioLimit &= ~((ulong)0xFF << i * 8);
                            ullRatioLimit1 |= ullRatioLimit;
                            NativeYccMethods.WriteMSR(IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, ref ullRatioLimit1);
                        }
                        else
                        {
                            
                            // Below MaxRatio the MSR is left as is and only the last entry's value
                            // is stored in the real-time word.
                            if (RealTime_Address > 0)
                            {
                                uint* pbuffer = (uint*)RealTime_Address;
                                *pbuffer =(uint)Ratio;
                                NativeYccMethods.UnMapMemEx(RealTime_Address);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets one ratio for all cases: bytes 0-3 of MSR_TURBO_RATIO_LIMIT each get the ratio,
        /// then bits 8-15 of MSR_IA32_PERF_CTL are rewritten on each of the first threadcount
        /// logical processors. The current affinity is saved first and restored in finally, even
        /// when a write throws.
        /// </summary>
        protected virtual void UpdateTurboRatioLimitMsr( uint ratioValue, int threadcount)
        {
            ulong ullValue = 0x000000000;
            ulong ullRatioLimit = 0x000000000;
            ulong ullPerfCtlValue= 0x000000000;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {

                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);
                // Example: ratio 45 (0x2D) builds 0x2D2D2D2D. The value read above is replaced,
                // not merged, so bytes 4-7 become zero.
                ullValue = ratioValue & 0xFF;
                ullValue |= (ratioValue & 0xFF) << 8;
                ullValue |= (ratioValue & 0xFF) << 16;
                ullValue |= (ratioValue & 0xFF) << 24;
                ullRatioLimit = ullValue;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ullRatioLimit);

                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ullPerfCtlValue);
                ullPerfCtlValue &= ~(ulong)0xff00;
                // At or above MaximumNonTurboRatio the field gets 0xFF, otherwise the ratio
                // itself; example: ratio 30 with a limit of 36 puts 0x1E00 into the cleared field.
                if (ratioValue >= MaximumNonTurboRatio)
                {
                    ullValue = 0xFF00;
                }
                else
                {
                    ullValue = ratioValue << 8;
                }
                ullPerfCtlValue |= ullValue;
                #region Select affinity each core to process and force to use tarnet ration
                // Processor i is selected by the mask 1L << i, so the loop covers logical
                // processors 0 to threadcount-1.
                for (int i = 0; i < threadcount; i++)
                {
                    // Pinning the process to one logical processor at a time sends each MSR write
                    // to that processor. Afterwards the affinity is restored.
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ullPerfCtlValue);
                }
                #endregion Select affinity each core to process and force to use tarnet ration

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
        /// Copies DefaultValue and the first range's MaximumValue from the easy-setup list into the
        /// entries read from the registers, index by index. Either list being empty makes it a
        /// no-op. Both lists need at least one ValueRanges item per entry.
        /// </summary>
        protected virtual void UpdateDefaultValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (pSourceData.Count == 0)
                 return;
            if (pDestinationData.Count == 0)
                return;
            // When the table has fewer entries than were read, the source is padded by appending
            // its current last entry once per missing index. The id rule is re-checked against the
            // growing count on each pass, so with 6 source and 8 destination entries the ids
            // assigned are 19 and then 20.
            if (pSourceData.Count < pDestinationData.Count)
            {
                TuningConfigData oTuningConfigData = new TuningConfigData();
                for (int index = pSourceData.Count; index < pDestinationData.Count; ++index)
                {
                    oTuningConfigData = pSourceData[index-1];
                    if (pSourceData.Count < 6)
                    {
                        oTuningConfigData.ApplicationId = oTuningConfigData.ApplicationId + 1;
                    }
                    else
                    {
                        oTuningConfigData.ApplicationId = 19 + (index - 6);
                    }
                   
                    pSourceData.Add(oTuningConfigData);
                }
            }
            // Every destination index exists in the source by now, which the padding above
            // guarantees.
            for (int index = 0; index < pDestinationData.Count; ++index)
            {
                TuningConfigData oSourceTuningConfigData = pSourceData[index];
                TuningConfigData oDestinationTuningConfigData = pDestinationData[index];
                oDestinationTuningConfigData.DefaultValue = oSourceTuningConfigData.DefaultValue;
                oDestinationTuningConfigData.ValueRanges[0].MaximumValue = oSourceTuningConfigData.ValueRanges[0].MaximumValue;
            }
        }
        /// <summary>
        /// Splits MSR_CORE_THREAD_COUNT into threads in bits 0-15 and cores in bits 16-31. Example:
        /// 0x00080010 gives 8 cores and 16 threads. InitObjects stores these as CoreCount and
        /// ThreadCount.
        /// </summary>
        protected void RetrieveCoreThreadCount( out int pCoreCount, out int pThreadCount)
        {
            ulong ullValue              = 0x00000000;
            ulong ullData               = 0x00000000;
            pCoreCount = 0;
            pThreadCount = 0;

            try
            {
                //Core Thread Count Register
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_CORE_THREAD_COUNT, out ullValue);
                ullData = ullValue & 0xffff;
                pThreadCount = (int)ullData;
                ullData  =ullValue & 0xFFFF0000;
                pCoreCount = (int)(ullData >> 16);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Counts cores through WMI instead, summing NumberOfCores over every Win32_Processor
        /// instance so that multiple packages add up, and takes the thread count from
        /// Environment.ProcessorCount. It throws if a NumberOfCores value is null or not numeric.
        /// </summary>
        protected void RetrieveCoreThreadCountApi(out int pCoreCount, out int pThreadCount)
        {
            int coreCount = 0x00000000;
            pCoreCount = 0;
            pThreadCount = 0;
            try
            {
                foreach (ManagementObject oManagementObject in new ManagementObjectSearcher("Select * from Win32_Processor").Get())
                {
                    coreCount = coreCount + int.Parse(oManagementObject["NumberOfCores"].ToString());
                }
                pCoreCount = coreCount;
                pThreadCount = Environment.ProcessorCount;
            }
            catch (Exception)
            {
                throw;
            }
        }
       
        /// <summary>
        /// Reads the turbo flag and ratios that InitObjects caches. All outputs are preset, so the
        /// early return for a processor without bit 28 in MSR_PLATFORM_INFO reports no turbo and
        /// zero ratios.
        /// </summary>
        protected void RetrieveFlexRatio(
            out bool                    pSupportTurboMode,
            out uint                    pFlexRatio,
            out uint                    pMaxNonTurboRatio)
        {
            ulong ullValue              = 0x000000000;
            ulong ullData               = 0x000000000;
            ulong ullMask               = 0x000000000;
            int data                    = 0x00000000;
            pSupportTurboMode           = false;
            pFlexRatio                  = 0x00000000;
            pMaxNonTurboRatio           = 0x00000000;

            try
            {
                //Platform Info
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_PLATFORM_INFO, out ullValue);

                //Old CPU type
                if ((ullValue & 0x10000000) == 0)
                    return;
                pSupportTurboMode = true;

                // Bits 8-15 of MSR_PLATFORM_INFO; example: 0x2400 there gives 36.
                pMaxNonTurboRatio = Convert.ToUInt32(((ullValue & 0xFF00) >> 8));

                //Flex Ratio
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_FLEX_RATIO, out ullValue);
                // Bits 17-19 of MSR_FLEX_RATIO, so the flex ratio is 0 to 7; example: 0x060000
                // gives 3.
                ullMask  =0xE0000;
                ullData = ullValue & ullMask;
                data = (int)(ullData >> 17);
                pFlexRatio = Convert.ToUInt32(data);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Rewrites bits 8-15 of MSR_IA32_PERF_CTL to the given ratio, or to 0xFF when it reaches
        /// MaximumNonTurboRatio, keeping all other bits. It returns without writing on a processor
        /// lacking bit 28 in MSR_PLATFORM_INFO. It makes one write, without the per-processor
        /// affinity loop the other PERF_CTL writers use.
        /// </summary>
        protected virtual void UpdateFlexRatio(int flexRatio)
        {
            ulong ullData = 0x000000000;
            ulong ullValue = 0x000000000;
            ulong ullVMask = 0x000000000;
            ulong ullPerfCtlValue = 0x000000000;
            
            try
            {
                //Platform Info
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_PLATFORM_INFO, out ullData);

                //Old CPU type
                if ((ullData & 0x10000000) == 0)
                    return;

                // Re-select the BIOS GUARANTEED RATIO in case of modification of min ratio
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_IA32_PERF_CTL, out ullData);

                // The mask clears only bits 8-15. Example: flexRatio 20 with a limit of 36 sets
                // the field to 0x1400.
                ullVMask = 0xFFFFFFFFFFFF00FF;
                ullValue = ullData & ullVMask;
                if (MaximumNonTurboRatio <= flexRatio)
                    ullPerfCtlValue = ullValue | 0xFF00;
                else
                    ullPerfCtlValue = ullValue | ((ulong)flexRatio << 8);

                NativeYccMethods.WriteMSR( IntelCpuRatio.MSR_IA32_PERF_CTL, ref ullPerfCtlValue);

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// iMode above 0 puts 0xC into bits 8-15 of MSR_IA32_PERF_CTL; 0 or below puts the lowest
        /// byte of MSR_TURBO_RATIO_LIMIT there. Both masks also clear bits 32-63 of the value read.
        /// The result is written on logical processors 0 to threadcount-1, with affinity restored
        /// in finally.
        /// </summary>
        protected virtual void EnableSavingMode(int iMode, int threadcount)
        {
            ulong ullValue = 0x000000000;
            ulong ullPerfCtlValue = 0x000000000;
            ulong ullTempValue = 0x000000000;
      
            ulong ullRatioLimit = 0x000000000;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_IA32_PERF_CTL, out ullValue);

                if (iMode > 0)
                {
                    ullTempValue = 0x00000000FFFF00FF;
                    ullPerfCtlValue = ullValue & ullTempValue;
                    // Example: a read value of 0x12342A00 keeps bits 0-7 and 16-31 and becomes
                    // 0x12340C00.
                    ullPerfCtlValue |= ((ulong)0xC << 8);
                }
                else
                {
                    NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);

                    ullTempValue = 0x00000000000000ff;
                    ullRatioLimit &= ullTempValue;
                    ullTempValue = 0x00000000FFFF00FF;
                    ullPerfCtlValue = ullValue & ullTempValue;
                    // Example: a lowest turbo byte of 0x2D puts 0x2D00 into the cleared field.
                    ullPerfCtlValue |= ullRatioLimit << 8;
                }
                #region Select affinity each core to process and force to use tarnet ration
                for (int i = 0; i < threadcount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ullPerfCtlValue);
                }
                #endregion Select affinity each core to process and force to use tarnet ration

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
        /// Same computation as the overload above; the loop bound is the ThreadCount property
        /// cached by InitObjects.
        /// </summary>
        protected virtual void EnableSavingMode(int iMode)
        {
            ulong ullValue = 0x000000000;
            ulong ullPerfCtlValue = 0x000000000;
            ulong ullTempValue = 0x000000000;
            ulong ullRatioLimit = 0x000000000;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_IA32_PERF_CTL, out ullValue);

                if (iMode > 0)
                {
                    ullTempValue = 0x00000000FFFF00FF;
                    ullPerfCtlValue = ullValue & ullTempValue;
                    ullPerfCtlValue |= ((ulong)0xC << 8);
                }
                else
                {
                    NativeYccMethods.ReadMSR( IntelCpuRatio.MSR_TURBO_RATIO_LIMIT, out ullRatioLimit);

                    ullTempValue = 0x00000000000000ff;
                    ullRatioLimit &= ullTempValue;
                    ullTempValue = 0x00000000FFFF00FF;
                    ullPerfCtlValue = ullValue & ullTempValue;
                    ullPerfCtlValue |= ullRatioLimit << 8;
                }
                #region Select affinity each core to process and force to use tarnet ration
                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ullPerfCtlValue);
                }
                #endregion Select affinity each core to process and force to use tarnet ration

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
        #endregion

        #region private
        /// <summary>
        /// Order matters: RetrieveFlexRatio must run before MaximumNonTurboRatio is assigned, and
        /// CoreCount and ThreadCount must be set before any read path loops over cores. Any MSR
        /// read failure propagates out of the constructor.
        /// </summary>
        private void InitObjects(EasySetupTable oEasySetupTableManager)
        {

            bool bSupportTurboMode      = false;
            uint uiFlexRatio            = 0;
            uint uiMaxNonTurboRatio     = 0;
            int IntcoreCount            = 0;
            int IntthreadCount          = 0;
            try
            {
                if (oEasySetupTableManager == null )
                {
                    m_easySetupMgr = new EasySetupTable();
                }
                else
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                //Retrieve MSR Flex Ratio
                RetrieveFlexRatio(
                    out bSupportTurboMode,
                    out uiFlexRatio,
                    out uiMaxNonTurboRatio);

                TurboModeSupport = bSupportTurboMode;
                FlexRatio = uiFlexRatio;
                MaxNonTurboRatio = uiMaxNonTurboRatio;
                // The value is stored both as this class's uint property and as the base-class
                // property. The write paths compare against the base-class one.
                MaximumNonTurboRatio = uiMaxNonTurboRatio;
                // CoreCount bounds the per-core loops in both RetrieveTurboRatioLimitMsr
                // overloads.
                RetrieveCoreThreadCount(out IntcoreCount, out IntthreadCount);
                CoreCount = (uint)IntcoreCount;
                ThreadCount =  (uint)IntthreadCount;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Reads the register entries, then picks the easy-setup list by shape: a single entry came
        /// from the real-time path and takes the Ratio table, and any other count takes the
        /// TurboRatio table. An empty register list still queries TurboRatio, but
        /// UpdateDefaultValue then does nothing.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> easySetupTuning = new List<TuningConfigData>();
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            if(pTunningConfigDatas.Count==1)
            {
                m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.Ratio, ref easySetupTuning);
            }
            else
            {
                m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref easySetupTuning);
            }
            UpdateDefaultValue(ref easySetupTuning, ref pTunningConfigDatas);
        }
        private void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;

        }
        #endregion
    }
}
