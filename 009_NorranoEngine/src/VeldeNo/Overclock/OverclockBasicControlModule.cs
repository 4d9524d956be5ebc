/*
 * Forwards basic overclocking reads and writes (processor and uncore ratios, base clock, power
 * limit, memory ratio, voltages) to a remote wrapper object reached over a .NET Remoting IPC
 * channel. The constructor derives the URL, channel, port and mutex names, then calls InitObjects.
 * InitObjects registers the channel, obtains the remote proxy and routes the remote Changed event
 * through an event proxy to this module's own Changed event. Each getter and setter takes the
 * named mutex, makes one remote call and releases the mutex, so calls sharing that mutex name run
 * one at a time across threads and processes. Dispose unhooks the events and unregisters the
 * channel.
 */
namespace Norrano.Engine.VeldeNo.Overclock
{
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.Common.EventProxy;
    using Norrano.VeldeNo.Common.Overclock;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Implements the wrapper interface itself, so callers use it like the remote object. Until a
    /// remote proxy is obtained, its methods return without acting and leave their outputs at their
    /// defaults.
    /// </summary>
    [Serializable]
    public class OverclockBasicControlModule : EngineControlModule, IOverclockBasicControlWrapper, IOverclockBasicControl, IOverclockBasicControlEventHandler, IDisposable
    {
        /// <summary>
        /// Transparent proxy for the remote wrapper. It stays null if InitObjects fails before
        /// Activator.GetObject, and every method checks it first.
        /// </summary>
        private IOverclockBasicControlWrapper m_controlWrapper;
        /// <summary>
        /// Intermediary subscribed to the remote Changed event. InitEventProxy creates it once, and
        /// ReleaseEventProxy uses it to unhook the same delegates.
        /// </summary>
        private OverclockBasicControlWrapperEventProxy m_eventProxyHandler;
        private const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        private const string STR_SUB_FEATURE_NAME = "OverclockBasic";

        public event EventHandler Changed;

        public OverclockBasicControlModule()
        {
            // Starts as unsupported. Only InitObjects sets it to true, and the catch below resets
            // it if anything after that point throws.
            base.IsEngineSupported = false;
            base.ProxyURL = string.Format("ipc://{0}/{1}/{2}", base.ProxyPortName, "VeldeNo", "OverclockBasic");
            string str = string.Format("{0}Mutex", base.ProxyPortName);
            // A fresh GUID per instance makes the channel and port names unique, so each module
            // normally registers its own channel rather than finding an existing one.
            base.ChannelGuid = Guid.NewGuid();
            base.ChannelName = string.Format("ipc{0}Channel.{1}", "OverclockBasic", base.ChannelGuid);
            base.PortName = string.Format("{0}Port.{1}", "OverclockBasic", base.ChannelGuid);
            // With ProxyPortName P the mutex is named PMutex.OverclockBasic. It does not include
            // the GUID, so every instance of this module shares it.
            base.MutexName = string.Format("{0}.{1}", str, "OverclockBasic");
            try
            {
                // A failed connection is caught here so it does not make construction throw;
                // callers learn the outcome from IsEngineSupported.
                this.InitObjects();
            }
            catch
            {
                base.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called. It passes false so that no remoting objects are
        /// touched during finalization.
        /// </summary>
        ~OverclockBasicControlModule()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Each step has its own try, so a failure to unhook events still lets the channel be
        /// unregistered. Errors are only written to the console.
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
                    // Clearing the field keeps a second release from unregistering the same
                    // channel again.
                    base.m_ipcClientChannel = null;
                }
            }
            catch (System.Exception exception2)
            {
                System.Console.WriteLine(exception2);
            }
        }

