using System;
using System.Collections.Generic;
using System.ComponentModel;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Processor;
// Expand reference.
using Interop.IccProxy;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.ComputerSystemHardware.Mainboard;


namespace Norrano.VeldeNo.Processor.Intel
{
     /// <summary>
     /// Provide methods for managing base clock of Intel processor which support ICC, and it is done by ICC APIs.
     /// </summary>
     /// <remarks>Usually there are something thinkings of ICC crash, but cause Clock failed. Sample code as follows :</remarks>
     /// <example><code>// 1st exception handler layer.
     /// try
     /// {
     ///  // Call ICC API.
     /// }
     /// catch
     /// {
     ///  // Something wrong during calling ICC API and convert to specific exception oject.
     ///  throw new "specific exception class";
     /// }
     ///  
     /// // 2nd exception handler layer.
     /// try
     /// {
     ///  // Calling methods which composed by ICC APIs.
     /// }
     /// catch(exception as "Specific exception class")
     /// {
     ///  throw;
     /// }
     /// catch
     /// {
     ///  // General exception.
     /// }</code></example>
     internal class IntelIccSkylake : IntelIcc
     {
          #region Fields.
          /// <summary>
          /// Stays null when constructed without a manager. The table read and update paths create one.
          /// </summary>
          private EasySetupTable m_easySetupMgr;
          /// <summary>
          /// Created lazily as an IDT530ClockBuffer. When the chip exists, the magnification path
          /// is used in place of direct ICC frequency writes.
          /// </summary>
          private ProgrammableClockViaSMBus m_programmableClockMgr;
          #endregion


          #region Constructor.
          public IntelIccSkylake()
               : this(null) { }
          /// <summary>
          /// A -1 clock id returns early, leaving Support false with no exception.
          /// </summary>
          public IntelIccSkylake(EasySetupTable oEasySetupTableManager)
          {
               // Locals.
               SeriesChipsets chipsets = SeriesChipsets.Unknow;
               int iClockSN = -1;

               try
               {
                    // Retrieve base clock clock id.
                    this.RetrieveClockId4BaseClock(out iClockSN);
                    if (iClockSN == -1) { return; }
                    this.BaseClockClockID = iClockSN;

                    // Assign parameters.
                    if (oEasySetupTableManager != null) { this.m_easySetupMgr = oEasySetupTableManager; }

                    // Retrieve chipset.
                    chipsets = SeriesChipsets.Unknow;
                    Motherboard.GetSeriesChipsets(ref chipsets);

                    // Set values.
                   this.IsClockDisabled = (chipsets != SeriesChipsets.Intel_H100Series && chipsets != SeriesChipsets.Intel_H100Series);
                    // Support is true on any chipset, but only H110 and H170 leave writes enabled.
                    this.Support = true;
               }
               catch
               {
                    this.ClockCount = 0;
                    this.Support = false;
                    this.IsClockDisabled = true;
               }
          }
          #endregion


          #region Methods.
          /// <summary>
          /// Set base clock frequency for CPU plus.
          /// </summary>
          /// <param name="clockValue">Hz</param>
          /// <remarks>ICC can't promise system stability tuning with only ICC change, however, we need to pre-redefine the specifics behaviors from ICC to avoid unexpected system failed.</remarks>
          /// <remarks>ASUS team also engage in this situation, so please reference ASUS AI suite.</remarks>
          public override void SetBaseClock(float clockValue, out bool bRebootSystem)
          {
               // Assign output default value.
               bRebootSystem = false;

               // Check support status.
               if (!this.Support) { throw new NotSupportedException(); }
               // Unsupported objects throw, but a disabled clock returns silently.
               if (this.IsClockDisabled) { return; }

               try
               {
                    // A move of more than 5 MHz from the table value goes through the firmware
                    // table and needs a reboot. Smaller moves are applied live.
                    if (CheckBclkFrequencyWithEasySetupTabele(clockValue))
                    {
                         // Confirm operation.
                         UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                    }
                    else
                    {
                         // Assign control properties.
                         bool bSetCpuPiezo = false;

                         // Confirm operation.
                         this.UpdateBaseClock(clockValue, out bSetCpuPiezo);
                    }
               }
               catch
               {
                    // Assign output default value.
                    bRebootSystem = false;
               }
          }

