#region

using System;
using System.Collections.Generic;

#endregion

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    ///     Intel Kabylake-X's sensor warning range
    /// </summary>
    internal class IntelKabylakeXSensorWarningRange : ISensorWarningRange
    {
        #region Public Constructor

        /// <summary>
        ///     Initialize the sensor warning range's counts
        /// </summary>
        public IntelKabylakeXSensorWarningRange()
        {
            var result = 0;
            // VoltageCount counts enum names, including any the switch leaves out, so it can be
            // larger than the number of returned entries.
            result = Enum.GetNames(typeof (IntelKabylakeXVoltageTypes)).Length;
            VoltageCount = result;

            // No frequency, temperature, fan or power ranges are defined here.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }

        #endregion

        #region Property

        /// <summary>
        ///     Gets the voltage range's count of BasinFalls' system.
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        ///     Gets the frequency range's count of BasinFalls' system.
        /// </summary>
        public int FrequencyCount { get; protected set; }

        /// <summary>
        ///     Gets the temperature range's count of BasinFalls' system.
        /// </summary>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        ///     Gets the fan range's count of BasinFalls' system.
        /// </summary>
        public int FanCount { get; protected set; }

        /// <summary>
        ///     Gets the power consumption range's count of BasinFalls' system.
        /// </summary>
        public int PowerConsumptionCount { get; protected set; }

        #endregion

        #region Method Functions

        /// <summary>
        ///     Gets the kabylake-X's voltage range with specific sensor type.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="pWarningRangeParameters">
        ///     The warning range list's parameter. Depended on the sensor type.
        /// </param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // With an Unknown type the method returns before clearing, so the caller's list is
            // left unchanged.
            if (SensorTypes.None == sensorType) return;
            if (null == pWarningRangeParameters) return;
            // For any known type the list is emptied first, so a non-voltage type returns an empty
            // list.
            if (pWarningRangeParameters.Count > 0) pWarningRangeParameters.Clear();

            if (SensorTypes.Voltage == sensorType)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        ///     Gets the specified voltage's warning range parameter with specific sensor type and device UUID.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="deviceUUID">The device UUID</param>
        /// <param name="pWarningRangeParameter">The warning range parameter with the specified sensor type and device UUID.</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // The result stays null for a non-voltage type or an unmatched id.
            pWarningRangeParameter = null;
            if (SensorTypes.None == sensorType) return;

            if (SensorTypes.Voltage == sensorType)
            {
                // The unchecked cast lets any ushort through; ids with no matching case produce
                // null.
                var enumVoltageType = (IntelKabylakeXVoltageTypes) deviceUUID;
                RetriveVoltageRange(enumVoltageType, out pWarningRangeParameter);
            }
        }

        #endregion

        #region Private Method Functions

        /// <summary>
        ///     Retrieves the warning range parameters of all voltages.
        /// </summary>
        /// <param name="pWarningRangeParameters">The warning range list to fill.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This repeats the clear so the helper does not depend on Get having cleared the list.
            if (pWarningRangeParameters.Count > 0) pWarningRangeParameters.Clear();

            // Results follow enum declaration order, and null results for unhandled members are
            // dropped.
            foreach (IntelKabylakeXVoltageTypes voltageType in Enum.GetValues(typeof (IntelKabylakeXVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                if (null != warningRangeParameter) pWarningRangeParameters.Add(warningRangeParameter);
            }
        }

        /// <summary>
        ///     Retrieves the warning range parameter of the specified voltage.
        /// </summary>
        /// <param name="voltageType">The voltage type.</param>
        /// <param name="pWarningRangeParameter">The warning range parameter, or NULL for an unknown voltage type.</param>
        private void RetriveVoltageRange(IntelKabylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            // All values are millivolts (base, maximum, lower, upper), and the normal band lies
            // inside the display range, e.g. 5 V alerts outside 4.5 to 5.5 V within a 3.0 to 6.0 V
            // scale.
            switch (voltageType)
            {
                case IntelKabylakeXVoltageTypes.CPU_VCore:
                    // VCore's display range starts at 0 here, not 200 as in the unique table.
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 0, 3000, 500, 1800);
                    break;
                case IntelKabylakeXVoltageTypes.Positive3:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 2000, 4000, 2900, 3900);
                    break;
                case IntelKabylakeXVoltageTypes.Positive12:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 10000, 14000, 10200, 13800);
                    break;
                case IntelKabylakeXVoltageTypes.Positive5:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 3000, 6000, 4500, 5500);
                    break;
                case IntelKabylakeXVoltageTypes.DRAMChannelAB:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 3000, 1000, 2000);
                    break;
                case IntelKabylakeXVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 3000, 800, 1400);
                    break;
                case IntelKabylakeXVoltageTypes.PCHCore:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 2000, 800, 1300);
                    break;
                case IntelKabylakeXVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 100, 2000, 800, 1400);
                    break;
            }
        }

        /// <summary>
        ///     Creates a voltage's warning range parameter in millivolts.
        /// </summary>
        /// <param name="voltageType">The voltage type.</param>
        /// <param name="baseValue">The lowest value of the value range.</param>
        /// <param name="maximumValue">The highest value of the value range.</param>
        /// <param name="lowerValue">The lower bound of the selection range.</param>
        /// <param name="upperValue">The upper bound of the selection range.</param>
        /// <returns>The warning range parameter.</returns>
        private static WarningRangeParameter CreateVoltageRange(IntelKabylakeXVoltageTypes voltageType, uint baseValue, uint maximumValue, uint lowerValue, uint upperValue)
        {
            var warningRangeParameter = new WarningRangeParameter();
            // The enum value becomes the id, matching the cast in the single-rail Get.
            warningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
            warningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
            // A precision of 1000 means millivolts are shown as volts, and an increment of 100
            // gives 0.1 V steps.
            warningRangeParameter.ValueRange.Precision = 1000;
            warningRangeParameter.ValueRange.Increment = 100;
            warningRangeParameter.ValueRange.BaseValue = baseValue;
            warningRangeParameter.ValueRange.MaximumValue = maximumValue;
            warningRangeParameter.SelectionRange.Precision = 1000;
            warningRangeParameter.SelectionRange.LowerValue = lowerValue;
            warningRangeParameter.SelectionRange.UpperValue = upperValue;
            return warningRangeParameter;
        }

        #endregion
    }
}
