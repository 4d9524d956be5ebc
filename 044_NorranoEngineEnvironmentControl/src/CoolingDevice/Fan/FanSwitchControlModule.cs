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
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using System.Collections;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;


namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// The Fan Switch control Module.
    /// </summary>
    [Serializable]
    public class FanSwitchControlModule : EnvironmentControlBaseModule, IFanSwitchControlWrapper, IFanSwitchControl, IFanSwitchControlEventHandler, IDisposable
    {
        #region Constant

        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "FanSwitchControl";

        #endregion

        #region Members

        private IFanSwitchControlWrapper m_controlWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the <see cref="FanSwitchControlModule"/> class.
        /// </summary>
        public FanSwitchControlModule ()
        {
            string strMutexName = String.Empty;

            // Initialize
            IsEngineSupported = false;

            // Initialize parameters
            // For wrapper, the process should be in GenegalManagement
            // So, the strProxyURLKeyName for wrapper should be EnvironmentControl/FanSwitchControl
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
        ~FanSwitchControlModule()
        {
            Dispose(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get the product name.
        /// </summary>
        public string ProductName
        {
            get
            {
                string ProductName = "Norrano";

                if (m_controlWrapper == null)
                {
                    return ProductName;   
                }

                try
                {
                    ProductName = m_controlWrapper.ProductName;
                }
                catch
                {
                    ProductName = "Norrano";
                }
                return ProductName;
            }
        }

        public int FanCount
        {
            get
            {
                int FanCount = 0;

                if (m_controlWrapper == null)
                {
                    return FanCount;   
                }

                try
                {
                    FanCount = m_controlWrapper.FanCount;
                }
                catch
                {
                    FanCount = 0;
                }
                return FanCount;
            }
        }
       
        public int FanControlCount
        {
            get
            {
                int FanControlCount = 0;

                if (m_controlWrapper == null)
                {
                    return FanControlCount;   
                }

                try
                {
                    FanControlCount = m_controlWrapper.FanControlCount;
                }
                catch
                {
                    FanControlCount = 0;
                }
                return FanControlCount;
            }
        }
        
        public int TemperatureInputCount
        {
            get
            {
                int TemperatureInputCount = 0;

                if (m_controlWrapper == null)
                {
                    return TemperatureInputCount;   
                }

                try
                {
                    TemperatureInputCount = m_controlWrapper.TemperatureInputCount;
                }
                catch
                {
                    TemperatureInputCount = 0;
                }
                return TemperatureInputCount;
            }
        }

        public uint HealthNumber
        {
            get
            {
                uint  HealthNumber = 0;

                if (m_controlWrapper == null)
                {
                    return HealthNumber;   
                }

                try
                {
                    HealthNumber = m_controlWrapper.HealthNumber;
                }
                catch
                {
                    HealthNumber = 0;
                }
                return HealthNumber;
            }
        }

        #endregion

        #region Methods

        public void GetFanTachometerEnableStatus (out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            fanTac1Enable = fanTac2Enable = fanTac3Enable = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.GetFanTachometerEnableStatus (out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
                return;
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

        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.EnableFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
                return;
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


        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            fanTac4Enable = fanTac5Enable = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.GetFanTachometer4And5EnableStatus (out fanTac4Enable, out fanTac5Enable);
                return;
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

        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
                return;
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

        public void SetupFanTachometers()
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.SetupFanTachometers();
                return;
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


        public void EnableFSPI4SecondaryEnvironmentController()
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.EnableFSPI4SecondaryEnvironmentController();
                return;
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

        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            bool CreatedNew = false;
            Mutex objMutex = null;
            bool IsInitialOwner = false;

            if (m_controlWrapper == null)
            {
                return;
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

                m_controlWrapper.EnableSmartFanControl4Secondary(bEnable);
                return;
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
                    if (RemotingConfiguration.IsWellKnownClientType(typeof(IFanSwitchControlWrapper)) == null)
                    {
                        // register the client with the URI of the COM server host process
                        RemotingConfiguration.RegisterWellKnownClientType (
                                                    new WellKnownClientTypeEntry(typeof(IFanSwitchControlWrapper), strProxyURL));
                    }
                }

                // Get a proxy to the COM Server host
                this.m_controlWrapper = (IFanSwitchControlWrapper) Activator.GetObject(typeof(IFanSwitchControlWrapper), strProxyURL);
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
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    m_ipcClientChannel = null;
                }
            }
            catch(Exception)
            {
            }
        }

        void InitEventProxy()
        {
        }

        void ReleaseEventProxy()
        {
        }

        #endregion
    }
}
