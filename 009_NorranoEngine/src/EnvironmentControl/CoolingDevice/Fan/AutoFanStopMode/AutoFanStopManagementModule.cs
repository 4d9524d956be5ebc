/*
 * Gives local callers access to automatic fan-stop settings held by another process, over .NET
 * Remoting IPC. The constructor builds the endpoint names, then InitObjects registers an IPC
 * channel, obtains a transparent proxy for the remote wrapper and routes the wrapper's events
 * through a local event proxy back into this object's Changed and PollingTimeChanged events. Read,
 * Write and the two polling-time calls each hold a machine-wide named mutex around the remote
 * call. The count, group and support properties call straight through and return zero or false
 * when no proxy exists. Dispose, or the finalizer, unhooks the events and unregisters the channel.
 */
using System;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Collections;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;


namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    /// <summary>
    /// Endpoint state such as ProxyURL, ChannelName, PortName, MutexName, IsEngineSupported,
    /// IsDisposed and the channel field comes from EngineControlModule. The class implements the
    /// same interface it forwards to, so callers can use it in place of the remote wrapper.
    /// </summary>
    [Serializable]
    public class AutoFanStopManagementModule : EngineControlModule, IAutoFanStopManagementWrapper
    {
        // Attributes
        const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        const string STR_SUB_FEATURE_NAME = "AutoFanStopManagement";

        /// <summary>
        /// Transparent proxy to the remote wrapper, null until InitObjects assigns it. Every public
        /// member checks it first and returns a default value when it is null.
        /// </summary>
        private IAutoFanStopManagementWrapper								m_controlWrapper;
        /// <summary>
        /// Local object that the remote wrapper calls back into when its events fire; it relays
        /// them to OnChanged and OnPollingTimeChanged. InitEventProxy creates it once.
        /// </summary>
        private AutoFanStopManagementWrapperEventProxy						m_eventProxyHandler;

        // Operations

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoFanStopManagementModule()
            : base()
        {
            string strMutexName = string.Empty;

            // Assign pathway address
            this.IsEngineSupported = false;
            this.ProxyURL = string.Format ( "ipc://{0}/{1}/{2}", EngineControlModule.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME );
            // The mutex name ends up as PMutex.AutoFanStopManagement, so every module built on the
            // same port name shares one system-wide lock.
            strMutexName = string.Format ( "{0}Mutex", EngineControlModule.ProxyPortName );
            this.ChannelGuid = Guid.NewGuid ( );
            // The channel name is fixed, so a second instance in the same process finds the
            // already registered channel by name and skips building a new one.
            this.ChannelName = string.Format ( "ipc{0}Channel", STR_SUB_FEATURE_NAME );
            // The fresh GUID gives each instance its own listening port name,
            // AutoFanStopManagementPort.<guid>, so several modules do not compete for one port.
            this.PortName = string.Format ( "{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid );
            this.MutexName = string.Format ( "{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME );

            try
            {
                // InitObjects sets IsEngineSupported to true once the proxy exists. Any failure is
                // swallowed here, so the constructor never throws and the module just reports
                // unsupported.
                this.InitObjects ( );
            }
            catch
            {
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AutoFanStopManagementModule ( )
        {
            // The finalizer passes true, so the event unhooking and channel unregistration also
            // run from finalization when Dispose was never called.
            this.Dispose ( true );
        }

        //---------------------------------
        // Auto Fan Stop  management events
        //---------------------------------
        [field: NonSerialized]
        public event EventHandler Changed;
        /// <summary>
        /// The class is Serializable, so the event backing fields are excluded to keep subscriber
        /// delegates out of any serialized copy.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler PollingTimeChanged;

        public int FanControlCount
        {
            get
            {
                int retValue = 0;

                if ( this.m_controlWrapper == null )
                {
                    return retValue;
                }

                try
                {
                    // Both a missing proxy and a remote exception give 0, so a result of 0 cannot
                    // tell an empty set from an unreachable server.
                    retValue = this.m_controlWrapper.FanControlCount;
                }
                catch
                {
                    retValue = 0;
                }

                return retValue;
            }
        }
        public int FanTachometerInputCount
        {
            get
            {
                int retValue = 0;

                if ( this.m_controlWrapper == null )
                {
                    return retValue;
                }

                try
                {
                    // Same fallback as FanControlCount: 0 for no proxy or any remote failure.
                    retValue = this.m_controlWrapper.FanTachometerInputCount;
                }
                catch
                {
                    retValue = 0;
                }

                return retValue;
            }
        }
        public int TemperatureInputCount
        {
            get
            {
                int retValue = 0;

                if ( this.m_controlWrapper == null )
                {
                    return retValue;
                }

                try
                {
                    // Same fallback: 0 for no proxy or any remote failure.
                    retValue = this.m_controlWrapper.TemperatureInputCount;
                }
                catch
                {
                    retValue = 0;
                }

                return retValue;
            }
        }
        public bool IsSupported
        {
            get 
            {
                if ( this.m_controlWrapper == null )
                {
                    return false;
                }

                // Unlike the other properties, this call has no try/catch, so a remoting failure
                // reaches the caller.
                return ( this.m_controlWrapper.IsSupported );
            }
        }
        public UInt64 GroupNumber
        {
            get
            {
                UInt64 retValue = 0;

                if ( this.m_controlWrapper == null )
                {
                    return retValue;
                }

                try
                {
                    // Returns 0 on a missing proxy or remote failure, like the count properties.
                    retValue = this.m_controlWrapper.GroupNumber;
                }
                catch
                {
                    retValue = 0;
                }

                return retValue;
            }
        }
        /// <summary>
        /// The caller's list is passed by reference to the remote wrapper, which fills or replaces
        /// it; the bool result is returned unchanged.
        /// </summary>
        public bool Read (ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
        {
            bool retValue = false;
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                // Initial ownership is granted only when this call creates the mutex. If it
                // already existed (bCreatedNew false), WaitOne blocks until the holder in any
                // process releases it, so either way this thread owns it before the remote call.
                if ( bCreatedNew == false )
                {
                    objMutex.WaitOne ( );
                }

                /*******************************/              
                retValue = this.m_controlWrapper.Read(ref pCurrentZeroRPMFanModeFanStopConfigs);
            }
            catch
            {
                // Rethrows unchanged, so remote and mutex errors reach the caller after finally
                // has released the mutex.
                throw;
            }
            finally
            {
                // objMutex stays null only when the Mutex constructor itself threw, and then there
                // is nothing to release.
                if ( objMutex != null )
                {
                    objMutex.ReleaseMutex ( );
                }
            }

            return retValue;
        }
        /// <summary>
        /// Uses the same mutex sequence as Read, so a Write never overlaps a Read or a polling-time
        /// call made under the same mutex name.
        /// </summary>
        public bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            bool retValue = false;
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                if ( bCreatedNew == false )
                {
                    objMutex.WaitOne ( );
                }

                /*******************************/
                retValue = this.m_controlWrapper.Write(newZeroRPMFanModeFanStopConfigs);
            }
            catch
            {
                throw;
            }
            finally
            {
                if ( objMutex != null )
                {
                    objMutex.ReleaseMutex ( );
                }
            }

            return retValue;
        }
        public bool ReadPollingTime(out int pCurrentPollingTime)
        {
            bool retValue = false;
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;
            // The out parameter must be set before the early return, so callers see 0 when no
            // proxy exists.
            pCurrentPollingTime = 0;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                if ( bCreatedNew == false )
                {
                    objMutex.WaitOne ( );
                }

                /*******************************/              
                retValue = this.m_controlWrapper.ReadPollingTime(out pCurrentPollingTime);
            }
            catch
            {
                throw;
            }
            finally
            {
                if ( objMutex != null )
                {
                    objMutex.ReleaseMutex ( );
                }
            }

            return retValue;
        }
        /// <summary>
        /// Locked like the other write and read calls; the new polling time goes to the remote
        /// wrapper as given.
        /// </summary>
        public bool WritePollingTime(int newPollingTime)
        {
            bool retValue = false;
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                if ( bCreatedNew == false )
                {
                    objMutex.WaitOne ( );
                }

                /*******************************/
                retValue = this.m_controlWrapper.WritePollingTime(newPollingTime);
            }
            catch
            {
                throw;
            }
            finally
            {
                if ( objMutex != null )
                {
                    objMutex.ReleaseMutex ( );
                }
            }

            return retValue;
        }

        public void Dispose ( )
        {
            this.Dispose ( true );

            // Dispose(true) has already released everything, so finalization is suppressed to
            // avoid a second pass.
            GC.SuppressFinalize ( this );
        }

        protected virtual void Dispose ( bool disposing )
        {
            // The IsDisposed guard makes repeated Dispose calls, or a later finalizer, do nothing.
            if ( this.IsDisposed == false )
            {
                if ( disposing == true )
                {
                    this.ReleaseObjectResources ( );
                }

                this.IsDisposed = true;
            }
        }
        protected void OnChanged(object sender, EventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null reference.
            EventHandler handler = this.Changed;

            if (handler == null)
            {
                return;
            }

            // The sender from the event proxy is passed on as is, not replaced by this module.
            handler(sender, e);
        }
        protected void OnPollingTimeChanged(object sender, EventArgs e)
        {
            EventHandler handler = this.PollingTimeChanged;

            if (handler == null)
            {
                return;
            }

            handler(sender, e);
        }

        /// <summary>
        /// Builds the remoting path once: it reuses or registers the IPC channel, registers the
        /// client type, creates the proxy and hooks events. It does nothing when a proxy already
        /// exists.
        /// </summary>
        private void InitObjects ( )
        {
            string strURL = string.Empty;
            string strPortName = string.Empty;
            string strChannelName = string.Empty;

            // Establishing pathway
            try
            {
                // Init 
                strURL = this.ProxyURL;
                strChannelName = this.ChannelName;
                strPortName = this.PortName;

                if ( this.m_controlWrapper == null )
                {
                    // A channel already registered under the fixed name in this process is reused,
                    // and registration below is skipped.
                    this.m_ipcClientChannel = ChannelServices.GetChannel ( strChannelName ) as IpcChannel;
                    if ( this.m_ipcClientChannel == null )
                    {
                        BinaryServerFormatterSinkProvider serverCustinkProvider = new BinaryServerFormatterSinkProvider ( );
                        // Full filter level lets the binary formatter accept the delegates and
                        // object references that remote event subscriptions send back to this
                        // channel.
                        serverCustinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider clientCustSinkProvider = new BinaryClientFormatterSinkProvider ( );
                        IDictionary propCustDictionary = new Dictionary<string, string> ( );
                        SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        // Translating the well-known SID gives the local name of the
                        // Administrators group whatever the system language.
                        NTAccount account = sid.Translate(typeof(NTAccount)) as NTAccount;

                        // Only members of that group may connect to this channel's port.
                        propCustDictionary.Add ( "authorizedGroup", account.Value );
                        propCustDictionary.Add ( "portName", strPortName );
                        // Other channels may bind the same port name; the GUID in PortName already
                        // keeps this one distinct.
                        propCustDictionary.Add ( "exclusiveAddressUse", "false" );
                        propCustDictionary.Add ( "name", strChannelName );

                        // The channel has both client and server sinks: it calls the remote
                        // wrapper and also receives its event callbacks.
                        this.m_ipcClientChannel = new IpcChannel ( propCustDictionary, clientCustSinkProvider, serverCustinkProvider );
                        ChannelServices.RegisterChannel ( this.m_ipcClientChannel, false );

                        // Register as client for remote object
                        WellKnownClientTypeEntry isTypeRegistered = RemotingConfiguration.IsWellKnownClientType ( typeof ( IAutoFanStopManagementWrapper ) );
                        // The client type can be registered once per application domain, and
                        // another instance may already have done it.
                        if ( isTypeRegistered == null )
                        {
                            RemotingConfiguration.RegisterWellKnownClientType ( new WellKnownClientTypeEntry ( typeof ( IAutoFanStopManagementWrapper ), strURL ) );
                        }
                    }

                    // Create an instance of the remote object
                    this.m_controlWrapper = ( IAutoFanStopManagementWrapper ) Activator.GetObject ( typeof ( IAutoFanStopManagementWrapper ), strURL );

                    this.IsEngineSupported = true;

                    // If this throws, the constructor's catch turns IsEngineSupported back to
                    // false, but m_controlWrapper stays assigned.
                    this.InitEventProxy ( );
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Each release step has its own try, so a failure while unhooking events still lets the
        /// channel be unregistered; errors are only written to the console.
        /// </summary>
        private void ReleaseObjectResources ( )
        {
            // AutoFanStopManagement
            try
            {
                this.ReleaseEventProxy ( );
            }
            catch ( Exception e )
            {
                Console.WriteLine ( e );
            }

            // IPC Channel
            try
            {
                if ( this.m_ipcClientChannel != null )
                {
                    ChannelServices.UnregisterChannel ( this.m_ipcClientChannel );
                    this.m_ipcClientChannel = null;
                }
            }
            catch ( Exception e )
            {
                Console.WriteLine ( e );
            }
        }

        private void InitEventProxy ( )
        {
            try
            {
                // --------------------AutoFanStopManagementWrapperEventProxy--------------------
                if ( this.m_eventProxyHandler == null )
                {
                    // Event path: the remote Changed calls the proxy's LocallyHandleChanged, which
                    // raises the proxy's Changed, which calls OnChanged, which raises this
                    // module's Changed. PollingTimeChanged follows the same chain.
                    this.m_eventProxyHandler = new AutoFanStopManagementWrapperEventProxy ( );
                    this.m_eventProxyHandler.Changed += new EventHandler ( this.OnChanged );
                    this.m_eventProxyHandler.PollingTimeChanged += new EventHandler(this.OnPollingTimeChanged);
                    // Subscribing to a remote event is a remote call and needs the server-side
                    // sink set up in InitObjects.
                    this.m_controlWrapper.Changed += new EventHandler ( m_eventProxyHandler.LocallyHandleChanged );
                    this.m_controlWrapper.PollingTimeChanged += new EventHandler(m_eventProxyHandler.LocallyHandlePollingTimeChanged);
                }
            }
            catch
            {
                throw;
            }
        }
        private void ReleaseEventProxy ( )
        {
            // --------------------AutoFanStopManagementWrapperEventProxy--------------------
            if ( this.m_eventProxyHandler == null )
            {
                return;
            }

            try
            {
                // Removal with new delegate instances works because delegates compare equal by
                // target and method.
                this.m_eventProxyHandler.Changed -= new EventHandler ( this.OnChanged );
                this.m_eventProxyHandler.PollingTimeChanged -= new EventHandler(this.OnPollingTimeChanged);
                this.m_controlWrapper.Changed -= new EventHandler ( m_eventProxyHandler.LocallyHandleChanged );
                this.m_controlWrapper.PollingTimeChanged -= new EventHandler(m_eventProxyHandler.LocallyHandlePollingTimeChanged);
            }
            catch
            {
                throw;
            }
        }
    }
}
