/*
 * Returns hard-coded voltage warning ranges for the sensors named in IntelSkylakeVoltageTypes. A
 * caller either asks for every voltage range at once or for one range by device id. Either way the
 * request goes through the private RetriveVoltageRange switch, which creates a new
 * WarningRangeParameter per known member and returns null otherwise. Sensor kinds other than
 * voltage give no data, matching the zero counts set in the constructor. No state changes after
 * construction, so calls may come in any order.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake
{
    /// <summary>
    /// The shape matches the Haswell table class; only the enum and the numbers in each case
    /// differ.
    /// </summary>
    internal class IntelSkylakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Fills the counts once; only VoltageCount is non-zero.
        /// </summary>
        public IntelSkylakeSensorWarningRange()
        {
            int getNamesCount = 0;
            // Counts enum names rather than table cases, so any name the switch does not handle
            // still adds to VoltageCount without adding an entry to the list Get fills.
            getNamesCount = System.Enum.GetNames(typeof(IntelSkylakeVoltageTypes)).Length;
            this.VoltageCount = getNamesCount;
            // Zero here matches the Get overloads, which return nothing for frequency,
            // temperature, fan or power sensors.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        #region "ISensorWarningRange Interface Implements"
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        /// <summary>
        /// Returns possible range lists of each sensor device.
        /// </summary>
        /// <param name="sensorType">SensorTypes</param>
        /// <param name="pWarningRangeParameters">List<WarningRangeParameter></param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Returns before clearing, so a None request leaves the caller's list as it was.
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            // A null list stays null; nothing is allocated for the caller.
            if (pWarningRangeParameters == null)
            {
                return;
            }
            // From here on the list is always emptied first, so a non-voltage sensor type yields
            // an empty list rather than stale entries.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Voltage is the only kind with a table; every other value falls to the default case
            // and the list stays empty.
            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    RetriveVoltageRange(ref pWarningRangeParameters);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Returns possible range of specific device.
        /// </summary>
        /// <param name="sensorType">SensorTypes</param>
        /// <param name="deviceUUID">Device Unique Unit ID (UUID)</param>
        /// <param name="pWarningRangeParameter">WarningRangeParameter</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Callers get null for None, for non-voltage types and for ids with no table case.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    // The ushort is cast straight to the enum with no check that it names a
                    // defined member, so an id without a case reaches the default branch and
                    // returns null. Round trip example: an entry built for VDDQ stores the enum's
                    // number as DeviceUUID, and passing that number back here rebuilds the VDDQ
                    // entry.
                    var voltageType = (IntelSkylakeVoltageTypes)deviceUUID;
                    RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                    break;

                default:
                    break;
            }

        }
        #endregion

        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Emptied here as well, so this method replaces prior contents on its own.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // GetValues orders members by value, so the returned list follows the enum's numeric
            // order regardless of where each case sits in the switch.
            var voltageTypes = (IntelSkylakeVoltageTypes[])System.Enum.GetValues(typeof(IntelSkylakeVoltageTypes));
            foreach (var voltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                // Null means the member has no case in the table; such members are left out rather
                // than added as empty entries.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }
        /// <summary>
        /// Each call creates a fresh object, so changes a caller makes to one result never reach
        /// another.
        /// </summary>
        private void RetriveVoltageRange(IntelSkylakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case IntelSkylakeVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 converts the enum's underlying value and throws
                    // OverflowException if that value is below 0 or above 65535.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // All eleven cases share Precision 1000 and Increment 100, and in each one
                    // LowerValue and UpperValue lie within BaseValue and MaximumValue.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // This span starts at 0 and runs to 5000, while the selection covers only 650
                    // to 1500.
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // VCC3 repeats the numbers of the Haswell Positive3 entry: a span of 2000 to 4000
                // with a selection of 2900 to 3900.
                case IntelSkylakeVoltageTypes.VCC3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                // Identical numbers to the Haswell Positive12 case: a span of 10000 to 14000 and a
                // selection of 10200 to 13800.
                case IntelSkylakeVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                // The span of 4000 to 6000 is wider than the selection of 4500 to 5500 by 500 at
                // each end.
                case IntelSkylakeVoltageTypes.VCC:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;

                // The selection starts at the base itself, 0, and stops at 1500, halfway through
                // the span of 0 to 3000.
                case IntelSkylakeVoltageTypes.CPU_VCCGT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCGT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // CPU_VCCSA and CPU_VCCIO share the span 500 to 2000 but select different windows:
                // 900 to 1500 here and 800 to 1300 below.
                case IntelSkylakeVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // VDDQ uses the same numbers as the Haswell DRAM entry: a span of 1000 to 2000 and
                // a selection of 1200 to 1600.
                case IntelSkylakeVoltageTypes.VDDQ:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.VDDQ);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;

                case IntelSkylakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    break;

                // This is the widest selection in the table, 500 to 3000, or 2500 across a span of
                // 400 to 5000.
                case IntelSkylakeVoltageTypes.DDRVTT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.DDRVTT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;

                // The selection of 2000 to 4000 sits 1000 inside each end of the span of 1000 to
                // 5000.
                case IntelSkylakeVoltageTypes.VCC1_05_WBG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC1_05_WBG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 4000;
                    break;

                // VPP_25V_A shares the span of 400 to 5000 with DDRVTT but selects only 2300 to
                // 2600, a window of three increments.
                case IntelSkylakeVoltageTypes.VPP_25V_A:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeVoltageTypes.VPP_25V_A);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2300;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2600;
                    break;
                // Members without a case leave the out value null, and the list overload skips
                // them.
                default:
                    break;
            }
        }
    }
}
