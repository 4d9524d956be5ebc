/*
 * Gives local callers access to the external-device temperature feature of a fan-control engine
 * that runs in another process, reached over a .NET Remoting IPC channel. The constructor builds
 * the proxy URL, the channel, port and mutex names, and then calls InitObjects. InitObjects
 * registers or reuses the IPC channel and obtains a remote proxy for
 * ISmartFanExternalDeviceTemperature. IsSupported, TemperatureInputCount and Write forward to that
 * proxy, and return false, 0 or false while it is null.
 */
namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    #region [.NET Reference]

    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Security.Principal;
    using System.Threading;
    using System.Runtime.Remoting.Channels.Ipc;

	#endregion

	#region [Norrano EnvironmentControl Reference]

	using Norrano.EnvironmentControl.Common;
	using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
	using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;

	#endregion

	#region [Norrano Framwork Reference]


	#endregion

	public class SmartFanExternalDeviceTemperatureModule : EnvironmentControlBaseModule, ISmartFanExternalDeviceTemperature, IDisposable
	{
		#region [Constructor-Destructor]

		/// <summary>
		/// Initiailizes a new instance of the <see cref="SmartFanExternalDeviceTemperatureModule" /> class.
		/// </summary>
		public SmartFanExternalDeviceTemperatureModule() 
		{
			string sEngineMutexName = string.Empty;

			IsEngineSupported = false;
			ProxyURL = string.Format(@"ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
			sEngineMutexName = string.Format(@"{0}Mutex", ProxyPortName);
			ChannelGuid = Guid.NewGuid();
			// The channel name is the same for every instance, so InitObjects can find a channel
			// already registered in this AppDomain. The port name carries a fresh GUID, so each
			// newly created channel listens on its own port.
			ChannelName = string.Format(@"ipc{0}Channel", STR_SUB_FEATURE_NAME);
			PortName = string.Format(@"{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
			MutexName = string.Format(@"{0}.{1}", sEngineMutexName, STR_SUB_FEATURE_NAME);

            // A failure during remoting setup is swallowed here. m_controlWrapper then stays null,
            // and every member below returns its not-supported default instead of throwing.
            try
            {
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }

		/// <summary>
		/// Finalizes an instance of the <see cref="SmartFanExternalDeviceTemperatureModule" /> class.
		/// </summary>
		~SmartFanExternalDeviceTemperatureModule() 
		{
			// Runs only when Dispose was never called. Passing false skips ReleaseObjectResources,
			// so the finalizer only marks the instance disposed.
			Dispose(false);
		}

		#endregion

		#region [Constant Defination]

		private const string STR_MAIN_FEATURE_NAME = @"EnvironmentControl";

		private const string STR_SUB_FEATURE_NAME = @"SmartFanExternalDeviceTemperature";

		#endregion

		#region [Private Variable]

		/// <summary>
		/// Transparent remoting proxy for the engine object. It is null when setup failed, which
		/// every public member checks before forwarding.
		/// </summary>
		private ISmartFanExternalDeviceTemperature m_controlWrapper = null;

		#endregion


        #region [Public Property]
        public bool IsSupported
        {
            get
            {
                if (null == m_controlWrapper)
                {
                    return false;
                }

                // Unlike the null case, a remoting failure here, such as an unreachable engine
                // process, propagates to the caller because nothing catches it.
                return m_controlWrapper.IsSupported;
            }
        }

        public int TemperatureInputCount
        {
            get
            {
                if (null == m_controlWrapper)
                {
                    return 0;
                }

                return m_controlWrapper.TemperatureInputCount;
            }
        }
        #endregion

        #region [Public Function]

        public bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas)
        {
            bool bIsSucess = false;

            if (null == m_controlWrapper)
            {
                return bIsSucess;
            }

            bIsSucess = m_controlWrapper.Write(newTemperatureInputDatas);

            return bIsSucess;
        }


		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize keeps the finalizer from running again after an explicit Dispose.
			GC.SuppressFinalize(this);
		}
			
		protected virtual void Dispose(bool disposing)
		{
			// IsDisposed turns repeated Dispose calls into no-ops.
			if (!IsDisposed)
			{
				if (disposing)
				{
					ReleaseObjectResources();
				}

				IsDisposed = true;
			}
		}

		#endregion
		#region [Private Function]
		
		private void InitObjects()
		{
			try
			{	
				string sProxyServiceName = ProxyURL;
				string sPortName;
				string sChannelName = ChannelName;
				sPortName = PortName;

				if (null == m_controlWrapper)
				{
					// Reuses a channel of the same name if this AppDomain already has one, because
					// RegisterChannel rejects a second channel with a name already in use.
					m_ipcClientChannel = ChannelServices.GetChannel(sChannelName) as IpcChannel;
					if (null == m_ipcClientChannel)
					{
						BinaryServerFormatterSinkProvider pBinaryServerFormatterSinkProvider;
						pBinaryServerFormatterSinkProvider = new BinaryServerFormatterSinkProvider();
						// Full filter level lets this channel deserialize object references and
						// delegates that arrive from the other process.
						pBinaryServerFormatterSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

						BinaryClientFormatterSinkProvider pBinaryClientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();
						System.Collections.Generic.Dictionary<string, string> channelProps = new System.Collections.Generic.Dictionary<string, string>();

						// Resolving the built-in Administrators SID yields that group's local
						// account name on any system language. authorizedGroup then limits
						// connections to this channel's port to members of that group.
						NTAccount pntAccount = (new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null)).Translate(typeof(NTAccount)) as NTAccount;
						channelProps.Add("authorizedGroup", pntAccount.Value);
						channelProps.Add("portName", sPortName);
						channelProps.Add("exclusiveAddressUse", "false");
						channelProps.Add("name", sChannelName);
						m_ipcClientChannel = new IpcChannel(channelProps, pBinaryClientFormatterSinkProvider, pBinaryServerFormatterSinkProvider);
						ChannelServices.RegisterChannel(m_ipcClientChannel, false);

						// IsWellKnownClientType returns null until the interface has been
						// registered, so the client type entry is added only once per AppDomain.
						object objTest = RemotingConfiguration.IsWellKnownClientType(typeof(ISmartFanExternalDeviceTemperature));
						if (null == objTest)
						{
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISmartFanExternalDeviceTemperature), sProxyServiceName));
						}
					}

					// Activator.GetObject only builds a proxy for the URL and does not contact the
					// engine. IsEngineSupported therefore becomes true even when the engine is not
					// running, and the first real call fails instead.
					m_controlWrapper = (ISmartFanExternalDeviceTemperature)Activator.GetObject(typeof(ISmartFanExternalDeviceTemperature), sProxyServiceName);
					IsEngineSupported = true;

					InitEventProxy();
				}
			}
			catch
			{
				throw;
			}
		}
		
		private void ReleaseObjectResources()
		{
			try
			{
				// Each step has its own catch, so a failure in the first step does not stop the
				// channel from being unregistered, and no error escapes Dispose.
				ReleaseEventProxy();
			}
			catch (Exception)
			{

			}

			try
			{
				if (m_ipcClientChannel != null)
				{
					ChannelServices.UnregisterChannel(m_ipcClientChannel);
					m_ipcClientChannel = null;
				}
			}
			catch (Exception)
			{

			}
		}
		
		private void InitEventProxy()
		{
		}

		private void ReleaseEventProxy()
		{
        }
        #endregion
    }
}
