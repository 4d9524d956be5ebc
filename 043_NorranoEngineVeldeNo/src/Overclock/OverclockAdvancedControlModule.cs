/*
 * Client-side proxy for the advanced overclock service, reached over .NET Remoting IPC. The
 * constructor derives the URL, channel, port and mutex names. InitObjects then registers the
 * channel and obtains proxies for IOverclockAdvancedControlWrapper and
 * IOverclockAdvancedControlWrapperEx from the same URL. It also routes the remote Changed event to
 * this module's Changed. Refresh, GetData and every SetData overload hold a named system mutex
 * around the remote call. The one-list and six-list SetData overloads use the Ex proxy, and the
 * rest use the base proxy.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;

using Norrano.Engine;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.EventProxy;

namespace Norrano.Engine.VeldeNo.Overclock
{
    #region Class

    /// <summary>
    /// Callers can use it wherever the wrapper interfaces are expected. When no base proxy was
    /// obtained, members return defaults without calling out: false, untouched lists, or
    /// bRebootSystem set to false.
    /// </summary>
    [System.SerializableAttribute()]
    public class OverclockAdvancedControlModule : EngineControlModule, IOverclockAdvancedControlWrapper, IOverclockAdvancedControlWrapperEx, IOverclockAdvancedControlEventHandler, IDisposable
    {
        #region Fields

        private const string STR_MAIN_FEATURE_NAME = "VeldeNo";
        private const string STR_SUB_FEATURE_NAME = "OverclockAdvanced";

        #endregion Fields

        #region Other Fields

        /// <summary>
        /// Transparent proxy for the base interface. Every public member checks only this field
        /// before proceeding, including the SetData overloads served by m_controlWrapperEx.
        /// </summary>
        private IOverclockAdvancedControlWrapper m_controlWrapper = null;
        /// <summary>
        /// Second proxy from the same URL, assigned right after m_controlWrapper in InitObjects.
        /// The one-list and six-list SetData overloads use it.
        /// </summary>
        private IOverclockAdvancedControlWrapperEx m_controlWrapperEx = null;
        /// <summary>
        /// Created by the first InitEventProxy call. Its LocallyHandleChanged is the handler placed
        /// on the remote Changed event.
        /// </summary>
        private OverclockAdvancedControlWrapperEventProxy m_eventProxyHandler = null;

        #endregion Other Fields
        
        #region Constructor & Destructor

        public OverclockAdvancedControlModule()
            : base()
        {
            string strMutexName = string.Empty;

            this.IsEngineSupported = false;
            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, OverclockAdvancedControlModule.STR_MAIN_FEATURE_NAME, OverclockAdvancedControlModule.STR_SUB_FEATURE_NAME);

            strMutexName = string.Format("{0}Mutex", this.ProxyPortName);
            // A per-instance Guid keeps channel and pipe port names distinct among instances in
            // one process.
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel.{1}", OverclockAdvancedControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.PortName = string.Format("{0}Port.{1}", OverclockAdvancedControlModule.STR_SUB_FEATURE_NAME, this.ChannelGuid);
            // Without a Guid, every instance with ProxyPortName Engine uses
            // EngineMutex.OverclockAdvanced. That name differs from the memory timing module's
            // mutex, so the two modules do not block each other.
            this.MutexName = string.Format("{0}.{1}", strMutexName, OverclockAdvancedControlModule.STR_SUB_FEATURE_NAME);

            try
            {
                this.InitObjects();
            }
            catch (Exception)
            {
                // Catches failures from the channel setup or the remote Changed subscription, and
                // resets the true that InitObjects assigns after GetObject.
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// The finalizer passes false, which only marks the object disposed; unregistering the
        /// channel needs an explicit Dispose.
        /// </summary>
        ~OverclockAdvancedControlModule()
        {
            this.Dispose(false);
        }

        #endregion Constructor & Destructor

        #region Public Properties

        /// <summary>
        /// Asks the remote side to refresh while holding the shared mutex. Unlike the other calls,
        /// any exception here is swallowed and the method simply returns, after finally has run.
        /// </summary>
        public void Refresh()
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                // bCreateMutex is false, so the negated condition holds and WaitOne always blocks
                // until the mutex is free.
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapper.Refresh();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        /// <summary>
        /// Returns false when there is no proxy or the remote read throws, so reading it never
        /// raises.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                bool bFlag = false;

                if (this.m_controlWrapper == null)
                    return bFlag;

                try
                {
                    bFlag = this.m_controlWrapper.IsSupported;
                }
                catch (Exception)
                {
                    bFlag = false;
                }

                return bFlag;
            }
        }

        /// <summary>
        /// Uses the same fallback as IsSupported, so a failed remote read and a remote false both
        /// give false.
        /// </summary>
        public bool IsIccReadOnly
        {
            get
            {
                bool bFlag = false;

                if (this.m_controlWrapper == null)
                    return bFlag;

                try
                {
                    bFlag = this.m_controlWrapper.IsIccReadOnly;
                }
                catch (Exception)
                {
                    bFlag = false;
                }

                return bFlag;
            }
        }
       
        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// controlType selects what the remote side returns. The list is passed by ref so the
        /// remote call may fill or replace it. Exceptions are rethrown after finally releases the
        /// mutex.
        /// </summary>
        public void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapper.GetData(controlType, ref pTunningConfigDatas);
            }
            catch (Exception)
            {                
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        /// <summary>
        /// Forwards one category of settings chosen by controlType. bRebootSystem is whatever the
        /// remote call reports.
        /// </summary>
        public void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            // An out parameter must be set on every path, so it is assigned before the null check;
            // without a proxy the caller gets false.
            bRebootSystem = false;
            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapper.SetData(controlType, ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        /// <summary>
        /// Sends the voltage, core, frequency and graphic lists in one remote call, all under a
        /// single hold of the mutex.
        /// </summary>
        public void SetData(
            ref List<SaveTunningConfigData> pVoltageConfigDatas,
            ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
            ref List<SaveTunningConfigData> pGraphicConfigDatas,
            out bool bRebootSystem)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            bRebootSystem = false;
            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapper.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, 
                                              ref pGraphicConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        /// <summary>
        /// Adds a power list to the four-list overload and still goes through m_controlWrapper.
        /// </summary>
        public void SetData(
            ref List<SaveTunningConfigData> pVoltageConfigDatas,
            ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
            ref List<SaveTunningConfigData> pGraphicConfigDatas,
            ref List<SaveTunningConfigData> pPowerConfigDatas,
            out bool bRebootSystem)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            bRebootSystem = false;
            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapper.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas,
                                              ref pGraphicConfigDatas, ref pPowerConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        //*** Overclock - Advanced * Ex.
        public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            bRebootSystem = false;
            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                // The guard tests m_controlWrapper, but the call goes to m_controlWrapperEx;
                // InitObjects assigns the two in consecutive statements.
                this.m_controlWrapperEx.SetData(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }

        /// <summary>
        /// Six-list form that adds uncore settings. It is served by the Ex proxy, with the same
        /// locking and rethrow path as the other overloads.
        /// </summary>
        public void SetData(
            ref List<SaveTunningConfigData> pVoltageConfigDatas,
            ref List<SaveTunningConfigData> pCoreConfigDatas,
            ref List<SaveTunningConfigData> pFrequencyConfigDatas,
            ref List<SaveTunningConfigData> pGraphicConfigDatas,
            ref List<SaveTunningConfigData> pPowerConfigDatas,
            ref List<SaveTunningConfigData> pUncoreConfigDatas,
            out bool bRebootSystem)
        {
            bool bIsCreatedNewMutex = false;
            Mutex mutex = null;
            bool bCreateMutex = false;   //*** Default is false. 

            bRebootSystem = false;
            if (this.m_controlWrapper == null)
                return;

            try
            {
                mutex = new Mutex(bCreateMutex, this.MutexName, out bIsCreatedNewMutex);
                if (!(bCreateMutex && bIsCreatedNewMutex))
                {
                    mutex.WaitOne();
                }

                this.m_controlWrapperEx.SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas,
                                                ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas, out bRebootSystem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }

            return;
        }
        
        #endregion Public Methods

        #region Other Public Methods

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The IsDisposed guard means a second Dispose does nothing, so the channel is unregistered
        /// only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Release the managed resources you added in this derived class here.
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        }

        #endregion Other Public Methods

        #region Event Handler

        /// <summary>
        /// 當資料已改變時
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raises this module's Changed with the sender and args received from the event proxy, and
        /// does nothing when there are no subscribers.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (this.Changed == null)
                return;

            this.Changed(sender, e);
        }

        #endregion Event Handler

        #region Other Methods

        /// <summary>
        /// Called once from the constructor, and it does nothing when m_controlWrapper is already
        /// set. Channel creation and client-type registration happen only when no channel of this
        /// name exists; the two proxies and the event wiring happen either way.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string strWellKnownObjURI = this.ProxyURL;
                string strPortName;
                string strChannelName = this.ChannelName;
                
                strPortName = this.PortName;

                if (this.m_controlWrapper == null)
                {
                    m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        //*** Setup the IPC on this proxy.
                        BinaryServerFormatterSinkProvider binServerProv = new BinaryServerFormatterSinkProvider();
                        Dictionary<string, string> dictProp = new Dictionary<string, string>();
                        // Local account name of the built-in Administrators SID, resolved at run
                        // time so it matches the system's language.
                        NTAccount everyone = (new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount))) as NTAccount;

                        // The channel also accepts incoming calls, since the remote Changed event
                        // calls back into this process. Full lets those messages carry delegates
                        // and object references.
                        binServerProv.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                        
                        // Only members of the authorizedGroup account may connect to this pipe.
                        // portName names the pipe, and name is the key GetChannel matches.
                        dictProp.Add("authorizedGroup", everyone.Value);
                        dictProp.Add("portName", strPortName);
                        dictProp.Add("exclusiveAddressUse", "false");
                        dictProp.Add("name", strChannelName);

                        m_ipcClientChannel = new IpcChannel(dictProp, new BinaryClientFormatterSinkProvider(), binServerProv);
                        // Registered with ensureSecurity false. From here the channel carries
                        // outgoing calls and incoming callbacks.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Checked because a type can be registered as a well-known client type
                        // only once per process; later instances keep the first URL.
                        if (System.Runtime.Remoting.RemotingConfiguration.IsWellKnownClientType(typeof(IOverclockAdvancedControlWrapper)) == null)
                            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownClientType(new System.Runtime.Remoting.WellKnownClientTypeEntry(typeof(IOverclockAdvancedControlWrapper), strWellKnownObjURI));
                    }
                                                          
                    // GetObject returns proxies without contacting the service, so
                    // IsEngineSupported is set true even if nothing is listening. InitEventProxy
                    // makes the first real remote call.
                    this.m_controlWrapper = Activator.GetObject(typeof(IOverclockAdvancedControlWrapper), strWellKnownObjURI) as IOverclockAdvancedControlWrapper;
                    this.m_controlWrapperEx = Activator.GetObject(typeof(IOverclockAdvancedControlWrapperEx), strWellKnownObjURI) as IOverclockAdvancedControlWrapperEx;
                    this.IsEngineSupported = true;

                    this.InitEventProxy();
                }
            }
            catch (Exception)
            {                
                throw;
            }
        }

        /// <summary>
        /// Unsubscribing and unregistering are guarded separately so one failure does not skip the
        /// other. Errors go to the console and never leave Dispose.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }

            try
            {
                if (this.m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }

            return;
        }

        /// <summary>
        /// Hooks the local proxy's Changed to OnChanged, then the remote Changed to the proxy's
        /// LocallyHandleChanged. The second step is a remote call and throws if the service can't
        /// be reached.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (this.m_eventProxyHandler == null)
                {
                    this.m_eventProxyHandler = new OverclockAdvancedControlWrapperEventProxy();
                    this.m_eventProxyHandler.Changed += new System.EventHandler(OnChanged);
                                                           
                    this.m_controlWrapper.Changed += new System.EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Undoes both subscriptions; fresh delegates match the originals because delegate equality
        /// uses target and method. The proxy field is left set, so InitEventProxy would not
        /// subscribe again.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (this.m_eventProxyHandler == null)
                return;

            try
            {
                this.m_eventProxyHandler.Changed -= new System.EventHandler(OnChanged);

                this.m_controlWrapper.Changed -= new System.EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Other Methods

    }

    #endregion Class
}
