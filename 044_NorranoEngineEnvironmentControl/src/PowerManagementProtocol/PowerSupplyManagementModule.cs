/*
 * Client-side access to a power-supply management service over .NET Remoting IPC. The constructor
 * derives the endpoint URL and the channel, port and mutex names, then InitObjects registers or
 * reuses an IPC channel and obtains a proxy for IPowerSupplyManagementWrapper. Each public member
 * forwards to that proxy and returns a default when no proxy exists; the methods hold a named
 * mutex around the call, so callers using the same name in other processes are serialized. Change
 * notifications go from the remote wrapper through a PowerSupplyManagementWrapperEventProxy into
 * OnChanged and out through Changed. Dispose unhooks those handlers and gives back this instance's
 * share of the static channel-user count.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Norrano;
using Norrano.Engine;
using Norrano.Engine.EnvironmentControl;
using Norrano.Engine.EnvironmentControl.PowerManagementProtocol;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using Norrano.EnvironmentControl.Common.EventProxy.PowerManagementProtocol;

namespace Norrano.Engine.EnvironmentControl.PowerManagementProtocol
{
    public class PowerSupplyManagementModule :
        EnvironmentControlBaseModule,
        IPowerSupplyManagementWrapper,
        IPowerSupplyManagement,
        IPowerSupplyManagementEventHandler,
        IDisposable
    {
        #region Private Const Fields

        /// <summary>
        /// Used as the first path segment of ProxyURL.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl"; //wrapper main feature.
        /// <summary>
        /// Used as the last URL segment and inside the channel, port and mutex names.
        /// </summary>
        private const string STR_SUB_FEATURE_NAME = "PowerSupplyManagement"; //wrapper sub feature.

        #endregion Private Const Fields

        #region Private Fields

        /// <summary>
        /// Remoting proxy to the service. It stays null when InitObjects fails before
        /// Activator.GetObject, and then every member returns its default without any remote call.
        /// </summary>
        private IPowerSupplyManagementWrapper m_controlWrapper;
        /// <summary>
        /// Static, so it is shared by all instances in the AppDomain. Each successful InitObjects
        /// adds one, whether it created the channel or reused it. ReleaseObjectResources subtracts
        /// one and unregisters the channel once the count reaches zero.
        /// </summary>
        private static int s_channelUserCount;
        /// <summary>
        /// Relays the remote Changed event to OnChanged. It is created once per instance by
        /// InitEventProxy.
        /// </summary>
        private PowerSupplyManagementWrapperEventProxy m_eventProxyHandler;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// IsEngineSupported starts as false and only InitObjects sets it to true, so a failed
        /// setup leaves it false.
        /// </summary>
        public PowerSupplyManagementModule() : base()
        {
            string strMutexPortName = string.Empty;

            IsEngineSupported = false;
            base.ProxyURL =
                string.Format(
                    "ipc://{0}/{1}/{2}",
                    ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

            //gain mutex port name.
            strMutexPortName = string.Format("{0}Mutex", ProxyPortName);

            //generate required protocol flags.
            base.ChannelGuid = Guid.NewGuid();
            // This name is the same for every instance, which lets InitObjects find a channel that
            // an earlier instance already registered.
            base.ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            // The fresh GUID gives each instance its own port name, for example
            // "PowerSupplyManagementPort.<guid>", so a newly created channel never collides with
            // another instance's port.
            base.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            // For example, "NorranoECEngineMutex.PowerSupplyManagement". Every caller that derives
            // this same name waits on the same mutex.
            base.MutexName = string.Format("{0}.{1}", strMutexPortName, STR_SUB_FEATURE_NAME);

            // Setup errors are swallowed here, so callers must check IsEngineSupported. If
            // InitEventProxy throws after the proxy was assigned, m_controlWrapper is already set
            // and the members still forward calls even though IsEngineSupported is false.
            try
            {
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }

        #endregion Constructors

        #region Destructors

        /// <summary>
        /// Dispose() suppresses finalization, so this only runs for instances that were never
        /// disposed explicitly.
        /// </summary>
        ~PowerSupplyManagementModule()
        {
            Dispose(true);
        }

        #endregion Destructors

        #region Public Events

        /// <summary>
        /// Raised through OnChanged whenever the remote wrapper fires its own Changed event.
        /// </summary>
        public event EventHandler Changed;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Returns false both when the service reports no support and when the remote call fails,
        /// so false does not tell those two cases apart.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bReturn = false;

                if (m_controlWrapper == null)
                {
                    return (bReturn);
                }

                try
                {
                    bReturn = m_controlWrapper.IsSupported;
                }
                catch
                {
                    bReturn = false;
                }

                return (bReturn);
            }
        }

        /// <summary>
        /// Returns 0 when there is no proxy or the remote read throws, so 0 also means the value
        /// could not be read.
        /// </summary>
        public int FirmwareMainVersion
        {
            get
            {
                int iReturn = 0;

                if (m_controlWrapper == null)
                {
                    return (iReturn);
                }

                try
                {
                    iReturn = m_controlWrapper.FirmwareMainVersion;
                }
                catch
                {
                    iReturn = 0;
                }

                return (iReturn);
            }
        }

        /// <summary>
        /// Uses the same fallback as FirmwareMainVersion and returns 0 on a missing proxy or a
        /// failed call.
        /// </summary>
        public int FirmwareSubVersion
        {
            get
            {
                int iReturn = 0;

                if (m_controlWrapper == null)
                {
                    return (iReturn);
                }

                try
                {
                    iReturn = m_controlWrapper.FirmwareSubVersion;
                }
                catch
                {
                    iReturn = 0;
                }

                return (iReturn);
            }
        }

        /// <summary>
        /// Returns 0 when there is no proxy or the remote read fails.
        /// </summary>
        public uint HealthNumber
        {
            get
            {
                uint iReturn = 0;

                if (m_controlWrapper == null)
                {
                    return (iReturn);
                }

                try
                {
                    iReturn = m_controlWrapper.HealthNumber;
                }
                catch
                {
                    iReturn = 0;
                }

                return (iReturn);
            }
        }

        /// <summary>
        /// Unlike the properties above, this has no try/catch, so a failing remote read throws to
        /// the caller.
        /// </summary>
        public int PowerSupplyUnitCount
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return (0);
                }

                return (m_controlWrapper.PowerSupplyUnitCount);
            }
        }

        /// <summary>
        /// This also lets remote failures propagate and returns 0 only when there is no proxy.
        /// </summary>
        public int PowerSupplyUnitMaximumCount
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return (0);
                }

                return (m_controlWrapper.PowerSupplyUnitMaximumCount);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Exceptions from the mutex or from the remote call are rethrown to the caller, and the
        /// finally block still runs first.
        /// </summary>
        public void Enable(bool bEnable)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                // With initiallyOwned false, this constructor opens the named mutex if it exists
                // or creates it otherwise. Ownership is gained only through the WaitOne below.
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                // isLockMutex is always false here, so the condition is always true and WaitOne
                // always runs.
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.Enable(bEnable);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    // This runs after the wrapper call, even when the call throws, so the next
                    // waiter in any process can proceed.
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Any failure, including failure to open or wait on the mutex, gives false instead of an
        /// exception.
        /// </summary>
        public bool IsEnable()
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;
            bool bReturn = false;

            if (m_controlWrapper == null)
            {
                return (bReturn);
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                bReturn = m_controlWrapper.IsEnable();
                return (bReturn);
            }
            catch
            {
                bReturn = false;
                return (bReturn);
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The index goes to the wrapper unchecked. Any exception, such as one from an out-of-range
        /// index on the service side, becomes false.
        /// </summary>
        public bool IsExist(int powerSupplyUnitIndex)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;
            bool bReturn = false;

            if (m_controlWrapper == null)
            {
                return (bReturn);
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                bReturn = m_controlWrapper.IsExist(powerSupplyUnitIndex);
                return (bReturn);
            }
            catch
            {
                bReturn = false;
                return (bReturn);
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The list is passed by ref to the proxy, so whatever the wrapper returns replaces the
        /// caller's reference. When there is no proxy, the list is left untouched.
        /// </summary>
        public void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.Get(ref pManufacturerInformations);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The out value is set to null first so that the early return still gives the caller a
        /// defined result.
        /// </summary>
        public void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;
            pManufacturerInformation = null;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.Get(powerSupplyUnitIndex, out pManufacturerInformation);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The collection is passed by ref to the proxy. With no proxy the method returns at once
        /// and the caller's collection is left unchanged.
        /// </summary>
        public void Get(int powerSupplyUnitIndex, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.Get(powerSupplyUnitIndex, ref pHardwareMonitoredDatas);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Errors are rethrown after the mutex is released. With no proxy, the page change is
        /// silently skipped.
        /// </summary>
        public void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.SetPage(powerSupplyUnitIndex, newPageIndex);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        public void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;
            // This is zeroed before the null check so that it is 0 when no proxy exists.
            pCurrentPageIndex = 0;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.GetPage(powerSupplyUnitIndex, out pCurrentPageIndex);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// This follows the same pattern: it is skipped without a proxy and rethrows errors after
        /// releasing the mutex.
        /// </summary>
        public void ClearFaults(int powerSupplyUnitIndex)
        {
            bool bMutexCreatedNew = false;
            Mutex lockObject = null;
            bool isLockMutex = false;

            if (m_controlWrapper == null)
            {
                return;
            }
            
            try
            {
                lockObject = new Mutex(isLockMutex, MutexName, out bMutexCreatedNew);
                if (!(isLockMutex && bMutexCreatedNew))
                {
                    lockObject.WaitOne();
                }

                m_controlWrapper.ClearFaults(powerSupplyUnitIndex);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (lockObject != null)
                {
                    lockObject.ReleaseMutex();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the resources have already been released.
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed check turns repeated calls into no-ops. The flag is set even when
            // disposing is false, in which case nothing is released.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    ReleaseObjectResources();
                }

                IsDisposed = true;
            }
        }

        protected void OnChanged(object sender, EventArgs e)
        {
            // This check avoids a NullReferenceException when nobody has subscribed to Changed.
            if (Changed == null)
            {
                return;
            }

            Changed.Invoke(sender, e);
        }

        #endregion Protected Methods

        #region Private Methods
        
        /// <summary>
        /// This only acts while m_controlWrapper is null, so a second call after a successful setup
        /// does nothing.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string ipcURL = this.ProxyURL;
                string strName = this.ChannelName;
                string strPort = this.PortName;
                if (m_controlWrapper == null)
                {
                    // This reuses a channel that this AppDomain already registered under the same
                    // name, for example one from an earlier instance.
                    m_ipcClientChannel = ChannelServices.GetChannel(strName) as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        // The Full filter level lets this channel deserialize delegates and object
                        // references in incoming remoting messages, which the event callbacks
                        // need.
                        BinaryServerFormatterSinkProvider sp = new BinaryServerFormatterSinkProvider();
                        sp.TypeFilterLevel = TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider cp = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        // The Administrators group is looked up by SID and translated into its
                        // account name, so the name matches on systems with a localized group
                        // name. Only members of that group are authorized on this channel's port.
                        SecurityIdentifier sids = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        NTAccount ntWorld = (NTAccount)sids.Translate(typeof(NTAccount));
                        properties.Add("authorizedGroup", ntWorld.Value);
                        properties.Add("portName", strPort);
                        // Setting this to false lets other processes use the same port name
                        // instead of it being held exclusively.
                        properties.Add("exclusiveAddressUse", "false");
                        properties.Add("name", strName);
                        m_ipcClientChannel = new IpcChannel(properties, cp, sp);
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // A type can be registered only once per AppDomain, so this checks for an
                        // existing registration first.
                        if (RemotingConfiguration.IsWellKnownClientType(
                            typeof(IPowerSupplyManagementWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                new WellKnownClientTypeEntry(
                                    typeof(IPowerSupplyManagementWrapper),
                                    ipcURL));
                        }
                    }
                    // The count goes up even when an existing channel was reused. Each instance
                    // therefore counts once toward keeping the channel registered.
                    Interlocked.Increment(ref s_channelUserCount);
                    // Activator.GetObject only builds a proxy for the URL and does not contact the
                    // service. A missing service shows up later as exceptions from member calls.
                    m_controlWrapper =  
                        (IPowerSupplyManagementWrapper)
                            Activator.GetObject(
                                typeof(IPowerSupplyManagementWrapper), ipcURL);

                    // A true value here means only that a proxy was obtained, not that the service
                    // responded.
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
        /// Each step has its own try/catch that logs to the console and swallows the error. A
        /// failure while unhooking events therefore cannot stop the channel release.
        /// </summary>
        private void ReleaseObjectResources()
        {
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
                    // For example, with two instances the first registers the channel and the
                    // count is 1, and the second reuses it and the count is 2. Disposing the first
                    // leaves the count at 1 and keeps the channel. Disposing the second brings it
                    // to 0 and unregisters the channel.
                    if (Interlocked.Decrement(ref s_channelUserCount) <= 0)
                    {
                        ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    }
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// It builds the chain: remote Changed, then the proxy's LocallyHandleChanged, then the
        /// proxy's Changed, then OnChanged. Adding a handler to m_controlWrapper.Changed is a call
        /// on the remote proxy, so an unreachable service can throw here.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new PowerSupplyManagementWrapperEventProxy();
                    m_eventProxyHandler.Changed +=
                        new EventHandler(OnChanged);
                    m_controlWrapper.Changed += 
                        new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Newly created delegates remove the earlier subscriptions because delegate equality
        /// compares the target and the method, not the instance.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                m_eventProxyHandler.Changed -=
                    new EventHandler(OnChanged);
                    m_controlWrapper.Changed -=
                        new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }

        #endregion Private Methods
    }
}
