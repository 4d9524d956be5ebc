/*
 * Adapts the third-generation coordinate-system fan control module to IControlFan. The module is
 * created once in the constructor, and support, hardware info and sensor title queries are all
 * forwarded to it. Unlike the second-generation class, it caches no controller info. When
 * supported, it hands the sensor type straight to the module instead of switching on it.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using EnvironmentCommon = Norrano.EnvironmentControl.Common;
    using DataSensor = Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Fan = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using FanModule = Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;

    internal class ControlFan3rdGenerationManagement : IControlFan
    {
        private FanModule.SmartGuardianFanControlCoordinateSystemModule m_fanControlManager;
        public ControlFan3rdGenerationManagement()
        {
            this.SmartFanControlGeneration = Fan.FanControlGenerations.Third;
            m_fanControlManager = new FanModule.SmartGuardianFanControlCoordinateSystemModule();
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
        /// <summary>
        /// Read from the module on every access rather than cached, so each call returns the
        /// module's current HardwareInfo.
        /// </summary>
        public Fan.EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                if (null == m_fanControlManager)
                {
                    return null;
                }
                return m_fanControlManager.HardwareInfo;
            }
        }

        #endregion

        #region implement interface - Sensor TItle

        public void GetSensorTitle(DataSensor.SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            pTitle = string.Empty;
            // Generated names are used only when the module is unsupported. For example, index 0
            // with SensorTypes.Temperature gives "Temperature 0", and any other sensor type keeps
            // the empty title.
            if (this.IsSupported)
            {
                m_fanControlManager.GetSensorTitle(sensorType, sensorIndex, out pTitle);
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
        #endregion
    }
}
