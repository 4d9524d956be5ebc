/*
 * Connects the tuning interface to turbo ratio handling inherited from IntelCpuRatio. Both
 * SetRatio overloads forward to the base update methods, and GetRatio fills the list from the base
 * MSR reader and then merges defaults from the setup table.
 */
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.Win32;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    class IntelCpuRatioIvyBridge:IntelCpuRatio
    {

        public IntelCpuRatioIvyBridge()
        {

        }

        public IntelCpuRatioIvyBridge(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {


        }

        #region Interface Implementation
        /// <summary>
        /// Any exception from the update is swallowed, and bRebootSystem is false on every path of
        /// both overloads.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
            }
            catch
            {
                bRebootSystem = false;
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
                bRebootSystem = false;
            }
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveTurboRatioLimit(ref pTunningConfigDatas);
        }

        #endregion Interface Implementation

        /// <summary>
        /// A null list returns without reading. Otherwise MSR values are appended first, then
        /// UpdateDefaultValue receives the setup table's TurboRatio data, using
        /// EasySetupTableManagement.Instance when no manager was set.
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
