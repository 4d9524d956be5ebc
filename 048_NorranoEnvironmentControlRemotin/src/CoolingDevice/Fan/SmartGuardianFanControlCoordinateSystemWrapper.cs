namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using Common.CoolingDevice.Fan;
    using Common.CoolingDevice.Fan.CoordinateSystem;
    using Common.HardwareMonitor;

    /// <summary>
    /// The wrapper of Smart Guardian Fan Control by configuration coordinate types,
    /// include all action methods that provided to outside.
    /// </summary>
    [Serializable]
    public class SmartGuardianFanControlCoordinateSystemWrapper
        : MarshalByRefObject, ISmartGuardianFanControlCoordinateSystem
    {
        /// <summary>
        /// The target Smart Guardian Fan Control
        /// </summary>
        private Norrano.EnvironmentControl.CoolingDevice.Fan.SmartGuardianFanControlCoordinateSystem m_fanManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan.SmartGuardianFanControlCoordinateSystemWrapper"/> class.
        /// Create a Smart Guardian Fan Control of Remoting type.
        /// </summary>
        public SmartGuardianFanControlCoordinateSystemWrapper()
        {
            // All wrappers share one process-wide Instance, so settings changed through one
            // wrapper are visible through every other.
            m_fanManager = Norrano.EnvironmentControl.CoolingDevice.Fan.SmartGuardianFanControlCoordinateSystem.Instance;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsSupported
        {
            get
            {
                if (m_fanManager == null)
                {
                    return false;
                }

                return m_fanManager.IsSupported;
            }
        }

        /// <summary>
        /// Gets the hardware info.
        /// </summary>
        /// <value>The hardware information.</value>
        public EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                if (m_fanManager == null)
                {
                    return null;
                }

                return m_fanManager.HardwareInfo;
            }
        }

        /// <summary>
        /// Gets the specified fan control index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pCurrentSmartFanControlConfig">The current smart fan control configuration.</param>
        public void Get(
                                     int fanControlIndex,
                                     ref SmartFanDataPointSet pCurrentSmartFanControlConfig)
        {
            // The IsSupported check also covers a missing manager, since it returns false when
            // m_fanManager is null.
            if (!IsSupported)
            {
                return;
            }

            m_fanManager.Get(
                                      fanControlIndex,
                                      ref pCurrentSmartFanControlConfig);
        }

        /// <summary>
        /// Sets the specified fan control index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newSmartFanControlConfig">The new smart fan control configuration.</param>
        public void Set(
                                     int fanControlIndex,
                                     SmartFanDataPointSet newSmartFanControlConfig)
        {
            if (!IsSupported)
            {
                return;
            }

            m_fanManager.Set(
                                      fanControlIndex,
                                      newSmartFanControlConfig);
        }

        /// <summary>
        /// Gets the temperature source selection of the specified fan index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pCurrentTemperatureInputSelection">The current temperature input selection.</param>
        public void GetTemperatureInputSelection(
                                                               int fanControlIndex,
                                                               out int pCurrentTemperatureInputSelection)
        {
            // -1 means no selection was read, either because the feature is unsupported or because
            // the manager left it unchanged.
            pCurrentTemperatureInputSelection = -1;

            if (!IsSupported)
            {
                return;
            }

            m_fanManager.GetTemperatureInputSelection(
                                                                   fanControlIndex,
                                                                   out pCurrentTemperatureInputSelection);
        }

        /// <summary>
        /// Sets the temperature source selection of the specified fan index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newTemperatureInputSelection">The new temperature input selection.</param>
        /// <returns>true means setting success, otherwise, false.</returns>
        public bool SetTemperatureInputSelection(int fanControlIndex,
                                                                int    newTemperatureInputSelection)
        {
            // False is returned both when the feature is unsupported and when the manager rejects
            // the new selection.
            bool bResult = false;

            if (!IsSupported)
            {
                return bResult;
            }

            bResult = m_fanManager.SetTemperatureInputSelection(
                                 fanControlIndex,
                                 newTemperatureInputSelection);

            return bResult;
        }

        /// <summary>
        /// Sets the calibration PWM of the specified fan index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pwmPercentage">The PWM percentage.</param>
        public void SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            if (!IsSupported)
            {
                return;
            }

            m_fanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
        }

        /// <summary>
        /// Reset the Calibration Pwm.
        /// </summary>
        public void ResetCalibrationPwm()
        {
            if (!IsSupported)
            {
                return;
            }

            m_fanManager.ResetCalibrationPwm();
        }

        /// <summary>
        /// Gets the title of the specified sensor.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="sensorIndex">Index of the sensor.</param>
        /// <param name="pTitle">The p title.</param>
        public void GetSensorTitle(
                                                SensorTypes sensorType,
                                                int sensorIndex,
                                                out string pTitle)
        {
            // The out parameter is set to empty first, for the early return below.
            pTitle = string.Empty;

            if (!IsSupported)
            {
                return;
            }

            m_fanManager.GetSensorTitle(
                                                   sensorType,
                                                   sensorIndex,
                                                   out pTitle);
        }

        /// <summary>
        /// Gets the hardware monitor datas.
        /// </summary>
        /// <param name="pTemperatureDatas">The current temperature source values.</param>
        /// <param name="pFanSpeedDatas">The p fan speed datas.</param>
        public void GetHardwareMonitorDatas(
                                 ref List<float> pTemperatureDatas,
                                 ref List<float> pFanSpeedDatas)
        {
            // The lists are left untouched when the feature is unsupported, so they may still hold
            // the caller's earlier values.
            if (!IsSupported)
            {
                return;
            }

            m_fanManager.GetHardwareMonitorDatas(
                                 ref pTemperatureDatas,
                                 ref pFanSpeedDatas);
        }
    }
}
