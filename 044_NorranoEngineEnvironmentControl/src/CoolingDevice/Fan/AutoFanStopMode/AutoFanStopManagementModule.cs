/*
 * Client side of the automatic fan-stop feature: the constructor builds IPC names, registers a
 * Remoting IPC channel (or reuses one already registered under the same name) and obtains a
 * transparent proxy to a remote IAutoFanStopManagementWrapper. The count and group properties
 * forward to that proxy and fall back to 0 when it is null or the call throws. Read, Write and the
 * polling-time methods wait on a named mutex before they forward, so callers in other threads or
 * processes take turns. Remote Changed and PollingTimeChanged events pass through a local event
 * proxy object and are raised again as this module's own events. Dispose detaches those handlers
 * and unregisters the channel.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    [Serializable]
    public class AutoFanStopManagementModule : EnvironmentControlBaseModule, 
                                                     IAutoFanStopManagementWrapper,
                                                     IAutoFanStopManagement,
                                                     IDisposable
    {
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "AutoFanStopManagement";

        /// <summary>
        /// Transparent proxy to the remote object, null until InitObjects assigns it; every public
        /// member checks it first, so an unconnected module returns defaults instead of throwing.
        /// </summary>
        private IAutoFanStopManagementWrapper m_controlWrapper = null;

        /// <summary>
        /// Local relay whose handlers are attached to the remote events; it is kept so
        /// ReleaseEventProxy can detach the same delegates.
        /// </summary>
        private AutoFanStopManagementWrapperEventProxy m_eventProxyHandler = null;

        public event EventHandler Changed;
        public event EventHandler PollingTimeChanged = null;

        public AutoFanStopManagementModule() : base()
        {
            string strMutexName = string.Empty;

            this.IsEngineSupported = false;
            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            strMutexName = string.Format("{0}Mutex", this.ProxyPortName);
            // A new GUID per instance makes PortName unique, as in
            // AutoFanStopManagementPort.<guid>. ChannelName stays fixed, so a second instance in
            // the same AppDomain finds the first one's channel in InitObjects and reuses it.
            this.ChannelGuid = System.Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format("{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME);

            // A failure while connecting is not rethrown; the object stays usable but is marked as
            // not supported.
            try
            {
                this.InitObjects();
            }
            catch
            {
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Passes false so that finalization does not touch the channel or event objects.
        /// </summary>
        ~AutoFanStopManagementModule()
        {
            this.Dispose(false);
        }

        public int FanControlCount
        {
            get
            {
                int nFanControlCount = 0;

                // With no proxy the count is 0, and remote failures also map to 0, so a 0 result
                // covers both "no fans" and "engine unreachable".
                if (this.m_controlWrapper == null)
                {
                    return (nFanControlCount);
                }

                try
                {
                    nFanControlCount = this.m_controlWrapper.FanControlCount;
                }
                catch
                {
                    nFanControlCount = 0;
                }

                return (nFanControlCount);
            }
        }

        public int FanTachometerInputCount
        {
            get
            {
                int nFanTachometerInputCount = 0;

                if (this.m_controlWrapper == null)
                {
                    return (nFanTachometerInputCount);
                }

                try
                {
                    nFanTachometerInputCount = this.m_controlWrapper.FanTachometerInputCount;
                }
                catch
                {
                    nFanTachometerInputCount = 0;
                }

                return (nFanTachometerInputCount);
            }
        }

        public int TemperatureInputCount
        {
            get
            {
                int nTemperatureInputCount = 0;

                if (this.m_controlWrapper == null)
                {
                    return (nTemperatureInputCount);
                }

                try
                {
                    nTemperatureInputCount = this.m_controlWrapper.TemperatureInputCount;
                }
                catch
                {
                    nTemperatureInputCount = 0;
                }

                return (nTemperatureInputCount);
            }
        }

        public bool IsSupported
        {
            get
            {
                // default value is false, it does not perform the action.
                if (this.m_controlWrapper == null)
                {
                    return (false);
                }

                // Unlike the other properties, a remote failure here is not caught and reaches the
                // caller.
                return (this.m_controlWrapper.IsSupported);
            }
        }

        public ulong GroupNumber
        {
            get
            {
                ulong ulGroupNumber = 0;

                if (this.m_controlWrapper == null)
                {
                    return (ulGroupNumber);
                }

                try
                {
                    ulGroupNumber = this.m_controlWrapper.GroupNumber;
                }
                catch
                {
                    ulGroupNumber = 0;
                }

                return (ulGroupNumber);
            }
        }

        public bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
        {
            bool bReturn = false;
            bool bMutexCreated = false;
            Mutex objMutex = null;
            bool bOwned = false;

            if (this.m_controlWrapper == null)
            {
                return (bReturn);
            }

            try
            {
                // bOwned is false, so the mutex is never requested as initially owned and the
                // condition is always true. Every call therefore waits on the mutex, created or
                // opened by name, before forwarding. The finally block releases it so the next
                // caller can proceed.
                objMutex = new Mutex(bOwned, this.MutexName, out bMutexCreated);
                if (!(bOwned && bMutexCreated))
                {
                    objMutex.WaitOne();
                }

                // The list is passed by ref so the remote call can replace it; the result flag
                // comes straight from the wrapper.
                bReturn = this.m_controlWrapper.Read(ref pCurrentZeroRPMFanModeFanStopConfigs);
            }
            catch
            {
                // The rethrow hands remote errors to the caller, and the finally block still runs
                // first.
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            return (bReturn);
        }

        public bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            bool bReturn = false;
            bool bMutexCreated = false;
            Mutex objMutex = null;
            bool bOwned = false;

            if (this.m_controlWrapper == null)
            {
                return (bReturn);
            }

            try
            {
                // This is the same lock on MutexName as in Read, so a write never overlaps a read
                // or another write that uses that name.
                objMutex = new Mutex(bOwned, this.MutexName, out bMutexCreated);
                if (!(bOwned && bMutexCreated))
                {
                    objMutex.WaitOne();
                }

                bReturn = this.m_controlWrapper.Write(newZeroRPMFanModeFanStopConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            return (bReturn);
        }

        public bool ReadPollingTime(out int pCurrentPollingTime)
        {
            bool bReturn = false;
            bool bMutexCreated = false;
            Mutex objMutex = null;
            bool bOwned = false;

            // The out value is set to 0 first, so it is defined even when the proxy is null.
            pCurrentPollingTime = 0;

            if (this.m_controlWrapper == null)
            {
                return (bReturn);
            }

            try
            {
                objMutex = new Mutex(bOwned, this.MutexName, out bMutexCreated);
                if (!(bOwned && bMutexCreated))
                {
                    objMutex.WaitOne();
                }

                bReturn = this.m_controlWrapper.ReadPollingTime(out pCurrentPollingTime);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            return (bReturn);
        }

        public bool WritePollingTime(int newPollingTime)
        {
            bool bReturn = false;
            bool bMutexCreated = false;
            Mutex objMutex = null;
            bool bOwned = false;

            if (this.m_controlWrapper == null)
            {
                return (bReturn);
            }

            try
            {
                objMutex = new Mutex(bOwned, this.MutexName, out bMutexCreated);
                if (!(bOwned && bMutexCreated))
                {
                    objMutex.WaitOne();
                }

                bReturn = this.m_controlWrapper.WritePollingTime(newPollingTime);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }

            return (bReturn);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                // Only an explicit Dispose releases the channel and event handlers. IsDisposed
                // turns any later call into a no-op.
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }
                this.IsDisposed = true;
            }
        }

        protected void OnChanged(object sender, EventArgs e)
        {
            if (this.Changed == null)
            {
                return;
            }

            // The sender is passed on exactly as received from the event proxy.
            this.Changed(sender, e);
        }

        protected void OnPollingTimeChanged(object sender, EventArgs e)
        {
            if (this.PollingTimeChanged == null)
            {
                return;
            }

            this.PollingTimeChanged(sender, e);
        }

        private void InitObjects()
        {
            string strProxyURL = string.Empty;
            string strPortName = string.Empty;
            string strChannelName = string.Empty;

            try
            {
                strProxyURL = this.ProxyURL;
                strChannelName = this.ChannelName;
                strPortName = this.PortName;

                if (this.m_controlWrapper == null)
                {
                    // Looks for a channel already registered in this AppDomain under the fixed
                    // name. Only when none exists is a new channel built and the client type
                    // registered.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;
                    if (this.m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
                        // Full type filtering lets the server sink deserialize object references
                        // and delegates, which the remote side's event callbacks need.
                        sinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        BinaryClientFormatterSinkProvider formatterClientProvider = new BinaryClientFormatterSinkProvider();

                        System.Collections.Generic.Dictionary<string, string> objIPCChannelProperties = new System.Collections.Generic.Dictionary<string, string>();
                        // The Administrators group is resolved from its well-known SID rather than
                        // from a name, so it works on localized Windows. Only members of that
                        // group may connect to this port.
                        NTAccount account = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        objIPCChannelProperties.Add("authorizedGroup", account.Value);
                        objIPCChannelProperties.Add("portName", strPortName);
                        objIPCChannelProperties.Add("exclusiveAddressUse", "false");
                        objIPCChannelProperties.Add("name", strChannelName);

                        this.m_ipcClientChannel = new IpcChannel(objIPCChannelProperties, formatterClientProvider, sinkProvider);
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // The check keeps the well-known client type registration to once per
                        // AppDomain.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IAutoFanStopManagementWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IAutoFanStopManagementWrapper), strProxyURL));
                        }
                    }

                    // GetObject only builds a transparent proxy and does not contact the server,
                    // so IsEngineSupported is set before any remote call. The first real round
                    // trip is the event subscription in InitEventProxy. If that throws, the
                    // constructor resets IsEngineSupported, but m_controlWrapper stays assigned.
                    this.m_controlWrapper = (IAutoFanStopManagementWrapper)Activator.GetObject(typeof(IAutoFanStopManagementWrapper), strProxyURL);
                    this.IsEngineSupported = true;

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
            // Each release step has its own catch, so a failed detach still lets the channel be
            // unregistered.
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception)
            {
            }

            try
            {
                if (this.m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    // Clearing the field makes a repeated release skip the unregister call.
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception)
            {
            }
        }

        private void InitEventProxy()
        {
            try
            {
                if (this.m_eventProxyHandler == null)
                {
                    // The chain runs remote event → proxy's LocallyHandle method → proxy event →
                    // OnChanged or OnPollingTimeChanged → this module's event.
                    this.m_eventProxyHandler = new AutoFanStopManagementWrapperEventProxy();

                    this.m_eventProxyHandler.Changed += this.OnChanged;
                    this.m_eventProxyHandler.PollingTimeChanged += this.OnPollingTimeChanged;

                    // Subscribing to the remote events sends the proxy's handlers across the
                    // channel, and the remote side later calls back through them.
                    this.m_controlWrapper.Changed += m_eventProxyHandler.LocallyHandleChanged;
                    this.m_controlWrapper.PollingTimeChanged += m_eventProxyHandler.LocallyHandlePollingTimeChanged;
                }
            }
            catch
            {
                throw;
            }
        }

        private void ReleaseEventProxy()
        {
            // Nothing is attached if InitEventProxy never ran.
            if (this.m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                this.m_eventProxyHandler.Changed -= this.OnChanged;
                this.m_eventProxyHandler.PollingTimeChanged -= this.OnPollingTimeChanged;

                // This detaches the exact delegates added in InitEventProxy. It is a remote call
                // and can throw if the engine is gone; ReleaseObjectResources catches that.
                this.m_controlWrapper.Changed -= this.m_eventProxyHandler.LocallyHandleChanged;
                this.m_controlWrapper.PollingTimeChanged -= this.m_eventProxyHandler.LocallyHandlePollingTimeChanged;
            }
            catch
            {
                throw;
            }
        }
    }
}
