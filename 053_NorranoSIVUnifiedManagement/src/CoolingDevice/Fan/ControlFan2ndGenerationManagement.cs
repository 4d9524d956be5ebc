/*
 * Wraps a second-generation fan control module behind IControlFan. The constructor creates the
 * module and, only when the module reports support, caches a controller info object built from the
 * module's group number. IsSupported and GetSensorTitle both read the module's support flag.
 * Sensor titles therefore come from the module when it is supported, and from fixed "Temperature
 * n" / "Fan n" patterns otherwise.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using EnvironmentCommon = Norrano.EnvironmentControl.Common;
    using DataSensor = Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Fan = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using FanModule = Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;

    /// <summary>
    /// Summary description for ControlFan2ndGenerationManagement.
    /// </summary>
    internal class ControlFan2ndGenerationManagement : IControlFan
    {
        private FanModule.SmartGuardianFanControlModule m_fanControlManager;
        /// <summary>
        /// Built once in the constructor and never refreshed. It stays null when the module is
        /// unsupported, and HardwareInfo returns that null as is.
        /// </summary>
        private Fan.EnvironmentControllerInfo m_hardwareInfo;
        public ControlFan2ndGenerationManagement()
        {
            // Set only here, because the setter is protected and no outside caller can change the
            // generation.
            this.SmartFanControlGeneration = Fan.FanControlGenerations.Second;
            m_fanControlManager = new FanModule.SmartGuardianFanControlModule();

            if (m_fanControlManager.IsSupported)
            {
                m_hardwareInfo = new Fan.EnvironmentControllerInfo(m_fanControlManager.GroupNumber);
            }
            else
            {
                m_hardwareInfo = null;
            }
        }

        #region implement interface - property

        public bool IsSupported
        {
            get
            {
                if (null == m_fanControlManager)
                {
                    return false;
                }

                return m_fanControlManager.IsSupported;
            }
        }
        public Fan.FanControlGenerations SmartFanControlGeneration { get; protected set; }
        public Fan.EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                return m_hardwareInfo;
            }
        }

        #endregion

        public void GetSensorTitle(DataSensor.SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            // The empty default is kept on both paths for any sensor type other than Temperature
            // and Fan. When the module is unsupported, index 2 with SensorTypes.Fan gives "Fan 2".
            pTitle = string.Empty;
            if (this.IsSupported)
            {
                switch (sensorType)
                {
                    case DataSensor.SensorTypes.Temperature:
                        // The module's out parameter overwrites the empty default set above.
                        m_fanControlManager.GetTemperatureInputTitle(sensorIndex, out pTitle);
                        break;
                    case DataSensor.SensorTypes.Fan:
                        m_fanControlManager.GetFanControlTitle(sensorIndex, out pTitle);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (sensorType)
                {
                    case DataSensor.SensorTypes.Temperature:
                        pTitle = string.Format("Temperature {0}", sensorIndex);
                        break;
                    case DataSensor.SensorTypes.Fan:
                        pTitle = string.Format("Fan {0}", sensorIndex);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
