/*
 * Reads and writes Intel core turbo ratios, per-core ratio limits and the ring (uncore) ratio
 * through model-specific registers and an overclocking mailbox. It turns register contents into
 * TuningConfigData entries for display and applies SaveTunningConfigData entries back to hardware.
 * MSRs and the mailbox act on the logical processor the calling thread runs on, so most write
 * paths pin the process to one processor at a time through ProcessorAffinity and restore the saved
 * affinity in a finally block. Entries are told apart by ApplicationId: values below 64 are
 * n-active-core turbo limits, 64 plus a core index are per-core limits, and 16384 is the ring
 * ratio. The public setters switch the active power plan and give the highest ratio to a
 * power-management singleton before the register writes begin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Norrano.Win32.YCC;
using Norrano.Win32;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.Policy;
using Norrano.Processor;

using Norrano.VeldeNo.Processor.Intel;
using Norrano.VeldeNo.Processor.Intel.Mailbox;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Extends IntelCpuRatioSkylakeX and overrides its turbo, per-core and ring ratio read and
    /// write paths. CoreCount, ThreadCount, the MSR address constants, m_easySetupMgr and
    /// m_overclockingMailboxManager are not declared here and come from the base class chain.
    /// </summary>
    class IntelCpuRatioRocketlake : IntelCpuRatioSkylakeX
    {
        /// <summary>
        /// The OVERCLOCKING_ values are the same bytes that sit at bits 32–39 of the mailbox words
        /// built below. For example, 0x1D00000000 is 0x1D shifted left by 32, and 0x200000000 is
        /// 0x02 shifted left by 32.
        /// </summary>
        private const UInt64        PERCORE_RATIO_LIMIT_CAPABILITY          = 0x02;
        private const UInt64        OVERCLOCKING_VOLTAGE_COMMAND_READ       = 0x10;
        private const UInt64        OVERCLOCKING_VOLTAGE_COMMAND_WRITE      = 0x11;
        private const UInt64        OVERCLOCKING_PERCORE_D4_COMMAND_READ    = 0x02;
        private const UInt64        OVERCLOCKING_PERCORE_COMMAND_READ       = 0x1C;
        private const UInt64        OVERCLOCKING_PERCORE_COMMAND_WRITE      = 0x1D;
        /// <summary>
        /// Bit 6 (0x40) of MISC_PWR_MGMT decides whether the write paths finish through the HWP
        /// register or through MSR_IA32_PERF_CTL. Only the low 16 bits of HWP are rewritten.
        /// </summary>
        private const UInt32        MISC_PWR_MGMT                           = 0x1AA;
        private const UInt32        HWP                                     = 0x774;
        
        /// <summary>
        /// ApplicationIds for the n-active-core turbo entries: 1 to 6 cores use 3 to 8, 7 and 8
        /// cores use 28 and 29, and 9 cores and up use 39 onward. This is the same mapping that
        /// RetrieveTurboRatioLimitMsr computes from the core index.
        /// </summary>
        private const byte          APPID_CPU_1C = 3;
        private const byte          APPID_CPU_2C = 4;
        private const byte          APPID_CPU_3C = 5;
        private const byte          APPID_CPU_4C = 6;
        private const byte          APPID_CPU_5C = 7;
        private const byte          APPID_CPU_6C = 8;
        private const byte          APPID_CPU_7C = 28;
        private const byte          APPID_CPU_8C = 29;
        private const byte          APPID_CPU_9C = 39;
        private const byte          APPID_CPU_10C = 40;
        private const byte          APPID_CPU_11C = 41;
        private const byte          APPID_CPU_12C = 42;
        private const byte          APPID_CPU_13C = 43;
        private const byte          APPID_CPU_14C = 44;
        private const byte          APPID_CPU_15C = 45;
        private const byte          APPID_CPU_16C = 46;
        private const byte          APPID_CPU_17C = 47;
        private const byte          APPID_CPU_18C = 48;
        private const byte          APPID_CPU_19C = 49;
        private const byte          APPID_CPU_20C = 50;
        private const byte          APPID_CPU_21C = 51;
        private const byte          APPID_CPU_22C = 52;


        /// <summary>
        /// Passes null as the setup table manager. GetRatio then falls back to
        /// EasySetupTableManagement.Instance when m_easySetupMgr is null.
        /// </summary>
        public IntelCpuRatioRocketlake()
            : this(null)
        {
        }

        public IntelCpuRatioRocketlake(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            // Check_IsPerCoreSupport writes to the mailbox, so the mailbox object has to exist
            // before the check below runs. Until then the flag reads false.
            IsPerCoreSupported = false;
            
            if (m_overclockingMailboxManager == null)
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }
            IsPerCoreSupported = this.Check_IsPerCoreSupport();
        }

        /// <summary>
        /// Rebuilds the list from scratch in three steps. Turbo entries come from the MSR first.
        /// Ranges and defaults are then merged in from the setup table's TurboRatio map. Per-core
        /// entries are appended last when supported. A null list is left untouched.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> availableRatioRanges = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            //Gets the MSR data
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }
            availableRatioRanges = new List<TuningConfigData>();
            //Gets the freqmap
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref availableRatioRanges);

            //Updates the ValueRanges in each TuningConfigData using the ValueRange from the pSourceData.
            this.UpdateRangeValue(ref availableRatioRanges, ref pTunningConfigDatas);

            // Per-core entries are appended only after UpdateRangeValue, because that method pairs
            // source and destination by index across the whole destination list. At that point the
            // list therefore holds only the turbo entries.
            if (IsPerCoreSupported)
            {
                RetrievePerCoreRatioLimit(ref pTunningConfigDatas);
            }
        }

        /// <summary>
        /// Routes entries by ApplicationId. When per-core is supported and at least one per-core
        /// entry exists, only the per-core path runs and the turbo entries are not written.
        /// Otherwise only the turbo entries reach UpdateTurboRatioLimitMsr. bRebootSystem stays
        /// false, and exceptions reach the caller.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            List<SaveTunningConfigData> singleCoreRatios    = null;
            List<SaveTunningConfigData> percoreRatios       = null;

            UInt32                      ratioMax;
            
            bRebootSystem = false;
            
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
                // Mode 1 selects the high-performance plan. The return value is not checked, so a
                // failed switch does not stop the ratio writes.
                this.ChangePowerPolicy2HighPerformance(1);

                singleCoreRatios = new List<SaveTunningConfigData>();
                percoreRatios = new List<SaveTunningConfigData>();
                
                foreach (SaveTunningConfigData r in pSaveTunningConfigDatas)
                {
                    // The APPID_CPU_ values top out at 52, so any id below 64 is a turbo entry.
                    // Per-core entries start at 64.
                    if (r.ApplicationId < 64)
                    {
                        singleCoreRatios.Add(r);
                    }
                    else
                    {
                        percoreRatios.Add(r);
                    }
                }

                if (IsPerCoreSupported && percoreRatios.Count > 0)
                {
                    //Gets the max ratio value.
                    ratioMax = (from r in percoreRatios select r.CurrentValue).Max();

                    this.OptimizePowerSetting(ratioMax);

                    UpdatePerCoreRatioLimitMsr(ref percoreRatios);
                }
                else
                {
                    //Updates the MSR.
                    UpdateTurboRatioLimitMsr(ref singleCoreRatios);
                }

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Applies one ratio to every core. A ratio of 0 selects the balanced plan, and any other
        /// value selects high performance. Unlike the list overload, this one swallows any
        /// exception, and bRebootSystem ends false either way.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, Int32 threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                // Modify Power Setting to High Performance
                if (ratioValue == 0x00)
                {
                    this.ChangePowerPolicy2HighPerformance(0);
                }
                else
                {
                    this.ChangePowerPolicy2HighPerformance(1);
                }

                this.OptimizePowerSetting(ratioValue);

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
            }
        }

        /// <summary>
        /// Delegates to RetrieveUncorRatio, which appends one ring-ratio entry with ApplicationId
        /// 16384.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            this.RetrieveUncorRatio(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Only the first entry with ApplicationId 16384 and Type Uncore is used, and later matches
        /// are ignored. Without a match nothing is written. A null list makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt32      newUncoreRatio              = 0;
            bool        hasRingData                 = false;

            foreach (SaveTunningConfigData _data in pSaveTunningConfigDatas)
            {
                if (_data.ApplicationId == 16384 && _data.Type == TuningConfigDataType.Uncore)
                {
                    hasRingData = true;
                    newUncoreRatio = _data.CurrentValue;
                    break;
                }
            }
            if (!hasRingData)
            {
                return;
            }
            
            this.UpdateUncorRatioOCMailBox(newUncoreRatio);
        }

        public override void SetUncoreRatio(UInt32 newUncoreRatio)
        {
            this.UpdateUncorRatioOCMailBox( newUncoreRatio );
        }

        #region Per core ratios

        /// <summary>
        /// Applies one ratio to every core in four stages: per-processor mailbox writes, a packed
        /// MSR_TURBO_RATIO_LIMIT, a read-modify-write of a second mailbox setting, and finally HWP
        /// or MSR_IA32_PERF_CTL. A ratio of 0 is replaced by turboValue (0x30, i.e. 48) in each of
        /// these stages.
        /// </summary>
        private void UpdatePercoreRatio( UInt32 ratioValue, Int32 threadcount )
        {
            UInt64                          value       = 0x0;
            UInt64                          turboValue  = 0x30;
            bool                            isHwpEnable = false;
            Process                         process     = null;
            UInt64                          mask           = 0;
            Int32                           _maskIndex     = 0;
            // Captured before any pinning so the finally block can put the process back on its
            // original processors. Without this, the process would stay bound to whichever
            // processor was written last.
            IntPtr                          originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // If the mailbox lock cannot be taken, the method returns before any register is
                // touched.
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                process = Process.GetCurrentProcess();                    
                if (process == null)
                {
                    return;
                }
                
                // Each core is pinned in turn so that the mailbox write lands on that core. With
                // hyper-threading the first thread of core i is logical processor 2i.
                for (Int32 i = 0; i < CoreCount; i++)
                {
                    if (i > 0)
                        mask = ((UInt64)1) << ((ThreadCount > CoreCount) ? i * 2 : i);
                    else
                        mask = 1;

                    // Assigning the one-bit mask moves the process onto that single processor, so
                    // the mailbox write that follows acts on it.
                    process.ProcessorAffinity = (IntPtr)mask; ;

                    value = 0x0;
                    if( ratioValue == 0x00 )
                    {
                        value = 0x30;
                    }
                    else
                    {
                        value = ratioValue;
                    }
                    //Turbo Boost Power Level 3 Setting bit
                    //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                    value |= (0x8000000000000000);
                    value |= (0x1D00000000);

                    // Example: ratio 50 (0x32) gives the word 0x8000001D00000032, and ratio 0
                    // gives 0x8000001D00000030.
                    m_overclockingMailboxManager.Write(value);

                    // With more threads than cores, the sibling logical processor 2i+1 gets the
                    // same word, so both threads of a core carry the ratio.
                    if (ThreadCount > CoreCount)
                    {
                        _maskIndex = (i * 2) + 1;
                        mask = ((UInt64)1) << _maskIndex;

                        process.ProcessorAffinity = (IntPtr)mask; ;

                        value = 0x0;
                        if (ratioValue == 0x00)
                        {
                            value = 0x30;
                        }
                        else
                        {
                            value = ratioValue;
                        }
                        //Turbo Boost Power Level 3 Setting bit
                        //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                        value |= (0x8000000000000000);
                        value |= (0x1D00000000);

                        m_overclockingMailboxManager.Write(value);
                    }
                }

                value = 0;
                // Packs the same ratio into all eight bytes of MSR_TURBO_RATIO_LIMIT. Example:
                // ratio 50 gives 0x3232323232323232, and ratio 0 gives 0x3030303030303030.
                for (Int32 i = 0; i < 8; i++)
                {
                    if (ratioValue == 0x00)
                    {
                        value |= (Convert.ToUInt64( turboValue ) << i * 8);
                    }
                    else
                    {
                        value |= (Convert.ToUInt64( ratioValue ) << i * 8);
                    }
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);

                // Change Turbo Ratio Limit
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                // Sets bits 15:8 to 0xFF and keeps the other bits as read. The same value is then
                // written on every logical processor, one pinned write each.
                value &= ~(UInt64)(0xFF << 8);
                value |= 0xFF00;
                for( Int32 i = 0; i < ThreadCount; i++ )
                {
                    mask = ((UInt64)1) << i;
                    process.ProcessorAffinity = (IntPtr)mask;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                }

                //Turbo Boost Power Level 4 Setting bit
                //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                value = 0;
                value |= 0x1000000000;
                value |= 0x000000000000000;
                value |= 0x8000000000000000;
                // Command 0x10 at bits 32–39 asks for the current setting, and the reply is read
                // back into value.
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);
                // The mask keeps only bits 8–31 of the reply. The ratio, command 0x11 and bit 63
                // are then ORed in. Example: reply low bits 0x12345678 with ratio 50 become
                // 0x8000001112345632.
                value &= 0xFFFFFF00;
                if (ratioValue == 0x00)
                {
                    value |= turboValue;
                }
                else
                {
                    value |= ratioValue;
                }
                value |= 0x1100000000;
                value |= 0x000000000000;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);

                // Change HWP setting
                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out value);
                // When bit 6 of MISC_PWR_MGMT is set, the HWP path below runs. When it is clear,
                // the ratio goes into MSR_IA32_PERF_CTL instead.
                if ((value & 0x40) == 0x40)
                {
                    isHwpEnable = true;
                }

                value = 0x00;
                if (isHwpEnable)
                {
                    // HWP is read once, on the processor the process is currently pinned to. That
                    // value, with only its low 16 bits changed, is then written to each core and
                    // sibling.
                    NativeYccMethodWrapper.ReadMSR(HWP, out value);
                    for (Int32 i = 0; i < CoreCount; i++)
                    {
                        mask = ((UInt64)1) << ((ThreadCount > CoreCount) ? i * 2 : i);
                        process.ProcessorAffinity = (IntPtr)(mask);
                        value &= ~((UInt64)0xffff);
                        // Each processor first gets the fixed 0x2323 pattern in its low 16 bits
                        // and then the ratio in both low bytes. Example: ratio 50 ends as 0x3232
                        // in bits 15:0.
                        value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);

                        value &= ~((UInt64)0xffff);
                        if (ratioValue == 0x00)
                        {
                            value |= (turboValue << 8) | turboValue;
                        }
                        else
                        {
                            value |= (ratioValue << 8) | ratioValue;
                        }
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);

                        if (ThreadCount > CoreCount)
                        {
                            // The sibling of core i is logical processor 2i+1. For i=0 this gives
                            // 0b10, and for i=2 it gives 0b100000, so this mask holds one set
                            // bit.
                            mask = ((UInt64)1) << ((i * 2) + 1);

                            process.ProcessorAffinity = (IntPtr)mask; ;

                            value &= ~((UInt64)0xffff);
                            value |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);

                            value &= ~((UInt64)0xffff);
                            // The sibling write uses the same 0x30 substitute when ratioValue is
                            // zero.
                            if (ratioValue == 0x00)
                            {
                                value |= (turboValue << 8) | turboValue;
                            }
                            else
                            {
                                value |= (ratioValue << 8) | ratioValue;
                            }
                            NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                        }
                    }

                }
                else
                {
                    // Without HWP, bits 15:8 receive the ratio on every logical processor.
                    // Example: ratio 50 sets that field to 0x32. Ratio 0 sets it to 0x30 and also
                    // ORs 0x30 into the low byte.
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                    value &= ~(UInt64)(0xFF << 8);

                    if (ratioValue == 0x00)
                    {
                        value |= (turboValue << 8) | turboValue;
                    }
                    else
                    {
                        value |= ratioValue << 8;
                    }

                    for (Int32 i = 0; i < ThreadCount; i++)
                    {
                        mask = ((UInt64)1) << i;
                        process.ProcessorAffinity = (IntPtr)(mask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions. It restores the
                // saved affinity and unlocks the mailbox.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
            }
        }




        /// <summary>
        /// Appends one CpuCoreRatio entry per core, with ApplicationId 64 plus the core index and
        /// the title "Active Core n". Each entry's default is the core's mailbox value. Its current
        /// value is the MSR byte, falling back to the mailbox value when the byte is unusable.
        /// </summary>
        protected override void RetrievePerCoreRatioLimit(ref List<TuningConfigData> pTunningConfigDatas )
        {
            Int32                           _ratio      = 0;
            Int32                           _d4Ratio    = 0;
            IntPtr                          originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                for (Int32 i = 0; i < CoreCount; i++)   
                {
                    this.RetrievePerCoreRatioLimitMsr( i, out _ratio, out _d4Ratio );
                    
                    TuningConfigData _data = new TuningConfigData();

                    _data.ValueRanges.Add( new TuningValueRange { BaseValue = 12, Increment = 1, MaximumValue = 80, Precision = 1 } );
                    // A ratio of 0, or one at or above the range maximum of 80, is replaced by the
                    // mailbox value. Example: an MSR byte of 0 with a mailbox value of 47 shows 47
                    // as both the current and the active value.
                    if ( _ratio >= (Int32)_data.ValueRanges[ 0 ].MaximumValue || _ratio == 0 )
                    {
                        _ratio = _d4Ratio;
                    }

                    _data.ApplicationId = i + 64;
                    _data.Type          = TuningConfigDataType.CpuCoreRatio;
                    _data.Title         = String.Format( "Active Core {0}", i );
                    _data.DefaultValue  = Convert.ToUInt32( _d4Ratio );
                    _data.CurrentValue  = Convert.ToUInt32( _ratio );
                    _data.ActiveValue   = Convert.ToUInt32( _ratio );
                    _data.IsEditable    = true;

                    pTunningConfigDatas.Add( _data );
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // RetrievePerCoreRatioLimitMsr pins the process to each core without restoring it.
                // The original affinity is therefore restored here, once, after the whole loop.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reads one core's ratio from MSR_TURBO_RATIO_LIMIT and a second value through mailbox
        /// command 0x02, after pinning the process to that core. The outputs start at 0 and 0x23,
        /// and a failed lock returns those values. An exception sets both to 0. A CoreCount above
        /// 16 takes neither branch, so the starting values stand.
        /// </summary>
        protected override void RetrievePerCoreRatioLimitMsr( Int32 CoreNumber, out Int32 iPerCoreRatio, out Int32 iPerCoreD4Ratio )
        {
            UInt64                          _mask                  = 0;
            Process                         _currentProces          = null;

            iPerCoreRatio   = 0;
            iPerCoreD4Ratio = 0x23;

            UInt64              value       = 0x00;
            Int32               HTFlag      = 1;
            Int32               inputc      = 0;
            Int32               inputcno    = 0;
            UInt64              p_data      = 0;

            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    HTFlag = 2;
                }

                _currentProces = Process.GetCurrentProcess();

                // With hyper-threading HTFlag is 2, so core 3 maps to logical processor 6 and mask
                // 0x40. Without hyper-threading, core 3 gives mask 0x8.
                if ( CoreNumber > 0 )
                    _mask = ( 1UL << CoreNumber * HTFlag );
                else
                    _mask = 1;

                _currentProces.ProcessorAffinity = (IntPtr)_mask;
                if (CoreCount <= 8)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                    // Byte k holds the ratio for core k, so only the byte of the requested core
                    // is kept.
                    if (CoreNumber < 8)
                    {
                        iPerCoreRatio = Convert.ToInt32(value >> 8 * CoreNumber & 0xFF);
                    }
                    // The mailbox reply holds four one-byte values. CoreNumber / 4 therefore
                    // selects which group to request at bits 40 and up, and CoreNumber % 4 picks
                    // the byte within the reply. Example: core 5 requests group 1 and takes bits
                    // 15:8.
                    inputc = CoreNumber / 4;
                    inputcno = CoreNumber % 4;
                    p_data = 0x8000000000000000;    //HTF_Enable
                    p_data |= 0x200000000;  //Turbo_activation_ratio            
                    p_data |= (UInt64)inputc << 40; //Selection of CPU for returning D4 data
                    m_overclockingMailboxManager.Write(p_data);
                    m_overclockingMailboxManager.Read(out p_data);
                    p_data = p_data >> (8 * inputcno);
                    p_data = p_data & 0xFF;
                    iPerCoreD4Ratio = Convert.ToInt32(p_data);
                }
                if (CoreCount > 8 && CoreCount <= 16)
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out value);
                    for (Int32 count = 0; count < 8; count++)
                    {
                        iPerCoreRatio = Convert.ToInt32(value >> 8 * count & 0xFF);
                    }
                    inputc = CoreNumber / 4;
                    inputcno = CoreNumber % 4;
                    p_data = 0x8000000000000000;    //HTF_Enable
                    p_data |= 0x200000000;  //Turbo_activation_ratio            
                    p_data |= (UInt64)inputc << 40; //Selection of CPU for returning D4 data
                    m_overclockingMailboxManager.Write(p_data);
                    m_overclockingMailboxManager.Read(out p_data);
                    p_data = p_data >> (8 * inputcno);
                    p_data = p_data & 0xFF;
                    iPerCoreD4Ratio = Convert.ToInt32(p_data);
                }

                return;
            }
            catch
            {
                iPerCoreRatio   = 0;
                iPerCoreD4Ratio = 0;
                return;
            }
            finally
            {
                m_overclockingMailboxManager.Unlock();
            }
        }


        /// <summary>
        /// Applies per-core entries. Every pinned processor gets the highest requested ratio
        /// through the mailbox. MSR_TURBO_RATIO_LIMIT receives the entries packed one byte per list
        /// position. The HWP or MSR_IA32_PERF_CTL ratio is set to the highest value. An empty list
        /// or a failed mailbox lock returns without writing.
        /// </summary>
        protected override void UpdatePerCoreRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64                          value               = 0x0;
            UInt64                          _mask               = 0;
            Int32                           HTFlag              = 1;
            UInt64                          _maxPerCoreRatio    = 0;
            bool                            _isHwpEnable        = false;
            Int32                           newCoreNumber       = 0;
            Int32                           newcorenocal        = 0;
            UInt64                          newCoreRatio        = 0x0;
            Process                         _currentProcess      = null;
            IntPtr                          originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            // Checked before the lock is taken. A null list would throw at this point.
            if( pSaveTunningConfigDatas.Count == 0 )
            {
                return;
            }
            
            try
            {
                if( m_overclockingMailboxManager.Lock( false ) == false )
                {
                    return;
                }

                // Example: CurrentValue 50, 52 and 49 give 52. Each pinned core then receives 52
                // through the mailbox and HWP or PERF_CTL, not its own entry value.
                for ( Int32 count = 0; count < pSaveTunningConfigDatas.Count; count++ )
                {
                    if ( _maxPerCoreRatio < pSaveTunningConfigDatas[ count ].CurrentValue )
                    {
                        _maxPerCoreRatio = pSaveTunningConfigDatas[ count ].CurrentValue;
                    }
                }

                if ( ThreadCount > CoreCount )
                {
                    HTFlag = 2;
                }
                _currentProcess = Process.GetCurrentProcess();
                newCoreNumber = 0;
                newcorenocal = 0;
                newCoreRatio = 1;
                foreach (SaveTunningConfigData _setting in pSaveTunningConfigDatas)
                {
                    // Only per-core entries are handled here. An ApplicationId of 64 + n with n
                    // above 0 pins to logical processor n * HTFlag.
                    if (_setting.ApplicationId >= 64)
                    {
                        newCoreNumber = _setting.ApplicationId - 64;
                        if (newCoreNumber > 0)
                        {
                            newcorenocal = newCoreNumber * HTFlag;
                        }

                        if ( newcorenocal > 0 )
                            newCoreRatio = ( 1UL << newcorenocal );
                        else
                            newCoreRatio = 1;
                        _currentProcess.ProcessorAffinity = (IntPtr)newCoreRatio;

                        value = 0x0;
                        value = _maxPerCoreRatio;
                        //Turbo Boost Power Level 3 Setting bit
                        //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                        value |= 0x1D00000000;
                        value |= 0x8000000000000000;

                        m_overclockingMailboxManager.Write(value);


                        // With hyper-threading, the sibling processor 2n+1 (processor 1 for core
                        // 0) receives the same mailbox word.
                        if (HTFlag == 2)
                        {
                            if (newCoreNumber > 0)
                            {
                                newcorenocal = (newCoreNumber * HTFlag) + 1;
                            }
                            else
                            {
                                newcorenocal = 1;
                            }
                            if (newcorenocal > 0)
                                newCoreRatio = (1UL << newcorenocal);
                            else
                                newCoreRatio = 1;
                            _currentProcess.ProcessorAffinity = (IntPtr)newCoreRatio;

                            value = 0x0;
                            value = _maxPerCoreRatio;
                            //Turbo Boost Power Level 3 Setting bit
                            //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                            value |= 0x1D00000000;
                            value |= 0x8000000000000000;

                            m_overclockingMailboxManager.Write(value);
                        }
                    }
                }

                value = 0;
                // Entry k's value goes to byte k, in list order rather than by ApplicationId.
                // Example: values 50, 49 and 48 give 0x303132 in the low three bytes, with the
                // upper bytes zero.
                for (Int32 count = 0; count < pSaveTunningConfigDatas.Count; count++)
                {
                    value |= Convert.ToUInt64(pSaveTunningConfigDatas[count].CurrentValue) << count * 8;
                }
                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                // Bits 15:8 become 0xFF on every logical processor, as in UpdatePercoreRatio.
                value &= ~(UInt64)(0xFF << 8);
                value |= 0xFF00;
                for (Int32 i = 0; i < (Int32)ThreadCount; i++)
                {
                    _mask = ((UInt64)1) << i;
                    _currentProcess.ProcessorAffinity = (IntPtr)_mask;
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                }

                //Turbo Boost Power Level 4 Setting bit
                //bit[34:32] specify duration while bit[46:35] specify increase power that MP is allowed to have for this duration
                value = 0;
                value = 0x1000000000;
                value |= 0x000000000000000;
                value |= 0x8000000000000000;
                // Read-modify-write of the command 0x10/0x11 setting, which places the highest
                // per-core ratio in the low byte.
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);
                value &= 0xFFFFFF00;
                value |= _maxPerCoreRatio;
                value |= 0x1100000000;
                value |= 0x000000000000;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out value);
                if ((value & 0x40) == 0x40)
                {
                    _isHwpEnable = true;
                }

                value = 0x00;
                if (_isHwpEnable)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out value);
                    // This HWP loop walks every logical processor index directly instead of
                    // stepping by core and sibling.
                    for (Int32 i = 0; i < (Int32)ThreadCount; i++)
                    {
                        _mask = ((UInt64)1) << i;
                        _currentProcess.ProcessorAffinity = (IntPtr)(_mask);
                        value &= ~((UInt64)0xffff);
                        value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);

                        value &= ~((UInt64)0xffff);
                        value |= (_maxPerCoreRatio << 8) | _maxPerCoreRatio;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref value);
                    }

                }
                else
                {
                    NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out value);
                    value &= ~(UInt64)(0xFF << 8);
                    value |= _maxPerCoreRatio << 8;

                    for (Int32 i = 0; i < (Int32)ThreadCount; i++)
                    {
                        _mask = ((UInt64)1) << i;
                        _currentProcess.ProcessorAffinity = (IntPtr)(_mask);
                        NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref value);
                    }
                }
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


        #endregion




        #region Turbo ratio
        /// <summary>
        /// Routes the single-value turbo update to UpdateTurboRatio.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(UInt32 ratioValue, Int32 threadcount)
        {
            UpdateTurboRatio(ratioValue, threadcount);
        }


        /// <summary>
        /// Builds one entry per core from the bytes of MSR_TURBO_RATIO_LIMIT, titled "n Active
        /// Core". A zero byte reuses the last nonzero ratio seen. Example: bytes 0x33, 0x33, 0x32
        /// and 0x00 give 51, 51, 50 and 50. DefaultValue stays 0 here, and GetRatio fills it
        /// afterwards through UpdateRangeValue.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt32                          _maxRatio   = 0;
            UInt32                          _baseValue  = 0;
            UInt32                          _coreCount  = 8;
            UInt64                          _buffer     = 0;
            UInt32                          _ratio      = 0;

            try
            {
                _coreCount = this.CoreCount;
                
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out _buffer);

                for (Int32 i = 0; i < (Int32)_coreCount; i++)
                {
                    _ratio = (UInt32)(_buffer >> (i * 8 ) & 0xFF);
                    if ( _ratio > 0 )
                    {
                        _maxRatio = _ratio;
                    }

                    TuningConfigData _data = new TuningConfigData();

                    _data.ValueRanges.Add( new TuningValueRange { BaseValue = 12, Increment = 1, MaximumValue = 80, Precision = 1 } );

                    // Maps the index to the APPID_CPU_ values: i from 0 to 5 gives 3 to 8, i of 6
                    // and 7 gives 28 and 29, and i of 8 gives 39, which matches APPID_CPU_1C
                    // through APPID_CPU_9C.
                    if (i < 6)
                    {
                        _data.ApplicationId = i + 3;
                    }
                    else if (i >= 6 && i < 8)
                    {
                        _data.ApplicationId = i + 22;
                    }
                    else
                    {
                        _data.ApplicationId = i + 31;
                    }

                    _data.Type          = TuningConfigDataType.CpuCoreRatio;
                    _data.Title         = String.Format( "{0} Active Core", i + 1 );
                    _data.DefaultValue  = Convert.ToUInt32( _baseValue );
                    _data.CurrentValue  = Convert.ToUInt32( _maxRatio );
                    _data.ActiveValue   = Convert.ToUInt32( _maxRatio );
                    _data.IsEditable    = true;

                    pTunningConfigDatas.Add( _data );
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes n-active-core turbo limits from entries ordered by active-core count. The first
        /// entry is the one-core ratio used for the mailbox, PERF_CTL and HWP writes. The last
        /// entry decides whether PERF_CTL gets 0xFF. The list needs at least min(CoreCount, 8)
        /// entries, or the indexing below throws.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64                          _value      = 0x00;
            Int32                           _maxIndex   = 0;
            UInt64                          turboValue  = 0;
            UInt64                          ratioBuffer = 0;
            UInt64                          _tempValue  = 0x00;
            bool                            is_hardware_p_state_enabled = false;
            Process                         process     = null;
            UInt64                          mask           = 0;
            IntPtr                          originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            if( m_overclockingMailboxManager == null )
            {
                return;
            }
            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                // Index 0 is taken as the one-core entry and the last index as the highest
                // active-core count.
                _maxIndex = pSaveTunningConfigDatas.Count - 1;

                UInt64 maxRatioValue = pSaveTunningConfigDatas[_maxIndex].CurrentValue;

                turboValue = pSaveTunningConfigDatas[0].CurrentValue;

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out _value);
                _value &= ~(UInt64)(0xFF << 8);
                // Example: a last entry of 5 sets PERF_CTL bits 15:8 to 0xFF. A last entry of 45
                // with a first entry of 52 sets them to 0x34.
                if (maxRatioValue < 8)
                {
                    _value |= 0xFF00;
                }
                else
                {
                    _value |= turboValue << 8;
                }

                for (Int32 i = 0; i < (Int32)ThreadCount; i++)
                {
                    // Each logical processor receives the PERF_CTL value and the 0x1D mailbox word
                    // carrying the one-core ratio. For example, 52 gives 0x8000001D00000034.
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref _value);

                    ratioBuffer = 0;
                    ratioBuffer = 0x8000000000000000;
                    //Turbo boost power lv3 setting
                    ratioBuffer |= 0x1D00000000;
                    ratioBuffer |= turboValue;
                    m_overclockingMailboxManager.Write(ratioBuffer);
                }

                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ratioBuffer);
                // At most the low eight bytes are touched, one per active-core count. Each pass
                // clears byte i and every byte below it, so bytes above the last index keep their
                // MSR values before the new bytes are ORed in. Example with six entries 53, 53,
                // 52, 52, 51 and 51: the low six bytes become 0x333334343535.
                for (Int32 i = 0; i < (Int32)CoreCount; i++)
                {
                    if (i == 8)
                    {
                        break;
                    }
                    ratioBuffer &= ~((UInt64)0xFF) << i * 8;
                    _tempValue |= (UInt64)(pSaveTunningConfigDatas[i].CurrentValue & 0xFF) << 8 * i;
                }

                ratioBuffer |= _tempValue;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ratioBuffer);

                // Reads the command 0x10 setting, replaces its low byte with the one-core ratio,
                // and writes it back with bit 63 and command 0x11.
                ratioBuffer = 0;
                ratioBuffer |= 0x8000000000000000;
                ratioBuffer |= 0x1000000000;
                m_overclockingMailboxManager.Write(ratioBuffer);

                ratioBuffer = 0;
                m_overclockingMailboxManager.Read(out ratioBuffer);
                ratioBuffer &= ~((UInt64)0xFF);
                ratioBuffer |= turboValue;
                //Turbo boost power lv4 setting
                ratioBuffer |= 0x8000001100000000;
                m_overclockingMailboxManager.Write(ratioBuffer);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out _value);
                if ((_value & 0x40) == 0x40)
                {
                    is_hardware_p_state_enabled = true;
                }
                process = Process.GetCurrentProcess();
                _value = 0x00;
                // Only the HWP case is handled here. Without HWP, the PERF_CTL value written in
                // the first loop stands.
                if (is_hardware_p_state_enabled)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out _value);
                    for (Int32 i = 0; i < (Int32)CoreCount; i++)
                    {
                        // When CoreCount differs from ThreadCount, core i is treated as processor
                        // 2i with its sibling at 2i+1.
                        mask = ((UInt64)1) << ((CoreCount != ThreadCount) ? i * 2 : i);
                        process.ProcessorAffinity = (IntPtr)(mask);
                        _value &= ~((UInt64)0xffff);
                        _value |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref _value);

                        _value &= ~((UInt64)0xffff);
                        _value |= (turboValue << 8) | turboValue;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref _value);

                        // The sibling mask is 1 << (2i + 1), so core 0 gives 0b10 and core 1 gives
                        // 0b1000.
                        if (CoreCount != ThreadCount)
                        {
                            mask = ((UInt64)1) << i * 2;
                            mask = mask << 1;
                            process.ProcessorAffinity = (IntPtr)mask;
                            _value &= ~((UInt64)0xffff);
                            _value |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref _value);

                            _value &= ~((UInt64)0xffff);
                            _value |= (turboValue << 8) | turboValue;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref _value);
                        }
                    }
                }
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
        /// Sets one ratio for all cores, and a ratio of 0 becomes 0x7F (127). The steps run in this
        /// order: the PERF_CTL ratio field and mailbox command 0x1D per logical processor, then the
        /// command 0x02 reply copied into MSR_TURBO_RATIO_LIMIT, then the 0x10/0x11
        /// read-modify-write, and finally HWP or PERF_CTL.
        /// </summary>
        private void UpdateTurboRatio(UInt32 ratioValue, Int32 threadcount)
        {
            UInt64                          value       = 0x0;
            UInt64                          buffer      = 0x0;
            Int32                           HTFlag      = 1;
            bool                            _isHwpEnable = false;
            Process                         _currentProcess = null;
            UInt64                          _mask           = 0;
            IntPtr                          originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                if (m_overclockingMailboxManager.Lock(false) == false)
                {
                    return;
                }

                if (ThreadCount > CoreCount)
                {
                    HTFlag = 2;
                }
                // Example: a ratioValue of 0 becomes 0x7F. PERF_CTL bits 15:8 then become 0x7F,
                // and the mailbox word is 0x8000001D0000007F.
                if (ratioValue == 0x00)
                {
                    ratioValue = 0x7f;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out buffer);
                buffer &= ~((UInt64)(0xFF << 8));
                buffer |= ratioValue << 8;
                for (Int32 i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref buffer);

                    value = 0;
                    value = 0x8000000000000000;
                    //Turbo override enable
                    value |= 0x1D00000000;
                    value |= ratioValue;
                    m_overclockingMailboxManager.Write(value);
                }

                // The reply to command 0x02 goes unchanged into MSR_TURBO_RATIO_LIMIT, so the
                // per-active-core limits come from the mailbox rather than from ratioValue.
                value = 0;
                value = 0x8000000000000000;
                value |= 0x200000000;
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);

                buffer = value;

                NativeYccMethodWrapper.WriteMSR( MSR_TURBO_RATIO_LIMIT, ref buffer );

                value = 0;
                value |= 0x1000000000;
                value |= 0x000000000000000;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);
                m_overclockingMailboxManager.Read(out value);
                value &= 0xFFFFFF00;
                value |= ratioValue;
                value |= 0x1100000000;
                value |= 0x000000000000;
                value |= 0x8000000000000000;
                m_overclockingMailboxManager.Write(value);

                NativeYccMethodWrapper.ReadMSR(MISC_PWR_MGMT, out buffer);
                if ((buffer & 0x40) == 0x40)
                {
                    _isHwpEnable = true;
                }

                _currentProcess = Process.GetCurrentProcess();
                buffer = 0x00;
                if (_isHwpEnable)
                {
                    NativeYccMethodWrapper.ReadMSR(HWP, out buffer);
                    for (Int32 i = 0; i < (Int32)CoreCount; i++)
                    {
                        // Core i maps to processor i * HTFlag. With HTFlag 2, the sibling mask is
                        // that mask shifted once more; for example, core 3 gives 0x40 and then
                        // 0x80.
                        _mask = ((UInt64)1) << i * HTFlag;
                        _currentProcess.ProcessorAffinity = (IntPtr)_mask;
                        buffer &= ~((UInt64)0xffff);
                        buffer |= 0x2323;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref buffer);

                        buffer &= ~((UInt64)0xffff);
                        buffer |= (ratioValue << 8) | ratioValue;
                        NativeYccMethodWrapper.WriteMSR(HWP, ref buffer);

                        if (HTFlag == 2)
                        {
                            _mask = ((UInt64)1) << i * HTFlag;
                            _mask = _mask << 1;

                            _currentProcess.ProcessorAffinity = (IntPtr)_mask;

                            buffer &= ~((UInt64)0xffff);
                            buffer |= 0x2323;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref buffer);

                            buffer &= ~((UInt64)0xffff);
                            buffer |= (ratioValue << 8) | ratioValue;
                            NativeYccMethodWrapper.WriteMSR(HWP, ref buffer);
                        }
                    }

                }
                else
                {
                    // Without HWP, the PERF_CTL field set to ratioValue at the start is
                    // overwritten here with 0xFF on each logical processor.
                    NativeYccMethodWrapper.ReadMSR( MSR_IA32_PERF_CTL, out buffer );
                    buffer &= ~( UInt64 )( 0xFF << 8 );
                    //for Turbo ratio to single core
                    buffer |= 0xFF00;
                    for( Int32 i = 0; i < ThreadCount; i++ )
                    {
                        _mask = ( ( UInt64 )1 ) << i;
                        _currentProcess.ProcessorAffinity = ( IntPtr )_mask;
                        NativeYccMethodWrapper.WriteMSR( MSR_IA32_PERF_CTL, ref buffer );
                    }
                }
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




        #endregion


        /// <summary>
        /// Copies the first value range's maximum from each source entry onto the destination entry
        /// at the same index. The first six entries take their default from the source, and later
        /// entries take their own current value as the default. Nothing happens if either list is
        /// null or empty.
        /// </summary>
        protected override void UpdateRangeValue(ref List<TuningConfigData> pSourceData,
            ref List<TuningConfigData> pDestinationData)
        {
            if ( pSourceData == null || pDestinationData == null )
            {
                return;
            }

            if ( pSourceData.Count == 0 )
            {
                return;
            }

            if ( pDestinationData.Count == 0 )
            {
                return;
            }

            // When the source is shorter, pSourceData[i - 1] is appended with a changed
            // ApplicationId until both lists have the same length, which keeps the index loop
            // below in range. The branch is chosen by the source count at each pass, and that
            // count grows by one each time.
            if ( pSourceData.Count < pDestinationData.Count )
            {
                TuningConfigData _temp = new TuningConfigData();

                for ( Int32 i = pSourceData.Count;
                    i < pDestinationData.Count; i++ )
                {
                    _temp = pSourceData[ i - 1 ];
                    if (pSourceData.Count < 6)
                    {
                        _temp.ApplicationId += 1;
                    }
                    else if (pSourceData.Count >= 7 && pSourceData.Count <= 8)
                    {
                        _temp.ApplicationId = APPID_CPU_7C + (i - 7);
                    }
                    else
                    {
                        _temp.ApplicationId = APPID_CPU_9C + (i - 9);
                    }


                    pSourceData.Add( _temp );
                }
            }

            // Example: with six destination entries, all six defaults come from the source. A
            // seventh entry would keep its own CurrentValue as its default.
            for ( Int32 i = 0; i < pDestinationData.Count; i++ )
            {
                TuningConfigData _src = pSourceData[ i ];
                TuningConfigData _dest = pDestinationData[ i ];

                _dest.ValueRanges[ 0 ].MaximumValue = _src.ValueRanges[ 0 ].MaximumValue;
                if (i < 6)
                {
                    _dest.DefaultValue = _src.DefaultValue;
                }
                else
                {
                    _dest.DefaultValue = _dest.CurrentValue;
                }
            }
        }


        /// <summary>
        /// Appends one editable ring-ratio entry with a range of 12 to 80. Its default, current and
        /// active values are the low 7 bits of MSR_RING_RATIO_LIMIT. Example: a low byte of 0xA4
        /// gives 0x24, i.e. 36. ApplicationId 16384 is the id that SetUncoreRatio looks for.
        /// </summary>
        protected override void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64                          _buffer         = 0;
            UInt32                          _ratio          = 0;

            try
            {
                TuningConfigData _data = new TuningConfigData();
                TuningValueRange _range = new TuningValueRange();

                _data.Type = TuningConfigDataType.Uncore;
                _data.IsUsingFormula = true;
                _data.IsEditable = true;
                _data.Unit = "";

                NativeYccMethodWrapper.ReadMSR( MSR_RING_RATIO_LIMIT, out _buffer );
                _ratio = (UInt32)( _buffer & 0X7F );

                _range.BaseValue    = 12;
                _range.MaximumValue = 80;
                _range.Precision    = 1;
                _range.Increment    = 1;

                _data.ValueRanges.Add( _range );
                
                _data.ApplicationId     = 16384;
                _data.Title             = String.Format( "Ring Ratio" );
                _data.Hint              = String.Format( "{0} displayed for this element in the user interface",
                    _data.Title );
                _data.IsAutoOption      = false;
                _data.DefaultValue      = _ratio;
                _data.CurrentValue      = _ratio;
                _data.ActiveValue       = _ratio;

                pTunningConfigDatas.Add( _data );
            }
            catch
            {
                throw;
            }
        }
        

        /// <summary>
        /// Sets or clears bit 16 (0x10000) of MSR_IA32_MISC_ENABLES. The register is read once on
        /// the current processor, and that value is written to every logical processor.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            UInt64 value = 0;
            Process _currentProcess = null;
            UInt64 mask = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out value);
            if( bEnable )
            {
                value |= 0x10000;
            }
            else
            {
                // This mask has every bit set except bit 16.
                value &= 0xFFFFFFFFFFFEFFFF;
            }
            _currentProcess = Process.GetCurrentProcess();
            for ( Int32 i = 0; i < ( Int32 )ThreadCount; i++ )
            {
                mask = ( ( UInt64 )1 ) << i;
                _currentProcess.ProcessorAffinity = ( IntPtr )mask;

                NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref value);
            }
        }

        /// <summary>
        /// Sends mailbox command 0x1C and reads the reply. Per-core support is reported when
        /// CoreCount is 6 or more, so a six-core part enables the per-core paths and a four-core
        /// part does not.
        /// </summary>
        private bool Check_IsPerCoreSupport()
        {
            bool    _bRet           = false;
            UInt64  ratioBuffer     = 0;

            if ( m_overclockingMailboxManager == null )
            {
                m_overclockingMailboxManager = new OverclockingMailbox();
            }

            _bRet = false;
            //We must use mailbox command like ratio to detect InK (Unlocked) Processor. 
            ratioBuffer = 0x1C00000000;
            ratioBuffer |= 0x00000000;
            ratioBuffer |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(ratioBuffer);
            m_overclockingMailboxManager.Read(out ratioBuffer);
            Convert.ToUInt16(ratioBuffer & 0xFF);
            if ( this.CoreCount >= 6 )
            {
                _bRet = true;
            }

            return _bRet;
        }

        /// <summary>
        /// Mode 0 selects the balanced plan, and any other mode selects high performance. If the
        /// target plan is already active, the method returns true without switching. Otherwise it
        /// returns the SetActive result, or false on any exception.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance(Int32 mode)
        {
            bool _bRet = false;
            PowerPolicyManagement _policyMgr = null;
            PowerPlans _targetPlan;
            if (mode == 0)
            {
                _targetPlan = PowerPlans.Balanced;
            }
            else
            {
                _targetPlan = PowerPlans.HighPerformance;
            }

            try
            {
                _policyMgr = new PowerPolicyManagement();
                if (_policyMgr.IsActive(_targetPlan))
                {
                    _bRet = true;
                    return _bRet;

                }
                _bRet = _policyMgr.SetActive(_targetPlan);
            }
            catch
            {
                _bRet = false;
            }
            return _bRet;
        }

        /// <summary>
        /// Passes the core count and the highest requested ratio to the
        /// ProcessorFrequencyPowerManagement singleton. When CoreCount is 0, the core count is read
        /// from MSRs instead. Returns false on any exception.
        /// </summary>
        private bool OptimizePowerSetting(UInt32 sourceMaxCoreRatio)
        {
            bool _bRet = false;
            UInt32 _coreCount = 0;
            UInt32 _threadCount = 0;

            try
            {
                if (this.CoreCount > 0)
                {
                    _coreCount = this.CoreCount;
                }
                else
                {
                    ProcessorInterpretor.GetCoreThreadCountFromMsr(out _coreCount, out _threadCount);
                }

                _bRet = PowerManagement.ComprehensiveManagement.ProcessorFrequencyPowerManagement.Instance.Setup(
                    Convert.ToUInt32(_coreCount),
                    sourceMaxCoreRatio);

            }
            catch
            {
                _bRet = false;
            }

            return _bRet;
        }
    }
}
