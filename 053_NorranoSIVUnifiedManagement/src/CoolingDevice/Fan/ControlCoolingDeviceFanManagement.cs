using System.Diagnostics.CodeAnalysis;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Numeric values are explicit, so reordering members does not change stored or compared
    /// values.
    /// </summary>
    public enum CreateCustomProfileSourceTypes
    {
        SuperIO = 0,
        APP = 1,
    }

    public interface IControlFan
    {
        /// <summary>
        /// Returns value indicating if see service available.
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// Returns SmartFan Control generation of the main board.
        /// </summary>
        FanControlGenerations SmartFanControlGeneration { get; }

        /// <summary>
        /// Return hardware info for fan.
        /// </summary>
        EnvironmentControllerInfo HardwareInfo { get; }

        /// <summary>
        /// The title comes back through an out parameter rather than a return value, so callers
        /// need a local string to receive it.
        /// </summary>
        void GetSensorTitle(
            EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, 
            int sensorIndex, 
            out string pTitle);
    }
}
