namespace Norrano.EnvironmentControl.Remoting.HardwareMonitor
{
    using System;
    using System.Threading;
    using Common.HardwareMonitor;

    /// <summary>
    /// The wrapper of hardware monitor controller, include all action methods that provided to outside.  
    /// </summary>
    [Serializable]
    public class HardwareMonitorControlWrapper
        : MarshalByRefObject, IHardwareMonitorControlWrapper
    {
        /// <summary>
        /// The target hardware monitor control
        /// </summary>
        private Norrano.EnvironmentControl.HardwareMonitor.HardwareMonitorControl m_hardwareMonitorMgr;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Norrano.EnvironmentControl.Remoting.HardwareMonitor.HardwareMonitorControlWrapper" /> class.
        /// Create a HW monitor control.
        /// </summary>
        public HardwareMonitorControlWrapper()
        {
            // The manager exists from construction, but HandlePowerEvent may later set it to null
            // or recreate it.
            m_hardwareMonitorMgr = new Norrano.EnvironmentControl.HardwareMonitor.HardwareMonitorControl();
        }

        #region IHardwareMonitorControlWrapper Members

        /// <summary>
        /// Gets the type of the source.
        /// </summary>
        /// <value>The type of the source.</value>
        public HardwareMonitorSourceTypes SourceType
        {
            get
            {
                if (m_hardwareMonitorMgr == null)
                {
                    // The register source is what callers get while the manager has been
                    // released for a suspend.
                    return HardwareMonitorSourceTypes.HwRegister;
                }

                return m_hardwareMonitorMgr.SourceType;
            }
        }

        /// <summary>
        /// Initializes the specified source type.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        public void Initialize(HardwareMonitorSourceTypes sourceType)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.Initialize(sourceType);
        }

