/*
 * Supplies fixed voltage warning ranges for the sensors in IntelHaswellVoltageTypes, returned as
 * WarningRangeParameter objects built from a hard-coded table. The public Get overloads act only
 * on SensorTypes.Voltage. The list overload walks every enum value and collects the entries the
 * table knows. The single overload casts a device id back to the enum and looks up one entry. Both
 * routes end in the private per-type RetriveVoltageRange, the only place the range numbers live,
 * so editing a case there changes what both overloads return.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell
{
    /// <summary>
    /// Serves only the voltage sensor kind; all other counts stay zero and their Get calls produce
    /// nothing.
    /// </summary>
    internal class IntelHaswellSensorRange : ISensorWarningRange
    {
        /// <summary>
        /// The counts are set once here, and the protected setters mean only this class or a
        /// derived one can change them later.
        /// </summary>
        public IntelHaswellSensorRange()
        {
            int getNamesCount = 0;
            // GetNames counts every name in the enum, including any name the switch in
            // RetriveVoltageRange has no case for, so VoltageCount can exceed the number of
            // entries Get puts in the list.
            getNamesCount = System.Enum.GetNames(typeof(IntelHaswellVoltageTypes)).Length;
            this.VoltageCount = getNamesCount;
            // These zeros line up with both Get overloads, whose switches handle Voltage only.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        #region "ISensorWarningRange Interface Implements"
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        /// <summary>
        /// Returns possible range lists of each sensor device.
        /// </summary>
        /// <param name="sensorType">SensorTypes</param>
        /// <param name="pWarningRangeParameters">List<WarningRangeParameter></param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns before the list is cleared, so a None call leaves earlier contents in
            // place, unlike every other sensor type.
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            // A null list is not replaced with a new one even though it is passed by ref, so the
            // caller gets null back and no ranges.
            if (pWarningRangeParameters == null)
            {
                return;
            }
            // Clearing here makes the result replace whatever the list held, so for any
            // non-voltage type the list comes back empty.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    RetriveVoltageRange(ref pWarningRangeParameters);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Returns possible range of specific device.
        /// </summary>
        /// <param name="sensorType">SensorTypes</param>
        /// <param name="deviceUUID">Device Unique Unit ID (UUID)</param>
        /// <param name="pWarningRangeParameter">WarningRangeParameter</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first so that the None return and every unhandled sensor type hand back null.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    // The id is cast without checking that it names a defined member, so an
                    // unknown number falls to the default case and yields null. Each entry's
                    // DeviceUUID is written from the same enum, so passing an entry's DeviceUUID
                    // back here returns an equal, freshly built entry.
                    var voltageType = (IntelHaswellVoltageTypes)deviceUUID;
                    RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                    break;

                default:
                    break;
            }

        }
        #endregion

        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clears the list again here, so the result replaces prior contents even without the
            // guard in Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns members sorted by their values, so the list follows enum
            // value order, not the order of the cases below.
            var voltageTypes = (IntelHaswellVoltageTypes[])System.Enum.GetValues(typeof(IntelHaswellVoltageTypes));
            foreach (var voltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                // Members without a case come back null and are skipped, so the list holds at most
                // one entry per table case.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }
        /// <summary>
        /// Builds a new object on every call, so a caller can change a returned entry without
        /// affecting later results.
        /// </summary>
        private void RetriveVoltageRange(IntelHaswellVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case IntelHaswellVoltageTypes.CpuVCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 takes the enum's underlying number and would throw
                    // OverflowException for a value outside 0 to 65535.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Every case uses Precision 1000 and Increment 100. ValueRange spans BaseValue
                    // to MaximumValue, and SelectionRange sets LowerValue and UpperValue inside
                    // that span, here 650 to 1500 within 650 to 3000.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 650;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // As in every case, the selection bounds lie inside the value span: 2900 to 3900
                // within 2000 to 4000.
                case IntelHaswellVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                // Positive12 carries the largest numbers in the table, a span of 10000 to 14000,
                // and its selection of 10200 to 13800 leaves 200 on each side.
                case IntelHaswellVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                // Here the selection bounds equal the whole value span, 4500 to 5500, so no part
                // of the span lies outside the selection.
                case IntelHaswellVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5500;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;

                case IntelHaswellVoltageTypes.CpuVAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;

                // This is the narrowest selection, 1770 to 1870, a width of one increment, and
                // 1770 is not a whole number of increments above the base of 1600.
                case IntelHaswellVoltageTypes.CpuVRIN:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVRIN);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1600;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1770;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1870;
                    break;

                // DRAM and CpuVCCIO share the span 1000 to 2000 but have different selections,
                // 1200 to 1600 here and 1050 to 1250 below.
                case IntelHaswellVoltageTypes.DRAM:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.DRAM);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;

                case IntelHaswellVoltageTypes.CpuVCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1250;
                    break;
                // A member without a case leaves the out value null, which the list overload
                // skips.
                default:
                    break;
            }
        }
    }
}
