using System;
using System.Collections.Generic;

using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;

namespace GraphicsCardEngine
{
    /// <summary>
    /// Serves one AmdRadeonGpu as Overclock/amd{i}; each setter raises Changed with the feature it set.
    /// </summary>
    internal class AmdRadeonGraphicsWrapper : MarshalByRefObject, IAmdRadeonGraphicsWrapper
    {
        private readonly AmdRadeonGpu m_gpu;

        public AmdRadeonGraphicsWrapper(AmdRadeonGpu gpu)
        {
            m_gpu = gpu;
        }

        public event AmdRadeonConfigChangedEventHandler Changed;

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
        public int AdapterID { get { return m_gpu.AdapterID; } }
        public bool CrossfireXSupported { get { return m_gpu.CrossfireXSupported; } }
        public bool CrossfireXEnabled { get { return m_gpu.CrossfireXEnabled; } }
        public bool CrossfireXMasterAdapter { get { return m_gpu.CrossfireXMasterAdapter; } }
        public bool OverdriveSupported { get { return m_gpu.OverdriveSupported; } }
        public bool OverdriveEnabled { get { return m_gpu.OverdriveEnabled; } }
        public int OverdriveVersion { get { return m_gpu.OverdriveVersion; } }

        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo pVideoBiosInfo) { m_gpu.GetVideoBiosInfo(ref pVideoBiosInfo); }
        public void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo) { m_gpu.GetClockInfo(ref pAdapterClockInfo); }
        public void SetClock(float engineClock, float memoryClock) { m_gpu.SetClock(engineClock, memoryClock); OnChanged(AmdRadeonTunningFeatures.EngineClock); }
        public bool IsPowerControlSupported() { return m_gpu.IsPowerControlSupported(); }
        public void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo) { m_gpu.GetPowerControlInfo(ref pPowerControlInfo); }
        public void SetPowerControl(float newValue) { m_gpu.SetPowerControl(newValue); OnChanged(AmdRadeonTunningFeatures.PowerTarget); }
        public void GetTemperature(ref float pCurrentTemperature) { m_gpu.GetTemperature(ref pCurrentTemperature); }
        public void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity) { m_gpu.GetCurrentActivity(ref pGraphicsPMActivity); }
        public void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo) { m_gpu.GetFanSpeedInfo(ref pFanSpeedInfo); }
        public void GetFanSpeed(ref float pFanSpeed, ref bool pbFanCtrlFlagUserDefinedSpeed, bool bSpeedTypeRpm) { m_gpu.GetFanSpeed(ref pFanSpeed, ref pbFanCtrlFlagUserDefinedSpeed, bSpeedTypeRpm); }
        public void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType) { m_gpu.GetFanSpeed(ref pFanSpeed, ref pFanSpeedType); }
        public void SetFanSpeed(float workloadPercetage) { m_gpu.SetFanSpeed(workloadPercetage); OnChanged(AmdRadeonTunningFeatures.FanSpeed); }
        public void SetFanSpeedToDefault() { m_gpu.SetFanSpeedToDefault(); OnChanged(AmdRadeonTunningFeatures.FanSpeed); }
        public void GetAdaptLink(ref List<int> pAdaptLinkTable) { m_gpu.GetAdaptLink(ref pAdaptLinkTable); }
        public void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref string pDisplayText) { m_gpu.GetTitle(tunningFeature, ref pDisplayText); }
        public void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref string pDisplayText) { m_gpu.GetTitle(hardwareMonitorType, ref pDisplayText); }

        /// <summary>
        /// A subscriber that can no longer be reached (its client has gone) is dropped.
        /// </summary>
        private void OnChanged(AmdRadeonTunningFeatures feature)
        {
            AmdRadeonConfigChangedEventHandler changed = Changed;
            if (changed == null) return;

            AmdRadeonConfigChangedEventArgs e = new AmdRadeonConfigChangedEventArgs() { Feature = feature };
            foreach (AmdRadeonConfigChangedEventHandler handler in changed.GetInvocationList())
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
