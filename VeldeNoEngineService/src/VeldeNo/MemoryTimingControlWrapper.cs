using System.Collections.Generic;

using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory;

namespace VeldeNoEngineService
{
    /// <summary>
    /// VeldeNo/MemoryTiming: 040's MemoryTimingControl behind the memory timing contract.
    /// </summary>
    public class MemoryTimingControlWrapper : ChangedEventWrapper, IMemoryTimingControlWrapper
    {
        private readonly MemoryTimingControl m_control = new MemoryTimingControl();

        public bool IsSupported { get { return m_control.IsSupported; } }

        public void GetConfig(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            m_control.GetConfig(ref pMemoryTimingConfigDatas);
        }

        public void SetConfig(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            m_control.SetConfig(ref pMemoryTimingConfigDatas);
            OnChanged();
        }
    }
}
