/*
 * Supplies fixed warning-range settings for the voltage sensors of one board family, keyed by the
 * members of AmdAM4VoltageTypes. Both public Get overloads lead into RetriveVoltageRange. The list
 * form walks every enum value and collects each one the switch knows, while the single form casts
 * a device id to the enum and builds one entry. Only voltage produces output, and every other
 * sensor type yields nothing. Nothing is kept between calls except the counts fixed in the
 * constructor.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    internal class AmdAM4SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Counts the names of AmdAM4VoltageTypes once, so VoltageCount follows the enum; a member
        /// added without a matching switch case raises the count but adds no entry to the list that
        /// Get returns.
        /// </summary>
        public AmdAM4SensorWarningRange()
        {
            int voltageCount = 0;
            voltageCount = System.Enum.GetNames(typeof(AmdAM4VoltageTypes)).Length;
            VoltageCount = voltageCount;
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }

        public int VoltageCount { get; protected set; }

        /// <summary>
        /// Frequency, temperature, fan and power counts stay zero here, matching Get, which builds
        /// ranges only for voltage.
        /// </summary>
        public int FrequencyCount { get; protected set; }

        public int TemperatureCount { get; protected set; }

        public int FanCount { get; protected set; }

        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Refills the caller's list with every voltage range. A None type or a null list returns
        /// at once and leaves the list untouched. Any other non-voltage type clears the list and
        /// returns it empty, so callers get an emptied list rather than stale entries.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (pWarningRangeParameters == null)
            {
                return;
            }
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Looks up one range from a device id that holds the numeric value of an
        /// AmdAM4VoltageTypes member. The out value is set to null first, so it stays null for
        /// None, for non-voltage types and for ids that match no switch case.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check the id, so an undefined value falls through the switch
                // and gives null.
                AmdAM4VoltageTypes voltageType = (AmdAM4VoltageTypes)deviceUUID;
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Enum.GetValues yields the members in ascending order of their values, so the list comes
        /// back in that order. Clearing here lets the method work on a list that Get has not
        /// already emptied.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            foreach (AmdAM4VoltageTypes voltageType in System.Enum.GetValues(typeof(AmdAM4VoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter = null;
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                // Members that have no case in the switch come back null and are skipped, so the
                // list may hold fewer entries than VoltageCount.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Builds a fresh WarningRangeParameter on each call from constants. Each case stamps
        /// DeviceUUID with the member's own value, which lets a caller of the list form tell the
        /// entries apart. Every case uses Precision 1000, Increment 100 and selection type Both,
        /// and keeps the selection bounds inside the value range.
        /// </summary>
        private void RetriveVoltageRange(AmdAM4VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case AmdAM4VoltageTypes.CpuVCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 on an enum uses its underlying numeric value, so this
                        // matches the deviceUUID passed to the single Get.
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.CpuVCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // Example: the selection of 650 to 1500 sits inside the value range of 0
                        // to 3000, with 650 above its base and 1500 below its maximum.
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
                case AmdAM4VoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                        break;
                    }
                case AmdAM4VoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                        break;
                    }
                case AmdAM4VoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 4500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5500;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // Unlike the other cases, the selection bounds equal the value range
                        // bounds of 4500 and 5500, leaving no gap between the outer range and the
                        // selection.
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                        break;
                    }
                case AmdAM4VoltageTypes.DRAM:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.DRAM);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                        break;
                    }
                case AmdAM4VoltageTypes.CpuVAXG:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4VoltageTypes.CpuVAXG);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
            }
        }
    }
}
