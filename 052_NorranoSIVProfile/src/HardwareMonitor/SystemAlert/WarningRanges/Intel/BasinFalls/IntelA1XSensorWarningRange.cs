/*
 * Supplies fixed voltage warning ranges for one board profile and reports how many voltage entries
 * it exposes. The constructor sets five counts once, and only the voltage count is nonzero. Both
 * public Get overloads send voltage requests to the private RetriveVoltageRange pair. The list
 * overload walks every enum member and collects the non-null results of the per-rail overload. The
 * single overload casts the caller's numeric id to the enum and calls the per-rail overload
 * directly. Every result is a newly built WarningRangeParameter, so a caller can change what it
 * receives without affecting later calls.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// An instance holds nothing but the five counts, and the ranges are constants in a switch, so
    /// one instance can answer repeated calls with the same data.
    /// </summary>
    internal class IntelA1XSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount comes from the enum's declared names, so adding a name to
        /// IntelA1XVoltageTypes raises it without any edit here. If that name has no case in the
        /// switch below, the list Get returns no entry for it, and VoltageCount can then exceed the
        /// number of entries returned.
        /// </summary>
        public IntelA1XSensorWarningRange()
        {
            int namesCount = 0;
            namesCount = Enum.GetNames(typeof(IntelA1XVoltageTypes)).Length;

            //Warning
            VoltageCount = namesCount;
            // These four stay zero because Get builds entries only for SensorTypes.Voltage, which
            // matches what callers will actually receive.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }
        #region Properties
        /// <summary>
        /// The setters are protected, so only this class or a subclass can change the counts, and
        /// nothing here changes them after construction.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Refills the caller's list with the ranges of every rail of the requested sensor type. A
        /// null list or SensorTypes.None leaves everything untouched. Any other non-voltage type
        /// ends with an empty list, because the clear runs before the type check.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None is tested before null, so a None request returns at once even when the list is
            // null.
            if (sensorType == SensorTypes.None) { return; }
            if (pWarningRangeParameters == null) { return; }

            // Clear Before Parameters
            if (pWarningRangeParameters.Count > 0)
            {
                // Clear empties the caller's own list object rather than replacing it, so any
                // other holder of that same reference also sees it emptied.
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // Retrived Voltage Sensor Warning Range Data
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }
        /// <summary>
        /// Looks up one rail by its numeric id. The out value is set to null first, so the caller
        /// gets null for SensorTypes.None, a non-voltage type, or an id with no case.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that deviceUUID names a defined member. A number with no
                // matching case reaches the switch, falls to default and leaves the out value
                // null. The ids written into DeviceUUID below use the same numbers, so an id read
                // back from a returned entry finds its own case again.
                IntelA1XVoltageTypes voltageType = (IntelA1XVoltageTypes)deviceUUID;

                // Retrived Voltage Sensor Warning Range Data
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears the list itself as well, so its result does not depend on the caller having
        /// cleared it first. Members that reach default are dropped, which can make the list
        /// shorter than VoltageCount.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Voltage Types
            IntelA1XVoltageTypes[] voltageTypes = (IntelA1XVoltageTypes[])Enum.GetValues(typeof(IntelA1XVoltageTypes));

            // Loope for Getting Voltage Informations
            foreach (IntelA1XVoltageTypes voltageType in voltageTypes)
            {
                // Entries are appended in the order Enum.GetValues yields them, which is sorted by
                // underlying value, not in the order of the switch cases.
                WarningRangeParameter warningRangeParameter;

                RetriveVoltageRange(voltageType, out warningRangeParameter);

                // A null result means the member has no case, and skipping it keeps nulls out of
                // the caller's list.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }
        /// <summary>
        /// Builds one new parameter from constants on each call. Each entry pairs an outer
        /// ValueRange from BaseValue to MaximumValue, with Increment 100, and an inner
        /// SelectionRange from LowerValue to UpperValue. In every case here the selection lies
        /// inside the value range.
        /// </summary>
        private void RetriveVoltageRange(IntelA1XVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Initial
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // Default is written first, but C# matches every case label before falling to
                // default, so its position changes nothing. It leaves the out value null.
                default:
                    {
                    }
                    break;
                case IntelA1XVoltageTypes.CPU_VRIN:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 reads the enum's underlying number and throws
                        // OverflowException if that number is outside 0 to 65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VRIN);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        // BaseValue 0 to MaximumValue 4000 at Increment 100 spans 4000 / 100 = 40
                        // increments, and the selection from 1000 to 2700 covers 17 of them.
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2700;
                    }
                    break;
                case IntelA1XVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Base 2000 and maximum 4000 give 20 increments of 100. The selection from
                        // 2900 to 3900 sits 900 above the base and 100 below the maximum.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                case IntelA1XVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // These are the largest numbers in the table: 10000 to 14000 spans 40
                        // increments, and the selection from 10200 to 13800 keeps 200 clear of
                        // each end.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                case IntelA1XVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Base 3000 and maximum 6000 give 30 increments of 100. The selection from
                        // 4500 to 5500 is centred at 5000.
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                case IntelA1XVoltageTypes.DRAMChannelDEF:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.DRAMChannelDEF);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    }
                    break;
                case IntelA1XVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Same outer range as the DRAM entries, 500 to 3000, but a narrower
                        // selection of 800 to 1400, which is 6 increments.
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                // These numbers are the same as DRAMChannelDEF but sit in a separate case, so an
                // edit to one channel group does not carry over to the other.
                case IntelA1XVoltageTypes.DRAMChannelABC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.DRAMChannelABC);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    }
                    break;
                // Maximum 2000 is below the 3000 used by the DRAM and CPU_VCCSA entries. The
                // selection from 800 to 1300 is 5 increments of 100.
                case IntelA1XVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    }
                    break;
                case IntelA1XVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // BaseValue 100 rather than 500, so (2000 - 100) / 100 = 19 increments run
                        // up to the maximum.
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                // Both DDR VPP groups share one block. DeviceUUID is taken from voltageType rather
                // than a named member, so each group still reports its own id.
                case IntelA1XVoltageTypes.DDRVPPChannelABC:
                case IntelA1XVoltageTypes.DDRVPPChannelDEF:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
            }
        }
        #endregion
    }
}
