#region

using System;
using System.Collections.Generic;

#endregion

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    ///     Intel Kabylake-X's unique sensor warning range
    /// </summary>
    internal class IntelKabylakeXUniqueSensorWarningRange : ISensorWarningRange
    {
        #region Public Constructor

        /// <summary>
        ///     Initialize the sensor warning range's counts
        /// </summary>
        public IntelKabylakeXUniqueSensorWarningRange()
        {
            var result = 0;
            // VoltageCount is the number of enum names, not the number of rails with a range; a
            // name that the switch below does not handle is still counted but adds no entry to the
            // list.
            result = Enum.GetNames(typeof (IntelKabylakeXUniqueVoltageTypes)).Length;
            VoltageCount = result;

            // Only voltage ranges are defined for this platform, so every other sensor kind
            // reports a count of zero.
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
        ///     Gets the kabylake-X's unqiue voltage range with specific sensor type.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="pWarningRangeParameters">
        ///     The warning range list's parameter. Depended on the sensor type.
        /// </param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Unknown returns before the list is touched, so a list passed in with an unknown type
            // keeps its old contents.
            if (SensorTypes.None == sensorType) return;
            if (null == pWarningRangeParameters) return;
            // Any other sensor type empties the list first; for a non-voltage type the caller gets
            // back an empty list rather than stale entries.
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
            // The out value is null unless the type is Voltage and the id maps to a handled rail.
            pWarningRangeParameter = null;
            if (SensorTypes.None == sensorType) return;

            if (SensorTypes.Voltage == sensorType)
            {
                // The cast does not check the value; an id with no matching enum member falls
                // through the switch and leaves the result null.
                var enumVoltageType = (IntelKabylakeXUniqueVoltageTypes) deviceUUID;
                RetriveVoltageRange(enumVoltageType, out pWarningRangeParameter);
            }
        }

        #endregion

        #region Private Method Functions

        /// <summary>
        ///     Retrieves the warning range parameters of all unique voltages.
        /// </summary>
        /// <param name="pWarningRangeParameters">The warning range list to fill.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clearing again keeps this method correct when it is called without going through
            // Get.
            if (pWarningRangeParameters.Count > 0) pWarningRangeParameters.Clear();

            // Entries are added in enum declaration order, and rails the switch does not cover are
            // skipped, so the list can be shorter than VoltageCount.
            foreach (IntelKabylakeXUniqueVoltageTypes voltageType in Enum.GetValues(typeof (IntelKabylakeXUniqueVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                if (null != warningRangeParameter) pWarningRangeParameters.Add(warningRangeParameter);
            }
        }

        /// <summary>
        ///     Retrieves the warning range parameter of the specified unique voltage.
        /// </summary>
        /// <param name="voltageType">The voltage type.</param>
        /// <param name="pWarningRangeParameter">The warning range parameter, or NULL for an unknown voltage type.</param>
        private void RetriveVoltageRange(IntelKabylakeXUniqueVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            // Values are in millivolts: base and maximum set the displayable range, lower and
            // upper the normal band. Each band lies inside its range, e.g. 12 V shows 10.0 to 14.0
            // V and alerts outside 10.2 to 13.8 V.
            switch (voltageType)
            {
                // The VCore range starts at 200 mV here, whereas the non-unique table starts it at
                // 0.
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 200, 3000, 500, 1800);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive3:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 2000, 4000, 2900, 3900);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive12:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 10000, 14000, 10200, 13800);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive5:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 3000, 6000, 4500, 5500);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.DRAMChannelAB:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 3000, 1000, 2000);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 3000, 800, 1400);
                    break;
                // DDRVppChannelAB is the one rail this table has that the non-unique table lacks.
                case IntelKabylakeXUniqueVoltageTypes.DDRVppChannelAB:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 1000, 4000, 2000, 3000);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.PCHCore:
                    pWarningRangeParameter = CreateVoltageRange(voltageType, 500, 2000, 800, 1300);
                    break;
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCCIO:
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
        private static WarningRangeParameter CreateVoltageRange(IntelKabylakeXUniqueVoltageTypes voltageType, uint baseValue, uint maximumValue, uint lowerValue, uint upperValue)
        {
            var warningRangeParameter = new WarningRangeParameter();
            // DeviceUUID is the enum's numeric value, which is the same value the single-rail Get
            // casts back, so the two lookups stay consistent.
            warningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
            // Both means the band is checked at both ends: readings below the lower value and
            // readings above the upper value each raise an alert.
            warningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
            // Precision 1000 divides the stored millivolts by 1000 for display in volts, e.g. 1800
            // becomes 1.8 V. Increment 100 moves the value in 0.1 V steps.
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
