/*
 * Supplies fixed voltage warning ranges for the IntelKabylakeXVoltageTypes sensors through
 * ISensorWarningRange. A caller either fills a list with every range, built by walking all enum
 * values through one switch, or fetches a single range by device id, which is cast back to the
 * enum and sent through the same switch. Each call creates new WarningRangeParameter objects, and
 * only the Voltage sensor type produces any.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Every range is defined by the seven cases in the private RetriveVoltageRange. An enum member
    /// without a case produces no range, either in the list or by id.
    /// </summary>
    internal class IntelKabylakeXSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount counts the names of IntelKabylakeXVoltageTypes rather than the switch
        /// cases. The other counts are zero because Get fills nothing for those sensor types.
        /// </summary>
        public IntelKabylakeXSensorWarningRange()
        {
            Int32 names = 0;

            // Enum.GetNames counts names, so aliases that share a value each add one.
            names = Enum.GetNames(typeof(IntelKabylakeXVoltageTypes)).Length;
            this.VoltageCount = names;
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>
        /// The setter is protected, so the count can change after construction only inside this
        /// class or a subclass.
        /// </summary>
        public Int32 VoltageCount { get; protected set; }

        public Int32 FrequencyCount { get; protected set; }

        public Int32 TemperatureCount { get; protected set; }

        public Int32 FanCount { get; protected set; }

        public Int32 PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Works on the caller's own list; the ref is never reassigned, so the passed list is the
        /// one that receives the ranges.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None leaves the list as it was, while every other type that is not Voltage reaches
            // the Clear below and ends with an empty list.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list is not replaced by a new one, so nothing reaches the caller in that
            // case.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Only Voltage adds entries after the Clear.
            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// The id is the enum's numeric value, the same number the switch stores in DeviceUUID, so
        /// an id read from a list entry returns that entry's range.
        /// </summary>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first so every path that returns early, or finds no case, hands back null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any number; an id that matches no member reaches the default
                // case and yields null rather than an exception.
                IntelKabylakeXVoltageTypes voltageType = (IntelKabylakeXVoltageTypes)deviceUUID;

                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Runs each enum value through the single-range switch, so the list and the lookup by id
        /// share one source of numbers.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This Clear makes the helper correct even when called without the public Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues orders values by their numeric value, which sets the order of the
            // returned list.
            foreach (IntelKabylakeXVoltageTypes voltageType in (IntelKabylakeXVoltageTypes[])Enum.GetValues(typeof(IntelKabylakeXVoltageTypes)))
            {
                WarningRangeParameter param;

                this.RetriveVoltageRange(voltageType, out param);

                // Members without a case are skipped here, so the list may be shorter than
                // VoltageCount.
                if (param != null)
                {
                    pWarningRangeParameters.Add(param);
                }
            }
        }

        /// <summary>
        /// Seven cases each build a new object with DeviceUUID, SelectingRangeType, a ValueRange
        /// and a SelectionRange; every case uses Precision 1000 in both ranges.
        /// </summary>
        private void RetriveVoltageRange(IntelKabylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // The ValueRange is 0 to 3000, and the selection of 500 to 1800 lies inside it.
                case IntelKabylakeXVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 turns the enum's numeric value into the id and throws
                        // OverflowException if the value does not fit in 0 to 65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;
                // The ValueRange starts at 2000 and ends at 4000, with a selection of 2900 to
                // 3900.
                case IntelKabylakeXVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive3);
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
                // ValueRange 10000 to 14000 with selection 10200 to 13800 leaves 200 at each end.
                case IntelKabylakeXVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive12);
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
                // The selection of 4500 to 5500 is 1000 wide inside a ValueRange of 3000 to 6000.
                case IntelKabylakeXVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive5);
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
                // The ValueRange is 500 to 3000, and the selection is 1000 to 2000.
                case IntelKabylakeXVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.DRAMChannelAB);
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
                // This case shares DRAMChannelAB's ValueRange but narrows the selection to 800 to
                // 1400.
                case IntelKabylakeXVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCSA);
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
                // The ValueRange starts at 100 and ends at 2000, with the same selection as
                // CPU_VCCSA, 800 to 1400.
                case IntelKabylakeXVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCIO);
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

                // Any member without a case, or any id that matches no member, ends here with a
                // null result.
                default:
                    {
                    }
                    break;
            }
        }
    }
}
