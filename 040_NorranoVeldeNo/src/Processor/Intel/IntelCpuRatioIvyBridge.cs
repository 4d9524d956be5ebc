/*
 * Adapts the base ratio class for another processor generation that has no setup-table write path.
 * Both SetRatio overloads go straight to the inherited register writers and leave bRebootSystem
 * false. GetRatio reads the registers through the inherited RetrieveTurboRatioLimitMsr, then
 * passes that list and the setup table's TurboRatio data to UpdateDefaultValue.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
    class IntelCpuRatioIvyBridge : IntelCpuRatio
    {
        public IntelCpuRatioIvyBridge() { }

        public IntelCpuRatioIvyBridge(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager) { }

        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                // No setup-table check is made first, so every request goes to the registers.
                UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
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

        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> tmpTuningDatas = new List<TuningConfigData>();
            // The register list is filled before the table is read, so UpdateDefaultValue sees
            // both complete.
            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
            m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref tmpTuningDatas);
            UpdateDefaultValue(ref tmpTuningDatas, ref pTunningConfigDatas);
        }
    }
}
