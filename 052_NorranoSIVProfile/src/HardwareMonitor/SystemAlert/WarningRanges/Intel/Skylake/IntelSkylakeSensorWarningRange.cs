/*
 * Holds fixed warning ranges for each voltage sensor named in IntelSkylakeVoltageTypes; other
 * sensor types yield no ranges. A request for all voltages enumerates the enum and runs each
 * member through the switch in the per-member RetriveVoltageRange, keeping only the members that
 * have a case. A request by device UUID casts the number to the enum and runs the same switch
 * once. Results are always new objects, and the only instance state is the set of counts fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Skylake
{
    /// <summary>
    /// Intel Skylake warning range class.
    /// </summary>
    internal class IntelSkylakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelSkylakeSensorWarningRange"/> class.
        /// </summary>
        public IntelSkylakeSensorWarningRange()
        {
            // The count comes from the number of enum names, not from the switch cases, so it
            // reports how many voltage members exist rather than how many ranges Get will return.
            int count = 0;

            count = Enum.GetNames(typeof(IntelSkylakeVoltageTypes)).Length;
            this.VoltageCount = count;

            // No frequency, temperature, fan or power ranges are defined here, so these counts
            // stay at zero for the life of the instance.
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
            // None leaves the caller's list exactly as it was; it is not cleared.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // Without a list there is nowhere to put results, so the call ends and the ref
            // parameter stays null.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // From here on the list is emptied, so a Frequency or Temperature request, for
            // example, returns an empty list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Voltages
            if (sensorType == SensorTypes.Voltage)
            {
                // The same list instance is filled in place; the ref passing never swaps in a new
                // list.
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
            // Assigned up front so the out parameter is null on every path that finds no range.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort can be cast to the enum without error. A value matching no case
                // reaches default and leaves the result null.
                IntelSkylakeVoltageTypes voltageType = (IntelSkylakeVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Retrives the voltage range.
        /// </summary>
        /// <param name="pWarningRangeParameters">The parameters.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This clear makes the method self-contained, so its list never mixes old entries with
            // new ones.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues yields members in ascending numeric order, which fixes the order of
            // the returned list.
            foreach (IntelSkylakeVoltageTypes voltageType in Enum.GetValues(typeof(IntelSkylakeVoltageTypes)))
            {
                WarningRangeParameter param;
                this.RetriveVoltageRange(voltageType, out param);
                // Only members with a case produce an entry, so a newly added enum member without
                // a case is left out silently.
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
        private void RetriveVoltageRange(IntelSkylakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Stays null unless one of the cases below matches.
            pWarningRangeParameter = null;

            // Each case builds a new object with DeviceUUID set from the member,
            // SelectingRangeType Both, both precisions 1000 and increment 100, then its own
            // bounds. The lower and upper selection values always fall inside the base-to-maximum
            // range.
            switch (voltageType)
            {
                // Example: CPU_VCore's value range is 0 to 5000, which is 50 steps of 100. Its
                // selection window, 650 to 1500, uses the low end of that range.
                case IntelSkylakeVoltageTypes.CPU_VCore:

                    pWarningRangeParameter = new WarningRangeParameter();

                    // Convert.ToUInt16 gives the member's underlying number, so this entry's
                    // DeviceUUID equals the ushort a caller would pass to the UUID overload to get
                    // it.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    break;
                case IntelSkylakeVoltageTypes.VCC3:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    break;
                // Positive12 has the highest bounds in this switch, with a value range from 10000
                // to 14000.
                case IntelSkylakeVoltageTypes.Positive12:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    // The window, 10200 to 13800, leaves 200 between each selection bound and the
                    // nearer end of the value range.
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    break;
                case IntelSkylakeVoltageTypes.VCC:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    break;
                // CPU_VCCGT's lower selection value equals its base value of 0, so its window
                // covers the bottom half of the 0 to 3000 range, up to 1500.
                case IntelSkylakeVoltageTypes.CPU_VCCGT:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCGT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    break;
                // CPU_VCCSA starts at a base of 500. From 500 to 2000 in steps of 100 gives 15
                // steps, and its window runs from 900 to 1500.
                case IntelSkylakeVoltageTypes.CPU_VCCSA:

                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    break;

                // VDDQ has the narrowest value range in this switch, 1000 to 2000 with a width of
                // 1000. Its window, 1200 to 1600, is 400 wide.
                case IntelSkylakeVoltageTypes.VDDQ:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.VDDQ);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;
                case IntelSkylakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    break;

                // DDRVTT and VPP_25V_A share the same value range, 400 to 5000, which is 46 steps
                // of 100. Their windows differ: 500 to 3000 here and 2300 to 2600 below.
                case IntelSkylakeVoltageTypes.DDRVTT:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.DDRVTT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case IntelSkylakeVoltageTypes.VCC1_05_WBG:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.VCC1_05_WBG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 4000;
                    break;
                case IntelSkylakeVoltageTypes.VPP_25V_A:
                    pWarningRangeParameter = new WarningRangeParameter();

                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeVoltageTypes.VPP_25V_A);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2300;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2600;
                    break;
                // Members without a case finish here with a null result, which the list overload
                // skips.
                default:
                    break;
            }
        }
    }
}
