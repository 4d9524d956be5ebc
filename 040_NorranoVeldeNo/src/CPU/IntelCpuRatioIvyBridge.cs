/*
 * Ivy Bridge ratio access that keeps the inherited MSR read and write routines and only routes the
 * public calls to them. Writes go through the base UpdateTurboRatioLimitMsr overloads. Reads fill
 * the list from the MSRs, after which defaults are taken from the EasySetup TurboRatio data.
 */
using EASY_SETUP_CONTROL_TYPE = Norrano.VeldeNo.EasyFunctions.EasySetupControlTypes;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;


namespace Norrano.VeldeNo.CPU
{
    class IntelCpuRatioIvyBridge : IntelCpuRatio
    {
        #region public method

        public IntelCpuRatioIvyBridge()
        {

        }

        public IntelCpuRatioIvyBridge(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {

        }
        
        /// <summary>
        /// bRebootSystem stays false here and in the single-ratio overload below; exceptions
        /// propagate unchanged.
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
        /// Appends to the caller's list rather than replacing it; the entry contents come from the
        /// base MSR reader.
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

        #region private member

        /// <summary>
        /// The MSR read fills pTunningConfigDatas before UpdateDefaultValue receives it together
        /// with the EasySetup entries.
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
