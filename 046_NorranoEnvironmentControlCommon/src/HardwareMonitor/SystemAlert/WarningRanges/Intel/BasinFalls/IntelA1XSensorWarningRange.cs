/*
 * Supplies fixed voltage warning ranges for one board model, keyed by the members of
 * IntelA1XVoltageTypes, through the ISensorWarningRange interface. Both public Get overloads lead
 * into the per-type switch in the private RetriveVoltageRange. The list overload walks every enum
 * value and collects what the switch builds, while the single overload casts a device id back to
 * the enum and asks for one entry. Only SensorTypes.Voltage yields data, and other sensor types
 * give an empty list or null. No state is kept apart from the counts set once in the constructor,
 * so calls can come in any order.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// The ranges are rebuilt as new objects on every call, so a caller may change what it gets
    /// back without affecting later calls.
    /// </summary>
    internal class IntelA1XSensorWarningRange : ISensorWarningRange
    {
        public IntelA1XSensorWarningRange()
        {
            int numberOfVoltages = 0;

            // The count is the number of names in the enum, so a member added without a matching
            // case below is still counted here but left out of the list that Get returns.
            numberOfVoltages = Enum.GetNames(typeof(IntelA1XVoltageTypes)).Length;
            
            VoltageCount = numberOfVoltages;

            // No frequency, temperature, fan or power ranges are provided, which matches Get
            // returning nothing for those sensor types.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }

        /// <summary>
        /// The setters are protected, so a derived class can report other counts while outside code
        /// can only read them.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }


        /// <summary>
        /// Fills the caller's list in place, in enum value order, with one entry per voltage member
        /// that has a case in the switch. The list must already exist because this method never
        /// creates one.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the clear below, so the caller's list keeps whatever
            // it already held.
            if (sensorType == SensorTypes.None)
                return;

            if (pWarningRangeParameters == null)
                return;

            // Because the list is cleared before the type check, any sensor type other than
            // Voltage ends with an empty list rather than with entries left from an earlier call.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
                return;
            }
        }

        /// <summary>
        /// The id is the numeric value of an IntelA1XVoltageTypes member, the same value the switch
        /// writes to DeviceUUID, so an id taken from a list entry finds that entry again.
        /// </summary>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigning null first means every early return and every unmatched id leaves the
            // caller with null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the number names a defined member, so an unknown id
                // reaches the switch, matches no case and yields null.
                IntelA1XVoltageTypes voltageType = (IntelA1XVoltageTypes)deviceUUID;

                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                return;
            }
        }


        #region Private

        /// <summary>
        /// Builds the whole voltage list by asking the single-type overload for each enum value and
        /// skipping any type it returns null for.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This repeats the clear done by the public Get, so the list also comes back fresh
            // when this method is called from elsewhere in the class.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues returns the members sorted by their underlying values, and that sort
            // fixes the order of the resulting list.
            foreach (IntelA1XVoltageTypes voltageType in (IntelA1XVoltageTypes[])Enum.GetValues(typeof(IntelA1XVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;

                RetriveVoltageRange(voltageType, out warningRangeParameter);

                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                    continue;
                }
            }
        }

        /// <summary>
        /// Each case builds a new WarningRangeParameter, with base, maximum and increment in
        /// ValueRange and lower and upper bounds in SelectionRange. In every case both bounds lie
        /// between BaseValue and MaximumValue, every value is a multiple of the increment, and both
        /// ranges use Precision 1000.
        /// </summary>
        private void RetriveVoltageRange(IntelA1XVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Any type without a case below falls out of the switch with this null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                #region Core

                // Here the value range runs from 0 to 4000 in steps of 100, which is (4000 - 0) /
                // 100 = 40 steps, and the selection runs from 1000 to 2700 inside it.
                case IntelA1XVoltageTypes.CPU_VRIN:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // Convert.ToUInt16 takes the enum's underlying number and throws
                        // OverflowException if that number is negative or above 65535, so every
                        // member must stay within that range.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VRIN);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2700;
                        return;
                    }

                case IntelA1XVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive3);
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

                // This is the widest scale here, running from 10000 to 14000 in 40 steps. The
                // selection from 10200 to 13800 leaves two steps of 100 at each end.
                case IntelA1XVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive12);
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

                // The selection from 4500 to 5500 is centred on 5000 within a range of 3000 to
                // 6000, which is 30 steps.
                case IntelA1XVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.Positive5);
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

                // DRAMChannelDEF and DRAMChannelABC have identical numbers but separate cases, so
                // either one can be changed on its own.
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
                        return;
                    }

                case IntelA1XVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                        return;
                    }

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
                        return;
                    }

                // This is the narrowest value range in the switch, running from 500 to 2000, which
                // is (2000 - 500) / 100 = 15 steps.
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
                        return;
                    }

                // Starting at 100 gives a range of 100 to 2000, which is 19 steps, with the
                // selection from 800 to 1400 inside it.
                case IntelA1XVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelA1XVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                        return;
                    }

                // The two DDR VPP channels share one block, and it writes voltageType rather than
                // a fixed member, so each channel still gets its own DeviceUUID.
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
                        return;
                    }

                #endregion
            }
        }
        #endregion
    }
}
