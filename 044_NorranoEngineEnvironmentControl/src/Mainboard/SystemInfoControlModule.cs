/*
 * Exposes processor, memory, motherboard and integrated-graphics information by forwarding each
 * call over .NET Remoting IPC to a remote ISystemInfoControlWrapper object. The constructor builds
 * the proxy URL, channel, port and mutex names. InitObjects reuses or registers a named IPC
 * channel and stores a transparent proxy in m_controlWrapper. Every forwarding method first
 * returns its defaults when that proxy is null, then holds the named system mutex around the
 * remote call without any condition, and rethrows any failure. A static count of initialized
 * modules decides when the shared channel is finally unregistered.
 */
namespace Norrano.Engine.EnvironmentControl.Mainboard
{
    using System;
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Collections.Generic;
    using System.Security.Principal;
    using Norrano.EnvironmentControl.Common.Mainboard;
    using System.Threading;

    /// <summary>
    /// Implements the interface it forwards to, so it can be used wherever an
    /// ISystemInfoControlWrapper is expected.
    /// </summary>
    [Serializable]
    public class SystemInfoControlModule : EnvironmentControlBaseModule, ISystemInfoControlWrapper, IDisposable
    {
        /// <summary>
        /// Both names end the proxy URL; the sub-feature name also sets this module's channel, port
        /// and mutex names apart from other features.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "SystemInfo";

