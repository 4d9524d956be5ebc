using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges
{
    /// <summary>
    /// Represents the data class that specifies information of a device alarm group
    /// </summary>
    internal interface ISensorWarningRange
    {
        /// <summary>
        /// Gets the number of Voltage Warning Range
        /// </summary>
        int VoltageCount { get; }

        /// <summary>
        /// Gets the number of Frequency Warning Range
        /// </summary>
        int FrequencyCount { get; }

        /// <summary>
        /// Gets the number of Temperature Warning Range
        /// </summary>
        int TemperatureCount { get; }

        /// <summary>
        /// Gets the number of Fan Warning Range
        /// </summary>
        int FanCount { get; }

        /// <summary>
        /// Gets the number of Power Consumption Warning Range
        /// </summary>
        int PowerConsumptionCount { get; }

        /// <summary>
        /// Get the list of warning range parameter
        /// </summary>
        /// <param name="sensorType">The target sensor type used to query warning range template</param>
        /// <param name="pWarningRangeParameters">The target warning range template</param>
        void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters);
        
        /// <summary>
        /// Get the warning range parameter of a single device
        /// </summary>
        /// <param name="sensorType">The target sensor type used to query warning range template</param>
        /// <param name="deviceUUID">The identifier of the target device</param>
        /// <param name="pWarningRangeParameter">The target warning range parameter</param>
        void Get(
            SensorTypes sensorType,
            ushort deviceUUID,
            out WarningRangeParameter pWarningRangeParameter);
    }
}
