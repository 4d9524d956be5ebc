/*
 * Supplies fixed voltage warning-threshold ranges for one board variant through the
 * ISensorWarningRange interface. The constructor sets VoltageCount to the number of names in
 * IntelCometLakeNoIt8795VIN1VoltageTypes and every other count to zero. Both public Get overloads
 * produce data only for SensorTypes.Voltage. The list form walks every enum value through the
 * per-type switch and collects the non-null results, while the single form casts a device UUID
 * into the enum and runs the same switch. The class keeps no state beyond the counts, and each
 * call builds new WarningRangeParameter objects, so calls can come in any order.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Intel Comet Lake No-IT8795 VIN1 sensor warning range.
    /// </summary>
    internal class IntelCometLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        #region -   Constructors    -

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelCometLakeNoIt8795VIN1SensorWarningRange"/> class.
        /// </summary>
        public IntelCometLakeNoIt8795VIN1SensorWarningRange()
        {
            int count = 0;

            // GetNames counts every named member of the enum, including any member the switch
            // below has no case for, so VoltageCount can be larger than the number of entries the
            // list form of Get returns.
            count = System.Enum.GetNames(typeof(IntelCometLakeNoIt8795VIN1VoltageTypes)).Length;
            this.VoltageCount = count;

            // Only voltage has ranges in this class, and these zero counts match Get, which fills
            // nothing for the other sensor types.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        #endregion

        #region -   Public property   -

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

        #endregion

        #region -   Public functions    -

        #region Name         : Get
        /// <summary>Gets warning range.</summary>
        /// <param name = "sensorType">Type of the sensor.</param>
        /// <param name = "pWarningRangeParameters">List of warning range parameters.</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns before the clear below, so the caller's list keeps whatever it already
            // held.
            if (SensorTypes.None == sensorType)
            {
                return;
            }

            // A null list is ignored rather than allocated, and the ref is never reassigned, so
            // the caller still has null afterwards.
            if (null == pWarningRangeParameters)
            {
                return;
            }

            // Clearing happens before the sensor-type check, so any type other than None and
            // Voltage (for example Fan) leaves the caller with an empty list.
            if (0 < pWarningRangeParameters.Count)
            {
                pWarningRangeParameters.Clear();
            }

            if (SensorTypes.Voltage == sensorType)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }
        #endregion Get

        #region Name         : Get
        /// <summary>Gets warning range.</summary>
        /// <param name = "sensorType">Type of the sensor.</param>
        /// <param name = "deviceUUID">UUID of device.</param>
        /// <param name = "pWarningRangeParameter">Parameter of the warning range.</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is set first so every return path satisfies the out rule; a caller gets null
            // for None, for non-voltage types and for a UUID the switch has no case for.
            pWarningRangeParameter = null;

            if (SensorTypes.None == sensorType)
            {
                return;
            }

            if (SensorTypes.Voltage == sensorType)
            {
                // The cast is unchecked: any ushort converts, and a value with no matching case
                // falls to the default branch and yields null instead of throwing.
                IntelCometLakeNoIt8795VIN1VoltageTypes voltageType = (IntelCometLakeNoIt8795VIN1VoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion Get

        #endregion

        #region -   Private functions    -

        #region Name         : RetriveVoltageRange
        /// <summary>Retrives the voltage range.</summary>
        /// <param name = "pWarningRangeParameters">The list of p warning range parameters.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            WarningRangeParameter allocatedWarningRangeParameter;

            // Clearing here as well keeps this method correct when it is reached without Get's own
            // clear.
            if (0 < pWarningRangeParameters.Count)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns the members sorted by their unsigned value, so the list comes
            // back in that order, not in the order of the switch cases.
            IntelCometLakeNoIt8795VIN1VoltageTypes[] voltageTypes = (IntelCometLakeNoIt8795VIN1VoltageTypes[])Enum.GetValues(typeof(IntelCometLakeNoIt8795VIN1VoltageTypes));
            foreach (IntelCometLakeNoIt8795VIN1VoltageTypes voltageType in voltageTypes)
            {
                this.RetriveVoltageRange(voltageType, out allocatedWarningRangeParameter);

                // Members without a case give null and are left out, so the list length is the
                // number of cased members, not VoltageCount.
                if (null == allocatedWarningRangeParameter)
                {
                    continue;
                }

                pWarningRangeParameters.Add(allocatedWarningRangeParameter);
            }
        }
        #endregion RetriveVoltageRange

        #region Name         : RetriveVoltageRange
        /// <summary>Retrives the voltage range.</summary>
        /// <param name = "voltageType">Type of the voltage.</param>
        /// <param name = "pWarningRangeParameter">Parameter of the warning range.</param>
        private void RetriveVoltageRange(IntelCometLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null stays the result for any value that reaches the default branch.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // unsupported voltage type: 0(Unknown) 

                // 支援的軟體告警門檻值調整範圍
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCore:
                    // Every case builds a new object, so a caller can change what it receives
                    // without affecting later calls. Values are integers in thousandths of a volt
                    // (Precision 1000), so 1800 / 1000 = 1.8 V.
                    pWarningRangeParameter = new WarningRangeParameter();
                    // The UUID is the enum's numeric value, the same number the single-item Get
                    // casts back into the enum, so a UUID taken from a list entry finds this case
                    // again. Convert.ToUInt16 throws OverflowException if that value does not fit
                    // in 16 bits.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    // Stepping by Increment from BaseValue 0 to MaximumValue 3000 gives (3000 - 0)
                    // / 100 = 30 steps, which is 31 values from 0.0 V to 3.0 V.
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    // The selection bounds 0 to 1800 sit inside the 0 to 3000 value range, and
                    // every case below likewise keeps LowerValue and UpperValue between its
                    // BaseValue and MaximumValue.
                    pWarningRangeParameter.SelectionRange.LowerValue = 0; // 0.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800; // 1.800 v
                    break;

                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive3:
                    // The selection window is 1000 units wide (2.9 to 3.9 V), ten 0.1 V
                    // increments, placed inside a 2.0 to 4.0 V value range.
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 2000; // 2.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000; // 4.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900; // 2.900 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900; // 3.900 v
                    break;

                // The 10000 to 14000 value range is 40 increments of 100, and the 10.2 to 13.8 V
                // selection stays 0.2 V clear of each end.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 10000; // 10.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000; // 14.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200; // 10.200 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800; // 13.800 v
                    break;

                // The selection is 5.0 V plus or minus 0.5 V (4500 and 5500), within a 3.0 to 6.0
                // V value range.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 3000; // 3.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000; // 6.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500; // 4.500 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500; // 5.500 v
                    break;

                // Same numbers as CPU_VCore, but each case sets its own values, so changing one
                // does not change the other.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 0; // 0.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800; // 1.800 v
                    break;

                // Base 0 with a 0.8 to 1.5 V selection; CPU_VCCIO below repeats these exact
                // numbers.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500; // 1.500 v
                    break;

                // Like DDRVPP, this range starts at a 1.0 V base; its 1.2 to 1.5 V selection is
                // (1500 - 1200) / 100 = 3 increments wide.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.DDR12V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.DDR12V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 1000; // 1.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 1200; // 1.200 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500; // 1.500 v
                    break;

                // Identical to CPU_VCCSA, set separately.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 000; // 0.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500; // 1.500 v
                    break;

                // BaseValue 100 starts the range at 0.1 V, so stepping by 100 gives 0.1, 0.2, up
                // to 3.0 V, which is 30 values.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000; // 3.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 800; // 0.800 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300; // 1.300 v
                    break;

                // The widest value range in this table: 1.0 to 5.0 V is 40 increments, with a 2.0
                // to 3.0 V selection.
                case IntelCometLakeNoIt8795VIN1VoltageTypes.DDRVPP:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.ValueRange.Increment = 100; // 0.100 v
                    pWarningRangeParameter.ValueRange.BaseValue = 1000; // 1.000 v
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000; // 5.000 v
                    pWarningRangeParameter.SelectionRange.Precision = 1000; // 0.001 v
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000; // 2.000 v
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000; // 3.000 v
                    break;

                // Any other member, including one added to the enum without a case here, leaves
                // the result null while still being counted in VoltageCount.
                default:
                    break;
            }
        }
        #endregion RetriveVoltageRange

        #endregion
    }

}
