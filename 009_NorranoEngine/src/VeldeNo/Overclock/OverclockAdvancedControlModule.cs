/*
 * Exposes advanced overclocking data and settings from a remote object over .NET Remoting IPC. The
 * setup follows the memory timing module: a per-instance channel name and port from a new Guid, a
 * shared mutex name, and a remote Changed event relayed through an event proxy. InitObjects
 * obtains two proxies for one URL, one typed as the base wrapper interface and one as the extended
 * interface. Refresh, GetData and the SetData overloads each take the named mutex, forward the
 * call to one of those proxies, and release the mutex in finally. Dispose undoes the event wiring
 * and the channel registration.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.EventProxy;

namespace Norrano.Engine.VeldeNo.Overclock
{
	[Serializable]
	public class OverclockAdvancedControlModule : EngineControlModule, IOverclockAdvancedControlWrapper, IOverclockAdvancedControl, IOverclockAdvancedControlEventHandler, IOverclockAdvancedControlWrapperEx, IOverclockAdvancedControlEx, IDisposable
	{
		#region Constant/Readonly

		const string STR_MAIN_FEATURE_NAME = "VeldeNo";
		const string STR_SUB_FEATURE_NAME = "OverclockAdvanced";

		#endregion

		#region Fields

		/// <summary>
		/// Null here means initialization did not reach Activator.GetObject; all public members
		/// test this field before doing anything.
		/// </summary>
		IOverclockAdvancedControlWrapper m_controlWrapper;
		/// <summary>
		/// Second proxy to the same well-known URL, typed as the extended interface; the
		/// single-list and six-list SetData overloads use it.
		/// </summary>
		IOverclockAdvancedControlWrapperEx m_controlWrapperEx;
		/// <summary>
		/// Relay object that connects the remote Changed event to OnChanged.
		/// </summary>
		OverclockAdvancedControlWrapperEventProxy m_eventProxyHandler;

		#endregion

		#region Constructor

		public OverclockAdvancedControlModule()
		{
			string strMutexName = string.Empty;

			this.IsEngineSupported = false;

			this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

			strMutexName = string.Format("{0}Mutex", this.ProxyPortName);

			// The Guid makes the channel name and port unique per instance, e.g.
			// "OverclockAdvancedPort.<guid>".
			this.ChannelGuid = Guid.NewGuid();

			this.ChannelName = string.Format("ipc{0}Channel.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
			this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
			// The mutex differs from the memory timing module's only by its suffix, so the two
			// features lock independently while instances of this feature share one lock.
			this.MutexName = string.Format("{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME);

			// A failure anywhere in setup leaves IsEngineSupported false rather than letting
			// construction throw.
			try
			{
				this.InitObjects();
			}
			catch
			{
				this.IsEngineSupported = false;
			}
		}

		~OverclockAdvancedControlModule()
		{
			this.Dispose(false);
		}

		#endregion

		#region IOverclockAdvancedControlEventHandler - Events

		public event EventHandler Changed;

		#endregion

		#region EngineControlModule - Methods

		/// <summary>
		/// Unlike the data methods, Refresh discards any exception from locking or from the remote
		/// call, so the caller gets no error; the mutex is still released in finally.
		/// </summary>
		public void Refresh()
		{
			bool bCreatedNew = false;
			Mutex hMutex = null;

			if (m_controlWrapper == null)
				return;

			try
			{
				// A newly created mutex is already owned because initiallyOwned is true; an
				// existing one grants no ownership, so WaitOne is needed to wait for the holder.
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapper.Refresh();
			}
			catch
			{
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		#endregion

		#region IOverclockAdvancedControlEx - Attributes

		public bool IsSupported
		{
			get
			{
				bool result = false;

				if (m_controlWrapper == null)
					return result;

				// The proxy only reaches the server on this read, so a connection failure or
				// remote exception is reported as false rather than thrown.
				try
				{
					result = m_controlWrapper.IsSupported;
				}
				catch
				{
					result = false;
				}

				return result;
			}
		}

		/// <summary>
		/// Same pattern as IsSupported: false when there is no proxy or when the remote read
		/// throws.
		/// </summary>
		public bool IsIccReadOnly
		{
			get
			{
				bool result = false;

				if (m_controlWrapper == null)
					return result;

				try
				{
					result = m_controlWrapper.IsIccReadOnly;
				}
				catch
				{
					result = false;
				}

				return result;
			}
		}

		#endregion

		#region IOverclockAdvancedControlEx - Methods

		/// <summary>
		/// controlType is forwarded unchanged, and the caller's list is passed by ref so the remote
		/// wrapper can fill or replace it; errors propagate after the lock is released.
		/// </summary>
		public void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapper.GetData(controlType, ref pTunningConfigDatas);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		public void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			// Assigned before the null check so a module without a proxy returns false; otherwise
			// the remote wrapper's value replaces it.
			bRebootSystem = false;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapper.SetData(controlType, ref pSaveTunningConfigDatas, out bRebootSystem);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		
		/// <summary>
		/// Sends one list per category in a single remote call under one lock hold; each list is by
		/// ref and may come back changed.
		/// </summary>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, out bool bRebootSystem)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			bRebootSystem = false;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapper.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, out bRebootSystem);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Adds a power list to the four-list form and still goes through m_controlWrapper.
		/// </summary>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigDatas, out bool bRebootSystem)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			bRebootSystem = false;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapper.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, out bRebootSystem);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Routed to the extended-interface proxy rather than the base one.
		/// </summary>
		public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			bRebootSystem = false;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapperEx.SetData(ref pSaveTunningConfigDatas, out bRebootSystem);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}


		/// <summary>
		/// Adds an uncore list to the five-list form and, like the single-list overload, goes
		/// through m_controlWrapperEx.
		/// </summary>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigDatas, ref List<SaveTunningConfigData> pUncoreConfigDatas, out bool bRebootSystem)
		{
			bool bCreatedNew = false;

			Mutex hMutex = null;

			bRebootSystem = false;

			if (m_controlWrapper == null)
				return;

			try
			{
				hMutex = new Mutex(true, MutexName, out bCreatedNew);

				if (!bCreatedNew)
				{
					hMutex.WaitOne();
				}

				m_controlWrapperEx.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas, out bRebootSystem);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (hMutex != null)
					hMutex.ReleaseMutex();
			}
		}

		#endregion

		#region IDisposable - Methods

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes every later Dispose call do nothing; only the explicit path
			// unregisters the channel and events.
			if (!this.IsDisposed)
			{
				if (disposing)
				{
					this.ReleaseObjectResources();
				}

				this.IsDisposed = true;
			}
		}

		#endregion

		#region IOverclockAdvancedControlEventHandler Methods

		/// <summary>
		/// Passes sender and e on unchanged, and does nothing when there are no subscribers.
		/// </summary>
		protected void OnChanged(object sender, EventArgs e)
		{
			if (this.Changed == null)
				return;

			this.Changed(sender, e);
		}

		#endregion

		#region Private Methods for Resources Release

		private void InitObjects()
		{
			try
			{
				string strWellKnownUrl = this.ProxyURL;
				string strPortName = this.PortName;
				string strChannelName = this.ChannelName;

				if (this.m_controlWrapper == null)
				{
					// Reuses a channel already registered under this name, in which case channel
					// creation and type registration are skipped.
					this.m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;

					if (this.m_ipcClientChannel == null)
					{
						BinaryServerFormatterSinkProvider bs_provider = new BinaryServerFormatterSinkProvider();
						// Full filter level lets incoming messages carry delegates and object
						// references, as remote event subscription and callbacks require.
						bs_provider.TypeFilterLevel = TypeFilterLevel.Full;

						BinaryClientFormatterSinkProvider bc_provider = new BinaryClientFormatterSinkProvider();

						Dictionary<string, string> hDictionary = new Dictionary<string, string>();

						// Translating the well-known SID gives the Administrators group name in
						// the system's language; that group is the only one authorized to connect
						// to this channel's server side.
						SecurityIdentifier hSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
						NTAccount hNTAccount = hSecurityIdentifier.Translate(typeof(NTAccount)) as NTAccount;

						hDictionary.Add("authorizedGroup", hNTAccount.Value);

						hDictionary.Add("portName", strPortName);
						hDictionary.Add("exclusiveAddressUse", "false");
						hDictionary.Add("name", strChannelName);

						// Client and server sinks together make the channel two-way, so the remote
						// wrapper can call back into this process through portName when Changed
						// fires.
						this.m_ipcClientChannel = new IpcChannel(hDictionary, bc_provider, bs_provider);

						ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

						// A second registration of the same type would be rejected, so an existing
						// mapping is left in place.
						WellKnownClientTypeEntry ce = RemotingConfiguration.IsWellKnownClientType(typeof(IOverclockAdvancedControlWrapper));

						if (ce == null)
						{
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(
							    typeof(IOverclockAdvancedControlWrapper),
							    strWellKnownUrl));
						}
					}

					this.m_controlWrapper = (IOverclockAdvancedControlWrapper)Activator.GetObject(typeof(IOverclockAdvancedControlWrapper), strWellKnownUrl);
					// Both proxies point at the same URL; GetObject makes no connection, so a
					// missing server only shows up on the first call.
					this.m_controlWrapperEx = (IOverclockAdvancedControlWrapperEx)Activator.GetObject(typeof(IOverclockAdvancedControlWrapperEx), strWellKnownUrl);

					this.IsEngineSupported = true;

					// Event wiring runs after both proxies exist; if it throws, the rethrow
					// reaches the constructor, which marks the engine unsupported.
					this.InitEventProxy();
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
				// The event release and the channel release are caught separately, so an error in
				// one, printed to the console, does not skip the other.
				this.ReleaseEventProxy();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			try
			{
				if (this.m_ipcClientChannel != null)
				{
					ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
					this.m_ipcClientChannel = null;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		private void InitEventProxy()
		{
			try
			{
				if (this.m_eventProxyHandler == null)
				{
					this.m_eventProxyHandler = new OverclockAdvancedControlWrapperEventProxy();
					// The local handler is attached before the relay subscribes to the remote
					// wrapper, so the whole chain is ready when the first notification arrives.
					this.m_eventProxyHandler.Changed += this.OnChanged;
					this.m_controlWrapper.Changed += this.m_eventProxyHandler.LocallyHandleChanged;
				}
			}
			catch
			{
				throw;
			}
		}

		private void ReleaseEventProxy()
		{
			if (this.m_eventProxyHandler == null)
				return;

			try
			{
				this.m_eventProxyHandler.Changed -= this.OnChanged;
				// This unsubscribe is a remote call and may throw when the server is unreachable;
				// the exception surfaces in ReleaseObjectResources, which logs it.
				this.m_controlWrapper.Changed -= this.m_eventProxyHandler.LocallyHandleChanged;
			}
			catch
			{
				throw;
			}
		}

		#endregion
	}
}
