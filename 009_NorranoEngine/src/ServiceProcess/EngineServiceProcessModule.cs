using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.ServiceProcess;

using Norrano.Engine.Remoting.ServiceProcess;

namespace Norrano.Engine.ServiceProcess
{
	[Serializable]
	public class EngineServiceProcessModule : EngineControlModule
	{
		private const string STR_MAIN_FEATURE_NAME = "ServiceProcess";
		private const string STR_SUB_FEATURE_NAME = "EngineServiceProcess";
		private EngineServiceProcess m_controlWrapper = null;


		public EngineServiceProcessModule() : base()
		{
			var mutexName = string.Empty;

			this.IsEngineSupported = false;

			this.ProxyURL = string.Format("ipc://{0}/{1}/{2}",
				this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

			mutexName = string.Format("{0}Mutex", this.ProxyPortName);

			this.ChannelGuid = Guid.NewGuid();
			this.ChannelName = string.Format("ipc{0}Channel.{1}",
				STR_SUB_FEATURE_NAME, this.ChannelGuid);
			this.PortName = string.Format("{0}Port.{1}",
				STR_SUB_FEATURE_NAME, this.ChannelGuid);

			this.MutexName = string.Format("{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);

			try
			{
				this.InitObjects(this.ProxyURL, this.ChannelName, this.PortName);
			}
			catch
			{
				this.IsEngineSupported = false;
			}
		}


		public void GetVersion(out Version pVeldeNoEngineServiceVersion)
		{
			pVeldeNoEngineServiceVersion = null;

			if (!IsEngineSupported) return;
			if (this.m_controlWrapper == null) return;

			this.m_controlWrapper.GetVersion(out pVeldeNoEngineServiceVersion);
		}


		private void InitObjects(string newProxyURL, string newChannelName, string newPortName)
		{
			var serverURL = string.Empty;
			var serverPortName = string.Empty;
			var clientChannelName = string.Empty;

			if (String.IsNullOrEmpty(newProxyURL) || String.IsNullOrWhiteSpace(newProxyURL)) return;
			if (String.IsNullOrEmpty(newChannelName) || String.IsNullOrWhiteSpace(newChannelName)) return;
			if (String.IsNullOrEmpty(newPortName) || String.IsNullOrWhiteSpace(newPortName)) return;

			try
			{
				serverURL = newProxyURL;
				clientChannelName = newChannelName;

				serverPortName = newPortName;

				// Check to initialize the local object.
				if (this.m_controlWrapper == null)
				{
					// Register the client channel.
					this.m_ipcClientChannel = ChannelServices.GetChannel(clientChannelName) as IpcChannel;
					if (this.m_ipcClientChannel == null)
					{
						/*
						 The port that is used to receive channel status and management information from the
						 server. If you do not specify a port name, one is automatically generated.
						*/
						var provider = new BinaryServerFormatterSinkProvider
						{
							TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low
						};

						var clientProvider = new BinaryClientFormatterSinkProvider();
						var properties = new Dictionary<string, string>();

						var authorizedGroup = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null)
							.Translate(typeof (NTAccount)) as NTAccount;

						/*
						 Use this property to authorize limited access to identities in the indicated security group.
						 The S-1-5-32-544 SID means BuiltinAdministratorsSid, the local Administrators group.
						*/
						properties.Add("authorizedGroup", authorizedGroup.Value);

						/*
						 Use this property to name the port of the channel. The port name is made unique by the
						 channel guid of this module.
						*/
						properties.Add("portName", serverPortName);

						/*
						 Use this property to grant access to the IPC channel. Contains true means an application can have
						 only one accessor connection to the IPC channel, and that is the one specified during channel creation;
						 false specifies multiple concurrent IPC connections are allowed (the default).
						*/
						properties.Add("exclusiveAddressUse", "false");

						/*
						 Use this property to bind the application to the IPC channel. Specifies the name of the channel to register.
						*/
						properties.Add("name", clientChannelName);

						this.m_ipcClientChannel = new IpcChannel(properties, clientProvider, provider);
						ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);
						if (RemotingConfiguration.IsWellKnownClientType(typeof (EngineServiceProcess)) == null)
						{
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof (EngineServiceProcess),
								serverURL));
						}
					}

					/*
					 Register the service that is going to be called remotely. Since the server is registering the WKSO in
					 Singleton mode, the client just uses the Activator to get an object or to create one.
					*/
					this.m_controlWrapper = (EngineServiceProcess)Activator.GetObject(typeof (EngineServiceProcess), serverURL);

					this.IsEngineSupported = true;
				}
			}
			catch
			{
				throw;
			}
		}
	}
}
