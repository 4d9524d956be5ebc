/*
 * Returns fixed voltage warning ranges for an AM4 processor family, one for each supported value
 * of AmdAM4Family17hVoltageTypes. Construction only settles counters: VoltageCount starts from the
 * number of enum names and may be lowered by a parsed motherboard group description, while the
 * frequency, temperature, fan and power counts stay zero. Both public Get overloads answer only
 * voltage requests and pass them to two private RetriveVoltageRange helpers; the list helper
 * enumerates the enum and calls the single-value helper for each member. Each call builds new
 * WarningRangeParameter objects from the constants in one switch, so nothing is cached between
 * calls.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    /// <summary>
    /// Only the voltage sensor type produces data; every other SensorTypes value gives an empty
    /// list or null.
    /// </summary>
    internal class AmdAM4Family17hSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Chains with 0, which is not above 65535, so no group description is parsed and
        /// VoltageCount equals the enum's name count.
        /// </summary>
        public AmdAM4Family17hSensorWarningRange() : this(0)
        {
        }

        /// <summary>
        /// Only numbers above 65535 are parsed into a group description; anything at or below that
        /// keeps VoltageCount at the full enum size.
        /// </summary>
        public AmdAM4Family17hSensorWarningRange(ulong motherboardGroupNumber)
        {
            this.VoltageCount = 0;
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;

            int nVoltageCount = 0;
            // The name count includes every enum member, whether or not the switch below has a
            // case for it.
            nVoltageCount = Enum.GetNames(typeof(AmdAM4Family17hVoltageTypes)).Length;

            if (motherboardGroupNumber > 65535)
            {
                MotherboardGroupIdentificationBasicDescription pDescription = null;
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out pDescription);

                // A reported count of 0, or one larger than the enum, falls back to the enum size.
                // With, say, 11 names, a board reporting 6 yields 6, and one reporting 15 yields
                // 11.
                if (pDescription.VoltageInputCount == 0 || pDescription.VoltageInputCount > nVoltageCount)
                    this.VoltageCount = nVoltageCount;
                else
                    this.VoltageCount = pDescription.VoltageInputCount;
            }
            else
                this.VoltageCount = nVoltageCount;
        }

        /// <summary>
        /// Get never reads this value: the list it returns always comes from the whole enum,
        /// whatever VoltageCount holds.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Works on the caller's list object in place. It returns early, leaving the list
        /// untouched, for SensorTypes.None or a null list.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None)
                return;

            if (pWarningRangeParameters == null)
                return;

            // Emptied before the type check, so a request for a non-voltage type returns the
            // caller's list empty rather than unchanged.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
                this.RetriveVoltageRange(ref pWarningRangeParameters);
        }

        /// <summary>
        /// Resolves one range from the number stored in DeviceUUID, which is the enum member's
        /// underlying value.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set before any check so that None, non-voltage types and unmatched ids all return
            // null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // No range check is made on the cast; a number with no matching case simply
                // reaches no branch of the switch.
                AmdAM4Family17hVoltageTypes voltageType = (AmdAM4Family17hVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        /// <summary>
        /// Fills the list by calling the single-value overload for each member that Enum.GetValues
        /// returns, in ascending order of underlying value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This clear repeats the one in Get, so the helper empties the list even when it is
            // reached by another path.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            var voltageTypeValues = Enum.GetValues(typeof(AmdAM4Family17hVoltageTypes));

            foreach (AmdAM4Family17hVoltageTypes voltageType in voltageTypeValues)
            {
                WarningRangeParameter pWarningRangeParameter = null;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);

                // A null result means the switch had no case for that member, and that member is
                // left out of the list.
                if (pWarningRangeParameter != null)
                    pWarningRangeParameters.Add(pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Every case creates its own parameter from literals, so callers may change what they
        /// receive without affecting later calls. Each case keeps its selection bounds inside its
        /// value range, all at Precision 1000 with Increment 100.
        /// </summary>
        private void RetriveVoltageRange(AmdAM4Family17hVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case AmdAM4Family17hVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // Stores the member's underlying value as a ushort; Convert.ToUInt16
                        // throws OverflowException for a value outside 0 to 65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        // The selection bounds use the same Precision 1000 as the value range, so
                        // 650 to 1500 sits inside the span from 0 to 5000.
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The value range spans 2000 to 4000, which is (4000 − 2000) / 100 = 20
                        // increments, around a 2900 to 3900 selection.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span from 10000 to 14000 is 40 increments of 100, and the selection
                        // of 10200 to 13800 leaves 200 at each end.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 4000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;

                // This case copies the CPU_VCore values exactly; the two must be edited
                // separately.
                case AmdAM4Family17hVoltageTypes.CPU_VCore_SOC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VCore_SOC);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.CPU_VDDP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VDDP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        // This case caps at 3000 rather than 5000 but keeps the 650 to 1500
                        // selection.
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.DRAM_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DRAM_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // DRAM_CH_AB tops out at 2000, while DDRVTT_CH_AB and Chipset_Core below
                        // share its 400 base and 500 to 1500 selection but extend to 5000.
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.Chipset_Core:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.Chipset_Core);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.CPU_VDD18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.CPU_VDD18);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // The 1000 to 3000 selection sits inside a 0 to 5000 value range.
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;

                case AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // DDRVPP_CH_AB is the only case here whose selection starts at 2000; its
                        // 2000 to 3000 bounds sit inside the 400 to 5000 value range.
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
            }
        }
    }
}
