using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.ServiceProcess;

using Norrano.Engine.Remoting.ServiceProcess;

namespace VeldeNoEngineService
{
    /// <summary>
    /// Registers the IPC port the engine's client modules connect to (NorranoEngine) and publishes
    /// the server objects, in Singleton mode, under the URIs they use: ServiceProcess/EngineServiceProcess
    /// and VeldeNo/{QuickBoost, OverclockBasic, OverclockAdvanced, MemoryTiming, PowerProtection};
    /// and the environment-control objects (EnvironmentControl/&lt;Sub&gt;), which the client modules
    /// reach on this port when EnvironmentalControlService isn't installed (009's board
    /// verification module always does).
    /// </summary>
    public class VeldeNoEngineService : ServiceBase
    {
        internal const string PortName = "NorranoEngine";

        private IpcChannel m_channel;

        public VeldeNoEngineService()
        {
            this.ServiceName = "VeldeNoEngineService";
            // Suspend/resume reach the environment-control fan and monitor objects.
            this.CanHandlePowerEvent = true;
        }

        protected override void OnStart(string[] args)
        {
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // The client modules subscribe to the objects' events with their event proxies.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

            IDictionary properties = new Hashtable();
            properties["portName"] = PortName;
            properties["exclusiveAddressUse"] = false;
            // The service runs as LocalSystem; the clients run in the users' sessions.
            properties["authorizedGroup"] = new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)).Value;

            m_channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
            ChannelServices.RegisterChannel(m_channel, false);

            RemotingConfiguration.RegisterWellKnownServiceType(typeof(EngineServiceProcess), "ServiceProcess/EngineServiceProcess", WellKnownObjectMode.Singleton);
            // The VeldeNo objects wrap 040's controls:
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(QuickBoostControlWrapper), "VeldeNo/QuickBoost", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(OverclockBasicControlWrapper), "VeldeNo/OverclockBasic", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(OverclockAdvancedControlWrapper), "VeldeNo/OverclockAdvanced", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(MemoryTimingControlWrapper), "VeldeNo/MemoryTiming", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(PowerProtectionControlWrapper), "VeldeNo/PowerProtection", WellKnownObjectMode.Singleton);
            // The environment-control objects (048's), the list EnvironmentalControlService publishes:
            EnvironmentalControlService.EnvironmentControlServerObjects.Publish();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            EnvironmentalControlService.EnvironmentControlServerObjects.HandlePowerEvent(powerStatus);
            return base.OnPowerEvent(powerStatus);
        }

        protected override void OnStop()
        {
            ChannelServices.UnregisterChannel(m_channel);
        }
    }
}
