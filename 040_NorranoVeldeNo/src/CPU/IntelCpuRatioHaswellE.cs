/*
 * Reads and programs turbo, core and uncore ratios on Haswell-E class processors through
 * model-specific registers, overriding the IntelCpuRatio base. A ratio write follows one sequence.
 * A command is posted to the overclocking mailbox MSR, and EIST is toggled in IA32_MISC_ENABLES on
 * every logical processor. IA32_PERF_CTL is written per processor by pinning the process affinity,
 * and the per-active-core bytes of TURBO_RATIO_LIMIT, LIMIT1 and LIMIT2 are rewritten. Reads walk
 * the same three registers byte by byte to build one TuningConfigData per active-core count, and
 * every exception is rethrown unchanged.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;

using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatioHaswellE : IntelCpuRatio
    {
        #region private member

        /// <summary>
        /// Address of the overclocking mailbox; both write paths below post a command here and then
        /// wait before going on.
        /// </summary>
        private const uint MSR_OVERCLOCKING_MAILBOX = 0x0150;
            
        /// <summary>
        /// Command code 0x10; the first mailbox write below sets only bit 36, which puts this value
        /// in bits 39:32.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x0010;

        /// <summary>
        /// Command code 0x11; setting bits 32 and 36 together puts this value in bits 39:32 of the
        /// mailbox.
        /// </summary>
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x0011;
             
        #endregion

        #region public method

        public IntelCpuRatioHaswellE()
        {

        }

        public IntelCpuRatioHaswellE(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            
        }

        /// <summary>
        /// Applies the per-active-core turbo ratios from the saved list. bRebootSystem stays false
        /// whether or not the MSR writes succeed, and an exception from UpdateTurboRatioLimitMsr
        /// propagates unchanged.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies one ratio to every active-core field and to IA32_PERF_CTL on threadcount
        /// processors. bRebootSystem becomes true only after the update returns without throwing,
        /// so a caller sees false when an exception escapes.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                bRebootSystem = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the caller's value from the ring ratio MSR. The range is fixed at 8 to 80 in steps
        /// of 1 and does not depend on the register contents.
        /// </summary>
        public void GetUncoreRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {                
                //get uncore ratio from MSR            
                RetrieveUncorRatioMsr(ref pRatioValue);   

                pRatioRange.RatioMax = 80;                  
                pRatioRange.RatioMin = 8;
                pRatioRange.Step = 1;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the given ratio into both uncore ratio fields; pRatioValue is passed by ref but
        /// is left unchanged.
        /// </summary>
        public void SetUncoreRatio(ref UInt32 pRatioValue)
        {
            try
            {
                UpdateUncorRatioMsr(ref pRatioValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region protected method

        /// <summary>
        /// Expects the list ordered by active-core count, with entry 0 also serving as the mailbox
        /// value and the IA32_PERF_CTL target ratio. It needs at least as many entries as the
        /// fields written: CoreCount capped at 8 for the first register, and CoreCount up to 18 for
        /// the others. Otherwise the indexing throws. An empty list returns before EIST or affinity
        /// is touched.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong ulValue = 0;
            int iCount = 0;
            ulong ulTurboRatioLimit = 0;
            ulong ulMSR_IA32_PERF_CTL = 0;
            ulong ulMSR_OffsetMailbox = 0;
            ulong ulTurboValue = 0;
            // Saved so finally can put the process back after the per-processor loops below pin it
            // to single processors.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                // EIST is enabled on every logical processor before the mailbox and IA32_PERF_CTL
                // writes, and disabled again once they are done.
                SwtichEIST_Status(true);
                
                iCount = pSaveTunningConfigDatas.Count - 1;
                uint uiBaseClock = pSaveTunningConfigDatas[iCount].CurrentValue;

                NativeYccMethods.ReadMSR(0x000000CE, out ulValue);

                // Set up OC Mailbox (150H[36] = 1)
                {
                    // Posts command 0x10 (bit 36 alone) with bit 63 set. The 10 ms pause gives the
                    // mailbox time before its value is read back.
                    ulMSR_OffsetMailbox |= (1UL << 36);

                    ulMSR_OffsetMailbox |= (1UL << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMSR_OffsetMailbox);

                    System.Threading.Thread.Sleep(10);
                }

                // Send offset value to command msg. (150H[63] = 1)
                {
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMSR_OffsetMailbox);

                    //Operation. Need [63] == 1 and [35:32] == 0001
                    ulMSR_OffsetMailbox &= 0xFFFFFFFFFFFFFF00;

                    // Only the low byte was cleared above, so a CurrentValue above 255 would also
                    // set bits above that byte; ratios are expected to fit in 8 bits.
                    ulMSR_OffsetMailbox |= (pSaveTunningConfigDatas[0].CurrentValue);

                    // Bits 32 and 36 together form 0x11 in bits 39:32, the value of
                    // OVERCLOCKING_VOLTAGE_COMMAND_WRITE.
                    ulMSR_OffsetMailbox |= (1UL << 32); //0x1

                    //Command need to be 0x11
                    ulMSR_OffsetMailbox |= (1UL << 36); //0x10


                    //Write command
                    ulMSR_OffsetMailbox |= (1UL << 63);

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMSR_OffsetMailbox);

                    // A 500 ms wait follows the command before IA32_PERF_CTL is touched.
                    System.Threading.Thread.Sleep(500);

                }

                
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ulMSR_IA32_PERF_CTL);
                // Clears bits 15:8, the target ratio field, so the first entry's ratio replaces
                // it; for example, ratio 40 (0x28) gives 0x2800 in those bits.
                ulMSR_IA32_PERF_CTL = ulMSR_IA32_PERF_CTL & 0xFFFFFFFFFFFF00FF;
                ulMSR_IA32_PERF_CTL |= pSaveTunningConfigDatas[0].CurrentValue << 8;

                // WRMSR acts on the processor the thread runs on. Each pass therefore sets the
                // affinity mask to 1 << i, for processors 0 to ThreadCount - 1, and writes the
                // same value on each.
                for (int i = 0; i < ThreadCount; i++)
                {
                    //Affinity core
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ulMSR_IA32_PERF_CTL);
                    
                }

                SwtichEIST_Status(false);

                // Read-modify-write: bytes for cores beyond CoreCount keep their current values.
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulTurboRatioLimit);

                // Byte i holds the ratio for i + 1 active cores and takes list entry i. The
                // register has eight byte fields, so the loop stops at i = 8. With CoreCount 6,
                // bytes 0 to 5 are replaced and bytes 6 and 7 are kept.
                for (int i = 0; i < this.CoreCount; i++)
                {

                    if (i == 8)
                    {
                        break;
                    }

                    ulTurboRatioLimit &= ~((ulong)0xFF << (i * 8));
                    // Masking with 0xFF keeps a larger CurrentValue out of the neighbouring field.
                    ulTurboValue |= (((ulong)pSaveTunningConfigDatas[i].CurrentValue) & 0xFF) << (8 * i);
                }

                ulTurboRatioLimit |= ulTurboValue;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulTurboRatioLimit);

                // Cores 9 to 16 go into MSR_TURBO_RATIO_LIMIT1: field i takes list entry i + 8.
                if (this.CoreCount > 8 && this.CoreCount <= 16)
                {
                    // Reset so the bytes built for the first register do not carry into this one.
                    ulTurboValue = 0;
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out ulTurboRatioLimit);
                    for (int i = 0; i < (this.CoreCount - 8); i++)
                    {
                        ulTurboRatioLimit &= ~((ulong)0xFF << (i * 8));
                        ulTurboValue |= (((ulong)pSaveTunningConfigDatas[i + 8].CurrentValue) & 0xFF) << (8 * i);
                    }

                    ulTurboRatioLimit |= ulTurboValue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref ulTurboRatioLimit);
                }
                ulValue = 0;
                // Cores 17 and 18 go into MSR_TURBO_RATIO_LIMIT2: field i takes list entry i + 16.
                if (this.CoreCount > 16 && this.CoreCount <= 18)
                {
                    ulTurboValue = 0;
                     NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ulTurboRatioLimit);
                    
                    for (int i = 0; i < (this.CoreCount - 16); i++)
                    {
                        ulTurboRatioLimit &= ~((ulong)0xFF << (i * 8));
                        ulTurboValue |= (((ulong)pSaveTunningConfigDatas[i + 16].CurrentValue) & 0xFF) << (8 * i);
                    }

                    ulTurboRatioLimit |= ulTurboValue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref ulTurboRatioLimit);
                    
                }

                ulValue = 0;
                
                //Add do flush,rdmsr
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ulValue);
                // Bit 63 of LIMIT2 is set after all fields are written. This runs for every core
                // count, including counts that wrote nothing to LIMIT2 above.
                ulValue = ulValue | (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref ulValue);
                
                
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs on success and on exception, undoing the single-processor affinity left by
                // the loops and by SwtichEIST_Status.
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }

        /// <summary>
        /// Reports the turbo ratio in the highest active-core field, capped at the eighth byte. The
        /// range's minimum comes from MSR 0xCE and its maximum depends on MSR_FLEX_RATIO. All
        /// outputs are zeroed first, so an exception leaves zeros in any output not yet set.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            ulong ulValue = 0;
            int iBits = 0;
            UInt32 iNum = 0;
            List<UInt32> uiValueList = new List<UInt32>();

            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;
            
            try
            {
                
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);

                // The field for the highest active-core count sits at (CoreCount - 1) * 8; e.g. 6
                // cores read bits 47:40. From 8 cores on, the last field (bits 63:56) is read.
                iBits = ((int)Math.Min(this.CoreCount, 8) - 1) * 8;
                
                // Masks the selected byte and shifts it down; for example, CoreCount 4 gives iBits
                // 24 and reads bits 31:24.
                iNum = (UInt32)((ulValue & ((ulong)0xFF << iBits)) >> iBits);
                pRatioValue = iNum;
                

                //Ratio Min
                pRatioRange.RatioMin = 12;
                pRatioRange.RatioMax = 64;
                pRatioRange.Step = 1;

                NativeYccMethods.ReadMSR(0x000000CE, out ulValue);

                // Bits 43:40 of MSR 0xCE form a 4-bit field, so the minimum read lies between 0
                // and 15.
                pRatioRange.RatioMin = (UInt32)((((ulong)0xF << 40) & ulValue) >> 40);


                NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out ulValue);
                int iValue = 0;

                // Masks bits 19:16 and shifts right by 17, which keeps bits 19:17 as a value from
                // 0 to 7; bit 16 is dropped.
                iValue = (int)((0xF << 16) & ulValue);
                iValue >>= 17;


                // A value of 7 gives a fixed maximum of 80, and 0 keeps the maximum at the turbo
                // ratio just read. Any other value adds the FlexRatio member; for example, ratio
                // 35 with FlexRatio 4 gives 39.
                if (iValue == 7)
                {
                    pRatioRange.RatioMax = 80;
                }
                else if (iValue == 0)
                {
                    pRatioRange.RatioMax = pRatioValue;
                }
                else
                {
                    pRatioRange.RatioMax = pRatioValue + FlexRatio;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends one editable TuningConfigData per active-core field to the caller's list without
        /// clearing it. TURBO_RATIO_LIMIT covers up to eight cores, LIMIT1 is read when CoreCount
        /// exceeds 8, and LIMIT2 is read for 17 or 18 cores. A zero byte ends only that register's
        /// loop; the next register is still read.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ulValue = 0;
            int iValue = 0;
            int iOffset = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);

                for (int i = 0; i < this.CoreCount; i++)
                {
                    if (i == 8)
                    {
                        break;
                    }
                    iValue = 0;
                    iOffset = 0;

                    // Shifting by 8 * i picks byte i; the i = 0 branch reads the same byte without
                    // a shift.
                    if (i > 0)
                    {
                        iOffset = 8 * i;
                        iValue = (int)((ulValue >> iOffset) & 0xFF);
                    }
                    else
                    {
                        iValue = (int)(ulValue & 0xFF);
                    }

                    // A zero ratio marks the end of the defined fields, so neither this byte nor
                    // any later byte of the register gets an entry.
                    if (iValue == 0)
                    {
                        break;
                    }

                    TuningConfigData pConfigData = new TuningConfigData();

                    // Every entry offers 12 (0x0C) to 80 in steps of 1.
                    pConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = 0x0c,
                        Increment = 1,
                        MaximumValue = 80,
                        Precision = 1
                    });

                    // ApplicationId runs from 3 to 8 for the first six fields and is 19 and 20 for
                    // fields 7 and 8; LIMIT1 continues at 21 and LIMIT2 at 29.
                    if (i < 6)
                    {
                        pConfigData.ApplicationId = (i + 3);
                    }
                    else
                    {
                        pConfigData.ApplicationId = (i + 13);
                    }

                    pConfigData.Type = TuningConfigDataType.OC_Cores;
                    pConfigData.Title = string.Format("{0} Active Core", (i + 1));
                    // Default, current and active values all start as the register value.
                    // RetrieveTurboRatioLimit then passes the list to UpdateDefaultValue together
                    // with the EasySetup data.
                    pConfigData.DefaultValue = Convert.ToUInt32(iValue);
                    pConfigData.CurrentValue = Convert.ToUInt32(iValue);
                    pConfigData.ActiveValue = Convert.ToUInt32(iValue);
                    pConfigData.IsEditable = true;

                    pTunningConfigDatas.Add(pConfigData);
                }

                // Runs for every CoreCount above 8, including 17 and 18, whereas the write paths
                // touch LIMIT1 only for 9 to 16 cores.
                if (this.CoreCount > 8)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out ulValue);

                    for (int i = 0; i < (this.CoreCount - 8); i++)
                    {
                        if (i == 8)
                        {
                            break;
                        }
                        iValue = 0;
                        iOffset = 0;

                        if (i > 0)
                        {
                            iOffset = 8 * i;
                            iValue = (int)((ulValue >> iOffset) & 0xFF);
                          
                        }
                        else
                        {
                            
                            iValue = (int)(ulValue & 0xFF);
                        }

                        if (iValue == 0)
                        {
                            break;
                        }

                        TuningConfigData pConfigData = new TuningConfigData();

                        pConfigData.ValueRanges.Add(new TuningValueRange()
                        {
                            BaseValue = 0x0c,
                            Increment = 1,
                            MaximumValue = 80,
                            Precision = 1
                        });

                        // IDs from 21 and titles from "9 Active Core" continue on from the first
                        // register.
                        pConfigData.ApplicationId = (i + 21);
                        pConfigData.Type = TuningConfigDataType.OC_Cores;
                        pConfigData.Title = string.Format("{0} Active Core", (i + 9));
                        pConfigData.DefaultValue = Convert.ToUInt32(iValue);
                        pConfigData.CurrentValue = Convert.ToUInt32(iValue);
                        pConfigData.ActiveValue = Convert.ToUInt32(iValue);
                        pConfigData.IsEditable = true;

                        pTunningConfigDatas.Add(pConfigData);                        
                        
                    }
                }

                // Only for 17 or 18 cores; these entries get IDs from 29 and titles from "17
                // Active Core".
                if (this.CoreCount > 16 && this.CoreCount <= 18)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ulValue);

                    for (int i = 0; i < (this.CoreCount - 16); i++)
                    {
                        if (i == 8)
                        {
                            break;
                        }
                        iValue = 0;
                        iOffset = 0;

                        if (i > 0)
                        {
                            iOffset = 8 * i;
                            iValue = (int)((ulValue >> iOffset) & 0xFF);
                        }
                        else
                        {

                            iValue = (int)(ulValue & 0xFF);
                        }

                        if (iValue == 0)
                        {
                            break;
                        }

                        TuningConfigData pConfigData = new TuningConfigData();

                        pConfigData.ValueRanges.Add(new TuningValueRange()
                        {
                            BaseValue = 0x0c,
                            Increment = 1,
                            MaximumValue = 80,
                            Precision = 1
                        });

                        pConfigData.ApplicationId = (i + 29);
                        pConfigData.Type = TuningConfigDataType.OC_Cores;
                        pConfigData.Title = string.Format("{0} Active Core", (i + 17));
                        pConfigData.DefaultValue = Convert.ToUInt32(iValue);
                        pConfigData.CurrentValue = Convert.ToUInt32(iValue);
                        pConfigData.ActiveValue = Convert.ToUInt32(iValue);
                        pConfigData.IsEditable = true;

                        pTunningConfigDatas.Add(pConfigData);

                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one IA32_PERF_CTL value to processors 0 to ThreadCount - 1. The value is ratio 12
        /// when iMode is positive, and otherwise the ratio in byte 0 of TURBO_RATIO_LIMIT.
        /// </summary>
        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            ulong ulValue = 0;
            ulong ulDesiredValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {

                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ulValue);
                // Clears bits 15:8 so the new target ratio replaces the old one; all other bits
                // are kept.
                ulValue = ulValue & 0xFFFFFFFFFFFF00FF;

                
                if (iMode > 0)
                {                                        
                    //Set Optimal Performance Data
                    ulValue |= (((ulong)0x0C) & 0xFF) << 8;
                    // 0x0C << 8 is 0xC00, whose set bits are 10 and 11, so these ORs leave the
                    // field at ratio 12.
                    ulValue |= (1UL << 10);
                    ulValue |= (1UL << 11);
   
                }
                else
                {
                    //Set ratio to smallest of the active core turbo ratio limits                   
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulDesiredValue);
                    // Keeps byte 0, the field for one active core; a register ending in 0x2C gives
                    // ratio 44.
                    ulDesiredValue = ulDesiredValue & 0xFF;
                    ulValue |= (ulDesiredValue << 8);
                }

                for (int i = 0; i < ThreadCount; i++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);                    
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ulValue);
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
        /// Returns bits 6:0 of MSR_RING_RATIO_LIMIT, so the result is between 0 and 127.
        /// </summary>
        protected void RetrieveUncorRatioMsr(ref UInt32 UncoreRatio)
        {
            ulong ulValue = 0;
            
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out ulValue);                
                UncoreRatio = (UInt32)(ulValue & 0x7F);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read-modify-write that clears bits 6:0 and 14:8 and puts the same ratio in both; for
        /// example, 30 (0x1E) gives 0x1E1E in the low 16 bits. Bit 7, bit 15 and all higher bits
        /// keep their read values. A ratio above 127 would also set bit 7 or 15.
        /// </summary>
        protected void UpdateUncorRatioMsr(ref UInt32 UncoreRatio)
        {
            ulong ulMSR_RING_RATIO_LIMIT = 0;
            
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out ulMSR_RING_RATIO_LIMIT);
               
                ulMSR_RING_RATIO_LIMIT &= ~(ulong)0x7F7F;
                ulMSR_RING_RATIO_LIMIT = ulMSR_RING_RATIO_LIMIT | ((ulong)UncoreRatio << 8 | UncoreRatio);

                NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref ulMSR_RING_RATIO_LIMIT);
                
            }
            catch (Exception)
            {

                throw;
            }
        }

       

#endregion

        #region helper method        

        /// <summary>
        /// Applies one ratio everywhere. It posts the mailbox command, enables EIST, writes the
        /// ratio into every active-core field of the turbo registers, writes IA32_PERF_CTL on
        /// processors 0 to threadcount - 1, then disables EIST. Unlike the list overload, this one
        /// enables EIST only after the mailbox command.
        /// </summary>
        protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            ulong ulMSR_TURBO_RATIO_LIMIT = 0;
            ulong ulValue = 0;
            ulong ulTurboValue = 0;
            ulong ulMSR_IA32_PERF_CTL = 0;
            ulong ulMSR_OffsetMailbox = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                // Set up OC Mailbox (150H[36] = 1)
                {
                    ulMSR_OffsetMailbox |= (1UL << 36);

                    ulMSR_OffsetMailbox |= (1UL << 63);
                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMSR_OffsetMailbox);

                    Thread.Sleep(10);
                }

                // Send offset value to command msg. (150H[63] = 1)
                {
                    NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ulMSR_OffsetMailbox);

                    //Operation. Need [63] == 1 and [35:32] == 0001
                    ulMSR_OffsetMailbox &= 0xFFFFFFFFFFFFFF00;

                    // ratioValue is posted before the zero case below is resolved, so an argument
                    // of 0 sends 0 to the mailbox.
                    ulMSR_OffsetMailbox |= (ratioValue);

                    ulMSR_OffsetMailbox |= (1UL << 32); //0x1

                    //Command need to be 0x11
                    ulMSR_OffsetMailbox |= (1UL << 36); //0x10


                    //Write command
                    ulMSR_OffsetMailbox |= (1UL << 63);

                    NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ulMSR_OffsetMailbox);

                    System.Threading.Thread.Sleep(500);

                }

                SwtichEIST_Status(true);

                // A ratio of 0 is replaced by bits 15:8 of MSR 0xCE before the turbo and
                // IA32_PERF_CTL writes.
                if (ratioValue == 0)
                {
                    NativeYccMethods.ReadMSR(0x000000CE, out ulValue);
                    ulValue = (ulValue & 0xFF00);
                    ulValue = ulValue >> 8;
                    ratioValue =(uint)ulValue;
                }

                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulMSR_TURBO_RATIO_LIMIT);
                // Every field up to CoreCount, capped at eight, gets the same byte; for example,
                // ratio 40 (0x28) with 4 cores sets the low 32 bits to 0x28282828.
                for (int i = 0; i < CoreCount; i++)
                {
                    if (i == 8)
                    {
                        break;
                    }
                    ulMSR_TURBO_RATIO_LIMIT &= ~((ulong)0xFF << (i * 8));
                    ulTurboValue |= (((ulong)ratioValue) & 0xFF) << 8 * i;
                }

                ulMSR_TURBO_RATIO_LIMIT |= ulTurboValue;
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulMSR_TURBO_RATIO_LIMIT);

                ulMSR_TURBO_RATIO_LIMIT = 0;

                if (CoreCount > 8 && CoreCount <= 16)
                {

                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT1, out ulMSR_TURBO_RATIO_LIMIT);
                    for (int i = 0; i < (CoreCount - 8); i++)
                    {
                        ulMSR_TURBO_RATIO_LIMIT &= ~((ulong)0xFF << (i * 8));
                        ulTurboValue |= (((ulong)ratioValue) & 0xFF) << 8 * i;
                    }

                    ulMSR_TURBO_RATIO_LIMIT |= ulTurboValue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT1, ref ulMSR_TURBO_RATIO_LIMIT);
                }

                ulMSR_TURBO_RATIO_LIMIT = 0;

                if (CoreCount > 16 && CoreCount <= 18)
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ulMSR_TURBO_RATIO_LIMIT);
                    for (int i = 0; i < (CoreCount - 16); i++)
                    {
                        ulMSR_TURBO_RATIO_LIMIT &= ~((ulong)0xFF << (i * 8));
                        ulTurboValue |= (((ulong)ratioValue) & 0xFF) << 8 * i;
                    }

                    ulMSR_TURBO_RATIO_LIMIT |= ulTurboValue;
                    NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref ulMSR_TURBO_RATIO_LIMIT);

                }

                //Add do flush,rdmsr
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT2, out ulValue);
                ulValue = ulValue | (1UL << 63);
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT2, ref ulValue);
                

                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ulMSR_IA32_PERF_CTL);

                ulMSR_IA32_PERF_CTL = ulMSR_IA32_PERF_CTL & 0xFFFFFFFFFFFF00FF;

                // At or above MaximumNonTurboRatio the target field is set to 0xFF, otherwise to
                // the ratio itself. For example, with a non-turbo maximum of 36, ratio 40 writes
                // 0xFF and ratio 30 writes 0x1E.
                if (((long)ratioValue) >= MaximumNonTurboRatio)
                {
                    ulValue = 0xFF00;
                }
                else
                {
                    ulValue = ratioValue << 8;
                }

                ulMSR_IA32_PERF_CTL |= ulValue;

                // This loop is bounded by the threadcount argument, while the EIST toggles loop
                // over ThreadCount.
                for (int i = 0; i < threadcount; i++)
                {
                    //Affinity core
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ulMSR_IA32_PERF_CTL);
                    
                }

                NativeYccMethods.ReadMSR(0x000000CE, out ulMSR_OffsetMailbox);
                
                SwtichEIST_Status(false);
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
        /// Fills the list from the MSRs, fetches the TurboRatio entries from the EasySetup manager,
        /// and passes both lists to UpdateDefaultValue. The MSR read runs first so the list already
        /// holds entries at that point.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {

            List<TuningConfigData> oEasySetupConfigDatas = new List<TuningConfigData>();

            //get turbo ratio limit from MSR            
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            //get ratio limit from easysetup
            m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref oEasySetupConfigDatas);

            UpdateDefaultValue(ref oEasySetupConfigDatas, ref pTunningConfigDatas);
        }

        /// <summary>
        /// Reads IA32_MISC_ENABLES once, on whichever processor the thread is on, sets or clears
        /// bit 16, and writes that same value to processors 0 to ThreadCount - 1. It leaves the
        /// process pinned to the last processor, and its callers restore affinity in their finally
        /// blocks.
        /// </summary>
        private void SwtichEIST_Status(bool bEnable)
        {
            ulong ulMSR_IA32_MISC_ENABLES = 0;

            NativeYccMethods.ReadMSR(MSR_IA32_MISC_ENABLES, out ulMSR_IA32_MISC_ENABLES);

            if (bEnable)
            {                 
                //Enable EIST                                
                ulMSR_IA32_MISC_ENABLES |= (1 << 16);
            }
            else
            {
                //Disable EIST
                ulMSR_IA32_MISC_ENABLES &= ~((ulong)(1 << 16));                    
            }

            for (int i = 0; i < ThreadCount; i++)
            {
                //Affinity core
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLES, ref ulMSR_IA32_MISC_ENABLES);

                
            }
        }

        #endregion
    }
}
