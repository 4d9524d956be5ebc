/*
 * Forwards overclock tuning requests (core and uncore ratios, base clock, memory ratio, voltage
 * and power limits) from a client process to a remote wrapper object reached over a .NET Remoting
 * IPC channel. The constructor builds the proxy URL, a per-instance channel and port name from a
 * fresh GUID, and a mutex name, then calls InitObjects to register the channel, obtain the
 * transparent proxy and relay the remote Changed event through an event proxy. Each forwarding
 * method returns quietly when no proxy exists; otherwise it takes the named mutex, makes the
 * remote call and releases the mutex, so calls through that mutex name are serialized. Dispose
 * unhooks the event relay and unregisters the channel.
 */
namespace Norrano.Engine.VeldeNo.Overclock
{
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.Common.EventProxy;
    using Norrano.VeldeNo.Common.Overclock;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Acts as the local implementation of the wrapper interface and as the event handler target;
    /// IsEngineSupported records whether a proxy was obtained, while IsSupported asks the remote
    /// side.
    /// </summary>
    [Serializable]
    public class OverclockBasicControlModule : EngineControlModule, IOverclockBasicControlWrapper, IOverclockBasicControl, IOverclockBasicControlEventHandler, IDisposable
    {
        /// <summary>
        /// Transparent proxy to the remote wrapper; stays null when the connection attempt fails
        /// early, and every member then does nothing or reports false.
        /// </summary>
        private IOverclockBasicControlWrapper m_controlWrapper = null;
        /// <summary>
        /// Second and third path segments of the proxy URL; the sub-feature name also prefixes the
        /// channel, port and mutex names.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        private const string STR_SUB_FEATURE_NAME = "OverclockBasic";
        /// <summary>
        /// Receives the remote Changed event and re-raises it locally; created once in
        /// InitEventProxy.
        /// </summary>
        private OverclockBasicControlWrapperEventProxy m_eventProxyHandler = null;

        /// <summary>
        /// Raised through OnChanged whenever the remote wrapper signals a change.
        /// </summary>
        public event EventHandler Changed;

        public OverclockBasicControlModule()
        {
            string strMutexNameTemp = string.Empty;

            this.IsEngineSupported = false;
            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, OverclockBasicControlModule.STR_MAIN_FEATURE_NAME, OverclockBasicControlModule.STR_SUB_FEATURE_NAME);
            strMutexNameTemp = string.Format("{0}Mutex", ProxyPortName);
            // A new GUID per instance gives each module its own channel name, so two instances in
            // one process do not clash when registering channels.
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel.{1}", OverclockBasicControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.PortName = string.Format("{0}Port.{1}", OverclockBasicControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            // The mutex name carries no GUID, so every instance that builds the same name, in any
            // process, shares one named system mutex.
            this.MutexName = string.Format("{0}.{1}", strMutexNameTemp, OverclockBasicControlModule.STR_SUB_FEATURE_NAME);
            // A connection failure is absorbed here and leaves IsEngineSupported false instead of
            // throwing to the caller; if the failure came from the event hookup, the proxy may
            // already be set.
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
        /// The finalizer passes false, so only the disposed flag is set and the channel and event
        /// hookups are left alone.
        /// </summary>
        ~OverclockBasicControlModule()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Asks the remote wrapper to refresh; unlike the getters and setters it swallows every
        /// exception, so a lost connection goes unreported to the caller.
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
                // Opens or creates the named mutex without taking ownership; bCreatedNew reports
                // which happened.
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                // mutexInitialOwnership is always false here, so the condition is always true and
                // WaitOne runs on every call, blocking until no other holder of this mutex name is
                // inside a call.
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
                // Releases the mutex after the remote call, whether the call returned or threw.
                if (serviceStopMutex != null)
                    serviceStopMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Queries the remote side on every read without taking the mutex; a null proxy or any
        /// remoting failure reads as false instead of throwing.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bSupport = false;
                if (m_controlWrapper == null)
                    return bSupport;

                try
                {
                    bSupport = m_controlWrapper.IsSupported;
                }
                catch
                {
                    bSupport = false;
                }

