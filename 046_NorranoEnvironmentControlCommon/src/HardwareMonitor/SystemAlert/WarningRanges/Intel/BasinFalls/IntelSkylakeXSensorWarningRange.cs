/*
 * Supplies fixed voltage warning ranges for the IntelSkylakeXVoltageTypes sensors through
 * ISensorWarningRange. A caller either asks for every range at once, which walks all enum values
 * and collects one WarningRangeParameter for each value that has a case, or asks for one range by
 * device id, which casts the id back to the enum and runs the same switch. Each call builds new
 * range objects, so a caller can change what it receives without affecting later calls. Only the
 * Voltage sensor type yields data, and the other four counts are zero.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The class holds no state beyond the five counts set in the constructor, and every range
    /// comes from the switch in the private RetriveVoltageRange. A new sensor therefore needs both
    /// an enum member and a case there, or it comes back as null.
    /// </summary>
    internal class IntelSkylakeXSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount is the number of names in IntelSkylakeXVoltageTypes, not the number of
        /// switch cases, so it also counts any member the switch leaves out. The other four counts
        /// are zero because Get returns nothing for those sensor types.
        /// </summary>
        public IntelSkylakeXSensorWarningRange()
        {
            Int32 names = 0;

            // Enum.GetNames counts names, so two names that share one value are counted twice.
            names = Enum.GetNames(typeof(IntelSkylakeXVoltageTypes)).Length;
            this.VoltageCount = names;
            // A zero here matches Get, which fills nothing for frequency, temperature, fan or
            // power types.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>
        /// The setter is protected, so only this class or a subclass can change a count after
        /// construction.
        /// </summary>
        public Int32 VoltageCount { get; protected set; }

        public Int32 FrequencyCount { get; protected set; }

        public Int32 TemperatureCount { get; protected set; }

        public Int32 FanCount { get; protected set; }

        public Int32 PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Refills the caller's list in place rather than replacing it. The ref is never
        /// reassigned, so the list the caller passed in is the one that ends up holding the ranges.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns at once and leaves any entries already in the list untouched. Every
            // other type that is not Voltage reaches the Clear below and comes back with an empty
            // list.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list is not allocated here, so the caller must pass an existing list to get
            // results.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Only Voltage adds entries; for any other type the list stays empty after the Clear
            // above.
            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// The device id is the enum's numeric value, which the switch below also stores in
        /// DeviceUUID. An id read from a list entry therefore leads back to the same range.
        /// </summary>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // This is assigned first so that every early return hands back null, and the caller
            // must check for null before using the result.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the id names a defined member. An id that matches
                // no member falls to the default case and yields null instead of throwing.
                IntelSkylakeXVoltageTypes voltageType = (IntelSkylakeXVoltageTypes)deviceUUID;

                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Walks every value of IntelSkylakeXVoltageTypes and reuses the single-range switch for
        /// each one. Because both paths use that switch, the list and the lookup by id always agree
        /// on a range.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clearing again means this helper starts from an empty list even when it is called on
            // its own.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns the values in order of their numeric value, so the list comes
            // back in that order rather than in the order of the cases below.
            foreach (IntelSkylakeXVoltageTypes voltageType in (IntelSkylakeXVoltageTypes[])Enum.GetValues(typeof(IntelSkylakeXVoltageTypes)))
            {
                WarningRangeParameter param;

                this.RetriveVoltageRange(voltageType, out param);

                // A member without a case yields null and is skipped, so the list can hold fewer
                // entries than VoltageCount.
                if (param != null)
                {
                    pWarningRangeParameters.Add(param);
                }
            }
        }

        /// <summary>
        /// Builds one new WarningRangeParameter for the given member. Each of the eleven cases sets
        /// DeviceUUID, SelectingRangeType, a ValueRange and a SelectionRange, and a member without
        /// a case leaves the out value null.
        /// </summary>
        private void RetriveVoltageRange(IntelSkylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // This is the widest ValueRange in the table, 0 to 4000, and the selected band of
                // 1000 to 2700 lies inside it.
                case IntelSkylakeXVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 on an enum converts its numeric value and throws
                        // OverflowException if that value is negative or above 65535. The cast in
                        // Get relies on this same number.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Precision is 1000 in both ranges of every case in this switch.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2700;

                    }
                    break;
                // This ValueRange starts at 2000 rather than 0, and the selection of 2900 to 3900
                // sits just under its top of 4000.
                case IntelSkylakeXVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                // These are the largest numbers in the table: ValueRange 10000 to 14000 and
                // selection 10200 to 13800, which leaves a margin of 200 on each side.
                case IntelSkylakeXVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                // The selection is a 1000-wide band, 4500 to 5500, inside a ValueRange of 3000 to
                // 6000.
                case IntelSkylakeXVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                // These numbers are the same as DRAMChannelAB's below, but each case builds its
                // own object, so changing one channel's band does not change the other's.
                case IntelSkylakeXVoltageTypes.DRAMChannelCD:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelCD);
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
                // This case shares the ValueRange of 500 to 3000 with both DRAM channels but
                // selects the narrower band of 800 to 1400.
                case IntelSkylakeXVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                case IntelSkylakeXVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelAB);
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
                // Like CPU_VCore, this ValueRange starts at 0, but it ends at 3000 and the
                // selection is 500 to 1700.
                case IntelSkylakeXVoltageTypes.InternalCPUVcore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.InternalCPUVcore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    }
                    break;
                // This is the smallest ValueRange span here, 500 to 2000, with a selection of 800
                // to 1300.
                case IntelSkylakeXVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.PCHCore);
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
                // The ValueRange base is 100, and the selection of 800 to 1400 matches
                // CPU_VCCSA's.
                case IntelSkylakeXVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                // The ValueRange matches CPU_VCCIO's, 100 to 2000, but the selection top is higher
                // at 1600.
                case IntelSkylakeXVoltageTypes.CPU_MESH:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_MESH);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    }
                    break;

                // This case is reached by enum members without a case and by ids cast in Get that
                // match no member; the out value stays null.
                default:
                    {
                    }
                    break;
            }
        }
    }
}
