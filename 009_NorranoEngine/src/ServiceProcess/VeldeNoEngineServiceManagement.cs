/*
 * Points the plain EngineServiceController at the engine's Windows service when GetInstallEngine
 * reports it installed.
 */
using System;
using System.ServiceProcess;

namespace Norrano.Engine.ServiceProcess
{
	/// <summary>
	/// Manages services that can be paused, or send commands.
	/// </summary>
	[Serializable]
	public class VeldeNoEngineServiceManagement : EngineServiceController
	{
		public VeldeNoEngineServiceManagement() : base()
		{
			var currentInstalledEngineTypes = EngineServiceProcessTypes.Unknown;
			var targetServiceName = string.Empty;

			EngineServiceProcessAgent.GetInstallEngine(out currentInstalledEngineTypes);
			if (!currentInstalledEngineTypes.HasFlag(EngineServiceProcessTypes.VeldeNo)) return;

			EngineServiceProcessAgent.GetServiceName(EngineServiceProcessTypes.VeldeNo, out targetServiceName);
			if (String.IsNullOrEmpty(targetServiceName) || String.IsNullOrWhiteSpace(targetServiceName)) return;
			// No separate CheckInstall here, since GetInstallEngine already used the same
			// installed-services lookup; on an earlier return the name stays empty and Status and
			// Start throw.
			ServiceName = targetServiceName;
		}
	}
}
