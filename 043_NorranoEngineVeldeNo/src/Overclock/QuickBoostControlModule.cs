/*
 * Connects to a QuickBoost control object in another process over a .NET Remoting IPC channel,
 * passes property reads and commands through to it, and raises its level-change notifications
 * again to local subscribers. The constructor builds the endpoint, channel, port and mutex names,
 * then InitObjects registers or reuses the channel, obtains the remote proxy and wires the event
 * chain through a QuickBoostControlWrapperEventProxy. Property getters fall back to defaults when
 * there is no proxy or the remote call fails. Commands run while holding a named mutex and let
 * remote failures propagate. Dispose unhooks the events and unregisters the channel.
 */
using Norrano.VeldeNo.Common.EventProxy;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;


namespace Norrano.Engine.VeldeNo.Overclock
{
    [Serializable]
    public class QuickBoostControlModule : EngineControlModule, IQuickBoostControlWrapper, IQuickBoostControl, IQuickBoostControlEventHandler, IDisposable
    {
        /// <summary>
        /// Both names become path segments of the remote URL; the sub-feature name also forms the
        /// channel and port names.
        /// </summary>
        const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        const string STR_SUB_FEATURE_NAME = "QuickBoost";

        /// <summary>
        /// Remote proxy returned by Activator.GetObject; null means initialization failed before
        /// the proxy was obtained, and every member then returns its default.
        /// </summary>
        IQuickBoostControlWrapper m_controlWrapper = null;
        /// <summary>
        /// Local object handed to the remote LevelChanged event; its own LevelChanged is hooked to
        /// OnQuickBoostLevelChanged.
        /// </summary>
        QuickBoostControlWrapperEventProxy m_eventProxyHandler = null;

        public QuickBoostControlModule()
        {
            string mutexName = string.Empty;

            IsEngineSupported = false;

            ProxyURL = string.Format("ipc://{0}/{1}/{2}",
                ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexName = string.Format("{0}Mutex", ProxyPortName);

            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            // The GUID makes each instance's local port name unique, so several clients do not
            // collide on the port that receives callbacks.
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, Guid.NewGuid());
            // The name depends only on ProxyPortName and constants, so every client with the same
            // ProxyPortName, in any process, shares this mutex.
            MutexName = string.Format("{0}.{1}", mutexName, ChannelName);

            // Construction never throws. If InitEventProxy fails after the proxy was assigned,
            // m_controlWrapper stays non-null while IsEngineSupported is false again.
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
        /// With disposing false, the finalizer only marks the object disposed and does not touch
        /// the channel or event subscriptions.
        /// </summary>
        ~QuickBoostControlModule()
        {
            Dispose(false);
        }

        #region Implemenet of the IQuickBoostControl
        /// <summary>
        /// This and the following read-only properties use the same pattern: default value when
        /// there is no proxy, remote value otherwise, and the default again if the remote call
        /// throws, so remoting errors never reach the caller.
        /// </summary>
        public string ProfileDirectory
        {
            get
            {
                string profileDirectory = string.Empty;

                if (m_controlWrapper == null)
                {
                    return profileDirectory;
                }

                try
                {
                    profileDirectory = m_controlWrapper.ProfileDirectory;
                }
                catch
                {
                    profileDirectory = string.Empty;
                }

                return profileDirectory;
            }
            // Writes are dropped silently when there is no proxy or the remote call fails.
            set
            {
                if (m_controlWrapper == null)
                {
                    return;
                }

                try
                {
                    m_controlWrapper.ProfileDirectory = value;
                }
                catch
                {
                    return;
                }
            }
        }

        public bool IsSupported
        {
            get
            {
                bool isSupported = false;

                if (m_controlWrapper == null)
                {
                    return isSupported;
                }

                try
                {
                    isSupported = m_controlWrapper.IsSupported;
                }
                catch
                {
                    isSupported = false;
                }

                return isSupported;
            }
        }

        public bool IsTurboModeSupported
        {
            get
            {
                bool isSupportTurboMode = false;

                if (m_controlWrapper == null)
                {
                    return isSupportTurboMode;
                }

                try
                {
                    isSupportTurboMode = m_controlWrapper.IsTurboModeSupported;
                }
                catch
                {
                    isSupportTurboMode = false;
                }

                return isSupportTurboMode;
            }
        }

        public QuickBoostLevels CurrentLevel
        {
            get
            {
                // Unknow is returned both when no proxy exists and when the remote read throws.
                QuickBoostLevels currentLevel = QuickBoostLevels.Unknow;

                if (m_controlWrapper == null)
                {
                    return currentLevel;
                }

                try
                {
                    currentLevel = m_controlWrapper.CurrentLevel;
                }
                catch
                {
                    currentLevel = QuickBoostLevels.Unknow;
                }

                return currentLevel;
            }
        }

        public uint FlexRatio
        {
            get
            {
                // Zero doubles as the "unavailable" value, so callers cannot tell it apart from a
                // real zero ratio.
                uint flexRatio = 0;

                if (m_controlWrapper == null)
                {
                    return flexRatio;
                }

                try
                {
                    flexRatio = m_controlWrapper.FlexRatio;
                }
                catch
                {
                    flexRatio = 0;
                }

                return flexRatio;
            }
        }

        public bool RealTimeOverclock
        {
            get
            {
                bool realTimeOverclock = false;

                if (m_controlWrapper == null)
                {
                    return realTimeOverclock;
                }

                try
                {
                    realTimeOverclock = m_controlWrapper.RealTimeOverclock;
                }
                catch
                {
                    realTimeOverclock = false;
                }

                return realTimeOverclock;
            }
        }

        public void SetLevel(QuickBoostLevels newLevel)
        {
            bool mutexIsCreated = false;

            Mutex m = null;
            bool manuallyOwnMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // The mutex is opened without initial ownership; the name lets separate processes
                // serialize their remote commands.
                m = new Mutex(manuallyOwnMutex, MutexName, out mutexIsCreated);

                // manuallyOwnMutex is always false here, so the condition is always true and
                // WaitOne always runs, blocking until the mutex is free.
                if (!(manuallyOwnMutex && mutexIsCreated))
                {
                    m.WaitOne();
                }


                m_controlWrapper.SetLevel(newLevel);
            }
            catch
            {
                // Unlike the property getters, remote failures are rethrown to the caller
                // unchanged.
                throw;
            }
            finally
            {
                if (m != null)
                {
                    // Released in finally so a failing remote call does not leave the
                    // cross-process mutex held.
                    m.ReleaseMutex();
                }
            }
        }

