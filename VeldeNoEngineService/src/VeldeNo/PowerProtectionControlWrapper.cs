using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Overclock;

namespace VeldeNoEngineService
{
    /// <summary>
    /// VeldeNo/PowerProtection: 040's PowerProtectionControl behind the power protection contract.
    /// </summary>
    public class PowerProtectionControlWrapper : ChangedEventWrapper, IPowerProtectionControlWrapper
    {
        private PowerProtectionControl m_control = new PowerProtectionControl();

        public void Refresh()
        {
            m_control = new PowerProtectionControl();
        }

        public bool IsSupport()
        {
            return m_control.IsSupport();
        }

        public void GetData(PowerProtectionTypes protectionTypes, ref List<TuningConfigData> pTunningConfigDatas)
        {
            m_control.GetData(protectionTypes, ref pTunningConfigDatas);
        }

        public void SetData(PowerProtectionTypes protectionTypes, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            m_control.SetData(protectionTypes, ref pSaveTunningConfigDatas);
            OnChanged();
        }
    }
}
