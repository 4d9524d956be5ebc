/*
 * Ivy Bridge-E ratio access. It reads one editable entry per core from TURBO_RATIO_LIMIT, writes
 * per-core turbo ratios and the IA32_PERF_CTL target, and sets a saving-mode target ratio.
 * Per-processor MSR writes pin the process affinity to one processor at a time and restore the
 * saved mask in finally. Uncore reading takes the low seven bits of the ring ratio MSR, and
 * exceptions are rethrown unchanged.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatioIvyBridgeE : IntelCpuRatio
    {
        #region public method

        public IntelCpuRatioIvyBridgeE()
        {

        }

        public IntelCpuRatioIvyBridgeE(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {

        }
        
        /// <summary>
        /// List&lt;T&gt; is invariant and a ref argument needs an exact type match, so this call
        /// binds to the inherited SaveTunningConfigData overload, not to the TuningConfigData
        /// overload declared in this class.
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
        /// bRebootSystem is false on every return from either SetRatio overload.
        /// </summary>
        public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
       
        /// <summary>
        /// Appends to the caller's list; RetrieveTurboRatioLimit then adjusts defaults from the
        /// EasySetup data.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        #endregion

        #region protected method
       
        /// <summary>
        /// Makes one entry for each of the CoreCount cores, with no cap at eight and no stop on a
        /// zero byte, so a core whose field is zero still gets an entry. The range offered is 12 to
        /// 64 in steps of 1.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ulValue = 0;
            int iBits = 0;
            int iNum = 0;
            int iOffset = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);

                for (int i = 0; i < this.CoreCount; i++)
                {
                    TuningConfigData pConfigData = new TuningConfigData();

                    iOffset = 8 * i;
                    // Byte i of the register, the ratio for i + 1 active cores, becomes
                    // CurrentValue.
                    iBits = Convert.ToInt32((ulValue >> iOffset) & 0xFF);
                    iNum = iNum >> iOffset & 0xFF;

                    pConfigData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = 0x0c,
                        Increment = 1,
                        MaximumValue = 64,
                        Precision = 1
                    });
                    // IDs run upward from 3, one per core.
                    pConfigData.ApplicationId = (i + 3);
                    pConfigData.Type = TuningConfigDataType.OC_Cores;
                    pConfigData.Title = string.Format("{0} Active Core", (i + 1));
                    pConfigData.DefaultValue = Convert.ToUInt32(iNum);
                    pConfigData.CurrentValue = Convert.ToUInt32(iBits);
                    pConfigData.IsEditable = true;

                    pTunningConfigDatas.Add(pConfigData);
                }

               

            }

            catch (Exception)
            {
                
                throw;
            }
        }        

        /// <summary>
        /// Ratio 12 when iMode is positive, otherwise byte 0 of TURBO_RATIO_LIMIT. The value is
        /// written on processors 0 to threadcount - 1.
        /// </summary>
        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            ulong ulValue = 0;
            ulong ulDesiredValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ulValue);

                // This mask clears bits 63:32 as well as bits 15:8, so only bits 31:16 and 7:0 of
                // the read value survive.
                ulValue = ulValue & 0x00000000FFFF00FF;

                if (iMode > 0)
                {                   
                    //Set ratio to NonTurboRatio                    
                    ulValue |= (((ulong)0x0C) & 0xFF) << 8;
                    ulValue |= (1UL << 10);
                    ulValue |= (1UL << 11);
                }
                else
                {
                    //Set ratio to smallest of the active core turbo ratio limits                   
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulDesiredValue);
                    ulDesiredValue = ulDesiredValue & 0xFF;
                    ulValue |= (ulDesiredValue << 8);
                    
                }

                // Each pass pins the process to processor i with mask 1 << i, so the write lands
                // on that processor.
                for (int i = 0; i < threadcount; i++)
                {
                    //Affinity core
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
        /// Uses the first entry's ratio as the IA32_PERF_CTL target and takes byte-wise turbo
        /// limits from the entries. An empty list returns inside try, so finally still restores the
        /// unchanged affinity.
        /// </summary>
        protected void UpdateTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong ulValue = 0;
            ulong ulValue2 = 0;
            ulong ulVv = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {

                if (pTunningConfigDatas.Count == 0)
                {
                    return;
                }

                int cpuRatio = (int)pTunningConfigDatas[0].CurrentValue;

                //Set current value to IA32_PERF_CTL
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out ulVv);
                ulVv = ulVv & 0x00000000FFFF00FF;
                ulVv = ulVv | ((ulong)cpuRatio << 8);

                // One processor is written per list entry, processors 0 to Count - 1.
                for (int i = 0; i < pTunningConfigDatas.Count; i++)
                {
                    //Affinity core
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);

                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref ulVv);

                }


                //Set each core turbo ratio limit to MSR                
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);
                // sizeof(UInt64) is 8, so at most eight fields are set. Entry i goes to byte i,
                // and bytes past the end of the list keep their read values.
                for (int i = 0; i < pTunningConfigDatas.Count && i < sizeof(UInt64); i++)
                {                   
                    //clear old value for check bit and write data into value
                    ulValue = ulValue & ~((ulong)0xFF << i*8);
                    // ulValue2 gathers every byte built so far and is ORed back in on each pass;
                    // after the loop, byte i holds entry i.
                    ulValue2 = ulValue2 | (((ulong)pTunningConfigDatas[i].CurrentValue) << i*8);
                    ulValue = ulValue | ulValue2;                                      

                }


                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulValue);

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
        /// Returns bits 6:0 of MSR_RING_RATIO_LIMIT, a value from 0 to 127.
        /// </summary>
        protected void RetrieveUncorRatioMsr(ref UInt32 UncoreRatio)
        {
            ulong ulValue = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out ulValue);
                UncoreRatio = (UInt32)(ulValue & 0x7f);

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region private method
        /// <summary>
        /// The MSR entries are read first, so UpdateDefaultValue gets a filled list together with
        /// the EasySetup TurboRatio entries.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {

            List<TuningConfigData> oEasySetupConfigDatas = new List<TuningConfigData>();

            //get turbo ratio limit from MSR
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            //get ratio limit from easysetup
            m_easySetupMgr.GetData(EASY_SETUP_CONTROL_TYPE.TurboRatio, ref oEasySetupConfigDatas);

            //overwriting default value
            UpdateDefaultValue(ref oEasySetupConfigDatas, ref pTunningConfigDatas);

        }
        #endregion
    }
}
