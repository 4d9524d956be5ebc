using System.Runtime.Remoting;
using System.ServiceProcess;

using Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Remoting.HardwareMonitor;
using Norrano.EnvironmentControl.Remoting.Mainboard;
using Norrano.EnvironmentControl.Remoting.PowerManagementProtocol;

namespace EnvironmentalControlService
{
    /// <summary>
    /// The environment-control server objects under the URIs the client modules use,
    /// EnvironmentControl/&lt;module name without "Module"&gt;. The fan control and the hardware
    /// monitor are published as instances, so that suspend/resume can reach them; the others are
    /// Singletons made on the first call. The VeldeNo engine service publishes them too: the
    /// modules fall back to its port when this service isn't installed, and 009's board
    /// verification module always uses it. EnvironmentControl/SystemAlertDataConfigStream has no
    /// object: the store its contract forwards to (SystemAlertDataConfigStream) is obsolete as an
    /// error in 046 and 052, and no part uses 009's SystemAlertDataConfigStreamModule.
    /// </summary>
    public static class EnvironmentControlServerObjects
    {
        private static FanControlWrapper m_fanControl;
        private static HardwareMonitorControlWrapper m_hardwareMonitor;

        public static void Publish()
        {
            m_fanControl = new FanControlWrapper();
            RemotingServices.Marshal(m_fanControl, "EnvironmentControl/FanControl");
            m_hardwareMonitor = new HardwareMonitorControlWrapper();
            RemotingServices.Marshal(m_hardwareMonitor, "EnvironmentControl/HardwareMonitor");

            Register(typeof(SmartGuardianFanControlWrapper), "SmartGuardianFanControl");
            Register(typeof(SmartGuardianFanControlCoordinateSystemWrapper), "SmartGuardianFanControlCoordinateSystem");
            Register(typeof(FanSwitchControlWrapper), "FanSwitchControl");
            Register(typeof(SmartFanEmbeddedControlSwitchWrapper), "SmartFanEmbeddedControlSwitch");
            Register(typeof(SmartFanExternalDeviceTemperatureWrapper), "SmartFanExternalDeviceTemperature");
            Register(typeof(HighAmperageFanHeaderManagementWrapper), "HighAmperageFanHeaderManagement");
            Register(typeof(AutoFanStopManagementWrapper), "AutoFanStopManagement");
            Register(typeof(SystemInfoControlWrapper), "SystemInfo");
            Register(typeof(PowerSupplyManagementWrapper), "PowerSupplyManagement");
            Register(typeof(MotherboardVerificationWrapper), "MotherboardVerification");
        }

        /// <summary>
        /// Suspend releases the fan and monitor managers, resume makes them again.
        /// </summary>
        public static void HandlePowerEvent(PowerBroadcastStatus powerStatus)
        {
            if (powerStatus != PowerBroadcastStatus.Suspend && powerStatus != PowerBroadcastStatus.ResumeSuspend) return;

            bool bResumeSuspend = powerStatus == PowerBroadcastStatus.ResumeSuspend;
            if (m_fanControl != null) m_fanControl.HandlePowerEvent(bResumeSuspend);
            if (m_hardwareMonitor != null) m_hardwareMonitor.HandlePowerEvent(bResumeSuspend);
        }

        private static void Register(System.Type type, string subFeatureName)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(type, "EnvironmentControl/" + subFeatureName, WellKnownObjectMode.Singleton);
        }
    }
}
