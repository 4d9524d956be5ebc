/*
 * Contract for a warning-range table: read-only counts per sensor kind, plus Get overloads that
 * fill a caller's list for a sensor type or return the single parameter for one deviceUUID.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges
{
    internal interface ISensorWarningRange
    {
        #region -- Properties --
        int VoltageCount { get; }
        int FrequencyCount { get; }
        int TemperatureCount { get; }
        int FanCount { get; }
        int PowerConsumptionCount { get; }
        #endregion

        #region -- Methods --
        void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters);
        void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter);
        #endregion
    }
}
