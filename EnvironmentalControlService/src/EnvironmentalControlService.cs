using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.ServiceProcess;

namespace EnvironmentalControlService
{
    /// <summary>
    /// Registers the IPC port the environment-control client modules connect to when this service
    /// is installed (NorranoECEngine) and publishes the server objects under EnvironmentControl/&lt;Sub&gt;.
    /// </summary>
    public class EnvironmentalControlService : ServiceBase
    {
        internal const string PortName = "NorranoECEngine";

        private IpcChannel m_channel;

        public EnvironmentalControlService()
        {
            this.ServiceName = "EnvironmentalControlService";
            // Suspend/resume reach the fan and monitor objects (048's HandlePowerEvent).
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

            // 048's server objects, not built until 045 lands (see the csproj):
            //EnvironmentControlServerObjects.Publish();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            //EnvironmentControlServerObjects.HandlePowerEvent(powerStatus);
            return base.OnPowerEvent(powerStatus);
        }

        protected override void OnStop()
        {
            ChannelServices.UnregisterChannel(m_channel);
        }
    }
}
