/*
 * Reads and writes core turbo ratios and the uncore ratio through MSRs, serving both list-based
 * tuning data and single-value callers. The turbo writers set MSR_IA32_PERF_CTL on each of the
 * first ThreadCount logical processors by pinning the process to one at a time. They then write
 * MSR_TURBO_RATIO_LIMIT once and MSR_OVERCLOCKING_MAILBOX in two steps, and restore the original
 * affinity in finally. The readers build TuningConfigData entries from MSR_TURBO_RATIO_LIMIT bytes
 * and MSR_RING_RATIO_LIMIT, taking some defaults and range limits from MSR 0xCE. GetRatio also
 * merges BIOS turbo data from m_easySetupMgr into a list before using that list's maximum.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
   using System;
   using System.Collections.Generic;
   using Norrano.VeldeNo.Common;
   using Norrano.VeldeNo.EasyFunctions;
   using Norrano.NativeFunctions;

   internal class IntelCpuRatioSkylake : IntelCpuRatio
   {
      /// <summary>
      /// Register used by both UpdateTurboRatioLimitMsr overloads: each writes a command value,
      /// reads the register back, then writes the requested ratio into bits 7-0.
      /// </summary>
      private const UInt32 MSR_OVERCLOCKING_MAILBOX = 0x150;

      public IntelCpuRatioSkylake()
         : base(null)
      {
      }

      public IntelCpuRatioSkylake(EasySetupTable oEasySetupTableManager)
         : base(oEasySetupTableManager)
      {

      }

      public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out Boolean bRebootSystem)
      {
         bRebootSystem = false;
         try
         {
            UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
         }
         catch
         {
            throw;
         }
      }

      public override void SetRatio(UInt32 ratioValue, Int32 threadcount, out Boolean bRebootSystem)
      {
         bRebootSystem = false;
         try
         {
            UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            // Unlike the list overload, this overload reports that a reboot is needed, and it does
            // so only when the MSR update returns without throwing.
            bRebootSystem = true;
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Fills a scratch list with MSR entries merged with BIOS defaults, then reads the 1-core
      /// ratio and range from MSRs. When the list's first entry has a range, RatioMax is replaced
      /// by that entry's MaximumValue, which the list reader creates as 83. An empty list or an
      /// empty range keeps the MSR-derived RatioMax.
      /// </summary>
      public override void GetRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
      {
         try
         {
            List<TuningConfigData> pTunningConfigDatas = new List<TuningConfigData>();
            RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
			
            if (pTunningConfigDatas.Count == 0)
               return;
            if (pTunningConfigDatas[0].ValueRanges.Count == 0)
               return;

            pRatioRange.RatioMax = pTunningConfigDatas[0].ValueRanges[0].MaximumValue;
         }
         catch
         {
            throw;
         }
      }      

      public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
      {     
         try
         {
            RetrieveUncorRatio(ref pTunningConfigDatas);
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Reports the current uncore ratio with a fixed range of 8 to 80 in steps of 1, the same
      /// bounds RetrieveUncorRatio gives its list entry.
      /// </summary>
      public void GetUncoreRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
      {
         try
         {
            RetrieveUncorRatioMsr(ref pRatioValue);

			/* Inital value of Cpu Ratio */
            pRatioRange.RatioMax = 80;
            pRatioRange.RatioMin = 8;
            pRatioRange.Step = 1;
         }
         catch
         {
            throw;
         }
      }

      public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
      {
         try
         {
            UInt32 uncoreValue = 0;
            Boolean bEnable = false;
            foreach (SaveTunningConfigData szItem in pSaveTunningConfigDatas)
            {
               // Search Uncore
               if (szItem.ApplicationId == 16384 && szItem.Type == TuningConfigDataType.Uncore)
               {
                  bEnable = true;
                  uncoreValue = szItem.CurrentValue;
               }
            }

            if (bEnable)
               UpdateUncorRatio(ref uncoreValue);
         }
         catch
         {
            throw;
         }
      }

      public void SetProcessorUncoreRatio(ref UInt32 pRatioValue)
      {
         try
         {
            UpdateUncorRatioMsr(ref pRatioValue);
         }
         catch
         {
            throw;
         }
      }
      /// <summary>
      /// Takes the first list entry as the 1-active-core ratio and the last entry as a check value.
      /// The list must be ordered by active-core count, as RetrieveTurboRatioLimitMsr builds it,
      /// and must hold an entry for each core visited (up to 8), or indexing throws. An empty list
      /// returns before any MSR access.
      /// </summary>
      protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
      {
         UInt64 MSRValue = 0;
         Int32 coreCount = 0;
         UInt64 ratioValue = 0;
         UInt64 turboRadioValue = 0;
         UInt64 ratioLimitValue = 0;
         UInt64 multiCoreRatio = 0;
         IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

         if (pSaveTunningConfigDatas.Count == 0)
            return;

         try
         {
            coreCount = pSaveTunningConfigDatas.Count - 1;          
            ratioValue = pSaveTunningConfigDatas[coreCount].CurrentValue; //Select highest turbo value                
            turboRadioValue = pSaveTunningConfigDatas[0].CurrentValue; // Select 1 core value

            /* Set IA core Ratio Value, bit15-8 */
            NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out MSRValue);
            // Clears bits 15-8 only. If the last entry is below 8, those bits become 0xFF;
            // otherwise they take the first entry, so a ratio of 45 gives 0x2D00.
            MSRValue &= 0xFFFFFFFFFFFF00FF;

            /* IA core Uses 0xFF to set turbo mode */
            if (ratioValue < 8)
               MSRValue |= 0x0000FF00;

            else
               MSRValue |= (turboRadioValue << 8);

            // PERF_CTL is per logical processor, so the thread is pinned to each CPU in turn
            // before writing. Affinity is restored afterward, and the shift limits this to 32
            // CPUs.
            for (Int32 count = 0; count < ThreadCount; count++)
            {
               Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(0x01L << count);
               NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref MSRValue);
            }

            /* Set Processor Core Ratio Limit, one byte per active core count */
            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ratioLimitValue);
            for (Int32 count = 0; count < CoreCount; count++)
            {				
			   if (count == 8)
				   break;
               // Each pass zeros bytes 0 through count; for example, count 1 masks with
               // 0xFFFFFFFFFFFF0000. After the loop the low min(CoreCount, 8) bytes are clear, and
               // the OR below fills them with the list values.
               ratioLimitValue &= (0xFFFFFFFFFFFFFF00 << (count * 8));
               // Entry n supplies the byte for n+1 active cores, truncated to 8 bits.
               multiCoreRatio |= (ulong)((pSaveTunningConfigDatas[count].CurrentValue) & 0xFF) << (8 * count);
            }

            ratioLimitValue |= multiCoreRatio;
            NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ratioLimitValue);

             // The first mailbox write carries only the high dword 0x80000010 with a zero low
             // half. The register is then read back and its low byte replaced.
             ratioLimitValue = 0;
             ratioLimitValue |= (ulong)0x80000010 << 32; //OC Lock,bits63
             NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ratioLimitValue);
            
            ratioLimitValue = 0;
            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out ratioLimitValue);
            // Bits 63-8 of the read-back value are kept, and the new high dword is ORed over them
            // rather than replacing them.
            ratioLimitValue &= 0xFFFFFFFFFFFFFF00;

            //Bit7-0: Processor Max IA Core Ratio
             ratioLimitValue |= turboRadioValue;
            //Bit63: OC Lock
            ratioLimitValue |= (ulong)0x80000011 << 32;
            
            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref ratioLimitValue);                 

         }

         catch
         {
            throw;
         }
         finally
         {
            // Runs both on success and on exceptions, so a failed write does not leave the process
            // pinned to one CPU.
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
         }
      }

      /// <summary>
      /// Resets all outputs to 0, then sets pRatioValue to the 1-active-core byte of
      /// MSR_TURBO_RATIO_LIMIT. The 8 and 83 assigned to RatioMin and RatioMax are both overwritten
      /// below, so a caller only sees them if a later read throws, because the parameters are ref.
      /// </summary>
      protected override void RetrieveTurboRatioLimitMsr(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
      {
         UInt64 MSRValue = 0;
         UInt32 ratioValue = 0;
         Int32 flexValue = 0;
         pRatioValue = 0;
         pRatioRange.RatioMax = 0;
         pRatioRange.RatioMin = 0;
         pRatioRange.Step = 0;

         try
         {
            NativeYccMethods.ReadMSR(0xCE, out MSRValue);
            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSRValue);

            ratioValue = (uint)(MSRValue & 0xFF);
            pRatioValue = ratioValue;

            pRatioRange.RatioMin = 8;
            pRatioRange.RatioMax = 83;
            pRatioRange.Step = 1;

            NativeYccMethods.ReadMSR(0xCE, out MSRValue);
            // RatioMin comes from bits 43-40 of MSR 0xCE, so it ranges from 0 to 15.
            pRatioRange.RatioMin = (UInt32)((MSRValue & 0xF0000000000) >> 40);

            /*
            * Instant flex function status - MSR:0xCE
            * Bits19-17 select how the maximum ratio is derived.
            */
            NativeYccMethods.ReadMSR(MSR_FLEX_RATIO, out MSRValue);

            flexValue = 0;
            // The mask keeps bits 19-16 and the shift by 17 drops bit 16, leaving bits 19-17 as a
            // value from 0 to 7. A value of 7 gives a fixed RatioMax of 83, and 0 limits RatioMax
            // to the current 1-core ratio. Any other value adds the inherited FlexRatio, for
            // example 40 + FlexRatio.
            flexValue = (Int32)((MSRValue & 0xF0000) >> 0x11);
            if (flexValue == 7)
            {
               pRatioRange.RatioMax = 83;
            }
            else if (0 == flexValue)
            {
               pRatioRange.RatioMax = ratioValue;
            }
            else
            {
               pRatioRange.RatioMax = ratioValue + FlexRatio;
            }
            return;
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Builds one entry per active-core count from the MSR's bytes, at most 8 entries, stopping
      /// at the first zero byte. Each entry gets a range of 8 to 83 and uses the byte as its
      /// default, current and active value.
      /// </summary>
      protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
      {
         UInt64 MSRValue = 0;
         Int32 ratioValue = 0;
         Int32 shiftValue = 0;

         try
         {
            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSRValue);//msrInt

            for (Int32 count = 0; count < CoreCount; count++)
            {
               if (count == 8)
				   break;
               ratioValue = 0;
               shiftValue = 0;

               if (count > 0)
               {
                  shiftValue = 8 * count;
                  ratioValue = (Int32)(MSRValue >> shiftValue) & 0xFF;
               }
               else ratioValue = (Int32)(MSRValue & 0xFF);

               if (ratioValue == 0)
                  break;

               TuningConfigData tempConfigData = new TuningConfigData();
               tempConfigData.ValueRanges.Add(new TuningValueRange() { BaseValue = 8, Increment = 1, MaximumValue = 83, Precision = 1 });

               // ApplicationIds run 3 to 8 for the first six entries and then jump: count 6 gives
               // 19 and count 7 gives 20.
               if (count < 6)
                  tempConfigData.ApplicationId = count + 3;
               else
                  tempConfigData.ApplicationId = count + 13;

               tempConfigData.Type = TuningConfigDataType.CpuCoreRatio;
               tempConfigData.Title = String.Format("{0} Active Core", (count + 1));
               tempConfigData.DefaultValue = Convert.ToUInt32(ratioValue);
               tempConfigData.CurrentValue = Convert.ToUInt32(ratioValue);
			   tempConfigData.ActiveValue = Convert.ToUInt32(ratioValue);
               tempConfigData.IsEditable = true;

               pTunningConfigDatas.Add(tempConfigData);
            }
         }
         catch
         {
            throw;
         }
      }

      protected override void EnableSavingMode(Int32 iMode, Int32 threadcount)
      {
         UInt64 turboRadioValue = 0;
         UInt64 powerCtlValue = 0;
         IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
         try
         {
            NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out powerCtlValue);
            // A positive iMode puts 0x0C (12) into bits 15-8. Otherwise, bits 15-8 take the
            // 1-active-core byte of MSR_TURBO_RATIO_LIMIT. The result goes to each pinned
            // processor, and affinity is restored in finally.
            powerCtlValue &= 0xFFFFFFFFFFFF00FF;

            /* Enable Saving mode for power down mode */
            if (iMode > 0)
               powerCtlValue |= 0xC00;
            else
            {
               NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboRadioValue);
               turboRadioValue &= 0xFF;
               powerCtlValue |= (turboRadioValue << 8);
            }

            for (Int32 count = 0; count < ThreadCount; count++)
            {
               Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(0x01L << count);
               NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref powerCtlValue);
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
      /// Builds a single Uncore entry (ApplicationId 16384, range 8 to 80) whose current and active
      /// values are bits 6-0 of MSR_RING_RATIO_LIMIT. Its default is bits 15-8 of MSR 0xCE, and
      /// UncoreRatioLimitMSR is reused for that second read.
      /// </summary>
      protected void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)		//Retrieve Uncore Ratio Limit
      {
         UInt64 UncoreRatioLimitMSR = 0;
         UInt32 CurrentRatio = 0;
         Boolean bEditable = false;

         try
         {
            TuningConfigData tempConfigData = new TuningConfigData();
            TuningValueRange tmpValueRange = new TuningValueRange();
            tempConfigData.Type = TuningConfigDataType.Uncore;
            tempConfigData.IsUsingFormula = true;
            bEditable = true;
            tempConfigData.IsEditable = bEditable;
            tempConfigData.Unit = "";
            NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out UncoreRatioLimitMSR);
            CurrentRatio = (UInt32)(UncoreRatioLimitMSR & 0x7F);
            tmpValueRange.BaseValue = 8;
            tmpValueRange.MaximumValue = 80;
            tmpValueRange.Precision = 1;
            tmpValueRange.Increment = 1;
            tempConfigData.ValueRanges.Add(tmpValueRange);
            tempConfigData.ApplicationId = 16384;
            tempConfigData.Title = String.Format("Uncore");
            tempConfigData.Hint = String.Format("{0} displayed for this element in the user interface", tempConfigData.Title);
            tempConfigData.IsAutoOption = false;
            NativeYccMethods.ReadMSR(0xCE, out UncoreRatioLimitMSR);
            tempConfigData.DefaultValue = Convert.ToUInt32(((UncoreRatioLimitMSR & 0xFF00) >> 8));
            tempConfigData.CurrentValue = CurrentRatio;
			tempConfigData.ActiveValue = CurrentRatio;
            pTunningConfigDatas.Add(tempConfigData);
         }
         catch
         {
            throw;
         }
      }

      protected void RetrieveUncorRatioMsr(ref UInt32 UncoreRatio)		//Retrieve Uncore Ratio Limit MSR Feature
      {
         UInt64 UncoreRatioLimitMSR = 0;
         try
         {
            NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out UncoreRatioLimitMSR);
            UncoreRatio = (UInt32)(UncoreRatioLimitMSR & 0x7F);
         }
         catch
         {
            throw;
         }
      }

      protected void UpdateUncorRatio(ref UInt32 UncoreRatio)
      {
         UInt64 UncoreRatioLimitMSR = 0;
         try
         {
            /* Both Bits14-8 and Bits 7-0 are using the same value */
            NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out UncoreRatioLimitMSR);
            // The mask clears bits 14-8 and 6-0 and keeps bits 15 and 7. The ratio then fills both
            // fields, so 40 (0x28) ORs in 0x2828.
            UncoreRatioLimitMSR &= 0xFFFFFFFFFFFF8080;
            UncoreRatioLimitMSR |= (ulong)(UncoreRatio) << 8 | UncoreRatio;

            NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref UncoreRatioLimitMSR);
         }
         catch
         {
            throw;
         }
      }

      protected void UpdateUncorRatioMsr(ref UInt32 UncoreRatio)
      {
         UInt64 UncoreRatioLimitMSR = 0;
         try
         {
            /* Bits 14-8 are the same */
            NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out UncoreRatioLimitMSR);
            // Uses the same mask and OR as UpdateUncorRatio; it is reached through
            // SetProcessorUncoreRatio instead of the list lookup.
            UncoreRatioLimitMSR &= 0xFFFFFFFFFFFF8080;
            UncoreRatioLimitMSR |= (ulong)(UncoreRatio) << 8 | UncoreRatio;
            NativeYccMethods.WriteMSR(MSR_RING_RATIO_LIMIT, ref UncoreRatioLimitMSR);
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Single-value form of the list path: the one ratio goes to PERF_CTL bits 15-8, to every
      /// turbo-limit byte up to 8, and to mailbox bits 7-0.
      /// </summary>
      protected override void UpdateTurboRatioLimitMsr(UInt32 ratioValue, Int32 threadcount)
      {
         UInt64 msrInt = 0;
         UInt64 turboRadioValue = 0;
         UInt64 cpuRatioValue = 0;
         UInt64 uncorRatioValue = 0;
         UInt64 powerCtlValue = 0;
         IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
         try
         {
            NativeYccMethods.ReadMSR(0xce, out uncorRatioValue);			// Max limit ratio
            cpuRatioValue = (uncorRatioValue & 0xFF00) >> 8;

            NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out powerCtlValue);
            powerCtlValue &= 0xFFFFFFFFFFFF00FF;
            // A ratio below 8 is replaced by bits 15-8 of MSR 0xCE, and that substitute is used
            // for all three writes. For example, a ratio of 5 with 0x24 in those bits sets every
            // limit to 36.
            if (ratioValue < 8)
               ratioValue = (UInt32)cpuRatioValue;
            powerCtlValue |= (ratioValue << 8);

            for (Int32 count = 0; count < ThreadCount; count++)
            {
               Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(0x01L << count);
               NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref powerCtlValue);
            }

            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrInt);
            for (Int32 count = 0; count < CoreCount; count++)
            {
               if (count == 8)
				   break;
               // Clears bytes cumulatively, as in the list overload, but every cleared byte gets
               // the same ratio, so 40 on 4 cores writes 0x28282828 in the low dword.
               msrInt &= (0xFFFFFFFFFFFFFF00 << (count * 8));
               turboRadioValue |= (ulong)(ratioValue & 0xFF) << (8 * count);
            }

            msrInt |= turboRadioValue;
            NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref msrInt);

             msrInt = 0;
             msrInt |= (ulong)0x80000010 << 32; //OC Lock,bits63
             NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref msrInt);

            msrInt = 0;
            NativeYccMethods.ReadMSR(MSR_OVERCLOCKING_MAILBOX, out msrInt);
            msrInt &= 0xFFFFFFFFFFFFFF00;

            //Bit7-0: Processor Max IA Core Ratio
            msrInt |= ratioValue;
            //Bit63: OC Lock
            msrInt |= (ulong)0x80000011 << 32;

            NativeYccMethods.WriteMSR(MSR_OVERCLOCKING_MAILBOX, ref msrInt);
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
      /// Reads the MSR entries first, then fetches the BIOS TurboRatio data and passes both lists
      /// to UpdateDefaultValue. The BIOS list starts empty on each call.
      /// </summary>
      private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
      {
         // Update DefaultValue.
            List<TuningConfigData> cTunningConfigDatabyBios = new List<TuningConfigData>();
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref cTunningConfigDatabyBios);
            UpdateDefaultValue(ref cTunningConfigDatabyBios, ref pTunningConfigDatas);

      }

      /// <summary>
      /// Sets bit 16 of MSR_IA32_MISC_ENABLES when bEnable is true and clears only that bit
      /// otherwise. It then writes the value read on the current processor to each of the first
      /// ThreadCount processors.
      /// </summary>
      private void SwtichEIST_Status(Boolean bEnable)
      {
         var ulMsr = 0UL;

         NativeYccMethods.ReadMSR(MSR_IA32_MISC_ENABLES, out ulMsr);

         if (bEnable)
            ulMsr |= (1 << 16);
         else
            ulMsr &= 0xFFFFFFFFFFFEFFFF;

         for (var count = 0; count < ThreadCount; count++)
         {
            Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(0x01L << count);
            NativeYccMethods.WriteMSR(MSR_IA32_MISC_ENABLES, ref ulMsr);
         }
      }
   }
}
