/*
 * Wraps a WmiVoltageRegulator, reads its support state on every access and forwards Read and Write
 * to it only while it reports support.
 */
using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.WMI
{
    public class WmiVoltageRegulatorManagement : PowerManagementBase
    {
        private PowerRegulatorWmiAcpiBase m_powerRegulatorWmiAcpiManager = null;

        public WmiVoltageRegulatorManagement()
            : base()
        {
            m_powerRegulatorWmiAcpiManager = new WmiVoltageRegulator();
        }

        public override bool IsSupported
        {
            get
            {
                if (m_powerRegulatorWmiAcpiManager == null)
                { return false; }

                return m_powerRegulatorWmiAcpiManager.IsSupported;
            }
        }

        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bResult = false;
            if (!IsSupported)
            { return bResult; }

            // The caller's list goes by reference, so the regulator fills it directly.
            bResult = m_powerRegulatorWmiAcpiManager.Read(ref pCurrentTuningConfigDatas);

            return bResult;
        }

        /// <summary>
        /// An empty list returns false before the support check, so the regulator is never called
        /// with it.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bResult = false;

            if (newSaveTuningConfigDatas.Count == 0)
            { return bResult; }

            if (!IsSupported)
            { return bResult; }

            bResult = m_powerRegulatorWmiAcpiManager.Write(newSaveTuningConfigDatas);

            return bResult;
        }
    }
}
