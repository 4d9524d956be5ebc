using System.Collections.Generic;

using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.PowerManagement.Protections.WMI
{
    /// <summary>
    /// The board's fault protections through the BIOS (WmiFaultProtection).
    /// </summary>
    public class WmiFaultProtectionManagement : PowerManagementBase
    {
        protected PowerRegulatorWmiAcpiBase m_powerRegulatorWmiAcpiManager = null;

        public WmiFaultProtectionManagement()
            : base()
        {
            m_powerRegulatorWmiAcpiManager = new WmiFaultProtection();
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
            if (!IsSupported)
            { return false; }
            return m_powerRegulatorWmiAcpiManager.Read(ref pCurrentTuningConfigDatas);
        }

        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            if (newSaveTuningConfigDatas.Count == 0 || !IsSupported)
            { return false; }
            return m_powerRegulatorWmiAcpiManager.Write(newSaveTuningConfigDatas);
        }
    }
}