        /// <summary>
        /// Removes the same two handlers that InitEventProxy added; delegates compare by target and
        /// method, so new delegate instances remove the earlier ones. Exceptions, for example from
        /// a remote side that is gone, propagate to ReleaseObjectResources.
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
        /// Relays events in two hops: the remote wrapper raises Changed into the proxy's
        /// LocallyHandleChanged, and the proxy's Changed calls OnChanged here. The null check keeps
        /// repeated calls from adding duplicate handlers.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (this.m_eventProxyHandler == null)
                {
                    this.m_eventProxyHandler = new OverclockBasicControlWrapperEventProxy();
                    this.m_eventProxyHandler.Changed += new EventHandler(this.OnChanged);
                    // Subscribing to the remote event is itself a remote call, so an unreachable
                    // server throws here. The exception reaches the constructor, which marks the
                    // engine unsupported.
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
        /// IsDisposed keeps resources from being released twice. The flag is also set on the
        /// finalizer path, where nothing is released.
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
        /// Leaves pMemoryConfigData null when there is no proxy; otherwise the remote call fills it
        /// while this method holds the named mutex.
        /// </summary>
        public void GetMemoryRatio(out TuningConfigData pMemoryConfigData)
        {
            bool createdNew = false;
            Mutex mutex = null;
            pMemoryConfigData = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    // Asks for initial ownership. createdNew is true only when this call created
                    // the mutex and so already owns it; otherwise WaitOne blocks until the current
                    // holder releases it.
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    // Any exception from the remote call is rethrown to the caller, after the
                    // finally block has released the mutex.
                    this.m_controlWrapper.GetMemoryRatio(out pMemoryConfigData);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // The null check skips the release when the Mutex constructor itself threw.
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Same locking pattern as GetMemoryRatio; pBclkConfigData stays null when there is no
        /// proxy.
        /// </summary>
        public void GetProcessorBaseClock(out TuningConfigData pBclkConfigData)
        {
            bool createdNew = false;
            Mutex mutex = null;
            pBclkConfigData = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.GetProcessorBaseClock(out pBclkConfigData);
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
        /// Same pattern for the power limit; pPowerLimitConfigData is reset to null before the
        /// proxy check.
        /// </summary>
        public void GetProcessorPowerLimit(out TuningConfigData pPowerLimitConfigData)
        {
            bool createdNew = false;
            Mutex mutex = null;
            pPowerLimitConfigData = null;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.GetProcessorPowerLimit(out pPowerLimitConfigData);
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
        /// Takes ref parameters, so without a proxy the caller's pRatioValue and pRatioRange come
        /// back unchanged rather than reset.
        /// </summary>
        public void GetProcessorRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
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
                    this.m_controlWrapper.GetProcessorRatio(ref pRatioValue, ref pRatioRange);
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
        /// Same as GetProcessorRatio for the uncore ratio; only the remote call overwrites the
        /// caller's values.
        /// </summary>
        public void GetProcessorUncoreRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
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
                    this.m_controlWrapper.GetProcessorUncoreRatio(ref pRatioValue, ref pRatioRange);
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
        /// The list is passed by ref, so the remote call may replace it; with no proxy the caller's
        /// list comes back as given.
        /// </summary>
        public void GetVoltageConfig(ref List<TuningConfigData> pTuningConfigDatas)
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
                    this.m_controlWrapper.GetVoltageConfig(ref pTuningConfigDatas);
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
        /// Connects once: after m_controlWrapper is set, later calls do nothing. It reuses a
        /// channel already registered under this name or else builds and registers one, registers
        /// the interface as a well-known client type, then creates the proxy and hooks the events.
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
                    // GetChannel returns null when no channel with that name is registered in this
                    // AppDomain.
                    base.m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
                    if (base.m_ipcClientChannel == null)
                    {
                        // The channel also gets a server sink so the remote side can call back
                        // into this process for Changed events. Full filtering lets those incoming
                        // calls carry object references and delegates.
                        BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider {
                            TypeFilterLevel = TypeFilterLevel.Full
                        };
                        BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        // The Administrators group is looked up from its well-known SID, so the
                        // account name is right on localized Windows. authorizedGroup limits which
                        // accounts may connect to the server side of this channel.
                        NTAccount account = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        properties.Add("authorizedGroup", account.Value);
                        properties.Add("portName", portName);
                        properties.Add("exclusiveAddressUse", "false");
                        properties.Add("name", channelName);
                        base.m_ipcClientChannel = new IpcChannel(properties, clientSinkProvider, serverSinkProvider);
                        ChannelServices.RegisterChannel(base.m_ipcClientChannel, false);
                        // Registering the same client type twice in an AppDomain throws, and
                        // another module instance may already have done it, so the existing entry
                        // is checked first.
                        WellKnownClientTypeEntry entry = RemotingConfiguration.IsWellKnownClientType(typeof(IOverclockBasicControlWrapper));
                        if (entry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IOverclockBasicControlWrapper), url));
                        }
                    }
                    // GetObject returns a proxy without contacting the server, so the event
                    // subscription in InitEventProxy is the first real remote call.
                    this.m_controlWrapper = (IOverclockBasicControlWrapper) Activator.GetObject(typeof(IOverclockBasicControlWrapper), url);
                    // This is set before InitEventProxy runs. If that call throws, the
                    // constructor's catch sets the flag back to false while m_controlWrapper stays
                    // assigned.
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
        /// Reads the flag remotely without taking the mutex. It returns false when there is no
        /// proxy or when the remote read throws.
        /// </summary>
        public bool IsIccReadOnly
        {
            get
            {
                bool isIccReadOnly = false;
                if (this.m_controlWrapper == null)
                {
                    return isIccReadOnly;
                }
                try
                {
                    isIccReadOnly = this.m_controlWrapper.IsIccReadOnly;
                }
                catch
                {
                    isIccReadOnly = false;
                }
                return isIccReadOnly;
            }
        }

        /// <summary>
        /// Asks the remote wrapper, unlike IsEngineSupported, which only tracks the connection. It
        /// reports false both when disconnected and when the call fails, and never throws.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool isSupported = false;
                if (this.m_controlWrapper == null)
                {
                    return isSupported;
                }
                try
                {
                    isSupported = this.m_controlWrapper.IsSupported;
                }
                catch
                {
                    isSupported = false;
                }
                return isSupported;
            }
        }

        /// <summary>
        /// Reached through the event proxy. It passes the original sender and arguments on to this
        /// module's subscribers and does nothing when there are none.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(sender, e);
            }
        }

        /// <summary>
        /// Unlike the other remote calls, any exception from the remote refresh is swallowed, so
        /// callers get no signal that it failed. The mutex is still released in finally.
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
        /// bRebootSystem is cleared first, so it reads false when there is no proxy; otherwise the
        /// remote side decides whether the change needs a restart.
        /// </summary>
        public void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem)
        {
            bool createdNew = false;
            Mutex mutex = null;
            bRebootSystem = false;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.SetMemoryRatio(memoryConfigData, out bRebootSystem);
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
        /// Overload that sends a full config record; the float overload below sends only the
        /// frequency.
        /// </summary>
        public void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem)
        {
            bool createdNew = false;
            Mutex mutex = null;
            bRebootSystem = false;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.SetProcessorBaseClock(bclkConfigData, out bRebootSystem);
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
        /// Sends a raw frequency value; bRebootSystem stays false when there is no proxy.
        /// </summary>
        public void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem)
        {
            bool createdNew = false;
            Mutex mutex = null;
            bRebootSystem = false;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.SetProcessorBaseClock(newClockFrequency, out bRebootSystem);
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
        /// Has no reboot flag; without a proxy the call returns silently.
        /// </summary>
        public void SetProcessorPowerLimit(SaveTunningConfigData powerLimitConfigData)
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
                    this.m_controlWrapper.SetProcessorPowerLimit(powerLimitConfigData);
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
        /// bRebootSystem is reported by the remote side and defaults to false when there is no
        /// proxy.
        /// </summary>
        public void SetProcessorRatio(uint ratioValue, out bool bRebootSystem)
        {
            bool createdNew = false;
            Mutex mutex = null;
            bRebootSystem = false;
            if (this.m_controlWrapper != null)
            {
                try
                {
                    mutex = new Mutex(true, base.MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    this.m_controlWrapper.SetProcessorRatio(ratioValue, out bRebootSystem);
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
        /// Returns silently without a proxy; remote failures are rethrown after the mutex is
        /// released.
        /// </summary>
        public void SetProcessorUncoreRatio(uint ratioValue)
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
                    this.m_controlWrapper.SetProcessorUncoreRatio(ratioValue);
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
        /// Passed by ref, so the remote call may hand back an updated list.
        /// </summary>
        public void SetVoltageConfig(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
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
                    this.m_controlWrapper.SetVoltageConfig(ref pSaveTunningConfigDatas);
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