          /// <summary>
          /// Zero returns false without reading the table.
          /// </summary>
          public override bool IsCauseSystemInstability(float clockValue)
          {
               // Control properties.
               bool bUnstable = false;

               // Check condition.
               if (clockValue == 0f) { return bUnstable; }

               // Call methods.
               bUnstable = CheckBclkFrequencyWithEasySetupTabele(clockValue);

               return bUnstable;
          }


          public override bool IsRequireIncreaseDdrVoltage(float clockValue)
          {
               // 107 MHz threshold.
               return clockValue >= 107;
          }

          /// <remarks>Source Code from 8AA30_VeldeNov7.3.19_Release, MODEL_SEC/IDT530ClockBuffer.cpp, method GetIDTCTLSetting() .</remarks>
          protected override void RetrieveBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
          {
               // Locals.
               _ICC_LIB_STATUS iccCode = 0;
               _ICC_CLOCK_SETTINGSEx clockSetting, defaultBootSetting;
               _ICC_CLOCK_RANGES clockRange;
               byte bClock = 0;

               float fTemp = 0f, fBuffer = 0f, fClockBaseClockValue = 0f;

               // 100 means 100%, the value used when no IDT chip is found.
               float fFrequencyBaseClockMagnefication = 100f;

               // Assign output data as default.
               pClockValue = 0f;
               pClockRange = new IccBaseClockRanges();
               pClockRange.FrequencyDefault = 0f;
               pClockRange.FrequencyMax = 0f;
               pClockRange.FrequencyMin = 0f;
               pClockRange.Precision = 0;
               pClockRange.StepSize = 0f;

               // Check status.
               if (!this.Support) { return; }
               if (this.ClockCount == 0) { return; }

               bClock = Convert.ToByte(this.BaseClockClockID);

               // Do retrieving base clock frequency.
               try
               {
                    #region Update clock physical magnefication. Hz.
                    if (this.m_programmableClockMgr == null) { this.m_programmableClockMgr = new IDT530ClockBuffer(); }
                    if (this.m_programmableClockMgr.IsExist())
                    {
                         if (!this.m_programmableClockMgr.IsInitialize) { this.m_programmableClockMgr.Initialize(); }
                         // The IDT chip reports magnification as a percentage.
                         this.m_programmableClockMgr.GetClock(out fFrequencyBaseClockMagnefication);
                    }
                    #endregion

                    #region Update base clock.
                    iccCode = m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClock, out clockSetting);
                    if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                    {
                         return;
                    }
                    if (clockSetting.Frequency > 0)
                    {
                         fTemp = clockSetting.Frequency;
                         // Zero Frequency leaves fBuffer at 0, so the reported clock is 0.
                         fBuffer = fTemp / VAL_MEGA;
                    }
                    // Notice : System.Math.Round(float, int) round to Nearest even number. Not always to larger number.
                    fClockBaseClockValue = (float)Math.Round(fBuffer, 2, MidpointRounding.AwayFromZero);

                    // ※  ICC Base Clock×IDT Magnification Value=Untrue Base Clock
                    // ※  True Base Clock = Untrue Base Clock / IDT 100% Frequency Base Clock Magnefication Value × 100.
                    pClockValue = fClockBaseClockValue * fFrequencyBaseClockMagnefication / 100f;
                    #endregion

                    #region Do retrieving base clock default value.
                    iccCode = m_iccProxyClockManipulater.IccLibGetDefaultBootSettingsEx(bClock, out defaultBootSetting);
                    if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                    {
                         return;
                    }
                    #endregion

                    #region Do retrieving base clock range.
                    iccCode = m_iccProxyClockManipulater.IccLibGetClockRanges(bClock, out clockRange);
                    if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                    {
                         return;
                    }
                    #endregion

                    #region Normalize values.
                    pClockRange.Precision = 2;
                    pClockRange.StepSize = 0.01f;
                    if (clockRange.FrequencyMax > 0)
                    {
                         fTemp = (float)Norrano.Maths.BasicMath.Division(clockRange.FrequencyMax, VAL_MEGA);
                         pClockRange.FrequencyMax = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                    }
                    if (clockRange.FrequencyMin > 0)
                    {
                         fTemp = (float)Norrano.Maths.BasicMath.Division(clockRange.FrequencyMin, VAL_MEGA);
                         pClockRange.FrequencyMin = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                    }
                    if (defaultBootSetting.Frequency > 0)
                    {
                         fTemp = (float)Norrano.Maths.BasicMath.Division(defaultBootSetting.Frequency, VAL_MEGA);
                         pClockRange.FrequencyDefault = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                    }
                    #endregion
               }
               catch
               {
                    // Fallback as default.
                    pClockValue = 100f;
                    // Exceptions report a flat 100 MHz range with a step of 0, which blocks any
                    // adjustment.
                    pClockRange.FrequencyDefault = 100f;
                    pClockRange.FrequencyMax = 100f;
                    pClockRange.FrequencyMin = 100f;
                    pClockRange.Precision = 1;
                    pClockRange.StepSize = 0f;
               }
          }

