using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Diagnostics.CodeAnalysis;

namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// Maps single sensor kinds to device-type flags.
    /// </summary>
    internal static class SensorDeviceConverter
    {
        /// <summary>
        /// The main health sensor set combines the system, processor and graphic device flags.
        /// </summary>
        public static SensorDeviceTypes ToSlectMainHealthSensor()
        {
            return (SensorDeviceTypes.System | SensorDeviceTypes.Processor | SensorDeviceTypes.Graphic);
        }

        /// <summary>
        /// Flags from all inputs are ORed together; an empty argument list gives None.
        /// </summary>
        public static SensorDeviceTypes To(params SensorTypes[] sourceValues)
        {
            SensorDeviceTypes result = SensorDeviceTypes.None;
            foreach (var sourceValue in sourceValues)
            {
                result |= To(sourceValue);
            }
            return result;
        }

        public static SensorDeviceTypes To(SensorTypes sourceValue)
        {
            SensorDeviceTypes result = SensorDeviceTypes.None;
            switch (sourceValue)
            {
                case SensorTypes.Voltage:
                    result = SensorDeviceTypes.Voltage;
                    break;
                case SensorTypes.Frequency:
                    result = SensorDeviceTypes.Frequency;
                    break;
                case SensorTypes.Temperature:
                    result = SensorDeviceTypes.Temperature;
                    break;
                case SensorTypes.Fan:
                    result = SensorDeviceTypes.Fan;
                    break;
                case SensorTypes.Control:
                    result = SensorDeviceTypes.Control;
                    break;
                case SensorTypes.Power:
                    result = SensorDeviceTypes.Power;
                    break;
                case SensorTypes.Current:
                    result = SensorDeviceTypes.Current;
                    break;
                case SensorTypes.Flow:
                    result = SensorDeviceTypes.Flow;
                    break;
                case SensorTypes.Sound:
                    result = SensorDeviceTypes.Sound;
                    break;
                // Sensor types with no matching device flag map to None, adding nothing when ORed.
                default:
                    result = SensorDeviceTypes.None;
                    break;
            }
            return result;
        }
    }
}
