/*
 * Forwards power-protection data requests, selected by a PowerProtectionTypes value, to a remote
 * wrapper over a .NET Remoting IPC channel, using the same connection, mutex and event-relay
 * scheme as the overclock basic module. The constructor builds the proxy URL, a GUID-based channel
 * and port name and the mutex name with PowerProtection as the sub-feature, then InitObjects
 * registers the channel, obtains the proxy and relays the remote Changed event. GetData and
 * SetData hold the named mutex around the remote call and rethrow failures; IsSupport and Refresh
 * swallow them.
 */
namespace Norrano.Engine.VeldeNo.Overclock
{
    using Norrano.VeldeNo.Common.EventProxy;
    using Norrano.VeldeNo.Common.Overclock.Voltage;
    using System;
    using System.Collections;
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
        /// Stays null when the connection attempt fails early; members then do nothing or report
        /// false.
        /// </summary>
        private IPowerProtectionControlWrapper m_controlWrapper = null;
        private const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        /// <summary>
        /// Used in the URL path and as the prefix of the channel, port and mutex names.
        /// </summary>
        private const string STR_SUB_FEATURE_NAME = "PowerProtection";
        private PowerProtectionControlWrapperEventProxy m_eventProxyHandler = null;

        public event EventHandler Changed;

        public PowerProtectionControlModule()
        {
            string strMutexNameTemp = string.Empty;

            this.IsEngineSupported = false;
            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, PowerProtectionControlModule.STR_MAIN_FEATURE_NAME, PowerProtectionControlModule.STR_SUB_FEATURE_NAME);
            strMutexNameTemp = string.Format("{0}Mutex", ProxyPortName);
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel.{1}", PowerProtectionControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.PortName = string.Format("{0}Port.{1}", PowerProtectionControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format("{0}.{1}", strMutexNameTemp, PowerProtectionControlModule.STR_SUB_FEATURE_NAME);
            // A failed connection is absorbed here and leaves IsEngineSupported false.
            try
            {
                this.InitObjects();
            }
            catch
            {
                this.IsEngineSupported = false;
                return;
            }
        }

        /// <summary>
        /// Finalizer path: only marks the object disposed, without touching the channel or event
        /// hookups.
        /// </summary>
        ~PowerProtectionControlModule()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Errors from the remote refresh are swallowed, unlike GetData and SetData.
        /// </summary>
        public void Refresh()
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                // WaitOne always runs because initial ownership is false; it blocks while another
                // caller holds this mutex name.
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.Refresh();
            }
            catch
            {
            }
            finally
            {
                if (serviceStopMutex != null)
                    serviceStopMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Takes no mutex; returns false on a null proxy or any exception from the remote call.
        /// </summary>
        public bool IsSupport()
        {
            bool bSupport = false;
            if (m_controlWrapper == null)
                return bSupport;

            try
            {
                bSupport = m_controlWrapper.IsSupport();
            }
            catch
            {
                bSupport = false;
            }

            return bSupport;
        }

        /// <summary>
        /// protectionTypes selects which data the remote side fills into the ref list; with a null
        /// proxy the list is returned as passed in.
        /// </summary>
        public void GetData(PowerProtectionTypes protectionTypes, ref List<Norrano.VeldeNo.Common.TuningConfigData> pTunningConfigDatas)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.GetData(protectionTypes, ref pTunningConfigDatas);

            }
            catch
            {
                throw;
            }
            finally
            {
                if (serviceStopMutex != null)
                    serviceStopMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The list is passed by ref, so the caller sees any list the remote side assigns back;
        /// exceptions are rethrown after the mutex is released.
        /// </summary>
        public void SetData(PowerProtectionTypes protectionTypes, ref List<Norrano.VeldeNo.Common.SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.SetData(protectionTypes, ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (serviceStopMutex != null)
                    serviceStopMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Releases resources, then suppresses the now unneeded finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resources are released only on the first explicit Dispose; later calls and the finalizer
        /// just see or set the disposed flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!base.IsDisposed)
            {
                if (disposing)
                {
                    ReleaseObjectResources();
                }

                base.IsDisposed = true;
            }
        }

        /// <summary>
        /// Re-raises the relayed event to local subscribers and does nothing when there are none.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed == null)
            {
                return;
            }

            Changed(sender, e);
        }

        /// <summary>
        /// Same connection steps as the overclock module but mapping
        /// IPowerProtectionControlWrapper; the channel lookup uses this instance's GUID-based name.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string strProxyUrl = this.ProxyURL;
                string strChanelName = this.ChannelName;
                string strPortName = this.PortName;
                if (m_controlWrapper == null)
                {
                    m_ipcClientChannel = ChannelServices.GetChannel(strChanelName) as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider svrProv = new BinaryServerFormatterSinkProvider();
                        svrProv.TypeFilterLevel = TypeFilterLevel.Full;

                        BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();

                        Hashtable ipcProperties = new Hashtable();

                        NTAccount identity = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        ipcProperties.Add("authorizedGroup", identity.Value);
                        ipcProperties.Add("portName", strPortName);
                        ipcProperties.Add("exclusiveAddressUse", "false");
                        ipcProperties.Add("name", strChanelName);

                        m_ipcClientChannel = new IpcChannel(ipcProperties, clientProv, svrProv);
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);
                        // Registered only once per process for this interface, since a second
                        // registration is rejected.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IPowerProtectionControlWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                new WellKnownClientTypeEntry(typeof(IPowerProtectionControlWrapper), strProxyUrl));
                        }
                    }

                    // Builds the proxy without contacting the server; the first real contact is
                    // the event subscription in InitEventProxy.
                    m_controlWrapper = (IPowerProtectionControlWrapper)Activator.GetObject(typeof(IPowerProtectionControlWrapper), strProxyUrl);
                    IsEngineSupported = true;
                    InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Separate try blocks let channel unregistration run even if unhooking events fails.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                ReleaseEventProxy();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

            try
            {
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Relays the remote Changed event through the local event proxy to OnChanged; only the
        /// first call subscribes.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new PowerProtectionControlWrapperEventProxy();
                    m_eventProxyHandler.Changed += new EventHandler(OnChanged);
                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Undoes the two subscriptions InitEventProxy made; skipped when no event proxy was
        /// created.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null)
                return;

            try
            {
                m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
                m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }
    }
}
