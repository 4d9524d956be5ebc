/*
 * Supplies fixed voltage warning ranges for the IntelHaswellEVoltageTypes sensors through
 * ISensorWarningRange; other sensor types get no entries. Each voltage request from either Get
 * overload goes through a switch that builds a new WarningRangeParameter for each member it has a
 * case for. The list overload runs every enum value through the switch in numeric order and drops
 * the nulls. The single overload casts the caller's ushort id back to the enum. Only the counts
 * set in the constructor are kept between calls, and every call returns objects of its own. Its
 * ten cases cover separate DRAM, DDRVpp, PCH and CPU rails.
 */
#region

using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

#endregion

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE
{
    internal class IntelHaswellESensorRange : ISensorWarningRange
    {
        public IntelHaswellESensorRange()
        {
            // VoltageCount is the number of names in IntelHaswellEVoltageTypes, whether or not a
            // case below handles each one, so the list Get returns that many entries only while
            // every name has a case.
            var nDeviceCount = 0;

            // - voltages
            nDeviceCount = Enum.GetNames(typeof(IntelHaswellEVoltageTypes)).Length;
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
        /// Frequency, temperature, fan and power counts are fixed at 0; Get builds no entries for
        /// those types.
        /// </summary>
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Rebuilds the caller's list when sensorType is Voltage. SensorTypes.None returns before
        /// the list is touched, and a null list is ignored rather than allocated.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None) { return; }

            if (pWarningRangeParameters == null) { return; }
            // This clear runs before the voltage check, so a request for any other type returns an
            // empty list rather than leaving stale entries.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // - Voltage 
            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Returns one voltage range, or null for SensorTypes.None, any non-voltage type, or an id
        /// that matches no case.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // The out parameter must be set on every path, including the early return below.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            // - Voltage
            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort casts without error; a value with no named member matches no case and
                // leaves the result null. This is the inverse of the Convert.ToUInt16 used for
                // DeviceUUID, so entry ids round-trip.
                var deviceType = (IntelHaswellEVoltageTypes) deviceUUID;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
            }
        }

        #endregion

        /// <summary>
        /// Produces the full voltage list by calling the single-type overload once for every enum
        /// value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // GetValues sorts members by numeric value, so entry order follows the enum, not the
            // order of the cases below.
            var voltageTypes = (IntelHaswellEVoltageTypes[]) Enum.GetValues(typeof(IntelHaswellEVoltageTypes));

            foreach (var deviceType in voltageTypes)
            {
                WarningRangeParameter pWarningRangeParameter;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
                // A null from a member without a case is skipped, so the list never contains
                // nulls.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }
            }
        }

        private void RetriveVoltageRange(IntelHaswellEVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Starts at null so that members without a case return nothing.
            pWarningRangeParameter = null;

            // All values are integers scaled by Precision 1000; a selection of 2400..2500, for
            // example, is 2.400 to 2.500 V, and Increment 100 is 0.100 V. In every case the
            // SelectionRange lies within BaseValue..MaximumValue.
            switch (voltageType)
            {
                case IntelHaswellEVoltageTypes.CpuVCore:
                    {
                        // DeviceUUID is the member's numeric value as a ushort, read back by the
                        // single Get. Both goes with setting LowerValue and UpperValue.
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCore),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // BaseValue equals the lower selection bound, so the span starts at the
                        // 0.650 V warning limit and reaches 3.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 650;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;

                case IntelHaswellEVoltageTypes.DDRVppChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelAB),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Channel AB spans 2.000 to 2.600 V with a 2.400 to 2.500 V selection and
                        // Increment 100.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2600;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2400;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    }
                    break;

                case IntelHaswellEVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive12),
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

                case IntelHaswellEVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive5),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span equals the 4.500 to 5.500 V selection, so the limits sit at its
                        // ends.
                        pWarningRangeParameter.ValueRange.BaseValue = 4500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5500;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;

                case IntelHaswellEVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHCore),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // A 1.050 to 1.060 V selection, 0.010 V wide, inside a span from 0.500 to
                        // 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1060;
                    }
                    break;

                case IntelHaswellEVoltageTypes.CpuVCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCCIO),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The selection is 1.050 to 1.250 V inside a span from 1.000 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1250;
                    }
                    break;

                case IntelHaswellEVoltageTypes.DDRVppChannelCD:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelCD),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        // Same bounds as DDRVppChannelAB, but Increment is 10, which is 0.010 V at
                        // Precision 1000 rather than AB's 0.100 V.
                        pWarningRangeParameter.ValueRange.Increment = 10;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2600;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2400;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    }
                    break;

                case IntelHaswellEVoltageTypes.CpuVRIN:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVRIN),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // A 1.770 to 1.870 V selection inside a span from 1.600 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1600;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1770;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1870;
                    }
                    break;

                case IntelHaswellEVoltageTypes.PCHIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHIO),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span is only 0.100 V wide, from 1.500 to 1.600 V, and the selection
                        // is 1.510 to 1.590 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 1600;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1510;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1590;
                    }
                    break;

                case IntelHaswellEVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelAB),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Channels AB and CD use the same 1.200 to 1.600 V selection within a span
                        // from 1.000 to 2.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    }
                    break;

                case IntelHaswellEVoltageTypes.DRAMChannelCD:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelCD),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Identical to DRAMChannelAB except for DeviceUUID, so changing one
                        // channel's limits does not change the other's.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    }
                    break;
            }
        }
    }
}
