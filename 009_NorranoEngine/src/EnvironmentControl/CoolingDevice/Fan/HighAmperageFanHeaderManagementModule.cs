/*
 * Gives local code access to a high-amperage fan header manager behind a .NET Remoting IPC
 * endpoint, forwarding each member to a remote IHighAmperageFanHeaderManagementWrapper proxy.
 * Setup mirrors the fan switch module: the constructor derives the URL, channel, port and mutex
 * names, and InitObjects reuses or registers a per-process IpcChannel and obtains the proxy. A
 * static reference count lets several instances share that channel, and it is unregistered only
 * when the last of them releases it. The remote Changed event is relayed through a
 * GeneralManagementWrapperEventProxy to OnChanged, which raises this object's own Changed event.
 * Most methods turn remote errors into false.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.EventModel;
using Norrano.EnvironmentControl.Common.EventProxy;
using System.Runtime.Serialization.Formatters;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    [Serializable]
    public class HighAmperageFanHeaderManagementModule : EngineControlModule, IHighAmperageFanHeaderManagementWrapper
    {
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "HighAmperageFanHeaderManagement";

        private IHighAmperageFanHeaderManagementWrapper m_controlWrapper;
        /// <summary>
        /// Counts the instances holding a proxy in this process. It is shared by all instances, so
        /// it is changed only through Interlocked.
        /// </summary>
        private static int s_channelRefCount = 0;

        /// <summary>
        /// Intermediate event object. The remote Changed event calls its LocallyHandleChanged, and
        /// its own Changed event calls OnChanged here.
        /// </summary>
        private GeneralManagementWrapperEventProxy m_eventProxyHandler;
        /// <summary>
        /// Backing delegate for the Changed event. It is read and swapped through the lock-free
        /// accessors below.
        /// </summary>
        private EventHandler m_wrapperChanged;

        public HighAmperageFanHeaderManagementModule()
        {
            string strClientMutexName = string.Empty;

            this.IsEngineSupported = false;

            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            //Note: the mutex name cannot contain the following characters: backslash, colon, asterisk, question mark, quotation mark, slash, less than, greater than, or vertical bar.
            strClientMutexName = string.Format("{0}Mutex", this.ProxyPortName);
            // Per-instance GUID, so the port name of a channel registered by this process differs
            // from one registered by any other process.
            this.ChannelGuid = System.Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format("{0}.{1}", strClientMutexName, STR_SUB_FEATURE_NAME);

            try
            {
                InitObjects();
            }
            catch (Exception e)
            {
                // Setup errors are discarded, and the instance stays unsupported with a null
                // proxy.
                this.IsEngineSupported = false;
            }
        }

        ~HighAmperageFanHeaderManagementModule()
        {
            // The finalizer passes true, so it runs ReleaseObjectResources, which decrements the
            // shared count and detaches the event relay.
            Dispose(true);
        }

        #region Events ==>
        /// <summary>
        /// Occurs when a HighAmperageFanHeaderManagement has changed.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler currHandler, newHandler;
                // The handler is combined into a snapshot and stored only if the field still holds
                // that snapshot. If another thread changed it in between, CompareExchange returns
                // a different value and the loop retries with the new one.
                do
                {
                    currHandler = m_wrapperChanged;
                    newHandler = (EventHandler)Delegate.Combine(currHandler, value);
                }
                while (Interlocked.CompareExchange(ref m_wrapperChanged, newHandler, currHandler) != currHandler);
            }

            remove
            {
                EventHandler currHandler, newHandler;
                // Same compare-and-swap retry as add, removing the handler instead.
                do
                {
                    currHandler = m_wrapperChanged;
                    newHandler = (EventHandler)Delegate.Remove(currHandler, value);
                }
                while (Interlocked.CompareExchange(ref m_wrapperChanged, newHandler, currHandler) != currHandler);
            }
        }
        #endregion <== Events


        #region Properties
        public bool IsSupported
        {
            get
            {
                if (null == m_controlWrapper)
                    return false;

                // Unlike GroupNumber, this has no try/catch, so a remote failure propagates to the
                // caller, including callers of the version and SMBus properties below.
                return this.m_controlWrapper.IsSupported;
            }
        }

        public ulong GroupNumber
        {
            get
            {
                ulong nValue = 0;

                if (null == this.m_controlWrapper)
                    return nValue;

                try
                {
                    // Any remote exception here yields 0 rather than propagating.
                    nValue = this.m_controlWrapper.GroupNumber;
                }
                catch (Exception e)
                {
                    nValue = 0;
                }

                return nValue;
            }
        }

        public Int32 MainVersion
        {
            get
            {
                int nValue = 0;

                // An unsupported device reports version 0 without reading the remote version; the
                // null check below is already covered by IsSupported.
                if (!this.IsSupported)
                    return nValue;

                if (null == this.m_controlWrapper)
                    return nValue;

                nValue = this.m_controlWrapper.MainVersion;

                return nValue;
            }
        }

        public Int32 SubVersion
        {
            get
            {
                int nValue = 0;

                if (!this.IsSupported)
                    return nValue;

                if (null == this.m_controlWrapper)
                    return nValue;

                nValue = this.m_controlWrapper.SubVersion;

                return nValue;
            }
        }

        public Int32 SMBusSlaveaddress
        {
            get
            {
                // -1 is returned when the device is unsupported, so callers can tell it apart from
                // any real address the remote side returns.
                int nValue = -1;

                if (!this.IsSupported)
                    return nValue;

                if (null == this.m_controlWrapper)
                    return nValue;

                nValue = this.m_controlWrapper.SMBusSlaveaddress;

                return nValue;
            }
        }

        public Int32 SMBusVoltageControlIndex
        {
            get
            {
                // Same -1 fallback as SMBusSlaveaddress.
                int nValue = -1;

                if (!this.IsSupported)
                    return nValue;

                if (null == this.m_controlWrapper)
                    return nValue;

                nValue = this.m_controlWrapper.SMBusVoltageControlIndex;

                return nValue;
            }
        }
        #endregion

        /// <summary>
        /// Reads the enable state under the named device mutex. A missing proxy or any exception,
        /// including one from creating or waiting on the mutex, returns false.
        /// </summary>
        public bool IsEnable()
        {
            bool bValue = false;
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                // Ownership is granted only when this call creates the mutex; otherwise WaitOne
                // below blocks until the current holder releases it.
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                bValue = this.m_controlWrapper.IsEnable();
            }
            catch
            {
                bValue = false;
            }
            finally
            {
                // The null check skips release when the Mutex constructor itself threw.
                deviceMutex?.ReleaseMutex();
            }

            return bValue;
        }

        /// <summary>
        /// Both outputs are set to 0 and false first, so they are defined on the early return.
        /// Unlike the other methods here, remote errors are rethrown rather than turned into false.
        /// </summary>
        public bool ReadPwm2VoltageControlRegister(out int pCurrentChannelSelection, out bool pbEnableFanPwm2VoltageControl)
        {
            bool bValue = false;
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            pCurrentChannelSelection = 0;
            pbEnableFanPwm2VoltageControl = false;
            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                bValue = this.m_controlWrapper.ReadPwm2VoltageControlRegister(out pCurrentChannelSelection, out pbEnableFanPwm2VoltageControl);
            }
            catch
            {
                throw;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }

            return bValue;
        }

        /// <summary>
        /// Writes the channel selection and enable flag under the device mutex, and returns false
        /// on a missing proxy or any exception.
        /// </summary>
        public bool WritePwm2VoltageControlRegister(Int32 newChannelSelection, bool bEnableFanPwm2VoltageControl)
        {
            bool bValue = false;
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                bValue = this.m_controlWrapper.WritePwm2VoltageControlRegister(newChannelSelection, bEnableFanPwm2VoltageControl);
            }
            catch
            {
                bValue = false;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }

            return bValue;

        }

        public bool Read(ref List<Int32> pCurrentPwm2VoltageSettings)
        {
            bool bValue = false;
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            // A null list returns false without contacting the remote side. Otherwise the list is
            // emptied first, so stale values never survive even when no proxy exists.
            if (null == pCurrentPwm2VoltageSettings)
                return bValue;

            if (pCurrentPwm2VoltageSettings.Count > 0)
            {
                pCurrentPwm2VoltageSettings.Clear();
            }

            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                // The list is passed by ref, so the remote call can hand back a different list
                // that replaces the caller's reference.
                bValue = this.m_controlWrapper.Read(ref pCurrentPwm2VoltageSettings);
            }
            catch
            {
                bValue = false;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }

            return bValue;
        }

        /// <summary>
        /// Sends the list unchanged under the device mutex; any failure is reported as false.
        /// </summary>
        public bool Write(List<Int32> newPwm2VoltageSettings)
        {
            bool bValue = false;
            bool bCreateNew = false;
            Mutex deviceMutex = null;

            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                deviceMutex = new Mutex(true, this.MutexName, out bCreateNew);
                if (!bCreateNew)
                {
                    deviceMutex.WaitOne();
                }

                bValue = this.m_controlWrapper.Write(newPwm2VoltageSettings);
            }
            catch
            {
                bValue = false;
            }
            finally
            {
                deviceMutex?.ReleaseMutex();
            }

            return bValue;
        }

        /// <summary>
        /// Unlike the other methods, this call does not take the device mutex. The outputs default
        /// to an empty title and 0 percent.
        /// </summary>
        public bool GetInfo(out string pCurrentTitle, out Int32 pMinimumDutyCyclePercentage)
        {
            bool bValue = false;
            pCurrentTitle = string.Empty;
            pMinimumDutyCyclePercentage = 0;

            if (null == this.m_controlWrapper)
                return bValue;

            try
            {
                bValue = this.m_controlWrapper.GetInfo(out pCurrentTitle, out pMinimumDutyCyclePercentage);
            }
            catch
            {
                bValue = false;
            }

            return bValue;
        }

        #region Implement IDisposable ==>
        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because cleanup has already run here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources used by this instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated calls no-ops.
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


        #region Raise EventHandler ==>
        /// <summary>
        /// Last step of the event relay: it forwards the sender and arguments it received to every
        /// handler subscribed to Changed.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (null == this.m_wrapperChanged)
                return;

            m_wrapperChanged(sender, e);
        }
        #endregion <== Raise EventHandler


        #region InitObjects and ReleaseObjectResources ==>
        /// <summary>
        /// Same setup as the fan switch module. In addition, it counts this instance in
        /// s_channelRefCount and hooks the remote Changed event once the proxy exists.
        /// </summary>
        private void InitObjects()
        {
            string strURL = string.Empty;
            string strPort = string.Empty;
            string strChannelName = string.Empty;

            try
            {
                strURL = this.ProxyURL;
                strChannelName = ChannelName;
                strPort = PortName;

                if (this.m_controlWrapper == null)
                {
                    // The channel name is fixed for the class, so a second instance in the process
                    // gets the channel the first one registered and skips the block below.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;

                    if (m_ipcClientChannel == null)
                    {
                        // In
                        BinaryServerFormatterSinkProvider binaryServerSinkProvider = new BinaryServerFormatterSinkProvider();
                        // Full filtering lets the channel deserialize the callbacks the remote
                        // side sends when it raises Changed.
                        binaryServerSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        // Out
                        BinaryClientFormatterSinkProvider binaryClientSinkProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> dicProperties = new Dictionary<string, string>();
                        System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null);
                        System.Security.Principal.NTAccount account = sid.Translate(typeof(System.Security.Principal.NTAccount)) as System.Security.Principal.NTAccount;

                        // authorizedGroup is the localized name of the Builtin Administrators
                        // group, resolved from its well-known SID; portName makes the channel
                        // listen on its own GUID-based port so callbacks can reach it.
                        dicProperties.Add("authorizedGroup", account.Value);
                        dicProperties.Add("portName", strPort);
                        dicProperties.Add("exclusiveAddressUse", "false");
                        dicProperties.Add("name", strChannelName);

                        this.m_ipcClientChannel = new IpcChannel(dicProperties, binaryClientSinkProvider, binaryServerSinkProvider);
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // The interface is mapped to the URL only once per process; later
                        // instances see an existing entry and skip registration.
                        WellKnownClientTypeEntry entry = RemotingConfiguration.IsWellKnownClientType(typeof(IHighAmperageFanHeaderManagementWrapper));

                        if (entry == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(IHighAmperageFanHeaderManagementWrapper), strURL));
                        }
                    }
                    // Incremented whether the channel was just registered or reused. Two instances
                    // raise the count to 2, and disposing the first drops it to 1, leaving the
                    // channel registered for the second.
                    Interlocked.Increment(ref s_channelRefCount);
                    // Only a local proxy is created here; the server is first contacted by
                    // InitEventProxy's subscription below.
                    this.m_controlWrapper = (IHighAmperageFanHeaderManagementWrapper)Activator.GetObject(typeof(IHighAmperageFanHeaderManagementWrapper), strURL);
                    this.IsEngineSupported = true;

                    // Subscribing to the remote Changed event is the first real remote call, so if
                    // the server is unreachable it throws and the constructor marks the instance
                    // unsupported.
                    InitEventProxy();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The event relay is detached first, then the channel reference is dropped. Each step has
        /// its own try block so one failure does not skip the other, and errors only go to the
        /// console.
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
                    // The channel is unregistered only by the instance whose decrement brings the
                    // count to 0, so instances still holding the shared channel keep working.
                    if (Interlocked.Decrement(ref s_channelRefCount) == 0)
                        ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    // Cleared in every case, so this instance never decrements the count twice.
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
        private void InitEventProxy()
        {
            try
            {
                // The null check keeps a second call from adding a duplicate relay.
                if (null == this.m_eventProxyHandler)
                {
                    this.m_eventProxyHandler = new GeneralManagementWrapperEventProxy();
                    // Local half of the relay: the proxy object's Changed event now calls
                    // OnChanged.
                    this.m_eventProxyHandler.Changed += new EventHandler(OnChanged);
                    // Remote half: the server keeps a delegate to the proxy object's
                    // LocallyHandleChanged and calls it back over the channel's incoming side.
                    this.m_controlWrapper.Changed += new EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reverses both subscriptions. A new delegate matches the one added earlier because
        /// delegates compare equal when they have the same target and method.
        /// </summary>
        private void ReleaseEventProxy()
        {
            if (null == m_eventProxyHandler)
                return;

            try
            {
                this.m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
                // This is a remote call, so it can throw when the server is gone;
                // ReleaseObjectResources catches and logs that.
                this.m_controlWrapper.Changed -= new EventHandler(this.m_eventProxyHandler.LocallyHandleChanged);
            }
            catch
            {
                throw;
            }
        }
        #endregion <== InitEventProxy and ReleaseEventProxy

        #endregion <== Event
    }
}