        public void GetOriginalCpuFrequency(out float pFrequency)
        {
            bool mutexIsCreated = false;

            Mutex m = null;
            bool manuallyOwnMutex = false;

            // Preset so the out parameter holds 0 even on the early return when there is no proxy.
            pFrequency = 0.0f;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                m = new Mutex(manuallyOwnMutex, MutexName, out mutexIsCreated);

                if (!(manuallyOwnMutex && mutexIsCreated))
                {
                    m.WaitOne();
                }


                m_controlWrapper.GetOriginalCpuFrequency(out pFrequency);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (m != null)
                {
                    m.ReleaseMutex();
                }
            }
        }

        public void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            bool mutexIsCreated = false;

            Mutex m = null;
            bool manuallyOwnMutex = false;

            // As above, a missing proxy yields 0.0f rather than an error.
            pFrequency = 0.0f;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                m = new Mutex(manuallyOwnMutex, MutexName, out mutexIsCreated);

                if (!(manuallyOwnMutex && mutexIsCreated))
                {
                    m.WaitOne();
                }


                m_controlWrapper.GetCpuFrequencyEstermation(level, out pFrequency);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (m != null)
                {
                    m.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Same mutex-guarded sequence as SetLevel, but it calls the remote SetLevel_RealTime.
        /// </summary>
        public void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            bool mutexIsCreated = false;

            Mutex m = null;
            bool manuallyOwnMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                m = new Mutex(manuallyOwnMutex, MutexName, out mutexIsCreated);

                if (!(manuallyOwnMutex && mutexIsCreated))
                {
                    m.WaitOne();
                }

                m_controlWrapper.SetLevel_RealTime(newLevel);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (m != null)
                {
                    m.ReleaseMutex();
                }
            }
        }


        public event QuickBoostLevelChangedEventHandler LevelChanged;
        #endregion


        #region Implemenet of the IDisposable
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed makes repeated calls harmless. Only the explicit Dispose path releases the
        /// remoting resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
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


        /// <summary>
        /// End of the local event chain. It passes on the sender and args it receives and does
        /// nothing when there are no subscribers.
        /// </summary>
        protected void OnQuickBoostLevelChanged(object sender, QuickBoostLevelChangedEventArgs e)
        {
            if (LevelChanged != null)
            {
                LevelChanged(sender, e);
            }
        }


        private void InitObjects()
        {
            string url = string.Empty;
            string channelName = string.Empty;
            string portName = string.Empty;

            try
            {
                url = ProxyURL;
                channelName = ChannelName;
                portName = PortName;

                if (m_controlWrapper == null)    
                {
                    // Reuses a channel already registered in this AppDomain under the same name;
                    // in that case the freshly generated PortName is not used.
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        // A server sink is needed because subscribing to the remote event makes
                        // the other process call back into this one.
                        BinaryServerFormatterSinkProvider ipcServerSinkProvider = new BinaryServerFormatterSinkProvider();
                        // Low restricts which types the server sink will deserialize from incoming
                        // calls.
                        ipcServerSinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

                        BinaryClientFormatterSinkProvider ipcClientSinkProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> ipcChannelProperty = new Dictionary<string, string>();
                        // Resolves the account name of the built-in Administrators group from its
                        // well-known SID, so callers on the port are limited to that group.
                        NTAccount AuthorizedGroup = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;

                        ipcChannelProperty.Add("authorizedGroup", AuthorizedGroup.Value);
                        ipcChannelProperty.Add("portName", portName);
                        // False lets more than one channel share the same port name.
                        ipcChannelProperty.Add("exclusiveAddressUse", "false");
                        ipcChannelProperty.Add("name", channelName);

                        m_ipcClientChannel = new IpcChannel(ipcChannelProperty, ipcClientSinkProvider, ipcServerSinkProvider);

                        // The second argument, false, registers the channel without requiring
                        // security.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Registers the client-type mapping only once per AppDomain, since
                        // registering it twice would fail.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IQuickBoostControlWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                new WellKnownClientTypeEntry(typeof(IQuickBoostControlWrapper), url));
                        }
                    }

                    // GetObject only builds a transparent proxy without contacting the server.
                    // IsEngineSupported therefore becomes true even if the server is absent, and
                    // the first real call is what fails.
                    m_controlWrapper = (IQuickBoostControlWrapper)Activator.GetObject(typeof(IQuickBoostControlWrapper), url);
                    IsEngineSupported = true;

                    // Must run after m_controlWrapper is assigned, because it subscribes to the
                    // proxy's event.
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
            // Each release step has its own try, so a failed event unhook does not prevent the
            // channel from being unregistered; errors are written to the console.
            try
            {
                ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Cleared so a second release attempt skips the unregistration.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void InitEventProxy()
        {
            try
            {
                // The null check stops a second call from adding duplicate subscriptions.
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new QuickBoostControlWrapperEventProxy();
                    m_eventProxyHandler.LevelChanged += new QuickBoostLevelChangedEventHandler(OnQuickBoostLevelChanged);

                    // Subscribing across remoting sends a delegate to the remote side that targets
                    // the local event proxy, which is later called back through the IPC channel.
                    m_controlWrapper.LevelChanged += new QuickBoostLevelChangedEventHandler(m_eventProxyHandler.LocallyHandleQuickBoostLevelChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does nothing if the event proxy was never created, for example when initialization
        /// failed early.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                // New delegate instances still remove the earlier subscriptions, because delegates
                // compare equal by target and method.
                m_eventProxyHandler.LevelChanged -= new QuickBoostLevelChangedEventHandler(OnQuickBoostLevelChanged);
                // Unsubscribing is a remote call and can throw when the server is gone;
                // ReleaseObjectResources catches that.
                m_controlWrapper.LevelChanged -= new QuickBoostLevelChangedEventHandler(m_eventProxyHandler.LocallyHandleQuickBoostLevelChanged);
            }
            catch
            {
                throw;
            }
        }
    }
}
