/*
 * Sets up a monitoring controller for the engine's service, only when that service is detected and
 * found among installed services.
 */
using System;

namespace Norrano.Engine.ServiceProcess
{
	[Serializable]
	public class VeldeNoEngineServiceAsynchronizeManagement : EngineServiceAsynchronizeController
	{
		public VeldeNoEngineServiceAsynchronizeManagement() : base()
		{
			var currentInstalledEngineTypes = EngineServiceProcessTypes.Unknown;
			var targetServiceName = string.Empty;

			EngineServiceProcessAgent.GetInstallEngine(out currentInstalledEngineTypes);
			if (!currentInstalledEngineTypes.HasFlag(EngineServiceProcessTypes.VeldeNo)) return;

			EngineServiceProcessAgent.GetServiceName(EngineServiceProcessTypes.VeldeNo, out targetServiceName);
			if (String.IsNullOrEmpty(targetServiceName) || String.IsNullOrWhiteSpace(targetServiceName)) return;
			if (!this.CheckInstall(targetServiceName)) return;
			// Setting ServiceName creates the ServiceController and starts the monitor; on any
			// earlier return the name stays empty and no monitor runs.
			ServiceName = targetServiceName;
		}
	}
}
