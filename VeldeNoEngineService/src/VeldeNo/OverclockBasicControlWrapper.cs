using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Overclock;

namespace VeldeNoEngineService
{
    /// <summary>
    /// VeldeNo/OverclockBasic: 040's OverclockBasicControl (ratios, base clock, memory ratio,
    /// voltages, power limit) behind the basic overclock contract.
    /// </summary>
    public class OverclockBasicControlWrapper : ChangedEventWrapper, IOverclockBasicControlWrapper
    {
        private OverclockBasicControl m_control = new OverclockBasicControl();

        public bool IsSupported { get { return m_control.IsSupported; } }

        public bool IsIccReadOnly { get { return m_control.IsIccReadOnly; } }

        public void Refresh()
        {
            m_control = new OverclockBasicControl();
        }

        public void GetProcessorUncoreRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
        {
            m_control.GetProcessorUncoreRatio(ref pRatioValue, ref pRatioRange);
        }

        public void SetProcessorUncoreRatio(uint ratioValue)
        {
            m_control.SetProcessorUncoreRatio(ratioValue);
            OnChanged();
        }

        public void GetProcessorRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
        {
            m_control.GetProcessorRatio(ref pRatioValue, ref pRatioRange);
        }

        public void SetProcessorRatio(uint ratioValue, out bool bRebootSystem)
        {
            m_control.SetProcessorRatio(ratioValue, out bRebootSystem);
            OnChanged();
        }

        public void GetProcessorBaseClock(out TuningConfigData pBclkConfigData)
        {
            m_control.GetProcessorBaseClock(out pBclkConfigData);
        }

        public void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem)
        {
            m_control.SetProcessorBaseClock(bclkConfigData, out bRebootSystem);
            OnChanged();
        }

        public void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem)
        {
            m_control.SetProcessorBaseClock(newClockFrequency, out bRebootSystem);
            OnChanged();
        }

        public void GetMemoryRatio(out TuningConfigData pMemoryConfigData)
        {
            m_control.GetMemoryRatio(out pMemoryConfigData);
        }

        public void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem)
        {
            m_control.SetMemoryRatio(memoryConfigData, out bRebootSystem);
            OnChanged();
        }

        public void GetVoltageConfig(ref List<TuningConfigData> pTuningConfigDatas)
        {
            m_control.GetVoltageConfig(ref pTuningConfigDatas);
        }

        public void SetVoltageConfig(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            m_control.SetVoltageConfig(ref pSaveTunningConfigDatas);
            OnChanged();
        }

        public void GetProcessorPowerLimit(out TuningConfigData pPowerLimitConfigData)
        {
            m_control.GetProcessorPowerLimit(out pPowerLimitConfigData);
        }

        public void SetProcessorPowerLimit(SaveTunningConfigData powerLimitConfigData)
        {
            m_control.SetProcessorPowerLimit(powerLimitConfigData);
            OnChanged();
        }
    }
}
