/*
 * Gives callers a read-only view of the engine's Windows service by wrapping an
 * EngineServiceController created in the constructor. It also holds IPC and mutex settings whose
 * protected setters let a derived module such as EngineServiceProcessModule fill in its proxy URL,
 * channel and port names. When no service manager could be created, Name reports an empty string,
 * Status reports Stopped and IsEngineServiceInstall reports false.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;

using Norrano.Engine.ServiceProcess;

namespace Norrano.Engine
{
	[Serializable]
	public class EngineControlModule
	{
		protected EngineServiceController m_engineServiceManager = null;
		protected IpcChannel m_ipcClientChannel = null;

		public EngineControlModule()
		{
			this.IsEngineSupported = false;
			this.IsDisposed = false;

			this.ProxyPortName = "NorranoEngine";
			this.ProxyURL = String.Empty;

			this.ChannelGuid = Guid.Empty;
			this.ChannelName = String.Empty;
			this.PortName = String.Empty;

			this.IsSynchronizeByMutex = false;
			this.MutexName = String.Empty;

			// Runs last so the defaults above are already in place; any failure while building the
			// manager is swallowed and leaves it null.
			this.InitVeldeNoEngineServiceObject();
		}


		public bool IsEngineSupported
		{
			get;
			protected set;
		}


		public bool IsDisposed
		{
			get;
			protected set;
		}


		public string ProxyPortName
		{
			get;
			protected set;
		}


		public string ProxyURL
		{
			get;
			protected set;
		}


		public Guid ChannelGuid
		{
			get;
			protected set;
		}


		public string ChannelName
		{
			get;
			protected set;
		}


		public string PortName
		{
			get;
			protected set;
		}


		public bool IsSynchronizeByMutex
		{
			get;
			protected set;
		}


		public string MutexName
		{
			get;
			protected set;
		}


		public string Name
		{
			get
			{
				var name = string.Empty;

				if (this.m_engineServiceManager == null) return name;
				name = this.m_engineServiceManager.ServiceName;

				return name;
			}
		}


		public ServiceControllerStatus Status
		{
			get
			{
				if (this.m_engineServiceManager == null)
				{
					return ServiceControllerStatus.Stopped;
				}

				// A manager that exists but found no service keeps an empty name, and its Status
				// then throws ArgumentException instead of returning Stopped.
				return this.m_engineServiceManager.Status;
			}
		}


		public virtual bool IsEngineServiceInstall()
		{
			var isInstall = false;

			if (this.m_engineServiceManager == null) return isInstall;
			isInstall = this.m_engineServiceManager.IsInstall();

			return isInstall;
		}


		protected void InitVeldeNoEngineServiceObject()
		{
			if (this.m_engineServiceManager != null) return;

			try
			{
				this.m_engineServiceManager = new VeldeNoEngineServiceManagement();
			}
			catch
			{
			}
		}
	}
}
