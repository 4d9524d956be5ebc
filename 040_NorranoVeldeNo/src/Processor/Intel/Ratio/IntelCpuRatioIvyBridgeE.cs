/*
 * Turbo ratio support built on IntelCpuRatio. It reads one editable entry per core from the bytes
 * of MSR_TURBO_RATIO_LIMIT, reports a fixed uncore range, and sets the IA32_PERF_CTL target ratio
 * for power saving. Unlike the other ratio classes here, its SetRatio overloads have no try/catch,
 * so exceptions from the base update methods reach the caller. Methods that write per-processor
 * registers pin the process to each logical processor in turn and restore the saved affinity in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.Win32;
using YCC = Norrano.Win32.YCC;
using Norrano.VeldeNo.EasyFunctions;


namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    class IntelCpuRatioIvyBridgeE:IntelCpuRatio
    {
     

        public IntelCpuRatioIvyBridgeE()
        {
           
        }

        public IntelCpuRatioIvyBridgeE(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {

          

        }

        #region Interface Implementation
        /// <summary>
        /// Calls the base overload that takes SaveTunningConfigData, not the TuningConfigData
        /// overload in this class, and bRebootSystem is always false.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            base.UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            
        }

        public override void SetRatio(uint ratioValue,int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            UpdateTurboRatioLimitMsr(ratioValue,threadcount);

           
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveTurboRatioLimit(ref pTunningConfigDatas);
        }

        /// <summary>
        /// Returns fixed values instead of reading an MSR: current value 0, range 8-80, step 1.
        /// </summary>
        public override void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            //Intel no provide uncore ratio maximum ratio value, also it read as 0. Need to handle.
            pRatioValue = 0;
            pRatioRange.RatioMax = 80;
            pRatioRange.RatioMin = 8;
            pRatioRange.Step = 1;
        }

        /// <summary>
        /// Byte i of MSR_TURBO_RATIO_LIMIT becomes the current value of entry i, titled "i+1 Active
        /// Core" with ID PER_CORE_Ratio+i and a range of 12-64 in steps of 1. Zero bytes are not
        /// skipped. Example: a value ending 0x2B2D gives 45 for one core and 43 for two.
        /// </summary>
        override protected void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 uValue=0;
            int iRatio = 0;
            int iMask = 0;
            int iShift = 0;
            

            try
            {
                //Seach the overlocking ratio settings for the corresponded cores
                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uValue);


                for (int iIdx = 0; iIdx < CoreCount; iIdx++)
                {
                    TuningConfigData oData = new TuningConfigData();
                    iShift = 8 * iIdx;
                    iRatio = (int)(uValue >> iShift) & 0xFF;
                    iMask = (iMask >> iShift) & 0xFF;

                    oData.ValueRanges.Add(
                                                            new TuningValueRange
                                                            {
                                                                BaseValue = 12,
                                                                Increment = 1,
                                                                MaximumValue = 64,
                                                                Precision = 1
                                                            }
                                                           );

                    oData.ApplicationId = iIdx + (int)EasySetup_SaveApplicationDataItem.EasySetup_PER_CORE_Ratio;
                    oData.Type = TuningConfigDataType.CpuCoreRatio;
                    oData.Title = String.Format("{0} Active Core", iIdx + 1);  // Changed Maximum Turbo Factors To Active Core
                    oData.DefaultValue = (uint)iMask;
                    oData.CurrentValue = Convert.ToUInt32(iRatio);
                    oData.IsEditable = true;

                    pTunningConfigDatas.Add(oData);
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A mode above 0 sets target ratio 12 (0x0C) in bits 8-15; otherwise it takes byte 0 of
        /// MSR_TURBO_RATIO_LIMIT. The value is written once per logical processor, with the
        /// threadcount argument driving the loop.
        /// </summary>
        override protected void EnableSavingMode(int iMode, int threadcount)
        {
            UInt64 uValue=0;
            UInt64 uRatio=0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uValue);
                uValue &= ~(UInt32)(0xFF << 8);
                if (iMode > 0)
                {
                    uValue |= (UInt64)0x0C << 8;
                }
                else
                {
                    YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uRatio);
                    uRatio &= 0xFF;
                    uValue |= uRatio << 8;
                }

                for (int iIdx = 0; iIdx < threadcount; iIdx++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << iIdx);
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uValue);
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

     


        #endregion Interface Implementation

        /// <summary>
        /// An empty list returns before any write. Otherwise entry 0's value becomes the
        /// IA32_PERF_CTL target ratio, written to one logical processor per list entry, and then
        /// turbo bytes are merged for at most 8 entries.
        /// </summary>
        protected void UpdateTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 uturboRatioLimit = 0;
            UInt64 uValue = 0;
            UInt64 uPerfCtl = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;


            try
            {
                if (pTunningConfigDatas.Count == 0)
                {
                    return;
                }

                int iRatio = (int)pTunningConfigDatas[0].CurrentValue;

                YCC.NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out uPerfCtl);
                uPerfCtl &= ~(UInt32)0xFF00;
                uPerfCtl |= (UInt64)iRatio << 8;


                for (int idx = 0; idx < pTunningConfigDatas.Count; idx++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << idx);
                    YCC.NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref uPerfCtl);
                }



                YCC.NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out uValue);

                for (int idx = 0; idx < pTunningConfigDatas.Count && idx < sizeof(UInt64); idx++)
                {
                    uValue &= 0xFFFFFFFFFFFFFF00 << (8 * idx);
                    uturboRatioLimit |= (UInt64)pTunningConfigDatas[idx].CurrentValue << (8 * idx);
                    uValue |= uturboRatioLimit;
                }

                YCC.NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref uValue);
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
        /// A null list returns without reading. Otherwise MSR entries are appended, then the setup
        /// table's TurboRatio defaults are merged by UpdateDefaultValue.
        /// </summary>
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

    }
}
