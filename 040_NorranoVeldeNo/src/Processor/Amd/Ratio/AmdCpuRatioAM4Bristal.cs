/*
 * Handles core ratio settings for processors whose boost and P-state ratios sit in consecutive
 * MSRs from MSR_PSTATE_CURRENT_BASE_ADDRESS, with boost entries first and P-state entries after
 * them. GetRatio reports one CPU ratio entry built from the CPBStatus table row and the P-state 0
 * ratio. SetRatio compares saved entries against that report and, for each changed one, calls
 * UpdateCpbRatioLimit and then UpdatePstateRatioLimit. UpdateCpbRatio and UpdatePstateRatio encode
 * a ratio as an offset from 16 with a half-step flag and write it to every boost or P-state MSR.
 */
using System;
using System.Collections.Generic;

using FindData = Norrano.VeldeNo.Common.FindData;

using YccWrapper = Norrano.Win32.YCC.NativeYccMethodWrapper;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;



namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4Bristal : AmdCpuRatio
    {
        public AmdCpuRatioAM4Bristal()
            : this(null) { }

        public AmdCpuRatioAM4Bristal(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager) { }

        /// <summary>
        /// Exceptions are swallowed with bRebootSystem false.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        /// <summary>
        /// Exceptions are swallowed; since RetrieveTurboRatioLimit clears the list first, a failed
        /// read leaves it empty.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Encoding: ratios of 16 or more are stored as value - 16 with flag 0; smaller ones are
        /// doubled first and written with flag 0x40, so 8.5 gives 8.5*2-16 = 1.
        /// </summary>
        protected override void UpdateCpbRatio(int nRatioIndex, float nRatioValue)
        {
            uint MsrAddress = 0;
            uint Ratio = 0;

            // With no boost MSRs there is nothing to write. This check comes before the zero
            // check, so a zero ratio is then ignored rather than rejected.
            if (CorePerformanceBoostCount == 0)
            {
                return;
            }
            if (nRatioValue == 0)
            {
                throw new ArgumentException();
            }
            if (nRatioIndex >= CorePerformanceBoostCount)
            {
                throw new IndexOutOfRangeException();
            }

            if (nRatioValue >= 16)
            {
                // Convert.ToUInt32 rounds to the nearest whole ratio, with ties to even, so 16.4
                // becomes 16 and is stored as 0.
                Ratio = Convert.ToUInt32(nRatioValue);
                Ratio -= 16;
                // Every boost MSR, from base through base + CorePerformanceBoostCount - 1, gets
                // the same value; nRatioIndex is only range-checked. For example, 36 is stored as
                // 20 with flag 0.
                for (int index = 0; index < CorePerformanceBoostCount; index++)
                {
                    MsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(index);
                    UpdateRatio(MsrAddress, Ratio, 0);
                }

                return;
            }

            // Values below 8 cannot be encoded.
            if (nRatioValue < 8)
            {
                throw new ArgumentException();
            }
            // Ratios from 8 up to just under 16 map to 0-15: 8 gives 0 and 15.5 gives 15.
            Ratio = Convert.ToUInt32(nRatioValue * 2);
            Ratio -= 16;
            for (int index = 0; index < CorePerformanceBoostCount; index++)
            {
                MsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(index);
                UpdateRatio(MsrAddress, Ratio, 0x40);
            }
        }
        protected override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            uint MsrAddress = 0;
            uint Ratio = 0;

            // With no P-states the call returns before any range check and never touches the
            // control MSR.
            if (PstateCount == 0)
            {
                return;
            }
            if (nRatioIndex >= PstateCount)
            {
                throw new IndexOutOfRangeException();
            }

            // P-state MSRs follow the boost MSRs. With 2 boost entries, index 0 and 3 P-states,
            // the writes go to base + 2, base + 3 and base + 4, all with the same value.
            MsrAddress = MSR_PSTATE_CURRENT_BASE_ADDRESS + Convert.ToUInt32(CorePerformanceBoostCount) + Convert.ToUInt32(nRatioIndex);
            if (nRatioValue >= 16)
            {
                Ratio = Convert.ToUInt32(nRatioValue);
                Ratio -= 16;
                for (uint p = 0; p < (ulong)this.PstateCount; p++)
                {
                    UpdateRatio(MsrAddress + p, Ratio, 0x0);
                }
            }
            else
            {
                // This is the same encoding as UpdateCpbRatio: below 8 is rejected, otherwise the
                // value is doubled, reduced by 16 and written with flag 0x40.
                if (nRatioValue < 8)
                {
                    throw new ArgumentException();
                }
                Ratio = Convert.ToUInt32(nRatioValue * 2);
                Ratio -= 16;
                for (uint p = 0; p < (ulong)this.PstateCount; p++)
                {
                    UpdateRatio(MsrAddress + p, Ratio, 0x40);
                }
            }
            // Force into Pstate 1 to make cpu default ratio can be changed immediately, or it will take time to be changed later
            ulong MsrValue, MsrValue1;
            MsrValue = 0;
            MsrValue1 = 0;

            YccWrapper.ReadMSR(MSR_PSTATE_CONTROL, out MsrValue);

            // Bit 0 is set only in a copy. The original value is written back after 10 ms, so the
            // control MSR ends as it was read.
            MsrValue1 = MsrValue;
            MsrValue1 |= 1;
            YccWrapper.WriteMSR(MSR_PSTATE_CONTROL, ref MsrValue1);
            System.Threading.Thread.Sleep(10);

            YccWrapper.WriteMSR(MSR_PSTATE_CONTROL, ref MsrValue);
        }
        protected override void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> cpbDatas = new List<TuningConfigData>();
            TuningConfigData tunningConfigData;
            float nCpuRatioValue = 0;

            // The output is cleared before reading, so callers get at most one entry, built from
            // the first CPBStatus row with the P-state 0 ratio. They get none if the table has no
            // such row.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                RetrievePstateRatio(0, out nCpuRatioValue);
                m_easySetupMgr.GetData(EasySetupControlTypes.CPBStatus, ref cpbDatas);

                if (cpbDatas.Count > 0)
                {
                    TuningConfigData tuningConfigData = cpbDatas[0];
                    GenerateTuningConfigData(ref tuningConfigData, nCpuRatioValue, out tunningConfigData);
                    pTunningConfigDatas.Add(tunningConfigData);
                }
            }
            catch (Exception)
            {
                // Exceptions pass to the caller unchanged; GetRatio swallows them.
                throw;
            }
        }
        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool TResult = false;
            List<TuningConfigData> tunningConfigDatas;
            int index = 0;

            bRebootSystem = false;

            // The update runs only when the list is non-empty and all entries are CpuCoreRatio.
            foreach (var item in pSaveTunningConfigDatas)
            {
                if (item.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    TResult = false;
                    break;
                }
                TResult = true;
            }

            if (!TResult)
            {
                return;
            }
            tunningConfigDatas = new List<TuningConfigData>();

            RetrieveTurboRatioLimit(ref tunningConfigDatas);
            foreach (var item in pSaveTunningConfigDatas)
            {
                // The current data holds at most one entry, so only saved entries with that
                // entry's ApplicationId and a different value are applied. Each applied entry sets
                // the boost limit before the P-state limit.
                index = FindData.IndexOf(item.ApplicationId, ref tunningConfigDatas);
                if (index >= 0 && 
                    tunningConfigDatas[index].CurrentValue != item.CurrentValue )
                {
                    UpdateCpbRatioLimit(item.CurrentValue);
                    UpdatePstateRatioLimit(item.CurrentValue);
                }
            }
        }
    }
}
