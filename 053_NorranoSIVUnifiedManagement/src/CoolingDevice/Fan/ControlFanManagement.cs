/*
 * Picks a fan control implementation for the motherboard and forwards IControlFan calls to it. The
 * constructor resolves a group number, either the one passed in or, when 0 is passed, one looked
 * up from the system. It maps that number to a fan control generation and creates the matching
 * generation class. An Unknown or unlisted generation leaves the inner manager null, and every
 * member then returns false, Unknown, null or an empty title. A lazily created shared instance
 * uses the lookup path.
 */
namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using SIHardware = Norrano.SystemInformation.Mainboard;
    using EnvironmentCommon = Norrano.EnvironmentControl.Common;
    using DataSensor = Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Fan = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    public class ControlFanManagement : IControlFan
    {
        #region define object data field and property

        private static ControlFanManagement m_instance = null;
        /// <summary>
        /// Null when the generation was not one of the three handled cases. Every member below
        /// checks for this, directly or through IsSupported.
        /// </summary>
        private IControlFan m_fanManager;

        #endregion

        #region constructor of the class

        public ControlFanManagement() : this(0)
        {
        }
        public ControlFanManagement(ulong motherboardGroupNumber)
        {
            Fan.FanControlGenerations pFanControlGeneration = Fan.FanControlGenerations.Unknown;
            ulong groupNumber = 0;
            m_fanManager = null;

            if (0 == motherboardGroupNumber)
            {
                // The looked-up value goes to Interpret even if it is 0. The static
                // GetFanControlGeneration, by contrast, returns Unknown for 0 without calling
                // Interpret.
                SIHardware.MotherboardGroupNumber.Instance.GetGroupNumber(out groupNumber);
            }
            else
            {
                groupNumber = motherboardGroupNumber;
            }

            pFanControlGeneration = Fan.FanControlPlatformAnalyst.Interpret(groupNumber);

            switch (pFanControlGeneration)
            {
                case Fan.FanControlGenerations.Third:
                    m_fanManager = new ControlFan3rdGenerationManagement();
                    break;
                case Fan.FanControlGenerations.Second:
                    m_fanManager = new ControlFan2ndGenerationManagement();
                    break;
                case Fan.FanControlGenerations.First:
                    m_fanManager = new ControlFan1stGenerationManagement();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region implement singleton interface

        /// <summary>
        /// Created on first access with the parameterless constructor and reused afterwards, so its
        /// generation is fixed at that point.
        /// </summary>
        public static ControlFanManagement Instance
        {
            get
            {
                if (null == m_instance)
                {
                    m_instance = new ControlFanManagement();
                }
                return m_instance;
            }
        }

        public static void GetFanControlGeneration(out Fan.FanControlGenerations pFanControlGeneration)
        {
            ulong groupNumber = 0;
            SIHardware.MotherboardGroupNumber.Instance.GetGroupNumber(out groupNumber);

            GetFanControlGeneration(groupNumber, out pFanControlGeneration);
        }

        /// <summary>
        /// A group number of zero is treated as absent and yields Unknown.
        /// </summary>
        public static void GetFanControlGeneration(ulong motherboardGroupNumber, out Fan.FanControlGenerations pFanControlGeneration)
        {
            pFanControlGeneration = Fan.FanControlGenerations.Unknown;
            if (0 == motherboardGroupNumber)
            {
                return;
            }
            pFanControlGeneration = Fan.FanControlPlatformAnalyst.Interpret(motherboardGroupNumber);
        }

        #endregion

        #region implement interface - property
        public bool IsSupported
        {
            get
            {
                if (null == m_fanManager)
                {
                    return false;
                }

                return m_fanManager.IsSupported;
            }
        }
        public Fan.FanControlGenerations SmartFanControlGeneration
        {
            get
            {
                if (null == m_fanManager)
                {
                    return Fan.FanControlGenerations.Unknown;
                }

                // Reports the generation the inner class set in its constructor, which matches the
                // generation that Interpret chose it for.
                return m_fanManager.SmartFanControlGeneration;
            }
        }
        public Fan.EnvironmentControllerInfo HardwareInfo
        {
            get
            {
                if (null == m_fanManager)
                {
                    return null;
                }
                return m_fanManager.HardwareInfo;
            }
        }

        #endregion

        #region implement interface - Method
        public void GetSensorTitle(DataSensor.SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            pTitle = string.Empty;
            // Checking IsSupported first gives an unsupported or unrecognised board an empty
            // title. As a result, the generation classes' "Temperature n" / "Fan n" fallbacks are
            // not reached through this wrapper.
            if (false == this.IsSupported)
            {
                return;
            }
            m_fanManager.GetSensorTitle(sensorType, sensorIndex, out pTitle);
        }

        #endregion
    }
}
