/*
 * Wraps a WmiUsbVoltageRegulator, reads its support state on every access and forwards Read and
 * Write to it only while it reports support. Write also rejects an empty list before any check,
 * and in both refusal cases returns false without calling the regulator.
 */
using Norrano.VeldeNo.Common;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.WMI
{
    public class WmiUsbVoltageRegulatorManagement : PowerManagementBase
    {
        private PowerRegulatorWmiAcpiBase m_powerRegulatorWmiAcpiManager = null;

        public WmiUsbVoltageRegulatorManagement()
            : base()
        {
            m_powerRegulatorWmiAcpiManager = new WmiUsbVoltageRegulator();
        }

        /// <summary>
        /// False when no regulator was created; otherwise the regulator's own flag, read again on
        /// every access.
        /// </summary>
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
