/*
 * Forwards power-supply management calls to a remote service over a .NET Remoting IPC channel and
 * relays the service's Changed event to local subscribers. The calls cover enabling, presence
 * checks, manufacturer and monitored data, page selection and fault clearing. The constructor
 * builds the URL, channel, port and mutex names and calls InitObjects. InitObjects registers or
 * reuses the named channel, counts it in a class-wide reference count, obtains the transparent
 * proxy and then wires the remote Changed event through a local event proxy. The interface methods
 * serialise remote calls with the named mutex, while the properties read the proxy without it.
 * Dispose unhooks the handlers and unregisters the channel when the last instance releases it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Security.Principal;

using Norrano.EnvironmentControl.Common.PowerManagementProtocol;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.EventProxy.PowerManagementProtocol;

namespace Norrano.Engine.EnvironmentControl.PowerManagementProtocol
{
    /// <summary>
    /// Implements the same interface as the remote object, so it can stand in for the raw proxy,
    /// and adds the relayed Changed event.
    /// </summary>
    public class PowerSupplyManagementModule
        : EngineControlModule, IPowerSupplyManagementWrapper, IDisposable
    {
        #region Fields
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "PowerSupplyManagement";

        /// <summary>
        /// Transparent proxy set in InitObjects. It stays assigned even if the event wiring that
        /// follows fails; IsEngineSupported is then false, yet the methods still forward to the
        /// proxy.
        /// </summary>
        private IPowerSupplyManagementWrapper m_controlWrapper;
        /// <summary>
        /// Static, so one count is shared by all instances of this class in the AppDomain; the
        /// channel is unregistered only when it falls back to 0.
        /// </summary>
        private static int s_channelRefCount = 0;

        /// <summary>
        /// Local object between the remote Changed event and OnChanged. InitEventProxy creates it
        /// once; while it is still null, ReleaseEventProxy skips unhooking.
        /// </summary>
        private PowerSupplyManagementWrapperEventProxy m_eventProxyHandler;
        #endregion

        #region Constructor/Destructor/Event
        public PowerSupplyManagementModule()
        {
            string mutexName = string.Empty;

            // Starts false; the catch below resets it to false if InitObjects throws, even after
            // InitObjects has already set it true.
            IsEngineSupported = false;
            ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexName = string.Format("{0}Mutex", ProxyPortName);
            ChannelGuid = System.Guid.NewGuid();
            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            MutexName = string.Format("{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);
            // Failures in InitObjects, including a failed subscription to the remote event, are
            // swallowed here; IsEngineSupported then reads false.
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
        /// Passes true as well, so the event handlers are unhooked and the reference count
        /// decremented when an instance is collected without Dispose.
        /// </summary>
        ~PowerSupplyManagementModule()
        {
            Dispose(true);
        }

        /// <summary>
        /// Raised by OnChanged, which InitEventProxy attaches to m_eventProxyHandler.Changed.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Properties
        /// <summary>
        /// The properties read the proxy without taking the mutex. This one and the firmware and
        /// health values below turn any remote failure into false or 0, so 0 can mean either a real
        /// value or an unreachable service.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bRes = false;

                if (m_controlWrapper == null)
                {
                    return bRes;
                }

                try
                {
                    bRes = m_controlWrapper.IsSupported;
                }
                catch
                {
                    bRes = false;
                }

                return bRes;
            }
        }

        public int FirmwareMainVersion
        {
            get
            {
                int nRes = 0;

                if (m_controlWrapper == null)
                {
                    return nRes;
                }

                try
                {
                    nRes = m_controlWrapper.FirmwareMainVersion;
                }
                catch
                {
                    nRes = 0;
                }

                return nRes;
            }
        }

        public int FirmwareSubVersion
        {
            get
            {
                int nRes = 0;

                if (m_controlWrapper == null)
                {
                    return nRes;
                }

                try
                {
                    nRes = m_controlWrapper.FirmwareSubVersion;
                }
                catch
                {
                    nRes = 0;
                }

                return nRes;
            }
        }

        public uint HealthNumber
        {
            get
            {
                uint nRes = 0;

                if (m_controlWrapper == null)
                {
                    return nRes;
                }

                try
                {
                    nRes = m_controlWrapper.HealthNumber;
                }
                catch
                {
                    nRes = 0;
                }

                return nRes;
            }
        }

        /// <summary>
        /// Unlike the properties above there is no try block, so a remote failure propagates to the
        /// caller; 0 is returned only when there is no proxy.
        /// </summary>
        public int PowerSupplyUnitCount
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return 0;
                }
                return m_controlWrapper.PowerSupplyUnitCount;
            }
        }

        public int PowerSupplyUnitMaximumCount
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return 0;
                }
                return m_controlWrapper.PowerSupplyUnitMaximumCount;
            }
        }
        #endregion

        #region Method
        #region IPowerSupplyManagement implements
        /// <summary>
        /// Same shape as every method below: return early without a proxy, take the named mutex,
        /// forward, and release in finally. When the mutex is newly created this thread already
        /// owns it; when it already existed, WaitOne blocks until ownership is granted. The name
        /// makes this serialise callers across threads and processes using the same MutexName.
        /// </summary>
        public void Enable(bool bEnable)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.Enable(bEnable);
            }
            catch
            {
                // Rethrows unchanged after finally has released the mutex.
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Unlike Enable, any failure, remote or in taking the mutex, is caught and reported as
        /// false, so false also means the state could not be read.
        /// </summary>
        public bool IsEnable()
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;
            bool bExist = false;

            if (m_controlWrapper == null)
            {
                return bExist;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                bExist = m_controlWrapper.IsEnable();
            }
            catch
            {
                bExist = false;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }

            return bExist;
        }

        /// <summary>
        /// Same catch-to-false handling as IsEnable. The index is passed through without a range
        /// check here.
        /// </summary>
        public bool IsExist(int powerSupplyUnitIndex)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;
            bool bExist = false;

            if (m_controlWrapper == null)
            {
                return bExist;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                bExist = m_controlWrapper.IsExist(powerSupplyUnitIndex);
            }
            catch
            {
                bExist = false;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }

            return bExist;
        }

        /// <summary>
        /// With no proxy the list is left exactly as the caller passed it; otherwise the remote
        /// call receives it by reference and may replace or fill it.
        /// </summary>
        public void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.Get(ref pManufacturerInformations);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        public void Get(int powerSupplyUnitIndex, out ManufacturerInformation pManufacturerInformation)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            // Set to null first so the out parameter is assigned on every path; null is what the
            // caller sees when there is no proxy.
            pManufacturerInformation = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.Get(powerSupplyUnitIndex, out pManufacturerInformation);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        public void Get(int powerSupplyUnitIndex, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.Get(powerSupplyUnitIndex, ref pHardwareMonitoredDatas);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The page index is forwarded as given under the same locking; a rejected value surfaces
        /// as the rethrown exception.
        /// </summary>
        public void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.SetPage(powerSupplyUnitIndex, newPageIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        public void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            // With no proxy the result is page 0, which looks the same as a device that really is
            // on page 0.
            pCurrentPageIndex = 0;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.GetPage(powerSupplyUnitIndex, out pCurrentPageIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Forwards with the same locking; exceptions from the remote side reach the caller.
        /// </summary>
        public void ClearFaults(int powerSupplyUnitIndex)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.ClearFaults(powerSupplyUnitIndex);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }
        #endregion

        #region IDisposable implements
        /// <summary>
        /// SuppressFinalize after the release keeps the finalizer from repeating it.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes every call after the first do nothing, so handlers are unhooked and
            // the count is decremented at most once.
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

        #region IPowerSupplyManagementWrapper implements
        #region IPowerSupplyManagementEventHandler implements
        /// <summary>
        /// Passes sender and e through unchanged, so subscribers see the sender that
        /// m_eventProxyHandler reports; with no subscribers it does nothing.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Called once from the constructor; a second call does nothing because m_controlWrapper is
        /// already set.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string proxyUrl = ProxyURL;
                string channelName = ChannelName;
                string portName = PortName;

                if (m_controlWrapper == null)
                {
                    // Reuses a channel already registered under this name; otherwise one is
                    // created with the Administrators group, looked up by well-known SID, as the
                    // only group allowed to connect to its server side.
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName)
                        as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
                        serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Full; // Needed for remote object callbacks.

                        BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> propertyData = new Dictionary<string, string>();
                        SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        NTAccount acc = sid.Translate(typeof(NTAccount)) as NTAccount;

                        propertyData.Add("authorizedGroup", acc.Value);
                        propertyData.Add("portName", portName);
                        propertyData.Add("exclusiveAddressUse", "false");
                        propertyData.Add("name", channelName);

                        m_ipcClientChannel = new IpcChannel(propertyData as IDictionary, clientSinkProvider, serverSinkProvider);
                        // Registering a duplicate channel name throws, which the GetChannel check
                        // above avoids.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        WellKnownClientTypeEntry clientTypeEntry =
                           RemotingConfiguration.IsWellKnownClientType(typeof(IPowerSupplyManagementWrapper));
                        if (clientTypeEntry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                               new WellKnownClientTypeEntry(
                               typeof(IPowerSupplyManagementWrapper),
                               proxyUrl));
                        }
                    }

                    // Counted for reused and newly created channels alike, matching one decrement
                    // per instance in ReleaseObjectResources.
                    Interlocked.Increment(ref s_channelRefCount);
                    m_controlWrapper = (IPowerSupplyManagementWrapper)Activator.GetObject(typeof(IPowerSupplyManagementWrapper), proxyUrl);

                    // Set before InitEventProxy, which subscribes on the remote object and
                    // therefore makes the first call to the server. If that throws, the
                    // constructor's catch turns the flag back to false while the proxy and the
                    // count increment remain.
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
        /// Each step has its own try, so a failed unsubscription from the remote event still lets
        /// the channel be released; exceptions are written to the console and swallowed.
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
                    // Only the instance that takes the shared count to 0 unregisters the channel.
                    // With three instances, the first two Dispose calls leave it at 2 and 1, and
                    // the third unregisters it.
                    if (Interlocked.Decrement(ref s_channelRefCount) == 0)
                        ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Cleared so this instance cannot decrement the count twice.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Two hops: the remote Changed event calls LocallyHandleChanged on a local object, and
        /// that object's Changed is routed to OnChanged. Because the remote handler is a delegate
        /// to a local object, the service calls back into this process through the channel's server
        /// side.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                // The null check makes repeated calls subscribe only once.
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new PowerSupplyManagementWrapperEventProxy();
                    // The local link to OnChanged is made before the remote subscription, so a
                    // notification arriving right after subscribing already has a path to Changed.
                    m_eventProxyHandler.Changed += new EventHandler(OnChanged);

                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        private void ReleaseEventProxy()
        {
            // Nothing was hooked if InitEventProxy never created the handler, so there is nothing
            // to unhook.
            if (m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                // Delegate removal matches by target and method, so a new EventHandler instance
                // removes the one added in InitEventProxy.
                m_eventProxyHandler.Changed -= new EventHandler(OnChanged);

                // Unsubscribing from the remote event is a call to the service and can throw;
                // ReleaseObjectResources catches that and still releases the channel.
                m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
