using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// This module is responsible for getting or setting information or triggering actions of the object instance supports 'CoolingDevice - FanControl' feature.<p />
    /// </summary>
    [Serializable]
    public class SmartGuardianFanControlModule : EngineControlModule, ISmartGuardianFanControlWrapper, ISmartGuardianFanControl, IFanControlEventHandler, IDisposable
    {
        // EnvironmentControl/SmartGuardianFanControl
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "SmartGuardianFanControl";
        private ISmartGuardianFanControlWrapper m_controlWrapper;
        private FanControlWrapperEventProxy m_eventProxyHandler;

        /// <summary>
        /// The constructor of the 'SmartGuardianFanControlModule'.<p />
        /// </summary>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public SmartGuardianFanControlModule()
        {
            string strMutexName = string.Empty;

            IsEngineSupported = false; // Default not supported, and this value will be swith to True under the 'InitObjects()' has successfully complete executed.

            // IPC channel URI format: ipc://<channel>/URI
            ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            strMutexName = string.Format("{0}Mutex", ProxyPortName);

            // Create a string/GUID to suffix the channel and port names for the lifetime of the channel
            ChannelGuid = Guid.NewGuid();
            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            MutexName = string.Format("{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME);

            try
            {
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }

        ~SmartGuardianFanControlModule()
        {
            Dispose(false);
        }

        #region Event
        /// <summary>Occurs when the configuration changed of module.<p /></summary>
        public event EventHandler Changed;

        /// <summary>Occurs when the calibration status changed.<p /></summary>
        public event CalibrateStatusChangedEventHandler CalibrateStatusChanged;

        /// <summary>Occurs when the fan speed control mode changed.<p /></summary>
        public event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;
        #endregion

        #region Interface
        public int FanControlCount
        {
            get {
                int iResult = 0;
                if (m_controlWrapper == null) return iResult;

                try
                {
                    iResult = m_controlWrapper.FanControlCount;
                }
                catch
                {
                    iResult = 0;
                }

                return iResult;
            }
        }

        public int FanTachometerInputCount
        {
            get {
                int iResult = 0;
                if (m_controlWrapper == null) return iResult;

                try
                {
                    iResult = m_controlWrapper.FanTachometerInputCount;
                }
                catch
                {
                    iResult = 0;
                }

                return iResult;
            }
        }

        public int TemperatureInputCount
        {
            get {
                int iResult = 0;
                if (m_controlWrapper == null) return iResult;

                try
                {
                    iResult = m_controlWrapper.TemperatureInputCount;
                }
                catch
                {
                    iResult = 0;
                }

                return iResult;
            }
        }

        public bool IsSupported
        {
            get {
                if (m_controlWrapper == null) return false;

                return m_controlWrapper.IsSupported;
            }
        }

        /// <summary>
        /// Get the group configuration of Smart Fan Control.<p />
        /// </summary>
        /// <value>
        /// <para>0 : Non-group</para>
        /// <para>1 : 1080-Mode</para>
        /// <para>2 : 2160-Mode</para>
        /// <para>3 ~ : Reserved</para>
        /// </value>
        public ulong GroupNumber
        {
            get
            {
                ulong ulNumber = 0;
                if (m_controlWrapper == null) return ulNumber;

                try
                {
                    ulNumber = m_controlWrapper.GroupNumber;
                }
                catch
                {
                    ulNumber = 0;
                }

                return ulNumber;
            }
        }

        /// <summary>
        /// Get the fan control configuration data.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to get</param>
        /// <param name="pCurrentSmartFanControlConfig">The structure data of the GPU Fan Control</param>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public void Get(int fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Set the selected fan control with new fan control configuration data without calibration mode.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to set</param>
        /// <param name="newSmartFanControlConfig">The structure data of the New GPU Fan Control configuration</param>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public void Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.Set(fanControlIndex, newSmartFanControlConfig);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Set the selected fan control with new fan control configuration data with calibration mode.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to set</param>
        /// <param name="bCalibrateMode">True will into the calibrate mode</param>
        /// <param name="newSmartFanControlConfig">The structure data of the New GPU Fan Control configuration</param>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public void Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Set the selected fan control with new fan control configuration data with calibration mode.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to set</param>
        /// <param name="slopeIndex">The index of the fan slope curve to set</param>
        /// <param name="newSmartFanControlConfig">The structure data of the New GPU Fan Control configuration</param>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public void Set(int fanControlIndex, int slopeIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.Set(fanControlIndex, slopeIndex, newSmartFanControlConfig);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Set the selected fan control with new fan control configuration data with calibration mode.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to set</param>
        /// <param name="slopeIndex">The index of the fan slope curve to set</param>
        /// <param name="bCalibrateMode">True will into the calibrate mode</param>
        /// <param name="newSmartFanControlConfig">The structure data of the New GPU Fan Control configuration</param>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public void Set(int fanControlIndex, int slopeIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.Set(fanControlIndex, slopeIndex, bCalibrateMode, newSmartFanControlConfig);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.IsFanSpeedControlModeChangeable(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            pCurrentMode = 0;
            if (m_controlWrapper == null) return;

            m_controlWrapper.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        /// <summary>
        /// Set the new fan control mode.<p />
        ///
        /// </summary>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            bool bResult = false;
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return bResult;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                bResult = m_controlWrapper.SetFanSpeedControlMode(fanControlIndex, newMode);
            }
            catch
            {
                bResult = false; // Default not supported
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        public bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.IsTemperatureInputSelectionChangeable(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Get the current temperature input selection of the specific fan control index.<p />
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control to get the current selected temperature input selection</param>
        /// <param name="pCurrentTemperatureInputSelection">temperature input selection - range from 0 to 19</param>
        public void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            pCurrentTemperatureInputSelection = -1;
            if (m_controlWrapper == null) return;

            m_controlWrapper.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
        }

        /// <summary>
        /// Set the new temperature input selection to the specify fan control index.<p />
        /// </summary>
        /// <param name="temperatureInputSelection">temperature input selection - range from 0 to 19</param>
        /// <returns>
        /// Return true means set temperature input selection successful
        /// </returns>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bResult = false;
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return bResult;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                bResult = m_controlWrapper.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
            }
            catch
            {
                bResult = false; // Default not supported
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        public bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.IsEnableTachometerClosedLoopMode(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Enable/Disable the tachometer closed-loop mode of the specific fan control index.<p />
        /// </summary>
        /// <param name="bEnable">Enable Flag - true: Enable, false: Disable</param>
        /// <returns>
        /// If setting is success, this def will return 'True'.
        /// </returns>
        /// <remarks>
        /// 1. Caller CAN invoke this member via reflection object.<p />
        /// </remarks>
        public bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool bResult = false;
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return bResult;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                bResult = m_controlWrapper.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Set the calibration pwm percentage.<p />
        /// This method will set the fan pwm to a specific percentage, the tach speed will get from Hardware monitor.
        /// Please refer the GPU - hardware monitor documents for get the corresponding temperature and tach speed.
        /// </summary>
        /// <param name="fanControlIndex">The index of the fan control</param>
        /// <param name="pwmPercentage">PWM saturation percentage - range from 0 to 100</param>
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.SetCalibrationPwm(fanControlIndex, pwmPercentage);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reset the calibration pwm percentage.<p />
        /// </summary>
        public void ResetCalibrationPwm()
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.ResetCalibrationPwm();
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public void GetFanControlTitle(int fanControlIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_controlWrapper == null) return;

            m_controlWrapper.GetFanControlTitle(fanControlIndex, out pTitle);
        }

        public void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_controlWrapper == null) return;

            m_controlWrapper.GetFanTachometerInputTitle(fanTachometerIndex, out pTitle);
        }

        public void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_controlWrapper == null) return;

            m_controlWrapper.GetTemperatureInputTitle(temperatureInputIndex, out pTitle);
        }

        public void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            bool bNew = false;
            Mutex mutex = null;

            if (m_controlWrapper == null) return;

            try
            {
                mutex = new Mutex(true, MutexName, out bNew);
                if (bNew == false)
                {
                    mutex.WaitOne();
                }

                m_controlWrapper.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
            catch { throw; }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public bool IsSoftwareOperationMode(int fanControlIndex)
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.IsSoftwareOperationMode(fanControlIndex);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public bool Write2NVRAM()
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.Write2NVRAM();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public bool IsWrite2NVRAMSupported()
        {
            bool bResult = false;

            if (GroupNumber == 0)
            {
                return bResult;
            }

            if (m_controlWrapper == null) return bResult;

            try
            {
                bResult = m_controlWrapper.IsWrite2NVRAMSupported();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed == false)
            {
                if (disposing)
                {
                    // Release other disposable objects
                    ReleaseObjectResources();
                }

                // Indicate that the instance has been disposed.
                IsDisposed = true;
            }
        }

        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed == null) return;
            Changed(sender, e);
        }

        protected void OnCalibrateStatusChanged(object sender, CalibrateStatusChangedEventArgs e)
        {
            if (CalibrateStatusChanged == null) return;
            CalibrateStatusChanged(sender, e);
        }

        protected void OnFanSpeedControlModeChanged(object sender, FanSpeedControlModeChangedEventArgs e)
        {
            if (FanSpeedControlModeChanged == null) return;
            FanSpeedControlModeChanged(sender, e);
        }
        #endregion

        #region private member
        private void InitObjects()
        {
            //
            // PLEASE BE AWARE OF THE PORT NAME CHANGES EACH TIME THIS APP IS RUN
            // You cannot use the "Well Known" port name since it will likely be
            // in use by the time your app is run
            //
            // Using a Guid is a good way to make sure the port name is unique
            //

            try
            {
                string strURL = ProxyURL;
                string strProtName = PortName;
                string strProtChannelName = ChannelName;

                if (m_controlWrapper == null)
                {
                    m_ipcClientChannel = ChannelServices.GetChannel(strProtChannelName) as IpcChannel;

                    if (m_ipcClientChannel == null)
                    {
                        // setup the binary transport sink provider chain (for the server).  These sinks are responsible for
                        // serializing and deserializing messages. The Binary provider is used for NamedPipes and
                        // TCP channels
                        BinaryServerFormatterSinkProvider clientProvider = new BinaryServerFormatterSinkProvider();
                        clientProvider.TypeFilterLevel = TypeFilterLevel.Full;

                        // setup the binary transport sink provider chain (for the client).  These sinks are responsible for
                        // serializing and deserializing messages. The Binary provider is used for NamedPipes and
                        // TCP channels
                        BinaryClientFormatterSinkProvider serverProvider = new BinaryClientFormatterSinkProvider();

                        // create a dictionary object to set the IPC channel properties
                        Dictionary<string, string> props = new Dictionary<string, string>();

                        //
                        // Setup the dictionary object to provide rights for the Built-in Administrators group. 
                        //
                        // ---- Local SYSTEM ----
                        // S-1-5-18
                        //
                        // ---- Built-in Administrators group ----
                        // S-1-5-32-544
                        //
                        // ---- Authenticated Users group ----
                        // S-1-5-11
                        //
                        // ---- Everyone ----
                        // S-1-1-0
                        //
                        SecurityIdentifier si = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        NTAccount account = (si.Translate(typeof(NTAccount)) as NTAccount);

                        // Add the authorization properties needed for the Ipc channel
                        props.Add("authorizedGroup", account.Value);
                        props.Add("portName", strProtName);
                        props.Add("exclusiveAddressUse", "false");  // Non-exclusive address use of the IPC port
                        props.Add("name", strProtChannelName);

                        // Create an Ipc channel using the properties setup above
                        m_ipcClientChannel = new IpcChannel(props, serverProvider, clientProvider);
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);

                        // Register client for the ISmartGuardianFanControlWrapper entry
                        WellKnownClientTypeEntry remObj = RemotingConfiguration.IsWellKnownClientType(typeof(ISmartGuardianFanControlWrapper));
                        if (remObj == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(
                                 new WellKnownClientTypeEntry(typeof(ISmartGuardianFanControlWrapper), strURL)
                                );
                        }
                    }

                    // Get client instance of the remote object
                    m_controlWrapper = (ISmartGuardianFanControlWrapper)Activator.GetObject(typeof(ISmartGuardianFanControlWrapper), strURL);

                    IsEngineSupported = true;

                    InitEventProxy();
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
                ReleaseEventProxy();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            try
            {
                if (m_ipcClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(m_ipcClientChannel);
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private bool InitEventProxy()
        {
            bool bResult = false;

            try
            {
                if (m_eventProxyHandler == null)
                {
                    m_eventProxyHandler = new FanControlWrapperEventProxy();
                    m_eventProxyHandler.Changed += new EventHandler(OnChanged);
                    m_eventProxyHandler.CalibrateStatusChanged += new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                    m_eventProxyHandler.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                    m_controlWrapper.Changed += new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                    m_controlWrapper.CalibrateStatusChanged +=new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                    m_controlWrapper.FanSpeedControlModeChanged += new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
                }
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        private void ReleaseEventProxy()
        {
            if (m_eventProxyHandler == null) return;

            try
            {
                m_eventProxyHandler.Changed -= new EventHandler(OnChanged);
                m_eventProxyHandler.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(OnCalibrateStatusChanged);
                m_eventProxyHandler.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(OnFanSpeedControlModeChanged);

                m_controlWrapper.Changed -= new EventHandler(m_eventProxyHandler.LocallyHandleChanged);
                m_controlWrapper.CalibrateStatusChanged -= new CalibrateStatusChangedEventHandler(m_eventProxyHandler.LocallyHandleCalibrateStatusChanged);
                m_controlWrapper.FanSpeedControlModeChanged -= new FanSpeedControlModeChangedEventHandler(m_eventProxyHandler.LocallyHandleFanSpeedControlModeChanged);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    } // End of 'SmartGuardianFanControlModule' class

} // End of namespace 'Norrano.Engine.EnvironmentControl.CoolingDevice.Fan'
