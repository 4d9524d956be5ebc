/*
 * Forwards motherboard verification calls to a wrapper object in another process over .NET
 * Remoting IPC. The constructor builds the remote URL, a per-instance channel and port name, and a
 * shared mutex name, then InitObjects registers an IPC channel and obtains a proxy for the wrapper
 * interface. Each verification call returns early when no proxy exists. Otherwise it takes the
 * named mutex, forwards to the proxy, and releases the mutex in finally, so callers using the same
 * mutex name run one at a time. Dispose unregisters the channel, while the finalizer only marks
 * the object disposed.
 */
using System;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


namespace Norrano.Engine.EnvironmentControl.Mainboard
{
    [Serializable]
    public class MotherboardVerificationModule : EngineControlModule, Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper, Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerification, IDisposable
    {

        #region Const & String
        /// <summary>
        /// These two names form the path part of the remote URL and the suffix of the mutex name.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "MotherboardVerification";
        #endregion

        #region Fields
        /// <summary>
        /// Remote proxy that every verification call forwards to. It stays null when initialization
        /// fails, which turns the void calls into no-ops and the bool calls into false.
        /// </summary>
        private Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper m_controlWrapper;
        #endregion

        #region Constructor
        public MotherboardVerificationModule()
        {
            string mutexName = string.Empty;

            // Only InitObjects sets this to true, after a proxy is obtained, so any failure before
            // that point leaves it false.
            IsEngineSupported = false;

            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);

            mutexName = string.Format("{0}Mutex", ProxyPortName);

            // A fresh GUID per instance gives unique names such as
            // "ipcMotherboardVerificationChannel.{guid}" and "MotherboardVerificationPort.{guid}",
            // so two instances in one process do not clash when registering channels.
            this.ChannelGuid = Guid.NewGuid();

            this.ChannelName = string.Format("ipc{0}Channel.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            // This name carries no GUID, so every instance with the same ProxyPortName contends
            // for one mutex, for example "PMutex.MotherboardVerification".
            this.MutexName = string.Format("{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);

            // Initialization errors are swallowed here, so the object still constructs, with a
            // null proxy.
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
        /// The finalizer passes false, so the channel is not unregistered from the finalizer
        /// thread.
        /// </summary>
        ~MotherboardVerificationModule()
        {
            Dispose(false);
        }

        #endregion

        #region IMotherboardVerification Implementation

        public void CreateHardwareRegInfo()
        {
            bool createNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null)
                return;
            try
            {
                // With initiallyOwned true, a caller that creates the mutex owns it at once. If
                // the mutex already existed, ownership is not granted and WaitOne blocks until the
                // holder releases it. Either path leaves the thread owning the mutex before it
                // forwards the call.
                mutex = new Mutex(true, MutexName, out createNew);
                if (!createNew)
                    mutex.WaitOne();
                m_controlWrapper.CreateHardwareRegInfo();
            }
            catch
            {
                throw;
            }
            finally
            {
                // The mutex is null only when the Mutex constructor threw, in which case nothing
                // was acquired and there is nothing to release.
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }

        public bool IsHardwareRegInfoExist()
        {
            bool createNew = false;
            Mutex mutex = null;
            bool success = false;

            if (m_controlWrapper == null)
                return success;
            try
            {
                mutex = new Mutex(true, MutexName, out createNew);
                if (!createNew)
                    mutex.WaitOne();
                // Any exception, including a remoting failure, is reported as false below, so
                // callers cannot tell "absent" apart from "could not check".
                success = m_controlWrapper.IsHardwareRegInfoExist();
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
            return success;
        }

        public void ReviseModel()
        {
            bool createNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null)
                return;
            try
            {
                mutex = new Mutex(true, MutexName, out createNew);
                if (!createNew)
                    mutex.WaitOne();
                m_controlWrapper.ReviseModel();
            }
            catch (Exception ex)
            {
                // The exception is written to the console, then rethrown with its original stack.
                Console.WriteLine(ex);
                throw;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }

        public bool IsModelDifferent()
        {
            bool createNew = false;
            Mutex mutex = null;
            bool success = false;

            if (m_controlWrapper == null)
                return success;
            try
            {
                mutex = new Mutex(true, MutexName, out createNew);
                if (!createNew)
                    mutex.WaitOne();
                // As in IsHardwareRegInfoExist, errors collapse into a false result.
                success = m_controlWrapper.IsModelDifferent();
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
            return success;
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected Dispose pattern method to implementation. 
        /// </summary>
        /// <param name="disposing">true for disposing managed resource; false for disposing unmanaged resource</param>
        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless. The flag is set on the finalizer
            // path too, even though nothing is released there.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    //release the object resources.
                    ReleaseObjectResources();
                }

                //set the dispose flag.
                IsDisposed = true;
            }
        }

        #endregion

        #region Initial Methods

        private void InitObjects()
        {
            try
            {
                string remoteObjURL = this.ProxyURL;
                string channelName = this.ChannelName;
                string portName = this.PortName;

                // A proxy that already exists is kept, and the channel is not set up again.
                if (m_controlWrapper == null)
                {
                    // Get existed "IpcChannel" or create new "IpcChannel"
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
                    // A channel with this name that is already registered in the process is reused
                    // as it is. Only a newly created channel goes on to register the client type.
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
                        // The server-side sink deserializes incoming messages at the Low filter
                        // level.
                        sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

                        BinaryClientFormatterSinkProvider formatterProvider = new BinaryClientFormatterSinkProvider();
                        IDictionary props = new Dictionary<string, string>();
                        // The built-in Administrators SID is translated to its account name for
                        // the authorizedGroup property, which limits which accounts may connect to
                        // this channel's port.
                        SecurityIdentifier identity = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        NTAccount account = identity.Translate(typeof(NTAccount)) as NTAccount;
                        props.Add("authorizedGroup", account.Value);
                        props.Add("portName", portName);
                        props.Add("exclusiveAddressUse", "false");
                        props.Add("name", channelName);
                        m_ipcClientChannel = new IpcChannel(props, formatterProvider, sinkProvider);

                        // Register IpcChannel to Remoting Service
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Register well known client types to Remoting Service
                        WellKnownClientTypeEntry wellKnownClientTypeEntry = RemotingConfiguration.IsWellKnownClientType(typeof(Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper));
                        // The interface is mapped to the URL only if no mapping exists yet in this
                        // application domain.
                        if (wellKnownClientTypeEntry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper), remoteObjURL));
                        }
                    }

                    //connect to remoting URL
                    m_controlWrapper = (Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper)Activator.GetObject(typeof(Norrano.EnvironmentControl.Common.Mainboard.IMotherboardVerificationWrapper), remoteObjURL);
                    // Activator.GetObject only builds a proxy. A server that is not running
                    // therefore shows up on the first forwarded call, not here.
                    IsEngineSupported = true;

                    // Register event proxy
                    InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Disposable Methods

        //release the object resources.
        private void ReleaseObjectResources()
        {
            // Release event proxy
            try
            {
                // Each release step has its own try, so an error in the first step does not stop
                // the channel from being unregistered.
                ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Close "IpcChannel" channel object if remoting client service end.
            try
            {
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Clearing the field makes a later release skip unregistering.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region EventProxy

        private void InitEventProxy()
        {

        }

        private void ReleaseEventProxy()
        {

        }
        #endregion
    }
}