        /// <summary>
        /// Transparent remoting proxy; it is null until InitObjects succeeds, and each method
        /// checks it first.
        /// </summary>
        private ISystemInfoControlWrapper m_controlWrapper = null;
        /// <summary>
        /// Static, so it is shared by all instances in the AppDomain. It counts modules that got
        /// through channel setup, and ReleaseObjectResources unregisters the channel only when the
        /// count falls back to zero. Example: creating two modules gives 2; disposing one gives 1
        /// and keeps the channel; disposing the other gives 0 and unregisters it.
        /// </summary>
        private static int s_channelRefCount = 0;
        /// <summary>
        /// The names are set before InitObjects reads them. No method in this class reads
        /// IsSynchronizeByMutex, so every call locks.
        /// </summary>
        public SystemInfoControlModule()
        {
            string mutexName = string.Empty;
            this.IsEngineSupported = false;

            this.ProxyURL = string.Format(@"ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexName = string.Format(@"{0}Mutex", this.ProxyPortName);
            // A new GUID per instance gives each module that builds a channel its own port name.
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format(@"ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format(@"{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format(@"{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);

            try
            {
                this.InitObjects();
            }
            catch
            {
                // A setup failure leaves m_controlWrapper null, so every method returns its
                // defaults instead of throwing.
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Passes true, so finalization also runs ReleaseObjectResources and decrements the shared
        /// channel count.
        /// </summary>
        ~SystemInfoControlModule()
        {
            Dispose(true);
        }

        public void GetProcessorInfo(ref ProcessorInfo pProcessorInfo)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // With no proxy, pProcessorInfo is returned unchanged.
            if (this.m_controlWrapper == null)
                return;
            try
            {
                // The mutex is named, so it serializes this call with every module and process
                // that uses the same MutexName.
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                // Because bWaitFlag is false, the mutex never starts owned and the negated test is
                // always true, so WaitOne always blocks until the mutex is free.
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetProcessorInfo(ref pProcessorInfo);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                // Releases the ownership taken by WaitOne, including when the remote call threw.
                if (mutex != null)
                    mutex.ReleaseMutex();
            }            
        }
        public void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // The defaults are written before the null check, so callers receive 0.00 MHz and 0
            // when no proxy exists; string.Format with no arguments returns the text unchanged.
            pCpuFrequency = string.Format(@"0.00 MHz");
            pBclkFrequency = string.Format(@"0.00 MHz");
            pMultipilier = string.Format(@"0");

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                // On success the remote call overwrites all three outputs; on failure the
                // exception propagates, so the caller never sees the defaults.
                this.m_controlWrapper.GetCurrentProcessorFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }        
        }
        public void GetCurrentProcessorFrequency(out string pCpuFrequency, out string pBclkFrequency, out string pMultipilier, out string pMemoryFrequency)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            pCpuFrequency = string.Format(@"0.00 MHz");
            pBclkFrequency = string.Format(@"0.00 MHz");
            pMultipilier = string.Format(@"0");
            // Same defaults as the three-output overload, plus a memory frequency of 0.00 MHz.
            pMemoryFrequency = string.Format(@"0.00 MHz");

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetCurrentProcessorFrequency(out pCpuFrequency, out pBclkFrequency, out pMultipilier, out pMemoryFrequency);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }   
        }
        public void GetCurrentProcessorRatio(out uint pCpuRatio)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // pCpuRatio is 0 when there is no proxy.
            pCpuRatio = 0;

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetCurrentProcessorRatio(out pCpuRatio);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }            
        }       
        public void GetMemoryInfos(ref MemoryInfoCollection pMemoryInfos)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // With no proxy, pMemoryInfos keeps whatever collection the caller passed in.
            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetMemoryInfos(ref pMemoryInfos);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// bCommandLine is only forwarded; the remote object decides what it changes.
        /// </summary>
        public void GetMemoryInfos(bool bCommandLine, ref MemoryInfoCollection pMemoryInfos)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetMemoryInfos(bCommandLine, ref pMemoryInfos);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
        public void GetMotherboardInfo(ref MotherboardInfo pMotherboardInfo)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;
            try
            {                
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetMotherboardInfo(ref pMotherboardInfo);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
        public bool IsFrequencyTextZero(string frequencyText)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;
            bool bRet = false;

            // Without a proxy the text is reported as not zero (false), whatever it contains.
            if (this.m_controlWrapper == null)
                return bRet;

            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                // The result comes from the remote object; this module does not parse the text
                // itself.
                bRet = this.m_controlWrapper.IsFrequencyTextZero(frequencyText);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return bRet;
        }
        public void GetMemoryRatio(ref float pMemoryRatio)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // pMemoryRatio keeps its incoming value when there is no proxy.
            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetMemoryRatio(ref pMemoryRatio);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }            
        }

        #region   ---   Integrated Graphics  ---
        public void GetIntegratedGraphicsInfo(ref IntegratedGraphicsInfo pIntegratedGraphicsInfo)
        {       
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // With no proxy, pIntegratedGraphicsInfo is returned unchanged.
            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetIntegratedGraphicsInfo(ref pIntegratedGraphicsInfo);				
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }   
        } 
        public void GetIntegratedGraphicsBiosVersion(out string pVideoBiosVersion)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // The version is empty when there is no proxy.
            pVideoBiosVersion = string.Empty;

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetIntegratedGraphicsBiosVersion(out pVideoBiosVersion);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }   
        }
        public void GetCurrentIntegratedGraphicsFrequency(out string pGraphicsFrequency)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // 0.00 MHz is returned as the frequency when there is no proxy.
            pGraphicsFrequency = string.Format(@"0.00 MHz");

            if (this.m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.GetCurrentIntegratedGraphicsFrequency(out pGraphicsFrequency);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }   
        }
        #endregion     

        #region   ---   IDispose interface   ---

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization keeps the finalizer from releasing the channel reference a
            // second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes repeated calls no-ops, so each instance decrements the shared count
            // at most once.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        }

        #endregion

        #region     ---   Init and Release objects  ---

        /// <summary>
        /// Reuses or creates the named IPC channel, registers the client type for ProxyURL, counts
        /// this module and obtains the proxy. Exceptions propagate to the constructor, which
        /// swallows them.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string strURL = this.ProxyURL;
                string ChannelName = this.ChannelName;
                string strPortName = this.PortName;

                if (this.m_controlWrapper == null)
                {
                    // Reuses a channel already registered under this feature's ChannelName in the
                    // AppDomain, so only the first module builds and registers one.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(ChannelName) as IpcChannel;
                    if (this.m_ipcClientChannel == null)
                    {
                        // The BinaryClientFormatterSinkProvider held in serverProvider becomes the
                        // client sink, and the BinaryServerFormatterSinkProvider held in
                        // clientProvider becomes the server sink, with TypeFilterLevel.Low
                        // limiting server-side deserialization.
                        BinaryServerFormatterSinkProvider clientProvider = new BinaryServerFormatterSinkProvider();
                        clientProvider.TypeFilterLevel = TypeFilterLevel.Low;
                        BinaryClientFormatterSinkProvider serverProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        // authorizedGroup is the current Windows user's account name, which limits
                        // connections to this channel's port to that account.
                        NTAccount account = WindowsIdentity.GetCurrent().User.Translate(typeof(NTAccount)) as NTAccount;
                        dict["authorizedGroup"] = account.Value;
                        dict["portName"] = strPortName;
                        dict["exclusiveAddressUse"] = "false";
                        dict["name"] = ChannelName;

                        this.m_ipcClientChannel = new IpcChannel(dict, serverProvider, clientProvider);
                        // The second argument, false, registers the channel without requiring
                        // channel security.
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // An existing mapping for the interface is kept; registration happens only
                        // when the lookup returns null.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(ISystemInfoControlWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                                new WellKnownClientTypeEntry(typeof(ISystemInfoControlWrapper), strURL));
                        }
                    }
                    // The count is raised whether the channel was created here or reused, so every
                    // initialized module later contributes one decrement.
                    Interlocked.Increment(ref s_channelRefCount);
                    // GetObject does not contact the server, so an absent server shows up only as
                    // an exception on the first forwarded call.
                    this.m_controlWrapper = (ISystemInfoControlWrapper)Activator.GetObject(typeof(ISystemInfoControlWrapper), strURL);
                    this.IsEngineSupported = true;

                    this.InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each step has its own catch, which writes the exception to the console and swallows it
        /// so disposal continues.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                if (this.m_ipcClientChannel != null)
                {
                    // Only the release whose decrement reaches zero unregisters the channel; every
                    // module clears its own reference either way.
                    if (Interlocked.Decrement(ref s_channelRefCount) == 0)
                        ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void InitEventProxy()
        {
        }
        private void ReleaseEventProxy()
        {
        }  
        #endregion      
    }
}
