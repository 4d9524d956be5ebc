/*
 * Gives local callers access to hardware monitoring data, such as sensor readings and source
 * selection, held by another process over .NET Remoting IPC. The constructor builds the endpoint
 * names and calls InitObjects, which reuses or registers an IPC channel and creates a transparent
 * proxy for the remote wrapper. Both Initialize overloads always hold a machine-wide named mutex
 * around the remote call. The data and temperature queries take it only when IsSynchronizeByMutex
 * is set, and the constructor clears that flag. Every member returns a default when no proxy
 * exists, and Dispose or the finalizer unregisters the channel.
 */
using System;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Collections;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Endpoint state, IsSynchronizeByMutex, IsDisposed and the channel field come from
    /// EngineControlModule. The class implements the interface it forwards to, so callers can use
    /// it in place of the remote wrapper.
    /// </summary>
    [Serializable]
    public class HardwareMonitorControlModule : EngineControlModule, IHardwareMonitorControlWrapper
    {
        // Attributes
        const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        const string STR_SUB_FEATURE_NAME = "HardwareMonitor";

        /// <summary>
        /// Transparent proxy to the remote wrapper, null until InitObjects assigns it. Every public
        /// member checks it first.
        /// </summary>
        private IHardwareMonitorControlWrapper					m_controlWrapper;


        // Operations

        /// <summary>
        /// Constructor
        /// </summary>
        public HardwareMonitorControlModule()
            : base()
        {
            string strMutexName = string.Empty;

            // Assign pathway address
            this.IsEngineSupported = false;
            this.ProxyURL = string.Format ( "ipc://{0}/{1}/{2}", EngineControlModule.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME );
            // The final mutex name becomes PMutex.HardwareMonitor, shared by every module on the
            // same port name in any process.
            strMutexName = string.Format ( "{0}Mutex", EngineControlModule.ProxyPortName );
            this.ChannelGuid = Guid.NewGuid ( );
            // The fixed channel name lets a second instance in this process reuse the registered
            // channel.
            this.ChannelName = string.Format ( "ipc{0}Channel", STR_SUB_FEATURE_NAME );
            // The GUID gives each instance its own port name, HardwareMonitorPort.<guid>.
            this.PortName = string.Format ( "{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid );
            this.MutexName = string.Format ( "{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME );
            // With this false, the monitored-data and temperature queries run without the mutex,
            // so they can overlap each other and the Initialize calls. Only Initialize stays
            // serialized.
            this.IsSynchronizeByMutex = false;

            try
            {
                // A failure here is swallowed, so construction never throws; IsEngineSupported
                // stays or turns false.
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
        ~HardwareMonitorControlModule ( )
        {
            // Passing true means the channel is also unregistered from finalization when Dispose
            // was never called.
            this.Dispose ( true );
        }

        public HardwareMonitorSourceTypes SourceType
        {
            get
            {
                // AUTO is returned both when no proxy exists and when the remote call throws, so
                // AUTO can also mean the source is unknown.
                HardwareMonitorSourceTypes retValue = HardwareMonitorSourceTypes.AUTO;

                if ( this.m_controlWrapper == null )
                {
                    return retValue;
                }

                try
                {
                    retValue = this.m_controlWrapper.SourceType;
                }
                catch
                {
                    retValue = HardwareMonitorSourceTypes.AUTO;
                }

                return retValue;
            }
        }

        /// <summary>
        /// Always locks, whatever IsSynchronizeByMutex holds, so an Initialize never overlaps
        /// another mutex-guarded call under the same name.
        /// </summary>
        public void Initialize ( HardwareMonitorSourceTypes sourceType )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                // The caller owns the mutex right away only if this call created it. Otherwise
                // WaitOne blocks until the holder in any process releases it.
                if ( bCreatedNew == false )
                {
                    objMutex.WaitOne ( );
                }

                /*******************************/

                this.m_controlWrapper.Initialize ( sourceType );
            }
            catch
            {
                // Rethrows unchanged, after finally has released the mutex.
                throw;
            }
            finally
            {
                // Null only when the Mutex constructor threw, so nothing is owned.
                if ( objMutex != null )
                {
                    objMutex.ReleaseMutex ( );
                }
            }
        }
        /// <summary>
        /// Same locking as the single-argument overload; the language flag is passed through as
        /// given.
        /// </summary>
        public void Initialize(HardwareMonitorSourceTypes sourceType, bool bEnableMultiLanguage)
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if (this.m_controlWrapper == null)
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                objMutex = new System.Threading.Mutex(true, this.MutexName, out bCreatedNew);
                if (bCreatedNew == false)
                {
                    objMutex.WaitOne();
                }

                /*******************************/

                this.m_controlWrapper.Initialize(sourceType, bEnableMultiLanguage);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The caller's collection is passed by reference for the remote wrapper to fill for the
        /// given sensor type. With no proxy it is left untouched and the method returns quietly.
        /// </summary>
        public void GetCurrentMonitoredData ( SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    // Created only when IsSynchronizeByMutex is true. Otherwise objMutex stays
                    // null, and finally skips ReleaseMutex.
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/

                this.m_controlWrapper.GetCurrentMonitoredData ( sensorType, ref pHwMonitoredDatas );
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
        }
        /// <summary>
        /// Same pattern without a sensor filter; the remote wrapper decides what the collection
        /// receives.
        /// </summary>
        public void GetCurrentMonitoredData ( ref HardwareMonitoredDataCollection pHwMonitoredDatas )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/

                this.m_controlWrapper.GetCurrentMonitoredData ( ref pHwMonitoredDatas );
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
        }
        /// <summary>
        /// Adds the frequency flag, which is forwarded unchanged; locking follows
        /// IsSynchronizeByMutex.
        /// </summary>
        public void GetCurrentMonitoredData ( ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/
                this.m_controlWrapper.GetCurrentMonitoredData ( ref pHwMonitoredDatas, bFrequencyDatas );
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
        }
        /// <summary>
        /// Forwards both the frequency and processor-energy flags; otherwise identical to the other
        /// overloads.
        /// </summary>
        public void GetCurrentMonitoredData ( ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;

            if ( this.m_controlWrapper == null )
            {
                return;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/
                this.m_controlWrapper.GetCurrentMonitoredData ( ref pHwMonitoredDatas, bFrequencyDatas, bProcessorEnergyDatas );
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
        }

        /// <summary>
        /// Returns false when no proxy exists, for a false answer from the remote wrapper, and when
        /// the call throws, so false cannot tell "not subzero" from a failure.
        /// </summary>
        public bool IsSubzeroTemperatureDeviceUUID ( UInt16 targetDeviceUUID )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;
            bool retValue = false;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/

                retValue = this.m_controlWrapper.IsSubzeroTemperatureDeviceUUID ( targetDeviceUUID );
            }
            catch
            {
                // Unlike the data calls, errors are swallowed here and turned into false rather
                // than rethrown.
                retValue = false;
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
        /// Same rules as IsSubzeroTemperatureDeviceUUID: any failure reads as "in range", since
        /// false is returned.
        /// </summary>
        public bool IsValueOutOfRange4Temperature ( UInt16 targetDeviceUUID, float targetValue )
        {
            bool bCreatedNew = false;
            System.Threading.Mutex objMutex = null;
            bool retValue = false;

            if ( this.m_controlWrapper == null )
            {
                return retValue;
            }

            try
            {
                // Semi-sync system mutex processing
                if ( this.IsSynchronizeByMutex )
                {
                    objMutex = new System.Threading.Mutex ( true, this.MutexName, out bCreatedNew );
                    if ( bCreatedNew == false )
                    {
                        objMutex.WaitOne ( );
                    }
                }

                /*******************************/

                retValue = this.m_controlWrapper.IsValueOutOfRange4Temperature ( targetDeviceUUID, targetValue );
            }
            catch
            {
                retValue = false;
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

            // Dispose(true) has already released the channel, so finalization is suppressed.
            GC.SuppressFinalize ( this );
        }

        protected virtual void Dispose ( bool disposing )
        {
            // The guard makes repeated Dispose calls, or a later finalizer, do nothing.
            if ( this.IsDisposed == false )
            {
                if ( disposing == true )
                {
                    this.ReleaseObjectResources ( );
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Same steps as the other engine modules: reuse or register the IPC channel with client
        /// and server sinks, register the client type once, then create the proxy. It is skipped
        /// when a proxy already exists.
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
                    this.m_ipcClientChannel = ChannelServices.GetChannel ( strChannelName ) as IpcChannel;
                    if ( this.m_ipcClientChannel == null )
                    {
                        BinaryServerFormatterSinkProvider serverCustinkProvider = new BinaryServerFormatterSinkProvider ( );
                        // Full filter level lets the binary formatter accept object references
                        // coming back over this channel.
                        serverCustinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider clientCustSinkProvider = new BinaryClientFormatterSinkProvider ( );
                        IDictionary propCustDictionary = new Dictionary<string, string> ( );
                        SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        // The translated SID gives the local name of the Administrators group on
                        // any system language.
                        NTAccount account = sid.Translate(typeof(NTAccount)) as NTAccount;

                        // Only members of that group may connect to this channel's port.
                        propCustDictionary.Add ( "authorizedGroup", account.Value );
                        propCustDictionary.Add ( "portName", strPortName );
                        propCustDictionary.Add ( "exclusiveAddressUse", "false" );
                        propCustDictionary.Add ( "name", strChannelName );

                        this.m_ipcClientChannel = new IpcChannel ( propCustDictionary, clientCustSinkProvider, serverCustinkProvider );
                        ChannelServices.RegisterChannel ( this.m_ipcClientChannel, false );

                        // Register as client for remote object
                        WellKnownClientTypeEntry isTypeRegistered = RemotingConfiguration.IsWellKnownClientType ( typeof ( IHardwareMonitorControlWrapper ) );
                        // The type may already be registered by another instance in this
                        // application domain, and it can be registered only once.
                        if ( isTypeRegistered == null )
                        {
                            RemotingConfiguration.RegisterWellKnownClientType ( new WellKnownClientTypeEntry ( typeof ( IHardwareMonitorControlWrapper ), strURL ) );
                        }
                    }

                    // Create an instance of the remote object
                    this.m_controlWrapper = ( IHardwareMonitorControlWrapper ) Activator.GetObject ( typeof ( IHardwareMonitorControlWrapper ), strURL );

                    // Nothing after this contacts the server, so the flag becomes true even when
                    // no server is listening.
                    this.IsEngineSupported = true;

                    this.InitEventProxy ( );
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Each step has its own try, so the channel is unregistered even if the event step fails;
        /// errors go only to the console.
        /// </summary>
        private void ReleaseObjectResources ( )
        {
            // HardwareMonitorObj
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

        /// <summary>
        /// Subscribes to nothing, since this module forwards no remote events; InitObjects still
        /// calls it after creating the proxy.
        /// </summary>
        private void InitEventProxy ( )
        {
        }
        /// <summary>
        /// Nothing to unhook, matching InitEventProxy.
        /// </summary>
        private void ReleaseEventProxy ( )
        {
        }
    }
}
