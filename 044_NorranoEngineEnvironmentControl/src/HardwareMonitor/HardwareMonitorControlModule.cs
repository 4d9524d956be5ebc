/*
 * Exposes hardware monitoring (the data source, current sensor readings and temperature-device
 * checks) by forwarding each call over .NET Remoting IPC to a remote
 * IHardwareMonitorControlWrapper object. The constructor builds the proxy URL, channel, port and
 * mutex names. InitObjects then reuses or registers a named IPC channel and stores a transparent
 * proxy in m_controlWrapper. Every forwarding member first returns a default when that proxy is
 * null, so a failed setup leaves the module inert instead of throwing. Initialize always
 * serializes on a named system mutex, while the data and check methods take it only when
 * IsSynchronizeByMutex is true, which the constructor sets false.
 */
namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    using System;
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Implements the same wrapper interface it forwards to, so this local module can be used
    /// wherever an IHardwareMonitorControlWrapper is expected.
    /// </summary>
    [Serializable]
    public class HardwareMonitorControlModule : EnvironmentControlBaseModule, IHardwareMonitorControlWrapper, IDisposable
    {
        /// <summary>
        /// Both names form the last two segments of ProxyURL, and the sub-feature name also goes
        /// into the channel, port and mutex names.
        /// </summary>
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "HardwareMonitor";

        /// <summary>
        /// Transparent remoting proxy set by InitObjects; it stays null until setup succeeds, and
        /// every forwarding member checks it before calling.
        /// </summary>
        private IHardwareMonitorControlWrapper m_controlWrapper = null;

        public HardwareMonitorControlModule()
        {
            string mutexName = string.Empty;
            this.IsEngineSupported = false;

            this.ProxyURL = string.Format(@"ipc://{0}/{1}/{2}", this.ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexName = string.Format(@"{0}Mutex", this.ProxyPortName);
            // A fresh GUID per instance makes PortName unique, so each module that builds a
            // channel gets its own IPC port even though ChannelName is the same for all of them.
            this.ChannelGuid = Guid.NewGuid();
            // ChannelName depends only on the feature, which lets InitObjects find a channel that
            // an earlier instance in the AppDomain already registered.
            this.ChannelName = string.Format(@"ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format(@"{0}Port.{1}", STR_SUB_FEATURE_NAME, this.ChannelGuid);
            this.MutexName = string.Format(@"{0}.{1}", mutexName, STR_SUB_FEATURE_NAME);

            // With this false, the GetCurrentMonitoredData overloads and the two device checks
            // skip the mutex; Initialize does not consult this flag.
            this.IsSynchronizeByMutex = false;
            try
            {
                this.InitObjects();
            }
            catch
            {
                // Any setup failure is swallowed. The module stays unsupported and
                // m_controlWrapper stays null, so later calls return defaults instead of throwing.
                this.IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Passes false, so finalization only marks the object disposed; the channel is released
        /// only through an explicit Dispose.
        /// </summary>
        ~HardwareMonitorControlModule()
        {
            Dispose(false);
        }

        /// <summary>
        /// The source of monitored data.
        /// </summary>
        public HardwareMonitorSourceTypes SourceType
        {
            get
            {
                HardwareMonitorSourceTypes sourceType = HardwareMonitorSourceTypes.None;
                // Without a proxy the source is None, and a remoting failure on the call also maps
                // to None, so this getter does not throw.
                if (this.m_controlWrapper == null)
                    return sourceType;

                try
                {
                    sourceType = this.m_controlWrapper.SourceType;
                }
                catch
                {
                    sourceType = HardwareMonitorSourceTypes.None;
                }

                return sourceType;
            }
        }
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="sourceType">The source of monitored data.</param>
        public void Initialize(HardwareMonitorSourceTypes sourceType)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;
            try
            {
                // The mutex is named, so it is shared by every module and process that builds the
                // same MutexName; this serializes Initialize across all of them.
                mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                // Because bWaitFlag is false, !(false && bCreatedNew) is always true. WaitOne
                // therefore always runs and blocks until no other holder of MutexName remains.
                if (!(bWaitFlag && bCreatedNew))
                {
                    mutex.WaitOne();
                }
                this.m_controlWrapper.Initialize(sourceType);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                // Releases the ownership taken by WaitOne, including when the remote call threw;
                // the bare rethrow above passes the exception on unchanged.
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="sourceType">The source of monitored data.</param>
        /// <param name="bEnableMultiLanguage">Show multilingual name.</param>
        public void Initialize(HardwareMonitorSourceTypes sourceType, bool bEnableMultiLanguage)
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
                // Same locking as the one-argument overload; only the forwarded arguments differ.
                this.m_controlWrapper.Initialize(sourceType, bEnableMultiLanguage);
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
        /// Get current monitored data.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="pHwMonitoredDatas">The result. Current monitored data of specific sensor type.</param>
        public void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            // With no proxy, the method returns without touching pHwMonitoredDatas, so the caller
            // keeps whatever collection it passed in.
            if (this.m_controlWrapper == null)
                return;

            try
            {
                // Locking is optional here, unlike in Initialize; with the constructor's default
                // of false, reads from several modules reach the remote object without waiting on
                // each other.
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                // The collection is passed by ref so the remote side can hand back a filled or
                // replaced collection.
                this.m_controlWrapper.GetCurrentMonitoredData(sensorType, ref pHwMonitoredDatas);
            }
            catch
            {
                throw; // throw any exceptions
            }
            finally
            {
                // mutex stays null when IsSynchronizeByMutex is false, so only a mutex that was
                // actually acquired is released.
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Get current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The result. Current monitored data. Only temperature, fan and voltage datas will be gotten</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;
            try
            {
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                this.m_controlWrapper.GetCurrentMonitoredData(ref pHwMonitoredDatas);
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
        /// Get current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The result. Current monitored data.</param>
        /// <param name="bFrequencyDatas">True, frquency datas will be gotten, else only temperature, fan and voltage datas will be gotten/</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;

            try
            {
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                // The frequency flag is only forwarded; the remote object decides which readings
                // to add.
                this.m_controlWrapper.GetCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas);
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
        /// Get current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The result. Current monitored data.</param>
        /// <param name="bFrequencyDatas">True, frquency datas will be gotten, else only temperature, fan and voltage datas will be gotten/</param>
        /// <param name="bProcessorEnergyDatas">True, processor core energy datas will be gotten, else only temperature, fan and voltage datas will be gotten/</param>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas, bool bProcessorEnergyDatas)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;

            if (this.m_controlWrapper == null)
                return;

            try
            {
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                // Both flags are forwarded unchanged; the remote object decides which extra
                // readings go into the collection.
                this.m_controlWrapper.GetCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas, bProcessorEnergyDatas);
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
        /// Check if a monitor temperature device is Subzero device
        /// </summary>
        /// <param name="targetDeviceUUID">Device UUID</param>
        public bool IsSubzeroTemperatureDeviceUUID(ushort targetDeviceUUID)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;
            bool bResult = false;
            
            // Without a proxy, the device is reported as not subzero.
            if (this.m_controlWrapper == null)
                return bResult;

            try
            {
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                // A remoting failure here is turned into false by the catch below rather than
                // rethrown, unlike the data methods.
                bResult = this.m_controlWrapper.IsSubzeroTemperatureDeviceUUID(targetDeviceUUID);
            }
            catch
            {
                // return false if there's any exception
                bResult = false;            

            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }


            return bResult;
        }

        /// <summary>
        /// Check if a value for monitor temperature device is out of reasonable temperature range
        /// </summary>

        public bool IsValueOutOfRange4Temperature(ushort targetDeviceUUID, float targetValue)
        {
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool bWaitFlag = false;
            bool bResult = false;

            // No proxy yields false, meaning the value is treated as within range.
            if (this.m_controlWrapper == null)
                return bResult;

            try
            {
                if (this.IsSynchronizeByMutex)
                {
                    mutex = new Mutex(bWaitFlag, this.MutexName, out bCreatedNew);
                    if (!(bWaitFlag && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }
                // As in the subzero check, any exception from the remote call becomes false
                // instead of propagating.
                bResult = this.m_controlWrapper.IsValueOutOfRange4Temperature(targetDeviceUUID, targetValue);
            }
            catch
            {
                // return false if there's any exception
                bResult = false;

            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }


            return bResult;
        }




        #region   ---   IDispose interface   ---

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after the explicit release keeps the finalizer from running
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed turns repeated Dispose calls into no-ops.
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
        /// Reuses or creates the named IPC channel, registers the interface as a well-known client
        /// type for ProxyURL, and then obtains the proxy. Exceptions propagate to the constructor,
        /// which swallows them.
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
                    // Looks up a channel already registered in this AppDomain under ChannelName.
                    // When one is found it is reused, and none of the block below runs, including
                    // the client type registration.
                    this.m_ipcClientChannel = ChannelServices.GetChannel(ChannelName) as IpcChannel;
                    if (this.m_ipcClientChannel == null)
                    {
                        // The BinaryClientFormatterSinkProvider held in serverProvider is passed
                        // as the client sink, and the BinaryServerFormatterSinkProvider held in
                        // clientProvider is passed as the server sink; TypeFilterLevel.Low limits
                        // which types the server side deserializes.
                        BinaryServerFormatterSinkProvider clientProvider = new BinaryServerFormatterSinkProvider();
                        clientProvider.TypeFilterLevel = TypeFilterLevel.Low;
                        BinaryClientFormatterSinkProvider serverProvider = new BinaryClientFormatterSinkProvider();

                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        // authorizedGroup is set to the current Windows user's account name, which
                        // limits connections to this channel's own port to that account.
                        NTAccount account = WindowsIdentity.GetCurrent().User.Translate(typeof(NTAccount)) as NTAccount;
                        dict["authorizedGroup"] = account.Value;
                        dict["portName"] = strPortName;
                        dict["exclusiveAddressUse"] = "false";
                        dict["name"] = ChannelName;

                        this.m_ipcClientChannel = new IpcChannel(dict, serverProvider, clientProvider);
                        // The second argument, false, registers the channel without requiring
                        // channel security.
                        ChannelServices.RegisterChannel(this.m_ipcClientChannel, false);

                        // IsWellKnownClientType returns null only when no entry exists, so an
                        // existing mapping for the interface is left as it is.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(IHardwareMonitorControlWrapper)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                                new WellKnownClientTypeEntry(typeof(IHardwareMonitorControlWrapper), strURL));
                        }
                    }
                    // Activator.GetObject builds the proxy without contacting the server. An
                    // absent server therefore surfaces only on the first call, where SourceType
                    // maps it to None, the device checks return false and the other members
                    // rethrow.
                    this.m_controlWrapper = (IHardwareMonitorControlWrapper)Activator.GetObject(typeof(IHardwareMonitorControlWrapper), strURL);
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
        /// Each step has its own catch, so a failure in one does not stop the next and release
        /// never throws from here.
        /// </summary>
        private void ReleaseObjectResources()
        {
            try
            {
                this.ReleaseEventProxy();
            }
            catch (Exception)
            {}

            try
            {
                if (this.m_ipcClientChannel != null)
                {
                    // Unregisters whichever channel this instance holds, including one it found
                    // already registered by name; clearing the field makes a second release skip
                    // this step.
                    ChannelServices.UnregisterChannel(this.m_ipcClientChannel);
                    this.m_ipcClientChannel = null;
                }

            }
            catch (Exception)
            {}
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
