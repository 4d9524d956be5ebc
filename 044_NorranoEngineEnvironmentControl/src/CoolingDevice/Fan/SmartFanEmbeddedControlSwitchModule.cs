/*
 * Provides a client-side proxy for an embedded fan control switch reached over .NET Remoting IPC.
 * The constructor builds the server URL, a fixed channel name, a per-instance port name and a
 * mutex name. InitObjects then registers or reuses the named IpcChannel and obtains a transparent
 * proxy through Activator.GetObject. Each public method forwards to that proxy, returning false or
 * zeroed outputs when none exists. A static counter shared by all instances tracks channel users,
 * so disposal unregisters the channel only when the last user releases it.
 */
using System;
using System.Threading;
using System.Security;
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Reflection;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
	[Serializable]
	public class SmartFanEmbeddedControlSwitchModule : EnvironmentControlBaseModule, ISmartFanEmbeddedControlSwitch, IDisposable
	{
		#region Constant definition

		const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
		const string STR_SUB_FEATURE_NAME	= "SmartFanEmbeddedControlSwitch";

		#endregion

		ISmartFanEmbeddedControlSwitch m_controlWrapper = null;
		/// <summary>
		/// Incremented once per successful InitObjects and decremented once per release; the
		/// channel is unregistered when it returns to zero.
		/// </summary>
		static int s_channelRefCount = 0;

		// Constructor
		public SmartFanEmbeddedControlSwitchModule()
		{
			string strServerObjMatex = String.Empty;

			this.IsEngineSupported = false;

			this.ProxyURL = String.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
			strServerObjMatex = String.Format("{0}Mutex", this.ProxyPortName);
			// A new Guid per instance makes PortName unique, e.g.
			// "SmartFanEmbeddedControlSwitchPort.<guid>", while ChannelName stays fixed and
			// shared.
			this.ChannelGuid = Guid.NewGuid();
			this.ChannelName = String.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
			this.PortName = String.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
			this.MutexName = String.Format("{0}.{1}", strServerObjMatex, STR_SUB_FEATURE_NAME);

			// Any setup failure is swallowed, leaving IsEngineSupported false and m_controlWrapper
			// null, so construction itself never throws.
			try
			{
				this.InitObjects();
			}
			catch
			{
				this.IsEngineSupported = false;
			}
		}

		// Destructor
		~SmartFanEmbeddedControlSwitchModule()
		{
			// Passing false skips ReleaseObjectResources, so the finalizer only marks the object
			// disposed.
			this.Dispose(false);
		}

		/// <summary>Enable / Disable EDI - Embedded Control Switch</summary>
		/// <param name="bEnable">To Enable / Disable</param>
		/// <returns>
		/// Returns true, Enable succeed
		/// Returns false, Enable failed
		/// </returns>
		public bool Enable(bool bEnable)
		{
			bool bRet = false;

			// Without a proxy the result is false, indistinguishable from a failed enable.
			if (m_controlWrapper == null)
			{
				return bRet;
			}

			bRet = m_controlWrapper.Enable(bEnable);

			return bRet;
		}

		/// <summary>Verify whether the EDI - Embedded Control Switch is enabled</summary>
		/// <returns>
		/// Returns true, enabled
		/// Returns false, disabled or not available
		/// </returns>
		public bool IsEnable()
		{
			bool bRet = false;

			if (m_controlWrapper == null)
			{
				return false;
			}

			bRet = m_controlWrapper.IsEnable();

			return bRet;
		}
		
		public void GetFirmwareVersion(out int majorVersion, out int minorVersion)
		{
			// Outputs are zeroed first so callers read 0.0 when no proxy exists.
			majorVersion = 0;
			minorVersion = 0;
			if (m_controlWrapper == null)
			{
				return;
			}
			m_controlWrapper.GetFirmwareVersion(out majorVersion, out minorVersion);
		}
		
		public void GetSmartFanVersion(out int majorVersion, out int minorVersion)
		{
			majorVersion = 0;
			minorVersion = 0;
			if (m_controlWrapper == null)
			{
				return;
			}
			m_controlWrapper.GetSmartFanVersion(out majorVersion, out minorVersion);
		}
		
		public void GetGroupNumber(out UInt64 pGroupNumber)
		{
			pGroupNumber = 0;
			if (m_controlWrapper == null)
			{
				return;
			}
			m_controlWrapper.GetGroupNumber(out pGroupNumber);
		}

		#region IDisposeble  Members
		public void Dispose()
		{
			this.Dispose(true);

			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			// The guard makes repeated Dispose calls no-ops, so the shared counter is decremented
			// at most once per instance.
			if (!this.IsDisposed)
			{
				if (disposing)
				{
					this.ReleaseObjectResources();
				}

				this.IsDisposed = true;
			}
		}
		#endregion  IDisposeble  Members


		#region Initiliaze Method

		/// <summary>
		/// Init the proxy object
		/// </summary>
		private void InitObjects()
		{
			try
			{
				string strURL = this.ProxyURL;
				string strPortName;
				string strChannelName = this.ChannelName;

				strPortName = this.PortName;

				if (m_controlWrapper == null)
				{
					// Lookup by the fixed channel name lets a later instance reuse a channel an
					// earlier one registered.
					m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;

					if (m_ipcClientChannel == null)
					{
						BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();

						// Low filter level limits which types the server sink will deserialize.
						serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

						BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

						Dictionary<string, string> properties = new Dictionary<string, string>();

						// The current user's account becomes authorizedGroup, restricting which
						// accounts may connect to this channel's server side.
						NTAccount account =
							WindowsIdentity.GetCurrent().User.Translate(typeof(NTAccount)) as NTAccount;
	
						properties.Add("authorizedGroup", account.Value);
						properties.Add("portName", strPortName);
						properties.Add("exclusiveAddressUse", "false");
						properties.Add("name", strChannelName);

						m_ipcClientChannel = new IpcChannel(properties, clientProvider, serverProvider);

						ChannelServices.RegisterChannel(m_ipcClientChannel, false);
						// The client type is registered only once per process, even across channel
						// re-creation.
						if (RemotingConfiguration.IsWellKnownClientType(typeof(ISmartFanEmbeddedControlSwitch)) == null)
						{
							RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISmartFanEmbeddedControlSwitch), strURL));
						}
					}
					// Counted whether the channel was created or reused, matching the single
					// decrement in ReleaseObjectResources.
					Interlocked.Increment(ref s_channelRefCount);

					// GetObject only builds a proxy without contacting the server, so
					// IsEngineSupported becomes true even if the server is unreachable; connection
					// errors appear on the first forwarded call.
					m_controlWrapper = (ISmartFanEmbeddedControlSwitch)Activator.GetObject(typeof(ISmartFanEmbeddedControlSwitch), strURL);

					this.IsEngineSupported = true;

					this.InitEventProxy();
				}
			}
			catch
			{
				// Rethrown unchanged; the constructor's catch handles it.
				throw;
			}
		}

		#endregion


		#region Release Resource

		/// <summary>
		/// Release reference resource
		/// </summary>
		private void ReleaseObjectResources()
		{
			try
			{
				// Each step has its own try so an event-release failure cannot block channel
				// release.
				this.ReleaseEventProxy();
			}
			catch (Exception) { }
			
			try
			{
				if (m_ipcClientChannel != null)
				{
					// Only the last holder unregisters the channel; earlier holders just drop
					// their reference.
					if (Interlocked.Decrement(ref s_channelRefCount) == 0)
						ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
					m_ipcClientChannel = null;
				}
			}
			catch (Exception) { }
		}

		#endregion


		#region Module Event Process

		/// <summary>Event binding function</summary>
		private void InitEventProxy()
		{
		}

		/// <summary>Release event</summary>
		private void ReleaseEventProxy()
		{
		}
		#endregion
	}
}
