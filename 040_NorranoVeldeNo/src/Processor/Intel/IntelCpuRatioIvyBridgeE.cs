/*
 * Handles turbo ratios for another processor generation entirely through model-specific registers.
 * SetRatio with a list uses the inherited UpdateTurboRatioLimitMsr, because the overload defined
 * here takes TuningConfigData instead. GetRatio reads one byte of MSR_TURBO_RATIO_LIMIT per core,
 * then merges setup-table data through UpdateDefaultValue. EnableSavingMode and the local
 * UpdateTurboRatioLimitMsr set bits 8 to 15 of MSR_IA32_PERF_CTL one logical CPU at a time, and
 * restore the original affinity afterwards.
 */
using System;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;
using System.Collections.Generic;
using System.Diagnostics;

namespace Norrano.VeldeNo.Processor.Intel
{
    class IntelCpuRatioIvyBridgeE : IntelCpuRatio
    {
        public IntelCpuRatioIvyBridgeE() { }

        public IntelCpuRatioIvyBridgeE(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager) { }

        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // base. picks the inherited overload for List<SaveTunningConfigData>. The local
                // method takes List<TuningConfigData> instead.
                base.UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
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
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 value = 0;
            int iRatio = 0;
            int iRatioLimit = 0;
            int iShift = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                // No zero byte stops this loop, so exactly CoreCount entries are added, with entry
                // i taken from byte i.
                for (int i = 0; i < CoreCount; ++i)
                {
                    TuningConfigData oData = new TuningConfigData();
                    iShift = i * 8;
                    iRatio = (int)((value >> iShift) & 0xFF);
                    iRatioLimit = (iRatioLimit >> iShift) & 0xFF;
                    // The base value here is 12, against 8 in the Haswell class.
                    oData.ValueRanges.Add(new TuningValueRange()
                    {
                        BaseValue = 12,
                        Increment = 1,
                        MaximumValue = 64,
                        Precision = 1
                    });
                    oData.ApplicationId = i + 3;
                    oData.Type = TuningConfigDataType.CpuCoreRatio;
                    oData.Title = string.Format("{0} Active Core", i + 1);
                    oData.DefaultValue = (uint)iRatioLimit;
                    oData.CurrentValue = (uint)iRatio;
                    oData.IsEditable = true;
                    pTunningConfigDatas.Add(oData);
                }
            }
            catch
            {
                throw;
            }
        }

        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            UInt64 value = 0;
            UInt64 ldValue = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out value);
                value &= 0xFFFF00FF;
                // 0xC00 puts ratio 12 in bits 8 to 15, the bottom of the range the reader offers.
                // Otherwise byte 0 of MSR_TURBO_RATIO_LIMIT, the one-active-core limit, is copied
                // there.
                if (iMode > 0)
                {
                    value |= 0xc00;
                }
                else
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ldValue);
                    ldValue &= 0xFF;
                    value |= (ldValue << 8);
                }
                // threadcount sets how many logical CPUs, counting up from CPU 0, receive the
                // write. The finally block restores affinity even if a write throws.
                for (int j = 0; j < threadcount; j++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << j);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref value);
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

        protected void UpdateTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 value = 0;
            UInt64 ldValue = 0;
            UInt64 CpuRatioPerfCtrl = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
            try
            {
                if (0 == pTunningConfigDatas.Count)
                {
                    return;
                }
                // Only the first entry's ratio goes into PERF_CTL.
                int iCpuRatioValue = (int)(pTunningConfigDatas[0].CurrentValue);
                NativeYccMethods.ReadMSR(MSR_IA32_PERF_CTL, out CpuRatioPerfCtrl);
                CpuRatioPerfCtrl &= 0xFFFF00FF;
                CpuRatioPerfCtrl |= ((UInt64)iCpuRatioValue << 8);
                // One PERF_CTL write per list entry, made on logical CPU j.
                for (int j = 0; j < pTunningConfigDatas.Count; j++)
                {
                    Process.GetCurrentProcess().ProcessorAffinity = new IntPtr(1L << j);
                    NativeYccMethods.WriteMSR(MSR_IA32_PERF_CTL, ref CpuRatioPerfCtrl);
                }
                NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out value);
                // sizeof(UInt64) is 8, so at most eight bytes are packed. ldValue accumulates
                // while each pass clears bytes 0 to j before the OR. For example, 40 and 39 give a
                // low word of 0x2728, with bytes 2 to 7 kept from the register.
                for (int j = 0; j < pTunningConfigDatas.Count && j < sizeof(UInt64); j++)
                {
                    value &= 0xFFFFFFFFFFFFFF00 << (j * 8);
                    ldValue |= ((UInt64)pTunningConfigDatas[j].CurrentValue << (j * 8));
                    value |= ldValue;
                }
                NativeYccMethods.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref value);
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

        protected void RetrieveUncorRatioMsr(ref uint UncoreRatio)
        {
            UInt64 value = 0;
            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out value);
                // Bits 0 to 6 of MSR_RING_RATIO_LIMIT, the same field the Haswell class reads.
                UncoreRatio = (uint)(value & 0x7F);
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> tmpTuningDatas = new List<TuningConfigData>();
            // Register values come first, then the setup table's TurboRatio list, and both go to
            // UpdateDefaultValue.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref tmpTuningDatas);
            UpdateDefaultValue(ref tmpTuningDatas, ref pTunningConfigDatas);
        }
    }
}
