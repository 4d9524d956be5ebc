using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Runtime.Serialization.Formatters;
using System.Collections;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.EventProxy;


namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// The High Amperage Fan Header Management Module.
    /// </summary>
    [Serializable]
    public class HighAmperageFanHeaderManagementModule : EnvironmentControlBaseModule, IHighAmperageFanHeaderManagementWrapper, IHighAmperageFanHeaderManagement, IDisposable
    {
        #region Constant

        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "HighAmperageFanHeaderManagement";

        #endregion

        #region Members

        private IHighAmperageFanHeaderManagementWrapper m_controlWrapper;
        private GeneralManagementWrapperEventProxy m_eventProxyHandler;
        private static int s_channelRefCount = 0;
        private static readonly object s_channelLock = new object();

        #endregion


        #region Constructors

        /// <summary>
        /// Constructor of the <see cref="HighAmperageFanHeaderManagementModule"/> class.
        /// </summary>
        public HighAmperageFanHeaderManagementModule ()
        {
            String strMutexName = String.Empty;

            // Initialize
            IsEngineSupported = false;

            // Initialize parameters
            // For wrapper, the process should be in GenegalManagement
            // So, the strProxyURLKeyName for wrapper should be EnvironmentControl/HighAmperageFanHeaderManagement
            ProxyURL = String.Format(
                    "ipc://{0}/{1}/{2}",
                    ProxyPortName,
                    STR_MAIN_FEATURE_NAME,
                    STR_SUB_FEATURE_NAME);
            // [Channel]
            strMutexName = String.Format(
                                "{0}Mutex",
                                ProxyPortName);
            // a new guid
            ChannelGuid = Guid.NewGuid();
            ChannelName = String.Format(
                                "ipc{0}Channel",
                                STR_SUB_FEATURE_NAME);// full name must same with remoting server
            // a new guid for every object creation
            PortName = String.Format(
                                "{0}Port.{1}",
                                STR_SUB_FEATURE_NAME, // full name must same with remoting server
                                ChannelGuid);
            MutexName = String.Format(
                                "{0}.{1}",
                                strMutexName,
                                STR_SUB_FEATURE_NAME);// full name must same with remoting server

            // Create object
            try
            {
                this.InitObjects();
            }
            catch
            {
                // disable wrapper
                IsEngineSupported = false;
            }
        }

        // Destructor
        ~HighAmperageFanHeaderManagementModule()
        {
            Dispose(true);
        }

        #endregion

        #region Event

        /// <summary>
        /// A handler invoked when the change events are generated.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Properties

        public bool IsSupported
        {
            get /*throws Exception */
            {
                if (m_controlWrapper == null)
                {
                    return false;   
                }

                return m_controlWrapper.IsSupported;
            }
        }

        public UInt64 GroupNumber
        { 
            get
            {
                UInt64 GroupNumber = 0;

                if (m_controlWrapper == null)
                {
                    return GroupNumber;   
                }

                try
                {
                    GroupNumber = m_controlWrapper.GroupNumber;
                }
                catch
                {
                    GroupNumber = 0;
                }
                return GroupNumber;
            }
        }


        public int MainVersion
        {
            get /*throws Exception */
            {
                int MainVersion = 0;

                if (!IsSupported)
                {
                    return MainVersion;
                }

                if (m_controlWrapper == null)
                {
                    return MainVersion;   
                }

                MainVersion = m_controlWrapper.MainVersion;
                return MainVersion;
            }
        }

        public int SubVersion
        {
            get /*throws Exception */
            {
                int SubVersion = 0;

                if (!IsSupported)
                {
                    return SubVersion;
                }

                if (m_controlWrapper == null)
                {
                    return SubVersion;   
                }

                SubVersion = m_controlWrapper.SubVersion;
                return SubVersion;
            }
        }

        public int SMBusSlaveaddress
        {
            get /*throws Exception */
            {
                int SMBusSlaveAddress = -1;

                if (!IsSupported)
                {
                    return SMBusSlaveAddress;
                }

                if (m_controlWrapper == null)
                {
                    return SMBusSlaveAddress;   
                }

                SMBusSlaveAddress = m_controlWrapper.SMBusSlaveaddress;
                return SMBusSlaveAddress;
            }
        }

        public int SMBusVoltageControlIndex
        {
            get /*throws Exception */
            {
                int SMBusVoltageControlIndex = -1;

                if (!IsSupported)
                {
                    return SMBusVoltageControlIndex;
                }

                if (m_controlWrapper == null)
                {
                    return SMBusVoltageControlIndex;   
                }

                SMBusVoltageControlIndex = m_controlWrapper.SMBusVoltageControlIndex;
                return SMBusVoltageControlIndex;
            }
        }

        #endregion

        #region Methods

        public bool IsEnable()
        {
            bool bSuccess = false;
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return bSuccess;
            }

            try
            {
                // Add a fix for BIOS Utility may cause system hang or crash
                objMutex = new Mutex(IsInitialOwner, MutexName, out CreatedNew);
                // Is it called by same process
                if (!IsInitialOwner || !CreatedNew)
                {
                    objMutex.WaitOne();// wait until it is safe to enter
                }

                bSuccess = m_controlWrapper.IsEnable();
                return bSuccess;
            }
            catch
            {
                bSuccess = false;
                return bSuccess;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }// end try-catch-finally
        }

        public bool ReadPwm2VoltageControlRegister(out int pCurrentChannelSelection, out bool pbEnableFanPwm2VoltageControl)
        {
            bool bSuccess = false;
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            pCurrentChannelSelection = 0;
            pbEnableFanPwm2VoltageControl = false;

            if (m_controlWrapper == null)
            {
                return bSuccess;
            }

            try
            {
                // Add a fix for BIOS Utility may cause system hang or crash
                objMutex = new Mutex(IsInitialOwner, MutexName, out CreatedNew);
                // Is it called by same process
                if (!IsInitialOwner || !CreatedNew)
                {
                    objMutex.WaitOne();// wait until it is safe to enter
                }

                bSuccess = m_controlWrapper.ReadPwm2VoltageControlRegister (out pCurrentChannelSelection, out pbEnableFanPwm2VoltageControl);
                return bSuccess;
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
            }// end try-catch-finally
        }

        public bool WritePwm2VoltageControlRegister(int newChannelSelection, bool bEnableFanPwm2VoltageControl)
        {
            bool bSuccess = false;
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return bSuccess;
            }

            try
            {
                // Add a fix for BIOS Utility may cause system hang or crash
                objMutex = new Mutex(IsInitialOwner, MutexName, out CreatedNew);
                // Is it called by same process
                if (!IsInitialOwner || !CreatedNew)
                {
                    objMutex.WaitOne();// wait until it is safe to enter
                }

                bSuccess = m_controlWrapper.WritePwm2VoltageControlRegister (newChannelSelection, bEnableFanPwm2VoltageControl);
                return bSuccess;
            }
            catch
            {
                bSuccess = false;
                return bSuccess;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }// end try-catch-finally
        }

        public bool Read(ref List<int> pCurrentPwm2VoltageSettings)
        {
            bool bSuccess = false;
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (null == pCurrentPwm2VoltageSettings)
            {
                return bSuccess;
            }

            if (pCurrentPwm2VoltageSettings.Count > 0)
            {
                pCurrentPwm2VoltageSettings.Clear();
            }

            if (m_controlWrapper == null)
            {
                return bSuccess;
            }

            try
            {
                // Add a fix for BIOS Utility may cause system hang or crash
                objMutex = new Mutex(IsInitialOwner, MutexName, out CreatedNew);
                // Is it called by same process
                if (!IsInitialOwner || !CreatedNew)
                {
                    objMutex.WaitOne();// wait until it is safe to enter
                }

                bSuccess = m_controlWrapper.Read (ref pCurrentPwm2VoltageSettings);
                return bSuccess;
            }
            catch
            {
                bSuccess = false;
                return bSuccess;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }// end try-catch-finally
        }

        public bool Write (List<int> newPwm2VoltageSettings)
        {
            bool bSuccess = false;
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return bSuccess;
            }

            try
            {
                // Add a fix for BIOS Utility may cause system hang or crash
                objMutex = new Mutex(IsInitialOwner, MutexName, out CreatedNew);
                // Is it called by same process
                if (!IsInitialOwner || !CreatedNew)
                {
                    objMutex.WaitOne();// wait until it is safe to enter
                }

                bSuccess = m_controlWrapper.Write (newPwm2VoltageSettings);
                return bSuccess;
            }
            catch
            {
                bSuccess = false;
                return bSuccess;
            }
            finally
            {
                if (objMutex != null)
                {
                    objMutex.ReleaseMutex();
                }
            }// end try-catch-finally
        }

        public bool GetInfo (out string pCurrentTitle, out int pMinimumDutyCyclePercentage)
        {
            bool bSuccess = false;

            pCurrentTitle = string.Empty;
            pMinimumDutyCyclePercentage = 0;

            if (m_controlWrapper == null)
            {
                return bSuccess;   
            }
            
            try
            {
                bSuccess = m_controlWrapper.GetInfo (out pCurrentTitle, out pMinimumDutyCyclePercentage);
            }
            catch
            {
                bSuccess = false;
            }
            
            return bSuccess;
        }

        #endregion

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize( this );
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose( bool disposing )
        {
            if( !IsDisposed )
            {
                if( disposing )
                {
                    this.ReleaseObjectResources();
                }
                IsDisposed = true;
            }
        }

        /// <summary>
        /// A handler invoked when the change events are generated.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> containing the event data.</param>
        /// <param name="e">The <see cref="EventArgs"/> containing the event data.</param>
        protected void OnChanged(Object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }

        #region Private Methods

        private void InitObjects ()
        {
            String strProxyURL;
            String chProtName;
            String chName;
            
            try
            {
                strProxyURL = this.ProxyURL;
                chName = this.ChannelName;
                chProtName = this.PortName;

                // Is already ready initialized?
                if (null != m_controlWrapper)
                {
                    return;
                }

                // Prepare our remoting infrastructure
                m_ipcClientChannel = ChannelServices.GetChannel(chName) as IpcChannel;

                // Another client in this process has already connected to object and registered its
                // channel - reuse it
                if (m_ipcClientChannel == null)
                {
                    // Create the formatter sink providers necessary for serialization which
                    // we require for .Net Remoting
                    BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
                    sinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
                    BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();

                    //// Create a properties object holding the credentials which allow access to the
                    // IPC channel the SDK uses from this user's processes to the COM server host
                    IDictionary properties = new Dictionary<string, string>();

                    SecurityIdentifier objWorldAcct = new SecurityIdentifier (WellKnownSidType.BuiltinAdministratorsSid, null);
                    NTAccount objWorldNTAcct = objWorldAcct.Translate (typeof(NTAccount)) as NTAccount;
                    properties.Add ("authorizedGroup", objWorldNTAcct.Value); 

                    // Add the IPC port details to match the server_host
                    properties.Add("portName", chProtName);

                    properties.Add("exclusiveAddressUse", "false");
                    properties.Add("name", chName);

                    // Register a new client IPC channel to talk to the COM server host 
                    m_ipcClientChannel = new IpcChannel(properties, clientSinkProvider, sinkProvider);
                    ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                    // Register we're a client of the wrapper object with the remoting infrastructure
                    // this only needs to be done once and repeated calls Are ignored
                    if (RemotingConfiguration.IsWellKnownClientType(typeof(IHighAmperageFanHeaderManagementWrapper)) == null)
                    {
                        // register the client with the URI of the COM server host process
                        RemotingConfiguration.RegisterWellKnownClientType (
                                                    new WellKnownClientTypeEntry(typeof(IHighAmperageFanHeaderManagementWrapper), strProxyURL));
                    }
                }
                lock (s_channelLock) { s_channelRefCount++; }

                // Get a proxy to the COM Server host
                this.m_controlWrapper = (IHighAmperageFanHeaderManagementWrapper) Activator.GetObject(typeof(IHighAmperageFanHeaderManagementWrapper), strProxyURL);
                // Enable wrapper
                IsEngineSupported = true;

                // Initialize event proxy
                this.InitEventProxy();
            }
            catch
            {
                throw;
            }
        }

        private void ReleaseObjectResources()
        {
            try
            {
                // Release event proxy
                this.ReleaseEventProxy();
            }
            catch(Exception)
            {
            }

            // Releases the channel.
            try
            {
                // Remove the proxy from the registry
                if (m_ipcClientChannel != null)
                {
                    lock (s_channelLock)
                    {
                        s_channelRefCount--;
                        if (s_channelRefCount <= 0)
                        {
                            s_channelRefCount = 0;
                            ChannelServices.UnregisterChannel(m_ipcClientChannel);
                        }
                    }
                    m_ipcClientChannel = null;
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Initializes event proxy.
        /// </summary>
        private void InitEventProxy()
        {
            try
            {
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new GeneralManagementWrapperEventProxy();
                    m_eventProxyHandler.Changed += new EventHandler(this.OnChanged);
                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Releases event proxy.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null)
            {
                return;
            }

            try
            {
                m_eventProxyHandler.Changed -= new EventHandler(this.OnChanged);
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
