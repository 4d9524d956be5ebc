/*
 * Supplies the alert warning ranges for voltage sensors as a fixed table keyed by
 * IntelNovaLakeVoltageTypes. The list form of Get clears the caller's list and, for voltage only,
 * passes each enum value through the per-type switch, keeping the entries the switch produces. The
 * single form casts a device id back to the enum and runs the same switch, so both paths give
 * identical numbers for a given type. Each call builds new WarningRangeParameter objects, and the
 * class keeps no state besides the counts set in the constructor.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.NovaLake
{
    /// <summary>
    /// Only voltage ranges are defined here; every other sensor type yields nothing from either
    /// Get.
    /// </summary>
    class IntelNovaLakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount follows the number of names in IntelNovaLakeVoltageTypes, so adding an enum
        /// member raises it even if the switch below has no case for that member; such a member is
        /// counted but produces no entry.
        /// </summary>
        public IntelNovaLakeSensorWarningRange()
        {
            int value = 0;

            value = Enum.GetNames(typeof(IntelNovaLakeVoltageTypes)).Length;

            this.VoltageCount = value;

            // Frequency, temperature, fan and power consumption have no table in this class, so
            // their counts stay zero.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        /// <summary>
        /// Fills the caller's list with every range for sensorType; the method only clears and adds
        /// to that list and never assigns a new one, despite the ref.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns before the clear below, so the caller's list keeps whatever it held; a
            // null list is likewise left alone.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Because the list is cleared ahead of the type check, any sensor type other than None
            // and Voltage comes back as an empty list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }

        }

        /// <summary>
        /// The id is the numeric value of an IntelNovaLakeVoltageTypes member, the same number set
        /// as DeviceUUID on entries from the list form.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Setting null first gives the out parameter a value on every return path, so callers
            // test for null to learn that no range exists.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the id names a defined member; an id with no
                // matching case falls through the switch and leaves the result null.
                IntelNovaLakeVoltageTypes voltageType = (IntelNovaLakeVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Builds the full voltage list by running the single-type switch once for each enum value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clearing again lets this helper empty the list by itself, not only when it is
            // reached through the public Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns members ordered by their underlying values, so entries come
            // out in that order rather than in the order of the switch cases.
            foreach (IntelNovaLakeVoltageTypes voltageType in Enum.GetValues(typeof(IntelNovaLakeVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter = null;

                this.RetriveVoltageRange(voltageType, out warningRangeParameter);
                // Members without a case yield null and are skipped, so the list can hold fewer
                // entries than VoltageCount.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Every case uses Both and Precision 1000 on both ranges, and in each one the selection
        /// bounds lie between BaseValue and MaximumValue on a whole multiple of Increment above
        /// BaseValue.
        /// </summary>
        private void RetriveVoltageRange(IntelNovaLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // A type with no case below leaves the result null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // CPU_VCore: the value range runs from 0 to 3000 in 30 steps of 100, and the
                // selection 500 to 2500 sits 5 steps above the base and 5 below the maximum.
                case IntelNovaLakeVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 yields the enum's numeric value, the number the single Get
                    // casts back; a member whose value lies outside the ushort range would throw
                    // OverflowException here.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    // These writes set members of ValueRange and SelectionRange without creating
                    // either, so a new WarningRangeParameter must already hold both.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;

                    break;
                case IntelNovaLakeVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // With a base of 2000, the selection 2900 to 3900 lies 9 and 19 steps of 100
                    // above the base, and the maximum lies 20 steps above it.
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    break;
                case IntelNovaLakeVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // Positive12 holds the largest numbers in this table, 10000 to 14000, with the
                    // selection set 200 inside each end.
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    break;
                case IntelNovaLakeVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    break;
                case IntelNovaLakeVoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // CPU_VAXG is the only case in this table whose selection lower bound equals
                    // its base value, 0.
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                    break;
                case IntelNovaLakeVoltageTypes.CPU_VNNAON:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VNNAON);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1100;

                    break;
                case IntelNovaLakeVoltageTypes.CPU_VNCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VNCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;

                    break;
                case IntelNovaLakeVoltageTypes.CPU_VDD2:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VDD2);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // CPU_VDD2 starts at 100, so its bounds 800 and 1600 and its maximum 2000 sit
                    // 700, 1500 and 1900 above the base, each a multiple of the increment.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                    break;
                case IntelNovaLakeVoltageTypes.PCH_0d82V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.PCH_0d82V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1100;

                    break;
                case IntelNovaLakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    // The one case with an increment of 50, which puts the selection bounds 1050
                    // and 1550 on a step, 21 and 31 steps above the base of 0.
                    pWarningRangeParameter.ValueRange.Increment = 50;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1550;

                    break;
                case IntelNovaLakeVoltageTypes.PCH_1d8V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelNovaLakeVoltageTypes.PCH_1d8V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // PCH_1d8V is the last case; any IntelNovaLakeVoltageTypes member not listed
                    // in the switch gets no entry.
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;
                    break;
            }
        }
    }
}
