/*
 * Supplies fixed voltage warning ranges for the IntelSkylakeXVoltageTypes sensors, kept in the
 * BasinFalls namespace, through ISensorWarningRange. Each public Get validates its request and
 * then calls RetriveVoltageRange. The list form loops over every enum value and gathers the
 * non-null parameters from the single-type switch, while the keyed form casts the ushort back to
 * the enum and asks that switch once. Only the Voltage sensor type produces results. The numbers
 * live in the switch cases, so list and single lookups always agree.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Management;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Each Get call builds new WarningRangeParameter objects, so callers can change what they
    /// receive without affecting later calls.
    /// </summary>
    internal class IntelSkylakeXSensorWarningRange : ISensorWarningRange
    {
        #region Constructor
        public IntelSkylakeXSensorWarningRange()
        {
            int maxVoltageCount = 0;

            // Counts enum names, not handled cases, so a name added without a matching case raises
            // VoltageCount while Get returns no entry for it.
            maxVoltageCount = Enum.GetNames(typeof(IntelSkylakeXVoltageTypes)).Length;
            this.VoltageCount = maxVoltageCount;

            // Frequency, temperature, fan and power ranges are not provided, so their counts are
            // zero.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Fixed after construction unless a subclass changes it through the protected setter.
        /// </summary>
        public int VoltageCount
        {
            get;
            protected set;
        }
        public int FrequencyCount
        {
            get;
            protected set;
        }
        public int TemperatureCount
        {
            get;
            protected set;
        }
        public int FanCount
        {
            get;
            protected set;
        }
        public int PowerConsumptionCount
        {
            get;
            protected set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the contents of the caller's list with this platform's voltage ranges. The list
        /// object is reused, not reassigned.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Returning before the clear means a None request leaves the list exactly as passed
            // in.
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            // With no list to fill there is nothing to return, so a null list simply ends the
            // call.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Any other non-None type passes this clear and returns an empty list.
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
        /// Single lookup keyed by the same ushort that each list entry stores as DeviceUUID.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the result for None, for non-voltage types and for numbers with no case.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (sensorType == SensorTypes.Voltage)
            {
                // The ushort is cast without validation; an out-of-range number becomes an
                // undefined enum value that falls to the default case.
                IntelSkylakeXVoltageTypes voltageType = (IntelSkylakeXVoltageTypes)deviceUUID;
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Produces entries sorted by underlying enum value, because that is the order
        /// Enum.GetValues returns.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Ensures the list holds only what this loop adds.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            foreach (IntelSkylakeXVoltageTypes voltageType in Enum.GetValues(typeof(IntelSkylakeXVoltageTypes)))
            {
                WarningRangeParameter pWarningRangeParameter;

                // Reuses the single-type switch, so each range is defined in one place.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                // A null result means the type has no case, so nothing is added for it.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }    
            }  
        }
        /// <summary>
        /// Builds one parameter for the given type. All cases here use Increment 100 and Precision
        /// 1000 on both ranges, and in each one LowerValue and UpperValue sit within
        /// BaseValue..MaximumValue.
        /// </summary>
        private void RetriveVoltageRange(IntelSkylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelSkylakeXVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Stores the enum's underlying value; Convert.ToUInt16 throws
                    // OverflowException if that value exceeds the ushort range.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // This is the largest core span in this table, 0 to 4000 (40 increments), with
                    // the selection from 1000 to 2700.
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2700;
                    break;
                case IntelSkylakeXVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;
                case IntelSkylakeXVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;
                case IntelSkylakeXVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case IntelSkylakeXVoltageTypes.DRAMChannelCD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // DRAMChannelCD and DRAMChannelAB carry identical numbers, so changing one
                    // channel's limits means updating both cases if they are to stay equal.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelCD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;
                case IntelSkylakeXVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // Same 500 to 3000 value span as the DRAM channels, but with a narrower
                    // selection of 800 to 1400, a width of 600 against their 1000.
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    break;
                case IntelSkylakeXVoltageTypes.DRAMChannelAB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelAB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;
                case IntelSkylakeXVoltageTypes.InternalCPUVcore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.InternalCPUVcore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // Starts at 0 like CPU_VCore but tops out at 3000, with a selection of 500 to
                    // 1700.
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    break;
                case IntelSkylakeXVoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // A value span of 500 to 2000 is 15 increments of 100, and the selection 800
                    // to 1300 covers 5 of them.
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    break;
                case IntelSkylakeXVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // CPU_VCCIO and CPU_MESH share the 100 to 2000 value span and the 800 lower
                    // bound; only their upper bounds differ, 1400 here and 1600 for CPU_MESH.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    break;
                case IntelSkylakeXVoltageTypes.CPU_MESH:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_MESH);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;
                // Unhandled or undefined voltage types leave the result null, which the list
                // builder skips.
                default:
                    break;
            }
        }
        #endregion
    }
}