                return bSupport;
            }
        }

        /// <summary>
        /// Follows the IsSupported pattern: no mutex, and a missing proxy or failed call reads as
        /// false.
        /// </summary>
        public bool IsIccReadOnly
        {
            get
            {
                bool bIccReadOnly = false;
                if (m_controlWrapper == null)
                    return bIccReadOnly;

                try
                {
                    bIccReadOnly = m_controlWrapper.IsIccReadOnly;
                }
                catch
                {
                    bIccReadOnly = false;
                }

                return bIccReadOnly;
            }
        }

        /// <summary>
        /// Fills both ref arguments from the remote side; with a null proxy they keep the caller's
        /// values. Exceptions from the remote call are rethrown after the finally block releases
        /// the mutex.
        /// </summary>
        public void GetProcessorUncoreRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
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

                m_controlWrapper.GetProcessorUncoreRatio(ref pRatioValue, ref pRatioRange);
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
        /// No range check is done here; the ratio goes to the remote wrapper as given.
        /// </summary>
        public void SetProcessorUncoreRatio(uint ratioValue)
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

                m_controlWrapper.SetProcessorUncoreRatio(ratioValue);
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
        /// Core-ratio counterpart of GetProcessorUncoreRatio, with the same ref behaviour when no
        /// proxy exists.
        /// </summary>
        public void GetProcessorRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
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

                m_controlWrapper.GetProcessorRatio(ref pRatioValue, ref pRatioRange);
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
        /// bRebootSystem is set to false before the null check, so a missing proxy reports that no
        /// reboot is needed; otherwise it carries the remote wrapper's out value.
        /// </summary>
        public void SetProcessorRatio(uint ratioValue, out bool bRebootSystem)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            bRebootSystem = false;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.SetProcessorRatio(ratioValue, out bRebootSystem);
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
        /// The out data is set to null first, so a caller without a proxy receives null and must
        /// check for it.
        /// </summary>
        public void GetProcessorBaseClock(out TuningConfigData pBclkConfigData)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            pBclkConfigData = null;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.GetProcessorBaseClock(out pBclkConfigData);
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
        /// Applies a full base-clock configuration object; the float overload below takes only a
        /// frequency. Both default bRebootSystem to false.
        /// </summary>
        public void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            bRebootSystem = false;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.SetProcessorBaseClock(bclkConfigData, out bRebootSystem);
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
        /// Frequency-only overload, forwarded to the matching remote overload under the same mutex.
        /// </summary>
        public void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            bRebootSystem = false;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.SetProcessorBaseClock(newClockFrequency, out bRebootSystem);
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
        /// Returns null in pMemoryConfigData when no proxy exists.
        /// </summary>
        public void GetMemoryRatio(out TuningConfigData pMemoryConfigData)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            pMemoryConfigData = null;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.GetMemoryRatio(out pMemoryConfigData);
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
        /// Same reboot-flag contract as the other setters that have an out bRebootSystem.
        /// </summary>
        public void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            bRebootSystem = false;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.SetMemoryRatio(memoryConfigData, out bRebootSystem);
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
        /// The list is passed by ref, so the remote call may hand back a different list; with no
        /// proxy the caller's list is left untouched.
        /// </summary>
        public void GetVoltageConfig(ref List<TuningConfigData> pTuningConfigDatas)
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

                m_controlWrapper.GetVoltageConfig(ref pTuningConfigDatas);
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
        /// Also takes the list by ref, so the caller's reference reflects whatever the remote call
        /// assigns to it.
        /// </summary>
        public void SetVoltageConfig(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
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

                m_controlWrapper.SetVoltageConfig(ref pSaveTunningConfigDatas);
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
        /// Returns null in pPowerLimitConfigData when no proxy exists.
        /// </summary>
        public void GetProcessorPowerLimit(out TuningConfigData pPowerLimitConfigData)
        {
            bool bCreatedNew = false;
            Mutex serviceStopMutex = null;
            bool mutexInitialOwnership = false;

            pPowerLimitConfigData = null;
            if (m_controlWrapper == null)
                return;

            try
            {
                serviceStopMutex = new Mutex(mutexInitialOwnership, MutexName, out bCreatedNew);
                if (!(mutexInitialOwnership && !bCreatedNew))
                {
                    serviceStopMutex.WaitOne();
                }

                m_controlWrapper.GetProcessorPowerLimit(out pPowerLimitConfigData);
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
        /// Unlike the ratio and base-clock setters, this one has no reboot flag.
        /// </summary>
        public void SetProcessorPowerLimit(SaveTunningConfigData powerLimitConfigData)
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

                m_controlWrapper.SetProcessorPowerLimit(powerLimitConfigData);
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
        /// Releases resources and then suppresses the finalizer, since nothing remains for it to
        /// do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The base IsDisposed flag makes release run only once, so repeated Dispose calls do
            // nothing.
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
        /// Handler wired to the event proxy; re-raises the event with the original sender and
        /// arguments, and does nothing when no subscriber is attached.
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
        /// Connects only while no proxy exists. It reuses a channel already registered under this
        /// instance's name; otherwise it builds and registers one and maps the wrapper interface to
        /// the proxy URL, then gets the proxy and hooks events.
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
                        // The channel carries a server sink with full type filtering because the
                        // remote side calls back into this process when it raises events, and
                        // delegates cross remoting only at that filter level.
                        BinaryServerFormatterSinkProvider svrProv = new BinaryServerFormatterSinkProvider();
                        svrProv.TypeFilterLevel = TypeFilterLevel.Full;

                        BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();

                        Hashtable ipcProperties = new Hashtable();

                        // Translating the well-known Administrators SID gives the group's local
                        // account name, which restricts who may connect to this channel's port.
                        NTAccount identity = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        ipcProperties.Add("authorizedGroup", identity.Value);
                        ipcProperties.Add("portName", strPortName);
                        ipcProperties.Add("exclusiveAddressUse", "false");
                        ipcProperties.Add("name", strChanelName);

                        m_ipcClientChannel = new IpcChannel(ipcProperties, clientProv, svrProv);
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);
                        // Checked first because registering the same client type twice is
                        // rejected, and a second instance in the process would try to do so.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IOverclockBasicControlWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                new WellKnownClientTypeEntry(typeof(IOverclockBasicControlWrapper), strProxyUrl));
                        }
                    }

                    // Activator.GetObject only builds the proxy without contacting the server, so
                    // IsEngineSupported becomes true even if nothing listens; the first contact is
                    // the event subscription in InitEventProxy.
                    m_controlWrapper = (IOverclockBasicControlWrapper)Activator.GetObject(typeof(IOverclockBasicControlWrapper), strProxyUrl);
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
        /// Each step has its own try block, so a failure while unhooking events still lets the
        /// channel be unregistered; errors are only written to the console.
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
                    // Clearing the field keeps a later call from unregistering the same channel
                    // again.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Chains the remote Changed event to the event proxy's LocallyHandleChanged, and the
        /// proxy's own Changed to OnChanged, so a remote notification reaches this module's
        /// subscribers. Subscribes only on the first call.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new OverclockBasicControlWrapperEventProxy();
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
        /// Removes both hookups made by InitEventProxy; the new delegate instances still match the
        /// stored ones because delegate equality compares target and method.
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