        /// <summary>
        /// Initializes the specified source type.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="bEnableMultiLanguage">if set to <c>true</c> [b enable multi language].</param>
        public void Initialize(
                                        HardwareMonitorSourceTypes sourceType,
                                        bool bEnableMultiLanguage)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.Initialize(
                                                      sourceType,
                                                      bEnableMultiLanguage);
        }

        /// <summary>
        /// Gets the current monitored data.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="pHwMonitoredDatas">The p hw monitored datas.</param>
        public void GetCurrentMonitoredData(
                                        SensorTypes sensorType,
                                        ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.GetCurrentMonitoredData(
                                                                      sensorType,
                                                                      ref pHwMonitoredDatas);
        }

        /// <summary>
        /// Gets the current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The p hw monitored datas.</param>
        public void GetCurrentMonitoredData(
                                        ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.GetCurrentMonitoredData(
                                                                      ref pHwMonitoredDatas);
        }

        /// <summary>
        /// Gets the current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The p hw monitored datas.</param>
        /// <param name="bFrequencyDatas">if set to <c>true</c> [b frequency datas].</param>
        public void GetCurrentMonitoredData(
                                        ref HardwareMonitoredDataCollection pHwMonitoredDatas,
                                        bool bFrequencyDatas)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.GetCurrentMonitoredData(
                                                                      ref pHwMonitoredDatas,
                                                                      bFrequencyDatas);
        }

        /// <summary>
        /// Gets the current monitored data.
        /// </summary>
        /// <param name="pHwMonitoredDatas">The p hw monitored datas.</param>
        /// <param name="bFrequencyDatas">if set to <c>true</c> [b frequency datas].</param>
        /// <param name="bProcessorEnergyDatas">if set to <c>true</c> [b processor energy datas].</param>
        public void GetCurrentMonitoredData(
                                        ref HardwareMonitoredDataCollection pHwMonitoredDatas,
                                        bool bFrequencyDatas,
                                        bool bProcessorEnergyDatas)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }

            m_hardwareMonitorMgr.GetCurrentMonitoredData(
                                                                      ref pHwMonitoredDatas,
                                                                      bFrequencyDatas,
                                                                      bProcessorEnergyDatas);
        }

        /// <summary>
        /// Check whether the device UUID is the subzero temperature device.
        /// </summary>
        /// <param name="targetDeviceUUID">the Device's UUID</param>
        /// <returns>true if the UUID is the subzero temperature device; otherwise, false.</returns>
        public bool IsSubzeroTemperatureDeviceUUID(ushort targetDeviceUUID)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return false;
            }

            return m_hardwareMonitorMgr.IsSubzeroTemperatureDeviceUUID(targetDeviceUUID);
        }


        /// <summary>
        /// Check whether the value of the specified temperature device is out of its valid range.
        /// </summary>
        /// <param name="targetDeviceUUID">the Device's UUID</param>
        /// <param name="targetValue">the Device's current value</param>
        /// <returns>
        /// true if the value is out of range; otherwise, false.
        /// </returns>
        public bool IsValueOutOfRange4Temperature(ushort targetDeviceUUID, float targetValue)
        {
            if (m_hardwareMonitorMgr == null)
            {
                return false;
            }

            return m_hardwareMonitorMgr.IsValueOutOfRange4Temperature(targetDeviceUUID, targetValue);
        }


        /// <summary>
        /// Handles the power event: to know the re-suspend event to ReInit all about Monitor services.
        /// </summary>
        /// <param name="bResumeSuspend">The b Resume suspend event args.</param>
        public void HandlePowerEvent(
                                        bool bResumeSuspend)
        {
            // bCreated tells whether the named mutex was newly created, though because the mutex
            // is never requested as initially owned, the wait below always runs.
            bool bCreated = false;
            Mutex onlyOneProcessMutex = null;
            // A named mutex is visible to every process in the session, which serializes power
            // handling across all processes using this name.
            string szMutexName4ReInitHwMonitorControl = "HardwareMonitorControlMutex4HandlePowerEvent";
            bool bInitiallyOwned = false;

            try
            {
                // handle the resume suspend event in only one process at the same time.
                onlyOneProcessMutex = new Mutex(bInitiallyOwned, szMutexName4ReInitHwMonitorControl, out bCreated);
                // With bInitiallyOwned false this condition is always true, so the thread always
                // waits to acquire the mutex.
                if (!(bInitiallyOwned && bCreated))
                {
                    // The thread must own the mutex here, because ReleaseMutex in the finally
                    // block throws if it does not.
                    onlyOneProcessMutex.WaitOne();
                }


                if (bResumeSuspend)
                { // to Re-Init for resume event.
                    // Only a released manager is recreated, so a resume without a prior suspend
                    // keeps the current instance and its configuration.
                    if (m_hardwareMonitorMgr == null)
                    {// in order to avoid the call the Exit command and InitLib will reset the shared object data .32 that will occur an exception.
                        m_hardwareMonitorMgr = new Norrano.EnvironmentControl.HardwareMonitor.HardwareMonitorControl();
                        // A recreated manager always uses the register source (with the subzero
                        // temperatures), whatever source type was chosen before the suspend.
                        m_hardwareMonitorMgr.Initialize(HardwareMonitorSourceTypes.HwRegister);
                    }

                }
                else
                { // to ExxitLib  for suspend event.
                    // On suspend the reference is dropped, and every call then returns its default
                    // until a resume recreates the manager.
                    m_hardwareMonitorMgr = null;
                }


            }
            catch
            {
                // The exception is rethrown unchanged; the finally block still releases the mutex
                // first.
                throw;
            }
            finally
            {
                if (onlyOneProcessMutex != null)
                {
                    // If WaitOne threw, the mutex is not owned and this call throws in turn,
                    // hiding the original exception.
                    onlyOneProcessMutex.ReleaseMutex();
                    onlyOneProcessMutex.Close();
                    onlyOneProcessMutex = null;
                }

            }

        }


        #endregion

        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>
        /// Always <c>null</c>, so the remoted instance lives without a lease.
        /// </returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
