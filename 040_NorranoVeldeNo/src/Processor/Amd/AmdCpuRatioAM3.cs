/*
 * Builds ratio tuning entries for an AM3 processor by copying template entries from the easy-setup
 * data and replacing their current value with a ratio read through the inherited P-state and core
 * performance boost helpers. The list overload of GetRatio clears the caller's list and refills
 * it. It adds at most two entries: the P-state ratio first, then the boost ratio. Each entry is
 * added only when its count is above zero and a template exists. Both GetRatio overloads swallow
 * every exception.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Amd
{
    class AmdCpuRatioAM3 : AmdCpuRatioAM3Plus
    {
        public AmdCpuRatioAM3()
            : this(null)
        {
        }

        public AmdCpuRatioAM3(EasySetupTable oEasySetupTableManager)
        {
        }

        /// <summary>
        /// Because exceptions are swallowed here, a failure inside RetrieveTurboRatioLimit can
        /// leave the caller's list empty or holding only the P-state entry.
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
        /// Failures leave pRatioValue and pRatioRange as far as the inherited routine got before
        /// throwing.
        /// </summary>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
            }
            catch
            {
            }
        }

        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> oCpbTuningConfigDataCollection = new List<TuningConfigData>();
            List<TuningConfigData> oPsTuningConfigDataCollection = new List<TuningConfigData>();
            TuningConfigData oCpbRatioTuningConfigData, oPsRatioTuningConfigData;

            float fRatioValue = 0;

            // Clearing first stops entries from piling up across repeated calls with the same
            // list.
            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            try
            {
                if (PstateCount > 0)
                {
                    // Only P-state 0 is read; a result of zero or less makes
                    // GenerateTuningConfigData keep the template's own CurrentValue.
                    RetrievePstateRatio(0, out fRatioValue);
                    //Get Ratio from XML
                    m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref oPsTuningConfigDataCollection);
                    if (oPsTuningConfigDataCollection.Count > 0)
                    {
                        // Only the first template entry is used; any others are ignored.
                        TuningConfigData oTuningConfigData = oPsTuningConfigDataCollection[0];
                        GenerateTuningConfigData(ref oTuningConfigData, fRatioValue, out oPsRatioTuningConfigData);
                        pTunningConfigDatas.Add(oPsRatioTuningConfigData);
                    }
                }

                if (CorePerformanceBoostCount > 0)
                {
                    // fRatioValue is overwritten here, so the P-state value no longer affects
                    // later steps.
                    RetrieveCpbRatio(0, out fRatioValue);
                    //Get Ratio from XML
                    m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref oCpbTuningConfigDataCollection);
                    if (oCpbTuningConfigDataCollection.Count > 0)
                    {
                        TuningConfigData oCpbTuningConfigData = oCpbTuningConfigDataCollection[0];
                        GenerateTuningConfigData(ref oCpbTuningConfigData, fRatioValue, out oCpbRatioTuningConfigData);
                        pTunningConfigDatas.Add(oCpbRatioTuningConfigData);
                    }
                }
            }
            catch (System.Exception)
            {
                // This rethrow reaches GetRatio, which discards the exception.
                throw;
            }
        }

        /// <summary>
        /// Returns a new entry whose fields all come from srcData, except CurrentValue.
        /// </summary>
        private void GenerateTuningConfigData(ref TuningConfigData srcData, float ratioValue, out TuningConfigData pNewTuningConfigData)
        {
            pNewTuningConfigData = null;

            try
            {
                pNewTuningConfigData = new TuningConfigData();
                pNewTuningConfigData.ApplicationId = srcData.ApplicationId;
                pNewTuningConfigData.Title = srcData.Title;
                pNewTuningConfigData.Type = srcData.Type;
                pNewTuningConfigData.ValueRanges = srcData.ValueRanges;
                // Convert.ToUInt32 rounds to the nearest value, with ties going to even: 17.5
                // becomes 18 and 16.5 becomes 16. The greater-than-zero check also keeps negative
                // ratios away from the conversion.
                pNewTuningConfigData.CurrentValue = (ratioValue > 0) ? Convert.ToUInt32(ratioValue) : srcData.CurrentValue;
                pNewTuningConfigData.DefaultValue = srcData.DefaultValue;
                pNewTuningConfigData.ActiveValue = srcData.ActiveValue;
                pNewTuningConfigData.IsEditable = srcData.IsEditable;
                pNewTuningConfigData.IsUsingFormula = srcData.IsUsingFormula;
                pNewTuningConfigData.IsSpecialIndexBase33MHZ = srcData.IsSpecialIndexBase33MHZ;
                pNewTuningConfigData.IsAutoOption = srcData.IsAutoOption;
                pNewTuningConfigData.IsSignSymbol = srcData.IsSignSymbol;
            }
            catch
            {
                throw;
            }
        }
    }
}
