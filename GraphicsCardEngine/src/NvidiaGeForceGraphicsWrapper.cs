using System;

using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Nvidia;
using Norrano.GraphicsCard.Nvidia;

namespace GraphicsCardEngine
{
    /// <summary>
    /// Serves one NvidiaGpu as Overclock/nv{i}; each setter raises Changed with the feature it set.
    /// </summary>
    internal class NvidiaGeForceGraphicsWrapper : MarshalByRefObject, INvidiaGeForceGraphicsWrapper
    {
        private readonly NvidiaGpu m_gpu;

        public NvidiaGeForceGraphicsWrapper(NvidiaGpu gpu)
        {
            m_gpu = gpu;
        }

        public event NvidiaGeForceConfigChangedEventHandler Changed;

        public GraphicsHardwareVendor Vendor { get { return m_gpu.Vendor; } }
        public string ProductName { get { return m_gpu.ProductName; } }
        public int AdapterIndex { get { return m_gpu.AdapterIndex; } }
        public int BusNumber { get { return m_gpu.BusNumber; } }
        public int DeviceNumber { get { return m_gpu.DeviceNumber; } }
        public int FunctionNumber { get { return m_gpu.FunctionNumber; } }
        public bool Supported { get { return m_gpu.Supported; } }
        public uint DeviceVendorId { get { return m_gpu.DeviceVendorId; } }
        public uint SubSystemId { get { return m_gpu.SubSystemId; } }
        public uint RevisionId { get { return m_gpu.RevisionId; } }
        public uint ExtDeviceId { get { return m_gpu.ExtDeviceId; } }
        public float FrequencyPrecision { get { return m_gpu.FrequencyPrecision; } }
        public float VoltagePrecision { get { return m_gpu.VoltagePrecision; } }
        public string DisplayName { get { return m_gpu.DisplayName; } }
        public int DisplayType { get { return m_gpu.DisplayType; } }
        public int DisplayOutputType { get { return m_gpu.DisplayOutputType; } }
        public int DisplayConnector { get { return m_gpu.DisplayConnector; } }
        public bool IsDisposed { get { return m_gpu.IsDisposed; } }
        public int SlotID { get { return m_gpu.SlotID; } }
        public bool SliSupported { get { return m_gpu.SliSupported; } }
        public bool SliEnabled { get { return m_gpu.SliEnabled; } }
        public bool SliMasterAdapter { get { return m_gpu.SliMasterAdapter; } }

        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo) { m_gpu.GetVideoBiosInfo(ref pVideoBiosInfo); }
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo) { m_gpu.GetClockInfo(ref pAdapterClockInfo); }
        public void SetClock(float engineClock, float memoryClock) { m_gpu.SetClock(engineClock, memoryClock); OnChanged(NvidiaTunningFeatures.EngineClock); }
        public void GetMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo) { m_gpu.GetMaximumCoreVoltageInfo(ref pPowerControlInfo); }
        public void SetMaximumCoreVoltage(float requestCoreVoltage) { m_gpu.SetMaximumCoreVoltage(requestCoreVoltage); OnChanged(NvidiaTunningFeatures.MaximumCoreVoltage); }
        public void GetMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo) { m_gpu.GetMinimumCoreVoltageInfo(ref pPowerControlInfo); }
        public void GetMinimumCoreVoltageOffset(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision) { m_gpu.GetMinimumCoreVoltageOffset(out pMinimumCoreVoltageOffset, out pVoltagePrecision); }
        public void SetMinimumCoreVoltage(float requestCoreVoltage) { m_gpu.SetMinimumCoreVoltage(requestCoreVoltage); OnChanged(NvidiaTunningFeatures.MinimumCoreVoltage); }
        public void GetVoltageStatus(ref float pCurrentVoltagemV) { m_gpu.GetVoltageStatus(ref pCurrentVoltagemV); }
        public void GetTemperature(ref float pCurrentTemperature) { m_gpu.GetTemperature(ref pCurrentTemperature); }
        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity) { m_gpu.GetCurrentActivity(ref pGraphicsPMActivity); }
        public void GetFanSpeed(ref float pFanSpeed) { m_gpu.GetFanSpeed(ref pFanSpeed); }
        public void GetFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting) { m_gpu.GetFanSpeedInfo(ref pCoolerSetting); }
        public void SetFanSpeed(float workloadPercetage) { m_gpu.SetFanSpeed(workloadPercetage); OnChanged(NvidiaTunningFeatures.FanSpeed); }
        public void SetFanSpeedToDefault() { m_gpu.SetFanSpeedToDefault(); OnChanged(NvidiaTunningFeatures.FanSpeed); }
        public bool IsPowerTargetSupport() { return m_gpu.IsPowerTargetSupport(); }
        public void GetPowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo) { m_gpu.GetPowerTarget(ref pPowerControlInfo); }
        public void SetPowerTarget(float powerValue) { m_gpu.SetPowerTarget(powerValue); OnChanged(NvidiaTunningFeatures.PowerTarget); }
        public bool IsThermalTargetSupport() { return m_gpu.IsThermalTargetSupport(); }
        public void GetThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo) { m_gpu.GetThermalTarget(ref pThermalControlInfo); }
        public void SetThermalTarget(float temperatureValue) { m_gpu.SetThermalTarget(temperatureValue); OnChanged(NvidiaTunningFeatures.ThermalTarget); }
        public void GetTitle(NvidiaTunningFeatures tunningFeature, ref string pDisplayText) { m_gpu.GetTitle(tunningFeature, ref pDisplayText); }
        public void GetThermalTargetTitle(bool bCentigrade, ref string pDisplayText) { m_gpu.GetThermalTargetTitle(bCentigrade, ref pDisplayText); }
        public void GetTitle(NvidiaHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText) { m_gpu.GetTitle(hardwareMonitorType, ref pDisplayText); }

        /// <summary>
        /// A subscriber that can no longer be reached (its client has gone) is dropped.
        /// </summary>
        private void OnChanged(NvidiaTunningFeatures feature)
        {
            NvidiaGeForceConfigChangedEventHandler changed = Changed;
            if (changed == null) return;

            NvidiaGeForceConfigChangedEventArgs e = new NvidiaGeForceConfigChangedEventArgs() { Feature = feature };
            foreach (NvidiaGeForceConfigChangedEventHandler handler in changed.GetInvocationList())
            {
                try { handler(this, e); }
                catch { Changed -= handler; }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
