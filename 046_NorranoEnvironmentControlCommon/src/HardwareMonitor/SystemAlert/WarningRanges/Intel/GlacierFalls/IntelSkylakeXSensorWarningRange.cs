/*
 * Supplies fixed voltage warning-threshold ranges for the IntelSkylakeXVoltageTypes members
 * through ISensorWarningRange. It follows the same pattern as the Comet Lake range class: the
 * constructor sets the counts once, and only VoltageCount is non-zero. The list form of Get clears
 * the caller's list and, for voltage, runs each enum value through a switch and keeps the non-null
 * results. The single form casts a device UUID into the enum and runs the same switch. Nothing is
 * shared between calls except the counts, and each call builds fresh WarningRangeParameter
 * objects.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Intel Skylake-X sensor warning range.
    /// </summary>
    internal class IntelSkylakeXSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelSkylakeXSensorWarningRange"/> class.
        /// </summary>
        public IntelSkylakeXSensorWarningRange()
        {
            int count = 0;

            // GetNames counts every name in the enum, so any member without a case in the switch
            // below still raises VoltageCount above the number of entries Get can return.
            count = System.Enum.GetNames(typeof(IntelSkylakeXVoltageTypes)).Length;
            this.VoltageCount = count;

            // These zero counts match Get, which only fills data for voltage.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>Gets number of voltages.</summary>
        /// <value>Number of voltages.</value>
        public int VoltageCount { get; protected set; }

        /// <summary>Gets number of frequencies.</summary>
        /// <value>Number of frequencies.</value>
        public int FrequencyCount { get; protected set; }

        /// <summary>Gets number of temperatures.</summary>
        /// <value>Number of temperatures.</value>
        public int TemperatureCount { get; protected set; }

        /// <summary>Gets number of fans.</summary>
        /// <value>Number of fans.</value>
        public int FanCount { get; protected set; }

        /// <summary>Gets number of power consumptions.</summary>
        /// <value>Number of power consumptions.</value>
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>Gets warning range.</summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="pWarningRangeParameters">List of warning range parameters.</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns before any clearing, so the caller's list is left as it was.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list is not allocated here; the ref stays null for the caller.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Because the clear comes before the voltage check, a non-None, non-voltage request
            // empties the caller's list and adds nothing.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>Gets warning range.</summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="deviceUUID">UUID of device.</param>
        /// <param name="pWarningRangeParameter">Parameter of the warning range.</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigning null first covers every early return; callers must check for null on None,
            // on non-voltage types and on an unknown UUID.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort casts without a check, and a number with no case reaches the default
                // branch and gives null.
                IntelSkylakeXVoltageTypes voltageType = (IntelSkylakeXVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>Retrives the voltage range.</summary>
        /// <param name="pWarningRangeParameters">List of warning range parameters.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            WarningRangeParameter allocatedWarningRangeParameter;

            // This method clears on its own too, so it does not rely on the caller having emptied
            // the list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues yields members in ascending unsigned-value order, which sets the
            // order of the returned list.
            IntelSkylakeXVoltageTypes[] voltageTypes = (IntelSkylakeXVoltageTypes[])Enum.GetValues(typeof(IntelSkylakeXVoltageTypes));
            foreach (IntelSkylakeXVoltageTypes voltageType in voltageTypes)
            {
                this.RetriveVoltageRange(voltageType, out allocatedWarningRangeParameter);

                // Members the switch does not handle give null and are skipped rather than added
                // as empty entries.
                if (allocatedWarningRangeParameter == null)
                {
                    continue;
                }

                pWarningRangeParameters.Add(allocatedWarningRangeParameter);
            }
        }

        /// <summary>Retrives the voltage range.</summary>
        /// <param name="voltageType">Type of the voltage.</param>
        /// <param name="pWarningRangeParameter">Parameter of the warning range.</param>
        private void RetriveVoltageRange(IntelSkylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Stays null unless one of the cases below matches.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // unsupported voltage type: 0(Unknown)

                // 支援的軟體告警門檻值調整範圍
                case IntelSkylakeXVoltageTypes.CPU_VCore:
                    // The widest value range in this table, 0 to 4.0 V, is 40 increments of 100,
                    // and its selection runs from 1.0 to 2.7 V. Each case allocates a new object,
                    // so returned parameters are never shared between calls.
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Stores the enum's numeric value as the UUID, the same number the single-item
                    // Get casts back, so list entries can be looked up again one at a time.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    // Precision 1000 means all values are thousandths of a volt, so 2700 / 1000 =
                    // 2.7 V.
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 0000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000; // 4.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    // Selection bounds stay inside BaseValue and MaximumValue in this case and in
                    // every case below.
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000; // 1.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 2700; // 2.700 v
                    break;

                // Positive3, Positive12 and Positive5 carry the same numbers as in the Comet Lake
                // range class, but each class keeps its own copy.
                case IntelSkylakeXVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 2000; // 2.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000; // 4.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900; // 2.900 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900; // 3.900 v
                    break;

                // The 10000 to 14000 value range gives 40 steps of 100; the selection leaves 0.2 V
                // at each end.
                case IntelSkylakeXVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 10000; // 10.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000; // 14.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200; // 10.200 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800; // 13.800 v
                    break;

                // The selection is centred on 5.0 V: 4500 and 5500 are each 500 units from it.
                case IntelSkylakeXVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 3000; // 3.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000; // 6.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500; // 4.500 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500; // 5.500 v
                    break;

                // DRAMChannelCD and DRAMChannelAB below have identical numbers, set separately.
                case IntelSkylakeXVoltageTypes.DRAMChannelCD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelCD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 500; // 0.500 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000; // 1.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000; // 2.000 v
                    break;

                // Base 500 starts the range at 0.5 V, so stepping by 100 gives (3000 - 500) / 100
                // = 25 steps; the selection is 0.8 to 1.4 V.
                case IntelSkylakeXVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 500; // 0.500 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400; // 1.400 v
                    break;

                case IntelSkylakeXVoltageTypes.DRAMChannelAB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelAB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 500; // 0.500 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000; // 1.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000; // 2.000 v
                    break;

                // This is a separate member from CPU_VCore above. C# rejects duplicate case
                // labels, so the two names hold different enum values and each UUID gets its own
                // range (0 to 3.0 V, selection 0.5 to 1.7 V).
                case IntelSkylakeXVoltageTypes.CPU_Vcore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_Vcore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 500; // 0.500 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700; // 1.700 v
                    break;

                // Base 100 and maximum 2000 give (2000 - 100) / 100 = 19 steps, which is 20 values
                // from 0.1 V to 2.0 V.
                case IntelSkylakeXVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 100; // .0.100 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000; // .2.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400; // 1.400 v
                    break;

                // Same value range as CPU_VCCIO, but the selection reaches 1.6 V instead of 1.4 V.
                case IntelSkylakeXVoltageTypes.CPU_MESH:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_MESH);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 100; // .0.100 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000; // .2.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600; // 1.600 v
                    break;

                // Any member without a case, including one added later to the enum, returns null
                // here but still counts toward VoltageCount.
                default:
                    break;
            }
        }
    }
}
