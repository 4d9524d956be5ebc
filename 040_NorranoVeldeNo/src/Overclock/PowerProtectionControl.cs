/*
 * Picks one power protection backend when constructed and passes tuning data reads and writes on
 * to it. The direct backend is tried first and kept if it reports support. Otherwise the processor
 * vendor and signature choose between the easy and direct backends, by Intel code name or by AMD
 * socket. Every public call checks IsSupported on the chosen backend again and does nothing when
 * no backend was chosen or it reports no support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;
using Norrano.VeldeNo.Overclock.PowerManagement.PowerProtection;

namespace Norrano.VeldeNo.Overclock
{
    [Serializable]
    public class PowerProtectionControl : IPowerProtectionControl
    {
        #region Private Variable
        /// <summary>
        /// Backend chosen by the constructor. It stays null when the direct backend is unsupported
        /// and either the vendor is neither Intel nor AMD or the signature is zero.
        /// </summary>
        private PowerProtectionManagementBase m_powerProtectionManager = null;
        #endregion

        #region Constructor Function
        public PowerProtectionControl()
        {
            //detect processor type
            Norrano.Processor.ProcessorVendors processorManufacturer = Norrano.Processor.ProcessorVendors.INTEL;
            uint processorSignature = 0;

            //first we use power protection direct mangement
            m_powerProtectionManager = new PowerProtectionDirectManagement();
            // A supported direct backend ends selection here, so processor detection never runs.
            if (m_powerProtectionManager.IsSupported) return;
            else m_powerProtectionManager = null;

            Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorManufacturer, out processorSignature);

            // Any vendor other than Intel or AMD leaves the manager null, so IsSupport returns
            // false from then on.
            switch (processorManufacturer)
            {
                case Norrano.Processor.ProcessorVendors.INTEL:         //intel
                    InitIntelPowerProtectionManagementObject(processorSignature);
                    break;

                case Norrano.Processor.ProcessorVendors.AMD:           //amd
                    InitAmdPowerProtectionManagementObject(processorSignature);
                    break;
            }                    		
        }
        #endregion

        #region Interface Function
        /// <summary>
        /// Returns false when no backend was chosen. Otherwise it returns what the backend reports
        /// at the moment of the call, so support is checked afresh on each call and not cached.
        /// </summary>
        public Boolean IsSupport()
        {
            Boolean m_blSupport = false;
            if (null == m_powerProtectionManager) return m_blSupport;

            m_blSupport = m_powerProtectionManager.IsSupported;    //check feature is support
            return m_blSupport;
        }
        
        public void GetData(PowerProtectionTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            // The caller's list is emptied before the support check, so an unsupported feature
            // yields an empty list instead of stale entries. A null list is left untouched.
            if (null == pTunningConfigDatas) return;
            else if(pTunningConfigDatas.Count > 0) pTunningConfigDatas.Clear();

            if (!IsSupport()) return; //feature is not support

            m_powerProtectionManager.GetData(controlType, ref pTunningConfigDatas);
        }

        public void SetData(PowerProtectionTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (null == pSaveTunningConfigDatas) return;
            // A null or empty list returns before the support check, so the backend receives
            // nothing.
            if (0 == pSaveTunningConfigDatas.Count) return;

            if (!IsSupport()) return;//feature is not support          
            
            m_powerProtectionManager.SetData(controlType, pSaveTunningConfigDatas);
        }
        #endregion

        #region Private Function
        private bool InitIntelPowerProtectionManagementObject(uint processorSignature)
        {
            Boolean m_blResult = false;

            // A zero signature returns before any backend is created, leaving the manager null.
            if (0 == processorSignature) return m_blResult;

            IntelCodeNames codeName;
            IntelCPUParser.ToCodeName(processorSignature, out codeName);
            // Only the listed code names get the easy backend. Every other Intel code name,
            // matched by the default case, gets the direct backend.
            switch(codeName)
            {
                // (The desktop, refresh and stepping variants this list named are one code name each
                // in 035's IntelCodeNames.)
                case IntelCodeNames.IvyBridgeE:
                case IntelCodeNames.Haswell:
                case IntelCodeNames.HaswellE:
                case IntelCodeNames.Broadwell:
                case IntelCodeNames.Skylake:
                    m_powerProtectionManager = new EasyPowerProtectionManagement();
                    break;
                default:
                    m_powerProtectionManager = new PowerProtectionDirectManagement();
                    break;
            }
            return m_blResult;
        }

        private bool InitAmdPowerProtectionManagementObject(uint processorSignature)
        {
            Boolean m_blResult = false;

            AmdCodeNames codeName = AmdCodeNames.Unknown;
            AmdSocketTypes socketType = AmdSocketTypes.Unknown;

            // As on the Intel side, a zero signature leaves the manager null.
            if (0 == processorSignature) return m_blResult;

            AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);

            // Selection here goes by socket rather than code name. AM3, AM3Plus, AM4, FM2 and
            // FM2Plus get the easy backend, and any other socket, Unknown included, gets the
            // direct backend.
            switch (socketType)
            {
                case AmdSocketTypes.AM3:
                case AmdSocketTypes.AM3Plus:
                case AmdSocketTypes.AM4:
                case AmdSocketTypes.FM2:
                case AmdSocketTypes.FM2Plus:
                    m_powerProtectionManager = new EasyPowerProtectionManagement();                    
                    break;
                default:
                    m_powerProtectionManager = new PowerProtectionDirectManagement();
                    break;
            }

            m_blResult = (null != m_powerProtectionManager);
            if (m_blResult) return m_blResult;

            m_powerProtectionManager = new PowerProtectionDirectManagement();           //try to direct mode later check
            m_blResult = (null != m_powerProtectionManager);
            return m_blResult;
        }
        #endregion
    }
}
