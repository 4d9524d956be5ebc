using System.Collections.Generic;

using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// Base of every power manager and regulator: support, access kind, and reading/writing a
    /// list of tuning items. A platform manager (IntelPlatformVoltageRegulatorManagement, ...)
    /// only picks a regulator into m_powerRegulatorManager; support, Read and Write then go to
    /// it. A regulator sets IsSupported itself and overrides Read and Write.
    /// </summary>
    public abstract class PowerManagementBase
    {
        private bool m_isSupported;

        /// <summary>The regulator a platform manager picked; null when none fits the board.</summary>
        protected PowerManagementBase m_powerRegulatorManager;

        public virtual bool IsSupported
        {
            get
            {
                if (m_powerRegulatorManager != null)
                {
                    return m_powerRegulatorManager.IsSupported;
                }
                return m_isSupported;
            }
            protected set
            {
                m_isSupported = value;
            }
        }

        /// <summary>
        /// NotExist when nothing reaches a regulator; otherwise the picked regulator's access.
        /// A regulator that talks to the chips itself (SMBus through the driver) reports
        /// MsrAccess, whether or not it found its chips.
        /// </summary>
        public virtual PowerManagementAccess AccessType
        {
            get
            {
                if (m_powerRegulatorManager != null)
                {
                    return m_powerRegulatorManager.AccessType;
                }
                return PowerManagementAccess.NotExist;
            }
        }

        public virtual bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            if (m_powerRegulatorManager == null)
            {
                return false;
            }
            return m_powerRegulatorManager.Read(ref pCurrentTuningConfigDatas);
        }

        public virtual bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            if (m_powerRegulatorManager == null)
            {
                return false;
            }
            return m_powerRegulatorManager.Write(newSaveTuningConfigDatas);
        }
    }
}
