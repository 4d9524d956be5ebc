/*
 * Client-side proxy for a QuickBoost control object hosted in another process over .NET Remoting
 * IPC. The constructor builds the URL, channel, port and mutex names, then `InitObjects` registers
 * a two-way IPC channel, obtains a remote proxy and links the remote `LevelChanged` through an
 * event proxy object to this class's `LevelChanged`. Property getters return a default value
 * (empty, false, `leOff` or 0) when there is no proxy or when the remote call throws. The four
 * methods serialize their remote calls through a named mutex and rethrow failures. `Dispose`
 * unhooks the events and unregisters the channel.
 */
using Norrano.VeldeNo.Common.EventProxy;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;

namespace Norrano.Engine.VeldeNo.Overclock
{
    [Serializable()]
    public class QuickBoostControlModule : EngineControlModule, IQuickBoostControlWrapper, IDisposable
    {
        #region Fields

        const string STR_MAIN_FEATURE_NAME = @"VeldeNo";
        const string STR_SUB_FEATURE_NAME = @"QuickBoost";

        /// <summary>
        /// Transparent proxy to the remote object. It stays null if `InitObjects` fails early, and
        /// every member checks it for null first.
        /// </summary>
        IQuickBoostControlWrapper m_controlWrapper;
        /// <summary>
        /// Local object whose handler is subscribed to the remote event, so callbacks from the
        /// other process land here and are re-raised through `OnQuickBoostLevelChanged`.
        /// </summary>
        QuickBoostControlWrapperEventProxy m_eventProxyHandler;
        
        #endregion

        #region Events

        public event QuickBoostLevelChangedEventHandler LevelChanged;

        #endregion

        #region Constructor/Destructor

