using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;

namespace VeldeNoEngineService
{
    /// <summary>
    /// VeldeNo/OverclockAdvanced: 040's OverclockAdvancedControl (tuning groups, and the Ex writes
    /// of one mixed list or of the lists with the uncore group) behind both advanced contracts.
    /// </summary>
    public class OverclockAdvancedControlWrapper : ChangedEventWrapper, IOverclockAdvancedControlWrapper, IOverclockAdvancedControlWrapperEx
    {
        private OverclockAdvancedControl m_control = new OverclockAdvancedControl();

        public bool IsSupported { get { return m_control.IsSupported; } }

        public bool IsIccReadOnly { get { return m_control.IsIccReadOnly; } }

        public void Refresh()
        {
            m_control = new OverclockAdvancedControl();
        }

        public void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            m_control.GetData(controlType, ref pTunningConfigDatas);
        }

        public void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            m_control.SetData(controlType, ref pSaveTunningConfigDatas, out bRebootSystem);
            OnChanged();
        }

        public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, out bool bRebootSystem)
        {
            m_control.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, out bRebootSystem);
            OnChanged();
        }

        public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas,
            ref List<SaveTunningConfigData> pPowerConfigDatas, out bool bRebootSystem)
        {
            m_control.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, out bRebootSystem);
            OnChanged();
        }

        public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            m_control.SetData(ref pSaveTunningConfigDatas, out bRebootSystem);
            OnChanged();
        }

        public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas,
            ref List<SaveTunningConfigData> pPowerConfigDatas, ref List<SaveTunningConfigData> pUncoreConfigDatas, out bool bRebootSystem)
        {
            m_control.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas, out bRebootSystem);
            OnChanged();
        }
    }
}
