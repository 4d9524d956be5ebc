/*
 * Supplies fixed voltage warning ranges for the members of IntelAlderLakeWithDdr4VoltageTypes, and
 * leaves frequency, temperature, fan and power empty. Callers get either the full voltage list or
 * one entry chosen by device number. Both public Get methods lead to one switch keyed on the enum:
 * the list form walks every enum value and keeps the non-null results, and the single form casts
 * the number to the enum first. Seven members share their limits with the table for
 * IntelAlderLakeVoltageTypes, while the other four carry their own values. Nothing is stored
 * between calls except the counts fixed at construction.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    class IntelAlderLakeWithDdr4SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Only the voltage count is non-zero, in line with Get producing entries for
        /// SensorTypes.Voltage alone.
        /// </summary>
        public IntelAlderLakeWithDdr4SensorWarningRange()
        {
            int result = 0;
            // The length of GetNames counts each declared name. When a member has no case in the
            // switch, the list from Get comes out shorter than VoltageCount.
            result = System.Enum.GetNames(typeof(IntelAlderLakeWithDdr4VoltageTypes)).Length;
            this.VoltageCount = result;
            // Zero here goes with Get returning an empty list, or a null single entry, for these
            // categories.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>
        /// Like the counts below, this has a public read and a protected set, so outside callers
        /// see values fixed at construction.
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
        /// Works on the caller's own list instance and never replaces it. Example: a list holding 5
        /// old items, passed with SensorTypes.Fan, comes back empty; passed with
        /// SensorTypes.Voltage, it comes back holding the entries built by the switch.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This return comes before the clear, so with SensorTypes.None the list is left
            // exactly as passed.
            if (sensorType == SensorTypes.None) return;
            // A null list makes the call do nothing, and no list is created for the caller.
            if (pWarningRangeParameters == null) return;

            // Emptying the list first ensures non-voltage categories never return leftover
            // entries.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Picks out one entry by number. A non-voltage sensor type, or a number matching no case,
        /// leaves the out value null.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigning null first gives every path out of the method a defined result.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort. A number with no matching case passes through the
                // switch and the result stays null.
                IntelAlderLakeWithDdr4VoltageTypes voltageTypes = (IntelAlderLakeWithDdr4VoltageTypes)deviceUUID;

                this.RetriveVoltageRange(voltageTypes, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Builds the list in the order Enum.GetValues returns, which is sorted by underlying
        /// value, calling the single-member switch once per value.
        /// </summary>
        void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            IntelAlderLakeWithDdr4VoltageTypes[] voltageTypesList = (IntelAlderLakeWithDdr4VoltageTypes[])System.Enum.GetValues(typeof(IntelAlderLakeWithDdr4VoltageTypes));

            foreach (IntelAlderLakeWithDdr4VoltageTypes voltageType in voltageTypesList)
            {
                WarningRangeParameter pWarningRangeParameter;

                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);

                // A null means the member has no case, so it is left out rather than added as an
                // empty slot.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Holds eleven hard-coded cases, each building a fresh WarningRangeParameter with
        /// Precision 1000 and Increment 100 on both ranges. Each case's selection bounds fall
        /// inside its ValueRange span.
        /// </summary>
        void RetriveVoltageRange(IntelAlderLakeWithDdr4VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Members the switch does not list keep this null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // The limits match the CPU_VCore entry of the other Alder Lake table: the
                // selection 500..2500 inside 0..3000.
                case IntelAlderLakeWithDdr4VoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 stores the member's underlying number, which the single Get
                    // can cast back to find this case. It throws OverflowException if the number
                    // does not fit in 0..65535.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    break;

                // Same limits as the other table: the selection 2900..3900 within 2000..4000.
                case IntelAlderLakeWithDdr4VoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                // The selection 10200..13800 leaves a 200 margin at each end of the 10000..14000
                // span.
                case IntelAlderLakeWithDdr4VoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                // The selection 4500..5500 is centred on 5000 within 3000..6000.
                case IntelAlderLakeWithDdr4VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                // The selection starts at the span's base of 0 and runs to 1800.
                case IntelAlderLakeWithDdr4VoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;
                // The selection 1500..2200 lies inside the 0..3000 span.
                case IntelAlderLakeWithDdr4VoltageTypes.CPU_VCCIN_AUX:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_VCCIN_AUX);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2200;
                    break;
                // The lower selection bound equals BaseValue at 1000, and the upper bound is 2000.
                case IntelAlderLakeWithDdr4VoltageTypes.DDR:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.DDR);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;

                // BaseValue is 100 rather than 0, and the selection 500..1500 sits above it.
                case IntelAlderLakeWithDdr4VoltageTypes.DDRVTT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr4VoltageTypes.DDRVTT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                // The span is 0..3000, with a selection of 700..1700.
                case IntelAlderLakeWithDdr4VoltageTypes.PCH_0d82V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.PCH_0d82V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 700;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    break;
                // The selection 700..1700 matches the previous case, but BaseValue is 100 here
                // instead of 0.
                case IntelAlderLakeWithDdr4VoltageTypes.CPU_1d05V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_1d05V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 700;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    break;
                // The span 1000..5000 is wider than most in this table, while the selection
                // 1500..2200 stays in its lower part.
                case IntelAlderLakeWithDdr4VoltageTypes.PCH_1d8V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.PCH_1d8V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2200;
                    break;
            }
        }
    }
}