        public QuickBoostControlModule()
        {
            string strLocalMutexName = string.Empty;

            IsEngineSupported = false;

            ProxyURL = string.Format(@"ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

            strLocalMutexName = string.Format(@"{0}Mutex", ProxyPortName);
            ChannelName = string.Format(@"ipc{0}Channel", STR_SUB_FEATURE_NAME);
            PortName = string.Format(@"{0}Port.{1}", STR_SUB_FEATURE_NAME, Guid.NewGuid());
            MutexName = string.Format(@"{0}.{1}", strLocalMutexName, ChannelName);

            // Any failure in `InitObjects`, including its last step `InitEventProxy`, leaves
            // `IsEngineSupported` false instead of escaping the constructor.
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
        /// The finalizer only marks the object disposed. The channel and event hooks are released
        /// only through `Dispose()`.
        /// </summary>
        ~QuickBoostControlModule()
        {
            Dispose(false);
        }

        #endregion

        #region IQuickBoostControl Members

        /// <summary>
        /// The setter silently drops the value when there is no proxy or when the remote call
        /// fails.
        /// </summary>
        public string ProfileDirectory
        {
            get
            {
                string strProfile = string.Empty;

                if (null == m_controlWrapper)
                {
                    return strProfile;
                }

                try
                {
                    strProfile = m_controlWrapper.ProfileDirectory;
                }
                catch
                {
                    strProfile = string.Empty;
                }

                return strProfile;
            }
            set
            {
                if (null == m_controlWrapper)
                {
                    return;
                }

                try
                {
                    m_controlWrapper.ProfileDirectory = value;
                }
                catch
                {
                }
            }
        }
        public bool IsSupported
        {
            get
            {
                bool bIsSupported = false;

                if (null == m_controlWrapper)
                {
                    return bIsSupported;
                }

                try
                {
                    bIsSupported = m_controlWrapper.IsSupported;
                }
                catch
                {
                    bIsSupported = false;
                }

                return bIsSupported;
            }
        }
        public bool IsTurboModeSupported
        {
            get
            {
                bool bIsTurboModeSupported = false;

                if (null == m_controlWrapper)
                {
                    return bIsTurboModeSupported;
                }

                try
                {
                    bIsTurboModeSupported = m_controlWrapper.IsTurboModeSupported;
                }
                catch
                {
                    bIsTurboModeSupported = false;
                }

                return bIsTurboModeSupported;
            }
        }
        /// <summary>
        /// Falls back to `leOff`, so callers cannot tell an unreachable server from a real Off
        /// level.
        /// </summary>
        public QuickBoostLevels CurrentLevel
        {
            get
            {
                QuickBoostLevels quickBoostLevel = QuickBoostLevels.leOff;

                if (null == m_controlWrapper)
                {
                    return quickBoostLevel;
                }

                try
                {
                    quickBoostLevel = m_controlWrapper.CurrentLevel;
                }
                catch
                {
                    quickBoostLevel = QuickBoostLevels.leOff;
                }

                return quickBoostLevel;
            }
        }
        /// <summary>
        /// Falls back to 0 under the same conditions as the other getters.
        /// </summary>
        public uint FlexRatio
        {
            get
            {
                uint uiFlexRatio = 0;

                if (null == m_controlWrapper)
                {
                    return uiFlexRatio;
                }

                try
                {
                    uiFlexRatio = m_controlWrapper.FlexRatio;
                }
                catch
                {
                    uiFlexRatio = 0;
                }

                return uiFlexRatio;
            }
        }
        public bool RealTimeOverclock
        {
            get
            {
                bool bIsRealTimeOverclock = false;

                if (null == m_controlWrapper)
                {
                    return bIsRealTimeOverclock;
                }

                try
                {
                    bIsRealTimeOverclock = m_controlWrapper.RealTimeOverclock;
                }
                catch
                {
                    bIsRealTimeOverclock = false;
                }

                return bIsRealTimeOverclock;
            }
        }
        /// <summary>
        /// `new Mutex(true, ...)` gives immediate ownership only when it creates the mutex.
        /// Otherwise the existing mutex is opened without ownership, and `WaitOne` blocks with no
        /// timeout until the other holder releases it. The `finally` block releases the mutex
        /// whether or not the remote call succeeds, and the exception is rethrown.
        /// </summary>
        public void SetLevel(QuickBoostLevels newLevel)
        {
            bool bCreatedNewLocalMutex = false;
            Mutex localMutex = null;

            if (null == m_controlWrapper)
            {
                return;
            }

            try
            {
                localMutex = new Mutex(true, MutexName, out bCreatedNewLocalMutex);
                if (!bCreatedNewLocalMutex)
                {
                    localMutex.WaitOne();
                }

                m_controlWrapper.SetLevel(newLevel);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (null != localMutex)
                {
                    localMutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// `pFrequency` is set to 0 first, so callers read 0 when there is no proxy. Locking is the
        /// same as in `SetLevel`.
        /// </summary>
        public void GetOriginalCpuFrequency(out float pFrequency)
        {
            bool bCreatedNewLocalMutex = false;
            Mutex localMutex = null;

            pFrequency = 0.0f;

            if (null == m_controlWrapper)
            {
                return;
            }

            try
            {
                localMutex = new Mutex(true, MutexName, out bCreatedNewLocalMutex);
                if (!bCreatedNewLocalMutex)
                {
                    localMutex.WaitOne();
                }

                m_controlWrapper.GetOriginalCpuFrequency(out pFrequency);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (null != localMutex)
                {
                    localMutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Uses the same zero default and mutex handling as `GetOriginalCpuFrequency`, with `level`
        /// passed unchanged to the remote side.
        /// </summary>
        public void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency)
        {
            bool bCreatedNewLocalMutex = false;
            Mutex localMutex = null;

            pFrequency = 0.0f;

            if (null == m_controlWrapper)
            {
                return;
            }

            try
            {
                localMutex = new Mutex(true, MutexName, out bCreatedNewLocalMutex);
                if (!bCreatedNewLocalMutex)
                {
                    localMutex.WaitOne();
                }

                m_controlWrapper.GetCpuFrequencyEstermation(level, out pFrequency);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (null != localMutex)
                {
                    localMutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Same mutex-guarded call pattern as `SetLevel`.
        /// </summary>
        public void SetLevel_RealTime(QuickBoostLevels newLevel)
        {
            bool bCreatedNewLocalMutex = false;
            Mutex localMutex = null;

            if (null == m_controlWrapper)
            {
                return;
            }

            try
            {
                localMutex = new Mutex(true, MutexName, out bCreatedNewLocalMutex);
                if (!bCreatedNewLocalMutex)
                {
                    localMutex.WaitOne();
                }

                m_controlWrapper.SetLevel_RealTime(newLevel);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (null != localMutex)
                {
                    localMutex.ReleaseMutex();
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Event Handling Method

        /// <summary>
        /// Passes the sender received from the event proxy through unchanged, rather than
        /// substituting `this`.
        /// </summary>
        protected void OnQuickBoostLevelChanged(object sender, QuickBoostLevelChangedEventArgs e)
        {
            if (null == LevelChanged)
            {
                return;
            }

            LevelChanged(sender, e);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Remoting resources are released only when `disposing` is true, that is, through
        /// `Dispose()`.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                ReleaseObjectResources();
            }

            IsDisposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reuses a channel already registered under `ChannelName`, for example by another instance
        /// in the same AppDomain. Only when none exists does it create the channel and register the
        /// well-known client type, and the type is registered once per AppDomain.
        /// </summary>
        private void InitObjects()
        {
            string strURL = string.Empty;
            string strPortName = string.Empty;
            string strChannelName = string.Empty;

            try
            {
                strURL = ProxyURL;
                strChannelName = ChannelName;
                strPortName = PortName;

                if (null == m_controlWrapper)
                {
                    m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;
                    if (null == m_ipcClientChannel)
                    {
                        // Full type filtering on the server sink lets the remote side pass
                        // delegates and object references back into this process, which the event
                        // callback needs.
                        BinaryServerFormatterSinkProvider binSSP = new BinaryServerFormatterSinkProvider();
                        binSSP.TypeFilterLevel = TypeFilterLevel.Full;

                        BinaryClientFormatterSinkProvider binCSP = new BinaryClientFormatterSinkProvider();

                        System.Collections.Generic.Dictionary<string, string> IpcCProperties = new System.Collections.Generic.Dictionary<string, string>();
                        SecurityIdentifier adminsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, (SecurityIdentifier)null); // "S-1-5-32-544"
                        NTAccount adminsNt = (adminsSid.Translate(typeof(NTAccount))) as NTAccount;
                        // The group is resolved from its SID, so the account name matches the OS
                        // language. `authorizedGroup` limits who may connect to this process's
                        // port.
                        IpcCProperties.Add("authorizedGroup", adminsNt.Value);
                        IpcCProperties.Add("portName", strPortName);
                        IpcCProperties.Add("exclusiveAddressUse", "false");
                        IpcCProperties.Add("name", strChannelName);

                        m_ipcClientChannel = new IpcChannel(IpcCProperties, binCSP, binSSP);
                        // The channel has both client and server sinks, so it both calls the
                        // remote object and receives its callbacks on `strPortName`.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        WellKnownClientTypeEntry entry = RemotingConfiguration.IsWellKnownClientType(typeof(IQuickBoostControlWrapper));
                        if (entry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IQuickBoostControlWrapper), strURL));
                        }
                    }

                    // `GetObject` returns a proxy without contacting the server. The first round
                    // trip is the event subscription in `InitEventProxy`, so an unreachable server
                    // shows up there.
                    m_controlWrapper = (IQuickBoostControlWrapper)Activator.GetObject(typeof(IQuickBoostControlWrapper), strURL);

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
        /// Each step has its own try block, so the channel is still unregistered even if unhooking
        /// the remote event fails. Clearing the field makes a repeat call skip unregistration.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                ReleaseEventProxy();
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }


            try
            {
                if (null != m_ipcClientChannel)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    m_ipcClientChannel = null;
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Hooks the local handler before subscribing to the remote event, so a callback arriving
        /// right away already has a subscriber. The null check limits this to a single setup.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (null == m_eventProxyHandler)
                {
                    m_eventProxyHandler = new QuickBoostControlWrapperEventProxy();
                    m_eventProxyHandler.LevelChanged += new QuickBoostLevelChangedEventHandler(OnQuickBoostLevelChanged);

                    m_controlWrapper.LevelChanged += new QuickBoostLevelChangedEventHandler(m_eventProxyHandler.LocallyHandleQuickBoostLevelChanged);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Removal uses new delegates, which compare equal to the ones added because they share the
        /// same target and method. The remote removal is a call to the other process and can throw.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (null == m_eventProxyHandler)
            {
                return;
            }

            try
            {
                m_eventProxyHandler.LevelChanged -= new QuickBoostLevelChangedEventHandler(OnQuickBoostLevelChanged);
                m_controlWrapper.LevelChanged -= new QuickBoostLevelChangedEventHandler(m_eventProxyHandler.LocallyHandleQuickBoostLevelChanged);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
