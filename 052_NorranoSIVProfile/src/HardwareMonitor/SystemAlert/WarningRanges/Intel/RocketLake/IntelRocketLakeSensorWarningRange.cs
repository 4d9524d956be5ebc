/*
 * Supplies the alert warning ranges for voltage sensors as a fixed table keyed by
 * IntelRocketLakeVoltageTypes. Get fills a caller-owned list by passing each enum value through
 * one switch, or returns a single entry after casting a device id back to the enum; both paths
 * share that switch, so they agree for every type. Non-voltage sensor types produce an empty list
 * or a null entry. The only state is the set of counts fixed in the constructor, and each call
 * creates fresh WarningRangeParameter objects.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.RocketLake
{
    /// <summary>
    /// Voltage is the only sensor type with ranges in this class.
    /// </summary>
    class IntelRocketLakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount is the number of names in IntelRocketLakeVoltageTypes, not the number of
        /// switch cases, so a member without a case is counted but never listed.
        /// </summary>
        public IntelRocketLakeSensorWarningRange()
        {
            int value = 0;

            value = Enum.GetNames(typeof(IntelRocketLakeVoltageTypes)).Length;

            this.VoltageCount = value;

            // The remaining sensor types have no table here, so their counts are zero.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        /// <summary>
        /// Works on the list the caller passes in, clearing it and adding to it without ever
        /// assigning a new list.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None and a null list both return before anything is cleared, leaving the caller's
            // list unchanged.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Clearing ahead of the voltage check means frequency, temperature, fan or power
            // requests return an empty list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }

        }

        /// <summary>
        /// deviceUUID must be the numeric value of an IntelRocketLakeVoltageTypes member, as stored
        /// in DeviceUUID by the table below.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is assigned first so the out parameter is set on every return, and a null
            // result means no range for that request.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // No check is made that the id is a defined member; an undefined id matches no
                // case and the result stays null.
                IntelRocketLakeVoltageTypes voltageType = (IntelRocketLakeVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Builds the voltage list by calling the single-type switch for each enum value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // This repeat clear keeps the helper correct when called without going through the
            // public Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues orders members by underlying value, which fixes the order of the
            // resulting list.
            foreach (IntelRocketLakeVoltageTypes voltageType in Enum.GetValues(typeof(IntelRocketLakeVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter = null;

                this.RetriveVoltageRange(voltageType, out warningRangeParameter);
                // Null results from members without a case are dropped, so the list may be shorter
                // than VoltageCount.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Every case uses Both, Precision 1000 on both ranges and an increment of 100, and each
        /// selection bound lies between BaseValue and MaximumValue at a whole number of increments
        /// above BaseValue.
        /// </summary>
        private void RetriveVoltageRange(IntelRocketLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Any type not handled below leaves the result null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // CPU_VCore: value range 0 to 3000 is 30 steps of 100, and the selection 500 to
                // 2500 stops 5 steps inside each end.
                case IntelRocketLakeVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // The ushort written here is the enum's numeric value, so passing it back to
                    // the single Get finds this same case; a value beyond ushort range would throw
                    // OverflowException.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    // Only properties of ValueRange and SelectionRange are written, so both must
                    // already exist on a new WarningRangeParameter.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;

                    break;
                case IntelRocketLakeVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    break;
                case IntelRocketLakeVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    break;
                case IntelRocketLakeVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    break;
                case IntelRocketLakeVoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // CPU_VAXG is one of two cases here whose selection lower bound equals the
                    // base, 0, with the upper bound 1800 being 18 steps up.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                    break;
                case IntelRocketLakeVoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // CPU_VCCSA, CPU_VCCIO and CPU_VAXG all share a 0 to 3000 value range and
                    // differ only in their selection bounds.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                    break;
                case IntelRocketLakeVoltageTypes.DDR:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.DDR);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // DDR is the other case whose lower bound equals its base, 1000; its upper
                    // bound 2000 is 10 steps above.
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;

                    break;
                case IntelRocketLakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                    break;
                case IntelRocketLakeVoltageTypes.DDRVTT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.DDRVTT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // DDRVTT starts at 100, so 500, 1500 and the maximum 3000 lie 400, 1400 and
                    // 2900 above the base, each a multiple of 100.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    break;
                case IntelRocketLakeVoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // PCHCore shares the base of 100 with DDRVTT, and its selection 1600 to 2100
                    // lies 15 to 20 steps above it.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;

                    break;
                case IntelRocketLakeVoltageTypes.DDRVPP:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelRocketLakeVoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // DDRVPP spans 4000, from 1000 to 5000, like Positive12, with the selection
                    // 2000 to 3000 covering steps 10 to 20 above the base.
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    // DDRVPP is the last case; members not listed in the switch get no entry.
                    break;
            }
        }
    }
}
