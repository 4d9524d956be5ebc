/*
 * Adapts the first-generation FanControlModule to IControlFan. It reports support, gives sensor
 * display names, and exposes an EnvironmentControllerInfo built from the module's fan and
 * temperature counts. The constructor creates the module and, only when the module is supported,
 * packs those counts into the value that builds HardwareInfo. Otherwise HardwareInfo stays null.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
    internal class ControlFan1stGenerationManagement : IControlFan
    {
        #region variables
        /// <summary>
        /// Created in the constructor and never replaced; IsSupported and GetSensorTitle both
        /// forward to it.
        /// </summary>
        FanControlModule m_fanControlManager = null;
        #endregion

        #region constructor
        public ControlFan1stGenerationManagement()
        {
            UInt32 nPack = 0;
            UInt64 nRevision = 0;
            this.SmartFanControlGeneration = FanControlGenerations.First;
            this.m_fanControlManager = new FanControlModule();

            // HardwareInfo is only built when the module is supported, so callers must handle a
            // null HardwareInfo.
            if (this.m_fanControlManager.IsSupported)
            {
                // The packed value puts 0x7 in the low byte, the temperature count from bit 8 and
                // the fan control count from bit 16. For example, 6 fans and 3 temperatures give
                // (6 << 16) | (3 << 8) | 7 = 0x60307.
                nRevision = 0x7;
                nPack |= (UInt32)((this.m_fanControlManager.FanControlCount) << 16);
                nPack |= (UInt32)((this.m_fanControlManager.TemperatureCount) << 8);
                nRevision |= nPack;

                this.m_hardwareInfo = new EnvironmentControllerInfo(nRevision);
            }
            else
            {
                this.m_hardwareInfo = null;
            }

        }
        #endregion

        #region IControlFan Members

        public bool IsSupported
        {
            get
            {
                // Guards against a null module, although the constructor always assigns one.
                if (null == this.m_fanControlManager)
                {
                    return false;
                }
                return this.m_fanControlManager.IsSupported;
            }
        }

        /// <summary>Gets the smart fan control generation.</summary>
        /// <value>The smart fan control generation.</value>
        public FanControlGenerations SmartFanControlGeneration
        {
            get;
            protected set;
        }


        private EnvironmentControllerInfo m_hardwareInfo = null;
        /// <summary>Gets the fan chip information and hardware control capability object.</summary>
        /// <value>The fan chip information and hardware control capability object.</value>
        public EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                return this.m_hardwareInfo;
            }
        }

        /// <summary>
        /// Returns the module's display name when the module is supported, and otherwise a generic
        /// "Temperature N" or "Fan N" using the raw index. Sensor types other than Temperature and
        /// Fan give an empty string.
        /// </summary>
        public void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            // The empty string is the result for unmatched sensor types; the module calls below
            // overwrite it.
            pTitle = string.Empty;
            if (this.IsSupported)
            {
                switch (sensorType)
                {
                    case SensorTypes.Temperature:
                        this.m_fanControlManager.GetTemperatureDisplayName(sensorIndex, out pTitle);
                        break;
                    case SensorTypes.Fan:
                        this.m_fanControlManager.GetFanControlDisplayName(sensorIndex, out pTitle);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (sensorType)
                {
                    case SensorTypes.Temperature:
                        pTitle = string.Format("Temperature {0}", sensorIndex);
                        break;
                    case SensorTypes.Fan:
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
