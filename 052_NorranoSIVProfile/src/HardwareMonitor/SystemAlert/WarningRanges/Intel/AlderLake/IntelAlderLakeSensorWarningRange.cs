/*
 * Supplies fixed voltage warning ranges for the sensors listed in IntelAlderLakeVoltageTypes, and
 * reports no frequency, temperature, fan or power entries. A caller either asks for the whole
 * voltage list or for a single entry by device number. Both public Get methods reach the same
 * per-member switch: the list form loops over every enum value and keeps each non-null result, and
 * the single form casts the number back to the enum. No state is kept between calls beyond the
 * counts set in the constructor, so calls may come in any order.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    class IntelAlderLakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// The counts are set once here and only a derived class could change them. Voltage is the
        /// only category given a non-zero count, which matches Get returning entries only for
        /// SensorTypes.Voltage.
        /// </summary>
        public IntelAlderLakeSensorWarningRange()
        {
            int result = 0;
            // GetNames counts every declared name, so VoltageCount can exceed the number of
            // entries Get returns when the enum has members that the switch below does not handle.
            result = System.Enum.GetNames(typeof(IntelAlderLakeVoltageTypes)).Length;
            this.VoltageCount = result;
            // With zero counts for these categories, Get for any of them hands back an emptied
            // list, and the single form returns null.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>
        /// The other counts share this pattern: a public read with a protected set, which leaves
        /// them fixed for callers after construction.
        /// </summary>
        public int VoltageCount
        {
            get;
            protected set;
        }

        public int FrequencyCount
        {
            get;
            protected set;
        }

        public int TemperatureCount
        {
            get;
            protected set;
        }

        public int FanCount
        {
            get;
            protected set;
        }

        public int PowerConsumptionCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Fills the caller's list in place. The ref list keeps its identity, because only its
        /// contents are cleared and added to. Example: Get(Temperature, ref list with 3 items)
        /// leaves the list empty, while Get(Voltage, ...) fills it with one entry per handled
        /// voltage member.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // SensorTypes.None returns before the clear below, so the caller's list keeps whatever
            // it held before the call.
            if (sensorType == SensorTypes.None) return;
            // A null list is ignored rather than throwing, and nothing is created for the caller.
            if (pWarningRangeParameters == null) return;

            // Clearing here means every category other than Voltage ends with an empty list rather
            // than stale entries.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Returns one entry, looked up by the same number that each entry stores in DeviceUUID. If
        /// the sensor type is not Voltage, or the number matches no case, the result is null.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // The out value is set before any check, so each early return yields null rather than
            // an unassigned value.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the number is a defined member. An undefined value
                // simply falls through the switch and leaves the result null.
                IntelAlderLakeVoltageTypes voltageTypes = (IntelAlderLakeVoltageTypes)deviceUUID;

                this.RetriveVoltageRange(voltageTypes, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Enumerates the enum and keeps only members that the switch turns into an entry, so the
        /// list order follows Enum.GetValues, which sorts by the underlying value.
        /// </summary>
        void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            IntelAlderLakeVoltageTypes[] voltageTypesList = (IntelAlderLakeVoltageTypes[])System.Enum.GetValues(typeof(IntelAlderLakeVoltageTypes));

            foreach (IntelAlderLakeVoltageTypes voltageType in voltageTypesList)
            {
                WarningRangeParameter pWarningRangeParameter;

                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);

                // Members without a case return null and are skipped, so the list can hold fewer
                // items than VoltageCount.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }
            }
        }

        /// <summary>
        /// A table of hard-coded limits with eleven cases. Each case builds a new
        /// WarningRangeParameter, so callers never share an instance and may change what they
        /// receive.
        /// </summary>
        void RetriveVoltageRange(IntelAlderLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // The default result is null, which any member without a case below keeps.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // Every case uses Precision 1000 and Increment 100 for both ranges, and its
                // SelectionRange sits within the ValueRange span. Here 500..2500 lies inside
                // 0..3000.
                case IntelAlderLakeVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 takes the member's underlying number. This is the number
                    // the single Get casts back, so the lookup round-trips. It throws
                    // OverflowException if that number falls outside 0..65535.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    break;

                // The span is 2000..4000, and the selection 2900..3900 stops 100 short of the top.
                case IntelAlderLakeVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                // This is the only range above 10000. The selection 10200..13800 sits 200 inside
                // each end of 10000..14000.
                case IntelAlderLakeVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                // The span 3000..6000 has the selection 4500..5500 centred 1000 either side of
                // 5000.
                case IntelAlderLakeVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                // The lower selection bound equals BaseValue (both 0), so the selection reaches
                // the bottom of its span.
                case IntelAlderLakeVoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;

                // The selection 500..1600 lies inside the common 0..3000 span.
                case IntelAlderLakeVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;

                // The lower selection bound 1000 equals BaseValue 1000, with an upper bound of
                // 2000 inside the 3000 maximum.
                case IntelAlderLakeVoltageTypes.DDR:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.DDR);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;

                // The selection 800..1600 lies inside 0..3000.
                case IntelAlderLakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;

                // BaseValue is 100 here, not 0, and the selection 500..1500 lies above it.
                case IntelAlderLakeVoltageTypes.DDRVTT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.DDRVTT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // BaseValue is 100. The selection 1600..2100 sits well above the base, inside the
                // 3000 maximum.
                case IntelAlderLakeVoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;
                    break;
                // The widest span besides Positive12 is 1000..5000, with the selection 2000..3000.
                case IntelAlderLakeVoltageTypes.DDRVPP:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeVoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
            }
        }
    }
}
