/*
 * Supplies fixed voltage warning ranges for a second board model, keyed by the members of
 * IntelCoffeeLakeVoltageTypes, through the ISensorWarningRange interface. A caller either asks for
 * the full list, which is built by running every enum value through the private per-type switch,
 * or passes one numeric device id, which is cast to the enum and sent through the same switch.
 * Voltage is the only sensor type that returns data. The object holds nothing but counts fixed in
 * the constructor, so its methods need no particular call order.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    /// <summary>
    /// Every call returns newly built parameter objects, so changes a caller makes to them do not
    /// carry over to the next call.
    /// </summary>
    internal class IntelCoffeeLakeSensorWarningRange : ISensorWarningRange
    {
        public IntelCoffeeLakeSensorWarningRange()
        {
            int numberOfVoltages = 0;

            // VoltageCount follows the number of enum names, not the number of switch cases, so an
            // enum member with no case counts here but never appears in a returned list.
            numberOfVoltages = Enum.GetNames(typeof(IntelCoffeeLakeVoltageTypes)).Length;

            VoltageCount = numberOfVoltages;

            // These four counts stay zero because only the voltage branch of Get produces entries.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }

        /// <summary>
        /// Derived classes may overwrite these counts through the protected setters, while outside
        /// callers can only read them.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }


        /// <summary>
        /// The caller supplies the list and receives it back filled in place, never replaced. It
        /// ends up holding one new entry per voltage member with a switch case, ordered by enum
        /// value.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the list is touched, so earlier contents stay in it. A
            // null list also returns without change.
            if (sensorType == SensorTypes.None)
                return;

            if (pWarningRangeParameters == null)
                return;

            // Clearing before the type check means a request for frequency, temperature, fan or
            // power ends with an empty list.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
                return;
            }
        }

        /// <summary>
        /// The device id is read as the underlying value of an IntelCoffeeLakeVoltageTypes member.
        /// This matches the DeviceUUID written by the switch, so ids from the list overload can be
        /// used to look up single entries.
        /// </summary>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // The out value is set to null up front, which is what the caller gets for None, for
            // non-voltage types and for ids with no case.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort, including numbers that name no member, and those
                // fall through the switch and give null.
                IntelCoffeeLakeVoltageTypes voltageType = (IntelCoffeeLakeVoltageTypes)deviceUUID;

                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                return;
            }
        }


        #region Private

        /// <summary>
        /// Runs each enum value through the single-type switch and keeps only the non-null results,
        /// so members without a case are silently left out.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // The clear is repeated here so that this method does not rely on its caller having
            // emptied the list.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues returns values sorted by their underlying numbers, so the list
            // follows numeric order rather than the order the members are declared in.
            foreach (IntelCoffeeLakeVoltageTypes voltageType in (IntelCoffeeLakeVoltageTypes[])Enum.GetValues(typeof(IntelCoffeeLakeVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;

                RetriveVoltageRange(voltageType, out warningRangeParameter);

                // A null result means the switch had no case for this member.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                    continue;
                }
            }
        }

        /// <summary>
        /// Maps one voltage type to a newly built WarningRangeParameter. In every case Precision is
        /// 1000, BaseValue is no greater than LowerValue, UpperValue is no greater than
        /// MaximumValue, and all values are multiples of the increment of 100.
        /// </summary>
        private void RetriveVoltageRange(IntelCoffeeLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Members not handled by the switch return with this null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // LowerValue equals BaseValue here, so the lower bound sits at the very bottom of
                // a 0 to 3000 range of 30 steps, while the upper bound is at 1800.
                case IntelCoffeeLakeVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // Convert.ToUInt16 throws OverflowException if a member's underlying value
                        // is negative or above 65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                        return;
                    }

                case IntelCoffeeLakeVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                        return;
                    }

                // The range from 10000 to 14000 has (14000 - 10000) / 100 = 40 steps, and the
                // bounds 10200 and 13800 each sit two steps in from an end.
                case IntelCoffeeLakeVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                        return;
                    }

                // The bounds from 4500 to 5500 sit symmetrically around 5000 in a range of 3000 to
                // 6000.
                case IntelCoffeeLakeVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                        return;
                    }

                // CPU_VCCGT uses the same numbers as CPU_VCore but has its own case, so the two
                // can be changed separately.
                case IntelCoffeeLakeVoltageTypes.CPU_VCCGT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCGT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                        return;
                    }

                // CPU_VCCSA and CPU_VCCIO also share identical numbers, with a window of 800 to
                // 1500 in a range of 0 to 3000.
                case IntelCoffeeLakeVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                        return;
                    }

                // VDDQ has the tightest window in this switch, from 1200 to 1500, which is (1500 -
                // 1200) / 100 = 3 steps.
                case IntelCoffeeLakeVoltageTypes.VDDQ:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.VDDQ);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                        return;
                    }

                case IntelCoffeeLakeVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                        return;
                    }

                // DDRVTT has the lowest nonzero lower bound here, at 400, in a range starting at
                // 100.
                case IntelCoffeeLakeVoltageTypes.DDRVTT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.DDRVTT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 400;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1000;
                        return;
                    }

                // PCHCore uses the same window of 800 to 1300 as the other board model, but over a
                // range of 100 to 3000, which is 29 steps.
                case IntelCoffeeLakeVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                        return;
                    }

                // DDRVPP has the highest maximum among the cases below 10000, with a range of 1000
                // to 5000, which is 40 steps, and a window of 2000 to 3000.
                case IntelCoffeeLakeVoltageTypes.DDRVPP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.DDRVPP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                        return;
                    }
            }
        }
        #endregion
    }
}
