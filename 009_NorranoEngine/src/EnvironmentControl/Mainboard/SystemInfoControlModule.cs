/*
 * Forwards processor, memory, motherboard and integrated-graphics queries from this process to a
 * system-information service reached through .NET Remoting over an IPC channel. The constructor
 * builds the proxy URL and the channel, port and mutex names from the inherited ProxyPortName,
 * then calls InitObjects. InitObjects registers a named IpcChannel or reuses an existing one,
 * bumps a class-wide reference count and stores a transparent proxy in m_controlWrapper. Each
 * public query takes the named mutex, forwards to that proxy and releases the mutex, and returns
 * defaults when no proxy exists. Dispose drops this instance's hold on the channel and unregisters
 * it only when the last instance lets go.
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

using Norrano.EnvironmentControl.Common.Mainboard;

namespace Norrano.Engine.EnvironmentControl.Mainboard
{
    /// <summary>
    /// Implements the same ISystemInfoControlWrapper interface as the remote object it wraps, so
    /// callers can use it in place of the raw proxy.
    /// </summary>
    [Serializable]
    public class SystemInfoControlModule
        : EngineControlModule, ISystemInfoControlWrapper, IDisposable
    {
        #region Fields
        /// <summary>
        /// These feature names form the last two segments of ProxyURL and the suffixes of the
        /// channel, port and mutex names built in the constructor.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "SystemInfo";

        /// <summary>
        /// Transparent proxy obtained in InitObjects; it stays null when initialisation fails
        /// before Activator.GetObject, and every query method checks it before doing anything else.
        /// </summary>
        private ISystemInfoControlWrapper m_controlWrapper;
        /// <summary>
        /// Static, so it is shared by all instances of this class in the AppDomain; it counts
        /// successful InitObjects passes so that the shared channel is unregistered only when the
        /// last instance releases it.
        /// </summary>
        private static int s_channelRefCount = 0;
        #endregion

        #region Constructor/Destructor/Event
        public SystemInfoControlModule()
        {
            string mutexName = string.Empty;

            // Starts false and becomes true only when InitObjects reaches the end of its work; the
            // catch below keeps it false on any failure.
            IsEngineSupported = false;
            ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexName = string.Format("{0}Mutex", ProxyPortName);
            // A new GUID per instance makes PortName unique, as in SystemInfoPort.<guid>.
            // ChannelName carries no GUID, so all instances share one channel name, and
            // InitObjects can find an already registered channel by it.
            ChannelGuid = System.Guid.NewGuid();
            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            MutexName = string.Format("{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);
            // Failures inside InitObjects are swallowed here, so construction does not fail
            // because the service is unreachable; callers learn of it through IsEngineSupported.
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
        /// The finalizer also passes true, so ReleaseObjectResources and its reference-count
        /// decrement run when an instance is collected without Dispose.
        /// </summary>
        ~SystemInfoControlModule()
        {
            Dispose(true);
        }
        #endregion

        #region Method
        #region ISystemInfoControl implements
        /// <summary>
        /// Pattern shared by every query below: return early when there is no proxy; otherwise take
        /// the named mutex, forward to the remote wrapper and release the mutex in finally. On the
        /// early return a ref argument keeps whatever the caller passed in.
        /// </summary>
        public void GetProcessorInfo(ref ProcessorInfo pProcessorInfo)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            if (m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Requests initial ownership. When bResult is true the mutex was just created and
                // this thread already owns it. When bResult is false the mutex already existed,
                // ownership was not granted, and WaitOne blocks until it is. Because the mutex is
                // named, this serialises calls from every thread or process that opens the same
                // MutexName.
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                m_controlWrapper.GetProcessorInfo(ref pProcessorInfo);
            }
            catch
            {
                // Rethrows the remote or mutex exception unchanged once finally has run; nothing
                // is turned into a default value.
                throw;
            }
            finally
            {
                if (controlWrapperAccessMutex != null)
                {
                    // Runs whether the forward succeeded or threw, so a failing remote call does
                    // not leave the mutex held for other callers.
                    controlWrapperAccessMutex.ReleaseMutex();
                }
            }
        }

        public void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            // The placeholders are assigned before the null check because out parameters must be
            // set on every path. With no proxy the caller receives 0.00 MHz, 0.00 MHz and 0.
            pCpuFrequency = string.Format("0.00 MHz");
            pBclkFrequency = string.Format("0.00 MHz");
            pMultipilier = string.Format("0");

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
                // On success the remote values replace the placeholders. If the call throws, the
                // placeholders stay assigned and the exception still reaches the caller.
                m_controlWrapper.GetCurrentProcessorFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier);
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
        /// Same as the three-value overload, plus the memory frequency, which also defaults to 0.00
        /// MHz when there is no proxy.
        /// </summary>
        public void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier, out string pMemoryFrequency)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            pCpuFrequency = string.Format("0.00 MHz");
            pBclkFrequency = string.Format("0.00 MHz");
            pMultipilier = string.Format("0");
            pMemoryFrequency = string.Format("0.00 MHz");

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
                m_controlWrapper.GetCurrentProcessorFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier, out pMemoryFrequency);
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

        public void GetCurrentProcessorRatio(out uint pCpuRatio)
        {
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            // Defaults to 0 so the out value is defined when there is no proxy.
            pCpuRatio = 0;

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
                m_controlWrapper.GetCurrentProcessorRatio(out pCpuRatio);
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

        public void GetMemoryInfos(ref MemoryInfoCollection pMemoryInfos)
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
                m_controlWrapper.GetMemoryInfos(ref pMemoryInfos);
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
        /// bCommandLine is passed to the remote wrapper unchanged; this class does not read it.
        /// </summary>
        public void GetMemoryInfos(bool bCommandLine, ref MemoryInfoCollection pMemoryInfos)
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
                m_controlWrapper.GetMemoryInfos(bCommandLine, ref pMemoryInfos);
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

        public void GetMotherboardInfo(ref MotherboardInfo pMotherboardInfo)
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
                m_controlWrapper.GetMotherboardInfo(ref pMotherboardInfo);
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
		/// Returns false, not true, when there is no proxy; otherwise the answer comes from the
		/// remote wrapper under the mutex.
		/// </summary>
		public bool IsFrequencyTextZero(string frequencyText)
        {
            bool bRes;
            bool bResult = false;
            Mutex controlWrapperAccessMutex = null;

            bRes = false;
            if (m_controlWrapper == null)
            {
                return bRes;
            }

            try
            {
                controlWrapperAccessMutex = new Mutex(true, MutexName, out bResult);
                if (!bResult)
                {
                    controlWrapperAccessMutex.WaitOne();
                }
                bRes = m_controlWrapper.IsFrequencyTextZero(frequencyText);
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

            return bRes;
        }

        /// <summary>
        /// pMemoryRatio keeps the caller's value when there is no proxy.
        /// </summary>
        public void GetMemoryRatio(ref float pMemoryRatio)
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
                m_controlWrapper.GetMemoryRatio(ref pMemoryRatio);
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

        public void GetIntegratedGraphicsInfo(ref IntegratedGraphicsInfo pIntegratedGraphicsInfo)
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
                m_controlWrapper.GetIntegratedGraphicsInfo(ref pIntegratedGraphicsInfo);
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

        public void GetIntegratedGraphicsBiosVersion(out string pVideoBiosVersion)
        {
            bool bResult = false;

            Mutex controlWrapperAccessMutex = null;

            // An empty string is the result when there is no proxy.
            pVideoBiosVersion = string.Empty;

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
                m_controlWrapper.GetIntegratedGraphicsBiosVersion(out pVideoBiosVersion);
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

        public void GetCurrentIntegratedGraphicsFrequency(out string pGraphicsFrequency)
        {
            bool bResult = false;

            Mutex controlWrapperAccessMutex = null;

            // Defaults to 0.00 MHz, the same placeholder used for the processor frequencies.
            pGraphicsFrequency = "0.00 MHz";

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
                m_controlWrapper.GetCurrentIntegratedGraphicsFrequency(out pGraphicsFrequency);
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
        /// SuppressFinalize after the release keeps the finalizer from running Dispose a second
        /// time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes every call after the first do nothing, so the reference count is
            // decremented at most once per instance.
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                ReleaseObjectResources();
            }

            // Set even when disposing is false, so a later call with true will not release the
            // channel.
            IsDisposed = true;
        }
        #endregion

        /// <summary>
        /// Called once from the constructor; the m_controlWrapper null check makes any further call
        /// do nothing.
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
                    // Reuses a channel already registered under this name in the AppDomain, for
                    // example by an earlier instance. A new channel is created and registered only
                    // when none exists.
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName)
                        as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
                        serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Full; // Needed for remote object callbacks.

                        BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> propertyData = new Dictionary<string, string>();
                        // The Administrators group is found by its well-known SID and translated
                        // to its local account name, which authorizedGroup expects. The lookup
                        // does not depend on what the group is called on a localised system. Only
                        // members of that group may connect to this channel's server side.
                        SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        NTAccount acc = sid.Translate(typeof(NTAccount)) as NTAccount;

                        propertyData.Add("authorizedGroup", acc.Value);
                        // portName is the GUID-based PortName, so each newly created channel
                        // listens on its own pipe; name is the fixed ChannelName that GetChannel
                        // looks up above.
                        propertyData.Add("portName", portName);
                        propertyData.Add("exclusiveAddressUse", "false");
                        propertyData.Add("name", channelName);

                        m_ipcClientChannel = new IpcChannel(propertyData as IDictionary, clientSinkProvider, serverSinkProvider);
                        // Registering a second channel under an existing name throws, which the
                        // GetChannel check above avoids for this name.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Client type registration is per type and AppDomain, so it is added only
                        // once, pointing at proxyUrl.
                        WellKnownClientTypeEntry clientTypeEntry =
                           RemotingConfiguration.IsWellKnownClientType(typeof(ISystemInfoControlWrapper));
                        if (clientTypeEntry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                               new WellKnownClientTypeEntry(
                               typeof(ISystemInfoControlWrapper),
                               proxyUrl));
                        }
                    }

                    // Incremented on every pass, whether the channel was created here or reused,
                    // so it matches the single decrement per instance in ReleaseObjectResources.
                    Interlocked.Increment(ref s_channelRefCount);
                    // Activator.GetObject only builds a transparent proxy for proxyUrl and
                    // contacts no server until the first method call, so IsEngineSupported becomes
                    // true even if the service is not running.
                    m_controlWrapper = (ISystemInfoControlWrapper)Activator.GetObject(typeof(ISystemInfoControlWrapper), proxyUrl);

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
        /// Each release step has its own try, so a failure in the first does not skip the second.
        /// Exceptions are written to the console and not rethrown, so Dispose does not throw from
        /// here.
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
                    // Only the instance whose decrement brings the shared count to 0 unregisters
                    // the channel. Example: two instances share the channel; the first Dispose
                    // takes the count from 2 to 1 and keeps the channel, and the second takes it
                    // from 1 to 0 and unregisters it.
                    if (Interlocked.Decrement(ref s_channelRefCount) == 0)
                        ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Cleared so a later call cannot decrement the count again for this instance.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Empty in this class. InitObjects calls it after the proxy is created, and
        /// ReleaseObjectResources calls ReleaseEventProxy first.
        /// </summary>
        private void InitEventProxy()
        {
        }

        private void ReleaseEventProxy()
        {
        }
        #endregion
    }
}
