/*
 * Reports turbo ratios either as one entry per active-core count from MSR_TURBO_RATIO_LIMIT or as
 * a single real-time ratio, depending on a byte read from a fixed memory-mapped physical address.
 * EnableSavingMode writes that same byte (8 or 0xFF), so it decides which form
 * RetrieveTurboRatioLimitMsr reports on its next call. Both SetRatio overloads delegate to the
 * inherited UpdateTurboRatioLimitMsr and leave bRebootSystem false. The list form of GetRatio adds
 * nothing to the list it is given.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.NativeFunctions;
using Norrano.VeldeNo.EasyFunctions;
using ct = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;

namespace Norrano.VeldeNo.Processor.Intel
{
   class IntelCpuRatioSandyBridgeE : IntelCpuRatio
   {
      public IntelCpuRatioSandyBridgeE()
      {
      }

      public IntelCpuRatioSandyBridgeE(EasySetupTable oEasySetupTableManager)
         : base(oEasySetupTableManager)
      {
      }

      public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigData, out Boolean bRebootSystem)
      {
         bRebootSystem = false;
         try
         {
            UpdateTurboRatioLimitMsr(ref pSaveTunningConfigData);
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
         }
         catch
         {
            throw;
         }
      }

      public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
      {
      }

      /// <summary>
      /// Reads the turbo-limit MSR first, then maps the fixed physical address and keeps only the
      /// low byte found there. A byte of 0xFF selects the per-core branch. Any other byte,
      /// including 0 when mapping fails, produces one editable "Real Time Ratio" entry with
      /// ApplicationId 2 that carries the byte itself.
      /// </summary>
      protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
      {
         UInt64 MSRValue = 0;
         Int32 ratioValue = 0;
         Int32 shiftValue = 0;
         UInt64 mappedAddeessBase = 0;
         UInt32 ext_tempEvaMode = 0;
         unsafe
         {
            uint* tempEvaModeAddress = null;

            try
            {               
               NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out MSRValue);//msrInt

               // Map memory-mapped I/O address space
               mappedAddeessBase = NativeYccMethods.MapMemEx(0xFED15990, 1);

               // A zero mapping result skips the read and leaves ext_tempEvaMode at 0, so the
               // method then reports a single Real Time Ratio entry of 0.
               if (mappedAddeessBase > 0)
               {
                  tempEvaModeAddress = (UInt32*)mappedAddeessBase;
                  ext_tempEvaMode = (*tempEvaModeAddress) & 0xff;

                  // The mapping is released right after the single read, so the pointer must not
                  // be used past this point.
                  NativeYccMethods.UnMapMemEx(mappedAddeessBase);
               }

               if (ext_tempEvaMode == 0xff)
               {
                  for (Int32 count = 0; count < CoreCount; count++)
                  {
                     ratioValue = 0;
                     shiftValue = 0;

                     // Byte n of the MSR holds the limit for n+1 active cores. For example,
                     // MSRValue 0x2A2B2C with count 1 shifts right by 8 and masks to 0x2B (43).
                     if (count > 0)
                     {
                        shiftValue = 8 * count;
                        ratioValue = (Int32)(MSRValue >> shiftValue) & 0xFF;
                     }
                     else ratioValue = (Int32)(MSRValue & 0xFF);

                     // A zero byte ends the list, so cores after the first zero byte get no entry
                     // even if later bytes are non-zero.
                     if (ratioValue == 0)
                        break;

                     TuningConfigData tempConfigData = new TuningConfigData();

                     tempConfigData.ValueRanges.Add(new TuningValueRange() { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });

                     // ApplicationId runs 3, 4, 5 and so on with the core index, while Title
                     // counts active cores from 1.
                     tempConfigData.ApplicationId = count + 3;
                     tempConfigData.Type = TuningConfigDataType.CpuCoreRatio;
                     tempConfigData.Title = String.Format("{0} Active Core", (count + 1));
                     tempConfigData.DefaultValue = (UInt32)ratioValue;
                     tempConfigData.CurrentValue = (UInt32)ratioValue;
                     tempConfigData.IsEditable = true;

                     pTunningConfigDatas.Add(tempConfigData);
                  }
               }
               else
               {
                  TuningConfigData tempConfigData = new TuningConfigData();

                  tempConfigData.ValueRanges.Add(new TuningValueRange() { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });

                  tempConfigData.ApplicationId = 2;
                  tempConfigData.Title = String.Format("Real Time Ratio");
                  tempConfigData.DefaultValue = ext_tempEvaMode;
                  tempConfigData.CurrentValue = ext_tempEvaMode;
                  tempConfigData.IsEditable = true;

                  pTunningConfigDatas.Add(tempConfigData);
               }
            }
            catch
            {
               throw;
            }
         }
      }
      /// <summary>
      /// Writes 8 to the mapped byte when iMode is positive and 0xFF otherwise. 0xFF is the value
      /// RetrieveTurboRatioLimitMsr treats as per-core mode.
      /// </summary>
      protected override unsafe void EnableSavingMode(Int32 iMode, Int32 threadcount)
      {
         UInt64 turboRadioValue = 0;
         UInt64 mappedAddeessBase = 0;
         uint* tempEvaModeAddress = null;
         try
         {
            NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out turboRadioValue);//msrInt

            // Map memory-mapped I/O address space
            mappedAddeessBase = NativeYccMethods.MapMemEx(0xFED15990, 1);
            // As in RetrieveTurboRatioLimitMsr, a zero mapping skips the write.
            if (mappedAddeessBase > 0)
            {
               tempEvaModeAddress = (uint*)mappedAddeessBase;
               if (iMode > 0)
                  *tempEvaModeAddress = 8;
               else
                  *tempEvaModeAddress = 0xff;

               NativeYccMethods.UnMapMemEx(mappedAddeessBase);
            }
         }
         catch
         {
            throw;
         }

      }

      /// <summary>
      /// Returns bits 6-0 of MSR_RING_RATIO_LIMIT, so the result is 0 to 127 and bit 7 and above
      /// are dropped.
      /// </summary>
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
   }
}
