/*
 * Forwards power-protection reads and writes, selected by a PowerProtectionTypes value, to a
 * remote wrapper reached over a .NET Remoting IPC channel. The constructor builds the URL,
 * channel, port and mutex names and connects through InitObjects. InitObjects registers the
 * channel, creates the remote proxy and relays the remote Changed event through an event proxy to
 * this module's Changed event. GetData, SetData and Refresh each hold the feature's named mutex
 * for one remote call, while IsSupport queries without it. Dispose unhooks the events and
 * unregisters the channel.
 */
namespace Norrano.Engine.VeldeNo.Overclock
{
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.Common.EventProxy;
    using Norrano.VeldeNo.Common.Overclock.Voltage;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Security.Principal;
    using System.Threading;

    [Serializable]
    public class PowerProtectionControlModule : EngineControlModule, IPowerProtectionControlWrapper, IPowerProtectionControl, IPowerProtectionControlEventHandler, IDisposable
    {
        /// <summary>
        /// Null until InitObjects obtains a proxy; every method returns early while it is null.
        /// </summary>
        private IPowerProtectionControlWrapper m_controlWrapper;
        private PowerProtectionControlWrapperEventProxy m_eventProxyHandler;
        private const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        private const string STR_SUB_FEATURE_NAME = "PowerProtection";

        public event EventHandler Changed;

        public PowerProtectionControlModule()
        {
            base.IsEngineSupported = false;
            base.ProxyURL = string.Format("ipc://{0}/{1}/{2}", base.ProxyPortName, "VeldeNo", "PowerProtection");
            string str = string.Format("{0}Mutex", base.ProxyPortName);
            base.ChannelGuid = Guid.NewGuid();
            base.ChannelName = string.Format("ipc{0}Channel.{1}", "PowerProtection", base.ChannelGuid);
            base.PortName = string.Format("{0}Port.{1}", "PowerProtection", base.ChannelGuid);
            // Gives PMutex.PowerProtection, a different name from the overclock module's mutex, so
            // calls on the two modules are not serialized against each other.
            base.MutexName = string.Format("{0}.{1}", str, "PowerProtection");
            try
            {
                // A connection failure only clears IsEngineSupported here, so construction does
                // not throw for it.
                this.InitObjects();
            }
            catch
            {
                base.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Passes false so that no remoting objects are touched during finalization.
        /// </summary>
        ~PowerProtectionControlModule()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Separate try blocks let the channel be unregistered even when unhooking the events
        /// fails; errors only go to the console.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine(exception);
            }
            try
            {
                if (base.m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(base.m_ipcClientChannel);
                    base.m_ipcClientChannel = null;
                }
            }
            catch (System.Exception exception2)
            {
                System.Console.WriteLine(exception2);
            }
        }

        /// <summary>
        /// New delegates equal to the ones added earlier remove them; exceptions propagate to
        /// ReleaseObjectResources.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (this.m_eventProxyHandler != null)
            {
                try
                {
                    this.m_eventProxyHandler.Changed -= new EventHandler(this.OnChanged);
                    this.m_controlWrapper.Changed -= new EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The remote Changed event feeds the proxy's LocallyHandleChanged, whose Changed feeds
        /// OnChanged. The remote subscription is the first real remote call, so an unreachable
        /// server throws here.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (this.m_eventProxyHandler == null)
                {
                    this.m_eventProxyHandler = new PowerProtectionControlWrapperEventProxy();
                    this.m_eventProxyHandler.Changed += new EventHandler(this.OnChanged);
                    this.m_controlWrapper.Changed += new EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag prevents a second release; on the finalizer path it is set without releasing
        /// anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!base.IsDisposed)
            {
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }
                base.IsDisposed = true;
            }
        }

        /// <summary>
        /// Without a proxy the caller's list comes back as given. Otherwise the remote call, made
        /// under the mutex, may replace it, and any failure is rethrown after the mutex is
        /// released.
        /// </summary>
        public void GetData(PowerProtectionTypes protectionTypes, ref List<TuningConfigData> pTunningConfigDatas)
        {
            bool createdNew = false;
            Mutex mutex = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    // When createdNew is true this call already owns the new mutex; otherwise
                    // WaitOne blocks until the holder releases it.
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.GetData(protectionTypes, ref pTunningConfigDatas);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Runs its body only while m_controlWrapper is null. It reuses or registers the channel,
        /// registers the client type once per AppDomain, then creates the proxy and hooks the
        /// events.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string url = base.ProxyURL;
                string channelName = base.ChannelName;
                string portName = base.PortName;
                if (this.m_controlWrapper == null)
                {
                    base.m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
                    if (base.m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider {
                            TypeFilterLevel = TypeFilterLevel.Full
                        };
                        BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        // Resolving the group from its well-known SID gives the right name on
                        // localized Windows; authorizedGroup limits who may connect to this
                        // channel's server side.
                        NTAccount account = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        properties.Add("authorizedGroup", account.Value);
                        properties.Add("portName", portName);
                        properties.Add("exclusiveAddressUse", "false");
                        properties.Add("name", channelName);
                        base.m_ipcClientChannel = new IpcChannel(properties, clientSinkProvider, serverSinkProvider);
                        ChannelServices.RegisterChannel(base.m_ipcClientChannel, false);
                        // A second registration of the same type would throw, so the existing
                        // entry is checked first.
                        WellKnownClientTypeEntry entry = RemotingConfiguration.IsWellKnownClientType(typeof(IPowerProtectionControlWrapper));
                        if (entry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IPowerProtectionControlWrapper), url));
                        }
                    }
                    // GetObject does not contact the server, so IsEngineSupported turns true
                    // before reachability is tested.
                    this.m_controlWrapper = (IPowerProtectionControlWrapper) Activator.GetObject(typeof(IPowerProtectionControlWrapper), url);
                    base.IsEngineSupported = true;
                    this.InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Never throws: it returns false when disconnected or when the remote call fails, and
        /// takes no mutex.
        /// </summary>
        public bool IsSupport()
        {
            bool flag = false;
            if (this.m_controlWrapper == null)
            {
                return flag;
            }
            try
            {
                flag = this.m_controlWrapper.IsSupport();
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Forwards the original sender and arguments to subscribers and does nothing when there
        /// are none.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(sender, e);
            }
        }

        /// <summary>
        /// Swallows any remote failure, unlike GetData and SetData; the mutex is still released.
        /// </summary>
        public void Refresh()
        {
            bool createdNew = false;
            Mutex mutex = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.Refresh();
                }
                catch
                {
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Passed by ref, so the remote call may return an updated list. Failures are rethrown
        /// after the mutex is released.
        /// </summary>
        public void SetData(PowerProtectionTypes protectionTypes, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            bool createdNew = false;
            Mutex mutex = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.SetData(protectionTypes, ref pSaveTunningConfigDatas);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
    }
}
