/*
 * Supplies fixed warning ranges for the voltage sensors named by
 * IntelRocketLakeNoIt8795VIN1VoltageTypes; requests for frequency, temperature, fan or power
 * return nothing. Both public Get overloads lead into the per-member switch in the second
 * RetriveVoltageRange. The list overload passes every enum value through that switch and keeps the
 * non-null results. The UUID overload casts the number to the enum and asks for a single entry.
 * Each call builds new WarningRangeParameter objects, so calls share no state except the counts
 * fixed in the constructor.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.RocketLake
{
    /// <summary>
    /// Intel Rocket Lake Non IT8795 VIN1 warning range class.
    /// </summary>
    internal class IntelRocketLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelRocketLakeNoIt8795VIN1SensorWarningRange"/> class.
        /// </summary>
        public IntelRocketLakeNoIt8795VIN1SensorWarningRange()
        {
            // VoltageCount is the number of names in IntelRocketLakeNoIt8795VIN1VoltageTypes, read
            // once at construction. Adding an enum name raises it even before the switch below has
            // a case for that name, so it can exceed the number of entries Get returns.
            int count = 0;

            count = Enum.GetNames(typeof(IntelRocketLakeNoIt8795VIN1VoltageTypes)).Length;
            this.VoltageCount = count;

            // Only voltages have ranges in this class, so the other four counts stay at zero,
            // matching the empty results Get gives for those sensor types.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        /// <summary>
        /// Gets the voltage count.
        /// </summary>
        /// <value>The voltage count.</value>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// Gets the frequency count.
        /// </summary>
        /// <value>The frequency count.</value>
        public int FrequencyCount { get; protected set; }

        /// <summary>
        /// Gets the temperature count.
        /// </summary>
        /// <value>The temperature count.</value>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        /// Gets the fan count.
        /// </summary>
        /// <value>The fan count.</value>
        public int FanCount { get; protected set; }

        /// <summary>
        /// Gets the power consumption count.
        /// </summary>
        /// <value>The power consumption count.</value>
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Gets all the specific type of sensor warning range.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="pWarningRangeParameters">List of warning range parameters.</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns at once and leaves the caller's list untouched. Other
            // non-voltage types go on to the Clear below.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list stays null; no list is created for the caller.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Clearing here means every sensor type other than None and Voltage gets back an empty
            // list, never entries left over from an earlier call.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Voltages
            if (sensorType == SensorTypes.Voltage)
            {
                // The list is passed by ref, but the callee only clears and adds to the same
                // instance; it never assigns a new list.
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Gets the specific sensor warning range with the special device UUID.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="deviceUUID">The device UUID.</param>
        /// <param name="pWarningRangeParameter">The warning range parameter.</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first so every path, including None and non-voltage types, leaves the out
            // parameter assigned, and a caller sees null when no range exists.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort without checking it against the enum; a number with
                // no case below falls to default and yields null. For a matched number, the entry
                // stores that same number back in DeviceUUID, so the result carries the UUID that
                // was asked for.
                IntelRocketLakeNoIt8795VIN1VoltageTypes voltageType = (IntelRocketLakeNoIt8795VIN1VoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Retrives the voltage range.
        /// </summary>
        /// <param name="pWarningRangeParameters">The parameters.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Cleared again so this method alone guarantees the list holds only this call's
            // entries, whatever the caller did before.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns the members sorted by their numeric values, so the list
            // follows enum number order, not the order of cases in the switch.
            foreach (IntelRocketLakeNoIt8795VIN1VoltageTypes voltageType in Enum.GetValues(typeof(IntelRocketLakeNoIt8795VIN1VoltageTypes)))
            {
                WarningRangeParameter param;
                this.RetriveVoltageRange(voltageType, out param);
                // A member the switch has no case for comes back as null; it is skipped rather
                // than added as an empty entry, so the list can be shorter than VoltageCount.
                if (param != null)
                {
                    pWarningRangeParameters.Add(param);
                }
            }
        }

        /// <summary>
        /// Retrives the voltage range.
        /// </summary>
        /// <param name="voltageType">Type of the voltage.</param>
        /// <param name="pWarningRangeParameter">The parameters.</param>
        private void RetriveVoltageRange(IntelRocketLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the default result; only a matched case replaces it with a new object.
            pWarningRangeParameter = null;

            // Every case fills a fresh object with the same shape: DeviceUUID from the member,
            // SelectingRangeType Both, Precision 1000 on both ranges and Increment 100. Only the
            // base, maximum, lower and upper values differ between cases.
            switch (voltageType)
            {
                // Example: CPU_VCore's value range runs from 0 to 3000 in steps of 100, which is
                // 30 steps. Its selection window, 500 to 2500, lies inside that range with 500 of
                // room at each end.
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCore:

                    pWarningRangeParameter = new WarningRangeParameter();

                    // Convert.ToUInt16 turns the enum member into its underlying number and throws
                    // OverflowException if that number is negative or above 65535.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;

                    break;
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive3:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    break;
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive12:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    break;
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive5:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    break;
                // CPU_VAXG's lower selection value equals its base value of 0, so its window
                // starts at the bottom of the value range and ends at 1800.
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VAXG:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                    break;
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                    break;

                // DDR12V's selection also starts at its base value, 1000, and ends at 2000,
                // halfway between the base and the maximum of 3000.
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.DDR12V:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.DDR12V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;
                // PCHCore is the only entry here with a base value of 100. Going from 100 to 3000
                // in steps of 100 gives 29 steps, and its window, 1600 to 2100, sits in the upper
                // part.
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;
                    break;

                // DDRVPP spans 1000 to 5000, a width of 4000 that only Positive12 shares. Its
                // window, 2000 to 3000, covers a quarter of that width.
                case IntelRocketLakeNoIt8795VIN1VoltageTypes.DDRVPP:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeNoIt8795VIN1VoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                // A member with no case ends here and returns null. The list overload drops it,
                // and the UUID overload passes the null on to its caller.
                default:
                    break;
            }
        }
    }
}
