/*
 * Supplies fixed voltage warning ranges for the IntelHaswellVoltageTypes sensors through
 * ISensorWarningRange, and nothing for frequency, temperature, fan or power consumption. Voltage
 * requests from either Get overload reach a switch that builds a new WarningRangeParameter for
 * each enum member it has a case for. The list overload runs every enum value through that switch
 * and keeps the non-null results. The single overload casts the caller's ushort id back to the
 * enum. Apart from the counts set in the constructor nothing is stored, so calls may come in any
 * order and each returns objects of its own.
 */
#region

using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

#endregion

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.Haswell
{
    internal class IntelHaswellSensorRange : ISensorWarningRange
    {
        public IntelHaswellSensorRange()
        {
            // VoltageCount counts every name in IntelHaswellVoltageTypes, whether or not the
            // switch below has a case for it.
            var nDeviceCount = 0;

            // - voltages
            nDeviceCount = Enum.GetNames(typeof(IntelHaswellVoltageTypes)).Length;
            VoltageCount = nDeviceCount;

            // - frequency
            FrequencyCount = 0;

            // - temperature
            TemperatureCount = 0;

            // - fan
            FanCount = 0;

            // - powerconsumption
            PowerConsumptionCount = 0;
        }

        #region ISensorWarningRange Members

        public int VoltageCount { get; protected set; }
        /// <summary>
        /// Frequency, temperature, fan and power counts stay 0 because Get builds nothing for those
        /// sensor types.
        /// </summary>
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Fills the caller's list with voltage ranges when sensorType is Voltage. SensorTypes.None
        /// and a null list both return without touching anything, so None keeps the old entries.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None) { return; }

            if (pWarningRangeParameters == null) { return; }
            // This clear comes before the voltage check, so any other sensor type returns an empty
            // list.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // - Voltage 
            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Gives one voltage range, or null for SensorTypes.None, a non-voltage type, or an id the
        /// switch does not handle.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // An out parameter must be assigned before the early return below.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            // - Voltage
            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort, named or not; an unnamed value falls through the
                // switch and the result stays null. This undoes the Convert.ToUInt16 used for
                // DeviceUUID, so a returned entry's id looks up the same range again.
                var deviceType = (IntelHaswellVoltageTypes) deviceUUID;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
            }
        }

        #endregion

        /// <summary>
        /// Collects a range for every IntelHaswellVoltageTypes value by calling the single-type
        /// overload once per value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // GetValues orders members by numeric value, which fixes the order of the returned
            // list.
            var voltageTypes = (IntelHaswellVoltageTypes[]) Enum.GetValues(typeof(IntelHaswellVoltageTypes));

            foreach (var deviceType in voltageTypes)
            {
                WarningRangeParameter pWarningRangeParameter;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
                // Members without a case come back null and are left out, not added as null
                // entries.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }
            }
        }

        private void RetriveVoltageRange(IntelHaswellVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Starts at null so that a member without a case returns nothing.
            pWarningRangeParameter = null;

            // Every value is an integer in thousandths of the unit set by Precision 1000; for
            // example, a selection of 650..1500 is 0.650 to 1.500 V and Increment 100 is 0.100 V.
            // Each case keeps its SelectionRange inside BaseValue..MaximumValue.
            switch (voltageType)
            {
                case IntelHaswellVoltageTypes.CpuVCore:
                    {
                        // DeviceUUID stores the member's numeric value as a ushort, and Both goes
                        // with filling both selection bounds below.
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCore),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // BaseValue equals the lower selection bound of 650, so the span starts
                        // exactly at the 0.650 V warning limit and reaches 3.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 650;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case IntelHaswellVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive3),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span runs from 2.000 to 4.000 V around a 2.900 to 3.900 V selection.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;

                case IntelHaswellVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive12),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span runs from 10.000 to 14.000 V, and the selection is 10.200 to
                        // 13.800 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;

                case IntelHaswellVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive5),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Here the span and the selection are both 4500..5500, so the 4.500 and
                        // 5.500 V limits sit at the ends of the span.
                        pWarningRangeParameter.ValueRange.BaseValue = 4500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5500;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;

                case IntelHaswellVoltageTypes.CpuVAXG:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVAXG),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // A selection of 0.500 to 1.500 V inside a span from 0.400 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case IntelHaswellVoltageTypes.CpuVRIN:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVRIN),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // A narrow 1.770 to 1.870 V selection, 0.100 V wide, inside a span from
                        // 1.600 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1600;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1770;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1870;
                    }
                    break;

                case IntelHaswellVoltageTypes.DRAM:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.DRAM),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The selection is 1.200 to 1.600 V within a span from 1.000 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    }
                    break;

                case IntelHaswellVoltageTypes.CpuVCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCCIO),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The selection is 1.050 to 1.250 V within the same 1.000 to 2.000 V span
                        // as DRAM.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1250;
                    }
                    break;
            }
        }
    }
}