          /// <remarks>Source Code from 8AA30_VeldeNov7.3.19_Release, MODEL_SEC/IDT530ClockBuffer.cpp, method InitAllIDTInfo() .</remarks>
          /// <remarks>Source Code from 8AA30_VeldeNov7.3.19_Release, MODEL_SEC/Class.cpp, method CommonClass::PB_UpdateCPU_PicBase() .</remarks>
          protected override void UpdateBaseClock(float clockValue, out bool bRebootSystem)
          {
               // Locals.
               _ICC_LIB_STATUS iccCode = 0;
               _ICC_CLOCK_SETTINGSEx clockSetting;
               uint uiValue = 0;
               byte bClock = 0;

               // Assign output data as default.
               bRebootSystem = false;

               // The status checks are repeated because callers other than SetBaseClock can reach
               // this override.
               if (clockValue == 0) { return; }

               // Check status.
               if (!this.Support) { return; }
               if (this.ClockCount == 0) { return; }
               if (this.IsClockDisabled) { return; }

               bClock = Convert.ToByte(this.BaseClockClockID);

               // Do updating base clock frequency.
               try
               {
                    if (this.m_programmableClockMgr == null) { this.m_programmableClockMgr = new IDT530ClockBuffer(); }
                    if (this.m_programmableClockMgr.IsExist())
                    {
                         #region Locals.
                         float fFrequencyCurrentClock = 100f; // Hz
                         float fFrequencyCurrentClockMHz = 100f;
                         // Percentage of the current ICC clock. For example, 110 MHz on 100 MHz
                         // gives 110.
                         float fFrequencyBaseClockMagneficationValuesInFraction = 100f; // Update clock physical magnefication. Percentage.
                         #endregion

                         #region Use IDT method to modify base clock.
                         // Retrieve current clock setting.
                         iccCode = m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClock, out clockSetting);
                         if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                         {
                              return;
                         }
                         // Zero Frequency leaves the working value at 100, which the Hz-to-MHz
                         // scaling reads as 100 MHz.
                         if (clockSetting.Frequency > 0)
                         {
                              fFrequencyCurrentClock = clockSetting.Frequency;
                              fFrequencyCurrentClockMHz = fFrequencyCurrentClock / VAL_MEGA;
                         }

                         // Calculate base clock magnefication.
                         // Update new base clock physical magnefication.
                         fFrequencyBaseClockMagneficationValuesInFraction = clockValue / fFrequencyCurrentClockMHz * 100;

                         // Invoke IDT530 class to set base clock magnefication.
                         if (!this.m_programmableClockMgr.IsInitialize) { this.m_programmableClockMgr.Initialize(); }
                         this.m_programmableClockMgr.SetClock(fFrequencyBaseClockMagneficationValuesInFraction);
                         #endregion
                    }
                    else
                    {
                         #region Translate raw clock value.
                         // MHz to Hz. Overflow throws and is then swallowed by the catch.
                         uiValue = Convert.ToUInt32(clockValue * VAL_MEGA);
                         #endregion

                         #region Retrieve savepoint data.
                         iccCode = m_iccProxyClockManipulater.IccLibGetCurrentClockSettingsEx(bClock, out clockSetting);
                         if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                         {
                              return;
                         }
                         // Check change is necessary or not.
                         if (clockSetting.Frequency == uiValue)
                         {
                              return;
                         }

                         // Assign new value.
                         clockSetting.UserFrequency = uiValue;
                         #endregion

                         #region Confirm change behavior.
                         iccCode = m_iccProxyClockManipulater.IccLibSetCurrentClockSettingsEx(bClock, clockSetting);
                         if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                         {
                              return;
                         }
                         #endregion
                    }
               }
               catch
               {
                    // Errors are swallowed and not rethrown.
                    bRebootSystem = false;
               }
          }
          #endregion


          #region Private.
          /// <summary>
          /// Check base clock frequency if it will cause swithch up standard CPU.
          /// </summary>
		/// <param name="clockValue">New Base clock value in MHz</param>
          /// <returns>Ture : Enalbe switch up ; False : Disable switch up</returns>
		/// <remarks>Source Code is IPC_DPC\Module\Common\IccRelate.cpp, method CheckBCLKWarning()</remarks>
          /// <remarks>This method replace the remarked method with EasySetupTable OC settings !!</remarks>
          private bool CheckBclkFrequencyWithIccHandle(float clockValue)
          {
               // Locals.
               bool bRet = false;
               // Not called in this class.
               float fBaseClock = 0;
               IccBaseClockRanges oBaseClockRange;
               IntelCpuRatio cpuRatio;
               float fClockDiff = 0f;
               bool bBuffer = false;
               bool bShiftFrequency = false;

               if (!this.Support) { return bRet; }
               if (this.IsClockDisabled) { return bRet; }

               // Notice : Depression with bclock ?? 8AA30/VeldeNo/VeldeNo.master/.../Class.cpp, method CommonClass::CheckBClkWarning()
               cpuRatio = new IntelCpuRatio();

               // Retrieve cefual status.
               this.RetrieveBaseClock(out fBaseClock, out oBaseClockRange);

               //First Check Warning message
               //I5/I7 ?? lowest frequency 100 => 95/105 (5MHz)
               //I5/I7 ?? lowest frequency 125 => 120/130 (5MHz)
               //I5/I7 ?? lowest frequency 166 => 161/171 (5MHz)
               //I5/I7 ?? lowest frequency 250 => 245/255 (5MHz)


               //fabs is a function return float's ABS
               fClockDiff = (float)Math.Abs(clockValue - fBaseClock);

               // Band ±5 around 100, 125, 166 and 250 MHz. A shift is flagged only when the
               // current clock lies at or beyond the neighbouring band's edge.
               if ((clockValue >= 95) && (clockValue <= 105))//100
               { if (fBaseClock >= 120) { bShiftFrequency = true; } }
               else if ((clockValue >= 120) && (clockValue <= 130))//125
               { if ((fBaseClock <= 105) || (fBaseClock >= 161)) { bShiftFrequency = true; } }//shift up/down
               else if ((clockValue >= 161) && (clockValue <= 171))//166
               { if ((fBaseClock <= 130) || (fBaseClock >= 245)) { bShiftFrequency = true; } }//shift up/down
               else if ((clockValue >= 245) && (clockValue <= 255))//250
               { if (fBaseClock <= 171) { bShiftFrequency = true; } }//only shift up

               bBuffer = (cpuRatio.FlexRatio == (uint)ProcessorRatioSetting.PROCESSOR_MULTIPLIER);

               // All three conditions are required: at least 5 MHz of change, a band crossing, and
               // the flex ratio matching the default multiplier.
               bRet = ((fClockDiff >= 5f) && bShiftFrequency && bBuffer);

               return bRet;
          }

          /// <summary>
          /// Check base clock frequency if it will cause swithch up standard CPU.
          /// </summary>
		/// <param name="clockValue">New Base clock value in MHz</param>
          /// <returns>Ture : Enalbe switch up ; False : Disable switch up</returns>
          private bool CheckBclkFrequencyWithEasySetupTabele(float clockValue)
          {
               // Locals.
               bool bWarning = false;
               float fClockSet = 0f, fDiff = 0f;

               try
               {
                    // Retrieve cefual status.
                    RetrieveBaseClockInEasySetupTable(out fClockSet);
                    fDiff = Math.Abs(fClockSet - clockValue);

                    // A difference of exactly 5 MHz does not warn.
                    bWarning = (fDiff > 5f);
               }
               catch
               {
                    // A failure means "no warning", so the live path is used.
                    bWarning = false;
               }

               return bWarning;
          }

          /// <summary>
          /// Updating BCLK information in EasySetup.
          /// </summary>
          /// <remarks>Source Code is from EasySetup.</remarks>
          private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
          {
               // Locals.
               List<TuningConfigData> lstBclkConfig = new List<TuningConfigData>();
               List<SaveTunningConfigData> lstBclkConfigToSave = new List<SaveTunningConfigData>();

               uint uiValue = 0;

               // Check control properties.
               if (this.m_easySetupMgr == null) { this.m_easySetupMgr = new EasySetupTable(); }

               // Do updates.
               try
               {
                    bRebootSystem = false;

                    this.m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref lstBclkConfig);

                    // Table units are hundredths of a MHz, plus one. For example, 100.00 MHz
                    // becomes 10001.
                    uiValue = Convert.ToUInt32(clockValue * 100);
                    uiValue += 1;

                    SaveTunningConfigData stcTemp = new SaveTunningConfigData();
                    // An empty list throws ArgumentOutOfRangeException.
                    TuningConfigData tcTemp = lstBclkConfig[0];
                    stcTemp.ApplicationId = tcTemp.ApplicationId;
                    stcTemp.CurrentValue = uiValue;
                    stcTemp.IsEditable = tcTemp.IsEditable;
                    stcTemp.Type = tcTemp.Type;
                    lstBclkConfigToSave.Add(stcTemp);

                    this.m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref lstBclkConfigToSave);

                    // Set only after SetData succeeds.
                    bRebootSystem = true;
               }
               catch
               {
                    throw;
               }
          }

          /// <summary>
          /// Retrieve BCLK information in EasySetup.
          /// </summary>
          /// <remarks>Source Code is from EasySetup.</remarks>
          private void RetrieveBaseClockInEasySetupTable(out float clockValue)
          {
               // Locals.
               TuningConfigData tcfg;
               float fClockCurrentMINT_32, fPrecision, fClockCurrentActual;

               // Assign temporary data.
               clockValue = 0f;

               // Check control properties.
               if (this.m_easySetupMgr == null) { this.m_easySetupMgr = new EasySetupTable(); }

               try
               {
                    this.m_easySetupMgr.GetBaseClock(out tcfg);

                    // A stored value of 0 means unset, so the default is used.
                    fClockCurrentMINT_32 = (tcfg.CurrentValue > 0) ? tcfg.CurrentValue : tcfg.DefaultValue;
                    fPrecision = tcfg.ValueRanges[0].Precision;
                    // The stored value is divided by the table precision. For example, 10001 with
                    // a precision of 100 gives 100.01 MHz.
                    fClockCurrentActual = (float)(fClockCurrentMINT_32 / fPrecision);

                    clockValue = fClockCurrentActual;

               }
               catch
               {
                    throw;
               }
          }
          #endregion
     }
}
