/*
 * Gives local code access to a fan switch controller behind a .NET Remoting IPC endpoint,
 * forwarding each property and method to a remote IFanSwitchControlWrapper proxy. The constructor
 * builds the endpoint URL and the channel, port and mutex names, then InitObjects registers or
 * reuses an IpcChannel and obtains the proxy. If that setup fails, the object stays usable but
 * inert: IsEngineSupported is false and every member returns its default. Properties swallow
 * remote errors and return fallback values, while the methods run each remote call under a named
 * system mutex and let remote errors reach the caller. Dispose unregisters the channel.
 */
using System;
using System.Threading;
using System.Runtime.Remoting.Channels;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.EventModel;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels.Ipc;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    [Serializable]
    public class FanSwitchControlModule : EngineControlModule, IFanSwitchControlWrapper
    {
        /// <summary>
        /// These two names become the last two segments of the endpoint URL, and the sub-feature
        /// name also goes into the channel, port and mutex names.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "FanSwitchControl";

        /// <summary>
        /// Remote proxy obtained in InitObjects; it stays null when setup failed, and every member
        /// checks it before forwarding.
        /// </summary>
        private IFanSwitchControlWrapper m_controlWrapper;

        public FanSwitchControlModule()
        {
            string strClientMutexName = string.Empty;

            this.IsEngineSupported = false;

            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            //Note: the mutex name cannot contain the following characters: backslash, colon, asterisk, question mark, quotation mark, slash, less than, greater than, or vertical bar.
            strClientMutexName = string.Format("{0}Mutex", this.ProxyPortName);
            // A fresh GUID per instance makes the port name unique, so channels registered by
            // separate processes never ask for the same port.
            this.ChannelGuid = System.Guid.NewGuid();
            // The channel name is fixed for the class, so later instances in the same process find
            // the already registered channel through ChannelServices.GetChannel.
            this.ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            // With a ProxyPortName of P, this gives "PMutex.FanSwitchControl". Every instance and
            // process sharing that port name opens the same named mutex, which serializes their
            // device calls.
            this.MutexName = string.Format("{0}.{1}", strClientMutexName, STR_SUB_FEATURE_NAME);

            try
            {
                InitObjects();
            }
            catch (Exception e)
            {
                // Any setup error is discarded here, and the instance falls back to the
                // unsupported state with a null proxy.
                this.IsEngineSupported = false;
            }
        }

        ~FanSwitchControlModule()
        {
            // Passing false only marks the instance disposed. The channel stays registered unless
            // Dispose() is called explicitly.
            Dispose(false);
        }

        #region Properties

        public string ProductName
        {
            get
            {
                // "Norrano" is returned both when no proxy exists and when the remote read throws.
                string strValue = "Norrano";

                if (null == this.m_controlWrapper)
                    return strValue;

                try
                {
                    strValue = this.m_controlWrapper.ProductName;
                }
                catch (Exception e)
                {
                    strValue = "Norrano";
                }

                return strValue;
            }
        }

        ///<summary>
        ///Gets the number of fans.
        ///</summary>
        public Int32 FanCount
        {
            get
            {
                Int32 nValue = 0;

                if (null == this.m_controlWrapper)
                    return nValue;

                try
                {
                    // A failed or unreachable remote read yields 0, the same value as a controller
                    // reporting no fans.
                    nValue = this.m_controlWrapper.FanCount;
                }
                catch (Exception e)
                {
                    nValue = 0;
                }

                return nValue;
            }
        }

        ///<summary>
        ///Gets the fan controllable number.
        ///</summary>
        public Int32 FanControlCount
        {
            get
            {
                Int32 nValue = 0;

                if (null == this.m_controlWrapper)
                    return nValue;

                try
                {
                    // Same fallback as FanCount: 0 on a missing proxy or any remote exception.
                    nValue = this.m_controlWrapper.FanControlCount;
                }
                catch (Exception e)
                {
                    nValue = 0;
                }


                return nValue;
            }
        }

        ///<summary>
        ///Gets the temperature (Temp) input count.
        ///</summary>
        public Int32 TemperatureInputCount
        {
            get
            {
                Int32 nValue = 0;

                if (null == this.m_controlWrapper)
                    return nValue;

                try
                {
                    nValue = this.m_controlWrapper.TemperatureInputCount;
                }
                catch (Exception e)
                {
                    nValue = 0;
                }

                return nValue;
            }
        }

        public uint HealthNumber
        {
            get
            {
                uint nValue = 0;

                if (null == m_controlWrapper)
                    return nValue;

                try
                {
                    // Errors collapse to 0, just as for the counts above.
                    nValue = m_controlWrapper.HealthNumber;
                }
                catch (Exception e)
                {
                    nValue = 0;
                }

                return nValue;
            }
        }

        #endregion

        /// <summary>
        /// Every method below follows one locking pattern. The out flags are cleared first, so
        /// callers get false on the early return when there is no proxy.
        /// </summary>
        public void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            fanTac1Enable = fanTac2Enable = fanTac3Enable = false;
            if (null == this.m_controlWrapper)
                return;

            try
            {
                // Passing true requests initial ownership, which is granted only when this call
                // creates the mutex; bCreateNew reports whether it did.
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    // When the mutex already existed, ownership was not granted, so the thread
                    // blocks here until another holder releases it.
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
            }
            catch
            {
                // The bare throw rethrows the remote exception unchanged to the caller, and the
                // finally block still releases the mutex first.
                throw;
            }
            finally
            {
                // The null check covers the case where the Mutex constructor threw before
                // deviceMutex was assigned, since nothing is held to release then.
                deviceMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Pushes the three tachometer enable flags to the remote side under the device mutex. When
        /// there is no proxy it returns silently without writing anything.
        /// </summary>
        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.EnableFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            // Both flags default to false, which is what the caller sees when no proxy exists.
            fanTac4Enable = fanTac5Enable = false;
            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Same locked forwarding as EnableFanTachometerEnableStatus, for tachometers 4 and 5.
        /// </summary>
        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// This remote command takes no arguments and returns nothing. It is serialized under the
        /// same mutex, and its errors propagate.
        /// </summary>
        public void SetupFanTachometers()
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.SetupFanTachometers();
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Locked, argument-free remote command. A missing proxy makes it a no-op.
        /// </summary>
        public void EnableFSPI4SecondaryEnvironmentController()
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.EnableFSPI4SecondaryEnvironmentController();
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Forwards bEnable under the device mutex; remote failures are rethrown.
        /// </summary>
        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                this.m_controlWrapper.EnableSmartFanControl4Secondary(bEnable);
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }
        }

        #region Implement IDisposable ==>
        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because managed cleanup has already run here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources used by this instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated Dispose calls no-ops.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // dispose managed resources
                    this.ReleaseObjectResources();
                }
                this.IsDisposed = true;
            }
        }
        #endregion <== Implement IDisposable



        #region InitObjects and ReleaseObjectResources ==>
        /// <summary>
        /// Binds m_controlWrapper to the remote object at ProxyURL. On first use in the process it
        /// also registers the IPC channel, which has sink providers for both directions, and the
        /// client type entry. Any exception propagates to the constructor.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                string strURL = this.ProxyURL;
                string strPort = PortName;
                string strChannelName = ChannelName;

                if (this.m_controlWrapper == null)
                {
                    // A null result means no channel with this name is registered in the process
                    // yet, so one is built below; otherwise the existing channel is reused.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;

                    if (m_ipcClientChannel == null)
                    {
                        // Incoming
                        BinaryServerFormatterSinkProvider binaryServerSinkProvider = new BinaryServerFormatterSinkProvider();
                        // Full deserialization on the incoming side lets the channel accept object
                        // references and delegates sent back by the remote end.
                        binaryServerSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        // Outgoing
                        BinaryClientFormatterSinkProvider binaryClientSinkProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> dicProperties = new Dictionary<string, string>(); 
                        // The well-known SID is translated to the local account name, so the
                        // Builtin Administrators group resolves correctly whatever the display
                        // language of the system.
                        System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null);
                        System.Security.Principal.NTAccount account = sid.Translate(typeof(System.Security.Principal.NTAccount)) as System.Security.Principal.NTAccount;

                        // authorizedGroup limits which accounts may connect to this channel's own
                        // port; portName makes the channel listen on the GUID-based port built in
                        // the constructor.
                        dicProperties.Add("authorizedGroup", account.Value);
                        dicProperties.Add("portName", strPort);
                        dicProperties.Add("exclusiveAddressUse", "false");
                        dicProperties.Add("name", strChannelName);

                        this.m_ipcClientChannel = new IpcChannel(dicProperties, binaryClientSinkProvider, binaryServerSinkProvider);
                        // The false argument registers the channel without requiring channel-level
                        // security.
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // The client type entry is registered only when the interface is not yet
                        // mapped, so later instances keep the existing mapping.
                        WellKnownClientTypeEntry entry = RemotingConfiguration.IsWellKnownClientType(typeof(IFanSwitchControlWrapper));

                        if (entry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IFanSwitchControlWrapper), strURL));
                        }
                    }

                    // Activator.GetObject only creates a transparent proxy; the remote endpoint is
                    // first contacted when a member is called, so a missing server surfaces then.
                    this.m_controlWrapper = (IFanSwitchControlWrapper)Activator.GetObject(typeof(IFanSwitchControlWrapper), strURL);
                    // IsEngineSupported becomes true once a proxy exists, even though the server
                    // has not been contacted yet.
                    this.IsEngineSupported = true;

                    InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The two cleanup steps have separate try blocks, so a failure in the first does not skip
        /// unregistering the channel; errors are only written to the console.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                ReleaseEventProxy();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            try
            {
                if (null != m_ipcClientChannel)
                {
                    // Clearing the field after unregistering keeps a later call from unregistering
                    // again.
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    this.m_ipcClientChannel = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        #endregion <== InitObjects and ReleaseObjectResources


        #region Event ==>
        #region InitEventProxy and ReleaseEventProxy ==>
        /// <summary>
        /// No remote events are subscribed, so this method and ReleaseEventProxy have nothing to
        /// do.
        /// </summary>
        private void InitEventProxy()
        {
        }

        private void ReleaseEventProxy()
        {
        }
        #endregion <== InitEventProxy and ReleaseEventProxy

        #endregion <== Event
    }
}
