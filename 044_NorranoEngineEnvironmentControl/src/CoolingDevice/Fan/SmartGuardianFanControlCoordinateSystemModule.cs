/*
 * Forwards smart fan curve, temperature input, calibration PWM and hardware monitor calls to a
 * remote ISmartGuardianFanControlCoordinateSystem object reached over a .NET Remoting IPC channel.
 * The constructor derives the proxy URL, a per-instance port name and a named mutex name.
 * InitObjects then registers or reuses the client channel and stores a transparent proxy in
 * m_controlWrapper. Each public member checks IsSupported first, which is false when the proxy was
 * never created, so calls return early after a failed setup. Most calls also wait on the named
 * system mutex, so callers in different processes reach the remote side one at a time; Dispose
 * unregisters the channel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    [Serializable]
    public class SmartGuardianFanControlCoordinateSystemModule : EnvironmentControlBaseModule, ISmartGuardianFanControlCoordinateSystem, IDisposable
    {
        // Private Members
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "SmartGuardianFanControlCoordinateSystem";
        /// <summary>
        /// Transparent proxy to the remote object. It stays null if setup failed, which makes
        /// IsSupported false and turns each public call into an early return.
        /// </summary>
        private ISmartGuardianFanControlCoordinateSystem m_controlWrapper = null;

        // Constructors
        public SmartGuardianFanControlCoordinateSystemModule()
        {
            string mutexPortName = string.Empty;

            this.IsEngineSupported = false;

            this.ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            mutexPortName = string.Format("{0}Mutex", ProxyPortName);
            // A fresh GUID per instance makes the client port name unique, for example
            // SmartGuardianFanControlCoordinateSystemPort followed by a dot and the GUID, so two
            // instances never ask for the same pipe name.
            this.ChannelGuid = Guid.NewGuid();
            this.ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            this.PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            // With ProxyPortName P this yields PMutex.SmartGuardianFanControlCoordinateSystem, so
            // every instance using the same P shares one system-wide mutex.
            this.MutexName = string.Format("{0}.{1}", mutexPortName, STR_SUB_FEATURE_NAME);

            // Setup failures are swallowed: the object is still constructed, but it reports itself
            // as unsupported.
            try
            {
                this.InitObjects();
            }
            catch
            {
                this.IsEngineSupported = false;
            }
        } // Constructors

        // Destructors
        ~SmartGuardianFanControlCoordinateSystemModule()
        {
            // Passes false so the finalizer leaves the remoting channel alone; only an explicit
            // Dispose unregisters it.
            this.Dispose(false);
        } // Destructors

        // Public Methods
        public bool IsSupported
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return false;
                }
                // This property read goes through the proxy and is therefore a remote call. If the
                // server is not listening, it throws here rather than returning false.
                return m_controlWrapper.IsSupported;
            }
        }

        public EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                if (m_controlWrapper == null)
                {
                    return null;
                }
                return m_controlWrapper.HardwareInfo;
            }
        }

        // Get/Set
        public void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                // Opens the named mutex, or creates it, without owning it. Because initiallyOwned
                // is false, the condition below is always true, so the call always blocks in
                // WaitOne until the mutex is free.
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                m_controlWrapper.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
            }
            catch
            {
                // Exceptions from the mutex or the remote call reach the caller. The finally block
                // has already released the mutex by then.
                throw;
            }
            finally
            {
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }
        }

        public void Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig)
        {
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                m_controlWrapper.Set(fanControlIndex, newSmartFanControlConfig);
            }
            catch
            {
                throw;
            }
            finally{
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }
        } // Get/Set


        // TemperatureInputSelection
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            // Preset to -1 so an unsupported module still gives the out parameter a value. Unlike
            // Set, this read does not take the named mutex.
            pCurrentTemperatureInputSelection = -1;
            if (!IsSupported)
            {
                return;
            }
            m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
        }

        /// <summary>
        /// Returns false when the module is unsupported, when the remote side returns false, or
        /// when any exception occurs, including a mutex error.
        /// </summary>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool result = false;
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!IsSupported)
            {
                return result;
            }

            try
            {
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                result = m_controlWrapper.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                // This is the only mutex-guarded call here that turns exceptions into a return
                // value instead of rethrowing them.
                result = false;
            }
            finally
            {
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }

            return result;
        }
        // TemperatureInputSelection

        // Calibration
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!IsSupported)
            {
                return;
            }

            try
            {
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                // The percentage is passed through unchanged, with no range check in this method.
                m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }
        }

        public void ResetCalibrationPwm()
        {
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!IsSupported)
            {
                return;
            }

            try
            {
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                // Counterpart of SetCalibrationPwm. It takes no fan index, so it applies to
                // whatever the remote side resets as a whole.
                m_controlWrapper.ResetCalibrationPwm();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }
        }
        // Calibration

        // Monitor Datas
        public void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            // Empty title when unsupported. Like GetTemperatureInputSelection, this read skips the
            // mutex.
            pTitle = string.Empty;
            if (!IsSupported)
            {
                return;
            }
            m_controlWrapper.GetSensorTitle(sensorType, sensorIndex, out pTitle);
        }

        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            bool createdNew = false;
            Mutex projectMutex = null;
            bool initiallyOwned = false;

            if (!IsSupported)
            {
                return;
            }

            try
            {
                projectMutex = new Mutex(initiallyOwned, this.MutexName, out createdNew);
                if (!(initiallyOwned && createdNew))
                {
                    projectMutex.WaitOne();
                }

                m_controlWrapper.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
            catch
            {
                throw;
            }
            finally 
            {
                if (projectMutex != null)
                {
                    projectMutex.ReleaseMutex();
                }
            }
        }
        // Monitor Datas
        // Public Methods

        // Protected Methods
        public void Dispose()
        {
            this.Dispose(true);
            // The channel is already released, so the finalizer would have nothing left to do.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes a second Dispose call do nothing.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    this.ReleaseObjectResources();
                }

                this.IsDisposed = true;
            }
        } // Protected Methods

        // Private Methods
        private void InitObjects()
        {
            try
            {
                string uri = ProxyURL;
                string portName = string.Empty;
                string channelName = ChannelName;

                portName = this.PortName;

                // Only the first successful run creates the proxy; later calls leave it untouched.
                if (m_controlWrapper == null)
                {
                    // ChannelName is the same for every instance. A second instance in the same
                    // process therefore finds the first one's registered channel, reuses it and
                    // skips all registration below.
                    m_ipcClientChannel = ChannelServices.GetChannel(channelName) as IpcChannel;
                    if (m_ipcClientChannel == null)
                    {
                        BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                        // Low restricts which types the server sink will deserialize from incoming
                        // messages on this channel.
                        provider.TypeFilterLevel = TypeFilterLevel.Low;
                        BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                        System.Collections.IDictionary props = new System.Collections.Generic.Dictionary<string, string>();

                        // Translating the well-known Administrators SID gives the group's local
                        // account name. Only members of that group may connect to this channel's
                        // port.
                        NTAccount AuthorizedGroup = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Translate(typeof(NTAccount)) as NTAccount;
                        props.Add("authorizedGroup", AuthorizedGroup.Value);
                        props.Add("portName", portName);
                        // Lets the pipe be opened without claiming exclusive use of its name.
                        props.Add("exclusiveAddressUse", "false");
                        props.Add("name", channelName);

                        m_ipcClientChannel = new IpcChannel(props, clientProvider, provider);
                        // The false argument registers the channel without remoting channel
                        // security.
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);
                        // IsWellKnownClientType returns null when the interface has no client
                        // entry, so the type is redirected to the URI only once per process.
                        if (RemotingConfiguration.IsWellKnownClientType(typeof(ISmartGuardianFanControlCoordinateSystem)) == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISmartGuardianFanControlCoordinateSystem), uri));
                        }
                    }

                    // GetObject only builds a transparent proxy and makes no connection.
                    // IsEngineSupported becoming true therefore does not prove the server is
                    // reachable; the first member access finds that out.
                    m_controlWrapper = (ISmartGuardianFanControlCoordinateSystem)Activator.GetObject(typeof(ISmartGuardianFanControlCoordinateSystem), uri);
                    this.IsEngineSupported = true;
                }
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
                if (m_ipcClientChannel != null)
                {
                    // ChannelServices is process-wide, so this also removes the channel for any
                    // other instance that reused it by name.
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    // Clearing the field keeps a repeated release from unregistering the same
                    // channel again.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception)
            {
            }
        } // Private Methods
    }
}
