/*
 * Supplies fixed voltage warning ranges for the IntelKabylakeXVoltageTypes sensors through
 * ISensorWarningRange; requests for frequency, temperature, fan or power consumption return
 * nothing. Both public Get overloads pass voltage requests to a switch that builds one new
 * WarningRangeParameter for each enum member it has a case for. The list overload walks every
 * value of the enum and keeps the non-null results. The single overload casts the caller's device
 * id back to the enum. The only state is the counts set once in the constructor, and every call
 * builds new objects, so callers may change what they get without affecting later calls.
 */
#region

using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

#endregion

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    internal class IntelKabylakeXSensorWarningRange : ISensorWarningRange
    {
        public IntelKabylakeXSensorWarningRange()
        {
            // VoltageCount counts every name in IntelKabylakeXVoltageTypes, not just the members
            // the switch below handles, so it matches the list Get's length only while every
            // member has a case.
            var nDeviceCount = 0;

            // - voltages
            nDeviceCount = Enum.GetNames(typeof(IntelKabylakeXVoltageTypes)).Length;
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

        /// <summary>
        /// Set only by the constructor in this class; the protected setter lets a derived class
        /// override it.
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// This count and the three below stay 0 because Get builds no entries for those sensor
        /// types.
        /// </summary>
        public int FrequencyCount { get; protected set; }

        public int TemperatureCount { get; protected set; }

        public int FanCount { get; protected set; }

        public int PowerConsumptionCount { get; protected set; }


        /// <summary>
        /// Replaces the contents of the caller's list with voltage ranges when sensorType is
        /// Voltage. SensorTypes.None returns before the list is touched, so any old entries
        /// survive. A null list is ignored rather than created, so the caller must pass an
        /// allocated list; the ref is never reassigned.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None) { return; }

            if (pWarningRangeParameters == null) { return; }
            // Clearing happens before the sensor-type check, so a frequency, temperature, fan or
            // power request leaves the list empty rather than unchanged.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // - Voltage 
            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Looks up one voltage range. The result is null for SensorTypes.None, for any non-voltage
        /// type, and for an id that matches no switch case.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigned first because an out parameter must be set on every return path, including
            // the early one below.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            // - Voltage
            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort casts to the enum without error, even one with no named member; such
                // a value matches no case and yields null. This undoes the Convert.ToUInt16 that
                // fills DeviceUUID, so the id of a returned entry maps back to the same range.
                var deviceType = (IntelKabylakeXVoltageTypes) deviceUUID;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
            }
        }

        #endregion

        /// <summary>
        /// Builds the full voltage list by handing each enum value to the single-type overload
        /// below.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clears again so that only this call's entries end up in the list.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            // Enum.GetValues returns the members sorted by numeric value, so the list follows enum
            // order, not the order of the switch cases.
            var voltageTypes = (IntelKabylakeXVoltageTypes[]) Enum.GetValues(typeof(IntelKabylakeXVoltageTypes));

            foreach (var deviceType in voltageTypes)
            {
                WarningRangeParameter pWarningRangeParameter;
                RetriveVoltageRange(deviceType, out pWarningRangeParameter);
                // A member with no case gives null and is skipped, so no null entries reach the
                // list.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }
            }
        }

        // [MB-EC]: VCore
        // @Intel Core i7-6950X processor extreme edition: VID range: 0.650 ~ 1.537 V
        // For HW Limit Range, we set at 0.500 ~ 1.800 V temporarily
        // [MB-EC]: 3.3V
        // @Intel Core i7-6900X processor extreme edition: VID range: 2.900 ~ 3.900 V
        // @Intel Core i7-6950X processor extreme edition: VID range: 2.900 ~ 3.900 V
        // [MB-EC]: +12V
        // @Intel Core i7-6900X processor extreme edition: VID range: 10.200 ~ 13.800 V
        // @Intel Core i7-6800K processor extreme edition: VID range: 10.200 ~ 13.800 V
        // [MB-EC]: +5V
        // @Intel Core i7-6900X processor extreme edition: VID range: 4.500 ~ 5.500 V
        // @Intel Core i7-6900X processor extreme edition: VID range: 4.500 ~ 5.500 V
        // [MB-EC]: VCCSA
        // [MB-EC]: VCCIO
        // @Intel Core i7-6900X processor extreme edition: VID range: 0.800 ~ 1.400 V, default 1.05 V
        // @Intel Core i7-6950X processor extreme edition: VID range: 0.800 ~ 1.400 V, default 1.05 V
        private void RetriveVoltageRange(IntelKabylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Returns a new parameter for each member it recognises, or null otherwise. All values
            // are integers scaled by Precision 1000. For example, CPU_VCore's 500 and 1800 divide
            // to the 0.500 ~ 1.800 V limit noted above, and Increment 100 is a 0.100 V step. In
            // every case the SelectionRange bounds lie within BaseValue..MaximumValue.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelKabylakeXVoltageTypes.CPU_VCore:
                    {
                        // DeviceUUID holds the enum's numeric value as a ushort, which the single
                        // Get casts back. SelectingRangeType Both goes with setting both
                        // LowerValue and UpperValue below.
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCore),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        // ValueRange and SelectionRange are filled in place rather than assigned,
                        // so they must already exist on the new WarningRangeParameter.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        // The value span runs from 0 to 3.000 V around the 0.500 ~ 1.800 V
                        // selection.
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive3),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span runs from 2.000 to 4.000 V, and the selection 2900..3900 gives
                        // the 2.900 ~ 3.900 V noted above.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive12),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span runs from 10.000 to 14.000 V, and the selection 10200..13800
                        // gives 10.200 ~ 13.800 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive5),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The span runs from 3.000 to 6.000 V, wider on both sides than the 4.500
                        // ~ 5.500 V selection.
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.DRAMChannelAB),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The selection is 1.000 ~ 2.000 V inside a span from 0.500 to 3.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCSA),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // VCCSA and VCCIO share the 0.800 ~ 1.400 V selection but not their spans:
                        // this one runs from 0.500 to 3.000 V.
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;

                case IntelKabylakeXVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter
                        {
                            DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCIO),
                            SelectingRangeType = TuningSelectingRangeTypes.Both,
                        };
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The VCCIO span runs from 0.100 to 2.000 V, unlike VCCSA's 0.500 to 3.000
                        // V.
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
            }
        }
    }
}
